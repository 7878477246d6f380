// Hacking quests (start, time, gem finish, reward, lock, refresh) and the puzzles their pieces fill.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test calls Start, then drives HackingManager directly and reads the results from the Data
/// save fields and from the children of each quest row.
/// </summary>
public class HackingTests : Game
{
    static HackingManager Hacking { get { return HackingManager.instance; } }

    /// <summary>
    /// Slot returns the live entry in Data.hackingQuestData, so assigning through it changes the
    /// quest state that HackingManager reads.
    /// </summary>
    static HackingQuestData Slot(int i)
    {
        return Data.hackingQuestData[i];
    }

    // A slot as a loaded save holds it: this company's reward, this hacker's full time.
    static void SetSlot(int i, int company, int hacker)
    {
        Slot(i).questNum = company;
        Slot(i).hackerNum = hacker;
        // questTime counts down from the hacker's full time, so setting it here makes the slot
        // look freshly drawn rather than partly run.
        Slot(i).questTime = Hacking.hackerTime[hacker];
    }

    /// <summary>
    /// The tests below expect child 4 of a row while its slot is idle, child 5 while it runs and
    /// child 6 once it is cleared.
    /// </summary>
    static bool Shown(int slot, int child)
    {
        return Hacking.questObj[slot].transform.GetChild(child).gameObject.activeSelf;
    }

    [Fact]
    public void StartedQuestRunsItsTimeAndPaysItsReward()
    {
        Start();
        SetSlot(0, 0, 0); // 10 gems, 60 s
        SetSlot(1, 2, 0); // 3 figure pieces, 60 s
        PopupManager.instance.OpenPopup(29);
        Hacking.StartHacking(0);
        Hacking.StartHacking(1);
        Assert.True(Slot(0).isStart && Slot(0).isLock);
        Assert.True(Shown(0, 5));
        Assert.False(Shown(0, 4));
        Wait(30);
        // After 30 of the 60 s, the time left is allowed one second either way of 30, for the
        // frame steps Wait takes.
        Assert.InRange(Slot(0).questTime, 29, 31);
        Wait(31);
        Assert.True(Slot(0).isClear);
        Assert.False(Slot(0).isStart);
        Assert.True(Shown(0, 6));

        // sumHacking counts draws, and collecting a reward redraws that slot's company and hacker,
        // two draws each, so the two rewards add 4.
        int draws = Data.sumHacking;
        Hacking.GetReward(0);
        Hacking.GetReward(1);
        Assert.Equal(10, (int)Data.gam);
        Assert.Equal(3, (int)Data.fPiece);
        Assert.Equal("3", Hacking.fPieceText.text);
        Assert.False(Slot(0).isLock || Slot(0).isClear || Slot(0).isStart);
        Assert.Equal(draws + 4, Data.sumHacking);
        // Once collected, the slot's time is reset to the full time of its newly drawn hacker.
        Assert.Equal(Hacking.hackerTime[Slot(0).hackerNum], Slot(0).questTime);
        Assert.True(Shown(0, 4));
    }

    [Fact]
    public void GemsFinishARunningQuestAtOnce()
    {
        Start();
        SetSlot(1, 0, 3); // 3600 s: ceil(3600 * 0.011) = 40 gems
        PopupManager.instance.OpenPopup(29);
        Hacking.StartHacking(1);
        // Child 5 of the row is the finish button, and its child 2 shows the gem price.
        var finish = Hacking.questObj[1].transform.GetChild(5);
        Assert.Equal("40", finish.GetChild(2).GetComponent<Text>().text);
        // The finish button is disabled right after the start and enabled after about a second.
        Assert.False(finish.GetComponent<Button>().interactable);
        Wait(1.1f);
        Assert.True(finish.GetComponent<Button>().interactable);
        // With one gem short, GamComplete opens popup 5 and leaves the quest running. Back closes
        // that popup before the paid attempt.
        Data.gam = 39;
        Hacking.GamComplete(1);
        Assert.True(PopupManager.instance.popupWindow[5].activeSelf);
        Assert.True(Slot(1).isStart);

        Back();
        Data.gam = 40;
        Hacking.GamComplete(1);
        Assert.Equal(0, (int)Data.gam);
        Assert.True(Slot(1).isClear);
        Assert.False(Slot(1).isStart);
        Assert.True(Shown(1, 6));
    }

