/*
 * Drives the ranking popup: it shows the reset hour in local time, toggles which of three action
 * buttons is visible, rebuilds ranking rows from list and grants a reward tier for a rank.
 * RefreshRanking clears rankingContent, numbers rows so equal stages share a rank, highlights the
 * player's row and then scrolls toward it. GetReward writes into PlayerData's save fields, shows a
 * localized message with the rank and calls PlayManager.SetClickDamage(true).
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using I2.Loc;

[Serializable]
public class rankingList
{
    public string name;
    public int stage;
}
public class BenchmarkManager : MonoBehaviour
{
    public static BenchmarkManager instance;
    public Button popupButton;
    public GameObject startButton;
    public GameObject endButton;
    public GameObject rewardButton;
    public GameObject rankingContent;
    public GameObject rankingPrefab;
    public Text myStageText;
    public Text myRankText;
    public Text benchTimeText;

    /// <summary>
    /// Ranking entries that RefreshRanking lays out; each call reverses this list in place, so its
    /// stored order flips every time.
    /// </summary>
    public List<rankingList> list = new List<rankingList>();
    public rankingList myRank = new rankingList();

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        SetBenchMarkTime();
    }
    /// <summary>
    /// Shows the reset hour in local time. The base is 12:00 at UTC+9, shifted by how far local
    /// time is from UTC+9, wrapped into 0 to 23. For example, at UTC+0 the offset is -9, which gives
    /// 3, and at UTC-5 it is -14, which gives 22.
    /// </summary>
    public void SetBenchMarkTime()
    {
        TimeSpan ts;
        ts = new TimeSpan();
        int addTime = 0;

        if (DateTime.UtcNow.AddHours(9) != DateTime.Now)
        {
            ts = DateTime.Now - DateTime.UtcNow.AddHours(9);
            // The two clocks are read a moment apart, so the offset is rounded to whole minutes
            // first. Only whole hours are taken, so half-hour time zones lose their minutes. A
            // negative offset keeps its sign.
            addTime = (int)Math.Round(ts.TotalMinutes) / 60;
        }
        else
        {
            addTime = 0;
        }

        Debug.Log("차이나는 시간: " + addTime);
        // Adding 24 before the modulo keeps the sum non-negative, because C#'s % keeps the sign of
        // a negative dividend.
        addTime = (addTime + 12 + 24) % 24;


        benchTimeText.text = string.Format(ScriptLocalization.Get("Popup_129"), addTime);
    }
    /// <summary>
    /// Hides all three buttons, then shows start for 0, end for 1 or reward for 2; any other num
    /// leaves all three hidden.
    /// </summary>
    public void ActiveButton(int num)
    {
        startButton.SetActive(false);
        endButton.SetActive(false);
        rewardButton.SetActive(false);
        switch (num)
        {
            case 0:
                startButton.SetActive(true);
                break;
            case 1:
                endButton.SetActive(true);
                break;
            case 2:
                rewardButton.SetActive(true);
                break;
        }
    }
    public void RefreshRanking()
    {
        // myNum stays 0 when no row matches the player's name; ranking is the rank last shown and
        // value counts the rows tied at it.
        int myNum = 0;
        int ranking = 0;
        int value = 1;
        string myname = CustomizeManager.instance.name_Text.text;

        // In the Windows editor a fixed name replaces the customized one for matching rows.
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            myname = "에디터유저0001";
        }

        // The child count is read once, and DestroyImmediate removes the first child at once, so
        // GetChild(0) reaches the next row on each pass.
        for (int i = rankingContent.transform.childCount, j = 0; j < i; j++)
        {
            DestroyImmediate(rankingContent.transform.GetChild(0).gameObject);
        }
        list.Reverse();

        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                GameObject g = Instantiate(rankingPrefab, rankingContent.transform, false);

                // Ties are found only against the previous row, so equal stages must be adjacent.
                // Tied rows reuse the current rank while value grows, and the next different stage
                // jumps by value: stages 10, 10, 8 give ranks 1, 1, 3.
                if(i > 0 && list[i].stage == list[i-1].stage)
                {
                    value++;
                    g.transform.GetChild(1).GetComponent<Text>().text = ranking.ToString();
                   
                }
                else
                {
                    ranking+=value;
                    g.transform.GetChild(1).GetComponent<Text>().text = ranking.ToString();
                    value = 1;
                }
                // Prefab children: 0 background image, 1 rank, 2 name, 3 stage.
                g.transform.GetChild(2).GetComponent<Text>().text = list[i].name;
                g.transform.GetChild(3).GetComponent<Text>().text = list[i].stage.ToString();


                // If several rows carry the player's name, each is tinted blue but the last one
                // sets myNum.
                if (myname == list[i].name)
                {
                    myNum = i;
                    g.transform.GetChild(0).GetComponent<Image>().color = new Color32(55, 109, 237, 255);
                }
                else
                {
                    g.transform.GetChild(0).GetComponent<Image>().color = new Color32(54, 54, 54, 255);
                }
            }
            // The scroll position is set in the OnComplete of a 0.05-second scale-to-1 tween, so
            // it runs after that delay and uses the content height as it is then.
            transform.DOScale(1, 0.05f).OnComplete(() =>
            {
                rankingContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, rankingContent.GetComponent<RectTransform>().rect.height * myNum / list.Count - 1.2952495f * list.Count);
            });

        }
    }
    public void GetReward(int rank)
    {
        // Ranks 1-20, 21-50, 51-200, 201-500 and 501-1000 set rankRewardNum 5 down to 1, set
        // rankRewardTime and add 10, 5, 3, 2 or 1 rPartFree. Rank 1001 or more adds 100 through
        // AddGam and one bPartFree without touching those fields; rank 0 or below grants nothing
        // but still shows the message.
        if(rank>= 1 && rank <= 20)
        {
            PlayerData.instance.cData.rankRewardNum = 5;
            PlayerData.instance.cData.timeList.rankRewardTime = 604800;
            PlayerData.instance.cData.rPartFree += 10;
        }
        else if (rank >= 21 && rank <= 50)
        {
            PlayerData.instance.cData.rankRewardNum = 4;
            PlayerData.instance.cData.timeList.rankRewardTime = 604800;
            PlayerData.instance.cData.rPartFree += 5;
        }
        else if (rank >= 51 && rank <= 200)
        {
            PlayerData.instance.cData.rankRewardNum = 3;
            PlayerData.instance.cData.timeList.rankRewardTime = 604800;
            PlayerData.instance.cData.rPartFree += 3;
        }
        else if (rank >= 201 && rank <= 500)
        {
            PlayerData.instance.cData.rankRewardNum = 2;
            PlayerData.instance.cData.timeList.rankRewardTime = 604800;
            PlayerData.instance.cData.rPartFree+=2;
        }
        else if (rank >= 501 && rank <= 1000)
        {
            PlayerData.instance.cData.rankRewardNum = 1;
            PlayerData.instance.cData.timeList.rankRewardTime = 604800;
            PlayerData.instance.cData.rPartFree ++;
        }
        else if (rank >= 1001)
        {
            PlayerData.instance.AddGam(100);
            PlayerData.instance.cData.bPartFree++;
        }
        PopupManager.instance.PopupMessage(string.Format(ScriptLocalization.Get("Script_056"), rank),false);
        PlayManager.instance.SetClickDamage(true);
    }


}
