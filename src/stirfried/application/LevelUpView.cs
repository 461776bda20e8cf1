/*
 * Shows the level-up dialog for a level with up to two unlock lines. The first line names the
 * first market whose required level equals the new level and that was not bought. New recipes are
 * announced if the level has recipe SKUs and its recipe advancement was not bought; they take the
 * second line when a market already used the first. Plays the level-up sound, then opens the
 * dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using jargon.unity.x;
using jargon.stirfried.grid;
using jargon.stirfried.application.iap;

namespace jargon.stirfried.application
{
	public class LevelUpView : Dialog
	{
		public TextMesh levelupText;
		public TextMesh unlock01;
		public TextMesh unlock02;
		public Sprite[] marketSprites;
		public Sprite[] recipeSprites;
		public GameObject unlock01icon;
		public GameObject unlock02icon;



		public void Show(int level){
			levelupText.text = "You've met all the requirements for\nlevel " + level + "!";
			setAdvancements(level);
			SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.LevelUp);

			DialogOpen();
		}

		private void setAdvancements(int level){
			// Both lines and icons are reset first, so nothing from an earlier level-up remains.
			unlock01.text = string.Empty;
			unlock02.text = string.Empty;
			unlock01icon.SetActive(false);
			unlock02icon.SetActive(false);
			bool marketSet  = false;

			// Markets are checked in enum order and the loop stops at the first unlock, so at most
			// one market is announced.
			foreach ( Market.Markets market in System.Enum.GetValues(typeof(Market.Markets))) 
			{
				if(unlocked(market, level))
				{
					unlock01.text += " - " + market + " Market unlocked!";
					unlock01icon.transform.localScale = new Vector3(0.25f,0.25f,0.25f);
					// The market's enum value indexes marketSprites, so that array must follow the
					// enum order.
					unlock01icon.GetComponent<SpriteRenderer>().sprite = marketSprites[((int)market)];
					marketSet = true;
					unlock01icon.SetActive(true);
					break;
				}
			}
			if(unlocked(level))
			{
				TextMesh txtMesh = marketSet ? unlock02 : unlock01;
				GameObject iconobj = marketSet ? unlock02icon : unlock01icon;
				txtMesh.text = " - New recipes unlocked!";
				iconobj.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				SpriteRenderer iconsprite = iconobj.GetComponent<SpriteRenderer>();
				// Recipe sprites are indexed from level 1: level 3 uses recipeSprites[2].
				iconsprite.sprite = recipeSprites[(level-1)];
				iconobj.SetActive(true);
			}
		}

		private bool unlocked(Market.Markets market, int level){
			int marketLevel = Levels.instance.requiredLevel(market);
			// A negative required level counts as no market, and such a market is never announced.
			bool marketExists = (marketLevel>=0);
			bool lvlsame =(level == marketLevel);
			SKU marketSKU = null;
			List<SKU> skus5 = Singleton<SKUManager>.instance.allSKUs("advancement",null,"market."+market);
			// Only the first advancement SKU found for the market counts. With none, null is
			// passed to hasPurchased.
			if (skus5.Count != 0) {
				marketSKU = skus5[0];
			}
			
			return (marketExists && lvlsame && !IAPManager.hasPurchased(marketSKU));
		}

		private bool unlocked(int recipelevel){
			List<SKU> skus3 =  Singleton<SKUManager>.instance.allSKUs("advancement", null, "recipe."+recipelevel);
			SKU recipeSKU = null;
			if (skus3.Count != 0) {
				recipeSKU = skus3[0];
			}
			List<SKU> recipeSKUs = Singleton<SKUManager>.instance.levelRecipes(recipelevel);
			bool recipesExist = (recipeSKUs.Count>0);

			// Levels 10 and above never announce recipes, even when recipe SKUs exist.
			return ((recipelevel < 10) && recipesExist && !IAPManager.hasPurchased(recipeSKU));
		}
	}
}
