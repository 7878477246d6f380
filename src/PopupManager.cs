/*
 * Runs the scene's popup windows from one static instance. On wake, a startup coroutine shows the
 * loading screen, briefly turns on each entry of popupWindow, hides them again and then resets the
 * open counter. OpenPopup fills in a window's content by its _UIData._Popup index and passes it to
 * PopupTwin, which shows it with an optional scale punch and adds one to openNum. ClosePopup, also
 * called on each Escape press, works through a fixed order of stacked-window cases, then closes
 * the highest-index active window, or opens the main screen when nothing is left to close.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake assigns the static instance without checking for another one, so if two copies exist, the
/// last to wake is the one other code reaches.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;

    [Header("로딩 팝업")] public GameObject loadingWindow;
    [Header("조인 팝업")] public GameObject joinWindow;
    [Header("해킹 팝업")] public GameObject hackingWindow;
    [Header("업데이트 팝업")] public GameObject updateWindow;
    [Header("네트워크 에러 팝업")] public GameObject networkWindow;
    [Header("구글 게임 서비스 로그인 창 팝업")] public GameObject googleGameWindow;
    [Header("서버 에러 팝업")] public GameObject serverErrorWindow;
    [Header("다른 창 클릭 못하게 하기")] public GameObject cantTouchWindow;

    /// <summary>
    /// Indexed by casting _UIData._Popup values to int, so the Inspector order must match that
    /// enum. ClosePopup's general path treats a higher index as the window lying on top.
    /// </summary>
    [Header("팝업")] public GameObject[] popupWindow;

    [Header("우편함 팝업_경고창")] public GameObject warningPopup;
    [Header("리뷰 창")] public GameObject reviewPopup;

    [Header("네트워크 기다리기")] public GameObject networkLoading;

    public Text warningText;
    public GameObject saveButton;
    public GameObject loadButton;

    /// <summary>
    /// Counts open popups: PopupTwin adds one on each call, ClosePopup paths take one off, and
    /// ClosePopupAll and the end of the loading coroutine set it back to zero.
    /// </summary>
    public int openNum;

    private void Awake()
    {
        // Other scripts and this class reach the popups through this field, so it must be set
        // before any caller's Start runs, which Awake provides.
        instance = this;
        Application.targetFrameRate = 60;
        DOTween.Init(null, null, null);
        // The coroutine uses realtime waits, so its timing ignores Time.timeScale.
        StartCoroutine(LoadingScreen());
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) ClosePopup();
    }

    public void CantTouch(bool active)
    {
        cantTouchWindow.SetActive(active);
    }

    public void NetworkLoading(bool active)
    {
        networkLoading.SetActive(active);
    }

    void OffLoading()
    {
        loadingWindow.SetActive(false);
    }

    IEnumerator LoadingScreen()
    {
        loadingWindow.SetActive(true);
        // Slides the loading screen's second child to local Y -267 over 2 seconds, then hides the
        // whole window 0.5 seconds later, about 2.5 seconds after start.
        loadingWindow.transform.GetChild(1).transform.DOLocalMoveY(-267, 2).OnComplete(() => { Invoke("OffLoading", .5f); });

        yield return new WaitForSecondsRealtime(.5f);

        SoundManager.instance.PlaySound((int) SoundManager.SOUND.START);

        for (int i = 0; i < popupWindow.Length; i++)
        {
            // Each window is switched on once without the scale tween. This also lets Unity run
            // first-activation callbacks for components on windows that start inactive. Every call
            // raises openNum, which is reset further down.
            PopupTwin(popupWindow[i].gameObject, dtween : false);
        }

        yield return new WaitForSecondsRealtime(1);

        // One second later all of them are hidden again, before the update and tamper checks can
        // open their own windows.
        for (int i = 0; i < popupWindow.Length; i++) popupWindow[i].SetActive(false);

        // The hacking window only opens when the player flag is set. Otherwise the time-reward
        // flag on the Firebase manager is cleared.
        FirebaseManager.instance.CheckUpdate();

        //루팅 해킹 체크
        if (PlayerData.instance.isHack)
            OpenHacking();
        else
            FirebaseManager.instance.TimeReward = false;

        yield return new WaitForSecondsRealtime(3);
        // Undoes the counts added by the PopupTwin calls above. Any window opened in the meantime,
        // such as the hacking one, is not counted after this.
        openNum = 0;
        SoundManager.instance.PlayMusic();
    }

    public void OpenGameServices()
    {
        // Shown without the scale tween.
        PopupTwin(googleGameWindow, dtween : false);
    }

    public void OpenUpdate()
    {
        PopupTwin(updateWindow);
    }

    public void OpenGamShop()
    {
        PopupTwin(popupWindow[(int) _UIData._Popup.Shop], dtween : false);
    }

    public void OpenHacking()
    {
        PopupTwin(hackingWindow);
    }

    public void OpenJoinUser()
    {
        PopupTwin(joinWindow);
    }

    public void PopupMessage(string text, bool mute = false)
    {
        if (mute == false)
            SoundManager.instance.PlaySound((int) SoundManager.SOUND.POPUP);
        // The message label must be the first grandchild of the Message window. mute only skips
        // the sound; the popup still opens.
        popupWindow[(int) _UIData._Popup.Message].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = text;
        PopupTwin(popupWindow[(int) _UIData._Popup.Message]);
    }

    /// <summary>
    /// Adds gam and unlocks the case and poster first, then shows the reward popup and saves. An
    /// openCase or openPoster of 0 or less unlocks nothing and hides that row.
    /// </summary>
    public void RewardPopup(int gam, int openCase, int openPoster)
    {
        PlayerData.instance.AddGam(gam);
        // The gam label sits at a fixed child path inside the Reward window, so reordering that
        // hierarchy breaks this lookup.
        popupWindow[(int) _UIData._Popup.Reward].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_025") + " " + gam;

        if (openCase > 0)
        {
            // Customize list 0 holds the cases. openCase is used directly as the index into isGet,
            // so it must be inside that array.
            PlayerData.instance.cData.customize[0].isGet[openCase] = true;
            popupWindow[(int) _UIData._Popup.Reward].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            popupWindow[(int) _UIData._Popup.Reward].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(false);
        }

        if (openPoster > 0)
        {
            // Customize list 13 holds the posters, and the same openPoster index picks the sprite
            // from CustomizeManager's list 13.
            PlayerData.instance.cData.customize[13].isGet[openPoster] = true;
            popupWindow[(int) _UIData._Popup.Reward].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.SetActive(true);
            // Only posters 1 and 2 set the sprite and caption here. Any other positive value shows
            // the poster row with whatever sprite and caption it held before.
            if (openPoster == 1)
            {
                popupWindow[(int) _UIData._Popup.Reward].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(1).GetComponent<Image>().sprite = CustomizeManager.instance.list[13].customize_sprite[openPoster];
                popupWindow[(int) _UIData._Popup.Reward].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(2).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_026");
            }
            else if (openPoster == 2)
            {
                popupWindow[(int) _UIData._Popup.Reward].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(1).GetComponent<Image>().sprite = CustomizeManager.instance.list[13].customize_sprite[openPoster];
                popupWindow[(int) _UIData._Popup.Reward].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(2).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_027");
            }
        }
        else
        {
            popupWindow[(int) _UIData._Popup.Reward].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.SetActive(false);
        }
        // Closing everything first sets openNum to 0, so after OpenPopup the Reward window is the
        // only counted popup, at 1.
        ClosePopupAll();
        OpenPopup((int) _UIData._Popup.Reward);
        PlayerData.instance.SaveData();
    }

    IEnumerator WaitButtonActive(GameObject button)
    {
        // Keeps the button locked for 3 real seconds after its window opens, whatever the time
        // scale is.
        button.GetComponent<Button>().interactable = false;
        yield return new WaitForSecondsRealtime(3);
        button.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Runs per-window setup for num, plays the popup sound and shows popupWindow[num]. Indices
    /// without a case open with the scale tween and no extra setup.
    /// </summary>
    public void OpenPopup(int num)
    {
        bool active = true;
        // Most full-screen windows below turn this off; the small dialogs keep the 1.1-to-1 scale
        // punch.
        bool dtween = true;
        //팝업 오픈
        switch (num)
        {
            //메인
            case (int) _UIData._Popup.Main:
                dtween = false;
                break;

            //그림판
            case (int) _UIData._Popup.Figure:
                dtween = false;
                FigureManager.instance.SetFigure();
                AdmobManager.instance.ShowInterstitial();
                // Several cases here pass false to SetCamera while their window is open.
                // ClosePopupAll and the single-close path of ClosePopup pass true again.
                UIManager.instance.SetCamera(false);

                break;

            //PC 설정창
            case (int) _UIData._Popup.PCOption:
                dtween = true;
                // Locks the fourth child of the PC option panel for 3 seconds through
                // WaitButtonActive.
                StartCoroutine(WaitButtonActive(popupWindow[(int) _UIData._Popup.PCOption].transform.GetChild(0).GetChild(3).gameObject));
                break;

            //퀘스트 보상 창
            case (int) _UIData._Popup.Quest:
                dtween = false;
                QuestManager.instance.SetQuest();
                AdmobManager.instance.ShowInterstitial();
                UIManager.instance.SetCamera(false);

                break;

            //유물 상점
            case (int) _UIData._Popup.Relic:
                dtween = false;
                RelicManager.instance.SetRelic();
                AdmobManager.instance.ShowInterstitial();
                UIManager.instance.SetCamera(false);

                break;

            //상점
            case (int) _UIData._Popup.Shop:
                ShopManager.instance.SelectTab(0);
                ShopManager.instance.SetShopUI();
                dtween = false;
                AdmobManager.instance.ShowInterstitial();
                UIManager.instance.SetCamera(false);

                break;

            //칭호
            case (int) _UIData._Popup.Honorific:
                dtween = false;
                AdmobManager.instance.ShowInterstitial();
                break;
            //INGAME CUSTOMIZE
            case (int) _UIData._Popup.Customize:
                dtween = false;
                CustomizeManager.instance.SetCase();
                CustomizeManager.instance.SelectTab(0);
                AdmobManager.instance.ShowInterstitial();
                UIManager.instance.SetCamera(false);
                break;

            //우편함 팝업
            case (int) _UIData._Popup.Mailbox:
                FirebaseManager.instance.LoadMailBox();
                // Opening the mailbox clears the first new-item icon; ClosePopup clears it too
                // when it closes the mailbox.
                UIManager.instance.NewIcon[0].SetActive(false);

                break;

            //출석체크
            case (int) _UIData._Popup.Attendance:
                break;

            //경고창
            case (int) _UIData._Popup.Warning:
                // The warning label starts empty each time; the caller fills it in after this
                // returns.
                warningText.text = string.Empty;
                break;

            case (int) _UIData._Popup.Coupon:
                FirebaseManager.instance.coupon.text = string.Empty;
                break;

            case (int) _UIData._Popup.DrawMode:
                dtween = false;
                AdmobManager.instance.ShowInterstitial();
                break;

            //고양이 보상
            case (int) _UIData._Popup.EventCat:
                // The three reward markers (children 3 to 5) are first greyed out with value 173,
                // then the one for this result is turned red.
                for (int i = 0; i < 3; i++) popupWindow[(int) _UIData._Popup.EventCat].transform.GetChild(0).GetChild(3 + i).GetChild(1).GetComponent<Image>().color = new Color32(173, 173, 173, 255);
                // catReward 2 marks child 5 and 1 marks child 4. Any other value marks child 3 and
                // shows a gold amount of BaseGold * 100 * gGold; for example, a base of 50 with
                // gGold 2 shows ShowCoin(10000).
                if (PlayManager.instance.catReward == 2)
                {
                    popupWindow[(int) _UIData._Popup.EventCat].transform.GetChild(0).GetChild(1).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_028");
                    popupWindow[(int) _UIData._Popup.EventCat].transform.GetChild(0).GetChild(5).GetChild(1).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                }
                else if (PlayManager.instance.catReward == 1)
                {
                    popupWindow[(int) _UIData._Popup.EventCat].transform.GetChild(0).GetChild(1).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_029");
                    popupWindow[(int) _UIData._Popup.EventCat].transform.GetChild(0).GetChild(4).GetChild(1).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                }
                else
                {
                    popupWindow[(int) _UIData._Popup.EventCat].transform.GetChild(0).GetChild(1).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_030") + " " +
                                                                                                                             UIManager.instance.ShowCoin(PlayManager.instance.BaseGold() * 100d *
                                                                                                                             PlayManager.instance.gGold) +
                                                                                                                             I2.Loc.ScriptLocalization.Get("Script_031");
                    popupWindow[(int) _UIData._Popup.EventCat].transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                }

                break;

            //배드 엔딩
            case (int) _UIData._Popup.GameOver:
                dtween = false;
                // Below level 500 only the message popup opens and the method returns, so the
                // sound and PopupTwin at the end are skipped for this window.
                if (PlayerData.instance.cData.mainLevel < 500)
                {
                    PopupMessage(I2.Loc.ScriptLocalization.Get("Script_060"));
                    return;
                }

                // The first child holds the summary with formatted gam and hammer totals, and the
                // second child is hidden while that summary shows.
                popupWindow[(int) _UIData._Popup.GameOver].transform.GetChild(0).gameObject.SetActive(true);
                popupWindow[(int) _UIData._Popup.GameOver].transform.GetChild(1).gameObject.SetActive(false);
                popupWindow[(int) _UIData._Popup.GameOver].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text =
                    string.Format(I2.Loc.ScriptLocalization.Get("Script_066"), PlayManager.instance.FormatGam());
                popupWindow[(int) _UIData._Popup.GameOver].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text =
                    string.Format(I2.Loc.ScriptLocalization.Get("Script_066"), UIManager.instance.ShowCoin(PlayManager.instance.FormatHammer()));
                break;

            //파츠상점
            case (int) _UIData._Popup.PartsShop:
                dtween = false;
                FigurePartsManager.instance.SetFigureParts();
                break;

            //광고 안보기 설정창
            case (int) _UIData._Popup.AdsOption:
                // The five grade markers are children 3 to 7 and start grey.
                for (int i = 0; i < 5; i++) popupWindow[(int) _UIData._Popup.AdsOption].transform.GetChild(0).GetChild(3 + i).GetChild(1).GetComponent<Image>().color = new Color32(173, 173, 173, 255);

                if (PlayerData.instance.cData.timeList.autoUpgradeTime > 0)
                {
                    popupWindow[(int) _UIData._Popup.AdsOption].transform.GetChild(0).GetChild(8).GetComponent<Button>().interactable = false;
                    // With an active auto-upgrade timer, the button at child 8 is locked and grade
                    // g lights child 3 + g - 1. For example, grade 1 lights child 3 and grade 5
                    // lights child 7, so autoGrade must be 1 to 5 here.
                    popupWindow[(int) _UIData._Popup.AdsOption].transform.GetChild(0).GetChild(3 + (int) PlayerData.instance.cData.autoGrade - 1).GetChild(1).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                }
                else
                {
                    popupWindow[(int) _UIData._Popup.AdsOption].transform.GetChild(0).GetChild(8).GetComponent<Button>().interactable = true;
                }
                break;

            //저장창
            case (int) _UIData._Popup.SaveWindow:
                // The save and load windows start a 3-second countdown on their button before it
                // can be pressed.
                StartCoroutine(ActiveSaveButton());
                break;

            case (int) _UIData._Popup.LoadWindow:
                StartCoroutine(ActiveLoadButton());
                break;

            case (int) _UIData._Popup.HackingQuest:
                dtween = false;
                HackingManager.instance.SetHackingQuest();
                break;

            case (int) _UIData._Popup.RankingWindow:
                dtween = false;
                break;
            case (int) _UIData._Popup.RankingReward:
                dtween = false;
                FirebaseManager.instance.SetRanking();
                break;

            case (int) _UIData._Popup.CheckMidEnd:
                dtween = false;
                // Uses the same level-500 gate and layout as GameOver, with its own message text.
                if (PlayerData.instance.cData.mainLevel < 500)
                {
                    PopupMessage(I2.Loc.ScriptLocalization.Get("Script_061"));
                    return;
                }

                Debug.Log("중간단계");
                popupWindow[(int) _UIData._Popup.CheckMidEnd].transform.GetChild(0).gameObject.SetActive(true);
                popupWindow[(int) _UIData._Popup.CheckMidEnd].transform.GetChild(1).gameObject.SetActive(false);
                popupWindow[(int) _UIData._Popup.CheckMidEnd].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text =
                    string.Format(I2.Loc.ScriptLocalization.Get("Script_066"), PlayManager.instance.FormatGam());
                popupWindow[(int) _UIData._Popup.CheckMidEnd].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text =
                    string.Format(I2.Loc.ScriptLocalization.Get("Script_066"), UIManager.instance.ShowCoin(PlayManager.instance.FormatHammer()));
                break;

            case (int) _UIData._Popup.AttendanceReward:
                dtween = false;
                // This window's own background Image is turned off while the SNS window is open
                // and turned back on otherwise.
                if (popupWindow[(int) _UIData._Popup.SNS].activeSelf)
                    popupWindow[(int) _UIData._Popup.AttendanceReward].GetComponent<Image>().enabled = false;
                else
                    popupWindow[(int) _UIData._Popup.AttendanceReward].GetComponent<Image>().enabled = true;
                break;
        }

        // The ranking window is the only one that opens silently.
        if (num != (int) _UIData._Popup.RankingWindow) SoundManager.instance.PlaySound((int) SoundManager.SOUND.POPUP);
        // active is never changed above, so this always shows the window.
        PopupTwin(popupWindow[num], active, dtween);
    }

    IEnumerator ActiveSaveButton()
    {
        saveButton.GetComponent<Button>().interactable = false;
        // Shows 3, 2, 1 on the button label one real second apart, then puts back the localized
        // caption and unlocks the button, 3 seconds in all.
        for (int i = 3; i > 0; i--)
        {
            saveButton.transform.GetChild(0).GetComponent<Text>().text = i.ToString();
            yield return new WaitForSecondsRealtime(1);
        }

        saveButton.transform.GetChild(0).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_032");
        saveButton.GetComponent<Button>().interactable = true;
    }

    IEnumerator ActiveLoadButton()
    {
        loadButton.GetComponent<Button>().interactable = false;
        for (int i = 3; i > 0; i--)
        {
            loadButton.transform.GetChild(0).GetComponent<Text>().text = i.ToString();
            yield return new WaitForSecondsRealtime(1);
        }

        loadButton.transform.GetChild(0).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_033");
        loadButton.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Hides only the popupWindow entries; the loading, join, hacking, update, network and Google
    /// windows are left as they are.
    /// </summary>
    public void ClosePopupAll()
    {
        for (int i = 0; i < popupWindow.Length; i++)
        {
            popupWindow[i].SetActive(false);
        }

        openNum = 0;
        UIManager.instance.SetCamera(true);
    }

    public void CloseReview()
    {
        reviewPopup.SetActive(false);
        // Sets the review flag on the player data, which RewardPopup and others persist through
        // SaveData.
        PlayerData.instance.cData.isReview = true;
    }

    /// <summary>
    /// Each check below returns as soon as it acts, so one call closes at most one layer. Their
    /// order sets which window counts as being on top.
    /// </summary>
    public void ClosePopup()
    {
        // The banner is hidden on every call, even when an early return below keeps everything
        // else open.
        AdmobManager.instance.HideBanner();
        if (reviewPopup.activeSelf) return;

        // Escape does nothing while the relic reward animation (child 1 of child 1) or the parts
        // animation window is showing.
        if (RelicManager.instance.GetRelicWindow.transform.GetChild(1).GetChild(1).gameObject.activeSelf) return;

        if (FigurePartsManager.instance.getAnimationWindow.activeSelf) return;

        //해킹 퀘스트 창 위에 상점이 열려 있으면
        if (popupWindow[(int) _UIData._Popup.Shop].activeSelf && popupWindow[(int) _UIData._Popup.HackingQuest].activeSelf)
        {
            // With the shop opened over the hacking quest, only the shop closes.
            popupWindow[(int) _UIData._Popup.Shop].SetActive(false);
            openNum--;
            return;
        }


        //메시지 팝업이 활성화 되면
        if (popupWindow[(int) _UIData._Popup.Message].activeSelf)
        {
            // The message popup is closed before anything under it.
            popupWindow[(int) _UIData._Popup.Message].SetActive(false);
            openNum--;
            return;
        }

        //파츠 획득 창 위에 상점이 열려 있으면
        if (FigurePartsManager.instance.getPartsWindow.activeSelf && popupWindow[(int) _UIData._Popup.Shop].activeSelf)
        {
            // Closing the shop over the parts-get window turns that window's shine object back on.
            // This path and the next leave openNum as it is.
            FigurePartsManager.instance.shine.SetActive(true);
            popupWindow[(int) _UIData._Popup.Shop].SetActive(false);
            return;
        }

        //파츠상점 위에 상점이 열려 있으면
        if (popupWindow[(int) _UIData._Popup.PartsShop].activeSelf && popupWindow[(int) _UIData._Popup.Shop].activeSelf)
        {
            popupWindow[(int) _UIData._Popup.Shop].SetActive(false);
            return;
        }

        // With the parts-get window alone, Escape is ignored.
        if (FigurePartsManager.instance.getPartsWindow.activeSelf) return;


        //요소들중 경고창문이 겹치면
        if (popupWindow[(int) _UIData._Popup.Mailbox].activeSelf || popupWindow[(int) _UIData._Popup.Message].activeSelf ||
            RelicManager.instance.GetRelicWindow.activeSelf || popupWindow[(int) _UIData._Popup.SNS].activeSelf)
        {
            // Inside the SNS window, the first open one of Coupon, Save, Load, Warning and
            // AttendanceReward closes, in that order. When none of them is open, SNS itself
            // closes.
            if (popupWindow[(int) _UIData._Popup.SNS].activeSelf)
            {
                if (popupWindow[(int) _UIData._Popup.Coupon].activeSelf)
                    popupWindow[(int) _UIData._Popup.Coupon].SetActive(false);
                else if (popupWindow[(int) _UIData._Popup.SaveWindow].activeSelf)
                    popupWindow[(int) _UIData._Popup.SaveWindow].SetActive(false);
                else if (popupWindow[(int) _UIData._Popup.LoadWindow].activeSelf)
                    popupWindow[(int) _UIData._Popup.LoadWindow].SetActive(false);
                else if (popupWindow[(int) _UIData._Popup.Warning].activeSelf)
                    popupWindow[(int) _UIData._Popup.Warning].SetActive(false);
                else if (popupWindow[(int) _UIData._Popup.AttendanceReward].activeSelf)
                    popupWindow[(int) _UIData._Popup.AttendanceReward].SetActive(false);
                else
                    popupWindow[(int) _UIData._Popup.SNS].SetActive(false);
            }
            // These three are hidden whichever of them matched, and the counter drops by one.
            popupWindow[(int) _UIData._Popup.Mailbox].SetActive(false);
            popupWindow[(int) _UIData._Popup.Message].SetActive(false);
            RelicManager.instance.GetRelicWindow.SetActive(false);
            openNum--;
            return;
        }


        //다른 창이 있는가
        int count = 0;

        // Searches from the highest index down and closes only the first active window, so count
        // ends as 0 or 1.
        for (int i = popupWindow.Length - 1; i >= 0; i--)
        {
            if (popupWindow[i].activeSelf)
            {
                if (i == (int) _UIData._Popup.Mailbox) UIManager.instance.NewIcon[0].SetActive(false);
                count++;
                popupWindow[i].gameObject.SetActive(false);
                break;
            }
        }

        // When no popup was closed but a standalone window such as loading, update or join is
        // showing, nothing happens.
        if (count == 0 && (joinWindow.activeSelf || loadingWindow.activeSelf || hackingWindow.activeSelf || updateWindow.activeSelf ||
            networkWindow.activeSelf || googleGameWindow.activeSelf))
            return;
        if (count == 0)
        {
            // With nothing open, Escape opens a base screen: the no-ads in-game shop index if
            // no-ads was bought, otherwise Main, and the banner comes back.
            if (PlayerData.instance.cData.shopInfo.noAds)
                OpenPopup((int) _UIData._Popup.ShopInGame_NoAds);
            else
                OpenPopup((int) _UIData._Popup.Main);
            AdmobManager.instance.ShowBanner();
        }
        else if (count == 1)
        {
            // Closing one popup also turns the camera back on through SetCamera(true).
            openNum--;
            UIManager.instance.SetCamera(true);
        }
        else
            openNum--;

        // Keeps the counter from going below zero on this path; the early returns above skip this
        // clamp.
        if (openNum < 0) openNum = 0;
    }

    /// <summary>
    /// Hides any warning popup first, counts the window in openNum even when active is false, then
    /// sets it active or inactive. With dtween, the first child scales to 1.1 over 0.1 seconds and
    /// back to 1 over another 0.1, so a tweened window needs at least one child.
    /// </summary>
    public void PopupTwin(GameObject window, bool active = true, bool dtween = true)
    {
        if (warningPopup.activeSelf) warningPopup.SetActive(false);
        openNum++;
        window.SetActive(active);
        if (dtween)
            window.transform.GetChild(0).DOScale(1.1f, .1f).OnComplete(() => { window.transform.GetChild(0).DOScale(1f, .1f); });
    }

    public void UpdateGame()
    {
        // Opens the store page in the browser and then ends the process in builds. In the editor
        // only the page opens.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.norrino.computer");
        if (!Application.isEditor)
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

    /// <summary>
    /// Ends the process outright in builds and does nothing in the editor.
    /// </summary>
    public void ForcedExitGame()
    {
        if (!Application.isEditor)
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }
}
