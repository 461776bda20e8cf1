/*
 * Holds one recipe's product id, titles, level, difficulty, required ingredient names and expected
 * taste profile; only avatar can be reassigned after construction. One constructor copies a Recipe
 * plus a product id. A second takes bare tastes and ingredients and makes a time-based id. A third
 * maps a ModelData.RecipeData record whose taste profile arrives as integer indexes.
 */
using System;
using System.Xml.Serialization;
using jargon.stirfried;
using UnityEngine;

namespace jargon.stirfried
{
	[Serializable]
	public class RecipeData
	{
		//properties
		public readonly		string					comment				= null;
		public readonly		string					productid;
		public readonly		string					title;
		public readonly		string					name;
		public				string					avatar;
		public readonly		int						level;
		public readonly		float					difficulty;

		/// <summary>
		/// Empty-array defaults mean that loops over these fields see no entries when a constructor
		/// leaves them unset.
		/// </summary>
		public readonly		Ingredient.Taste[]		tasteProfile		= new Ingredient.Taste[0];
		public readonly		string[]				ingredients			= new string[0];

		//methods

		public		RecipeData			(Recipe recipeobj, string _productid)		{
																						// Array.Clone makes shallow copies, so later edits
																						// to recipeobj's arrays do not reach this object.
																						tasteProfile	= recipeobj.tasteProfile.Clone() as Ingredient.Taste[];
																						ingredients		= recipeobj.ingredients.Clone() as string[];
																						if (recipeobj.comment != null) { comment		= recipeobj.comment.Clone() as string; }
																						if (recipeobj.title != null) { title			= recipeobj.title.Clone() as string; }
																						name			= recipeobj.name.Clone() as string;
																						// Concatenating with Empty turns a null id into "".
																						productid		= string.Empty + _productid;
																						level			= recipeobj.level;
																						difficulty		= recipeobj.difficulty;
																					}
		public		RecipeData			(Ingredient.Taste[] tastes, string[] ings, string _title)
																					{
																						tasteProfile	= tastes.Clone() as Ingredient.Taste[];
																						ingredients		= ings.Clone() as string[];
																						title			= _title.Clone() as string;
																						// The id is the seconds since startup as text. Name,
																						// comment, level and difficulty keep their defaults.
																						productid		= string.Empty + Time.realtimeSinceStartup;
																					}
		public		RecipeData			(ModelData.RecipeData mdrecipedata)	{
																						if (mdrecipedata == null) { throw new ArgumentException(); }
																						// This shares the source array rather than copying
																						// it.
																						ingredients		= mdrecipedata.ingredients;
																						comment			= mdrecipedata.comment;
																						title			= mdrecipedata.title;
																						name			= mdrecipedata.name;
																						level			= mdrecipedata.level;
																						difficulty		= mdrecipedata.difficulty;
																						if (mdrecipedata.tasteProfile != null)
																						{
																							tasteProfile= new Ingredient.Taste[mdrecipedata.tasteProfile.Length];
																							int i		= 0;
																							// Each int is an index into the Enum.GetValues
																							// order, not a numeric enum value, so 0 maps to the
																							// first declared Taste. A null source profile leaves
																							// the empty default.
																							foreach (int tp in mdrecipedata.tasteProfile) { tasteProfile[i] = (Ingredient.Taste) Enum.GetValues(typeof(Ingredient.Taste)).GetValue(tp); i++; }
																						}
																						productid		= mdrecipedata.productid;
																						avatar			= mdrecipedata.avatar;
																					}
	}
}
