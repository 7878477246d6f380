/*
 * Drives the figure upgrade panel. Each figure's level lives in PlayerData.instance.cData.upgrade,
 * and costs and damage come from PlayManager. Start builds every row with SetFigure, selects
 * figure 0, toggles the in-game figures and starts two per-frame coroutines: one turns on
 * affordable single-level buttons, the other drives the newObj marker. The LevelUp methods spend
 * coins through MinusCoin, raise the level, then rebuild the whole panel with SetFigure and
 * Select. Level 1000 is a boundary: at exactly 1000 the 10 and 100 buttons hide and the single
 * button changes label and color, and above 1000 the skill thresholds shift up by 1000.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class FigureManager : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so it is already set when any Start runs, including this component's own.
    /// </summary>
    public static FigureManager instance;

    public double[] partBaseCost;
    //부품 스킬
    public PartsSkill[] list;
    //부품 리스트
    public GameObject[] figureList;
    //부품 스킬 리스트
    public GameObject[] skillList;

    // Update is called once per frame
    void Update () {
	}

    /// <summary>
    /// One handle per figure, indexed like upgrade. It is kept so a repeated purchase can stop the
    /// running ShowButton10 first, which restarts the 1.5 s display instead of stacking two timers.
    /// </summary>
    public Coroutine[] tempCoroutine10;
    /// <summary>
    /// Same role as tempCoroutine10, for the ShowButton100 display of the 100-level button.
    /// </summary>
    public Coroutine[] tempCoroutine100;
    /// <summary>
    /// Indexed by figure and shown by InGameSet once that figure's level is above zero.
    /// </summary>
    public GameObject[] inGameFigure;
    /// <summary>
    /// Parent of a pool of effect images; UpgradeEffect borrows an inactive child and returns it
    /// after its fade.
    /// </summary>
    public GameObject upgradeEffect;

    /// <summary>
    /// Single marker driven by UpdateCheck, active when the first still-locked figure can be
    /// bought.
    /// </summary>
    public GameObject newObj;

    //스킬 발동 레벨
    public int[] skillNeedLevel;

    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        //정령 초기화
        tempCoroutine10 = new Coroutine[PlayerData.instance.cData.upgrade.Count];
        tempCoroutine100 = new Coroutine[PlayerData.instance.cData.upgrade.Count];

        // Every per-figure loop runs to upgrade.Count and indexes figureList, inGameFigure and the
        // coroutine arrays by the same index, so those arrays need at least that many entries.
        SetFigure();

        Select(0);

        InGameSet();

        StartCoroutine(UpdateCheck());
        // UpdateCheck is started by reference and CheckUpgrade by name; only the by-name one can
        // be stopped with StopCoroutine("CheckUpgrade").
        StartCoroutine("CheckUpgrade");
    }

    //돈으로 구매 가능한 결정에 버튼 띄우기
    IEnumerator CheckUpgrade() {
        while (true) {
            for (int a = 0; a < PlayerData.instance.cData.upgrade.Count; a++) {
                // This only ever enables. A button that is already interactable is skipped, and
                // turning buttons off when coins drop is left to SetFigure. At exactly level 1000
                // it uses the same orange colors SetFigure uses for that state.
                if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(a, 1) &&
                    !figureList[a].transform.GetChild(6).GetComponent<Button>().interactable) {
                    if (PlayerData.instance.cData.upgrade[a] == 1000) {
                        UIManager.instance.ButtonInteractable2(figureList[a].transform.GetChild(6).gameObject,
                            figureList[a].transform.GetChild(6).GetChild(0).gameObject,
                            true,
                            new Color32(242, 145, 36, 255),
                            new Color32(158, 67, 24, 255));
                    }
                    else {
                        UIManager.instance.ButtonInteractable2(figureList[a].transform.GetChild(6).gameObject,
                            figureList[a].transform.GetChild(6).GetChild(0).gameObject,
                            true,
                            new Color32(76, 163, 191, 255),
                            new Color32(35, 126, 154, 255));
                    }
                }
            }
            yield return null;
        }
    }

    //정령 해금
    IEnumerator UpdateCheck() {
        while (true) {
            // count ends as the index of the first figure still at level 0, because the scan stops
            // there. Example: levels 5, 3, 0, 7 give count 2, and the later 7 is never looked at.
            int count = 0;
            for (int a = 0; a < PlayerData.instance.cData.upgrade.Count; a++) {
                if (PlayerData.instance.cData.upgrade[a] > 0) {
                    count++;
                }
                else {
                    break;
                }
            }

            // With every figure unlocked, count would equal the list length and index past the
            // end, so it is clamped to the last figure.
            if (count == PlayerData.instance.cData.upgrade.Count) {
                count = PlayerData.instance.cData.upgrade.Count - 1;
            }

            if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(count, 1)) {
                // Figures 32 and 33 also need their puzzle, figurePuzzle[0] and [1], to be
                // complete before the marker shows, matching the a - 32 mapping in SetFigure.
                if (count == 32) {
                    if (PlayerData.instance.cData.figurePuzzle[0].isComplete) {
                        newObj.SetActive(true);
                    }
                    else {
                        newObj.SetActive(false);
                    }
                }
                else if (count == 33) {
                    if (PlayerData.instance.cData.figurePuzzle[1].isComplete) {
                        newObj.SetActive(true);
                    }
                    else {
                        newObj.SetActive(false);
                    }
                }
                else {
                    newObj.SetActive(true);
                }
            }
            else {
                newObj.SetActive(false);
            }
            yield return null;
        }
    }

    //인게임 정령 세팅
    public void InGameSet() {
        for (int a = 0; a < PlayerData.instance.cData.upgrade.Count; a++) {
            // Level 0 means locked; any positive level shows that figure in the game view.
            if (PlayerData.instance.cData.upgrade[a] > 0) {
                inGameFigure[a].SetActive(true);
            }
            else {
                inGameFigure[a].SetActive(false);
            }
        }
    }

    public void Select(int num) {
        int tempNum = 0;

        // Above 1000 the skill rows show a second set of thresholds, each 1000 higher; exactly
        // 1000 still uses the first set. Example: skillNeedLevel[a] = 50 and level 1200 give
        // tempNum 1, so the row reads LV.1050 and counts as reached because 1200 >= 1050.
        if (PlayerData.instance.cData.upgrade[num] > 1000) {
            tempNum = 1;
        }

        for (int a = 0; a < PlayerData.instance.cData.upgrade.Count; a++) {
            if (a == num) {
                // Child 7 is the selection highlight, and only the chosen row keeps it.
                figureList[a].transform.GetChild(7).gameObject.SetActive(true);
            }
            else {
                figureList[a].transform.GetChild(7).gameObject.SetActive(false);
            }
        }

        //숙련도 표시
        for (int a = 0; a < skillList.Length; a++) {
            skillList[a].transform.GetChild(1).GetComponent<Text>().text = string.Format("LV.{0}", skillNeedLevel[a] + tempNum * 1000);
            // The description is looked up by the skill's key and filled through string.Format.
            // The value only appears if the localized text has a {0} placeholder, and list[num]
            // needs at least skillList.Length details.
            skillList[a].transform.GetChild(2).GetComponent<Text>().text = string.Format(I2.Loc.ScriptLocalization.Get("옵션_" + list[num].partsSkillDetail[a].skill), list[num].partsSkillDetail[a].skillValue);
            // Child 0's first child marks the skill as reached, using the same shifted threshold
            // as the label above.
            if (PlayerData.instance.cData.upgrade[num] >= (skillNeedLevel[a] + tempNum * 1000)) {
                skillList[a].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
            else {
                skillList[a].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    public void SetFigure() {
        for (int a = 0; a < PlayerData.instance.cData.upgrade.Count; a++) {
            // Child 8 flags levels past 1000, the same condition that shifts skill thresholds in
            // Select.
            if (PlayerData.instance.cData.upgrade[a] > 1000) {
                figureList[a].transform.GetChild(8).gameObject.SetActive(true);
            }
            else {
                figureList[a].transform.GetChild(8).gameObject.SetActive(false);
            }

            if (a < 32) {
                figureList[a].transform.GetChild(1).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("피규어_" + a);

            }
            else {
                figureList[a].transform.GetChild(1).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("피규어_" + a);
            }
            figureList[a].transform.GetChild(2).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_013") + ": " + PlayerData.instance.cData.upgrade[a].ToString();
            figureList[a].transform.GetChild(3).GetComponent<Text>().text = "DPS: " + UIManager.instance.ShowCoin(PlayManager.instance.figureDamage[a]);

            // PlusDamage temporarily changes the level and recalculates damage, so this line also
            // makes PlayManager recompute damage twice for each figure on every SetFigure call.
            figureList[a].transform.GetChild(6).GetChild(4).GetComponent<Text>().text = "+" + UIManager.instance.ShowCoin(PlusDamage(a));
            // The 1, 10 and 100 level costs go to the buttons at children 6, 5 and 4, and the
            // affordability checks below use the same costs.
            figureList[a].transform.GetChild(6).GetChild(2).GetComponent<Text>().text = UIManager.instance.ShowCoin(PlayManager.instance.FigureCost(a, 1));
            figureList[a].transform.GetChild(5).GetChild(2).GetComponent<Text>().text = UIManager.instance.ShowCoin(PlayManager.instance.FigureCost(a, 10));
            figureList[a].transform.GetChild(4).GetChild(3).GetComponent<Text>().text = UIManager.instance.ShowCoin(PlayManager.instance.FigureCost(a, 100));

            //new아이콘
            figureList[a].transform.GetChild(9).gameObject.SetActive(false);

            //해금 가능한 피규어
            if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(a, 1)) {
                // The new icon, child 9, was hidden just above and shows again only for a figure
                // still at level 0 whose first level the player can afford.
                if (PlayerData.instance.cData.upgrade[a] == 0) {
                    figureList[a].transform.GetChild(9).gameObject.SetActive(true);
                }

                // At exactly 1000 the single-level button switches to the Script_020 label and
                // orange colors; every other level uses Script_021 and blue.
                if (PlayerData.instance.cData.upgrade[a] == 1000) {
                    figureList[a].transform.GetChild(6).GetChild(3).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_020");
                    UIManager.instance.ButtonInteractable2(figureList[a].transform.GetChild(6).gameObject,
                            figureList[a].transform.GetChild(6).GetChild(0).gameObject,
                            true,
                            new Color32(242, 145, 36, 255),
                            new Color32(158, 67, 24, 255));
                }
                else {
                    figureList[a].transform.GetChild(6).GetChild(3).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_021");
                    UIManager.instance.ButtonInteractable2(figureList[a].transform.GetChild(6).gameObject,
                            figureList[a].transform.GetChild(6).GetChild(0).gameObject,
                            true,
                            new Color32(76, 163, 191, 255),
                            new Color32(35, 126, 154, 255));
                }
            }
            else {
                // When the cost is out of reach the button is disabled, and the blue colors are
                // passed here even at level 1000.
                if (PlayerData.instance.cData.upgrade[a] == 1000) {
                    figureList[a].transform.GetChild(6).GetChild(3).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_020");
                    UIManager.instance.ButtonInteractable2(figureList[a].transform.GetChild(6).gameObject,
                        figureList[a].transform.GetChild(6).GetChild(0).gameObject,
                        false,
                            new Color32(76, 163, 191, 255),
                            new Color32(35, 126, 154, 255));
                }
                else {
                    figureList[a].transform.GetChild(6).GetChild(3).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_021");
                    UIManager.instance.ButtonInteractable2(figureList[a].transform.GetChild(6).gameObject,
                        figureList[a].transform.GetChild(6).GetChild(0).gameObject,
                        false,
                            new Color32(76, 163, 191, 255),
                            new Color32(35, 126, 154, 255));
                }
            }

            //해금 가능한 결정
            if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(a, 10)) {
                UIManager.instance.ButtonInteractable2(figureList[a].transform.GetChild(5).gameObject,
                    figureList[a].transform.GetChild(5).GetChild(0).gameObject,
                    true,
                    new Color32(25, 88, 150, 255),
                    new Color32(88, 186, 255, 255));
            }
            else {
                UIManager.instance.ButtonInteractable2(figureList[a].transform.GetChild(5).gameObject,
                    figureList[a].transform.GetChild(5).GetChild(0).gameObject,
                    false,
                    new Color32(25, 88, 150, 255),
                    new Color32(88, 186, 255, 255));
            }

            if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(a, 100)) {
                UIManager.instance.ButtonInteractable2(figureList[a].transform.GetChild(4).gameObject,
                    figureList[a].transform.GetChild(4).GetChild(1).gameObject,
                    true,
                    new Color32(25, 88, 150, 255),
                    new Color32(88, 186, 255, 255));
            }
            else {
                UIManager.instance.ButtonInteractable2(figureList[a].transform.GetChild(4).gameObject,
                    figureList[a].transform.GetChild(4).GetChild(1).gameObject,
                    false,
                    new Color32(25, 88, 150, 255),
                    new Color32(88, 186, 255, 255));
            }

            // At exactly 1000 the 10 and 100 buttons are hidden. LevelUp10 and LevelUp100 cap
            // their steps so the level lands on 1000 rather than skipping past it.
            if (PlayerData.instance.cData.upgrade[a] == 1000) {
                figureList[a].transform.GetChild(4).gameObject.SetActive(false);
                figureList[a].transform.GetChild(5).gameObject.SetActive(false);
            }
        }

        // A row shows only after the previous figure is unlocked, so rows appear one at a time.
        // The loop starts at 2, which leaves rows 0 and 1 untouched. Example: with upgrade[4] = 0,
        // row 5 is hidden.
        for (int a = 2; a < PlayerData.instance.cData.upgrade.Count; a++) {
            if(PlayerData.instance.cData.upgrade[a-1] == 0) {
                figureList[a].transform.parent.gameObject.SetActive(false);

            }
            else if(a < 32) {
                figureList[a].transform.parent.gameObject.SetActive(true);
                // Turning the parent's ContentSizeFitter off and on marks its layout for a
                // rebuild, so the list resizes after rows are shown or hidden.
                figureList[a].transform.parent.parent.GetComponent<ContentSizeFitter>().enabled = false;
                figureList[a].transform.parent.parent.GetComponent<ContentSizeFitter>().enabled = true;
            }
            else if(a >= 32) {
                // Figures from 32 on also need a completed puzzle: figure 32 maps to
                // figurePuzzle[0], 33 to [1], and so on.
                if (PlayerData.instance.cData.figurePuzzle[a-32].isComplete) {
                    figureList[a].transform.parent.gameObject.SetActive(true);
                    figureList[a].transform.parent.parent.GetComponent<ContentSizeFitter>().enabled = false;
                    figureList[a].transform.parent.parent.GetComponent<ContentSizeFitter>().enabled = true;
                }
                else {
                    figureList[a].transform.parent.gameObject.SetActive(false);
                    figureList[a].transform.parent.parent.GetComponent<ContentSizeFitter>().enabled = false;
                    figureList[a].transform.parent.parent.GetComponent<ContentSizeFitter>().enabled = true;
                }
            }
        }
    }

    //+몇 증가했는지
    double PlusDamage(int num) {
        double tempDouble = 0;
        double tempDouble2 = 0;

        // The gain is measured by raising the level by one, letting SetClickDamage recompute
        // figureDamage, and reading it. The level is then restored and damage recomputed again.
        // Both restore steps must run, or the level and damage stay one step high. Example: 120 at
        // level+1 and 100 at the current level return 20.
        PlayerData.instance.cData.upgrade[num]++;
        PlayManager.instance.SetClickDamage(false);

        tempDouble = PlayManager.instance.figureDamage[num];

        PlayerData.instance.cData.upgrade[num]--;
        PlayManager.instance.SetClickDamage(false);

        tempDouble2 = PlayManager.instance.figureDamage[num];

        return tempDouble - tempDouble2;
    }

    void UpgradeEffect(int num) {
        GameObject tempEffect = null;

        // Picks the first inactive pool child; effects still parented under a figure stay active
        // until their fade completes.
        for (int a = 0; a < upgradeEffect.transform.childCount; a++) {
            if (!upgradeEffect.transform.GetChild(a).gameObject.activeSelf) {
                tempEffect = upgradeEffect.transform.GetChild(a).gameObject;
                break;
            }
        }
        tempEffect.transform.SetParent(figureList[num].transform);

        tempEffect.SetActive(true);
        tempEffect.GetComponent<RectTransform>().anchoredPosition = new Vector2(-298.5f, 3.115021f);
        // A zero-duration fade snaps alpha to 1, so a reused effect starts fully opaque before
        // fading to half over one second.
        tempEffect.GetComponent<Image>().DOFade(1, 0);
        // The effect is reparented back to the pool and turned off only after the one-second fade,
        // so a child still under a figure is not found again until then.
        tempEffect.GetComponent<Image>().DOFade(0.5f, 1).OnComplete(() => {
            tempEffect.transform.SetParent(upgradeEffect.transform);
            tempEffect.SetActive(false);
        });
    }

    //1레벨 업
    public void LevelUp(int num) {
        // The 10 and 100 buttons flash for 1.5 s when coins cover their cost, checked before this
        // purchase. Any running display coroutine is stopped first, so repeated presses restart
        // the timer.
        if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(num, 10)) {
            if (tempCoroutine10[num] != null) {
                StopCoroutine(tempCoroutine10[num]);
            }
            tempCoroutine10[num] = StartCoroutine(ShowButton10(num));
        }
        if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(num, 100)) {
            if (tempCoroutine100[num] != null) {
                StopCoroutine(tempCoroutine100[num]);
            }
            tempCoroutine100[num] = StartCoroutine(ShowButton100(num));
        }

        // MinusCoin gates the purchase: level, quest counter, sound and effect change only when it
        // returns true. The refresh below runs either way.
        if (PlayerData.instance.MinusCoin(PlayManager.instance.FigureCost(num, 1))) {
            UIManager.instance.ButtonEffect(figureList[num].transform.GetChild(6).gameObject);
            //피규어 레벨 증가
            PlayerData.instance.cData.upgrade[num]++;
            // quest[9] grows by one per level bought, so the 10 and 100 variants add their whole
            // step.
            PlayerData.instance.cData.quest[9].value++;

            SoundManager.instance.PlaySound(3, 0.2f);

            UpgradeEffect(num);
        }
        // Damage is recalculated here, before SetFigure reads figureDamage for the DPS text.
        PlayManager.instance.SetClickDamage(true);

        SetFigure();
        Select(num);

        //정령 업그레이드 나오기
        InGameSet();
    }

    //10레벨 업
    public void LevelUp10(int num) {
        int tempInt = 10;

        int tempInt2 = 0;

        if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(num, 10)) {
            if (tempCoroutine10[num] != null) {
                StopCoroutine(tempCoroutine10[num]);
            }
            tempCoroutine10[num] = StartCoroutine(ShowButton10(num));
        }
        if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(num, 100)) {
            if (tempCoroutine100[num] != null) {
                StopCoroutine(tempCoroutine100[num]);
            }
            tempCoroutine100[num] = StartCoroutine(ShowButton100(num));
        }

        // Below 1000 the step is capped at the distance to 1000, so the level stops there.
        // Example: level 995 gives tempInt2 5, so 5 levels are priced and bought; at 1000 or above
        // the full 10 apply.
        if (PlayerData.instance.cData.upgrade[num] < 1000) {
            tempInt2 = 1000 - PlayerData.instance.cData.upgrade[num];
            if (tempInt2 < 10) {
                tempInt = tempInt2;
            }
        }

        // The cost is priced for the capped step, which may be less than 10.
        if (PlayerData.instance.MinusCoin(PlayManager.instance.FigureCost(num, tempInt))) {
            UIManager.instance.ButtonEffect(figureList[num].transform.GetChild(5).gameObject);
            //피규어 레벨 증가
            PlayerData.instance.cData.upgrade[num] += tempInt;
            PlayerData.instance.cData.quest[9].value += tempInt;
            UpgradeEffect(num);

            SoundManager.instance.PlaySound(3, 0.2f);
        }
        PlayManager.instance.SetClickDamage(true);

        SetFigure();
        Select(num);
    }

    //100레벨 업
    public void LevelUp100(int num) {
        int tempInt = 100;

        int tempInt2 = 0;

        if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(num, 10)) {
            if (tempCoroutine10[num] != null) {
                StopCoroutine(tempCoroutine10[num]);
            }
            tempCoroutine10[num] = StartCoroutine(ShowButton10(num));
        }
        if (PlayerData.instance.cData.coin >= PlayManager.instance.FigureCost(num, 100)) {
            if (tempCoroutine100[num] != null) {
                StopCoroutine(tempCoroutine100[num]);
            }
            tempCoroutine100[num] = StartCoroutine(ShowButton100(num));
        }

        // Same cap as LevelUp10 with a step of 100. Example: level 950 buys 50 levels and lands
        // exactly on 1000.
        if (PlayerData.instance.cData.upgrade[num] < 1000) {
            tempInt2 = 1000 - PlayerData.instance.cData.upgrade[num];
            if (tempInt2 < 100) {
                tempInt = tempInt2;
            }
        }

        if (PlayerData.instance.MinusCoin(PlayManager.instance.FigureCost(num, tempInt))) {
            UIManager.instance.ButtonEffect(figureList[num].transform.GetChild(4).gameObject);
            //피규어 레벨 증가
            PlayerData.instance.cData.upgrade[num] += tempInt;
            PlayerData.instance.cData.quest[9].value += tempInt;

            UpgradeEffect(num);
            SoundManager.instance.PlaySound(3, 0.2f);
        }
        PlayManager.instance.SetClickDamage(true);

        SetFigure();
        Select(num);
    }

    IEnumerator ShowButton10(int num) {
        // StartCoroutine runs this body up to the first yield at once, so the level check sees the
        // level from before the caller's purchase. WaitForSecondsRealtime keeps the 1.5 s
        // independent of Time.timeScale.
        if (PlayerData.instance.cData.upgrade[num] != 1000) {
            figureList[num].transform.GetChild(5).gameObject.SetActive(true);
            yield return new WaitForSecondsRealtime(1.5f);
            figureList[num].transform.GetChild(5).gameObject.SetActive(false);
        }
    }
    IEnumerator ShowButton100(int num) {
        // Same as ShowButton10, for the 100-level button at child 4.
        if (PlayerData.instance.cData.upgrade[num] != 1000) {
            figureList[num].transform.GetChild(4).gameObject.SetActive(true);
            yield return new WaitForSecondsRealtime(1.5f);
            figureList[num].transform.GetChild(4).gameObject.SetActive(false);
        }
    }

    //1초마다 정령들이 공격
    IEnumerator FigureAttack() {
        float tempTime = 0;

        while (true) {
            float minusTIme = 0;
            // Once skill3Time exceeds the third skill's cool time, the attack interval drops from
            // 1 s to 0.75 s.
            if (PlayerData.instance.cData.timeList.skill3Time > PlayManager.instance.skillCoolTIme[2]) {
                minusTIme = 0.25f;
            }
            tempTime += Time.deltaTime;
            // tempTime resets to 0 rather than subtracting the interval, so any overshoot from a
            // long frame is dropped. Example: at 60 frames per second a hit lands after about 60
            // frames, or about 45 with the shorter interval.
            if (tempTime >= (1 - minusTIme)) {
                BitGolem.instance.Hit(PlayManager.instance.figuresDamage, 0);

                tempTime = 0;
            }

            // The skill text refresh runs every frame, not only on hits.
            UIManager.instance.SkillTextRefresh();

            yield return null;
        }
    }
}
