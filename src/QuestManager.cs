/*
 * Shows each quest's progress from PlayerData.cData.quest against the thresholds and rewards in
 * list, pays claimed rewards and flags claimable quests. Each quest has five levels, level counts
 * claimed rewards, and entry i of quest, list and cData.quest describe the same quest. Reward pays
 * out, raises level and calls SetQuest to redraw, while CheckQuest polls every frame to show
 * newObject whenever any quest is claimable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QuestManager : MonoBehaviour
{
    public static QuestManager instance;
    /// <summary>
    /// Per-quest thresholds (value) and rewards (reward), indexed by level 0 to 4.
    /// </summary>
    public NeedQuest[] list;
    public GameObject[] quest;
    public GameObject newObject;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        SetQuest();
        StartCoroutine(CheckQuest());
    }
    void Update()
    {
    }
    public void SetQuest()
    {
        for (int i = 0; i < PlayerData.instance.cData.quest.Count; i++)
        {
            // Child 2 holds five level markers: all are reset to black, then the first level of
            // them turn white, so level 2 lights markers 0 and 1.
            for (int j = 0; j < 5; j++)
            {
                quest[i].transform.GetChild(2).GetChild(j).GetComponent<Image>().color = new Color32(0, 0, 0, 255);
            }
            for (int j = 0; j < PlayerData.instance.cData.quest[i].level; j++)
            {
                quest[i].transform.GetChild(2).GetChild(j).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
            // Below level 5 the row shows the reward and threshold for the next level; the claim
            // button is enabled once value reaches value[level].
            if (PlayerData.instance.cData.quest[i].level < 5)
            {
                quest[i].transform.GetChild(3).GetChild(2).GetComponent<Text>().text = list[i].reward[PlayerData.instance.cData.quest[i].level].ToString();
                quest[i].transform.GetChild(3).GetChild(3).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_008");
                // The division is done before the float cast.
                quest[i].transform.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = (float)(PlayerData.instance.cData.quest[i].value / list[i].value[PlayerData.instance.cData.quest[i].level]);
                quest[i].transform.GetChild(4).GetChild(1).GetComponent<Text>().text = UIManager.instance.ShowCoin(PlayerData.instance.cData.quest[i].value) + "/" + UIManager.instance.ShowCoin(list[i].value[PlayerData.instance.cData.quest[i].level]);

                if (PlayerData.instance.cData.quest[i].value >= list[i].value[PlayerData.instance.cData.quest[i].level])
                {
                    UIManager.instance.ButtonInteractable2(quest[i].transform.GetChild(3).gameObject,quest[i].transform.GetChild(3).GetChild(0).gameObject, true, new Color32(236, 100, 36, 255), new Color32(169, 47, 22, 255));
                }
                else
                {
                    UIManager.instance.ButtonInteractable2(quest[i].transform.GetChild(3).gameObject, quest[i].transform.GetChild(3).GetChild(0).gameObject, false, new Color32(236, 100, 36, 255), new Color32(169, 47, 22, 255));
                }

            }
            else
            {
                // At level 5 every reward is claimed: the row shows the last reward, an empty bar
                // and localized texts, with the button disabled.
                quest[i].transform.GetChild(3).GetChild(2).GetComponent<Text>().text = list[i].reward[4].ToString();
                quest[i].transform.GetChild(3).GetChild(3).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_009");
                quest[i].transform.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = 0;
                quest[i].transform.GetChild(4).GetChild(1).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_010");
                UIManager.instance.ButtonInteractable2(quest[i].transform.GetChild(3).gameObject, quest[i].transform.GetChild(3).GetChild(0).gameObject, false, new Color32(236, 100, 36, 255), new Color32(169, 47, 22, 255));
            }
        }
    }
    public void Reward(int num)
    {
        // Level 4 is the last claim, the one that moves the quest to 5, so the achievement for
        // this quest index is reported then.
        if (PlayerData.instance.cData.quest[num].level == 4)
        {
            GPGSManager.instance.SetAchivement(num);
        }
        SoundManager.instance.PlaySound(5, 1);
        UIManager.instance.ButtonEffect(quest[num].transform.GetChild(3).gameObject);
        // The reward is paid at the current level before the increment; nothing here checks the
        // threshold, so this relies on SetQuest leaving the button disabled until it is met.
        PlayerData.instance.AddGam(list[num].reward[PlayerData.instance.cData.quest[num].level]);
        PlayerData.instance.cData.quest[num].level++;
        SetQuest();
    }
    IEnumerator CheckQuest()
    {
        int count = 0;

        // Runs for the life of this component, recounting once per frame; a quest counts only
        // below level 5 with value at or above its threshold.
        while (true)
        {
            count = 0;
            for (int i = 0; i < PlayerData.instance.cData.quest.Count; i++)
            {
                if (PlayerData.instance.cData.quest[i].level < 5 && PlayerData.instance.cData.quest[i].value >= list[i].value[PlayerData.instance.cData.quest[i].level])
                {
                    count++;
                }
            }

            if (count == 0)
            {
                newObject.SetActive(false);
            }
            else
            {
                newObject.SetActive(true);
            }
            yield return null;
        }



    }
}
