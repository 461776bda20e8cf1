/*
 * Acts as a singleton bridge to SessionM. While enabled it listens to SessionM events, tracking
 * whether a session is usable and queueing unclaimed achievements for views to take in arrival
 * order. Actions are logged only when a session is available and the player has opted in. The
 * opt-in choice and per-level completion flags are kept in PlayerPrefs as bool strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.sessionm
{
  public class SessionMManager : Singleton<SessionMManager>
  {
    public GameObject sessionMObj;
    
    /// <summary>
    /// Becomes true only after a state change to AVAILABLE or PRESENTED; any session error sets it
    /// back to false.
    /// </summary>
    private bool sessionMAvailable = false;
    private readonly List<IAchievementData> unclaimedAchievements = new List<IAchievementData>();
    private bool optIn = true;
    
    //---UNITY--
    
    public override void Awake()
    {
      base.Awake();
      _Awake();
    }
    
    void OnEnable() { _installListeners(); }
    void OnDisable() { _removeListeners(); }

    //---PUBLIC---
    
    public bool available()
    {
      return sessionMAvailable;
    }
    
    public void showPortal()
    {
      _showPortal();
    }
    
    public void logAction(string action)
    {
      _logAction(action);
    }

    public void Opt()
    {
      _Opt();
    }
    
    public bool Opted()
    {
      return optIn;
    }
    
    public IAchievementData getAchievement()
    {
      return _getAchievement();
    }
    
    public bool hasCompletedLevel(int level)
    {
      return _hasCompletedLevel(level);
    }
    
    public void completeLevel(int level)
    {
      _completeLevel(level);
    }
    
    //---IMPLEMENT---
    
    void _Awake()
    {
      string sopt = PlayerPrefs.GetString("sessionm_optin");
      // Only a stored "False" opts out; a missing key or any other value leaves the player opted
      // in.
      optIn = (sopt==null || !sopt.Equals(false.ToString()));
    }
    
    private void _installListeners()
    {    
      // Enabling also activates the SessionM object before hooking the events; OnDisable unhooks
      // the same three handlers.
      sessionMObj.SetActive(true);
    
      SessionMEventListener.NotifyUnclaimedAchievementDataUpdated += NotifyUnclaimedAchievementDataUpdated;
      SessionMEventListener.NotifySessionStateChanged += NotifySessionStateChanged;
      SessionMEventListener.NotifySessionError += NotifySessionError;
    }
 
    private void _removeListeners()
    {
      SessionMEventListener.NotifyUnclaimedAchievementDataUpdated -= NotifyUnclaimedAchievementDataUpdated;
      SessionMEventListener.NotifySessionStateChanged -= NotifySessionStateChanged;
      SessionMEventListener.NotifySessionError -= NotifySessionError;
    }
    
    private void _Opt()
    {
      // Each call flips the choice and stores it, so two calls restore the original setting.
      optIn = !optIn;
      PlayerPrefs.SetString("sessionm_optin",optIn.ToString());
    }
    
    private void _showPortal()
    {
      // The portal needs only an available session, not the opt-in; failures are logged rather
      // than thrown.
      if(sessionMAvailable)
      {
        try
        { 
          SessionM.GetInstance().ShowPortal();
        }
        catch(Exception e)
        {
          DBG.m("Error showing portal: "+e);
        }
      }
    }
    
    private void _logAction(string action)
    {
      // Null or empty actions are ignored.
      if(action==null || action.Length==0)
        return;
      
      if(sessionMAvailable && optIn)
      {
        DBG.m("Log Action: "+action);
        try
        {
          SessionM.GetInstance().LogAction(action);
        }
        catch(Exception e)
        {
          DBG.m("Error Logging action: "+e);
        }
      }
    }
    
    private IAchievementData _getAchievement()
    {
      IAchievementData achievement = null;
      // Takes the oldest queued achievement and removes it, so each one is handed out once;
      // returns null when the queue is empty.
      if(unclaimedAchievements.Count>0)
      { 
        achievement = unclaimedAchievements[0];
        unclaimedAchievements.RemoveAt(0);      
      }   
      return achievement;
    }
    
    private bool _hasCompletedLevel(int level)
    {
      string val = PlayerPrefs.GetString("recipelevel."+level);
      // A level counts as completed only when its key holds true.ToString(); an unset key reads as
      // not completed.
      return true.ToString().Equals(val);
    }
    
    private void _completeLevel(int level)
    {
      // The AllRecipes action is logged only the first time a level is marked.
      if(!_hasCompletedLevel(level))
      {
        PlayerPrefs.SetString("recipelevel."+level,true.ToString());
        _logAction("AllRecipes");
      }
    }
    
    //--Event Listeners--
      
    private void NotifySessionStateChanged(SessionState state)
    {
      sessionMAvailable = state==SessionState.AVAILABLE || state==SessionState.PRESENTED;
    }
  
    private void NotifySessionError(int code, string description)
    {
      sessionMAvailable = false;
    }
    
    private void NotifyUnclaimedAchievementDataUpdated(IAchievementData achievementData)
    {
      unclaimedAchievements.Add(achievementData);
    }
  }
}
