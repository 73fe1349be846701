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
        DisplayUtils.uniformResizeDeltaWidth(transform, Screen.width * 0.09f);
        // The score already holds this find when Start runs, so the count starts below it.
        int fromScore = game_so.gameScore - scoreIncrement;
        // With the "#,#" format a score of 0 prints as an empty string.
        txt.text = fromScore.ToString("#,#"); // set tot t current score
        transform.DOMoveY(Screen.height * 0.05f, 1.5f, true).SetRelative();
        transform.DOScale(new Vector2(1.8f, 1.8f), 1.3f);
        // Counts from the score before this find to the score with it; fade runs once it finishes.
        new TxtNumAnimator(txt, fromScore, game_so.gameScore, 0, fade);
    }

    private void fade()
    {
        txt.DOFade(0, 1.2f).SetEase(Ease.InQuad).OnComplete(() => cleanUp());
    }

    private void cleanUp() { Destroy(this.gameObject); }

}
