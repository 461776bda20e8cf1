/*
 * Acts as a selectable tab for one recipe level. Pressing it enlarges it; releasing on it either
 * makes its level current on the model, opens a lock dialog offering the level's SKU, or reports
 * that no recipes exist. The lock state depends on SKU data, so Start defers setSKU through Update
 * polling until SKUs are fetched. Model changes re-sync the selection, scale and lock icon.
 */
using UnityEngine;
using System.Collections.Generic;
using jargon.stirfried.application.iap;
using jargon.unity.x;

namespace jargon.stirfried.recipe
{
	public class RecipeTab : MonoBehaviour
	{

		public float scale = 1.05f;
		public int level = 1;
		public RecipeLockedDialog lockdialog;
		public Dialog norecipedialog;
		public GameObject lockicon;

		private Vector3 normalscalevector;
		private Vector3 hilitescalevector;
		private bool hilited;
		private bool selected;
		private SKU sku;
		private bool recipesavailable;
		private bool fetching;
		
		void Start()
		{
			_Start();
		}


		void Update()
		{
			_Update();
		}

		void OnMouseDown() 
		{ 
			_OnMouseDown();
		}

		void OnMouseUp() 
		{ 
			_OnMouseUp();
		}

		void OnMouseExit() 
		{ 
			_OnMouseExit();
		}

		public void onModification(Model model)
		{
			_onModification(model);
		}


		private void _Start()
		{
			normalscalevector = this.transform.localScale;
			// The highlight scale is the normal scale times scale, so 1.05 turns (2,2,2) into
			// (2.1,2.1,2.1).
			hilitescalevector = new Vector3(normalscalevector.x*scale,normalscalevector.y*scale,normalscalevector.z*scale);
			selected = Model.instance.recipelevel == level;
			this.transform.localScale = (selected) ? hilitescalevector : normalscalevector;
			hilited = false;

			setSKU();
		}



		private void _Update()
		{
			if (fetching)
			{
				if (jargon.stirfried.SKUManager.instance.hasFetched())
				{
					fetching = false;
					setSKU();
				}
				return;
			}
		}

		private void _OnMouseDown()
		{
			if (selected)
			{
				return;
			}

			this.transform.localScale = hilitescalevector;
			hilited = true;
		}

		private void _OnMouseUp()
		{
			if (selected)
			{
				return;
			}

			// OnMouseExit clears hilited, so a release after dragging off the tab does nothing.
			if (hilited) {
				if (unlocked())
				{
					_invoke();
					selected = true;
				}
				else
				if (recipesavailable)
				{
					lockdialog.Show(sku,level);
				}
				else
				{
					norecipedialog.DialogOpen();
				}
			}
			
			this.transform.localScale = (selected) ? hilitescalevector : normalscalevector;
			hilited = false;
		}

		private void _OnMouseExit()
		{
			if (selected)
			{
				return;
			}
			this.transform.localScale = normalscalevector;
			hilited = false;
		}

		private void _invoke()
		{
			Model.instance.recipelevel = level;
			Model.instance.modified();
		}

		private void _onModification( Model model)
		{
			selected = model.recipelevel == level;
			this.transform.localScale = (selected) ? hilitescalevector : normalscalevector;
			lockicon.SetActive(!unlocked());
		}

		/// <summary>
		/// Level 10 is always open. Any other level needs recipes and either a high enough player
		/// level or a purchase of its SKU.
		/// </summary>
		private bool unlocked()
		{
			if ( level == 10)
			{
				return true;
			}
			return (recipesavailable && (Model.instance.player.Level() >= level || IAPManager.hasPurchased(sku)));
		}


		private void setSKU()
		{
			if (!SKUManager.instance.hasFetched())
			{
				fetching = true;
			}
			else
			{
				// Takes the first matching SKU; when there is none, sku keeps its previous value.
				List<SKU> skus = jargon.stirfried.SKUManager.instance.allSKUs("advancement",null,"recipe." + level);
				if (skus.Count > 0)
				{
					sku = skus[0];
				}
			
				recipesavailable = jargon.stirfried.SKUManager.instance.levelRecipes(level).Count > 0;
				lockicon.SetActive(!unlocked());
			}

		}
	}
}
