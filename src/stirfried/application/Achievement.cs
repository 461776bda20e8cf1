/*
 * Defines game achievements as serializable objects that each answer two questions. qualify says
 * whether a player may attempt it now, and pass says whether a score or the current session meets
 * its goal. Identity is the numeric id alone, so a newly built instance compares equal to one
 * stored in a player's completed list, which is how the tiered qualify checks find their
 * prerequisites. Score awards compare flavor, presentation, originality or aggregate values
 * against fixed thresholds, wok and combo awards read the session's gesture list from
 * GestureManager, and recipe awards count the player's saved records.
 */
using System;
using System.Collections.Generic;

namespace jargon.stirfried.application {
  [Serializable()]
  public abstract class Achievement {
    /// <summary>
    /// Returns whether the player may attempt this achievement now; higher tiers require the lower
    /// tier already completed plus a minimum Level().
    /// </summary>
    public abstract bool qualify(Player player);
    /// <summary>
    /// Returns whether the goal is met; several subclasses ignore score and read player data or the
    /// global gesture list instead.
    /// </summary>
    public abstract bool pass(Player player, Score score);

    /// <summary>
    /// Sole identity key: Equals and GetHashCode use only this, so two achievements with the same
    /// id are interchangeable in lists and sets, and subclasses need distinct ids to be told apart.
    /// </summary>
    public long id;
    public string productid;
    public string title;
    public string description;
    public string avatar;       //image
    public int version;

    /// <summary>
    /// Protected so only subclasses, which fill in id, title, description and avatar, can be
    /// created.
    /// </summary>
    protected Achievement() {
    }

    public string GetID() {
      return productid;
    }

    /// <summary>
    /// Base returns an empty string; subclasses with an icon return its image location.
    /// </summary>
    public virtual string avatarURL() {
      return string.Empty;
    }

    /// <summary>
    /// Base returns an empty string; subclasses that override it return a fixed action key string.
    /// </summary>
    public virtual string sessionMAction() {
      return string.Empty;
    }

    public int getVersion() {
      return version;
    }

    /// <summary>
    /// Shows the description text; ShareStirFryAchievement overrides it to choose between two
    /// messages.
    /// </summary>
    public override string ToString() {
      return description;
    }

    /// <summary>
    /// Hashes id only, matching Equals, so hash-based collections treat same-id instances as one.
    /// </summary>
    public override int GetHashCode() {
      return id.GetHashCode();
    }

    /// <summary>
    /// Equal when o is any Achievement with the same id, whatever its runtime subclass; null or a
    /// non-Achievement gives false through the as-cast. Example: a new GoodFlavorAchievement equals
    /// a stored one because both have id 1000, which List.Contains relies on.
    /// </summary>
    public override bool Equals(object o) {
      Achievement a = o as Achievement;
      if (a != null) {
        return (a.id == this.id);
      }
      return false;
    }
  }

  /// <summary>
  /// Open to every player and passes once the current session's gesture list holds at least one
  /// Combo gesture.
  /// </summary>
  [Serializable()]
  public class ComboAchievement : Achievement {
    public ComboAchievement() {
      id = 3002;
      title = "Combo Gesture";
      description = "You have discovered Combo Gestures!";
      avatar = "FortuneCookie_Gold_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_fortunecookie_gold_tex.png";
    }

    public override string sessionMAction() {
      return "ComboAward";
    }

    public override bool qualify(Player player) {
      return true;
    }

    public override bool pass(Player player, Score score) {
      // Reads the shared gesture list from the GestureManager singleton, so the score argument is
      // unused; an empty list gives false.
      List<GestureManager.Gesture> gestures = GestureManager.instance.getGestures();
      foreach (GestureManager.Gesture g in gestures) {
        if (g.type == GestureManager.Gesture.Type.Combo) {
          return true;
        }
      }
      return false;
    }
  }
    
