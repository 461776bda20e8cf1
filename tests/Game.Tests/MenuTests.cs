/*
 * Checks the side screens reached from Home through the player. These are the awards list rebuilt
 * from a saved and reloaded model, the More screen's links and online prompt, scene music and
 * sound effects including the music toggle, and analytics hits that appear in the log as HTTP
 * posts.
 */
using System.Collections.Generic;
using System.Linq;
using jargon.stirfried;
using jargon.stirfried.application;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>J14 awards, J15 more, J18 sound and music, J19 analytics.</summary>
  public class MenuTests : GameHost
  {
    [Fact]
    public void AwardsListsTheSavedAchievementsByPage()
    {
      var all = Levels.instance.GetAllAchievements();
      // Five achievements are saved and a new Model is loaded, so the Awards screen reads them
      // back from the persistent folder.
      for (int i = 0; i < 5; i++) Model.instance.player.addAchievement(all[i]);
      Model.instance.save();
      Model.instance = new Model();
      Model.instance.load();

      Do("press Awards");
      // Five of nineteen achievements, each count padded to three digits.
      Assert.Equal("005 / 019", Text("completed"));
      Assert.Equal(all[0].title, Find("item1").transform.Find("title").GetComponent<TextMesh>().text);
      Assert.True(Shown("AwardsNext"));
      // A page holds four items, so the fifth opens page two with item2 hidden. The swipe brings
      // back a full page.
      Do("press AwardsNext");
      Assert.Equal(all[4].title, Find("item1").transform.Find("title").GetComponent<TextMesh>().text);
      Assert.False(Shown("item2"));
      Do("swipe 500 300 500 400");
      Assert.True(Shown("item4"));
      Do("press AwardsBack");
      Assert.Equal("Home", Application.loadedLevelName);
    }

    [Fact]
    public void MoreOpensLinksAndAsksToGoOnline()
    {
      Do("press More");
      // Polls for up to ten seconds of game time for the go-online prompt. While it shows, the
      // JargonGame1 entry stays hidden.
      Assert.True(RunUntil(() => Shown("goonline"), 10f));
      Assert.False(Shown("JargonGame1"));
      // Each link shows up as an OpenURL log line.
      Do("press MoreJargon", "press MoreFindFacebook", "press MoreBakuro");
      Assert.Contains("OpenURL http://www.facebook.com/examplegame", log);
      Assert.Contains("OpenURL market://details?id=com.jargon.android.bakuro", log);
      Do("press MoreBack");
      Assert.Equal("Home", Application.loadedLevelName);
    }

    [Fact]
    public void MusicFollowsTheSceneAndEffectsComeFromTheirList()
    {
      var music = BackgroundMusic.instance.GetComponent<AudioSource>();
      // The Home music is set some frames after start-up, so the test polls, and a scene change
      // swaps the track.
      Assert.True(RunUntil(() => music.clip != null && music.clip.name == "musicHome"));
      Do("press Awards");
      Assert.True(RunUntil(() => music.clip.name == "musicAwards"));

      // A chop effect must play one of the chopping clips.
      SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.ChopSound);
      var effects = SoundEffects.instance.GetComponent<AudioSource>();
      Assert.Contains(effects.lastOneShot, SoundEffects.instance.choppingclips);

      // Music turned off while the next scene's music fades in stays off, there and after.
      Do("press AwardsBack", "press Options", "press MusicToggle", "wait 1");
      // The toggle is pressed while the Awards music may still be fading. The music must stay
      // stopped there and after returning to Awards.
      Assert.False(music.isPlaying);
      Do("press OptionDialogClose", "press Awards", "wait 1");
      Assert.False(music.isPlaying);
    }

    [Fact]
    public void NoEffectPlaysWithSoundOff()
    {
      Model.instance.soundOn = false;
      SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.PageTurn);
      // With sound off no effect is played, so lastOneShot stays null.
      Assert.Null(SoundEffects.instance.GetComponent<AudioSource>().lastOneShot);
    }

    [Fact]
    public void ScreensAndEventsBecomeAnalyticsHits()
    {
      log.Clear();
      Do("press Awards");
      // Entering Awards posts a screenview hit with the screen name in cd. logevent maps category,
      // action, label and value to ec, ea, el and ev.
      Assert.Contains(log, l => l.StartsWith("WWW POST http://www.google-analytics.com/collect") && l.Contains("t=screenview") && l.Contains("cd=Awards"));
      jargon.unity.x.Singleton<AnalyticsManager>.instance.logevent("Cat", "Act", "Lab", 3);
      Assert.Contains(log, l => l.Contains("t=event") && l.Contains("ec=Cat") && l.Contains("ea=Act") && l.Contains("el=Lab") && l.Contains("ev=3"));
      // Pausing the application sends a SessionEnd event.
      jargon.unity.x.Singleton<AnalyticsManager>.instance.SendMessage("OnApplicationPause", true);
      Assert.Contains(log, l => l.Contains("ea=SessionEnd"));
    }

  }
}
