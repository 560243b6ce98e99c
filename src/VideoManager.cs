/*
 * Plays a full-screen start video. When the video ends, or after a 15-second limit, it fades a
 * cover image in and out and then disables its own GameObject. PlayStartVideo scales the player to
 * the screen, hooks OnEnd and schedules a fallback call tagged with this object as its tween id.
 * VideoFinished kills the tweens with that id, which cancels the pending fallback when the video
 * ends first. Listeners of ActionStartVideoFinished are called when the image is fully opaque, and
 * they receive the fade-out duration.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VideoManager : MonoBehaviour
{
    public static VideoManager Instance;
    public event System.Action<float> ActionStartVideoFinished = delegate { };

    public MediaPlayerCtrl EMTMediaPlayer;

    public string StartVideoFileName = "start_video.mp4";

    public Image FadeImage;
    public float FadeOutDelay = 0.3f;

    private bool _isVideoFinished;
    private bool _isUpdateWebglVideo;
    private bool _isTexturePlaneResizedFlag;

    private float _limitTimeVideoShow = 15.0f;

    private void Awake()
    {
        // Whichever instance wakes last replaces the static reference.
        if (Instance != this)
            Instance = this;
    }

    public void PlayStartVideo()
    {
        _isVideoFinished = false;

        _isUpdateWebglVideo = false;

        ResizeTexturePlaneToFullScreen();

        EMTMediaPlayer.m_bAutoPlay = true;
        EMTMediaPlayer.OnEnd += VideoFinished;

        EMTMediaPlayer.Play();

        DOVirtual.DelayedCall(_limitTimeVideoShow, () => 
        {
            if (!_isVideoFinished)
                VideoFinished();
        }).SetId(this);
    }


    private void Update()
    {
        if (_isVideoFinished)
            return;
    }

    private void ResizeTexturePlaneToFullScreen()
    {
        _isTexturePlaneResizedFlag = true;

        float aspectRatio = (float)Screen.height / Screen.width;

        // Example: a 1920x1080 screen gives aspectRatio 0.5625, so x and y are scaled to about
        // 35.56.
        EMTMediaPlayer.transform.localScale = new Vector3(20 / aspectRatio, 20 / aspectRatio, 1f); // where 20 - scaler value
        EMTMediaPlayer.transform.GetComponent<MediaPlayerCtrl>().Resize();
    }

    private void VideoFinished()
    {
        DOTween.Kill(this);

        _isVideoFinished = true;
        EMTMediaPlayer.m_bAutoPlay = false;

        _isUpdateWebglVideo = false;

        FadeImage.DOFade(1f, 0.5f).OnComplete(() =>
        {
            ActionStartVideoFinished(FadeOutDelay);

            FadeImage.DOFade(0f, FadeOutDelay).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        });
    }

    private void OnDestroy()
    {
        EMTMediaPlayer.OnEnd -= VideoFinished;
    }
}
