/*
 * Moves, scales and turns the model held under this transform according to the gesture state
 * published by J_FingureGestureControl, and toggles child Vuforia video players on a tap.
 * doInputEvent filters out input when there are no children, the menu panel is on, or the press
 * was not in the center area, then hands off to ModelMotionCtrl with either the gyro or the
 * non-gyro mapping. Scale and rotation react to two-finger input. Movement reacts to
 * single-pointer deltas only while the cloud-recognition target is not actively tracked. The reset
 * methods restore the stored position, rotation and scale and move the camera's parent to match.
 */
using UnityEngine;
using Vuforia;

public class J_ModelControl : BasicBehaviour
{
    //根据截图把模型放置到图片上，m_CamToModel记录模型位置与相机的相对位置
    public Vector3 m_CamToModel = new Vector3();
    /// <summary>
    /// Offset from the model used to place the camera's parent.
    /// </summary>
    private Vector3 _posToCam;
    //根据截图把模型放置到图片上，m_RotationInWorld记录模型角度
    public Vector3 m_RotationInWorld = new Vector3();
    private Vector3 _rotToCam;
    /// <summary>
    /// Current target scale, kept between 0.1 and 6 by ModelMotionCtrl.
    /// </summary>
    private Vector3 _scaleToCam;
    private Vector3 _oldRightMouseBtnPos = new Vector3();
    private bool _isRightBtnDown;

    public bool m_IsGyro = true; //模型是否以陀螺仪方式来控制
    // Object 3D models control properties
    public bool m_canMove = true;
    public float m_moveSpeed = 1;
    public bool m_canScale = true;
    public float m_scaleSpeed = 3;
    public bool m_canRotate = true;
    public _RotAxis m_RotAxis = _RotAxis.selfY;
    public float m_RotationSpeed = 150;
    /// <summary>
    /// The cam rotation flags are not set here, so they default to false.
    /// </summary>
    public _FingureEffectExtend _ModelExtendValue = new _FingureEffectExtend() { mForward = true, mBackward = true, mLeft = true, mRight = true, mUp = true, mDown = true, rSelfX = true, rSelfY = true, rSelfZ = true };
    public Vector3 m_scaleToCamera = Vector3.one;
    //-----

    // Use this for initialization
    void Start()
    {
        // At startup the working tilt is -30 degrees about x rather than m_RotationInWorld, which
        // the reset methods use.
        _posToCam = m_CamToModel;
        _rotToCam = new Vector3(-30, 0, 0);
        _scaleToCam = m_scaleToCamera;
    }

    //不用自己定义参数时，重置参数
    public void ResetModelParams()
    {
        // Restores the working values only; the transform itself is left untouched.
        _posToCam = m_CamToModel;
        _rotToCam = m_RotationInWorld;
        _scaleToCam = m_scaleToCamera;
    }

    //moveward
    //MenuBtnForDownload -> descBtn
    public void ResetModelTrans()
    {
        // The transform scale goes back to (1,1,1), while _scaleToCam takes m_scaleToCamera, so
        // the next pinch starts lerping from that value.
        _posToCam = m_CamToModel;
        _rotToCam = m_RotationInWorld;
        _scaleToCam = m_scaleToCamera;
        transform.eulerAngles = _rotToCam;
        transform.localPosition = Vector3.zero;

        // Needs a main camera that has a parent. Example: an offset of (0,1,3) puts the parent 3
        // units toward world -z from the model and 1 unit up.
        Camera.main.transform.parent.position = transform.position - Vector3.forward * _posToCam.z + Vector3.up * _posToCam.y + Vector3.right * _posToCam.x;
        // Delayed by 0.2 s. The method is called by its string name, so renaming
        // RotateCamToProperRot breaks this call.
        Invoke("RotateCamToProperRot", 0.2f);
        transform.localScale = Vector3.one; //model's default scale is 1,1,1
    }

    /// <summary>
    /// Flattens the camera forward onto the horizontal plane and yaws the parent so that it faces
    /// world +z. Example: a forward of (0.707,0,0.707) is 45 degrees off, and its x difference is
    /// positive, so -45 is added to the parent's yaw.
    /// </summary>
    void RotateCamToProperRot()
    {
        Vector3 myForward = Camera.main.transform.forward;
        myForward.y = 0;
        float myAngle = Vector3.Angle(myForward, Vector3.forward);
        if ((myForward - Vector3.forward).x > 0)
            myAngle = -myAngle;
        Camera.main.transform.parent.eulerAngles += new Vector3(0, myAngle, 0);
    }
    //------

