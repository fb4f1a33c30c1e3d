using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using System;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour
{

    public GameManager gameManager;

    readonly string appIdIos = "YOUR_ADMOB_IOS_APP_ID";
    readonly string appIdAdr = "YOUR_ADMOB_ANDROID_APP_ID";
    readonly string bannerIdIos = "YOUR_ADMOB_IOS_BANNER_ID";
    readonly string bannerIdAdr = "YOUR_ADMOB_ANDROID_BANNER_ID";
    readonly string fullIdIos = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";
    readonly string fullIdAdr = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
    readonly string rewardIdIos = "YOUR_ADMOB_IOS_REWARDED_ID";
    readonly string rewardIdAdr = "YOUR_ADMOB_ANDROID_REWARDED_ID";

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    private int adReloadRetryCount = 0;
    private bool giveRewardOnClose = false;

    // Use this for initialization
    void Start()
    {
        #if UNITY_ANDROID
        string appId = appIdAdr;
        #elif UNITY_IPHONE
            string appId = appIdIos;
        #endif

        MobileAds.Initialize(appId);

        if (PlayerPrefs.GetInt("noads") >= 0)
        {
            RequestBanner();
            RequestInterstitial();
        }

        rewardBasedVideo = RewardBasedVideoAd.Instance;

        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        RequestRewardBasedVideo();
    }

    private void RequestRewardBasedVideo()
    {
        #if UNITY_ANDROID
        string adUnitId = rewardIdAdr;
        #elif UNITY_IPHONE
            string adUnitId = rewardIdIos;
        #endif

        AdRequest request = new AdRequest.Builder().Build();

        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void ShowRewardVideoAd()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            RequestRewardBasedVideo();
        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleRewardBasedVideoLoaded event received");
        adReloadRetryCount = 0;
        giveRewardOnClose = false;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("TC-HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
		
        adReloadRetryCount += 1;
        if (adReloadRetryCount < 20)
        {
            RequestRewardBasedVideo();
        }
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleRewardBasedVideoOpened event received");
        gameManager.endGameCountdownPause = 1; // pause the coroutine while watching the ad
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleRewardBasedVideoStarted event received");
        gameManager.endGameCountdownPause = 1; // pause the coroutine while watching the ad
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleRewardBasedVideoClosed event received");
        gameManager.endGameCountdownPause = 0; // resume the coroutine

        if (giveRewardOnClose)
        {
            gameManager.ContinueGame();            
        }

        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        MonoBehaviour.print(
            "TC-HandleRewardBasedVideoRewarded event received for "
                        + args.Amount.ToString() + " " + args.Type);
        giveRewardOnClose = true;

    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleRewardBasedVideoLeftApplication event received");
    }

    private void RequestInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        #if UNITY_ANDROID
        string adUnitId = fullIdAdr;
        #elif UNITY_IPHONE
            string adUnitId = fullIdIos;
        #endif


        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(adUnitId);

        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleOnFullAdLoaded;
        //  Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleOnFullAdFailedToLoad;
        //  Called when an ad is shown.
        interstitial.OnAdOpening += HandleOnFullAdOpened;
        //  Called when the ad is closed.
        interstitial.OnAdClosed += HandleOnFullAdClosed;
        //  Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += HandleOnFullAdLeavingApplication;

        AdRequest request = new AdRequest.Builder().Build();  
        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    public void ShowFullAd()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            RequestInterstitial();
        }

    }

    //Called when an ad request has successfully loaded.
    public void HandleOnFullAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleFullAdLoaded event received");
        adReloadRetryCount = 0;

    }
     
    // Called when an ad request failed to load.
    public void HandleOnFullAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("TC-HandleFailedToReceiveFullAd event received with message: " + args.Message);

        adReloadRetryCount += 1;
        if (adReloadRetryCount < 20)
        {
            RequestInterstitial();
        }
    }

    //  Called when an ad is shown.
    public void HandleOnFullAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleFullAdOpened event received");
    }

    //  Called when the ad is closed.
    public void HandleOnFullAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleFullAdClosed event received");

        RequestInterstitial();
    }

    //  Called when the ad click caused the user to leave the application.
    public void HandleOnFullAdLeavingApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleFullAdLeavingApplication event received");
    }

    private void RequestBanner()
    {

        #if UNITY_ANDROID
        string adUnitId = bannerIdAdr;
        #elif UNITY_IPHONE
            string adUnitId = bannerIdIos;
        #endif


        // Create a smart banner at the bottom of the screen.
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += HandleOnBannerAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleOnBannerAdFailedToLoad;
        // Called when an ad is shown.
        bannerView.OnAdOpening += HandleOnBannerAdOpened;
        // Called when the ad is closed.
        bannerView.OnAdClosed += HandleOnBannerAdClosed;
        // Called when the ad click caused the user to leave the application.
        bannerView.OnAdLeavingApplication += HandleOnBannerAdLeavingApplication;

        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        bannerView.LoadAd(request);
    }

    public void RemoveBannerAd()
    {
        bannerView.Destroy();
    }

    public void HandleOnBannerAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleBannerAdLoaded event received");
        adReloadRetryCount = 0;

    }

    public void HandleOnBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("TC-HandleFailedToReceiveBannerAd event received with message: " + args.Message);

        adReloadRetryCount += 1;
        if (adReloadRetryCount < 20)
        {
            bannerView.Destroy();
            RequestBanner();
        }
    }

    public void HandleOnBannerAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleBannerAdOpened event received");
    }

    public void HandleOnBannerAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleBannerAdClosed event received");
    }

    public void HandleOnBannerAdLeavingApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("TC-HandleBannerAdLeavingApplication event received");
    }

    public void OnDestroy()
    {
        rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;

    }
}
