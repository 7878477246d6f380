/*
 * Runs a five-slot hacking quest board and two sets of sixteen-piece puzzles. All progress lives
 * in PlayerData.instance.cData, and the UI is redrawn from it after each change. Each slot goes
 * from idle, to started with questTime counting down, to cleared; GetReward then pays out and
 * rerolls the slot, and a lock flag keeps a slot out of RefreshList. Company and hacker picks
 * reseed Unity's random generator from relicTable and the sumHacking counter, and each pick
 * advances that counter. Pieces earned from quests are spent in SetPuzzlePiece, and currentTab,
 * set by SelectTab, chooses customizing or figure data.
 */
using I2.Loc;
using ObraTix;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class HackingManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last HackingManager that woke, so each new instance replaces the
    /// previous one.
    /// </summary>
    public static HackingManager instance;

    /// <summary>
    /// Quest table indexed by questNum. GetCompany reads entries 0 to 19, so it needs at least
    /// twenty; each entry gives a roll chance, a reward type (0 gems, 1 customizing pieces, 2
    /// figure pieces) and a reward amount.
    /// </summary>
    public List<HackingQuest> list = new List<HackingQuest>();
    public List<puzzleData> customizingPuzzleData = new List<puzzleData>();
    public List<puzzleData> figurePuzzleData = new List<puzzleData>();

    /// <summary>
    /// The content array holds the customizing list at index 0 and the figure list at index 1;
    /// SelectTab swaps which one this scroll view drives.
    /// </summary>
    public ScrollRect scrollRect;
    public GameObject[] content;
    public Text cPieceText;
    public Text fPieceText;
    public GameObject figureTabButton;
    public GameObject customizingTabButton;

    public Image baseImage;
    /// <summary>
    /// One object per puzzle piece: its Image shows the piece once placed, and child 0 holds the
    /// Button used to place it.
    /// </summary>
    public GameObject[] pieceObj;
    /// <summary>
    /// Five slot objects whose children are addressed by index: 0 lock button, 1 company, 2 hacker,
    /// 3 reward, 4 start, 5 in progress with complete-now button, 6 claim reward, 8 timer text, 9
    /// progress gauge.
    /// </summary>
    public GameObject[] questObj;
    /// <summary>
    /// Index 0 is the locked icon and index 1 the unlocked icon.
    /// </summary>
    public Sprite[] lockSprite;
    public Sprite[] companySprite;
    public Sprite[] hackerSprite;
    public Sprite[] rewardSprite;
    public GameObject freeRefreshButton;
    public GameObject gameRefreshButton;
    public Toggle pushToggle;

    /// <summary>
    /// hackerChance gives roll weights for GetHacker, read at indices 0 to 4; hackerTime gives each
    /// hacker's full quest duration, indexed by hackerNum.
    /// </summary>
    public int[] hackerChance;
    public int[] hackerTime; //초
    /// <summary>
    /// Recomputed by SetHackingQuest: startCount counts started or cleared slots, and lockCount
    /// counts locked slots that are still idle. GamRefreshList reuses them for its price.
    /// </summary>
    public int startCount;
    public int lockCount;
    public int currentTab;
    public int currentNum;

    void Awake()
    {
        instance = this;
    }
    
    // Start is called before the first frame update
    void Start()
    {
        // SelectTab runs first so that currentTab is set before any puzzle call reads it.
        SelectTab(0);
        SetHackingQuest();
        SetPuzzleTab();

        pushToggle.isOn = PlayerData.instance.cData.isPush;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Balance simulation over num days. For each of the five slots it adds the durations of
    /// freshly rolled hackers until the total reaches 24, and tallies one company reward per roll.
    /// Every roll advances the saved sumHacking counter. Gems are averaged with integer division,
    /// so a num of zero throws, while the piece averages use float division.
    /// </summary>
    public void TestHacking(int num)
    {
        int gam = 0;
        int cPuzzle = 0;
        int fPuzzle = 0;
        for (int i = 0; i < num; i++)
        {
            int[] time = new int[5];
            for(int j = 0; j < 5; j++)
            {
                while (time[j] < 24)
                {
                    time[j] += hackerTime[GetHacker()];
                    int quest = GetCompany();
                    switch (list[quest].reward)
                    {
                        case 0:
                            gam += list[quest].rewardNum;
                            break;
                        case 1:
                            cPuzzle += list[quest].rewardNum;
                            break;
                        case 2:
                            fPuzzle += list[quest].rewardNum;
                            break;
                    }
                }
            }
        }
        Debug.Log("하루 평균 획득량");
        Debug.Log("다이아: " + gam / num);
        Debug.Log("커스텀 퍼즐: " + cPuzzle / (float)num);
        Debug.Log("피규어 퍼즐: " + fPuzzle / (float)num);
    }
    
    /// <summary>
    /// Redraws the puzzle popup for puzzle num on the current tab, then opens it. Pieces up to the
    /// player's maximum for that puzzle are drawn. A placed piece is shown with its button
    /// disabled, and a missing piece is hidden with its button enabled, so only empty spots can be
    /// tapped.
    /// </summary>
    public void OpenPuzzle(int num)
    {
        currentNum = num;
        if (currentTab == 0)
        {
            baseImage.sprite = customizingPuzzleData[currentNum].basePuzzle;
            for (int i = 0; i < PlayerData.instance.maxCustomizingPuzzle[currentNum]; i++)
            {
                pieceObj[i].GetComponent<Image>().sprite = customizingPuzzleData[currentNum].puzzlePiece[i];
                if (PlayerData.instance.cData.customizingPuzzle[currentNum].piece[i])
                {
                    pieceObj[i].GetComponent<Image>().enabled = true;
                    pieceObj[i].transform.GetChild(0).GetComponent<Button>().interactable = false;
                }
                else
                {
                    pieceObj[i].GetComponent<Image>().enabled = false;
                    pieceObj[i].transform.GetChild(0).GetComponent<Button>().interactable = true;
                }
            }
            // Child 0 of the puzzle popup is the completed marker shown over a finished puzzle.
            if (PlayerData.instance.cData.customizingPuzzle[currentNum].isComplete)
            {
                PopupManager.instance.popupWindow[(int) _UIData._Popup.Puzzle].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                PopupManager.instance.popupWindow[(int) _UIData._Popup.Puzzle].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        else if (currentTab == 1)
        {
            // Same drawing as the customizing branch, reading figure puzzle data and figure
            // progress.
            baseImage.sprite = figurePuzzleData[currentNum].basePuzzle;

            for (int i = 0; i < PlayerData.instance.maxFigurePuzzle[currentNum]; i++)
            {
                pieceObj[i].GetComponent<Image>().sprite = figurePuzzleData[currentNum].puzzlePiece[i];
                if (PlayerData.instance.cData.figurePuzzle[currentNum].piece[i])
                {
                    pieceObj[i].GetComponent<Image>().enabled = true;
                    pieceObj[i].transform.GetChild(0).GetComponent<Button>().interactable = false;
                }
                else
                {
                    pieceObj[i].GetComponent<Image>().enabled = false;
                    pieceObj[i].transform.GetChild(0).GetComponent<Button>().interactable = true;
                }
            }
            if (PlayerData.instance.cData.figurePuzzle[currentNum].isComplete)
            {
                PopupManager.instance.popupWindow[(int) _UIData._Popup.Puzzle].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                PopupManager.instance.popupWindow[(int) _UIData._Popup.Puzzle].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        PopupManager.instance.OpenPopup((int) _UIData._Popup.Puzzle);
    }

    /// <summary>
    /// Places piece num in the open puzzle, but only if that spot is empty and the player has at
    /// least one piece of the matching kind. Otherwise it does nothing, with no sound and no
    /// redraw.
    /// </summary>
    public void SetPuzzlePiece(int num)
    {
        int cleared = 0;
        if (currentTab == 0)
        {
            if (!PlayerData.instance.cData.customizingPuzzle[currentNum].piece[num] && PlayerData.instance.cData.cPiece>0)
            {
                SoundManager.instance.PlaySound(9);
                PlayerData.instance.cData.customizingPuzzle[currentNum].piece[num] = true;
                PlayerData.instance.cData.cPiece -= 1;
                pieceObj[num].transform.GetChild(0).GetComponent<Button>().interactable = false;
                pieceObj[num].transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 10, 1);
                // Completion counts a fixed sixteen pieces, so a puzzle is complete only when all
                // of indices 0 to 15 are placed.
                for (int i = 0; i < 16; i++)
                {
                    if (PlayerData.instance.cData.customizingPuzzle[currentNum].piece[i])
                    {
                        cleared += 1;
                    }
                }
                if (cleared==16)
                {
                    PlayerData.instance.cData.customizingPuzzle[currentNum].isComplete = true;
                    // Only customizing puzzles 0 to 5 unlock a customize item when finished:
                    // puzzle 2, for example, sets customize[10].isGet[6].
                    if (currentNum<6)
                    {
                        PlayerData.instance.cData.customize[8+currentNum].isGet[6] = true;
                    }
                    PopupManager.instance.PopupMessage(ScriptLocalization.Get("Script_058"), false);
                }
                // Redrawing after the flags change shows the completed marker, and SetPuzzleTab
                // updates the shown piece count.
                OpenPuzzle(currentNum);
                SetPuzzleTab();
            }
        }
        else if (currentTab == 1)
        {
            if (!PlayerData.instance.cData.figurePuzzle[currentNum].piece[num] && PlayerData.instance.cData.fPiece > 0)
            {
                SoundManager.instance.PlaySound(9);
                PlayerData.instance.cData.figurePuzzle[currentNum].piece[num] = true;
                PlayerData.instance.cData.fPiece -= 1;
                pieceObj[num].transform.GetChild(0).GetComponent<Button>().interactable = false;
                pieceObj[num].transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 10, 1);
                for (int i = 0; i < 16; i++)
                {
                    if (PlayerData.instance.cData.figurePuzzle[currentNum].piece[i])
                    {
                        cleared += 1;
                    }
                }
                if (cleared == 16)
                {
                    PlayerData.instance.cData.figurePuzzle[currentNum].isComplete = true;
                    PopupManager.instance.PopupMessage(ScriptLocalization.Get("Script_059"), false);
                }
                OpenPuzzle(currentNum);
                SetPuzzleTab();
            }
        }
    }

    IEnumerator SetPuzzleAnimation(int num)
    {
        yield return new WaitForSecondsRealtime(1.0f);
    }

    //보유 조각 갱신
    public void SetPuzzleTab()
    {
        // Shows the stock of both piece kinds, whichever tab is active.
        cPieceText.text = PlayerData.instance.cData.cPiece.ToString();
        fPieceText.text = PlayerData.instance.cData.fPiece.ToString();
    }

    public void SetPushToggle()
    {
        // Copies the toggle state into saved data; Start does the reverse when the scene opens.
        PlayerData.instance.cData.isPush = pushToggle.isOn;
    }


    //해킹 프로그램 텍스트 및 오브젝트 갱신
    public void SetHackingQuest()
    {
        // Redraws every slot from saved flags. SetQuestStatus runs first so that any slot whose
        // timer has reached zero is already marked cleared before the slots are drawn.
        SetPuzzleTab();
        SetQuestStatus();
        startCount = 0;
        lockCount = 0;
        for(int i=0; i<5; i++)
        {
            if (PlayerData.instance.cData.hackingQuestData[i].isStart)
            {
                startCount += 1;
                questObj[i].transform.GetChild(4).gameObject.SetActive(false);
                questObj[i].transform.GetChild(5).gameObject.SetActive(true);
                questObj[i].transform.GetChild(6).gameObject.SetActive(false);
                questObj[i].transform.GetChild(0).GetComponent<Button>().interactable = false;
                questObj[i].transform.GetChild(5).GetChild(2).GetComponent<Text>().text = ReturnCompleteGam(i).ToString();
            }
            else
            {
                // A cleared slot shows only the claim button, child 6. Its lock button stays as
                // last set, since only the idle branch re-enables it.
                if (PlayerData.instance.cData.hackingQuestData[i].isClear)
                {
                    startCount += 1;
                    questObj[i].transform.GetChild(4).gameObject.SetActive(false);
                    questObj[i].transform.GetChild(5).gameObject.SetActive(false);
                    questObj[i].transform.GetChild(6).gameObject.SetActive(true);
                }
                else
                {
                    questObj[i].transform.GetChild(4).gameObject.SetActive(true);
                    questObj[i].transform.GetChild(5).gameObject.SetActive(false);
                    questObj[i].transform.GetChild(6).gameObject.SetActive(false);
                    questObj[i].transform.GetChild(0).GetComponent<Button>().interactable = true;
                }
            }
            
            if (PlayerData.instance.cData.hackingQuestData[i].isLock)
            {
                if (!PlayerData.instance.cData.hackingQuestData[i].isStart && !PlayerData.instance.cData.hackingQuestData[i].isClear)
                {
                    // Locked slots that are running or cleared are counted by startCount, so skipping
                    // them here keeps each slot counted once in the price.
                    lockCount += 1;
                }
                questObj[i].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = lockSprite[0];
            }
            else
            {
                questObj[i].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = lockSprite[1];
            }
            questObj[i].transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = companySprite[PlayerData.instance.cData.hackingQuestData[i].questNum];
            questObj[i].transform.GetChild(2).GetChild(0).GetComponent<Image>().sprite = hackerSprite[PlayerData.instance.cData.hackingQuestData[i].hackerNum];
            questObj[i].transform.GetChild(3).GetChild(0).GetComponent<Image>().sprite = rewardSprite[list[PlayerData.instance.cData.hackingQuestData[i].questNum].reward];
            questObj[i].transform.GetChild(3).GetChild(2).GetComponent<TextMeshProUGUI>().text = list[PlayerData.instance.cData.hackingQuestData[i].questNum].rewardNum.ToString();

            // Refresh price is 200 gems plus 50 per started, cleared or locked-idle slot. For
            // example, one running slot and two locked idle slots give 200 + 3 * 50 = 350. The
            // text is rewritten on every loop pass, and the final pass holds the full count.
            gameRefreshButton.transform.GetChild(2).GetComponent<Text>().text = (200 + (lockCount + startCount) * 50).ToString();
        }
        //무료 갱신, 다이아 갱신 버튼
        if (startCount == 5 || lockCount == 5)
        {
            UIManager.instance.ButtonInteractable2(freeRefreshButton, freeRefreshButton.transform.GetChild(0).gameObject, false, new Color32(252, 193, 78, 255), new Color32(141, 94, 4, 255));
            UIManager.instance.ButtonInteractable2(gameRefreshButton, gameRefreshButton.transform.GetChild(0).gameObject, false, new Color32(126, 193, 42, 255), new Color32(52, 84, 11, 255));
        }
        else
        {
            // The free button is re-enabled only once its timer is zero; otherwise its current
            // state is left unchanged.
            if (PlayerData.instance.cData.timeList.freeRefreshTime == 0)
            {
                UIManager.instance.ButtonInteractable2(freeRefreshButton, freeRefreshButton.transform.GetChild(0).gameObject, true, new Color32(252, 193, 78, 255), new Color32(141, 94, 4, 255));
            }
            UIManager.instance.ButtonInteractable2(gameRefreshButton, gameRefreshButton.transform.GetChild(0).gameObject, true, new Color32(126, 193, 42, 255), new Color32(52, 84, 11, 255));
        }
    }

    //퀘스트 만료시간 및 게이지 갱신
    public void SetQuestStatus()
    {        
        for (int i = 0; i < 5; i++)
        {
            // questTime is in seconds and is shown as hours, minutes and seconds: 3725 becomes
            // 01:02:05.
            questObj[i].transform.GetChild(8).GetComponent<Text>().text = String.Format("{0:00}:{1:00}:{2:00}",
                PlayerData.instance.cData.hackingQuestData[i].questTime / 3600,
                (PlayerData.instance.cData.hackingQuestData[i].questTime % 3600) / 60,
                (PlayerData.instance.cData.hackingQuestData[i].questTime % 3600) % 60
                );
            if (PlayerData.instance.cData.hackingQuestData[i].isStart && !PlayerData.instance.cData.hackingQuestData[i].isClear)
            {
                // A started slot whose timer reached zero is switched to cleared. The nested
                // SetHackingQuest call runs this loop again, but the slot no longer matches this
                // branch, so the recursion stops.
                if (PlayerData.instance.cData.hackingQuestData[i].questTime == 0)
                {
                    PlayerData.instance.cData.hackingQuestData[i].isStart = false;
                    PlayerData.instance.cData.hackingQuestData[i].isClear = true;
                    questObj[i].transform.GetChild(9).GetChild(0).GetComponent<Image>().fillAmount = 0;
                    SetHackingQuest();
                }
                else
                {
                    // The gauge fills as time passes: a hacker time of 3600 with 900 seconds left
                    // gives (3600 - 900) / 3600 = 0.75.
                    questObj[i].transform.GetChild(9).GetChild(0).GetComponent<Image>().fillAmount =
                        (float)(hackerTime[PlayerData.instance.cData.hackingQuestData[i].hackerNum] - PlayerData.instance.cData.hackingQuestData[i].questTime) / (float)hackerTime[PlayerData.instance.cData.hackingQuestData[i].hackerNum];
                }
            }
            else if (PlayerData.instance.cData.hackingQuestData[i].isStart && PlayerData.instance.cData.hackingQuestData[i].isClear)
            {
                // Reached only when both isStart and isClear are set, which the methods shown
                // never leave together.
                questObj[i].transform.GetChild(9).GetChild(0).GetComponent<Image>().fillAmount = 1;
            }
            else 
            {
                questObj[i].transform.GetChild(9).GetChild(0).GetComponent<Image>().fillAmount = 0;
            }
        }
    }

    //완료에 필요한 캠 결정
    int ReturnCompleteGam(int num)
    {
        // Complete-now costs 0.011 gems per remaining second, rounded up: 3600 seconds cost 40
        // (ceil of 39.6), and 100 seconds cost 2.
        return (int)Mathf.Ceil(PlayerData.instance.cData.hackingQuestData[num].questTime * 0.011f);
    }

    /// <summary>
    /// Uses real time, so the one-second block still passes when Time.timeScale is zero.
    /// </summary>
    IEnumerator WaitReadyButton(Button button)
    {
        button.interactable = false;
        yield return new WaitForSecondsRealtime(1.0f);
        button.interactable = true;
    }

    //임무 시작
    public void StartHacking(int num)
    {
        // The complete-now button replaces the start button in the same slot, so it is blocked for
        // a second to stop a quick second tap from paying gems at once.
        StartCoroutine(WaitReadyButton(questObj[num].transform.GetChild(5).GetComponent<Button>()));
        SoundManager.instance.PlaySound(9);
        UIManager.instance.ButtonEffect(questObj[num].transform.GetChild(4).gameObject);

        // Starting also locks the slot, which keeps RefreshList from rerolling it and makes it
        // count in the refresh price.
        PlayerData.instance.cData.hackingQuestData[num].isLock = true;
        PlayerData.instance.cData.hackingQuestData[num].isStart = true;
        SetHackingQuest();
    }

    //완료 버튼
    public void GamComplete(int num)
    {
        // Finishing instantly only changes flags when MinusGam succeeds; otherwise the shop popup
        // opens and the slot stays as it was.
        if (PlayerData.instance.MinusGam(ReturnCompleteGam(num)))
        {
            SoundManager.instance.PlaySound(9);
            PlayerData.instance.cData.hackingQuestData[num].isStart = false;
            PlayerData.instance.cData.hackingQuestData[num].isClear = true;
            UIManager.instance.ButtonEffect(questObj[num].transform.GetChild(5).gameObject);
        }
        else
        {
            PopupManager.instance.OpenPopup((int) _UIData._Popup.Shop);
        }
        // Redraws in both cases, so the shown complete-now cost matches the current remaining
        // time.
        SetHackingQuest();
    }

    //임무 완료 및 보상 수령
    public void GetReward(int num)
    {
        // Pays the slot's reward by type. A type outside 0 to 2 pays nothing, but the slot is
        // still reset.
        switch (list[PlayerData.instance.cData.hackingQuestData[num].questNum].reward)
        {
            case 0:
                PlayerData.instance.AddGam(list[PlayerData.instance.cData.hackingQuestData[num].questNum].rewardNum);
                SoundManager.instance.PlaySound(5);
                break;
            case 1:
                PlayerData.instance.cData.cPiece += list[PlayerData.instance.cData.hackingQuestData[num].questNum].rewardNum;
                SetPuzzleTab();
                break;
            case 2:
                PlayerData.instance.cData.fPiece += list[PlayerData.instance.cData.hackingQuestData[num].questNum].rewardNum;
                SetPuzzleTab();
                break;
        }
        UIManager.instance.ButtonEffect(questObj[num].transform.GetChild(6).gameObject);
        // Resets the slot to idle and unlocked, with a new company and hacker. Its timer is
        // refilled to the new hacker's full duration, so the next start begins from zero progress.
        PlayerData.instance.cData.hackingQuestData[num].isLock = false;
        PlayerData.instance.cData.hackingQuestData[num].isClear = false;
        PlayerData.instance.cData.hackingQuestData[num].questNum = GetCompany();
        PlayerData.instance.cData.hackingQuestData[num].hackerNum = GetHacker();
        PlayerData.instance.cData.hackingQuestData[num].questTime = hackerTime[PlayerData.instance.cData.hackingQuestData[num].hackerNum];
        SetHackingQuest();
    }

    //퀘스트 무료 갱신
    public void FreeRefreshList()
    {
        SoundManager.instance.PlaySound(9);

        // 43200 seconds is shown as 12:00:00. The button is disabled at once, and SetHackingQuest
        // will not re-enable it while this value is nonzero.
        PlayerData.instance.cData.timeList.freeRefreshTime = 43200;
        freeRefreshButton.transform.GetChild(1).GetComponent<Text>().text =String.Format("{0:00}:{1:00}:{2:00}",
                PlayerData.instance.cData.timeList.freeRefreshTime / 3600,
                (PlayerData.instance.cData.timeList.freeRefreshTime % 3600) / 60,
                (PlayerData.instance.cData.timeList.freeRefreshTime % 3600) % 60
                );        
        UIManager.instance.ButtonInteractable2(freeRefreshButton, freeRefreshButton.transform.GetChild(0).gameObject, false, new Color32(252, 193, 78, 255), new Color32(141, 94, 4, 255));

        RefreshList();
    }

    //퀘스트 캠 갱신
    public void GamRefreshList()
    {
        // Charges the same price SetHackingQuest last displayed, since it reuses lockCount and
        // startCount from that redraw. If the player cannot pay, the shop opens and no slots
        // change.
        if (PlayerData.instance.MinusGam(200 + (lockCount + startCount) * 50))
        {
            SoundManager.instance.PlaySound(9);
            RefreshList();
        }
        else
        {
            PopupManager.instance.OpenPopup((int) _UIData._Popup.Shop);
        }
    }

    public void RefreshList()
    {
        // Rerolls only slots that are idle, not cleared and unlocked, and refills their timers.
        // Started, cleared and locked slots keep their quest.
        for (int i = 0; i < 5; i++)
        {
            if (!PlayerData.instance.cData.hackingQuestData[i].isStart && !PlayerData.instance.cData.hackingQuestData[i].isClear && !PlayerData.instance.cData.hackingQuestData[i].isLock)
            {
                PlayerData.instance.cData.hackingQuestData[i].questNum = GetCompany();
                PlayerData.instance.cData.hackingQuestData[i].hackerNum = GetHacker();
                questObj[i].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = lockSprite[1];
                PlayerData.instance.cData.hackingQuestData[i].questTime = hackerTime[PlayerData.instance.cData.hackingQuestData[i].hackerNum];
            }
        }
        
        SetHackingQuest();
    }

    //회사 랜덤 결정
    int GetCompany()
    {
        // Reseeding from relicTable times (1 + sumHacking) makes each pick depend only on saved
        // data. Incrementing sumHacking at the end gives the next call a new seed.
        UnityEngine.Random.InitState(PlayerData.instance.cData.relicTable * (1+PlayerData.instance.cData.sumHacking));
        int random = UnityEngine.Random.Range(1, 100 + 1);
        int start = 0;
        int end = 0;
        int returnNum = 0;
        // Each entry owns the range (sum of earlier chances, that sum plus its own chance]. With
        // chances 30 and 20, a roll of 45 falls in (30, 50] and picks entry 1. A roll that falls
        // past every range leaves the result at 0.
        for (int i = 0; i < 20; i++)
        {
            if (i != 0)
            {
                start += list[i - 1].chance;
            }
            end += list[i].chance;
            if (random > start && random <= end)
            {
                returnNum = i;
            }
        }
        PlayerData.instance.cData.sumHacking +=1;
        return returnNum;
    }

    //해커 랜덤 결정
    int GetHacker()
    {        
        // Same seeded weighted pick as GetCompany, over the five hackerChance weights. It also
        // advances sumHacking, so rolling a company and then a hacker uses two different seeds.
        UnityEngine.Random.InitState(PlayerData.instance.cData.relicTable *  (1 + PlayerData.instance.cData.sumHacking));
        int random = UnityEngine.Random.Range(1, 100 + 1);
        int start = 0;
        int end = 0;
        int returnNum = 0;
        for (int i = 0; i < 5; i++)
        {
            if (i != 0)
            {
                start += hackerChance[i - 1];
            }
            end += hackerChance[i];
            if (random > start && random <= end)
            {
                returnNum = i;
            }
        }
        PlayerData.instance.cData.sumHacking +=1;
        return returnNum;
    }

    //퀘스트 잠금
    public void LockQuest(int num)
    {
        SoundManager.instance.PlaySound(9);
        // Toggles the lock. An idle locked slot is skipped by RefreshList and adds 50 to the gem
        // refresh price.
        if (PlayerData.instance.cData.hackingQuestData[num].isLock)
        {
            PlayerData.instance.cData.hackingQuestData[num].isLock = false;
        }
        else
        {
            PlayerData.instance.cData.hackingQuestData[num].isLock = true;
        }

        SetHackingQuest();
    }

    public void SelectTab(int num)
    {
        // currentTab chooses which puzzle data OpenPuzzle and SetPuzzlePiece use. A value other
        // than 0 or 1 only changes currentTab and leaves the tab visuals as they were.
        currentTab = num;
        if (num==0)
        {
            // The selected tab's button is tinted (209, 255, 0), and the other is reset to white.
            figureTabButton.transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            customizingTabButton.transform.GetChild(0).GetComponent<Image>().color = new Color32(209, 255, 0, 255);
            scrollRect.content = content[num].GetComponent<RectTransform>();
            content[0].SetActive(true);
            content[1].SetActive(false);
        }
        else if (num == 1)
        {
            figureTabButton.transform.GetChild(0).GetComponent<Image>().color = new Color32(209, 255, 0, 255);
            customizingTabButton.transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            scrollRect.content = content[num].GetComponent<RectTransform>();
            content[0].SetActive(false);
            content[1].SetActive(true);
        }
    }
}
