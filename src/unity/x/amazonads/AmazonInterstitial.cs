/*
 * Wraps an Android interstitial ad object with the same callback proxy. Load requests an ad and
 * Show displays it, and AdManager calls Show from its AdLoaded callback.
 */
using UnityEngine;

namespace jargon.unity.x.amazonads {
  public class AmazonInterstitial {
    readonly IAmazonAdListener listener;
    readonly AndroidJavaObject ad;

    public AmazonInterstitial(string appkey, bool testing, IAmazonAdListener _listener) {
      listener = _listener;
      if (listener == null) {
        Debug.Log("AmazonListener is null");
      }
      ad = new AndroidJavaObject(ClassNames.AmazonInterstitial, 
                            appkey, testing, new AmazonAdListener(_listener));
    }

    public void Load() {
      ad.Call("load");
    }

    public void Show() {
      ad.Call("show");
    }
  }
}
