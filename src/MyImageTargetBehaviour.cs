/*
 * Turns a server JSON description of an image target into a TargetInfo with its sub-targets and
 * finger gestures. It downloads any resource or Lua script whose local copy is missing or older
 * than the server version, then builds the sub-targets under the Content child. setTargetInfo
 * parses the JSON and fills downloadList, the URL map and the two lookup dictionaries. Each
 * finished download reaches downloadSuccess, which records the new version in
 * ConfigManager.localVersion; when downloadList empties, it queues the version save and
 * createAssets on the main thread. Start must have run first, since built objects are parented to
 * and scaled against Content.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class MyImageTargetBehaviour : MonoBehaviour {
    /// <summary>
    /// One content item attached to a target, read from one entry of the SUBS array. subId keys it
    /// in TargetInfo.subTargets and names its files as subId.ext and as subId plus
    /// GlobalDefine.luaExt.
    /// </summary>
    public class SubTargetInfo {
        public int subId;
        public int targetId;
        public int type;
        public string value;
        /// <summary>
        /// Scale, rotation (Euler degrees) and position are applied by setPositon. Scale is divided
        /// by Content's lossy scale there, and position is an offset from this target's world
        /// position.
        /// </summary>
        public float scaleX;
        public float scaleY;
        public float scaleZ;
        public float rotationX;
        public float rotationY;
        public float rotationZ;
        public float posX;
        public float posY;
        public float posZ;
        public string actions;
        /// <summary>
        /// Server versions, compared with the stored ConfigManager.localVersion entry to decide
        /// downloads. A luaVersion above zero also marks the created object as having a Lua script.
        /// </summary>
        public int resVersion;
        public int luaVersion;
        public string ext;
        public int flag;
        /// <summary>
        /// For audio and video sub-targets, flag1 == 1 turns on auto-play and flag2 == 1 turns on
        /// looping.
        /// </summary>
        public int flag1;
        public int flag2;
    };
    //每个目标对应的手势识别状态
    public class GestureInfo
    {
        public GestureInfo(int Finger,int Option,String Extend )
        {
            this.Finger = Finger;
            this.Option = Option;
            this.Extend = Extend;
        }
        /// <summary>
        /// Finger is the finger count and also the dictionary key. CheckOption casts Option to
        /// J_ModelControl._ModelEffectID, and Extend holds a JSON string of per-node switches.
        /// </summary>
        public int Finger;
        public int Option;
        public string Extend;
    }
    /// <summary>
    /// Parsed form of the JSON target object; setTargetInfo replaces the static targetInfo with a
    /// new instance on each call that passes the error check.
    /// </summary>
    public class TargetInfo {
        public int targetId;
        public int projectId;
        public string projectName;
        public string targetName;
        //每个目标的扩展跟踪
        public bool extendTrack;
        //目标位置是否可以移动
        public bool move;
        //目标大小是否可以变化
        public bool scale;
        public bool rotation;
        public bool cutImage;
        public bool rec;
        public bool changeCamera;
        //陀螺仪模式
        public bool gyro;
        public string memo;
        //vuforia图片ID
        public string vuforiaId;
        //module名称
        public string ModuleName;

        /// <summary>
        /// Keyed by subId; a repeated SUBID makes Add throw, and the catch in setTargetInfo logs
        /// it.
        /// </summary>
        public Dictionary<int, SubTargetInfo> subTargets;
        //手势事件,Key为手指数
        public Dictionary<int, GestureInfo> Gestures;

        //Finger:手指数
        //Finders:要查找的节点
        public J_ModelControl._ModelEffectID CheckOption(J_FingureGestureControl.FingureState finger, ref Dictionary<string,bool> result , params string[] finders)
        {
            // With no gesture for this finger count it returns objNone and leaves result
            // untouched. Otherwise result is cleared and refilled with one entry per finder, true
            // only when Extend's JSON gives that name the integer 1. E.g. Extend
            // {"rotate":1,"scale":0} with finders rotate and scale gives rotate=true and
            // scale=false, and the stored Option is returned. A finder named twice makes
            // result.Add throw.
            int key = (int)finger;
            if (!this.Gestures.ContainsKey(key))
            {
                return J_ModelControl._ModelEffectID.objNone;
            }

            int option = Gestures[key].Option;
            string text = Gestures[key].Extend;
            result.Clear();
            var json = JsonMapper.ToObject(text);
            for (int i = 0; i < finders.Length; i++) {
                int value = MyHelper.getJsonIntValue(json, finders[i]);
                result.Add(finders[i], value == 1);
            }
            return (J_ModelControl._ModelEffectID)option;
        }
    }

    private GameObject AudioObject;
    public Light m_Light;
    public delegate void OnDeltaDataEndDelegate();
    public static MyImageTargetBehaviour instance;
    //是不是新的动态
    public static bool m_IsNew = false;
    private GameObject Content;
    /// <summary>
    /// Stored by setTargetInfo and invoked at the end of createAssets, after the objects are built.
    /// </summary>
    private OnDeltaDataEndDelegate OnDeltaDataEnd;
    /// <summary>
    /// Local path of the most recently built video sub-target, set just before its video object is
    /// created.
    /// </summary>
    public static string videoPath;
    public VersionManager vermgr;
    /// <summary>
    /// Asset names (subId.ext or subId plus luaExt) still awaiting a download result; objects are
    /// built once this empties.
    /// </summary>
    private List<string> downloadList = new List<string>();
    /// <summary>
    /// subIds, as strings, whose resource download failed; createAssets builds nothing for them.
    /// Failed Lua downloads are not added.
    /// </summary>
    private List<string> failList = new List<string>();
    /// <summary>
    /// Maps asset names to subIds so downloadSuccess can find the version entry. It holds both the
    /// resource and Lua names of every valid sub-target, not only the queued ones.
    /// </summary>
    private Dictionary<string, int> assetsToTargetId = new Dictionary<string, int>();
    /// <summary>
    /// Server version of each queued asset name, stored into localVersion when its download
    /// succeeds.
    /// </summary>
    private Dictionary<string, int> assetsVersion = new Dictionary<string, int>();
    public static MyImageTargetBehaviour.TargetInfo targetInfo = null;
    void Start()
    {
        instance = this;
        // Content is the parent of every created object, and setPositon divides by its lossy
        // scale.
        Content = transform.FindChild("Content").gameObject;
    }

    public void setTargetInfo(LitJson.JsonData json,OnDeltaDataEndDelegate OnDeltaDataEnd = null)
    { 
        try
        {
            // State from any previous target is cleared so its pending names and failures do not
            // carry over.
            failList.Clear();
            downloadList.Clear();
            // Download URL mapped to local destination path, handed to DownloadHelperEx as one
            // batch.
            Dictionary<string, string> assets = new Dictionary<string, string>();
            int option = MyHelper.getJsonIntValue(json, "option");
            bool result = MyHelper.getJsonBoolValue(json, "result");
            int error = MyHelper.getJsonIntValue(json, "error");
            // The callback is stored before the error check, so a failing response still replaces
            // any earlier callback.
            this.OnDeltaDataEnd = OnDeltaDataEnd;
            // A non-zero error logs the GlobalDefine.Errors message and stops; targetInfo keeps
            // its previous value and nothing is downloaded or built.
            if (error != 0)
            {
                Debug.LogError(GlobalDefine.Errors[error]);
                return;
            }
            targetInfo = new TargetInfo();
            JsonData data = json["target"];
            targetInfo.targetId = MyHelper.getJsonIntValue(data, "TARGETID");
            targetInfo.projectId = MyHelper.getJsonIntValue(data, "PROJECTID");
            targetInfo.projectName = MyHelper.getJsonStringValue(data, "PROJECTNAME");
            targetInfo.targetName = MyHelper.getJsonStringValue(data, "TARGETNAME");
            targetInfo.memo = MyHelper.getJsonStringValue(data, "MEMO");
            targetInfo.vuforiaId = MyHelper.getJsonStringValue(data, "REALID");
            //是否扩展跟踪
            targetInfo.extendTrack = MyHelper.getJsonBoolValueEx(data, "EXTENDTRACK");
            //是否图片可移动
            targetInfo.move = MyHelper.getJsonBoolValueEx(data, "MOVE");
            //是否图片可缩放
            targetInfo.scale = MyHelper.getJsonBoolValueEx(data, "SCALE");
            //是否图片可转动
            targetInfo.rotation = MyHelper.getJsonBoolValueEx(data, "ROTATION");
            targetInfo.cutImage = MyHelper.getJsonBoolValueEx(data, "CUTIMAGE");
            targetInfo.rec = MyHelper.getJsonBoolValueEx(data, "REC");
            //是否使用切换摄像头
            targetInfo.changeCamera = MyHelper.getJsonBoolValueEx(data, "CHANGECAMERA");
            targetInfo.gyro = MyHelper.getJsonBoolValueEx(data, "GYRO");
            targetInfo.ModuleName = MyHelper.getJsonStringValue(data, "ModuleName");
            //集合
            targetInfo.subTargets = new Dictionary<int, MyImageTargetBehaviour.SubTargetInfo>();
            targetInfo.Gestures = new Dictionary<int, MyImageTargetBehaviour.GestureInfo>();
            JsonData subs = data["SUBS"];
            JsonData gesture = data["Gestures"];
            for (int i = 0; i < gesture.Count; i++) {
                int Finger = MyHelper.getJsonIntValue(gesture[i], "FValue");
                int Option = MyHelper.getJsonIntValue(gesture[i], "MValue");
                string Extend = MyHelper.getJsonStringValue(gesture[i], "Extend");
                GestureInfo info = new GestureInfo(Finger,Option,Extend);
                // Gestures are keyed by FValue; two entries with the same FValue make Add throw,
                // ending the call through the catch below.
                targetInfo.Gestures.Add(Finger, info);
            }
            assetsToTargetId.Clear();
            assetsVersion.Clear();
            for (int i = 0; i < subs.Count; i++)
            {
                SubTargetInfo subInfo = new SubTargetInfo();
                subInfo.subId = MyHelper.getJsonIntValue(subs[i], "SUBID");
                subInfo.targetId = MyHelper.getJsonIntValue(subs[i], "TARGETID");
                subInfo.type = MyHelper.getJsonIntValue(subs[i], "TYPE");
                subInfo.value = MyHelper.getJsonStringValue(subs[i], "VALUE");
                //ext
                subInfo.ext = MyHelper.getJsonStringValue(subs[i], "EXT");
                // subId.ext must be a bare file name, since it is appended to local paths and
                // URLs. A sub-target failing this is dropped and never added to subTargets. E.g.
                // subId 12 with ext png gives 12.png and is accepted; ext ../x gives 12../x and is
                // rejected for the slash.
                if (!isPlainFileName(subInfo.subId + "." + subInfo.ext))
                {
                    MyHelper.showLogMsg("invalid ext:" + subInfo.ext);
                    continue;
                }
                subInfo.scaleX = MyHelper.getJsonFloatValue(subs[i], "SCALEX");
                subInfo.scaleY = MyHelper.getJsonFloatValue(subs[i], "SCALEY");
                subInfo.scaleZ = MyHelper.getJsonFloatValue(subs[i], "SCALEZ");
                subInfo.rotationX = MyHelper.getJsonFloatValue(subs[i], "ROTATIONX");
                subInfo.rotationY = MyHelper.getJsonFloatValue(subs[i], "ROTATIONY");
                subInfo.rotationZ = MyHelper.getJsonFloatValue(subs[i], "ROTATIONZ");
                subInfo.posX = MyHelper.getJsonFloatValue(subs[i], "POSX");
                subInfo.posY = MyHelper.getJsonFloatValue(subs[i], "POSY");
                subInfo.posZ = MyHelper.getJsonFloatValue(subs[i], "POSZ");
                subInfo.actions = MyHelper.getJsonStringValue(subs[i], "ACTIONS");
                subInfo.resVersion = MyHelper.getJsonIntValue(subs[i], "VERSION");
                subInfo.luaVersion = MyHelper.getJsonIntValue(subs[i], "LUA_VERSION");
                //flag
                subInfo.flag = MyHelper.getJsonIntValue(subs[i], "FLAG");
                subInfo.flag1 = MyHelper.getJsonIntValue(subs[i], "FLAG1");
                subInfo.flag2 = MyHelper.getJsonIntValue(subs[i], "FLAG2");

                targetInfo.subTargets.Add(subInfo.subId, subInfo);

                string luaName = subInfo.subId + GlobalDefine.luaExt;
                // Both names are mapped for every valid sub-target, even when neither is
                // downloaded.
                assetsToTargetId.Add(subInfo.subId.ToString() + "." + subInfo.ext, subInfo.subId);
                assetsToTargetId.Add(luaName, subInfo.subId);


                ConfigManager.stVersion version;
                // A first-seen sub-target gets a zero version entry. Any server version above 0
                // then triggers a download, and downloadSuccess can later read localVersion[subId]
                // without a missing key.
                if (ConfigManager.localVersion.ContainsKey(subInfo.subId))
                {
                    version = ConfigManager.localVersion[subInfo.subId];
                }
                else { 
                    version = new ConfigManager.stVersion(0,0);
                    ConfigManager.localVersion.Add(subInfo.subId, version);
                }
                //本地目录
                string fullLocalPath = GlobalVariables.getLocalPath(targetInfo.projectId, targetInfo.targetId, subInfo.subId) + "/" + subInfo.subId + "." + subInfo.ext;
                // Lua scripts share the single getLuaPath directory and are named by subId alone,
                // whatever the project or target.
                string luaLocalPath = GlobalVariables.getLuaPath() + "/" + subInfo.subId + GlobalDefine.luaExt;
                GlobalDefine.subTargetType type = (GlobalDefine.subTargetType)subInfo.type;
                //图片类型不会下载
                if (type != GlobalDefine.subTargetType.sttButton && type != GlobalDefine.subTargetType.sttUrl)
                {
                    //本地没有文件或版本不对时收集所有需要下载的子目标
                    if ((!File.Exists(fullLocalPath) && !File.Exists(fullLocalPath.Replace(GlobalDefine.rarExt, ".assetbundle"))) || version.resVersion < subInfo.resVersion)
                    {
                        // This looks only at the original extension, so it also logs when just the
                        // .assetbundle variant exists.
                        if (!File.Exists(fullLocalPath))
                        {
                            MyHelper.showLogMsg("No FILE");
                        }
                        assetsVersion.Add(subInfo.subId.ToString() + "." + subInfo.ext, subInfo.resVersion);
                        downloadList.Add(subInfo.subId.ToString() + "." + subInfo.ext);
                        //下载地址
                        var fileWebUrl = GlobalVariables.getURI(targetInfo.projectId, targetInfo.targetId, subInfo.subId)+"/"+ subInfo.subId + "." + subInfo.ext;
                        assets.Add(fileWebUrl, fullLocalPath);
                    }
                }

                // Lua is fetched only when luaVersion is positive, and only for button, model or
                // video types.
                if (subInfo.luaVersion > 0)
                {
                    if (type == GlobalDefine.subTargetType.sttButton
                        || type == GlobalDefine.subTargetType.sttModel
                        || type == GlobalDefine.subTargetType.sttVideo)
                    {
                        //本地没有文件或版本不对时收集所有需要下载的子目标
                        if (!File.Exists(luaLocalPath) || (version.luaVersion < subInfo.luaVersion))
                        {
                            // Any loaded copy of the old script is removed from LuaManager before
                            // the newer file is fetched.
                            LuaManager.instance.removeScript(luaName);
                            assetsVersion.Add(luaName, subInfo.luaVersion);
                            downloadList.Add(luaName);
                            // Unlike resources, the Lua URL is a relative path built with
                            // String.Format. E.g. project 5, target 7 and sub 12 give
                            // ARServer/upload/5/7/12/ followed by luaName.
                            var fileWebUrl = "ARServer/upload/{0}/{1}/{2}/"+luaName;
                            fileWebUrl = String.Format(fileWebUrl, targetInfo.projectId, targetInfo.targetId, subInfo.subId);
                            assets.Add(fileWebUrl, luaLocalPath);
                        }
                    }
                }
            }
            // With nothing to fetch, objects are built at once in this call. Otherwise
            // createAssets waits until every queued asset has reported back through
            // downloadSuccess.
            if (downloadList.Count == 0)
            {
                m_IsNew = false;
                createAssets();
            }
            else
            {
                m_IsNew = true;
                // The handler is set on the shared DownloadHelperEx instance before the batch
                // starts, replacing any earlier handler.
                DownloadHelperEx.instance.onDownLoadSuccess = downloadSuccess;
                DownloadHelperEx.instance.downLoad(assets);
            }
    	} 
        catch (Exception exception)
        {
    		// Exceptions are only logged; a partly filled targetInfo and lists stay as they are,
    		// and no objects or callback follow.
    		MyHelper.showLogMsg("error:" + exception.ToString());
    	}
    }

    /// <summary>
    /// Accepts a name only when it is non-empty and equal to its own Path.GetFileName. It must also
    /// contain neither kind of slash and no character invalid in file names.
    /// </summary>
    private static bool isPlainFileName(string name)
    {
        return !string.IsNullOrEmpty(name)
            && name == Path.GetFileName(name)
            && name.IndexOf('/') < 0
            && name.IndexOf('\\') < 0
            && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }

    /// <summary>
    /// Handles one finished download. Both dictionaries are indexed directly, so the name must be
    /// one queued by setTargetInfo. The asset leaves downloadList whatever the outcome. On success
    /// the matching Lua or resource version is raised. A failed resource adds its subId to
    /// failList, so createAssets skips it. The last report queues the save and the build through
    /// Loom onto the main thread, whatever thread delivered it.
    /// </summary>
    private void downloadSuccess(string assetName, bool success)
    {
        int subId = assetsToTargetId[assetName];
        int version = assetsVersion[assetName];
        downloadList.Remove(assetName);
        if (success)
        {
            ConfigManager.stVersion storedVersion = ConfigManager.localVersion[subId];
            // An asset counts as Lua when luaExt appears anywhere in its name.
            if (assetName.Contains(GlobalDefine.luaExt))
            {
                storedVersion.UpdateLuaVersion(version);
            }
            else {
                storedVersion.UpdateResVersion(version);

            }
            // Writing the updated entry back keeps the change whether stVersion is a struct or a
            // class.
            ConfigManager.localVersion[subId] = storedVersion;
        }
        else {
            if (!assetName.Contains(GlobalDefine.luaExt))
            {
                this.failList.Add(subId.ToString());
            }
        }
        if (downloadList.Count == 0)
        {
            Loom.QueueOnMainThread(() =>
            {
                ConfigManager.saveVersion();
            });
            Loom.QueueOnMainThread(()=>{
                createAssets();
            });
        }
    }
    /// <summary>
    /// Coroutine that waits for the end of the current frame once and then finishes.
    /// </summary>
    System.Collections.IEnumerator wait() {
        yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// Builds one object per sub-target under Content, chosen by type, then calls OnDeltaDataEnd
    /// and turns m_Light on. It reads the static targetInfo, so setTargetInfo must have filled it.
    /// </summary>
    private void createAssets()
    {
        lock (typeof(MyImageTargetBehaviour))
        {
            StartCoroutine(wait());
            foreach (var target in targetInfo.subTargets)
            {
                SubTargetInfo subInfo = target.Value;
                // No object is built for a sub-target whose resource download failed this round.
                if (this.failList.Contains(subInfo.subId.ToString()))
                {
                }
                else
                {
                    //本地文件路径
                    string localPath = GlobalVariables.getLocalPath(targetInfo.projectId, targetInfo.targetId, subInfo.subId);
                    GlobalDefine.subTargetType type = (GlobalDefine.subTargetType)subInfo.type;
                    //替代为assetbundle扩展名
                    string ext = subInfo.ext;
                    // An lzma sub-target is loaded from the .assetbundle file of the same name.
                    // E.g. subId 12 with ext lzma loads localPath/12.assetbundle, while ext mp3
                    // keeps localPath/12.mp3.
                    if (subInfo.ext.Equals("lzma")) {
                        ext = "assetbundle";
                    }
                    string bundlePath = localPath + "/" + subInfo.subId + "." + ext;

                    // Types not listed here create nothing.
                    switch (type)
                    {
                        case GlobalDefine.subTargetType.sttAudio:
                            MyHelper.showLogMsg("sttAudio--" + bundlePath);
                            bool autoPlay = subInfo.flag1 == 1;
                            bool loop = subInfo.flag2 == 1;
                            // Each audio sub-target overwrites AudioObject, so the field refers to
                            // the last one created.
                            AudioObject = TargetManager.createObjectByResource(this.Content, "Prefabs/Audio");
                            AudioObject.tag = "Audio";
                            AudioObject.name = "Audio_" + subInfo.subId;

                            // Asset bundles are loaded directly and MP3 files through a coroutine;
                            // any other extension leaves the audio prefab without a clip from this
                            // code.
                            if (ext.Equals("assetbundle")) {
                                TargetManager.createAudioWithAssetBundle(subInfo.subId, AudioObject, bundlePath, autoPlay, loop);
                            }
                            else if (ext.Equals("mp3")) {
                                StartCoroutine(TargetManager.createAudioWithMP3(subInfo.subId, AudioObject, bundlePath, autoPlay, loop));
                            }
                            break;
                        case GlobalDefine.subTargetType.sttButton:
                            MyHelper.showLogMsg("sttButton--" + bundlePath);
                            GameObject button2DObject = TargetManager.create2DObject(this.Content, bundlePath);
                            button2DObject.name = "Btn_" + subInfo.subId;
                            // Buttons, models and videos each get placement from setPositon and an
                            // ObjectData with subId and Lua flag. They also get actions parsed
                            // from ACTIONS and the target's ModuleName.
                            setPositon(button2DObject, subInfo);
                            ObjectData buttonData = button2DObject.AddComponent<ObjectData>();
                            buttonData.ID = subInfo.subId;
                            buttonData.ActiveLua = subInfo.luaVersion > 0;
                            button2DObject.AddComponent<ActionParse>().parseJson(subInfo.actions);
                            button2DObject.AddComponent<BasicBehaviour>().ModuleName = targetInfo.ModuleName;
                            break;
                        case GlobalDefine.subTargetType.sttModel:
                            MyHelper.showLogMsg("sttModel--" + bundlePath);
                            MyHelper.showLogMsg("--Content--" + this.Content);
                            MyHelper.showLogMsg("--bundlePath--" + bundlePath);
                        
                            GameObject model3DObject = TargetManager.create3DObject(this.Content, bundlePath);
                            model3DObject.tag = "Model";

                            setPositon(model3DObject, subInfo);
                            ObjectData modeldata = model3DObject.AddComponent<ObjectData>();
                            modeldata.ID = subInfo.subId;
                            modeldata.ActiveLua = subInfo.luaVersion > 0;
                            model3DObject.AddComponent<ActionParse>().parseJson(subInfo.actions);

                            model3DObject.AddComponent<BasicBehaviour>().ModuleName = targetInfo.ModuleName;
                            break;
                        case GlobalDefine.subTargetType.sttVideo:
                            MyHelper.showLogMsg("sttVideo--" + bundlePath);
                            // Set before createVideoObject, which takes no path argument.
                            videoPath = bundlePath;
                        
                            bool videoAutoPlay = subInfo.flag1 == 1;
                            bool videoLoop = subInfo.flag2 == 1;
                            GameObject videoObject = TargetManager.createVideoObject(this.Content, videoAutoPlay, videoLoop);
                            videoObject.name = "Video_" + subInfo.subId;
                            videoObject.tag = "Video";
                            // Reset here, then overwritten by setPositon below.
                            videoObject.transform.position = Vector3.zero;
                            setPositon(videoObject, subInfo);

                            ObjectData videodata = videoObject.AddComponent<ObjectData>();
                            videodata.ID = subInfo.subId;
                            videodata.ActiveLua = subInfo.luaVersion > 0;
                            videoObject.AddComponent<ActionParse>().parseJson(subInfo.actions);

                            //加入ModuleName
                            videoObject.AddComponent<BasicBehaviour>().ModuleName = targetInfo.ModuleName;
                            break;
                        case GlobalDefine.subTargetType.sttUrl:
                            MyHelper.showLogMsg("sttUrl--" + subInfo.value);
                            // A URL sub-target creates no object; its VALUE is opened as soon as
                            // assets are built.
                            MyHelper.openUrl(subInfo.value);
                            break;
                    }
                }
            }
        }

        // Called even when some downloads failed, once the objects exist.
        if (OnDeltaDataEnd != null)
        {
            OnDeltaDataEnd();
        }

        if (!m_Light.enabled) {
            m_Light.enabled = true;
        }
    }

    private void PauseOtherVideos(VideoPlaybackBehaviour currentVideo)
    {
        // this will only work as long as there is never more than one instance of vuforia image target running
        VideoPlaybackBehaviour[] videos = (VideoPlaybackBehaviour[])FindObjectsOfType(typeof(VideoPlaybackBehaviour));
        foreach (VideoPlaybackBehaviour video in videos)
        {
            if (video != currentVideo && video.CurrentState == VideoPlayerHelper.MediaState.PLAYING)
            {
                video.VideoPlayer.Pause();
            }
        }
    }
    /// <summary>
    /// Scale is divided by Content's lossy scale, so the sub-target values act as world scale
    /// factors. E.g. scaleX 2 under a lossy x scale of 0.5 gives localScale.x 4. Position is this
    /// target's world position plus the offset. Rotation is set in world space from the Euler
    /// angles, ignoring the target's own rotation.
    /// </summary>
    private void setPositon(GameObject go, SubTargetInfo info)
    {
        Vector3 targetpos = this.gameObject.transform.position;
        var parentScale = Content.transform.lossyScale;

        go.transform.localScale = new Vector3(info.scaleX / parentScale.x, info.scaleY / parentScale.y, info.scaleZ / parentScale.z);
        go.transform.position = new Vector3(targetpos.x + info.posX, targetpos.y + info.posY, targetpos.z + info.posZ);
        go.transform.rotation = Quaternion.Euler(new Vector3(info.rotationX, info.rotationY, info.rotationZ));
        MyHelper.showLogMsg("transform:" + go.transform.position.ToString() + ";" + go.transform.rotation.ToString());
    }
}
