/*
 * Builds the more-games scene: two components named MoreFromJargon from different namespaces share
 * the root, one holding the hidden rate button, the other three game buttons with sprite renderers
 * and an offline text.
 */
using UnityEngine;
using static Play.Build;

namespace Play
{
  /// <summary>More games: the store links and the catalogue of the studio's other games.</summary>
  static class MoreScene
  {
    public static void Build()
    {
      var scene = Obj("Scene", null);
      var more = scene.AddComponent<jargon.stirfried.MoreFromJargon>();
      more.ratethis = Button("MoreRateThis", scene);
      more.ratethis.SetActive(false);
      var games = scene.AddComponent<jargon.unity.morejargon.MoreFromJargon>();
      // Three slots, one per JargonGame button made below.
      games.gameSprites = new SpriteRenderer[3];
      for (int i = 0; i < 3; i++)
      {
        var button = Button("JargonGame" + (i + 1), scene);
        games.gameSprites[i] = button.AddComponent<SpriteRenderer>();
      }
      games.goonline = Text("goonline", scene, "Go online to see more games.").gameObject;
      foreach (var name in new[] { "MoreJargon", "MoreBakuro", "MoreFindFacebook", "MoreBack" }) Button(name, scene);
    }
  }
}
