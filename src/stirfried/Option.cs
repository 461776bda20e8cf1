/*
 * Runs the options dialog. Each toggle flips a setting on the shared Model and calls modified().
 * onModification then repaints the paired labels, with red marking the active choice and black the
 * other. Opt-in state lives in SessionMManager instead, so its labels are repainted right after
 * the toggle. A purchase restore shows a spinner. If the store isn't ready, Update polls each
 * frame and either starts the restore or gives up after 15 seconds. The result arrives in
 * onTransactionsRestored.
 */
using UnityEngine;
using jargon.unity.x;
using jargon.stirfried.sessionm;
using jargon.stirfried.application.iap;

namespace jargon.stirfried
{
  public class Option : Dialog, IAPManager.RestoreListener 
  {
    public TextMesh soundOn;
    public TextMesh soundOff;

    public TextMesh musicOn;
    public TextMesh musicOff;

    public TextMesh steamOn;
    public TextMesh steamOff;

    public TextMesh tutorialOn;
    public TextMesh tutorialOff;

    public GameObject sessionMOptin;
    public TextMesh optin;
    public TextMesh optout;

    public GameObject spinner;
    public Dialog restoretimeout;
    public Dialog restorefailed;
    /// <summary>
    /// waiting is set when a restore is asked for before the store is ready. waittime holds the
    /// Time.time of that request and is the base for the 15 second timeout.
    /// </summary>
    private bool waiting = false;
    private float waittime = 0.0f;
    
    public void onTransactionsRestored(bool success)
    {
      _onTransactionsRestored(success);
    }

		void Update()
    {
      _Update();
    }

    public void onModification(Model _model)
    {
      _onModification(_model);
    }
    
    public void SoundToggle()
    {
      _SoundToggle();
    }
    
    public void MusicToggle()
    {
      _MusicToggle();
    }
    
    public void SteamToggle()
    {
      _SteamToggle();
    }

    public void OptInToggle()
    {
      _OptInToggle();
    }

    public void TutorialToggle()
    {
      _TutorialToggle();
    }

    public void RestoreTransactions()
    {
      _RestoreTransactions();
    }

    public void OptionDialogClose()
    {
      DialogClose();
    }
    
    void _Update()
    {
      // The opt-in row is shown only while SessionMManager reports it is available, and this is
      // checked on every frame.
      sessionMOptin.SetActive(Singleton<SessionMManager>.instance.available());

      if (waiting)
      {
        if (IAPManager.ready())
        {
          waiting = false;
          IAPManager.restoreTransactions(this);
        }
        else
        {
          // Example: a restore is asked for at Time.time 3.0 and the store is still not ready at
          // 18.1. Since 15.1 > 15, the wait ends, the spinner hides and the timeout dialog opens.
          if (Time.time - waittime > 15.0f)
          {
            waiting = false;
            spinner.SetActive(false);
            restoretimeout.DialogOpen();
          }
        }
      }
    }

    void _onModification(Model _model)
    {
      soundOn.color = _model.soundOn ? Color.red : Color.black;
      soundOff.color = _model.soundOn ? Color.black : Color.red;

      musicOn.color = _model.musicOn ? Color.red : Color.black;
      musicOff.color = _model.musicOn ? Color.black : Color.red;

      steamOn.color = _model.wokeffects ? Color.red : Color.black;
      steamOff.color = _model.wokeffects ? Color.black : Color.red;

      tutorialOn.color = _model.firstplay ? Color.red : Color.black;
      tutorialOff.color = _model.firstplay ? Color.black : Color.red;

      optin.color = Singleton<SessionMManager>.instance.Opted() ? Color.red : Color.black;
      optout.color = Singleton<SessionMManager>.instance.Opted() ? Color.black : Color.red;
    }

    void _SoundToggle()
    {
      Model.instance.soundOn = !Model.instance.soundOn;
      Model.instance.modified();
      SoundManager.instance.setSound(Model.instance.soundOn);
      // Turning sound on also starts the first root clip looping on the shared SoundEffects audio
      // source.
      if (Model.instance.soundOn)
      {
        SoundEffects.instance.audio.clip = SoundEffects.instance.rootclips[0];
        SoundEffects.instance.audio.loop = true;
        SoundEffects.instance.audio.Play();
      }
    }

    void _MusicToggle()
    {
      Model.instance.musicOn = !Model.instance.musicOn;
      Model.instance.modified();
      SoundManager.instance.setMusic(Model.instance.musicOn);
    }

    void _SteamToggle()
    {
      Model.instance.wokeffects = !Model.instance.wokeffects;
      Model.instance.modified();
    }

    void _TutorialToggle()
    {
      // The tutorial option is stored in the firstplay flag, which onModification reads to colour
      // the tutorial labels.
      Model.instance.firstplay = !Model.instance.firstplay;
      Model.instance.modified();
    }

    void _RestoreTransactions()
    {
      spinner.SetActive(true);

      // If the store isn't ready, Update takes over and retries each frame. Otherwise the restore
      // starts now, and the spinner stays until onTransactionsRestored.
      if (!IAPManager.ready())
      {
        waittime = Time.time;
        waiting = true;
      }
      else
      {
        IAPManager.restoreTransactions(this);
      }
    }

    void _onTransactionsRestored(bool success)
    {
      spinner.SetActive(false);
      // On success the spinner is simply hidden. Only a failure opens the restore-failed dialog.
      if (!success)
      {
        restorefailed.DialogOpen();
      }
    }
    
    void _OptInToggle()
    {
      Singleton<SessionMManager>.instance.Opt();
      optin.color = Singleton<SessionMManager>.instance.Opted() ? Color.red : Color.black;
      optout.color = Singleton<SessionMManager>.instance.Opted() ? Color.black : Color.red;
    }
  }
}
