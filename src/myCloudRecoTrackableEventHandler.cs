/*
 * Handles Vuforia tracking events for a target whose child Content holds the model and videos.
 * Start caches Content and its model control, registers with the TrackableBehaviour, stores camera
 * values and reads the camera angles. Each state change broadcasts to children, resets Content and
 * the camera parent, copies the gyro, rotation and scale options into the model control, then
 * shows the content or handles the loss. A soft loss keeps videos by handing them to the camera or
 * clears content through GameManager. OnTrackingLostWithClear does the full teardown and restarts
 * cloud recognition.
 */
using UnityEngine;
using Vuforia;

public class myCloudRecoTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    #region PRIVATE_MEMBER_VARIABLES
    private TrackableBehaviour mTrackableBehaviour;
    private Transform m_TargetTransfrom;
    private bool extendTrack;
    private float m_x;
    private float m_y;
    private GameObject Content;
    private J_ModelControl modelCtrl;
    #endregion // PRIVATE_MEMBER_VARIABLES
    /// <summary>
    /// Static, so it holds the last status any instance received.
    /// </summary>
    public static TrackableBehaviour.Status currStatus;
    public GameObject m_btnQuit;
    public Transform m_FollowObject;
    public float distance = 800f;
    /// <summary>
    /// Written only by recordCamera and read by resetCamera; the parent position is fixed at (0,
    /// 1000, 0) rather than read from the scene.
    /// </summary>
    Vector3 m_ArCamPos;
    Quaternion m_ArCamRot;
    Vector3 m_CamPosition;
    Quaternion m_CamRotation;
    
    void Start()
    {
        Content = this.gameObject.transform.FindChild("Content").gameObject;
        modelCtrl = Content.GetComponent<J_ModelControl>();
        m_TargetTransfrom = this.gameObject.transform;
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
        // recordCamera must run in Start before any state change, because resetCamera writes back
        // the stored camera-parent position.
        recordCamera();
        InitCam();
    }

    #region PUBLIC_METHODS
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        MyHelper.showWarningMsg("OnTrackableStateChanged----"+newStatus.ToString());
        // The message carries the previous and new statuses as integers joined by a colon;
        // children without a doTrackableStateChanged method are skipped.
        this.gameObject.BroadcastMessage("doTrackableStateChanged",(int)previousStatus+":"+(int)newStatus,SendMessageOptions.DontRequireReceiver);
        resetContent();
        resetCamera();
        // Options are read again on every state change, so changed global options apply from the
        // next change.
        modelCtrl.m_IsGyro = GlobalVariables.checkOption(GlobalDefine.optionType.otGyro);
        modelCtrl.m_canRotate = GlobalVariables.checkOption(GlobalDefine.optionType.otRotation);
        modelCtrl.m_canScale = GlobalVariables.checkOption(GlobalDefine.optionType.otScale);

        currStatus = newStatus;
        // DETECTED and TRACKED count as found; every other status goes through doTrackLost.
        if (newStatus == TrackableBehaviour.Status.DETECTED || 
           newStatus == TrackableBehaviour.Status.TRACKED)
        {
            OnTrackingFound();
            // The model control is disabled again in OnTrackingLostWithClear.
            modelCtrl.enabled = true;
        }else{
            doTrackLost();
        }
    }
    public void doTrackLost()
    {
        OnTrackingLost();
        // After a loss the gyro is on when the gyro option is set and off when it is not; a find
        // always turns it off.
        _IsEnableGyroCtrl(modelCtrl.m_IsGyro);
    }
    void InitCam(){
        var angles = Camera.main.transform.eulerAngles;
        // Yaw goes to m_x and pitch to m_y, in the order CamLookAt passes them to
        // Quaternion.Euler.
        m_x = angles.y;
        m_y = angles.x;
    }


    void recordCamera(){
        m_ArCamPos = new Vector3(0,1000,0);
        m_ArCamRot = Camera.main.transform.parent.localRotation;
        m_CamPosition = Camera.main.transform.localPosition;
        m_CamRotation = Camera.main.transform.localRotation;
    }

    void resetCamera(){
        Camera.main.transform.parent.localPosition = m_ArCamPos;
    }
    
    void CamLookAt(){
        var rotation = Quaternion.Euler(m_y, m_x, 0);
        // Places the camera distance units back along the rotated -Z axis; e.g. with both angles 0
        // and distance 800 it sits 800 behind the target on z, then aims at it.
        var position = rotation * new Vector3(0.0f, 0.0f, -distance) + transform.position;
        Camera.main.transform.rotation = rotation;
        Camera.main.transform.position = position;
        Camera.main.transform.LookAt(transform.position);
    }

    private void PauseOtherVideos(VideoPlaybackBehaviour currentVideo)
    {
        VideoPlaybackBehaviour[] allVideoBehaviours = (VideoPlaybackBehaviour[]) FindObjectsOfType(typeof(VideoPlaybackBehaviour));
        foreach(VideoPlaybackBehaviour videoBehaviour in allVideoBehaviours)
        {
            if (videoBehaviour != currentVideo &&
                videoBehaviour.CurrentState == VideoPlayerHelper.MediaState.PLAYING)
            {
                videoBehaviour.VideoPlayer.Pause();
            }
        }
    }

    public void OnTrackingFound()
    {
        // The true argument includes components on inactive children.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

        foreach (Renderer component in rendererComponents)
            component.enabled = true;

        foreach (Collider component in colliderComponents)
            component.enabled = true;


        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        if (objectTracker != null)
        {
            // Stops cloud recognition while a target is shown; the forced loss path starts it
            // again.
            objectTracker.TargetFinder.Stop();
        }
        MyHelper.showLogMsg("Trackable " + mTrackableBehaviour.TrackableName + " found");
        _IsEnableGyroCtrl(false);
    }

    bool IsFullScreenModeEnabled()
    {
        var uiEventHandler = 
                FindObjectOfType(typeof(VideoPlaybackUIEventHandler)) as VideoPlaybackUIEventHandler;
        if (uiEventHandler != null)
        {
            return uiEventHandler.mFullScreenMode;
        }
        return false;
    }

    void UpdateFlashSettingsInUIView()
    {
        var uiEventHandler = 
                FindObjectOfType(typeof(VideoPlaybackUIEventHandler)) as VideoPlaybackUIEventHandler;

        if (uiEventHandler != null)
        {
            uiEventHandler.View.mCameraFlashSettings.Enable( false );
        }
    }

    /// <summary>
    /// In full-screen mode this rotates to landscape, rewinds and starts full-screen play at end of
    /// frame. Otherwise a playing texture video is paused, and one not playable on a texture goes
    /// full screen.
    /// </summary>
    void doPause(VideoPlaybackBehaviour currentVideo)
    {
        if (currentVideo != null)
        {

            if (IsFullScreenModeEnabled())
            {
                // Rotate screen to landscape
                if (currentVideo.VideoPlayer.IsPlayableFullscreen())
                {
                    Screen.orientation = ScreenOrientation.LandscapeLeft;

                    currentVideo.VideoPlayer.Pause();

                    // rewind video (so it doesn't play from the middle for non-streaming videos)
                    currentVideo.VideoPlayer.SeekTo(0.0f);

                    currentVideo.ShowBusyIcon();
                    StartCoroutine(PlayVideo.PlayFullscreenVideoAtEndOfFrame(currentVideo));

                    UpdateFlashSettingsInUIView();
                }
            } 
            else
            {
                if (currentVideo.VideoPlayer.IsPlayableOnTexture())
                {
                    // Video is played on texture
                    if (currentVideo.VideoPlayer.GetStatus() ==
                        VideoPlayerHelper.MediaState.PLAYING)
                    {
                        currentVideo.VideoPlayer.Pause();
                    }
                }
                else
                {
                    currentVideo.ShowBusyIcon();
                    StartCoroutine(PlayVideo.PlayFullscreenVideoAtEndOfFrame(currentVideo));
                }
            }
        }
    }

    public void OnTrackingLost(bool isForce = false)
    {
        if (!isForce)
        {
            // Soft loss: extendTrack or a new target keeps the content and moves its videos to the
            // camera, otherwise the content is cleared through GameManager. Either way nothing
            // below runs, and with no target info nothing happens at all.
            if(MyImageTargetBehaviour.targetInfo != null)
            {
                if(MyImageTargetBehaviour.targetInfo.extendTrack || MyImageTargetBehaviour.m_IsNew)
                {
                    VideoPlaybackBehaviour[] components = GetComponentsInChildren<VideoPlaybackBehaviour>(true);
                    foreach(VideoPlaybackBehaviour video in components){
                        MyHelper.Instance.setVideoToCamera(Camera.main,video);
                    }
                }
                else{
                    GameManager._ClearContent();
                }
            }
            return;
        }
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        AudioSource[] audioSourceComponents = GetComponentsInChildren<AudioSource>(true);
        VideoPlaybackBehaviour[] videoComponents = GetComponentsInChildren<VideoPlaybackBehaviour>(true);

        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }

        // Disable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = false;
        }

        // Stop any playing AudioSource:
        foreach (AudioSource component in audioSourceComponents)
        {
            if (component.isPlaying) {
                component.Pause();
            }
        }

        foreach(VideoPlaybackBehaviour component in videoComponents)
        {
            // Stops only videos that are paused or playing, in the view or full screen, and leaves
            // other states alone.
            switch(component.CurrentState)
            {
                case VideoPlayerHelper.MediaState.PAUSED:
                case VideoPlayerHelper.MediaState.PLAYING :
                case VideoPlayerHelper.MediaState.PLAYING_FULLSCREEN :
                    
                    component.VideoPlayer.Stop();
                    break;
            }
        }

        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        if (objectTracker != null)
        {
            // Clears found targets and restarts cloud recognition so another target can be found.
            objectTracker.TargetFinder.ClearTrackables(false);
            objectTracker.TargetFinder.StartRecognition ();
        }

        MyHelper.showLogMsg("Trackable " + mTrackableBehaviour.TrackableName + " lost");
    }

    public void OnTrackingLostWithClear()
    {
        // Full teardown: the forced loss hides and stops everything, asset bundles are unloaded
        // and videos stop without looping. Content's children and the followed object's
        // AudioSources are removed, and the shared target info and state are reset.
        modelCtrl.enabled = false;
        OnTrackingLost(true);
        MyHelper.unLoadAssetBundles();
        MyHelper.showLogMsg("=================OnTrackingLostWithClear1========================");
        VideoPlaybackBehaviour[] components = Content.GetComponentsInChildren<VideoPlaybackBehaviour>();
        for(int i=0; i<components.Length;i++){
            components[i].m_loop = false;
            components[i].VideoPlayer.Stop();
        }
        MyHelper.showLogMsg("=================OnTrackingLostWithClear2========================");
        MyHelper.Instance.WaitForNextFrame();
        MyHelper.showLogMsg("=================OnTrackingLostWithClear3========================");
        MyHelper.removeAllChildren(Content);
        MyHelper.showLogMsg("=================OnTrackingLostWithClear4========================");
        AudioSource[] audioSources = m_FollowObject.GetComponents<AudioSource>();
        // Walks backwards and uses DestroyImmediate so each source is removed at once; playing
        // ones are stopped first.
        for (int i=audioSources.Length-1; i>=0; i--){
            if (audioSources[i].isPlaying) {
                audioSources[i].Stop();
            }
            DestroyImmediate(audioSources[i]);
        }
        MyHelper.showLogMsg("=================OnTrackingLostWithClear5========================");
        // Content's transform is reset again once its children are gone.
        resetContent();
        if(m_btnQuit!=null)
            m_btnQuit.SetActive(false);
        // A null targetInfo makes later soft losses do nothing until a new target sets it.
        MyImageTargetBehaviour.targetInfo = null;
        GlobalVariables.currState = GlobalDefine.trackState.tsFree;
        MyHelper.showLogMsg("=================OnTrackingLostWithClear6========================");
    }
    #endregion // PUBLIC_METHODS
    
   
    
    #region PRIVATE_METHODS
    
    void resetContent(){
        modelCtrl.ResetModelParams();
        // Model parameters are reset first, then Content goes back to the origin with unit scale
        // and no rotation.
        Content.transform.localPosition = Vector3.zero;
        Content.transform.localScale = Vector3.one;
        Content.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    void _IsEnableGyroCtrl(bool isEnable)
    {
        // Skipped when no GameManager exists or it has been destroyed.
        if(GameManager.Inst != null)
        {
            GameManager.Inst.EnableGyro(isEnable);
        }
    }

    void Update()
    {
    }
    
    #endregion // PRIVATE_METHODS
}
