// Stand-in for the Google Mobile Ads (AdMob) plug-in: only the members the game calls. Its ads load
// and show on the stand-in Phone.
using System;

namespace GoogleMobileAds.Api
{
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

  public class Reward : EventArgs
  {
  }

  public class AdFailedToLoadEventArgs : EventArgs
  {
    public string Message;
  }

  public class AdSize
  {
    public static readonly AdSize SmartBanner = new AdSize();
  }

  public enum AdPosition
  {
    BottomRight
  }

  public class InterstitialAd
  {
    string adUnitId;
    bool loaded;
    bool destroyed;
    public event EventHandler<EventArgs> OnAdClosed;

    public InterstitialAd(string adUnitId)
    {
      this.adUnitId = adUnitId;
    }

    public void LoadAd(AdRequest request)
    {
      Phone.Request(adUnitId, () => loaded = true);
    }

    public bool IsLoaded()
    {
      return loaded && !destroyed;
    }

    public void Show()
    {
      if (!IsLoaded())
        return;
      loaded = false;
      Phone.Show("AdMob interstitial " + adUnitId, toEnd => OnAdClosed?.Invoke(this, EventArgs.Empty));
    }

    public void Destroy()
    {
      destroyed = true;
    }
  }

  public class RewardBasedVideoAd
  {
    internal static RewardBasedVideoAd instance;
    string adUnitId;
    bool loaded;
    public event EventHandler<Reward> OnAdRewarded;
    public event EventHandler<EventArgs> OnAdClosed;

    public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

    public void LoadAd(AdRequest request, string adUnitId)
    {
      this.adUnitId = adUnitId;
      Phone.Request(adUnitId, () => loaded = true);
    }

    public bool IsLoaded()
    {
      return loaded;
    }

    public void Show()
    {
      if (!loaded)
        return;
      loaded = false;
      Phone.Show("AdMob rewarded video " + adUnitId, toEnd =>
      {
        if (toEnd)
          OnAdRewarded?.Invoke(this, new Reward());
        OnAdClosed?.Invoke(this, EventArgs.Empty);
      });
    }
  }

  public class BannerView
  {
    string adUnitId;
    bool loaded;
    /// <summary>
    /// Because shown starts false, a loaded banner stays off the phone until Show is called. The
    /// plug-in's banner shows by itself once loaded.
    /// </summary>
    bool shown;
    bool destroyed;
    public event EventHandler<EventArgs> OnAdLoaded;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

    public BannerView(string adUnitId, AdSize adSize, AdPosition position)
    {
      // The size and position are ignored here, while the plug-in lays the banner out by them.
      this.adUnitId = adUnitId;
    }

    public void LoadAd(AdRequest request)
    {
      Phone.Request(adUnitId, () =>
      {
        loaded = true;
        Update();
        OnAdLoaded?.Invoke(this, EventArgs.Empty);
      }, () => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "no ad unit id" }));
    }

    public void Show()
    {
      shown = true;
      Update();
    }

    public void Hide()
    {
      shown = false;
      Update();
    }

    public void Destroy()
    {
      destroyed = true;
      Update();
    }

    // The phone shows the banner while it is loaded, shown and not destroyed.
    void Update()
    {
      Phone.SetBanner(loaded && shown && !destroyed ? "AdMob banner " + adUnitId : null);
    }
  }
}
