// The settings screen: music and sound toggles, language, share, links, the version, and the
// first-language popup.
using Firebase.Messaging;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : Game
{
    // A joined player, so the join window stays shut.
    void StartJoined()
    {
        WriteDatabase("{" + Joined + "}");
        Start();
    }

    /// <summary>
    /// Reads a toggle's caption from the Text on its second child, found by position, so reordering
    /// the toggle's children changes what every label check reads.
    /// </summary>
    static string Label(GameObject toggle)
    {
        return toggle.transform.GetChild(1).GetComponent<Text>().text;
    }

    [Fact]
    public void MusicToggleMutesTheMusicAndBack()
    {
        StartJoined();
        var settings = SettingManager.instance;
        // Each SwitchMusic call flips the mute flag: the first mutes the music source and the
        // second restores it, and the caption key follows the flag both ways.
        settings.SwitchMusic();
        Assert.True(Data.muteMusic);
        Assert.True(SoundManager.instance.musicSource.mute);
        Assert.Equal("설정15", Label(settings.MuteMusic));
        settings.SwitchMusic();
        Assert.False(Data.muteMusic);
        Assert.False(SoundManager.instance.musicSource.mute);
        Assert.Equal("설정14", Label(settings.MuteMusic));
    }

    [Fact]
    public void SoundToggleStopsEffectSoundsAndBack()
    {
        StartJoined();
        var source = SoundManager.instance.soundSource;
        SettingManager.instance.SwitchSound();
        Assert.True(Data.muteSound);
        Assert.Equal("설정2", Label(SettingManager.instance.MuteSound));
        // Clearing the last one-shot first means any sound from the tap or from opening the shop
        // popup while muted would make the null check below fail.
        source.lastOneShot = null;
        Tap(1);
        Wait(0.2f);
        PopupManager.instance.OpenPopup(5);
        Assert.Null(source.lastOneShot);

        SettingManager.instance.SwitchSound();
        Assert.False(Data.muteSound);
        Assert.Equal("설정1", Label(SettingManager.instance.MuteSound));
        Tap(1);
        Wait(0.2f);
        Assert.NotNull(source.lastOneShot);
    }

    [Fact]
    public void LanguageChangeRewritesTextsTopicAndSave()
    {
        StartJoined();
        var bench = BenchmarkManager.instance;
        Assert.StartsWith("매주", bench.benchTimeText.text);
        // Index 1 selects English and index 0 Korean; besides the localized texts, the change
        // updates the saved language and swaps the messaging topic, dropping the old language's
        // topic.
        SettingManager.instance.ChangeRanguage(1);
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.Equal("English", Data.language);
        Assert.Contains("English", FirebaseMessaging.Topics);
        Assert.StartsWith("The ranking resets", bench.benchTimeText.text);
        // The shop's timer texts refresh on their own tick, so they are read only after a little
        // over a second.
        Wait(1.1f);
        Assert.EndsWith(" left", ShopManager.instance.etcTime[0].text);

        SettingManager.instance.ChangeRanguage(0);
        Assert.Contains("Korean", FirebaseMessaging.Topics);
        Assert.DoesNotContain("English", FirebaseMessaging.Topics);
        Assert.StartsWith("매주", bench.benchTimeText.text);
    }

    [Fact]
    public void FirstLanguagePopupOpensFiveSecondsInOnlyWhileNoLanguageIsSaved()
    {
        StartJoined();
        Assert.False(PopupManager.instance.popupWindow[34].activeSelf);
        // Popup window 34 is shut right after boot and open after one second of waiting; choosing
        // a language closes it.
        Wait(1);
        Assert.True(PopupManager.instance.popupWindow[34].activeSelf);
        SettingManager.instance.ChangeRanguage(1);
        Assert.False(PopupManager.instance.popupWindow[34].activeSelf);
        EngineHost.Pause(true);

        // The second Start boots with English already saved, so the popup stays shut and the
        // language carries over.
        Start();
        Wait(1);
        Assert.False(PopupManager.instance.popupWindow[34].activeSelf);
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void ShareSendsTheStoreLinkThroughTheShareChooser()
    {
        StartJoined();
        // Counting the recorded shares first keeps the check independent of earlier tests; the new
        // share lands at the old count as its index.
        int shares = AndroidJavaObject.Shares.Count;
        SettingManager.instance.ShareApp();
        Wait(0.1f);
        Assert.Equal(shares + 1, AndroidJavaObject.Shares.Count);
        Assert.Equal((SettingManager.instance.subject, SettingManager.instance.body), AndroidJavaObject.Shares[shares]);
        Assert.Contains("play.google.com", AndroidJavaObject.Shares[shares].text);
    }

    [Fact]
    public void LinksOpenTheirAddress()
    {
        StartJoined();
        SettingManager.instance.OpenUrl("https://cafe.example/golem");
        Assert.Contains("OpenURL: https://cafe.example/golem", EngineHost.Logs);
        SettingManager.instance.OpenFacebook();
        Assert.Contains("OpenURL: https://www.facebook.com/norrino", EngineHost.Logs);
        // OpenFacebook picks its page from Data.language at call time, so Japanese opens a
        // different page than the boot language does.
        Data.language = "Japanese";
        SettingManager.instance.OpenFacebook();
        Assert.Contains("OpenURL: https://twitter.com/NorriNo", EngineHost.Logs);
    }

    [Fact]
    public void VersionTextShowsTheVersionCode()
    {
        StartJoined();
        // Version code 1 is shown in the settings text as V 1.0.1.
        Assert.Equal(1, FirebaseManager.instance.VersionCode);
        Assert.Equal("V 1.0.1", SettingManager.instance.versionText.text);
    }
}
