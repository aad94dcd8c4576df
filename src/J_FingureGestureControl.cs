/*
 * Turns raw touch and mouse input into a gesture label plus per-frame deltas, all kept in the
 * static fields m_myFingureProp and m_myMouseClickPos so that other components can read them.
 * Update runs four steps in a fixed order: zero last frame's deltas, record which of three UI
 * image areas the pointer is over, classify single-pointer input, then classify two-finger input.
 * The single-pointer path reads Input.mousePosition and mouse button 0, which Unity also drives
 * from the first touch by default. The two-finger path reads only the first two touches. Because
 * the state is static, every instance of this component writes to the same values, and readers see
 * whatever the most recent Update left there.
 */
using UnityEngine;
using UnityEngine.UI;
//基于UGUI

public class J_FingureGestureControl : MonoBehaviour
{
    #region 手势种类

    /// <summary>
    /// Gesture label for the current frame. It is reset to none only when there are no touches, and
    /// it becomes IsDoubleMotion whenever two or more fingers are down.
    /// </summary>
    public enum FingureState
    {
        none = 0,
        SingleTap,
        QuickDoubleClick,
        SingleMove,
        SingleFastMove,
        SingleLongSlide,

        IsDoubleMotion
    }

    /// <summary>
    /// The image area where the pointer was last pressed. The value is kept from earlier frames
    /// when the pointer is outside all three areas.
    /// </summary>
    public enum JMouseClickPos
    {
        UpSide = 0,
        Center,
        DownSide,
        None
    }

    /// <summary>
    /// Move and direction values are in screen pixels. m_SingleMoveDir is the change since last
    /// frame. m_SingleTotalDir is filled only on the frame the button is released.
    /// m_DoubleRotateSpeed is an angle in radians.
    /// </summary>
    public struct LocalFingureProperty
    {
        public FingureState m_FingureState;
        public Vector3 m_TapPos;
        public Vector3 m_SingleMoveDir;
        public Vector3 m_SingleTotalDir;
        public float m_DoubleScaleDelay;
        public Vector2 m_DoubleMoveDir;
        public float m_DoubleRotateSpeed;
    }

    /// <summary>
    /// These numeric values are used directly as list indexes by
    /// J_ModelControl._CheckFingureEffect.
    /// </summary>
    public enum _FingureGestureID
    {
        _SingleMove = 10,
        _DoubleMove = 20,
        _DoubleScale = 21,
        _DoubleRotate = 23
    }

    #endregion

    #region 公共变量

    public UnityEngine.UI.Image m_imgUpSideArea;
    public Image m_imgCenterArea;
    public Image m_imgDownSideArea;

    /// <summary>
    /// Seconds the button has been held, added up each frame and reset on release.
    /// </summary>
    private float _fingureDownTime = 0f;
    private bool _hasClickDown = false;
    /// <summary>
    /// Armed by a first press and cleared in _DatasClear once 0.5 s pass after the latest press; a
    /// press while it is armed becomes QuickDoubleClick.
    /// </summary>
    private bool _isGoingQuickTap = false;
    private float _firstTapTime = 0.0f;

    private Vector2 m_from;
    private Vector2 m_to;

    /// <summary>
    /// Shared by all instances and by every reader; it is overwritten during each Update.
    /// </summary>
    public static LocalFingureProperty m_myFingureProp = new LocalFingureProperty() { m_SingleMoveDir = Vector2.zero };
    public static JMouseClickPos m_myMouseClickPos = JMouseClickPos.Center;

    /// <summary>
    /// A press counts as a tap only if it moves less than 8 px from where it landed and is released
    /// within 0.35 s.
    /// </summary>
    private float _SimpleTapMaxDis = 8f;
    private float _SimpleTapMaxTime = 0.35f;

    //隔离触控点
    private float _DoubleScaleMinDis = 6f;

    #endregion

    #region 公共方法

    public static Vector3 _GetSingleMoveDelay()
    {
        return m_myFingureProp.m_SingleMoveDir;
    }

