using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Loads banner, interstitial and rewarded video ads. One retry counter is shared by all three.
/// </summary>
public class TAdmobManager : MonoBehaviour
{
    public  TGameManager            gameManager;
    
    private readonly string         appIdIos            = "YOUR_ADMOB_IOS_APP_ID";
    private readonly string         appIdAdr            = "YOUR_ADMOB_ANDROID_APP_ID";

    private readonly string         bannerIdIos         = "YOUR_ADMOB_IOS_BANNER_UNIT_ID";
    private readonly string         bannerIdAdr         = "YOUR_ADMOB_ANDROID_BANNER_UNIT_ID";
    private readonly string         fullIdIos           = "YOUR_ADMOB_IOS_INTERSTITIAL_UNIT_ID";
    private readonly string         fullIdAdr           = "YOUR_ADMOB_ANDROID_INTERSTITIAL_UNIT_ID";
    private readonly string         rewardIdIos         = "YOUR_ADMOB_IOS_REWARDED_UNIT_ID";
    private readonly string         rewardIdAdr         = "YOUR_ADMOB_ANDROID_REWARDED_UNIT_ID";
    private BannerView              bannerView;
    private InterstitialAd          interstitial;
    private RewardBasedVideoAd      rewardBasedVideo;

    /// <summary>
    /// Shared counter: a successful load of any ad kind resets it for all of them. Consecutive
    /// failures across kinds therefore add up toward the same limit of 20.
    /// </summary>
    private int                     adReloadRetryCount;
    /// <summary>
    /// Set when the reward event fires and read on close. It is cleared on each new load, so a
    /// reward never carries over to the next video.
    /// </summary>
    private bool                    giveRewardOnClose;

    // Start is called before the first frame update
    void Start()
    {
        // Initialize
        MobileAds.Initialize(appIdAdr);
        GoogleMobileAds.Api.Mediation.MoPub.MoPub.Initialize("YOUR_MOPUB_AD_UNIT_ID_1");
        GoogleMobileAds.Api.Mediation.MoPub.MoPub.Initialize("YOUR_MOPUB_AD_UNIT_ID_2");
        GoogleMobileAds.Api.Mediation.MoPub.MoPub.Initialize("YOUR_MOPUB_AD_UNIT_ID_3");

        RequestBanner();
        RequestInterstitial();
        
        // Get singleton reward based video ad reference.
        rewardBasedVideo = RewardBasedVideoAd.Instance;


        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        
        // Requested after the handlers are attached, so the first load's events are received.
        RequestRewardBasedVideo();
    }
    
