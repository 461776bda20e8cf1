/*
 * Serializable profile data that each Player carries alongside its progress.
 */
using UnityEngine;

namespace jargon.stirfried
{
  [System.Serializable]
  public class PlayerInfo
  {
    public string nickname;
    public int highscore;
    public bool trusted;
  }
}
