// The host's part: the four scenes and two prefabs, built in code as Unity would load them from the
// scene files, with each public field set as the inspector would.
using System;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static class Scenes
{
    /// <summary>
    /// Four scene builders are registered by name; MainScene and ResourceScene share BuildAr and
    /// differ only by its flag. Each prefab builder makes a fresh object per load, the Video one
    /// with a Renderer and a VideoPlaybackBehaviour, the Audio one with no components.
    /// </summary>
    public static void Register()
    {
        Player.AddScene("LoadingScene", BuildLoading);
        Player.AddScene("ArSelectionScene", BuildSelection);
        Player.AddScene("MainScene", () => BuildAr(false));
        Player.AddScene("ResourceScene", () => BuildAr(true));
        Player.AddPrefab("Prefabs/Video", () =>
        {
            GameObject go = new GameObject("Video");
            go.AddComponent<Renderer>();
            go.AddComponent<VideoPlaybackBehaviour>();
            return go;
        });
        Player.AddPrefab("Prefabs/Audio", () => new GameObject("Audio"));
    }

    /// <summary>
    /// Every node has a RectTransform; x and y are local to the parent, and the size defaults to
    /// 100 by 40.
    /// </summary>
    static GameObject Node(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 40)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // The parent is set before the position, so the position counts from the parent.
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    static Button Btn(string name, GameObject parent, float x = 0, float y = 0)
    {
        GameObject go = Node(name, parent, x, y);
        // The Image is added before the Button so each button has a graphic of its own.
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static Text Txt(string name, GameObject parent, string text, float x = 0, float y = 0)
    {
        Text t = Node(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject Canvas(string name)
    {
        // The canvas is 720 by 1280, the same as the CanvasScaler's reference resolution.
        GameObject canvas = Node(name, null, 0, 0, 720, 1280);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(720, 1280);
        return canvas;
    }

    static ConfirmDlg Dialog(GameObject canvas)
    {
        // The dialog's text sits 30 above its centre and both buttons at the dialog's own origin.
        GameObject go = Node("ConfirmDlg", canvas, 540, 960, 400, 200);
        ConfirmDlg dlg = go.AddComponent<ConfirmDlg>();
        dlg.ConfirmText = Txt("ConfirmText", go, "", 0, 30);
        dlg.btnOK = Btn("BtnDialogOK", go);
        dlg.btnCancel = Btn("BtnDialogCancel", go);
        return dlg;
    }

    static void BuildLoading()
    {
        // The loading scene's Managers object holds only the services needed before the next scene
        // loads.
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<ConfigManager>();
        managers.AddComponent<HttpHelper>();
        managers.AddComponent<DownloadHelperEx>();
        managers.AddComponent<MyHelper>();
        managers.AddComponent<Loom>();
        GameObject canvas = Canvas("Canvas");
        GameObject loading = Node("Loading", canvas, 540, 960);
        // loadingTextChange receives the name of the scene to load next.
        loadingTextChange jump = loading.AddComponent<loadingTextChange>();
        jump.m_LoadSceneName = "ArSelectionScene";
        string letters = "加载中…";
        jump.m_listJumpTxt = new GameObject[letters.Length];
        // One Text per character of the string, each 40 units right of the last, collected into
        // m_listJumpTxt in order.
        for (int i = 0; i < letters.Length; i++)
            jump.m_listJumpTxt[i] = Txt("Letter" + i, loading, letters[i].ToString(), i * 40, 0).gameObject;
        Dialog(canvas);
    }

    static void BuildSelection()
    {
        GameObject canvas = Canvas("Canvas");
        _ArSelectionSceneManager manager = canvas.AddComponent<_ArSelectionSceneManager>();
        manager.m_btnToArScan = Btn("BtnArScan", canvas, 540, 1100);
        manager.m_btnToDiscoverMoreAr = Btn("BtnDiscover", canvas, 540, 800);
        // Each selection button gets a Highlight child that starts inactive.
        Node("Highlight", manager.m_btnToArScan.gameObject).SetActive(false);
        Node("Highlight", manager.m_btnToDiscoverMoreAr.gameObject).SetActive(false);
    }

    /// <summary>MainScene, or ResourceScene when <paramref name="resource"/> is set.</summary>
    static void BuildAr(bool resource)
    {
        // ResourceScene's canvas is named "Root" and MainScene's "Canvas"; objects are found by
        // these names.
        GameObject canvas = Canvas(resource ? "Root" : "Canvas");
        GameObject camParent = new GameObject("ARCameraParent");
        GameObject cam = new GameObject("ARCamera");
        cam.transform.parent = camParent.transform;
        // The AR camera looks down on the picture, which lies flat at the origin.
        camParent.transform.position = new Vector3(0, 1000, 0);
        cam.transform.localRotation = Quaternion.Euler(90, 0, 0);
        // Tagged MainCamera so that Camera.main returns this camera.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<J_GyroController>();
        cam.AddComponent<CameraScale>();
        cam.AddComponent<J_KeepCamFocus>();

        GameObject managers = new GameObject("Managers");
        // A single Managers object receives all eleven service types through AddComponent(Type).
        foreach (Type t in new[] { typeof(GameManager), typeof(ConfigManager), typeof(LuaManager), typeof(MyHelper), typeof(HttpHelper),
            typeof(DownloadHelperEx), typeof(uploadHelper), typeof(ExtendHelper), typeof(ShareRecMgr), typeof(Loom), typeof(CaptureAndSave) })
            managers.AddComponent(t);

        GameObject content;
        J_MainUIControl ui = BuildArCanvas(canvas);
        // BuildArCanvas leaves the camera field empty; it is set here because the camera is built
        // in this method.
        ui.m_ARCamera = cam;
        if (resource)
        {
            content = new GameObject("Content");
            content.AddComponent<AppLogic>();
            // The content object stands alone here and carries AppLogic, which WebViewLogic
            // receives below.
            content.AddComponent<J_ModelControl>().m_CamToModel = new Vector3(0, 0, 800);
            managers.AddComponent<_ResourceSceneContentCtrl>();
            ui.m_CancelTarget = J_MainUIControl._CancelTarget.ThemeWeb;
            ui.m_ContentObject = content;
            GameObject web = new GameObject("WebView");
            WebViewLogic logic = web.AddComponent<WebViewLogic>();
            logic.m_webView = web.AddComponent<UniWebView>();
            logic.m_MenuCtrl = canvas.GetComponent<J_MenuUIControl>();
            logic.m_Logic = content.GetComponent<AppLogic>();
            // Only ResourceScene adds the WebCamBehaviour and QCARBehaviour to the camera, and
            // hands them to WebViewLogic.
            logic.m_ArWebCam = cam.AddComponent<WebCamBehaviour>();
            logic.m_ArQCAR = cam.AddComponent<QCARBehaviour>();
            logic.m_Root = canvas;
            // The canvas starts inactive; WebViewLogic holds it as m_Root.
            canvas.SetActive(false);
        }
        else
        {
            // MainScene instead finds its target by cloud recognition; the handler is given the
            // ImageTarget that recognised targets are tracked on.
            GameObject reco = new GameObject("CloudRecognition");
            reco.AddComponent<CloudRecoBehaviour>();
            GameObject target = new GameObject("ImageTarget");
            reco.AddComponent<myCloudRecoEventHandler>().m_ImageTarget = target;
            target.AddComponent<TrackableBehaviour>();
            content = new GameObject("Content");
            // Content and Light are children of the ImageTarget, so they move with the tracked
            // picture.
            content.transform.parent = target.transform;
            content.AddComponent<J_ModelControl>().m_CamToModel = new Vector3(0, 0, 800);
            GameObject light = new GameObject("Light");
            light.transform.parent = target.transform;
            Light l = light.AddComponent<Light>();
            // The light starts disabled; MyImageTargetBehaviour gets it below as m_Light.
            l.enabled = false;
            myCloudRecoTrackableEventHandler handler = target.AddComponent<myCloudRecoTrackableEventHandler>();
            // The trackable handler gets the quit-model button from the canvas and the camera's
            // transform as m_FollowObject.
            handler.m_btnQuit = ui.m_btnQuitModel.gameObject;
            handler.m_FollowObject = cam.transform;
            target.AddComponent<MyImageTargetBehaviour>().m_Light = l;
            ui.m_CloudRecoTrackableEventHandler = handler;
            ui.m_ARTargetObject = target;
        }
    }

    static J_MainUIControl BuildArCanvas(GameObject canvas)
    {
        // The three touch areas lie over the top, centre and bottom of a 1080x1920 screen, in
        // reference units (1.5 px each).
        J_FingureGestureControl gestures = canvas.AddComponent<J_FingureGestureControl>();
        // The three heights add up to about 1280 (213.4 + 853.3 + 213.4), the canvas's reference
        // height.
        gestures.m_imgUpSideArea = Node("AreaUp", canvas, 540, 1760, 720, 213.4f).AddComponent<Image>();
        gestures.m_imgCenterArea = Node("AreaCenter", canvas, 540, 960, 720, 853.3f).AddComponent<Image>();
        gestures.m_imgDownSideArea = Node("AreaDown", canvas, 540, 160, 720, 213.4f).AddComponent<Image>();

        J_MainUIControl ui = canvas.AddComponent<J_MainUIControl>();
        // The top bar sits at y 1800, and its buttons are placed along x inside it.
        GameObject top = Node("TopUI", canvas, 0, 1800);
        Button btnMenu = Btn("BtnMenu", top, 60);
        ui.m_btnCancel = Btn("BtnCancel", top, 200);
        ui.m_btnFlashLight = Btn("BtnFlash", top, 700);
        ui.m_btnCameraChange = Btn("BtnCameraChange", top, 850);
        GameObject bottom = Node("BottomUI", canvas, 0, 150);
        ui.m_btnTakePhoto = Btn("BtnTakePhoto", bottom, 540);
        ui.m_txtTakePhoto = Txt("TxtTakePhoto", bottom, "拍照", 540, -80);
        // The video mode label sits 50 units right of the photo label, on the same row.
        ui.m_txtVideoMode = Txt("TxtVideoMode", bottom, "录像", 590, -80);
        ui.m_txtVideoTime = Txt("TxtVideoTime", canvas, "", 540, 1700);
        ui.m_btnIsOnVideo = Btn("BtnStopVideo", canvas, 540, 150);
        ui.m_btnQuitModel = Btn("BtnQuitModel", canvas, 950, 1600);
        ui.m_btnCenter = Btn("BtnCenter", canvas, 950, 1450);
        ui.m_audioTakePhoto = Node("PhotoSound", canvas).AddComponent<AudioSource>();
        ui.m_Identifier = Node("Identifier", canvas, 540, 960, 600, 600);
        ui.m_PanelBgSideUp = Node("PanelBgSideUp", canvas, 540, 1800);
        // The flash and camera-switch buttons form m_NormalButton, and the centre button alone
        // forms m_LostButton.
        ui.m_NormalButton = new[] { ui.m_btnFlashLight.gameObject, ui.m_btnCameraChange.gameObject };
        ui.m_LostButton = new[] { ui.m_btnCenter.gameObject };
        ui.vanishObjs = new[] { top };

        // The menu shares the menu button, the top bar and the photo button with the main UI, and
        // gets the bottom bar as the object it hides.
        J_MenuUIControl menu = canvas.AddComponent<J_MenuUIControl>();
        menu.m_btnMenu = btnMenu;
        menu.m_mainTopUI = top;
        menu.m_btnTakePhoto = ui.m_btnTakePhoto;
        menu.m_vanishObjs = new[] { bottom };
        menu.m_maskPanelMenu = Node("MenuMask", canvas, 0, 1000);
        menu.m_panelMenu = Node("MenuPanel", menu.m_maskPanelMenu);
        // The five menu buttons stack inside MenuPanel from y 300 down to -100, 100 apart.
        menu.m_btnArScan = Btn("BtnMenuClose", menu.m_panelMenu, 0, 300);
        menu.m_btnAboutArPanel = Btn("BtnAbout", menu.m_panelMenu, 0, 200);
        menu.m_btnHelpPanel = Btn("BtnHelp", menu.m_panelMenu, 0, 100);
        menu.m_btnClearCache = Btn("BtnClearCache", menu.m_panelMenu, 0, 0);
        menu.m_btnShare = Btn("BtnShare", menu.m_panelMenu, 0, -100);

        J_ElseUIControl panels = canvas.AddComponent<J_ElseUIControl>();
        panels.m_panelMainUITop = top;
        // The same About panel object is given to both J_ElseUIControl and J_MenuUIControl; Help
        // and Share are shared the same way.
        panels.m_panelAbout = menu.m_panelAboutAR = Node("AboutPanel", canvas);
        panels.m_btnCompanyWeb = Btn("BtnCompanyWeb", panels.m_panelAbout);
        panels.m_btnAboutPanelBackToMenu = Btn("BtnAboutBack", panels.m_panelAbout, 0, 800);
        panels.m_panelHelp = menu.m_panelHelpPanel = Node("HelpPanel", canvas);
        panels.m_btnHelpPanelBackToMenu = Btn("BtnHelpBack", panels.m_panelHelp, 0, 800);
        panels.m_listPages = new GameObject[3];
        // The help pages are named HelpPage1 to HelpPage3 and are kept in that order.
        for (int i = 0; i < 3; i++) panels.m_listPages[i] = Node("HelpPage" + (i + 1), panels.m_panelHelp);
        panels.m_panelShare = menu.m_panelShare = Node("SharePanel", canvas);
        panels.m_btnSharePanelBackToMenu = Btn("BtnShareBack", panels.m_panelShare, 0, 800);

        // Each AR scene builds its own ConfirmDlg on its canvas.
        Dialog(canvas);
        GameObject loading = Node("Downloading", canvas, 540, 960);
        J_DownLoadingUICtrl progress = loading.AddComponent<J_DownLoadingUICtrl>();
        progress.img_DownloadingCircle = Node("Circle", loading).AddComponent<Image>();
        progress.txt_Progress = Txt("TxtProgress", loading, "");
        progress.m_btnCancleUpload = Btn("BtnCancelUpload", loading, 0, -100);
        GameObject tips = Node("Tips", canvas, 540, 400);
        Tips tip = tips.AddComponent<Tips>();
        tip.m_TipPanel = Node("TipPanel", tips);
        tip.m_TipText = Txt("TxtTip", tip.m_TipPanel, "");
        Node("GravityIcon", canvas, 100, 150).AddComponent<J_GravityFeelRotate>();
        // The UI component is returned so BuildAr can fill in the camera and the fields that
        // depend on the scene.
        return ui;
    }
}
