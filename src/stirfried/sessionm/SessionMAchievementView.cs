/*
 * Shows SessionM achievements one at a time as a dialog. Each frame, while no welcome view is
 * pending and the dialog is hidden, it takes the next queued achievement from SessionMManager and
 * shows it, reporting presented, claimed and dismissed back to SessionM.
 */
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.sessionm
{
  public class SessionMAchievementView : Dialog
  {
    public TextMesh nameMesh,pointsMesh;
    public SessionMWelcomeView welcome;

    //---BOUND TO UI ACTIONS--- 
   
    public void showAchievement(IAchievementData achievement)
    {
      _showAchievement(achievement);
    }
  
    public void claimAchievement()
    {
      _claimAchievement();
    }
    
    public override void DialogClose()
    {
      // Dismissal is reported only while DUI is active, so closing an already closed dialog sends
      // nothing; claiming closes through here and so reports claimed, then dismissed.
      if(!DUI.activeSelf)
        return;
      
      SessionM.GetInstance().NotifyDismissed();
      base.DialogClose();
    }
    
    //---IPLEMENT---

    void Update()
    {
      _Update();
    }
    
    void _Update()
    {
      // Achievements wait while the welcome view will show or is open.
      if(welcome==null || !welcome.willShow()) 
      {    
        if(!DUI.activeSelf)
        {          
            IAchievementData achievement = Singleton<SessionMManager>.instance.getAchievement();
            if(achievement!=null)
              _showAchievement(achievement);
        }          
      }
    }
    
    void _showAchievement(IAchievementData achievement)
    {
      nameMesh.text = achievement.GetName();
      pointsMesh.text = "+"+achievement.GetMpointValue()+" mPOINTS";

      DialogOpen();
      SessionM.GetInstance().NotifyPresented();
    }
  
    void _claimAchievement()
    {
      SessionM.GetInstance().NotifyClaimed();
      DialogClose();
    }
  }
}
