/*
 * Drives the game through its Cook scene with scripted input and checks the results in Model,
 * GestureManager and Evaluator. The constructor stocks the pantry with one of each of six SKUs and
 * clears firstplay. Enter then walks from the recipe or home-cooking choice through the market and
 * pantry into Cook, and each test presses, waits and reads the shared singletons. xUnit makes a
 * new instance per test, so this setup runs before every test.
 */
using System.Linq;
using jargon.stirfried;
using jargon.stirfried.application;
using jargon.unity.x;
using UnityEngine;
using Xunit;
using Gesture = jargon.stirfried.GestureManager.Gesture;

namespace Game.Tests
{
  /// <summary>J9 the wok, J10 scoring, J11 the ad.</summary>
  public class CookTests : GameHost
  {
    /// <summary>
    /// First throws if any of these product ids is missing from allSKUs, so the list must match the
    /// SKU catalogue exactly.
    /// </summary>
    public CookTests()
    {
      Model.instance.firstplay = false;
      foreach (var id in new[] { "ing.broccoli", "ing.chicken", "ing.soysauce", "utensil.spatula", "utensil.wok", "dish.plate" })
      {
        var sku = Singleton<SKUManager>.instance.allSKUs().First(s => s.productid == id);
        sku.quant = 1;
        Model.instance.pantry.Add(sku);
      }
    }

    /// <summary>Into the wok from the pantry with broccoli and chicken prepped, the intro played.</summary>
    void Enter(bool prochef)
    {
      // Only the ProChef path accepts a recipe; the later tests that expect a recipe hint or
      // ProChef scoring depend on it.
      if (prochef) Do("press ProChef", "wait 0.5", "press RecipeAccept");
      else Do("press HomeCooking");
      Do("wait 0.5", "press MarketNext", "wait 0.5", "press nub1/avatar", "press nub2/avatar", "wait 0.5", "press PantryNext", "wait 3");
      // Checking the level here makes a press that missed its button fail during the walk-in
      // rather than later in the test body.
      Assert.Equal("Cook", Application.loadedLevelName);
    }

    /// <summary>
    /// Returns an array of the recorded gestures of one type, so Assert.Single and Assert.Contains
    /// can inspect their ranks.
    /// </summary>
    static Gesture[] Gestures(Gesture.Type type) { return GestureManager.instance.getGestures().Where(g => g.type == type).ToArray(); }

    [Fact]
    public void AProChefRoundCooksTheIngredientsAndScoresThePlate()
    {
      Enter(true);
      Assert.NotNull(Find("wok(Clone)"));
      Assert.Equal("Chicken", Model.instance.hintText);
      Do("press nub2/avatar", "wait 1");
      // One press of the chicken is expected to add three pieces; the broccoli press below brings
      // the total to six.
      Assert.Equal(3, Model.instance.cooking.Count(i => i.title == "Chicken"));
      Do("press nub1/avatar", "wait 3");
      Assert.Equal(6, Model.instance.cooking.Count);
      Assert.NotNull(Find("timeline").GetComponentInChildren<TimelineEvent>());
      GestureManager.instance.requestGesture(Gesture.Type.Toss);
      // The upward acceleration answers the toss requested just before, and the test expects at
      // least one toss ranked Perfect.
      Do("wait 1", "accel 0 1.5 0", "wait 1.5");
      Assert.Contains(Gestures(Gesture.Type.Toss), g => g.rank == Gesture.Rank.Perfect);
      // The long wait lets the cooking run its course before the flip is forced and the plate
      // choice appears.
      Do("wait 25", "press ForceFlip", "wait 2");
      Assert.True(Shown("selectPlateView"));
      Do("press dish1/avatar");
      Assert.Equal("Ad", Application.loadedLevelName);
      Score score = Model.instance.score;
      // Reading the score twice must give the same object, so Model keeps one Score instead of
      // building a new one on each read.
      Assert.Same(score, Model.instance.score);
      // Each score and the aggregate read at least 0.6; the aggregate is the mean before that floor.
      float best = Mathf.Max(score.getFlavorScore(), Mathf.Max(score.getPresentationScore(), score.getOriginalityScore()));
      Assert.InRange(score.getAggregateScore(), 0.6f, best);
      Assert.True(Mathf.Min(score.getFlavorScore(), Mathf.Min(score.getPresentationScore(), score.getOriginalityScore())) >= 0.6f);
    }

    [Fact]
    public void AHomeCookingRoundEndsInServeWithItsPractice()
    {
      // A wok whose bundle cannot be loaded leaves the basic wok in its place.
      Model.instance.pantry.First(s => s.productid == "utensil.wok").item = "utensil_nowok";
      Enter(false);
      Assert.True(Shown("basicWok"));
      // Without a ProChef recipe, plating leads to Serve rather than Ad, and the result goes to
      // scorepractice while score stays null.
      Do("press nub1/avatar", "wait 5", "press ForceFlip", "wait 2", "press Stock_plate");
      Assert.Equal("Serve", Application.loadedLevelName);
      Assert.Contains("Broccoli", Model.instance.scorepractice.getIngredients());
      Assert.Null(Model.instance.score);
    }

