/*
 * Holds serializable player progress: passed recipes with their best scores, achievements, custom
 * recipes, level, XP and a difficulty value tied to the level. completeRecipe records a pass when
 * the aggregate score reaches 0.6. It keeps one entry per product id, raises that entry's scores
 * only when an attempt does better, and adds XP on every pass. LevelUp raises the level and looks
 * up the next difficulty. The Get methods return copies of the lists. The set methods refill the
 * readonly lists in place, and a null argument leaves them as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jargon.stirfried.application;
using jargon.unity.x;
using jargon.stirfried.sessionm;

namespace jargon.stirfried
{
  [Serializable]
  public class Player
  {
    private readonly List<PassedRecipe> completedRecipes = new List<PassedRecipe>();
    private readonly List<Achievement> completedAchievements = new List<Achievement>();
    public readonly List<RecipeData> customrecipes = new List<RecipeData>();
    public readonly PlayerInfo playerinfo = new PlayerInfo();
    public const int MAX_CUSTOM_RECIPES = 48;
    private int level = 1;
    private int xp = 0;
    /// <summary>
    /// Starting difficulty for level 1. _LevelUp replaces it from a fixed table as the level rises.
    /// </summary>
    private float leveldifficulty = 0.1f;

    /// <summary>
    /// One stored pass per recipe, keyed by productid, holding the best scores reached so far.
    /// </summary>
    [Serializable]
    public class PassedRecipe
    {
      public string productid;
      public string title;
      public string avatarurl;
      public int level;
      public float flavorscore;
      public float presentationscore;
      public float originalityscore;
      public float aggregatescore;
    }

    public bool hasPassedRecipe(RecipeData recipe)
    {
      foreach (PassedRecipe pr in completedRecipes)
      {
        if (pr.productid.Equals(recipe.productid))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns the stored entry itself, so changes to it change the player's record. Returns null
    /// if the recipe was never passed.
    /// </summary>
    public PassedRecipe getPassedRecipe(RecipeData recipe)
    {
      foreach (PassedRecipe pr in completedRecipes)
      {
        if (pr.productid.Equals(recipe.productid))
        {
          return pr;
        }
      }
      return null;
    }

    public bool completeRecipe(RecipeData recipe, Score score)
    {
      return _completeRecipe(recipe, score);
    }

    public int Level()
    {
      return level;
    }

    public int XP()
    {
      return xp;
    }

    public void LevelUp()
    {
      _LevelUp();
    }

    public void addAchievement(Achievement achievement)
    {
      _addAchievement(achievement);
    }

    public float LevelDifficulty()
    {
      return leveldifficulty;
    }

    public void setLevel(int level)
    {
      this.level = level;
    }

    public void setLevelDifficulty(float leveldifficulty)
    {
      this.leveldifficulty = leveldifficulty;
    }

    public void setXP(int xp)
    {
      this.xp = xp;
    }

    /// <summary>
    /// Builds a new list on each call, so callers can change it without touching the stored
    /// recipes. If the field is null, an empty list is returned.
    /// </summary>
    public List<RecipeData> GetCustomRecipes()
    {
      List<RecipeData> list = new List<RecipeData>();
      if (customrecipes != null)
      {
        list.AddRange(customrecipes);
      }
      return list;
    }
   
    public List<PassedRecipe> GetCompletedRecipes()
    {
      List<PassedRecipe> list = new List<PassedRecipe>();
      list.AddRange(completedRecipes);
      return list;
    }

    public List<Achievement> GetCompletedAchievements()
    {
      List<Achievement> list = new List<Achievement>();
      list.AddRange(completedAchievements);
      return list;
    }

    public void setCustomRecipes(List<RecipeData> customRecipes)
    {
      if (customRecipes != null)
      {
        customrecipes.Clear();
        customrecipes.AddRange(customRecipes);
      }
    }
    
    public void setCompletedRecipes(List<PassedRecipe> completedRecipes)
    {
      if (completedRecipes != null)
      {
        this.completedRecipes.Clear();
        this.completedRecipes.AddRange(completedRecipes);
      }
    }

    public void setCompletedAchievements(List<Achievement> completedAchievements)
    {
      if (completedAchievements != null)
      {
        this.completedAchievements.Clear();
        this.completedAchievements.AddRange(completedAchievements);
      }
    }

    public void _addAchievement(Achievement achievement)
    {
      // Duplicates are ignored. Only an achievement that is newly added gets logged to
      // SessionMManager, under its sessionMAction name.
      if (!completedAchievements.Contains(achievement))
      {
        completedAchievements.Add(achievement);
        Singleton<SessionMManager>.instance.logAction(achievement.sessionMAction());
      }
    }

    void _LevelUp()
    {
      // The level is raised before the switch, so each case is the new level. Going from 4 to 5
      // sets 0.25, and every level past 9 falls to the default of 0.4.
      ++level;
      Singleton<SessionMManager>.instance.logAction("LevelUp");
      switch (level)
      {
        case 2: 
          leveldifficulty = 0.15f; break;
        case 3: 
          leveldifficulty = 0.18f; break;
        case 4: 
          leveldifficulty = 0.21f; break;
        case 5: 
          leveldifficulty = 0.25f; break; // 5
        case 6: 
          leveldifficulty = 0.29f; break;
        case 7: 
          leveldifficulty = 0.33f; break;
        case 8: 
          leveldifficulty = 0.37f; break;
        case 9: 
          leveldifficulty = 0.385f; break;
        default: 
          leveldifficulty = 0.4f; break; // 10
      }
    }

    bool _completeRecipe(RecipeData recipe, Score score)
    {
      bool success = false;
      float flavorscore = score.getFlavorScore();
      float presentationscore = score.getPresentationScore();
      float originalityscore = score.getOriginalityScore();
      float aggregatescore = score.getAggregateScore();

      // Below 0.6 nothing is stored, no XP is given, and the result is false.
      if (aggregatescore >= 0.6f)
      {
        PassedRecipe pr = new PassedRecipe();
        pr.productid = recipe.productid;
        pr.title = recipe.title;
        pr.level = recipe.level;
        pr.flavorscore = flavorscore;
        pr.presentationscore = presentationscore;
        pr.originalityscore = originalityscore;
        pr.aggregatescore = aggregatescore;

        bool found = false;
        // If the product already has an entry, it is updated only when the new aggregate beats the
        // stored one. Its title, level and avatar stay as they were first recorded.
        foreach (PassedRecipe p in completedRecipes)
        {
          if (pr.productid.Equals(p.productid))
          {
            found = true;
            if (aggregatescore > p.aggregatescore)
            {
              p.flavorscore = pr.flavorscore;
              p.presentationscore = pr.presentationscore;
              p.originalityscore = pr.originalityscore;
              p.aggregatescore = pr.aggregatescore;
            }
          }
        }

        // True is returned only for a first pass. A repeat pass returns false, even when it
        // improves the scores.
        if (!found)
        {
          pr.avatarurl = recipe.avatar;
          completedRecipes.Add(pr);
          success = true;
        }
        
        // XP grows by 100 times the amount the aggregate exceeds 0.5, truncated. An aggregate of
        // 0.75 gives 25 XP and 1.0 gives 50. Repeat passes earn XP too.
        float fxp = (aggregatescore - 0.5f);
        xp += (int)(fxp * 100);
      }

      return success;
    }

    bool _checkLevel()
    {
      int ip = 0;
      float maxflavorscore = 0;
      float maxpresentationscore = 0;
      float maxoriginalityscore = 0;

      int oldlevel = level;
      switch (level)
      {
        case 1: // check for level 2
          foreach (PassedRecipe pr in completedRecipes)
          {
            if (pr.level == 1)
            {
              ++ip;
              if (pr.flavorscore > maxflavorscore)
              {
                maxflavorscore = pr.flavorscore;
              }
              if (pr.presentationscore > maxpresentationscore)
              {
                maxpresentationscore = pr.presentationscore;
              }
              if (pr.originalityscore > maxoriginalityscore)
              {
                maxoriginalityscore = pr.originalityscore;
              }
            }
          }
          if (ip >= 4 && maxflavorscore >= 0.8f && maxoriginalityscore >= 0.8f && maxpresentationscore >= 0.8f)
          {
            ++level;
          }
          break;
        case 2: // check for level 3
          foreach (PassedRecipe pr in completedRecipes)
          {
            if (pr.level == 2)
            {
              ++ip;
              if (pr.flavorscore > maxflavorscore)
              {
                maxflavorscore = pr.flavorscore;
              }
              if (pr.presentationscore > maxpresentationscore)
              {
                maxpresentationscore = pr.presentationscore;
              }
              if (pr.originalityscore > maxoriginalityscore)
              {
                maxoriginalityscore = pr.originalityscore;
              }
            }
          }
          if (ip >= 6)
          {
            if (maxflavorscore >= 0.95f || maxoriginalityscore >= 0.95f || maxpresentationscore >= 0.95f)
            {
              level += 1;
            }
          }
          break;
        default:
          break;
      }

      return level > oldlevel;
    }
  }
}
