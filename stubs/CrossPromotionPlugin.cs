// Stand-in for the Android side that AndroidJavaClass reaches: Unity's player activity and the
// cross-promotion plug-in, under their Java names. The ads list is a local file (a path or a file://
// URL) with one ad a line: its id and the path of its PNG button image, relative to the list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace com.unity3d.player
{
  public static class UnityPlayer
  {
    public static AndroidJavaObject currentActivity = new AndroidJavaObject();
  }
}

namespace com.CrossPromotionUnity.ads.initialisation
{
  public static class CrossInterstitialAd
  {
    static AndroidJavaObject activity;
    static string url;
    static string backupUrl;

    public static void init(AndroidJavaObject currentActivity, string adsUrl, string backupAdsUrl)
    {
      activity = currentActivity;
      url = adsUrl;
      backupUrl = backupAdsUrl;
    }

    // Opens the ad with that id, or for -1 any ad of the list.
    public static void showCrossAd(AndroidJavaObject currentActivity, long adId)
    {
      List<(long id, string image)> ads = Ads();
      if (adId == -1 && ads.Count > 0)
        adId = ads[Random.Shared.Next(ads.Count)].id;
      if (ads.Any(ad => ad.id == adId))
        Phone.Show("CrossPromotion interstitial " + adId, null);
    }

    // Reads the list from the first URL, else from the backup one; none read gives no ad.
    internal static List<(long id, string image)> Ads()
    {
      foreach (string source in new[] { url, backupUrl })
      {
        try
        {
          string path = source.StartsWith("file://") ? new Uri(source).LocalPath : source;
          string folder = Path.GetDirectoryName(Path.GetFullPath(path));
          return File.ReadAllLines(path)
            .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .Where(words => words.Length == 2)
            .Select(words => (long.Parse(words[0]), Path.Combine(folder, words[1])))
            .ToList();
        }
        catch (Exception)
        {
        }
      }
      return new List<(long id, string image)>();
    }
  }
}

namespace com.CrossPromotionUnity.ads.button_dictionary
{
  public static class ButtonImageDictionary
  {
    static List<(long id, string image)> ads = new List<(long id, string image)>();

    public static void init()
    {
      ads = com.CrossPromotionUnity.ads.initialisation.CrossInterstitialAd.Ads();
    }

    public static int getSize()
    {
      return ads.Count;
    }

    public static byte[] getAdsButtonImage(int index)
    {
      return File.ReadAllBytes(ads[index].image);
    }

    public static long getAdsID(int index)
    {
      return ads[index].id;
    }
  }
}
