/*
 * Runs the pantry scene: a paged grid lists the player's non-utensil pantry SKUs plus any SKUs
 * already prepped, and selected items move into prep slots. Focusing a grid item preps it into a
 * free slot, or a utensil into the dish slot, and lowers its quantity. Tapping a prepped
 * ingredient on layer 8 unpreps it and gives the quantity back. Start builds the SKU list and page
 * count; shortly after, stock refills the slots from Model.preppedBundles and binds the grid.
 * Horizontal swipes page the grid, Next goes to Cook only when something is prepped, and Escape
 * returns to Market.
 */
using System;
using UnityEngine;
using jargon.unity.x;
using jargon.stirfried.grid;
using jargon.stirfried.application;
using System.Collections.Generic;

namespace jargon.stirfried.grid {
	public class Pantry : MonoBehaviour, Grid.Listener {
		public Grid grid;
		public Transform preparation;
		public PrepSlot[] prepslots;
		public PrepSlot dishslot;
		public Dialog recipedlg;
		public Dialog noIngredientDlg;
		public GameObject tutorial;

		private GameObject touched = null;
		/// <summary>
		/// Static, so the tutorial shows at most once per app run across scene reloads, and only on
		/// first play.
		/// </summary>
		public static bool tutorialseen = false;

		/// <summary>
		/// Only passed to prohibited, which plays the same bad-result sound for every kind.
		/// </summary>
		private enum Prohibiton {Full, Pending, Duplicate};
		private List<SKU> skus = new List<SKU>();
		private int page;
		private int pages = 1;
		/// <summary>
		/// Start replaces this with the grid's nub count.
		/// </summary>
		private int itemsperpage = 16;
		
		/*
		 * lifecycle
		 * */

		void Start() {
			_Start();
		}

		void Update() {
			_Update();
		}

		/*
	 	* interfaces
	 	* */
	 	
		// Grid_Listener
		public void OnFocused(Grid _grid, BindingUnit _unit) {
			_OnFocused(_grid, _unit);
		}

		public void OnUnFocused(Grid _grid, BindingUnit _unit) {
			_OnUnFocused(_grid, _unit);
		}

		/*
	 	* GUI events
	 	* */
	// Prev button
		public void PantryPrev() {
			_Prev();
		}

	// Next button
		public void PantryNext() {
			_Next();
		}

	// Ingredient Prev button
		public void PrevIngredient() {
			_PrevIngredient();
		}

	// Ingredient Next button
		public void NextIngredient() {
			_NextIngredient();
		}
		
	// Recipe
		public void PantryRecipe() {
			recipedlg.DialogOpen();
		}
				
		/*
	 	* private methods
	 	*/

		private void _Start() {
			Singleton<AnalyticsManager>.instance.ScreenView("Pantry");
			if (Model.instance.firstplay && !tutorialseen) {
				tutorial.SetActive(true);
				tutorialseen = true;
			}
			
			Model.instance.currentScene = Model.Scenes.Pantry;

			// Prepped ingredients are cleared but preppedBundles is kept, so stock can prep those
			// SKUs into the slots again, which adds their ingredients back.
			Model.instance.preppedIngredients.Clear ();

			skus.Clear();
			foreach (SKU sku in Model.instance.pantry) {
				if ("utensil".Equals(sku.type))
					continue;
				skus.Add(sku);
			}

			// A prepped SKU may have reached quantity zero and left the pantry, so it is added
			// here to stay listed.
			foreach (SKU sku in Model.instance.preppedBundles.Keys) {
				if (!skus.Contains(sku))
					skus.Add(sku);
			}

			itemsperpage = grid.nubs.Length;
			// Ceiling division: with 16 nubs, 20 SKUs give 2 pages, while 16 give 16/16+1 = 2, and
			// the zero remainder drops that to 1.
			pages = skus.Count/itemsperpage + 1;
			if (skus.Count % itemsperpage == 0)
				pages--;
			page = 0;

			grid.SetListener(this);
			foreach (Nub nub in grid.nubs) {
				if (nub.avatar != null)
					nub.avatar.numchildren = 1;
			}

			touched = null;
			// stock runs 0.15 seconds later, not inside Start.
			Invoke ("stock", 0.15f);

			Model.instance.save ();
		}

