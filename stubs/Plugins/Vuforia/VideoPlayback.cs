// Stand-in for Vuforia's video playback sample scripts: a player state machine without picture.
// Autoplay starts it; the position advances with game time while it plays.
using System.Collections;
using UnityEngine;

public class VideoPlayerHelper
{
    public enum MediaState { REACHED_END, PAUSED, STOPPED, PLAYING, READY, NOT_READY, ERROR, PLAYING_FULLSCREEN }
    MediaState m_State = MediaState.READY;
    internal float m_Position;

    public MediaState GetStatus() { return m_State; }
    public float GetCurrentPosition() { return m_Position; }
    public bool IsPlayableFullscreen() { return true; }
    public bool IsPlayableOnTexture() { return true; }
    public bool Play(bool fullScreen, float seekPosition)
    {
        m_Position = seekPosition;
        m_State = fullScreen ? MediaState.PLAYING_FULLSCREEN : MediaState.PLAYING;
        Debug.Log("Video: play at " + seekPosition);
        return true;
    }
    public bool Pause() { m_State = MediaState.PAUSED; Debug.Log("Video: pause"); return true; }
    public bool Stop() { m_State = MediaState.STOPPED; m_Position = 0; Debug.Log("Video: stop"); return true; }
    public bool SeekTo(float position) { m_Position = position; return true; }
}

public class VideoPlaybackBehaviour : MonoBehaviour
{
    public bool m_autoPlay;
    public bool m_loop;
    [System.NonSerialized] VideoPlayerHelper m_Player = new VideoPlayerHelper();
    public VideoPlayerHelper VideoPlayer { get { return m_Player; } }
    public VideoPlayerHelper.MediaState CurrentState { get { return m_Player.GetStatus(); } }

    void Start()
    {
        if (m_autoPlay) m_Player.Play(false, 0);
    }
    void Update()
    {
        // The position only grows because there is no media length. A real player reports
        // REACHED_END when a video finishes, which never happens here, and m_loop is never read.
        if (CurrentState == VideoPlayerHelper.MediaState.PLAYING) m_Player.m_Position += Time.deltaTime;
    }
    public void ShowBusyIcon() { }
}

public class PlayVideo
{
    public static IEnumerator PlayFullscreenVideoAtEndOfFrame(VideoPlaybackBehaviour video)
    {
        yield return new WaitForEndOfFrame();
        video.VideoPlayer.Play(true, 0);
    }
}

public class VideoPlaybackUIEventHandler : MonoBehaviour
{
    public class CameraFlashSettings { public void Enable(bool on) { } }
    public class UIView { public CameraFlashSettings mCameraFlashSettings = new CameraFlashSettings(); }
    public bool mFullScreenMode;
    public UIView View = new UIView();
}
