/*
 * Loads, keeps and shows full-screen ads from AdMob, Audience Network, AppNext and Heyzap, plus an
 * AdMob banner and an Android cross-promotion plugin, all from one MonoBehaviour that persists
 * across scenes and is reached through the static instance. Start requests every slot once, and
 * the AdMob, Audience Network and AppNext slots reload themselves when their ad closes. Each
 * private Show method returns whether it started an ad, so the public Show methods try one network
 * after another and fall back to cross promotion, with per-mini-game counters in PlayerPrefs
 * deciding which calls show anything. Rewarded videos from AdMob or Heyzap add coins through
 * Reward. The fade image and loading text cover the screen while an ad opens and fade out after
 * the next scene load or a mini-game ad call.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using System;

using GoogleMobileAds.Api;
using AudienceNetwork;
using appnext;

/// <summary>
/// Other scripts call the public methods through instance, and sceneLoaded drives the banner and
/// fade for each new scene.
/// </summary>
public class AdvertisementsManager : MonoBehaviour {
  /// <summary>
  /// With textLoading, this overlay is made fully opaque at once before an interstitial opens and
  /// is faded out again by OnLevelFinishedLoading or DelayedFadeOut.
  /// </summary>
  public UnityEngine.UI.Image imageFade;
  public UnityEngine.UI.Text textLoading;
  /// <summary>
  /// Assigned in Start, not Awake, so it stays null until this object's Start has run.
  /// </summary>
  public static AdvertisementsManager instance;

  //AdMob Interstitials
  private GoogleMobileAds.Api.InterstitialAd adMob_Interstitial_1;
  private GoogleMobileAds.Api.InterstitialAd adMob_Interstitial_2;
  private GoogleMobileAds.Api.InterstitialAd adMob_Interstitial_3;
  private GoogleMobileAds.Api.InterstitialAd adMob_Interstitial_4;
  private GoogleMobileAds.Api.InterstitialAd adMob_Interstitial_5;

  //AdMob Rewarded
  private RewardBasedVideoAd adMob_RewardedVideo_1;

  //Facebook Interstitials
  private AudienceNetwork.InterstitialAd facebook_Interstitial_1;
  private AudienceNetwork.InterstitialAd facebook_Interstitial_2;
  private AudienceNetwork.InterstitialAd facebook_Interstitial_3;
  private AudienceNetwork.InterstitialAd facebook_Interstitial_4;
  private AudienceNetwork.InterstitialAd facebook_Interstitial_5;
  private AudienceNetwork.InterstitialAd facebook_Interstitial_6;
  private AudienceNetwork.InterstitialAd facebook_Interstitial_7;

  //BANNER
  private BannerView adMob_Banner;
  /// <summary>
  /// Records whether the current scene asked for the banner, so a load callback that arrives after
  /// ShowAdMobBanner does not hide it again.
  /// </summary>
  private bool isAdMobBannerShown;

  //APPNEXT
  private appnext.Interstitial appNext_Interstitial;

  //AdMob Banner
  [Header("Banner ID")]
  public string AdMobBannerID;

  //AdMob Interstitial
  [Header("AdMob Interstitials")]
  public string AdMobInterstitialID_1;
  public string AdMobInterstitialID_2;
  public string AdMobInterstitialID_3;
  public string AdMobInterstitialID_4;
  public string AdMobInterstitialID_5;

  //AdMob Rewarded Video
  public string AdMobRewardedVideoID_1;

  //Facebook Interstitial
  [Header("Facebook")]
  public string FacebookInterstitialID_1;
  public string FacebookInterstitialID_2;
  public string FacebookInterstitialID_3;
  public string FacebookInterstitialID_4;
  public string FacebookInterstitialID_5;
  public string FacebookInterstitialID_6;
  public string FacebookInterstitialID_7;

  //APPNEXT
  [Header("AppNext")]
  public string AppNextInterstitialID;

  //HEYZAP
  [Header("Heyzap")]
  public string heyzapPublisherID;

  //CROSS PROMOTION
  [Header("CrossPromotion")]
  public string dropboxURL;
  public string backupDropboxURL;

  //FLAGS
  private bool isFacebookInterstitial_1_Loaded;
  private bool isFacebookInterstitial_2_Loaded;
  private bool isFacebookInterstitial_3_Loaded;
  private bool isFacebookInterstitial_4_Loaded;
  private bool isFacebookInterstitial_5_Loaded;
  private bool isFacebookInterstitial_6_Loaded;
  private bool isFacebookInterstitial_7_Loaded;
  /// <summary>
  /// Guards against adding the rewarded-video handlers twice, because RequestAdmobReward_1 runs
  /// again after every close on the same shared ad object.
  /// </summary>
  private bool AdMobRewardBasedEventHandlersSet;
  private bool isAppNextLoaded;
  /// <summary>
  /// Set by the AdMob reward callback and consumed by Update.
  /// </summary>
  private bool shouldRewardUser;
  [HideInInspector]
  public bool isAdsTime;

  //OSTALO
  private string appversion;
  private GameObject homeAdsTime;
  private GameObject restartAdsTime;

  //CrossPromotion
  private UnityEngine.UI.Button buttonCrossPromotion;
  private int numberOfAds;
  private AndroidJavaClass crossInterstitialAd;
  private AndroidJavaObject currentActivity;
  private AndroidJavaClass buttonImageDictionaryClass;
  private Texture2D texture;
  private Sprite sprite;
  private ArrayList adList;
  /// <summary>
  /// Null until StartAnimation first puts an ad on a button; OnButton_ShowCrossPromotionAd reads
  /// its adID.
  /// </summary>
  private AdClass currentAd;

  //teacher show interstitial counter
  private string prefsAdCounter1 = "adcounterPlayerprefsForMiniGame1";
  /// <summary>
  /// Each key stores one mini-game's call count in PlayerPrefs, so the ad cadence carries over
  /// between app runs.
  /// </summary>
  private string prefsAdCounter2 = "adcounterPlayerprefsForMiniGame2";
  private string prefsAdCounter3 = "adcounterPlayerprefsForMiniGame3";
  private string prefsAdCounter4 = "adcounterPlayerprefsForMiniGame4";
  private string prefsAdCounter5 = "adcounterPlayerprefsForMiniGame5";


  /// <summary>
  /// OnEnable has already subscribed to sceneLoaded by the time this runs; every ad slot is
  /// requested here once and then maintains itself.
  /// </summary>
  void Start()
  {
    instance = this;
    // Keeps this manager and its loaded ads alive across scene loads, so the ads requested here
    // are still ready in later scenes.
    DontDestroyOnLoad(gameObject);

    RequestAppNextInterstitial();

    RequestAdmobInterstitial_1();
    RequestAdmobInterstitial_2();
    RequestAdmobInterstitial_3();
    RequestAdmobInterstitial_4();
    RequestAdmobInterstitial_5();

    // The rewarded video has to be initialised before any ShowRewardedVideo call, because
    // ShowAdmobRewardedVideo_1 calls IsLoaded on the field without a null check.
    InitializeAdMobReward_1();

    RequestFacebookInterstitial_1();
    RequestFacebookInterstitial_2();
    RequestFacebookInterstitial_3();
    RequestFacebookInterstitial_4();
    RequestFacebookInterstitial_5();
    RequestFacebookInterstitial_6();
    RequestFacebookInterstitial_7();

    RequestAdMobBanner();

    InitializeHeyzap();

    
    // Starts the plugin and the coroutine that later fills adList; the button animation begins
    // only after that list arrives.
    InitializeCrossPromotion();


    // after everything is set, dont show fade and loading text
    imageFade.CrossFadeAlpha(0f, 0f, true);
    textLoading.CrossFadeAlpha(0f, 0f, true);
  }

  #region AdMob

  /// <summary>
  /// Each call creates a new ad object and attaches OnAdClosed to that object, so the closed
  /// handler below can replace the ad without gathering handlers on old objects.
  /// </summary>
  void RequestAdmobInterstitial_1()
  {


    adMob_Interstitial_1 = new GoogleMobileAds.Api.InterstitialAd(AdMobInterstitialID_1);

    AdRequest request = new AdRequest.Builder().Build();
    adMob_Interstitial_1.LoadAd(request);
    adMob_Interstitial_1.OnAdClosed += AdMob_Interstitial_1_OnAdClosed;
  }

  /// <summary>
  /// When nothing is loaded it returns false and leaves reloading to the close handler, which lets
  /// the caller's chain move on to the next network.
  /// </summary>
  bool ShowAdmobInterstitial_1()
  {
    if (adMob_Interstitial_1.IsLoaded())
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);

      adMob_Interstitial_1.Show();
      return true;
    }
    else
      return false;
  }

  void DestroyAdmobInterstitial_1()
  {
    if (adMob_Interstitial_1 != null)
    {
      adMob_Interstitial_1.Destroy();
    }
  }

  /// <summary>
  /// The old ad is destroyed before the field is replaced by a new request, so the closed native ad
  /// is released instead of being left behind.
  /// </summary>
  void AdMob_Interstitial_1_OnAdClosed(object sender, System.EventArgs e)
  {
    DestroyAdmobInterstitial_1();
    RequestAdmobInterstitial_1();

  }

  //-------------------------------------------------------------------- ADMOB INTERSTITIAL 2
  void RequestAdmobInterstitial_2()
  {
    // Slots 2 to 5 follow slot 1 exactly, each with its own ID, field and closed handler.
    adMob_Interstitial_2 = new GoogleMobileAds.Api.InterstitialAd(AdMobInterstitialID_2);

    AdRequest request = new AdRequest.Builder().Build();
    adMob_Interstitial_2.LoadAd(request);
    adMob_Interstitial_2.OnAdClosed += AdMob_Interstitial_2_OnAdClosed;
  }

  bool ShowAdmobInterstitial_2()
  {
    if (adMob_Interstitial_2.IsLoaded())
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);

      adMob_Interstitial_2.Show();
      return true;
    }
    else
      return false;
  }

  void DestroyAdmobInterstitial_2()
  {
    if (adMob_Interstitial_2 != null)
    {
      adMob_Interstitial_2.Destroy();
    }
  }

  void AdMob_Interstitial_2_OnAdClosed(object sender, System.EventArgs e)
  {
    DestroyAdmobInterstitial_2();
    RequestAdmobInterstitial_2();

  }
  //-------------------------------------------------------------------- ADMOB INTERSTITIAL 3
  void RequestAdmobInterstitial_3()
  {
    adMob_Interstitial_3 = new GoogleMobileAds.Api.InterstitialAd(AdMobInterstitialID_3);

    AdRequest request = new AdRequest.Builder().Build();
    adMob_Interstitial_3.LoadAd(request);
    adMob_Interstitial_3.OnAdClosed += AdMob_Interstitial_3_OnAdClosed;
  }

  bool ShowAdmobInterstitial_3()
  {
    if (adMob_Interstitial_3.IsLoaded())
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);

      adMob_Interstitial_3.Show();
      return true;
    }
    else
      return false;
  }

  void DestroyAdmobInterstitial_3()
  {
    if (adMob_Interstitial_3 != null)
    {
      adMob_Interstitial_3.Destroy();
    }
  }

  void AdMob_Interstitial_3_OnAdClosed(object sender, System.EventArgs e)
  {
    DestroyAdmobInterstitial_3();
    RequestAdmobInterstitial_3();

  }
  //-------------------------------------------------------------------- ADMOB INTERSTITIAL 4
  void RequestAdmobInterstitial_4()
  {


    adMob_Interstitial_4 = new GoogleMobileAds.Api.InterstitialAd(AdMobInterstitialID_4);

    AdRequest request = new AdRequest.Builder().Build();
    adMob_Interstitial_4.LoadAd(request);
    adMob_Interstitial_4.OnAdClosed += AdMob_Interstitial_4_OnAdClosed;
  }

  bool ShowAdmobInterstitial_4()
  {
    if (adMob_Interstitial_4.IsLoaded())
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);

      adMob_Interstitial_4.Show();
      return true;
    }
    else
      return false;
  }

  void DestroyAdmobInterstitial_4()
  {
    if (adMob_Interstitial_4 != null)
    {
      adMob_Interstitial_4.Destroy();
    }
  }

  void AdMob_Interstitial_4_OnAdClosed(object sender, System.EventArgs e)
  {
    DestroyAdmobInterstitial_4();
    RequestAdmobInterstitial_4();

  }
  //-------------------------------------------------------------------- ADMOB INTERSTITIAL 5
  void RequestAdmobInterstitial_5()
  {


    adMob_Interstitial_5 = new GoogleMobileAds.Api.InterstitialAd(AdMobInterstitialID_5);

    AdRequest request = new AdRequest.Builder().Build();
    adMob_Interstitial_5.LoadAd(request);
    adMob_Interstitial_5.OnAdClosed += AdMob_Interstitial_5_OnAdClosed;
  }

  bool ShowAdmobInterstitial_5()
  {
    if (adMob_Interstitial_5.IsLoaded())
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);

      adMob_Interstitial_5.Show();
      return true;
    }
    else
      return false;
  }

  void DestroyAdmobInterstitial_5()
  {
    if (adMob_Interstitial_5 != null)
    {
      adMob_Interstitial_5.Destroy();
    }
  }

  void AdMob_Interstitial_5_OnAdClosed(object sender, System.EventArgs e)
  {
    DestroyAdmobInterstitial_5();
    RequestAdmobInterstitial_5();

  }
  //-------------------------------------------------------------------- ADMOB INTERSTITIAL Rewarded Video_1
  void InitializeAdMobReward_1()
  {

    // The rewarded video is a shared SDK instance, not a new object, so later requests reload it
    // in place.
    adMob_RewardedVideo_1 = RewardBasedVideoAd.Instance;

    RequestAdmobReward_1();
  }

  void RequestAdmobReward_1()
  {
    AdRequest request = new AdRequest.Builder().Build();
    this.adMob_RewardedVideo_1.LoadAd(request, AdMobRewardedVideoID_1);

    // Without this flag, each close would attach another pair of handlers, and every later close
    // would then send several load requests.
    if (!AdMobRewardBasedEventHandlersSet)
    {
      adMob_RewardedVideo_1.OnAdRewarded += AdMob_RewardedVideo_1_OnAdRewarded;
      adMob_RewardedVideo_1.OnAdClosed += AdMob_RewardedVideo_1_OnAdClosed;
      AdMobRewardBasedEventHandlersSet = true;
    }
  }

  void AdMob_RewardedVideo_1_OnAdClosed(object sender, System.EventArgs e)
  {
    // Runs whether or not the video was watched to the end, so a new rewarded video is requested
    // after every viewing.
    RequestAdmobReward_1();
  }

  void AdMob_RewardedVideo_1_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
  {
    shouldRewardUser = true;
  }

  void Update()
  {
    // AdMob raises OnAdRewarded off the main thread, so the reward is given here, on the main thread.
    if (shouldRewardUser)
    {
      // The flag is cleared before Reward runs, so one rewarded event pays out once.
      shouldRewardUser = false;
      Reward();
    }
  }

  /// <summary>
  /// Unlike the interstitials, this does not show the fade overlay.
  /// </summary>
  bool ShowAdmobRewardedVideo_1()
  {
    if (adMob_RewardedVideo_1.IsLoaded())
    {
      adMob_RewardedVideo_1.Show();
      return true;
    }
    else
      return false;
  }

  void RequestAdMobBanner()
  {
    // A smart banner anchored at the bottom right, which is created and loaded once in Start and
    // then shown or hidden per scene.
    adMob_Banner = new BannerView(AdMobBannerID, AdSize.SmartBanner, AdPosition.BottomRight);

    AdRequest request = new AdRequest.Builder().Build();
    adMob_Banner.LoadAd(request);

    // The banner is hidden right after the load request and again when it finishes loading, unless
    // ShowAdMobBanner was called. It only appears where OnLevelFinishedLoading calls ShowAdMobBanner.
    adMob_Banner.Hide();
    //Callback event handlers
    adMob_Banner.OnAdLoaded += AdMob_Banner_OnAdLoaded;
    adMob_Banner.OnAdFailedToLoad += AdMob_Banner_OnAdFailedToLoad;

  }

  /// <summary>
  /// Load failures are ignored, and nothing requests the banner again.
  /// </summary>
  void AdMob_Banner_OnAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
  {
  }

  void AdMob_Banner_OnAdLoaded(object sender, System.EventArgs e)
  {
    if (!isAdMobBannerShown)
      adMob_Banner.Hide();
  }


  /// <summary>
  /// Called from OnLevelFinishedLoading; the flag also covers a load that finishes later.
  /// </summary>
  public void ShowAdMobBanner()
  {
    isAdMobBannerShown = true;
    adMob_Banner.Show();
  }

  /// <summary>
  /// Clearing the flag also stops a later OnAdLoaded from leaving the banner visible.
  /// </summary>
  public void HideAdMobBanner()
  {
    isAdMobBannerShown = false;
    adMob_Banner.Hide();
  }

  #endregion
  #region Facebook
  // ------ After initialisation -------
  void RequestFacebookInterstitial_1()
  {
    // Show reads the flag that the load callback sets instead of asking the ad object, and the
    // close callback disposes the ad and requests a new one, as the AdMob slots do.
    facebook_Interstitial_1 = new AudienceNetwork.InterstitialAd(FacebookInterstitialID_1);
    facebook_Interstitial_1.Register(this.gameObject);
    facebook_Interstitial_1.interstitialAdDidLoad = (() =>
    {
      isFacebookInterstitial_1_Loaded = true;
    });
    facebook_Interstitial_1.interstitialAdDidClose = (() =>
    {
      DestroyFacebookInterstitial_1();
      RequestFacebookInterstitial_1();
    });



    facebook_Interstitial_1.LoadAd();
  }

  bool ShowFacebookInterstitial_1()
  {

    // The flag is cleared right after Show, so a second call before the ad closes returns false.
    if (isFacebookInterstitial_1_Loaded)
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);
      facebook_Interstitial_1.Show();
      isFacebookInterstitial_1_Loaded = false;
      return true;
    }
    // Slots 1 and 2 do not reload on a miss; they wait for the pending load or for the close
    // callback.
    return false;
  }

  void DestroyFacebookInterstitial_1()
  {
    if (facebook_Interstitial_1 != null)
    {
      facebook_Interstitial_1.Dispose();
      isFacebookInterstitial_1_Loaded = false;
    }
  }

  //-------------------- Facebook ---------------------------------------
  // ------ After initialisation -------
  void RequestFacebookInterstitial_2()
  {
    // Slot 2 behaves like slot 1, with its own ID, field and flag.
    facebook_Interstitial_2 = new AudienceNetwork.InterstitialAd(FacebookInterstitialID_2);
    facebook_Interstitial_2.Register(this.gameObject);
    facebook_Interstitial_2.interstitialAdDidLoad = (() =>
    {
      isFacebookInterstitial_2_Loaded = true;
    });
    facebook_Interstitial_2.interstitialAdDidClose = (() =>
    {
      DestroyFacebookInterstitial_2();
      RequestFacebookInterstitial_2();
    });



    facebook_Interstitial_2.LoadAd();
  }

  bool ShowFacebookInterstitial_2()
  {

    if (isFacebookInterstitial_2_Loaded)
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);
      facebook_Interstitial_2.Show();
      isFacebookInterstitial_2_Loaded = false;
      return true;
    }
    return false;
  }

  void DestroyFacebookInterstitial_2()
  {
    if (facebook_Interstitial_2 != null)
    {
      facebook_Interstitial_2.Dispose();
      isFacebookInterstitial_2_Loaded = false;
    }
  }

  //-------------------- Facebook ---------------------------------------
  // ------ After initialisation -------
  void RequestFacebookInterstitial_3()
  {
    facebook_Interstitial_3 = new AudienceNetwork.InterstitialAd(FacebookInterstitialID_3);
    facebook_Interstitial_3.Register(this.gameObject);
    facebook_Interstitial_3.interstitialAdDidLoad = (() =>
    {
      isFacebookInterstitial_3_Loaded = true;
    });
    facebook_Interstitial_3.interstitialAdDidClose = (() =>
    {
      DestroyFacebookInterstitial_3();
      RequestFacebookInterstitial_3();
    });



    facebook_Interstitial_3.LoadAd();
  }

  bool ShowFacebookInterstitial_3()
  {

    if (isFacebookInterstitial_3_Loaded)
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);
      facebook_Interstitial_3.Show();
      isFacebookInterstitial_3_Loaded = false;
      return true;
    }
    else
    {
      // Slots 3 to 7 dispose the ad and start a new load on a miss, so a request that never
      // reported a load is tried again on the next call.
      DestroyFacebookInterstitial_3();
      RequestFacebookInterstitial_3();
    }
    return false;
  }

  void DestroyFacebookInterstitial_3()
  {
    if (facebook_Interstitial_3 != null)
    {
      facebook_Interstitial_3.Dispose();
      // Clearing the flag here means Show cannot call Show on an ad that has been disposed.
      isFacebookInterstitial_3_Loaded = false;
    }
  }

  //-------------------- Facebook ---------------------------------------
  // ------ After initialisation -------
  void RequestFacebookInterstitial_4()
  {
    facebook_Interstitial_4 = new AudienceNetwork.InterstitialAd(FacebookInterstitialID_4);
    facebook_Interstitial_4.Register(this.gameObject);
    facebook_Interstitial_4.interstitialAdDidLoad = (() =>
    {
      isFacebookInterstitial_4_Loaded = true;
    });
    facebook_Interstitial_4.interstitialAdDidClose = (() =>
    {
      DestroyFacebookInterstitial_4();
      RequestFacebookInterstitial_4();
    });



    facebook_Interstitial_4.LoadAd();
  }

  bool ShowFacebookInterstitial_4()
  {

    if (isFacebookInterstitial_4_Loaded)
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);
      facebook_Interstitial_4.Show();
      isFacebookInterstitial_4_Loaded = false;
      return true;
    }
    else
    {
      DestroyFacebookInterstitial_4();
      RequestFacebookInterstitial_4();
    }
    return false;
  }

  void DestroyFacebookInterstitial_4()
  {
    if (facebook_Interstitial_4 != null)
    {
      facebook_Interstitial_4.Dispose();
      isFacebookInterstitial_4_Loaded = false;
    }
  }

  //-------------------- Facebook ---------------------------------------
  // ------ After initialisation -------
  void RequestFacebookInterstitial_5()
  {
    facebook_Interstitial_5 = new AudienceNetwork.InterstitialAd(FacebookInterstitialID_5);
    facebook_Interstitial_5.Register(this.gameObject);
    facebook_Interstitial_5.interstitialAdDidLoad = (() =>
    {
      isFacebookInterstitial_5_Loaded = true;
    });
    facebook_Interstitial_5.interstitialAdDidClose = (() =>
    {
      DestroyFacebookInterstitial_5();
      RequestFacebookInterstitial_5();
    });



    facebook_Interstitial_5.LoadAd();
  }

  bool ShowFacebookInterstitial_5()
  {

    if (isFacebookInterstitial_5_Loaded)
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);
      facebook_Interstitial_5.Show();
      isFacebookInterstitial_5_Loaded = false;
      return true;
    }
    else
    {
      DestroyFacebookInterstitial_5();
      RequestFacebookInterstitial_5();
    }
    return false;
  }

  void DestroyFacebookInterstitial_5()
  {
    if (facebook_Interstitial_5 != null)
    {
      facebook_Interstitial_5.Dispose();
      isFacebookInterstitial_5_Loaded = false;
    }
  }

  //-------------------- Facebook ---------------------------------------
  // ------ After initialisation -------
  void RequestFacebookInterstitial_6()
  {
    facebook_Interstitial_6 = new AudienceNetwork.InterstitialAd(FacebookInterstitialID_6);
    facebook_Interstitial_6.Register(this.gameObject);
    facebook_Interstitial_6.interstitialAdDidLoad = (() =>
    {
      isFacebookInterstitial_6_Loaded = true;
    });
    facebook_Interstitial_6.interstitialAdDidClose = (() =>
    {
      DestroyFacebookInterstitial_6();
      RequestFacebookInterstitial_6();
    });



    facebook_Interstitial_6.LoadAd();
  }

  bool ShowFacebookInterstitial_6()
  {

    if (isFacebookInterstitial_6_Loaded)
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);
      facebook_Interstitial_6.Show();
      isFacebookInterstitial_6_Loaded = false;
      return true;
    }
    else
    {
      DestroyFacebookInterstitial_6();
      RequestFacebookInterstitial_6();
    }
    return false;
  }

  void DestroyFacebookInterstitial_6()
  {
    if (facebook_Interstitial_6 != null)
    {
      facebook_Interstitial_6.Dispose();
      isFacebookInterstitial_6_Loaded = false;
    }
  }

  //-------------------- Facebook ---------------------------------------
  // ------ After initialisation -------
  void RequestFacebookInterstitial_7()
  {
    facebook_Interstitial_7 = new AudienceNetwork.InterstitialAd(FacebookInterstitialID_7);
    facebook_Interstitial_7.Register(this.gameObject);
    facebook_Interstitial_7.interstitialAdDidLoad = (() =>
    {
      isFacebookInterstitial_7_Loaded = true;
    });
    facebook_Interstitial_7.interstitialAdDidClose = (() =>
    {
      DestroyFacebookInterstitial_7();
      RequestFacebookInterstitial_7();
    });



    facebook_Interstitial_7.LoadAd();
  }

  bool ShowFacebookInterstitial_7()
  {

    if (isFacebookInterstitial_7_Loaded)
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);
      facebook_Interstitial_7.Show();
      isFacebookInterstitial_7_Loaded = false;
      return true;
    }
    else
    {
      DestroyFacebookInterstitial_7();
      RequestFacebookInterstitial_7();
    }
    return false;
  }

  void DestroyFacebookInterstitial_7()
  {
    if (facebook_Interstitial_7 != null)
    {
      facebook_Interstitial_7.Dispose();
      isFacebookInterstitial_7_Loaded = false;
    }
  }
  #endregion Facebook
  #region AppNext

  public void RequestAppNextInterstitial()
  {

    // Each call builds a new Interstitial with its own handlers; ShowAppNextInterstitial calls
    // this again on every miss.
    appNext_Interstitial = new appnext.Interstitial(AppNextInterstitialID);
    appNext_Interstitial.loadAd();
    //Register to closed callback
    appNext_Interstitial.onAdLoadedDelegate += AppNext_Interstitial_onAdLoadedDelegate;
    appNext_Interstitial.onAdClosedDelegate += AppNext_Interstitial_onAdClosedDelegate;
    appNext_Interstitial.onAdErrorDelegate += AppNext_Interstitial_onAdErrorDelegate;
    appNext_Interstitial.onAdOpenedDelegate += AppNext_Interstitial_onAdOpenedDelegate;


  }

  void AppNext_Interstitial_onAdOpenedDelegate(appnext.Ad ad)
  {
    // Cleared on open so the same ad is not shown twice while it is on screen.
    isAppNextLoaded = false;
  }

  /// <summary>
  /// Errors leave isAppNextLoaded false, so the next ShowAppNextInterstitial call re-creates the
  /// ad.
  /// </summary>
  void AppNext_Interstitial_onAdErrorDelegate(appnext.Ad ad, string error)
  {

  }

  void AppNext_Interstitial_onAdClosedDelegate(appnext.Ad ad)
  {
    // Unlike the AdMob and Audience Network slots, this reloads the same object instead of
    // creating a new one.
    appNext_Interstitial.loadAd();
    isAppNextLoaded = false;
  }

  void AppNext_Interstitial_onAdLoadedDelegate(appnext.Ad ad)
  {
    isAppNextLoaded = true;
  }

  bool ShowAppNextInterstitial()
  {
    if (isAppNextLoaded)
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);
      appNext_Interstitial.showAd();
      return true;
    }
    // On a miss, a fresh request is started and the chain moves on to the next network.
    RequestAppNextInterstitial();
    return false;
  }
  #endregion AppNext
  #region Heyzap

  void InitializeHeyzap()
  {
    // Heyzap is started with the inspector publisher ID before any listener is attached or any ad
    // is fetched.
    Heyzap.HeyzapAds.Start(heyzapPublisherID, 0);

    Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
    {
      // A completed video calls Reward straight from the listener, while an incomplete one is only
      // logged.
      if (adState.Equals("incentivized_result_complete"))
      {
        Debug.Log("Heyzap - Prilera gave you a reward, be grateful");
        Reward();
      }
      if (adState.Equals("incentivized_result_incomplete"))
      {
        Debug.Log("Heyzap - Prilera DID NOT gave you a reward, shut up");
      }
    };

    Heyzap.HZIncentivizedAd.SetDisplayListener(listener);

    // Only the incentivized ad is fetched here; ShowHeyzapInterstitial relies on IsAvailable for
    // its ad.
    Heyzap.HZIncentivizedAd.Fetch();
  }


  bool ShowHeyzapInterstitial()
  {
    // The fade overlay goes up only when Heyzap reports an ad is available, so a miss leaves the
    // screen uncovered.
    if (Heyzap.HZInterstitialAd.IsAvailable())
    {
      // fade animation
      imageFade.CrossFadeAlpha(1f, 0f, true);
      textLoading.CrossFadeAlpha(1f, 0f, true);
      Heyzap.HZInterstitialAd.Show();
      return true;
    }
    else
      return false;
  }

  /// <summary>
  /// Tried first by ShowRewardedVideo; like the AdMob rewarded video, it shows no overlay.
  /// </summary>
  bool ShowHeyzapRewardedVideo()
  {
    if (Heyzap.HZIncentivizedAd.IsAvailable())
    {
      Heyzap.HZIncentivizedAd.Show();
      return true;
    }
    else
      return false;
  }
  #endregion Heyzap
  #region CrossPromotion
  void InitializeCrossPromotion()
  {
    adList = new ArrayList();
    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
    crossInterstitialAd = new AndroidJavaClass("com.CrossPromotionUnity.ads.initialisation.CrossInterstitialAd");
    // Passes the activity and both URLs to the plugin's static init; later showCrossAd calls rely
    // on this init having run.
    crossInterstitialAd.CallStatic("init", currentActivity, dropboxURL, backupDropboxURL);

    // generateta list of all potencial ads
    StartCoroutine(DelayLoad());
  }

  IEnumerator DelayLoad()
  {
    // Waits 5 seconds before the first poll, then checks once a second until the plugin reports at
    // least one ad.
    yield return new WaitForSeconds(5);
    while (true)
    {
      // here we receive array with all the banners from Google Spreadsheet, from OUR BANNERS
      buttonImageDictionaryClass = new AndroidJavaClass("com.CrossPromotionUnity.ads.button_dictionary.ButtonImageDictionary");
      buttonImageDictionaryClass.CallStatic("init");
      numberOfAds = buttonImageDictionaryClass.CallStatic<int>("getSize");

      // if all of them are loaded
      // we create our adList
      if (numberOfAds > 0)
      {
        for (int i = 0; i < numberOfAds; i++)
        {
          // Each index gives a pair of image bytes and an ID, which become one AdClass.
          byte[] image = buttonImageDictionaryClass.CallStatic<byte[]>("getAdsButtonImage", i);
          long adId = buttonImageDictionaryClass.CallStatic<long>("getAdsID", i);
          // wait to load all the image
          yield return new WaitForEndOfFrame();
          // The 128x128 size is only a start, because LoadImage resizes the texture to the decoded
          // image, so the Rect below uses the real width and height.
          texture = new Texture2D(128, 128, TextureFormat.BGRA32, false);
          texture.LoadImage(image);
          // The sprite covers the whole texture, with its pivot at the bottom-left corner.
          sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
          adList.Add(new AdClass(adId, sprite));
        }
        // and start animation
        StartCoroutine(StartAnimation());
        // The animation starts once, and the break ends polling, so adList is filled only once per
        // run.
        break;
      }
      yield return new WaitForSeconds(1);
    }
  }

  IEnumerator StartAnimation()
  {
    int adIndex = 0;
    while (true)
    {
      // do while the scene has banner
      if (buttonCrossPromotion != null)
      {
        // Each tick shakes the button by 0.1 on x and y for half a second to draw attention to the
        // new image.
        iTween.ShakeScale(buttonCrossPromotion.gameObject, new Vector3(0.1f, 0.1f, 0.0f), 0.5f);
        // The wrap is checked before the read, so adIndex may equal numberOfAds after the
        // increment and is reset on the next pass; for example, with 3 ads, 3 becomes 0.
        if (adIndex > numberOfAds - 1)
        {
          adIndex = 0;
        }
        buttonCrossPromotion.gameObject.SetActive(true);
        // The index picks an entry and then advances. currentAd keeps the AdClass now on the
        // button, which OnButton_ShowCrossPromotionAd sends. With three ads the
        // button shows entries 0, 1, 2, 0 and so on, one every three seconds.
        currentAd = (AdClass)adList[adIndex++];
        buttonCrossPromotion.image.sprite = currentAd.sprite;
      }
      yield return new WaitForSeconds(3);
    }
  }

  /// <summary>
  /// Scenes pass their button in here; when the button's scene unloads, Unity's null comparison
  /// pauses the animation until a new button is set.
  /// </summary>
  public void SetCrossPromoButton(UnityEngine.UI.Button _buttonCrossPromo)
  {
    buttonCrossPromotion = _buttonCrossPromo;
  }

  public void OnButton_ShowCrossPromotionAd()
  {
    // Needs currentAd, which is set only after StartAnimation has shown an ad on a button.
    crossInterstitialAd.CallStatic("showCrossAd", currentActivity, currentAd.adID);
  }

  public void ShowCrossPromotion()
  {
    // The final fallback in every interstitial chain; it passes -1L instead of an ID taken from
    // adList.
    crossInterstitialAd.CallStatic("showCrossAd", currentActivity, -1L);
  }


  //************************fade out
  void DelayFadeOut()
  {
    StartCoroutine(DelayedFadeOut());
  }

  IEnumerator DelayedFadeOut()
  {
    // Uses real time, so the wait still ends when Time.timeScale is zero, for example while an ad
    // is showing.
    yield return new WaitForSecondsRealtime(0.225f);
    Debug.Log("JEBEM TI SEME PRODJI OVUDA");
    // Both fades pass ignoreTimeScale true, unlike the scene-load fade, so they run at any time
    // scale.
    imageFade.CrossFadeAlpha(0f, 1.5f, true);
    textLoading.CrossFadeAlpha(0f, 1.2f, true);
  }

  #endregion CrossPromotion

  #region Rewards
  /// <summary>
  /// Adds 50 coins to the stored total and saves at once, so a balance of 120 becomes 170, and the
  /// balance survives even if the app closes right after the ad.
  /// </summary>
  public void Reward()
  {

    int currentCoins = PlayerPrefs.GetInt("MyCoins");
    currentCoins += 50;
    PlayerPrefs.SetInt("MyCoins", currentCoins);
    PlayerPrefs.Save();

    // Needs a CoinsPanel instance to exist in the current scene.
    CoinsPanel.instance.refreshNovci();
  }

  #endregion Rewards

  public void RefreshCoinsCount()
  {
    CoinsPanel.instance.refreshNovci();
  }

  /// <summary>
  /// Destroys the five AdMob interstitials, all seven Audience Network ads and the banner, and
  /// requests no new ones; the AppNext, Heyzap and rewarded-video objects stay as they are.
  /// </summary>
  public void DestroyInterstitials()
  {
    DestroyAdmobInterstitial_1();
    DestroyAdmobInterstitial_2();
    DestroyAdmobInterstitial_3();
    DestroyAdmobInterstitial_4();
    DestroyAdmobInterstitial_5();

    DestroyFacebookInterstitial_1();
    DestroyFacebookInterstitial_2();
    DestroyFacebookInterstitial_3();
    DestroyFacebookInterstitial_4();
    DestroyFacebookInterstitial_5();
    DestroyFacebookInterstitial_6();
    DestroyFacebookInterstitial_7();

    adMob_Banner.Destroy();
  }
  #region ManageInterstitialsAndRewards


  /// <summary>
  /// Each Show call returns true only when it started an ad, so the chain stops at the first
  /// network with one ready; the order is AdMob slot 1, Audience Network slot 1, Heyzap, AppNext
  /// and then cross promotion, which is called without any check.
  /// </summary>
  public void ShowPlayInterstitial()
  {
    // AdMob
    if (ShowAdmobInterstitial_1()) { }
      // Facebook
    else if (ShowFacebookInterstitial_1()) { }
      // Heyzap
    else if (ShowHeyzapInterstitial()) { }
      // AppNext
    else if (ShowAppNextInterstitial()) { }
      // CrossPromotion
    else
      ShowCrossPromotion();
  }

  /// <summary>
  /// Tries Heyzap first and then AdMob, and does nothing, with no return value, if neither has a
  /// video ready.
  /// </summary>
  public void ShowRewardedVideo()
  {
    // Heyzap
    if (ShowHeyzapRewardedVideo()) { }
      // AdMob 
    else if (ShowAdmobRewardedVideo_1()) { }

  }

  /// <summary>
  /// Uses AdMob slot 2, which ShowMiniGame5Interstitial also uses, so the two callers share one
  /// loaded ad.
  /// </summary>
  public void ShowMiniGamesExitInterstitial()
  {
    // AdMob
    if (ShowAdmobInterstitial_2()) { }
      // Facebook
    else if (ShowFacebookInterstitial_2()) { }
      // Heyzap
    else if (ShowHeyzapInterstitial()) { }
      // AppNext
    else if (ShowAppNextInterstitial()) { }
      // CrossPromotion
    else
      ShowCrossPromotion();
  }

  /// <summary>
  /// Every call shows something, and the counter is never reset: calls 3, 6, 9 and so on start the
  /// chain with AdMob slot 3, while all other calls go straight to Heyzap, then AppNext, then cross
  /// promotion.
  /// </summary>
  public void ShowMiniGame1Interstitial()
  {
    int adCounter = PlayerPrefs.GetInt(prefsAdCounter1, 0);
    ++adCounter;
    PlayerPrefs.SetInt(prefsAdCounter1, adCounter);

    // For example, a stored count of 5 becomes 6, and 6 % 3 == 0 selects the AdMob branch.
    if (adCounter % 3 == 0)
    {
      // AdMob
      if (ShowAdmobInterstitial_3()) { }
        // Facebook
      else if (ShowFacebookInterstitial_3()) { }
        // Heyzap
      else if (ShowHeyzapInterstitial()) { }
        // AppNext
      else if (ShowAppNextInterstitial()) { }
        // CrossPromotion
      else
        ShowCrossPromotion();

    }

    else
    {
      if (ShowHeyzapInterstitial()) { }
        // AppNext
      else if (ShowAppNextInterstitial()) { }
        // CrossPromotion
      else
        ShowCrossPromotion();

    }
    // Runs on every call, whichever network answered, and lifts the overlay about 0.225 seconds
    // later.
    DelayFadeOut();

  }


  /// <summary>
  /// The stored count runs through a six-call cycle: calls 1, 3 and 5 show nothing, calls 2 and 4
  /// try Heyzap, AppNext and then cross promotion, and call 6 uses the chain that starts with AdMob
  /// slot 4.
  /// </summary>
  public void ShowMiniGame2Interstitial()
  {
    int adCounter = PlayerPrefs.GetInt(prefsAdCounter2, 0);
    ++adCounter;
    PlayerPrefs.SetInt(prefsAdCounter2, adCounter);

    if (adCounter == 2 || adCounter == 4)
    {
      // Heyzap
      if (ShowHeyzapInterstitial()) { }
        // AppNext
      else if (ShowAppNextInterstitial()) { }
        // CrossPromotion
      else
        ShowCrossPromotion();
    }
    else if (adCounter == 6)
    {
      // The count is reset and stored before the ad is shown, so the next call reads 0 and counts
      // as call 1 of a new cycle.
      adCounter = 0;
      PlayerPrefs.SetInt(prefsAdCounter2, adCounter);
      // AdMob 4
      if (ShowAdmobInterstitial_4()) { }
        // Facebook 4
      else if (ShowFacebookInterstitial_4()) { }
        // Heyzap
      else if (ShowHeyzapInterstitial()) { }
        // AppNext
      else if (ShowAppNextInterstitial()) { }
        // CrossPromotion
      else
        ShowCrossPromotion();
    }
  }

  /// <summary>
  /// Works like ShowMiniGame2Interstitial but with its own counter, and on the sixth call it starts
  /// with AdMob slot 5 and Audience Network slot 5.
  /// </summary>
  public void ShowMiniGame3Interstitial()
  {
    int adCounter = PlayerPrefs.GetInt(prefsAdCounter3, 0);
    ++adCounter;
    PlayerPrefs.SetInt(prefsAdCounter3, adCounter);
    if (adCounter == 2 || adCounter == 4)
    {
      // Heyzap
      if (ShowHeyzapInterstitial()) { }
        // AppNext
      else if (ShowAppNextInterstitial()) { }
        // CrossPromotion
      else
        ShowCrossPromotion();
    }
    else if (adCounter == 6)
    {
      adCounter = 0;
      PlayerPrefs.SetInt(prefsAdCounter3, adCounter);
      // AdMob 5
      if (ShowAdmobInterstitial_5()) { }
        // Facebook 5
      else if (ShowFacebookInterstitial_5()) { }
        // Heyzap
      else if (ShowHeyzapInterstitial()) { }
        // AppNext
      else if (ShowAppNextInterstitial()) { }
        // CrossPromotion
      else
        ShowCrossPromotion();
    }
  }

  /// <summary>
  /// In each six-call cycle, only call 3 tries Heyzap, AppNext and cross promotion, and call 6
  /// starts with AdMob slot 1 and Audience Network slot 6; calls 1, 2, 4 and 5 show nothing.
  /// </summary>
  public void ShowMiniGame4Interstitial()
  {
    int adCounter = PlayerPrefs.GetInt(prefsAdCounter4, 0);
    ++adCounter;
    PlayerPrefs.SetInt(prefsAdCounter4, adCounter);
    if (adCounter == 3)
    {
      // Heyzap
      if (ShowHeyzapInterstitial()) { }
        // AppNext
      else if (ShowAppNextInterstitial()) { }
        // CrossPromotion
      else
        ShowCrossPromotion();
    }
    else if (adCounter == 6)
    {
      adCounter = 0;
      PlayerPrefs.SetInt(prefsAdCounter4, adCounter);
      // AdMob 1
      if (ShowAdmobInterstitial_1()) { }
        // Facebook 6
      else if (ShowFacebookInterstitial_6()) { }
        // Heyzap
      else if (ShowHeyzapInterstitial()) { }
        // AppNext
      else if (ShowAppNextInterstitial()) { }
        // CrossPromotion
      else
        ShowCrossPromotion();
    }
  }

  /// <summary>
  /// The cycle lasts eight calls: calls 3 and 6 try Heyzap, AppNext and cross promotion, call 8
  /// resets the count and starts with AdMob slot 2 and Audience Network slot 7, and the other calls
  /// show nothing.
  /// </summary>
  public void ShowMiniGame5Interstitial()
  {
    int adCounter = PlayerPrefs.GetInt(prefsAdCounter5, 0);
    ++adCounter;
    PlayerPrefs.SetInt(prefsAdCounter5, adCounter);
    if (adCounter == 3 || adCounter == 6)
    {
      // Heyzap
      if (ShowHeyzapInterstitial()) { }
        // AppNext
      else if (ShowAppNextInterstitial()) { }
        // CrossPromotion
      else
        ShowCrossPromotion();
    }
    else if (adCounter == 8)
    {
      adCounter = 0;
      PlayerPrefs.SetInt(prefsAdCounter5, adCounter);
      // AdMob 2
      if (ShowAdmobInterstitial_2()) { }
        // Facebook 7
      else if (ShowFacebookInterstitial_7()) { }
        // Heyzap
      else if (ShowHeyzapInterstitial()) { }
        // AppNext
      else if (ShowAppNextInterstitial()) { }
        // CrossPromotion
      else
        ShowCrossPromotion();
    }
  }




  #endregion ManageInterstitials
  #region DelegateFunctions

  /// <summary>
  /// The subscription happens here and is removed in OnDisable, so the handler stays attached as
  /// long as this persistent object is enabled.
  /// </summary>
  void OnEnable()
  {
    SceneManager.sceneLoaded += OnLevelFinishedLoading;
  }

  void OnDisable()
  {
    SceneManager.sceneLoaded -= OnLevelFinishedLoading;
  }

  /// <summary>
  /// Runs after each scene load, lifts the overlay left up by an interstitial, and decides whether
  /// the banner shows in the new scene.
  /// </summary>
  void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
  {
    // Passing ignoreTimeScale false means these fades use scaled time, unlike DelayedFadeOut.
    imageFade.CrossFadeAlpha(0f, 1.5f, false);
    textLoading.CrossFadeAlpha(0f, 1.2f, false);

    // The banner shows only in the mini-games and free-coins scenes and is hidden in every other
    // scene.
    if (scene.name == Scenes.MINI_GAMES_SCENE ||
        scene.name == Scenes.FREE_COINS_SCENE)
    {
      ShowAdMobBanner();
    }
    else
    {
      HideAdMobBanner();
    }

  }

  /// <summary>
  /// Pairs one cross-promotion ad ID with the sprite built from its image; the button shows the
  /// sprite and the ID is passed back to showCrossAd.
  /// </summary>
  public class AdClass
  {
    public long adID;
    public Sprite sprite;

    public AdClass(long _adID, Sprite _sprite)
    {
      adID = _adID;
      sprite = _sprite;
    }
  }
  #endregion DelegateFunctions
}
