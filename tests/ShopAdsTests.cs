// The shop, in-app purchase, ads, the cat event and the lightning pet, driven through the buttons'
// methods on the Main scene the player builds.
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class ShopAdsTests : Game
{
    [Fact]
    public void GemCoinPackPaysCoinsForHundredGemsAndSendsAShortPlayerToTheGemTab()
    {
        StartPlaying();
        var shop = ShopManager.instance;
        // The pack's value is the shop base gold times 2500 times the gold multiplier gGold; the
        // shown price and the payout must both equal it.
        double pack = PlayManager.instance.ShopBaseGold() * 2500d * PlayManager.instance.gGold;
        // 150 gems pays for one hundred-gem pack but not a second, which drives the short-player
        // branch below.
        Data.gam = 150;
        PopupManager.instance.OpenPopup(5);
        Assert.StartsWith(UIManager.instance.ShowCoin(pack) + " ", shop.contents[3].transform.GetChild(0).GetChild(3).GetComponent<UnityEngine.UI.Text>().text);

        // BuyPopup opens confirmation popup 11 and BuyItem pays: 150 − 100 leaves 50 gems, and the
        // coins equal exactly one pack.
        shop.BuyPopup(0);
        Assert.True(Popup(11).activeSelf);
        shop.BuyItem();
        Assert.Equal(50, (int)Data.gam);
        Assert.Equal(pack, Data.coin, 6);
        Assert.Equal(UIManager.instance.ShowCoin(pack), UIManager.instance.coinText.text);

        // With only 50 gems the second buy pays nothing; the confirmation is shut and content 0,
        // the gem tab, is shown instead.
        shop.SelectTab(3);
        shop.BuyPopup(0);
        shop.BuyItem();
        Assert.Equal(50, (int)Data.gam);
        Assert.Equal(pack, Data.coin, 6);
        Assert.False(Popup(11).activeSelf);
        Assert.True(shop.contents[0].activeSelf);
    }

    [Fact]
    public void BoostsDoubleTapAndFigureDamageUntilTheirTimeRunsOut()
    {
        StartPlaying();
        // Figure 0 at level 10 gives a nonzero figure damage, so a doubling of it can be seen.
        Data.upgrade[0] = 10;
        PlayManager.instance.SetClickDamage(true);
        double tap = PlayManager.instance.tapDamage, figures = PlayManager.instance.figuresDamage;
        // 200 gems buys both boosts at 100 each, leaving 0.
        Data.gam = 200;

        ShopManager.instance.BuyPopup(1);
        ShopManager.instance.BuyItem();
        Assert.Equal(2 * tap, PlayManager.instance.tapDamage, 9);
        Assert.Equal(figures, PlayManager.instance.figuresDamage, 9);
        ShopManager.instance.BuyPopup(2);
        ShopManager.instance.BuyItem();
        Assert.Equal(2 * figures, PlayManager.instance.figuresDamage, 9);
        Assert.Equal(0, (int)Data.gam);
        // A boost lasts 12 hours, 43200 seconds, and its shop button stays disabled while it runs.
        Assert.Equal(12 * 3600, (int)Data.timeList.etcItem1);
        PopupManager.instance.OpenPopup(5);
        Assert.False(ShopManager.instance.etcItemButton[0].interactable);
        Assert.False(ShopManager.instance.etcItemButton[1].interactable);

        // Shortening both timers to two seconds and waiting three lets them expire, after which
        // both damages fall back to their values from before the buys.
        Data.timeList.etcItem1 = 2;
        Data.timeList.etcItem2 = 2;
        Wait(3);
        Assert.Equal(tap, PlayManager.instance.tapDamage, 9);
        Assert.Equal(figures, PlayManager.instance.figuresDamage, 9);
    }

    [Fact]
    public void ShopTabsShowOneContentAndTheArrowsFollowItsScroll()
    {
        StartPlaying();
        var shop = ShopManager.instance;
        PopupManager.instance.OpenPopup(5);
        shop.SelectTab(2);
        Wait(0.1f);
        // Only the selected tab's content is active, and the selected tab button grows to height
        // 87 while the others stay at 60.
        for (int i = 0; i < 4; i++)
            Assert.Equal(i == 2, shop.contents[i].activeSelf);
        Assert.Equal(87f, shop.tabButtons[2].GetComponent<RectTransform>().sizeDelta.y);
        Assert.Equal(60f, shop.tabButtons[0].GetComponent<RectTransform>().sizeDelta.y);
        // At the start of the scroll only the right arrow shows; once content 2 is moved to x =
        // −700, only the left arrow does.
        Assert.False(shop.lArrow.activeSelf);
        Assert.True(shop.rArrow.activeSelf);

        shop.contents[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(-700, 0);
        Wait(0.1f);
        Assert.True(shop.lArrow.activeSelf);
        Assert.False(shop.rArrow.activeSelf);

        shop.SelectTab(1);
        Wait(0.1f);
        Assert.False(shop.lArrow.activeSelf);
        Assert.False(shop.rArrow.activeSelf);
    }

    [Fact]
    public void PurchaseAnsweredUnpaidOrUnapprovedGrantsNothing()
    {
        StartPlaying();
        Assert.Equal("₩1,200", UnityIAPManager.instance.priceText[0].text);
        int asked = StandInStore.Requested.Count, receipts = StandInStore.Receipts.Count;

        // Without PayNextPurchase the request is recorded but no receipt comes back, so nothing is
        // granted.
        UnityIAPManager.instance.BuyProductID("gam_100");
        Assert.Equal("gam_100", StandInStore.Requested[asked]);
        Assert.Equal(receipts, StandInStore.Receipts.Count);

        // A paid purchase does return a receipt, but the download that follows fails with an Error
        // downloading log, and no gems, ad removal or lightning pet are granted.
        StandInStore.PayNextPurchase = true;
        UnityIAPManager.instance.BuyProductID("package_6");
        Wait(1);
        Assert.Equal(receipts + 1, StandInStore.Receipts.Count);
        Assert.Contains(EngineHost.Logs, l => l.StartsWith("Error downloading"));
        Assert.Equal(0, (int)Data.gam);
        Assert.False(Data.shopInfo.noAds);
        Assert.False(Data.shopInfo.noVideoAds);
        Assert.Equal(0, (int)Data.autoGrade);
    }

    [Fact]
    public void RewardedAdPaysEachCatReward()
    {
        StartPlaying();
        var play = PlayManager.instance;
        int shown = Advertisement.Shown.Count;

        // catReward 0 pays base gold × 100 × gGold in coins, 1 pays 10 gems, and 2 clears skill
        // timers.
        play.catReward = 0;
        play.CatObj.SetActive(true);
        play.CatObj.GetComponent<Cat>().Cat_Click();
        double coins = play.BaseGold() * 100 * play.gGold;
        // Two calls back to back pay once: adsCount rises by one, only one ad is shown, and the
        // cat and its popup are closed.
        AdsManager.instance.ShowRewardVideo(0);
        AdsManager.instance.ShowRewardVideo(0);
        Assert.Equal(coins, Data.coin, 6);
        Assert.False(play.CatObj.activeSelf);
        Assert.False(Popup(20).activeSelf);
        Assert.Equal(1, (int)Data.adsCount);
        Assert.Equal(shown + 1, Advertisement.Shown.Count);

        // Each further video follows a 2.1-second wait; after three paid rewards adsCount reads 3.
        Wait(2.1f);
        play.catReward = 1;
        AdsManager.instance.ShowRewardVideo(0);
        Assert.Equal(10, (int)Data.gam);

        Wait(2.1f);
        play.catReward = 2;
        // A skill1Time of 100 is cleared to 0, while skill6Time is set to skill 6's duration plus
        // its cooldown, both read from index 5.
        Data.timeList.skill1Time = 100;
        AdsManager.instance.ShowRewardVideo(0);
        Assert.Equal(0, (int)Data.timeList.skill1Time);
        Assert.Equal(play.skillTime[5] + play.skillCoolTIme[5], (int)Data.timeList.skill6Time);
        Assert.Equal(3, (int)Data.adsCount);
    }

    [Fact]
    public void RewardedAdLendsTheLightningPetForFiveMinutes()
    {
        StartPlaying();
        Assert.False(LighteningManager.instance.uiObject[0].gameObject.activeSelf);
        // Video 1 lends the pet at a grade from 1 to 5 for 300 seconds and shows its panel with
        // upgrade text other than Script_001.
        AdsManager.instance.ShowRewardVideo(1);
        Assert.InRange((int)Data.autoGrade, 1, 5);
        Assert.Equal(300, (int)Data.timeList.autoUpgradeTime);
        Assert.True(LighteningManager.instance.uiObject[0].gameObject.activeSelf);
        Assert.NotEqual("Script_001", LighteningManager.instance.upgradeText.text);
    }

    [Fact]
    public void LightningStrikesHitTheGolemUntilTheTimeRunsOut()
    {
        StartPlaying();
        var golem = BitGolem.instance;
        // After SetLevel(5, 2) a strike lands within a second; by 3.5 seconds the grade is back to
        // 0, the panel is hidden, and the golem's HP stops changing.
        LighteningManager.instance.SetLevel(5, 2);
        Wait(1);
        Assert.True(golem.nowhp < golem.maxhp);
        Assert.True(LighteningManager.instance.lightening[0].activeSelf);

        Wait(2.5f);
        Assert.Equal(0, (int)Data.autoGrade);
        Assert.False(LighteningManager.instance.uiObject[0].gameObject.activeSelf);
        double hp = golem.nowhp;
        Wait(2);
        Assert.Equal(hp, golem.nowhp);
    }

    [Fact]
    public void CatComesEveryThreeMinutesAndShowsItsReward()
    {
        StartPlaying();
        var play = PlayManager.instance;
        Transform[] path = play.CatObj.GetComponent<Cat>().catPath;
        // Path points are set 400 units apart along x so the walk is still under way when the
        // reward is taken below.
        for (int i = 0; i < path.Length; i++) path[i].position = new Vector3(-400 * (i + 1), 0, 0);
        // The cat is still hidden at 174 seconds and shown by 176, bracketing the three-minute
        // interval.
        Wait(174);
        Assert.False(play.CatObj.activeSelf);
        Wait(2);
        Assert.True(play.CatObj.activeSelf);

        play.catReward = 0;
        play.CatObj.GetComponent<Cat>().Cat_Click();
        Assert.True(Popup(20).activeSelf);
        string coins = UIManager.instance.ShowCoin(play.BaseGold() * 100d * play.gGold);
        // Popup 20 shows the coin reward as a formatted amount preceded by a space.
        Assert.Contains(" " + coins, Popup(20).transform.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text);

        // Its reward taken mid-walk, the cat is hidden and stops where it is.
        AdsManager.instance.ShowRewardVideo(0);
        Transform sprite = play.CatObj.transform.GetChild(0);
        Vector3 at = sprite.position;
        Wait(5);
        Assert.Equal(at, sprite.position);
    }

    [Fact]
    public void InterstitialWaitsFiveMinutesThenShowsOncePerFiveMinutes()
    {
        StartPlaying();
        int shown = InterstitialAd.TotalShown;
        PopupManager.instance.OpenPopup(1);
        Back();
        // At 288 seconds, closing a popup shows no interstitial; by 296 the next close shows one,
        // and reopening a popup right after shows none.
        Wait(288);
        PopupManager.instance.OpenPopup(3);
        Back();
        Assert.Equal(shown, InterstitialAd.TotalShown);

        Wait(8);
        PopupManager.instance.OpenPopup(4);
        Back();
        Assert.Equal(shown + 1, InterstitialAd.TotalShown);
        PopupManager.instance.OpenPopup(1);
        Assert.Equal(shown + 1, InterstitialAd.TotalShown);
    }

    [Fact]
    public void BannerShowsWithTheMainScreenAndNeverWithNoAds()
    {
        StartPlaying();
        var banner = AdmobManager.instance.bannerView;
        // The banner is hidden in play; the first Back opens popup 0 with the banner shown, and
        // the second closes both; with noAds set, Back opens popup 16 and the banner stays hidden.
        Assert.False(banner.IsShown);
        Back();
        Assert.True(Popup(0).activeSelf);
        Assert.True(banner.IsShown);
        Back();
        Assert.False(Popup(0).activeSelf);
        Assert.False(banner.IsShown);

        Data.shopInfo.noAds = true;
        Back();
        Assert.True(Popup(16).activeSelf);
        Assert.False(banner.IsShown);
    }
}
