// The rules the jobs rest on: costs around figure level 1000, HP curves, crit, gold, relic costs,
// part levels, reproducible hacking draws, the skill reset price and the best customize option.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test sets Data fields directly and compares the managers' results with values worked out
/// here through Near and Levels.
/// </summary>
public class RuleTests : Game
{
    [Fact]
    public void FigureCostStopsAt1000ThenTakesOneBigStepThenRunsTenTimesDearer()
    {
        Start();
        var play = PlayManager.instance;
        var figures = FigureManager.instance;
        // A request for 100 levels from 999 is priced only up to level 1000.
        Data.upgrade[0] = 999;
        Near(Levels(3, 999, 1000), play.FigureCost(0, 100));
        Data.upgrade[0] = 1000;
        // The step from 1000 costs 10.75 times the 999 step, and from 1001 on the first Levels
        // argument moves from 3 to 30.
        Near(10.75 * Levels(3, 999, 1000), play.FigureCost(0, 10));
        Data.upgrade[0] = 1001;
        Near(Levels(30, 1001, 1003), play.FigureCost(0, 2));

        Data.upgrade[0] = 995;
        Data.coin = 2 * Levels(3, 995, 1000);
        // LevelUp10 from 995 stops at 1000 and charges five levels, leaving half the coins.
        figures.LevelUp10(0);
        Assert.Equal(1000, Data.upgrade[0]);
        Near(Levels(3, 995, 1000), Data.coin);

        Data.upgrade[1] = 950;
        Data.coin = 2 * Levels(30, 950, 1000);
        // LevelUp100 from 950 also stops at 1000 and charges only up to it.
        figures.LevelUp100(1);
        Assert.Equal(1000, Data.upgrade[1]);
        Near(Levels(30, 950, 1000), Data.coin);
        Transform row = figures.figureList[1].transform;
        // At 1000 the row hides children 4 and 5 and its button label shows the Script_020 text.
        Assert.False(row.GetChild(4).gameObject.activeSelf || row.GetChild(5).gameObject.activeSelf);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("Script_020"), row.GetChild(6).GetChild(3).GetComponent<Text>().text);

