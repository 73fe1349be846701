using UnityEngine;
using TMPro;
using DG.Tweening;
using utils;

/// <summary>
/// Shows the score rising by scoreIncrement, floating up and growing, then fades out and destroys
/// itself.
/// </summary>
public class FlyUp : MonoBehaviour
{
    public GameSO game_so;

    [System.NonSerialized] public int scoreIncrement;
    private TextMeshProUGUI txt;

    void Awake()
    {
        txt = this.GetComponent<TextMeshProUGUI>();
    }
    void Start()
    {
        int wid = Screen.width;
        DisplayUtils.uniformResizeDeltaWidth(transform, wid * 0.09f);
        // With the "#,#" format a score of 0 prints as an empty string.
        txt.text = game_so.gameScore.ToString("#,#"); // set tot t current score
        transform.DOMoveY(Screen.height * 0.05f, 1.5f, true).SetRelative();
        transform.DOScale(new Vector2(1.8f, 1.8f), 1.3f);
        // Counts from the current score to score plus increment; fade runs once it finishes.
        new TxtNumAnimator(txt, game_so.gameScore, game_so.gameScore + scoreIncrement, 0, fade);
    }

    private void fade()
    {
        txt.DOFade(0, 1.2f).SetEase(Ease.InQuad).OnComplete(() => cleanUp());
    }

    private void cleanUp() { Destroy(this.gameObject); }

}
