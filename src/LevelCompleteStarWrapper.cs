/*
 * Splits overall level progress from 0 to 1 across three stars, each covering one third, and
 * animates at most one of them: the first star below full, else a partly filled second, else a
 * started third.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class LevelCompleteStarWrapper : MonoBehaviour
{
    [SerializeField] LevelCompleteStar star1;
    [SerializeField] LevelCompleteStar star2;
    [SerializeField] LevelCompleteStar star3;

    private float progStar1 = 0;
    private float progStar2 = 0;
    private float progStar3 = 0;

    public float progress = 0;
    private float third;

    void Awake()
    {
        third = 1 / 3f;
    }
    public void showProgress()
    {
        if (progress <= third)
        {
            progStar1 = progress / third;
        }
        else if (progress > third && progress <= third * 2)
        {
            progStar1 = 1;
            // Example: progress 0.5 gives star1 1 and star2 (0.5 − 1/3) / (1/3) = 0.5, so only
            // star2 animates.
            progStar2 = (progress - third) / third;
        }
        else
        {
            progStar1 = 1;
            progStar2 = 1;
            progStar3 = (progress - third * 2) / third;

        }
        star1.init(progStar1);
        star2.init(progStar2);
        star3.init(progStar3);

        // At progress 0, star1 still runs its fill, toward 0.
        if (progStar1 < 1)
        {
            star1.showProgress();

        }
        else if (progStar2 > 0 && progStar2 < 1)
        {
            star2.showProgress();

        }
        else if (progStar3 > 0)
        {
            star3.showProgress();
        }
    }

    private void OnDestroy()
    {
        star1.Destroy();
        star2.Destroy();
        star3.Destroy();
    }
}
