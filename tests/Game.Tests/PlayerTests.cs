/*
 * Records rounds directly on the model's player, outside any scene. A recipe scored from a
 * two-ingredient round counts only once, and XP decides the level pass and level up. Achievements
 * are added only when their rule holds, and a second instance of one is not added again.
 */
using System.Collections.Generic;
using jargon.stirfried;
using jargon.stirfried.application;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>A round recorded on the player, the level pass and level up, achievements.</summary>
  public class PlayerTests : GameHost
  {
    /// <summary>
    /// A bare Ingredient component with an ideal cook time of 10, which is all Statistics and Score
    /// are given here.
    /// </summary>
    static Ingredient Ingredient(string title, Ingredient.Group group)
    {
      var i = new GameObject(title).AddComponent<Ingredient>();
      i.title = i.nomenclature = title;
      i.group = group;
      i.idealCookTime = 10;
      return i;
    }

    /// <summary>
    /// Scores a round of chicken and broccoli with fresh statistics against the given recipe.
    /// </summary>
    static Score Round(RecipeData recipe)
    {
      var stats = new Dictionary<Ingredient, Statistics>();
      foreach (var i in new[] { Ingredient("Chicken", jargon.stirfried.Ingredient.Group.Protein), Ingredient("Broccoli", jargon.stirfried.Ingredient.Group.Vegetable) })
        stats[i] = new Statistics(i);
      var score = new Score(recipe);
      score.setFinalStats(stats);
      score.score();
      return score;
    }

    [Fact]
    public void ACompletedRecipeIsRecordedOnceAndItsXpLeadsToTheNextLevel()
    {
      var player = Model.instance.player;
      var recipe = new RecipeData(new[] { jargon.stirfried.Ingredient.Taste.Salty }, new[] { "Chicken" }, "Test Chicken");
      Assert.True(player.completeRecipe(recipe, Round(recipe)));
      Assert.True(player.hasPassedRecipe(recipe));
      // One round gives at least 10 XP, not enough to pass level 1, while 50 is enough.
      int xp = player.XP();
      Assert.True(xp >= 10);
      // Completing the same recipe again returns false and records nothing more.
      Assert.False(player.completeRecipe(recipe, Round(recipe)));
      Assert.Single(player.GetCompletedRecipes());

      Assert.False(Levels.instance.pass(player));
      player.setXP(50);
      Assert.True(Levels.instance.pass(player));
      player.LevelUp();
      Assert.Equal(2, player.Level());
      // Level 2 has difficulty 0.15, and 50 XP no longer passes it.
      Assert.Equal(0.15f, player.LevelDifficulty());
      Assert.False(Levels.instance.pass(player));
    }

    [Fact]
    public void AnAchievementPassesOnlyWhenItsRuleHolds()
    {
      var player = Model.instance.player;
      var recipe = new RecipeData(new Ingredient.Taste[0], new string[0], "Anything");
      var custom = new CustomRecipeAchievement();
      // The custom-recipe achievement fails until the player has a custom recipe.
      Assert.False(custom.pass(player, Round(recipe)));
      player.setCustomRecipes(new List<RecipeData> { recipe });
      Assert.True(custom.pass(player, Round(recipe)));
      player.addAchievement(custom);
      player.addAchievement(new CustomRecipeAchievement());
      Assert.Single(player.GetCompletedAchievements());
      Assert.DoesNotContain(custom, Levels.instance.GetAvailableAchievements(player));
      player.addAchievement(new LevelTwoRecipeAchievement());
      // Adding the level-two achievement must not mark the excellent-overall one as completed.
      Assert.DoesNotContain(new ExcellentOverallAchievement(), player.GetCompletedAchievements());
    }
  }
}