    public static Vector3 _GetDoubleMoveDelay()
    {
        return m_myFingureProp.m_DoubleMoveDir;
    }

    /// <summary>
    /// The scalar scale and rotate values are packed into x so that all four getters return the
    /// same Vector3 shape used by _CheckFingureEffect.
    /// </summary>
    public static Vector3 _GetDoubleScaleDelay()
    {
        return new Vector3(m_myFingureProp.m_DoubleScaleDelay, 0, 0);
    }

    public static Vector3 _GetDoubleClockwiseRotDelay()
    {
        return new Vector3(m_myFingureProp.m_DoubleRotateSpeed, 0, 0);
    }

    #endregion

    #region unityMethod
    /// <summary>
    /// Clearing first means readers only see this frame's deltas. Running the two-finger check last
    /// lets IsDoubleMotion override any single-pointer label set in the same frame.
    /// </summary>
    void Update()
    {
        _DatasClear();
        _FingurePosCheck();
        _SingleFingureCheck();
        _DoubleFingureCheck();
    }

    #endregion

    #region 一些手势检测需要的值
    /// <summary>
    /// Zeroes every delta each frame. The gesture label persists while touches remain, so with
    /// mouse-only input it returns to none every frame before it is classified again.
    /// </summary>
    void _DatasClear()
    {
        m_myFingureProp.m_SingleTotalDir = Vector3.zero;
        m_myFingureProp.m_SingleMoveDir = Vector3.zero;
        m_myFingureProp.m_DoubleMoveDir = Vector3.zero;
        m_myFingureProp.m_DoubleRotateSpeed = 0.0f;
        m_myFingureProp.m_DoubleScaleDelay = 0.0f;
        if (Input.touchCount == 0)
        {
            m_myFingureProp.m_FingureState = FingureState.none;
        }
        // Example: press at t=1.0, release, press again at t=1.3; 0.3 is not above 0.5, so the
        // flag is still armed and the second press is labelled QuickDoubleClick.
        if (Time.time - _firstTapTime > 0.5f)
        {
            _isGoingQuickTap = false;
            _firstTapTime = 0.0f;
        }
    }
    #endregion

    #region 手指位置检测
    /// <summary>
    /// Touch presses are also tested against Input.mousePosition. Center is checked first, so a
    /// point lying in overlapping areas counts as Center.
    /// </summary>
    void _FingurePosCheck()
    {
        if (Input.touchCount > 0 || Input.GetMouseButton(0))
        {
            if (m_imgCenterArea != null && _isClickInArea(Input.mousePosition, m_imgCenterArea))
            {
                m_myMouseClickPos = JMouseClickPos.Center;
            }
            else if (m_imgUpSideArea != null && _isClickInArea(Input.mousePosition, m_imgUpSideArea))
            {
                m_myMouseClickPos = JMouseClickPos.UpSide;
            }
            else if (m_imgDownSideArea != null && _isClickInArea(Input.mousePosition, m_imgDownSideArea))
            {
                m_myMouseClickPos = JMouseClickPos.DownSide;
            }
        }

    }
    #endregion

