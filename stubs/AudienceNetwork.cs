// Stand-in for Facebook's Audience Network plug-in: only the members the game calls. Its ads load and
// show on the stand-in Phone.
using System;
using UnityEngine;

namespace AudienceNetwork
{
  public class InterstitialAd
  {
    string placementId;
    bool loaded;
    bool disposed;
    public Action interstitialAdDidLoad;
    public Action interstitialAdDidClose;

    public InterstitialAd(string placementId)
    {
      this.placementId = placementId;
    }

    // The plug-in answers through the game object; the stand-in answers on the next frame instead.
    public void Register(GameObject gameObject)
    {
    }

    public void LoadAd()
    {
      Phone.Request(placementId, () =>
      {
        if (disposed)
          return;
        loaded = true;
        interstitialAdDidLoad?.Invoke();
      });
    }

    public void Show()
    {
      if (!loaded || disposed)
        return;
      loaded = false;
      Phone.Show("Facebook interstitial " + placementId, toEnd => interstitialAdDidClose?.Invoke());
    }

    public void Dispose()
    {
      disposed = true;
    }
  }
}
