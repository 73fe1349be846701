/*
 * Runs the combo multiplier for found scene items: from the second find in a row the multiplier
 * shows on screen and the bar fills, then drains over bonusDuration seconds while a particle trail
 * follows its edge. Each full drain lowers the multiplier by one and restarts the drain until it
 * drops to 1 or less, when everything resets. multiplierBonus keeps a running sum of every
 * multiplier reached.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class BonusBar : MonoBehaviour
{
    public TextMeshProUGUI multiplier_txt;
    public Image barFill;
    public RectTransform TrailsFX;
    public RectTransform txtBG;

    [System.NonSerialized] public int multiplier = 0; // 0 = no bonus

    private float bonusDuration = 5;
    private int multiplierBonus = 0;
    private float origWid;


    private Rect barRect;
    private float origHei;
    private ParticleSystem trailsPS;
    private Tweener fillTween;
    private Vector2 particlePos;

    void Start()
    {
        int wid = Screen.width;
        barRect = barFill.transform.GetComponent<RectTransform>().rect;
        trailsPS = TrailsFX.GetComponent<ParticleSystem>();
        ParticleSystem.ShapeModule PSshape = trailsPS.shape;
        PSshape.radius = barRect.height * 0.5f;

        ParticleSystem.MainModule PS = trailsPS.main;
        // Particle size scales with screen width; at 1080 pixels it ranges from 4.32 to 21.6.
        PS.startSize = new ParticleSystem.MinMaxCurve(wid * 0.004f, wid * 0.02f);

        bonusDuration = Conf.Instance.config.multiplierBonusDuration;
        barFill.fillAmount = 0;

        particlePos = new Vector2(trailsPS.transform.localPosition.x, trailsPS.transform.localPosition.y);

        ResetMultiplier();
    }

    public int getMultiplierBonus() { return multiplierBonus; }// used in calculating score when player leaves scene

    public void onSceneItemFound()
    {
        // The first find only moves the count to 1; nothing visible changes until the second.
        this.multiplier += 1;
        if (multiplier > 1)
        {
            setMultiplierTxt();
            // Example: finds giving multipliers 2 and 3 add 5 to multiplierBonus.
            multiplierBonus += multiplier;
            barFill.fillAmount = 1;
            txtBG.DOPunchScale(Vector3.one, .25f, 2, 0.8f);
            if (fillTween != null)
            {
                fillTween.Restart();

                trailsPS.Clear();
                trailsPS.Play();
            }
            else
            {
                trailsPS.Play();
                AnimateFillBar();
            }

        }
    }

    private void AnimateFillBar()
    {
        barFill.fillAmount = 1;
        fillTween =
        DOTween.To(() => barFill.fillAmount, x => barFill.fillAmount = x, 0, bonusDuration).OnUpdate(moveParticles).OnComplete(DecreaseMultiplier);
    }

    private void moveParticles()
    {

        // The emitter rides the bar's draining edge: with a 400-wide bar at fill 0.25 it sits at x
        // 100.
        particlePos.x = barRect.width * barFill.fillAmount;
        trailsPS.transform.localPosition = particlePos;
    }

    /// <summary>
    /// A multiplier of 0, meaning no finds since the last reset, still scores as 1x.
    /// </summary>
    public int scoreMultiplier { get { return multiplier == 0 ? 1 : multiplier; } }

    private void DecreaseMultiplier()
    {
        this.multiplier -= 1;
        if (multiplier > 1)
        {
            setMultiplierTxt();
            AnimateFillBar();
        }
        else ResetMultiplier();
    }
    public void ResetMultiplier()
    {
        this.multiplier = 0;
        multiplier_txt.text = "1x";
        fillTween.Kill();
        fillTween = null;
        trailsPS.Stop();
        trailsPS.Clear();
    }
    private void setMultiplierTxt()
    {
        this.multiplier_txt.text = multiplier.ToString() + "x";
    }
}
