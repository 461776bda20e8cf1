// Stand-in for the Google Mobile Ads SDK: an interstitial request answers AdFailedToLoad (no fill).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
  public class AdFailedToLoadEventArgs : EventArgs
  {
    public string Message;
  }

  public class AdSize
  {
    public int Width, Height;
    public AdSize(int width, int height) { Width = width; Height = height; }
  }

  public class AdRequest
  {
    public readonly List<string> TestDevices = new List<string>();
    public readonly Dictionary<string, string> Extras = new Dictionary<string, string>();

    public class Builder
    {
      readonly AdRequest request = new AdRequest();
      public Builder AddTestDevice(string id) { request.TestDevices.Add(id); return this; }
      public Builder TagForChildDirectedTreatment(bool tag) { return this; }
      public Builder AddExtra(string key, string value) { request.Extras[key] = value; return this; }
      public AdRequest Build() { return request; }
    }
  }

  public class InterstitialAd
  {
    public event EventHandler<EventArgs> AdLoaded;
    public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
    public event EventHandler<EventArgs> AdClosed;

    public InterstitialAd(string adUnitId) { }

    public void LoadAd(AdRequest request)
    {
      if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
    }
    public void Show() { }
    public void Destroy() { }
  }
}
