using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Tests
{
  /// <summary>The game started as the play program starts it: Landing, then Home.</summary>
  public abstract class GameHost : Host
  {
    protected readonly Play.Player player = new Play.Player();
    /// <summary>Every line the game logged since the test began.</summary>
    protected readonly List<string> log = new List<string>();

    protected GameHost(bool start = true)
    {
      Debug.Logged += log.Add;
      if (start) player.Start();
    }

    public override void Dispose()
    {
      Debug.Logged -= log.Add;
      base.Dispose();
    }

    protected void Do(params string[] lines)
    {
      foreach (var line in lines) player.Execute(line);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    /// <summary>The back key held down for a few frames, as a press on the device lasts.</summary>
    protected static void HoldBack()
    {
      Input.keys.Add(KeyCode.Escape);
      Engine.Run(0.2f);
      Input.keys.Remove(KeyCode.Escape);
    }

    protected static string Text(string name) { return Find(name).GetComponent<TextMesh>().text; }

    protected static bool Red(string name) { return Find(name).GetComponent<TextMesh>().color == Color.red; }

    protected static bool Shown(string name) { var g = Find(name); return g != null && g.activeInHierarchy; }

    protected string Said { get { return player.output.ToString(); } }

    protected static T Scene<T>() where T : Component { return Find("Scene").GetComponentsInChildren<T>(true).First(); }
  }
}
