// Popups and the back key, the review popup, and what UIManager shows: the wallet after a kill,
// buttons a cost no longer covers, and the short form of amounts.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests : Game
{
    [Fact]
    public void BackKeyClosesTheMessageThenTheTopWindowThenOpensTheMainScreen()
    {
        StartPlaying();
        PopupManager.instance.OpenPopup(3);
        PopupManager.instance.OpenPopup(5);
        // PopupMessage puts its text in the first grandchild of popup 9.
        PopupManager.instance.PopupMessage("hello");
        Assert.Equal("hello", Popup(9).transform.GetChild(0).GetChild(0).GetComponent<Text>().text);

        // Back closes in reverse order: the message, then popup 5, then popup 3. With nothing
        // open, the third Back leaves popup 0 closed and the fourth opens it.
        Back();
        Assert.False(Popup(9).activeSelf);
        Assert.True(Popup(5).activeSelf);
        Back();
        Assert.False(Popup(5).activeSelf);
        Assert.True(Popup(3).activeSelf);
        Back();
        Assert.False(Popup(3).activeSelf);
        Assert.False(Popup(0).activeSelf);
        Back();
        Assert.True(Popup(0).activeSelf);
    }

    [Fact]
    public void ReviewPopupOpensAfterThirtyBossKillsAndHoldsTheBackKeyUntilClosed()
    {
        StartPlaying();
        // mainLevel 500 with refreshed damage makes each boss fall to one tap. Each pass is one
        // kill and one stage, so 30 kills take stage 1 to 31.
        Data.mainLevel = 500;
        PlayManager.instance.SetClickDamage(true);
        var review = PopupManager.instance.reviewPopup;
        for (int kill = 1; kill <= 30; kill++)
        {
            // The review popup must stay closed through all 30 kills until the check after the
            // loop.
            Assert.False(review.activeSelf);
            BitGolem.instance.BossButton();
            Wait(1);
            Tap(1);
            Wait(0.5f);
        }
        Assert.Equal(31, (int)Data.stage);
        Assert.True(review.activeSelf);
        Assert.True(Data.isReview);

        PopupManager.instance.OpenPopup(5);
        // While the review popup is open, Back does nothing. After CloseReview, Back closes popup
        // 5 as usual.
        Back();
        Assert.True(review.activeSelf);
        Assert.True(Popup(5).activeSelf);
        PopupManager.instance.CloseReview();
        Assert.False(review.activeSelf);
        Back();
        Assert.False(Popup(5).activeSelf);
    }

    [Fact]
    public void KillChangesTheShownCoinAmount()
    {
        StartPlaying();
        Data.mainLevel = 300;
        PlayManager.instance.SetClickDamage(true);
        // Coins start at 0. One tap and 3 s of waiting are expected to give a single kill, shown
        // as 1/10 monsters.
        Assert.Equal("0", UIManager.instance.coinText.text);
        Tap(1);
        Wait(3);
        Assert.True(Data.coin > 0);
        Assert.Equal(UIManager.instance.ShowCoin(Data.coin), UIManager.instance.coinText.text);
        Assert.Equal("1/10", UIManager.instance.monCountText.text);
    }

    [Fact]
    public void LevelUpButtonTurnsOffWhenCoinsNoLongerCoverTheCost()
    {
        StartPlaying();
        var custom = CustomizeManager.instance;
        var button = custom.levelUp_Button.GetComponent<Button>();
        // 1.5 times the level 1 cost buys one level-up, and the half cost left is expected to fall
        // short of the next one.
        Data.coin = PlayManager.instance.ComputerCost(1) * 1.5;
        PopupManager.instance.OpenPopup(7);
        Assert.True(button.interactable);

        custom.LevelUp(1);
        Assert.Equal(2, (int)Data.mainLevel);
        Assert.False(button.interactable);
        // The disabled button is greyed to 150, 150, 150.
        Assert.Equal(new Color32(150, 150, 150, 255), (Color32)custom.levelUp_Button.GetComponent<Image>().color);

        // Adding coins through AddCoin alone re-enables the button within 0.1 s.
        PlayerData.instance.AddCoin(PlayManager.instance.ComputerCost(1));
        Wait(0.1f);
        Assert.True(button.interactable);
    }

    [Fact]
    public void ShowCoinNeverThrowsAndShortensLargeAmounts()
    {
        StartPlaying();
        var ui = UIManager.instance;
        // 123456789 shows as 123.45M, so extra digits are cut rather than rounded. Huge amounts
        // use letter units, and even double.MaxValue stays within 8 characters.
        Assert.Equal("0", ui.ShowCoin(0));
        Assert.StartsWith("0", ui.ShowCoin(0.37));
        Assert.Equal("999", ui.ShowCoin(999));
        Assert.Equal("1.23K", ui.ShowCoin(1234));
        Assert.Equal("1.15K", ui.ShowCoin(1150));
        Assert.Equal("2.01K", ui.ShowCoin(2010));
        Assert.Equal("123.45M", ui.ShowCoin(123456789));
        Assert.Equal("10bc", ui.ShowCoin(1e100));
        Assert.True(ui.ShowCoin(double.MaxValue).Length <= 8);
        // Infinite, NaN and negative amounts must still give non-empty text without NaN in it.
        foreach (double odd in new[] { double.PositiveInfinity, double.NegativeInfinity, double.NaN, -1234 })
        {
            string shown = ui.ShowCoin(odd);
            Assert.False(string.IsNullOrEmpty(shown));
            Assert.DoesNotContain("NaN", shown);
        }
    }
}
