/*
 * Drives three example scenes through the player's command lines. It checks their logged events
 * and object positions: the carousel's focus reports and avatar loading, the tray's stacked
 * portions and sliding, and a drag and drop that reports its source and target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>J22 the carousel, the tray and drag and drop, each in its example scene.</summary>
  public class ExampleTests : GameHost
  {
    [Fact]
    public void TheCarouselLoadsItsUnitsAndReportsTheFocusAsItSpins()
    {
      Do("load Ring", "wait 1");
      Assert.Contains("ring focused Broccoli", log);
      Assert.Equal("avatar_ing_broccoli(Clone)", Find("ring/nub1/avatar").transform.GetChild(0).name);
      log.Clear();
      // Fifteen steps of 3 degrees bring the next nub of eight in front.
      for (int i = 0; i < 15; i++) Do("key RightArrow");
      // The nub nearest the focus object counts as the one in front. After turning right it must
      // be nub8, not nub2, and the last log line must report a new focus.
      Assert.Contains(log, l => l.StartsWith("ring unfocused "));
      Assert.Equal("nub8", Find("ring").GetComponentsInChildren<jargon.stirfried.ring.Nub>()
        .OrderBy(n => Vector3.Distance(n.transform.position, Find("focus").transform.position)).First().name);
      Assert.StartsWith("ring focused ", log.Last());
    }

    [Fact]
    public void TheTrayStacksItsUnitsAndSlides()
    {
      Do("load Trac", "wait 1");
      var portions = Engine.Roots().Where(g => g.name.StartsWith("ing.")).ToList();
      Assert.Equal(16, portions.Count);
      // The second unit found sits higher than the first, which shows the portions are stacked.
      Assert.True(portions[1].transform.position.y > portions[0].transform.position.y);
      var trac = Find("trac").transform;
      Do("key RightArrow");
      Assert.True(trac.position.x > 0);
      Do("press ShowPrepared");
      Assert.False(Shown("trac/front"));
      Assert.True(trac.position.z > 0);
    }

    [Fact]
    public void ADropReportsItsSourceAndTarget()
    {
      // The first drag ends over the target at those screen coordinates and the second over empty
      // space. After both drops the dragged clone is gone.
      Do("load DnD", "drag source 742 384", "drag source 100 100");
      Assert.Equal(new[] { "dropped source(Clone) on target", "dropped source(Clone) on nothing" }, log.Where(l => l.StartsWith("dropped")));
      Assert.Null(Find("source(Clone)"));
    }
  }
}
