/*
 * Builds the Serve scene from code: a root named Scene carrying Serve, whose fields are filled
 * with the judge, the score scroll and its window, the score, award, level-up and to-do dialogs,
 * the save and book-full dialogs, the review window, a tutorial, the SessionM panel and the dish
 * objects. Each dialog or view comes from a private helper that returns it with its texts, buttons
 * and sub-objects already wired, and Build stores it on Serve. The score window and the review
 * window are deactivated once built, so both start hidden.
 */
using UnityEngine;
using jargon.stirfried;
using jargon.stirfried.application;
using jargon.stirfried.application.serveviews;
using jargon.stirfried.facebook;
using jargon.stirfried.sessionm;
using static Play.Build;

namespace Play
{
  /// <summary>
  /// The served dish: the score scroll (ProChef) or the review window (Home Cooking), the award,
  /// level-up and to-do dialogs, the judge and the SessionM views.
  /// </summary>
  static class ServeScene
  {
    public static void Build()
    {
      // Named Scene so Landing's dispatcher finds it and broadcasts commands and model changes to
      // it.
      var scene = Obj("Scene", null);
      Camera(scene);
      var serve = scene.AddComponent<Serve>();
      serve.judge = Judge(scene);
      serve.scroll = Obj("scroll", scene).transform;
      serve.scrollanim = Add<Animator>("scrollanim", serve.scroll.gameObject);
      // The scroll starts idle; each leadsTo key pairs an Unroll setting with the state it leads
      // to, so Unroll True ends in ScrollUnrolledIdle and Unroll False returns to ScrollIdle.
      serve.scrollanim.state = "Roll_Unroll.ScrollIdle";
      serve.scrollanim.leadsTo["Unroll=True"] = "Roll_Unroll.ScrollUnrolledIdle";
      serve.scrollanim.leadsTo["Unroll=False"] = "Roll_Unroll.ScrollIdle";
      serve.scorewindow = Add<ScoreWindow>("scorewindow", serve.scroll.gameObject);
      var sw = serve.scorewindow;
      sw.avgCookScore = Text("avgCookScore", sw.gameObject);
      sw.flavorScore = Text("flavorScore", sw.gameObject);
      sw.presentationScore = Text("presentationScore", sw.gameObject);
      sw.originalityScore = Text("originalityScore", sw.gameObject);
      sw.aggregateScore = Text("aggregateScore", sw.gameObject);
      sw.ratingsScore = Text("ratingsScore", sw.gameObject);
      foreach (var name in new[] { "FlavorScore", "PresentationScore", "OriginalityScore" }) Button(name, sw.gameObject);
      // Deactivated only after its texts and buttons are added, so the whole window starts hidden.
      sw.gameObject.SetActive(false);
      // ServeNext appears twice: here on the scene and again inside the book-full dialog.
      foreach (var name in new[] { "ScoreScroll", "ServeNext", "ServeReplay" }) Button(name, scene);
      serve.awardsbtn = Button("Awards", scene);

      serve.scoreDetail = Detail("scoreDetail", scene);
      serve.achievementView = Award(scene);
      serve.levelView = LevelUp(scene);
      serve.todoView = Todo(scene);
      serve.saveConfirm = Dialog<Dialog>("saveConfirm", scene);
      Text("text", serve.saveConfirm.DUI, "Save this recipe?");
      Button("ServeSaveRecipe", serve.saveConfirm.DUI);
      Button("ServeSaveCancel", serve.saveConfirm.DUI);
      serve.recipefulldialog = Dialog<Dialog>("recipefulldialog", scene);
      Text("text", serve.recipefulldialog.DUI, "Your recipe book is full.");
      Button("ServeNext", serve.recipefulldialog.DUI);
      serve.reviewwindow = Review(scene);
      // The same two-page tutorial as the recipe book, built by RecipeSceneBuilder.
      serve.tutorial = RecipeSceneBuilder.Tutorial(scene, 2);
      serve.sessionMView = SessionMView(scene);
      // The table object exists only as the parent of dishHolder; Serve keeps no reference to it.
      serve.dishHolder = Obj("dishHolder", Obj("table", scene));
      serve.ingredients = Obj("ingredients", scene);

      // The intro object holds the scene root and gets an Animation with the scene_intro clip,
      // passed 1f and the name animFinish.
      var intro = Add<CookIntroAnim>("ServeIntroAnim", scene);
      intro.scene = scene;
      intro.gameObject.AddComponent<Animation>().AddClip("scene_intro", 1f, "animFinish");
    }

