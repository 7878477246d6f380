/*
 * Sets up Google Play Games in Awake. In Start it checks the installed Play Games app's version
 * code, signs the user in, passes the ID token to FirebaseManager, and reports achievements.
 * Achievement and leaderboard IDs come from the inspector arrays, indexed by quest number and
 * board number.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPGSManager : MonoBehaviour
{
    public static GPGSManager instance;
    public string googleIdToken;

    public string[] achivement_string;
    public string[] ranking_string;

    void Awake()
    {
        instance = this;

        // Requests saved games and an ID token. GetIdToken relies on the token request, and the
        // platform has to be initialised with this config before Activate.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().RequestIdToken().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;  // 디버그 로그
        PlayGamesPlatform.Activate();
    }

    // Start is called before the first frame update
    void Start()
    {
        GoogleLogin();
    }

    /// <summary>
    /// Reads the versionCode of the com.google.android.play.games package through Android Java
    /// calls, so it only works in the Android player.
    /// </summary>
    public static int GetVersionCode()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        string packageName = currentActivity.Call<string>("getPackageName");
        AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", $"com.google.android.play.games", 0);
        return packageInfo.Get<int>("versionCode");
    }
    public void GoogleLogin()
    {
        Debug.Log("version = " + GetVersionCode());

        // Below this fixed version code, the update popup opens and sign-in is skipped.
        if (GetVersionCode() < 54390000)
        {
            Debug.Log("Need Update google game services");
            PopupManager.instance.OpenGameServices();
            return;
        }

        // 로그인 확인
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("GoogleLogin Success");
                    // On success, the ID token goes to FirebaseManager before achievements are
                    // reported.
                    googleIdToken = ((PlayGamesLocalUser)Social.localUser).GetIdToken();
                    FirebaseManager.instance.FireBaseLogin(googleIdToken);
                    CheckAchivement();
                }
                else
                {
                    Debug.Log("GoogleLogin Fail");
                    // On failure, FirebaseManager.userkey is set to the fixed string
                    // "Unity_Editor".
                    FirebaseManager.instance.userkey = "Unity_Editor";
                }
            });
        }
        else
        {
            googleIdToken = ((PlayGamesLocalUser)Social.localUser).GetIdToken();
            FirebaseManager.instance.FireBaseLogin(googleIdToken);
            CheckAchivement();
        }
    }

    public void CheckAchivement()
    {
        // Achievement i tracks cData.quest[i] and is reported once that quest's level equals 5, so
        // quest needs at least as many entries as achivement_string.
        for(int i=0; i<achivement_string.Length; i++)
        {
            if(PlayerData.instance.cData.quest[i].level ==5)
            {
                SetAchivement(i);
            }
        }
    }

    public void SetAchivement(int num)
    {
        // Progress 100 marks the achievement as complete.
        Social.ReportProgress(achivement_string[num], 100, (bool success) =>
        {
            if (success)
            {
                Debug.Log("업적완료");
            }
        });
    }

    /// <summary>
    /// num selects the entry in ranking_string and defaults to the first leaderboard.
    /// </summary>
    public void SetRanking(int score, int num = 0)
    {
        // 랭킹점수 등록
        Social.ReportScore(score, ranking_string[num], (bool success) =>
        {
            if(success)
            {
                Debug.Log("랭킹등록");
            }
        });
    }

    public void ShowAchivement()
    {
        Social.ShowAchievementsUI();
    }
    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
