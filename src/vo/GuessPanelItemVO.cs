/*
 * Links a scene index and a panel index to their two RawImages, with a transitioning flag that
 * starts false. The constructor only copies its arguments into the public fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace vo
{
[System.Serializable]
    public class GuessPanelItemVO
    {
        public int sceneIDX;
        public int panelIDX;
        
        public RawImage sceneItemImg;
        public RawImage guessItemImg;

        /// <summary>
        /// Initialized to false and not changed anywhere in this class.
        /// </summary>
        public bool transitioning = false;
        public GuessPanelItemVO(int sceneIdx, int panelIDX, RawImage sceneItemImg, RawImage guessItemImg)
        {
            this.sceneIDX = sceneIdx;
            this.panelIDX = panelIDX;
            this.sceneItemImg = sceneItemImg;
            this.guessItemImg = guessItemImg;
        }
    }
}
