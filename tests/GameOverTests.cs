/*
 * Drives the game-over screen with scripted clicks and waits, then checks what it shows and what
 * it stores. The first test boots the screen three times in one method. The play mode, score and
 * level that one pass leaves in PlayerPrefs are what the next pass reads. The second test covers
 * the older score display, whose text trails the stored score while its coin animation runs.
 */
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameOverTests : Play
{
    [Fact]
    public void GameOverScreenShowsTheScoreAndLoadsTheChosenLevel()
    {
        Boot(2);
        Run("wait 0.1");
        Assert.Equal("10000", Text("Score"));
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "keep_the_groove_looped");
        Assert.Equal("Play Mode: Normal", Label("PlayMode"));
        // Two clicks move the label from Normal to Text, passing Shadow, and Text is stored as 2.
        Run("click PlayMode", "click PlayMode");
        Assert.Equal("Play Mode: Text", Label("PlayMode"));
        Assert.Equal(2, PlayerPrefs.GetInt("playMode"));
        Run("click Next", "wait 0.5");
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(2000, Get<RawImage>("Background").rectTransform.sizeDelta.x);
        Assert.NotNull(Obj("Slot0").transform.Find("label"));

        PlayerPrefs.SetInt("score", 4321);
        Boot(2);
        Run("wait 0.1");
        Assert.Equal("4321", Text("Score"));
        Assert.Equal("Play Mode: Text", Label("PlayMode"));
        Run("click PlayMode");
        Assert.Equal("Play Mode: Normal", Label("PlayMode"));
        Run("click PlayMode", "click TryAgain", "wait 0.5");
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(2000, Get<RawImage>("Background").rectTransform.sizeDelta.x);
        Assert.Equal(PlayMode.SHADOW, Field<PlayMode>(Object.FindObjectOfType<HOGGame>(), "playMode"));

        // Starting from stored level 3, Next loads nothing: the button is left disabled and no
        // HOGGame appears.
        PlayerPrefs.SetInt("currentLevel", 3);
        Boot(2);
        Run("wait 0.1", "click Next", "wait 0.5");
        Assert.False(Get<Button>("Next").enabled);
        Assert.Null(Object.FindObjectOfType<HOGGame>());
        Run("click Quit");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OldScoreDisplay()
    {
        PlayerPrefs.SetInt("gameScore", 40);
        Boot(2);
        Run("wait 0.1");
        Assert.Equal("40", Text("Score_txt"));
        // The stored 40 becomes 55 at once, but the text keeps 40 until the coin has grown and
        // shrunk back over about four seconds.
        Run("call ScoreDisplay setScore 15");
        Assert.Equal(55, PlayerPrefs.GetInt("gameScore"));
        Assert.Equal("40", Text("Score_txt"));
        Run("wait 2");
        Assert.True(Obj("CoinGFX").transform.localScale.x > 1);
        Run("wait 2");
        Assert.Equal("55", Text("Score_txt"));
        Assert.Equal(Vector3.one, Obj("CoinGFX").transform.localScale);
        Run("call ScoreDisplay setNewScore 7");
        Assert.Equal("7", Text("Score_txt"));
        Assert.Equal(7, PlayerPrefs.GetInt("gameScore"));
        Assert.Empty(Engine.Exceptions);
    }
}