    protected override void doInputEvent(J_FingureGestureControl.FingureState fingureState)
    {
        if (transform.childCount == 0)
            return;

        if (GameManager.m_isMenuPanelOn || (J_FingureGestureControl.m_myMouseClickPos != J_FingureGestureControl.JMouseClickPos.Center))
            return;

        // A tap cycles each child video: ready or ended plays from 0, paused resumes at the
        // current position, and playing pauses.
        if (fingureState == J_FingureGestureControl.FingureState.SingleTap)
        {
            VideoPlaybackBehaviour[] vpbs = GetComponentsInChildren<VideoPlaybackBehaviour>();
            foreach (var vpb in vpbs)
            {
                switch (vpb.CurrentState)
                {
                    case VideoPlayerHelper.MediaState.REACHED_END:
                    case VideoPlayerHelper.MediaState.READY:
                        vpb.VideoPlayer.Play(false, 0);
                        break;
                    case VideoPlayerHelper.MediaState.PAUSED:
                        vpb.VideoPlayer.Play(false, vpb.VideoPlayer.GetCurrentPosition());
                        break;
                    case VideoPlayerHelper.MediaState.PLAYING:
                        vpb.VideoPlayer.Pause();
                        break;
                }
            }
        }

        // The gyro mapping is used only when this model allows it and the gyro controller reports
        // that it is enabled.
        if (m_IsGyro && J_GyroController.m_GyroEnable)
        {
            ModelMotionCtrl(true);
        }
        else
        {
            ModelMotionCtrl(false);
        }
    }

    #region 用陀螺仪模型控制方法

