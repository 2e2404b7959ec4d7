// Stand-in for the phone itself: the screen on which the ad networks put their ads and the banner,
// and their answers to a request, which come on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Phone
{
  class Shown
  {
    public string what;
    public Action<bool> closed;
  }

  static List<Shown> screen = new List<Shown>();

  // The ads on the screen, the top one last.
  public static IEnumerable<string> Screen => screen.Select(shown => shown.what);

  public static string Banner { get; private set; }

  // The user closes the ad on top, after its end or before it.
  public static void Close(bool toEnd)
  {
    if (screen.Count == 0)
      return;
    Shown top = screen[screen.Count - 1];
    screen.Remove(top);
    Console.WriteLine("[phone] closed " + top.what + (toEnd ? "" : " before its end"));
    top.closed?.Invoke(toEnd);
  }

  internal static void Show(string what, Action<bool> closed)
  {
    screen.Add(new Shown { what = what, closed = closed });
    Console.WriteLine("[phone] shows " + what);
  }

  internal static void SetBanner(string banner)
  {
    if (banner == Banner)
      return;
    Banner = banner;
    Console.WriteLine(banner == null ? "[phone] banner hidden" : "[phone] shows " + banner);
  }

  // A request with an id loads on a later frame; one without an id fails there.
  internal static void Request(string id, Action loaded, Action failed = null)
  {
    Action answer = string.IsNullOrEmpty(id) ? failed : loaded;
    if (answer != null)
      UnityEngine.Engine.Later(answer);
  }

  internal static void Reset()
  {
    screen.Clear();
    Banner = null;
    GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
  }
}
