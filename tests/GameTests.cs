/*
 * Runs a started level through scripted input and checks layout, scoring, misses, the countdown
 * and the time-out panel, the warning video, the counters and a few editor calls. Each test begins
 * with StartLevel, optionally with a play mode or a config variant, then alternates Run steps with
 * assertions on scene objects. The waits are chosen to land before or after animations finish, so
 * changing an animation length moves which assertions hold.
 */
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using vo;
using Xunit;

public class GameTests : Level
{
    [Theory]
    [InlineData(PlayMode.NORMAL, 8)]
    [InlineData(PlayMode.SHADOW, 6)]
    [InlineData(PlayMode.TEXT, 6)]
    public void LevelSetUp(PlayMode mode, int slots)
    {
        StartLevel(mode);
        var background = Obj("Background").GetComponent<RawImage>();
        Assert.Equal(new Vector2(1600, 1200), background.rectTransform.sizeDelta);
        Assert.Equal(0.675f, background.transform.localScale.x, 3);
        Assert.Equal(49, background.transform.childCount);
        Assert.Equal("Foreground_frame", background.transform.GetChild(48).name);
        Assert.Equal(slots, Panel.currentGuessItems.Count);
        // Each slot shows the texture of its scene item. Text mode adds a label with the item
        // name, Shadow draws the slot image in opaque black, and Normal leaves it white.
        foreach (GuessPanelItemVO t in Panel.currentGuessItems.Values)
        {
            var slot = t.guessItemImg.transform.parent;
            if (mode == PlayMode.TEXT) Assert.Equal(t.sceneItemImg.name, slot.Find("label").GetComponent<TextMeshProUGUI>().text);
            else Assert.Equal(mode == PlayMode.SHADOW ? new Color(0, 0, 0, 1) : Color.white, t.guessItemImg.color);
            Assert.Equal(t.sceneItemImg.name, t.guessItemImg.texture.name);
            Assert.True(t.sceneItemImg.raycastTarget);
        }
        // The clock reads 01:59 just after start and loses one second per second of waiting.
        Assert.Equal("0/10", Text("FoundCount"));
        Assert.Equal("01:59", Text("Time"));
        Run("wait 2");
        Assert.Equal("01:57", Text("Time"));
        Assert.Contains("come_home_looped", Playing());
        Assert.Equal(new[] { "1", "2", "3", "5" }, new[] { "PowerUp1", "PowerUp2", "PowerUp3", "Hint" }.Select(b => Label(b)));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LevelWrapsAtMaxLevels()
    {
        StartLevel();
        // Level 1 has its own music and a background 2000 wide.
        So.currentLevel = 1;
        Object.FindObjectOfType<HOGGame>().reloadGame();
        Run("wait 1");
        Assert.Contains("ethereal-bells_long_looped", Playing());
        Assert.Equal(2000, Obj("Background").GetComponent<RawImage>().rectTransform.sizeDelta.x);
        // Level 2 wraps back to level 0: the stored level becomes 0 and level 0's music plays
        // again.
        So.currentLevel = 2;
        PlayerPrefs.SetInt("currentLevel", 2);
        Object.FindObjectOfType<HOGGame>().reloadGame();
        Run("wait 1");
        Assert.Contains("come_home_looped", Playing());
        Assert.Equal(0, PlayerPrefs.GetInt("currentLevel"));
    }

    [Fact]
    public void FindATarget()
    {
        StartLevel();
        var first = Target(0);
        var slot = first.guessItemImg.transform.parent;
        // A find scores 100. The item moves under TopLevel and flies onto its slot, is destroyed
        // by about 3 seconds, and the same slot is refilled with scene index 8.
        Click(first.sceneItemImg);
        Assert.Equal(100, So.gameScore);
        Run("wait 0.3");
        var flyUp = Obj("CoinFlyUp(Clone)").GetComponent<TextMeshProUGUI>();
        Run("wait 1.2");
        Assert.Equal("100", flyUp.text);
        Assert.Same(Obj("TopLevel").transform, first.sceneItemImg.transform.parent);
        Assert.InRange((slot.position - first.sceneItemImg.transform.position).x, -1, 1);
        Assert.InRange((slot.position - first.sceneItemImg.transform.position).y, -1, 1);
        Run("wait 1.5");
        Assert.False(first.sceneItemImg);
        var refill = Target(0);
        Assert.Equal(8, refill.sceneIDX);
        Assert.Same(slot, refill.guessItemImg.transform.parent);
        // A second find also scores 100 but shows a 2x multiplier, which reads 1x again 5.5
        // seconds later.
        Click(Target(1).sceneItemImg);
        Assert.Equal(200, So.gameScore);
        Assert.Equal("2x", Text("Multiplier"));
        Run("wait 3");
        Assert.Equal("2/10", Text("FoundCount"));
        Run("wait 2.5");
        Assert.Equal("1x", Text("Multiplier"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MissesShowTheCrossAndCostTimePastTheThreshold()
    {
        StartLevel();
        // A miss flashes the cross and red circle, which fade within a second. The second miss
        // costs nothing, and the third shows a -5 fly-up and turns the clock red. The window
        // allows 5 seconds of penalty plus up to 2 seconds of waiting.
        Miss();
        Assert.Equal(1, Get<TextMeshProUGUI>("Cross").alpha, 1);
        Assert.Equal(1, Get<RawImage>("RedCircle").color.a, 1);
        Run("wait 1");
        Assert.Equal(0, Get<TextMeshProUGUI>("Cross").alpha, 2);
        var before = Seconds;
        Miss();
        Assert.False(GameObject.Find("TimeFlyUp(Clone)"));
        Miss();
        Assert.Equal("-5", Obj("TimeFlyUp(Clone)").transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Run("wait 0.6");
        Assert.Equal(Color.red.g, Get<TextMeshProUGUI>("Time").color.g, 0);
        Run("wait 1");
        Assert.InRange(Seconds, before - 7, before - 5);
        Assert.Equal(Color.white, Get<TextMeshProUGUI>("Time").color);
        // After a burst of further misses the clock still drops exactly one second per second.
        for (int i = 0; i < 6; i++) Miss();
        Run("wait 2");
        var ticking = Seconds;
        Run("wait 4");
        Assert.Equal(ticking - 4, Seconds);
        // With a 200-second penalty, three misses drain the clock to 00:00 and bring up the
        // time-out panel.
        StartLevel(variant: new { timePenaltyValue = 200 });
        Miss();
        Miss();
        Miss();
        Run("wait 2");
        Assert.Equal("00:00", Text("Time"));
        Assert.True(GameObject.Find("TimeOutPanel"));
    }

    [Fact]
    public void TimeOut()
    {
        StartLevel();
        Click(Target().sceneItemImg);
        // After 121 seconds the clock holds at 00:00, and the panel reports 1 of 10 found as a 0.1
        // fill.
        Run("wait 121");
        Assert.Equal("00:00", Text("Time"));
        Run("wait 5");
        Assert.Equal("1/10 Items found", Text("Found"));
        Assert.Equal(0.1f, Get<Image>("Progress").fillAmount, 3);
        Assert.Equal("Get 30 more seconds.", Text("GetSeconds"));
        Assert.Equal("5", Obj("Buy").transform.Find("Price").GetComponent<TextMeshProUGUI>().text);
        // With too few coins Buy shows a message. With 11 coins two quick clicks charge 5 only
        // once, leaving 6, and the clock restarts from 00:30.
        Run("click Buy", "wait 3");
        Assert.StartsWith("NOT NOUGH COINS", Text("GetSeconds"));
        So.GameCoins = 11;
        Run("click Buy", "click Buy", "wait 4");
        Assert.Equal(6, So.GameCoins);
        Assert.False(GameObject.Find("TimeOutPanel"));
        Assert.False(UI.showingPopUp);
        Assert.Equal("00:30", Text("Time"));
        Run("wait 5");
        Assert.Equal("00:25", Text("Time"));
        Assert.False(GameObject.Find("TimeOutPanel"));
        // Letting the bought time run out brings the panel back, and Leave restarts with a fresh
        // 01:5x clock and a 0/10 count. The second round polls until the panel and then its Leave
        // button exist before clicking.
        Run("wait 26");
        Run("click Leave", "wait 3");
        Assert.StartsWith("01:5", Text("Time"));
        Assert.Equal("0/10", Text("FoundCount"));
        while (!GameObject.Find("TimeOutPanel")) Run("wait 0.1");
        Run("wait 0.5");
        while (!GameObject.Find("Leave")) Run("wait 0.02");
        Run("click Leave", "wait 3");
        Assert.StartsWith("01:5", Text("Time"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WarningVideo()
    {
        StartLevel();
        // The clip plays on the main camera into the Video image's texture. The object is gone
        // between 2.9 and 3.1 seconds, and playback has stopped.
        Run("call Video showWarningVideo");
        Assert.True(Obj("Video").activeInHierarchy);
        var player = Obj("Main Camera").GetComponent<UnityEngine.Video.VideoPlayer>();
        Assert.Same(Get<RawImage>("Video").texture, player.targetTexture);
        Assert.Equal("warning", player.clip.name);
        Assert.True(player.isPlaying);
        Run("wait 2.9");
        Assert.True(Obj("Video").activeInHierarchy);
        Run("wait 0.2");
        Assert.False(GameObject.Find("Video"));
        Assert.False(player.isPlaying);
    }

    [Fact]
    public void Counters()
    {
        StartLevel();
        // Coin counts print a thousands separator. Font sizes are fractions of 1080, 0.035 for the
        // clock and 0.025 for coins. A click moves the Cursor object while the system cursor stays
        // hidden.
        So.GameStars = 3;
        So.GameCoins = 1234;
        Run("wait 1");
        Assert.Equal("3", Text("StarsCount"));
        Assert.Equal("1,234", Text("CoinsCount"));
        Click(Target().sceneItemImg);
        Run("wait 3");
        Assert.Equal("1/10", Text("FoundCount"));
        Assert.Equal("60", Text("FPS"));
        Assert.Equal(1080 * 0.035f, Get<TextMeshProUGUI>("Time").fontSize, 3);
        Assert.Equal(1080 * 0.025f, Get<TextMeshProUGUI>("CoinsCount").fontSize, 3);
        Run("click 100 200");
        Assert.Equal(new Vector3(100, 200), Obj("Cursor").transform.position);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void EditorButtons()
    {
        StartLevel();
        So.GameCoins = 5;
        So.levelPoints = 7;
        So.playMode = PlayMode.TEXT;
        // resetAll zeroes level points, score, level, mode, stars and coins together. ApplySize
        // then rebuilds the clock's font size from the 0.035 factor after it has been overwritten.
        Run("call GameSO resetAll");
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, new[] { So.levelPoints, So.gameScore, So.currentLevel, (int)So.playMode, So.GameStars, So.GameCoins });
        Run("click PowerUp3", "call UIManager StopPowerUp");
        Get<TextMeshProUGUI>("Time").fontSize = 1;
        Run("call Time ApplySize");
        Assert.Equal(1080 * 0.035f, Get<TextMeshProUGUI>("Time").fontSize, 3);
        Assert.Empty(Engine.Exceptions);
    }
}