    /// <summary>
    /// Projects world up, and the horizontal side direction of the model as seen from the camera,
    /// into screen space. Finger motion is then mapped relative to how the model appears on screen.
    /// </summary>
    void ModelMotionCtrl(bool isWithGyro)
    {
        Transform camTrans = Camera.main.transform;
        Vector3 mTargetPos = transform.position;
        Vector3 tScreenPos = Camera.main.WorldToScreenPoint(mTargetPos);
        Vector3 screenUpDir = Camera.main.WorldToScreenPoint(transform.position + Vector3.up) - tScreenPos;
        screenUpDir = screenUpDir.normalized;
        Vector3 screenSideDir = Camera.main.WorldToScreenPoint(mTargetPos + Vector3.Cross(mTargetPos - camTrans.position, Vector3.up)) - tScreenPos;
        screenSideDir = screenSideDir.normalized;

        // This is a copy of the struct, so zeroing z further down leaves the shared static value
        // unchanged.
        var fingureProp = J_FingureGestureControl.m_myFingureProp;
        if (fingureProp.m_FingureState == J_FingureGestureControl.FingureState.IsDoubleMotion)
        {
            if (m_canScale)
            {
                // Only the sign of the scale delta is used. Example: a scale of 1, m_scaleSpeed of
                // 3 and a 0.02 s frame give 1 + 5 × 0.06 = 1.3. Pinching in lerps toward 0.1 at
                // twice the speed, and the clamp tests only x.
                if (fingureProp.m_DoubleScaleDelay > 0)
                {
                    _scaleToCam = Vector3.Lerp(_scaleToCam, Vector3.one * 6, Time.deltaTime * m_scaleSpeed);
                }
                else if (fingureProp.m_DoubleScaleDelay < 0)
                {
                    _scaleToCam = Vector3.Lerp(_scaleToCam, Vector3.one * 0.1f, Time.deltaTime * m_scaleSpeed * 2f);
                }
                if (_scaleToCam.x <= 0.1f)
                {
                    _scaleToCam = Vector3.one * 0.1f;
                }
                else if (_scaleToCam.x >= 6)
                {
                    _scaleToCam = Vector3.one * 6;
                }
                MyHelper.showLogMsg(_scaleToCam.ToString());
                transform.localScale = _scaleToCam;
            }
            if (m_canRotate)
            {
                if (isWithGyro)
                {
                    // Turns about local y, and only when the horizontal part of the two-finger pan
                    // is more than twice the vertical part.
                    float horizontalAngle = Vector3.Dot(screenSideDir, fingureProp.m_DoubleMoveDir) / 2;
                    float verticalAngle = Vector3.Dot(screenUpDir, fingureProp.m_DoubleMoveDir) / 2;
                    if (Mathf.Abs(horizontalAngle) > Mathf.Abs(2 * verticalAngle))
                    {
                        transform.Rotate(Vector3.up, horizontalAngle * Time.deltaTime * m_RotationSpeed, Space.Self);
                    }

                }
                else
                {
                    float horizontalAngle = Vector3.Dot(camTrans.right, fingureProp.m_DoubleMoveDir) / 2;
                    float verticalAngle = Vector3.Dot(camTrans.up, fingureProp.m_DoubleMoveDir) / 2;
                    // Trackball-style: horizontal pan turns about the camera's up axis and
                    // vertical pan turns about its right axis, both in world space.
                    transform.Rotate(camTrans.up, -horizontalAngle * Time.deltaTime * m_RotationSpeed, Space.World);
                    transform.Rotate(camTrans.right, verticalAngle * Time.deltaTime * m_RotationSpeed, Space.World);
                }
            }
        }
        var status = myCloudRecoTrackableEventHandler.currStatus;
        // Dragging moves the model only while the target is not found, extended-tracked or
        // unknown.
        if (m_canMove && (status == TrackableBehaviour.Status.NOT_FOUND || status == TrackableBehaviour.Status.EXTENDED_TRACKED || status == TrackableBehaviour.Status.UNKNOWN))
        {
            Vector3 dt = Vector3.zero;
            if (isWithGyro)
            {
                Vector3 camForward = camTrans.forward;
                fingureProp.m_SingleMoveDir.z = 0;
                // Vertical drag moves along the camera forward and horizontal drag moves sideways.
                // Both are scaled by the model's screen depth (tScreenPos.z) so distant models
                // move further, and y is zeroed to keep the height.
                dt += camForward.normalized * Vector3.Dot(screenUpDir.normalized, fingureProp.m_SingleMoveDir) * tScreenPos.z / 8;
                Vector3 camSide = Vector3.Cross(camForward, Vector3.up);
                dt += camSide.normalized * Vector3.Dot(screenSideDir.normalized, fingureProp.m_SingleMoveDir) * tScreenPos.z / 23;
                dt.y = 0;
                // Caps the step at 2500 units. The Lerp then applies only a fraction of it,
                // Time.deltaTime × m_moveSpeed, each frame.
                if (dt.magnitude > 2500)
                {
                    dt = dt.normalized * 2500;
                }
                transform.position = Vector3.Lerp(transform.position, transform.position + dt, Time.deltaTime * m_moveSpeed);
            }
            else
            {
                fingureProp.m_SingleMoveDir.z = 0;
                // Maps screen x and y directly onto the camera's right and up axes, with different
                // divisors for each axis.
                dt += camTrans.right * Vector3.Dot(Vector3.right, fingureProp.m_SingleMoveDir) * tScreenPos.z / 10;
                dt += camTrans.up * Vector3.Dot(Vector3.up, fingureProp.m_SingleMoveDir) * tScreenPos.z / 15;
                if (dt.magnitude > 2500)
                {
                    dt = dt.normalized * 2500;
                }
                transform.position = Vector3.Lerp(transform.position, transform.position + dt, Time.deltaTime * m_moveSpeed);
            }
        }
    }

    #endregion

    #region 不用陀螺仪模型控制方法
    //没有用陀螺仪控制模型的操作
    void _ModelCtrl_NoGyro()
    {
        // Same scale rule but on m_scaleToCamera, shrinking 2.5 times faster. With the selfY axis,
        // a mostly horizontal drag turns about local y; for example, 54 px on a 1080 px wide
        // screen at speed 150 gives -7.5 degrees.
        var fingureProp = J_FingureGestureControl.m_myFingureProp;

        if (fingureProp.m_FingureState == J_FingureGestureControl.FingureState.IsDoubleMotion && m_canScale)
        {
            float dt = fingureProp.m_DoubleScaleDelay;
            if (dt > 0)
            {
                m_scaleToCamera = Vector3.Lerp(m_scaleToCamera, Vector3.one * 6, Time.deltaTime * m_scaleSpeed);
            }
            else if (dt < 0)
            {
                m_scaleToCamera = Vector3.Lerp(m_scaleToCamera, Vector3.one * 0.1f, Time.deltaTime * m_scaleSpeed * 2.5f);
            }
            if (m_scaleToCamera.x <= 0.1f)
            {
                m_scaleToCamera = Vector3.one * 0.1f;
            }
            else if (m_scaleToCamera.x >= 6)
            {
                m_scaleToCamera = Vector3.one * 6;
            }
        }

        if (m_canRotate)
        {
            if (_RotAxis.selfY == m_RotAxis && Mathf.Abs(fingureProp.m_SingleMoveDir.x) > Mathf.Abs(fingureProp.m_SingleMoveDir.y))
            {
                transform.Rotate(Vector3.up, -fingureProp.m_SingleMoveDir.x / Screen.width * m_RotationSpeed, Space.Self);
            }
        }

        transform.localScale = m_scaleToCamera;
    }
    #endregion