        Data.coin = 2 * 10.75 * Levels(30, 999, 1000);
        // A single LevelUp then passes 1000 by paying the 10.75 step.
        figures.LevelUp(1);
        Assert.Equal(1001, Data.upgrade[1]);
        Near(10.75 * Levels(30, 999, 1000), Data.coin);
    }

    [Fact]
    public void GolemHpGrows157TimesAStageTo150Then117AndTheBossHasFiveTimes()
    {
        Start();
        var golem = BitGolem.instance;
        Data.stage = 149;
        double hp149 = golem.GolemHp();
        Data.stage = 150;
        double hp150 = golem.GolemHp();
        Data.stage = 151;
        Near(18.5 * Math.Pow(1.57, 150), hp150);
        // hp150 / hp149 = 1.57 and hp151 / hp150 = 1.17, so 1.57 applies through stage 150 and
        // 1.17 from stage 151.
        Near(1.57, hp150 / hp149);
        Near(1.17, golem.GolemHp() / hp150);
        Near(5 * golem.GolemHp(), golem.BossHp());
        Data.stage = 5000; // the final golem: past double's range, held at its largest value
        Assert.Equal(double.MaxValue, golem.GolemHp());
        // BossHp is held at the same limit instead of overflowing.
        Assert.Equal(double.MaxValue, golem.BossHp());
    }

    [Fact]
    public void CritSkillAddsCritChanceAndACritMultipliesTheHitByCriValue()
    {
        Start();
        var golem = BitGolem.instance;
        Data.skill[4] = 45; // skill 5: +10% and +2% a level, so +100% while it runs
        // HP is set high so 20 hits never kill the golem and each hit's damage can be measured.
        golem.nowhp = golem.maxhp = 1e9;
        int Crits()
        {
            int crits = 0;
            for (int i = 0; i < 20; i++)
            {
                double hp = golem.nowhp;
                golem.Hit(1, 1);
                double dealt = hp - golem.nowhp;
                // A hit deals either 1 or criValue, so a crit multiplies the 1 damage by criValue.
                Assert.True(dealt == 1 || dealt == PlayManager.instance.criValue, "dealt " + dealt);
                if (dealt != 1) crits++;
            }
            return crits;
        }
        int before = Crits(); // 1% a hit
        // At 1% a hit, 20 hits almost always give 0 to 4 crits.
        Assert.InRange(before, 0, 4);
        PlayManager.instance.UseSkill(4);
        // While the skill runs every hit crits, and quest 11 counts all crits: before + 20.
        Assert.Equal(20, Crits());
        Assert.Equal(before + 20, Data.quest[11].value);
    }

    [Fact]
    public void GoldFormulasFollowGolemHpWithTheirOwnBonuses()
    {
        Start();
        var play = PlayManager.instance;
        Data.stage = 200;
        Data.relic[26] = 100; // every x10 roll comes up
        Data.upgrade[0] = 10;
        play.SetClickDamage();
        double hp = BitGolem.instance.GolemHp();
        double gold = hp * (0.02 + 0.00045 * 150); // the stage share stops at 150
        Near(gold * 10 * 3, play.GolemGold()); // golem coins x3 from the start items
        Near(gold * 6, play.BossGold()); // no x10 roll for the boss
        Near(gold * 10 * 10, play.CatGold());
        // 3600 divided by hp / figuresDamage + 0.5 gives the kills in an hour, and each kill is
        // worth 3 × gold.
        double hour = 3 * gold * 3600 / (hp / play.figuresDamage + 0.5);
        Near(hour, play.OfflineGold(3600));
        Near(72 * hour, play.OfflineGold(100 * 3600)); // capped at 72 h
    }

    [Fact]
    public void RelicDrawCostGrowsWithRelicsOwnedAndUpgradeCostWithLevel()
    {
        Start();
        var relics = RelicManager.instance;
        Data.relic[0] = 1;
        Data.relic[1] = 3;
        PopupManager.instance.OpenPopup(4);
        Assert.Equal("7", TextAt(relics.GetRelicButton, 0, 1)); // round(3 * 1.35^3)
        Assert.Equal("2", TextAt(relics.RelicObject[0], 0, 4, 2)); // ceil(0.7 * 2^1.5)
        Assert.Equal("6", TextAt(relics.RelicObject[1], 0, 4, 2)); // ceil(0.7 * 4^1.5)
        Data.relic[2] = 8;
        // Upgrading level 8 costs ceil(0.7 × 9^1.5) = ceil(18.9) = 19.
        Assert.Equal(13, relics.NeedHammer_Get());
        Assert.Equal(19, relics.NeedHammer_Upgrade(2));
    }

    [Fact]
    public void PartsClimbSeveralLevelsFromTheirPieces()
    {
        Start();
        var parts = FigurePartsManager.instance;
        Data.parts[0].partPiece = 10; // 1 + 2 + 4 spent: level 3, 3 left
        Data.parts[1].partLevel = 9;
        Data.parts[1].partPiece = 600; // 512 spent: level 10, the top
        // Opening the parts popup applies the pending level-ups, several at once.
        PopupManager.instance.OpenPopup(23);
        Assert.Equal(3, Data.parts[0].partLevel);
        Assert.Equal(3, Data.parts[0].partPiece);
        // Level 3 needs 2^3 = 8 pieces for the next level, hence 3/8. At the top level, 600 - 512
        // leaves 88 pieces and the Script_022 text replaces the count.
        Assert.Equal("3/8", TextAt(parts.parts[0], 1, 1));
        Assert.Equal(10, Data.parts[1].partLevel);
        Assert.Equal(88, Data.parts[1].partPiece);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("Script_022"), TextAt(parts.parts[1], 1, 1));
        // One of 32 parts at the top is 3.125%, shown as 3%.
        Assert.Equal("3%", parts.maxPartText.text); // one of the 32 parts at the top
    }

    [Fact]
    public void HackingDrawsFollowFromTheSavedRelicTableAndDrawCount()
    {
        Start();
        Data.relicTable = 12345;
        Data.sumHacking = 0;
        // The seed and a zero count are saved before the refresh, so the second Start reloads the
        // same seed with a count of 0 and reproduces the draws.
        PlayerData.instance.SaveData();
        HackingManager.instance.FreeRefreshList();
        string drawn = string.Join(" ", Data.hackingQuestData.Select(d => d.questNum + "/" + d.hackerNum));
        // With no lock, one refresh makes 10 draws: five slots, with a company and a hacker each.
        Assert.Equal(10, Data.sumHacking);
        // The companies differ between slots, so the match at the end does not come from a
        // constant draw.
        Assert.True(Data.hackingQuestData.Select(d => d.questNum).Distinct().Count() > 1);

        Start();
        Assert.Equal(0, Data.sumHacking);
        HackingManager.instance.FreeRefreshList();
        Assert.Equal(drawn, string.Join(" ", Data.hackingQuestData.Select(d => d.questNum + "/" + d.hackerNum)));
    }

    [Fact]
    public void SkillResetPriceIsOneAndAHalfGemsAMinuteOfCooldownLeft()
    {
        Start();
        var times = Data.timeList;
        times.skill1Time = 330; // active: its whole 300 s cooldown is left
        times.skill2Time = 80; // cooling: 80 s left
        times.skill3Time = 10; // cooling: 10 s left
        // 300 + 80 + 10 = 390 s, and 390 / 60 × 1.5 = 9.75, rounded up to 10. Without skill 1 it
        // is 90 s, 2.25, rounded up to 3.
        Assert.Equal(10, PlayManager.instance.ResetGam()); // 390 s = 9.75, rounded up
        times.skill1Time = 0;
        Assert.Equal(3, PlayManager.instance.ResetGam());
        times.skill2Time = 0;
        times.skill3Time = 0;
        Assert.Equal(0, PlayManager.instance.ResetGam());
    }

    [Fact]
    public void EquippedCustomizeItemGivesTheBestOptionOwnedInItsTab()
    {
        Start();
        var custom = CustomizeManager.instance;
        Data.customize[8].isGet[1] = true; // all coins +10%, beside item 0's golem coins +200%
        PopupManager.instance.OpenPopup(7);
        custom.SelectTab(8);
        custom.Select(1);
        custom.EquipCustomize();
        Assert.Equal(1, (int)Data.customize[8].equip);
        // allGold takes the best value owned in tab 8, item 0's 2.0, even though item 1 is
        // equipped, while gGold stays 1.
        Near(1 + 2.0, PlayManager.instance.allGold);
        Near(1, PlayManager.instance.gGold);
    }
}
