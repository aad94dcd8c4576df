/*
 * Opens a web page in a UniWebView at startup while the AR camera and Vuforia behaviour stay off,
 * then reacts to messages the page sends. A show message with an id turns AR on, hides the web
 * view, activates the root UI and passes the ID to AppLogic. A scan message reloads MainScene, and
 * clean runs the menu's clear-cache confirmation. Handlers are rebound at start and on every
 * resume. On destroy, asset bundles and Lua are unloaded and the web view is hidden, unbound and
 * destroyed.
 */
using System;

using LitJson;

using Vuforia;
using UnityEngine;
//DeepWeb事件回调逻辑
public class WebViewLogic : MonoBehaviour
{
    private const string url = "http://203.0.113.82:8080/arsystem/ArSystemWebPage/ModelSourcesPage.aspx";
    //UniWebView 脚本对象
    public UniWebView m_webView;
    public J_MenuUIControl m_MenuCtrl;
    public AppLogic m_Logic;
    public WebCamBehaviour m_ArWebCam;
    public QCARBehaviour m_ArQCAR;
    bool m_AllowClose;
    public GameObject m_Root;


    void Awake()
    {
        // AR stays off until the page sends a show message.
        m_ArWebCam.enabled = false;
        m_ArQCAR.enabled = false;
    }

    //开始载入界面使用一个UNIWEB打开页面
    void Start()
    {
        Init();
        

        m_webView.url = url;
        m_webView.Show();
        m_webView.Load();
    }

    //处理事件回调
    void OnApplicationPause(bool isPause)
    {
        if (!isPause)
        {
            Init();
        }
    }
    //WEBVIEW型对象的监听事件绑定
    private void Init()
    {
        // Removing before adding leaves one subscription per handler, however often Init runs
        // after resumes.
        m_webView.OnReceivedMessage -= ReceivedMessageDelegate;
        m_webView.OnWebViewShouldClose -= WebViewShouldCloseDelegate;
        m_webView.OnReceivedKeyCode -= ReceivedKeyCodeDelegate;
        //绑定事件
        m_webView.OnReceivedMessage += ReceivedMessageDelegate;
        m_webView.OnWebViewShouldClose += WebViewShouldCloseDelegate;
        m_webView.OnReceivedKeyCode += ReceivedKeyCodeDelegate;
        m_webView.SetShowSpinnerWhenLoading(false);
        // Registers elnorel as a scheme whose URLs the web view reports as messages instead of
        // loading them.
        m_webView.AddUrlScheme("elnorel");
    }
    //jsi接受器,接受到js的调用
    private void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message)
    {
        MyHelper.showLogMsg("ReceivedMessageDelegate");

        string scheme = message.scheme;
        string path = message.path;
        m_AllowClose = false;
         
        MyHelper.showLogMsg("scheme=" + scheme + ";path=" + path + ";");
        if (path.Equals("show"))
        {
            // A non-integer id makes int.Parse throw before anything is shown.
            int ID = int.Parse(message.args["id"]);
            MyHelper.showLogMsg("ID=" + ID);
            m_AllowClose = true;
            showModel(ID);
        }
        else if (path.Equals("scan"))
        {
            changeToScan();
        }
        else if (path.Equals("clean"))
        {
             // Passes OK directly, as if the user had confirmed the clear-cache dialog.
             m_MenuCtrl._OnClearCacheConfirm(ConfirmDlg.ButtonType.btOK);//清除缓存
        }
    }
    //显示
    public void show()
    {
        if(m_webView != null){
            m_webView.Show();
        }
        
    }
    //隐藏
    public void hide()
    {
        if (m_webView != null)
        {
            m_webView.Hide();
        }
    }
    //显示当前的模型
    private void showModel(int ID)
    {
        //显示AR摄像头
        m_ArQCAR.enabled = true;
        m_ArWebCam.enabled = true;
        //隐藏WEB
        m_webView.Hide();
        //主UI面板
        m_Root.SetActive(true);
        // Runs after the AR components are enabled and the root UI is active.
        m_Logic.setModelID(ID);
    }
    //切换场景,重载回到加载界面
    private void changeToScan()
    {
        Application.LoadLevel("MainScene");
    }

    private void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode)
    {
        MyHelper.showLogMsg("ReceivedKeyCodeDelegate");
    }

    private bool WebViewShouldCloseDelegate(UniWebView webView)
    {
        MyHelper.showLogMsg("WebViewShouldCloseDelegate");
        // Returning false keeps the web view open when it asks to close.
        return false;
    }


    void OnDestroy()
    {
        //卸载资源
        MyHelper.unLoadAssetBundles();
        //卸载Lua脚本
        LuaManager.doDestroy();
        // Handlers are detached before the web view is destroyed, so no callbacks reach this
        // object afterwards.
        if (m_webView != null)
        {
            m_webView.Hide();
            m_webView.OnReceivedMessage -= ReceivedMessageDelegate;
            m_webView.OnWebViewShouldClose -= WebViewShouldCloseDelegate;
            m_webView.OnReceivedKeyCode -= ReceivedKeyCodeDelegate;
            Destroy(m_webView);
        }
    }
}
