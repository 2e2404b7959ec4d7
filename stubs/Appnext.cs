// Stand-in for the AppNext plug-in: only the members the game calls. Its ads load and show on the
// stand-in Phone.
using System;

namespace appnext
{
  public class Ad
  {
  }

  public class Interstitial : Ad
  {
    string placementID;
    bool loaded;
    public event Action<Ad> onAdLoadedDelegate;
    public event Action<Ad> onAdOpenedDelegate;
    public event Action<Ad> onAdClosedDelegate;
    public event Action<Ad, string> onAdErrorDelegate;

    public Interstitial(string placementID)
    {
      this.placementID = placementID;
    }

    public void loadAd()
    {
      Phone.Request(placementID, () =>
      {
        loaded = true;
        onAdLoadedDelegate?.Invoke(this);
      }, () => onAdErrorDelegate?.Invoke(this, "no placement id"));
    }

    public void showAd()
    {
      if (!loaded)
        return;
      loaded = false;
      Phone.Show("AppNext interstitial " + placementID, toEnd => onAdClosedDelegate?.Invoke(this));
      onAdOpenedDelegate?.Invoke(this);
    }
  }
}
