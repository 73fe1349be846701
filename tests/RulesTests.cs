/*
 * Checks game rules by booting the player and driving it through the Level helpers' text commands,
 * then reading game state, UI text, the log and private fields. The game tests cover scoring per
 * mode, bonus bar decay, clicks ignored after the last find, star fills on the completion panel,
 * settings kept across reboots, the offline config fallback and translation lookup. Two tests
 * build bare RectTransforms without booting and check the layout helpers with concrete sizes.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Xunit;

public class RulesTests : Level
{
    [Theory]
    [InlineData(PlayMode.SHADOW, 200)]
    [InlineData(PlayMode.TEXT, 150)]
    public void ScoreDependsOnTheMode(PlayMode mode, int points)
    {
        StartLevel(mode);
        Click(Target().sceneItemImg);
        Assert.Equal(points, So.gameScore);
    }

    [Fact]
    public void BonusBarStepsDownOneAtATimeAndSumsTheCombo()
    {
        StartLevel();
        Click(Target(0).sceneItemImg);
        Click(Target(1).sceneItemImg);
        Click(Target(2).sceneItemImg);
        // Three quick finds show "3x". The combo bonus is asserted as 2 + 3 = 5, the multipliers
        // reached on the second and third finds.
        Assert.Equal("3x", Text("Multiplier"));
        var bar = Object.FindObjectOfType<BonusBar>();
        Assert.Equal(2 + 3, bar.getMultiplierBonus());
        // Each step down takes about five seconds. After it the bar shows 2x and scoreMultiplier
        // is 2, so a 100-point base becomes 200.
        Run("wait 5.1");
        Assert.Equal("2x", Text("Multiplier"));
        Assert.Equal(200, 100 * bar.scoreMultiplier);
        Run("wait 5");
        Assert.Equal("1x", Text("Multiplier"));
        // The label shows "1x" while the multiplier field is 0, so display and field differ by one
        // at the bottom.
        Assert.Equal(0, bar.multiplier);
    }

    [Fact]
    public void ClicksAfterTheLastFindAndMissesUnderAPopUpCountForNothing()
    {
        StartLevel(PlayMode.TEXT);
        FindAll();
        var score = So.gameScore;
        // Clicks the first image under Background after every target is found. That click and a
        // miss must both leave the score unchanged and the Cross at alpha 0.
        Click(Obj("Background").transform.GetChild(0).GetComponent<RawImage>());
        Miss();
        Assert.Equal(score, So.gameScore);
        Assert.Equal(0, Get<TextMeshProUGUI>("Cross").alpha);
        Run("wait 3");
        Assert.NotNull(Object.FindObjectOfType<LevelCompletePanel>());
        // Once the completion panel is up, a miss under it still shows no cross.
        Miss();
        Assert.Equal(0, Get<TextMeshProUGUI>("Cross").alpha);
    }

    [Theory]
    [InlineData(-2400, new[] { 0.3f, 0, 0 })]
    [InlineData(1000, new[] { 1f, 0.32f, 0 })]
    [InlineData(9000, new[] { 1f, 1, 1 })]
    public void LevelCompleteStarsSplitTheProgressInThirds(int earlierPoints, float[] fills)
    {
        StartLevel();
        So.levelPoints = earlierPoints;
        Run("call UIManager showLevelCompletePanel", "wait 20");
        // The panel adds 1800 + 1600 to the earlier points. The three cases end at 1000, 4400 and
        // 12400 total, giving fills of 0.3/0/0, 1/0.32/0 and all full.
        Assert.Equal(earlierPoints + 1800 + 1600, So.levelPoints);
        var stars = Object.FindObjectOfType<LevelCompleteStarWrapper>().GetComponentsInChildren<LevelCompleteStar>();
        // Reads each star's private starImg and rounds fillAmount to two places so float noise
        // doesn't break equality.
        Assert.Equal(fills, stars.Select(s => (float)System.Math.Round(Field<Image>(s, "starImg").fillAmount, 2)));
        // GameStars stays 1 in all three cases, whatever the fills.
        Assert.Equal(1, So.GameStars);
    }

    [Fact]
    public void DisplayUtilsKeepTheAspectAndFitInside()
    {
        var parent = (RectTransform)new GameObject("parent", typeof(RectTransform)).transform;
        parent.sizeDelta = new Vector2(300, 300);
        var child = (RectTransform)new GameObject("child", typeof(RectTransform)).transform;
        child.SetParent(parent, false);
        child.anchorMin = child.anchorMax = child.pivot = new Vector2(0, 1);
        child.sizeDelta = new Vector2(200, 100);
        // A 200x100 rect sized to width 50 becomes 50x25, and sized to height 50 becomes 100x50,
        // keeping the 2:1 aspect.
        Assert.Equal(new Vector2(50, 25), DisplayUtils.uniformResizeDeltaWidth(child, 50));
        Assert.Equal(new Vector2(100, 50), DisplayUtils.uniformResizeDeltaHeight(child, 50));
        child.sizeDelta = new Vector2(400, 200);
        // 400x200 inside 300x300: the width limits it, so the ratio is 300/400 = 0.75 and the
        // result is 300x150.
        Assert.Equal(0.75f, DisplayUtils.getResizeToFitRatio(child, parent));
        DisplayUtils.resizeToFit(child, parent, true);
        Assert.Equal(new Vector2(300, 150), child.sizeDelta);
        Assert.Equal(Vector2.zero, child.anchoredPosition);
        DisplayUtils.resizeToFit(child, parent);
        // Without the flag the child sits at (0, -75), which centres its 150 height in the
        // parent's 300 below the top-left anchor. With true it stays at the origin.
        Assert.Equal(new Vector2(0, -75), child.anchoredPosition);
    }

    [Fact]
    public void RectTransformExtSetsOffsetsAndShiftsForThePivot()
    {
        var parent = (RectTransform)new GameObject("parent", typeof(RectTransform)).transform;
        parent.sizeDelta = new Vector2(400, 400);
        var rt = (RectTransform)new GameObject("rt", typeof(RectTransform)).transform;
        rt.SetParent(parent, false);
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.SetLeft(10);
        rt.SetRight(20);
        rt.SetTop(30);
        rt.SetBottom(40);
        Assert.Equal(new Vector2(10, 40), rt.offsetMin);
        Assert.Equal(new Vector2(-20, -30), rt.offsetMax);
        // With stretch anchors and a centred pivot, the size is 400-10-20 = 370 by 400-30-40 =
        // 330, and x starts at -370/2 = -185.
        Assert.Equal(new Rect(-185, -165, 370, 330), rt.rect);
        rt.Zero();
        Assert.Equal(new Vector2(400, 400), rt.rect.size);
        rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0, 1);
        rt.sizeDelta = new Vector2(200, 100);
        rt.localScale = new Vector3(2, 2, 1);
        var before = rt.position;
        // resetPivotPoint moves the pivot to the right middle and shifts the position so the
        // scaled rect doesn't jump on screen.
        RectTransformExt.resetPivotPoint(rt.gameObject, RectTransformExt.PivotPos.RIGHT);
        Assert.Equal(new Vector2(1, 0.5f), rt.pivot);
        Assert.Equal(before + new Vector3(200, -100), rt.position);
        // remExt drops the directory and only the last extension.
        Assert.Equal("b.tar", StringUtils.remExt("a/b.tar.gz"));
    }

    [Fact]
    public void VolumesAndConfigModeLastBetweenStarts()
    {
        StartLevel();
        // Changes volumes and the config mode, then reboots in the same data directory, so the
        // values must come back from persistent storage.
        Run("click Settings", "wait 1", "slide EffectsSlider 0.25", "slide MusicSlider 0.6", "toggle RANDOM");
        Boot(0);
        Run("wait 0.5");
        Assert.Equal(0.25f, AudioManager.Instance.sfxVolume);
        Assert.Equal(0.6f, AudioManager.Instance.musicVolume);
        // The last AudioSource on the manager plays at the music volume.
        Assert.Equal(0.6f, AudioManager.Instance.GetComponents<AudioSource>().Last().volume);
        Assert.Contains("|HOG| 1a  savedConfigMode RANDOM", Engine.Log);
    }

    [Fact]
    public void FailedPingMeansOfflineSoTheDeviceCopyIsUsed()
    {
        File.WriteAllText(Path.Combine(data, "config.json"), JsonConvert.SerializeObject(new { minutesPerLevel = 5 }));
        // An unreachable network plus an unresolvable ping host makes start-up decide it is
        // offline. The finally block restores the static ping address for later tests.
        Application.internetReachability = NetworkReachability.NotReachable;
        Ping.Address = "no-such-host.invalid";
        try
        {
            Boot(0);
            Run("wait 0.5");
        }
        finally
        {
            Ping.Address = "127.0.0.1";
        }
        Assert.Contains("|HOG| 2  OnInternetAvailability availeble: False", Engine.Log);
        // Offline, the config comes from the device copy written above, so minutesPerLevel is 5.
        Assert.Equal(5, Conf.Instance.config.minutesPerLevel);
        Assert.True(Obj("Buttons").activeInHierarchy);
    }

    [Fact]
    public void MissingTranslationsLeaveTheEnglish()
    {
        Boot(0);
        Assert.Equal("Anything", Localisation.translate("Anything"));
        Localisation.SetLang(Localisation.FR);
        // Under English an unknown key comes back unchanged. Under French it becomes an empty
        // string, while known keys still translate.
        Assert.Equal("", Localisation.translate("Anything"));
        Assert.Equal("Paramètres", Localisation.translate("Settings"));
    }
}
