// Stand-in for the Google Mobile Ads SDK: an interstitial request answers AdFailedToLoad (no fill).
using System;

namespace GoogleMobileAds.Api
{
  public class AdFailedToLoadEventArgs : EventArgs
  {
    public string Message;
  }

  public class AdSize { }

  public class AdRequest
  {
    public class Builder
    {
      readonly AdRequest request = new AdRequest();
      public Builder AddTestDevice(string id) { return this; }
      public Builder TagForChildDirectedTreatment(bool tag) { return this; }
      public Builder AddExtra(string key, string value) { return this; }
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
