/*
 * Tests start-up and the Home menu: the catalogue fetch, Home's buttons and the play mode they
 * set, the option toggles and their label colours, a restore that fails, and the way back from the
 * network-error scene. GameHost starts the game before each StartTests test, so each one begins in
 * Home. MissingReplyTests passes false to the base instead and calls player.Start() itself after
 * pointing Application.dataPath at the test folder. That makes the catalogue fetch fail, and the
 * test then checks that Home fetches it again.
 */
using System.Collections.Generic;
using System.IO;
using jargon.stirfried;
using jargon.unity.x;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>J1 start up, J2 Home menu, J3 options, J16 network error.</summary>
  public class StartTests : GameHost
  {
    [Fact]
    public void StartUpFetchesTheCatalogueAndShowsHome()
    {
      Assert.Equal("Home", Application.loadedLevelName);
      Assert.True(Singleton<SKUManager>.instance.hasFetched());
      // The offline catalogue holds 19 SKUs.
      Assert.Equal(19, Singleton<SKUManager>.instance.allSKUs().Count);
      Assert.NotNull(Find("Landing"));
      // The in-app purchase manager must be ready once start-up ends.
      Assert.True(IAPManagerReady());
      // The dispatcher is registered: a button reaches the Home controller.
      Do("press Awards");
      Assert.Equal("Awards", Application.loadedLevelName);
    }

    static bool IAPManagerReady() { return jargon.stirfried.application.iap.IAPManager.ready(); }

    [Fact]
    public void HomeButtonsSetThePlayModeAndLoadTheirScenes()
    {
      Do("press HomeCooking");
      Assert.Equal(Model.PlayMode.HomeCooking, Model.instance.playMode);
      Assert.Equal("Market", Application.loadedLevelName);
      // Each Home button leaves Home, so Home is reloaded before pressing the next one.
      Engine.Load("Home");
      Do("press ProChef");
      Assert.Equal(Model.PlayMode.ProChef, Model.instance.playMode);
      Assert.Equal("Recipe", Application.loadedLevelName);
      Engine.Load("Home");
      Do("press More");
      Assert.Equal("More", Application.loadedLevelName);
    }

    [Fact]
    public void OptionsTogglesFlipFlagsAndColours()
    {
      Do("press Options");
      Assert.True(Shown("OptionPanel"));
      Assert.True(Red("soundOn"));
      // One press of each toggle clears all four flags and turns each "Off" label red.
      Do("press SoundToggle", "press MusicToggle", "press SteamToggle", "press TutorialToggle");
      Assert.False(Model.instance.soundOn || Model.instance.musicOn || Model.instance.wokeffects || Model.instance.firstplay);
      Assert.True(Red("soundOff") && Red("musicOff") && Red("steamOff") && Red("tutorialOff"));
      Assert.False(Red("soundOn"));
      // The opt-in toggle is independent of the others and marks "optout".
      Do("press OptInToggle");
      Assert.True(Red("optout"));
      // A second press of SoundToggle turns sound back on and moves the red back to "soundOn".
      Do("press SoundToggle");
      Assert.True(Red("soundOn"));
      Do("press OptionDialogClose");
      Assert.False(Shown("OptionPanel"));
    }

    [Fact]
    public void RestoreFailsThroughTheBillingStandIn()
    {
      // Restoring purchases here ends in the failed panel with the spinner already hidden.
      Do("press Options", "press RestoreTransactions");
      Assert.True(Shown("restorefailedPanel"));
      Assert.False(Shown("spinner"));
    }

    [Fact]
    public void NetworkErrorLeadsBackHome()
    {
      Engine.Load("NetworkError");
      Do("press ErrorHome");
      Assert.Equal("Home", Application.loadedLevelName);
    }
  }

  public class MissingReplyTests : GameHost
  {
    /// <summary>
    /// Passing false leaves start-up to the test, so dataPath can be redirected first.
    /// </summary>
    public MissingReplyTests() : base(false) { }

    [Fact]
    public void AMissingServiceReplyLeadsToNetworkError()
    {
      string saved = Application.dataPath;
      Application.dataPath = folder;
      // finally restores dataPath even if Start throws, so the later fetch from Home finds its
      // replies again.
      try { player.Start(); }
      finally { Application.dataPath = saved; }
      Assert.Equal("NetworkError", Application.loadedLevelName);
      Do("press ErrorHome");
      Assert.Equal("Home", Application.loadedLevelName);
      // With the replies back, Home fetches the catalogue again.
      Do("wait 0.5", "press ProChef", "wait 0.5");
      // The ProChef recipe title appears only if the catalogue was fetched again after the error.
      Assert.Equal("Kung Pao Chicken", Text("title"));
    }
  }
}
