/*
 * Holds the one list of achievements and turns a player's level and XP into progression values.
 * These are whether the level's XP target is met, the fraction of progress within the current
 * level, a per-level score multiplier, and the level each market needs. _GetAvailableAchievements
 * filters the list by completion and by each achievement's qualify, keeping list order in its
 * result.
 */
using System;
using System.Collections.Generic;
using jargon.stirfried.grid;

namespace jargon.stirfried.application {
  public class Levels {
    /// <summary>
    /// Filled once by the private constructor in tier order; GetAllAchievements hands out a copy,
    /// so callers cannot change this list.
    /// </summary>
    readonly List<Achievement> allAchievements = new List<Achievement>();

    private Levels() {
      allAchievements.Add(new GoodFlavorAchievement());
      allAchievements.Add(new GoodPresentationAchievement());
      allAchievements.Add(new GoodOriginalityAchievement());
      allAchievements.Add(new WokApprenticeAchievement());

      allAchievements.Add(new GoodOverallAchievement());
      allAchievements.Add(new ExcellentFlavorAchievement());
      allAchievements.Add(new ExcellentPresentationAchievement());
      allAchievements.Add(new ExcellentOriginalityAchievement());
      allAchievements.Add(new WokProAchievement());
      allAchievements.Add(new ExcellentOverallAchievement());
      allAchievements.Add(new CustomRecipeAchievement());
      allAchievements.Add(new ShareStirFryAchievement());
      allAchievements.Add(new ComboAchievement());

      allAchievements.Add(new OutstandingFlavorAchievement());
      allAchievements.Add(new OutstandingPresentationAchievement());
      allAchievements.Add(new OutstandingOriginalityAchievement());
      allAchievements.Add(new WokMasterAchievement());
      allAchievements.Add(new OutstandingOverallAchievement());
      allAchievements.Add(new WokGodAchievement());
    }

    /// <summary>
    /// Created eagerly when the class loads; the private constructor allows no other instance.
    /// </summary>
    public static Levels instance = new Levels();

    public bool   pass(Player player) {
      return _pass(player);
    }

    public List<Achievement> remaining(Player player) {
      return _remaining(player);
    }

    public List<Achievement> GetAvailableAchievements(Player player) {
      return _GetAvailableAchievements(player);
    }

    public List<Achievement> GetAllAchievements() {
      return new List<Achievement>(allAchievements);
    }

    public int    requiredLevel(Market.Markets market) {
      return _requiredLevel(market);
    }

    public float  scoreCurve(Player player) {
      return _scoreCurve(player);
    }

    public float  progress(Player player) {
      return _progress(player);
    }

    //--Private

    bool _pass(Player player) {
      List<Achievement> requirements = getRequirements(player.Level());
      bool passAchievements = true;
      // A null requirement list skips the achievement check, leaving XP as the only gate.
      if (requirements != null) {
        List<Achievement> achievements = player.GetCompletedAchievements();
        foreach (Achievement a in requirements) {
          if (!achievements.Contains(a)) {
            passAchievements = false;
            break;
          }
        }
      }

      if (passAchievements) {
        //passed achievements
        int cur_xp = player.XP();
        int req_xp = getRequiredXP(player.Level());
        // Example: at level 2 the target is 110, so 109 XP fails and 110 passes.
        if (cur_xp < req_xp) {
          passAchievements = false;
        }
      }
      return passAchievements;
    }

    private List<Achievement> _remaining(Player player) {
      List<Achievement> requirements = getRequirements(player.Level());
      List<Achievement> remaining    = new List<Achievement>();
      if (requirements != null) {
        List<Achievement> achievements = player.GetCompletedAchievements();
        foreach (Achievement a in requirements) {
          if (!achievements.Contains(a)) {
            remaining.Add(a);
          }
        }
      }
      return remaining;
    }

    List<Achievement> getRequirements(int level) {
      List<Achievement> required = null;
      return required;
    } 

    private List<Achievement> _GetAvailableAchievements(Player player) {
      List<Achievement> list = new List<Achievement>();
      List<Achievement> completedAchievements = player.GetCompletedAchievements();
      foreach (Achievement a in allAchievements) {
        // Completed ones are skipped before qualify runs, and Contains uses Equals on id to decide
        // what counts as done.
        if (!completedAchievements.Contains(a)) {
          if (a.qualify(player)) {
            list.Add(a);
          }
        }
      }
      return list;
    }

    private int _requiredLevel(Market.Markets market) {
      switch (market) {
        case Market.Markets.Hollywood:
          return 0;
        case Market.Markets.Shanghai:
          return 3;
        case Market.Markets.Bangkok:
          return 6;
        case Market.Markets.NewDelhi:
          // -1 is returned for these markets and for any value not listed.
          return -1;
        case Market.Markets.Alexandria:
          return -1;
        case Market.Markets.NewYork:
          return -1;
      }
      return -1;
    }

    /// <summary>
    /// Multiplier falling from 1.1 at level 1 to .666 at level 10; level 11 and above, and level 0
    /// or below, get .633.
    /// </summary>
    private float _scoreCurve(Player player) {
      switch (player.Level()) {
        case 1:
          return 1.1f;
        case 2:
          return 1.05f;
        case 3:
          return .95f;
        case 4:
          return .90f;
        case 5:
          return .85f;
        case 6:
          return .825f;
        case 7:
          return .766f;
        case 8:
          return .733f;
        case 9:
          return .70f;
        case 10:
          return .666f;
        default:
          return .633f;
      }
    }

    /// <summary>
    /// Cumulative XP needed to finish a level. Past level 6 each level adds 100, so level 8 needs
    /// 510 + 100 × 2 = 710.
    /// </summary>
    int getRequiredXP(int level) {
      switch (level) {
        case 1:
          return 50;
        case 2:
          return 110;
        case 3:
          return 175;
        case 4:
          return 275;
        case 5:
          return 400;
        case 6:
          return 510;
        default:
          return 510 + 100 * (level - 6);
      }
    }

    /// <summary>
    /// Fraction of the current level's XP band already earned. Example: level 3 with 140 XP gives
    /// prev 110, so (140 − 110) / (175 − 110) = 30 / 65 ≈ 0.46. Floats keep the division from
    /// truncating.
    /// </summary>
    float _progress(Player player) {
      int prev_xp = 0;
      int level   = player.Level();
      // Level 1 measures from 0 XP, so its band runs from 0 to 50.
      if (level > 1) {
        prev_xp = getRequiredXP(level - 1);
      }
      float cur_xp = player.XP() - prev_xp;
      float req_xp = getRequiredXP(level) - prev_xp;
      return cur_xp / req_xp;
    }
  }
}
