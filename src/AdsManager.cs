/*
 * Plays a rewarded video from one of three ad networks and grants the matching in-game reward.
 * ShowRewardVideo records which reward is pending in CurrentReward, then tries Unity Ads, AdMob
 * and Vungle in that order; each network's completion path ends in Reward. Reward counts the ad
 * and pays out by CurrentReward, and players with noVideoAds get the reward at once without any
 * ad. The isPlay flag blocks repeat calls for two real-time seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using ObraTix;
using Random = UnityEngine.Random;

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    string adsID = "rewardedVideo";
    string Vungle_id = string.Empty;
    string[] placementIds = new string[] { "YOUR_VUNGLE_PLACEMENT_ID" };
    public ProtectedBool isPlay;
    public ProtectedInt CurrentReward;
    public GameObject cat;

    void Awake()
    {
        instance = this;
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        Vungle_id = "YOUR_VUNGLE_APP_ID";
    }

    /// <summary>
    /// The Vungle finish handler is attached before Vungle.init is called.
    /// </summary>
    void Start ()
    {
        initializeEventHandlers();
        Vungle.init(Vungle_id, placementIds);
    }

    /// <summary>
    /// Forwards app pause and resume to the Vungle SDK.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) 
    {
        if (pauseStatus)
        {
            Vungle.onPause();
        }
        else
        {
            Vungle.onResume();
        }
    }

    public void ShowRewardVideo(int reward)
    {
        // Debounce: SetIsPlay clears isPlay after two seconds, whether or not any ad played.
        if (isPlay)
            return;

        isPlay = true;
        StartCoroutine(SetIsPlay());
        CurrentReward = reward;

        if (PlayerData.instance.cData.shopInfo.noVideoAds)
        {
            Reward();
            return;
        }

        // If no network has an ad ready, nothing is shown and no reward is given; the call just
        // ends.
        if (Advertisement.IsReady(adsID))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(adsID, options);
        }
        else if (AdmobManager.instance.rewardBasedVideo.IsLoaded())
        {
            AdmobManager.instance.RewardVideo();
        }
        else if (Vungle.isAdvertAvailable(placementIds[0]))
        {
            // incentivized marks the Vungle play as rewarded; Reward runs from onAdFinishedEvent
            // only on a completed view.
            Vungle.playAd(new Dictionary<string, object> { ["incentivized"] = true }, placementIds[0]);
        }
    }

    public void Reward()
    {
        // Counted for every grant, including noVideoAds rewards.
        PlayerData.instance.cData.adsCount++;
        // 0: cat reward chosen by PlayManager.catReward; 1: random auto-lightning grade; 2:
        // UseSkill(5). Other values grant nothing beyond the count.
        switch (CurrentReward)
        {
            case 0:
                PopupManager.instance.ClosePopup();
                cat.SetActive(false);
                switch (PlayManager.instance.catReward)
                {
                    case 0:
                        // Example: BaseGold 20 and gGold 2 give 20 * 100 * 2 = 4000 coins.
                        PlayerData.instance.AddCoin(PlayManager.instance.BaseGold() * 100 * PlayManager.instance.gGold);
                        break;
                    case 1:
                        PlayerData.instance.AddGam(10);
                        break;
                    case 2:
                        PlayManager.instance.UseSkill(5);
                        break;
                }
                break;
            case 1:
                // Integer Random.Range excludes the max, so the grade is 1 to 5, with a time value
                // of 300.
                LighteningManager.instance.SetLevel(Random.Range(1, 6), 300);
                PopupManager.instance.ClosePopup();
                break;
            case 2: // 스킬초기화 (PlayManager.SkillReset by ad)
                PlayManager.instance.UseSkill(5);
                PopupManager.instance.ClosePopup();
                break;
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Only a finished Unity Ads view pays out; skipped and failed views do not.
                Reward();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    void initializeEventHandlers()
    {
        Vungle.loadAd(placementIds[0]);
        Vungle.onAdFinishedEvent += onAdFinishedEvent;
    }

    private void onAdFinishedEvent(string placementId, AdFinishedEventArgs arg)
    {
        // Queues the next Vungle ad right away so one may be available for the next request.
        Vungle.loadAd(placementIds[0]);

        if (arg.IsCompletedView)
        {
            Reward();
        }
    }

    IEnumerator SetIsPlay()
    {
        yield return new WaitForSecondsRealtime(2);
        isPlay = false;
    }
}