  /// <summary>
  /// Open to every player and passes as soon as the player has at least one custom recipe,
  /// regardless of score.
  /// </summary>
  [Serializable()]
  public class CustomRecipeAchievement : Achievement {
    public CustomRecipeAchievement() {
      id = 4010;
      title = "Custom Recipe";
      description = "You have created your own Recipe!\nIt will be added to your recipe book.";
      avatar = "FortuneCookie_Red_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_fortunecookie_red_tex.png";
    }

    public override bool qualify(Player player) {
      return true;
    }

    public override bool pass(Player player, Score score) {
      return player.customrecipes.Count > 0;
    }
  }

  /// <summary>
  /// Second flavor tier: requires Good Flavor completed and level 2 or higher, then a flavor score
  /// of at least 0.9.
  /// </summary>
  [Serializable()]
  public class ExcellentFlavorAchievement : Achievement {
    public ExcellentFlavorAchievement() {
      id = 1010;
      title = "Excellent Flavor";
      description = "You got an award for Excellent Flavor!";
      avatar = "Flavor_Award_Silver_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_flavor_silver_tex.png";
    }

    public override string sessionMAction() {
      return "ExcellentFlavor";
    }

    public override bool qualify(Player player) {
      // The new GoodFlavorAchievement is built only for comparison; Contains matches it against
      // the stored instance through Equals on id 1000.
      return player.GetCompletedAchievements().Contains((Achievement)new GoodFlavorAchievement()) 
        && player.Level() > 1;
    }

    public override bool pass(Player player, Score score) {
      return score.getFlavorScore() >= 0.9f;
    }
  }

  /// <summary>
  /// Second originality tier, mirroring Excellent Flavor: Good Originality completed, level 2 or
  /// higher, originality score of at least 0.9.
  /// </summary>
  [Serializable()]
  public class ExcellentOriginalityAchievement : Achievement {
    public ExcellentOriginalityAchievement() {
      id = 1012;
      title = "Excellent Originality";
      description = "You got an award for Excellent Originality!";
      avatar = "Originality_Award_Silver_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_originality_silver_tex.png";
    }

    public override string sessionMAction() {
      return "ExcellentOriginality";
    }

    public override bool qualify(Player player) {
      return player.GetCompletedAchievements().Contains((Achievement)new GoodOriginalityAchievement()) 
        && player.Level() > 1;
    }

    public override bool pass(Player player, Score score) {
      return score.getOriginalityScore() >= 0.9f;
    }
  }
    
  /// <summary>
  /// Second overall tier: Good Overall completed, level 2 or higher, aggregate of at least 0.93,
  /// between the 0.85 of Good and the 0.98 of Outstanding.
  /// </summary>
  [Serializable()]
  public class ExcellentOverallAchievement : Achievement {
    public ExcellentOverallAchievement() {
      id = 2001;
      title = "Excellent Overall";
      description = "You got an Excellent Overall score!";
      avatar = "Overall_Award_Silver_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_overall_silver_tex.png";
    }

    public override string sessionMAction() {
      return "ExcellentOverall";
    }

    public override bool qualify(Player player) {
      return player.GetCompletedAchievements().Contains((Achievement)new GoodOverallAchievement()) 
        && player.Level() > 1;
    }

    public override bool pass(Player player, Score score) {
      return score.getAggregateScore() >= 0.93f;
    }
  }
    
  /// <summary>
  /// Second presentation tier: Good Presentation completed, level 2 or higher, presentation score
  /// of at least 0.9.
  /// </summary>
  [Serializable()]
  public class ExcellentPresentationAchievement : Achievement {
    public ExcellentPresentationAchievement() {
      id = 1011;
      title = "Excellent Presentation";
      description = "You got an award for Excellent Presentation!";
      avatar = "Presentation_Award_Silver_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_presentation_silver_tex.png";
    }

    public override string sessionMAction() {
      return "ExcellentPresentation";
    }

    public override bool qualify(Player player) {
      return player.GetCompletedAchievements().Contains((Achievement)new GoodPresentationAchievement()) 
        && player.Level() > 1;
    }

