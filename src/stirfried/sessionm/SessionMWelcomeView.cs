/*
 * Shows a welcome dialog on the first launch. Start detects a first launch by finding the
 * firstPlay preference empty and writes it at once. The dialog then opens on the first frame in
 * which SessionM is available, and willShow stays true while it is pending or open, so the
 * achievement view holds back.
 */
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.sessionm
{
  public class SessionMWelcomeView : Dialog
  {
    private bool firstplay;

    //---BOUND TO UI ACTIONS---

    public bool willShow()
    {
      return _willShow();
    }

    public void SessionMPortal()
    {
      DialogClose();
    }

    //---IMPLEMENT---

    void Start()
    {
      _Start();
    }

    void Update()
    {
      _Update();
    }

    void _Start()
    {
      string sfirst = PlayerPrefs.GetString("firstPlay");
      if(sfirst==null || sfirst.Length==0)
      {
        PlayerPrefs.SetString("firstPlay",false.ToString());
        firstplay = true;
      }
    }

    void _Update()
    {
      if(firstplay && !DUI.activeSelf && Singleton<SessionMManager>.instance.available())
      {
        firstplay = false;
        DialogOpen();
      }
    }

    bool _willShow()
    {
      return firstplay || DUI.activeSelf;
    }
  }
}
