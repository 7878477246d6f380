// The save: written on pause and every 30 s, loaded on a new start, its tamper check; the offline
// coin box and the notifications that pausing schedules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Assets.SimpleAndroidNotifications;
using TMPro;
using UnityEngine;
using Xunit;

public class SaveTests : Game
{
    /// <summary>
    /// Prefs reads game.prefs in the test's folder as a string map, or gives an empty map before
    /// the first save.
    /// </summary>
    Dictionary<string, string> Prefs()
    {
        string file = Path.Combine(dir, "game.prefs");
        return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
    }

    [Fact]
    public void PauseSavesAndANewStartLoadsTheSameValues()
    {
        StartPlaying();
        Data.coin = 1234.5;
        Data.hammer = 7.25;
        Data.sumHacking = 3;
        Data.relic[3] = 2;
        Data.customize[1].isGet[2] = true;
        Data.customize[1].equip = 2;
        Data.quest[4].level = 2;
        Data.quest[4].value = 6;
        Data.isPush = true;
        Data.language = "English";
        Data.coupon[5] = true;
        Data.hackingQuestData[2].isLock = true;
        // Pausing writes the save, and the following Start reads it back.
        EngineHost.Pause(true);

        Start();
        // isHack stays false because the untouched save passes the tamper check.
        Assert.False(PlayerData.instance.isHack);
        Assert.Equal(1234.5, Data.coin);
        Assert.Equal(7.25, Data.hammer);
        Assert.Equal(3, Data.sumHacking);
        Assert.Equal(2, Data.relic[3]);
        Assert.True(Data.customize[1].isGet[2]);
        Assert.Equal(2, (int)Data.customize[1].equip);
        Assert.Equal(2, Data.quest[4].level);
        Assert.True(Data.isPush);
        Assert.Equal("English", Data.language);
        Assert.True(Data.coupon[5]);
        Assert.True(Data.hackingQuestData[2].isLock);
        Assert.Equal(UIManager.instance.ShowCoin(1234.5), UIManager.instance.coinText.text);
    }

    [Fact]
    public void ProtectedValuesComeBackEqualThroughTheGamesOwnSave()
    {
        StartPlaying();
        // Extreme integers, negative values, zero, booleans and a non-ASCII string must round-trip
        // through SaveData unchanged.
        Data.gam = int.MaxValue;
        Data.mainLevel = 77;
        Data.stage = 12;
        Data.hStage = 40;
        Data.adsCount = -5;
        Data.cPiece = int.MinValue;
        Data.formatCount = 0;
        Data.muteMusic = true;
        Data.noBoss = true;
        Data.shopInfo.noVideoAds = true;
        Data.shopInfo.daily1 = false;
        Data.timeList.lastRewardTime = "보상 ✓ 2026-01-02";
        PlayerData.instance.SaveData();

        Start();
        Assert.Equal(int.MaxValue, (int)Data.gam);
        Assert.Equal(77, (int)Data.mainLevel);
        Assert.Equal(12, (int)Data.stage);
        Assert.Equal(40, (int)Data.hStage);
        Assert.Equal(-5, (int)Data.adsCount);
        Assert.Equal(int.MinValue, (int)Data.cPiece);
        Assert.Equal(0, (int)Data.formatCount);
        Assert.True(Data.muteMusic);
        Assert.False(Data.muteSound);
        Assert.True(Data.noBoss);
        Assert.True(Data.shopInfo.noVideoAds);
        Assert.False(Data.shopInfo.daily1);
        Assert.Equal("보상 ✓ 2026-01-02", (string)Data.timeList.lastRewardTime);
    }

    [Fact]
    public void AutosaveWritesTheSaveEveryThirtySeconds()
    {
        StartPlaying();
        Data.coin = 77;
        // The first write lands by 26 s, none more by 51 s and a second by 56 s, about 30 s apart.
        Wait(26);
        Assert.True(Prefs().TryGetValue("cData", out string first));
        Data.coin = 88;
        Wait(25);
        Assert.Equal(first, Prefs()["cData"]);
        Wait(5);
        Assert.NotEqual(first, Prefs()["cData"]);

        Start();
        Assert.Equal(88, Data.coin);
    }

