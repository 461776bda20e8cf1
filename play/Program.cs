using System;
using UnityEngine;

namespace Play
{
  /// <summary>dotnet run --project play: the game in a console; one command a line (see README).</summary>
  static class Program
  {
    static void Main(string[] args)
    {
      var player = new Player();
      player.Start();
      string line;
      while (!player.quit && (line = Console.ReadLine()) != null) player.Execute(line);
      player.Quit();
    }
  }
}
