/*
 * Shows and saves the player's coin score. Every assignment to score is written to PlayerPrefs
 * under Consts.GAME_SCORE, and Start loads it, or uses 0 if absent. setScore saves the new total
 * at once, while the label counts up after a delay with a pulsing coin, periodic coin sounds and a
 * shine at the end. setNewScore replaces the total with no animation.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using Coffee.UIExtensions;

public class ScoreDisplayOLD : MonoBehaviour
{

    TextMeshProUGUI scoreTxt;
    Transform coinGFX;

    private int _score;
    private int levelScore;

    UIShiny coinShine;

    public int score
    {
        get { return _score; }
        set
        {
            _score = value;
            PlayerPrefs.SetInt(Consts.GAME_SCORE, _score);
        }
    }

    Transform scoreGfx;

    AudioManager am;

    int coinSoundCounter = 0;


    public int initialScore = 0;



    void Start()
    {
        scoreGfx = transform.Find("Score_txt");
        scoreTxt = scoreGfx.GetComponent<TextMeshProUGUI>();
        coinGFX = transform.Find("CoinGFX");
        coinShine = coinGFX.GetComponent<UIShiny>();
        am = AudioManager.Instance;

        if (PlayerPrefs.HasKey(Consts.GAME_SCORE))
        {
            score = PlayerPrefs.GetInt(Consts.GAME_SCORE);
        }
        else
        {
            score = 0;
        }

        levelScore = score;

        initialScore = score;

        scoreTxt.text = levelScore.ToString();
    }

    void playShine()
    {
        coinShine.Play();
    }




    public void setScore(int scoreIncrement)
    {
        float coinDelay = 1.8f;
        float coinScale = 1.15f;

        // The start value is read before levelScore is increased below, so the label counts from
        // the old total, e.g. 120 up to 150 for an increment of 30. The count starts 1.8 seconds
        // after the call and runs for 1.3 seconds.
        DOTween.To(animateScoreIncrement, levelScore, levelScore + scoreIncrement, 1.3f).SetEase(Ease.InOutQuint).SetDelay(coinDelay)
            .OnComplete(() => playShine());

        // The coin pulses 7 times at 0.13 seconds each, starting 0.16 seconds after the count, and
        // is then reset to normal scale.
        coinGFX.DOScale(new Vector3(coinScale, coinScale, coinScale), 0.13f).SetDelay(coinDelay + 0.16f).SetLoops(7).OnComplete(() =>
        {

            coinGFX.localScale = Vector3.one;
        });

        // Updated at once, so a second call before the animation ends counts on from the new
        // total.
        levelScore += scoreIncrement;

        score = levelScore;


    }


    private void animateScoreIncrement(float increasingScore)
    {
        int gameScore = Mathf.CeilToInt(increasingScore);
        scoreTxt.text = gameScore.ToString();

        playCoinSound();


    }

    private void playCoinSound()
    {

       

        // A sound plays on every fifth tween step; the counter is never reset here.
        if (coinSoundCounter % 5 == 0)
        {
            am.playReward(AudioManager.REWARD.COIN);
        }
        coinSoundCounter++;
    }



    public void setNewScore(int newScore)
    {

        score = newScore;
        levelScore = newScore;
        scoreTxt.text = newScore.ToString();

    }





}
