// The fight on the play area: taps, kills and their coins, the boss and its timer, the boss
// button, and the figures' own attacks.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : Game
{
    static BitGolem Golem { get { return BitGolem.instance; } }

    // A golem's coins: 2% (+0.045% a stage) of its HP, times the golem-coin bonus of the
    // customize items owned from the start (tab 8 item 0: +200%).
    static double Coins(double hp, double times)
    {
        return hp * (0.02 + 0.00045 * Data.stage) * times * PlayManager.instance.allGold;
    }

    static void TapUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++) Tap(1);
        Assert.True(done());
    }

    [Fact]
    public void TapsKillTheGolemAndItsCoinsArePaidIntoTheWallet()
    {
        Start();
        double hp = Golem.GolemHp();
        Tap(40);
        Wait(4);
        int kills = Golem.monCount;
        Assert.InRange(kills, 1, 3);
        Assert.Equal(kills, Data.quest[0].value);
        Assert.Equal(kills * Coins(hp, 3), Data.coin, 9);
        Assert.True(Golem.nowhp > 0 && Golem.nowhp <= Golem.GolemHp());
    }

    [Fact]
    public void TenKillsBringTheBossAndItsKillRaisesTheStage()
    {
        Start();
        Data.mainLevel = 60; // one tap kills, once the first kill has recomputed the damage
        TapUntil(() => Golem.mon_type == 1);
        Assert.Equal(10, Golem.monCount);
        Assert.True(UIManager.instance.TimeBar.activeSelf);
        Assert.False(UIManager.instance.MonCount.activeSelf);
        Wait(3);
        Assert.Equal(Golem.BossHp(), Golem.nowhp);

        double coin = Data.coin, gold = Coins(Golem.GolemHp(), 6);
        TapUntil(() => Data.stage == 2);
        Wait(3.5f);
        Assert.Equal(coin + gold, Data.coin, 6);
        Assert.Equal(0, Golem.monCount);
        Assert.NotEqual(1, Golem.mon_type); // a golem, or the bonus creature (a 2% roll)
        Assert.Equal(1, (int)Data.hStage);
        Assert.Equal("STAGE 2", UIManager.instance.stageText.text);
        Assert.False(UIManager.instance.TimeBar.activeSelf);
        Assert.Equal(Golem.GolemHp(), Golem.maxhp);
    }

    [Fact]
    public void BossTimerRunningOutGivesUpTheBoss()
    {
        Start();
        Golem.BossButton();
        Wait(10);
        Assert.Equal(1, Golem.mon_type);
        string left = UIManager.instance.TimeBar.transform.GetChild(1).GetComponent<Text>().text;
        Assert.InRange(double.Parse(left.Substring(0, 4)), 19.5, 20.5);
        Wait(20.05f); // 30 s from the button, but the boss came 0.1 s after it
        Assert.Equal(1, Golem.mon_type);
        Wait(1);
        Assert.Equal(0, Golem.mon_type);
        Assert.True(Data.noBoss);
        Assert.Equal(1, (int)Data.stage);
        Assert.False(UIManager.instance.TimeBar.activeSelf);
        Assert.Equal(Golem.GolemHp(), Golem.nowhp);
    }

    [Fact]
    public void BossButtonCallsTheBossThenGivesItUp()
    {
        Start();
        var button = UIManager.instance.BossBattle.GetComponent<Button>();
        Golem.BossButton();
        Assert.False(button.interactable);
        Wait(3);
        Assert.Equal(1, Golem.mon_type);
        Assert.Equal(Golem.BossHp(), Golem.nowhp);
        Assert.Equal(0, Data.coin); // the forced kill that calls the boss drops nothing
        Assert.True(button.interactable);

        Golem.BossButton();
        Wait(1);
        Assert.Equal(0, Golem.mon_type);
        Assert.True(Data.noBoss);
        Assert.Equal(0, Golem.monCount);
        Assert.False(UIManager.instance.MonCount.activeSelf);
        Assert.False(UIManager.instance.TimeBar.activeSelf);
        Assert.Equal(Golem.GolemHp(), Golem.nowhp);
    }

    [Fact]
    public void GivingUpTheBossStopsItsTimer()
    {
        Start();
        Golem.BossButton();
        Wait(2);
        Golem.BossButton();
        Wait(1);
        Tap(5);
        Wait(1);
        double hp = Golem.nowhp;
        Assert.True(hp < Golem.maxhp);
        Wait(30);
        Assert.Equal(hp, Golem.nowhp);
    }

    [Fact]
    public void ABoughtFigureAttacksTheGolemByItself()
    {
        Start();
        Data.coin = 3;
        FigureManager.instance.LevelUp(0);
        Assert.True(FigureManager.instance.inGameFigure[0].activeSelf);
        double hp = Golem.nowhp, damage = PlayManager.instance.figureDamage[0];
        Assert.True(damage > 0);
        Wait(0.9f);
        Assert.Equal(hp, Golem.nowhp);
        Wait(0.3f); // the missile flies 0.3 s after the 0.8 s wind-up
        double dealt = hp - Golem.nowhp;
        Assert.True(Math.Abs(dealt - damage) < 1e-9 || Math.Abs(dealt - damage * PlayManager.instance.criValue) < 1e-9, "dealt " + dealt);
        Wait(1);
        Assert.True(Golem.nowhp < hp - dealt);
    }
}
