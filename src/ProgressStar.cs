/*
 * Fills one star image: progress, set by another script, is copied into fillAmount, from 0 for
 * empty to 1 for full.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ProgressStar : MonoBehaviour
{

    [SerializeField]
    Image star;

    [System.NonSerialized]
    public float progress;


    void Start()
    {
        SetProgress(progress);
    }

    public void SetProgress(float prog)
    {
        star.fillAmount = prog;
    }

   



}