    [Fact]
    public void EditedSaveIsCaughtAndOpensTheHackingWindow()
    {
        StartPlaying();
        EngineHost.Pause(true);
        var prefs = Prefs();
        // The stored value has an "s:" prefix. Swapping the body character at offset 40 between A
        // and B changes the save but keeps its length.
        string save = prefs["cData"].Substring(2);
        prefs["cData"] = "s:" + save.Substring(0, 40) + (save[40] == 'A' ? 'B' : 'A') + save.Substring(41);
        File.WriteAllText(Path.Combine(dir, "game.prefs"), JsonSerializer.Serialize(prefs));

        Start();
        // The check flags the save, opens the hacking window and sets TimeReward.
        Assert.True(PlayerData.instance.isHack);
        Assert.True(PopupManager.instance.hackingWindow.activeSelf);
        Assert.True(FirebaseManager.instance.TimeReward);
        // Managers then read the empty save and log exceptions: the game's own behaviour.
        Assert.NotEmpty(EngineHost.Errors);
        EngineHost.Errors.Clear();
    }

    [Fact]
    public void CoinBoxAfterTimeAwayOpensOnResumeAndPaysOnce()
    {
        StartPlaying();
        Data.upgrade[0] = 10;
        PlayManager.instance.SetClickDamage(true);
        var box = PlayerData.instance.offlineCoinBox;
        EngineHost.Pause(true);
        // While paused, exitTime moves two hours back, so resuming counts 7200 s away: 21600 -
        // 7200 = 14400 on the free cooldown, with 2 s allowed.
        Data.timeList.exitTime = DateTime.Now.AddHours(-2).ToString();
        Data.timeList.freeGetTime = 21600;
        EngineHost.Pause(false);
        EngineHost.Pause(false); // as the engine sends it at a start, after Awake took the gap
        Assert.InRange((int)Data.timeList.freeGetTime, 14398, 14400);
        Assert.True(box.activeSelf);
        double offline = box.GetComponent<OfflineCoinBox>().offlineCoin;
        // The box holds offline gold for between 7200 and 7202 s.
        Assert.InRange(offline, PlayManager.instance.OfflineGold(7200), PlayManager.instance.OfflineGold(7202));

        double coin = Data.coin;
        box.GetComponent<OfflineCoinBox>().OpenBox();
        // Opening twice pays only once.
        box.GetComponent<OfflineCoinBox>().OpenBox();
        Assert.Equal(coin + offline, Data.coin);
        Wait(1.2f);
        // After 1.2 s the box shows the amount paid, and 5 s later it hides.
        Assert.Equal(UIManager.instance.ShowCoin(offline), box.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Wait(5);
        Assert.False(box.activeSelf);
    }

    [Fact]
    public void PauseSchedulesTheCoinNotificationWithFiguresAndHackingOnesWithPush()
    {
        StartPlaying();
        EngineHost.Pause(true);
        // Before any figure damage is set, pausing schedules nothing.
        Assert.Empty(NotificationManager.Pending);
        EngineHost.Pause(false);

        Data.upgrade[0] = 10;
        PlayManager.instance.SetClickDamage(true);
        Data.hackingQuestData[1].isStart = true;
        Data.hackingQuestData[1].questTime = 600;
        EngineHost.Pause(true);
        var coin = Assert.Single(NotificationManager.Pending);
        // The coin notification is due in 6 h and names the offline gold for 21600 s.
        Assert.Equal(TimeSpan.FromHours(6), coin.Delay);
        Assert.Equal(UIManager.instance.ShowCoin(PlayManager.instance.OfflineGold(21600)) + " 코인 획득 가능", coin.Title);
        EngineHost.Pause(false);
        // Resuming clears the pending notifications.
        Assert.Empty(NotificationManager.Pending);

        Data.isPush = true;
        EngineHost.Pause(true);
        Assert.Equal(2, NotificationManager.Pending.Count);
        // With isPush on, the hacking notification comes second, due at the quest's remaining 600
        // s.
        Assert.Equal(TimeSpan.FromSeconds(600), NotificationManager.Pending[1].Delay);
        Assert.Equal("해킹 퀘스트가 완료되었어요.", NotificationManager.Pending[1].Title);
    }
}
