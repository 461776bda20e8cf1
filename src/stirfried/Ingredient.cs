using System;
using UnityEngine;

namespace jargon.stirfried
{
  /// <summary>
  /// Sits on the root of an ingredient bundle: what the ingredient is, how it tastes and cooks,
  /// and the portion and whole objects that show it.
  /// </summary>
  public class Ingredient : MonoBehaviour
  {
    public enum Taste { Neutral, Sweet, Sour, Salty, Spicy, Bitter, Earthy, Aromatic }
    public enum Group { None, Vegetable, Protein, Root, Grain, Seasoning, Oil, Sauce, Spice }
    public enum Texture { None, Crunchy, Crisp, Tender, Chewy, Soft, Silky }
    public enum Color { None, Red, Orange, Yellow, Green, Brown, White, Black, Purple, Pink, Tan }

    [Serializable]
    public class FlavorRatings
    {
      public float sweet;
      public float sour;
      public float salty;
      public float spicy;
      public float bitter;
      public float earthy;
      public float aromatic;
    }

    public string title;
    public string nomenclature;
    public float idealCookTime;
    public float quality;
    public float rarity;
    public string comment;
    public FlavorRatings flavorRatings = new FlavorRatings();
    public Ingredient[] combos = new Ingredient[0];
    public Group group;
    public Group subgroup;
    public Texture texture;
    public Color color;
    public GameObject portion;
    public GameObject whole;
    public Material rawMaterial;
    public Material cookedMaterial;
    public Material burntMaterial;

    /// <summary>Poured or sprinkled rather than placed as pieces: oils, sauces and spices.</summary>
    public bool particulate()
    {
      return subgroup == Group.Oil || subgroup == Group.Sauce || subgroup == Group.Spice;
    }

    /// <summary>A sauce tints the oil in the wok.</summary>
    public bool sauce()
    {
      return subgroup == Group.Sauce;
    }

    /// <summary>A spice is ground in the prep slot.</summary>
    public bool grind()
    {
      return subgroup == Group.Spice;
    }
  }
}
