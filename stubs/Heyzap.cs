// Stand-in for the Heyzap plug-in: only the members the game calls. Its ads load and show on the
// stand-in Phone, and each is fetched again once the one shown is closed.
using System;

namespace Heyzap
{
  public static class HeyzapAds
  {
    internal static string publisherId;

    public static void Start(string publisherId, int options)
    {
      HeyzapAds.publisherId = publisherId;
      HZInterstitialAd.ad.Fetch();
    }
  }

  // An ad fetched for the publisher: available once loaded, until it is shown.
  class FetchedAd
  {
    public bool available;

    public void Fetch()
    {
      available = false;
      Phone.Request(HeyzapAds.publisherId, () => available = true);
    }

    public void Show(string kind, Action<bool> closed)
    {
      if (!available)
        return;
      available = false;
      Phone.Show("Heyzap " + kind + " " + HeyzapAds.publisherId, toEnd =>
      {
        closed?.Invoke(toEnd);
        Fetch();
      });
    }
  }

  public static class HZInterstitialAd
  {
    internal static FetchedAd ad = new FetchedAd();

    public static bool IsAvailable()
    {
      return ad.available;
    }

    public static void Show()
    {
      ad.Show("interstitial", null);
    }
  }

  public static class HZIncentivizedAd
  {
    public delegate void AdDisplayListener(string adState, string adTag);

    static FetchedAd ad = new FetchedAd();
    static AdDisplayListener listener;

    public static void SetDisplayListener(AdDisplayListener displayListener)
    {
      listener = displayListener;
    }

    public static void Fetch()
    {
      ad.Fetch();
    }

    public static bool IsAvailable()
    {
      return ad.available;
    }

    public static void Show()
    {
      ad.Show("rewarded video", toEnd => listener?.Invoke(toEnd ? "incentivized_result_complete" : "incentivized_result_incomplete", null));
    }
  }
}
