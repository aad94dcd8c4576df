/*
 * Records gameplay with Everyplay and shares the result. When a recording stops, shareRec looks
 * for the first session folder in the recorder's platform-specific cache and copies its mp4 under
 * the name <UserId>_yyyyMMddHHmmss.mp4. It then uploads the copy to the server's upload.php while
 * the download UI shows progress. onUploadEnd reads the JSON reply and, on success, opens the
 * share menu with a link to the server's play page for the returned id. A network-state handler is
 * attached only while an upload runs and cancels it on disconnect.
 */
using UnityEngine;
using System;
using System.IO;
using LitJson;

public class ShareRecMgr : MonoBehaviour
{
    public static ShareRecMgr instance;

    public GameObject m_HUDObj;
    void Start()
    {
        instance = this;
        // Recording runs at 15 frames per second. The handlers are attached here and detached in
        // OnDestroy so the static events do not call into a destroyed component.
        Everyplay.SetTargetFPS(15);
        Everyplay.RecordingStopped += onRecordingStopped;
        Everyplay.ReadyForRecording += onReadyForRecording;
    }

    void OnDestroy()
    {
        Everyplay.RecordingStopped -= onRecordingStopped;
        Everyplay.ReadyForRecording -= onReadyForRecording;

    }

    private void onReadyForRecording(bool enabled)
    {
    }

    private void onRecordingStopped()
    {
        MyHelper.showLogMsg("onRecordingStopped--start");
        // Every stopped recording is offered for sharing under the global share title.
        shareRec(GlobalDefine.shareTitle);
        MyHelper.showLogMsg("onRecordingStopped--end");
    }

    public void stopRec()
    {
        Everyplay.StopRecording();
    }

    public void startRec()
    {
        Everyplay.StartRecording();
    }

    public void shareRec(string title)
    {
        string shareSubPath = string.Empty;
        // Other platforms leave the path empty, which fails the existence check below and returns.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            shareSubPath = Application.temporaryCachePath + "/sessions";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            shareSubPath = Application.persistentDataPath;
            shareSubPath = shareSubPath.Replace("/Documents", "/tmp");
            shareSubPath += "/Everyplay/session";
        }
        MyHelper.showLogMsg(shareSubPath);
        if (!Directory.Exists(shareSubPath))
        {
            MyHelper.showLogMsg("Directory!=exist");
            return;
        }

        string[] subs = Directory.GetDirectories(shareSubPath);
        if (subs.Length > 0)
        {
            string filepath = string.Empty;
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Only the first session folder is used, and the video file name differs between
                // Android and iOS.
                filepath = subs[0] + "/screen-0.mp4";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                filepath = subs[0] + "/screen-001.mp4";
            }

            string dateStr = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            string remotefileName = GlobalVariables.UserId.ToString() + "_" + dateStr + ".mp4";

            string cachePath = ExtendHelper.instance.copyFileToCamera(filepath, "arimage", remotefileName);
            try
            {
                if (!File.Exists(cachePath))
                {
                    return;
                }

                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    //分享失败
                    ConfirmDlg.instance.Show("上传失败，请检查网络", false);
                    return;
                }
                // The handler is attached just before the upload starts, so a disconnect during
                // the transfer cancels it.
                HttpHelper.getInstance().OnNetWorkStateChangeEvent += OnNetWorkStateChange;
                uploadHelper.instance.UploadFilesToRemoteUrl(ConfigManager.config.server_url + "/upload.php", cachePath, remotefileName, upLoadProgress, onUploadEnd);
                J_DownLoadingUICtrl.Inst.SetDownloadingProgress(0f, true);
            }
            catch (System.Exception ex)
            {
                // Any failure while starting the upload detaches the handler and hides the
                // progress UI before the error is shown.
                HttpHelper.getInstance().OnNetWorkStateChangeEvent -= OnNetWorkStateChange;
                J_DownLoadingUICtrl.Inst.dismiss();
                ConfirmDlg.instance.Show("上传失败，请检查网络", false);
                MyHelper.showLogMsg(ex.ToString());
            }
        }
        else
        {
            MyHelper.showLogMsg("subs==0");
        }
    }

    private void OnNetWorkStateChange(bool isConnect)
    {
        if (!isConnect)
        {
            HttpHelper.instance.uploadCancel();
            // The handler is detached after cancelling so a later disconnect does not cancel
            // again. Detaching it again in onUploadEnd does no harm, since removing an absent
            // handler does nothing.
            HttpHelper.getInstance().OnNetWorkStateChangeEvent -= OnNetWorkStateChange;
        }
    }

    private void onUploadEnd(string str)
    {
        MyHelper.showLogMsg("=============" + str);
        JsonData json = JsonMapper.ToObject(str);
        HttpHelper.getInstance().OnNetWorkStateChangeEvent -= OnNetWorkStateChange;
        J_DownLoadingUICtrl.Inst.dismiss();
        // The reply must hold a boolean result and, on success, the numeric id used in the play
        // page link.
        bool result = MyHelper.getJsonBoolValue(json, "result");
        if (result)
        {
            int cdnId = MyHelper.getJsonIntValue(json, "id");
            string url = "http://" + ConfigManager.config.server_domain + ":8080/ARSystem/VideoPlayPage.aspx?id=" + cdnId.ToString();
            string shareImg = ConfigManager.config.server_url + "/res/big.jpg";
            MyHelper.showLogMsg(string.Format("shareTitle={0},imageurl={1},url={2}", GlobalDefine.shareTitle, shareImg, url));
            // Android and iOS both open the share menu; on other platforms the link is only
            // logged.
            if (Application.platform == RuntimePlatform.Android)
            {
                J_ShareCtrl.ShowShareMenu(GlobalDefine.shareTitle, GlobalDefine.shareContent, shareImg, url);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                J_ShareCtrl.ShowShareMenu(GlobalDefine.shareTitle, GlobalDefine.shareContent, shareImg, url);
            }
            else
            {
                MyHelper.showLogMsg(url);
            }
        }
    }

    private void upLoadProgress(float progress)
    {
        J_DownLoadingUICtrl.Inst.SetDownloadingProgress(progress, true);
    }
}
