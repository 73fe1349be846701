/*
 * Forwards a click on a scene item icon to the game with its stored index.
 */
using UnityEngine;

public class HogSceneImg : MonoBehaviour
{
    public int index;
    public HOGGame game;

    public void sceneItemClicked()  // on scene item icon
    {
        game.onSceneItemClicked(index);
    }
}
