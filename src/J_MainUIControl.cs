/*
 * Drives the AR camera screen's bottom bar. It keeps a shared photo/video mode and switches it on
 * a swipe or on a tap on either mode label, animating the shutter button and labels on each
 * switch. In photo mode the shutter plays a sound, saves a screenshot and hides the canvas for one
 * frame. In video mode it starts recording and a once-per-second countdown that stops recording
 * when it runs out. Update polls tracking and model state every frame to show the quit button, the
 * lost or normal button sets and the identifier, while other buttons toggle the torch, swap
 * cameras, re-centre the view or leave to scene 0 or the theme web view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Vuforia;

public class J_MainUIControl : MonoBehaviour
{
    public enum JPhoneMode
    {
        PhotoMode,
        VideoMode,
    }

    /// <summary>
    /// Static so other scripts can read the current mode; Start resets it to photo mode every time
    /// this screen starts.
    /// </summary>
    public static JPhoneMode m_phoneMode;
    public Button m_btnTakePhoto;
    public Text m_txtTakePhoto;
    public Text m_txtVideoMode;
    public Text m_txtVideoTime;
    public Button m_btnIsOnVideo;
    public AudioSource m_audioTakePhoto;

    /// <summary>
    /// Refreshed by FindObjectOfType on each photo click rather than cached in Start.
    /// </summary>
    private CaptureAndSave _captureSnapShot;

    // when invoked, temporarily hide ui to take screen shot not including ui;
    // and temporarily hide objs which is needed to vanish when video mode

    public Button m_btnCancel;
    public enum _CancelTarget
    {
        ArSelectionScene,
        ThemeWeb
    }

    public _CancelTarget m_CancelTarget;
    public Button m_btnFlashLight;
    public Button m_btnCameraChange;
    public Button m_btnQuitModel;             // main scene extra button
    public GameObject m_Identifier;
    public Button m_btnCenter;
    public GameObject m_PanelBgSideUp;
    public myCloudRecoTrackableEventHandler m_CloudRecoTrackableEventHandler;
    public GameObject m_ARTargetObject;		// main scene got reference from editor
    public GameObject m_ARCamera;			// main scene got reference from editor
    public GameObject m_ContentObject;		// main scene got nothing, to adjust camera pos only when first tracked, this is the content model parent;
    /// <summary>
    /// Two button sets swapped by Update in MainScene: the lost set shows while a model exists and
    /// tracking reports NOT_FOUND or EXTENDED_TRACKED, the normal set otherwise.
    /// </summary>
    public GameObject[] m_NormalButton = new GameObject[2];
    public GameObject[] m_LostButton = new GameObject[2];
    /// <summary>
    /// Seconds left in the current recording; loaded from the config when recording starts and
    /// decremented by cutDown.
    /// </summary>
    private int m_VideoTime;
    public GameObject[] vanishObjs;
    /// <summary>
    /// Latch so one swipe or tap switches mode only once; it is cleared when the finger state
    /// returns to none.
    /// </summary>
    private bool _hasChangePhoneMode;
    private bool _isFlashOn;
    /// <summary>
    /// Time.time of the last accepted camera swap, used to ignore further swaps within 2 seconds of
    /// it.
    /// </summary>
    private float lastCameraChangeTime;

    /// <summary>
    /// Set in Awake, so with more than one instance the last to wake wins.
    /// </summary>
    public static J_MainUIControl Inst = null;
    private void Awake()
    {
        Inst = this;
    }

	// Use this for initialization
	void Start ()
    {
        m_phoneMode = JPhoneMode.PhotoMode;
        // Registers all button handlers; the stop-video button, the timer text and the quit button
        // start hidden and are shown only by recording or by Update while a model exists.
        m_btnTakePhoto.onClick.AddListener(_ClickToTakePhoto);
        m_btnIsOnVideo.onClick.AddListener(_ClickToStopVideo);
        m_btnIsOnVideo.gameObject.SetActive(false);
        m_txtVideoTime.gameObject.SetActive(false);
        m_btnCancel.onClick.AddListener(_ClickToCancel);
        m_btnFlashLight.onClick.AddListener(_ClickToEnableFlashLight);
        m_btnCameraChange.onClick.AddListener(_ClickBtnCameraChange);
        m_btnQuitModel.onClick.AddListener(_ClickToClearModel);
        m_btnQuitModel.gameObject.SetActive(false);
        m_btnCenter.onClick.AddListener(_ClickToCenter);

        // Both mode labels share one tap handler, which tells them apart by the GameObject it
        // receives.
        EventTriggerListener.Get(m_txtVideoMode.gameObject).onClick =
            this.OnTextMouseDown;
        EventTriggerListener.Get(m_txtTakePhoto.gameObject).onClick =
            this.OnTextMouseDown;
    }

    public void OnTextMouseDown(GameObject go)
    {
        JPhoneMode mode = m_phoneMode;
        // A tap on the label of the mode already active, or on any other GameObject, leaves mode
        // equal to m_phoneMode and returns below.
        if (go.Equals(m_txtVideoMode.gameObject))
            mode = JPhoneMode.VideoMode;
        else if (go.Equals(m_txtTakePhoto.gameObject))
            mode = JPhoneMode.PhotoMode;

        if (mode == m_phoneMode)
            return;

        // Shares the swipe latch, so a tap during an unfinished gesture is ignored until the
        // finger state returns to none.
        if (!_hasChangePhoneMode)
        {
            _hasChangePhoneMode = true;
            _SwitchPhoneMode();
        }
    }
	
	// Update is called once per frame
	void Update()
    {
        _ChangePhoneMode();

        if (GameManager.m_isModelExist)
        {
            // cutDown is only being invoked while a video is recording, so the quit button and the
            // tracking button sets are left untouched during a recording.
            if (!IsInvoking("cutDown")) m_btnQuitModel.gameObject.SetActive(true);    // here to save operation, since update, few operation can avoid game crash
            if (UnityEngine.Application.loadedLevelName == "MainScene" && !IsInvoking("cutDown"))
			{
				// Extended tracking is treated like no tracking: only statuses other than these
				// two show the normal set.
				if (myCloudRecoTrackableEventHandler.currStatus == Vuforia.TrackableBehaviour.Status.NOT_FOUND ||
                    myCloudRecoTrackableEventHandler.currStatus == Vuforia.TrackableBehaviour.Status.EXTENDED_TRACKED)
                {
                    showButton(m_LostButton, true);
                    showButton(m_NormalButton, false);
                }
                else
                {
                    showButton(m_LostButton, false);
                    showButton(m_NormalButton, true);
                }
			}
		}
		else
		{
            m_btnQuitModel.gameObject.SetActive(false);
			if (UnityEngine.Application.loadedLevelName == "MainScene")
			{
                if (UnityEngine.Application.loadedLevelName == "MainScene" && !IsInvoking("cutDown")) // here to save operation, since update, few operation can avoid game crash
                {
                    showButton(m_LostButton, false);
                    showButton(m_NormalButton, true);
                }
			}
		}

        // The identifier shows only while no model exists; skipped when none is assigned.
        if (m_Identifier)
        {
            m_Identifier.SetActive(!GameManager.m_isModelExist);
        }
    }

    private void showButton(GameObject[] buttons, bool show)
    {
        for (int i = 0; i <= buttons.Length - 1; i++)
        {
            buttons[i].SetActive(show);
        }
    }

    /// <summary>
    /// Swipe path for switching mode: ignored while the menu panel is open, when no touch position
    /// is recorded, or when a model exists and the touch is at the center.
    /// </summary>
    void _ChangePhoneMode()
	{
        if (GameManager.m_isMenuPanelOn)
            return;

        
        if (J_FingureGestureControl.m_myMouseClickPos == J_FingureGestureControl.JMouseClickPos.None)
            return;
        if (GameManager.m_isModelExist && J_FingureGestureControl.m_myMouseClickPos == J_FingureGestureControl.JMouseClickPos.Center)
            return;

        J_FingureGestureControl.FingureState fingureState = J_FingureGestureControl.m_myFingureProp.m_FingureState;
        // Either a fast single-finger move or a long slide switches once; the latch then blocks
        // further switches until the finger state reports none.
        if (!_hasChangePhoneMode)
		{
            if (fingureState == J_FingureGestureControl.FingureState.SingleFastMove)
            {
                _hasChangePhoneMode = true;
                _SwitchPhoneMode();
            }
            else if (fingureState == J_FingureGestureControl.FingureState.SingleLongSlide)
            {
                _hasChangePhoneMode = true;
                _SwitchPhoneMode();
            }
		}

        // Reached only when the guards above pass, so the latch is cleared on a frame whose finger
        // state is none while a touch position is still recorded.
        if (fingureState == J_FingureGestureControl.FingureState.none)
        {
            _hasChangePhoneMode = false;
        }
	}
	
	/// <summary>
	/// Toggles between the two modes and restarts both animations; stopping by name first makes a
	/// quick second switch restart them toward the new mode instead of running two copies that
	/// write the same transforms.
	/// </summary>
	private void _SwitchPhoneMode()
	{
		switch (m_phoneMode)
        {
            case JPhoneMode.PhotoMode:
                {
                    m_phoneMode = JPhoneMode.VideoMode;
                }break;
            case JPhoneMode.VideoMode:
                {
                    m_phoneMode = JPhoneMode.PhotoMode;
                }break;
            default:
                break;
        }
		
		StopCoroutine("_ModeChangeBtnRotate");
		StartCoroutine("_ModeChangeBtnRotate");
		StopCoroutine("_ModeChangeTxtMove");
		StartCoroutine("_ModeChangeTxtMove");
	}
	
	/// <summary>
	/// Slides the two labels toward the new mode's layout and sets size and colour: in video mode
	/// the photo label goes to x -50 and the video label to 0, enlarged and yellow; photo mode is
	/// the reverse, photo at 0 and video at 50.
	/// </summary>
	IEnumerator _ModeChangeTxtMove()
	{
		int iMinFontSize = 13;
		int iMaxFontSize = 18;
        float photoX = 0f;
        float photoTargetX = -50f;
        float videoX = 50f;
        float videoTargetX = 0f;
        Vector3 posTxtPhoto = m_txtTakePhoto.transform.localPosition;
        Vector3 posTxtVideo = m_txtVideoMode.transform.localPosition;
		switch (m_phoneMode)
        {
            case JPhoneMode.VideoMode:
                {
                    m_txtTakePhoto.fontSize = iMinFontSize; m_txtVideoMode.fontSize = iMaxFontSize;
                    photoX = m_txtTakePhoto.transform.localPosition.x;
                    photoTargetX = -50f;
                    m_txtTakePhoto.color = Color.white;
                    videoX = m_txtVideoMode.transform.localPosition.x;
                    videoTargetX = 0f;
                    m_txtVideoMode.color = Color.yellow;
                    // Lerp with t = 2.5 * deltaTime closes a fixed fraction of the remaining gap
                    // per step; with deltaTime 0.02 that is 5%, so from 0 the gap of 50 falls
                    // below 1 after about 76 steps. The loop ends at -49 because the ease only
                    // approaches -50.
                    while (photoX > -49f)
                    {
                        float step = 2.5f * Time.deltaTime;
                        photoX = Mathf.Lerp(photoX, photoTargetX, step);
                        posTxtPhoto.x = photoX;
                        videoX = Mathf.Lerp(videoX, videoTargetX, step);
                        posTxtVideo.x = videoX;
                        m_txtTakePhoto.transform.localPosition = posTxtPhoto;
                        m_txtVideoMode.transform.localPosition = posTxtVideo;
                        yield return new WaitForFixedUpdate();
                    }
                }break;
            case JPhoneMode.PhotoMode:
                {
                    m_txtTakePhoto.fontSize = iMaxFontSize; m_txtVideoMode.fontSize = iMinFontSize;
                    photoX = m_txtTakePhoto.transform.localPosition.x;
                    photoTargetX = 0f;
                    m_txtTakePhoto.color = Color.yellow;
                    videoX = m_txtVideoMode.transform.localPosition.x;
                    videoTargetX = 50f;
                    m_txtVideoMode.color = Color.white;
                    // Same easing in reverse; the loop ends once the photo label is within 1 unit
                    // of 0 and leaves both labels at that point.
                    while (photoX < -1f)
                    {
                        float step = 2.5f * Time.deltaTime;
                        photoX = Mathf.Lerp(photoX, photoTargetX, step);
                        posTxtPhoto.x = photoX;
                        videoX = Mathf.Lerp(videoX, videoTargetX, step);
                        posTxtVideo.x = videoX;
                        m_txtTakePhoto.transform.localPosition = posTxtPhoto;
                        m_txtVideoMode.transform.localPosition = posTxtVideo;
                        yield return new WaitForFixedUpdate();
                    }
                }break;
        }
	}
	
	/// <summary>
	/// Spins the shutter button about Y by easing the angle toward 400 and stopping past 355, so
	/// the ease never has to reach 360; with t = 2 * deltaTime and deltaTime 0.02, the first step
	/// moves 0 to 16.
	/// </summary>
	IEnumerator _ModeChangeBtnRotate()
	{	 
		Vector3 angles = m_btnTakePhoto.transform.eulerAngles;
		float rotA = 0f;
		while (rotA < 355f)
		{
			rotA = Mathf.Lerp(rotA, 400f, 2f * Time.deltaTime);
			angles.y = rotA;
			m_btnTakePhoto.transform.eulerAngles = angles;

			yield return new WaitForFixedUpdate();
		}
	}

	void _ClickToTakePhoto()
	{
        // Each branch first asks GlobalVariables.checkOption for its feature and does nothing if
        // that returns false.
        if (m_phoneMode == JPhoneMode.PhotoMode)
		{
            if (GlobalVariables.checkOption(GlobalDefine.optionType.otCutImage, true))
            {
                _captureSnapShot = FindObjectOfType<CaptureAndSave>();
                m_audioTakePhoto.Play();
                _captureSnapShot.CaptureAndSaveToAlbum();
                // The coroutine runs up to its first yield immediately, so the canvas is off from
                // here until the end of this frame.
                StartCoroutine(_HideUIAndShow());
                Tips.instance.ShowTip("照片已保存到本地相册");
            }
		}
        else if (m_phoneMode == JPhoneMode.VideoMode)
		{
            if (GlobalVariables.checkOption(GlobalDefine.optionType.otRec, true))
            {
                // Swaps the shutter for the stop button and hides vanishObjs while recording;
                // _ClickToStopVideo reverses all of this.
                m_btnTakePhoto.gameObject.SetActive(false);
                m_btnIsOnVideo.gameObject.SetActive(true);
                ShowOrVanishObjs(false);

                m_VideoTime = ConfigManager.config.video_time;
                m_txtVideoTime.gameObject.SetActive(true);
                setTimeText(m_VideoTime);

                ShareRecMgr.instance.startRec();
            
                // First tick after 1 second, then every second. With video_time 3 the ticks show
                // 2, 1, 0 and then -1, which stops recording about 4 seconds after the start.
                InvokeRepeating("cutDown", 1, 1);
            }
		}
	}

    void cutDown()
    {
        m_VideoTime--;
        setTimeText(m_VideoTime);
        // Stops only once the count goes below zero, so the zero reading stays on screen for a
        // full second first.
        if (m_VideoTime < 0)
        {
            _ClickToStopVideo();
        }
    }

    /// <summary>
    /// Splits the seconds into hour, minute and second through MyHelper and joins the three
    /// formatted parts with colons.
    /// </summary>
    void setTimeText(int time)
    {
        int hour;
        int minute;
        int second = 0;
        MyHelper.getDateTimeBySecond(time, out hour, out minute, out second);
        m_txtVideoTime.text = string.Format("{0}:{1}:{2}",
            MyHelper.fixString(hour, 10, "0"), MyHelper.fixString(minute, 10, "0"),
            MyHelper.fixString(second, 10, "0"));
    }

    /// <summary>
    /// Called by the stop button and by cutDown when time runs out; cancelling the countdown here
    /// means a manual stop also ends the ticks.
    /// </summary>
    void _ClickToStopVideo()
    {
        // Restores the scale of an object tagged VanishUI if one is found.
        GameObject o = UnityEngine.GameObject.FindGameObjectWithTag("VanishUI");
        if (o != null)
        {
            o.transform.localScale = Vector3.one;
        }
        m_btnTakePhoto.gameObject.SetActive(true);
        m_btnIsOnVideo.gameObject.SetActive(false);
        m_txtVideoTime.gameObject.SetActive(false);
        ShowOrVanishObjs(true);

        if (IsInvoking("cutDown")) CancelInvoke("cutDown");
        ShareRecMgr.instance.stopRec();
    }

    private void ShowOrVanishObjs(bool isShow)
    {
        foreach (GameObject obj in vanishObjs)
        {
            obj.SetActive(isShow);
        }
    }

    /// <summary>
    /// Turns off this GameObject's Canvas and back on after WaitForEndOfFrame; a Canvas must be on
    /// the same GameObject.
    /// </summary>
    IEnumerator _HideUIAndShow()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.enabled = false;
        yield return new WaitForEndOfFrame();
        canvas.enabled = true;
    }

    /// <summary>
    /// Clears any parsed model and tears down the Lua state, then either loads the scene at build
    /// index 0 or, for ThemeWeb, empties and resets the model holder, hides Root and shows the
    /// theme web view.
    /// </summary>
    void _ClickToCancel()
    {
        if (GlobalVariables.currState >= GlobalDefine.trackState.tsParsed)
        {
            _ClickToClearModel();
        }

        LuaManager.doDestroy();
        if (m_CancelTarget == _CancelTarget.ArSelectionScene)
            Application.LoadLevel(0);
        else if (m_CancelTarget == _CancelTarget.ThemeWeb)
        {
            J_ModelControl modelControl = FindObjectOfType<J_ModelControl>();
            if (modelControl)
            {
                // Destroy takes effect at the end of the frame, so childCount stays constant while
                // the loop runs and every child is destroyed.
                for (int i = 0; i < modelControl.transform.childCount; i++)
                {
                    GameObject g = modelControl.transform.GetChild(i).gameObject;
                    Destroy(g);
                }
                modelControl.transform.position = Vector3.zero;
                modelControl.transform.eulerAngles = Vector3.zero;
                modelControl.transform.localScale = Vector3.one;
            }

            GameObject rootGo = GameObject.Find("Root");
            if (rootGo != null)
            {
                rootGo.SetActive(false);
            }

            WebViewLogic webViewLogic = FindObjectOfType<WebViewLogic>();
            if (webViewLogic)
            {
                MyHelper.showLogMsg("Show Theme selection web");
                webViewLogic.show();
            }
        }
    }

    /// <summary>
    /// _isFlashOn starts false and is only flipped locally, so the first press asks Vuforia for the
    /// torch on.
    /// </summary>
    void _ClickToEnableFlashLight()
    {
        _isFlashOn = !_isFlashOn;
        Vuforia.CameraDevice.Instance.SetFlashTorchMode(_isFlashOn);
    }

    /// <summary>
    /// Swaps between front and back camera by stopping and deinitialising the Vuforia camera,
    /// initialising it in the other direction and starting it again.
    /// </summary>
    void _ClickBtnCameraChange()
    {
        if (!GlobalVariables.checkOption(GlobalDefine.optionType.otChangeCamera, true))
            return;

        float crtTime = Time.time;
        // With the last swap at 5.0 s, a click at 6.5 s is ignored (gap 1.5) and one at 7.1 s is
        // accepted and becomes the new reference.
        if (crtTime - lastCameraChangeTime <= 2.0f)
            return;
        lastCameraChangeTime = crtTime;

        GameManager.m_isFrontCamera = !GameManager.m_isFrontCamera;
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        if (GameManager.m_isFrontCamera)
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_FRONT);
        else
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);

        // Only restarts the object tracker when no model is shown, before the camera starts again.
        if (!GameManager.m_isModelExist)
        {
            restartRunningObjectTracker();
        }
        CameraDevice.Instance.Start();
        
        // After the restart, each direct child of m_ARTargetObject is passed to MyHelper.setFlipZ.
        setFlip();
    }

    IEnumerator _HoldBtnCameraChange()
    {
        m_btnCameraChange.enabled = false;
        yield return new WaitForSeconds(1.2f);
        m_btnCameraChange.enabled = true;
    }

    /// <summary>
    /// Returns true only when the tracker exists, was inactive and Start succeeded; a missing or
    /// already active tracker gives false.
    /// </summary>
    private bool restartRunningObjectTracker()
    {
        bool started = false;
        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        if (objectTracker != null && !objectTracker.IsActive)
        {
            started = objectTracker.Start();
        }
        return started;
    }

    private void setFlip()
    {
        if (null == m_ARTargetObject)
            return;

        int childCount = m_ARTargetObject.transform.childCount;

        for (int i = 0; i < childCount; i++)
        {
            GameObject o = m_ARTargetObject.transform.GetChild(i).gameObject;
            MyHelper.setFlipZ(o);
        }
    }

	/// <summary>
	/// Public so other scripts can remove the shown model: the tracking handler clears its content,
	/// then gyro is disabled and GameManager's model flags and target are reset, which makes Update
	/// hide the quit button and show the identifier next frame.
	/// </summary>
	public void _ClickToClearModel()
	{
		if (m_CloudRecoTrackableEventHandler != null) 
		{
			// clear model
    		m_CloudRecoTrackableEventHandler.OnTrackingLostWithClear();
		}
        GameManager.Inst.EnableGyro(false);
        GameManager.m_isModelExist = false;
        GameManager.m_target = null;
        GameManager.m_isIdentifyModel = false;
    }
    /// <summary>
    /// Moves the AR camera rather than the content, placing it so it looks at the content along the
    /// main camera's current forward direction.
    /// </summary>
    void _ClickToCenter()
    {
        if (m_ContentObject == null)
            m_ContentObject = GameManager.Content;
        // 如果存在视频则不允许操作
        VideoPlaybackBehaviour[] vpbs = m_ContentObject.GetComponentsInChildren<VideoPlaybackBehaviour>(true);
        // Content holding any video playback behaviour, inactive ones included, is never
        // re-centred.
        if (vpbs.Length > 0)
        {
            return;
        }

        float dis = 0;
        // In MainScene the camera goes a fixed 1000 units behind the content's origin; elsewhere
        // it keeps its current distance to the first child and only re-aims on it, doing nothing
        // if there is no child.
        if (UnityEngine.Application.loadedLevelName == "MainScene")
		{
            dis = 1000;
			m_ARCamera.transform.position = m_ContentObject.transform.position - UnityEngine.Camera.main.transform.forward * dis;
        }
		else
		{
            if (m_ContentObject.transform.childCount == 0)
            {
                return;
            }
            GameObject go = m_ContentObject.transform.GetChild(0).gameObject;
            dis = Vector3.Distance(go.transform.position, m_ARCamera.transform.position);
            m_ARCamera.transform.position = go.transform.position - UnityEngine.Camera.main.transform.forward * dis;
		} 
    }
}
