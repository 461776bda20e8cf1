/*
 * Plays the pantry scene. Owned ingredients are taken from the catalogue into the pantry, the
 * scene is reached through the market, and each tap either preps a portion into a slot or is
 * refused. Chopping, pouring or bad-result sounds serve as evidence of what happened. It also
 * checks the recipe dialog against the prepped set, returning a portion by tapping it, the
 * inventory list, sold-out cells, paging, and the way on to the cook or back to the market.
 */
using System.Linq;
using jargon.stirfried;
using jargon.unity.x;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>J8 the pantry.</summary>
  public class PantryTests : GameHost
  {
    public PantryTests()
    {
      Model.instance.firstplay = false;
    }

    /// <summary>
    /// Sets quant on the catalogue SKU and adds that SKU to the pantry. The returned object then
    /// shows the quant changes the game makes.
    /// </summary>
    SKU Own(string productid, int quant)
    {
      var sku = Singleton<SKUManager>.instance.allSKUs().First(s => s.productid == productid);
      sku.quant = quant;
      Model.instance.pantry.Add(sku);
      return sku;
    }

    /// <summary>
    /// Goes from Home to the market, then on to the pantry.
    /// </summary>
    void Enter() { Do("press HomeCooking", "wait 0.5", "press MarketNext", "wait 0.5"); }

    /// <summary>
    /// Counts the portions held in one prep slot's holder.
    /// </summary>
    static int Portions(string slot) { return Find("Scene").transform.Find("preparation/" + slot + "/holder").childCount; }

    static AudioClip LastEffect() { return SoundEffects.instance.GetComponent<AudioSource>().lastOneShot; }

    [Fact]
    public void IngredientsArePreppedAndUnpreppedAndCookingFollows()
    {
      var broccoli = Own("ing.broccoli", 2);
      Own("ing.chicken", 1);
      var soy = Own("ing.soysauce", 1);
      // One turn before accepting picks the second recipe in the book, Garden Stir Fry.
      Do("press ProChef", "wait 0.5", "press RecipeTurn", "wait 0.5", "press RecipeAccept", "wait 0.5", "press MarketNext", "wait 0.5");
      Assert.Equal("Pantry", Application.loadedLevelName);
      Assert.Equal("Broccoli (2)", Text("nub1/label"));
      // Next with nothing prepped shows the no-ingredient dialog.
      Do("press PantryNext");
      Assert.True(Shown("noIngredientDlgPanel"));
      Do("press DialogClose");

      // Prepping one broccoli of two leaves quant 1, a label without a count, three portions in
      // the first slot and a chop sound.
      Do("press nub1/avatar", "wait 0.5");
      Assert.Equal(1, broccoli.quant);
      Assert.Equal("Broccoli", Text("nub1/label"));
      Assert.Equal(3, Portions("PrepSlot1"));
      Assert.Contains(LastEffect(), SoundEffects.instance.choppingclips);
      // Soy sauce uses its last unit. It leaves the pantry, puts one portion in slot two and plays
      // a pour sound.
      Do("press nub3/avatar", "wait 0.5");
      Assert.Equal(0, soy.quant);
      Assert.DoesNotContain(soy, Model.instance.pantry);
      Assert.Equal(1, Portions("PrepSlot2"));
      Assert.Contains(LastEffect(), SoundEffects.instance.pouringclips);
      Assert.Equal(2, Model.instance.preppedBundles.Count);

      Do("press PantryRecipe");
      Assert.Equal("Garden Stir Fry", Text("recipedlgPanel/title"));
      // Only the second recipe ingredient lacks a checkmark. The flavor bars are compared by
      // localScale.x to three decimals.
      Assert.True(Shown("recipedlgPanel/ingredient1/checkmark"));
      Assert.False(Shown("recipedlgPanel/ingredient2/checkmark"));
      Assert.True(Shown("recipedlgPanel/ingredient3/checkmark"));
      Assert.Equal(0.1f, Find("recipedlgPanel/flavorGraph/flavorGraphPanel/sweet/fullbar").transform.localScale.x, 3);
      Assert.Equal(0.475f, Find("flavorGraphPanel/salty/fullbar").transform.localScale.x, 3);
      Do("press DialogClose");

      // A tap on a prepped portion puts it back.
      var portion = Find("Scene").transform.Find("preparation/PrepSlot2/holder").GetChild(0).Find("portion");
      // The portion's world position is turned into screen coordinates so the touch lands on it.
      var at = Camera.main.WorldToScreenPoint(portion.position);
      Do("touch " + at.x + " " + at.y, "wait 0.2");
      // The returned soy unit brings quant back to 1 and puts the SKU back in the pantry.
      Assert.Equal(1, soy.quant);
      Assert.Contains(soy, Model.instance.pantry);
      Assert.Equal(0, Portions("PrepSlot2"));
      Assert.Single(Model.instance.preppedBundles);

      // After a touch at this screen point, the inventory panel lists Broccoli first.
      Do("touch 896 77", "wait 0.5");
      Assert.Equal("Broccoli", Find("PantryInventoryPanel/list/item1/title").GetComponent<TextMesh>().text);
      Do("press DialogClose", "press PantryNext");
      Assert.Equal("Cook", Application.loadedLevelName);
    }

    [Fact]
    public void FullSlotsAndTheSameIngredientTwiceAreRefused()
    {
      var broccoli = Own("ing.broccoli", 2);
      foreach (var id in new[] { "ing.chicken", "ing.beef", "ing.ginger", "ing.rice" }) Own(id, 1);
      Enter();
      // Tapping broccoli twice preps it only once, leaving quant 1 and playing the bad-result
      // sound.
      Do("press nub1/avatar", "wait 0.5", "press nub1/avatar", "wait 0.5");
      Assert.Equal(1, broccoli.quant);
      Assert.Contains(LastEffect(), SoundEffects.instance.resultBadclips);
      // Broccoli and three more ingredients fill four slots, and a fifth, rice, is refused and
      // keeps its unit.
      Do("press nub2/avatar", "press nub3/avatar", "press nub4/avatar", "wait 0.5", "press nub5/avatar", "wait 0.5");
      Assert.Equal(4, Model.instance.preppedBundles.Count);
      Assert.Equal(1, Model.instance.pantry.First(s => s.productid == "ing.rice").quant);
      Assert.Contains(LastEffect(), SoundEffects.instance.resultBadclips);
      // The back key, held for a few frames, steps back to the market only.
      HoldBack();
      Assert.Equal("Market", Application.loadedLevelName);
    }

    [Fact]
    public void ASoldOutIngredientKeepsAnEmptyCellAndPagesTurn()
    {
      // Rice at zero still takes the first cell, but with no binding, so tapping it preps nothing.
      var rice = Own("ing.rice", 0);
      foreach (var id in new[] { "ing.broccoli", "ing.pepper", "ing.chicken", "ing.beef", "ing.ginger", "ing.soysauce" }) Own(id, 1);
      Do("press HomeCooking", "wait 0.5");
      // The recipe is set directly with an escaped newline in its title, which the pantry shows as
      // a real line break.
      Model.instance.recipe = new RecipeData(new Ingredient.Taste[0], new string[0], "Fried\\nRice");
      Do("press MarketNext", "wait 0.5");
      Assert.Equal("Fried\nRice", Scene<jargon.stirfried.application.PantryInventory>().title.text);
      Assert.Null(Find("nub1").GetComponent<jargon.stirfried.grid.Nub>().getBinding());
      Do("press nub1/avatar", "wait 0.5");
      Assert.Empty(Model.instance.preppedBundles);
      // Each NextIngredient turns the cells for one second, and the labels are checked after one
      // turn and after two.
      Do("press NextIngredient", "wait 1");
      Assert.Equal("Soy Sauce", Text("nub1/label"));
      Do("press NextIngredient", "wait 1");
      Assert.Equal("Broccoli", Text("nub2/label"));
      Do("press PantryPrev");
      Assert.Equal("Market", Application.loadedLevelName);
    }
  }
}
