/*
 * Builds the recipe book scene from code: a root named Scene carrying RecipeScene, whose fields
 * are wired to texts, buttons, dialogs and animators created under it, then the level tabs and a
 * hidden tutorial. Each dialog gets its texts and buttons inside its DUI object, and every tab
 * shares the one locked dialog and the one no-recipe dialog. ServeScene also calls Tutorial.
 */
using UnityEngine;
using jargon.stirfried;
using jargon.stirfried.recipe;
using static Play.Build;

namespace Play
{
  /// <summary>The recipe book: a page with its texts, the level tabs and their dialogs.</summary>
  static class RecipeSceneBuilder
  {
    public static void Build()
    {
      // The root must be named Scene: Landing looks that name up with GameObject.Find to broadcast
      // commands and model changes to it.
      var scene = Obj("Scene", null);
      Camera(scene);
      var book = scene.AddComponent<RecipeScene>();
      book.title = Text("title", scene);
      book.ingredientList = Text("ingredientList", scene);
      book.profileList = Text("profileList", scene);
      book.customtext = Text("customtext", scene);
      book.pageNumber = Text("pageNumber", scene);
      book.completedLabel = Text("completedLabel", scene, "Completed!").gameObject;
      var fpo = Obj("avatarFPO", scene);
      fpo.AddComponent<MeshRenderer>();
      book.avatarFPO = fpo.transform;
      book.avatarSil = Obj("avatarSil", scene);
      book.spinner = Obj("spinner", scene);
      var scorearea = Obj("scorearea", scene);
      // Three score forks, named fork1 to fork3, all children of scorearea.
      book.forks = new GameObject[3];
      for (int i = 0; i < 3; i++) book.forks[i] = Obj("fork" + (i + 1), scorearea);
      book.pageturn = Add<Animator>("pageturn", scene);
      book.deletebtn = Button("RecipeDelete", scene);
      book.deleteconfirm = Dialog<Dialog>("deleteconfirm", scene);
      Text("text", book.deleteconfirm.DUI, "Delete this recipe?");
      Button("RecipeDeleteConfirm", book.deleteconfirm.DUI);
      Button("DialogClose", book.deleteconfirm.DUI);
      foreach (var name in new[] { "RecipeNext", "RecipePrev", "RecipeTurn", "RecipeAccept" }) Button(name, scene);
      var foreground = Obj("Foreground", scene);
      foreground.layer = 8;
      foreground.transform.position = new Vector3(0, 0, 1);
      foreground.transform.localScale = new Vector3(20, 20, 1);
      foreground.AddComponent<BoxCollider>();

      var locked = Dialog<RecipeLockedDialog>("RecipeLockedDialog", scene);
      locked.pricetext = Text("pricetext", locked.DUI);
      locked.spinner = Obj("spinner", locked.DUI);
      Button("AcquisitionBuy", locked.DUI);
      Button("DialogClose", locked.DUI);
      // purchaseFailed hangs off the scene root rather than off the locked dialog, yet it is the
      // locked dialog that holds the reference to it.
      locked.purchaseFailed = Dialog<Dialog>("purchaseFailed", scene);
      Text("text", locked.purchaseFailed.DUI, "The purchase did not go through.");
      Button("DialogClose", locked.purchaseFailed.DUI);
      var norecipe = Dialog<Dialog>("norecipedialog", scene);
      Text("text", norecipe.DUI, "No recipes here yet.");
      Button("DialogClose", norecipe.DUI);
      // Tabs exist only for levels 1, 2, 3 and 10, so the objects are RecipeTab1, RecipeTab2,
      // RecipeTab3 and RecipeTab10, each with its own collider and lockicon.
      foreach (int level in new[] { 1, 2, 3, 10 })
      {
        var tab = Obj("RecipeTab" + level, scene);
        tab.AddComponent<BoxCollider>();
        var t = tab.AddComponent<RecipeTab>();
        t.level = level;
        t.lockdialog = locked;
        t.norecipedialog = norecipe;
        t.lockicon = Obj("lockicon", tab);
      }
      book.tutorial = Tutorial(scene, 2);
    }

    /// <summary>A tutorial of some pages, closed with TutorialNext; hidden until a script shows it.</summary>
    public static GameObject Tutorial(GameObject parent, int pages)
    {
      var g = Obj("tutorial", parent);
      g.SetActive(false);
      var tutorial = g.AddComponent<jargon.stirfried.application.tutorial.Tutorial>();
      // Pages are named page1 to pageN with the text "Tutorial i of N", so pages 2 gives "Tutorial
      // 1 of 2" and "Tutorial 2 of 2"; zero pages leaves an empty array and only the TutorialNext
      // button.
      tutorial.pages = new GameObject[pages];
      for (int i = 0; i < pages; i++) tutorial.pages[i] = Text("page" + (i + 1), g, "Tutorial " + (i + 1) + " of " + pages).gameObject;
      Button("TutorialNext", g);
      return g;
    }
  }
}
