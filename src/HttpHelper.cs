/*
 * Posts form requests to the AR server from the thread pool and hands the parsed JSON back through
 * Loom, so callbacks run on the main thread during Loom's Update. A failed request or an
 * unparsable reply logs a warning and passes null. Update compares network reachability each frame
 * and raises OnNetWorkStateChangeEvent only when the state changes.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;

/// <summary>
/// Asks the AR server under ConfigManager.config.server_url. Answers reach the callback on the main
/// thread as JSON; a failed request hands null. Also reports network reachability changes.
/// </summary>
public class HttpHelper : MonoBehaviour
{
    public delegate void OnResponse(JsonData json);
    public delegate void NetWorkStateChange(bool isConnect);

    public static HttpHelper instance;
    public event NetWorkStateChange OnNetWorkStateChangeEvent;
    /// <summary>
    /// One client serves both these posts and DownloadHelperEx's fetches, so its 10-second timeout
    /// applies to both.
    /// </summary>
    public static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };
    NetworkReachability m_Reachability;

    void Awake()
    {
        instance = this;
        // The starting state is recorded here so the first Update reports nothing until the state
        // actually changes.
        m_Reachability = Application.internetReachability;
    }

    public static HttpHelper getInstance()
    {
        return instance;
    }

    public static void doLogin(string user, string pass, OnResponse callback)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("user", user);
        form.Add("pass", pass);
        post("/login.php", form, callback);
    }

    //按云识别的目标ID取目标信息
    public static void getTargetInfo(string targetId, OnResponse callback)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("id", targetId);
        post("/target.php", form, callback);
    }

    public static void getWebResource(int lid, OnResponse callback)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("lid", lid.ToString());
        post("/resource.php", form, callback);
    }

    static void post(string page, Dictionary<string, string> form, OnResponse callback)
    {
        // The page name is appended to server_url, e.g. server_url followed by "/login.php".
        string url = ConfigManager.config.server_url + page;
        Task.Run(async () =>
        {
            JsonData json = null;
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form));
                json = JsonMapper.ToObject(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                MyHelper.showWarningMsg(url + ":" + ex.Message);
            }
            // The callback is queued even after a failure, with json still null, so every caller
            // must accept null.
            Loom.QueueOnMainThread(() => callback(json));
        });
    }

    public void uploadCancel()
    {
        uploadHelper.instance.cancel();
    }

    void Update()
    {
        NetworkReachability reachability = Application.internetReachability;
        if (reachability != m_Reachability)
        {
            m_Reachability = reachability;
            if (OnNetWorkStateChangeEvent != null)
            {
                // Any reachable state, whatever the connection type, is reported as true.
                OnNetWorkStateChangeEvent(reachability != NetworkReachability.NotReachable);
            }
        }
    }
}
