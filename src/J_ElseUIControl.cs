/*
 * Drives the About, Help and Share panels and the paged help screen. Start derives slide distances
 * from the screen aspect and the canvas reference resolution, wires the back buttons and hides the
 * three panels. Each back button runs _TransportToLeft, which slides the top menu in from the
 * right while the panel slides out to the left and is then hidden. While Help is shown,
 * FixedUpdate waits for a long single-finger swipe and pages through m_listPages as a ring.
 * _hasFlapPage blocks new swipes until the current slide ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class J_ElseUIControl : MonoBehaviour
{
    public string m_CompanyWebSite = "http://www.company-site.example";
    public Button m_btnCompanyWeb;
    public GameObject m_panelAbout;
    public GameObject m_panelHelp;
    public GameObject m_panelShare;
    public GameObject m_panelMainUITop;
    public Button m_btnAboutPanelBackToMenu;
    public Button m_btnHelpPanelBackToMenu;
    public Button m_btnSharePanelBackToMenu;
    public GameObject[] m_listPages;

    private int _pagesCount;
    /// <summary>
    /// Screen aspect times reference height, e.g. a 1080x1920 screen with a 720x1280 reference
    /// gives 0.5625 * 1280 = 720; hidden help pages wait this far to the left.
    /// </summary>
    private float _panelMoveDis;
    /// <summary>
    /// Screen aspect over reference aspect, 1 when they match; e.g. 1125x2436 against 720x1280
    /// gives 0.4618 / 0.5625, about 0.82.
    /// </summary>
    private float unFitRate;
    /// <summary>
    /// True while a page slide runs; FixedUpdate ignores swipes until the coroutine clears it.
    /// </summary>
    private bool _hasFlapPage;
    private int _curPageIndex;

    // Use this for initialization
    void Start ()
    {
        float refWidth = GetComponentInParent<CanvasScaler>().referenceResolution.x;
        float refHeight = GetComponentInParent<CanvasScaler>().referenceResolution.y;
        //注意计算出参考分辨率和当前分辨率的比例
        if (GetComponentInParent<CanvasScaler>())
        {
            //UI是水平方向全屏播放
            _panelMoveDis = Screen.width * 1.0f / Screen.height * refHeight;
        }
        unFitRate = (Screen.width * 1.0f / Screen.height) / (refWidth / refHeight);
   
        _pagesCount = m_listPages.Length;
        m_btnCompanyWeb.onClick.AddListener(_ClickToCompanyWeb);
        m_btnAboutPanelBackToMenu.onClick.AddListener(_ClickToAboutPanelBackToMenu);
        m_btnHelpPanelBackToMenu.onClick.AddListener(_ClickToHelpPanelBackToMenu);
        m_btnSharePanelBackToMenu.onClick.AddListener(_ClickToSharePanelBackToMenu);
        //三个页面先隐藏
           
        m_panelAbout.SetActive(false);
        m_panelHelp.SetActive(false);
        m_panelShare.SetActive(false);
        // Puts page 0 in view and the others off screen, so Help opens on its first page.
        ResetHelpPages();
    }

    #region "Btn"
    void _ClickToCompanyWeb()
    {
        Application.OpenURL(m_CompanyWebSite);
    }
    void _ClickToAboutPanelBackToMenu()
    {
        StartCoroutine(_TransportToLeft(m_panelAbout));
    }
    void _ClickToHelpPanelBackToMenu()
    {
        StartCoroutine(_TransportToLeft(m_panelHelp));
        // Runs at once, while the slide-out is still going, so Help reopens on page 0.
        ResetHelpPages();
    }
    void _ClickToSharePanelBackToMenu()
    {
        StartCoroutine(_TransportToLeft(m_panelShare));
    }
    #endregion
    #region "Btn逻辑"
    IEnumerator _TransportToLeft(GameObject leftObjPanel)
    {
        Vector3 topUIPos = m_panelMainUITop.transform.localPosition;
        // The menu starts at _panelMoveDis / unFitRate and the panel moves unFitRate times each
        // menu step, so both finish in the same number of frames; e.g. 720 / 0.82 is about 878
        // units for the menu and 720 for the panel.
        topUIPos.x = _panelMoveDis / unFitRate;
        m_panelMainUITop.transform.localPosition = topUIPos;
        Vector3 leftObjPanelPos = leftObjPanel.transform.localPosition;
        leftObjPanelPos.x = 0;
        leftObjPanel.transform.localPosition = leftObjPanelPos;
        while (topUIPos.x > 0)
        {
            // Moves about 1000 units per second of frame time, one step per fixed update.
            float step = Time.deltaTime * 1000;
            topUIPos.x -= step;
            // Leaves the loop once the menu would pass 0; the lines after the loop snap both
            // objects to their exact end positions.
            if(topUIPos.x < 0)
            {
                break;
            }
            m_panelMainUITop.transform.localPosition = topUIPos;
            leftObjPanelPos.x -= (step * unFitRate);
            leftObjPanel.transform.localPosition = leftObjPanelPos;
            yield return new WaitForFixedUpdate();
        }
        topUIPos.x = 0;
        m_panelMainUITop.transform.localPosition = topUIPos;
        leftObjPanelPos.x = -_panelMoveDis;
        leftObjPanel.transform.localPosition = leftObjPanelPos;
        leftObjPanel.SetActive(false);
    }
    #endregion
    void FixedUpdate()
    {
        // Takes one swipe per slide, only while Help is open and only when there are pages.
        if (!_hasFlapPage && m_panelHelp.activeSelf && _pagesCount > 0)
        {
            J_FingureGestureControl.FingureState currFingureState = J_FingureGestureControl.m_myFingureProp.m_FingureState;
            if (currFingureState == J_FingureGestureControl.FingureState.SingleLongSlide)
            {
                _hasFlapPage = true;
                // A negative horizontal swipe turns to the next page and a positive one to the
                // previous. Zero turns nothing and clears the flag again.
                _SwitchPages(J_FingureGestureControl.m_myFingureProp.m_SingleTotalDir.x);
            }
        }
    }
    #region "翻页界面逻辑"
    public void ResetHelpPages()
    {
        int pagesCount = m_listPages.Length;
        if(pagesCount <= 0)
        {
            return;
        }
        Vector3 curPagePos = m_listPages[0].transform.localPosition;
        curPagePos.x = 0;
        m_listPages[0].transform.localPosition = curPagePos;
        for (int i = 1; i<pagesCount; i++)
        {
            curPagePos = m_listPages[i].transform.localPosition;
            curPagePos.x = -_panelMoveDis;
            m_listPages[i].transform.localPosition = curPagePos;
        }
        _curPageIndex = 0;
    }
    private void _SwitchPages(float flapDir)
    {
        if (flapDir < 0)
        {
            StartCoroutine(_PageMoveToLeft());
        }
        else if (flapDir > 0)
        {
            StartCoroutine(_PageMoveToRight());
        }
        else
        {
            _hasFlapPage = false;
        }
    }
    IEnumerator _PageMoveToLeft()
    {
        Vector3 curPagePos = m_listPages[_curPageIndex].transform.localPosition;
        curPagePos.x = 0;
        m_listPages[_curPageIndex].transform.localPosition = curPagePos;
        int nextPageIndex = _curPageIndex + 1;
        // Wraps past the last page to page 0, so paging forms a ring.
        if(nextPageIndex > (_pagesCount - 1))
        {
            nextPageIndex = 0;
        }
        Vector3 movePagePos = m_listPages[nextPageIndex].transform.localPosition;
        // The next page starts one slide distance to the right, and both pages move left together
        // until it reaches 0, leaving the old page off to the left.
        movePagePos.x = _panelMoveDis;
        m_listPages[nextPageIndex].transform.localPosition = movePagePos;
        while (movePagePos.x > 0)
        {
            float step = Time.deltaTime * 1000;
            curPagePos.x -= step;
            m_listPages[_curPageIndex].transform.localPosition = curPagePos;

            movePagePos.x -= step;
            m_listPages[nextPageIndex].transform.localPosition = movePagePos;
            yield return new WaitForFixedUpdate();
        }
        // Snaps to exactly 0 because the last step can overshoot past it.
        movePagePos = m_listPages[nextPageIndex].transform.localPosition;
        movePagePos.x = 0;
        m_listPages[nextPageIndex].transform.localPosition = movePagePos;
        if (++_curPageIndex > (_pagesCount - 1))
        {
            _curPageIndex = 0;
        }
        // Cleared only after the slide ends, which lets FixedUpdate take swipes again.
        _hasFlapPage = false;
    }
    IEnumerator _PageMoveToRight()
    {
        Vector3 curPagePos = m_listPages[_curPageIndex].transform.localPosition;
        curPagePos.x = 0;
        m_listPages[_curPageIndex].transform.localPosition = curPagePos;
        // Mirror of the left move: the previous page, wrapping from 0 to the last, comes in from
        // the left.
        int nextPageIndex = _curPageIndex - 1;
        if (nextPageIndex < 0)
        {
            nextPageIndex = _pagesCount - 1;
        }
        Vector3 movePagePos = m_listPages[nextPageIndex].transform.localPosition;
        movePagePos.x = -_panelMoveDis;
        m_listPages[nextPageIndex].transform.localPosition = movePagePos;
        while (movePagePos.x < 0)
        {
            float step = Time.deltaTime * 1000;
            curPagePos.x += step;
            m_listPages[_curPageIndex].transform.localPosition = curPagePos;

            movePagePos.x += step;
            m_listPages[nextPageIndex].transform.localPosition = movePagePos;
            yield return new WaitForFixedUpdate();
        }
        movePagePos = m_listPages[nextPageIndex].transform.localPosition;
        movePagePos.x = 0;
        m_listPages[nextPageIndex].transform.localPosition = movePagePos;
        if (--_curPageIndex < 0)
        {
            _curPageIndex = (_pagesCount - 1);
        }
        _hasFlapPage = false;
    }
    #endregion
}
