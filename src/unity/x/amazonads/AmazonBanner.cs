/*
 * Wraps an Android banner ad object built with the app key, test flag, position (BANNER_TOP 0 or
 * BANNER_BOTTOM 1) and a callback proxy. Each of the five public methods calls the Java method of
 * the same name. A null listener is only logged, and its callbacks are then dropped.
 */
using UnityEngine;

namespace jargon.unity.x.amazonads {
  public class AmazonBanner {
    public static int BANNER_TOP = 0;
    public static int BANNER_BOTTOM = 1;

    readonly IAmazonAdListener listener;
    readonly AndroidJavaObject ad;

    public AmazonBanner(string appkey, bool testing, int position, IAmazonAdListener _listener) {
      listener = _listener;
      if (listener == null) {
        Debug.Log("AmazonListener is null");
      }
      ad = new AndroidJavaObject(ClassNames.AmazonBanner, 
                               appkey, testing, position, new AmazonAdListener(_listener));
    }

    public void Create() {
      ad.Call("create");
    }

    public void Load() {
      ad.Call("load");
    }

    public void Show() {
      ad.Call("show");
    }

    public void Hide() {
      ad.Call("hide");
    }

    public void Destroy() {
      ad.Call("destroy");
    }
  }
}
