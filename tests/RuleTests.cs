/*
 * Drives the app's JSON and version helpers, action parser, Lua bridge, gesture, dialog, download
 * and scene helpers through the AppTest harness. Each Fact feeds real code with Do commands
 * (waits, touches, drags, clicks) or direct calls, then reads the results back from Lua globals,
 * scene objects or the Output log. Many tests load MainScene and wait briefly before using
 * singletons such as ConfirmDlg.instance, J_DownLoadingUICtrl.Inst and
 * MyImageTargetBehaviour.instance. Shared state sits in statics such as
 * ConfigManager.localVersion, MyImageTargetBehaviour.targetInfo and the gesture properties, so
 * tests set the static values they assert on.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : AppTest
{
    /// <summary>
    /// Shortcut to the gesture recognizer's current state, read after each touch sequence ends.
    /// </summary>
    static J_FingureGestureControl.FingureState State { get { return J_FingureGestureControl.m_myFingureProp.m_FingureState; } }

    /// <summary>Writes a Lua file in the downloaded line format and opens MainScene with its Lua state.</summary>
    static void MainWithLua(int id, string source)
    {
        Player.LoadScene("MainScene");
        Do("wait 0.1");
        Directory.CreateDirectory(GlobalVariables.getLuaPath());
        // Each source line is encrypted on its own and the results are joined, which is the
        // per-line form that Decrypt reads back. The name is the ID plus .lua, which is how
        // ObjectData.ID 900 and doLuaFuncByFile("901.lua") find the script.
        File.WriteAllText(GlobalVariables.getLuaPath() + "/" + id + ".lua", ArServer.EncryptLines(source.Split('\n')));
    }

    [Fact]
    public void JsonReadersTreatMissingKeysAsEmptyAndReadBothBooleanForms()
    {
        JsonData json = JsonMapper.ToObject("{\"n\":5,\"f\":1.5,\"t\":true,\"one\":1,\"two\":2}");
        // A null JsonData gives an empty string rather than throwing.
        Assert.Equal("", MyHelper.getJsonStringValue(null, "n"));
        // Missing keys yield defaults, 0 here and false for the bool reader below.
        Assert.Equal(0, MyHelper.getJsonIntValue(json, "missing"));
        Assert.Equal(1.5f, MyHelper.getJsonFloatValue(json, "f"));
        Assert.True(MyHelper.getJsonBoolValue(json, "t"));
        Assert.False(MyHelper.getJsonBoolValue(json, "missing"));
        // The plain bool reader throws FormatException on a number, so integer flags need the Ex
        // variant, which maps 1 to true and 2 to false.
        Assert.Throws<System.FormatException>(() => MyHelper.getJsonBoolValue(json, "one"));
        Assert.True(MyHelper.getJsonBoolValueEx(json, "one"));
        Assert.False(MyHelper.getJsonBoolValueEx(json, "two"));
    }

    [Fact]
    public void VersionFileIsReadBackAndADuplicateSubidKeepsTheFirst()
    {
        ConfigManager.localVersion[101] = new ConfigManager.stVersion(2, 3);
        ConfigManager.localVersion[102] = new ConfigManager.stVersion(1, 0);
        // saveVersion writes the static dictionary out, and loadVersion refills it after Clear
        // with keys back in order 101, 102 and luaVersion taken from the second constructor
        // argument (3).
        ConfigManager.saveVersion();
        ConfigManager.localVersion.Clear();
        ConfigManager.loadVersion();
        Assert.Equal(new[] { 101, 102 }, ConfigManager.localVersion.Keys.ToArray());
        Assert.Equal(3, ConfigManager.localVersion[101].luaVersion);
        Dictionary<int, ConfigManager.stVersion> versions = new Dictionary<int, ConfigManager.stVersion>();
        // Subid 1 appears with resVersion 1 and then 2; parseVersion keeps the first, so
        // versions[1] is 1, while subid 2 is added with 4.
        MyHelper.parseVersion(JsonMapper.ToObject("{\"versions\":[{\"subid\":1,\"resVersion\":1},{\"subid\":1,\"resVersion\":2},{\"subid\":2,\"resVersion\":4}]}"), ref versions);
        Assert.Equal(1, versions[1].resVersion);
        Assert.Equal(4, versions[2].resVersion);
    }

    [Fact]
    public void ActionListParsingKeepsTheListOnEmptyTextAndClearsItOnBadJson()
    {
        Player.LoadScene("MainScene");
        ActionParse actions = new GameObject("Box").AddComponent<ActionParse>();
        // A jump with subtype "To" leaves both the action and value types at ttUnKown, while delay
        // maps to ttDealy and anistate to ttAni.
        actions.parseJson("{\"Actions\":[{\"items\":[{\"type\":\"jump\",\"subtype\":\"To\"},{\"type\":\"delay\",\"time\":1},{\"type\":\"anistate\"}]}]}");
        Assert.Equal(ActionParse.TActionType.ttUnKown, actions.m_Actions[0].actions[0].actionType);
        Assert.Equal(ActionParse.TValueType.ttUnKown, actions.m_Actions[0].actions[0].valueType);
        Assert.Equal(ActionParse.TActionType.ttDealy, actions.m_Actions[0].actions[1].actionType);
        Assert.Equal(ActionParse.TActionType.ttAni, actions.m_Actions[0].actions[2].actionType);
        // Empty text is ignored and the one parsed group stays.
        actions.parseJson("");
        Assert.Single(actions.m_Actions);
        // Malformed JSON clears the list and logs the object name followed directly by action_text
        // and the raw text.
        actions.parseJson("{bad");
        Assert.Empty(actions.m_Actions);
        Assert.Contains("Boxaction_text = {bad", Output);
    }

    [Fact]
    public void ActionRunAdvancesAcrossGroupsAndStopsAtAnEmptyGroup()
    {
        Player.LoadScene("MainScene");
        GameObject box = new GameObject("Box");
        // Each move-by step shifts x by 1 over 0.1 s; groups of two steps and then one step run in
        // turn, so the box ends at x = 3.
        string step = "{\"type\":\"move\",\"subtype\":\"by\",\"x\":1,\"time\":0.1}";
        box.AddComponent<ActionParse>().doAction("{\"Actions\":[{\"items\":[" + step + "," + step + "]},{\"items\":[" + step + "]}]}");
        Do("wait 1");
        Near(new Vector3(3, 0, 0), box.transform.position);
        // From x = 3 the first group adds 1, then the empty second group ends the run, so the
        // third group's step never applies and x ends at 4.
        box.GetComponent<ActionParse>().doAction("{\"Actions\":[{\"items\":[" + step + "]},{\"items\":[]},{\"items\":[" + step + "]}]}");
        Do("wait 1");
        Near(new Vector3(4, 0, 0), box.transform.position);
        // An anistate, a jump without subtype and a move without subtype are passed over without
        // moving the box, so only the last step moves it from 4 to 5, and nothing about
        // m_SubActionIndex is logged.
        string passOver = "{\"type\":\"anistate\",\"anistate\":\"walk\"},{\"type\":\"jump\"},{\"type\":\"move\",\"x\":5},";
        box.GetComponent<ActionParse>().doAction("{\"Actions\":[{\"items\":[" + passOver + step + "]}]}");
        Do("wait 1");
        Near(new Vector3(5, 0, 0), box.transform.position);
        Assert.DoesNotContain("m_SubActionIndex", Output);
    }

    [Fact]
    public void BeforeHookVetoesTheStepAndAFunctionWithoutResultIsNotCalledAgain()
    {
        // update_before returns false until Probe.allow is set, so update_after cannot run;
        // lateUpdate_before counts its calls and returns no value.
        MainWithLua(900, "Probe = {}\nfunction Probe.update_before(go) return Probe.allow == true end\n" +
            "function Probe.update_after(go) Probe.after = (Probe.after or 0) + 1 return true end\n" +
            "function Probe.lateUpdate_before(go) Probe.late = (Probe.late or 0) + 1 end");
        GameObject probe = new GameObject("Probe");
        ObjectData data = probe.AddComponent<ObjectData>();
        data.ID = 900;
        data.ActiveLua = true;
        probe.AddComponent<BasicBehaviour>();
        Do("wait 0.2");
        // After several frames update_after has still not run, and lateUpdate_before ran exactly
        // once, so a hook that returns nothing is not called again.
        Assert.Null(Lua("Probe.after"));
        Assert.Equal(1L, Lua("Probe.late"));
        Lua("(function() Probe.allow = true end)()");
        Do("wait 0.2");
        // Once allowed, update_after runs while the late counter stays at 1.
        Assert.NotNull(Lua("Probe.after"));
        Assert.Equal(1L, Lua("Probe.late"));
    }

    [Fact]
    public void LuaScriptsRunOnceUntilRemovedAndMissingOnesGiveNull()
    {
        // The chunk counts its own loads in the global Loads, so f reports how often the file has
        // been executed.
        MainWithLua(901, "Loads = (Loads or 0) + 1\nM901 = {}\nfunction M901.f() return Loads end");
        Assert.Equal(1L, LuaManager.instance.doLuaFuncByFile("901.lua", "M901", "f", true)[0]);
        // The second call reuses the loaded script, so Loads stays 1.
        Assert.Equal(1L, LuaManager.instance.doLuaFuncByFile("901.lua", "M901", "f", true)[0]);
        LuaManager.instance.removeScript("901.lua");
        // removeScript makes the next call load the file again, raising Loads to 2.
        Assert.Equal(2L, LuaManager.instance.doLuaFuncByFile("901.lua", "M901", "f", true)[0]);
        // An unknown function and a missing file both return null instead of a result array.
        Assert.Null(LuaManager.instance.doLuaFuncByFile("901.lua", "M901", "missing", true));
        Assert.Null(LuaManager.instance.doLuaFuncByFile("902.lua", "M902", "f", true));
        // After doDestroy, instance yields a fresh Lua state where Loads starts again at 1, and
        // that state persists across the next frame.
        LuaManager.doDestroy();
        Assert.Equal(1L, LuaManager.instance.doLuaFuncByFile("901.lua", "M901", "f", true)[0]);
        Do("wait 0.1");
        Assert.Equal(1L, LuaManager.instance.doLuaFuncByFile("901.lua", "M901", "f", true)[0]);
    }

    [Fact]
    public void GestureThresholdsSeparateTapsSlidesAndPinches()
    {
        Player.LoadScene("MainScene");
        // A 0.4 s press without movement leaves the state at none after release.
        Do("wait 0.1", "touch 500 960", "wait 0.4", "up");
        Assert.Equal(J_FingureGestureControl.FingureState.none, State);
        // A 9 px drag also ends at none.
        Do("wait 0.6", "touch 500 960", "drag 509 960", "up");
        Assert.Equal(J_FingureGestureControl.FingureState.none, State);
        // A 110 px slide still ends at none, while the 131 px slide below gives SingleLongSlide,
        // so the long-slide threshold lies between those distances.
        Do("wait 0.6", "touch 500 960", "drag 560 960", "drag 610 960", "up");
        Assert.Equal(J_FingureGestureControl.FingureState.none, State);
        Do("wait 0.6", "touch 500 960", "drag 560 960", "drag 631 960", "up");
        Assert.Equal(J_FingureGestureControl.FingureState.SingleLongSlide, State);
        // Fingers start 100 px apart. Changes of 0 and +5 px report 0, while +25 (105 to 130) and
        // -30 (130 to 100) report 19 and -24, each 6 smaller in size.
        Do("touch2 500 960 600 960", "drag2 501 960 601 960");
        Assert.Equal(0f, J_FingureGestureControl.m_myFingureProp.m_DoubleScaleDelay);
        Do("drag2 499 960 604 960");
        Assert.Equal(0f, J_FingureGestureControl.m_myFingureProp.m_DoubleScaleDelay);
        Do("drag2 490 960 620 960");
        Assert.Equal(19f, J_FingureGestureControl.m_myFingureProp.m_DoubleScaleDelay);
        Do("drag2 500 960 600 960");
        Assert.Equal(-24f, J_FingureGestureControl.m_myFingureProp.m_DoubleScaleDelay);
    }

    [Fact]
    public void PinchingKeepsTheModelScaleBetweenATenthAndSix()
    {
        ShowTarget();
        Transform content = Go("Content").transform;
        // Fingers start 2000 px apart; 200 steps of 8 px bring them to 400 apart, pushing the
        // scale down to its floor of 0.1.
        Do("touch2 540 960 2540 960");
        for (int i = 1; i <= 200; i++) Do("drag2 540 960 " + (2540 - 8 * i) + " 960");
        Assert.InRange(content.localScale.x, 0.1f, 0.1001f);
        // Widening from 400 to 3600 px apart drives the scale up to its ceiling of 6.
        for (int i = 1; i <= 400; i++) Do("drag2 540 960 " + (940 + 8 * i) + " 960");
        Assert.InRange(content.localScale.x, 5.99f, 6f);
    }

    [Fact]
    public void ProgressOverlayRoundsUpAndHidesAtAHundred()
    {
        Player.LoadScene("MainScene");
        Do("wait 0.1");
        // A value of 0.001 is shown as 1%, rounded up rather than down.
        J_DownLoadingUICtrl.Inst.SetDownloadingProgress(0.001f);
        Do("wait 0.02");
        Assert.Equal("1%", Get<Text>("TxtProgress").text);
        // The string overload shows its text unchanged in place of a percentage.
        J_DownLoadingUICtrl.Inst.SetDownloadingProgress("上传中");
        Do("wait 0.02");
        Assert.Equal("上传中", Get<Text>("TxtProgress").text);
        // 99.1 of 100 rounds up to 100, which hides the overlay; the menu flag is still set right
        // after the call and is only cleared after the next frames, when Downloading is inactive.
        J_DownLoadingUICtrl.Inst.SetDownloadingProgress(99.1f, 100f);
        Assert.True(GameManager.m_isMenuPanelOn);
        Do("wait 0.02");
        Assert.False(Go("Downloading").activeSelf);
        Assert.False(GameManager.m_isMenuPanelOn);
    }

    [Fact]
    public void ConfirmDialogLaysOutItsButtonsAndHidesBeforeTheCallback()
    {
        Player.LoadScene("MainScene");
        Do("wait 0.1");
        bool hiddenInCallback = false;
        ConfirmDlg.ButtonType clicked = ConfirmDlg.ButtonType.btOK;
        // With both buttons shown, OK sits at x = 50 and Cancel at x = -50. The callback records
        // whether the dialog was already hidden when it fired.
        ConfirmDlg.instance.Show("?", true, true, t => { clicked = t; hiddenInCallback = !Go("ConfirmDlg").activeSelf; });
        Assert.Equal(new Vector3(50, -40, 0), Go("BtnDialogOK").transform.localPosition);
        Assert.Equal(new Vector3(-50, -40, 0), Go("BtnDialogCancel").transform.localPosition);
        Do("click BtnDialogCancel");
        Assert.Equal(ConfirmDlg.ButtonType.btCancel, clicked);
        Assert.True(hiddenInCallback);
        // With only Cancel shown, OK is deactivated and Cancel moves to the centre, x = 0.
        ConfirmDlg.instance.Show("!", false, true);
        Assert.False(Go("BtnDialogOK").activeSelf);
        Assert.Equal(new Vector3(0, -40, 0), Go("BtnDialogCancel").transform.localPosition);
    }

    [Fact]
    public void TargetInfoDownloadsOnlyMissingOrNewerFiles()
    {
        Player.LoadScene("MainScene");
        Do("wait 0.1");
        // A local bundle for sub 101 already exists with recorded version 1, so VERSION 1 loads it
        // into Content without setting m_IsNew, while VERSION 2 is newer and sets it.
        string local = GlobalVariables.getLocalPath(9, 9, 101);
        Directory.CreateDirectory(local);
        File.WriteAllText(local + "/101.assetbundle", "GameObject Box");
        ConfigManager.localVersion[101] = new ConfigManager.stVersion(1, 0);
        string json = "{\"result\":true,\"error\":0,\"target\":{\"TARGETID\":9,\"PROJECTID\":9,\"Gestures\":[],\"SUBS\":[" +
            "{\"SUBID\":101,\"TYPE\":1,\"EXT\":\"lzma\",\"SCALEX\":1,\"SCALEY\":1,\"SCALEZ\":1,\"VERSION\":#}]}}";
        MyImageTargetBehaviour.instance.setTargetInfo(JsonMapper.ToObject(json.Replace("#", "1")));
        Assert.False(MyImageTargetBehaviour.m_IsNew);
        Assert.Equal("Box(Clone)", Go("Content").transform.GetChild(0).name);
        MyImageTargetBehaviour.instance.setTargetInfo(JsonMapper.ToObject(json.Replace("#", "2")));
        Assert.True(MyImageTargetBehaviour.m_IsNew);
    }

    [Fact]
    public void OptionsReadTheirOwnFlagOfTheTarget()
    {
        // Only rec is set, so otRec reads true and the other options read false.
        MyImageTargetBehaviour.targetInfo = new MyImageTargetBehaviour.TargetInfo { rec = true };
        Assert.True(GlobalVariables.checkOption(GlobalDefine.optionType.otRec));
        Assert.False(GlobalVariables.checkOption(GlobalDefine.optionType.otCutImage));
        Assert.False(GlobalVariables.checkOption(GlobalDefine.optionType.otGyro));
        MyImageTargetBehaviour.targetInfo.Gestures = new Dictionary<int, MyImageTargetBehaviour.GestureInfo> {
            { 1, new MyImageTargetBehaviour.GestureInfo(1, 10, "{\"move\":1,\"turn\":1}") } };
        Dictionary<string, bool> found = new Dictionary<string, bool>();
        // For the gesture entry with move and turn flags, CheckOption on SingleTap returns objMove
        // and marks both names as found.
        Assert.Equal(J_ModelControl._ModelEffectID.objMove, MyImageTargetBehaviour.targetInfo.CheckOption(J_FingureGestureControl.FingureState.SingleTap, ref found, "move", "turn"));
        Assert.True(found["move"] && found["turn"]);
    }

    [Fact]
    public void ErrorTextsCoverTheServersCodesAndNothingElse()
    {
        // Codes index Errors; 0 and 2 map to their own texts, and the array length or a negative
        // code fall back to the same default text.
        Assert.Equal("服务器无应答", GlobalDefine.getErrorInfo(0));
        Assert.Equal("密码错误", GlobalDefine.getErrorInfo(2));
        Assert.Equal("未知错误", GlobalDefine.getErrorInfo(GlobalDefine.Errors.Length));
        Assert.Equal("未知错误", GlobalDefine.getErrorInfo(-1));
    }

    [Fact]
    public void LuaFileLinesDecryptOneByOneAndBlankLinesAreSkipped()
    {
        // A whitespace-only line is inserted between the encrypted lines and skipped. With true
        // each decrypted line gets a trailing newline; with false the lines are joined with
        // nothing between them.
        List<string> lines = ArServer.EncryptLines(new[] { "a = 1", "-- 注释" }).Split('\n').ToList();
        lines.Insert(1, "  ");
        Assert.Equal("a = 1\n-- 注释\n", GlobalVariables.cry.Decrypt(lines, true));
        Assert.Equal("a = 1-- 注释", GlobalVariables.cry.Decrypt(lines, false));
    }

    [Fact]
    public void DownloadsUnpackBundlesAndReportFailures()
    {
        Player.LoadScene("MainScene");
        Do("wait 0.1");
        Dictionary<string, bool> reported = new Dictionary<string, bool>();
        // The callback and the polling loop below share reported, so each access takes a lock on
        // it.
        DownloadHelperEx.instance.onDownLoadSuccess = (name, ok) => { lock (reported) reported[name] = ok; };
        DownloadHelperEx.instance.downLoad(new Dictionary<string, string> {
            { "ARServer/upload/1/1/101/101.lzma", Data + "/d/101.lzma" },
            { "ARServer/upload/1/1/101/missing.mp3", Data + "/d/missing.mp3" } });
        // Until polls for up to 5 s until both files are reported.
        Assert.True(Until(() => { lock (reported) return reported.Count == 2; }, 5));
        Assert.True(reported["101.lzma"]);
        Assert.False(reported["missing.mp3"]);
        // The lzma download is unpacked to 101.assetbundle beside it and the archive is deleted,
        // while the missing mp3 reports false.
        Assert.Equal("GameObject Car Animator\n", File.ReadAllText(Data + "/d/101.assetbundle"));
        Assert.False(File.Exists(Data + "/d/101.lzma"));
    }

    [Fact]
    public void SceneHelpersFlipHideMeasureAndLoadBundles()
    {
        Player.LoadScene("MainScene");
        GameObject parent = new GameObject("Parent");
        GameObject child = new GameObject("Child");
        child.transform.parent = parent.transform;
        child.AddComponent<Renderer>();
        child.SetActive(false);
        // setFlip sets the scale to -1 on all axes; showRender reaches the inactive child's
        // renderer, and showChild reactivates the child.
        MyHelper.setFlip(parent);
        Assert.Equal(-Vector3.one, parent.transform.localScale);
        MyHelper.showRender(parent, false);
        Assert.False(child.GetComponent<Renderer>().enabled);
        MyHelper.showChild(parent, true);
        Assert.True(child.activeSelf);
        int hour, min, sec;
        // 3725 s is 1 h 2 min 5 s; fixString pads single digits to two.
        MyHelper.getDateTimeBySecond(3725, out hour, out min, out sec);
        Assert.Equal(new[] { 1, 2, 5 }, new[] { hour, min, sec });
        Assert.Equal("07", MyHelper.fixString(7));
        Camera camera = new GameObject("Cam").AddComponent<Camera>();
        // At distance 10 the default 60° vertical field gives a half-height of tan 30° × 10 =
        // 5.7735, scaled by 1080/1920 for the half-width; corners[0] is top-left and corners[3] is
        // bottom-right.
        Vector3[] corners = MyHelper.GetCorners(camera, 10);
        Near(new Vector3(-5.7735f * 1080 / 1920, 5.7735f, 10), corners[0]);
        Near(new Vector3(5.7735f * 1080 / 1920, -5.7735f, 10), corners[3]);
        File.WriteAllText(Data + "/clip.assetbundle", "AudioClip Song");
        // The bundle loaders return the named asset, and both give null for a missing or
        // unreadable bundle.
        Assert.Equal("Song", MyHelper.Instance.loadResFromBundle(Data + "/clip.assetbundle").name);
        Assert.Null(MyHelper.Instance.createGameObjectByBundle(Data + "/none.assetbundle"));
        File.WriteAllText(Data + "/broken.assetbundle", "garbage");
        Assert.Null(MyHelper.Instance.createGameObjectByBundle(Data + "/broken.assetbundle"));
        Assert.Null(MyHelper.Instance.loadResFromBundle(Data + "/broken.assetbundle"));
        MyHelper.unLoadAssetBundles();
        System.DateTime time = new System.DateTime(2026, 12, 16, 13, 0, 0);
        // ConvertDateTimeInt and ConvertIntDatetime round-trip a time with whole seconds.
        Assert.Equal(time, MyHelper.ConvertIntDatetime(MyHelper.ConvertDateTimeInt(time)));
        camera.transform.parent = new GameObject("Rig").transform;
        GameObject video = new GameObject("Video");
        video.AddComponent<Renderer>();
        video.transform.localScale = new Vector3(2, 1, 1);
        // After setVideoToCamera, the view width measured at a distance equal to the rig's local y
        // is 4, twice the video's x scale of 2, to three decimal places.
        MyHelper.Instance.setVideoToCamera(camera, video.AddComponent<VideoPlaybackBehaviour>());
        corners = MyHelper.GetCorners(camera, camera.transform.parent.localPosition.y);
        Assert.Equal(2 * 2f, corners[1].x - corners[0].x, 3);
    }
}
