/*
 * Fills the three text meshes from the recipe held on the shared model, clearing them first so
 * that a missing recipe leaves all three blank.
 */
using UnityEngine;

namespace jargon.stirfried
{
	public class RecipeDialog : Dialog
	{
		
		public TextMesh title;
		public TextMesh ingredientList;
		public TextMesh tasteList;

		void Start()
		{
			RecipeData recipe = Model.instance.recipe;
			title.text = string.Empty;
			ingredientList.text = string.Empty;
			tasteList.text = string.Empty;
			
			if (recipe == null)
			{
				return;
			}

			title.text = recipe.title;

			// Each ingredient goes on its own line, and each line ends in a newline.
			string text = string.Empty;
			foreach ( string s in recipe.ingredients)
			{
				text += s + "\n";
			}
			ingredientList.text = text;

			text = string.Empty;
			foreach ( Ingredient.Taste s in recipe.tasteProfile)
			{
				text += s + "\n";
			}
			tasteList.text = text;
		}
	}
}
