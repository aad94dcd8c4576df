using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;

#if UNITY_ANDROID
using UnityEngine;

public class AppLogic : MonoBehaviour
{
    private class SubTargetInfo : MyImageTargetBehaviour.SubTargetInfo
    {
        public int LID;
    }

    private List<string> downloadList = new List<string>();
    private Dictionary<string, int> assetsToTargetId = new Dictionary<string, int>();
    private Dictionary<string, int> assetsVersion = new Dictionary<string, int>();
    private Dictionary<int, SubTargetInfo> m_Subs = new Dictionary<int, SubTargetInfo>();
    private List<string> failList = new List<string>();

    public void setModelID(int Lid)
    {
        reset();
        HttpHelper.getWebResource(Lid, onResponse);
    }

    private void reset()
    {
        m_Subs.Clear();
        downloadList.Clear();
        assetsToTargetId.Clear();
        assetsVersion.Clear();
        failList.Clear();

        gameObject.transform.position = Vector3.zero;
        gameObject.transform.localScale = Vector3.one;
    }

    private void onResponse(JsonData json)
    {
        if (json != null)
        {
            Dictionary<string, string> urlToLocal = new Dictionary<string, string>();
            bool result = MyHelper.getJsonBoolValue(json, "result");
            if (result)
            {
                int LID = MyHelper.getJsonIntValue(json, "lid");

                JsonData subs = json["subs"];
                for (int i = 0; i < subs.Count; i++)
                {
                    SubTargetInfo info = new SubTargetInfo();
                    info.LID = LID;
                    info.subId = MyHelper.getJsonIntValue(subs[i], "SUBID");
                    info.targetId = MyHelper.getJsonIntValue(subs[i], "TARGETID");

                    info.type = MyHelper.getJsonIntValue(subs[i], "TYPE");
                    info.value = MyHelper.getJsonStringValue(subs[i], "VALUE");
                    info.ext = MyHelper.getJsonStringValue(subs[i], "EXT");
                    info.scaleX = MyHelper.getJsonFloatValue(subs[i], "SCALEX");
                    info.scaleY = MyHelper.getJsonFloatValue(subs[i], "SCALEY");
                    info.scaleZ = MyHelper.getJsonFloatValue(subs[i], "SCALEZ");
                    info.rotationX = MyHelper.getJsonFloatValue(subs[i], "ROTATIONX");
                    info.rotationY = MyHelper.getJsonFloatValue(subs[i], "ROTATIONY");
                    info.rotationZ = MyHelper.getJsonFloatValue(subs[i], "ROTATIONZ");
                    info.posX = MyHelper.getJsonFloatValue(subs[i], "POSX");
                    info.posY = MyHelper.getJsonFloatValue(subs[i], "POSY");
                    info.posZ = MyHelper.getJsonFloatValue(subs[i], "POSZ");
                    info.actions = MyHelper.getJsonStringValue(subs[i], "ACTIONS");
                    info.resVersion = MyHelper.getJsonIntValue(subs[i], "VERSION");
                    info.luaVersion = MyHelper.getJsonIntValue(subs[i], "LUA_VERSION");
                    info.flag = MyHelper.getJsonIntValue(subs[i], "FLAG");
                    info.flag1 = MyHelper.getJsonIntValue(subs[i], "FLAG1");
                    info.flag2 = MyHelper.getJsonIntValue(subs[i], "FLAG2");
                    
                    m_Subs.Add(info.subId, info);
                    string assetsName = info.subId + GlobalDefine.luaExt;
                    assetsToTargetId.Add(info.subId + "." + info.ext, info.subId);
                    assetsToTargetId.Add(assetsName, info.subId);

                    ConfigManager.stVersion version;
                    if (ConfigManager.localVersion.ContainsKey(info.subId))
                        version = ConfigManager.localVersion[info.subId];
                    else
                    {
                        version = new ConfigManager.stVersion(0, 0);
                        ConfigManager.localVersion.Add(info.subId, version);
                    }
                    //检查本地资源
                    string rarPath = GlobalVariables.getAppResourcePath(LID);
                    //判断本地是否有文件
                    string assetName = rarPath+"/" + info.subId + "." + info.ext;
                    string luaPath = GlobalVariables.getLuaPath() + "/" + info.subId + GlobalDefine.luaExt;
                    if (!File.Exists(assetName) && !File.Exists(assetName.Replace(GlobalDefine.rarExt, ".assetbundle")) || version.resVersion < info.resVersion)
                    {
                        if (!File.Exists(assetName))
                        {
                            MyHelper.showLogMsg("No FILE");
                        }

                        
                        assetsVersion.Add(info.subId + "." + info.ext, info.resVersion);
                        downloadList.Add(info.subId + "." + info.ext);
                        string url = GlobalVariables.getResourceURI(LID,info.subId) + "/" + info.subId + "." + info.ext;
                        urlToLocal.Add(url, assetName);
                    }

                    if (info.luaVersion > 0)
                    {
                        if (!File.Exists(luaPath) || version.luaVersion < info.luaVersion)
                        {
                            LuaManager.instance.removeScript(assetsName);
                            assetsVersion.Add(assetsName, info.luaVersion);

                            downloadList.Add(assetsName);
                            string url = "ARServer/AppResources/{0}/{1}/" +assetsName;
                            MyHelper.showLogMsg(url);
                            url = string.Format(url, LID,info.subId);
                            urlToLocal.Add(url, luaPath);
                        }
                    }
                }

                //下载资源

                if (downloadList.Count == 0)
                {
                    createAssets();
                }
                else
                {
                    DownloadHelperEx.instance.onDownLoadSuccess = downloadSuccess;
                    DownloadHelperEx.instance.downLoad(urlToLocal);
                }
            }
        }
    }