    static Judge Judge(GameObject scene)
    {
      // The judge is named Chef Lin and each remark list holds one line; the {$name} tokens are
      // placeholders for values of the judged dish.
      var j = Add<Judge>("Chef Lin", scene);
      j.requiredIngredientPenalty = new[] { "Where is the {$missing_ingredient}? {$recipe} needs it." };
      j.tasteProfilePenalty = new[] { "I wanted more {$missing_taste} and less {$wrong_taste}." };
      j.subtleFlavorBonus = new[] { "A subtle note of {$subtle_taste} under the {$primary_taste}. Lovely." };
      j.bestCookedIngredient = new[] { "The {$wellcooked_ingredient} is cooked just right." };
      // The prep token sits right before "cooked" with no space, so a prep such as over reads
      // overcooked.
      j.worstCookedIngredient = new[] { "The {$poorcooked_ingredient} is {$poorcooked_prep}cooked." };
      j.highAverageFlavor = new[] { "Everything in the wok was cooked with care." };
      j.lowAverageFlavor = new[] { "Watch the cooking times more closely." };
      j.highGestureScore = new[] { "Your wok work is a pleasure to watch." };
      j.lowGestureScore = new[] { "Keep up with the wok: toss and stir when asked." };
      j.lowColorBonus = new[] { "This plate needs more colour." };
      j.highColorBonus = new[] { "What a colourful plate!" };
      j.burnPenalty = new[] { "The {$burned_ingredient} was burnt." };
      j.overTossPenalty = new[] { "Too much food left the wok." };
      j.dishBonus = new[] { "The {$dish} shows it off well." };
      j.highGroupBonus = new[] { "A good balance of ingredient groups." };
      j.highTextureBonus = new[] { "Many textures in one bite." };
      j.noOptionals = new[] { "Try adding something of your own." };
      j.highOptionals = new[] { "The {$optional_ingredient} was a bold touch." };
      j.highRarityBonus = new[] { "Where did you find {$rare_ingredient}?" };
      j.aggregateBonus = new[] { "A fine dish overall." };
      j.aggregatePenalty = new[] { "Not your best, but keep cooking." };
      j.advancedFlavor = new[] { "At your level I expect more flavour." };
      j.advancedPresentation = new[] { "At your level I expect a finer presentation." };
      j.advancedOriginality = new[] { "At your level I expect more originality." };
      return j;
    }

    static ScoreDetailView Detail(string name, GameObject parent)
    {
      // Used for both scoreDetail on the scene and reviewDetail inside the review window.
      var d = Dialog<ScoreDetailView>(name, parent);
      d.ratingsDetail = Text("ratingsDetail", d.DUI);
      d.ratingsDetailHeader = Text("ratingsDetailHeader", d.DUI);
      Button("FBShareClose", d.DUI);
      return d;
    }

    static AwardView Award(GameObject scene)
    {
      // Fills the same ratingsDetail and ratingsDetailHeader fields as Detail, plus an avatar
      // anchor, a share button and a spinner.
      var a = Dialog<AwardView>("achievementView", scene);
      a.ratingsDetail = Text("ratingsDetail", a.DUI);
      a.ratingsDetailHeader = Text("ratingsDetailHeader", a.DUI);
      a.awardAvatar = Obj("awardAvatar", a.DUI).transform;
      a.fbshare = Button("AwardShare", a.DUI);
      Button("Awards", a.DUI);
      a.spinner = Panel("spinner", a.DUI);
      return a;
    }

    static LevelUpView LevelUp(GameObject scene)
    {
      var l = Dialog<LevelUpView>("levelView", scene);
      l.levelupText = Text("levelupText", l.DUI);
      l.unlock01 = Text("unlock01", l.DUI);
      l.unlock02 = Text("unlock02", l.DUI);
      l.unlock01icon = Obj("unlock01icon", l.DUI);
      l.unlock01icon.AddComponent<SpriteRenderer>();
      l.unlock02icon = Obj("unlock02icon", l.DUI);
      l.unlock02icon.AddComponent<SpriteRenderer>();
      l.marketSprites = new Sprite[6];
      // Six market sprites, each named market followed by the name of the Markets value i; for i 0
      // that is market plus the name of value 0, and an index with no member gives its number
      // instead.
      for (int i = 0; i < 6; i++) l.marketSprites[i] = new Sprite { name = "market" + (jargon.stirfried.grid.Market.Markets)i };
      l.recipeSprites = new Sprite[9];
      // Nine recipe sprites named recipes1 to recipes9; the name is one-based while the array
      // index is zero-based.
      for (int i = 0; i < 9; i++) l.recipeSprites[i] = new Sprite { name = "recipes" + (i + 1) };
      return l;
    }

