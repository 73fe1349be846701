/*
 * Shows the measured frame rate in a TextMeshPro label on the same GameObject, refreshed by a
 * coroutine that counts frames over each waiting interval.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class FPSCounter : MonoBehaviour
{
    public TextMeshProUGUI fps_txt;
    public float frequency = 0.5f;
    public int FramesPerSec { get; protected set; }

    void Start()
    {
        // Replaces whatever was assigned to fps_txt with the label on this GameObject.
        fps_txt = GetComponent<TextMeshProUGUI>();
        StartCoroutine(FPS());
    }

    private IEnumerator FPS()
    {
        // Infinite loop executed every "frequency" seconds.
        while (true)
        {
            // Update the FPS.
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds (frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;
            // Frames divided by real elapsed seconds: 31 frames over 0.52 s rounds to 60.
            FramesPerSec = Mathf.RoundToInt (frameCount/timeSpan);
            
            fps_txt.text = FramesPerSec.ToString();
        }
    }
}
