/*
 * Builds the first scene: an empty Scene root, a separate root object for each manager, and the
 * Landing controller added last. Configuration is set offline. The sound-effects object gets one
 * clip array per kind of action, each of one or two clips, and the music object gets one looping
 * clip per Model.Scenes value.
 */
using UnityEngine;
using jargon.stirfried;
using jargon.stirfried.application;
using jargon.stirfried.facebook;
using jargon.stirfried.sessionm;
using static Play.Build;

namespace Play
{
  /// <summary>The first scene: the persistent singletons and the Landing controller.</summary>
  static class LandingScene
  {
    public static void Build()
    {
      Obj("Scene", null);
      var configuration = Obj("Configuration", null).AddComponent<Configuration>();
      configuration.offline = true;
      Obj("SKUManager", null).AddComponent<SKUManager>();
      Obj("Inventory", null).AddComponent<Inventory>();
      Obj("AnalyticsManager", null).AddComponent<AnalyticsManager>();
      var sessionm = Obj("SessionMManager", null);
      var sdk = Obj("SessionM", sessionm);
      // The SDK child starts inactive and is handed to its manager through sessionMObj.
      sdk.SetActive(false);
      sdk.AddComponent<SessionM>();
      sessionm.AddComponent<SessionMManager>().sessionMObj = sdk;

      var effects = Obj("SoundEffects", null);
      effects.AddComponent<AudioSource>();
      var fx = effects.AddComponent<SoundEffects>();
      fx.tossingclips = Clips("toss", 2); fx.stirringclips = Clips("stir", 2); fx.choppingclips = Clips("chop", 2);
      fx.grindingclips = Clips("grind", 1); fx.pouringclips = Clips("pour", 1); fx.crackingclips = Clips("crack", 1);
      fx.vegetableclips = Clips("fryvegetable", 2); fx.proteinclips = Clips("fryprotein", 2); fx.rootclips = Clips("fryroot", 1);
      fx.grainclips = Clips("frygrain", 1); fx.seasoningclips = Clips("fryseasoning", 1);
      fx.stovelightclips = Clips("stovelight", 1); fx.pageturnclips = Clips("pageturn", 2);
      fx.resultBadclips = Clips("resultbad", 1); fx.resultOKclips = Clips("resultok", 1); fx.resultGoodclips = Clips("resultgood", 1);
      fx.resultPerfectclips = Clips("resultperfect", 1); fx.resultComboclips = Clips("resultcombo", 1);
      fx.payoffclips = Clips("payoff", 1); fx.flameclips = Clips("flame", 1); fx.adSceneclips = Clips("adscene", 1);
      fx.airplaneclips = Clips("airplane", 1); fx.levelupclips = Clips("levelup", 1);

      var music = Obj("BackgroundMusic", null);
      music.AddComponent<AudioSource>().loop = true;
      // Sized by the number of enum values but indexed by each value's integer, so this holds only
      // while Model.Scenes values run from 0 to that count minus 1; a value X gets a clip named
      // musicX.
      var loops = new AudioClip[System.Enum.GetValues(typeof(Model.Scenes)).Length];
      foreach (Model.Scenes s in System.Enum.GetValues(typeof(Model.Scenes))) loops[(int)s] = new AudioClip { name = "music" + s };
      music.AddComponent<BackgroundMusic>().backgroundLoops = loops;

      Obj("AdManager", null).AddComponent<AdManager>();
      Obj("FBManager", null).AddComponent<FBManager>();
      Obj("Landing", null).AddComponent<Landing>();
    }
  }
}
