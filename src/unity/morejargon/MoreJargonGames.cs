/*
 * Parses the games object of the catalog reply into counts and an array of games. It leaves out
 * the entry whose bundle id matches this app's own bundle, so the running game is never offered to
 * the player.
 */
using UnityEngine;
using System.Collections.Generic;
using jargon.unity.x;
using jargon.stirfried;
using System.Linq;

namespace jargon.unity.morejargon
{
  public class MoreJargonGames 
  {
    public static readonly string BUNDLE = "com.jargon.stirfried";

    public int totalgames;
    public int numgames;
    public JargonGame[] games;

    public static MoreJargonGames parse(JSONObject jsonobject)
    {
      MoreJargonGames g = new MoreJargonGames();
      try
      {
        JSONObject j1 = jsonobject.GetField("games");
        g.totalgames = (int) j1.GetField("totalgames").n;
        g.numgames = (int) j1.GetField("numgames").n;

        JSONObject j2 = j1.GetField("games");
        List<JargonGame> list = new List<JargonGame>();
        foreach (JSONObject nextgame in j2.list)
        {
          JargonGame game = JargonGame.parse(nextgame);
          if (!BUNDLE.Equals(game.bundleid))
          {
            list.Add(game);
          }
        }
        g.games = list.ToArray();
      }
      catch (System.Exception e)
      {
        Debug.Log(e);
        // Any missing field or malformed entry that throws here makes the whole parse return null
        // instead of a partial list.
        return null;
      }
      return g;
    }
  }
}
