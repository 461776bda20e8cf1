/*
 * Builds a grid object holding a given number of nubs in one row, each with a tappable avatar,
 * spinner, label and checkmark, and returns its Grid.
 */
using UnityEngine;
using jargon.stirfried.grid;
using static Play.Build;

namespace Play
{
  /// <summary>A grid page of nubs named nub1, nub2, ...: tap one with "press nub1/avatar".</summary>
  static class GridBuilder
  {
    public static Grid Build(string name, GameObject parent, int nubs, string nubname = "nub")
    {
      var g = Obj(name, parent);
      var grid = g.AddComponent<Grid>();
      grid.nubs = new Nub[nubs];
      for (int i = 0; i < nubs; i++)
      {
        var nub = Add<Nub>(nubname + (i + 1), g);
        // Ids run from 0 while names start at 1: nub1 has id 0.
        nub.id = i;
        // Two units apart from x = -5: six nubs land at -5, -3, -1, 1, 3 and 5.
        nub.transform.localPosition = new Vector3(-5 + 2 * i, -2, 0);
        nub.avatar = Add<GridAvatar>("avatar", nub.gameObject);
        nub.avatar.gameObject.AddComponent<BoxCollider>();
        nub.spinner = Add<Spinner>("spinner", nub.gameObject);
        nub.label = Add<Label>("label", nub.gameObject);
        nub.label.gameObject.AddComponent<TextMesh>();
        nub.checkmark = Obj("checkmark", nub.gameObject);
        grid.nubs[i] = nub;
      }
      return grid;
    }
  }
}
