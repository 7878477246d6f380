/*
 * Runs the single enemy of the battle screen, reached by other scripts through the static
 * instance. Hit applies tap damage with a chance of a critical. At zero hp, Die pays out by
 * mon_type, chooses the next spawn (a boss after enough kills, sometimes a cat monster, otherwise
 * a random golem) and hands it to the _Die coroutine, which plays the respawn and resets hp.
 * Bosses are timed by TimeLimit; a timeout or BossButton calls SoftwareFail, which sets noBoss so
 * plain golems keep coming until YesBoss starts the boss again. isDie blocks hits during the
 * respawn, noDrop suppresses rewards for forced kills, and monCount counts toward the next boss.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BitGolem : MonoBehaviour
{
    public static BitGolem instance;
    public int mon_type; //0=일반몬스터, 1=보스, 2=반짝몬스터
    public int golem_type;
    public double maxhp;
    public double nowhp;
    /// <summary>
    /// Set when hp reaches zero and cleared only when the respawn flash tween in _Die completes, so
    /// hits that land during the respawn are ignored.
    /// </summary>
    public bool isDie;
    public Image[] mainImage;
    public Image bitgolem_Image;
    public Image[] software_Image;
    public Sprite Final_sprite;
    public Sprite Final_sprite_hit;
    public Sprite[] golem_sprite;
    public Sprite[] golem_sprite_hit;
    public Sprite[] software_sprite;
    public GameObject WarningP;

    public Image hpFill;
    public Text hpText;
    public bool blooding;
    /// <summary>
    /// Normal and cat kills since the last boss. A boss kill or SoftwareFail resets it to 0.
    /// </summary>
    public int monCount;
    /// <summary>
    /// While true, Die grants no coin or gem. YesBoss and SoftwareFail set it around their forced
    /// kills.
    /// </summary>
    public bool noDrop;
    /// <summary>
    /// Counts boss kills while cData.isReview is false. At 30 the review popup opens and the flag
    /// is set, so it stops counting.
    /// </summary>
    public int reviewCount;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        // From stage 5000 on the fixed final sprite is used and the kill counter is hidden,
        // because Die never spawns a boss there. Below that, a random golem_type indexes
        // golem_sprite.
        if (PlayerData.instance.cData.stage > 4999) //실험체 마무리 골렘
        {
            mon_type = 0;
            bitgolem_Image.sprite = Final_sprite;
            transform.GetChild(2).GetChild(0).gameObject.SetActive(true);
            UIManager.instance.MonCount.SetActive(false);
        }
        else
        {
            mon_type = 0;
            golem_type = UnityEngine.Random.Range(0, golem_sprite.Length);
            bitgolem_Image.sprite = golem_sprite[golem_type];
        }

        maxhp = GolemHp();
        nowhp = GolemHp();
        hpText.text = UIManager.instance.ShowCoin(nowhp);
        hpFill.fillAmount = (float) (nowhp / maxhp);

        // The kill counter is hidden while noBoss is set, because Die spawns no boss in that
        // state.
        if (PlayerData.instance.cData.noBoss) UIManager.instance.MonCount.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Hp grows 1.57x per stage up to stage 150, then only 1.17x per stage, so large stages do not
    /// overflow double as fast; e.g. stage 2 gives 18.5 * 1.57^2 ≈ 45.6 before gHpValue. From about
    /// stage 4200 on it stops at double.MaxValue, so the golem stays killable.
    /// </summary>
    public double GolemHp()
    {
        return Math.Min(18.5 * Math.Pow(1.57, Math.Min(PlayerData.instance.cData.stage, 150)) *
               Math.Pow(1.17, Math.Max(PlayerData.instance.cData.stage - 150, 0)) * PlayManager.instance.gHpValue, double.MaxValue);
    }

    /// <summary>
    /// Uses the same curve as GolemHp with a base of 92.5, five times the golem base, and sHpValue
    /// in place of gHpValue. For example, stage 2 gives 92.5 * 1.57^2 ≈ 228 before sHpValue.
    /// </summary>
    public double BossHp()
    {
        return Math.Min(92.5 * Math.Pow(1.57, Math.Min(PlayerData.instance.cData.stage, 150)) *
               Math.Pow(1.17, Math.Max(PlayerData.instance.cData.stage - 150, 0)) * PlayManager.instance.sHpValue, double.MaxValue);
    }

    /// <summary>
    /// Skipped while dying. Otherwise it may crit, shows the damage number, then either kills
    /// through Die or refreshes the bar. Type 0, a tap, also plays the slash, the sound and the
    /// shake.
    /// </summary>
    public void Hit(double damage, int type)
    {
        if (isDie) return;

        var cri = false;

        // While skill5Time exceeds skillCoolTIme[4] and isFormat is false, skillEffect[4] adds
        // percentage points to the crit chance; an effect of 10 adds 0.1.
        double addChance = 0;
        if (PlayerData.instance.cData.timeList.skill5Time >
            PlayManager.instance.skillCoolTIme[4] && // 치명타확률 증가
            !PlayManager.instance.isFormat)
            addChance = PlayManager.instance.skillEffect[4] * 0.01;
        if (PlayerData.instance.Chance(PlayManager.instance.criChance + addChance))
        {
            cri = true;
            damage *= PlayManager.instance.criValue;
            PlayerData.instance.cData.quest[11].value++;
        }

        // The crit multiplier is already applied here, so the floating text shows the multiplied
        // amount.
        nowhp -= damage;
        Character.instance.DrawText(damage, cri);

        // Hp is clamped to 0 and isDie is set before Die runs, so any further hit returns at the
        // top until the respawn completes.
        if (nowhp <= 0)
        {
            nowhp = 0;
            isDie = true;
            Die();
        }
        else
        {
            hpText.text = UIManager.instance.ShowCoin(nowhp);
            hpFill.fillAmount = (float) (nowhp / maxhp);

            if (type == 0)
            {
                Character.instance.HitSlash();
                SoundManager.instance.PlaySound(1, 0.5f);
                // Stopping by name first restarts the shake from its first frame instead of
                // running two copies at once.
                StopCoroutine("Hit_Ani");
                StartCoroutine("Hit_Ani");
            }
        }
    }

    /// <summary>
    /// Pays for the kill according to the current mon_type, then picks the next monster, enables
    /// its visual and starts _Die with the chosen type, which swaps mon_type, hp and the timer.
    /// </summary>
    public void Die(int type = 0)
    {
        PlayManager.instance.SetClickDamage(false);
        var dropGam = 0;

        // The gold gem chance is 0.3% times gChance for each kill, and zero while noBoss is set.
        // For example, gChance 2 gives 0.6%.
        if (PlayerData.instance.Chance(0.003f * PlayManager.instance.gChance) &&
            PlayerData.instance.cData.noBoss == false) dropGam = 1; //골드젬 드랍

        switch (mon_type)
        {
            case 0:
                monCount++;
                PlayerData.instance.cData.quest[0].value++;

                if (!PlayManager.instance.isFormat && !noDrop)
                {
                    PlayerData.instance.DropCoin(PlayManager.instance.GolemGold(), 3, 7);
                    PlayerData.instance.DropGam(dropGam, 1, 1);
                }

                break;
            // A boss kill clears the counter and noBoss, pays boss gold and moves the stage up by
            // one.
            case 1:
                monCount = 0;
                PlayerData.instance.cData.quest[6].value++;
                PlayerData.instance.cData.noBoss = false;

                if (!PlayManager.instance.isFormat && !noDrop)
                {
                    PlayerData.instance.DropCoin(PlayManager.instance.BossGold(), 10, 15);
                    PlayerData.instance.DropGam(dropGam, 1, 1);
                }

                PlayerData.instance.cData.stage += 1;
                // Stages 11, 21, 31 and 41 are the first reached after each area's first boss, so
                // the matching skill_ButtonEffect is shown once.
                if (PlayerData.instance.cData.stage == 11) //각 지역별 첫 보스 토템 나타남
                    UIManager.instance.skill_ButtonEffect[0].SetActive(true);
                else if (PlayerData.instance.cData.stage == 21)
                    UIManager.instance.skill_ButtonEffect[1].SetActive(true);
                else if (PlayerData.instance.cData.stage == 31)
                    UIManager.instance.skill_ButtonEffect[2].SetActive(true);
                else if (PlayerData.instance.cData.stage == 41) UIManager.instance.skill_ButtonEffect[3].SetActive(true);

                UIManager.instance.ChangeWindow();

                // Stage is already one past the cleared stage here. With hStage 7 and stage now
                // 10, 8 < 10 holds, so hStage becomes 9 and is sent to the ranking. With hStage 9,
                // nothing changes.
                if (PlayerData.instance.cData.hStage + 1 < PlayerData.instance.cData.stage)
                {
                    PlayerData.instance.cData.hStage = PlayerData.instance.cData.stage - 1;
                    GPGSManager.instance.SetRanking(PlayerData.instance.cData.hStage);
                }

                // Ends the boss countdown so it can't call SoftwareFail after the boss is dead.
                StopCoroutine("TimeLimit");

                if (!PlayerData.instance.cData.isReview) reviewCount += 1;
                if (reviewCount == 30)
                {
                    PopupManager.instance.reviewPopup.SetActive(true);
                    PlayerData.instance.cData.isReview = true;
                    reviewCount = 0;
                }

                break;
            // Cat kills count toward the boss like normal ones but pay CatGold with more coins.
            case 2:
                monCount++;
                PlayerData.instance.cData.quest[0].value++;

                if (!PlayManager.instance.isFormat && !noDrop)
                {
                    PlayerData.instance.DropCoin(PlayManager.instance.CatGold(), 20, 25);
                    PlayerData.instance.DropGam(dropGam, 1, 1);
                }

                break;
        }

        // Hides all 12 visuals under child 2 (golem at 0, boss variants 1 to 10, cat at 11) before
        // one of them is re-enabled below.
        for (var i = 0; i < 12; i++) transform.GetChild(2).GetChild(i).gameObject.SetActive(false);


        // At stage 5000 and above the final golem repeats with no boss, timer or counter.
        if (PlayerData.instance.cData.stage > 4999) //실험체 마무리 골렘
        {
            type = 0;
            UIManager.instance.TimeBar.SetActive(false);
            UIManager.instance.MonCount.SetActive(false);
            bitgolem_Image.sprite = Final_sprite;
            transform.GetChild(2).GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            // A boss comes once monCount reaches 10 minus minusMonCount, for example after 8 kills
            // when minusMonCount is 2, unless a failed boss set noBoss.
            if (monCount >= 10 - PlayManager.instance.minusMonCount &&
                PlayerData.instance.cData.noBoss == false) //보스등장
            {
                type = 1;
                UIManager.instance.TimeBar.SetActive(true);
                UIManager.instance.MonCount.SetActive(false);

                for (var i = 0; i < software_Image.Length; i++)
                    software_Image[i].sprite = software_sprite[PlayerData.instance.cData.stage % 500 / 10];
                // Taking % 100 and then % 10 equals % 10, so the last digit picks child 1 to 10.
                // Stage 1234 enables child 5.
                var index = PlayerData.instance.cData.stage % 100 % 10;
                transform.GetChild(2).GetChild(1 + index).gameObject.SetActive(true);
            }
            else
            {
                noDrop = false;
                UIManager.instance.TimeBar.SetActive(false);
                if (PlayerData.instance.cData.noBoss == false) UIManager.instance.MonCount.SetActive(true);

                // Each non-boss spawn has a 2% times cChance chance of being the cat monster.
                if (PlayerData.instance.Chance(0.02 * PlayManager.instance.cChance)) //로보캣 출현확률
                {
                    type = 2;
                    transform.GetChild(2).GetChild(11).gameObject.SetActive(true);
                }
                else
                {
                    type = 0;
                    golem_type = UnityEngine.Random.Range(0, golem_sprite.Length);
                    bitgolem_Image.sprite = golem_sprite[golem_type];
                    transform.GetChild(2).GetChild(0).gameObject.SetActive(true);
                }
            }
        }

        // Child 7 is shown only for bosses in _Die, so it is hidden on every new spawn.
        transform.GetChild(7).gameObject.SetActive(false);

        StopCoroutine("Hit_Ani");
        // Hit_Ani is stopped so it can't swap the sprite or position during the respawn.
        StartCoroutine(_Die(type));
        UIManager.instance.InitCharacterInfo();
    }

    /// <summary>
    /// Works as a toggle. Against a normal or cat monster it calls the boss in; during a boss it
    /// gives up through SoftwareFail. Either way the button is locked for one realtime second.
    /// </summary>
    public void BossButton()
    {
        if (mon_type == 0 || mon_type == 2)
        {
            YesBoss();
            StopCoroutine("ButtonUnActive");
            StartCoroutine("ButtonUnActive");
        }
        else if (mon_type == 1)
        {
            SoftwareFail();
            StopCoroutine("ButtonUnActive");
            StartCoroutine("ButtonUnActive");
        }
    }

    private IEnumerator ButtonUnActive()
    {
        UIManager.instance.BossBattle.GetComponent<Button>().interactable = false;
        yield return new WaitForSecondsRealtime(1);
        UIManager.instance.BossBattle.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Forces the boss now. monCount is set one short of 10 minus relic[24], so the Die increment
    /// reaches it, and hp 1 with a 1-damage hit kills the current monster through the normal Die
    /// path while noDrop is set.
    /// </summary>
    public void YesBoss()
    {
        StopCoroutine("TimeLimit");
        StartCoroutine("TimeLimit");
        noDrop = true;

        PlayerData.instance.cData.noBoss = false;
        monCount = 10 - PlayerData.instance.cData.relic[24] - 1;
        nowhp = 1;
        Hit(1, 0);

        // Die has already run inside Hit, so drops can be allowed again here.
        noDrop = false;
        UIManager.instance.InitCharacterInfo();
    }

    /// <summary>
    /// Abandons the boss. It hides the boss visuals, sets noBoss so Die stops spawning bosses, and
    /// respawns a plain golem through _Die(0) without paying any kill reward.
    /// </summary>
    public void SoftwareFail()
    {
        for (var i = 0; i < 11; i++) transform.GetChild(2).GetChild(i).gameObject.SetActive(false);

        noDrop = true;
        StopCoroutine("TimeLimit");

        PlayerData.instance.cData.noBoss = true;

        monCount = 0;
        UIManager.instance.TimeBar.SetActive(false);
        UIManager.instance.MonCount.SetActive(false);

        // Two separate draws are made; the second also sets golem_type, which Hit_Ani uses to
        // index the golem sprites.
        golem_type = UnityEngine.Random.Range(0, golem_sprite.Length);
        transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().sprite = golem_sprite[golem_type];
        golem_type = UnityEngine.Random.Range(0, golem_sprite.Length);
        bitgolem_Image.sprite = golem_sprite[golem_type];
        transform.GetChild(2).GetChild(0).gameObject.SetActive(true);

        StopCoroutine("Hit_Ani");
        StartCoroutine(_Die(0));

        UIManager.instance.InitCharacterInfo();
    }

    /// <summary>
    /// Snaps the visuals to x 417 with the normal sprite, then at once to x 430 with the hit
    /// sprite. After 0.05 s it returns to 417 and the normal sprite, and each step is skipped if
    /// the monster died in the meantime.
    /// </summary>
    private IEnumerator Hit_Ani()
    {
        if (!isDie)
        {
            if (PlayerData.instance.cData.stage < 5000)
                bitgolem_Image.sprite = golem_sprite[golem_type];
            else bitgolem_Image.sprite = Final_sprite;
            transform.GetChild(2).transform.DOLocalMoveX(417, 0);
        }

        if (!isDie)
        {
            if (PlayerData.instance.cData.stage < 5000)
                bitgolem_Image.sprite = golem_sprite_hit[golem_type];
            else bitgolem_Image.sprite = Final_sprite_hit;
            transform.GetChild(2).transform.DOLocalMoveX(430, 0);
        }

        yield return new WaitForSecondsRealtime(0.05f);

        if (!isDie)
        {
            if (PlayerData.instance.cData.stage < 5000)
                bitgolem_Image.sprite = golem_sprite[golem_type];
            else bitgolem_Image.sprite = Final_sprite;
            transform.GetChild(2).transform.DOLocalMoveX(417, 0);
        }
    }

    /// <summary>
    /// Respawn sequence. mon_type takes the new type at once, then the visuals hide for 0.1 s while
    /// child 1 flashes and a pooled child of child 3 plays. After that the visuals fade in over 0.5
    /// s and hp resets for the new type.
    /// </summary>
    private IEnumerator _Die(int type)
    {
        mon_type = type;
        UIManager.instance.InitCharacterInfo();
        SoundManager.instance.PlaySound(6, 0.2f);
        transform.GetChild(1).GetComponent<Image>().DOFade(1, 0);
        transform.GetChild(1).transform.DOScale(0.5f, 0);
        transform.GetChild(2).gameObject.SetActive(false);

        // Enables the first inactive child of child 3; if all of them are active, none is shown.
        for (var i = 0; i < transform.GetChild(3).childCount; i++)
            if (!transform.GetChild(3).GetChild(i).gameObject.activeSelf)
            {
                transform.GetChild(3).GetChild(i).gameObject.SetActive(true);
                break;
            }

        UIManager.instance.InitCharacterInfo();

        yield return new WaitForSecondsRealtime(0.1f);

        transform.GetChild(2).gameObject.SetActive(true);

        for (var i = 0; i < mainImage.Length; i++)
        {
            mainImage[i].DOFade(0, 0);
            mainImage[i].DOFade(1, 0.5f);
        }

        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(1).GetComponent<Image>().DOFade(0, 0.1f);
        transform.GetChild(1).transform.DOScale(0.8f, 0.1f)
            .OnComplete(() =>
            {
                isDie = false;
                transform.GetChild(1).gameObject.SetActive(false);
            });


        // A boss gets BossHp, child 7 and a fresh countdown. Any other monster gets GolemHp and
        // drops are allowed again.
        if (type == 1)
        {
            maxhp = BossHp();
            nowhp = BossHp();
            transform.GetChild(7).gameObject.SetActive(true);
            StopCoroutine("TimeLimit");
            StartCoroutine("TimeLimit");
            WarningText();
        }
        else
        {
            noDrop = false;
            maxhp = GolemHp();
            nowhp = GolemHp();
        }

        hpText.text = UIManager.instance.ShowCoin(nowhp);
        hpFill.fillAmount = (float) (nowhp / maxhp);
    }

    /// <summary>
    /// The countdown lasts 30 s times sTimeValue, so 1.5 gives 45 s. It is reduced by scaled
    /// Time.deltaTime each frame and shown to one decimal with a localized suffix. At zero it calls
    /// SoftwareFail and then hides the bar.
    /// </summary>
    private IEnumerator TimeLimit()
    {
        var limitTime = 30f * (float) PlayManager.instance.sTimeValue;
        while (true)
        {
            limitTime -= Time.deltaTime;
            UIManager.instance.TimeBar.transform.GetChild(1).GetComponent<Text>().text = limitTime.ToString("F1") +
                I2.Loc.ScriptLocalization.Get("Script_062");
            if (limitTime <= 0)
            {
                SoftwareFail();
                break;
            }

            yield return null;
        }

        UIManager.instance.TimeBar.SetActive(false);
    }

    private void WarningText()
    {
    }
}
