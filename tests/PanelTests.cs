/*
 * Finishes levels through CompleteLevel and checks the panels that follow: the level-complete
 * summary, the play-mode chooser with its preview frames, the out-of-power-ups offer, settings,
 * and the alert and confirm dialogs. Points are the found score plus the time bonus plus the combo
 * bonus. Coins are points / 1000 by integer division, and 10000 level points is the bar for moving
 * on. Purchases are checked short of coins, then with enough for one buy plus a spare click.
 */
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : Level
{
    [Fact]
    public void LevelCompleteWithQuickFinds_GoesOnToTheNextLevel()
    {
        StartLevel();
        CompleteLevel();
        Assert.Empty(Engine.Exceptions);
        var found = So.gameScore;
        var panel = Object.FindObjectOfType<LevelCompletePanel>();
        // The time bonus is eight points per second left, e.g. 90 seconds gives 720.
        int time = panel.timeBonus, combo = panel.comboBonus;
        Assert.Equal(Seconds * 8, time);
        Assert.True(combo > 0);
        // For example, 1,000 found plus 720 time plus 300 combo gives 2,020 points and 2 coins,
        // printed with separators by "#,#".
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
        Assert.Equal("Next Level", Label("Play"));
        Assert.Equal("WELL DONE!\nYou've finished this level.", Text("NextLevelPoints"));
        // At 10000 points or more, the first Play moves to level 1 and clears the level points.
        // The second Play starts that level, with its own music.
        Run("click Play", "wait 2");
        Assert.Equal(1, So.currentLevel);
        Assert.Equal(0, So.levelPoints);
        Run("click Play", "wait 1");
        Assert.Contains("ethereal-bells_long_looped", Playing());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LevelCompleteWithSlowFinds_PraisesAndReplays()
    {
        StartLevel();
        // With CompleteLevel(6) the total stays under 10000. The heading is one of four praise
        // lines and shows the shortfall, e.g. 7,250 points reads "2,750 points to next level".
        CompleteLevel(6);
        int points = So.levelPoints;
        Assert.True(points < 10000);
        Assert.Contains(Text("Heading"), new[] { "Well Done!", "Great Job!", "Nice Work!", "You Win!" });
        Assert.Equal("Play", Label("Play"));
        Assert.Equal((10000 - points).ToString("#,#") + " points to next level", Text("NextLevelPoints"));
        // Play then replays level 0 and keeps the points already earned.
        Run("click Play", "wait 2", "click Play", "wait 1");
        Assert.Equal(0, So.currentLevel);
        Assert.Equal(points, So.levelPoints);
        Assert.Contains("come_home_looped", Playing());
    }

    [Fact]
    public void ExactlyTheThresholdGoesOn_AndHomeGoesToTheStartScreen()
    {
        StartLevel();
        CompleteLevel(6);
        // Exactly 10000 is enough, so the comparison includes the bar itself.
        So.levelPoints = 10000;
        Run("click Play", "wait 2");
        Assert.Equal(1, So.currentLevel);
        Run("click Play", "wait 1");
        CompleteLevel();
        // Home leaves the game for the start screen instead of starting another level.
        Run("click Home", "wait 2");
        Assert.NotNull(Object.FindObjectOfType<StartScene>());
        Assert.Null(Object.FindObjectOfType<HOGGame>());
    }

    [Fact]
    public void PlayModePanelPicksTheModeForTheNextLevel()
    {
        StartLevel();
        CompleteLevel();
        Run("click Play", "wait 2");
        // The chooser shows each mode's point factor and names the selected mode on Play. A choice
        // is stored as soon as it is clicked, before Play.
        Assert.Equal(new[] { "1x Points", "2x Points", "1.5x Points" }, new[] { "Normal", "Shadow", "Text" }.Select(b => Obj(b).transform.Find("Points").GetComponent<TextMeshProUGUI>().text));
        Assert.Equal("Play in Normal mode", Label("Play"));
        Run("click Shadow");
        Assert.Equal(PlayMode.SHADOW, So.playMode);
        Assert.Equal("Play in Shadow mode", Label("Play"));
        Run("click Text");
        Assert.Equal("Play in Text mode", Label("Play"));
        Run("click Play", "wait 2");
        Assert.False(GameObject.Find("PlayModePanel"));
        Assert.Equal(6, Panel.currentGuessItems.Count);
        Assert.NotNull(Obj("Slot0").transform.Find("label"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LevelPreviewFrames()
    {
        StartLevel();
        // Half of 10000 fills the three stars as 1, 0.5 and 0, that is 0.5 × 3 = 1.5 stars. Level
        // 0 has no previous frame, its lookup of level -1 is logged, and the next frame is locked,
        // dimmed and starless.
        So.levelPoints = 5000;
        Run("call UIManager ShowPlayModePanel", "wait 1");
        Assert.False(GameObject.Find("PrevFrame"));
        Assert.Contains("COULND FIND HOGLevels/-1/_merged", Engine.Log);
        var current = Obj("CurrentFrame").transform;
        Assert.Equal("_merged", current.Find("Preview").GetComponent<Image>().sprite.name);
        Assert.Null(current.Find("Lock"));
        Assert.False(current.Find("Dim").gameObject.activeSelf);
        Assert.Equal(new[] { 1f, 0.5f, 0f }, current.Find("Stars").GetComponentsInChildren<ProgressStar>().Select(p => (float)System.Math.Round(Field<Image>(p, "star").fillAmount, 2)));
        var next = Obj("NextFrame").transform;
        Assert.NotNull(next.Find("Lock"));
        Assert.Null(next.Find("Stars"));
        Assert.True(next.Find("Dim").gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PowerUpGatingAndRunningOut()
    {
        StartLevel();
        // Using one power-up blocks the others for about 10 seconds. PowerUp3 clicked during that
        // time is not spent and still reads 3.
        Run("click PowerUp1");
        Assert.False(UI.powerActionEnabled);
        Run("click PowerUp3");
        Assert.Equal("3", Label("PowerUp3"));
        Run("wait 10.5");
        Assert.True(UI.powerActionEnabled);
        // PowerUp1 starts with one use, so the next click opens the offer of 5 keys for 10 coins.
        // The clock stays paused while it shows.
        Run("click PowerUp1", "wait 3");
        Assert.Equal("Out of Keys!", Text("Title"));
        Assert.Equal("Need more Keys?", Text("NeedMore"));
        Assert.Equal("Get 5", Obj("Get").transform.Find("Label").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("10", Text("Price"));
        Assert.True(UI.showingPopUp);
        var paused = Text("Time");
        Run("click Get", "wait 3");
        Assert.StartsWith("NOT NOUGH COINS", Text("NeedMore"));
        Assert.Equal(paused, Text("Time"));
        // 22 coins cover one purchase, and two quick clicks charge only once, leaving 12. The
        // count becomes 5 and the clock runs again.
        So.GameCoins = 22;
        Run("click Get", "click Get", "wait 4");
        Assert.Equal(12, So.GameCoins);
        Assert.False(GameObject.Find("NoMorePanel"));
        Assert.False(UI.showingPopUp);
        Assert.Equal("5", Label("PowerUp1"));
        Assert.NotEqual(paused, Text("Time"));
        Run("click PowerUp1");
        Assert.Equal("4", Label("PowerUp1"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ClosingTheOutOfPowerUpsPanelLetsTheGameRunAgain()
    {
        StartLevel();
        // Close dismisses the offer without buying. The clock resumes at one second per second,
        // and PowerUp2 still works.
        Run("click PowerUp1", "wait 10.5", "click PowerUp1", "wait 3", "click Close", "wait 3");
        Assert.False(GameObject.Find("NoMorePanel"));
        Assert.False(UI.showingPopUp);
        var time = Seconds;
        Run("wait 2");
        Assert.Equal(time - 2, Seconds);
        Run("click PowerUp2");
        Assert.True(UI.showinFlashLight);
    }

    [Fact]
    public void Settings()
    {
        StartLevel();
        Run("click Settings", "wait 1");
        // The backdrop is 1080 by 1920 and config A starts selected. The effects volume reaches
        // the manager, the preferences and the panel's audio source together and plays a sample.
        // The music volume and config B are stored as well.
        Assert.True(UI.showingPopUp);
        Assert.Equal(new[] { 1080, 1920 }, new[] { Get<RawImage>("Backdrop(Clone)").texture.width, Get<RawImage>("Backdrop(Clone)").texture.height });
        Assert.True(Get<Toggle>("A").isOn);
        Run("slide EffectsSlider 0.5");
        Assert.Equal(0.5f, AudioManager.Instance.sfxVolume);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("sfxVolume"));
        Assert.Equal(0.5f, Field<AudioSource>(AudioManager.Instance, "panelAudioSource").volume);
        Assert.Contains("popin_7", Playing());
        Run("slide MusicSlider 0.1");
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("musicVolume"));
        Run("toggle B");
        Assert.False(Get<Toggle>("A").isOn);
        Assert.Equal("B", PlayerPrefs.GetString("configMode"));
        Run("click Backdrop(Clone)", "wait 1");
        Assert.False(GameObject.Find("SettingsBgGFX"));
        Assert.False(UI.showingPopUp);
        // Restart returns to the start screen, which logs the saved config B. From there, Normal
        // and then Settings reach Quit.
        Run("click Settings", "wait 1", "click Restart", "wait 1");
        Assert.NotNull(Object.FindObjectOfType<StartScene>());
        Assert.Contains("|HOG| 1a  savedConfigMode B", Engine.Log);
        Run("click Normal", "wait 1", "click Settings", "wait 1", "click Quit");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AlertAndConfirm()
    {
        StartLevel();
        // With arguments Hello and World, the title is Hello and the message World. ShowConfirm
        // logs the chosen action, and in the last run OK is clicked before Cancel and ok is
        // logged.
        Run("call UIManager ShowAlert Hello World", "wait 1.5");
        Assert.Equal("Hello", Text("Title"));
        Assert.Equal("World", Text("Message"));
        Assert.True(UI.showingPopUp);
        Run("click OK", "wait 1");
        Assert.False(GameObject.Find("AlertPanel"));
        Assert.False(UI.showingPopUp);
        Run("call UIManager ShowConfirm Sure Really", "wait 1.5");
        Assert.Equal("Really", Text("Message"));
        Run("click Cancel", "wait 1");
        Assert.Contains("SELECTED ACTION IS cancel", Engine.Log);
        Assert.False(UI.showingPopUp);
        Run("call UIManager ShowConfirm Sure Really", "wait 1.5", "click OK", "click Cancel", "wait 1");
        Assert.Contains("SELECTED ACTION IS ok", Engine.Log);
        Assert.Empty(Engine.Exceptions);
    }
}
