/*
 * Opens the recipe book from Home before each test. The tests check paging and swiping, accepting
 * a recipe, level tabs that are open, locked or empty, and custom recipes whose photos are kept
 * under the persistent folder. Deleting a custom recipe removes its own photo file and leaves the
 * other's.
 */
using System.Collections.Generic;
using System.IO;
using jargon.stirfried;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>J4 the recipe book, J5 custom recipes.</summary>
  public class RecipeTests : GameHost
  {
    public RecipeTests()
    {
      Model.instance.firstplay = false;
      // ProChef on Home opens the book at level 1.
      Do("press ProChef", "wait 0.5");
    }

    [Fact]
    public void TheBookPagesThroughTheLevelAndAcceptsARecipe()
    {
      Assert.Equal("Kung Pao Chicken", Text("title"));
      Assert.Equal("Chicken\nPepper\nGinger\n", Text("ingredientList"));
      Assert.Equal("Spicy, Salty", Text("profileList"));
      Assert.Equal("Page 1 of 2", Text("pageNumber"));
      Assert.Single(Find("Scene").transform.Find("avatarFPO").GetComponentsInChildren<Transform>(true), t => t.name == "avatar_recipe_kungpao(Clone)");
      Do("press RecipeTurn", "wait 0.5");
      Assert.Equal("Garden Stir Fry", Text("title"));
      Assert.Equal("Page 2 of 2", Text("pageNumber"));
      // Turning on the last page stays there, and a left-to-right swipe goes back to page one.
      Do("press RecipeTurn", "wait 0.5");
      Assert.Equal("Page 2 of 2", Text("pageNumber"));
      Do("swipe 400 300 600 300", "wait 0.5");
      Assert.Equal("Kung Pao Chicken", Text("title"));
      // Accepting stores the title and product id on the model and moves to the market.
      Do("press RecipeAccept");
      Assert.Equal("Kung Pao Chicken", Model.instance.recipe.title);
      Assert.Equal("recipe.kungpao", Model.instance.recipe.productid);
      Assert.Equal("Market", Application.loadedLevelName);
    }

    [Fact]
    public void ATabSwitchesLevelWhenTheLevelIsOpen()
    {
      // Once the player reaches level 2 its tab opens it; at level 1 the same tab shows the locked
      // dialog.
      Model.instance.player.setLevel(2);
      Do("press RecipeTab2", "wait 0.5");
      Assert.Equal(2, Model.instance.recipelevel);
      Assert.Equal("Beef and Broccoli", Text("title"));
      Assert.Equal("Page 1 of 1", Text("pageNumber"));
    }

    [Fact]
    public void ALockedTabAsksForThePriceAndStaysLockedUnpaid()
    {
      Do("press RecipeTab2");
      Assert.True(Shown("RecipeLockedDialogPanel"));
      Assert.Equal("$1.99", Text("pricetext"));
      // Buying without a completed purchase fails, and recipelevel stays 1.
      Do("press AcquisitionBuy");
      Assert.True(Shown("purchaseFailedPanel"));
      Assert.Equal(1, Model.instance.recipelevel);
    }

    [Fact]
    public void ALevelWithNoRecipesSaysSo()
    {
      // Level 3 has no recipes, so its tab reports that and the level is not changed.
      Do("press RecipeTab3");
      Assert.True(Shown("norecipedialogPanel"));
      Assert.Equal(1, Model.instance.recipelevel);
    }

    /// <summary>
    /// Writes an empty photo file where the recipe's avatar path points, relative to the persistent
    /// folder.
    /// </summary>
    static RecipeData Custom(string title, string photo)
    {
      var r = new RecipeData(new[] { Ingredient.Taste.Salty }, new[] { "Rice" }, title);
      r.avatar = "/recipecaptures/" + photo;
      Directory.CreateDirectory(Application.persistentDataPath + "/recipecaptures");
      File.WriteAllBytes(Application.persistentDataPath + r.avatar, new byte[0]);
      return r;
    }

    [Fact]
    public void ACustomRecipeIsDeletedWithItsPhoto()
    {
      var first = Custom("My Rice", "a.jpg");
      Model.instance.player.setCustomRecipes(new List<RecipeData> { first, Custom("My Other Rice", "b.jpg") });
      // Tab 10 opens the custom level.
      Do("press RecipeTab10", "wait 0.5");
      Assert.Equal("My Rice", Text("title"));
      Assert.True(Shown("RecipeDelete"));
      Do("press RecipeTurn", "wait 0.5");
      Assert.Equal("My Other Rice", Text("title"));
      Assert.True(Shown("RecipeDelete"));
      // Deleting on page two removes b.jpg only and returns to the remaining recipe on a single
      // page.
      Do("press RecipeDelete", "press RecipeDeleteConfirm", "wait 0.5");
      Assert.Single(Model.instance.player.customrecipes);
      Assert.False(File.Exists(Application.persistentDataPath + "/recipecaptures/b.jpg"));
      Assert.True(File.Exists(Application.persistentDataPath + first.avatar));
      Assert.Equal("My Rice", Text("title"));
      Assert.Equal("Page 1 of 1", Text("pageNumber"));
      // The book opens again at the custom level, with no spinner; once the last is deleted there is nothing to accept.
      Do("press RecipePrev", "press ProChef", "wait 0.5");
      Assert.False(Shown("spinner"));
      Assert.True(Shown("RecipeDelete"));
      // Once the last recipe is deleted, Accept leaves the Recipe scene loaded.
      Do("press RecipeDelete", "press RecipeDeleteConfirm", "wait 0.5", "press RecipeAccept");
      Assert.Equal("Recipe", Application.loadedLevelName);
    }

    [Fact]
    public void AnEmptyCustomLevelInvitesToCreateOne()
    {
      Do("press RecipeTab10", "wait 0.5");
      Assert.StartsWith("Create your own recipes", Text("customtext"));
      Assert.False(Shown("RecipeDelete"));
      // An empty custom level shows an empty title and no delete button, and it opens again at the
      // same invitation.
      Assert.Equal("", Text("title"));
      Do("press RecipePrev", "press ProChef", "wait 0.5");
      Assert.StartsWith("Create your own recipes", Text("customtext"));
    }
  }
}
