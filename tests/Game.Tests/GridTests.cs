/*
 * Builds a bare Grid of three nubs by hand and checks how binding, rebinding, disabling and stock
 * changes show up as avatars, spinners and focus reports. Each grid test shares one constructor
 * that wires the grid and its listener and runs one frame before any binding. The Inventory tests
 * check that requests for one bundle are shared and answered once, and that a missing bundle
 * fails. The catalogue tests check the SKUManager filters and how the pantry is refreshed from a
 * catalogue file.
 */
using System.Collections.Generic;
using System.Linq;
using jargon.stirfried;
using jargon.stirfried.grid;
using jargon.unity.x;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>The Grid and the Inventory it loads avatars through.</summary>
  public class GridTests : GameHost
  {
    /// <summary>
    /// Records the id of each focused unit so tests can tell which taps reached the listener.
    /// Unfocus reports are ignored.
    /// </summary>
    class Focus : Grid.Listener
    {
      public readonly List<string> focused = new List<string>();
      public void OnFocused(Grid grid, BindingUnit unit) { focused.Add(unit.getID()); }
      public void OnUnFocused(Grid grid, BindingUnit unit) { }
    }

    readonly Focus focus = new Focus();
    readonly Grid grid;

    public GridTests()
    {
      // The object stays inactive while the nubs are attached, so setup that Unity runs on
      // activation finds nubs already filled in.
      var g = new GameObject("Grid");
      g.SetActive(false);
      grid = g.AddComponent<Grid>();
      grid.nubs = Enumerable.Range(0, 3).Select(i => Nub(g, i)).ToArray();
      g.SetActive(true);
      grid.SetListener(focus);
      // One frame lets the components' Start run before any test binds.
      Engine.Frame();
    }

    /// <summary>
    /// Each nub gets an avatar child and a spinner child, the two parts the tests inspect.
    /// </summary>
    static Nub Nub(GameObject grid, int i)
    {
      var g = new GameObject("nub" + i);
      g.transform.parent = grid.transform;
      var nub = g.AddComponent<Nub>();
      nub.avatar = new GameObject("avatar").AddComponent<GridAvatar>();
      nub.avatar.transform.parent = g.transform;
      nub.spinner = new GameObject("spinner").AddComponent<Spinner>();
      nub.spinner.transform.parent = g.transform;
      return nub;
    }

    static SKU Sku(string productid)
    {
      // Looks the SKU up by product id in the loaded catalogue and sets its URL from its avatar
      // value before it is bound.
      var sku = Singleton<SKUManager>.instance.allSKUs().First(s => s.productid == productid);
      sku.setURL(sku.avatar);
      return sku;
    }

    /// <summary>
    /// Returns the name of the loaded avatar object, or null while none is loaded.
    /// </summary>
    static string Shown(Nub nub) { var o = nub.avatar.getObject(); return o == null ? null : o.name; }

    [Fact]
    public void NullUnitsGiveEmptyCellsThatReportNothing()
    {
      // Two units are bound to three nubs, so the null unit and the unfilled third nub must both
      // end up empty.
      grid.bind(new List<BindingUnit> { Sku("ing.broccoli"), null });
      // The avatar loads over several frames, so the test polls until it appears.
      Assert.True(RunUntil(() => Shown(grid.nubs[0]) != null));
      Assert.Equal("avatar_ing_broccoli", Shown(grid.nubs[0]));
      Assert.False(grid.nubs[0].spinner.gameObject.activeSelf);
      foreach (var empty in grid.nubs.Skip(1))
      {
        Assert.Null(empty.getBinding());
        Assert.False(empty.spinner.gameObject.activeSelf);
        // Taps on the empty cells must not reach the listener.
        empty.avatar.SendMessage("OnMouseDown");
      }
      Assert.Empty(focus.focused);
      grid.nubs[0].avatar.SendMessage("OnMouseDown");
      Assert.Equal(new[] { "ing.broccoli" }, focus.focused);
    }

    [Fact]
    public void ALateAvatarForAReboundCellIsDropped()
    {
      grid.bind(new List<BindingUnit> { Sku("ing.chicken") });
      Engine.Run(0.5f);
      // Broccoli is still loading when the cell is bound again to chicken, which is in memory.
      grid.bind(new List<BindingUnit> { Sku("ing.broccoli") });
      grid.bind(new List<BindingUnit> { Sku("ing.chicken") });
      // Rebinding to a bundle already in memory shows it at once. The extra second lets the late
      // broccoli load finish, and that load must not replace chicken.
      Assert.Equal("avatar_ing_chicken", Shown(grid.nubs[0]));
      Engine.Run(1f);
      Assert.Equal("avatar_ing_chicken", Shown(grid.nubs[0]));
    }

    [Fact]
    public void ADisabledCellReportsNoMoreFocus()
    {
      grid.bind(new List<BindingUnit> { Sku("ing.broccoli"), Sku("ing.chicken") });
      Engine.Run(0.5f);
      // Disabling by product id blocks taps on that cell only, so only chicken's tap is recorded.
      grid.disable("ing.broccoli");
      grid.nubs[0].avatar.SendMessage("OnMouseDown");
      grid.nubs[1].avatar.SendMessage("OnMouseDown");
      Assert.Equal(new[] { "ing.chicken" }, focus.focused);
    }

    [Fact]
    public void ASoldOutSkuEmptiesItsCellUntilItIsBack()
    {
      var sku = Sku("ing.ginger");
      grid.bind(new List<BindingUnit> { sku });
      Engine.Run(0.5f);
      sku.quant = 0;
      // With quant at zero the update clears the binding immediately. The avatar is checked only
      // after 0.2 s more of frames.
      grid.updateSKU(sku);
      Assert.Null(grid.nubs[0].getBinding());
      Engine.Run(0.2f);
      Assert.Null(Shown(grid.nubs[0]));
      sku.quant = 1;
      // Restocking to one rebinds the cell, and polling waits for the ginger avatar to load again.
      grid.updateSKU(sku);
      Assert.True(RunUntil(() => Shown(grid.nubs[0]) == "avatar_ing_ginger"));
    }

    [Fact]
    public void PagingIsMovingForAMoment()
    {
      // Paging sets the moving state, which must end within 0.6 s of game time.
      grid.MoveRight();
      Assert.True(grid.IsMoving());
      Engine.Run(0.6f);
      Assert.False(grid.IsMoving());
    }
  }

  public class InventoryTests : GameHost
  {
    /// <summary>
    /// Counts each callback and keeps the last asset delivered.
    /// </summary>
    class Counter : Inventory.Callback
    {
      public int completed, failed;
      public Object asset;
      public void onCompleted(Inventory inventory, Object o) { completed++; asset = o; }
      public void onFailed(Inventory inventory) { failed++; }
    }

    [Fact]
    public void EachRequestIsAnsweredOnceAndALoadedBundleComesFromMemory()
    {
      var first = new Counter();
      var second = new Counter();
      // Two requests for the same bundle are made before it loads. Each callback must fire once,
      // and both must receive the same object.
      Singleton<Inventory>.instance.cache(Singleton<Inventory>.instance, first, "avatar_ing_rice", 1);
      Singleton<Inventory>.instance.cache(Singleton<Inventory>.instance, second, "avatar_ing_rice", 1);
      Engine.Run(1f);
      Assert.Equal(1, first.completed);
      Assert.Equal(1, second.completed);
      Assert.Same(first.asset, second.asset);
      var third = new Counter();
      // A third request after loading is answered through cacheLocal. The single log line naming
      // the bundle shows only one load was logged.
      Singleton<Inventory>.instance.cacheLocal(third, "avatar_ing_rice", 1);
      Engine.Run(0.5f);
      Assert.Equal(1, third.completed);
      Assert.Single(log, l => l.Contains("avatar_ing_rice"));
    }

    [Fact]
    public void AMissingBundleFails()
    {
      var c = new Counter();
      // A name with no bundle behind it gives one failure and no completion.
      Singleton<Inventory>.instance.cache(Singleton<Inventory>.instance, c, "no_such_bundle", 1);
      Engine.Run(1f);
      Assert.Equal(1, c.failed);
      Assert.Equal(0, c.completed);
    }
  }

  public class CatalogueTests : GameHost
  {
    [Fact]
    public void RecipesAreFilteredByLevelAndSkusByTypeSubtypeAndTag()
    {
      var m = Singleton<SKUManager>.instance;
      // Recipes come back in catalogue order, and level 3 has none.
      Assert.Equal(new[] { "recipe.kungpao", "recipe.garden" }, m.levelRecipes(1).Select(s => s.productid));
      Assert.Equal(new[] { "recipe.beefbroccoli" }, m.levelRecipes(2).Select(s => s.productid));
      Assert.Empty(m.levelRecipes(3));
      Assert.Equal(new[] { "ing.broccoli", "ing.pepper" }, m.allSKUs("ingredient", "vegetable", "basic").Select(s => s.productid));
      Assert.Equal(new[] { "ing.broccoli" }, m.allSKUs("ingredient", "vegetable", "asian").Select(s => s.productid));
      // These calls pass null or empty subtype and tag arguments, and the counts come from the
      // catalogue the game loads.
      Assert.Single(m.allSKUs("advancement", null, "recipe.2"));
      Assert.Equal(3, m.allSKUs("utensil", string.Empty, null).Count);
      Assert.Equal(2, m.allIngredients(Ingredient.Group.Protein).Count);
    }

    [Fact]
    public void ThePantryIsRefreshedFromTheCatalogue()
    {
      // Pantry entries are matched to the catalogue by id. Id 12 is refreshed to Chicken with
      // quant 1, and id 999 is dropped.
      Model.instance.pantry.Add(new SKU { id = 12, quant = 0, title = "old" });
      Model.instance.pantry.Add(new SKU { id = 999, quant = 2, title = "gone" });
      // The catalogue text from streaming assets is handed to SKUManager's OnSKUs handler by
      // message.
      Singleton<SKUManager>.instance.SendMessage("OnSKUs", System.IO.File.ReadAllText(Application.streamingAssetsPath + "/stirfried/v1/skus.json"));
      Assert.Single(Model.instance.pantry);
      Assert.Equal("Chicken", Model.instance.pantry[0].title);
      Assert.Equal(1, Model.instance.pantry[0].quant);
    }
  }
}
