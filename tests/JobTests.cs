/*
 * End-to-end tests of the app's jobs, each starting from the fresh launch that AppTest's
 * constructor performs. A test drives the app through host commands sent by Do (click, press,
 * touch, drag, track, see, wait, page and the like), runs frames with Until where work spreads
 * over time, and then checks scene names, objects found by name, files under the test's Data
 * folder, captured console output or values read from the scene's Lua state. The tests share
 * static app state, so they rely on AppTest resetting it and on test parallelization being off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>One test a job of the app (and one for each error path its code checks for).</summary>
public class JobTests : AppTest
{
    /// <summary>
    /// Looked up by name on each use because loading a scene replaces its objects, so a Transform
    /// kept from an earlier scene would be stale.
    /// </summary>
    static Transform Content { get { return Go("Content").transform; } }

    // Log in
    [Fact]
    public void LoginStoresTheUserAndOpensTheSelection()
    {
        Assert.True(Until(() => Application.loadedLevelName == "ArSelectionScene", 10));
        Assert.Equal(7, GlobalVariables.UserId);
    }

    [Fact]
    public void RefusedLoginShowsTheServersErrorAndOkQuits()
    {
        // Changed after Host.Start but before any frame runs, so the login that the following
        // frames carry out uses this password.
        ConfigManager.config.default_pass = "wrong";
        Assert.True(Until(() => Go("ConfirmDlg").activeSelf));
        Assert.Equal("密码错误", Get<Text>("ConfirmText").text);
        Do("click BtnDialogOK");
        Assert.True(Player.quitRequested);
    }

    [Fact]
    public void WithoutAConfiguredUserLoginEndsInTheTimeoutDialog()
    {
        // With no user, the test expects the timeout dialog and no scene change, so the app stays
        // in LoadingScene.
        ConfigManager.config.default_user = "";
        Assert.True(Until(() => Go("ConfirmDlg").activeSelf, 10));
        Assert.Equal("连接超时,请确认网络环境", Get<Text>("ConfirmText").text);
        Assert.Equal("LoadingScene", Application.loadedLevelName);
    }

    // Choose a way in
    [Fact]
    public void SelectionButtonsOpenTheirScenes()
    {
        // Loads the scene directly, skipping login; the short wait lets the scene start up before
        // its button is clicked.
        Player.LoadScene("ArSelectionScene");
        Do("wait 0.1", "click BtnArScan");
        Assert.Equal("MainScene", Application.loadedLevelName);
        // The first click left the selection scene, so it is loaded again before the second button
        // is tried.
        Player.LoadScene("ArSelectionScene");
        Do("wait 0.1", "click BtnDiscover");
        Assert.Equal("ResourceScene", Application.loadedLevelName);
    }

    [Fact]
    public void PressingShowsTheHighlightAndHoldingFiveSecondsTogglesLogging()
    {
        Player.LoadScene("ArSelectionScene");
        // A press sends only pointer down, so the highlight can be checked while the button is
        // still held.
        Do("wait 0.1", "press BtnDiscover");
        GameObject highlight = Go("BtnDiscover").transform.GetChild(0).gameObject;
        Assert.True(highlight.activeSelf);
        // AppTest resets MyHelper.showLog to false, so a five-second hold followed by a release
        // must turn it on.
        Do("wait 5", "release BtnDiscover");
        Assert.False(highlight.activeSelf);
        Assert.True(MyHelper.showLog);
    }

    // Recognise a picture and show its content
    [Fact]
    public void RecognisedPictureDownloadsAndShowsItsContent()
    {
        ShowTarget();
        // Lists the Content children in order: the downloaded model's clone first, then the audio
        // and video items.
        string[] children = Enumerable.Range(0, Content.childCount).Select(i => Content.GetChild(i).name).ToArray();
        Assert.Equal(new[] { "Car(Clone)", "Audio_102", "Video_103" }, children);
        // The unpacked bundle for sub-target 101 must remain under persistent/data/upload/1/1/101
        // while its .lzma download is gone.
        string local = Path.Combine(Data, "persistent/data/upload/1/1/101/");
        Assert.True(File.Exists(local + "101.assetbundle"));
        Assert.False(File.Exists(local + "101.lzma"));
        Assert.False(MyImageTargetBehaviour.targetInfo.subTargets.ContainsKey(105));
        // version.txt must now record sub-target 101 so that a later visit can treat the content
        // as cached.
        Assert.Contains("\"subid\":101", File.ReadAllText(Path.Combine(Data, "persistent/version.txt")));
        // The OpenURL stub only logs, and AppTest redirects the console into Output, so the opened
        // link is read from there.
        Assert.Contains("Application.OpenURL http://www.example.com", Output);
        Assert.True(Until(() => Get<AudioSource>("Audio_102").isPlaying, 2));
        Assert.Equal(GlobalDefine.trackState.tsParsed, GlobalVariables.currState);
        // One more short wait lets the UI catch up before the quit button and the identifier are
        // checked.
        Do("wait 0.1");
        Assert.True(Go("BtnQuitModel").activeSelf);
        Assert.False(Go("Identifier").activeSelf);
    }

    [Fact]
    public void LostTargetKeepsNewContentButClearsCachedContent()
    {
        ShowTarget();
        // First loss of a newly downloaded target: its three children must stay.
        Do("track NOT_FOUND");
        Assert.Equal(3, Content.childCount);
        // Tracking resumes, then quitting the model empties Content.
        Do("track TRACKED", "click BtnQuitModel");
        Assert.Equal(0, Content.childCount);
        // Seeing the same target again finds its content already stored, so m_IsNew must be false
        // this time.
        Do("see 1");
        Assert.True(Until(() => GameManager.m_isModelExist));
        Assert.False(MyImageTargetBehaviour.m_IsNew);
        // For content that is not new, losing the target removes the children and clears
        // m_isModelExist.
        Do("track NOT_FOUND");
        Assert.Equal(0, Content.childCount);
        Assert.False(GameManager.m_isModelExist);
    }

    // Play a content's action list
    [Fact]
    public void ActionListPlaysGroupsInOrderAndStops()
    {
        ShowTarget();
        // The content script sets Car.actionsDone once its action list has finished; until then
        // the Lua helper returns null.
        Assert.True(Until(() => Lua("Car.actionsDone") != null, 5));
        Transform car = Go("Car(Clone)").transform;
        // End state of the action groups: moved to (0,10,0), turned to 90 degrees yaw, scaled by 2
        // and the animator's walk flag set.
        Near(new Vector3(0, 10, 0), car.position);
        Assert.Equal(90f, car.eulerAngles.y, 2);
        Near(new Vector3(2, 2, 2), car.localScale);
        Assert.True(car.GetComponent<Animator>().bools["walk"]);
        // No iTween components may be left on the car once the list has stopped.
        Assert.Empty(car.GetComponents<iTween>());
    }

    // Run content scripts
    [Fact]
    public void ContentScriptHooksReachLuaAndBeforeHooksVeto()
    {
        ShowTarget();
        Assert.True(Until(() => Lua("Car.actionsDone") != null, 5));
        Assert.NotNull(Lua("Car.frames"));
        GameObject car = Go("Car(Clone)");
        // A tap at the centre reaches the script, which flips the y scale from the action list's 2
        // to -2.
        Do("touch 540 960", "up");
        Assert.Equal(-2f, car.transform.localScale.y);
        Do("track TRACKED");
        // Lua numbers come back as long, so 3 is compared as 3L.
        Assert.Equal(3L, Lua("Car.trackState"));
        // Sends a frame event straight to the car, skipping the animator.
        car.SendMessage("doFrameEvent", "12:walk");
        Assert.Equal(true, Lua("Car.frameEvent"));
        // With the menu open, the script's update counter must stop: it is read after 0.1 s and
        // must be unchanged after another 0.2 s.
        Do("click BtnMenu", "wait 0.1");
        long updates = (long)Lua("Car.updates");
        Do("wait 0.2");
        Assert.Equal(updates, (long)Lua("Car.updates"));
        // After the scripts are cleared, the Car global is gone, so the probe returns nil, which
        // the helper gives as null.
        LuaManager.instance.clearScript();
        Assert.Null(Lua("Car"));
    }

    // Read gestures
    [Fact]
    public void GesturesAreReadFromTouches()
    {
        Player.LoadScene("MainScene");
        // The test expects this touch to be classed as UpSide.
        Do("wait 0.1", "touch 540 1800");
        Assert.Equal(J_FingureGestureControl.JMouseClickPos.UpSide, J_FingureGestureControl.m_myMouseClickPos);
        Do("up");
        Assert.Equal(J_FingureGestureControl.FingureState.SingleTap, J_FingureGestureControl.m_myFingureProp.m_FingureState);
        // A second touch soon after the first tap is expected to turn the tap into a quick double
        // click.
        Do("touch 540 960");
        Assert.Equal(J_FingureGestureControl.FingureState.QuickDoubleClick, J_FingureGestureControl.m_myFingureProp.m_FingureState);
        // The 0.6 s wait ends the double-click window, so this touch starts fresh; its first drag
        // moves 20 pixels and must count as a plain move.
        Do("up", "wait 0.6", "touch 500 960", "drag 520 960");
        Assert.Equal(J_FingureGestureControl.FingureState.SingleMove, J_FingureGestureControl.m_myFingureProp.m_FingureState);
        // A jump of 80 pixels in one step must count as a fast move.
        Do("drag 600 960");
        Assert.Equal(J_FingureGestureControl.FingureState.SingleFastMove, J_FingureGestureControl.m_myFingureProp.m_FingureState);
        // A further 100 pixels followed by a release must end as a long slide.
        Do("drag 700 960", "up");
        Assert.Equal(J_FingureGestureControl.FingureState.SingleLongSlide, J_FingureGestureControl.m_myFingureProp.m_FingureState);
        // The fingers start 80 pixels apart and end 120 apart, so the pinch distance grows and the
        // scale delay is expected to be positive.
        Do("touch2 500 960 580 960", "drag2 480 960 600 960");
        Assert.Equal(J_FingureGestureControl.FingureState.IsDoubleMotion, J_FingureGestureControl.m_myFingureProp.m_FingureState);
        Assert.True(J_FingureGestureControl.m_myFingureProp.m_DoubleScaleDelay > 0);
        // Both fingers move by the same (20,10), from (480,960) and (600,960) to (500,970) and
        // (620,970), so the double-move delay must be exactly (20,10).
        Do("drag2 500 970 620 970");
        Assert.Equal(new Vector2(20, 10), (Vector2)J_FingureGestureControl._GetDoubleMoveDelay());
    }

    // Handle the model
    [Fact]
    public void PinchScalesTwoFingersTurnAndTapPausesVideo()
    {
        ShowTarget();
        Do("touch2 500 960 580 960");
        // Step i places the fingers at 500-10i and 580+10i, so each step widens the gap by 20:
        // from 80 pixels to 280 after ten steps.
        for (int i = 1; i <= 10; i++) Do("drag2 " + (500 - 10 * i) + " 960 " + (580 + 10 * i) + " 960");
        float scale = Content.localScale.x;
        Assert.InRange(scale, 1.5f, 6f);
        // Keeps the 280-pixel gap but moves both fingers 30 pixels up, which is expected to turn
        // the content instead of scaling it.
        Do("drag2 410 990 690 990");
        Assert.NotEqual(Quaternion.identity, Content.rotation);
        // The 0.6 s wait keeps the following tap from joining the earlier touches as a double
        // click; the tap at the centre must pause the video.
        Do("up", "wait 0.6", "touch 540 960", "up");
        Assert.Equal(VideoPlayerHelper.MediaState.PAUSED, Get<VideoPlaybackBehaviour>("Video_103").CurrentState);
    }

    [Fact]
    public void OneFingerDragMovesTheModelOnlyWhenThePictureIsLost()
    {
        ShowTarget("2");
        // While target 2 is tracked, a one-finger drag must leave the content at the origin.
        Do("touch 540 960", "drag 600 960", "drag 660 960", "up");
        Assert.Equal(Vector3.zero, Content.position);
        // After the switch to extended tracking and a 0.3 s wait, the same drag must move the
        // content.
        Do("track EXTENDED_TRACKED", "wait 0.3", "touch 540 960", "drag 600 960", "drag 660 960", "up");
        Assert.NotEqual(Vector3.zero, Content.position);
    }

    [Fact]
    public void GyroModeTurnsTheCameraAndResetsTheModel()
    {
        ShowTarget();
        Content.localPosition = new Vector3(5, 0, 0);
        GameManager.Inst.EnableGyro(true);
        // The quaternion (0, 0, 0.7071068, 0.7071068) is a quarter turn about z; gyro mode must
        // reset the content's local position to zero.
        Do("gyro 0 0 0.7071068 0.7071068", "wait 0.3");
        Assert.Equal(Vector3.zero, Content.localPosition);
        Assert.NotEqual(Quaternion.Euler(90, 0, 0), Go("ARCamera").transform.localRotation);
    }

    // Take a photo
    [Fact]
    public void PhotoIsTakenWithSoundAndTip()
    {
        Player.LoadScene("MainScene");
        // The photo is written under persistent/DCIM/Camera in the test's Data folder.
        Do("wait 0.1", "click BtnTakePhoto");
        Assert.True(Get<AudioSource>("PhotoSound").isPlaying);
        Assert.Single(Directory.GetFiles(Path.Combine(Data, "persistent/DCIM/Camera")));
        Assert.Equal("照片已保存到本地相册", Get<Text>("TxtTip").text);
        Assert.True(Go("TipPanel").activeSelf);
        // After 2.1 s the tip panel must be hidden again.
        Do("wait 2.1");
        Assert.False(Go("TipPanel").activeSelf);
    }

    [Fact]
    public void PhotoIsRefusedWithATipWhenTheTargetForbidsIt()
    {
        ShowTarget("2");
        Do("click BtnTakePhoto");
        Assert.Equal(MyString.NOT_ALLOW, Get<Text>("TxtTip").text);
        // The refused photo must not even create the camera folder.
        Assert.False(Directory.Exists(Path.Combine(Data, "persistent/DCIM/Camera")));
    }

    // Record, upload and share a video
    [Fact]
    public void RecordedVideoIsUploadedAndItsLinkShared()
    {
        Player.LoadScene("MainScene");
        Do("wait 0.1");
        Player.LoadScene("MainScene");
        // Switches to video mode, in which the photo button starts recording.
        Do("wait 0.1", "click TxtVideoMode");
        Assert.Equal(J_MainUIControl.JPhoneMode.VideoMode, J_MainUIControl.m_phoneMode);
        Do("click BtnTakePhoto");
        // The recording timer starts at 10 seconds and counts down: 00:00:10, then 00:00:09 after
        // 1.1 s.
        Assert.Equal("00:00:10", Get<Text>("TxtVideoTime").text);
        Do("wait 1.1");
        Assert.Equal("00:00:09", Get<Text>("TxtVideoTime").text);
        Do("click BtnStopVideo");
        Assert.True(Go("Downloading").activeSelf);
        // The upload finishes in the background, so this waits until the video page link appears
        // in the output.
        Assert.True(Until(() => Output.Contains("VideoPlayPage.aspx?id="), 5));
        Do("wait 0.5");
        // After a further half second the share line must appear exactly once, so the link is
        // shared a single time.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Output, System.Text.RegularExpressions.Regex.Escape("Share: " + GlobalDefine.shareTitle)));
        Assert.Single(Directory.GetFiles(Path.Combine(Data, "persistent/DCIM/arimage")));
        Do("wait 0.1");
        Assert.False(Go("Downloading").activeSelf);
    }

    [Fact]
    public void CancelledUploadSharesNothing()
    {
        Player.LoadScene("MainScene");
        // Cancelling the upload must close the progress view and share nothing, even after a
        // second's wait.
        Do("wait 0.1", "click TxtVideoMode", "click BtnTakePhoto", "click BtnStopVideo", "click BtnCancelUpload", "wait 1");
        Assert.False(Go("Downloading").activeSelf);
        Assert.DoesNotContain("Share:", Output);
    }

    [Fact]
    public void OfflineUploadShowsTheFailureDialog()
    {
        Player.LoadScene("MainScene");
        // With the network off before recording, the failure dialog must show as soon as recording
        // stops, without any frames being run.
        Do("wait 0.1", "net off", "click TxtVideoMode", "click BtnTakePhoto", "click BtnStopVideo");
        Assert.True(Go("ConfirmDlg").activeSelf);
        Assert.Equal("上传失败，请检查网络", Get<Text>("ConfirmText").text);
    }

    // Camera controls
    [Fact]
    public void FlashAndCameraSwitchDriveTheCamera()
    {
        ShowTarget();
        Do("wait 2", "click BtnFlash");
        Assert.True(CameraDevice.Instance.Torch);
        Do("click BtnFlash");
        Assert.False(CameraDevice.Instance.Torch);
        bool front = GameManager.m_isFrontCamera;
        Do("click BtnCameraChange");
        Assert.Equal(!front, GameManager.m_isFrontCamera);
        Assert.Equal(front ? CameraDevice.CameraDirection.CAMERA_BACK : CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.Direction);
        // The front camera is expected to mirror the content, with a z scale of -1.
        Assert.Equal(-1f, Content.localScale.z);
        Do("click BtnCameraChange");
        Assert.Equal(!front, GameManager.m_isFrontCamera);
    }

    [Fact]
    public void RecenterMovesTheCameraBackToTheContentAndCancelGoesToLevelZero()
    {
        ShowTarget("2");
        Do("track NOT_FOUND");
        Go("ARCamera").transform.position = new Vector3(5, 5, 5);
        Do("click BtnCenter");
        // Recentring after the target is lost must put the camera back at (0,1000,0).
        Near(new Vector3(0, 1000, 0), Go("ARCamera").transform.position);
        // Cancel must return to LoadingScene and clear the target info.
        Do("click BtnCancel");
        Assert.Equal("LoadingScene", Application.loadedLevelName);
        Assert.Null(MyImageTargetBehaviour.targetInfo);
    }

    // Menu
    [Fact]
    public void MenuOpensAndItsPanelsSlideIn()
    {
        Player.LoadScene("MainScene");
        // The menu animates in, so the test waits half a second before checking the mask's full y
        // scale and the hidden bottom bar.
        Do("wait 0.1", "click BtnMenu", "wait 0.5");
        Assert.True(GameManager.m_isMenuPanelOn);
        Assert.Equal(1f, Go("MenuMask").transform.localScale.y);
        Assert.False(Go("BottomUI").activeSelf);
        // The help panel slides in over a second, ending at x = 0.
        Do("click BtnHelp", "wait 1");
        Assert.True(Go("HelpPanel").activeSelf);
        Assert.Equal(0f, Go("HelpPanel").transform.localPosition.x);
        Do("click BtnMenuClose", "wait 0.5");
        Assert.False(Go("MenuPanel").activeSelf);
        Assert.True(Go("BottomUI").activeSelf);
        Assert.False(GameManager.m_isMenuPanelOn);
    }

    [Fact]
    public void ClearCacheAsksThenDeletesTheDataAndRestartsLua()
    {
        ShowTarget();
        LuaManager before = LuaManager.instance;
        // Clearing the cache first asks, with both dialog buttons shown.
        Do("click BtnMenu", "wait 0.5", "click BtnClearCache");
        Assert.True(Go("BtnDialogCancel").activeSelf && Go("BtnDialogOK").activeSelf);
        Do("click BtnDialogOK");
        // Only files are counted, so empty folders left under persistent/data do not fail the
        // check.
        Assert.Empty(Directory.GetFiles(Path.Combine(Data, "persistent/data"), "*", SearchOption.AllDirectories));
        // Confirming must also start a new LuaManager instance.
        Assert.NotSame(before, LuaManager.instance);
    }

    // Other panels
    [Fact]
    public void CompanySiteOpensAndHelpPagesWrap()
    {
        Player.LoadScene("MainScene");
        // The company site opens through OpenURL, which the stub logs.
        Do("wait 0.1", "click BtnMenu", "wait 0.5", "click BtnAbout", "wait 1", "click BtnCompanyWeb");
        Assert.Contains("Application.OpenURL http://www.company-site.example", Output);
        Do("click BtnAboutBack", "wait 1");
        Assert.False(Go("AboutPanel").activeSelf);
        // Dragging right by 150 pixels in steps of 50 from the first help page must wrap around to
        // the third page.
        Do("click BtnHelp", "wait 1", "touch 400 960", "drag 450 960", "drag 500 960", "drag 550 960", "up", "wait 1");
        Assert.Equal(0f, Go("HelpPage3").transform.localPosition.x);
        // Dragging left by the same amount from the third page must wrap back to the first.
        Do("touch 600 960", "drag 550 960", "drag 500 960", "drag 450 960", "up", "wait 1");
        Assert.Equal(0f, Go("HelpPage1").transform.localPosition.x);
    }

    // Choose a theme on the web page
    [Fact]
    public void ThemePageShowsTheChosenResource()
    {
        Player.LoadScene("ResourceScene");
        // The page command acts as a navigation of the web view to this address; showing resource
        // 1 hides the web view and shows Root.
        Do("wait 0.1", "page elnorel://show?id=1");
        Assert.True(Go("Root").activeSelf);
        Assert.False(Get<UniWebView>("WebView").Visible);
        Assert.True(Until(() => Content.childCount == 2));
        Assert.Equal("Plane(Clone)", Content.GetChild(0).name);
        Do("click BtnCancel");
        Assert.False(Go("Root").activeSelf);
        Assert.True(Get<UniWebView>("WebView").Visible);
        // The content is removed a frame after cancelling, so a short wait comes before the count
        // is checked.
        Do("wait 0.1");
        Assert.Equal(0, Content.childCount);
        // The clean address must delete every file under persistent/data.
        Do("page elnorel://clean");
        Assert.Empty(Directory.GetFiles(Path.Combine(Data, "persistent/data"), "*", SearchOption.AllDirectories));
        Do("page elnorel://scan");
        Assert.Equal("MainScene", Application.loadedLevelName);
    }

    // Small screen parts
    [Fact]
    public void SmallPartsFollowThePhone()
    {
        Player.LoadScene("MainScene");
        // Tilting the phone by (1,0,0) must turn the gravity icon 90 degrees about z.
        Do("wait 0.1", "tilt 1 0 0", "wait 1");
        Assert.Equal(90f, Go("GravityIcon").transform.localEulerAngles.z, 1);
        GameObject turned = new GameObject("Turned");
        turned.transform.eulerAngles = new Vector3(0, 30, 0);
        GameObject icon = new GameObject("Icon");
        icon.transform.parent = turned.transform;
        // An icon under a parent turned 30 degrees must keep its local yaw while frames run.
        icon.AddComponent<J_GravityFeelRotate>();
        float yaw = icon.transform.localEulerAngles.y;
        Do("wait 1");
        Assert.Equal(yaw, icon.transform.localEulerAngles.y, 1);
        // The expected field of view is 60 × 853 / 640, about 79.97 degrees.
        Assert.Equal(60f * 853 / 640, Get<Camera>("ARCamera").fieldOfView, 2);
        // A touch is expected to focus once in normal mode and then leave the camera in continuous
        // autofocus.
        Do("touch 540 960");
        Assert.Contains("Vuforia: focus FOCUS_MODE_NORMAL", Output);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.Focus);
    }

    // Helpers
    [Fact]
    public void HelpersPackFilesAndWriteTheLog()
    {
        string plain = Path.Combine(Data, "plain.txt"), packed = Path.Combine(Data, "plain.lzma");
        MyHelper.saveFileEx(plain, new System.Collections.Generic.List<string> { "第一行", "second" });
        MyHelper.CompressFileLZMA(plain, packed);
        // Overwritten with 500 characters, longer than the packed lines, so decompression must
        // replace the whole file rather than write over its start.
        File.WriteAllText(plain, new string('x', 500));
        // Passing true must delete the .lzma file after it is unpacked.
        MyHelper.DecompressFileLZMA(packed, plain, true);
        Assert.Equal(new[] { "第一行", "second" }, MyHelper.readFileEx(plain));
        Assert.False(File.Exists(packed));
        // The new text is shorter than the old, so nothing from the earlier contents may remain.
        MyHelper.writeFile(plain, "short");
        Assert.Equal("short", File.ReadAllText(plain));
        MyHelper.writeLog("hello");
        MyHelper.writeLog("again");
        // The log file is named after today's date in persistent, and each entry is expected to
        // end in ":" followed by the text and a newline.
        string log = File.ReadAllText(Path.Combine(Data, "persistent", DateTime.Now.ToString("yyyyMMdd") + ".log"));
        Assert.EndsWith(":again\n", log);
    }
}
