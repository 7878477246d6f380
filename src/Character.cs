/*
 * Drives the player's attacker. Taps away from UI and the auto skill both call BitClickDown, which
 * dashes the character to x 40 and then, in BitClickDown2, alternates the position, steps a
 * four-frame attack sprite, damages BitGolem.instance and may drop skill 4 gold. Update brings
 * back the idle pose after 0.2 s without an attack and keeps child 0 in step with auto. HitSlash
 * and DrawText each enable the first free child of their pool for slash effects and damage
 * numbers.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
    public static Character instance;

    /// <summary>
    /// Attack frame 0 to 3 within the equipped skin's group of four sprites. It is reset to 0 after
    /// 0.2 s idle.
    /// </summary>
    public int nowNum;
    /// <summary>
    /// Seconds since the last BitClickDown. DashEffect also reads it and stops its loop once it
    /// reaches 0.5.
    /// </summary>
    public float offClickTime;

    public GameObject[] Effect;
    public GameObject[] BitCoin;
    public Sprite[] LegSprite;
    public Sprite[] AttackSprite;

    public bool auto;
    public bool skill2;

    public GameObject HitSlashP;
    public GameObject DrawTextP;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        AutoMode();
    }

    // Update is called once per frame
    private void Update()
    {
        if (auto && !transform.GetChild(0).gameObject.activeSelf)
            transform.GetChild(0).gameObject.SetActive(true);
        else if (!auto && transform.GetChild(0).gameObject.activeSelf)
            transform.GetChild(0).gameObject.SetActive(false);

        // After 0.2 s without an attack the idle pose returns and the next attack starts from
        // frame 0.
        offClickTime += Time.deltaTime;
        if (offClickTime > 0.2f)
        {
            ChangeActive(true);
            nowNum = 0;
        }

        // Child 5 sits at y 21 when child 2 shows LegSprite[0] or is hidden, and at y 0 otherwise.
        if (transform.GetChild(2).gameObject.activeSelf)
        {
            if (transform.GetChild(2).GetComponent<Image>().sprite == LegSprite[0])
                transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 21, 0);
            else
                transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        }
        else
        {
            transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 21, 0);
        }


        // Only the first three touches are checked, and at most one new touch attacks per frame.
        // Touches over any UI raycast target are ignored.
        if (Input.touchCount > 0)
            for (var i = 0; i < Input.touchCount; i++)
            {
                if (i > 2) break;
                if (!IsPointerOverUIObject(Input.GetTouch(i).position))
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        BitClickDown();
                        break;
                    }
                }
            }
    }

    /// <summary>
    /// Returns true when any raycaster of the current EventSystem hits something at the screen
    /// point, so a tap on a button doesn't also attack.
    /// </summary>
    private bool IsPointerOverUIObject(Vector2 position)
    {
        var eventDataCurrentPosition =
            new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = position;
        var results = new System.Collections.Generic.List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public void AutoMode()
    {
        StartCoroutine("_AutoMode");
    }

    /// <summary>
    /// Keeps auto true while skill1Time exceeds skillCoolTIme[0], and calls BitClickDown each time
    /// the timer passes 1 / skillEffect[0].
    /// </summary>
    private IEnumerator _AutoMode()
    {
        auto = true;
        var tempTime = 0f;
        while (PlayerData.instance.cData.timeList.skill1Time >
               PlayManager.instance.skillCoolTIme[0]) //오토 스킬 쿨타임 유지 1
        {
            if (tempTime > 1 / PlayManager.instance.skillEffect[0])
            {
                tempTime = 0;
                BitClickDown();
            }

            tempTime += Time.deltaTime;
            yield return null;
        }

        auto = false;
    }

    public void Skill2()
    {
        StartCoroutine("_Skill2");
    }

    /// <summary>
    /// Holds skill2 true as long as skill2Time exceeds skillCoolTIme[1], calling
    /// SetClickDamage(true) both when it starts and when it ends.
    /// </summary>
    private IEnumerator _Skill2()
    {
        skill2 = true;
        PlayManager.instance.SetClickDamage(true);

        while (PlayerData.instance.cData.timeList.skill2Time >
               PlayManager.instance.skillCoolTIme[1]) //탭 두배 스킬 쿨타임 유지 2
            yield return null;
        skill2 = false;
        PlayManager.instance.SetClickDamage(true);
    }

    /// <summary>
    /// Resets the idle timer. The rest of the attack runs in BitClickDown2 only after the 0.1 s
    /// dash to x 40 finishes, so damage lands 0.1 s after the input.
    /// </summary>
    private void BitClickDown()
    {
        offClickTime = 0f;

        transform.DOLocalMoveX(40, 0.1f)
            .OnComplete(() => { BitClickDown2(); });
    }

    private void BitClickDown2()
    {
        // Alternates x between 40 and 20 on consecutive attacks; at any other x no move is made.
        if (transform.localPosition.x == 40)
            transform.DOLocalMoveX(20, 0);
        else if (transform.localPosition.x == 20)
            transform.DOLocalMoveX(40, 0);

        ChangeActive(false);

        // Each skin owns four attack sprites in a row, so equip 2 with nowNum 1 uses
        // AttackSprite[9].
        transform.GetChild(5).GetChild(1).GetComponent<Image>().sprite =
            AttackSprite[PlayerData.instance.cData.customize[0].equip * 4 + nowNum]; //이펙트 애니메이션

        if (nowNum < 3) nowNum += 1;
        else nowNum = 0;

        // The pose and sprite still change during the golem's respawn, but no damage, quest count
        // or gold is given then.
        if (BitGolem.instance.isDie) return;
        PlayerData.instance.cData.quest[7].value++;
        BitGolem.instance.Hit(PlayManager.instance.tapDamage, 0);


        // While skill 4 is active, each landed tap drops BaseGold times skillEffect[3] percent, so
        // 50 gives half of BaseGold.
        if (PlayerData.instance.cData.timeList.skill4Time >
            PlayManager.instance.skillCoolTIme[3]) //스킬4번, 탭공격 시 추가 골드
            PlayerData.instance.DropCoin(PlayManager.instance.BaseGold() * PlayManager.instance.skillEffect[3] * 0.01, 1, 1);
    }

    /// <summary>
    /// Idle shows child 2 and child 5's first child and slides back to x -125. Attack shows child 3
    /// and child 5's second child, whose sprite BitClickDown2 sets.
    /// </summary>
    private void ChangeActive(bool idle)
    {
        if (idle)
        {
            transform.DOLocalMoveX(-125, 0.1f);
            
            transform.GetChild(2).gameObject.SetActive(true);
            transform.GetChild(3).gameObject.SetActive(false);
            transform.GetChild(5).GetChild(0).gameObject.SetActive(true);
            transform.GetChild(5).GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(2).gameObject.SetActive(false);
            transform.GetChild(3).gameObject.SetActive(true);
            transform.GetChild(5).GetChild(0).gameObject.SetActive(false);
            transform.GetChild(5).GetChild(1).gameObject.SetActive(true);
        }
    }

    private void DashEffect() //죽는시간 0.5초 이내
    {
        transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Enables the first inactive slash under HitSlashP; if all are active, no slash appears.
    /// </summary>
    public void HitSlash()
    {
        for (var i = 0; i < 1; i++)
            for (var j = 0; j < HitSlashP.transform.childCount; j++)
                if (!HitSlashP.transform.GetChild(j).gameObject.activeSelf)
                {
                    HitSlashP.transform.GetChild(j).gameObject.SetActive(true);
                    break;
                }
    }

    /// <summary>
    /// Uses the first inactive child of DrawTextP. Normal hits get size 40 in orange and crits size
    /// 80 in yellow, and the value is given to its TextEffect before the child is enabled. If all
    /// children are in use, nothing is shown.
    /// </summary>
    public void DrawText(double tempValue, bool cri)
    {
        for (var i = 0; i < DrawTextP.transform.childCount; i++)
            if (!DrawTextP.transform.GetChild(i).gameObject.activeSelf)
            {
                if (!cri)
                {
                    DrawTextP.transform.GetChild(i).GetComponent<TextMeshProUGUI>().fontSize = 40;
                    DrawTextP.transform.GetChild(i).GetComponent<TextMeshProUGUI>().color =
                        new Color32(255, 157, 53, 255);
                }
                else
                {
                    DrawTextP.transform.GetChild(i).GetComponent<TextMeshProUGUI>().fontSize = 80;
                    DrawTextP.transform.GetChild(i).GetComponent<TextMeshProUGUI>().color =
                        new Color32(255, 237, 000, 255);
                }

                DrawTextP.transform.GetChild(i).GetComponent<TextEffect>().tempValue = tempValue;
                DrawTextP.transform.GetChild(i).gameObject.SetActive(true);
                break;
            }
    }
}
