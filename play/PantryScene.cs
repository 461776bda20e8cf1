/*
 * Builds the pantry scene under one root: the Pantry controller with a six-nub grid, four prep
 * slots and a dish slot under a preparation object, a recipe dialog with a checklist and a flavor
 * graph, and an inventory dialog that a bag object references. Checklist and FlavorGraph are
 * public, and the inventory's rows come from AwardsScene.ListItem.
 */
using UnityEngine;
using jargon.stirfried;
using jargon.stirfried.application;
using jargon.stirfried.application.serveviews;
using jargon.stirfried.grid;
using static Play.Build;

namespace Play
{
  /// <summary>The pantry: the owned ingredients, four prep slots and a dish slot, the recipe and inventory dialogs.</summary>
  static class PantryScene
  {
    public static void Build()
    {
      var scene = Obj("Scene", null);
      Camera(scene);
      var pantry = scene.AddComponent<Pantry>();
      pantry.grid = GridBuilder.Build("grid", scene, 6);
      var preparation = Obj("preparation", scene);
      pantry.preparation = preparation.transform;
      pantry.prepslots = new PrepSlot[4];
      // Slots 2.5 apart from x = -5 land at -5, -2.5, 0 and 2.5, and the dish slot follows at x =
      // 5, all at y = 2.
      for (int i = 0; i < 4; i++) pantry.prepslots[i] = Slot("PrepSlot" + (i + 1), preparation, new Vector3(-5 + 2.5f * i, 2, 0));
      pantry.dishslot = Slot("dishslot", preparation, new Vector3(5, 2, 0));
      foreach (var name in new[] { "PrevIngredient", "NextIngredient", "PantryRecipe", "PantryNext", "PantryPrev" }) Button(name, scene);

      var recipe = Dialog<PantryRecipeDialog>("recipedlg", scene);
      pantry.recipedlg = recipe;
      recipe.title = Text("title", recipe.DUI);
      recipe.tasteList = Text("tasteList", recipe.DUI);
      recipe.ingredientList = Checklist(recipe.DUI);
      recipe.flavorGraph = FlavorGraph("flavorGraph", recipe.DUI);
      Button("DialogClose", recipe.DUI);

      pantry.noIngredientDlg = Dialog<Dialog>("noIngredientDlg", scene);
      Text("text", pantry.noIngredientDlg.DUI, "Prepare an ingredient first.");
      Button("DialogClose", pantry.noIngredientDlg.DUI);

      var inventory = Dialog<PantryInventory>("PantryInventory", scene);
      inventory.list = Add<InventoryList>("list", inventory.DUI);
      for (int i = 0; i < inventory.list.items.Length; i++)
        inventory.list.items[i] = AwardsScene.ListItem("item" + (i + 1), inventory.list.gameObject);
      inventory.title = Text("title", inventory.DUI);
      inventory.tasteList = Text("tasteList", inventory.DUI);
      // The inventory gets its own four-entry checklist, separate from the recipe dialog's.
      inventory.ingredientList = Checklist(inventory.DUI);
      inventory.scrollindicator = Obj("scrollindicator", inventory.DUI);
      Button("PantryInventoryPageDown", inventory.DUI);
      Button("DialogClose", inventory.DUI);
      var bag = Obj("InventoryBag", scene);
      bag.layer = 8;
      bag.transform.position = new Vector3(5, -4, 0);
      bag.AddComponent<BoxCollider>();
      // The bag, on layer 8 at (5, -4, 0) with a collider, holds a reference to the inventory
      // dialog.
      bag.AddComponent<InventoryBag>().inventory = inventory;

      pantry.tutorial = RecipeSceneBuilder.Tutorial(scene, 2);
    }

    static PrepSlot Slot(string name, GameObject parent, Vector3 at)
    {
      var slot = Add<PrepSlot>(name, parent);
      // Sets the world position, not the local one, so the slot lands at the given point wherever
      // the preparation object sits.
      slot.transform.position = at;
      slot.spinner = Add<Spinner>("spinner", slot.gameObject);
      slot.spinner.gameObject.SetActive(false);
      slot.holder = Obj("holder", slot.gameObject).transform;
      return slot;
    }

    public static RecipeIngredient[] Checklist(GameObject parent)
    {
      // Always four entries, ingredient1 to ingredient4, each with a title text and a checkmark
      // object.
      var list = new RecipeIngredient[4];
      for (int i = 0; i < list.Length; i++)
      {
        list[i] = Add<RecipeIngredient>("ingredient" + (i + 1), parent);
        list[i].title = Text("title", list[i].gameObject);
        list[i].checkmark = Obj("checkmark", list[i].gameObject);
      }
      return list;
    }

    /// <summary>Seven bars: sweet, sour, salty, spicy, bitter, earthy, aromatic.</summary>
    public static FlavorGraph FlavorGraph(string name, GameObject parent)
    {
      // The graph is itself a Dialog, so its bars hang under its hidden DUI panel, one per taste
      // and named after it; Player.Show reads each fullbar's scale as the bar's percentage.
      var graph = Dialog<FlavorGraph>(name, parent);
      string[] tastes = { "sweet", "sour", "salty", "spicy", "bitter", "earthy", "aromatic" };
      graph.bars = new ProgressBar[tastes.Length];
      for (int i = 0; i < tastes.Length; i++)
      {
        graph.bars[i] = Add<ProgressBar>(tastes[i], graph.DUI);
        graph.bars[i].fullbar = Obj("fullbar", graph.bars[i].gameObject);
      }
      return graph;
    }
  }
}
