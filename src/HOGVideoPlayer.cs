using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TheraBytes.BetterUi;

public class HOGVideoPlayer : MonoBehaviour
{
    public VideoClip videoToPlay;

    private VideoPlayer videoPlayer;

    /// <summary>
    /// The player is created on first use and reused afterwards.
    /// </summary>
    public void showWarningVideo()
    {
        gameObject.SetActive(true);
        if (!videoPlayer) setupVideoPlayer();
        videoPlayer.Play();
    }

    private void setupVideoPlayer()
    {
        //get the main camera to assign video Player      
        GameObject camObj = GameObject.Find("Main Camera");
        // The component goes on the "Main Camera" object, but its output goes to a texture rather
        // than the camera view.
        videoPlayer = camObj.AddComponent<VideoPlayer>();
        // basicaly avideolayer works as a fullscreen video, we now assign a rawimage to show the video as either gameobject
        videoPlayer.playOnAwake = false;
        videoPlayer.renderMode = VideoRenderMode.RenderTexture;
        videoPlayer.isLooping = false;

        //"preparing video" (source, clip, target
        videoPlayer.source = VideoSource.VideoClip;
        videoPlayer.clip = videoToPlay;
        // The RawImage must already hold a RenderTexture, or the target is null.
        videoPlayer.targetTexture = gameObject.GetComponent<RawImage>().mainTexture as RenderTexture;
        videoPlayer.loopPointReached += onVideoEnded;

    }
    /// <summary>
    /// Hides the popup once the clip reaches its end, since looping is off.
    /// </summary>
    private void onVideoEnded(VideoPlayer vp)
    {
        gameObject.SetActive(false);
    }
}
