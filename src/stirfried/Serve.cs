/*
 * Runs the serve screen shown after a dish is cooked. Start prepares everything at once: in
 * ProChef mode it records the recipe result, grants achievements and a level-up, then swaps in the
 * prepared dish, scatters ingredient copies and fills the score texts. One frame later it
 * broadcasts animReadyStart to the Scene object. When the intro animation reports back, progress
 * is saved and the dish is captured. The score scroll opens after four seconds or on a tap, and
 * Next (or Escape) walks through pending dialogs before loading Home; in home cooking it may first
 * offer to save the recipe.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

using jargon.unity.x;
using jargon.stirfried.sessionm;
using jargon.stirfried.application;

namespace jargon.stirfried
{
  public class Serve : MonoBehaviour
  { 
    public ScoreWindow scorewindow;
    public ScoreDetailView scoreDetail;
    public jargon.stirfried.application.AwardView achievementView;
    public jargon.stirfried.application.LevelUpView levelView;
    public Dialog todoView;
    public jargon.stirfried.application.Judge judge;
    public Animator scrollanim;
    public Transform scroll;
    public jargon.stirfried.application.serveviews.ReviewWindow reviewwindow;
    public Dialog saveConfirm, recipefulldialog;
    public GameObject tutorial;
    public GameObject awardsbtn;
    public GameObject sessionMView;
    public GameObject dishHolder;
    public GameObject ingredients;
    
    private bool passed,levelup,todolist;
    private bool scrollopened;
    /// <summary>
    /// Time.time when the screen started; _Update opens the scroll once four seconds have passed
    /// since then.
    /// </summary>
    private float totaltick;
    private bool prochef;
    /// <summary>
    /// Cursor into achievements for the Awards button; int.MaxValue is used as a marker by
    /// _ServeSaveRecipe so that the press after the custom-recipe award leads home.
    /// </summary>
    private int awardindex=0;
    
    /// <summary>
    /// Achievements earned on this serve only, kept in the order they passed and shown one per
    /// Awards press.
    /// </summary>
    private readonly List<Achievement> achievements = new List<Achievement>();

    void Start()
    {
      _Start();  
    }
    
    void Update()
    {
      _Update();
    }
    
    public void animIntroFinished()
    {
      _animIntroFinished();
    }
    
    //--Bound to Buttons--
    
    public void ServeNext()
    {
      _Next();
    }
      
      public void ServeReplay()
      {
      _Replay();
      }
    
    public void ServeSaveRecipe()
    {
      _ServeSaveRecipe();
    }
    
    public void ServeSaveCancel()
    {
      _DialogClose();
    }
      
    public void ScoreScroll()
    {
      _ScoreScroll();
    }
    
    public void ScoreScrollClose()
    {
      _ScoreScrollClose();        
    }
    
    public void Awards()
    {
      _Awards();
    }
    
    public void FlavorScore()
    {
      detail(Evaluator.Category.Flavor);
    }
    
    public void PresentationScore()
    {
      detail(Evaluator.Category.Presentation);
    }
    
    public void OriginalityScore()
    {
      detail(Evaluator.Category.Originality);
    }
    
    //--Implement--
    
    void _Start()
    {
      Singleton<AnalyticsManager>.instance.ScreenView("Serve"); 
      
      checkAchievements();
      
      setupDish();
      
      placeFood();
      
      setupScore();
      
      StartCoroutine(coServeReady());
    }
    
    void _Update()
    {
      // _ScoreScroll sets scrollopened whatever the animator state, so this automatic open is
      // tried only once, and not at all if the player already tapped the scroll.
      if(!scrollopened && Time.time-totaltick > 4)
      {
        _ScoreScroll();
      }
      // Each press of Escape steps once, as a tap on Next does.
      if(Input.GetKeyDown(KeyCode.Escape))
      {
        _Next();
      }
    }
    
    void checkAchievements()
    {
      // Resets the award cursor, the list, the scroll flag and the start time before Update first
      // reads them.
      awardindex = 0;
      achievements.Clear();
      Model.instance.currentScene = Model.Scenes.Serve;
      scrollopened = false;
      totaltick = Time.time;
      prochef = Model.instance.playMode==Model.PlayMode.ProChef;
      
      try{
      
      // Only ProChef records results; in home cooking the score scroll is hidden and no awards are
      // granted.
      if(prochef)
      {
        passed = Model.instance.player.completeRecipe(Model.instance.recipe,Model.instance.score);   
        passed = true;
        
        // Each available achievement that passes is stamped with the recipe's productid, stored on
        // the player and kept locally for the Awards button.
        List<Achievement> achievements1 = Levels.instance.GetAvailableAchievements(Model.instance.player);
        foreach(Achievement a in achievements1)
        {
          if(a.pass(Model.instance.player,Model.instance.score))
          {
            a.productid = Model.instance.recipe.productid;
            Model.instance.player.addAchievement(a);
            achievements.Add(a);
          }
        }
      
        // Runs after the achievements loop, so the level check sees the player with this serve's
        // recipe and achievements already recorded.
        if(Levels.instance.pass(Model.instance.player))  
        {
          levelup = true;
          Model.instance.player.LevelUp();
        }        
      }
      else scroll.gameObject.SetActive(false);
      
      // The awards button appears only when this serve earned at least one achievement; if
      // anything above throws, the exception is logged and this line is skipped.
      awardsbtn.SetActive(achievements.Count>0);
      
      }catch(Exception e) { DBG.m(e); }
    }

    void setupDish()
    {
      if(Model.instance.preppedDish!=null)
      {
        try
        {
          // The placeholder is replaced by an instance of the prepared dish under the same parent.
          // The instance's own localPosition is read before reparenting and written back after,
          // because assigning transform.parent keeps the world position and would otherwise change
          // the local offset.
          Transform parent = dishHolder.transform.parent;
          UnityEngine.Object.Destroy(dishHolder);
          dishHolder = UnityEngine.Object.Instantiate(Model.instance.preppedDish) as GameObject;
          Vector3 localpos = dishHolder.transform.localPosition;
          dishHolder.transform.parent = parent;
          dishHolder.transform.localPosition = localpos;
        }catch(Exception e) { DBG.m(e); }
      }
    }
    
    void placeFood()
    {
      try
      {
        // Each cooked ingredient gets a fresh copy; copies without an Ingredient component are
        // left as instantiated and are not placed.
        foreach(Model.CookingIngredient ci in Model.instance.cookingIngredients)
        {
          GameObject obj = UnityEngine.Object.Instantiate(ci.ingredientObj) as GameObject;
          Ingredient iio =  obj.GetComponent<Ingredient>();
          
          if(iio!=null)
          {
            obj.transform.parent = ingredients.transform;
            // Scatters copies around the ingredients anchor, with an x offset in [-0.5, 0.5) and a
            // z offset in [-1, 1); for example, Random.value 0.25 gives x minus 0.25 and z minus
            // 0.5.
            Vector3 pos = new Vector3(ingredients.transform.position.x+(UnityEngine.Random.value-0.5f),
                                        ingredients.transform.position.y,
                                        ingredients.transform.position.z+(UnityEngine.Random.value*2-1));
            obj.transform.position = pos;
            // Flipped 180 degrees about x with a random yaw between -45 and 45 degrees, then
            // shrunk to 40 percent.
            obj.transform.Rotate(new Vector3(180f,(UnityEngine.Random.value-0.5f)*90,0f));
            obj.transform.localScale = new Vector3(0.4f,0.4f,0.4f);
            
            if(iio.portion!=null)
            {
              // The portion takes the cooked material when one was recorded and is made visible.
              // Its rigidbody is frozen so it stays where placed instead of falling or drifting,
              // and it is moved to the Default layer.
              Renderer r = iio.portion.GetComponentInChildren<Renderer>();
              if(r!=null)
              {
                if(ci.ingredientMaterial!=null)
                  r.material = ci.ingredientMaterial;
              }
              iio.portion.SetActive(true);
              Rigidbody rb = iio.portion.GetComponentInChildren<Rigidbody>();
              if(rb!=null)
              {
                rb.constraints = RigidbodyConstraints.FreezeAll;
              }
              iio.portion.layer = LayerMask.NameToLayer("Default");
            }
            
            if(iio.whole!=null)
            {
              // The whole model is removed unless it is the same object as the portion, in which
              // case destroying it would also remove the shown portion.
              if(iio.whole!=iio.portion)
                UnityEngine.Object.Destroy(iio.whole);
            }
          }
        }
      }catch(Exception e) { DBG.m(e); }
    }
    
    void setupScore()
    {
      if(prochef) 
      {
        try{
        Score s = Model.instance.score;
      
        scorewindow.flavorScore.text = s.FlavorScore();
        scorewindow.presentationScore.text = s.PresentationScore();
        scorewindow.originalityScore.text = s.OriginalityScore();
        scorewindow.aggregateScore.text = s.OverAllScore();
        
        float flavorScored = s.getFlavorScore();
        float presenScored = s.getPresentationScore();
        float origScored = s.getOriginalityScore();
        float totalScored = s.getAggregateScore();
        
        // Both start at Flavor and change only when another category is strictly above (or below)
        // both others, so ties stay on Flavor: flavor 0.5, presentation 0.8 and originality 0.8
        // give max Flavor and min Flavor.
        Evaluator.Category max = Evaluator.Category.Flavor, min = Evaluator.Category.Flavor;
        if(presenScored>flavorScored && presenScored>origScored)
          max = Evaluator.Category.Presentation;
        else if(origScored>flavorScored && origScored>presenScored)
          max = Evaluator.Category.Originality;        
        if(presenScored<flavorScored && presenScored<origScored)
          min = Evaluator.Category.Presentation;
        else if(origScored<flavorScored && origScored<presenScored)
          min = Evaluator.Category.Originality;
        
        Evaluator evaluator = Evaluator.instance;
        // The judge's verdict on the strongest category opens the notes. The weakest-category and
        // difficulty verdicts follow only when non-empty, and a retry line is added when the
        // aggregate is below 0.6.
        string space = evaluator.getVerdict(judge,max,true);
        string description = evaluator.getVerdict(judge,min,false);
        string difficulty = evaluator.getDifficultyVerdict(judge);
        string ratingsScore = judge.name+"'s Notes:\n"+
                              space + (description.Length>0?("\n"+description):string.Empty) + (difficulty.Length>0?("\n"+difficulty):string.Empty) +
                              (totalScored < 0.6f ? "\n\nPlease try this recipe again.":string.Empty);
        
        scorewindow.ratingsScore.text = ratingsScore;
        
        }catch(Exception e) { DBG.m(e); }
      }
    }
    
    IEnumerator coServeReady()
    {
      // Waits one frame so every Start in the scene has finished before the Scene object is told
      // to begin its ready animation.
      yield return null;
      
      GameObject scene = GameObject.Find("Scene");
      if(scene!=null)
        scene.BroadcastMessage("animReadyStart"); 
    }
    
    void onScrollOpened()
    {
      // The score text appears 1.1 seconds after the unroll is triggered, through showText.
      Invoke("showText",1.1f);
    }
    
    void showText()
    {      
      if(prochef)
      {
        scorewindow.gameObject.SetActive(true);
        // delay and sound
        TextMeshFormatter.format(scorewindow.ratingsScore,scorewindow.ratingsScore.text,3.2f);
      }
      else
      {
        reviewwindow.gameObject.SetActive(true);
      }
    }
    
    void detail(Evaluator.Category category)
    {
      // The title uses the enum name, so Flavor gives "Flavor NOTES:", and the body is the judge's
      // verdict for that one category.
      scoreDetail.Show(string.Empty+category+" NOTES:",
                        judge.name+"'s Notes:\n"+Evaluator.instance.getVerdict(judge,category));
    }
    
    void _ScoreScroll()
    {
      scrollopened = true;
      // Toggles the scroll only from a resting state. From rolled idle it unrolls and schedules
      // the text, from unrolled idle it hides the score window and rolls up, and during a
      // transition it does nothing.
      AnimatorStateInfo asi = scrollanim.GetCurrentAnimatorStateInfo(0);
      if(asi.nameHash==Animator.StringToHash("Roll_Unroll.ScrollIdle"))
      {
        scrollanim.SetBool("Unroll",true);
        onScrollOpened(); 
      }
      else
      if(asi.nameHash==Animator.StringToHash("Roll_Unroll.ScrollUnrolledIdle"))
      {
        if(scorewindow!=null)
          scorewindow.gameObject.SetActive(false);
        scrollanim.SetBool("Unroll",false);     
      }
    }  
    
    void _ScoreScrollClose()
    {
      scrollopened = true;
      // Uses the same state checks as _ScoreScroll, so a close request while the scroll is rolled
      // unrolls it.
      AnimatorStateInfo asi = scrollanim.GetCurrentAnimatorStateInfo(0);
      if(asi.nameHash==Animator.StringToHash("Roll_Unroll.ScrollIdle"))
      {
        scrollanim.SetBool("Unroll",true);
        onScrollOpened(); 
      }
      else
      if(asi.nameHash==Animator.StringToHash("Roll_Unroll.ScrollUnrolledIdle"))
      {
        if(scorewindow!=null)
          scorewindow.gameObject.SetActive(false);
        scrollanim.SetBool("Unroll",false);      
      }
    }
    
    // NEXT
    void _Next()
    {      
      // ProChef steps go one per press, each first closing the award, level and to-do dialogs.
      // With a level-up the presses show the level view, then the to-do dialog, then load Home;
      // without one, the to-do dialog and then Home.
      if(prochef)
      {
        achievementView.DialogClose();
        levelView.DialogClose();
        todoView.DialogClose();
    
        // The dish capture is attached once, on the first press, as the avatar of the recipe the
        // player passed; a null file path leaves the existing one.
        if(passed)
        {
          passed = false;
          Player.PassedRecipe pr = Model.instance.player.getPassedRecipe(Model.instance.recipe);
          
          if(pr!=null)
          {
            string productid = Model.instance.recipe.productid;
            string fileurl = reviewwindow.saveCapture(productid);
            if(fileurl!=null)
              pr.avatarurl = fileurl;
          }
        }
       
        if(levelup)
        {
          levelup = false;
          levelView.Show(Model.instance.player.Level());
        }
        else
        if(!todolist)
        {
          todolist = true;
          todoView.DialogOpen();
        }
        else
          GoNext();
      }
      else
      {
        // In home cooking a named recipe is offered for saving while the player has fewer than 48
        // custom recipes; with an empty name or a full list, Next goes straight home.
        string name = reviewwindow.RecipeName.text;
        if(name!=null && name.Length>0)
        {
          if(Model.instance.player.customrecipes.Count<48)
          {
            saveConfirm.DialogOpen();
          }
          else
          {
            GoNext();
          }
        }
        else GoNext();    
      }
    }
    
    void _Awards()
    {   
      // Each press shows the next earned achievement with the payoff sound. The press after the
      // last one closes the view and resets the cursor, so a later press starts over from the
      // first.
      if(awardindex<achievements.Count)
      {
        Achievement a = achievements[awardindex];
        achievementView.Show(a);
        SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.Payoff);
        
        awardindex++; 
      }
      else
      {
        if(awardindex==int.MaxValue) // implies custom recipe
          Invoke("GoNext",0.25f);
            
        awardindex=0;
        achievementView.DialogClose();
      } 
    }
    
    void _animIntroFinished()
    {
      // The tutorial is shown on the first play only, and the flag is cleared before the save
      // below writes the model.
      if(Model.instance.firstplay)
      {
        tutorial.SetActive(true);
        Model.instance.firstplay = false;
      }
      
      if(!prochef)
      {   
        // Home cooking shows the review window through Invoke with zero delay rather than by
        // calling showText directly.
        Invoke("showText",0f);
        
        Singleton<SessionMManager>.instance.logAction("PlayHomeCooking");
      }
      else
      {
        Singleton<SessionMManager>.instance.logAction("PlayProChef");
        
        // The level counts as complete once the player's passed recipes for it reach the number of
        // recipes listed for that level, for example 5 of 5. completeLevel is reached only while
        // the level is not yet marked.
        int levelid = Model.instance.recipe.level;
        if(!Singleton<SessionMManager>.instance.hasCompletedLevel(levelid))
        {
          List<Player.PassedRecipe> ppr = Model.instance.player.GetCompletedRecipes();
          List<SKU> levelRecipes = Singleton<SKUManager>.instance.levelRecipes(levelid);
          int count=0;
          foreach(Player.PassedRecipe pr in ppr) if(pr.level==levelid) count++;          
          if(count>=levelRecipes.Count)
            Singleton<SessionMManager>.instance.completeLevel(levelid);
        }
      }
      
      // Saving the model, capturing the dish for the review window and revealing the SessionM view
      // all wait until the intro has finished.
      Model.instance.save();
      reviewwindow.capture();
      sessionMView.SetActive(true);
    }
    
    void _Replay()
    {
      // Replay returns to the Market scene.
      Application.LoadLevel("Market");
      SoundManager.instance.SceneChange(Model.Scenes.Market);
    
    }
    
    void _ServeSaveRecipe()
    {      
      saveConfirm.DialogClose();
      CustomRecipeAchievement cra = new CustomRecipeAchievement();
      // The first saved custom recipe earns the custom-recipe achievement. It is shown at once,
      // and awardindex is set to int.MaxValue so the next Awards press goes home instead of
      // cycling achievements.
      if(!Model.instance.player.GetCompletedAchievements().Contains(cra))
      {
        Model.instance.player.addAchievement(cra);
        achievementView.Show(cra);
        SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.Payoff);
        
        awardindex = int.MaxValue;
      }
      else
      {
        // Later saves go home after half a second, unless the player already has 47 or more custom
        // recipes, in which case the recipe-full dialog opens instead.
        if(Model.instance.player.customrecipes.Count>=47)
          recipefulldialog.DialogOpen();
        else
          Invoke("GoNext",0.5f);
      }
    }
    
    void _DialogClose()
    {
      // Cancelling the save prompt goes home without saving.
      GoNext();
    }
    
    void GoNext()
    {
      // Loads Home and tells the sound manager about the scene change.
      Application.LoadLevel("Home");
      SoundManager.instance.SceneChange(Model.Scenes.Home);
    }
  }
}
