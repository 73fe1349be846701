/*
 * Runs the level countdown clock. Start reads the minutes from config and resume calls updateText
 * every second. updateText shows secondCount as mm:ss, ticks in the last ten seconds, fires
 * TimeOutEvent at zero and then subtracts one. Time power-ups, extensions and penalties stop the
 * ticking and tween secondCount to its new value, playing a sound every few steps and flashing the
 * text. When the tween ends, ticking resumes. Only one such tween is kept at a time.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class TimeDisplay : MonoBehaviour
{
    public GameObject ParticleTrailPrefab;
    public RectTransform TimePowerUpButton;

    TextMeshProUGUI time_txt;

    private int numMinutes;
    private int numSeconds = 0;

    private int secondCount;

    vo.ConfigVO conf;


    public UnityEvent TimeOutEvent;

    AudioManager am;

    
    Tweener penaltyTween;

    int wid;
    int hei;

    int coinSoundCounter = 0;

    DG.Tweening.Core.TweenerCore<Color, Color, ColorOptions> colorTween;

    void Start()
    {

        wid = Screen.width;
        hei = Screen.height;

        conf = Conf.Instance.config;

        numMinutes = conf.minutesPerLevel;

        // Example: 3 minutes from config gives 180 seconds.
        secondCount = numMinutes * 60 + numSeconds;

        // A config value of -1 replaces the countdown with a 2-second one.
        if (numMinutes == -1)
        {
            numMinutes = 0;
            numSeconds = 2;
            secondCount = 2;
        }

        // The label is taken from the first child.
        time_txt = transform.GetChild(0).GetComponent<TextMeshProUGUI>();

        if (TimeOutEvent == null) TimeOutEvent = new UnityEvent();

        am = AudioManager.Instance;


        resume();

        // Draws the start value at once and subtracts one, e.g. it shows 03:00 and leaves 179, so
        // the first repeating call a second later shows 02:59.
        updateText();


        


    }


    public void showTimePowerUp()
    {

        pause();

        am.playPowerSFX(AudioManager.PW_SFX.TIME);

       var trailGFX =  Instantiate(ParticleTrailPrefab, TimePowerUpButton.position, Quaternion.identity);
        trailGFX.transform.SetParent(transform);

        var trail_ps = trailGFX.transform.GetChild(0).GetComponent<ParticleSystem>();

        ParticleSystem.MainModule mainPS = trail_ps.main;
        // Trail particle size scales with screen height, e.g. 15.4 to 38.4 at a height of 1920.
        ParticleSystem.MinMaxCurve startSizeCurve = new ParticleSystem.MinMaxCurve(hei * 0.008f, hei * 0.02f);
        mainPS.startSize = startSizeCurve;

        float flyDuration = 0.8f;

        // The trail flies from the power-up button to the clock in 0.8 seconds with position
        // snapping, and is then stopped and destroyed.
        trailGFX.transform.DOMove(transform.position, flyDuration, true).OnComplete(() =>
        {
            trail_ps.Stop();

            Destroy(trailGFX.transform.GetChild(0).gameObject);

            Destroy(trailGFX.gameObject);
            
        });

        showTimePowerUpIncrease(conf.timePowerUpAdSeconds);
    }


    public void addTimeExtension()
    {
        // After a timeout, updateText has already moved the count below zero, so the bonus counts
        // up from 0, e.g. 0 to 30.
        secondCount = 0;

        showTimePowerUpIncrease(conf.gameOverTimeOutSecondsBonus);
    }


   void showTimePowerUpIncrease(int secondsAdded)
    {


        time_txt.color = Color.white;

        float effectTime = 0.6f;

        coinSoundCounter = 0;


        // Each tween calls resume when it finishes, and each resume adds another repeating
        // updateText. Killing the old tween keeps two resumes from running the clock at double
        // speed.
        penaltyTween?.Kill();
        penaltyTween = DOTween.To(animateTimeChange, secondCount, secondCount + secondsAdded, 0.6f).SetDelay(effectTime).OnComplete(()=> resume());

        time_txt.DOColor(Color.green, 0.3f).SetLoops(2, LoopType.Yoyo).SetDelay(effectTime);



    }

    public int getSecondsRemaining()
    {
        return secondCount;
    }

    public void showTimePenalty()
    {

        pause();


        coinSoundCounter = 0;

        var seconds = conf.timePenaltyValue;


         // The count stops at zero, where the timeout check below fires.
         penaltyTween?.Kill();
         penaltyTween = DOTween.To(animateTimeChange, secondCount, Mathf.Max(0, secondCount - seconds), 0.4f).SetDelay(0.4f).OnComplete(() => resume());

        // Rewinds any earlier flash to the text's starting color before the new red flash begins.
        if (colorTween != null) colorTween.Rewind();

        colorTween = time_txt.DOColor(Color.red, 0.3f).SetLoops(2, LoopType.Yoyo).SetDelay(0.4f);

        am.playSFX(AudioManager.SFX.WRONG);

    }


    private void animateTimeChange(float decreasingTime)
    {
        // Rounded up, so 14.2 shows as 15 and the display reaches the target value exactly at the
        // end of the tween.
        secondCount = Mathf.CeilToInt(decreasingTime);
        updateText();

        playCoinSound();

    }

    void playCoinSound()
    {

        // A time sound plays on every sixth tween step; the counter is reset at the start of each
        // change.
        if (coinSoundCounter % 6 == 0)
        {
            am.playReward(AudioManager.REWARD.TIME);
        }

        coinSoundCounter++;

    }



    public void pause()
    {
        // Cancels every Invoke on this component, which here is only the updateText repeat.
        CancelInvoke();
        
    }


    public void resume()
    {

        InvokeRepeating("updateText", 1f, 1f);
    }

    void updateText()
    {


        // Example: 125 seconds gives 02:05.
        var minutesVal = Mathf.Floor(secondCount / 60).ToString("00");

        var secondsVal = Mathf.Floor(secondCount % 60).ToString("00");

        time_txt.text = minutesVal + ":" + secondsVal;

        

        if (secondCount < 10)
        {
            am.playClick(AudioManager.CLICKS.CLOCK_TICK);

        }

        if (secondCount == 0)
        {

            CancelInvoke();
            penaltyTween?.Kill();
            TimeOutEvent.Invoke();

        }

        secondCount--;
    }



}
