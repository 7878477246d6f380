/*
 * Boots from the start scene with no save and checks that the title gives way to Main with a new
 * save: stage 1, main level 1, 34 upgrade slots, loading window closed.
 */
using UnityEngine;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void NewStartShowsTheTitleThenMainWithANewSave()
    {
        Scenes.Start();
        Assert.NotNull(Scenes.Find<TitleManager>());
        Start();
        Assert.Null(Scenes.Find<TitleManager>());
        Assert.Equal(1, (int)Data.stage);
        Assert.Equal(1, (int)Data.mainLevel);
        Assert.Equal(34, Data.upgrade.Count);
        Assert.False(PopupManager.instance.loadingWindow.activeSelf);
        Assert.Equal("STAGE 1", UIManager.instance.stageText.text);
    }
}
