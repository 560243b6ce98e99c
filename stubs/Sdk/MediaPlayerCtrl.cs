// Stand-in for MediaPlayerCtrl (the EasyMovieTexture player component): there is no video decoder, so a played video ends at once: OnEnd fires on the frame after Play.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoEnd();

    public VideoEnd OnEnd;

    public bool m_bAutoPlay = true;

    private bool _playing;

    private void Start()
    {
        if (m_bAutoPlay) Play();
    }

    public void Play() { _playing = true; }

    /// <summary>Fits the video surface to the object's scale; with nothing drawn there is nothing to fit.</summary>
    public void Resize() { }

    private void Update()
    {
        if (!_playing) return;
        _playing = false;
        OnEnd?.Invoke();
    }
}
