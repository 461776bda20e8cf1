// Stand-in for the SessionM rewards SDK. Once its SDK object is active it reports the session
// AVAILABLE; actions and notifications are logged; no achievement ever arrives.
using System;
using UnityEngine;

public enum SessionState { STOPPED, STARTED_OFFLINE, STARTED_ONLINE, AVAILABLE, PRESENTED, UNAVAILABLE }

public interface IAchievementData
{
  string GetName();
  int GetMpointValue();
}

public static class SessionMEventListener
{
  public static event Action<IAchievementData> NotifyUnclaimedAchievementDataUpdated;
  public static event Action<SessionState> NotifySessionStateChanged;
  public static event Action<int, string> NotifySessionError;

  internal static void StateChanged(SessionState state)
  {
    if (NotifySessionStateChanged != null) NotifySessionStateChanged(state);
  }
}

/// <summary>The SDK's component: put it on the GameObject that SessionMManager activates.</summary>
public class SessionM : MonoBehaviour
{
  static SessionM instance;

  public static SessionM GetInstance() { return instance; }

  void Awake() { instance = this; }
  void Start() { SessionMEventListener.StateChanged(SessionState.AVAILABLE); }

  public void ShowPortal() { Debug.Log("SessionM.ShowPortal"); }
  public void LogAction(string action) { Debug.Log("SessionM.LogAction " + action); }
  public void NotifyPresented() { Debug.Log("SessionM.NotifyPresented"); }
  public void NotifyClaimed() { Debug.Log("SessionM.NotifyClaimed"); }
  public void NotifyDismissed() { Debug.Log("SessionM.NotifyDismissed"); }
  public int GetUnclaimedAchievementCount() { return 0; }
}
