using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : Level
{
    [Fact]
    public void J8_LevelCompleteWithQuickFinds_GoesOnToTheNextLevel()
    {
        StartLevel();
        CompleteLevel();
        Assert.Empty(Engine.Exceptions);
        var found = So.gameScore;
        var panel = Object.FindObjectOfType<LevelCompletePanel>();
        int time = panel.timeBonus, combo = panel.comboBonus;
        Assert.Equal(Seconds * 8, time);
        Assert.True(combo > 0);
        int points = found + time + combo;
        Assert.Equal(found.ToString("#,#"), Text("Score"));
        Assert.Equal(time.ToString("#,#"), Text("TimeBonus"));
        Assert.Equal(combo.ToString("#,#"), Text("ComboBonus"));
        Assert.Equal(points.ToString("#,#"), Text("Points"));
        Assert.Equal((points / 1000).ToString(), Text("Coins"));
        Assert.Equal(points / 1000, So.GameCoins);
        Assert.Equal(points, So.levelPoints);
        Assert.Equal(1, So.GameStars);
        Assert.Equal("Level Complete!", Text("Heading"));
        Assert.Equal("Next Level", Obj("Play").GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal("WELL DONE!\nYou've finished this level.", Text("NextLevelPoints"));
        Run("click Play", "wait 2");
        Assert.Equal(1, So.currentLevel);
        Assert.Equal(0, So.levelPoints);
        Run("click Play", "wait 1");
        Assert.Contains("ethereal-bells_long_looped", Playing());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J8_LevelCompleteWithSlowFinds_PraisesAndReplays()
    {
        StartLevel();
        CompleteLevel(6);
        int points = So.levelPoints;
        Assert.True(points < 10000);
        Assert.Contains(Text("Heading"), new[] { "Well Done!", "Great Job!", "Nice Work!", "You Win!" });
        Assert.Equal("Play", Obj("Play").GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal((10000 - points).ToString("#,#") + " points to next level", Text("NextLevelPoints"));
        Run("click Play", "wait 2", "click Play", "wait 1");
        Assert.Equal(0, So.currentLevel);
        Assert.Equal(points, So.levelPoints);
        Assert.Contains("come_home_looped", Playing());
    }

    [Fact]
    public void J8_ExactlyTheThresholdGoesOn_AndHomeGoesToTheStartScreen()
    {
        StartLevel();
        CompleteLevel(6);
        So.levelPoints = 10000;
        Run("click Play", "wait 2");
        Assert.Equal(1, So.currentLevel);
        Run("click Play", "wait 1");
        CompleteLevel();
        Run("click Home", "wait 2");
        Assert.NotNull(Object.FindObjectOfType<StartScene>());
        Assert.Null(Object.FindObjectOfType<HOGGame>());
    }
}
