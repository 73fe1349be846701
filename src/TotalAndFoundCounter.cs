/*
 * Shows "found/total" from a shared TotalAndFoundSO asset. It polls every 3 seconds, starting
 * after 1 second, and redraws only when a value differs from the last one drawn. Start sets found
 * to 0 on the asset, draws the first values and fades the label in over 2 seconds. OnDestroy stops
 * the polling.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class TotalAndFoundCounter : MonoBehaviour
{

    public TotalAndFoundSO totalAndFound_so;

    TextMeshProUGUI txt;

    int oldFound;
    int oldTotal;

    // Start is called before the first frame update
    void Start()
    {
        txt = transform.GetChild(0).GetComponent<TextMeshProUGUI>();

        InvokeRepeating("checkForChange", 1f, 3f);

        totalAndFound_so.found = 0;

        AssignTotalAndFound();

        txt.DOFade(1f, 2f).From(0f).SetEase(Ease.InOutCubic);
    }

    void checkForChange()
    {

        if (oldFound != totalAndFound_so.found)
            AssignTotalAndFound();

        if (oldTotal != totalAndFound_so.total)
            AssignTotalAndFound();

    }

    void AssignTotalAndFound()
    {

        txt.text = totalAndFound_so.found.ToString() + "/" + totalAndFound_so.total.ToString();

        // These cached values are what checkForChange compares against.
        oldFound = totalAndFound_so.found;
        oldTotal = totalAndFound_so.total;

    }

    private void OnDestroy()
    {

        CancelInvoke("checkForChange");

    }
}
