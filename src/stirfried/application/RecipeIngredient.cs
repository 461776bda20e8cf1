/*
 * One ingredient row: a title plus a checkmark shown when some SKU lists that ingredient in its
 * comma-separated meta field. The caller chooses whether the pantry or the prepped bundle keys are
 * searched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace jargon.stirfried.application
{
	public class RecipeIngredient : MonoBehaviour
	{
		//properties
		public		GameObject		checkmark;
		public		TextMesh		title;

		//methods

		public					void								setIngredient				(string ingredient, bool prepped)	{
																														title.text = ingredient;
																														checkmark.SetActive(false);
																														List<SKU> localskus = new List<SKU>();
																														if (prepped) { localskus.AddRange(Model.instance.preppedBundles.Keys); }
																														else { localskus.AddRange(Model.instance.pantry); }
																														foreach (SKU s in localskus)
																														{
																															// Parts are compared exactly without trimming, so
																															// meta "onion, garlic" yields " garlic", which does
																															// not match "garlic".
																															string[] metas = s.meta.Split(',');
																															foreach (string meta in metas)
																															{
																																if (meta.Equals(ingredient))
																																{
																																	checkmark.SetActive(true);
																																	// The search stops at the first matching SKU.
																																	return;
																																}
																															}
																														}
																													}

		public					void								clearIngredient				()									{
																														title.text = string.Empty;
																														checkmark.SetActive(false);
																													}

	}
}
