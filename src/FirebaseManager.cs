/*
 * Handles Google sign-in through Firebase Auth and the Realtime Database reads and writes behind
 * the update check, join window, mailbox, coupons and ranking. Every request continues on Unity's
 * main thread through ContinueWithOnMainThread, so the callbacks can touch UI objects and the
 * other managers' static instances. FireBaseLogin fills userkey, and JoinUser, LoadMailBox,
 * GetMail and SetRanking build their per-user paths from it, so they need a finished login first.
 * LoadMailBox fills two parallel lists that GetMail indexes, and GetMail reloads them after each
 * removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Login, update check, mailbox, coupons and the benchmark ranking over Firebase. The database
/// holds version, users/{uid}, mail/{uid}/{key}, coupon/{code}, ranking/{uid} and
/// rankReward/{uid}.
/// </summary>
public class FirebaseManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the other scripts and button handlers reach this component through it.
    /// </summary>
    public static FirebaseManager instance;

    public int VersionCode;
    /// <summary>
    /// Stays empty until a sign-in succeeds; every users, mail, ranking and rankReward child below
    /// is keyed by it.
    /// </summary>
    public string userkey = string.Empty;
    public bool TimeReward = true;

    [Header("가입")]
    public InputField joinName;
    [Header("쿠폰")]
    public InputField coupon;
    [Header("우편함")]
    public GameObject mailContent;
    public GameObject mailPrefab;

    /// <summary>
    /// mailKeys[i], mails[i] and the i-th row under mailContent describe the same mail, which is
    /// what lets GetMail(i) delete the right database node.
    /// </summary>
    List<string> mailKeys = new List<string>();
    List<Mail> mails = new List<Mail>();

    DatabaseReference Root { get { return FirebaseDatabase.DefaultInstance.RootReference; } }

    void Awake()
    {
        instance = this;
    }

    public void CheckUpdate()
    {
        Root.Child("version").GetValueAsync().ContinueWithOnMainThread(task =>
        {
            // A failed read or a missing version node shows nothing.
            if (task.IsFaulted || !task.Result.Exists) return;
            // The stored value is converted to int and compared with VersionCode; for example, 12
            // stored against VersionCode 11 opens the update popup, while 11 does not.
            if (Convert.ToInt32(task.Result.Value) > VersionCode)
                PopupManager.instance.OpenUpdate();
        });
    }

    public void FireBaseLogin(string idToken)
    {
        Credential credential = GoogleAuthProvider.GetCredential(idToken, null);
        FirebaseAuth.DefaultInstance.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted)
            {
                Debug.LogError("FireBaseLogin Fail: " + task.Exception.InnerException.Message);
                return;
            }
            // The Firebase UserId becomes userkey before the two reads below use it.
            userkey = task.Result.UserId;
            Debug.Log("FireBaseLogin Success: " + userkey);
            // With no users node for this account the join window opens; otherwise the stored
            // p1_name is shown as the player's name.
            Root.Child("users").Child(userkey).GetValueAsync().ContinueWithOnMainThread(user =>
            {
                if (!user.Result.Exists)
                    PopupManager.instance.OpenJoinUser();
                else
                    CustomizeManager.instance.name_Text.text = JsonMapper.ToObject<User>(user.Result.GetRawJsonValue()).p1_name;
            });
            Root.Child("mail").Child(userkey).GetValueAsync().ContinueWithOnMainThread(mail =>
            {
                // The new-mail marker shows when the mailbox node has any child.
                UIManager.instance.NewIcon[0].SetActive(mail.Result.ChildrenCount > 0);
            });
        });
    }

    /// <summary>
    /// The join window's button: stores the name and the account's mail under the user.
    /// </summary>
    public void JoinUser()
    {
        // An empty name writes nothing and leaves the window open.
        if (string.IsNullOrEmpty(joinName.text)) return;
        User user = new User(joinName.text) { p2_mail = FirebaseAuth.DefaultInstance.CurrentUser.Email };
        // The whole users node is replaced; the name text and closing the window wait for the
        // write's continuation.
        Root.Child("users").Child(userkey).SetRawJsonValueAsync(JsonMapper.ToJson(user)).ContinueWithOnMainThread(task =>
        {
            CustomizeManager.instance.name_Text.text = user.p1_name;
            PopupManager.instance.joinWindow.SetActive(false);
        });
    }

    public void LoadMailBox()
    {
        Root.Child("mail").Child(userkey).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            // The loop runs childCount times and always takes child 0; DestroyImmediate removes it
            // at once so the next child becomes child 0, whereas a deferred Destroy would leave
            // the same child in place and hit it again.
            for (int i = mailContent.transform.childCount; i > 0; i--)
                DestroyImmediate(mailContent.transform.GetChild(0).gameObject);
            mailKeys.Clear();
            mails.Clear();
            foreach (DataSnapshot snapshot in task.Result.Children)
            {
                Mail mail = JsonMapper.ToObject<Mail>(snapshot.GetRawJsonValue());
                // The prefab's children 0, 1 and 2 show message, time and number.
                GameObject row = Instantiate(mailPrefab, mailContent.transform, false);
                row.transform.GetChild(0).GetComponent<Text>().text = mail.message;
                row.transform.GetChild(1).GetComponent<Text>().text = mail.time;
                row.transform.GetChild(2).GetComponent<Text>().text = mail.number.ToString();
                mailKeys.Add(snapshot.Key);
                mails.Add(mail);
            }
        });
    }

    /// <summary>
    /// A mail row's button: pays the mail and removes it.
    /// </summary>
    public void GetMail(int num)
    {
        // An index outside the loaded list is ignored; for example, num 3 with three mails loaded.
        if (num < 0 || num >= mails.Count) return;
        // Taken before the async removal, because the reload in the continuation clears mails.
        Mail mail = mails[num];
        Root.Child("mail").Child(userkey).Child(mailKeys[num]).RemoveValueAsync().ContinueWithOnMainThread(task =>
        {
            // The reward is paid once the node removal has continued, then the mailbox reloads so
            // the indices match the rows again.
            PlayerData.instance.MailReward(mail);
            LoadMailBox();
        });
    }

    /// <summary>
    /// The coupon window's button. use counts the redemptions left; each coupon type pays once.
    /// </summary>
    public void UseCoupon()
    {
        // Trimmed so spaces around the typed code do not change the database key.
        string code = coupon.text.Trim();
        if (code.Length == 0) return;
        DatabaseReference reference = Root.Child("coupon").Child(code);
        reference.GetValueAsync().ContinueWithOnMainThread(task =>
        {
            Coupon data = task.Result.Exists ? JsonMapper.ToObject<Coupon>(task.Result.GetRawJsonValue()) : null;
            // A missing node, no uses left, or a type outside cData.coupon all give the no-coupon
            // warning; with three coupon flags, type 3 is refused.
            if (data == null || data.use <= 0 || data.type < 0 || data.type >= PlayerData.instance.cData.coupon.Count)
            {
                Warning(I2.Loc.ScriptLocalization.Get("쿠폰_없음"));
                return;
            }
            if (PlayerData.instance.cData.coupon[data.type])
            {
                Warning(I2.Loc.ScriptLocalization.Get("쿠폰_사용"));
                return;
            }
            // The lowered count is written back as the whole coupon object; for example, use 5
            // becomes 4.
            data.use--;
            reference.SetRawJsonValueAsync(JsonMapper.ToJson(data));
            // The flag is set before the reward, so the check above refuses this type from then
            // on.
            PlayerData.instance.cData.coupon[data.type] = true;
            coupon.text = string.Empty;
            PlayerData.instance.CouponReward(data.type);
        });
    }

    void Warning(string text)
    {
        PopupManager.instance.warningText.text = text;
        PopupManager.instance.warningPopup.SetActive(true);
    }

    /// <summary>
    /// Puts the best stage on the ranking and shows it, highest first; a rank reward waiting for
    /// the user is paid once.
    /// </summary>
    public void SetRanking()
    {
        // The entry pairs the displayed name with the best stage, hStage.
        rankingList me = new rankingList { name = CustomizeManager.instance.name_Text.text, stage = PlayerData.instance.cData.hStage };
        Root.Child("ranking").Child(userkey).SetRawJsonValueAsync(JsonMapper.ToJson(me));
        Root.Child("ranking").GetValueAsync().ContinueWithOnMainThread(task =>
        {
            // RefreshRanking reverses the list, so it is handed over lowest first.
            BenchmarkManager.instance.list = task.Result.Children.Select(s => JsonMapper.ToObject<rankingList>(s.GetRawJsonValue()))
                .OrderBy(r => r.stage).ToList();
            BenchmarkManager.instance.myRank = me;
            BenchmarkManager.instance.myStageText.text = me.stage.ToString();
            // Only strictly higher stages are counted, so the user's own entry never changes the
            // rank; stages 9, 7, 7 with own 7 give rank 2.
            BenchmarkManager.instance.myRankText.text = (BenchmarkManager.instance.list.Count(r => r.stage > me.stage) + 1).ToString();
            BenchmarkManager.instance.RefreshRanking();

            DatabaseReference reward = Root.Child("rankReward").Child(userkey);
            reward.GetValueAsync().ContinueWithOnMainThread(rank =>
            {
                // A waiting reward is removed, button 2 is activated and the stored number is
                // paid; otherwise the button depends on isBenchMark2.
                if (rank.Result.Exists)
                {
                    reward.RemoveValueAsync();
                    BenchmarkManager.instance.ActiveButton(2);
                    BenchmarkManager.instance.GetReward(Convert.ToInt32(rank.Result.Value));
                }
                else
                    BenchmarkManager.instance.ActiveButton(PlayerData.instance.cData.isBenchMark2 ? 1 : 0);
            });
        });
    }
}
