/*
 * Leaves the network-error screen for Home when asked, or when the app resumes from pause and the
 * network can be reached again.
 */
using UnityEngine;

namespace jargon.stirfried
{
  public class NetworkError : MonoBehaviour
  {
    public void ErrorHome()
    {
      Application.LoadLevel("Home");
    }

    void OnApplicationPause(bool pause)
    {
      if (!pause && (Application.internetReachability != NetworkReachability.NotReachable))
      {
       ErrorHome();
      }
    }
  }
}
