/*
 * Collects static utilities: typed reads from LitJson data with defaults for missing keys, prefab
 * loading from Resources or asset bundle files, logging gated by showLog, file reading and
 * writing, LZMA compression, version table parsing, transform and renderer tweaks, time conversion
 * and camera frustum math. Bundles opened from files are cached by path in one static dictionary,
 * which createGameObjectByBundle and loadResFromBundle share and unLoadAssetBundles releases all
 * at once. Other code reaches the non-static methods through Instance, which Awake sets.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using Vuforia;

public class MyHelper : MonoBehaviour
{
    public static MyHelper Instance;

    /// <summary>
    /// False by default, which silences showLogMsg, showWarningMsg and showErrorMsg until some code
    /// sets it.
    /// </summary>
    public static bool showLog = false;


    /// <summary>
    /// Maps each bundle path to its opened bundle. A path is opened once and reused on later loads
    /// until unLoadAssetBundles runs.
    /// </summary>
    static Dictionary<string, AssetBundle> AssetBundles = new Dictionary<string, AssetBundle>();
    void Awake()
    {
        Instance = this;
    }


    void Start()
    {

    }

    public static string toJson(Dictionary<string, string> keyValues)
    {
        JsonData json = new JsonData();
        foreach (KeyValuePair<string, string> kv in keyValues)
        {
            // Every value is stored as a JSON string, so the output holds {"a":"1"} rather than
            // {"a":1}.
            json[kv.Key] = kv.Value;
        }
        return json.ToJson();
    }

    public static string getJsonStringValue(JsonData json, string key)
    {
        try
        {
            // Null data, a key that cannot be read and a value with empty text all give an empty
            // string; the typed readers below turn empty into their default.
            if (json == null)
            {
                return string.Empty;
            }
            return json[key].ToString();
        }
        catch (Exception ex)
        {
            showWarningMsg(key+"==不存在");
        }

        return string.Empty;
    }

    public static int getJsonIntValue(JsonData json, string key)
    {
        string str = getJsonStringValue(json, key);
        if (str == string.Empty)
        {
            return 0;
        }

        // A missing key gives 0, but non-numeric text makes int.Parse throw to the caller.
        return int.Parse(str);
    }

    public static float getJsonFloatValue(JsonData json, string key)
    {
        string str = getJsonStringValue(json, key);
        if (str == string.Empty)
        {
            return 0.0f;
        }

        // float.Parse uses the current culture, so the expected decimal separator follows the
        // device settings.
        return float.Parse(str);
    }

    public static bool getJsonBoolValueEx(JsonData json, string key)
    {
        // Only the integer 1 counts as true; 0, 2 or a missing key give false.
        return getJsonIntValue(json, key) == 1;
    }

    public static bool getJsonBoolValue(JsonData json, string key)
    {
        string str = getJsonStringValue(json, key);
        if (str == string.Empty)
        {
            return false;
        }

        // bool.Parse accepts true or false in any letter case and throws on other text such as
        // "1".
        return bool.Parse(str);
    }


    public GameObject createGameObjectByResource(string path)
    {
        GameObject p = loadPrefabByResource(path);
        if (p == null)
        {
            return null;
        }

        return (GameObject)Instantiate(p);
    }

    public static void unLoadAssetBundles()
    {
        foreach (KeyValuePair<string, AssetBundle> kv in AssetBundles)
        {
            AssetBundle bundle = kv.Value;
            // Unload(true) also unloads assets already loaded from each bundle, not just the
            // bundle file.
            bundle.Unload(true);
        }
        AssetBundles.Clear();
    }

    public static GameObject loadPrefabByBundle(AssetBundle bundle)
    {
        // A null main asset is only logged. The method still returns null, as it also does when
        // the main asset is not a GameObject.
        if (bundle.mainAsset == null)
        {
            showLogMsg("bundle.mainAsset == null");
        }

        return bundle.mainAsset as GameObject;
    }

    //-------------从resource文件读取GameObject--------------
    public static GameObject loadPrefabByResource(string path)
    {
        return Resources.Load(path) as GameObject;
    }

    //-------------从Assets文件读取GameObject--------------
    public static UnityEngine.Object loadPrefabFromAssets(string path)
    {
        // Filters by GameObject type but returns the untyped Object.
        return Resources.Load(path, typeof(GameObject));
    }


    //-------------从bundle文件读取GameObject--------------
    public GameObject createGameObjectByBundle(string assetBundlePath)
    {
        if (!File.Exists(assetBundlePath))
        {
            return null;
        }

        AssetBundle bundle = null;
        // The first use of a path opens the bundle and caches it. A bundle that fails to open is
        // not cached, so the next call tries again.
        if (!AssetBundles.ContainsKey(assetBundlePath))
        {
            bundle = AssetBundle.CreateFromFile(assetBundlePath);
            if (bundle == null)
            {
                return null;
            }
            AssetBundles.Add(assetBundlePath, bundle);
        }
        else
        {
            bundle = AssetBundles[assetBundlePath];
        }

        GameObject p = loadPrefabByBundle(bundle);
        if (p == null)
        {
            return null;
        }
        return (GameObject)Instantiate(p);
    }

    //通用的文件加载方法
    public UnityEngine.Object loadResFromBundle(string assetBundlePath)
    {
        // Uses the same path cache as createGameObjectByBundle, but returns the main asset of any
        // type without instantiating it.
        if (!File.Exists(assetBundlePath))
        {
            return null;
        }

        AssetBundle bundle = null;
        if (!AssetBundles.ContainsKey(assetBundlePath))
        {
            bundle = AssetBundle.CreateFromFile(assetBundlePath);
            if (bundle == null)
            {
                return null;
            }
            AssetBundles.Add(assetBundlePath, bundle);
        }
        else
        {
            bundle = AssetBundles[assetBundlePath];
        }

        return bundle.mainAsset;
    }

    public static void showWarningMsg(string content)
    {
        if (showLog)
        {
            Debug.LogWarning(content);
        }
    }

    public static void showLogMsg(string content)
    {
        if (showLog)
        {
            Debug.Log(content);
        }
    }

    public static void showErrorMsg(string content)
    {
        if (showLog)
        {
            Debug.LogError(content);
        }
    }

    public static void openUrl(string url)
    {
        if (!url.Contains("http://") && !url.Contains("https://"))
        {
            url = "http://"+url;
        }
        Application.OpenURL(url);
    }

    public static void CompressFileLZMA(string inFile, string outFile)
    {

        SevenZip.Compression.LZMA.Encoder encoder = new SevenZip.Compression.LZMA.Encoder();
        FileStream source = new FileStream(inFile, FileMode.Open);
        FileStream destination = new FileStream(outFile, FileMode.Create);

        // The output holds the encoder's property bytes, then the source length as 8 bytes from
        // BitConverter, then the compressed data. DecompressFileLZMA reads them back in that
        // order.
        encoder.WriteCoderProperties(destination);
        destination.Write(BitConverter.GetBytes(source.Length), 0, 8);
        encoder.Code(source, destination, source.Length, -1, null);

        destination.Flush();
        destination.Close();

        source.Flush();
        source.Close();
    }


    public static void DecompressFileLZMA(string inFile, string outFile, bool delSource = false)
    {
        SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
        using FileStream input = new FileStream(inFile, FileMode.Open);
        using FileStream output = new FileStream(outFile, FileMode.Create);
        byte[] properties = new byte[5];
        // The five property bytes come first, matching what CompressFileLZMA writes.
        input.Read(properties, 0, 5);

        byte[] fileLengthBytes = new byte[8];
        input.Read(fileLengthBytes, 0, 8);
        // The stored original length tells the decoder how many bytes to produce.
        long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);
        decoder.SetDecoderProperties(properties);
        decoder.Code(input, output, input.Length, fileLength, null);

        output.Flush();
        output.Close();

        input.Flush();
        input.Close();
        // The source file is removed only after the output has been written and both streams are
        // closed.
        if (delSource)
        {
            File.Delete(inFile);
        }
    }


    public static void parseVersion(JsonData json, ref Dictionary<int, ConfigManager.stVersion> versionInfos)
    {
        if (versionInfos == null)
        {
            return;
        }

        // Each entry of versions maps subid to a stVersion built from resVersion and luaVersion.
        JsonData versions = json["versions"];
        int subId = 0;
        for (int i = 0; i < versions.Count; i++)
        {
            // A bad number or a repeated subid makes int.Parse or Add throw. That entry is logged
            // and skipped, and the loop goes on with the next one.
            try
            {
                subId = MyHelper.getJsonIntValue(versions[i], "subid");
                int resVersion = MyHelper.getJsonIntValue(versions[i], "resVersion");
                int luaVersion = MyHelper.getJsonIntValue(versions[i], "luaVersion");
                ConfigManager.stVersion version = new ConfigManager.stVersion(resVersion, luaVersion);
                versionInfos.Add(subId, version);
            }
            catch (Exception ex)
            {
                showLogMsg("subid:"+subId.ToString()+"==="+ex.ToString());
            }
        }
    }

    public static void parseProjectVersion(JsonData json, ref Dictionary<int, int> projectInfo)
    {
        if (projectInfo == null)
        {
            return;
        }

        JsonData versions = json["project_versions"];
        for (int i = 0; i < versions.Count; i++)
        {
            int projectId = MyHelper.getJsonIntValue(versions[i], "projectId");
            int version = MyHelper.getJsonIntValue(versions[i], "version");
            // There is no try here, so a repeated projectId makes Add throw out of the method and
            // leaves earlier entries in the dictionary.
            projectInfo.Add(projectId, version);
        }
    }

    //删除所有的子对象
    public static void removeAllChildren(GameObject parent)
    {
        if (parent == null)
        {
            return;
        }
        int childCount = parent.transform.childCount;
        // Counting down keeps the remaining indices valid, since DestroyImmediate takes each child
        // off the transform at once.
        for (int i = childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(parent.transform.GetChild(i).gameObject);//立刻销毁
        }
    }

    //克隆对象
    public static void clone(GameObject source)
    {
        if (source != null)
        {
            GameObject newObj = (GameObject)Instantiate(source, source.transform.position, source.transform.rotation);
            // The copy starts at the source's position and rotation and becomes its child, so it
            // moves with the source afterwards.
            newObj.transform.parent = source.transform;
        }
    }

    //--------------Show/Hide Render-------
    public static void showRender(GameObject parent, bool show)
    {
        if (parent == null)
        {
            return;
        }
        // Passing true includes inactive objects, so renderers under hidden children are switched
        // as well.
        Renderer[] renderers = parent.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer rd in renderers)
        {
            rd.enabled = show;
        }
    }

    public static void showChild(GameObject parent, bool show)
    {
        if (parent == null)
        {
            return;
        }

        int childCount = parent.transform.childCount;
        // Only direct children are toggled; deeper objects follow through their parents' active
        // state.
        for (int i = 0; i < childCount; i++)
        {
            GameObject child = parent.transform.GetChild(i).gameObject;
            child.SetActive(show);
        }
    }




    //-------------Flip X,Y,Z-------------
    public static void setFlipX(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Vector3 currentScale = go.transform.localScale;
        // Negating one scale axis mirrors the object, and applying the same flip twice restores
        // it.
        go.transform.localScale = new Vector3(currentScale.x * -1f, currentScale.y, currentScale.z);
    }

    public static void setFlipY(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Vector3 currentScale = go.transform.localScale;
        go.transform.localScale = new Vector3(currentScale.x, currentScale.y * -1f, currentScale.z);
    }

    public static void setFlipZ(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Vector3 currentScale = go.transform.localScale;
        go.transform.localScale = new Vector3(currentScale.x, currentScale.y, currentScale.z * -1f);
    }

    public static void setFlip(GameObject go)
    {
        setFlipX(go);
        setFlipY(go);
        setFlipZ(go);
    }

    public static string readFile(string path)
    {
        string allStr = string.Empty;
        string lineStr;
        StreamReader reader = File.OpenText(path);
        while ((lineStr = reader.ReadLine()) != null)
        {
            // Each line is followed by a newline and a tab, so lines "a" and "b" become
            // "a\n\tb\n\t".
            allStr = allStr + lineStr + "\n\t";
        }
        reader.Close();
        return allStr;
    }
    public static void writeFile(string path, string text, FileMode mode = FileMode.Create)
    {
        if (!File.Exists(path))
        {
            // The requested mode is replaced by OpenOrCreate only when the file is missing. The
            // default Create overwrites an existing file.
            mode = FileMode.OpenOrCreate;
        }
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
        FileStream fs = new FileStream(path, mode);
        fs.Write(bytes, 0, bytes.Length);
        fs.Close();
    }


    public static void writeLog(string log)
    {
        string dateStr = System.DateTime.Now.ToString("yyyyMMdd");
        string timeStr = System.DateTime.Now.ToString("HHmmss");
        // Writes one log file per day under persistentDataPath, named by yyyyMMdd; each entry is
        // prefixed with its HHmmss time and appended.
        string logPath = Application.persistentDataPath + "/" + dateStr + ".log";
        log = timeStr + ":" + log + "\n";
        writeFile(logPath, log, FileMode.Append);
    }


    //返回字符传数组，按行拆分
    public static List<string> readFileEx(string path)
    {
        List<string> lines = new List<string>();
        StreamReader reader = File.OpenText(path);
        string lineStr;
        while ((lineStr = reader.ReadLine()) != null)
        {
            // ReadLine strips line endings, and saveFileEx writes the list back with its own.
            lines.Add(lineStr);
        }
        reader.Close();
        return lines;
    }

    public static void saveFile(string path, string strs)
    {
        StreamWriter writer = File.CreateText(path);
        // WriteLine adds one trailing line break after the text.
        writer.WriteLine(strs);
        writer.Flush();
        writer.Close();
    }

    public static void saveFileEx(string path, List<string> strs)
    {
        StreamWriter writer = File.CreateText(path);
        foreach (string line in strs)
        {
            writer.WriteLine(line);
        }
        writer.Flush();
        writer.Close();
    }

    public static void getDateTimeBySecond(int second, out int hour, out int min, out int sec)
    {
        hour = second / 3600;
        min = (second - hour * 3600) / 60;
        // Splits a count of seconds into parts; 3725 gives 1 hour, 2 minutes and 5 seconds.
        sec = second - min * 60 - hour * 3600;
    }

    public static string fixString(int source, int compare = 10, string fixChar = "0")
    {
        string str = source.ToString();
        // Adds one fixChar when source is below compare, so 7 gives "07" and 12 stays "12".
        if (source < compare)
        {
            str = fixChar + str;
        }
        return str;
    }

    public IEnumerator WaitForSeconds(int second)
    {
        yield return new WaitForSeconds(second);
    }

    public IEnumerator WaitForNextFrame()
    {
        // WaitForEndOfFrame resumes after the current frame is rendered. Both coroutines delay
        // only when started or yielded by another coroutine.
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// 通过DateTime的to方法把时间转换成 时间戳（单位：秒）
    /// </summary>
    public static double ConvertDateTimeInt(DateTime time)
    {
        // Seconds are measured from the Unix epoch as converted by the current time zone's
        // ToLocalTime. ConvertIntDatetime adds seconds to the same start, so the two methods undo
        // each other.
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (time - startTime).TotalSeconds;
    }

    /// <summary>
    /// 通过Datetime的Ad方法 把时间戳(单位：秒)转换成DateTime
    /// </summary>
    public static DateTime ConvertIntDatetime(double utc)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        startTime = startTime.AddSeconds(utc);
        return startTime;
    }

    public static Vector3[] GetCorners(Camera theCamera, float distance)
    {
        Transform cameraTransform = theCamera.transform;
        Vector3[] corners = new Vector3[4];
        // Half the vertical field of view, in radians. With fov 60, distance 10 and aspect 1.5,
        // halfHigh is 10 × tan 30° ≈ 5.77 and halfWide ≈ 8.66.
        float projectionBase = theCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
        float aspectRatio = theCamera.aspect;

        float halfHigh = distance * Mathf.Tan(projectionBase);
        float halfWide = halfHigh * aspectRatio;

        //top left
        corners[0] = cameraTransform.position - (cameraTransform.right * halfWide);
        corners[0] += cameraTransform.up * halfHigh;
        corners[0] += cameraTransform.forward * distance;

        //top right
        corners[1] = cameraTransform.position + (cameraTransform.right * halfWide);
        corners[1] += cameraTransform.up * halfHigh;
        corners[1] += cameraTransform.forward * distance;


        //lower left
        corners[2] = cameraTransform.position - (cameraTransform.right * halfWide);
        corners[2] -= cameraTransform.up * halfHigh;
        corners[2] += cameraTransform.forward * distance;

        //lower right
        corners[3] = cameraTransform.position + (cameraTransform.right * halfWide);
        corners[3] -= cameraTransform.up * halfHigh;
        corners[3] += cameraTransform.forward * distance;
        return corners;
    }

    //根据视频模型的宽度来调整相机的距离
    public void setVideoToCamera(Camera theCamera, VideoPlaybackBehaviour behaviour)
    {
        float cubeWidth = behaviour.gameObject.renderer.bounds.size.x;
        float projectionBase = theCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
        float aspectRatio = theCamera.aspect;

        // Width divided by the half width of the view at distance 1, so the plane spans half the
        // view. Example: width 2, fov 60 and aspect 0.5625 give 2 / (0.5774 * 0.5625) ≈ 6.16,
        // applied along the parent's local Y.
        float distance = cubeWidth / (Mathf.Tan(projectionBase) * aspectRatio);
        theCamera.transform.parent.localPosition = new Vector3(0, distance, 0);
    }

    public static void DeleteDirectory(string target_dir)
    {
        // Resets attributes first so read-only files can be deleted, then recurses to remove the
        // files in each subdirectory.
        string[] files = Directory.GetFiles(target_dir);
        string[] dirs = Directory.GetDirectories(target_dir);

        foreach (string file in files)
        {
            File.SetAttributes(file, FileAttributes.Normal);
            File.Delete(file);
        }
        foreach (string dir in dirs)
        {
            DeleteDirectory(dir);
        }
    }
}
