/*
 * Builds the market scene under one root: the Market controller, a six-nub ingredient grid, the
 * acquisition panel, the recipe dialog, the stall, the trappings, the manager and the map dialog,
 * all stored in fields of Market or its parts. The markets array, in order, names each market's
 * sprite set through Each, while the stall's sign sprites and the map spots take their names from
 * the Market.Stalls and Market.Markets values 0 to 5. All six map spots share one lock dialog and
 * one no-market dialog.
 */
using UnityEngine;
using jargon.stirfried;
using jargon.stirfried.application;
using jargon.stirfried.grid;
using jargon.stirfried.recipe;
using static Play.Build;

namespace Play
{
  /// <summary>The market: stalls, the ingredient grid, the purchase panel and the market map.</summary>
  static class MarketScene
  {
    /// <summary>
    /// Order counts: Each builds names in this order, so Each("back_") gives back_hollywood first
    /// and back_newyork last.
    /// </summary>
    static readonly string[] markets = { "hollywood", "shanghai", "bangkok", "newdelhi", "alexandria", "newyork" };

    public static void Build()
    {
      var scene = Obj("Scene", null);
      Camera(scene);
      Obj("MercantileManager", scene).AddComponent<MercantileManager>();
      var market = scene.AddComponent<Market>();
      market.grid = GridBuilder.Build("grid", scene, 6);
      foreach (var name in new[] { "SwitchLeft", "SwitchRight", "MarketShowRecipe", "MarketShowMap", "MarketNext", "MarketPrev" }) Button(name, scene);

      var acquisition = Add<Acquisition>("acquisition", scene);
      market.acquisition = acquisition;
      acquisition.AUI = Panel("AUI", acquisition.gameObject);
      acquisition.lines = new Transform[3];
      // Three text lines, line1 to line3, kept as transforms rather than as TextMesh references.
      for (int i = 0; i < 3; i++) acquisition.lines[i] = Text("line" + (i + 1), acquisition.AUI).transform;
      // add and buy are stored as the Command components read back from their button objects.
      acquisition.add = Button("AcquisitionAdd", acquisition.AUI).GetComponent<Command>();
      acquisition.buy = Button("AcquisitionBuy", acquisition.AUI).GetComponent<Command>();
      Button("AcquisitionCancel", acquisition.AUI);
      market.purchaseSpinner = Panel("purchaseSpinner", scene);
      market.purchaseFail = Panel("purchaseFail", scene);
      Text("text", market.purchaseFail, "The purchase did not go through.");
      Button("AcquisitionFailCancel", market.purchaseFail);

      var recipe = Dialog<RecipeDialog>("recipedlg", scene);
      market.recipedlg = recipe;
      recipe.title = Text("title", recipe.DUI);
      recipe.ingredientList = Text("ingredientList", recipe.DUI);
      recipe.tasteList = Text("tasteList", recipe.DUI);
      Button("DialogClose", recipe.DUI);
      market.tutorial = RecipeSceneBuilder.Tutorial(scene, 2);

      Stall(scene);
      Trappings(scene);
      var manager = Add<MarketManager>("MarketManager", scene);
      manager.blackout = Panel("blackout", manager.gameObject);
      market.mapdlg = Map(scene);
    }

    static void Stall(GameObject scene)
    {
      var stall = Add<MarketStall>("MarketStall", scene);
      stall.signLeft = Obj("signLeft", stall.gameObject);
      stall.signLeft.AddComponent<SpriteRenderer>();
      stall.signRight = Obj("signRight", stall.gameObject);
      stall.signRight.AddComponent<SpriteRenderer>();
      stall.signLeftBG = Obj("signLeftBG", stall.gameObject);
      stall.signRightBG = Obj("signRightBG", stall.gameObject);
      stall.signSprites = new Sprite[6];
      // Names come from casting 0 to 5 to Market.Stalls, so each is "sign" plus that value's name;
      // a number with no enum value would print as the bare number.
      for (int i = 0; i < 6; i++) stall.signSprites[i] = new Sprite { name = "sign" + (Market.Stalls)i };
      stall.stallHeader = Text("stallHeader", stall.gameObject).transform;
    }

