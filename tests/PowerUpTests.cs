/*
 * Starts a level and fires each power-up in turn, checking its effect, its timing and that the
 * scene is restored afterward. The static properties re-query the scene on every use. Background
 * is the level image, and Targets lists the current slot items. Others is every other RawImage
 * under the background, the set that hiding effects are checked against. Config variants put other
 * power-ups on slots 1 and 3.
 */
using System.Collections.Generic;
using System.Linq;
using Coffee.UIExtensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using vo;
using Xunit;

public class PowerUpTests : Level
{
    static RawImage Background => Obj("Background").GetComponent<RawImage>();
    /// <summary>
    /// Each access builds a fresh list, so lambdas that reread Targets see the slots as they are at
    /// that moment.
    /// </summary>
    static IEnumerable<GuessPanelItemVO> Targets => Panel.currentGuessItems.Values.Cast<GuessPanelItemVO>().ToList();
    static IEnumerable<RawImage> Others => Background.GetComponentsInChildren<RawImage>().Where(r => r != Background && !Targets.Any(t => t.sceneItemImg == r));

    [Fact]
    public void Hint()
    {
        StartLevel();
        var target = Target(0).sceneItemImg.rectTransform;
        // Hint plays a start sound and after a second places hintGFX on the centre of the first
        // target, lowering the count from 5 to 4. A click while it runs is not charged. The hint
        // ends by itself within about ten seconds, or at once when its target is found.
        Run("click Hint");
        Assert.Contains("hintStart", Playing());
        Run("wait 1");
        var hint = Background.transform.Find("hintGFX");
        Assert.NotNull(hint);
        Vector2 centre = target.TransformPoint(target.rect.center);
        Assert.InRange(((Vector2)hint.position - centre).x, -1, 1);
        Assert.InRange(((Vector2)hint.position - centre).y, -1, 1);
        Assert.Equal("4", Label("Hint"));
        Run("wait 1.5");
        Assert.Contains("hintLoop", Playing());
        Run("click Hint");
        Assert.Equal("4", Label("Hint"));
        Run("wait 8");
        Assert.Null(Background.transform.Find("hintGFX"));
        Assert.DoesNotContain("hintLoop", Playing());
        Run("click Hint", "wait 1");
        Assert.NotNull(Background.transform.Find("hintGFX"));
        Click(Target(0).sceneItemImg);
        Run("wait 0.1");
        Assert.Null(Background.transform.Find("hintGFX"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TimePowerUp()
    {
        StartLevel(variant: new { powerUp1 = "time" });
        var before = Seconds;
        // The time power-up turns the clock green and adds 30 seconds, e.g. 118 becomes about 148.
        // It can be used again once power-ups are enabled, and when it can no longer be used the
        // clock keeps ticking normally.
        Run("click PowerUp1", "wait 0.8");
        Assert.Equal(Color.green.g, Get<TextMeshProUGUI>("Time").color.g, 0);
        Run("wait 0.6");
        Assert.InRange(Seconds, before + 28, before + 30);
        Assert.True(UI.powerActionEnabled);
        Run("click PowerUp1", "wait 1.5");
        Assert.InRange(Seconds, before + 57, before + 60);
        Assert.Equal("3", Label("PowerUp1"));
        Run("click PowerUp1", "click PowerUp1", "wait 2");
        var ticking = Seconds;
        Run("wait 3");
        Assert.Equal(ticking - 3, Seconds);
    }

    [Fact]
    public void Keys()
    {
        StartLevel();
        // One item is taken at the click, leaving 9, and two more land between 1.7 and 3.7
        // seconds, leaving 7. The three scores add to 400 because the third counts at 2x.
        Run("click PowerUp1");
        Assert.Equal(9, Panel.itemsLeft2Guess);
        Run("wait 1.7");
        Assert.Equal(9, Panel.itemsLeft2Guess);
        Run("wait 2");
        Assert.Equal(7, Panel.itemsLeft2Guess);
        Assert.Equal(100 + 100 + 200, So.gameScore);
        Run("wait 3");
        Assert.Equal(7, Panel.itemsLeft2Guess);
        Assert.Equal("3/10", Text("FoundCount"));
    }

    [Fact]
    public void Pinball()
    {
        // The targets move under tempGO without changing screen position, so they hold still while
        // the background shakes for about two seconds. Then the background returns exactly to its
        // start and the targets go back under it.
        StartLevel(variant: new { powerUp1 = "pinball" });
        var start = Background.transform.localPosition;
        var held = Targets.Select(t => t.sceneItemImg.transform.position).ToList();
        Run("click PowerUp1", "wait 1");
        Assert.All(Targets, t => Assert.Equal("tempGO", t.sceneItemImg.transform.parent.name));
        Assert.Equal(held, Targets.Select(t => t.sceneItemImg.transform.position).ToList());
        Assert.False(UI.powerActionEnabled);
        var moved = false;
        for (int i = 0; i < 20; i++)
        {
            Run("wait 0.1");
            moved |= Background.transform.localPosition != start;
        }
        Assert.True(moved);
        Run("wait 2");
        Assert.Equal(start, Background.transform.localPosition);
        Assert.All(Targets, t => Assert.Same(Background.transform, t.sceneItemImg.transform.parent));
        Assert.True(UI.powerActionEnabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Scanner()
    {
        StartLevel();
        // The scan line only moves down and ends between -1150 and -1200 before it is removed.
        // Along the way it sparkles every target and no other image. Power-ups stay blocked past
        // 10 seconds.
        Run("click PowerUp3", "wait 0.1");
        var line = Background.transform.Find("ScanLine(Clone)");
        var sparkled = new HashSet<RawImage>();
        float lastY = 1;
        for (int i = 0; i < 115; i++)
        {
            Run("wait 0.1");
            if (i == 100) Assert.False(UI.powerActionEnabled);
            foreach (var s in Object.FindObjectsOfType<ScannerParticlesWapper>()) sparkled.Add(s.rawImage);
            // The line is destroyed at the end, so Unity's null check guards the reads.
            if (line)
            {
                Assert.True(((RectTransform)line).anchoredPosition.y <= lastY);
                lastY = ((RectTransform)line).anchoredPosition.y;
            }
        }
        Assert.InRange(lastY, -1200, -1150);
        Assert.False(line);
        Assert.Equal(Targets.Select(t => t.sceneItemImg).OrderBy(r => r.name), sparkled.OrderBy(r => r.name));
        Assert.True(UI.powerActionEnabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Flashlight()
    {
        StartLevel();
        // The background dims to 0.3, other images vanish and targets drop to 0.8 alpha. The mask
        // takes click positions relative to the screen centre, e.g. 300,1600 becomes -240,640.
        // Targets stay clickable, and after 8 seconds every colour is white again.
        Run("click PowerUp2", "wait 0.5");
        Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1), Background.color);
        Assert.All(Others, r => Assert.Equal(0, r.color.a));
        Assert.All(Targets, t => Assert.Equal(0.8f, t.sceneItemImg.color.a));
        var mask = (RectTransform)Obj("FlashlightMask(Clone)").transform;
        Run("click 300 1600");
        Assert.Equal(new Vector2(300 - 540, 1600 - 960), mask.anchoredPosition);
        Assert.Equal(0, So.gameScore);
        Click(Target(1).sceneItemImg);
        Assert.Equal(100, So.gameScore);
        Run("wait 8");
        Assert.False(GameObject.Find("FlashlightMask(Clone)"));
        Assert.Equal(Color.white, Background.color);
        Assert.All(Background.GetComponentsInChildren<RawImage>(), r => Assert.Equal(Color.white, r.color));
        Assert.All(Targets, t => Assert.Same(Background.transform, t.sceneItemImg.transform.parent));
        Assert.False(UI.showinFlashLight);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Xray()
    {
        StartLevel(variant: new { powerUp3 = "xray" });
        // Hides the other images like the flashlight but tints the background through UIEffect and
        // adds an Xray image. Both are removed within 7.5 seconds.
        Run("click PowerUp3", "wait 0.5");
        Assert.All(Others.Where(r => r.name != "Xray(Clone)"), r => Assert.Equal(0, r.color.a));
        Assert.All(Targets, t => Assert.Equal(0.7f, t.sceneItemImg.color.a));
        var effect = Background.GetComponent<UIEffect>();
        Assert.True(effect.enabled);
        Assert.Equal(new Color(0, 177 / 255f, 1), effect.effectColor);
        Assert.NotNull(Background.transform.Find("Xray(Clone)"));
        Run("wait 7");
        Assert.False(effect.enabled);
        Assert.All(Background.GetComponentsInChildren<RawImage>(), r => Assert.Equal(Color.white, r.color));
        Assert.Null(Background.transform.Find("Xray(Clone)"));
        Assert.True(UI.powerActionEnabled);
        Assert.Empty(Engine.Exceptions);
    }
}
