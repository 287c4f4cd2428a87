using UnityEngine;
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Keeps at most one banner, one native express view and one interstitial, each replaced by its own
/// Request method.
/// </summary>
public class AdManagerHelper : MonoBehaviour {

    private InterstitialAd interstitial;
    private NativeExpressAdView nativeExpressAdView;
    private BannerView bannerView;
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// The interstitial load handler sets this to true; the close handler sets it back to false and
    /// requests the next one.
    /// </summary>
    public bool isInterstitialReady = false;

    void Start()
    {
        // The SDK is initialized once, when this component starts, before any of the Request
        // methods are meant to be used.
        string appId = "YOUR_ADMOB_APP_ID";

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);
    }
    public void  RequestBanner()
    {
        {
            string adUnitId = AdManager.I.androidBannerUnitId;

            // The old banner is destroyed before the field is overwritten, so repeated requests
            // leave a single banner view in play.
            if (this.bannerView != null)
            {
                this.bannerView.Destroy();
            }

            // Medium rectangle, pinned to the bottom of the screen.
            this.bannerView = new BannerView(adUnitId, AdSize.MediumRectangle, AdPosition.Bottom);

            // Called when an ad request has successfully loaded.
            this.bannerView.OnAdLoaded += this.HandleAdLoaded;
            // Called when an ad request failed to load.
            this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
            // Called when an ad is clicked.
            this.bannerView.OnAdOpening += this.HandleAdOpened;
            // Called when the user returned from the app after an ad click.
            this.bannerView.OnAdClosed += this.HandleAdClosed;
            // Called when the ad click caused the user to leave the application.
            this.bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;

            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
            // Load the banner with the request.
            this.bannerView.LoadAd(request);
        }
    }

    public void RequestInterstitial()
    {
        string adUnitId = AdManager.I.androidInterstitialUnitId;
        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
        this.interstitial.OnAdLoaded += HandleOnAdLoaded;
        this.interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        this.interstitial.OnAdOpening += HandleOnAdOpened;
        this.interstitial.OnAdClosed += HandleOnAdClosed;
    }
    public void RequestNativeExpressAdView(string ios,string android,int sizeX,int sizeY)
    {
        string adUnitId = android;
        // As with the banner, the old view is destroyed before the field is overwritten.
        if (this.nativeExpressAdView != null)
        {
            this.nativeExpressAdView.Destroy();
        }
        // The view is sizeX by sizeY at the bottom and is loaded from the android unit id.
        this.nativeExpressAdView = new NativeExpressAdView(adUnitId, new AdSize(sizeX, sizeY), AdPosition.Bottom);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the native express ad view with the request.
        this.nativeExpressAdView.LoadAd(request);
    }

    public void RequestRewardBasedVideo(string ios,string android)
    {
        string adUnitId = android;
        // The rewarded video ad is one object for the whole app, so its handlers are attached on
        // the first request only; each request then loads the next video.
        if (this.rewardBasedVideo == null)
        {
            this.rewardBasedVideo = RewardBasedVideoAd.Instance;
            this.rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            this.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        }

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded video ad with the request.
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void ShowRewardBasedVideo()
    {
        if (this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
    }

    public void ShowInterstitial()
    {
        // RequestInterstitial must have run first, because the field is null until then. An ad
        // that is not loaded yet is simply not shown.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public void DestroyNative()
    {
        if (this.nativeExpressAdView != null)
        {
            this.nativeExpressAdView.Destroy();
        }
        // The flag on AdManager is cleared even when no native view exists.
        AdManager.I.bannerShown = false;
    }
    public void DestroyStandardBanner()
    {
        if (this.bannerView != null)
        {
            this.bannerView.Destroy();
        }
        AdManager.I.bannerShown = false;
    }
    public void ShowNative()
    {
        // Show is only called on a view that has been created. Whether it has finished loading is
        // not checked.
        if (this.nativeExpressAdView != null)
        {
            this.nativeExpressAdView.Show();
        }
    }
    public void ShowStandardBanner()
    {
        if (this.bannerView != null)
        {
            this.bannerView.Show();
        }
    }
    //interstitial event handlers
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        // This and the close handler are the interstitial handlers with a side effect; the others
        // just log.
        print("HandleAdLoaded event received");
        isInterstitialReady = true;
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
        // A shown interstitial is used up; the next one is loaded in its place.
        isInterstitialReady = false;
        RequestInterstitial();
    }

    public void HandleOnAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }


    //rewarded video event handlers
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
        AdManager.I.isRewardedReady = true;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleRewardBasedVideoFailedToLoad event received with message: "
                            + args.Message);
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The coins granted are RewardsHandler's own amount, as on the Unity Ads path.
        print("HandleRewardBasedVideoRewarded event received for " + args.Amount + " " + args.Type);
        RewardsHandler.Instance.TriggerReward();
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // A shown video is used up; the next request loads another.
        print("HandleRewardBasedVideoClosed event received");
        AdManager.I.isRewardedReady = false;
    }

    //banner event handlers


    public void HandleAdLoaded(object sender, EventArgs args)
    {
        // The banner handlers only log and change no state.
        print("HandleAdLoaded event received");

    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

}
