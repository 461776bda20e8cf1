/*
 * Builds the wok scene under one root object, wiring first the Cook controller and then the
 * ApplicationCook component to grids, holders, dialogs, animators and effects. Each field is
 * filled right after its object exists, and objects made with Panel start inactive. GridBuilder
 * makes both the six-nub ingredient grid and the three-nub dish grid, and
 * RecipeSceneBuilder.Tutorial is called with 2.
 */
using UnityEngine;
using jargon.stirfried;
using jargon.stirfried.application;
using static Play.Build;

namespace Play
{
  /// <summary>
  /// The wok: the prepped ingredients' grid, the wok and utensil holders, the Cooking trigger
  /// around the dummies where portions land, the gesture timeline, and the plate selection.
  /// The intro clip ends with the animFinish event; the host can send it early with
  /// "send Scene animIntroFinished".
  /// </summary>
  static class CookScene
  {
    public static void Build()
    {
      var scene = Obj("Scene", null);
      Camera(scene);
      var cook = scene.AddComponent<Cook>();
      cook.grid = GridBuilder.Build("grid", scene, 6);
      // Each ingredient nub gets an inactive hintanim child, so no hint shows when the scene
      // starts.
      foreach (var nub in cook.grid.nubs)
      {
        nub.hintanim = Obj("hintanim", nub.gameObject);
        nub.hintanim.SetActive(false);
      }

      var cooking = Obj("Cooking", scene);
      // The default unit box scaled to 6 by 2 by 6 spans x and z from -3 to 3, so the dummies at x
      // = -1.5, 0 and 1.5, z = 1 all lie inside it.
      cooking.transform.localScale = new Vector3(6, 2, 6);
      cooking.AddComponent<BoxCollider>().isTrigger = true;
      cooking.AddComponent<Cooking>();
      cook.dummies = new GameObject[3];
      for (int i = 0; i < 3; i++)
      {
        cook.dummies[i] = Obj("dummy" + (i + 1), scene);
        cook.dummies[i].transform.localPosition = new Vector3(-1.5f + 1.5f * i, 0, 1);
      }
      cook.wokHolder = Obj("wokHolder", scene);
      cook.basicWok = Obj("basicWok", cook.wokHolder);
      cook.basicWok.layer = 8;
      cook.basicWok.transform.localScale = new Vector3(4, 1, 4);
      cook.basicWok.AddComponent<Rigidbody>();
      cook.basicWok.AddComponent<BoxCollider>();
      cook.basicWok.AddComponent<WOK>().oil = Add<Animator>("oil", cook.basicWok);
      cook.utensilHolder = Obj("utensilHolder", scene);
      cook.basicUtensil = Add<Utensil>("basicUtensil", cook.utensilHolder);
      cook.basicUtensil.gameObject.AddComponent<BoxCollider>();
      // The utensil's limits run from -3 to 3 on both x and z, the same half-width as the Cooking
      // trigger.
      cook.basicUtensil.xMin = cook.basicUtensil.zMin = -3;
      cook.basicUtensil.xMax = cook.basicUtensil.zMax = 3;
      // Cook and ApplicationCook each have an oilanim field; they get two different hidden panels,
      // pour here and oilanim below.
      cook.oilanim = Panel("pour", scene);
      cook.areYouSureDialog = Dialog<Dialog>("areYouSureDialog", scene);
      Text("text", cook.areYouSureDialog.DUI, "Leave the kitchen?");
      Button("AreYouSureYes", cook.areYouSureDialog.DUI);
      Button("AreYouSureCancel", cook.areYouSureDialog.DUI);
      Button("Prev", scene);

      var app = scene.AddComponent<ApplicationCook>();
      scene.AddComponent<AudioSource>().clip = new AudioClip { name = "sizzle1" };
      scene.AddComponent<AudioSource>().clip = new AudioClip { name = "sizzle2" };
      app.hintwindow = Add<HintWindow>("hintwindow", scene);
      app.timeline = Timeline(scene);
      app.oilanim = Panel("oilanim", scene);
      app.tutorial = RecipeSceneBuilder.Tutorial(scene, 2);
      app.knobanim = Add<Animator>("knobanim", scene);
      app.selectPlateView = Panel("selectPlateView", scene);
      Button("Stock_plate", app.selectPlateView);
      // The dish grid's nubs are named dish1 to dish3 rather than nub1, so they are tapped with
      // "press dish1/avatar".
      app.dishgrid = GridBuilder.Build("dishgrid", scene, 3, "dish");
      app.dishgridNextBtn = Button("DishGridNext", scene);
      app.dishgridPrevBtn = Button("DishGridPrev", scene);
      Button("ForceFlip", scene);

      var decal = Add<OilDecal>("OilDecal", scene);
      decal.decal = Panel("decal", decal.gameObject);
      decal.decal.AddComponent<SpriteRenderer>();
      var board = Add<CuttingBoard>("CuttingBoard", scene);
      board.gameObject.AddComponent<Animation>().AddClip("summon_board", 1f);
      var intro = Add<CookIntroAnim>("CookIntroAnim", scene);
      // The intro keeps a reference to the root; "send Scene ..." reaches only the components on
      // that root object, not this child.
      intro.scene = scene;
      var clips = intro.gameObject.AddComponent<Animation>();
      clips.AddClip("scene_intro", 2f, "animFinish");
      clips.AddClip("cook_serve", 1f);
      var flare = Add<FlameAnim>("FlareUpScript", scene);
      flare.flame = Panel("flame", flare.gameObject);
      flare.flame.AddComponent<ParticleSystem>();
      var steam = Add<WokSteam>("WokSteam", scene);
      steam.steam = Panel("Steam_System", scene);
    }

    /// <summary>
    /// Puts the timeline 4 units above the root and its boundary 2 units left of the timeline's own
    /// origin; fliphint starts hidden.
    /// </summary>
    static Timeline Timeline(GameObject scene)
    {
      var timeline = Add<Timeline>("timeline", scene);
      timeline.transform.localPosition = new Vector3(0, 4, 0);
      timeline.boundary = Obj("boundary", timeline.gameObject).transform;
      timeline.boundary.localPosition = new Vector3(-2, 0, 0);
      timeline.ranking = Obj("ranking", timeline.gameObject);
      timeline.fliphint = Panel("fliphint", timeline.gameObject);
      return timeline;
    }
  }
}
