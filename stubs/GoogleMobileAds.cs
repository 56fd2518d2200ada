// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api) interstitials: LoadAd raises OnAdLoaded
// at once and the ad is then loaded; Show shows nothing, prints "Interstitial: Show" and raises OnAdClosed.
// Host/tests: set InterstitialAd.failLoads to make every load fail (OnAdFailedToLoad with a message).
using System;

namespace GoogleMobileAds.Api
{
  public class AdFailedToLoadEventArgs : EventArgs
  {
    public string Message { get; set; }
  }

  public class AdRequest
  {
    public class Builder
    {
      public AdRequest Build()
      {
        return new AdRequest();
      }
    }
  }

  public class InterstitialAd
  {
    public static bool failLoads;

    public event EventHandler<EventArgs> OnAdLoaded;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
    public event EventHandler<EventArgs> OnAdClosed;

    private readonly string adUnitId;
    private bool loaded, destroyed;

    public InterstitialAd(string adUnitId)
    {
      this.adUnitId = adUnitId;
    }

    public void LoadAd(AdRequest request)
    {
      if (destroyed) return;
      if (failLoads)
      {
        if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill for " + adUnitId });
        return;
      }
      loaded = true;
      if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
    }

    public bool IsLoaded()
    {
      return loaded;
    }

    public void Show()
    {
      if (!loaded) return;
      loaded = false;
      UnityEngine.Debug.Log("Interstitial: Show");
      if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
    }

    public void Destroy()
    {
      loaded = false;
      destroyed = true;
    }
  }
}
