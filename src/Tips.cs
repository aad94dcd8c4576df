using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short text for a moment, then hides it.
/// </summary>
public class Tips : MonoBehaviour
{
    public static Tips instance;
    public GameObject m_TipPanel;
    public Text m_TipText;
    public float m_ShowTime = 2f;

    void Awake()
    {
        instance = this;
        m_TipPanel.SetActive(false);
    }

    public void ShowTip(string text)
    {
        m_TipText.text = text;
        m_TipPanel.SetActive(true);
        CancelInvoke("hideTip");
        Invoke("hideTip", m_ShowTime);
    }

    void hideTip()
    {
        m_TipPanel.SetActive(false);
    }
}
