/*
 * Pantry dialog that shows the current recipe's title, tastes and ingredients, ticking each
 * ingredient found in the pantry, and pages through the non-utensil pantry SKUs. DialogOpen
 * rebuilds the filtered SKU list and page count, then binds the first page after a short delay.
 * Vertical swipes and PantryInventoryPageDown step between pages with wraparound. The filtered
 * list, page index and page size are state shared by opening, swiping and binding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace jargon.stirfried.application
{
	public class PantryInventory : Dialog
	{
		//Properties

		public					InventoryList				list;
		public					TextMesh					title;
		public					RecipeIngredient[]			ingredientList;
		public					TextMesh					tasteList;

		public					GameObject					scrollindicator;

		//Members

		public override			void						DialogOpen				()			{ base.DialogOpen(); _InventoryOpen(); }

		public					void						PantryInventoryPageDown	()			{ _NextPage(); }

		private					void						Start					()			{ _Start(); }
		private					void						Update					()			{ _Update(); }

		private					void						_Start					()			{
																							RecipeData rd = Model.instance.recipe;
																							title.text = string.Empty;
																							tasteList.text = string.Empty;
																							foreach (RecipeIngredient ri in ingredientList) { ri.clearIngredient(); }
																							if (rd != null)
																							{
																								// Literal backslash-n pairs in the title become real
																								// line breaks.
																								title.text = rd.title.Replace("\\n", "\n");
																								string tastestrings = string.Empty;
																								foreach (Ingredient.Taste t in rd.tasteProfile) { tastestrings += t + "\n"; }
																								tasteList.text = tastestrings;
																							}
																						}

		private					void						_InventoryOpen			()			{
																							validskus.Clear();
																							// Exact, case-sensitive match on type; a SKU with a
																							// null type is kept.
																							foreach (SKU s in Model.instance.pantry) { if (!"utensil".Equals(s.type)) { validskus.Add(s); } }
																							RecipeData rd = Model.instance.recipe;
																							if (rd != null)
																							{
																								for (int i = 0 ; i < ingredientList.Length ; i++)
																								{
																									if (i < rd.ingredients.Length)
																									{
																										// false checks against the pantry rather than
																										// prepped bundles. Slots beyond the recipe's
																										// ingredient count are hidden.
																										ingredientList[i].setIngredient(rd.ingredients[i], false);
																										ingredientList[i].gameObject.SetActive(true);
																									}
																									else { ingredientList[i].gameObject.SetActive(false); }
																								}
																							}
																							// Page size equals the list's slot count.
																							if (list != null && list.items != null) { itemsperpage = list.items.Length; }
																							// For example, 10 SKUs at 4 per page give 3 pages
																							// and 8 give 2. 0 SKUs give 0 pages, which hides the
																							// indicator and disables paging.
																							pages = (validskus.Count / itemsperpage) + 1;
																							if (validskus.Count % itemsperpage == 0) { pages--; }
																							page = 0;
																							scrollindicator.SetActive(pages > 1);
																							DUI.SetActive(true);
																							// Invoke finds bind by name after 0.15 s, so
																							// renaming bind breaks this without a compile error.
																							Invoke("bind",0.15f);
																						}

		private					void						_Update					()			{
																							if (!DUI.activeSelf) { return; }
																							if (Input.touchCount > 0)
																							{
																								Touch t = Input.GetTouch(0);
																								switch (t.phase)
																								{
																									case TouchPhase.Began :
																															prevmy = t.position.y;
																															break;
																									case TouchPhase.Ended:
																															// prevmy of 0 means no Began was seen, so a swipe
																															// that starts at exactly y 0 is also ignored.
																															if (prevmy > 0f)
																															{
																																float ymove = prevmy - t.position.y;
																																     // Screen y grows upward, so a finger moving down
																																     // more than 40 pixels goes back a page and moving up
																																     // goes forward.
																																     if (ymove > 40f) { _PrevPage(); }
																																else if (ymove < -40f){ _NextPage(); }
																															}
																															prevmy = 0f;
																															break;
																								}
																							}
																						}

		private					void						_PrevPage				()			{ if (pages <= 1) { return; } page--; if (page < 0) { page = pages - 1; } bind(); }

		private					void						_NextPage				()			{ if (pages <= 1) { return; } page++; if (page >= pages) { page = 0; } bind(); }

		private					void						bind					()			{
																							list.Reset();
																							List<SKU> skus 	= new List<SKU>();
																							// For example, page 2 at 6 per page covers indexes
																							// 12 to 17, clipped to 13 when there are 14 SKUs.
																							int pp			= page * itemsperpage;
																							int end			= pp + itemsperpage;
																							if (end > validskus.Count) { end = validskus.Count; }
																							for (int i = pp ; i < end ; i++)
																							{
																								SKU s = validskus[i];
																								// Out-of-stock SKUs are bound as null so later items
																								// keep their slot positions.
																								if (s.quant > 0) { s.setURL(s.avatar); skus.Add(s); }
																								else { skus.Add(null); }

																							}
																							list.bind(skus);
																						}

		//////////////////////////////////////////////////////////////////////////////

		private readonly		List<SKU>					validskus				= new List<SKU>();

		private					int							pages					= 1;
		private					int							page;
		private					int							itemsperpage;

		/// <summary>
		/// Screen y where the current touch began, 0 when none is pending.
		/// </summary>
		private					float						prevmy;
	}
}