    static AssignmentsDialog Todo(GameObject scene)
    {
      var t = Dialog<AssignmentsDialog>("todoView", scene);
      t.leveltext = Text("leveltext", t.DUI);
      t.slots = new AssignmentSlot[3];
      // The loop bound is slots.Length, so changing the array size at creation is enough to change
      // the slot count; slots are named slot1 to slot3.
      for (int i = 0; i < t.slots.Length; i++)
      {
        t.slots[i] = Add<AssignmentSlot>("slot" + (i + 1), t.DUI);
        t.slots[i].text = Text("text", t.slots[i].gameObject);
        t.slots[i].marker = Obj("marker", t.slots[i].gameObject);
      }
      // fullbar is a child of the bar that holds it.
      t.bar = Add<ProgressBar>("bar", t.DUI);
      t.bar.fullbar = Obj("fullbar", t.bar.gameObject);
      return t;
    }

    static ReviewWindow Review(GameObject scene)
    {
      var r = Add<ReviewWindow>("reviewwindow", scene);
      GameObject g = r.gameObject;
      r.window = Obj("window", g);
      // The flavor graph is built by PantryScene's helper rather than here.
      r.flavorGraph = PantryScene.FlavorGraph("flavorGraph", r.window);
      r.cookChart = Dialog<CookRatings>("cookChart", r.window);
      // Four meters, meter1 to meter4, each with a marker and a text, stored in order.
      r.cookChart.meters = new CookMeter[4];
      for (int i = 0; i < r.cookChart.meters.Length; i++)
      {
        var m = Add<CookMeter>("meter" + (i + 1), r.cookChart.DUI);
        m.marker = Obj("marker", m.gameObject);
        m.text = Text("text", m.gameObject);
        r.cookChart.meters[i] = m;
      }
      r.RecipeName = Text("RecipeName", r.window);
      foreach (var name in new[] { "ReviewFlavor", "ReviewCookScore", "ServeName", "ServePost", "ServeShare", "ServeReviewMinimize" })
        Button(name, r.window);
      // The restore button sits on the outer object, not inside window, unlike the minimize
      // button.
      r.restoreBtn = Button("ServeReviewRestore", g);
      r.capturer = Add<CameraCapture>("capturer", g);
      r.capturer.captureCamera = Add<Camera>("captureCamera", r.capturer.gameObject);
      r.capturer.captureCamera.enabled = false;
      r.spinner = Panel("spinner", g);
      // The review window gets its own score detail dialog, named reviewDetail, stored as its
      // achievementView.
      r.achievementView = Detail("reviewDetail", g);
      var friends = Dialog<FBFriendDialog>("frienddialog", g);
      friends.entries = new FBFriendDialogEntry[3];
      for (int i = 0; i < friends.entries.Length; i++)
      {
        var entry = Add<FBFriendDialogEntry>("friend" + (i + 1), friends.DUI);
        // Entries are placed three units apart: i 0, 1 and 2 give x -3, 0 and 3.
        entry.transform.localPosition = new Vector3(-3 + 3 * i, 0, 0);
        entry.gameObject.AddComponent<BoxCollider>();
        entry.friendavatar = Obj("friendavatar", entry.gameObject);
        entry.friendavatar.AddComponent<MeshRenderer>();
        entry.friendname = Text("friendname", entry.gameObject);
        friends.entries[i] = entry;
      }
      friends.nofriends = Text("nofriends", friends.DUI, "No friends to share with yet.").gameObject;
      Button("DialogClose", friends.DUI);
      r.frienddialog = friends;
      // The whole review window, restore button included, is deactivated after building, so it
      // starts hidden.
      g.SetActive(false);
      return r;
    }

    static GameObject SessionMView(GameObject scene)
    {
      // Returns the panel GameObject; the welcome and achievement dialogs and the badge live
      // inside it.
      var view = Panel("sessionMView", scene);
      var welcome = Dialog<SessionMWelcomeView>("welcome", view);
      Text("text", welcome.DUI, "Earn real rewards while you cook!");
      Button("SessionMPortal", welcome.DUI);
      var achievement = Dialog<SessionMAchievementView>("sessionMAchievement", view);
      achievement.nameMesh = Text("nameMesh", achievement.DUI);
      achievement.pointsMesh = Text("pointsMesh", achievement.DUI);
      // The achievement view holds the welcome view built just above, so welcome must be created
      // first.
      achievement.welcome = welcome;
      Button("claimAchievement", achievement.DUI);
      var badge = Add<SessionMBadgeButton>("badge", view);
      badge.badgeMesh = Text("badgeMesh", badge.gameObject);
      badge.badgeIcon = Add<SpriteRenderer>("badgeIcon", badge.gameObject);
      return view;
    }
  }
}