    private void downloadSuccess(string assetName, bool success)
    {
        int targetId = assetsToTargetId[assetName];
        int version = assetsVersion[assetName];
        downloadList.Remove(assetName);
        if (success)
        {
            ConfigManager.stVersion oldVersion = ConfigManager.localVersion[targetId];
            if (assetName.Contains(GlobalDefine.luaExt))
                oldVersion.UpdateLuaVersion(version);
            else
                oldVersion.UpdateResVersion(version);
            ConfigManager.localVersion[targetId] = oldVersion;
        }
        else
        {
            if (!assetName.Contains(GlobalDefine.luaExt))
            {
                failList.Add(targetId.ToString());
                MyHelper.showLogMsg("下载失败:" + targetId.ToString());
            }
        }
        if (downloadList.Count == 0)
        {
            Loom.QueueOnMainThread( ConfigManager.saveVersion );
            Loom.QueueOnMainThread( createAssets);
        }
    }

    IEnumerator wait()
    {
        yield return new WaitForEndOfFrame();
    }

    private void createAssets()
    {
        lock (typeof(AppLogic))
        {
            //创建模型
            StartCoroutine(wait());

            foreach (KeyValuePair<int, SubTargetInfo> sub in m_Subs)
            {

                SubTargetInfo info = sub.Value;

                if (failList.Contains(info.subId.ToString())) continue;

                string resourcePath = GlobalVariables.getAppResourcePath(info.LID);
                GlobalDefine.subTargetType type = (GlobalDefine.subTargetType)info.type;
                if (type == GlobalDefine.subTargetType.sttModel)
                {
                    string ext = info.ext;
                    if (info.ext.Equals("lzma"))
                        ext = "assetbundle";//解压后的扩展名
                    string path = resourcePath + "/" + info.subId + "." + ext;
                    MyHelper.showLogMsg("sttModel--" + path);
                    GameObject go = TargetManager.create3DObject(gameObject, path);
                    setPositon(go, info);
                    ObjectData data = go.AddComponent<ObjectData>();
                    data.ID = info.subId;
                    data.ActiveLua = info.luaVersion > 0;
                    go.AddComponent<ActionParse>().parseJson(info.actions);
                    go.AddComponent<BasicBehaviour>();
                    GameManager.Inst.EnableGyro(true);
                }
                else if (type == GlobalDefine.subTargetType.sttAudio)
                {
                    string ext = info.ext;
                    if (info.ext.Equals("lzma"))
                        ext = "assetbundle";//解压后的扩展名
                    string path = resourcePath + "/" + info.subId + "." + ext;
                    bool autoPlay = info.flag1 == 1;
                    bool loop = info.flag2 == 1;
                    GameObject audioGo = TargetManager.createObjectByResource(gameObject, "Prefabs/Audio");
                    if (ext.Equals("assetbundle"))
                        TargetManager.createAudioWithAssetBundle(info.subId, audioGo, path, autoPlay, loop);
                    else if (ext.Equals("mp3"))
                        StartCoroutine(TargetManager.createAudioWithMP3(info.subId, audioGo, path, autoPlay, loop));
                }
            }
        }
    }

    private void setPositon(GameObject go, SubTargetInfo info)
    {
        Vector3 pos = gameObject.transform.position;
        Vector3 scale = gameObject.transform.lossyScale;
        go.transform.localScale = new Vector3(info.scaleX / scale.x, info.scaleY / scale.y, info.scaleZ / scale.z);
        go.transform.position = new Vector3(pos.x+info.posX,pos.y+info.posY,pos.z+info.posZ);
        go.transform.rotation = Quaternion.Euler(new Vector3(info.rotationX, info.rotationY, info.rotationZ));
        MyHelper.showLogMsg("transform:"+go.transform.position.ToString()+";"+go.transform.rotation.ToString());
    }
}
#endif
