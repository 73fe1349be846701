/*
 * Fills a level-select frame with the preview image of the previous, current or next level, loaded
 * from Resources by level number. Only the CURRENT frame keeps its star progress and hides the
 * dimming layer, and only NEXT keeps the lock icon.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class LevelPreviewFrame : MonoBehaviour
{
    [SerializeField] private GameSO game;
    [SerializeField] private GameObject opacityLayer;
    [SerializeField] private Image img;
    [SerializeField] private Image lockIcon;
    [SerializeField] private Frame frameOrder;
    [SerializeField] private ThreeStarProgress threeStarProgress;
    void Start()
    {
        if (frameOrder != Frame.CURRENT)
        {
            threeStarProgress.Disable();
        }
        else
        {
            opacityLayer.SetActive(false); //CURRENT level
        }
        if (frameOrder != Frame.NEXT) Destroy(lockIcon.gameObject);

        int levelToLoad = game.currentLevel;
        if (frameOrder == Frame.PREV) levelToLoad = game.currentLevel - 1;
        if (frameOrder == Frame.NEXT) levelToLoad = game.currentLevel + 1;
        // Example: with currentLevel 4, PREV loads HOGLevels/3/_merged and NEXT loads
        // HOGLevels/5/_merged.
        string filePath = "HOGLevels/"+levelToLoad+"/_merged";
        Sprite frameIMG = Resources.Load<Sprite>(filePath);
        if(frameIMG != null){
            img.sprite = frameIMG;
        } else {
            Debug.Log("COULND FIND "+filePath);
            Destroy(this.gameObject); // end of levels
        }
    }

    public enum Frame
    {
        PREV,
        CURRENT,
        NEXT
    }
}