    public override bool pass(Player player, Score score) {
      return score.getPresentationScore() >= 0.9f;
    }
  }

  /// <summary>
  /// First flavor tier, open from level 1 and passing at a flavor score of 0.8 or more, so exactly
  /// 0.8 passes.
  /// </summary>
  [Serializable()]
  public class GoodFlavorAchievement : Achievement {
    public GoodFlavorAchievement() {
      id = 1000;
      title = "Good Flavor";
      description = "You got an award for Good Flavor!";
      avatar = "Flavor_Award_Bronze_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_flavor_bronze_tex.png";
    }

    public override bool qualify(Player player) {
      return player.Level() >= 1;
    }

    public override bool pass(Player player, Score score) {
      return score.getFlavorScore() >= 0.8f;
    }
  }

  /// <summary>
  /// First originality tier, open from level 1 and passing at an originality score of 0.8 or more.
  /// </summary>
  [Serializable()]
  public class GoodOriginalityAchievement : Achievement {
    public GoodOriginalityAchievement() {
      id = 1002;
      title = "Good Originality";
      description = "You got an award for Good Originality!";
      avatar = "Originality_Award_Bronze_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_originality_bronze_tex.png";
    }

    public override bool qualify(Player player) {
      return player.Level() >= 1;
    }

    public override bool pass(Player player, Score score) {
      return score.getOriginalityScore() >= 0.8f;
    }
  }

  /// <summary>
  /// First overall tier, with no level or prerequisite gate; passes at an aggregate of 0.85 or
  /// more.
  /// </summary>
  [Serializable()]
  public class GoodOverallAchievement : Achievement {
    public GoodOverallAchievement() {
      id = 2000;
      title = "Good Overall";
      description = "You got a Good Overall score!";
      avatar = "Overall_Award_Bronze_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_overall_bronze_tex.png";
    }

    public override bool qualify(Player player) {
      return true;
    }

    public override bool pass(Player player, Score score) {
      return score.getAggregateScore() >= 0.85f;
    }
  }

  /// <summary>
  /// First presentation tier, open from level 1 and passing at a presentation score of 0.8 or more.
  /// </summary>
  [Serializable()]
  public class GoodPresentationAchievement : Achievement {
    public GoodPresentationAchievement() {
      id = 1001;
      title = "Good Presentation";
      description = "You got an award for Good Presentation!";
      avatar = "Presentation_Award_Bronze_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_presentation_bronze_tex.png";
    }

    public override bool qualify(Player player) {
      return player.Level() >= 1;
    }

    public override bool pass(Player player, Score score) {
      return score.getPresentationScore() >= 0.8f;
    }
  }

  /// <summary>
  /// Counts completed recipes of level 1 and passes at four or more; offered only while the player
  /// is exactly level 1.
  /// </summary>
  [Serializable()]
  public class LevelOneRecipeAchievement : Achievement {
    public LevelOneRecipeAchievement() {
      id = 1003;
      title = "Pass 4 Level 1 Recipes";
      description = "You have passed 4 Level 1 Recipes!";
    }

    public override bool qualify(Player player) {
      return player.Level() == 1;
    }

    public override bool pass(Player player, Score score) {
      int cnt = 0;
      List<Player.PassedRecipe> passed = player.GetCompletedRecipes();
      // Every list entry with level 1 adds one, so entries are counted rather than distinct
      // recipes.
      foreach (Player.PassedRecipe r in passed) {
        if (r.level == 1) {
          cnt += 1;
        }
      }
      return cnt >= 4;
    }
  }

  /// <summary>
  /// Counts completed level-2 recipes and passes at six or more; offered from level 2 upward.
  /// </summary>
  [Serializable()]
  public class LevelTwoRecipeAchievement : Achievement {
    public LevelTwoRecipeAchievement() {
      id = 1004;
      title = "Pass 6 Level 2 Recipes";
      description = "You have passed 6 Level 2 Recipes!";
    }

    public override bool qualify(Player player) {
      return player.Level() > 1;
    }
    
