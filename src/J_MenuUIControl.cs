/*
 * Runs the slide-down menu and its side panels: the scan and menu buttons both toggle the menu
 * with a scale animation, and the about, help and share buttons slide their panel in from the
 * left. Start derives the slide distance and an aspect correction from the parent CanvasScaler.
 * Opening the menu sets GameManager.m_isMenuPanelOn, which blocks swipe mode switching, and hides
 * m_vanishObjs and the photo button until it closes. The clear-cache button asks for confirmation
 * and deletes the local data folder only on OK.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;

public class J_MenuUIControl : MonoBehaviour
{
    public Button m_btnArScan;
    public Button m_btnAboutArPanel;
    public GameObject m_panelAboutAR;
    public Button m_btnHelpPanel;
    public GameObject m_panelHelpPanel;
    public Button m_btnClearCache;
    public Button m_btnShare;
    public GameObject m_panelShare;
    public Button m_btnMenu;
    public GameObject m_panelMenu;
    public GameObject m_maskPanelMenu;
    public GameObject[] m_vanishObjs;
    public Button m_btnTakePhoto;
    public GameObject m_mainTopUI;
    private float _panelMoveDis;
    private float unFitRate;

    // Use this for initialization
    void Start()
    {
        // left panel
        float refWidth = GetComponentInParent<CanvasScaler>().referenceResolution.x;
        float refHeight = GetComponentInParent<CanvasScaler>().referenceResolution.y;
        if (GetComponentInParent<CanvasScaler>())
        {
            // Screen width in reference-height units: a 1200x1920 screen with reference 720x1280
            // gives 0.625 * 1280 = 800, the distance a panel starts off-screen to the left.
            _panelMoveDis = (float)Screen.width / Screen.height * refHeight;
        }
        // Screen aspect over reference aspect, 0.625 / 0.5625 ≈ 1.11 for the same sizes; it makes
        // the panel move faster than the top UI.
        unFitRate = (float)Screen.width / Screen.height / (refWidth / refHeight);

        m_btnArScan.onClick.AddListener(_ClickToOpenOrCloseMenu);
        m_btnMenu.onClick.AddListener(_ClickToOpenOrCloseMenu);
        m_panelMenu.SetActive(false);
        // Mask starts collapsed on Y so the first opening grows from zero.
        m_maskPanelMenu.transform.localScale = new Vector3(1, 0, 1);
        m_btnAboutArPanel.onClick.AddListener(_ClickToOpenAboutArPanel);
        m_btnHelpPanel.onClick.AddListener(_ClickToOpenHelpPanel);
        m_btnClearCache.onClick.AddListener(_ClickToClearCache);
        m_btnShare.onClick.AddListener(_ClickToOpenSharePanel);
    }

    void _ClickToOpenHelpPanel()
    {
        StartCoroutine(_TransportToRight(m_panelHelpPanel));
    }

    void _ClickToOpenAboutArPanel()
    {
        StartCoroutine(_TransportToRight(m_panelAboutAR));
    }
        
    public void _ClickToClearCache()
	{
        ConfirmDlg.instance.Show("清空缓存将清除所有数据，是否继续？", true, true, null);
        // The handler is set after Show and only acts on btOK.
        ConfirmDlg.instance.SetOnClickEvent(_OnClearCacheConfirm);
	}

    void _ClickToOpenSharePanel()
    {
        StartCoroutine(_TransportToRight(m_panelShare));
    }

    public void _OnClearCacheConfirm(ConfirmDlg.ButtonType type)
    {
        if (type == ConfirmDlg.ButtonType.btOK)
        {
            // Deletes persistentDataPath/data if present, then destroys the Lua state whether or
            // not the folder existed.
            string path = Application.persistentDataPath + "/data";
            if (Directory.Exists(path))
            {
                MyHelper.DeleteDirectory(path);
            }
            LuaManager.doDestroy();
        }
    }

    void RetStart(ConfirmDlg.ButtonType type)
    {
        Application.Quit();
    }

    /// <summary>
    /// Puts the top UI at x 0 and the panel at -_panelMoveDis, then each step moves the top UI
    /// right at 1000 units per second and the panel at that times unFitRate, so 800 units at ≈1110
    /// per second take about 0.72 s. The top UI is left where it stopped.
    /// </summary>
    IEnumerator _TransportToRight(GameObject leftObjPanel)
    {
        leftObjPanel.SetActive(true);

        Vector3 topUIPos = m_mainTopUI.transform.localPosition;
        topUIPos.x = 0f;
        m_mainTopUI.transform.localPosition = topUIPos;

        Vector3 leftObjPanelPos = leftObjPanel.transform.localPosition;
        leftObjPanelPos.x = -_panelMoveDis;
        leftObjPanel.transform.localPosition = leftObjPanelPos;
        while (leftObjPanelPos.x < 0f)
        {
            float step = Time.deltaTime * 1000;
            topUIPos.x += step;
            m_mainTopUI.transform.localPosition = topUIPos;
            leftObjPanelPos.x += step * unFitRate;
            // Breaks before writing an overshooting value; the lines after the loop set exactly 0
            // instead.
            if (leftObjPanelPos.x > 0f)
            {
                break;
            }
            leftObjPanel.transform.localPosition = leftObjPanelPos;

            yield return new WaitForFixedUpdate();
        }
        leftObjPanelPos.x = 0;
        leftObjPanel.transform.localPosition = leftObjPanelPos; 
    }

    void _ClickToOpenOrCloseMenu()
    {
        // _isMovingMenuPanel blocks clicks while either animation runs; each animation clears it
        // when done.
        if (!_isMovingMenuPanel)
        {
            _isMovingMenuPanel = true;
            if (m_panelMenu.activeSelf)
            {
                GameManager.m_isMenuPanelOn = false;
                StartCoroutine(_MenuPanelVisionDown());
            }
            else
            {
                GameManager.m_isMenuPanelOn = true;
                StartCoroutine(_MenuPanelVisionUp());
            }
        }
    }

    private bool _isMovingMenuPanel;
    /// <summary>
    /// Grows the mask's Y scale from 0 to 1 at 3.5 per second, about 0.29 s, while setting the
    /// menu's Y scale to its inverse, so mask times menu stays 1 and the menu content keeps its
    /// size while being revealed.
    /// </summary>
    IEnumerator _MenuPanelVisionUp()
    {
        _ShowingObjs(false);
        m_panelMenu.SetActive(true);
        m_maskPanelMenu.transform.localScale = new Vector3(1, 0, 1);
        m_panelMenu.transform.localScale = Vector3.one;
        Vector3 maskScaler = m_maskPanelMenu.transform.localScale;
        Vector3 panelMenuScaler = m_panelMenu.transform.localScale;
        while (maskScaler.y < 1f)
        {
            maskScaler.y += Time.deltaTime * 3.5f;
            m_maskPanelMenu.transform.localScale = maskScaler;
            panelMenuScaler.y = (1f / maskScaler.y);
            m_panelMenu.transform.localScale = panelMenuScaler;
            yield return new WaitForFixedUpdate();
        }
        m_maskPanelMenu.transform.localScale = Vector3.one;
        m_panelMenu.transform.localScale = Vector3.one;
        _isMovingMenuPanel = false;
    }

    IEnumerator _MenuPanelVisionDown()
    {
        _ShowingObjs(true);
        m_maskPanelMenu.transform.localScale = new Vector3(1, 1, 1);
        Vector3 maskScaler = m_maskPanelMenu.transform.localScale;
        Vector3 panelMenuScaler = m_panelMenu.transform.localScale;
        while (maskScaler.y > 0f)
        {
            maskScaler.y -= Time.deltaTime * 3.5f;
            m_maskPanelMenu.transform.localScale = maskScaler;
            // Breaks before dividing by a negative scale; after the loop the mask is collapsed,
            // the menu scale reset and the menu hidden.
            if (maskScaler.y < 0)
            {
                break;
            }
            panelMenuScaler.y = (1f / maskScaler.y);
            m_panelMenu.transform.localScale = panelMenuScaler;
            yield return new WaitForFixedUpdate();
        }
        m_maskPanelMenu.transform.localScale = new Vector3(1, 0, 1);
        m_panelMenu.transform.localScale = Vector3.one;
        m_panelMenu.SetActive(false);
        _isMovingMenuPanel = false;
    }

    /// <summary>
    /// Disables the photo button component and toggles m_vanishObjs together.
    /// </summary>
    private void _ShowingObjs(bool isShow)
    {
        m_btnTakePhoto.enabled = isShow;
        foreach (GameObject obj in m_vanishObjs)
        {
            obj.SetActive(isShow);
        }
    }
}