    [Fact]
    public void LeavingAsksFirst()
    {
      Enter(false);
      Do("press Prev");
      Assert.True(Shown("areYouSureDialogPanel"));
      // The dialog pauses the game; both ways out, cancel and yes, must set the time scale back to
      // 1.
      Assert.Equal(0f, Time.timeScale);
      Do("press AreYouSureCancel");
      Assert.Equal(1f, Time.timeScale);
      Assert.False(Shown("areYouSureDialogPanel"));
      Do("press Prev", "press AreYouSureYes");
      Assert.Equal("Home", Application.loadedLevelName);
      Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AMissedPromptIsBadAndATimedFlipKeepsItsRank()
    {
      Enter(true);
      // Nothing answers the prompts for 15 seconds, so at least one toss or stir must be ranked
      // Bad.
      Do("press nub2/avatar", "press nub1/avatar", "wait 15");
      Assert.Contains(Gestures(Gesture.Type.Toss).Concat(Gestures(Gesture.Type.Stir)), g => g.rank == Gesture.Rank.Bad);
      // The hint asks for the flip once the longest cook time has passed; answered late, it ranks OK.
      Assert.True(RunUntil(() => Shown("fliphint"), 40));
      // Six seconds after the hint, the flip is expected to be the only Flip gesture and to rank
      // OK.
      Do("wait 6", "press ForceFlip", "wait 2");
      var flip = Assert.Single(Gestures(Gesture.Type.Flip));
      Assert.Equal(Gesture.Rank.OK, flip.rank);
    }

    [Fact]
    public void ATossThenAStirMakeACombo()
    {
      Enter(true);
      Do("press nub2/avatar", "press nub1/avatar", "wait 2.5");
      GestureManager.instance.requestGesture(Gesture.Type.Toss);
      Do("wait 1");
      // A Good toss, followed at once by a stir worth 3 points, is expected to record exactly one
      // Combo within the next 1.5 seconds.
      GestureManager.instance.completeGesture(new Gesture { type = Gesture.Type.Toss, rank = Gesture.Rank.Good });
      GestureManager.instance.completeGesture(new Gesture { type = Gesture.Type.Stir, points = 3 });
      Do("wait 1.5");
      Assert.Single(Gestures(Gesture.Type.Combo));
    }

    [Fact]
    public void AnIngredientLeftTooLongBurns()
    {
      Enter(true);
      // Only the chicken goes in, and 65 seconds is long enough to burn it before plating.
      Do("press nub2/avatar", "wait 65", "press ForceFlip", "wait 2", "press Stock_plate");
      Assert.Equal("Ad", Application.loadedLevelName);
      var judge = new GameObject("judge").AddComponent<Judge>();
      // The doubled backslash puts a literal backslash-n in the text; getVerdict is expected to
      // turn it into a newline and fill {$burned_ingredient} with Chicken.
      judge.burnPenalty = new[] { "The {$burned_ingredient} was burnt.\\nWatch the heat." };
      Assert.Contains("The Chicken was burnt.\nWatch the heat.", Evaluator.instance.getVerdict(judge));
    }

    [Fact]
    public void APlateRaisesThePresentation()
    {
      // Scores are built directly, without scenes, from the same recipe with empty stats, so only
      // the plate with dishRating 10 differs.
      var recipe = new RecipeData(new[] { Ingredient.Taste.Salty }, new[] { "Chicken" }, "Plain");
      var plain = new Score(recipe);
      plain.setFinalStats(new System.Collections.Generic.Dictionary<Ingredient, Statistics>());
      plain.score();
      var plated = new Score(recipe);
      plated.setFinalStats(new System.Collections.Generic.Dictionary<Ingredient, Statistics>());
      var dish = new GameObject("plate").AddComponent<Dish>();
      dish.dishRating = 10f;
      plated.setDish(dish);
      plated.score();
      Assert.True(plated.getPresentationScore() > plain.getPresentationScore());
    }

    [Fact]
    public void AFactorWithNoRemarksGivesAnEmptyVerdict()
    {
      // The judge has no remarks set, so the Flavor verdict must be empty even after a quality
      // bonus.
      Evaluator.instance.reset();
      Evaluator.instance.setQualityBonus(5f, "Beef");
      var judge = new GameObject("judge").AddComponent<Judge>();
      Assert.Equal(string.Empty, Evaluator.instance.getVerdict(judge, Evaluator.Category.Flavor, true));
    }

    [Fact]
    public void TheAdCanBeSkippedAfterAWhile()
    {
      Engine.Load("Ad");
      // AdSkip must stay hidden after one second and appear within seven seconds in total;
      // pressing it moves to Serve.
      Engine.Run(1f);
      Assert.False(Shown("AdSkip"));
      Engine.Run(6f);
      Assert.True(Shown("AdSkip"));
      Do("press AdSkip");
      Assert.Equal("Serve", Application.loadedLevelName);
    }
  }
}
