using UnityEngine;

namespace jargon.stirfried
{
  public class PlayerInfo
  {
    public string nickname;
    public int highscore;
    public bool trusted;
  }
}
