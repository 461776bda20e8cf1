/*
 * UI-driven tests of the Serve scene after a cooked round: scoring, awards and level-up, naming
 * and saving a custom recipe, sharing without a login, and the session and SessionM logging. xUnit
 * builds a new instance for each test, so the constructor stocks a single broccoli every time.
 * Round then plays scripted presses and waits from Home to Serve. The tests go on to press buttons
 * by name and check shown panels, label texts, the saved model and the host's log.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using jargon.stirfried;
using jargon.stirfried.application;
using jargon.unity.x;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>J12 serve in ProChef, J13 serve in Home Cooking, J20 Facebook, J21 SessionM.</summary>
  public class ServeTests : GameHost
  {
    public ServeTests()
    {
      // StartTests shows that TutorialToggle clears this same flag; here it is cleared before
      // every round.
      Model.instance.firstplay = false;
      Stock();
    }

    static void Stock()
    {
      // LINQ First throws if the catalogue has no "ing.broccoli", so a missing catalogue fails
      // here and not in the middle of a round.
      var broccoli = Singleton<SKUManager>.instance.allSKUs().First(s => s.productid == "ing.broccoli");
      broccoli.quant = 1;
      // The quantity is reset to 1 on the catalogue's object, and the Contains check keeps a
      // second Stock() call from adding a duplicate entry.
      if (!Model.instance.pantry.Contains(broccoli)) Model.instance.pantry.Add(broccoli);
    }

    /// <summary>A round cooked with broccoli, then served.</summary>
    void Round(bool prochef)
    {
      // A ProChef round first chooses a recipe through RecipeTurn and RecipeAccept; Home Cooking
      // goes straight to the market.
      if (prochef) Do("press ProChef", "wait 0.5", "press RecipeTurn", "wait 0.5", "press RecipeAccept");
      else Do("press HomeCooking");
      // Each "wait" advances time so the next scene is ready before its button is pressed;
      // "nub1/avatar" is pressed twice, once after the market and once after the pantry.
      Do("wait 0.5", "press MarketNext", "wait 0.5", "press nub1/avatar", "wait 0.5", "press PantryNext", "wait 3",
         "press nub1/avatar", "wait 20", "press ForceFlip", "wait 2");
      // Only ProChef rounds need AdSkip pressed before Serve loads.
      if (prochef) Do("wait 7", "press AdSkip");
      Do("wait 2");
      // Every test's later presses assume the Serve scene, so a scripted step that misses fails
      // here.
      Assert.Equal("Serve", Application.loadedLevelName);
    }

    [Fact]
    public void AProChefRoundIsRecordedScoredAndStepsHome()
    {
      Round(true);
      // Exactly one completed recipe, the broccoli-based "recipe.garden", is expected from one
      // ProChef round.
      Assert.Single(Model.instance.player.GetCompletedRecipes(), r => r.productid == "recipe.garden");
      // Finishing a round has already written model.xml.
      Assert.True(File.Exists(ModelSerializer.PATHXML));
      Do("wait 4");
      Assert.True(Shown("scorewindow"));
      Assert.Equal(Model.instance.score.FlavorScore(), Text("flavorScore"));
      Assert.StartsWith("Chef Lin's Notes:\n", Text("ratingsScore"));
      // The notes must carry text beyond their header line.
      Assert.True(Text("ratingsScore").Length > "Chef Lin's Notes:\n".Length);
      // The first ScoreScroll hides the score window; a second press followed by a wait brings it
      // back.
      Do("press ScoreScroll");
      Assert.False(Shown("scorewindow"));
      Do("press ScoreScroll", "wait 4");
      Assert.True(Shown("scorewindow"));
      Do("press FlavorScore");
      Assert.Equal("Flavor NOTES:", Text("scoreDetailPanel/ratingsDetailHeader"));
      Assert.Contains("Suggestions for improvement:", Text("scoreDetailPanel/ratingsDetail"));
      HoldBack();
      Assert.True(Shown("todoViewPanel"));
      // The completed recipe carries an avatar URL once the to-do panel is shown.
      Assert.NotNull(Model.instance.player.GetCompletedRecipes()[0].avatarurl);
      Do("press ServeNext");
      Assert.Equal("Home", Application.loadedLevelName);
    }

    [Fact]
    public void EarnedAwardsCycleAndALevelUpIsShown()
    {
      // At 49 XP the player starts the test at a lower level; after one round Level() is expected
      // to be 2, which also brings up the level-up panel.
      Model.instance.player.setXP(49);
      Model.instance.player.setCustomRecipes(new List<RecipeData> { new RecipeData(new Ingredient.Taste[0], new string[0], "Mine") });
      Round(true);
      var awards = Model.instance.player.GetCompletedAchievements();
      Assert.NotEmpty(awards);
      Assert.Equal(2, Model.instance.player.Level());
      Assert.True(Shown("Awards"));
      Do("press Awards");
      // The award panel shows the title of the first earned achievement.
      Assert.Equal(awards[0].title, Text("achievementViewPanel/ratingsDetail"));
      Do("press ServeNext");
      Assert.True(Shown("levelViewPanel"));
      Assert.Contains("level 2", Text("levelupText"));
      // Replaying from the level-up panel starts a new round at the market.
      Do("press ServeReplay");
      Assert.Equal("Market", Application.loadedLevelName);
    }

    [Fact]
    public void AHomeCookingRecipeIsReviewedNamedAndSavedWithItsPhoto()
    {
      Round(false);
      Do("press ReviewFlavor");
      // With one broccoli the earthy bar is scaled to half width, compared to three decimal
      // places.
      Assert.Equal(0.5f, Find("flavorGraphPanel/earthy/fullbar").transform.localScale.x, 3);
      Do("press ReviewCookScore");
      Assert.True(Shown("cookChartPanel/meter1"));
      Assert.Equal("Broccoli", Text("meter1/text"));
      Do("press ServeName", "type Green Dream");
      Assert.Equal("Green Dream", Text("RecipeName"));
      Do("press ServeNext", "press ServeSaveRecipe");
      // Assert.Single fails on zero or several recipes and returns the only one.
      var saved = Assert.Single(Model.instance.player.customrecipes);
      Assert.Equal("Green Dream", saved.title);
      // The avatar path is appended to persistentDataPath as it stands, so the photo file must
      // exist at that joined path.
      Assert.True(File.Exists(Application.persistentDataPath + saved.avatar));
      // Contains compares by equality, so a new CustomRecipeAchievement must equal the earned one.
      Assert.Contains(new CustomRecipeAchievement(), Model.instance.player.GetCompletedAchievements());
      Assert.Equal("Custom Recipe", Text("achievementViewPanel/ratingsDetail"));
      Do("press Awards", "wait 0.5");
      Assert.Equal("Home", Application.loadedLevelName);
      // Recipe tab 10 in ProChef lists the custom recipe just saved.
      Do("press ProChef", "wait 0.5", "press RecipeTab10", "wait 0.5");
      Assert.Equal("Green Dream", Text("title"));
    }

    [Fact]
    public void LeavingTheAppEndsTheSessionAndKeepsTheSavedRecipe()
    {
      Round(false);
      // "quit" leaves the app after the save, and the log must then hold a SessionEnd event.
      Do("press ServeName", "type Green Dream", "press ServeNext", "press ServeSaveRecipe", "quit");
      Assert.Contains(log, l => l.Contains("ea=SessionEnd"));
      // A fresh Model read from disk shows that the named recipe was persisted before quitting.
      var loaded = new Model();
      loaded.load();
      Assert.Equal("Green Dream", Assert.Single(loaded.player.customrecipes).title);
    }

    [Fact]
    public void AnUnnamedOrAFullBookGoesStraightHome()
    {
      Round(false);
      // Pressing ServeNext without a name goes Home and saves nothing.
      Do("press ServeNext");
      Assert.Equal("Home", Application.loadedLevelName);
      Assert.Empty(Model.instance.player.customrecipes);

      var full = new List<RecipeData>();
      // Fills the book to MAX_CUSTOM_RECIPES; because naming a 49th recipe leaves the count at 48
      // below, the limit the test expects is 48.
      for (int i = 0; i < Player.MAX_CUSTOM_RECIPES; i++) full.Add(new RecipeData(new Ingredient.Taste[0], new string[0], "r" + i));
      Model.instance.player.setCustomRecipes(full);
      // Restocks one broccoli so the second round can be cooked.
      Stock();
      Round(false);
      Do("press ServeName", "type Forty Nine", "press ServeNext");
      Assert.Equal("Home", Application.loadedLevelName);
      Assert.Equal(48, Model.instance.player.customrecipes.Count);
    }

    [Fact]
    public void FacebookSharesEndWithoutALogin()
    {
      Round(false);
      // Posting without a login ends with the spinner hidden and "Post Failed!" as the header.
      Do("press ServePost", "wait 2");
      Assert.False(Shown("reviewwindow/spinner"));
      Assert.Equal("Post Failed!", Text("reviewDetailPanel/ratingsDetailHeader"));
      Do("press ServeShare");
      // Sharing without a login shows the no-friends notice rather than leaving the spinner up.
      Assert.True(Shown("frienddialogPanel/nofriends"));
      Assert.False(Shown("reviewwindow/spinner"));
      Do("press DialogClose");
      // Sharing an award hides both its button and its spinner, while the award panel stays open.
      Do("press ServeName", "type Green Dream", "press ServeNext", "press ServeSaveRecipe", "press AwardShare");
      Assert.False(Shown("achievementViewPanel/spinner"));
      Assert.False(Shown("AwardShare"));
      Assert.True(Shown("achievementViewPanel"));
    }

    [Fact]
    public void SessionMWelcomesOnceAndLogsOnlyWhenOptedIn()
    {
      Round(false);
      // The first Home Cooking round shows the welcome panel and logs the PlayHomeCooking action.
      Assert.True(Shown("welcomePanel"));
      Assert.Contains("SessionM.LogAction PlayHomeCooking", log);
      Assert.False(Find("badgeIcon").GetComponent<SpriteRenderer>().enabled);
      Do("press SessionMPortal");
      Assert.False(Shown("welcomePanel"));
      // StartTests shows that OptInToggle switches the options to opt-out.
      Do("press ServeNext", "press Options", "press OptInToggle", "press OptionDialogClose");
      // Clearing the log means the check after the second round sees only its entries.
      log.Clear();
      Stock();
      Round(false);
      Assert.DoesNotContain("SessionM.LogAction PlayHomeCooking", log);
      // The welcome panel is not shown a second time.
      Assert.False(Shown("welcomePanel"));
    }
  }
}
