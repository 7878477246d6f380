// Figure parts: the free, 50-gem and 500-gem draws, the doubled claim and a part's detail.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Draws run a timed reveal and are then claimed one part at a time. Pieces totals ownership
/// including what level-ups spent, so counts compare across levels.
/// </summary>
public class PartsTests : Game
{
    static FigurePartsManager Parts { get { return FigurePartsManager.instance; } }

    // Pieces owned, counting those spent on levels (a level L part took 2^L - 1).
    static int Pieces()
    {
        // For example, a level 3 part holding 2 pieces counts (1 << 3) - 1 + 2 = 9.
        return Data.parts.Sum(p => (1 << p.partLevel) - 1 + p.partPiece);
    }

    // Waits out the draw's 3 s gauge, then takes every revealed part once.
    static int ClaimAll()
    {
        // 3.2 s covers the 3 s gauge with a margin for frame steps.
        Wait(3.2f);
        Assert.True(Parts.getPartsWindow.activeSelf);
        int drawn = Parts.tempGetValue.Sum();
        // All 32 part slots are scanned and each active revealed part is claimed once. Claiming
        // the last one closes the window and the black screen.
        for (int k = 0; k < 32; k++)
            if (Parts.getPartObject[k].activeSelf) Parts.GetPartPiece(k);
        Assert.False(Parts.getPartsWindow.activeSelf);
        Assert.False(Parts.blackScreen.activeSelf);
        return drawn;
    }

    [Fact]
    public void FreeDrawGivesOnePartAndStartsItsCooldown()
    {
        Start();
        PopupManager.instance.OpenPopup(23);
        Parts.GetFree();
        // The free draw sets a 21600 s (6 h) cooldown.
        Assert.Equal(21600, (int)Data.timeList.freeGetTime);
        Assert.False(Parts.freeGetButton.GetComponent<Button>().interactable);
        Assert.True(Parts.getAnimationWindow.activeSelf);
        // k is the first part with a nonzero draw. The free draw gives a single part, so its count
        // equals the whole draw.
        int k = Array.FindIndex(Parts.tempGetValue, v => v > 0);
        int drawn = ClaimAll();
        Assert.InRange(drawn, 1, 3);
        Assert.Equal(drawn, Parts.tempGetValue[k]);
        Assert.Equal(drawn, Pieces());
        // Claimed pieces level the part at once, and even one piece reaches level 1.
        Assert.True(Data.parts[k].partLevel >= 1);
        Transform part = Parts.parts[k].transform.GetChild(0);
        Assert.Equal("+" + Data.parts[k].partLevel, part.GetChild(2).GetComponent<Text>().text);
        Assert.True(part.GetComponent<Button>().interactable);
    }

    [Fact]
    public void GemDrawsCost50And500GemsAndSendToTheShopWhenShort()
    {
        Start();
        // 550 gems pay exactly for one 50-gem draw and one 500-gem draw. The third call then finds
        // too few gems, opens popup 5 and starts no animation.
        Data.gam = 550;
        Parts.GetGam100();
        Assert.Equal(500, (int)Data.gam);
        int drawn = ClaimAll();
        Assert.InRange(drawn, 1, 5);
        Parts.GetGam1000();
        Assert.Equal(0, (int)Data.gam);
        int drawn10 = ClaimAll();
        Assert.InRange(drawn10, 30, 70); // ten draws of 3 to 7
        Assert.Equal(drawn + drawn10, Pieces());

        Parts.GetGam100();
        Assert.True(PopupManager.instance.popupWindow[5].activeSelf);
        Assert.False(Parts.getAnimationWindow.activeSelf);
    }

    [Fact]
    public void DoubleClaimSpends100GemsForTheSamePiecesAgain()
    {
        Start();
        Data.gam = 150;
        // 150 gems pay 50 for the draw and 100 for the doubled claim.
        Parts.GetGam100();
        Wait(3.2f);
        int k = Array.FindIndex(Parts.tempGetValue, v => v > 0);
        int drawn = Parts.tempGetValue[k];
        // GetPartPieceDouble adds the drawn pieces twice, giving 2 × drawn owned, and closes the
        // window.
        Parts.GetPartPieceDouble(k);
        Assert.Equal(0, (int)Data.gam);
        Assert.False(Parts.getPartsWindow.activeSelf);
        Assert.Equal(2 * drawn, Pieces());
    }

    [Fact]
    public void PartDetailShowsItsLevelAndPieces()
    {
        Start();
        Data.parts[3].partLevel = 2;
        Data.parts[3].partPiece = 1;
        // A level 2 part needs 2^2 = 4 pieces for the next level, so the detail shows +2 and 1/4.
        // The trailing < checks that each number ends where markup begins.
        Parts.DetailPart(3);
        GameObject popup = PopupManager.instance.popupWindow[25];
        Assert.True(popup.activeSelf);
        string text = popup.transform.GetChild(0).GetChild(3).GetComponent<Text>().text;
        Assert.Contains("+2<", text);
        Assert.Contains("1/4<", text);
    }
}
