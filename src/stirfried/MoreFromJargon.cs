/*
 * Runs the "more" screen. The buttons either return to the Home scene or open a store page for a
 * game. The store link depends on whether IAPManager reports the Amazon app store. Escape, the
 * Android back button, acts as the back button on every frame it is held down.
 */
using UnityEngine;

namespace jargon.stirfried
{
  public class MoreFromJargon : MonoBehaviour
  {
    public GameObject ratethis;

    public void MoreBack()
    {
      Application.LoadLevel("Home");
      // Tells the sound manager about the switch so that its audio follows the move to the Home
      // scene.
      SoundManager.instance.SceneChange(Model.Scenes.Home);
    }

    public void MoreBakuro()
    {
      _MoreBakuro();
    }

    public void MoreRateThis()
    {
      _MoreRateThis();
    }

    public void MoreJargon()
    {
      Application.OpenURL("http://www.studio.example");
    }
		
	  void Start()
	  {
		  _Start();
	  }

	  void Update ()
    {
      // Android back button
      if (Input.GetKey(KeyCode.Escape))
      {
        MoreBack();
      }
	  }

    void _Start()
    {
	    // Marks this screen as the current scene in the shared model when the screen starts.
	    ratethis.SetActive(true);
      Model.instance.currentScene = Model.Scenes.More;
    }

    void _MoreBakuro()
    {
			string url = "http://www.othergame.example";
      // Chooses a deep link for the store: the amzn scheme when IAPManager reports the Amazon
      // store, and the market scheme otherwise.
      if (application.iap.IAPManager.AmazonAppStore())
      {
        url = "amzn://apps/android?p=com.jargon.android.bakuro";
      }
      else
      {
        url = "market://details?id=com.jargon.android.bakuro";
      }
      Application.OpenURL(url);
    }

    void _MoreRateThis()
    {
      string url = "http://www.wokgame.example";
      if (application.iap.IAPManager.AmazonAppStore())
      {
        url = "amzn://apps/android?p=com.jargon.stirfried";
      }
      else
      {
        url = "market://details?id=com.jargon.stirfried";
      }
      Application.OpenURL(url);
    }

  }
}
