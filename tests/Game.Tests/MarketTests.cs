/*
 * Walks through the market scene with player commands. It covers stall items that are shown, added
 * free, or refused when a purchase fails, store prices and bought items, and the accepted recipe
 * opened from the market. It also covers switching markets on the map, each with its own scenery
 * bundle and merchant speech. Unibiller's test state is reset before and after each test, and
 * firstplay is cleared before any scene is entered.
 */
using System.Linq;
using jargon.stirfried;
using jargon.stirfried.grid;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>J6 the market, J7 the market map.</summary>
  public class MarketTests : GameHost
  {
    public MarketTests()
    {
      Unibiller.TestReset();
      Model.instance.firstplay = false;
    }

    public override void Dispose()
    {
      Unibiller.TestReset();
      base.Dispose();
    }

    /// <summary>
    /// The HomeCooking button on Home leads to the market, and the half second lets the scene
    /// settle.
    /// </summary>
    void Enter() { Do("press HomeCooking", "wait 0.5"); }

    static string Line(int i) { return Text("line" + i).Trim(); }

    [Fact]
    public void StallItemsAreShownAddedAndRefusedUnpaid()
    {
      Enter();
      Assert.Equal("Broccoli", Text("nub1/label"));
      Assert.Equal("Red Pepper", Text("nub2/label"));
      Do("press nub1/avatar");
      Assert.Equal("Broccoli", Line(1));
      Assert.Equal("$0.00 (free)", Line(3));
      // Adding broccoli twice gives one pantry entry with quant 2, not two entries.
      Do("press AcquisitionAdd", "press nub1/avatar", "press AcquisitionAdd");
      var broccoli = Model.instance.pantry.Single();
      Assert.Equal("ing.broccoli", broccoli.productid);
      Assert.Equal(2, broccoli.quant);

      Do("press nub2/avatar");
      Assert.Equal("Unlock: $0.99", Line(3));
      Assert.True(Shown("AcquisitionBuy"));
      Assert.False(Shown("AcquisitionAdd"));
      // With no purchase made, Buy shows the failure dialog and nothing reaches the pantry.
      Do("press AcquisitionBuy");
      Assert.True(Shown("purchaseFail"));
      Do("press AcquisitionFailCancel");
      Assert.False(Shown("purchaseFail"));
      Assert.Single(Model.instance.pantry);

      Do("press SwitchRight", "wait 0.5");
      Assert.Equal("MEAT & PROTEIN", Text("stallHeader"));
      Assert.Equal("Chicken", Text("nub1/label"));
      // Two lefts from the meat stall pass the vegetables and reach the stall holding the spatula.
      Do("press SwitchLeft", "press SwitchLeft", "wait 0.5");
      Assert.Equal("Spatula", Text("nub1/label"));
      Do("press MarketNext");
      Assert.Equal("Pantry", Application.loadedLevelName);
    }

    [Fact]
    public void AStorePriceIsShownAndABoughtItemIsFree()
    {
      // A store price is shown exactly as the store gives it. Once marked purchased, the item
      // shows as free and can be added.
      Unibiller.TestSell(new Unibill.PurchasableItem { Id = "ing.pepper", localizedPriceString = "0,99 €" });
      Enter();
      Do("press nub2/avatar");
      Assert.Equal("Unlock: 0,99 €", Line(3));
      Unibiller.TestPurchased("ing.pepper");
      Do("press AcquisitionCancel", "press nub2/avatar");
      Assert.Equal("$0.00 (free)", Line(3));
      Assert.True(Shown("AcquisitionAdd"));
    }

    [Fact]
    public void TheAcceptedRecipeIsShownInTheMarket()
    {
      // Accepts the first recipe in the book, then opens it again from the market.
      Do("press ProChef", "wait 0.5", "press RecipeAccept", "wait 0.5", "press MarketShowRecipe");
      Assert.Equal("Kung Pao Chicken", Text("recipedlg/recipedlgPanel/title"));
      Assert.Equal("Spicy\nSalty\n", Text("tasteList"));
      Do("press MarketPrev");
      Assert.Equal("Home", Application.loadedLevelName);
    }

    [Fact]
    public void AnOpenMarketBecomesCurrentWithItsSceneryAndMerchant()
    {
      // At level 3 the map shows on entry. Five seconds let the Shanghai scenery bundle replace
      // Hollywood's and the merchant's speech change.
      Model.instance.player.setLevel(3);
      Enter();
      Assert.True(Shown("mapdlg"));
      Assert.Equal("Fresh from the farm, straight to your wok! ", Text("merchant1/SpeechBubble/text"));
      Do("press MarketMapSpotShanghai", "wait 5");
      Assert.Equal(Market.Markets.Shanghai, Model.instance.currentMarket);
      Assert.False(Shown("mapdlg"));
      Assert.NotNull(Find("marketbundle_shanghai(Clone)"));
      Assert.Null(Find("marketbundle_hollywood(Clone)"));
      Assert.Equal("Ginger, soy and the best greens in town. ", Text("merchant1/SpeechBubble/text"));
      Assert.Equal("Broccoli", Text("nub1/label"));
      Assert.False(Shown("nub2/avatar/avatar_ing_pepper(Clone)"));
    }

    [Fact]
    public void ALockedMarketAsksForThePriceAndStaysLockedUnpaid()
    {
      Enter();
      Do("press MarketShowMap", "press MarketMapSpotShanghai");
      // At the starting level Shanghai is locked. Unlock without a purchase fails and Hollywood
      // stays current, while New Delhi has no recipes to offer.
      Assert.Equal("$2.99", Text("MarketLockedDialogPanel/pricetext"));
      Do("press MarketUnlock");
      Assert.True(Shown("mapdlg/purchaseFailed/purchaseFailedPanel"));
      Assert.Equal(Market.Markets.Hollywood, Model.instance.currentMarket);
      Do("press MarketMapSpotNewDelhi");
      Assert.True(Shown("norecipedialogPanel"));
    }

    [Fact]
    public void AMarketWithNoSceneryLiftsTheBlackout()
    {
      // Level 6 opens Bangkok, and even with no scenery the blackout must be lifted.
      Model.instance.player.setLevel(6);
      Enter();
      Do("press MarketMapSpotBangkok", "wait 5");
      Assert.Equal(Market.Markets.Bangkok, Model.instance.currentMarket);
      Assert.False(Shown("blackout"));
    }
  }
}
