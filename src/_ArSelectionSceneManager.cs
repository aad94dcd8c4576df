/*
 * Scene menu that loads a scene by name when either of its two buttons is clicked. While a button
 * is held its first child is shown. Holding either button for 5 seconds or more toggles
 * MyHelper.showLog on release.
 */
using UnityEngine;
using UnityEngine.UI;

/* description: this is for ar selection scene manager: 
 * version:  V v0.0.0.0   对应ok go3.0调试控制包   intro:SDK优化初始版
 */
public class _ArSelectionSceneManager : MonoBehaviour
{
    public Button m_btnToArScan;
    public string m_ArScanSceneName = "MainScene";

    public Button m_btnToDiscoverMoreAr;
    public string m_ThemeSelectionSceneName = "ResourceScene";

    void Start()
    {
        m_btnToArScan.onClick.AddListener(_ClickToGotoArScanScene);
        m_btnToDiscoverMoreAr.onClick.AddListener(_ClickToDiscoverMore);
        // Press and release handlers are assigned on top of the click listeners. Each button needs
        // at least one child, which is the highlight that gets shown.
        EventTriggerListener.Get(m_btnToArScan.gameObject).onDown = OnMouseDown;
        EventTriggerListener.Get(m_btnToArScan.gameObject).onUp = OnMouseUp;
        EventTriggerListener.Get(m_btnToDiscoverMoreAr.gameObject).onDown = OnMouseDown;
        EventTriggerListener.Get(m_btnToDiscoverMoreAr.gameObject).onUp = OnMouseUp;
    }

    void _ClickToGotoArScanScene()
    {
        // Loads the scene named in the inspector; the scene must be included in the build.
        Application.LoadLevel(m_ArScanSceneName);
    }

    /// <summary>
    /// One press time is shared by both buttons, so it holds the time of whichever button was
    /// pressed last.
    /// </summary>
    float m_PressTime;
    public void OnMouseDown(GameObject go)
    {
        go.transform.GetChild(0).gameObject.SetActive(true);
        m_PressTime = Time.time;
    }

    public void OnMouseUp(GameObject go)
    {
        go.transform.GetChild(0).gameObject.SetActive(false);
        // Example: pressed at t=2 and released at t=7.5, the 5.5 s hold flips showLog; a release
        // at t=6 does not.
        if (Time.time - m_PressTime >= 5 )
        {
            MyHelper.showLog = !MyHelper.showLog;
        }
    }

    void _ClickToDiscoverMore()
    {
        Application.LoadLevel(m_ThemeSelectionSceneName);
    }
}
