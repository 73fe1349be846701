/*
 * Spreads level progress, levelPoints divided by pointsToReachNextLevel, across three stars that
 * each cover a third. Stars before the current third are full, the current star gets a partial
 * fill, and later stars stay at 0. The results are written to each ProgressStar's progress field.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ThreeStarProgress : MonoBehaviour
{
    [SerializeField]
    GameSO gameSO;


    [SerializeField]
    ProgressStar star1;
    [SerializeField]
    ProgressStar star2;
    [SerializeField]
    ProgressStar star3;

    

    float progress;


    float progStar1 = 0f;
    float progStar2 = 0f;
    float progStar3 = 0f;

    float third;


    private void Awake()
    {
        third = 1f / 3f;
    }

    void Start()
    {

        progress = (float)gameSO.levelPoints / (float)Conf.Instance.config.pointsToReachNextLevel;
        
        // Example: progress 0.5 takes the second branch, so star1 is full, star2 is (0.5 - 0.333)
        // / 0.333 = 0.5 and star3 is 0.
        if (progress <= third)
        {

            progStar1 = progress / third;

        }else if (progress > third && progress <= third * 2)
        {

            progStar1 = 1f;
            progStar2 = (progress - third)/ third;
        }
        else
        {

            progStar1 = 1f;
            progStar2 = 1f;
            progStar3 = (progress - third*2) / third;
        }

        star1.progress = progStar1;
        star2.progress = progStar2;
        star3.progress = progStar3;
    }

    public void Disable()
    {
        Destroy(gameObject);
    }

}