    public override bool pass(Player player, Score score) {
      int cnt = 0;
      List<Player.PassedRecipe> passed = player.GetCompletedRecipes();
      foreach (Player.PassedRecipe r in passed) {
        if (r.level == 2) {
          cnt += 1;
        }
      }
      return cnt >= 6;
    }
  }
    
  /// <summary>
  /// Top flavor tier: Excellent Flavor completed and level 3 or above; the test is strictly above
  /// 0.98, so a score of 0.98 fails.
  /// </summary>
  [Serializable()]
  public class OutstandingFlavorAchievement : Achievement {
    public OutstandingFlavorAchievement() {
      id = 4000;
      title = "Outstanding Flavor";
      description = "You got an award for Outstanding\nFlavor!";
      avatar = "Flavor_Award_Gold_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_flavor_gold_tex.png";
    }

    public override string sessionMAction() {
      return "OutstandingFlavor";
    }

    public override bool qualify(Player player) {
      return player.GetCompletedAchievements().Contains((Achievement)new ExcellentFlavorAchievement()) 
        && player.Level() > 2;
    }

    public override bool pass(Player player, Score score) {
      return score.getFlavorScore() > 0.98f;
    }
  }

  /// <summary>
  /// Top originality tier: Excellent Originality completed, level 3 or above, originality strictly
  /// above 0.98.
  /// </summary>
  [Serializable()]
  public class OutstandingOriginalityAchievement : Achievement {
    public OutstandingOriginalityAchievement() {
      id = 4002;
      title = "Outstanding Originality";
      description = "You got an award for Outstanding\nOriginality!";
      avatar = "Originality_Award_Gold_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_originality_gold_tex.png";
    }

    public override string sessionMAction() {
      return "OutstandingOriginality";
    }

    public override bool qualify(Player player) {
      return player.GetCompletedAchievements().Contains((Achievement)new ExcellentOriginalityAchievement()) 
        && player.Level() > 2;
    }

    public override bool pass(Player player, Score score) {
      return score.getOriginalityScore() > 0.98f;
    }
  }

  /// <summary>
  /// Top overall tier: Excellent Overall completed and level 3 or above. Its comparison is &gt;=
  /// 0.98, unlike the strict test of the other Outstanding awards, so an aggregate of exactly 0.98
  /// passes.
  /// </summary>
  [Serializable()]
  public class OutstandingOverallAchievement : Achievement {
    public OutstandingOverallAchievement() {
      id = 2002;
      title = "Outstanding Overall";
      description = "You got an Outstanding Overall score!";
      avatar = "Overall_Award_Gold_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_overall_gold_tex.png";
    }

    public override string sessionMAction() {
      return "OutstandingOverall";
    }

    public override bool qualify(Player player) {
      return player.GetCompletedAchievements().Contains((Achievement)new ExcellentOverallAchievement()) 
        && player.Level() > 2;
    }

    public override bool pass(Player player, Score score) {
      return score.getAggregateScore() >= 0.98f;  
    }
  }

  /// <summary>
  /// Top presentation tier: Excellent Presentation completed, level 3 or above, presentation
  /// strictly above 0.98.
  /// </summary>
  [Serializable()]
  public class OutstandingPresentationAchievement : Achievement {
    public OutstandingPresentationAchievement() {
      id = 4001;
      title = "Outstanding Presentation";
      description = "You got an award for Outstanding\nPresentation!";
      avatar = "Presentation_Award_Gold_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_presentation_gold_tex.png";
    }

    public override string sessionMAction() {
      return "OutstandingPresentation";
    }

    public override bool qualify(Player player) {
      return player.GetCompletedAchievements().Contains((Achievement)new ExcellentPresentationAchievement()) 
        && player.Level() > 2;
    }

    public override bool pass(Player player, Score score) {
      return score.getPresentationScore() > 0.98f;
    }
  }