    /// <summary>The market's sprites, loaded by name from Resources/Market.</summary>
    static void Trappings(GameObject scene)
    {
      var t = Add<MarketTrappings>("MarketTrappings", scene);
      GameObject g = t.gameObject;
      t.marketFront = Obj("marketFront", g);
      t.marketBack = Obj("marketBack", g);
      t.parallax = Obj("parallax", g);
      t.bagRow1 = Obj("bagRow1", g); t.bagRow2 = Obj("bagRow2", g); t.bagRow3 = Obj("bagRow3", g); t.bagRow4 = Obj("bagRow4", g);
      t.stallHeader = Text("stallHeader", g).transform;
      // Only basic and asian merchants get objects and sprite names, six of each.
      t.basicMerchantObj = Merchants(g, "basic"); t.basicMerchantSprites = Names("basic_merchant_", 6);
      t.asianMerchantObj = Merchants(g, "asian"); t.asianMerchantSprites = Names("asian_merchant_", 6);
      // Chained assignment shares one empty array among the four object fields, and one among the
      // four sprite fields below.
      t.thaiMerchantObj = t.indianMerchantObj = t.egyptMerchantObj = t.premiumMerchantObj = new GameObject[0];
      t.thaiMerchantSprites = t.indianMerchantSprites = t.egyptMerchantSprites = t.premiumMerchantSprites = new string[0];
      t.marketBacks = Each("back_"); t.marketFronts = Each("front_"); t.parallaxSprites = Each("parallax_");
      t.marketBags1 = Each("bags1_"); t.marketBags2 = Each("bags2_"); t.marketBags3 = Each("bags3_"); t.marketBags4 = Each("bags4_");
    }

    static GameObject[] Merchants(GameObject parent, string kind)
    {
      var merchants = new GameObject[6];
      for (int i = 0; i < 6; i++) merchants[i] = Obj(kind + "Merchant" + (i + 1), parent);
      return merchants;
    }

    static string[] Names(string prefix, int count)
    {
      var names = new string[count];
      for (int i = 0; i < count; i++) names[i] = prefix + (i + 1);
      return names;
    }

    static string[] Each(string prefix)
    {
      var names = new string[markets.Length];
      for (int i = 0; i < markets.Length; i++) names[i] = prefix + markets[i];
      return names;
    }

    /// <summary>
    /// The map holds six spots in a row from x = -5, two units apart, each also the airline's
    /// runway of the same index. The whole map is deactivated only after all its children are
    /// built.
    /// </summary>
    static MarketMapDialog Map(GameObject scene)
    {
      var map = Add<MarketMapDialog>("mapdlg", scene);
      map.airline = Add<MarketMapPlane>("airline", map.gameObject);
      // Sized to six here and filled in the spot loop below, index i for spot i.
      map.airline.runways = new Transform[6];
      Button("MarketMapClose", map.gameObject);
      var locked = Dialog<MarketLockedDialog>("MarketLockedDialog", map.gameObject);
      locked.pricetext = Text("pricetext", locked.DUI);
      locked.spinner = Obj("spinner", locked.DUI);
      Button("MarketUnlock", locked.DUI);
      Button("DialogClose", locked.DUI);
      locked.purchaseFailed = Dialog<Dialog>("purchaseFailed", map.gameObject);
      Text("text", locked.purchaseFailed.DUI, "The purchase did not go through.");
      Button("DialogClose", locked.purchaseFailed.DUI);
      var nomarket = Dialog<Dialog>("norecipedialog", map.gameObject);
      Text("text", nomarket.DUI, "This market is not open yet.");
      Button("DialogClose", nomarket.DUI);
      for (int i = 0; i < 6; i++)
      {
        // The spot's name ends with the Market.Markets value for i, so spot names follow that
        // enum, not the markets array.
        var spot = Obj("MarketMapSpot" + (Market.Markets)i, map.gameObject);
        spot.transform.localPosition = new Vector3(-5 + 2 * i, 2, 0);
        spot.AddComponent<BoxCollider>();
        var s = spot.AddComponent<MarketMapSpot>();
        s.market = (Market.Markets)i;
        s.lockdialog = locked;
        s.norecipedialog = nomarket;
        s.lockicon = Obj("lockicon", spot);
        map.airline.runways[i] = spot.transform;
      }
      map.gameObject.SetActive(false);
      return map;
    }
  }
}
