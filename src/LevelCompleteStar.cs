/*
 * Animates one of the level-complete stars: init sets how full it should end up and prepares it,
 * and showProgress fills it toward that amount while its shine fades in and spins. Empty or full
 * stars are shown as-is with shine and particles hidden; partial ones start empty, with particles
 * and shine scaled to screen width.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Shapes;
using TheraBytes.BetterUi;
using utils;

public class LevelCompleteStar : MonoBehaviour
{
    [SerializeField] private BetterImage starBG;
    [SerializeField] private Image starImg;
    [SerializeField] private RectTransform shineGFX;
    [SerializeField] private ParticleSystem starsPS;
    [SerializeField] GameSO gameSo;
    private float progress;
    private int wid;
    private float rot;
    private bool rotationEnabled;

    void Awake()
    {
        wid = Screen.width;
        rot = 0;
        rotationEnabled = false;
    }
    public void init(float prog)
    {
        progress = prog;
        if (prog == 1 || prog == 0)
        {
            starImg.fillAmount = progress;
            shineGFX.gameObject.SetActive(false);
            starsPS.gameObject.SetActive(false);
            starsPS.Stop();
            starsPS.Clear();
        }
        else
        {
            starImg.fillAmount = 0;
            ParticleSystem.MainModule psMain = starsPS.main;
            psMain.startSize = new ParticleSystem.MinMaxCurve(wid * .02f, wid * .06f);

            ParticleSystem.ShapeModule starShape = starsPS.shape;
            starShape.radius = wid * .18f;
            shineGFX.sizeDelta = new Vector2(wid * .33f, wid * .33f);
        }

    }

    public void showProgress()
    {
        // Clamps so the fill tween never targets more than a full star.
        if (progress > 1) progress = 1;
        Image shine = shineGFX.GetComponent<Image>();
        shine.DOFade(1, .8f).SetEase(Ease.OutQuad);
        rotationEnabled = true;
        // After the two-second fill, GameStars rises by one whatever fraction was reached, and the
        // background flashes.
        DOTween.To(() => starImg.fillAmount, x => starImg.fillAmount = x, progress, 2).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            gameSo.GameStars += 1;
            new FlashAnimator(starBG, 0);
        });

    }

    private void Update()
    {
        if (rotationEnabled)
        {
            // Spins the shine at 10 degrees per second.
            rot += Time.deltaTime * 10;
            shineGFX.rotation = Quaternion.Euler(0, 0, rot);
        }
    }
    /// <summary>
    /// Stops the particles and removes the UI particle renderer before the ParticleSystem component
    /// itself.
    /// </summary>
    public void Destroy()
    {

        if (starsPS)
        {
            starsPS.Stop();
            starsPS.Clear();
        }
        rotationEnabled = false;
        if (starsPS) Destroy(starsPS.GetComponent<UIParticleSystem>());
        Destroy(starsPS);
    }
}