    [Fact]
    public void LockedQuestIsKeptThroughFreeAndGemRefreshes()
    {
        Start();
        PopupManager.instance.OpenPopup(29);
        Hacking.LockQuest(2);
        Assert.True(Slot(2).isLock);
        // The company, the hacker and the draw counter are recorded so the refreshes can be
        // checked to leave the locked slot alone.
        int company = Slot(2).questNum, hacker = Slot(2).hackerNum, draws = Data.sumHacking;
        Hacking.FreeRefreshList();
        Assert.Equal(draws + 8, Data.sumHacking); // four slots, a company and a hacker each
        // The free refresh starts a 43200 s (12 h) cooldown and disables its own button.
        Assert.Equal(43200, (int)Data.timeList.freeRefreshTime);
        Assert.False(Hacking.freeRefreshButton.GetComponent<Button>().interactable);
        // With one slot locked, the gem refresh shows a price of 250.
        Assert.Equal("250", Hacking.gameRefreshButton.transform.GetChild(2).GetComponent<Text>().text);

        Data.gam = 250;
        Hacking.GamRefreshList();
        Assert.Equal(0, (int)Data.gam);
        // The paid refresh adds another 8 draws, yet slot 2 keeps its company and hacker.
        Assert.Equal(draws + 16, Data.sumHacking);
        Assert.Equal(company, Slot(2).questNum);
        Assert.Equal(hacker, Slot(2).hackerNum);
        // LockQuest toggles, so a second call on the same slot unlocks it.
        Hacking.LockQuest(2);
        Assert.False(Slot(2).isLock);
    }

    // A finished quest not yet collected keeps its slot (and its lock) once in the price.
    [Fact]
    public void GemRefreshCountsAClearedQuestOnce()
    {
        Start();
        SetSlot(0, 0, 0); // 60 s
        PopupManager.instance.OpenPopup(29);
        Hacking.StartHacking(0);
        Wait(61);
        // Starting a quest locks it, and the lock stays on after it clears.
        Assert.True(Slot(0).isClear && Slot(0).isLock);
        Assert.Equal("250", Hacking.gameRefreshButton.transform.GetChild(2).GetComponent<Text>().text);
        Data.gam = 300;
        Hacking.GamRefreshList();
        // 300 - 250 = 50, so the cleared and locked slot is priced once, the same as the plain
        // lock in the previous test.
        Assert.Equal(50, (int)Data.gam);
    }

    [Fact]
    public void PuzzlePieceIsPlacedWhileAPieceIsOwned()
    {
        Start();
        // Only one customizing piece is owned. The first placement spends it, and the second finds
        // none and leaves piece 5 unset.
        Data.cPiece = 1;
        Hacking.OpenPuzzle(0);
        Assert.True(PopupManager.instance.popupWindow[31].activeSelf);
        Hacking.SetPuzzlePiece(4);
        Assert.True(Data.customizingPuzzle[0].piece[4]);
        Assert.Equal(0, (int)Data.cPiece);
        Assert.Equal("0", Hacking.cPieceText.text);
        // A placed piece shows its image and its button is disabled.
        Assert.True(Hacking.pieceObj[4].GetComponent<Image>().enabled);
        Assert.False(Hacking.pieceObj[4].transform.GetChild(0).GetComponent<Button>().interactable);
        Hacking.SetPuzzlePiece(5);
        Assert.False(Data.customizingPuzzle[0].piece[5]);
    }

    [Fact]
    public void LastPuzzlePieceCompletesThePuzzleAndGivesItsItem()
    {
        Start();
        // Pieces 0 to 14 are set beforehand, so placing piece 15 fills the puzzle.
        for (int i = 0; i < 15; i++) Data.customizingPuzzle[0].piece[i] = true;
        Data.cPiece = 1;
        Hacking.OpenPuzzle(0);
        // Child 0 of popup 31 is the completion mark, hidden until the last piece is placed.
        GameObject done = PopupManager.instance.popupWindow[31].transform.GetChild(0).gameObject;
        Assert.False(done.activeSelf);
        Hacking.SetPuzzlePiece(15);
        Assert.True(Data.customizingPuzzle[0].isComplete);
        // Puzzle 0 gives customize tab 8 item 6 and opens message popup 9.
        Assert.True(Data.customize[8].isGet[6]);
        Assert.True(PopupManager.instance.popupWindow[9].activeSelf);
        Assert.True(done.activeSelf);
    }
}
