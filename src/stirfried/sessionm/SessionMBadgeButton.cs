/*
 * Each frame shows the count of unclaimed SessionM achievements on a badge, capped at 99 so that
 * 150 displays as "99". A count of zero or below hides the icon and clears the text.
 */
using UnityEngine;

namespace jargon.stirfried.sessionm
{
  public class SessionMBadgeButton : MonoBehaviour
  {     
    public TextMesh badgeMesh;
    public SpriteRenderer badgeIcon;
  
    void Update()
    {
      _Update();
    }
    
    private void _Update()
    {
      int count = SessionM.GetInstance().GetUnclaimedAchievementCount();
      if(count>99)
        count = 99;
      setBadge(count);
    }
  
    private void setBadge(int count)
    {
      if(count>0)
      {
        badgeIcon.enabled = true;
        badgeMesh.text = count.ToString();
      }
      else
      {
        badgeIcon.enabled = false;
        badgeMesh.text = string.Empty;
      }
    }
  }
}
