/*
 * Runs the customize popup, which shows owned and locked cosmetic items per tab, previews the
 * selected character or background, sells main-level and skill upgrades for coin, and unlocks or
 * equips items. Shared state lives in PlayerData.instance.cData (coin, gam, levels, per-tab isGet
 * and equip), and currentTab and currentNum hold the item picked on each tab. InitCase sets icons
 * and then runs SetCase, SelectTab, Select and EquipCustomize in that order. Each purchase or
 * unlock writes to cData and then calls SetCase to refresh labels and buttons, and Select or
 * SelectTab to rebuild the detail panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

/// <summary>
/// Awake stores the component in the static instance, so other callers reach it through
/// CustomizeManager.instance.
/// </summary>
public class CustomizeManager : MonoBehaviour
{
    public static CustomizeManager instance = null;
    public ScrollRect shopScroll;
    /// <summary>
    /// One entry per tab, indexed like cData.customize. Each entry's customize_obj,
    /// customize_sprite and customize_option are indexed by item number, and code here mixes those
    /// indices with isGet and equip without bounds checks.
    /// </summary>
    public List<CustomizeOptionList> list = new List<CustomizeOptionList>();
    /// <summary>
    /// tabButton[i] and tabRect[i] belong to the same tab. SelectTab loops over tabButton.Length
    /// and hides tabRect[i] too, so tabRect needs at least as many entries.
    /// </summary>
    public GameObject[] tabButton = null;
    public GameObject[] tabRect = null;
    public GameObject character = null;
    public GameObject background = null;
    /// <summary>
    /// Slot 0 shows tab 0's equipped item. For tabs above 7, tab i is drawn in slot i - 7, so tab 8
    /// uses slot 1. Tabs 1 to 7 get no slot.
    /// </summary>
    public Image[] equip_image = null;
    public GameObject Detail = null;
    public Text name_Text = null;
    public Text level_Text = null;
    public Text damage_Text = null;
    public Text cost_Text = null;
    public Text cost10_Text = null;
    public Text cost100_Text = null;
    public Text plusDamage_Text = null;
    public Text needQuest_Text = null;
    public Text option_Text = null;
    public GameObject levelUp_Button = null;
    public GameObject levelUp10_Button = null;
    public GameObject levelUp100_Button = null;
    public GameObject open_Button = null;
    public GameObject openGam_Button = null;
    public GameObject equip_Button = null;
    public GameObject format_Button = null;
    public GameObject skillButton = null;
    public GameObject[] menuObject = null;
    /// <summary>
    /// Per skill row, child 2 is the level text, child 3 the effect text, child 4 the level-up
    /// button (its child 2 shows the cost) and child 5 the duration and cooldown text.
    /// </summary>
    public GameObject[] skillObject = null;
    public GameObject equipSprite = null;
    public Text notice_Text = null;

    /// <summary>
    /// Tabs below 8 preview on the character and tabs from 8 up preview on the background. Tabs
    /// below 14 format the option text with skillValue, and tabs from 14 up use TotalBackFloor.
    /// </summary>
    public int currentTab = 0;
    /// <summary>
    /// Selected item per tab. Preview_Background reads entries 8 to 15, so the array needs at least
    /// 16 entries, and nothing here allocates it.
    /// </summary>
    public int[] currentNum;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(PreviewCharacter());
        // Started by its string name. Neither coroutine ever ends on its own.
        StartCoroutine("CheckUpgrade");
    }

    void Update()
    {
    }

    /// <summary>
    /// Every frame, turns the main level-up button and each skill button on once coin covers the
    /// cost. It never turns them off; SetCase does that. The interactable check keeps
    /// ButtonInteractable2 from running each frame on buttons that are already enabled.
    /// </summary>
    IEnumerator CheckUpgrade()
    {
        while(true)
        {
            if(PlayerData.instance.cData.coin >= PlayManager.instance.ComputerCost(1))
            {
                if(levelUp_Button.GetComponent<Button>().interactable == false)
                    UIManager.instance.ButtonInteractable2(levelUp_Button, levelUp_Button.transform.GetChild(0).gameObject, true, new Color32(76, 163, 191, 255), new Color32(35, 126, 154, 255));
            }

            // The skill count is fixed at 5 here, so skillObject needs at least five rows,
            // whatever cData.skill.Count is.
            for(int i = 0; i < 5; i++)
            {
                if(PlayerData.instance.cData.coin >= PlayManager.instance.SkillCost(i))
                {
                    if(skillObject[i].transform.GetChild(4).GetComponent<Button>().interactable == false)
                        UIManager.instance.ButtonInteractable2(skillObject[i].transform.GetChild(4).gameObject, skillObject[i].transform.GetChild(4).gameObject.transform.GetChild(0).gameObject, true, new Color32(243, 120, 40, 255), new Color32(146, 62, 6, 255));
                }
            }

            yield return null;
        }
    }
    
    /// <summary>
    /// Only tabs 0, 14 and 15 get their icon sprites assigned here, bounded by each tab's isGet
    /// count. After that the same refresh chain runs that the other actions use.
    /// </summary>
    public void InitCase()
    {
        for(int j = 0; j < PlayerData.instance.cData.customize[0].isGet.Count; j++)
        {
            list[0].customize_obj[j].transform.GetChild(0).GetComponent<Image>().sprite = list[0].customize_sprite[j];
        }
        for(int j = 0; j < PlayerData.instance.cData.customize[14].isGet.Count; j++)
        {
            list[14].customize_obj[j].transform.GetChild(0).GetComponent<Image>().sprite = list[14].customize_sprite[j];
        }
        for(int j = 0; j < PlayerData.instance.cData.customize[15].isGet.Count; j++)
        {
            list[15].customize_obj[j].transform.GetChild(0).GetComponent<Image>().sprite = list[15].customize_sprite[j];
        }

        SetCase();
        SelectTab(0);
        Select(0);
        EquipCustomize();
    }

    /// <summary>
    /// Switches between the two menu panels. The skill button's label and colour follow whichever
    /// panel is now hidden.
    /// </summary>
    public void SelectMenu()
    {
        if(menuObject[1].activeSelf)
        {
            menuObject[1].SetActive(false);
            menuObject[0].SetActive(true);
            skillButton.transform.GetChild(0).GetComponent<Text>().text = ScriptLocalization.Get("Script_011");
            skillButton.transform.GetComponent<Image>().color = new Color32(243, 120, 40, 255);
        }
        else
        {
            menuObject[1].SetActive(true);
            menuObject[0].SetActive(false);
            skillButton.transform.GetChild(0).GetComponent<Text>().text = ScriptLocalization.Get("Script_012");
            skillButton.transform.GetComponent<Image>().color = new Color32(41, 134, 244, 255);
        }
    }

    /// <summary>
    /// Finds the damage gain from one more main level. It raises mainLevel by 1, recomputes
    /// tapDamage, then lowers it and recomputes again. For example, 120 at level n+1 and 100 at
    /// level n return 20. The second SetClickDamage is what puts tapDamage back to the current
    /// level's value for later readers.
    /// </summary>
    private double PlusDamage()
    {
        double a = 0, b = 0;
        PlayerData.instance.cData.mainLevel += 1;
        PlayManager.instance.SetClickDamage(false);
        a = PlayManager.instance.tapDamage;
        PlayerData.instance.cData.mainLevel -= 1;
        PlayManager.instance.SetClickDamage(false);
        b = PlayManager.instance.tapDamage;
        return a - b;
    }
    
    /// <summary>
    /// Rebuilds every live label and button state from cData. Each level-up button is enabled only
    /// when coin covers that batch's ComputerCost. Owned icons are set to full alpha and others to
    /// 0.2. The skill rows are refreshed, and CheckOpenSprite runs last.
    /// </summary>
    public void SetCase()
    {
        level_Text.text = ScriptLocalization.Get("Script_013") + ": " + PlayerData.instance.cData.mainLevel;
        damage_Text.text = ScriptLocalization.Get("Script_014") + ": " + UIManager.instance.ShowCoin(PlayManager.instance.tapDamage);
        // damage_Text is written before this call, because PlusDamage briefly changes mainLevel
        // and tapDamage.
        plusDamage_Text.text = "+" + UIManager.instance.ShowCoin(PlusDamage());

        cost_Text.text = UIManager.instance.ShowCoin(PlayManager.instance.ComputerCost(1));
        cost10_Text.text = UIManager.instance.ShowCoin(PlayManager.instance.ComputerCost(10));
        cost100_Text.text = UIManager.instance.ShowCoin(PlayManager.instance.ComputerCost(100));

        if(PlayerData.instance.cData.coin >= PlayManager.instance.ComputerCost(1))
        {
            UIManager.instance.ButtonInteractable2(levelUp_Button, levelUp_Button.transform.GetChild(0).gameObject, true, new Color32(76, 163, 191, 255), new Color32(35, 126, 154, 255));
        }
        else
        {
            UIManager.instance.ButtonInteractable2(levelUp_Button, levelUp_Button.transform.GetChild(0).gameObject, false, new Color32(76, 163, 191, 255), new Color32(35, 126, 154, 255));
        }

        if(PlayerData.instance.cData.coin >= PlayManager.instance.ComputerCost(10))
        {
            UIManager.instance.ButtonInteractable2(levelUp10_Button, levelUp10_Button.transform.GetChild(0).gameObject, true, new Color32(25, 88, 150, 255), new Color32(88, 186, 255, 255));
        }
        else
        {
            UIManager.instance.ButtonInteractable2(levelUp10_Button, levelUp10_Button.transform.GetChild(0).gameObject, false, new Color32(25, 88, 150, 255), new Color32(88, 186, 255, 255));
        }

        if(PlayerData.instance.cData.coin >= PlayManager.instance.ComputerCost(100))
        {
            UIManager.instance.ButtonInteractable2(levelUp100_Button, levelUp100_Button.transform.GetChild(0).gameObject, true, new Color32(25, 88, 150, 255), new Color32(88, 186, 255, 255));
        }
        else
        {
            UIManager.instance.ButtonInteractable2(levelUp100_Button, levelUp100_Button.transform.GetChild(0).gameObject, false, new Color32(25, 88, 150, 255), new Color32(88, 186, 255, 255));
        }

        // The format button becomes interactable only once mainLevel reaches 500.
        if(PlayerData.instance.cData.mainLevel >= 500)
        {
            UIManager.instance.ButtonInteractable(format_Button, true, new Color32(243, 183, 41, 255));
        }
        else
        {
            UIManager.instance.ButtonInteractable(format_Button, false, new Color32(243, 183, 41, 255));
        }

        for(int i = 0; i < PlayerData.instance.cData.customize.Count; i++)
        {
            for(int j = 0; j < PlayerData.instance.cData.customize[i].isGet.Count; j++)
            {
                if(PlayerData.instance.cData.customize[i].isGet[j] == true)
                {
                    // A duration of 0 makes the DOTween fade apply at once instead of animating.
                    list[i].customize_obj[j].transform.GetChild(0).GetComponent<Image>().DOFade(1, 0);
                }
                else
                {
                    list[i].customize_obj[j].transform.GetChild(0).GetComponent<Image>().DOFade(0.2f, 0);
                }
            }
        }

        // Bounded by cData.skill.Count, so skillObject needs at least that many rows.
        for(int i = 0; i < PlayerData.instance.cData.skill.Count; i++)
        {
            skillObject[i].transform.GetChild(2).GetComponent<Text>().text = ScriptLocalization.Get("Script_013") + ": " + PlayerData.instance.cData.skill[i];
            skillObject[i].transform.GetChild(3).GetComponent<Text>().text = string.Format(ScriptLocalization.Get("스킬_" + i), PlayManager.instance.skillEffect[i]);
            // Durations are split with / 60 and % 60, so with whole-number values 90 shows as 1
            // and 30.
            skillObject[i].transform.GetChild(5).GetComponent<Text>().text = string.Format(ScriptLocalization.Get("Script_063"),
                PlayManager.instance.skillTime[i] / 60, PlayManager.instance.skillTime[i] % 60, PlayManager.instance.skillCoolTIme[i] / 60, PlayManager.instance.skillCoolTIme[i] % 60);
            skillObject[i].transform.GetChild(4).GetChild(2).GetComponent<Text>().text = UIManager.instance.ShowCoin(PlayManager.instance.SkillCost(i));
            
            if(PlayerData.instance.cData.coin >= PlayManager.instance.SkillCost(i))
            {
                UIManager.instance.ButtonInteractable2(skillObject[i].transform.GetChild(4).gameObject, skillObject[i].transform.GetChild(4).gameObject.transform.GetChild(0).gameObject, true, new Color32(243, 120, 40, 255), new Color32(146, 62, 6, 255));
            }
            else
            {
                UIManager.instance.ButtonInteractable2(skillObject[i].transform.GetChild(4).gameObject, skillObject[i].transform.GetChild(4).gameObject.transform.GetChild(0).gameObject, false, new Color32(243, 120, 40, 255), new Color32(146, 62, 6, 255));
            }
        }

        CheckOpenSprite();
    }

    /// <summary>
    /// Shows the marker child named "equip (1)" at index 2 on items whose quest is met but that are
    /// not owned yet, and hides it on all others. Items without a third child, or with a different
    /// name there, are left untouched. The inner loop runs to tabNum[i], so isGet and customize_obj
    /// need at least that many entries.
    /// </summary>
    void CheckOpenSprite()
    {
        for(int i = 0; i < PlayerData.instance.cData.customize.Count; i++)
        {
            for(int j = 0; j < PlayerData.instance.tabNum[i]; j++)
            {
                if(isQuestClear(j, i) == true && PlayerData.instance.cData.customize[i].isGet[j] == false)
                {
                    if(list[i].customize_obj[j].transform.childCount > 2)
                    {
                        if(list[i].customize_obj[j].transform.GetChild(2).name == "equip (1)")
                        {
                            list[i].customize_obj[j].transform.GetChild(2).gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    if(list[i].customize_obj[j].transform.childCount > 2)
                    {
                        if(list[i].customize_obj[j].transform.GetChild(2).name == "equip (1)")
                        {
                            list[i].customize_obj[j].transform.GetChild(2).gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares the counter that matches the item's quest kind against questValue with &gt;=. For
    /// example, 광고횟수 with questValue 5 and adsCount 5 returns true. A tab of -1 means currentTab.
    /// 없음 always passes. Kinds with no case here, such as 이벤트, 퍼즐 and 설날이벤트, return false.
    /// </summary>
    public bool isQuestClear(int num, int tab = -1)
    {
        bool isClear = false;
        if(tab == -1) tab = currentTab;

        switch(list[tab].customize_option[num].quest)
        {
        case CustomizeQuest.광고횟수:
            if(PlayerData.instance.cData.adsCount >= list[tab].customize_option[num].questValue)
            {
                isClear = true;
            }
            break;
        case CustomizeQuest.다이아:
            if(PlayerData.instance.cData.gam >= list[tab].customize_option[num].questValue)
            {
                isClear = true;
            }
            break;
        case CustomizeQuest.스테이지클리어:
            if(PlayerData.instance.cData.hStage >= list[tab].customize_option[num].questValue)
            {
                isClear = true;
            }
            break;
        case CustomizeQuest.포맷횟수:
            if(PlayerData.instance.cData.formatCount >= list[tab].customize_option[num].questValue)
            {
                isClear = true;
            }
            break;
        case CustomizeQuest.없음:
            isClear = true;
            break;
        }

        return isClear;
    }
    
    /// <summary>
    /// Sets currentTab first and reopens that tab's remembered item through Select. It then hides
    /// every tab panel and highlight, shows the chosen one, and moves equipSprite onto the equipped
    /// item, or hides it when that item is not owned.
    /// </summary>
    public void SelectTab(int num)
    {
        currentTab = num;
        Select(currentNum[num]);

        for(int i = 0; i < tabButton.Length; i++)
        {
            tabButton[i].transform.GetChild(1).gameObject.SetActive(false);
            tabRect[i].SetActive(false);
        }
        // Each tab has its own content rect, so the ScrollRect has to be pointed at it on every
        // switch.
        shopScroll.content = tabRect[num].GetComponent<RectTransform>();
        tabRect[num].SetActive(true);
        tabButton[num].transform.GetChild(1).gameObject.SetActive(true);

        if(currentTab < 8)
        {
            Preview_Character();
        }
        else
        {
            Preview_Background();
        }

        // Only shows the equipped marker when the equipped index is owned; equip is used
        // directly as an index into isGet and customize_obj.
        if(PlayerData.instance.cData.customize[num].isGet[PlayerData.instance.cData.customize[num].equip] == true)
        {
            equipSprite.SetActive(true);
            equipSprite.transform.SetParent(list[num].customize_obj[PlayerData.instance.cData.customize[num].equip].transform);
            // The offset is fixed relative to the new parent, so after reparenting the marker sits
            // in the same spot on any item.
            equipSprite.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.7f, -58.4f);
        }
        else
        {
            equipSprite.SetActive(false);
        }
    }

    public void Select(int num)
    {
        // Selecting an item with no quest only shows the equip button and hides the quest rows.
        // Those items also skip the ownership and affordability checks.
        currentNum[currentTab] = num;

        if(list[currentTab].customize_option[currentNum[currentTab]].quest == CustomizeQuest.없음)
        {
            equip_Button.SetActive(true);
            open_Button.SetActive(false);
            openGam_Button.SetActive(false);
            for(int i = 0; i < 6; i++)
                Detail.transform.GetChild(1 + i).gameObject.SetActive(false);
        }
        else
        {
            // Detail children 1 to 6 are shown only for items with a quest.
            for(int i = 0; i < 6; i++)
                Detail.transform.GetChild(1 + i).gameObject.SetActive(true);
            
            // For items with a quest: if owned, the equip button shows. If not owned, 다이아 items
            // show the gem-priced open button and other kinds show the plain one. In both cases
            // the button is interactable only when isQuestClear passes.
            if(PlayerData.instance.cData.customize[currentTab].isGet[num] == true)
            {
                equip_Button.SetActive(true);
                open_Button.SetActive(false);
                openGam_Button.SetActive(false);
            }
            else
            {
                if(list[currentTab].customize_option[num].quest == CustomizeQuest.다이아)
                {
                    equip_Button.SetActive(false);
                    open_Button.SetActive(false);
                    openGam_Button.SetActive(true);
                }
                else
                {
                    equip_Button.SetActive(false);
                    open_Button.SetActive(true);
                    openGam_Button.SetActive(false);
                }

                if(isQuestClear(num))
                {
                    UIManager.instance.ButtonInteractable(open_Button, true, new Color32(224, 63, 52, 255));
                    UIManager.instance.ButtonInteractable(openGam_Button, true, new Color32(224, 63, 52, 255));
                }
                else
                {
                    UIManager.instance.ButtonInteractable(open_Button, false, new Color32(224, 63, 52, 255));
                    UIManager.instance.ButtonInteractable(openGam_Button, false, new Color32(224, 63, 52, 255));
                }
            }
        }

        // Counter-based kinds add progress as " [current/required]", so adsCount 3 against
        // questValue 5 shows " [3/5]". Only 다이아 also writes its price onto openGam_Button's child
        // 2.
        switch(list[currentTab].customize_option[num].quest)
        {
            case CustomizeQuest.광고횟수:
                needQuest_Text.text = string.Format(ScriptLocalization.Get("조건_광고횟수"), list[currentTab].customize_option[num].questValue)
                    + string.Format(" [{0}/{1}]", PlayerData.instance.cData.adsCount, list[currentTab].customize_option[num].questValue);
                break;
            case CustomizeQuest.포맷횟수:
                needQuest_Text.text = string.Format(ScriptLocalization.Get("조건_포맷횟수"), list[currentTab].customize_option[num].questValue)
                    + string.Format(" [{0}/{1}]", PlayerData.instance.cData.formatCount, list[currentTab].customize_option[num].questValue);
                break;
            case CustomizeQuest.다이아:
                needQuest_Text.text = string.Format(ScriptLocalization.Get("조건_다이아"), list[currentTab].customize_option[num].questValue)
                    + string.Format(" [{0}/{1}]", PlayerData.instance.cData.gam, list[currentTab].customize_option[num].questValue);
                openGam_Button.transform.GetChild(2).GetComponent<Text>().text = list[currentTab].customize_option[num].questValue.ToString();
                break;
            case CustomizeQuest.스테이지클리어:
                needQuest_Text.text = string.Format(ScriptLocalization.Get("조건_스테이지클리어"), list[currentTab].customize_option[num].questValue)
                    + string.Format(" [{0}/{1}]", PlayerData.instance.cData.hStage, list[currentTab].customize_option[num].questValue);
                break;
            case CustomizeQuest.이벤트:
                needQuest_Text.text = ScriptLocalization.Get("조건_이벤트");
                break;
            case CustomizeQuest.퍼즐:
                needQuest_Text.text = ScriptLocalization.Get("Script_015");
                break;            
            case CustomizeQuest.없음:
                needQuest_Text.text = ScriptLocalization.Get("Script_016");
                break;
            case CustomizeQuest.설날이벤트:
                needQuest_Text.text = ScriptLocalization.Get("Script_017");
                break;
        }

        if(currentTab < 14)
        {
            notice_Text.text = ScriptLocalization.Get("Script_018");
            // The skill enum is matched by its name string, and the same name builds the
            // localization key.
            if(list[currentTab].customize_option[num].skill.ToString() == "없음")
            {
                option_Text.text = ScriptLocalization.Get("옵션_없음");
            }
            else
            {
                option_Text.text = string.Format(ScriptLocalization.Get("옵션_" + list[currentTab].customize_option[num].skill.ToString()), list[currentTab].customize_option[num].skillValue);
            }
        }
        else
        {
            notice_Text.text = ScriptLocalization.Get("Script_019");
            if(list[currentTab].customize_option[num].skill.ToString() == "없음")
            {
                option_Text.text = ScriptLocalization.Get("옵션_없음");
            }
            else
            {
                option_Text.text = string.Format(ScriptLocalization.Get("옵션_" + list[currentTab].customize_option[num].skill.ToString()), PlayManager.instance.TotalBackFloor());
            }
        }

        // Child 1 of each item is its selection highlight. All are turned off, then only the
        // chosen item's highlight is turned on.
        for(int i = 0; i < list[currentTab].customize_obj.Count; i++)
        {
            list[currentTab].customize_obj[i].transform.GetChild(1).gameObject.SetActive(false);
        }
        list[currentTab].customize_obj[num].transform.GetChild(1).gameObject.SetActive(true);

        if(currentTab < 8)
        {
            Preview_Character();
        }
        else
        {
            Preview_Background();
        }
    }

    /// <summary>
    /// Always shows tab 0's selected sprite, whichever tab below 8 is current.
    /// </summary>
    public void Preview_Character()
    {
        character.SetActive(true);
        background.SetActive(false);

        character.transform.GetChild(2).GetComponent<Image>().sprite = list[0].customize_sprite[currentNum[0]];
    }

    /// <summary>
    /// Layers tabs 8 to 13 onto background children 2 to 7, and hides a layer whose selected index
    /// is 0. Tabs 14 and 15 set the parent's children 1 and 0 in every case, index 0 included.
    /// </summary>
    public void Preview_Background()
    {
        character.SetActive(false);
        background.SetActive(true);

        for(int i = 0; i < 6; i++)
        {
            if(currentNum[8 + i] != 0)
            {
                background.transform.GetChild(2 + i).gameObject.SetActive(true);
                background.transform.GetChild(2 + i).GetComponent<Image>().sprite = list[8 + i].customize_sprite[currentNum[8 + i]];
            }
            else
            {
                background.transform.GetChild(2 + i).gameObject.SetActive(false);
            }
        }

        background.transform.parent.GetChild(1).GetComponent<Image>().sprite = list[14].customize_sprite[currentNum[14]];
        background.transform.parent.GetChild(0).GetComponent<Image>().sprite = list[15].customize_sprite[currentNum[15]];
    }

    /// <summary>
    /// Cycles four attack frames of the tab-0 selection: index currentNum[0] * 4 + frame, so item 2
    /// uses frames 8 to 11. WaitForSecondsRealtime ignores Time.timeScale, so the loop keeps
    /// running while the game is paused.
    /// </summary>
    IEnumerator PreviewCharacter()
    {
        int nowNum = 0;

        while(true)
        {
            character.transform.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Character.instance.AttackSprite[(currentNum[0] * 4) + nowNum];
            nowNum++;
            if(nowNum > 3) nowNum = 0;
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    /// <summary>
    /// A 다이아 item is granted only if MinusGam succeeds for questValue. Other kinds are granted
    /// directly, because whether the quest is met was decided earlier in Select through the open
    /// button's interactable state. SetCase and Select then refresh the panel in both cases.
    /// </summary>
    public void OpenCustomize()
    {
        if(list[currentTab].customize_option[currentNum[currentTab]].quest == CustomizeQuest.다이아)
        {
            if(PlayerData.instance.MinusGam(list[currentTab].customize_option[currentNum[currentTab]].questValue))
            {
                PlayerData.instance.cData.customize[currentTab].isGet[currentNum[currentTab]] = true;
                UIManager.instance.ButtonEffect(open_Button);
                UIManager.instance.ButtonEffect(openGam_Button);
            }
        }
        else
        {
            PlayerData.instance.cData.customize[currentTab].isGet[currentNum[currentTab]] = true;
            UIManager.instance.ButtonEffect(open_Button);
            UIManager.instance.ButtonEffect(openGam_Button);
        }

        SetCase();
        Select(currentNum[currentTab]);
    }

    public void EquipCustomize()
    {
        // The selection is saved as equipped only while the customize popup is open. Otherwise this
        // call only re-applies the saved equips, as InitCase does.
        if(PopupManager.instance.popupWindow[(int) _UIData._Popup.Customize].activeSelf)
        {
            PlayerData.instance.cData.customize[currentTab].equip = currentNum[currentTab];
        }
        UIManager.instance.ButtonEffect(equip_Button);
        for(int i = 0; i < PlayerData.instance.cData.customize.Count; i++)
        {
            if(i == 0)
            {
                // The equip value is used directly as the sprite index, so it must lie within
                // customize_sprite.
                equip_image[0].sprite = list[0].customize_sprite[PlayerData.instance.cData.customize[i].equip];
            }
            else if(i > 7)
            {
                // Tabs 8 to 13 hide their slot when equip is 0. Tabs from 14 up always show a
                // sprite, even at index 0.
                if(PlayerData.instance.cData.customize[i].equip != 0)
                {
                    equip_image[i - 7].gameObject.SetActive(true);
                    equip_image[i - 7].sprite = list[i].customize_sprite[PlayerData.instance.cData.customize[i].equip];
                }
                else if(i < 14)
                {
                    equip_image[i - 7].gameObject.SetActive(false);
                }
                else
                {
                    equip_image[i - 7].sprite = list[i].customize_sprite[PlayerData.instance.cData.customize[i].equip];
                }
            }
        }
        // Recomputes tapDamage after equips change. SelectTab then moves the equipped marker to
        // match.
        PlayManager.instance.SetClickDamage(true);
        SelectTab(currentTab);
    }

    /// <summary>
    /// MinusCoin gates the purchase. On success the skill level rises by 1, damage and UI are
    /// refreshed, and a sound plays. On failure nothing changes.
    /// </summary>
    public void SkillLevelUp(int num)
    {
        if(PlayerData.instance.MinusCoin(PlayManager.instance.SkillCost(num)))
        {
            UIManager.instance.ButtonEffect(skillObject[num].transform.GetChild(4).gameObject);
            PlayerData.instance.cData.skill[num]++;
            PlayManager.instance.SetClickDamage(true);
            SetCase();
            SoundManager.instance.PlaySound(3, 0.2f);
        }
    }

    /// <summary>
    /// The 10 and 100 buttons are shown for 1.5 s when coin, read before this purchase, covers
    /// their cost. A many value other than 1, 10 or 100 buys nothing but still refreshes damage and
    /// the UI. quest[8].value grows by the number of levels bought.
    /// </summary>
    public void LevelUp(int many)
    {
        if(PlayerData.instance.cData.coin >= PlayManager.instance.ComputerCost(10))
        {
            // StopCoroutine(string) stops only coroutines started by name, so a repeated tap
            // restarts the 1.5 s window instead of stacking timers.
            StopCoroutine("ShowButton10");
            StartCoroutine("ShowButton10");
        }
        if(PlayerData.instance.cData.coin >= PlayManager.instance.ComputerCost(100))
        {
            StopCoroutine("ShowButton100");
            StartCoroutine("ShowButton100");
        }

        if(many == 1)
        {
            if(PlayerData.instance.MinusCoin(PlayManager.instance.ComputerCost(1)))
            {
                UIManager.instance.ButtonEffect(levelUp_Button);
                PlayerData.instance.cData.mainLevel += 1;
                PlayerData.instance.cData.quest[8].value += 1;
                SoundManager.instance.PlaySound(3, 0.2f);
            }
        }
        else if(many == 10)
        {
            if(PlayerData.instance.MinusCoin(PlayManager.instance.ComputerCost(10)))
            {
                UIManager.instance.ButtonEffect(levelUp10_Button);
                PlayerData.instance.cData.mainLevel += 10;
                PlayerData.instance.cData.quest[8].value += 10;
                SoundManager.instance.PlaySound(3, 0.2f);
            }
        }
        else if(many == 100)
        {
            if(PlayerData.instance.MinusCoin(PlayManager.instance.ComputerCost(100)))
            {
                UIManager.instance.ButtonEffect(levelUp100_Button);
                PlayerData.instance.cData.mainLevel += 100;
                PlayerData.instance.cData.quest[8].value += 100;
                SoundManager.instance.PlaySound(3, 0.2f);
            }
        }
        PlayManager.instance.SetClickDamage(true);
        SetCase();
    }

    /// <summary>
    /// Shows the button for 1.5 s of real time, then hides it. This ignores Time.timeScale.
    /// </summary>
    IEnumerator ShowButton10()
    {
        levelUp10_Button.SetActive(true);
        yield return new WaitForSecondsRealtime(1.5f);
        levelUp10_Button.SetActive(false);
    }

    IEnumerator ShowButton100()
    {
        levelUp100_Button.SetActive(true);
        yield return new WaitForSecondsRealtime(1.5f);
        levelUp100_Button.SetActive(false);
    }
}
