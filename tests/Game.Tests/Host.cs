using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
  /// <summary>
  /// A fresh engine, model and persistent folder for each test. The game keeps its save paths in
  /// static readonly fields, so the folder is one per test run and emptied before each test.
  /// </summary>
  public abstract class Host : IDisposable
  {
    protected static readonly string folder = Path.Combine(Path.GetTempPath(), "stirfried-test-" + Guid.NewGuid().ToString("N"));

    protected Host()
    {
      if (Directory.Exists(folder)) Directory.Delete(folder, true);
      Directory.CreateDirectory(folder);
      Engine.Reset();
      Application.persistentDataPath = folder;
      Debug.Quiet = true;
      jargon.stirfried.Model.instance = new jargon.stirfried.Model();
      jargon.stirfried.StirFried.offline = true;
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds of game time.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds = 5f)
    {
      for (float t = 0; t < seconds; t += Time.frameLength)
      {
        if (condition()) return true;
        Engine.Frame();
      }
      return condition();
    }

    public virtual void Dispose()
    {
      Engine.Reset();
    }
  }
}
