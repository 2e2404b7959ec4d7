/*
 * Drives AdvertisementsManager through the example's Game, so each test reads like a command line:
 * Play passes the Name=Value words to the Game constructor and runs the other words through Do in
 * order. The engine, the phone, PlayerPrefs and AdvertisementsManager.instance are static, so
 * tests must not overlap; the assembly attribute below turns parallel runs off for that reason.
 * The constructor and Dispose give each test a temporary PlayerPrefs file. Assertions read the
 * phone's screen and banner, the overlay alphas, the coins text and the saved prefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What AdvertisementsManager does, run through it as the example joins it. Each test starts a clean
/// engine and phone, and saves its PlayerPrefs to a file of its own.
/// </summary>
public class AdvertisementsManagerTests : IDisposable
{
  /// <summary>
  /// xUnit builds a new instance for each test, so each test gets its own temporary file.
  /// </summary>
  string prefs = Path.GetTempFileName();

  public AdvertisementsManagerTests()
  {
    // Engine.Reset sets the cached PlayerPrefs values to null, so the next PlayerPrefs access
    // reads the file this variable names.
    Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
    Engine.Reset();
  }

  public void Dispose()
  {
    File.Delete(prefs);
  }

  /// <summary>
  /// The ad on top of the screen, or null when nothing is shown.
  /// </summary>
  static string OnScreen => Phone.Screen.LastOrDefault();

  // Starts the game with the Name=Value words and carries out the others, as the example does.
  static Game Play(string words)
  {
    // RemoveEmptyEntries drops the empty word that an empty fields string leaves in front of
    // callers' " wait:..." text.
    string[] all = words.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    Game game = new Game(all.Where(word => word.Contains('=')));
    foreach (string word in all.Where(word => !word.Contains('=')))
    {
      game.Do(word);
    }
    return game;
  }

  [Fact]
  public void StartUpKeepsTheManagerAcrossScenesWithTheBannerHiddenAndNoOverlay()
  {
    // 0.1 s is 5 frames of 20 ms, enough for the ad requests made at start to be answered on the
    // next frame.
    Game game = Play("wait:0.1");
    Assert.Same(game.manager, AdvertisementsManager.instance);
    Assert.Equal(0f, game.imageFade.alpha);
    Assert.Equal(0f, game.textLoading.alpha);
    Assert.Null(Phone.Banner);
    game.Do("scene:Menu");
    // The overloaded != treats a destroyed object as null, so this checks that LoadScene did not
    // destroy the manager.
    Assert.True(game.manager != null);
  }

  /// <summary>
  /// A field set to an empty id makes that network's request fail, so each row empties one more
  /// link of the chain and the next one shows. Only the cross-promotion ad leaves the overlay at 0.
  /// </summary>
  [Theory]
  [InlineData("", "ShowPlayInterstitial", "AdMob interstitial AdMobInterstitialID_1", 1f)]
  [InlineData("AdMobInterstitialID_1=", "ShowPlayInterstitial", "Facebook interstitial FacebookInterstitialID_1", 1f)]
  [InlineData("AdMobInterstitialID_1= FacebookInterstitialID_1=", "ShowPlayInterstitial", "Heyzap interstitial heyzapPublisherID", 1f)]
  [InlineData("AdMobInterstitialID_1= FacebookInterstitialID_1= heyzapPublisherID=", "ShowPlayInterstitial", "AppNext interstitial AppNextInterstitialID", 1f)]
  [InlineData("AdMobInterstitialID_1= FacebookInterstitialID_1= heyzapPublisherID= AppNextInterstitialID=", "ShowPlayInterstitial", "CrossPromotion interstitial 10", 0f)]
  [InlineData("", "ShowMiniGamesExitInterstitial", "AdMob interstitial AdMobInterstitialID_2", 1f)]
  [InlineData("AdMobInterstitialID_2=", "ShowMiniGamesExitInterstitial", "Facebook interstitial FacebookInterstitialID_2", 1f)]
  public void InterstitialShowsTheFirstReadyOfItsChain(string fields, string method, string shown, float overlay)
  {
    Game game = Play(fields + " wait:0.1 " + method);
    Assert.StartsWith(shown, OnScreen);
    Assert.Equal(overlay, game.imageFade.alpha);
    Assert.Equal(overlay, game.textLoading.alpha);
  }

  // Each word is the id of the ad a call showed, or - for none. After three calls the game quits
  // and starts again: the counters go on from what was saved.
  [Theory]
  [InlineData("ShowMiniGame1Interstitial", "hz hz AdMobInterstitialID_3 hz hz AdMobInterstitialID_3")]
  [InlineData("ShowMiniGame2Interstitial", "- hz - hz - AdMobInterstitialID_4 - hz")]
  [InlineData("ShowMiniGame3Interstitial", "- hz - hz - AdMobInterstitialID_5 - hz")]
  [InlineData("ShowMiniGame4Interstitial", "- - hz - - AdMobInterstitialID_1 - - hz")]
  [InlineData("ShowMiniGame5Interstitial", "- - hz - - hz - AdMobInterstitialID_2 - - hz")]
  public void MiniGamesPaceTheirInterstitialsWithSavedCounters(string method, string rhythm)
  {
    List<string> shown = new List<string>();
    // The publisher id "hz" makes every Heyzap ad's name end in "hz", which the rhythm words use.
    Game game = Play("heyzapPublisherID=hz wait:0.1");
    for (int call = 1; call <= rhythm.Split(' ').Length; call++)
    {
      // After three calls the prefs are saved and the engine reset. The new game reads the
      // counters back from this test's file, as a restarted app would.
      if (call == 4)
      {
        PlayerPrefs.Save();
        Engine.Reset();
        game = Play("heyzapPublisherID=hz wait:0.1");
      }
      game.Do(method);
      // The last word of an ad's name is its id. "-" means the call showed nothing.
      shown.Add(OnScreen?.Split(' ').Last() ?? "-");
      game.Do("close");
      // Closing lets a network request a new ad, and the wait lets that answer arrive before the
      // next call.
      game.Do("wait:0.1");
    }
    Assert.Equal(rhythm, string.Join(" ", shown));
  }

  [Fact]
  public void MiniGame1FadesTheOverlayOutAfterAQuarterSecond()
  {
    // The overlay is still up 0.2 s after the call and is gone by 0.3 s.
    Game game = Play("wait:0.1 ShowMiniGame1Interstitial wait:0.2");
    Assert.Equal(1f, game.imageFade.alpha);
    game.Do("wait:0.1");
    Assert.Equal(0f, game.imageFade.alpha);
    Assert.Equal(0f, game.textLoading.alpha);
  }

  // Two videos in a row: each watched to its end gives 50 coins once, and the next one loads. Heyzap's,
  // then AdMob's where Heyzap has none.
  [Theory]
  [InlineData("", "close", 100)]
  [InlineData("", "skip", 0)]
  [InlineData("heyzapPublisherID=", "close", 100)]
  [InlineData("heyzapPublisherID=", "skip", 0)]
  public void RewardedVideoGivesFiftyCoinsForEachVideoWatchedToItsEnd(string fields, string end, int coins)
  {
    // Two videos watched to the end give 100 coins. If both are skipped, no reward runs, so the
    // panel is never refreshed and its text stays null. Emptying the Heyzap id leaves only AdMob's
    // video.
    Game game = Play(fields + " wait:0.1 ShowRewardedVideo " + end + " wait:0.1 ShowRewardedVideo " + end + " wait:0.1");
    Assert.Equal(coins, PlayerPrefs.GetInt("MyCoins"));
    Assert.Equal(coins > 0 ? coins.ToString() : null, game.textCoins.text);
  }

  [Fact]
  public void RewardSavesFiftyMoreCoinsAndRefreshShowsTheSavedCount()
  {
    // The file is written before any PlayerPrefs access, so the first read sees 120. Reward turns
    // this into 170 and saves it.
    File.WriteAllText(prefs, "MyCoins=120\n");
    Game game = Play("Reward");
    Assert.Equal("170", game.textCoins.text);
    Assert.Contains("MyCoins=170", File.ReadAllText(prefs));
    // This changes memory only, so the 7 shown next proves RefreshCoinsCount reads PlayerPrefs
    // itself and not the file.
    PlayerPrefs.SetInt("MyCoins", 7);
    game.Do("RefreshCoinsCount");
    Assert.Equal("7", game.textCoins.text);
  }

  [Fact]
  public void BannerShowsOnlyInTheMiniGamesAndFreeCoinsScenesAndOnCall()
  {
    Game game = Play("wait:0.1 ShowPlayInterstitial scene:MiniGames");
    Assert.Equal("AdMob banner AdMobBannerID", Phone.Banner);
    Assert.Equal(0f, game.imageFade.alpha);
    Assert.Equal(0f, game.textLoading.alpha);
    game.Do("scene:Menu");
    Assert.Null(Phone.Banner);
    game.Do("scene:FreeCoins");
    Assert.NotNull(Phone.Banner);
    game.Do("HideAdMobBanner");
    Assert.Null(Phone.Banner);
    game.Do("ShowAdMobBanner");
    Assert.NotNull(Phone.Banner);
  }

  [Fact]
  public void BannerThatLoadsAfterTheSceneAskedForItStaysShown()
  {
    // The scene asks for the banner before its request is answered. When the load comes in,
    // BannerView's Update shows it because shown is already set.
    Play("scene:MiniGames wait:0.1");
    Assert.Equal("AdMob banner AdMobBannerID", Phone.Banner);
  }

  // The second case reads the ads list from the backup URL.
  [Theory]
  [InlineData("")]
  [InlineData("dropboxURL=file:///nowhere/ads.txt")]
  public void CrossPromotionRotatesTheButtonImagesAndOpensTheAdOnIt(string fields)
  {
    // With an unreadable dropboxURL, Ads falls back to backupDropboxURL, which Game sets to the
    // same list. After 4.9 s (245 frames) the button is still inactive.
    Game game = Play(fields + " button wait:4.9");
    Assert.False(game.button.gameObject.activeSelf);
    List<float> widths = new List<float>();
    foreach (string wait in new[] { "wait:0.2", "wait:3", "wait:3", "wait:3" })
    {
      game.Do(wait);
      widths.Add(game.button.image.sprite.rect.width);
    }
    // The image changes every 3 s through the list's three PNG widths and wraps back to the first.
    Assert.Equal(new float[] { 64, 96, 120, 64 }, widths);
    Assert.True(game.button.gameObject.activeSelf);
    game.Do("OnButton_ShowCrossPromotionAd");
    Assert.Equal("CrossPromotion interstitial 101", OnScreen);
    game.Do("ShowCrossPromotion");
    // ShowCrossPromotion stacks a second cross-promotion ad on the one already open, whatever its
    // id.
    Assert.Equal(2, Phone.Screen.Count(ad => ad.StartsWith("CrossPromotion interstitial 10")));
  }

  // The last case: Facebook 3 had nothing loaded on call 3 and asked anew, so call 6 finds it.
  [Theory]
  [InlineData("", "wait:0.1 ShowPlayInterstitial close wait:0.1 ShowPlayInterstitial", "AdMob interstitial AdMobInterstitialID_1")]
  [InlineData("AdMobInterstitialID_1=", "wait:0.1 ShowPlayInterstitial close wait:0.1 ShowPlayInterstitial", "Facebook interstitial FacebookInterstitialID_1")]
  [InlineData("AdMobInterstitialID_1= FacebookInterstitialID_1= heyzapPublisherID=", "wait:0.1 ShowPlayInterstitial close wait:0.1 ShowPlayInterstitial", "AppNext interstitial AppNextInterstitialID")]
  [InlineData("AdMobInterstitialID_3=", "ShowMiniGame1Interstitial close ShowMiniGame1Interstitial close ShowMiniGame1Interstitial close wait:0.1 ShowMiniGame1Interstitial close wait:0.1 ShowMiniGame1Interstitial close wait:0.1 ShowMiniGame1Interstitial", "Facebook interstitial FacebookInterstitialID_3")]
  public void ClosedOrMissingAdsAreRequestedAgain(string fields, string words, string shown)
  {
    // Each closed ad makes its network ask again, and the waits let that request load before the
    // next call.
    Play(fields + " " + words);
    Assert.Equal(shown, OnScreen);
  }

  [Fact]
  public void DestroyInterstitialsReleasesAdMobFacebookAndTheBanner()
  {
    // With AdMob and Facebook released, the play chain falls to Heyzap and the exit chain to
    // AppNext. Neither ad is closed, so both stay on the screen, bottom first.
    Play("wait:0.1 scene:MiniGames DestroyInterstitials ShowPlayInterstitial ShowMiniGamesExitInterstitial");
    Assert.Null(Phone.Banner);
    Assert.Equal(new[] { "Heyzap interstitial heyzapPublisherID", "AppNext interstitial AppNextInterstitialID" }, Phone.Screen);
  }
}
