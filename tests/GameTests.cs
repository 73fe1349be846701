using System.Collections;
using System.Linq;
using UnityEngine;
using vo;
using Xunit;

public class GameTests : Play
{
    /// <summary>Starts scene 1 directly, in the given mode, and lets the level set itself up.</summary>
    void StartLevel(PlayMode mode = PlayMode.NORMAL)
    {
        Boot(0);
        Run("wait 0.5", "click " + (mode == PlayMode.NORMAL ? "Normal" : mode == PlayMode.SHADOW ? "Silhouette" : "Text"), "wait 2");
    }

    static GuessItemsPanel Panel => Object.FindObjectOfType<GuessItemsPanel>();

    static GuessPanelItemVO Target(int slot = 0) => (GuessPanelItemVO)Panel.currentGuessItems[slot];

    void ClickItem(GuessPanelItemVO item)
    {
        var rt = item.sceneItemImg.rectTransform;
        Vector2 p = rt.TransformPoint(rt.rect.center);
        Run($"click {p.x} {p.y}");
    }

    [Fact]
    public void J4_LevelSetUp()
    {
        StartLevel();
        Assert.Equal("0/10", Text("FoundCount"));
        Assert.Equal("01:59", Text("Time"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J5_FindATarget()
    {
        StartLevel();
        var target = Target();
        ClickItem(target);
        Run("wait 3");
        Assert.Equal(100, Scenes_GameSo().gameScore);
        Assert.Empty(Engine.Exceptions);
    }

    static GameSO Scenes_GameSo() => Player.Scenes.gameSo;
}
