/*
 * Runs timed auto-attack lightning: while PlayerData's autoGrade is above zero, StartHit fires one
 * of four lightning objects at a random golem hit point at intervals taken from hitTime and
 * delayTime for that grade. SetLevel and SetLevelAdd change the grade and its remaining time,
 * restart the loop and refresh the UI through SetAutoUI. Update drops the grade back to 0 once
 * autoUpgradeTime falls below 1. Grades index the arrays as grade - 1, and sprites come in pairs
 * per grade: (grade - 1) * 2 for waiting and the next one for firing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LighteningManager : MonoBehaviour
{
    static public LighteningManager instance;
    public Image[] uiObject;
    public Sprite[] uiSprite;
    public Material[] materials;
    public GameObject[] lightening;
    public GameObject[] hitPoint;
    public Button upgradeButton;
    public Text upgradeText;
    public Text timeText;
    public float[] hitTime;
    public float[] delayTime;
    /// <summary>
    /// Index of the lightning object that fires next; cycles 0 to 3.
    /// </summary>
    public int nowNum;
    public int testNum;

    /// <summary>
    /// Damage summed by LighteningHit; DamageTest resets it.
    /// </summary>
    public double totalDamage;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SetAutoUI();
        StartCoroutine("StartHit");
    }

    void Update()
    {
        // Expiry check each frame; the grade > 0 test keeps it from resetting again once off.
        if(PlayerData.instance.cData.timeList.autoUpgradeTime < 1 && PlayerData.instance.cData.autoGrade > 0)
        {
            SetLevel(0, 0);
            SetAutoUI();
        }
    }

    /// <summary>
    /// Sets grade testNum with a time of 30 and logs the damage sum after 30 real-time seconds.
    /// </summary>
    public void DamageTest()
    {
        SetLevel(testNum, 30);
        totalDamage = 0;
        StopCoroutine("StartHit");
        StartCoroutine("StartHit");
        StartCoroutine(_DamageTest());
    }

    IEnumerator _DamageTest()
    {
        yield return new WaitForSecondsRealtime(30);
        Debug.Log("총 누적 데미지: " + totalDamage);
    }

    public void SetAutoUI()
    {
        // Grade 0 hides the first four UI icons; any other grade shows them and gives the four
        // lightning objects materials[grade - 1], so uiObject and lightening need at least four
        // entries.
        if (PlayerData.instance.cData.autoGrade == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                uiObject[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                uiObject[i].gameObject.SetActive(true);
                lightening[i].GetComponent<LighteningScript>().mat = materials[PlayerData.instance.cData.autoGrade - 1];
            }
        }

        // Label key per grade 0 to 5; a grade outside that range leaves the text unchanged.
        switch (PlayerData.instance.cData.autoGrade)
        {
            case 0:
                upgradeText.text = I2.Loc.ScriptLocalization.Get("Script_001");
                break;
            case 1:
                upgradeText.text = I2.Loc.ScriptLocalization.Get("자동사냥펫이름기본");
                break;
            case 2:
                upgradeText.text = I2.Loc.ScriptLocalization.Get("자동사냥펫이름0");
                break;
            case 3:
                upgradeText.text = I2.Loc.ScriptLocalization.Get("자동사냥펫이름1");
                break;
            case 4:
                upgradeText.text = I2.Loc.ScriptLocalization.Get("자동사냥펫이름2");
                break;
            case 5:
                upgradeText.text = I2.Loc.ScriptLocalization.Get("자동사냥펫이름3");
                break;
        }
    }

    /// <summary>
    /// Same as SetLevel except the time is added to what remains instead of replacing it.
    /// </summary>
    public void SetLevelAdd(int num, int time)
    {
        PlayerData.instance.cData.timeList.autoUpgradeTime += time;
        PlayerData.instance.cData.autoGrade = num;
        
        if (num > 0)
        {
            for (int i = 0; i < uiObject.Length; i++)
            {
                uiObject[i].sprite = uiSprite[(PlayerData.instance.cData.autoGrade - 1) * 2];
            }
        }

        // Restarting cancels any wait still timed for the old grade, so the new grade's hitTime
        // applies at once.
        StopCoroutine("StartHit");
        StartCoroutine("StartHit");
        SetAutoUI();
    }

    public void SetLevel(int num, int time)
    {
        PlayerData.instance.cData.timeList.autoUpgradeTime = time;
        PlayerData.instance.cData.autoGrade = num;

        if (num > 0)
        {
            for(int i = 0; i < uiObject.Length; i++)
            {
                uiObject[i].sprite = uiSprite[(PlayerData.instance.cData.autoGrade-1) * 2];
            }
        }

        StopCoroutine("StartHit");
        StartCoroutine("StartHit");
        SetAutoUI();
    }

    IEnumerator StartHit()
    {
        while (true)
        {
            if (PlayerData.instance.cData.autoGrade > 0)
            {
                for (int i = 0; i < uiObject.Length; i++)
                {
                    uiObject[i].sprite = uiSprite[(PlayerData.instance.cData.autoGrade - 1) * 2];
                }
                // Example: grade 3 shows sprite 4, waits hitTime[2], fires, then waits
                // delayTime[2].
                yield return new WaitForSecondsRealtime(hitTime[PlayerData.instance.cData.autoGrade - 1]);

                LighteningHit();
                yield return new WaitForSecondsRealtime(delayTime[PlayerData.instance.cData.autoGrade - 1]);
            }
            else
            {
                // Grade 0 polls every frame so firing resumes as soon as a grade is set.
                yield return null;
            }
        }
    }

    public void LighteningHit()
    {
        int ran = 0;
        // Objects 0 and 1 target hit points 0 to 81 and objects 2 and 3 target 82 onward, so
        // hitPoint needs more than 82 entries.
        if (nowNum < 2)
        {
            ran = Random.Range(0, 82);
        }
        else
        {
            ran = Random.Range(82, hitPoint.Length);
        }
        lightening[nowNum].GetComponent<LighteningScript>().target = hitPoint[ran];

        // Plays the first idle effect under the chosen hit point; if all are active none is shown,
        // but damage still applies.
        for (int i = 0; i < hitPoint[ran].transform.childCount; i++)
        {
            if (hitPoint[ran].transform.GetChild(i).gameObject.activeSelf == false)
            {
                hitPoint[ran].transform.GetChild(i).gameObject.SetActive(true);
                break;
            }
        }

        // Turning the object off and on again makes its components' OnEnable run again even if it
        // was still active.
        lightening[nowNum].SetActive(false);
        lightening[nowNum].SetActive(true);
        uiObject[nowNum].sprite = uiSprite[(PlayerData.instance.cData.autoGrade - 1) * 2 + 1];
        BitGolem.instance.Hit(PlayManager.instance.lighteningDamage, 1);
        totalDamage += PlayManager.instance.lighteningDamage;
        // Wraps after the fourth object, e.g. 3 becomes 0.
        nowNum++;
        if (nowNum == 4)
        {
            nowNum = 0;
        }
    }
}