    #region Get更多Ar模型时，选着的主题

    /// <summary>
    /// Takes effect on the next ResetModelParams or ResetModelTrans.
    /// </summary>
    public void SetContentAngle(Vector3 cRotation)
    {
        m_RotationInWorld = cRotation;
    }

    #endregion

    #region  手势(光圈)触发模型效果
    public enum _ModelEffectID
    {
        objNone = 0,
        objMove = 10,
        objRotate = 20,
        objScale = 30
    }

    #region 检测手指的效果(光圈效果)选项，返回
    /* description: the following method is to detect Fingure-Gesture's controling params
     */
    public enum _RotAxis
    {
        selfX = 0,
        selfY,
        selfZ,
        XY,
        XYZ,
        camX,
        camY,
        camZ
    }

    public struct _FingureEffectExtend
    {
        public bool mForward;
        public bool mBackward;
        public bool mLeft;
        public bool mRight;
        public bool mUp;
        public bool mDown;

        public bool rSelfX;
        public bool rSelfY;
        public bool rSelfZ;
        public bool rCamX;
        public bool rCamY;
        public bool rCamZ;
    }

    /// <summary>
    /// Fills the out value with this frame's delta for the gesture, then returns the Option of the
    /// Gestures entry whose index equals the enum value (10, 20, 21 or 23). The list must therefore
    /// hold at least 24 entries.
    /// </summary>
    public int _CheckFingureEffect(J_FingureGestureControl._FingureGestureID fingureID, out Vector3 fingureDelayDir)
    {
        fingureDelayDir = Vector3.zero;
        var gestures = MyImageTargetBehaviour.targetInfo.Gestures;
        switch (fingureID)
        {
            case J_FingureGestureControl._FingureGestureID._SingleMove:
                fingureDelayDir = J_FingureGestureControl._GetSingleMoveDelay();
                break;
            case J_FingureGestureControl._FingureGestureID._DoubleMove:
                fingureDelayDir = J_FingureGestureControl._GetDoubleMoveDelay();
                break;
            case J_FingureGestureControl._FingureGestureID._DoubleScale:
                fingureDelayDir = J_FingureGestureControl._GetDoubleScaleDelay();
                break;
            case J_FingureGestureControl._FingureGestureID._DoubleRotate:
                fingureDelayDir = J_FingureGestureControl._GetDoubleClockwiseRotDelay();
                break;
        }
        return gestures[(int)fingureID].Option;
    }
    #endregion

    #region 根据fingureID，Option，以及fingureDelayDir来触发模型效果
    public void _ModelEffect(_ModelEffectID effectID, Vector3 fingureDelayDir)
    {
        switch (effectID)
        {
            case _ModelEffectID.objMove:
                break;
            case _ModelEffectID.objRotate:
                break;
            case _ModelEffectID.objScale:
                break;
        }

    }
    #endregion

    #endregion

    #region unity editor模型旋转测试
    /// <summary>
    /// Right mouse drag rotates like the non-gyro two-finger mapping. The first pressed frame
    /// stores the anchor, so its delta is zero, and later frames use only the change from the
    /// previous frame.
    /// </summary>
    void _RotateModelEditor()
    {
        if (Input.GetMouseButton(1))
        {
            if (!_isRightBtnDown)
            {
                _oldRightMouseBtnPos = Input.mousePosition;
                _isRightBtnDown = true;
            }
            if (_isRightBtnDown)
            {
                Vector3 dragDelta = Input.mousePosition - _oldRightMouseBtnPos;
                dragDelta.z = 0;
                float horizontalAngle = Vector3.Dot(Vector3.right, dragDelta) / 2;
                float verticalAngle = Vector3.Dot(Vector3.up, dragDelta) / 2;
                transform.Rotate(Camera.main.transform.up, -horizontalAngle * Time.deltaTime * m_RotationSpeed, Space.World);
                transform.Rotate(Camera.main.transform.right, verticalAngle * Time.deltaTime * m_RotationSpeed, Space.World);
                _oldRightMouseBtnPos = Input.mousePosition;
            }
        }
        else
        {
            _isRightBtnDown = false;
        }
    }
    #endregion
}
