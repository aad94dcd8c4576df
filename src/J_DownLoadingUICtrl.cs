/*
 * Shows a progress overlay with a spinning ring, a percentage text and an optional cancel button.
 * The static iDownloadingProgressNum carries the state: the SetDownloadingProgress overloads set
 * it and show the panel. FixedUpdate spins the ring, writes the percentage while the value is
 * above zero, and hides the panel once it reaches 100. Showing or hiding the panel also sets
 * GameManager.m_isMenuPanelOn.
 */
using UnityEngine;
using UnityEngine.UI;
public class J_DownLoadingUICtrl : MonoBehaviour
{
    private GameObject _InternetContextObj;
    public static J_DownLoadingUICtrl Inst;
    public Image img_DownloadingCircle;
    //注意Text显示文字的载入耗时，void FixedUpdate中开始增加提示
    public Text txt_Progress;
    public Button m_btnCancleUpload;
    public static int iDownloadingProgressNum;

    void Start()
    {
        Inst = this;
        iDownloadingProgressNum = 0;
        m_btnCancleUpload.onClick.AddListener(_ClickToCancelUpload);
        gameObject.SetActive(false);
    }
    void FixedUpdate()
    {
        if (iDownloadingProgressNum >= 100)
        {
            gameObject.SetActive(false);
            GameManager.m_isMenuPanelOn = false;
            return;
        }
        img_DownloadingCircle.gameObject.transform.Rotate(transform.forward, Time.deltaTime * 360 / 4);
        if (iDownloadingProgressNum > 0)
        {
            txt_Progress.text = "" + iDownloadingProgressNum + "%";
        }
    }

    public void SetDownloadingProgress(string text = "", bool showCancelButton = false)
    {
        m_btnCancleUpload.gameObject.SetActive(showCancelButton);
        txt_Progress.text = text;
        // Text-only mode: -1 stops FixedUpdate from overwriting the given text while the ring
        // keeps spinning, until a numeric overload replaces the value.
        iDownloadingProgressNum = -1;
        gameObject.SetActive(true);
        GameManager.m_isMenuPanelOn = true;
    }

    public void dismiss()
    {
        gameObject.SetActive(false);
        GameManager.m_isMenuPanelOn = false;
    }

    /// <summary>
    /// 显示上传进度条
    /// </summary>
    /// <param name="fProgressNum">xml文件加载网络进度的百分比(0.0f到1.0f开区间)</param>
    /// <param name="showCancelButton">是否显示取消按钮</param>
    public void SetDownloadingProgress(float fProgressNum, bool showCancelButton = false)
    {
        m_btnCancleUpload.gameObject.SetActive(showCancelButton);
        gameObject.SetActive(true);
        GameManager.m_isMenuPanelOn = true;
        float fTrueNum = fProgressNum * 100.0f;
        // Rounds up, so 0.001 shows as 1% and 0.995 as 100%, and 100 makes FixedUpdate hide the
        // panel on its next step.
        iDownloadingProgressNum = Mathf.CeilToInt(fTrueNum);
    }

    public void SetDownloadingProgress(float curProgressNum, float MaxProgress, bool showCancelButton = false)
    {
        m_btnCancleUpload.gameObject.SetActive(showCancelButton);
        gameObject.SetActive(true);
        GameManager.m_isMenuPanelOn = true;
        // Turns a count into a fraction, e.g. 30 of 120 gives 0.25, which then shows as 25%.
        float fProgressNum = curProgressNum / MaxProgress;
        SetDownloadingProgress(fProgressNum, showCancelButton);
    }

    void _ClickToCancelUpload()
    {
        HttpHelper.instance.uploadCancel();
        dismiss();
    }
}
