/*
 * Manages relics stored as a per-index level list in the player's save data, where level 0 means
 * not owned: it prices buying and upgrading in hammers, redraws the relic list and buy button, and
 * runs the buy animation. GetRelic and UpgradeRelic spend hammers through PlayerData, change a
 * level, then call SetRelic so every row, price and button state is rebuilt from the save data.
 * RelicObject, list, Relic_Sprite and the save list are indexed in parallel, so entry i in each
 * refers to the same relic. Awake publishes the instance so other managers, such as SettingManager
 * after a language change, can call SetRelic.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class RelicManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; whichever instance wakes last becomes the shared one.
    /// </summary>
    public static RelicManager instance = null;

    public GameObject[] RelicObject;
    /// <summary>
    /// Per-relic tuning read by index: value and dValue are multiplied by the current level for
    /// display, and a maxLevel of 0 means no level cap.
    /// </summary>
    public List<Relic> list = new List<Relic>();
    public Sprite[] Relic_Sprite;

    /// <summary>
    /// GetRelicButton's child 0 is the price area with its text at child 1, and child 1 is the
    /// status label; SetRelic and GetRelic rely on this hierarchy.
    /// </summary>
    [Header("유물 그상 관리")]
    public GameObject GetRelicButton;
    [Space]
    public Image GetRelicImage;
    /// <summary>
    /// Index 0 is the resting frame and index 1 the alternate frame flashed during the buy
    /// animation.
    /// </summary>
    public Sprite[] GetRelicSprite;
    /// <summary>
    /// GetRelicWindow's child 1 holds the result text and icon; during the draw child 0 is hidden
    /// and child 1's second child shown, and the reverse once it ends.
    /// </summary>
    [Space]
    public GameObject GetRelicWindow;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Counts owned relics, those above level 0; both price methods and the buy-button state depend
    /// on it.
    /// </summary>
    public int RelicCount()
    {
        int a = 0;

        for (int i = 0; i < PlayerData.instance.cData.relic.Count; i++)
        {
            if (PlayerData.instance.cData.relic[i] > 0)
            {
                a++;
            }
        }

        return a;
    }

    /// <summary>
    /// 필요한 망치값
    /// </summary>
    /// <returns></returns>
    public double NeedHammer_Get()
    {
        // With n = owned + 1 the price is n * 1.35^n rounded; with 2 owned, 3 * 2.460375 = 7.38
        // gives 7, and with none owned 1.35 gives 1.
        return Math.Round(Math.Abs((RelicCount() + 1) * Math.Pow(1.35, RelicCount() + 1)));
    }
    public double NeedHammer_Upgrade(int num)
    {
        // Cost of the next level is the ceiling of 0.7 * (level + 1)^1.5; at level 3 that is 0.7 *
        // 8 = 5.6, charged as 6.
        return Math.Ceiling(0.7 * Math.Pow(PlayerData.instance.cData.relic[num] + 1, 1.5));
    }

    public void SetRelic()
    {
        // The buy price is written first and stays visible even when every relic is owned.
        GetRelicButton.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = UIManager.instance.ShowCoin(NeedHammer_Get());

        // Buying is offered only while some relic is still at level 0; otherwise the label changes
        // and the button stays disabled.
        if (RelicCount() < PlayerData.instance.cData.relic.Count)
        {
            GetRelicButton.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_034");
            if (PlayerData.instance.cData.hammer >= NeedHammer_Get())
            {
                UIManager.instance.ButtonInteractable2(GetRelicButton, GetRelicButton.transform.GetChild(0).gameObject, true, new Color32(239, 98, 68, 255), new Color32(153, 46, 29, 255));
            }
            else
            {
                UIManager.instance.ButtonInteractable2(GetRelicButton, GetRelicButton.transform.GetChild(0).gameObject, false, new Color32(239, 98, 68, 255), new Color32(153, 46, 29, 255));
            }
        }
        else
        {
            GetRelicButton.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_035");
            UIManager.instance.ButtonInteractable2(GetRelicButton, GetRelicButton.transform.GetChild(0).gameObject, false, new Color32(239, 98, 68, 255), new Color32(153, 46, 29, 255));
        }

        // Rows at level 0 are hidden; owned rows get name, level, scaled bonus values and upgrade
        // price.
        for (int i = 0; i < PlayerData.instance.cData.relic.Count; i++)
        {
            if (PlayerData.instance.cData.relic[i] > 0)
            {
                RelicObject[i].SetActive(true);

                RelicObject[i].transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "[" + I2.Loc.ScriptLocalization.Get("유물이름" + i) + "]";
                // dValue times level is formatted into the localized template; at level 4 with a
                // dValue of 0.5 the number shown is 2.
                RelicObject[i].transform.GetChild(0).GetChild(2).GetComponent<Text>().text = string.Format("Lv.{0}", PlayerData.instance.cData.relic[i]) + string.Format(" (" + I2.Loc.ScriptLocalization.Get("Script_067") + ")", list[i].dValue * PlayerData.instance.cData.relic[i]);
                RelicObject[i].transform.GetChild(0).GetChild(3).GetComponent<Text>().text = string.Format(I2.Loc.ScriptLocalization.Get("유물옵션" + i), list[i].value * PlayerData.instance.cData.relic[i]);

                RelicObject[i].transform.GetChild(0).GetChild(4).GetChild(2).GetComponent<Text>().text = UIManager.instance.ShowCoin(NeedHammer_Upgrade(i));

                // Upgrading stays open below maxLevel, or always when maxLevel is 0; at the cap
                // the label changes and the button is disabled.
                if (PlayerData.instance.cData.relic[i] < list[i].maxLevel || list[i].maxLevel == 0)
                {
                    RelicObject[i].transform.GetChild(0).GetChild(4).GetChild(3).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_021");

                    if (PlayerData.instance.cData.hammer >= NeedHammer_Upgrade(i))
                    {
                        UIManager.instance.ButtonInteractable2(RelicObject[i].transform.GetChild(0).GetChild(4).gameObject, RelicObject[i].transform.GetChild(0).GetChild(4).GetChild(0).gameObject, true, new Color32(44, 162, 219, 255), new Color32(12, 74, 115, 255));
                    }
                    else
                    {
                        UIManager.instance.ButtonInteractable2(RelicObject[i].transform.GetChild(0).GetChild(4).gameObject, RelicObject[i].transform.GetChild(0).GetChild(4).GetChild(0).gameObject, false, new Color32(44, 162, 219, 255), new Color32(12, 74, 115, 255));
                    }
                }
                else
                {
                    RelicObject[i].transform.GetChild(0).GetChild(4).GetChild(3).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_036");
                    UIManager.instance.ButtonInteractable2(RelicObject[i].transform.GetChild(0).GetChild(4).gameObject, RelicObject[i].transform.GetChild(0).GetChild(4).GetChild(0).gameObject, false, new Color32(44, 162, 219, 255), new Color32(12, 74, 115, 255));
                }
            }
            else
            {
                RelicObject[i].SetActive(false);
            }
        }

        // Toggling the fitter off and on makes the parent resize to the rows just shown or hidden.
        RelicObject[0].transform.parent.GetComponent<ContentSizeFitter>().enabled = false;
        RelicObject[0].transform.parent.GetComponent<ContentSizeFitter>().enabled = true;
    }

    /// <summary>
    /// 유물 낚기
    /// </summary>
    public void GetRelic()
    {
        // Counts relics under level 10; when there are none, a message is shown and no hammers are
        // spent.
        int a = 0;

        for (int i = 0; i < PlayerData.instance.cData.relic.Count; i++)
        {
            if (PlayerData.instance.cData.relic[i] < 10)
            {
                a++;
            }
        }

        if (a == 0)
        {
            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("유물메시지1"), false);
            return;
        }

        // MinusHammer both checks and deducts; only on success is the button switched off and the
        // draw started, and SetRelic at the end of the animation restores it.
        if (PlayerData.instance.MinusHammer(NeedHammer_Get()))
        {
            GetRelicButton.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_037");
            UIManager.instance.ButtonInteractable2(GetRelicButton, GetRelicButton.transform.GetChild(0).gameObject, false, new Color32(239, 98, 68, 255), new Color32(153, 46, 29, 255));
            StartCoroutine(GetRelicAnimation());
        }
    }

    IEnumerator GetRelicAnimation()
    {
        int relicNum = 0;
        // Seeding Unity's shared generator with relicTable times the owned count makes the draw
        // repeatable: the same seed gives the same sequence of indices, and with no relics owned
        // the seed is 0.
        UnityEngine.Random.InitState(PlayerData.instance.cData.relicTable * RelicCount());

        // Draws indices until one is at level 0 and sets it to 1, so the loop ends only once an
        // unowned relic is found.
        while (true)
        {
            relicNum = UnityEngine.Random.Range(0, PlayerData.instance.cData.relic.Count);

            if (PlayerData.instance.cData.relic[relicNum] == 0)
            {
                PlayerData.instance.cData.relic[relicNum] += 1;
                break;
            }
        }

        // The result is written into the window before the flashing starts; the window itself is
        // activated only after it.
        GetRelicWindow.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("유물이름" + relicNum) + " " + I2.Loc.ScriptLocalization.Get("획득") + "!!";
        GetRelicWindow.transform.GetChild(1).GetChild(0).GetChild(1).GetComponent<Image>().sprite = Relic_Sprite[relicNum];
        GetRelicWindow.transform.GetChild(0).gameObject.SetActive(false);
        GetRelicWindow.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);

        // Ten cycles of two 0.1 s real-time waits give about two seconds of flashing, with sound 4
        // each cycle, unaffected by Time.timeScale.
        for (int i = 0; i < 10; i++)
        {
            GetRelicImage.sprite = GetRelicSprite[0];
            yield return new WaitForSecondsRealtime(0.1f);
            GetRelicImage.sprite = GetRelicSprite[1];
            SoundManager.instance.PlaySound(4);
            yield return new WaitForSecondsRealtime(0.1f);
        }

        GetRelicImage.sprite = GetRelicSprite[0];
        GetRelicWindow.SetActive(true);
        GetRelicWindow.transform.GetChild(0).gameObject.SetActive(true);
        GetRelicWindow.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);

        // DOTween punch of the relic icon: strength 1.1 per axis, 1 second, 3 vibrations,
        // elasticity 1.
        GetRelicWindow.transform.GetChild(1).GetChild(0).GetChild(1).GetComponent<Image>().transform.DOPunchScale(new Vector3(1.1f, 1.1f, 1.1f), 1.0f, 3, 1.0f);

        // Redrawing after the level change shows the new row and prices by the larger count; click
        // damage is then recomputed.
        SetRelic();
        SoundManager.instance.PlaySound(3);
        PlayManager.instance.SetClickDamage(true);
    }

    /// <summary>
    /// The redraw and click-damage refresh run whether or not the hammers could be paid.
    /// </summary>
    public void UpgradeRelic(int num)
    {
        if (PlayerData.instance.MinusHammer(NeedHammer_Upgrade(num)))
        {
            PlayerData.instance.cData.relic[num] += 1;
            UIManager.instance.ButtonEffect(RelicObject[num].transform.GetChild(0).GetChild(4).gameObject);
        }

        SetRelic();
        PlayManager.instance.SetClickDamage(true);
    }
}
