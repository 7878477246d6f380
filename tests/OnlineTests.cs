// Play Games (login, achievements, leaderboards) and Firebase (login, join, update check, mailbox,
// coupon, ranking and rank reward), with the database file in the test's own folder.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// StartWith takes database content as text, and tests append JSON members after Joined. Db reads
/// back what the game wrote to that database.
/// </summary>
public class OnlineTests : Game
{
    /// <summary>
    /// Db re-reads the whole database file on every call and walks the slash-separated path one key
    /// at a time. The null-conditional step makes a missing key yield null instead of throwing,
    /// which the mail and rank-reward checks rely on. For example, "mail/uid/m1" steps through
    /// mail, then uid, then m1.
    /// </summary>
    JsonNode Db(string path)
    {
        JsonNode node = JsonNode.Parse(ReadDatabase());
        foreach (string part in path.Split('/'))
            node = node?[part];
        return node;
    }

    /// <summary>
    /// The tests read child 1 of a ranking row as the rank, child 2 as the name and child 3 as the
    /// stage.
    /// </summary>
    static string Row(int row, int child)
    {
        return BenchmarkManager.instance.rankingContent.transform.GetChild(row).GetChild(child).GetComponent<Text>().text;
    }

    /// <summary>
    /// KillBoss starts the boss fight, waits a second, taps once and waits half a second. With the
    /// click damage the callers raise first, that one tap is expected to kill the boss and advance
    /// the stage by one.
    /// </summary>
    static void KillBoss()
    {
        BitGolem.instance.BossButton();
        Wait(1);
        Tap(1);
        Wait(0.5f);
    }

    [Fact]
    public void PlayGamesSignsInAndFirebaseLoginFollows()
    {
        StartWith(Joined);
        // Sign-in happens inside StartWith. The Firebase user key then matches Uid, the stored
        // name fills the name text, the join window stays closed and, with no mail, the new-mail
        // icon is off.
        Assert.True(Social.localUser.authenticated);
        Assert.Equal("local-id-token:local-player", GPGSManager.instance.googleIdToken);
        Assert.Equal(Uid, FirebaseManager.instance.userkey);
        Assert.Equal("Tester", CustomizeManager.instance.name_Text.text);
        Assert.False(PopupManager.instance.joinWindow.activeSelf);
        Assert.False(UIManager.instance.NewIcon[0].activeSelf);
    }

    [Fact]
    public void UserWithoutRecordJoinsAndIsKnownOnTheNextStart()
    {
        StartWith("");
        var firebase = FirebaseManager.instance;
        Assert.True(PopupManager.instance.joinWindow.activeSelf);
        // An empty name is refused, and the join window stays open until joinName has text.
        firebase.JoinUser();
        Assert.True(PopupManager.instance.joinWindow.activeSelf);

        firebase.joinName.text = "Tester";
        firebase.JoinUser();
        Assert.False(PopupManager.instance.joinWindow.activeSelf);
        Assert.Equal("Tester", CustomizeManager.instance.name_Text.text);
        // Joining writes p1_name and p2_mail under users/Uid.
        Assert.Equal("Tester", (string)Db("users/" + Uid + "/p1_name"));
        Assert.Equal("local-player@players.local", (string)Db("users/" + Uid + "/p2_mail"));

        // The plain Start runs against the same database file, so the user now has a record and
        // skips the join window.
        Start();
        Assert.False(PopupManager.instance.joinWindow.activeSelf);
        Assert.Equal("Tester", CustomizeManager.instance.name_Text.text);
    }

    [Fact]
    public void NewerDatabaseVersionOpensTheUpdateWindow()
    {
        // A database version of 2 opens the update window, while 1 leaves it closed.
        StartWith(Joined + ", \"version\": 2");
        Assert.True(PopupManager.instance.updateWindow.activeSelf);
        StartWith(Joined + ", \"version\": 1");
        Assert.False(PopupManager.instance.updateWindow.activeSelf);
    }

