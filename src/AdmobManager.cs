/*
 * Loads and shows AdMob banner, interstitial and rewarded video ads. Start requests all three ads
 * and then wires the rewarded video events, which reload the video after it closes or fails and
 * route an earned reward to AdsManager.Reward. Banner and interstitial work is skipped whenever
 * the player owns noAds, so their objects stay null in that case. Interstitials are rate-limited
 * by the isReady flag, which ChangeReady holds false for five real-time minutes at start and after
 * each shown interstitial.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour
{
    public static AdmobManager instance;

    public BannerView bannerView;
    public InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;


    /// <summary>
    /// Interstitial cooldown gate; false until ChangeReady finishes.
    /// </summary>
    public bool isReady = false;
    /// <summary>
    /// Set only on Android: false when the OS string contains "Android OS 8", true otherwise; other
    /// platforms keep the initial false.
    /// </summary>
    public bool isShow = false;

    /// <summary>
    /// Releases the native banner and interstitial on quit; the null checks cover the noAds case
    /// where neither was created.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (bannerView != null)
            bannerView.Destroy();

        if (interstitial != null)
            interstitial.Destroy();
    }

    void Awake()
    {
        instance = this;
    }

    void Start ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string tempStr = SystemInfo.operatingSystem;
            if (tempStr.Contains("Android OS 8"))
            {
                Debug.Log("API 26 up");
                
                isShow = false;
            }
            else
            {
                Debug.Log("API 26 down");
                isShow = true;
            }
        }

        // The cooldown starts first, so no interstitial can show during the first five minutes of
        // play.
        StartCoroutine(ChangeReady());
        RequestBanner();
        RequestRewardBasedVideo();
        RequestInterstitial();

        // Handlers are attached after RequestRewardBasedVideo because that call assigns
        // rewardBasedVideo; subscribing earlier would use the field before it is set.
        rewardBasedVideo.OnAdFailedToLoad += new EventHandler<AdFailedToLoadEventArgs>(HandleRewardBasedVideoFailedToLoad);
        rewardBasedVideo.OnAdRewarded += new EventHandler<Reward>(HandleRewardBasedVideoRewarded);
        rewardBasedVideo.OnAdClosed += new EventHandler<EventArgs>(HandleRewardBasedVideoClosed);
        rewardBasedVideo.OnAdLoaded += new EventHandler<EventArgs>(HandleRewardBasedVideoLoaded);
    }
	
	void Update ()
    {

	}

    public void ShowBanner()
    {
        // Same noAds guard as RequestBanner: with noAds set at Start the banner was never created,
        // so Show would hit a null reference.
        if (PlayerData.instance.cData.shopInfo.noAds)
            return;

        bannerView.Show();
    }

    public void HideBanner()
    {
        if (PlayerData.instance.cData.shopInfo.noAds)
            return;

        bannerView.Hide();
    }

    void RequestBanner()
    {
        if (PlayerData.instance.cData.shopInfo.noAds)
            return;

        string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

        // The previous banner is destroyed before the reference is replaced, so the old native
        // view is released.
        if (bannerView != null)
            bannerView.Destroy();

        bannerView = new BannerView(adUnitId, AdSize.MediumRectangle, AdPosition.Center);

        AdRequest request = new AdRequest.Builder().Build();

        bannerView.LoadAd(request);
        // Loaded hidden; it appears only when ShowBanner is called.
        bannerView.Hide();
    }

    void RequestInterstitial()
    {
        if (PlayerData.instance.cData.shopInfo.noAds)
            return;

        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        if (interstitial != null)
            interstitial.Destroy();

        interstitial = new InterstitialAd(adUnitId);

        AdRequest request = new AdRequest.Builder().Build();

        interstitial.LoadAd(request);
    }

    void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        // The SDK's shared rewarded video instance is reused on every request, so the handlers
        // subscribed in Start stay attached.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        
        AdRequest request = new AdRequest.Builder().Build();

        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void ShowInterstitial()
    {
        if (PlayerData.instance.cData.shopInfo.noAds)
            return;

        if (isReady == false)
            return;

        // If nothing is loaded yet, this only starts a fresh load and shows nothing; the cooldown
        // is not restarted.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            StartCoroutine(ChangeReady());
        }
        else
        {
            RequestInterstitial();
        }
    }

    /// <summary>
    /// Example: 5 * 60 gives 300 seconds, measured in real time so a paused or slowed timeScale
    /// does not stretch it.
    /// </summary>
    IEnumerator ChangeReady()
    {
        isReady = false;
        yield return new WaitForSecondsRealtime(5 * 60);
        isReady = true;
    }

    /// <summary>
    /// Shows the video if loaded; otherwise only triggers a reload, and the caller gets no ad this
    /// time.
    /// </summary>
    public void RewardVideo()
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
        Debug.Log("RewardBasedVideo Loaded!");
    }

    /// <summary>
    /// Grants the pending reward through AdsManager, which decides what to give from its
    /// CurrentReward.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        AdsManager.instance.Reward();
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        RequestRewardBasedVideo();
    }

    public void HandleRequestInterstitial(object sender, EventArgs args)
    {
        RequestInterstitial();

        Debug.Log("HandleRequestInterstitial");
    }

    /// <summary>
    /// Failure and close both reload, so another video is requested after each failed or closed
    /// attempt.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestRewardBasedVideo();
    }
}
