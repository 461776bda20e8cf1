using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
  /// <summary>A fresh engine with its own persistent folder for each test.</summary>
  public abstract class Host : IDisposable
  {
    protected readonly string folder;

    protected Host()
    {
      folder = Path.Combine(Path.GetTempPath(), "stirfried-test-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      Engine.Reset();
      Application.persistentDataPath = folder;
      Debug.Quiet = true;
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
      try { Directory.Delete(folder, true); } catch (IOException) { }
    }
  }
}