  /// <summary>
  /// pass always returns false, so score evaluation never grants this one; ToString picks its
  /// message from the player's best utensil.
  /// </summary>
  [Serializable()]
  public class ShareStirFryAchievement : Achievement {
    public ShareStirFryAchievement() {
      id = 4011;
      title = "Share Custom Recipe";
      description = "Your stirring spoon has been upgraded!";
      avatar = "FortuneCookie_Blue_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_fortunecookie_blue_tex.png";
    }

    public override string sessionMAction() {
      return "ShareRecipe";
    }

    public override bool qualify(Player player) {
      return true;
    }

    public override bool pass(Player player, Score score) {
      return false;
    }

    /// <summary>
    /// Finds the highest-ranked utensil in the pantry, then compares that rank with the rank of the
    /// SKU carrying the fixed spoon productid from SKUManager. If the pantry's best is strictly
    /// higher it returns the shared-recipe message; otherwise it returns the description about the
    /// upgraded spoon.
    /// </summary>
    public override string ToString() {
      //get top utensil
      SKU utensil = null;
      int  topRank = 0;
      // meta is a comma-separated tag list; an SKU counts as a utensil when one tag is exactly
      // "utensil", and its rank comes from a "rank.N" tag. Example: "utensil,rank.3" gives rank 3.
      foreach (SKU s in Model.instance.pantry) {
        List<string> metainfo = new List<string>(s.meta.Split(','));
        if (metainfo.Contains("utensil")) {
          foreach (string m in metainfo) {
            if (m.StartsWith("rank.")) {
              string[] rank = m.Split('.');
              int currank = (int)Convert.ToDouble(rank[1]);
              // The comparison is strict and starts from 0, so utensils ranked 0 or lower are
              // never chosen, and on equal ranks the first one found is kept.
              if (currank > topRank) {
                topRank = currank;
                utensil = s;
              }
            }
          }
        }
      }

      // With no ranked utensil, utensil stays null and the description is returned.
      if (utensil != null) {
        List<SKU> all = jargon.unity.x.Singleton<SKUManager>.instance.allSKUs();
        foreach (SKU s in all) {
          if (s.productid.Equals("jargon.stirfried.basic.largespoon.utensil")) {
            List<string> metainfo = new List<string>(s.meta.Split(','));
            foreach (string m in metainfo) {
              if (m.StartsWith("rank.")) {
                string[] ranks = m.Split('.');
                int rank = (int)Convert.ToDouble(ranks[1]);
                if (topRank > rank) {
                  return "You shared a recipe on Facebook!";
                }
              }
            }
            // Stops after the first SKU with the matching productid, whether or not its meta had a
            // rank tag.
            break;
          }
        }
      }
      return description;
    }
  }

  /// <summary>
  /// Passes when the session has more than five gestures, so six or more, and none is ranked Bad;
  /// the first Bad ends the scan.
  /// </summary>
  [Serializable()]
  public class WokApprenticeAchievement : Achievement {
    public WokApprenticeAchievement() {
      id = 4101;
      title = "Wok Apprentice";
      description = "You performed all the gestures!";
      avatar = "Wok_Award_Bronze_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_wok_bronze_tex.png";
    }

    public override bool qualify(Player player) {
      return true;
    }

    public override bool pass(Player player, Score score) {
      bool notonly      = true;
      int  rankedCnt    = 0;
      List<GestureManager.Gesture> gestures = GestureManager.instance.getGestures();
      foreach (GestureManager.Gesture g in gestures) {
        if (g.rank == GestureManager.Gesture.Rank.Bad) {
          notonly   = false;
          break;
        }
        rankedCnt += 1;
      }
      // An empty gesture list leaves rankedCnt at 0 and fails.
      return notonly && rankedCnt > 5;
    }
  }
    
  /// <summary>
  /// Highest wok tier, needing Wok Master and level 4 or above. Every Flip and Stir must be
  /// Perfect, any Toss fails, and at least six Combo gestures are needed.
  /// </summary>
  [Serializable()]
  public class WokGodAchievement : Achievement {
    public WokGodAchievement() {
      id = 4104;
      title = "God of Cookery";
      description = "You are the one true Chef!";
      avatar = "Wok_Award_Diamond_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_wok_diamond_tex.png";
    }