		private void _Update() {
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				_Prev();
			}

			// Touches are ignored while the tutorial or either dialog is open, but Escape above is
			// still handled.
			if (tutorial.activeSelf)
				return;

			if (recipedlg.DUI.activeSelf)
				return;
			
			if (noIngredientDlg.DUI.activeSelf)
				return;

			if (Input.touchCount > 0) {
			    Touch touch = Input.GetTouch(0);
			    switch (touch.phase) {
			    case TouchPhase.Began:
					// The first camera whose ray hits layer 8 (mask 1 << 8) records the touched
					// object.
					foreach (Camera cam in Camera.allCameras) {
						Ray ray = cam.ScreenPointToRay(Input.mousePosition);
						RaycastHit hit;
						int cullingMask = 1 << 8; // bundle layer
						if (Physics.Raycast (ray, out hit, Mathf.Infinity, cullingMask)) {
							touched = hit.collider.gameObject;
							break;
						}
					}
			        break;
				case TouchPhase.Moved:
					// A horizontal move of more than 20 pixels in one frame pages the grid (right
					// for next, left for previous) and cancels the pending tap.
					if (touch.deltaPosition.x > 20) {
						_NextIngredient();
						touched = null;
					} else if (touch.deltaPosition.x < -20) {
						_PrevIngredient();
						touched = null;
					}
					break;
			    case TouchPhase.Ended:
			        // A tap counts only if the ray at release hits the same object as at touch
			        // start. An object whose parent has an Ingredient is unprepped; any other gets
			        // OnMouseDown.
			        if (touched != null) {
						foreach (Camera cam in Camera.allCameras) {
							Ray ray = cam.ScreenPointToRay(Input.mousePosition);
							RaycastHit hit;
							int cullingMask = 1 << 8; // bundle layer
							if (Physics.Raycast (ray, out hit, Mathf.Infinity, cullingMask)) {
								if (touched == hit.collider.gameObject) {
									Ingredient ingredient = touched.transform.parent.GetComponent<Ingredient>();
									if (ingredient != null) {
										unprep (ingredient, touched.transform.parent);
									} else {
										touched.SendMessage ("OnMouseDown", SendMessageOptions.DontRequireReceiver);
									}
									break;
								}
							}
						}
						touched = null;
					}
					break;
				case TouchPhase.Canceled:
					touched = null;
					break;
			    }
			}
		}
		
		/// <summary>
		/// Here focus means selection: a matching SKU is prepped into a slot, or a prohibited sound
		/// plays.
		/// </summary>
		private void _OnFocused(Grid _grid, BindingUnit _unit) {
			SKU sku = getSKU(_unit);
			if (sku == null) {

				return;
			}

			PrepSlot prepSlot = null;

			if ("utensil".Equals(sku.type)) {
				if (dishslot.occupied()) {
					prohibited(Prohibiton.Full);
					return;
				}
				prepSlot = dishslot;
			} else {
				// check if there's any empty slot
				// also check for duplicates
				foreach (PrepSlot p in prepslots) {
					// Takes the first empty slot but keeps scanning, so a matching productid in
					// any later slot still blocks the prep as a duplicate.
					if (p.occupier() == null) {
						if (prepSlot == null)
							prepSlot = p;
					} else if (p.occupier().productid.Equals(_unit.getID())) {
						prohibited(Prohibiton.Duplicate);
						return;
					}
				}
			}
			
			if (prepSlot == null) {
				prohibited(Prohibiton.Full);
				return;
			} else {
				prep (sku, prepSlot);
			}
		}

		private SKU getSKU(BindingUnit unit) {
			foreach (SKU sku in skus) {
				if (sku.getID().Equals(unit.getID())) 
					return sku;
			}
			return null;
		}
				
		private void _OnUnFocused(Grid _grid, BindingUnit _unit) {
		}

		// goes back to market
		private void _Prev() {
			Application.LoadLevel ("Market");
			SoundManager.instance.SceneChange(Model.Scenes.Market);
		}