    private void RequestRewardBasedVideo()
    {
        string adUnitId = rewardIdAdr;
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void ShowRewardVideoAd()
    {
        // When no video is ready, this only starts a load and shows nothing; the player has to
        // trigger it again.
        if (rewardBasedVideo.IsLoaded()) {
            rewardBasedVideo.Show();
        } else {
            RequestRewardBasedVideo();
        }
    }
    
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleRewardBasedVideoLoaded event received");
        adReloadRetryCount = 0;
        giveRewardOnClose = false;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("TC-HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);

        adReloadRetryCount++;
        // Failures 1 to 19 retry at once with no delay; the 20th stops retrying until some ad
        // loads and resets the counter.
        if (adReloadRetryCount < 20)
        {
            RequestRewardBasedVideo();
        }
    }


    
    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleRewardBasedVideoOpened event received");
        // The pause is set on both opening and start, so it holds whichever of the two events
        // arrives.
        gameManager.endGameCountdownPause = 1;
    }
    
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleRewardBasedVideoStarted event received");
        gameManager.endGameCountdownPause = 1;
    }
    
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleRewardBasedVideoClosed event received");
        // The pause is cleared on close whether or not a reward was earned.
        gameManager.endGameCountdownPause = 0;
        
        // The game continues only after the ad is dismissed, not when the reward event fires.
        if (giveRewardOnClose)
        {
            gameManager.ContinueGame();
        }
        
        // Preloads the next rewarded video so a later call to ShowRewardVideoAd can show it at
        // once.
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.Log("TC-HandleRewardBasedVideoRewarded event received for " + args.Amount.ToString() + " " + args.Type);
        giveRewardOnClose = true;
        
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleRewardBasedVideoLeftApplication event received");
    }
    
    //
    // FULL FRAME ADS
    //
    private void RequestInterstitial()
    {
        // Each new request replaces the previous interstitial, so the old one is destroyed first
        // to release it.
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
        }

        // Checked after the destroy, so an existing interstitial is still released once ads are
        // off.
        if (PlayerPrefs.GetInt("noads") == 1)
        {
            return;
        }
        
        string adUnitId = fullIdAdr;

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);
        
        // Called when an ad request has successfully loaded.
        this.interstitial.OnAdLoaded += HandleOnFullAdLoaded;
        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += HandleOnFullAdFailedToLoad;
        // Called when an ad is shown.
        this.interstitial.OnAdOpening += HandleOnFullAdOpened;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += HandleOnFullAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.interstitial.OnAdLeavingApplication += HandleOnFullAdLeavingApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build ();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);


    }

    public void ShowFullAd()
    {
        if (interstitial.IsLoaded()) {
            interstitial.Show();
        } else {
            RequestInterstitial();
        }
    }
    
    public void HandleOnFullAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleFullAdLoaded event received");
        adReloadRetryCount = 0;
    }

    public void HandleOnFullAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("TC-HandleFailedToReceiveFullAd event received with message: " + args.Message);

        adReloadRetryCount++;
        if (adReloadRetryCount < 20)
        {
            // RequestInterstitial destroys the failed ad before making a new one.
            RequestInterstitial();
        }
    }

    public void HandleOnFullAdOpened(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleFullAdOpened event received");
    }

    public void HandleOnFullAdClosed(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleFullAdClosed event received");
        // An interstitial is shown once, so a new one is requested after each close.
        RequestInterstitial();
    }

    public void HandleOnFullAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleFullAdLeavingApplication event received");
    }
    

    //
    // BANNER ADS
    //
    private void RequestBanner()
    {
        
        // With no-ads set, no banner is created and bannerView keeps its previous value.
        if (PlayerPrefs.GetInt("noads") == 1)
        {
            return;
        }
        
        string adUnitId = bannerIdAdr;

        // Create a smart banner at the bottom of the screen.
        this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        
        // Called when an ad request has successfully loaded.
        this.bannerView.OnAdLoaded += HandleOnBannerAdLoaded;
        // Called when an ad request failed to load.
        this.bannerView.OnAdFailedToLoad += HandleOnBannerAdFailedToLoad;
        // Called when an ad is clicked.
        this.bannerView.OnAdOpening += HandleOnBannerAdOpened;
        // Called when the user returned from the app after an ad click.
        this.bannerView.OnAdClosed += HandleOnBannerAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.bannerView.OnAdLeavingApplication += HandleOnBannerAdLeavingApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        this.bannerView.LoadAd(request);
        
    }

    public void RemoveBannerAd()
    { 
        bannerView.Destroy();
    }
    
    #region Banner callback handlers

    public void HandleOnBannerAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleBannerAdLoaded event received");
        adReloadRetryCount = 0;
    }

    public void HandleOnBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("TC-HandleFailedToReceiveBannerAd event received with message: " + args.Message);
        adReloadRetryCount++;
        if (adReloadRetryCount < 20)
        {
            // RequestBanner does not destroy an existing banner itself, so the failed one is
            // destroyed here before it is replaced.
            bannerView.Destroy();
            RequestBanner();
        }
    }

    public void HandleOnBannerAdOpened(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleBannerAdOpened event received");
    }

    public void HandleOnBannerAdClosed(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleBannerAdClosed event received");
    }

    public void HandleOnBannerAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("TC-HandleBannerAdLeavingApplication event received");
    }

    #endregion
    


    /// <summary>
    /// RewardBasedVideoAd.Instance is a singleton that outlives this component, so its handlers are
    /// removed here to stop callbacks into a destroyed object.
    /// </summary>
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