    public override string sessionMAction() {
      return "WokGod";
    }

    public override bool qualify(Player player) {
      return player.GetCompletedAchievements().Contains((Achievement)new WokMasterAchievement()) 
        && player.Level() > 3;
    }

    public override bool pass(Player player, Score score) {
      bool notonly      = true;
      int  rankedCnt    = 0;
      List<GestureManager.Gesture> gestures = GestureManager.instance.getGestures();
      // Unlike the other wok checks this loop never stops early; a failure only clears notonly,
      // and gesture types not listed in the switch are ignored.
      foreach (GestureManager.Gesture g in gestures) {
        switch (g.type) {
          case GestureManager.Gesture.Type.Flip:
            if (g.rank != GestureManager.Gesture.Rank.Perfect) {
              notonly = false; 
            }
            break;
          case GestureManager.Gesture.Type.Toss:
            notonly = false;
            break;
          case GestureManager.Gesture.Type.Stir:
            if (g.rank != GestureManager.Gesture.Rank.Perfect) {
              notonly = false;
            }
            break;
          case GestureManager.Gesture.Type.Combo:
            rankedCnt += 1;
            break;
        }
      }
      return notonly && rankedCnt > 5;
    }
  }

  /// <summary>
  /// Third wok tier, needing Wok Pro and level 3 or above; every gesture must be ranked Perfect or
  /// Combo, and there must be at least eleven.
  /// </summary>
  [Serializable()]
  public class WokMasterAchievement : Achievement {
    public WokMasterAchievement() {
      id = 4103;
      title = "Wok Master";
      description = "You got all PERFECT Gestures!";
      avatar = "Wok_Award_Gold_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_wok_gold_tex.png";
    }

    public override string sessionMAction() {
      return "WokMaster";
    }

    public override bool qualify(Player player) {
      return player.GetCompletedAchievements().Contains((Achievement)new WokProAchievement()) 
        && player.Level() > 2;
    }

    public override bool pass(Player player, Score score) {
      bool notonly      = true;
      int  rankedCnt    = 0;
      List<GestureManager.Gesture> gestures = GestureManager.instance.getGestures();
      foreach (GestureManager.Gesture g in gestures) {
        if (g.rank != GestureManager.Gesture.Rank.Perfect 
          && g.rank != GestureManager.Gesture.Rank.Combo) {
          notonly   = false;
          break;
        }
        rankedCnt += 1;
      }
      return notonly && rankedCnt > 10;
    }
  }

  /// <summary>
  /// Second wok tier, needing Wok Apprentice and level 2 or above; any Bad or OK rank fails, and at
  /// least eight gestures are required.
  /// </summary>
  [Serializable()]
  public class WokProAchievement : Achievement {
    public WokProAchievement() {
      id = 4102;
      title = "Wok Pro";
      description = "You performed all the gestures well!";
      avatar = "Wok_Award_Silver_Icon";
    }

    public override string avatarURL() {
      return @"http://storage.googleapis.com/stirfried-public/stirfried_wok_silver_tex.png";
    }

    public override string sessionMAction() {
      return "WokPro";
    }

    public override bool qualify(Player player) {
      return player.GetCompletedAchievements().Contains((Achievement)new WokApprenticeAchievement()) 
        && player.Level() > 1;
    }

    public override bool pass(Player player, Score score) {
      bool notonly      = true;
      int  rankedCnt    = 0;
      List<GestureManager.Gesture> gestures = GestureManager.instance.getGestures();
      foreach (GestureManager.Gesture g in gestures) {
        if (g.rank == GestureManager.Gesture.Rank.Bad || g.rank == GestureManager.Gesture.Rank.OK) {
          notonly   = false;
          break;
        }
        rankedCnt += 1;
      }
      return notonly && rankedCnt > 7;
    }
  }
}
