/*
 * Computes the game's combat and economy numbers and drives skill use and the reset cycle.
 * SetClickDamage is the hub: it resets every multiplier through InitValue, adds bonuses from
 * relics, figure part skills and equipped customization, derives skill times and effects, then
 * sums per-figure damage into figuresDamage and tapDamage. Cost and gold methods read levels and
 * the stage from PlayerData.instance.cData and scale by those multipliers, so they are current
 * only after a SetClickDamage call. Format wipes progress and schedules StageSkip three seconds
 * later, which pays out from the old stage and restarts at stage 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach it from their own Start; a second PlayManager would
    /// overwrite it.
    /// </summary>
    public static PlayManager instance;
    //---------------------------------------------------
    public double tapDamage;
    public double figuresDamage;
    public double lighteningDamage;
    /// <summary>
    /// The multipliers from here down are rebuilt on every SetClickDamage call: InitValue puts each
    /// at its neutral value (1 for factors, 0 for pure additions), and the option methods then add
    /// to it.
    /// </summary>
    public double tValue;				
    public double fValue;				
    public double changeValue;			
    public double allValue;				
    public double lastValue;			
    public double rankRewardValue;		
    public double criValue;				
    public double criChance;			
    public double criCValue;		
    public double gGold;				
    public double sGold;
    public double cGold;
    public double offlineGold;			
    public double allGold;				
    public double cChance;				
    public double gChance;
    public double x10Chance;
    public double gHpValue;             
    public double sHpValue;             
    public double sTimeValue;
    public double formatBonus;
    public double saleCost;
    public int minusMonCount;
    /// <summary>
    /// Per-figure damage filled by SetClickDamage; it must have at least as many slots as
    /// cData.upgrade, and the first 32 also need a matching cData.parts entry.
    /// </summary>
    public double[] figureDamage;
    public double[] faddValue;
    public int[] baseSkillTime;
    public int[] baseSkillCoolTIme;
    public double[] baseSkillEffect;
    /// <summary>
    /// The effective skill arrays are derived in SetSkill from the base arrays plus relic bonuses;
    /// index 5 is the skill-reset slot and has no effect value.
    /// </summary>
    public int[] skillTime;		    	
    public int[] skillCoolTIme;			
    public double[] skillEffect;		
    public double[] skillValue;			
    public double[] skillCoolValue;		
    public double[] skillEffectValue;
    public double[] skillEffectLevelValue;
    /// <summary>
    /// True from Format until StageSkip runs, covering the three-second delay between them.
    /// </summary>
    public bool isFormat;
    public GameObject CatObj;
    /// <summary>
    /// Tier rolled by CatReward: 0, 1 or 2.
    /// </summary>
    public int catReward;
    public GameObject trophy;
    public Sprite[] trophy_sprite;

    /// <summary>
    /// Added to allValue after each InitValue, so a nonzero value raises every damage result that
    /// uses allValue.
    /// </summary>
    public double testAllValue;
    private void Awake()
    {
        instance = this;
        // Keeps the device screen from dimming while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void Start()
    {
        // The coroutine runs for as long as this component's GameObject stays active.
        StartCoroutine(CatReward());
    }

    public void benchMarkTest()
    {
        PlayerData.instance.cData.mainLevel = 500;
        // Random.Range with int arguments excludes the upper bound, so the stage lands in 100 to
        // 2999.
        PlayerData.instance.cData.stage = Random.Range(100,3000);
      
    }
    IEnumerator CatReward()
    {
        while (true)
        {
            // Realtime waiting ignores Time.timeScale, so the cat still appears every 180 seconds
            // while the game is paused or slowed.
            yield return new WaitForSecondsRealtime(180f);
            // The second roll only happens when the first fails; if Chance(p) succeeds with
            // probability p, the tiers come out at about 5%, 42.75% and 52.25%.
            if (PlayerData.instance.Chance(0.05))
            {
                catReward = 2; //신화
            }
            else if (PlayerData.instance.Chance(0.45))
            {
                catReward = 1; //희귀
            }
            else
            {
                catReward = 0; //일반
            }
            // Turning the object off and then on makes Unity run its OnDisable and OnEnable again,
            // even if it was still showing from the last round.
            CatObj.SetActive(false);
            CatObj.SetActive(true);
        }
    }

    /// <summary>
    /// Gem price for resetting skills 0 to 4: 1.5 gems per minute of cooldown still to run, rounded
    /// up. Example: skill 0 at 30 seconds into its cooldown part and skill 2 still active with a
    /// 300 second cooldown give 30 + 300 = 330 s, 5.5 min × 1.5 = 8.25, so 9 gems.
    /// </summary>
    public int ResetGam() //리셋 시 젬 값
    {
        int[] remainCoolTime = new int[5];
        int timeSum = 0;
        int[] remainTime =
        {
            PlayerData.instance.cData.timeList.skill1Time,
            PlayerData.instance.cData.timeList.skill2Time,
            PlayerData.instance.cData.timeList.skill3Time,
            PlayerData.instance.cData.timeList.skill4Time,
            PlayerData.instance.cData.timeList.skill5Time
        };

        for (int i = 0; i < 5; i++)
        {
            // The stored skill time counts down through the active duration and then the cooldown.
            // A value below the cooldown means the skill is already cooling down, so what is left
            // of it is the cooldown left.
            if (remainTime[i] < skillCoolTIme[i]) //쿨타임이 다 돌지않은 것
            {
                remainCoolTime[i] = remainTime[i]; //남은 시간을 더해준다
            }
            else
            {
                // A skill still in its active time is charged its whole cooldown, not the larger
                // stored value.
                remainCoolTime[i] = skillCoolTIme[i];
            }
        }

        for (int i = 0; i < 5; i++)
        {
            // A timer at 0 or below is ready and costs nothing.
            if(remainCoolTime[i]>0) //양수일 시에만 더해서 적용
                timeSum += remainCoolTime[i];
        }
        // Float division keeps fractions until Ceil, so any leftover second costs at least one
        // gem.
        return (int)Mathf.Ceil((timeSum / 60f) * 1.5f); // 소수점 올림
    }

    public void SkillReset(int num)
    {
        // Index 0 pays through a rewarded video; any other value pays with gems.
        if (num == 0)
        {
            AdsManager.instance.ShowRewardVideo(2); //60보석으로 재화채우기
        }
        else if (PlayerData.instance.MinusGam(ResetGam()))
        {
            UseSkill(5);
            PopupManager.instance.ClosePopup(); //팝업창 끄기
        }
        else
        {
            // Without enough gems, the option popup is closed and the shop opens on its first tab.
            PopupManager.instance.popupWindow[(int) _UIData._Popup.PCOption].SetActive(false); //팝업창 끄기
            PopupManager.instance.OpenPopup((int) _UIData._Popup.Shop);
            ShopManager.instance.SelectTab(0);
        }
    }

    public void SetSkill()
    {
        // Six slots: five combat skills and the reset skill at index 5. Relic bonuses are doubles
        // truncated to int here, so 12.9 extra seconds become 12.
        for (int i= 0; i< 6; i++)
        {
            skillTime[i] = baseSkillTime[i] + (int)skillValue[i];
            skillCoolTIme[i] = baseSkillCoolTIme[i] - (int)skillCoolValue[i];

            // Effect grows linearly with skill level and is then scaled by skillEffectValue, which
            // InitValue sets to 1. Example: base 10, level 3, per-level 2 gives (10 + 6) × 1 = 16.
            if(i< 5) // 조각은 스킬이 없으니 -1 빼준다
                skillEffect[i] = (baseSkillEffect[i] + PlayerData.instance.cData.skill[i] * skillEffectLevelValue[i])* skillEffectValue[i];
        }
    }

    public void UseSkill(int num)
    {
        // The first call brings skillTime and skillCoolTIme up to date before they are written
        // into the timers.
        SetClickDamage();
        switch (num)
        {
            case 0: //치명타 스킬
                // Each timer is set to duration plus cooldown; while it stays above the cooldown,
                // the skill counts as active in SetClickDamage.
                PlayerData.instance.cData.timeList.skill1Time= skillTime[num] + skillCoolTIme[num];
                Character.instance.AutoMode();
                break;
            case 1: //츠나미 스킬
                PlayerData.instance.cData.timeList.skill2Time = skillTime[num] + skillCoolTIme[num];
                Character.instance.Skill2();
                UIManager.instance.skill_ButtonEffect[0].SetActive(false);
                break;
            case 2: //골드 스킬
                PlayerData.instance.cData.timeList.skill3Time = skillTime[num] + skillCoolTIme[num];
                UIManager.instance.skill_ButtonEffect[1].SetActive(false);
                break;
            case 3: //fever
                PlayerData.instance.cData.timeList.skill4Time = skillTime[num] + skillCoolTIme[num];
                UIManager.instance.skill_ButtonEffect[2].SetActive(false);
                break;
            case 4: //치명타x2
                PlayerData.instance.cData.timeList.skill5Time = skillTime[num] + skillCoolTIme[num];
                UIManager.instance.skill_ButtonEffect[3].SetActive(false);
                break;
            case 5: //스킬초기화
                // The reset skill starts its own timer and zeroes the other five, so they are
                // ready at once.
                PlayerData.instance.cData.timeList.skill6Time = skillTime[num] + skillCoolTIme[num];
                PlayerData.instance.cData.timeList.skill1Time = 0;
                PlayerData.instance.cData.timeList.skill2Time = 0;
                PlayerData.instance.cData.timeList.skill3Time = 0;
                PlayerData.instance.cData.timeList.skill4Time = 0;
                PlayerData.instance.cData.timeList.skill5Time = 0;
                break;
        }
        // The second call picks up the timer just set, so a damage or gold skill raises tValue or
        // fValue right away.
        SetClickDamage();

    }


    /// <summary>
    /// Tap damage from the main level alone: L × 1.05^L, with i letting callers preview a later
    /// level. Example: level 10 gives 10 × 1.6289 ≈ 16.29.
    /// </summary>
    public double TapDamage(int i=0)
    {
        return (PlayerData.instance.cData.mainLevel+i)*Math.Pow(1.05, PlayerData.instance.cData.mainLevel+i);	
    }

    /// <summary>
    /// Total cost of buying num main levels from the current one, summed level by level; num 0
    /// gives 0.
    /// </summary>
    public double ComputerCost(int num)
    {
        double val = 0;
        for (int i = 0; i < num; i++)
        {
            int level = PlayerData.instance.cData.mainLevel + i;
            if (level < 20)
            {
                // With b = 1.3 − 0.01 × min(level, 13), the fraction (b^(level+1) − b^level) / (b
                // − 1) equals b^level, so each level costs 5 × b^level. Example: level 0 costs 5,
                // level 1 costs 5 × 1.29 = 6.45. The base stops dropping at 1.17 from level 13.
                val += 5 * ((Math.Pow(1.3 - 0.010 * Math.Min(level, 13), level + 1) - Math.Pow(1.3 - 0.010 * Math.Min(level, 13), level)) / (0.3 - 0.01 * Math.Min(level,13)));
            }
            else
            {
                // From level 20 the curve restarts at 108 × 1.074^(level − 20) per level, so level
                // 20 costs 108.
                level -= 20;
                val += 108 * ((Math.Pow(1.074, level + 1) - Math.Pow(1.074, level)) / 0.074);
            }

        }
        return val*saleCost;
    }

    /// <summary>
    /// Gold cost of raising figure num by addLevel levels, in three bands around level 1000.
    /// </summary>
    public double FigureCost(int num,int addLevel) //새로운 피규어 코스트 6차
    {
        double val = 0;	
        int n =0;            
        if (PlayerData.instance.cData.upgrade[num] < 1000) //1000전까지만 누적
        {
            n = 1000 - PlayerData.instance.cData.upgrade[num];
            // Buys below 1000 stop at 1000. Example: at 998, asking for 5 levels adds only levels
            // 998 and 999.
            if (addLevel > n)
                addLevel = n;
            for (int i = 0; i < addLevel; i++)
            {
                val += FigureManager.instance.partBaseCost[num] * Math.Pow(1.075, (PlayerData.instance.cData.upgrade[num]+i)); //골드 계수																	  
            }
        }
        else if (PlayerData.instance.cData.upgrade[num] == 1000) // 블레스 레벨 적용(1000일때) //1001로 가버림
        {
            // At exactly 1000, addLevel is ignored and one step is priced at 10.75 × partBaseCost
            // × 1.075^999.
            val = 10.75 * FigureCostMultiply(num);
        }
        else  //1000초과
        {
            for (int i = 0; i < addLevel; i++)
            {
                // Above 1000 each level costs ten times what the same level would cost below it.
                val += FigureManager.instance.partBaseCost[num] * 10 * Math.Pow(1.075, (PlayerData.instance.cData.upgrade[num] + i));
            }
        }
        return val*saleCost;
    }

    /// <summary>
    /// Price of the figure's current level: partBaseCost × 1.075^(upgrade − 1), times 10 above
    /// 1000. FigureDamage also uses it as a damage scale.
    /// </summary>
    private double FigureCostMultiply(int num)
    {
        double partCost = 0;		
        if (PlayerData.instance.cData.upgrade[num] < 1001)
            partCost = FigureManager.instance.partBaseCost[num] * Math.Pow(1.075, (PlayerData.instance.cData.upgrade[num] - 1));
        else
            partCost = FigureManager.instance.partBaseCost[num] * 10 * Math.Pow(1.075, (PlayerData.instance.cData.upgrade[num] - 1));

        return partCost;		
    }
                                
    /// <summary>
    /// Damage of figure num at its current level: effectNumber × levelFactor × current level price
    /// / 0.75. At upgrade 0 levelFactor is 0, so an unbought figure deals nothing.
    /// </summary>
    public double FigureDamage(int num,int i=0)	
    {
        double effectNumber = 0;	
        double levelFactor = 0;			
        if (PlayerData.instance.cData.upgrade[num] < 1001)
        {
            // Falls by 0.904 per level and by a per-index factor for later figures. The floor of
            // 1e-308 keeps the product from dropping to zero at the bottom of the double range.
            // Example: figure 0 at level 1 gives 1 × 0.981, and 0.981 × 0.075 × partBaseCost /
            // 0.75 ≈ 0.098 × partBaseCost.
            effectNumber = Math.Max(Math.Pow(0.904, (PlayerData.instance.cData.upgrade[num] - 1)) * Math.Pow(1 - 0.019 * Math.Min(num + 1,15), (num+1)), Math.Pow(10, -308));
            levelFactor = Math.Pow(1.075, PlayerData.instance.cData.upgrade[num]) - 1;
            return effectNumber* levelFactor* FigureCostMultiply(num)/0.75;

        }
        else
        {
            // Above 1000 the level counts restart from 1000 and 1001, and the per-index factor
            // drops to 0.715^(num + 34), which offsets the tenfold price in FigureCostMultiply.
            effectNumber = Math.Max(Math.Pow(0.904, (PlayerData.instance.cData.upgrade[num]-1001)) * Math.Pow(0.715, (num+1+33)), Math.Pow(10, -308));
            levelFactor = Math.Pow(1.075, (PlayerData.instance.cData.upgrade[num]-1000)) - 1;
            return effectNumber* levelFactor*FigureCostMultiply(num)/0.75;
        }
        
    }

    /// <summary>
    /// Upgrade price for skills 0 to 4: 75 × saleCost × 1.075^(offset + level × step), with offset
    /// and step set per skill. Other indices cost 0.
    /// </summary>
    public double SkillCost(int num)
    {
        switch (num)
        {
            case 0: //치명타 스킬
                return 25 * Math.Pow(1.075,50+ PlayerData.instance.cData.skill[num]*150)*3*saleCost; 
            case 1: //츠나미 스킬
                return 25 * Math.Pow(1.075, 120 + PlayerData.instance.cData.skill[num]* 120) * 3 * saleCost; 
            case 2: //골드 스킬
                return 25 * Math.Pow(1.075, 200 + PlayerData.instance.cData.skill[num]*130) * 3 * saleCost; 
            case 3: //fever
                return 25 * Math.Pow(1.075, 300 + PlayerData.instance.cData.skill[num] * 130) * 3 * saleCost; 
            case 4: 
                return 25 * Math.Pow(1.075, 400 + PlayerData.instance.cData.skill[num] * 140) * 3 * saleCost;
            default:
                return 0;
        }
    }
    //------------------------------------------------------ 골드 계산
    public double ShopBaseGold()
    {
        // Gold per kill without the x10 roll: golem hp times a share that grows 0.00045 per stage
        // up to stage 150. Example: stage 100 gives 0.065, and stage 150 or more gives 0.0875.
        return BitGolem.instance.GolemHp() * (0.02 + (0.00045 * Math.Min(PlayerData.instance.cData.stage,150)));
    }

    public double BaseGold()
    {
        double multi = 1;
        // One roll per call, so each GolemGold or CatGold call may come out ten times higher.
        if (PlayerData.instance.Chance(x10Chance)) multi = 10;

        return BitGolem.instance.GolemHp() * (0.02 + (0.00045 * Math.Min(PlayerData.instance.cData.stage, 150)))*multi;
    }

    public double GolemGold()
    {
        return BaseGold() * gGold * allGold;
    }

    public double BossGold()
    {
        // Uses the same share as ShopBaseGold, with no x10 roll, times 6 and sGold.
        return BitGolem.instance.GolemHp() * (0.02 + (0.00045 * Math.Min(PlayerData.instance.cData.stage, 150))) * 6 * allGold * sGold;
    }

    public double CatGold()
    {
        // A cat pays ten kills' worth, or a hundred when the x10 roll inside BaseGold succeeds.
        return BaseGold()*10*cGold* allGold;
    }

    public double OfflineGold(int sec)
    {
        // Offline time is capped at 259200 seconds (72 hours) and divided by an estimated time per
        // kill, hp / figuresDamage + 0.5 seconds. With figuresDamage at 0 and positive hp, that
        // divisor is infinite and the result is 0.
        return allGold* gGold * ShopBaseGold() * Math.Min(sec, 259200) / (BitGolem.instance.GolemHp() / figuresDamage + 0.5) * offlineGold;
    }

    public double FormatHammer()
    {
        // stage − 35 and 15 are both ints, so the division drops the fraction before the power.
        // Example: stage 65 gives 30 / 15 = 2, and 2^1.7 × 2.1 ≈ 6.82 with formatBonus 1. Stages
        // 35 to 49 give 0.
        return 2.1 *  (Math.Pow((PlayerData.instance.cData.stage-35) / 15,1.7)* formatBonus);
    }

    public int FormatGam()
    {//초기화 하면 얻어지는 젬
        // Integer division rounds down: stage 199 gives 9.
        return PlayerData.instance.cData.stage / 20; //초기화시 젬 20개마다 1개
    }

    /// <summary>
    /// Runs from Invoke at the end of Format; the gem and hammer drops read the stage before it is
    /// set back to 1.
    /// </summary>
    public void StageSkip()
    {
        PlayerData.instance.offlineCoinBox.SetActive(false);
        PlayerData.instance.DropGam(FormatGam(),5,10);
        PlayerData.instance.DropHammer(FormatHammer(), 10, 20);
        PlayerData.instance.cData.stage = 1;

        // Recomputes damage now that Format has zeroed the upgrades, so the hit below uses the
        // reset tapDamage.
        SetClickDamage();
        PopupManager.instance.ClosePopupAll();
        // With hp at 1, the hit kills the current golem whatever tapDamage is.
        BitGolem.instance.nowhp = 1;
        BitGolem.instance.Hit(tapDamage,0); //즉사효과
        PlayerData.instance.cData.coin = 0; //리셋시 재화0
        UIManager.instance.InitCharacterInfo();

        isFormat = false;
    }

    /// <summary>
    /// Brings every accumulated value back to its neutral start. SetClickDamage calls this first,
    /// so relic, part and customize bonuses add to a clean base each time instead of piling onto
    /// the last result.
    /// </summary>
    public void InitValue()
    {
        //초기화
        //피규어 데미지 오리진
        for (int i = 0; i < PlayerData.instance.cData.upgrade.Count; i++)
        {
            // figureDamage and faddValue must be at least as long as cData.upgrade.
            figureDamage[i] = 0;
            faddValue[i] = 1;
        }
        //스킬
        for (int i= 0; i < 6; i++)
        {
            skillValue[i] = 0;
            skillCoolValue[i] = 0;
            skillEffectValue[i] = 1;
        }
        tapDamage = 0;            
        tValue = 1;					
        figuresDamage = 0;			
        fValue = 1;					
        changeValue = 0;			
        allValue = 1;				
        lastValue = 1;				
        rankRewardValue = 1;		
        // Additive bonuses build on these bases: criValue from 10, criChance from 0.01.
        criValue = 10;				
        criChance = 0.01;			
        criCValue = 0;				
        gGold = 1;					
        sGold = 1;
        cGold = 1;
        offlineGold = 1;			
        allGold = 1;				
        cChance = 1;				
        gChance = 1;
        x10Chance = 0;				
        gHpValue = 1;				
        sHpValue = 1;				
        sTimeValue = 1;             
        formatBonus = 1;
        saleCost = 1;
        minusMonCount = 0;
        //-----------------------------
        allValue += testAllValue;
    }

    public void SetClickDamage(bool uiReset = true)
    {
        // The order matters: bonuses must be gathered before SetSkill, which reads skillValue and
        // skillCoolValue from SetRelicOption.
        InitValue();
        //------------착용 적용 유물 옵션 적용
        SetRelicOption();
        SetPartSkillOption();
        SetCustomizeOption();
        SetSkill();

        // Chance from relics and customize is added only once, after all bonuses have been
        // gathered.
        criChance += criCValue;
        // The timer is above the cooldown only during the active part. Example: a 30 s duration
        // and 300 s cooldown start at 330 and give the bonus until the timer reaches 300. An
        // effect of 50 means × 1.5.
        if (PlayerData.instance.cData.timeList.skill2Time > skillCoolTIme[1])
        {
            tValue *= (1 + (skillEffect[1] * 0.01));
        }
        if (PlayerData.instance.cData.timeList.skill3Time > skillCoolTIme[2])
        {
            fValue *= (1 + (skillEffect[2] * 0.01));
        }
        if (PlayerData.instance.cData.timeList.etcItem1 > 0)
        {
            tValue *= 2;
        }
        if (PlayerData.instance.cData.timeList.etcItem2 > 0)
        {
            fValue *= 2;
        }
        // An expired rank reward clears its level before the multiplier is chosen.
        if (PlayerData.instance.cData.timeList.rankRewardTime == 0) //보상시간이 없으면
        {
            PlayerData.instance.cData.rankRewardNum = 0;
        }
        // Rank levels 1 to 5 set multipliers 5, 10, 30, 50 and 100 and trophy sprites 0 to 4. Any
        // other level keeps the 1 from InitValue and leaves the trophy as it was.
        switch (PlayerData.instance.cData.rankRewardNum)
        {
            case 0:
                rankRewardValue = 1;
                trophy.SetActive(false);
                break;
            case 1:
                rankRewardValue = 5;
                trophy.SetActive(true);
                trophy.GetComponent<UnityEngine.UI.Image>().sprite = trophy_sprite[0];
                break;
            case 2:
                rankRewardValue = 10;
                trophy.SetActive(true);
                trophy.GetComponent<UnityEngine.UI.Image>().sprite = trophy_sprite[1];
                break;
            case 3:
                rankRewardValue = 30;
                trophy.SetActive(true);
                trophy.GetComponent<UnityEngine.UI.Image>().sprite = trophy_sprite[2];
                break;
            case 4:
                rankRewardValue = 50;
                trophy.SetActive(true);
                trophy.GetComponent<UnityEngine.UI.Image>().sprite = trophy_sprite[3];
                break;
            case 5:
                rankRewardValue = 100;
                trophy.SetActive(true);
                trophy.GetComponent<UnityEngine.UI.Image>().sprite = trophy_sprite[4];
                break;
        }
        for (int i = 0; i < 32; i++)
        {
            // The first 32 figures also get a part-level factor of 1 + 0.1 × 2^partLevel. Example:
            // part level 0 gives 1.1, and level 3 gives 1.8.
            figureDamage[i] = FigureDamage(i, 0) * faddValue[i] * fValue * (1 + FigurePartsManager.instance.MaxPartReturn()) * allValue *
                            (1 + (Math.Pow(2, PlayerData.instance.cData.parts[i].partLevel)) * 0.1) * lastValue * rankRewardValue; //장식 값이 너무 높아서 
            figuresDamage += figureDamage[i];
        }
        // Figures from index 32 on have no part-level factor.
        for (int i = 32; i < PlayerData.instance.cData.upgrade.Count; i++)
        {
            figureDamage[i] = FigureDamage(i, 0) * faddValue[i] * fValue * (1 + FigurePartsManager.instance.MaxPartReturn()) * allValue * lastValue * rankRewardValue;
            figuresDamage += figureDamage[i];
        }
        // changeValue moves that share of total figure damage into tap damage before the tap
        // multipliers apply.
        tapDamage = (TapDamage() + figuresDamage * changeValue) * tValue * allValue * lastValue * rankRewardValue;
        // A quarter of tap and figure damage combined.
        lighteningDamage = (tapDamage+ figuresDamage)/4;
        //---------------------------퀘스트
        PlayerData.instance.cData.quest[2].value = PlayerData.instance.cData.hStage;
        PlayerData.instance.cData.quest[4].value = RelicManager.instance.RelicCount();
        PlayerData.instance.cData.quest[5].value = figuresDamage;
        PlayerData.instance.cData.quest[10].value = PlayerData.instance.cData.formatCount;
        //---------------------------

        if(uiReset)
        UIManager.instance.InitCharacterInfo();
    }

    /// <summary>
    /// Applies every part skill each figure has unlocked. Above level 1000 each threshold moves up
    /// by 1000, so a figure unlocks its skills a second time.
    /// </summary>
    private void SetPartSkillOption()
    {
        int[] value = new int[PlayerData.instance.cData.upgrade.Count];
        for (int i = 0; i < PlayerData.instance.cData.upgrade.Count; i++) 
        {
            if (PlayerData.instance.cData.upgrade[i] > 1000) value[i] = 1;
            else value[i] = 0;
            
            for (int k = 0; k < FigureManager.instance.skillNeedLevel.Length; k++)
            {
                // The loop stops at the first threshold not reached. Example: thresholds 10, 25,
                // 50 at level 30 apply skills 0 and 1, and at level 1010 they become 1010, 1025,
                // 1050, so only skill 0 applies.
                if (PlayerData.instance.cData.upgrade[i] >= FigureManager.instance.skillNeedLevel[k]+ value[i]*1000)
                {
                    SetPartSkill(FigureManager.instance.list[i].partsSkillDetail[k],i);
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Adds skillValue percent to the field that matches the skill type; the figure-only bonus goes
    /// to faddValue[num]. Skill types with no case add nothing.
    /// </summary>
    private void SetPartSkill(PartsSkillDetail partsSkillDetail, int num)
    {
        switch (partsSkillDetail.skill)
        {
            case CustomizeSkill.전체데미지:
                allValue += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.탭데미지:
                tValue += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.해당피규어데미지:
                faddValue[num] += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.피규어데미지:
                fValue += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.치명타확률:
                criCValue += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.치명타데미지:
                criValue += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.골렘드롭코인:
                gGold += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.고양이드롭코인:
                cGold += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.고양이출현확률:
                cChance += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.랜덤보석드롭확률:
                gChance += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.전체드롭코인:
                allGold += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.피규어데미지전환:
                changeValue += (partsSkillDetail.skillValue * 0.01);
                break;
            case CustomizeSkill.최종데미지:
                    lastValue += (partsSkillDetail.skillValue * 0.01) ;
                break;
        }
    }

    // -------------------------------------------------------------------------------------------- 커스터마이징 누적 추가
    public int TotalBackFloor() //백브로시 완성 퀘스트용임-fromfigureChange라서 보정값필요 -> 근데 누적이라상관없노
    {
        int count = 0;

        for (int i =1; i < PlayerData.instance.tabNum[14]; i++)
        {
            if (PlayerData.instance.cData.customize[14].isGet[i] == true)
            {
                count += 1;
            }
        }
        for (int i = 1; i < PlayerData.instance.tabNum[15]; i++)
        {
            if (PlayerData.instance.cData.customize[15].isGet[i] == true)
            {
                count += 1;
            }
        }
        return count;
    }
    //-------------------------------------------------------------------------------------------- 유물옵션적용 메소드
    private void SetRelicOption()
    {
        for (int i = 0; i < PlayerData.instance.cData.relic.Count; i++)
        {
            if (PlayerData.instance.cData.relic[i] > 0)
            {
                allValue += (PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].dValue * 0.01);
                switch (i)
                {
                    case 0:
                        // Indices 0 to 9 alternate between extra duration and cooldown cut for
                        // skills 0 to 4. They assign rather than add, which works because each
                        // index writes its own slot.
                        skillValue[0] = PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value;
                        break;
                    case 1:
                        skillCoolValue[0] = PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value;
                        break;
                    case 2:
                        skillValue[1] = PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value;
                        break;
                    case 3:
                        skillCoolValue[1] = PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value;
                        break;
                    case 4:
                        skillValue[2] = PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value;
                        break;
                    case 5:
                        skillCoolValue[2] = PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value;
                        break;
                    case 6:
                        skillValue[3] = PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value;
                        break;
                    case 7:
                        skillCoolValue[3] = PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value;
                        break;
                    case 8:
                        skillValue[4] = PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value;
                        break;
                    case 9:
                        skillCoolValue[4] = PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value;
                        break;
                    case 10:
                        criCValue += (PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01);
                        break;
                    case 11:
                        criValue += (PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01);
                        break;
                    case 12:
                        // Example: relic level 3 with value 5 raises tValue by 0.15.
                        tValue += (PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01);
                        break;
                    case 13:
                        gGold += (PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01);
                        break;
                    case 14:
                        cGold += (PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01);
                        break;
                    case 15:
                        cChance += (PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01);
                        break;
                    case 16:
                        fValue += (PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01);
                        break;
                    case 17:
                        allValue += PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01;
                        break;
                    case 18:
                        gChance += (PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01);
                        break;
                    case 19:
                        // Indices 19, 20 and 23 subtract, lowering gHpValue, sHpValue and saleCost
                        // from their base of 1.
                        gHpValue -= PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01;
                        break;
                    case 20:
                        sHpValue -= PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01;
                        break;
                    case 21:
                        sTimeValue += PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01;
                        break;
                    case 22:
                        formatBonus += PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01;
                        break;
                    case 23:
                        saleCost -= PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01;
                        break;
                    case 24: //부활 옵션
                        // value is truncated to int before multiplying, so 1.5 per level counts as
                        // 1.
                        minusMonCount = PlayerData.instance.cData.relic[i] * (int)RelicManager.instance.list[i].value;
                        break;
                    case 25:
                        offlineGold += PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01;
                        break;
                    case 26:
                        x10Chance += PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01;
                        break;
                    case 27:
                        sGold += PlayerData.instance.cData.relic[i] * RelicManager.instance.list[i].value * 0.01;
                        break;
                }
            }
        }
    }
    /// <summary>
    /// The equipped item's skill type picks the field, but the amount comes from
    /// CustomizeHighValue, the best option owned in that category, not the equipped item's own
    /// value. A category whose equipped item isn't owned adds nothing.
    /// </summary>
    private void SetCustomizeOption()
    {
        for (int i = 0; i < PlayerData.instance.cData.customize.Count; i++)
        {
            if (PlayerData.instance.cData.customize[i].isGet[PlayerData.instance.cData.customize[i].equip] == true) //착용중인거 가져왔나
            {
                    switch (CustomizeManager.instance.list[i].customize_option[PlayerData.instance.cData.customize[i].equip].skill)
                    {
                        case CustomizeSkill.전체데미지:
                            allValue += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.탭데미지:
                            tValue += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.피규어데미지:
                            fValue += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.치명타확률:
                            criCValue += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.치명타데미지:
                            criValue += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.골렘드롭코인:
                            gGold += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.고양이드롭코인:
                            cGold += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.고양이출현확률:
                            cChance += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.랜덤보석드롭확률:
                            gChance += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.전체드롭코인:
                            allGold += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.최종데미지:
                            lastValue += CustomizeHighValue(i);
                            break;
                        case CustomizeSkill.최종데미지_누적:
                            lastValue += (0.01 * TotalBackFloor());
                            break;
                    }
            }

        }
    }

    private double CustomizeHighValue(int num)
    {
        // Starts at 0, so a category with nothing owned, or only values of 0 or below, returns 0.
        double val = 0;
        for (int i = 0; i < CustomizeManager.instance.list[num].customize_option.Count; i++)
        {
            // Returns the best owned option in the category, scaled by 0.01.
            if (PlayerData.instance.cData.customize[num].isGet[i] == true)
            {
                if (CustomizeManager.instance.list[num].customize_option[i].skillValue * 0.01 > val)
                { 
                    val = CustomizeManager.instance.list[num].customize_option[i].skillValue * 0.01;
                }
            }
        }
        return val;
    }

    /// <summary>
    /// Prestige reset: clears offline coin drops, figure upgrades, skill levels and skills 0 to 4's
    /// timers, resets level, coin and monster count, adds 1 to formatCount and sends it to the
    /// ranking, then shows the end popup for the chosen mode.
    /// </summary>
    public void Format(bool benchMark = false)
    {
        //오프라인 코인 보상지우기
        for (int i = 0; i < PlayerData.instance.DropItemP.transform.GetChild(0).childCount; i++)
        {
            if (PlayerData.instance.DropItemP.transform.GetChild(0).GetChild(i).gameObject.activeSelf)
                PlayerData.instance.DropItemP.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < PlayerData.instance.cData.upgrade.Count; i++)
        {
            PlayerData.instance.cData.upgrade[i] = 0;
        }
        for (int i = 0; i < PlayerData.instance.cData.skill.Count; i++)
        {
            PlayerData.instance.cData.skill[i] = 1;
        }
        // skill6Time is left as is, so the reset skill keeps its cooldown through a Format.
        PlayerData.instance.cData.timeList.skill1Time = 0;
        PlayerData.instance.cData.timeList.skill2Time = 0;
        PlayerData.instance.cData.timeList.skill3Time = 0;
        PlayerData.instance.cData.timeList.skill4Time = 0;
        PlayerData.instance.cData.timeList.skill5Time = 0;
        FigureManager.instance.InGameSet();
        PlayerData.instance.cData.mainLevel = 1;
        PlayerData.instance.cData.coin = 0;
        PlayerData.instance.cData.formatCount+=1;
        BitGolem.instance.monCount = 0;
        PlayerData.instance.cData.noBoss = false;
        isFormat = true;
        GPGSManager.instance.SetRanking(PlayerData.instance.cData.formatCount,1); //환생

        if (benchMark)
        {
            PlayerData.instance.cData.isBenchMark2 = true;
            PopupManager.instance.popupWindow[(int) _UIData._Popup.CheckMidEnd].transform.GetChild(0).gameObject.SetActive(false);
            PopupManager.instance.popupWindow[(int) _UIData._Popup.CheckMidEnd].transform.GetChild(1).gameObject.SetActive(true);
            PopupManager.instance.popupWindow[(int) _UIData._Popup.CheckMidEnd].transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            PopupManager.instance.popupWindow[(int) _UIData._Popup.GameOver].transform.GetChild(0).gameObject.SetActive(false); //벤치마크 아닐때 꺼야하는 UI
            PopupManager.instance.popupWindow[(int) _UIData._Popup.GameOver].transform.GetChild(1).gameObject.SetActive(true);
            PopupManager.instance.popupWindow[(int) _UIData._Popup.GameOver].transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
        }
        
        PlayerData.instance.offlineCoinBox.SetActive(false);
        // Invoke uses scaled time, so a paused or slowed game pushes StageSkip back; until it
        // runs, isFormat stays true and the stage is unchanged.
        Invoke("StageSkip", 3f);
    }
}