    [Fact]
    public void MailboxListsTheMailAndClaimingPaysAndRemovesIt()
    {
        // m1 has reward type 0 with number 100, which pays gems. m2 has type 1 with number 5,
        // which pays hammers.
        StartWith(Joined + ", \"mail\": {\"" + Uid + "\": {"
            + "\"m1\": {\"message\": \"Welcome\", \"time\": \"2026-12-13\", \"reward\": 0, \"number\": 100},"
            + "\"m2\": {\"message\": \"Sorry\", \"time\": \"2026-12-14\", \"reward\": 1, \"number\": 5}}}");
        var content = FirebaseManager.instance.mailContent.transform;
        // The new-mail icon is on while mail waits and turns off once mailbox popup 8 opens.
        Assert.True(UIManager.instance.NewIcon[0].activeSelf);
        PopupManager.instance.OpenPopup(8);
        Assert.False(UIManager.instance.NewIcon[0].activeSelf);
        Assert.Equal(2, content.childCount);
        Assert.Equal("Welcome", content.GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("100", content.GetChild(0).GetChild(2).GetComponent<Text>().text);

        // GetMail takes a row index, not the mail key. After m1 is paid and deleted, the remaining
        // mail moves up to row 0, so both claims use index 0.
        FirebaseManager.instance.GetMail(0);
        Assert.Equal(100, (int)Data.gam);
        Assert.Null(Db("mail/" + Uid + "/m1"));
        Assert.Equal(1, content.childCount);
        Assert.Equal("Sorry", content.GetChild(0).GetChild(0).GetComponent<Text>().text);
        FirebaseManager.instance.GetMail(0);
        Assert.Equal(5, Data.hammer);
        // Deleting the last mail leaves no mail node at all, so Db("mail") is null.
        Assert.Null(Db("mail"));
        Assert.Equal(0, content.childCount);
    }

    [Fact]
    public void CouponPaysOnceThenReuseAndUnknownCodesShowTheWarning()
    {
        // The coupon has type 1 and 100 uses. Claiming it pays 200 gems, marks Data.coupon[1] and
        // lowers the uses from 100 to 99.
        StartWith(Joined + ", \"coupon\": {\"GOLEM2026\": {\"type\": 1, \"use\": 100}}");
        var popups = PopupManager.instance;
        popups.OpenPopup(13);
        FirebaseManager.instance.coupon.text = "GOLEM2026";
        FirebaseManager.instance.UseCoupon();
        Assert.Equal(200, (int)Data.gam);
        Assert.True(Data.coupon[1]);
        Assert.True(popups.popupWindow[18].activeSelf);
        Assert.Equal(99, (int)Db("coupon/GOLEM2026/use"));

        // Reusing the code and trying an unknown code each show a different warning text, and
        // neither pays gems or changes the use count.
        FirebaseManager.instance.coupon.text = "GOLEM2026";
        FirebaseManager.instance.UseCoupon();
        Assert.True(popups.warningPopup.activeSelf);
        Assert.Equal("이미 받은 쿠폰입니다.", popups.warningText.text);
        popups.warningPopup.SetActive(false);
        FirebaseManager.instance.coupon.text = "NOPE";
        FirebaseManager.instance.UseCoupon();
        Assert.True(popups.warningPopup.activeSelf);
        Assert.Equal("없거나 다 쓴 쿠폰입니다.", popups.warningText.text);
        Assert.Equal(200, (int)Data.gam);
        Assert.Equal(99, (int)Db("coupon/GOLEM2026/use"));
    }

    [Fact]
    public void RankingListsHighestFirstAndPaysAWaitingRankRewardOnce()
    {
        // There are three other players plus the user, and a rank reward for rank 3 is waiting for
        // the user.
        StartWith(Joined + ", \"rankReward\": {\"" + Uid + "\": 3}, \"ranking\": {"
            + "\"uid-a\": {\"name\": \"Alice\", \"stage\": 120}, \"uid-b\": {\"name\": \"Bob\", \"stage\": 80},"
            + "\"uid-d\": {\"name\": \"Dan\", \"stage\": 12}}");
        var bench = BenchmarkManager.instance;
        // Opening the ranking writes hStage 80 to ranking/Uid/stage, which ties the user with Bob.
        Data.hStage = 80;
        PopupManager.instance.OpenPopup(32);
        Assert.Equal(4, bench.rankingContent.transform.childCount);
        // Tied players share a rank and the next rank skips past them: 120 gets 1, both 80s get 2
        // and 12 gets 4.
        Assert.Equal(new[] { "1", "2", "2", "4" }, Enumerable.Range(0, 4).Select(i => Row(i, 1)));
        Assert.Equal(new[] { "120", "80", "80", "12" }, Enumerable.Range(0, 4).Select(i => Row(i, 3)));
        // The user's row is found by name, and its background colour is checked as the marking of
        // the user's own row.
        int mine = Enumerable.Range(0, 4).Single(i => Row(i, 2) == "Tester");
        Assert.Equal(new Color32(55, 109, 237, 255), (Color32)bench.rankingContent.transform.GetChild(mine).GetChild(0).GetComponent<Image>().color);
        Assert.Equal("2", bench.myRankText.text);
        Assert.Equal("80", bench.myStageText.text);
        Assert.Equal(80, (int)Db("ranking/" + Uid + "/stage"));

        // The waiting rank 3 falls in the 1 to 20 band of RankRewardBandsPayByTheirEdges: 5
        // rewards, 10 parts and rankRewardValue 100. The rankReward node is deleted afterwards.
        Assert.Equal(5, Data.rankRewardNum);
        Assert.Equal(10, Data.rPartFree);
        Assert.Equal(100, PlayManager.instance.rankRewardValue);
        Assert.True(bench.rewardButton.activeSelf);
        Assert.Equal("랭킹 3위 보상을 받았습니다.", PopupManager.instance.popupWindow[9].transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.Null(Db("rankReward"));

        // Reopening the ranking pays nothing more, so rPartFree stays 10.
        PopupManager.instance.ClosePopupAll();
        PopupManager.instance.OpenPopup(32);
        Assert.Equal(10, Data.rPartFree);
        Assert.True(bench.startButton.activeSelf);

        // The weekly reset, 12:00 at UTC+9, is 22:00 the day before at UTC-5.
        string zone = Environment.GetEnvironmentVariable("TZ");
        // TZ is set for the process and TimeZoneInfo's cache is cleared so the local offset is
        // read again. The finally restores the old value and clears the cache again for the tests
        // that follow.
        Environment.SetEnvironmentVariable("TZ", "America/Bogota");
        TimeZoneInfo.ClearCachedData();
        try
        {
            bench.SetBenchMarkTime();
            Assert.Equal("매주 22시에 랭킹이 초기화됩니다.", bench.benchTimeText.text);
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void ClaimingTheLastQuestLevelReportsTheAchievement()
    {
        StartWith(Joined);
        // Counts are taken first so that only the reports made by this test are compared.
        int reported = Social.ReportedProgress.Count;
        Data.quest[0].level = 3;
        Data.quest[0].value = 1e6;
        // From level 3, the first Reward reports nothing. The second reaches level 5 and reports
        // achievement_0 at 100, with 150 gems paid across both claims.
        QuestManager.instance.Reward(0);
        Assert.Equal(reported, Social.ReportedProgress.Count);
        QuestManager.instance.Reward(0);
        Assert.Equal(5, Data.quest[0].level);
        Assert.Equal(150, (int)Data.gam);
        Assert.Equal(("achievement_0", 100d), Assert.Single(Social.ReportedProgress.Skip(reported)));
    }

    [Fact]
    public void BossKillRaisingTheBestStageAndFormatReportTheirScores()
    {
        StartWith(Joined);
        // mainLevel 300 with refreshed click damage is expected to let one tap kill the boss.
        Data.mainLevel = 300;
        PlayManager.instance.SetClickDamage(true);
        int reported = Social.ReportedScores.Count;
        KillBoss();
        Assert.Equal(2, (int)Data.stage);
        Assert.Equal((1L, "ranking_stage"), Assert.Single(Social.ReportedScores.Skip(reported)));

        // With hStage raised to 10, going from stage 2 to 3 does not pass the best stage, so no
        // new score is reported.
        Data.hStage = 10;
        KillBoss();
        Assert.Equal(3, (int)Data.stage);
        Assert.Equal(reported + 1, Social.ReportedScores.Count);

        // Format reports a score of 1 to ranking_format.
        PlayManager.instance.Format();
        Assert.Equal((1L, "ranking_format"), Social.ReportedScores.Last());
    }

    [Fact]
    public void RankingTiesShareARankAndTheNextRankSkipsThem()
    {
        StartWith(Joined);
        var bench = BenchmarkManager.instance;
        // Ranks fills bench.list lowest first and refreshes it. Row 0 then shows the highest
        // stage, so 8, 9, 9 is shown as 9, 9, 8 with ranks 1, 1, 3.
        string Ranks(params int[] lowestFirst)
        {
            bench.list = lowestFirst.Select(s => new rankingList { name = "p" + s, stage = s }).ToList();
            bench.RefreshRanking();
            return string.Join(",", Enumerable.Range(0, bench.rankingContent.transform.childCount).Select(i => Row(i, 1)));
        }

        Assert.Equal("1,1,3", Ranks(8, 9, 9));
        Assert.Equal("9", Row(0, 3));
        Assert.Equal("8", Row(2, 3));
        // Three tied at 8 below one 9 give 1, 2, 2, 2.
        Assert.Equal("1,2,2,2", Ranks(8, 8, 8, 9));
    }

    [Fact]
    public void RankRewardBandsPayByTheirEdges()
    {
        StartWith(Joined);
        // Each tuple is a rank with its expected rankRewardNum and rPartFree, and every paid band
        // sets rankRewardTime to 604800 s (7 days). Rank 20 still pays like rank 1, and 21 drops
        // to 4 and 5.
        foreach (var (rank, num, parts) in new[] { (1, 5, 10), (20, 5, 10), (21, 4, 5), (1000, 1, 1) })
        {
            Data.rankRewardNum = 0;
            Data.rPartFree = 0;
            BenchmarkManager.instance.GetReward(rank);
            Assert.Equal((rank, num, parts, 604800), (rank, Data.rankRewardNum, Data.rPartFree, (int)Data.timeList.rankRewardTime));
        }
        // rankRewardValue keeps the value from the last paid band, rank 1000.
        Assert.Equal(5, PlayManager.instance.rankRewardValue);

        Data.rankRewardNum = 0;
        Data.rPartFree = 0;
        Data.timeList.rankRewardTime = 0;
        // Rank 1001 is outside the bands. It pays 100 gems and one bPartFree, with no rank reward
        // and no timer.
        BenchmarkManager.instance.GetReward(1001);
        Assert.Equal((100, 1, 0, 0, 0), ((int)Data.gam, Data.bPartFree, Data.rankRewardNum, Data.rPartFree, (int)Data.timeList.rankRewardTime));
        // Rank 0 then pays nothing at all, but message popup 9 is open.
        BenchmarkManager.instance.GetReward(0);
        Assert.Equal((100, 1, 0, 0, 0), ((int)Data.gam, Data.bPartFree, Data.rankRewardNum, Data.rPartFree, (int)Data.timeList.rankRewardTime));
        Assert.True(PopupManager.instance.popupWindow[9].activeSelf);
    }
}
