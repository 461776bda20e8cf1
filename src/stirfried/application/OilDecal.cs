/*
 * Animates oil in the wok and tints it with sauces. Adding oil shows the decal at zero scale and
 * grows it after a delay. Each model change queues sauce ingredients not yet seen (matched by
 * title), and schedules a tint a second later. Each tint takes the next queued ingredient in order
 * and blends its color into the decal's material.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace jargon.stirfried.application
{
	public class OilDecal : MonoBehaviour
	{
		public GameObject decal;
		
		private Color saucecolor;
		private Material oilmaterial;
		
		private List<Ingredient> tintingredients = new List<Ingredient>();
		private int tinted = 0;
		
		public void WokAddOil ()
		{
			_WokAddOil ();
		}
		
		public void onModification(Model _model)
		{
			_onModification (_model);
		}
		
		private void Start()
		{
			_Start ();
		}
		
		private void _Start()
		{
			SpriteRenderer spr = decal.GetComponent<SpriteRenderer>();
			oilmaterial = spr.material;
			oilmaterial.color = new Color(1.0f,1.0f,1.0f,0.5f);
			// The blend starts from white at half alpha.
			saucecolor = oilmaterial.color;
		}
		
		private void _WokAddOil()
		{
			decal.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
			decal.SetActive(true);
			StartCoroutine("animateOil");
		}
		
		private IEnumerator animateOil()
		{
			//delay puts the ripple effect near the middle of the sound
			yield return new WaitForSeconds(1.15f);
			float i = 0;
			while(i < 2.5) {
				// Scale grows linearly from 0 toward 2.6 over 2.5 seconds; at i = 1.25 the scale
				// is 1.3.
				float scale = (i * 2.6f/2.5f);
				i += Time.deltaTime;
				decal.transform.localScale = new Vector3(scale,scale,scale);
				yield return null;
			}
		}

		private void _onModification(Model _model)
		{
			foreach(Ingredient ing in _model.cooking) {
				if(ing.sauce()) {
					bool foundit = false;
					foreach(Ingredient ting in tintingredients) {
						// Sauces are told apart by title, so a sauce added again is tinted only
						// once.
						if(ting.title.Equals(ing.title)) {
							foundit = true;
							break;
						}
					}
					if(!foundit) {
						tintingredients.Add(ing);
						// Each scheduled call consumes one queue entry through the tinted index,
						// so tints apply in the order the sauces appeared.
						Invoke("tintOilColor",1.0f);
					}
				}
			}
		}
		
		private void tintOilColor()
		{
			if(tintingredients.Count > tinted) {
				try {
					Ingredient ing = tintingredients[tinted++];
					if(ing.comment != null) {
						// The ingredient comment is read as four comma-separated integers on a 0
						// to 255 scale; any other count is skipped.
						string[] rgba = ing.comment.Split(new Char[] {','});
						if(rgba.Length == 4) {
							float r = (((float) int.Parse(rgba[0]))/ 255.0f);
							float g = (((float) int.Parse(rgba[1]))/ 255.0f);
							float b = (((float) int.Parse(rgba[2]))/ 255.0f);
							float a = (((float) int.Parse(rgba[3]))/ 255.0f);
							// Alpha "over" blend of the new color under the current one. From
							// white at alpha 0.5, adding 255,0,0,255 gives weighted 0.5 and alpha
							// 1.0, so r = 1.0 and g = b = (0.5 + 0)/1 = 0.5.
							float weightedaddition = a * (1.0f - saucecolor.a); 
							float alpha = saucecolor.a + weightedaddition;
							r = (saucecolor.r * saucecolor.a + r * weightedaddition)/ alpha;
							g = (saucecolor.g * saucecolor.a + g * weightedaddition)/ alpha;
							b = (saucecolor.b * saucecolor.a + b * weightedaddition)/ alpha;
							a = alpha;
							saucecolor = new Color(r,g,b,a);
							oilmaterial.color = saucecolor;
						}
					}
				}
				catch(System.Exception e) {
					// The index was already advanced, so an entry that fails to parse is skipped
					// rather than retried.
					Debug.Log(e);
				}
			}
		}
	}
}
