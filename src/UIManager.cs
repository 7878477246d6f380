using System;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the wallet, stage, kill count, damage and skill timers, and the shared button states.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    [Header("상단 정보")]
    public Text coinText;
    public Text gamText;
    public Text hammerText;
    public Text stageText;
    public Text monCountText;
    public Text tapDamageText;
    public Text figureDamageText;

    public GameObject MonCount;
    public GameObject TimeBar; // child 1 holds the boss timer text
    public GameObject BossBattle;
    public GameObject[] skill_ButtonEffect;
    public GameObject[] NewIcon; // 0: mailbox
    public Text[] skillTimeText;

    [Header("게임 화면")]
    public GameObject gameCamera;
    public Image areaImage;
    public Sprite[] areaSprite;

    static readonly string[] units = { "", "K", "M", "B", "T" };

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Short form with a unit every three digits: K, M, B, T, then aa, ab … zz. 1234 gives 1.23K.
    /// </summary>
    public string ShowCoin(double value)
    {
        if (double.IsNaN(value)) return "0";
        if (double.IsInfinity(value)) return value > 0 ? "∞" : "-∞";
        if (value < 0) return "-" + ShowCoin(-value);
        if (value < 1000) return Math.Floor(value).ToString(CultureInfo.InvariantCulture);

        int group = (int)Math.Floor(Math.Log10(value) / 3);
        if (value / Math.Pow(1000, group) >= 1000) group++;
        double mantissa = Math.Floor(Math.Round(value / Math.Pow(1000, group) * 100, 6)) / 100;
        string unit = group < units.Length ? units[group]
            : string.Concat((char)('a' + (group - units.Length) / 26), (char)('a' + (group - units.Length) % 26));
        return mantissa.ToString("0.##", CultureInfo.InvariantCulture) + unit;
    }

    /// <summary>
    /// Refreshes the wallet, stage and kill count; with all, the damage figures too (the wallet
    /// calls pass false, as only the amounts changed).
    /// </summary>
    public void InitCharacterInfo(bool all = true)
    {
        CharData cData = PlayerData.instance.cData;
        coinText.text = ShowCoin(cData.coin);
        gamText.text = ShowCoin(cData.gam);
        hammerText.text = ShowCoin(cData.hammer);
        stageText.text = "STAGE " + cData.stage;
        monCountText.text = BitGolem.instance.monCount + "/" + (10 - PlayManager.instance.minusMonCount);

        if (all)
        {
            tapDamageText.text = ShowCoin(PlayManager.instance.tapDamage);
            figureDamageText.text = "DPS: " + ShowCoin(PlayManager.instance.figuresDamage);
        }
    }

    public void ButtonInteractable(GameObject button, bool on, Color32 color)
    {
        button.GetComponent<Button>().interactable = on;
        button.GetComponent<Image>().color = on ? color : new Color32(150, 150, 150, 255);
    }

    public void ButtonInteractable2(GameObject button, GameObject shadow, bool on, Color32 color, Color32 shadowColor)
    {
        ButtonInteractable(button, on, color);
        shadow.GetComponent<Image>().color = on ? shadowColor : new Color32(100, 100, 100, 255);
    }

    public void ButtonEffect(GameObject button)
    {
        button.transform.DOKill();
        button.transform.localScale = Vector3.one;
        button.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.2f, 10, 1);
    }

    /// <summary>
    /// The game view is not drawn while a full-screen popup covers it.
    /// </summary>
    public void SetCamera(bool on)
    {
        gameCamera.SetActive(on);
    }

    /// <summary>
    /// A skill timer counts down its active time, then its cooldown: above the cooldown the time
    /// left of the effect shows, below it the cooldown left, and nothing once ready.
    /// </summary>
    public void SkillTextRefresh()
    {
        TimeList timeList = PlayerData.instance.cData.timeList;
        int[] times = { timeList.skill1Time, timeList.skill2Time, timeList.skill3Time, timeList.skill4Time, timeList.skill5Time, timeList.skill6Time };
        for (int i = 0; i < skillTimeText.Length; i++)
        {
            int left = times[i] > PlayManager.instance.skillCoolTIme[i] ? times[i] - PlayManager.instance.skillCoolTIme[i] : times[i];
            skillTimeText[i].text = left > 0 ? string.Format("{0:00}:{1:00}", left / 60, left % 60) : string.Empty;
        }
    }

    /// <summary>
    /// Shows the area of the stage; the area changes every 10 stages, as BitGolem picks it.
    /// </summary>
    public void ChangeWindow()
    {
        areaImage.sprite = areaSprite[PlayerData.instance.cData.stage % 500 / 10];
    }
}
