/*
 * Drives the settings screen: music and sound toggles, language choice, sharing the app, opening
 * external pages and the version label. Start fills the version label and, five seconds later,
 * opens the language popup if the save has no language yet. Choosing a language moves the Firebase
 * Messaging topic subscription from the old language name to the new one, sets I2 Localization's
 * current language, then asks the other managers to rebuild their screens so their texts are
 * fetched again in the new language. The sound toggles flip flags in the save data and SetSoundUI
 * redraws from those flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

public class SettingManager : MonoBehaviour
{
    public static SettingManager instance = null;

    [Header("사운드 관련")]
    public GameObject MuteMusic;
    public GameObject MuteSound;
    public Sprite[] MuteMusicSprite;
    public Sprite[] MuteSoundSprite;

    public Text versionText;

    /// <summary>
    /// Sent as the share intent's subject extra; being a public field, a value set in the inspector
    /// replaces this initializer.
    /// </summary>
    public string subject = "컴퓨터 키우기 해보실래요?";
    /// <summary>
    /// Sent as the share intent's text extra.
    /// </summary>
    public string body = "https://play.google.com/store/apps/details?id=com.norrino.computer";

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Appends the build's version code from FirebaseManager to a fixed prefix.
        versionText.text = "V 1.0." + FirebaseManager.instance.VersionCode.ToString();
        // Invoke calls the method by name after 5 seconds, so renaming FirstLanguage needs this
        // string changed too.
        Invoke("FirstLanguage", 5.0f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenFacebook()
    {
        // Japanese players get a different social page from everyone else.
        if (PlayerData.instance.cData.language == "Japanese")
        {
            Application.OpenURL("https://twitter.com/NorriNo");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/norrino");
        }
    }

    public void FirstLanguage()
    {
        // Null and empty both count as no language chosen.
        if (PlayerData.instance.cData.language == null || PlayerData.instance.cData.language == string.Empty)
        {
            PopupManager.instance.OpenPopup((int) _UIData._Popup.Language);
        }
    }

    public void ChangeRanguage(int num)
    {
        // The previous language is read and its topic unsubscribed before the switch overwrites
        // the saved name.
        string prevLanguage = string.Empty;

        if (PlayerData.instance.cData.language != null)
        {
            prevLanguage = PlayerData.instance.cData.language;

            if (prevLanguage != string.Empty)
            {
                Firebase.Messaging.FirebaseMessaging.Unsubscribe(prevLanguage);
            }
        }

        Debug.Log("prevLanguage: " + prevLanguage);

        // Each case sets the same name on I2 Localization and in the save; numbers outside 0 to 9
        // leave both unchanged, so the old topic is subscribed again.
        switch (num)
        {
            case 0:
                LocalizationManager.CurrentLanguage = "Korean";
                PlayerData.instance.cData.language = "Korean";
                break;
            case 1:
                LocalizationManager.CurrentLanguage = "English";
                PlayerData.instance.cData.language = "English";
                break;
            case 2:
                LocalizationManager.CurrentLanguage = "Japanese";
                PlayerData.instance.cData.language = "Japanese";
                break;
            case 3:
                LocalizationManager.CurrentLanguage = "Taiwan";
                PlayerData.instance.cData.language = "Taiwan";
                break;
            case 4:
                LocalizationManager.CurrentLanguage = "Simplified";
                PlayerData.instance.cData.language = "Simplified";
                break;
            case 5:
                LocalizationManager.CurrentLanguage = "German";
                PlayerData.instance.cData.language = "German";
                break;
            case 6:
                LocalizationManager.CurrentLanguage = "Russian";
                PlayerData.instance.cData.language = "Russian";
                break;
            case 7:
                LocalizationManager.CurrentLanguage = "Portuguese";
                PlayerData.instance.cData.language = "Portuguese";
                break;
            case 8:
                LocalizationManager.CurrentLanguage = "Spanish";
                PlayerData.instance.cData.language = "Spanish";
                break;
            case 9:
                LocalizationManager.CurrentLanguage = "Vietnamese";
                PlayerData.instance.cData.language = "Vietnamese";
                break;
        }

        Debug.Log("Switch success");

        Firebase.Messaging.FirebaseMessaging.Subscribe(PlayerData.instance.cData.language);

        Debug.Log("subscribe success");

        // Each of these screens holds localized labels, so each is rebuilt to pick up the new
        // language.
        UIManager.instance.InitCharacterInfo(true);
        RelicManager.instance.SetRelic();
        FigureManager.instance.SetFigure();
        FigureManager.instance.Select(0);
        FigurePartsManager.instance.InitFigureParts();
        FigurePartsManager.instance.SetFigureParts();
        QuestManager.instance.SetQuest();
        CustomizeManager.instance.SetCase();
        HackingManager.instance.SetHackingQuest();
        BenchmarkManager.instance.SetBenchMarkTime();

        SetSoundUI();

        PopupManager.instance.ClosePopup();
    }

    public void ShareApp()
    {
        StartCoroutine(ShareAndroidText());
    }

    /// <summary>
    /// Builds an Android ACTION_SEND plain-text intent with subject and body, wraps it in a system
    /// chooser and starts it from Unity's current activity; it depends on the Android Java bridge,
    /// so it works only in an Android player.
    /// </summary>
    IEnumerator ShareAndroidText()
    {
        yield return new WaitForEndOfFrame();

        // 안드로이드 객체 생성
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        // intent 세팅
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        // 확장 프로퍼티 setting
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

        // 현재 unity player activity 가져오기
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // Intent 띄우기
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via"); ;
        currentActivity.Call("startActivity", jChooser);
    }

    public void SetSoundUI()
    {
        // Music mute is applied straight to the music source; sprite index 1 marks the muted
        // state.
        if (PlayerData.instance.cData.muteMusic)
        {
            SoundManager.instance.musicSource.mute = true;
            MuteMusic.transform.GetChild(0).GetComponent<Image>().sprite = MuteMusicSprite[1];
            MuteMusic.transform.GetChild(1).GetComponent<Text>().text = ScriptLocalization.Get("설정15");
        }
        else
        {
            SoundManager.instance.musicSource.mute = false;
            MuteMusic.transform.GetChild(0).GetComponent<Image>().sprite = MuteMusicSprite[0];
            MuteMusic.transform.GetChild(1).GetComponent<Text>().text = ScriptLocalization.Get("설정14");
        }

        // For sound effects only the icon and label change here; sprite index 1 again marks muted.
        if (PlayerData.instance.cData.muteSound)
        {
            MuteSound.transform.GetChild(0).GetComponent<Image>().sprite = MuteSoundSprite[1];
            MuteSound.transform.GetChild(1).GetComponent<Text>().text = ScriptLocalization.Get("설정2");
        }
        else
        {
            MuteSound.transform.GetChild(0).GetComponent<Image>().sprite = MuteSoundSprite[0];
            MuteSound.transform.GetChild(1).GetComponent<Text>().text = ScriptLocalization.Get("설정1");
        }
    }

    /// <summary>
    /// Flips the saved flag and redraws; SetSoundUI also applies the music mute.
    /// </summary>
    public void SwitchMusic()
    {
        if (PlayerData.instance.cData.muteMusic == false)
        {
            PlayerData.instance.cData.muteMusic = true;
        }
        else
        {
            PlayerData.instance.cData.muteMusic = false;
        }

        SetSoundUI();
    }

    /// <summary>
    /// Flips the saved flag and redraws the toggle.
    /// </summary>
    public void SwitchSound()
    {
        if (PlayerData.instance.cData.muteSound == false)
        {
            PlayerData.instance.cData.muteSound = true;
        }
        else
        {
            PlayerData.instance.cData.muteSound = false;
        }

        SetSoundUI();
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
}