		// goes to cook
		private void _Next() {
			// With nothing prepped, Next shows a dialog instead of leaving the scene.
			if (Model.instance.preppedBundles.Count == 0)
				noIngredientDlg.DUI.SetActive(true);
			else {
				Application.LoadLevel("Cook");
				SoundManager.instance.SceneChange(Model.Scenes.Cook);
			}
		}

		// previous ingredient page
		private void _PrevIngredient() {
			if (pages <= 1)
				return;

			// Paging is ignored while the grid is moving. The page wraps, so going back from page
			// 0 of 3 lands on page 2.
			if (grid.IsMoving())
				return;

			page--;
			if (page < 0)
				page = pages-1;
			
			grid.MoveLeft();
			// Rebinds 0.5 seconds after the grid move starts.
			Invoke ("bind",0.5f);
		}

		// next ingredient page
		private void _NextIngredient() {
			if (pages <= 1)
				return;

			if (grid.IsMoving())
				return;

			page++;
			if (page >= pages)
				page = 0;

			grid.MoveRight();
			Invoke ("bind",0.5f);
		}

		// sync pantry and preparation
		private void stock() {
			// Puts each prepped SKU into the first unoccupied slot, whose prep loads its asset
			// again.
			foreach(SKU sku in Model.instance.preppedBundles.Keys) {
				foreach (PrepSlot s in prepslots) {
					if (!s.occupied()) {
						s.prep(sku);
						break;
					}
				}
			}

			bind();
		}

		// bind
		private void bind() {
			grid.Reset();

			List<BindingUnit> bunits = new List<BindingUnit>();
			// Uses the same page-start index as the page count. SKUs with zero quantity bind as
			// null, so their cell stays empty but keeps its position.
			for (int i = page*itemsperpage; i < skus.Count; i++) {
				SKU s = skus[i];
				if (s.quant > 0) {
					s.setURL(s.avatar);
	    			bunits.Add(s);
				} else {
		    		bunits.Add(null);
				}
			}
			grid.bind(bunits);
		}

		/// <summary>
		/// Quantity drops only after slot.prep returns. At zero the SKU leaves the pantry, so the
		/// pantry holds only SKUs in stock. Exceptions are logged and swallowed.
		/// </summary>
		private void prep(SKU sku, PrepSlot slot) {
			try {
				slot.prep (sku);
				sku.quant--;
				if (sku.quant < 1)
					Model.instance.pantry.Remove (sku);
				grid.updateSKU (sku);
			} catch (Exception e) {
				Debug.Log (e);
			}
		}
		
		private void unprep(Ingredient ingredient, Transform transform) {
			try {
				SKU sku = null;
				foreach (SKU s in skus) {
					// The SKU is found by prefix: the ingredient object's name must start with the
					// SKU's ID.
					if (ingredient.name.StartsWith(s.getID())) {
						sku = s;
						break;
					}
				}
				if (sku == null)
					return;

				// The tapped object needs a grandparent transform; without one nothing is
				// unprepped.
				Transform trans = transform.parent;
				if (trans == null)
					return;

				// Called on every slot; each slot clears only if it is empty or holds this SKU's
				// productid.
				foreach (PrepSlot slot in prepslots){
					slot.unprep (sku);
				}

				Model.instance.preppedBundles.Remove (sku);
				Model.instance.cookingBundles.Remove (ingredient.title);
				Model.instance.preppedIngredients.Remove (ingredient.title);

				// A quantity going from 0 to 1 means prep removed the SKU from the pantry, so it
				// is added back.
				sku.quant++;
				if (sku.quant == 1)
					Model.instance.pantry.Add (sku);

				grid.updateSKU(sku);
			} catch (Exception e) {
				Debug.Log (e);
			}
		}

		private void unprepAll() {
			foreach(SKU sku in Model.instance.preppedBundles.Keys) {
				sku.quant++;
				if (sku.quant == 1)
					Model.instance.pantry.Add (sku);
			}
			Model.instance.preppedBundles.Clear();
			Model.instance.cookingBundles.Clear ();
		}


		private void prohibited(Prohibiton prohibition) {
			SoundManager.instance.playSoundEffect (SoundManager.SoundEffect.ResultBad);
		}
	}
}
