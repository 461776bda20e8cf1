/*
 * Recipe dialog that shows the current recipe's title and tastes, ticks ingredients that are
 * already prepared, and graphs the averaged flavor of what has been prepped. Start fills the
 * static text once. Each DialogOpen re-ticks ingredients against prepped bundles and recomputes
 * the flavor average for the FlavorGraph.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using jargon.stirfried.application.serveviews;

namespace jargon.stirfried.application
{
	public class PantryRecipeDialog : Dialog
	{
		//Properties

		public					FlavorGraph				flavorGraph;
		public					TextMesh				title;
		public					RecipeIngredient[]		ingredientList;
		public					TextMesh				tasteList;

		//Members

		public override			void					DialogOpen					()			{ base.DialogOpen(); setupGraph(); }

		private					void					Start						()			{ _Start(); }

		private					void					_Start						()			{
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

		private					void					setupGraph					()			{
																							validskus.Clear();
																							foreach (SKU s in Model.instance.pantry) { if (!"utensil".Equals(s.type)) { validskus.Add(s); } }
																							RecipeData rd = Model.instance.recipe;
																							if (rd != null)
																							{
																								for (int i = 0 ; i < ingredientList.Length ; i++)
																								{
																									if (i < rd.ingredients.Length)
																									{
																										// true checks against prepped bundles rather than
																										// the whole pantry, so a tick means the ingredient
																										// is already prepared.
																										ingredientList[i].setIngredient(rd.ingredients[i], true);
																										ingredientList[i].gameObject.SetActive(true);
																									}
																									else { ingredientList[i].gameObject.SetActive(false); }
																								}
																							}
																							DUI.SetActive(true);
																							// Calculate flavor
																							FlavorRatings flrating = new FlavorRatings();
																							// Zeroed first so the sums start fresh on every
																							// open.
																							flrating.Zero();
																							int divisor = 0;
																							// Plain mean over every prepped ingredient and each
																							// of its combos; two prepped items with one combo
																							// each divide by 4.
																							foreach (Ingredient prepped in Model.instance.preppedIngredients.Values)
																							{
																								flrating.Add(new FlavorRatings(prepped.flavorRatings)); divisor++;
																								foreach (Ingredient combo in prepped.combos) { flrating.Add(new FlavorRatings(combo.flavorRatings)); divisor++; }
																							}
																							flrating.Divide(divisor);
																							flavorGraph.setFlavorRatings(flrating);
																						}

		//////////////////////////////////////////////////////////////////////////////

		private readonly		List<SKU>				validskus		= new List<SKU>();
	}
}