    #region 单点触控(笔记本支持应用)
    void _SingleFingureCheck()
    {
        // IsDoubleMotion lasts until every touch has lifted, so lifting one finger of a pinch does
        // not start a single move.
        if (Input.touchCount > 1 || m_myFingureProp.m_FingureState == FingureState.IsDoubleMotion)
            return;

        // Reacts only to the first frame the button is down, and records both the press anchor and
        // the time of the press.
        if (!_hasClickDown && Input.GetMouseButton(0))
        {
            _hasClickDown = true;
            _lastMousePos = Input.mousePosition;
            _lastFramePos = Input.mousePosition;
            _firstTapTime = Time.time;

            if (_isGoingQuickTap)
            {
                // Returning here skips the move checks on this frame. When this quick second press
                // is released it can still be labelled SingleTap.
                m_myFingureProp.m_FingureState = FingureState.QuickDoubleClick;
                return;
            }
            else
            {
                _isGoingQuickTap = true;
            }
        }

        Vector3 _myMouseMovedPos = Vector3.zero;
        if (_hasClickDown)
        {
            // Total displacement from where the press landed, used for the tap and long-slide
            // tests.
            _myMouseMovedPos = Input.mousePosition - _lastMousePos;
            if (Input.GetMouseButton(0))
            {
                _fingureDownTime += Time.deltaTime;
                m_myFingureProp.m_SingleMoveDir = Input.mousePosition - _lastFramePos;

                // Moving past 8 px gives SingleMove. A horizontal jump of more than 30 px within a
                // single frame overrides that with SingleFastMove for the frame.
                if (_myMouseMovedPos.magnitude > _SimpleTapMaxDis)
                {
                    m_myFingureProp.m_FingureState = FingureState.SingleMove;
                }

                if (Mathf.Abs(m_myFingureProp.m_SingleMoveDir.x) > 30f)
                {
                    m_myFingureProp.m_FingureState = FingureState.SingleFastMove;
                }
                // The per-frame baseline moves forward so the next frame's m_SingleMoveDir is a
                // delta from this frame, not from the press.
                _lastFramePos = Input.mousePosition;
            }
        }

        // On the release frame: a short hold with a small move gives SingleTap at the press point.
        // Otherwise, a horizontal total above 120 px gives SingleLongSlide, for example a 0.6 s
        // drag of 150 px to the right. In any other case the label is left unchanged.
        if (!Input.GetMouseButton(0))
        {
            if (_hasClickDown)
            {
                m_myFingureProp.m_SingleTotalDir = _myMouseMovedPos;

                if (_fingureDownTime < _SimpleTapMaxTime && _myMouseMovedPos.magnitude < _SimpleTapMaxDis)
                {
                    m_myFingureProp.m_FingureState = FingureState.SingleTap;
                    m_myFingureProp.m_TapPos = _lastMousePos;
                }
                else if (Mathf.Abs(m_myFingureProp.m_SingleTotalDir.x) > 120f)
                {
                    m_myFingureProp.m_FingureState = FingureState.SingleLongSlide;
                    m_myFingureProp.m_SingleTotalDir = _myMouseMovedPos;
                }
            }
            // Runs on every frame the button is up, not only on release, so the press state is
            // always clean before the next press.
            _hasClickDown = false;
            _fingureDownTime = 0f;
        }
    }
    #endregion

    #region 双点触控
    void _DoubleFingureCheck()
    {
        if (Input.touchCount <= 1)
            return;

        // Set on every frame with two or more touches. This blocks the single-pointer check until
        // all fingers lift.
        m_myFingureProp.m_FingureState = FingureState.IsDoubleMotion;

        // A new two-finger gesture starts from where its fingers land.
        if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
        {
            // Either finger landing resets the baseline for both, so the first comparison is
            // against the positions at touch-down.
            m_oldPos1 = Input.GetTouch(0).position;
            m_oldPos2 = Input.GetTouch(1).position;
        }
        // Compares the vector between the two fingers last frame with the one this frame. The
        // baseline then moves forward, so each call sees one frame's change.
        if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
        {
            Vector2 newPos1 = Input.GetTouch(0).position;
            Vector2 newPos2 = Input.GetTouch(1).position;

            //平面上的移动
            m_from = m_oldPos2 - m_oldPos1;
            m_to = newPos2 - newPos1;
            _IsEnLarge(m_from, m_to);

            m_oldPos1 = newPos1;
            m_oldPos2 = newPos2;
        }
    }

