// What coins, gems and hammers buy: figure and main levels, skills and their reset, relics,
// format, quest rewards and customize items.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : Game
{
    [Fact]
    public void FigureLevelUpBuysOneTenAndAHundredLevels()
    {
        Start();
        // A million coins covers every buy below, so each cost can be read back as the drop in
        // coins.
        Data.coin = 1e6;
        var figures = FigureManager.instance;
        figures.LevelUp(0);
        Assert.Equal(1, Data.upgrade[0]);
        // The first level costs 3; the ten- and hundred-level buys are checked against the total
        // spent since the start, not per step.
        Near(1e6 - 3, Data.coin);
        Assert.True(figures.inGameFigure[0].activeSelf);
        figures.LevelUp10(0);
        Assert.Equal(11, Data.upgrade[0]);
        Near(1e6 - Levels(3, 0, 11), Data.coin);
        figures.LevelUp100(0);
        Assert.Equal(111, Data.upgrade[0]);
        Near(1e6 - Levels(3, 0, 111), Data.coin);
        // Quest 9 follows this figure's level, so it reads 111 as well.
        Assert.Equal(111, Data.quest[9].value);
        Assert.EndsWith(": 111", TextAt(figures.figureList[0], 2));
        Assert.Equal("DPS: " + UIManager.instance.ShowCoin(PlayManager.instance.figureDamage[0]), TextAt(figures.figureList[0], 3));

        // With one coin the next level is unaffordable: level and coins stay put and the row's
        // level-up button, child 6, turns non-interactable.
        Data.coin = 1;
        figures.LevelUp(0);
        Assert.Equal(111, Data.upgrade[0]);
        Assert.Equal(1, Data.coin);
        Assert.False(figures.figureList[0].transform.GetChild(6).GetComponent<Button>().interactable);
    }

    // Each level-up takes an effect from a pool of ten; an ended effect goes back to the pool.
    [Fact]
    public void FigureLevelsUpMoreTimesInARowThanTheEffectPoolHolds()
    {
        Start();
        Data.coin = 1e6;
        for (int i = 0; i < 14; i++)
        {
            FigureManager.instance.LevelUp(0);
            // The 0.2-second gap between buys lets effects end and return to the pool, so all 14
            // levels still land.
            Wait(0.2f);
        }
        Assert.Equal(14, Data.upgrade[0]);
    }

    [Fact]
    public void MainLevelUpRaisesTapDamage()
    {
        Start();
        Data.coin = 10;
        var main = CustomizeManager.instance;
        main.LevelUp(1);
        Assert.Equal(2, (int)Data.mainLevel);
        // Level 1 to 2 costs 6.45, leaving 3.55 of the 10 coins, and tap damage becomes 2 × 1.05²
        // before the tap items.
        Near(10 - 6.45, Data.coin);
        Near(2 * Math.Pow(1.05, 2) * 2, PlayManager.instance.tapDamage); // tap items x2
        Assert.EndsWith(": 2", main.level_Text.text);
        Assert.Equal(UIManager.instance.ShowCoin(PlayManager.instance.tapDamage), UIManager.instance.tapDamageText.text);

        // 8.19 exceeds the 3.55 left, so the level holds and popup 9 opens.
        main.LevelUp(1); // level 2 costs 8.19
        Assert.Equal(2, (int)Data.mainLevel);
        Assert.True(Popup(9).activeSelf);
    }

    [Fact]
    public void SkillLevelUpSpendsCoinsAndRaisesTheEffect()
    {
        Start();
        // Skill 0's next level costs 25 × 1.075^200 × 3; holding one and a half times that leaves
        // half after the buy.
        double cost = 25 * Math.Pow(1.075, 200) * 3;
        Data.coin = cost * 1.5;
        CustomizeManager.instance.SkillLevelUp(0);
        Assert.Equal(2, Data.skill[0]);
        Near(cost * 0.5, Data.coin);
        // The effect is 5 plus 0.5 a level: level 2 gives 6.
        Near(5 + 2 * 0.5, PlayManager.instance.skillEffect[0]);
        GameObject row = CustomizeManager.instance.skillObject[0];
        Assert.EndsWith(": 2", TextAt(row, 2));
        // The next price shown uses exponent 350 where the first used 200.
        Assert.Equal(UIManager.instance.ShowCoin(25 * Math.Pow(1.075, 350) * 3), TextAt(row, 4, 2));
    }

    [Fact]
    public void UsingASkillAppliesItsEffectUntilItsTimeRunsOut()
    {
        Start();
        double tap = PlayManager.instance.tapDamage;
        PlayManager.instance.UseSkill(1);
        Near(tap * 2.2, PlayManager.instance.tapDamage); // +100% and +20% a level
        // 630 seconds is 30 of effect plus 600 of cooldown: after 31 seconds the damage is back,
        // about 598 seconds remain, and the text reads 09:5x.
        Assert.Equal(630, (int)Data.timeList.skill2Time);
        Wait(0.1f);
        // The shown time is 00:30 or 00:29, depending on where the tick falls.
        Assert.Contains(UIManager.instance.skillTimeText[1].text, new[] { "00:30", "00:29" });
        Wait(31);
        Near(tap, PlayManager.instance.tapDamage);
        Assert.InRange((int)Data.timeList.skill2Time, 597, 599);
        Assert.StartsWith("09:5", UIManager.instance.skillTimeText[1].text);
    }

    [Fact]
    public void SkillResetWithGemsClearsTheTimersOrSendsToTheShopWhenShort()
    {
        Start();
        PlayManager.instance.UseSkill(1);
        PopupManager.instance.OpenPopup(2);
        Wait(0.1f);
        Assert.Equal("15", TextAt(Popup(2), 0, 3, 0)); // 600 s of cooldown at 1.5 gems a minute
        Data.gam = 14;
        // With 14 of the 15 gems the reset pays nothing: gems and timer stay, popup 2 closes and
        // shop popup 5 opens.
        PlayManager.instance.SkillReset(1);
        Assert.Equal(14, (int)Data.gam);
        Assert.True(Popup(5).activeSelf);
        Assert.False(Popup(2).activeSelf);
        Assert.True(Data.timeList.skill2Time > 600);

        Back();
        PopupManager.instance.OpenPopup(2);
        Data.gam = 15;
        // Paying 15 gems leaves 0, clears skill2Time and sets skill6Time to 3601.
        PlayManager.instance.SkillReset(1);
        Assert.Equal(0, (int)Data.gam);
        Assert.Equal(0, (int)Data.timeList.skill2Time);
        Assert.Equal(3601, (int)Data.timeList.skill6Time);
        Assert.False(Popup(2).activeSelf);
    }

    [Fact]
    public void SkillResetByAdClearsTheTimers()
    {
        Start();
        PlayManager.instance.UseSkill(1);
        PopupManager.instance.OpenPopup(2);
        // SkillReset(0) takes the ad path; after the half-second wait the ad is counted once and
        // the timer is cleared.
        PlayManager.instance.SkillReset(0);
        Wait(0.5f);
        Assert.Equal(1, (int)Data.adsCount);
        Assert.Equal(0, (int)Data.timeList.skill2Time);
    }

    [Fact]
    public void RelicDrawSpendsHammersAndGivesARelic()
    {
        Start();
        Data.hammer = 1;
        var relics = RelicManager.instance;
        var button = relics.GetRelicButton.GetComponent<Button>();
        PopupManager.instance.OpenPopup(4);
        Assert.True(button.interactable);
        // The draw spends the one hammer and disables the button at once; the relic shows after
        // the 2.2-second draw.
        relics.GetRelic();
        Assert.Equal(0, Data.hammer);
        Assert.False(button.interactable);
        Wait(2.2f);
        Assert.Equal(1, relics.RelicCount());
        Assert.True(relics.RelicObject[Data.relic.IndexOf(1)].activeSelf);
        Assert.True(relics.GetRelicWindow.activeSelf);
        Assert.Equal("4", TextAt(relics.GetRelicButton, 0, 1)); // the next draw: round(2 * 1.35^2)
        Assert.Equal(1, Data.quest[4].value);
    }

    [Fact]
    public void RelicUpgradeSpendsHammersAndRaisesItsOption()
    {
        Start();
        Data.relic[12] = 1; // tap damage +20% a level, all damage +5% a level
        Data.hammer = 2;
        PopupManager.instance.OpenPopup(4);
        // The upgrade to level 2 costs both hammers and raises tap damage to 1.05 × (2 + 0.4) ×
        // 1.1.
        RelicManager.instance.UpgradeRelic(12);
        Assert.Equal(2, Data.relic[12]);
        Assert.Equal(0, Data.hammer);
        Near(1.05 * (2 + 0.4) * 1.1, PlayManager.instance.tapDamage);
        Assert.StartsWith("Lv.2", TextAt(RelicManager.instance.RelicObject[12], 0, 2));

        // With no hammers left the second upgrade pays nothing, the relic stays at level 2 and
        // popup 9 opens.
        RelicManager.instance.UpgradeRelic(12);
        Assert.Equal(2, Data.relic[12]);
        Assert.True(Popup(9).activeSelf);
    }

    [Fact]
    public void FormatResetsProgressAndPaysGemsAndHammers()
    {
        Start();
        Data.mainLevel = 500;
        // Stage 95 fixes the payout: 95 / 20 gives 4 gems and ((95 − 35) / 15)^1.7 = 4^1.7, times
        // 2.1, gives the hammers.
        Data.stage = 95;
        Data.coin = 1e6;
        Data.upgrade[0] = 10;
        Data.skill[0] = 3;
        PopupManager.instance.OpenPopup(22);
        Assert.True(Popup(22).transform.GetChild(0).gameObject.activeSelf);
        // Upgrades, skills, main level and format count change at once; the stage resets only
        // after 3.1 seconds, and the rewards and cleared coins come after 3 more.
        PlayManager.instance.Format();
        Assert.Equal(0, Data.upgrade[0]);
        Assert.Equal(1, Data.skill[0]);
        Assert.Equal(1, (int)Data.mainLevel);
        Assert.Equal(1, (int)Data.formatCount);
        Assert.True(Popup(22).transform.GetChild(1).gameObject.activeSelf);
        Wait(3.1f);
        Assert.Equal(1, (int)Data.stage);
        Assert.False(PlayManager.instance.isFormat);
        Wait(3);
        Assert.Equal(4, (int)Data.gam); // stage / 20
        Near(2.1 * Math.Pow(4, 1.7), Data.hammer); // 2.1 * ((stage - 35) / 15)^1.7
        Assert.Equal(0, Data.coin);
    }

    [Fact]
    public void BenchmarkFormatMarksTheBenchmarkAndStartsOver()
    {
        Start();
        Data.mainLevel = 500;
        Data.stage = 200;
        PopupManager.instance.OpenPopup(33);
        Assert.True(Popup(33).transform.GetChild(0).gameObject.activeSelf);
        // Format(true) at stage 200 sets isBenchMark2, swaps the popup's first child for the
        // second, and after 6 seconds resets to stage 1 with 10 gems.
        PlayManager.instance.Format(true);
        Assert.True(Data.isBenchMark2);
        Assert.False(Popup(33).transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Popup(33).transform.GetChild(1).GetChild(0).gameObject.activeSelf);
        Wait(6);
        Assert.Equal(1, (int)Data.stage);
        Assert.Equal(10, (int)Data.gam);
    }

    [Fact]
    public void QuestRewardIsClaimedOnceTheTargetIsReached()
    {
        Start();
        Data.quest[7].value = 9; // taps: the first target is 10
        Tap(1);
        Wait(0.2f);
        Assert.Equal(10, Data.quest[7].value);
        PopupManager.instance.OpenPopup(3);
        Transform claim = QuestManager.instance.quest[7].transform.GetChild(3);
        Assert.True(claim.GetComponent<Button>().interactable);
        // Claiming pays 5 gems, advances the quest to level 1 and disables the claim button, whose
        // text then reads 10.
        QuestManager.instance.Reward(7);
        Assert.Equal(5, (int)Data.gam);
        Assert.Equal(1, Data.quest[7].level);
        Assert.False(claim.GetComponent<Button>().interactable);
        Assert.Equal("10", claim.GetChild(2).GetComponent<Text>().text);
    }

    [Fact]
    public void CustomizeItemIsUnlockedWithGemsAndEquipped()
    {
        Start();
        Data.gam = 20;
        var custom = CustomizeManager.instance;
        PopupManager.instance.OpenPopup(7);
        custom.SelectTab(1);
        custom.Select(2); // 20 gems, crit damage +20%
        Assert.True(custom.openGam_Button.activeSelf);
        Assert.True(custom.openGam_Button.GetComponent<Button>().interactable);
        custom.OpenCustomize();
        Assert.Equal(0, (int)Data.gam);
        Assert.True(Data.customize[1].isGet[2]);
        Assert.True(custom.equip_Button.activeSelf);
        // Crit is still 10 after unlocking and 10.2 once equipped, so an item's effect applies
        // only on equip.
        Assert.Equal(10, PlayManager.instance.criValue);
        custom.EquipCustomize();
        Assert.Equal(2, (int)Data.customize[1].equip);
        Near(10.2, PlayManager.instance.criValue);

        Assert.True(custom.Detail.transform.GetChild(1).gameObject.activeSelf);
        custom.Select(0); // no quest: its quest rows are hidden
        Assert.False(custom.Detail.transform.GetChild(1).gameObject.activeSelf);
    }
}
