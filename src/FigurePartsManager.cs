/*
 * Manages a set of figure parts, each with a level and a piece count stored in
 * PlayerData.instance.cData.parts, and shows them in a grid. A draw button takes its cost, then
 * GetPartsPiece adds random pieces to parts below level 10 and records each gain in tempGetValue.
 * The GetAnimation coroutine then fills a gauge and lists one result entry per part that gained
 * pieces. Each entry is dismissed at single or doubled yield, and when none remain ClosePopup
 * hides the windows and calls SetFigureParts, which levels parts up and redraws the grid, the draw
 * buttons and the completion percentage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class FigurePartsManager : MonoBehaviour {
  //Instance
  public static FigurePartsManager instance;
  //Figure Sprite
  public Sprite[] figureSprite;
  //Parts Sprite
  public Sprite[] partsSprite;
  /// <summary>
  /// Shown instead of partsSprite while a part is still at level 0; it is indexed by part number
  /// like the other sprite arrays.
  /// </summary>
  public Sprite[] grayPartsSprite;
  //Parts List
  public GameObject[] parts;
  //Get Button
  public GameObject freeGetButton;
  public GameObject gam100GetButton;
  public GameObject gam1000GetButton;
  //Get List
  public int[] tempGetValue;
  //Window
  public GameObject blackScreen;
  public GameObject shine;
  public GameObject getAnimationWindow;
  public Image getAnimationImage;
  public Image fillImage;
  public float fillValue;
  public GameObject getPartsWindow;
  public ScrollRect getPartsScrollRect;
  public GameObject[] getPartObject;
  public Text[] getText;
  public GameObject[] getImage;

  //Etc
  public Text maxPartText;

  private void Awake() {
    instance = this;
  }

  private void Start() {
    InitFigureParts();
  }

  public void InitFigureParts() {
    //조각 이미지 그레이 스케일 조각별로 적용.
    for(int a = 0; a < PlayerData.instance.cData.parts.Count; a++) {
      // Indexes parts, getPartObject and the sprite arrays by the same part number a, so each
      // array needs at least as many entries as cData.parts.
      parts[a].transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = partsSprite[a];
      //제조 윈도우 적용
      getPartObject[a].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = figureSprite[a];
      getPartObject[a].transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = partsSprite[a];
      getPartObject[a].transform.GetChild(0).GetChild(2).GetComponent<Text>().text = ScriptLocalization.Get("피규어_" + a) + " " + ScriptLocalization.Get("Script_069");
    }
  }

  public void SetFigureParts() {
    //파츠 레벨 재조정
    SetPartsLevel();
    //각 조각별 레벨, 게이지, 수치 적용함.
    for(int a = 0; a < PlayerData.instance.cData.parts.Count; a++) {
      // A part at level 0 has never been levelled, so it shows the gray sprite and its detail
      // button is disabled.
      if (PlayerData.instance.cData.parts[a].partLevel == 0) {
        parts[a].transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = grayPartsSprite[a];
        parts[a].transform.GetChild(0).GetComponent<Button>().interactable = false;
      }
      else {
        parts[a].transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = partsSprite[a];
        parts[a].transform.GetChild(0).GetComponent<Button>().interactable = true;
      }
      parts[a].transform.GetChild(0).GetChild(2).GetComponent<Text>().text = "+" + PlayerData.instance.cData.parts[a].partLevel.ToString();
      if(PlayerData.instance.cData.parts[a].partLevel == 10) {
        parts[a].transform.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 1;
        parts[a].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = ScriptLocalization.Get("Script_022");
      }
      else {
        // The gauge is pieces over 2^level, which is the number of pieces SetPartsLevel needs for
        // the next level. For example, level 3 with 5 pieces fills 5/8 = 0.625 and shows "5/8".
        parts[a].transform.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = (float)PlayerData.instance.cData.parts[a].partPiece / (float)System.Math.Pow(2, PlayerData.instance.cData.parts[a].partLevel);
        parts[a].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = string.Format("{0}/{1}", PlayerData.instance.cData.parts[a].partPiece, System.Math.Pow(2, PlayerData.instance.cData.parts[a].partLevel));
      }
    }

    // While free draws remain, the price icon is hidden and the count is shown. Otherwise the
    // price is shown: 50 and 500 are the amounts GetGam100 and GetGam1000 charge.
    if (PlayerData.instance.cData.bPartFree > 0) {
      getImage[0].SetActive(false);
      getText[0].text = ScriptLocalization.Get("Script_023") + " " + PlayerData.instance.cData.bPartFree + " " + ScriptLocalization.Get("Script_024");
    }
    else {
      getImage[0].SetActive(true);
      getText[0].text = "50";
    }

    if (PlayerData.instance.cData.rPartFree > 0) {
      getImage[1].SetActive(false);
      getText[1].text = ScriptLocalization.Get("Script_023") + " " + PlayerData.instance.cData.rPartFree + " " + ScriptLocalization.Get("Script_024");
    }
    else {
      getImage[1].SetActive(true);
      getText[1].text = "500";
    }
    //총 피규어 진행도 측정하기
    maxPartText.text = (MaxPartReturn() * 100 / 32).ToString() + "%";
  }

  /// <summary>
  /// Counts the parts whose level is exactly 10, checking only the first 32 entries.
  /// </summary>
  public int MaxPartReturn() {
    int answer = 0;
    for(int a = 0; a < 32; a ++) {
      if(PlayerData.instance.cData.parts[a].partLevel == 10) {
        answer++;
      }
    }
    return answer;
  }

  public void DetailPart(int num) {
    string temp = string.Empty;
    // Below level 10 the popup shows progress as pieces over 2^level. At level 10 or above it
    // shows the fixed Script_022 text instead.
    if (PlayerData.instance.cData.parts[num].partLevel < 10) {
      temp = string.Format(ScriptLocalization.Get("Script_073") + ": <color=#00FF02FF>{0}/{1}</color>", PlayerData.instance.cData.parts[num].partPiece, (int)System.Math.Pow(2, PlayerData.instance.cData.parts[num].partLevel));
    }
    else {
      temp = ScriptLocalization.Get("Script_022");
    }
    PopupManager.instance.popupWindow[(int) _UIData._Popup.PartDetail].transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = figureSprite[num];
    PopupManager.instance.popupWindow[(int) _UIData._Popup.PartDetail].transform.GetChild(0).GetChild(2).GetComponent<Image>().sprite = partsSprite[num];
    PopupManager.instance.popupWindow[(int) _UIData._Popup.PartDetail].transform.GetChild(0).GetChild(3).GetComponent<Text>().text = ScriptLocalization.Get("피규어_" + num) + ScriptLocalization.Get("Script_064") + "\n" + string.Format(ScriptLocalization.Get("Script_074") + ": <color=#FF0000FF>+{0}</color>", PlayerData.instance.cData.parts[num].partLevel) + "\n" + temp;
    PopupManager.instance.OpenPopup((int) _UIData._Popup.PartDetail);
  }

  //상점내 피규어 파츠 레벨 확인용, 업글량 체크
  int UpgradeCount() {
    int value = 0;
    for (int a = 0; a < 32; a ++) {
      value += PlayerData.instance.cData.parts[a].partLevel;
    }
    return value;
  }

  //상점내 피규어 파츠 레벨 확인용, 조각량 체크
  int PieceCount() {
    int value = 0;
    for (int a = 0; a < 32; a++) {
      value += PlayerData.instance.cData.parts[a].partPiece;
    }
    return value;
  }

  //각 피규어 조각별 레벨을 확인
  void SetPartsLevel() {
    //레벨업 했는지 여부
    while (true) {
      //조각이 필요조각수에 충족될경우
      int value = 0;
      for (int a = 0; a < 32; a ++) {
        if (PlayerData.instance.cData.parts[a].partPiece >= System.Math.Pow(2, PlayerData.instance.cData.parts[a].partLevel)) {
          value = PlayerData.instance.cData.parts[a].partPiece - (int)System.Math.Pow(2, PlayerData.instance.cData.parts[a].partLevel);
          PlayerData.instance.cData.parts[a].partLevel ++;
          PlayerData.instance.cData.parts[a].partPiece = value;
          value++;
        }
      }
      if(value == 0) {
        break;
      }
    }
  }

  //조각 얻기 리스트
  void GetPartsPiece(int min, int max, int count) {
    int partIndex = 0;
    int pieceCount = 0;
    for(int a = 0; a < count; a++) {
      // Reseeds Unity's global Random before each draw. Pieces are added after each draw, so
      // PieceCount changes and each of the 10 draws in GetGam1000 gets a different seed.
      Random.InitState(PlayerData.instance.cData.relicTable * (UpgradeCount() + 1) * (PieceCount() + 1));
      while (true) {
        // Picks parts again until one below level 10 comes up, so maxed parts never receive
        // pieces.
        partIndex = Random.Range(0, PlayerData.instance.cData.parts.Count);
        if (PlayerData.instance.cData.parts[partIndex].partLevel < 10) {
          break;
        }
      }
      // Random.Range with int arguments excludes the upper bound, hence max + 1, so the roll lies
      // in min..max inclusive.
      pieceCount = Random.Range(min, (max + 1));
      tempGetValue[partIndex] += pieceCount;
      PlayerData.instance.cData.parts[partIndex].partPiece += pieceCount;
    }
  }
  
  //파츠 팝업 리스트
  //1배로 획득
  public void GetPartPiece(int num) {
    // Pieces were already added in GetPartsPiece, so taking the single yield only hides this
    // entry.
    UIManager.instance.ButtonEffect(getPartObject[num].transform.GetChild(0).GetChild(4).gameObject);
    getPartObject[num].SetActive(false);
    // The ScrollRect is turned off and on again so the list refreshes after an entry is hidden.
    getPartsScrollRect.enabled = false;
    getPartsScrollRect.enabled = true;
    ClosePopup();
  }

  //100겜 사용해 2배로 획득
  public void GetPartPieceDouble(int num) {
    if (PlayerData.instance.MinusGam(100)) {
      UIManager.instance.ButtonEffect(getPartObject[num].transform.GetChild(0).GetChild(5).gameObject);
      // Adds the drawn amount a second time, giving double the pieces in total. If the gam payment
      // fails, the shop opens, the entry stays active, and ClosePopup leaves the window open.
      PlayerData.instance.cData.parts[num].partPiece += tempGetValue[num];
      getPartObject[num].SetActive(false);
      getPartsScrollRect.enabled = false;
      getPartsScrollRect.enabled = true;
    }
    else {
      PopupManager.instance.OpenPopup((int) _UIData._Popup.Shop);
      shine.SetActive(false);
    }
    ClosePopup();
  }

  //팝업이 닫힐경우 다음팝업이 켜지지 않았다면 윈도우를 접어줌.
  void ClosePopup() {
    //팝업창 유무 카운트,
    int count = 0;
    // The window closes only after every result entry has been dismissed. Parts level up in
    // SetFigureParts only at that point.
    for (int a = 0; a < PlayerData.instance.cData.parts.Count; a++) {
      if (getPartObject[a].activeSelf) {
        count++;
      }
    }
    if(count == 0) {
      //파츠 윈도우 닫기
      getPartsWindow.SetActive(false);
      //배경 가림막 닫기
      blackScreen.SetActive(false);
      //반짝임 비활성화
      shine.SetActive(false);
      //피규어스 상태 보기.
      SetFigureParts();
    }
  }

  //무료 보상으로 지급함.
  public void GetFree() {
    if(UpgradeCount() >= 320) {
      PopupManager.instance.PopupMessage(ScriptLocalization.Get("Script_057"), false);
      return;
    }
    //효과 적용함.
    UIManager.instance.ButtonEffect(freeGetButton);
    // Disables the free button right away. The free draw then waits on timeList.freeGetTime, which
    // is set to 21600 below.
    UIManager.instance.ButtonInteractable2(freeGetButton, freeGetButton.transform.GetChild(0).gameObject, false, new Color32(236, 100, 36, 255), new Color32(169, 47, 22, 255));
    //조각 0 초기화
    for (int a = 0; a < PlayerData.instance.cData.parts.Count; a++) {
      tempGetValue[a] = 0;
    }
    PlayerData.instance.cData.timeList.freeGetTime = 21600;
    GetPartsPiece(1, 3, 1);
    StartCoroutine(GetAnimation());
  }

  //100겜 보상으로 지급함.
  public void GetGam100() {
    if (UpgradeCount() >= 320) {
      PopupManager.instance.PopupMessage(ScriptLocalization.Get("Script_057"), false);
      return;
    }
    //남은 카운터가 있는지 검사 후 남은횟수가 없으면
    if (PlayerData.instance.cData.bPartFree > 0) {
      PlayerData.instance.cData.bPartFree--;
    }
    //겜이 충분하지 않는경우 팝업 띄움.
    else if (!PlayerData.instance.MinusGam(50)) {
      PopupManager.instance.OpenPopup((int) _UIData._Popup.Shop);
      return;
    }
    UIManager.instance.ButtonEffect(gam100GetButton);
    //조각 0 초기화
    for (int a = 0; a < PlayerData.instance.cData.parts.Count; a++) {
      tempGetValue[a] = 0;
    }
    GetPartsPiece(1, 5, 1);
    StartCoroutine(GetAnimation());
  }
  //1000겜 보상으로 지급함.
  public void GetGam1000() {
    if (UpgradeCount() >= 320) {
      PopupManager.instance.PopupMessage(ScriptLocalization.Get("Script_057"), false);
      return;
    }
    if (PlayerData.instance.cData.rPartFree > 0) {
      PlayerData.instance.cData.rPartFree--;
    }
    else if (!PlayerData.instance.MinusGam(500)) {
      PopupManager.instance.OpenPopup((int) _UIData._Popup.Shop);
      return;
    }
    UIManager.instance.ButtonEffect(gam1000GetButton);
    //조각 0 초기화
    for (int a = 0; a < PlayerData.instance.cData.parts.Count; a++) {
      tempGetValue[a] = 0;
    }
    // This draw runs 10 rolls of 3 to 7 pieces each. Several rolls can land on the same part, and
    // tempGetValue adds them up.
    GetPartsPiece(3, 7, 10);
    StartCoroutine(GetAnimation());
  }
  
  //창을 킴.
  IEnumerator GetAnimation() {
    //블랙 화면과 윈도우를 킴.
    blackScreen.SetActive(true);
    getAnimationWindow.SetActive(true);
    //시작될경우 애니메이션 재실행.
    getAnimationImage.GetComponent<AnimationSprite>().enabled = false;
    getAnimationImage.GetComponent<AnimationSprite>().enabled = true;
    //fillImage init
    fillImage.fillAmount = 0;
    //시간될경우 get윈도우 킴.
    while (fillImage.fillAmount < 1) {
      // The gauge grows by one third per second, so it fills after about three seconds before the
      // results appear.
      fillImage.fillAmount += 0.33333334f * Time.deltaTime;
      yield return null;
    }
    //출력 안되다가 id값에 해당되는 조각이 추가될경우 해당 조각을 추가해줌.
    for(int a = 0; a < PlayerData.instance.cData.parts.Count; a++) {
      //false했다가 true하고 false했다가 true해줘야 리프레시 되는것 같아, 스크롤 사각 되었다가 리프레시 시키면 정상작동함.
      getPartObject[a].SetActive(false);
      if (tempGetValue[a] > 0) {
        getPartObject[a].transform.GetChild(0).GetChild(3).GetComponent<Text>().text = string.Format(ScriptLocalization.Get("Script_065"), tempGetValue[a]);
        getPartObject[a].SetActive(true);
      }
    }
    getAnimationWindow.SetActive(false);
    getPartsWindow.SetActive(true);
    shine.SetActive(true);
  }
}
