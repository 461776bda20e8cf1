/*
 * Holds a recipe's settings as edited in the inspector: a cooking-method type, cook time,
 * temperature range, level, difficulty, ingredient names and taste profile. ToString gives a short
 * form for logs.
 */
using UnityEngine;

namespace jargon.stirfried
{
  public class Recipe : MonoBehaviour
  {
    public enum Type
    {
      Other,
      Plateable,
      Marinade,
      SlowCook,
      Smoker,
      Grill,
      Steam,
      Fry,
      Sautee,
      Bake,
      Microwave
    };

    public Type type;
    public float cookTime;
    public float minTemp;
    public float avgTemp;
    public float maxTemp;
    public string comment;
    public string title;
    public int numIngredients;
    public int level;
    public float difficulty;

    /// <summary>
    /// These start as empty arrays, so a recipe that never sets them iterates as empty instead of
    /// null.
    /// </summary>
    public Ingredient.Taste[] tasteProfile = new Ingredient.Taste[]{};
    public string[] ingredients = new string[] { };
		
	  public override string ToString()
    {
		  return "Recipe<" + name + "," + type + "," + numIngredients + ">";
	  }
  }
}
