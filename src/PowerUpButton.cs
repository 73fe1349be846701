/*
 * Drives one power-up button with a limited number of uses. For non-hint buttons, setUp must run
 * before Start: it reads the use count and lockout seconds for the type from config and binds the
 * count label that Start and presses rely on. Hint buttons take their values from config in Start
 * instead. A press that both UIManager.powerActionEnabled and the local actionEnabled allow asks
 * UIManager to show the power-up and spends one use. Except for TIME, it also locks the button
 * while a sparkle ring sweeps a full circle for btnDisabledDelay seconds. When the sweep ends the
 * button unlocks, the ring shrinks and stops, and UIManager.powerActionEnabled is set back to
 * true.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using utils;
using DG.Tweening;
using TheraBytes.BetterUi;

public class PowerUpButton : MonoBehaviour
{
    [SerializeField]
    bool IsHint = false;

    PowerUpType powerUpType;

    Sprite iconSprite;

    [SerializeField]
    BetterImage IconGFX;

    ParticleSystem sparklesCirclePS;
    ParticleSystem.ShapeModule shapeModule;

    bool actionEnabled;

    RawImage hintBtnRawImage;

    TextMeshProUGUI num_txt;

    ParticleSystem.EmissionModule glowEmission;

    int btnDisabledDelay;

    float idleCounter;

    int numActions;

    GameObject numActionsTxt;

    UIManager uiManager;

    vo.ConfigVO conf;

    float idleCounterStart = 10f;

    bool useNudge = false;



    public void setUp(PowerUpType powerUpType, Sprite iconSprite)
    {

        conf = Conf.Instance.config;

        this.powerUpType = powerUpType;
        this.iconSprite = iconSprite;

        IconGFX.sprite = iconSprite;

        switch (powerUpType)
        {

            case PowerUpType.PINBALL:
                numActions = conf.numOfPinbals;

                // Durations are rounded to whole seconds, e.g. 2.6 becomes 3, because the lockout
                // is kept as an int.
                btnDisabledDelay = Mathf.RoundToInt(conf.pinballPowerUpDuration);
                break;
            case PowerUpType.KEYS:
                numActions = conf.numOfKeys;

                // The keys lockout covers every key item in turn, e.g. interval 0.7 times 4 items
                // is 2.8, rounded to 3 seconds.
                btnDisabledDelay = Mathf.RoundToInt(conf.keysInterval * conf.numOfKeysItems);
                break;
            case PowerUpType.SCANNER:
                numActions = conf.numOfScannerPowerUps;

                btnDisabledDelay = Mathf.RoundToInt(conf.speedOfScannerPowerUp);
                break;
            case PowerUpType.FLASHLIGHT:
                numActions = conf.numOfFlashLights;

                btnDisabledDelay = conf.flashlightPowerUpDuration;
                break;
            case PowerUpType.XRAY:
                numActions = conf.numOfXrays;

                btnDisabledDelay = conf.xRayPowerUpDuration;
                break;
            // Any other type, including TIME, gets 5 uses and a 5-second lockout.
            default:

                numActions = 5;

                btnDisabledDelay = 5;
                break;
        }

        // Takes the first TextMeshProUGUI on this object or its children; onButtonPressed writes
        // the count there.
        num_txt = GetComponentInChildren<TextMeshProUGUI>();
        num_txt.text = numActions.ToString();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Read again here so the hint branch has config even if setUp never ran.
        conf = Conf.Instance.config;
        uiManager = FindObjectOfType<UIManager>();

        sparklesCirclePS = transform.Find("sparklesCirclePS").GetComponent<ParticleSystem>();

        sparklesCirclePS.Stop();


        if (IsHint)
        {
            powerUpType = PowerUpType.HINT;
            numActions = conf.numHints;
            btnDisabledDelay = conf.hintDiabledDuration;
            idleCounterStart = 20f;
            useNudge = true;


            num_txt = GetComponentInChildren<TextMeshProUGUI>();
            num_txt.text = numActions.ToString();



        }
        else
        {
            IconGFX.sprite = iconSprite;
        }

        // Runs after the hint branch because the ring radius and particle size depend on whether
        // the type is HINT.
        setUpParticleCircle();




        actionEnabled = true;


        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(onButtonPressed);

        idleCounter = idleCounterStart;


    }

    // Update is called once per frame
    void Update()
    {

    }

    private void onButtonPressed()
    {

        
        // Both flags must be true: the local one blocks this button during its own sweep, and the
        // UIManager one is shared.
        if (uiManager.powerActionEnabled && actionEnabled)
        {

            
            if (numActions > 0)
            {


                uiManager.showPowerUp(powerUpType);

                // TIME skips the sweep, so actionEnabled stays true and the button can be pressed
                // again at once.
                if (powerUpType != PowerUpType.TIME)
                {
                    showDurationAnimation();
                }

                numActions--;
                num_txt.text = numActions.ToString();
            }
            else
            {
                // With no uses left, the callback passed here adds the purchasable amount, e.g. 0
                // plus 3 gives 3, and refreshes the label.
                uiManager.ShowOutOfPowerUp(powerUpType, () =>
                {
                    numActions += conf.nuOfPowerupsAvailableToBuy;
                    num_txt.text = numActions.ToString();
                });
            }
        }
        



    }

    void showDurationAnimation()
    {

        

        // A previous run shrank the radius and stopped the system, so the circle is rebuilt at
        // full size before it plays again.
        shapeModule.enabled = true;

        setUpParticleCircle();

        sparklesCirclePS.Play();
        
        // The arc grows from 0 to 360 degrees over the lockout, e.g. 72 degrees per second for a
        // 5-second lockout, and the tween's end unlocks the button.
        DOTween.To(animateParticleArc, 0, 360, btnDisabledDelay).OnComplete(endDurationAnimation);

        new HSBAnimator(HSBAnimator.BRIGHTNESS, IconGFX, 0.8f, 1f, 0f);

        new HSBAnimator(HSBAnimator.SATURATION, IconGFX, 1.5f, 1f, 0f);



        // Presses stay blocked until endDurationAnimation sets this back.
        actionEnabled = false;

    }


    void endDurationAnimation()
    {

        

        actionEnabled = true;

        // Shrinks the ring over 2 seconds to 1% of the button width, e.g. from 93 to 2 on a
        // 200-wide button, and then stops emission.
        DOTween.To(animateOutRadius, shapeModule.radius, ((RectTransform)transform).rect.width * 0.01f, 2f).OnComplete(() =>
        {

            sparklesCirclePS.Stop();

        });

        new FlashAnimator(IconGFX, 0.2f);

        new HSBAnimator(HSBAnimator.SATURATION, IconGFX, 1f, 0.8f, 0f);

        if (powerUpType == PowerUpType.HINT)
        {

            
            DOVirtual.DelayedCall(2.6f, () => showShine());


        }


        // Restores the shared UIManager flag that onButtonPressed checks.
        uiManager.powerActionEnabled = true;
    }

    void showShine()
    {

    }

    void nudge()
    {
        if (actionEnabled && numActions > 0)
        {

        }
    }




    void animateOutRadius(float val)
    {

        // shapeModule is Unity's handle to the particle system's shape, so this setter changes the
        // live system on each tween step.
        shapeModule.radius = val;


  

    }

    void setUpParticleCircle()
    {
        var size = ((RectTransform)transform).rect.width;

        shapeModule = sparklesCirclePS.shape;
        // Hint rings sit on the button edge at half the width, e.g. 100 on a 200-wide button;
        // other types sit at 93.
        shapeModule.radius = powerUpType == PowerUpType.HINT ? size * 0.5f : (size) * 0.465f;

        ParticleSystem.EmissionModule emissionPS = sparklesCirclePS.emission;
        emissionPS.rateOverTime = 200;

        ParticleSystem.MainModule mainPS = sparklesCirclePS.main;
        // Particle size scales with width, e.g. 14 to 50 for a hint and 14 to 44 otherwise on a
        // 200-wide button.
        mainPS.startSize = powerUpType == PowerUpType.HINT ? new ParticleSystem.MinMaxCurve(size * 0.07f, size * 0.25f) : new ParticleSystem.MinMaxCurve(size * 0.07f, size * 0.22f);


    }

    void animateParticleArc(float val)
    {

        var secondShape = sparklesCirclePS.shape;
        secondShape.arc = val;


        ParticleSystem.EmissionModule emissionPS = sparklesCirclePS.emission;
        // Emission rises with the arc, from 100 at 0 degrees to 460 at the full circle, replacing
        // the 200 set in setUpParticleCircle.
        emissionPS.rateOverTime = 100 + val;


    }


}