    /// <summary>
    /// 判断双点是否放大(缩小)的方法
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    void _IsEnLarge(Vector2 from, Vector2 to)
    {
        //从(3,4)旋转到(4,3)

        //fromLength有一个大于6的基本值
        float fromLength = Mathf.Sqrt(from.x * from.x + from.y * from.y);
        float toLength = Mathf.Sqrt(to.x * to.x + to.y * to.y);

        float lengthChange = toLength - fromLength;
        //from和to的模长的差值至少是6个像素 
        if (lengthChange >= _DoubleScaleMinDis)
        {
            m_myFingureProp.m_DoubleScaleDelay = lengthChange - _DoubleScaleMinDis;
        }
        else
        {
            if (lengthChange <= -_DoubleScaleMinDis)
            {
                m_myFingureProp.m_DoubleScaleDelay = lengthChange + _DoubleScaleMinDis;
            }
            else
            {
                m_myFingureProp.m_DoubleScaleDelay = 0f;
                //check the fingure's move to screen's left or right.
                m_myFingureProp.m_DoubleMoveDir = _DoubleFingureMove();
                //check the fingure's rotation around the screen(z axis)
                m_myFingureProp.m_DoubleRotateSpeed = _DoubleFingureRotate(m_from, m_to);
            }
        }
    }

    /// <summary>
    /// Pans only when both fingers move the same way on at least one axis, and returns their mean
    /// delta. Example: (4,1) and (6,-1) give an x product of 24, so the result is (5,0). Fingers
    /// that move opposite ways on both axes return zero.
    /// </summary>
    Vector2 _DoubleFingureMove()
    {
        Vector2 deltaPosition1 = Input.GetTouch(0).deltaPosition;
        Vector2 deltaPosition2 = Input.GetTouch(1).deltaPosition;
        if ((deltaPosition1.x * deltaPosition2.x > 0) || (deltaPosition1.y * deltaPosition2.y > 0))
        {
            float dt_x = (deltaPosition1.x + deltaPosition2.x) / 2f;
            float dt_y = (deltaPosition1.y + deltaPosition2.y) / 2f;
            return new Vector2(dt_x, dt_y);
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Signed angle from the 2D cross product divided by the product of the lengths, in radians
    /// within ±π/2; it is positive when to lies counterclockwise of from. Example: (3,4) to (4,3)
    /// gives a cross of -7 and a length product of 25, so asin(-0.28) is about -0.284.
    /// </summary>
    float _DoubleFingureRotate(Vector2 from, Vector2 to)
    {
        //当from坐标系旋转angle.这里存在数学坐标到unity坐标系的问题.
        //到达to坐标系;
        //思路是:取这两个坐标的叉乘，然后除以两个坐标的模的乘积，最后取反正弦函数(弧度)
        float axb = from.x * to.y - to.x * from.y;
        float absFrom = Mathf.Sqrt(from.x * from.x + from.y * from.y);
        float absTo = Mathf.Sqrt(to.x * to.x + to.y * to.y);
        float rot = Mathf.Asin(axb / (absFrom * absTo));

        return rot;
    }
    #endregion

    #region UGUI手机上区域检测

    /// <summary>
    /// Needs a CanvasScaler on this object or a parent. The rect size is scaled from reference
    /// units to pixels by Screen.height over the reference height; for example, a 200x100 rect with
    /// a reference height of 1080 on a 2160 px screen covers 400x200 px. The point hits if it lies
    /// within half that size of the image's transform position on both axes, and that position is
    /// compared directly with screen pixels.
    /// </summary>
    bool _isClickInArea(Vector3 mousePos, Image bgImage)
    {
        float referenceHeight = GetComponentInParent<CanvasScaler>().referenceResolution.y;

        var areaSize = new Vector2(bgImage.rectTransform.rect.width, bgImage.rectTransform.rect.height) * Screen.height / referenceHeight;
        if (Mathf.Abs(mousePos.x - bgImage.transform.position.x) < areaSize.x / 2)
        {
            if (Mathf.Abs(mousePos.y - bgImage.transform.position.y) < areaSize.y / 2)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region 触控位置
    /// <summary>
    /// The press anchor and the previous frame's pointer position for the single-pointer check.
    /// </summary>
    Vector3 _lastMousePos = Vector3.zero;
    Vector3 _lastFramePos = Vector3.zero;

    /// <summary>
    /// Finger positions from the previous frame, which become the baseline for the two-finger
    /// comparison.
    /// </summary>
    Vector2 m_oldPos1 = Vector2.one;
    Vector2 m_oldPos2 = Vector2.zero;


    #endregion
}
