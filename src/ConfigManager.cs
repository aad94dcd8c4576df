/*
 * Loads settings and version data into static fields when the component wakes. The Resources text
 * asset Configs/config becomes config, and version.txt under the persistent data path becomes
 * localVersion, keyed by sub id. saveVersion writes localVersion back to that file in the same
 * shape, a "versions" array of subid, resVersion and luaVersion entries. Awake runs both loads, so
 * they are done before Start calls DownloadHelperEx.instance.init.
 */
using UnityEngine;
using System.IO;
using LitJson;
using System.Collections.Generic;


public class ConfigManager : MonoBehaviour
{
    public struct stConfig
    {
        public string default_user;
        public string default_pass;
        public string server_url;
        public string server_ip;
        public string server_domain;
        public int    server_port;
        public int    video_time;
        public stConfig(string user,string pass,string server,string ip,string domain,int port,int video)
        {
            default_user = user;
            default_pass = pass;
            server_url = server;
            server_ip = ip;
            server_domain = domain;
            server_port = port;
            video_time = video;
        }
    }

    public static stConfig config;


    /// <summary>
    /// A struct: reading an entry from localVersion gives a copy, so calling Update or its siblings
    /// on it changes nothing in the map until the copy is stored back through the indexer.
    /// </summary>
    public struct stVersion
    {
        public int resVersion;
        public int luaVersion;
        public stVersion(int resVersion,int luaVersion)
        {
            this.resVersion     = resVersion;
            this.luaVersion     = luaVersion;
        }

        public void Update(int resVersion, int luaVersion)
        {
            this.resVersion = resVersion;
            this.luaVersion = luaVersion;
        }
        public void UpdateResVersion(int resVersion)
        {
            this.resVersion = resVersion;
        }
        public void UpdateLuaVersion(int luaVersion)
        {
            this.luaVersion = luaVersion;
        }
    }

    /// <summary>
    /// Keyed by sub id and filled by MyHelper.parseVersion; it starts empty.
    /// </summary>
    public static Dictionary<int,stVersion> localVersion  = new Dictionary<int, stVersion>();

    public static Dictionary<int, int>      projectVersion = new Dictionary<int, int>();

    
    public static void loadConfig()
    {
        // Resources.Load returns null when the asset is missing, and the next line then throws.
        TextAsset configAsset = (TextAsset)Resources.Load("Configs/config", typeof(TextAsset));
        
        string jsonText = configAsset.text;
        JsonData JsonValue = JsonMapper.ToObject(jsonText);

        string default_user = MyHelper.getJsonStringValue(JsonValue, "default_user");
        string default_pass = MyHelper.getJsonStringValue(JsonValue, "default_pass");
        string server_url = MyHelper.getJsonStringValue(JsonValue, "server_url");
        string server_ip = MyHelper.getJsonStringValue(JsonValue, "server_ip");
        string server_domain = MyHelper.getJsonStringValue(JsonValue, "server_domain");
        int    server_port = MyHelper.getJsonIntValue(JsonValue, "server_port");
        int    video_time = MyHelper.getJsonIntValue(JsonValue, "video_time");

        config = new stConfig(default_user, default_pass, server_url, server_ip, server_domain, server_port, video_time);
        
    }

    public static void loadVersion()
    {
        string filePath = Application.persistentDataPath + "/version.txt";
        // Without a version file, a warning is shown and localVersion keeps its current contents.
        if (!File.Exists(filePath))
        {
            MyHelper.showWarningMsg("未找到版本文件");
            return;
        }

        StreamReader sr = File.OpenText(filePath);
       
        string versionText = string.Empty;
        string inputString = string.Empty;
        // Lines are joined without separators, which the JSON parser accepts as whitespace-free
        // text.
        while ((inputString = sr.ReadLine()) != null)
        {
            versionText += inputString;
        }
        sr.Close();

        MyHelper.showLogMsg("versiontext = " + versionText);
        JsonData VersionValue = JsonMapper.ToObject(versionText);
        MyHelper.parseVersion(VersionValue,ref localVersion);
    }

    /// <summary>
    /// Builds the JSON by hand and overwrites the file. index counts entries so only the last one
    /// closes without a comma; two entries write "}," and then "}". An empty map writes an empty
    /// versions array.
    /// </summary>
    public static void saveVersion()
    {
        string filePath = Application.persistentDataPath + "/version.txt";
        StreamWriter sw = File.CreateText(filePath);
        sw.WriteLine("{");
        sw.WriteLine("  \"versions\":");
        sw.WriteLine("  [");

        int index = 1;
        foreach(var r in localVersion)
        {
            sw.WriteLine("      {");

            string idText = string.Format("          \"subid\":{0},",r.Key);
            string resText = string.Format("          \"resVersion\":{0},", r.Value.resVersion);
            string luaText = string.Format("          \"luaVersion\":{0}", r.Value.luaVersion);

            sw.WriteLine(idText);
            sw.WriteLine(resText);
            sw.WriteLine(luaText);
            if(index != localVersion.Count)
            {
                sw.WriteLine("      },");
            }
            else
            {
                sw.WriteLine("      }");
            }

            index++;
        }

        sw.WriteLine("  ]");
        sw.WriteLine("}");
        sw.Flush();
        sw.Close();
    }
    
	/// <summary>
	/// Both loads run here so the statics are filled before any Start method, including the
	/// download initialisation below.
	/// </summary>
	void Awake () {
        loadConfig();
        loadVersion();
	}

    void Start()
    {
        
        DownloadHelperEx.instance.init();
    }
}
