/*
 * Downloads a set of server files one after another on a new background thread, writing each to
 * its local path and unpacking each .lzma file into an .assetbundle beside it. After each file it
 * calls onDownLoadSuccess on that same thread with the file name and whether the file succeeded.
 * init has to run after ConfigManager.config is loaded and before downLoad, because downLoad
 * builds its URLs from the address init stores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Fetches server-relative files into local paths on a worker thread, unpacks .lzma files to
/// .assetbundle, and reports each file by name to onDownLoadSuccess from that thread.
/// </summary>
public class DownloadHelperEx : MonoBehaviour
{
    public delegate void downloadSuccess(string assetName, bool success);

    public static DownloadHelperEx instance;
    public downloadSuccess onDownLoadSuccess;
    string m_ServerAddress;

    void Awake()
    {
        instance = this;
    }

    public void init()
    {
        m_ServerAddress = "http://" + ConfigManager.config.server_ip + ":" + ConfigManager.config.server_port + "/";
    }

    public void downLoad(Dictionary<string, string> urlToLocal)
    {
        // The callback and server address are copied when downLoad is called, so changing them
        // later does not affect a batch already running.
        downloadSuccess callback = onDownLoadSuccess;
        string server = m_ServerAddress;
        new Thread(() =>
        {
            foreach (KeyValuePair<string, string> kv in urlToLocal)
            {
                // A failed file is still reported and does not stop the loop; the next file is
                // fetched after it.
                bool success = fetch(server + kv.Key, kv.Value);
                try
                {
                    // Only the last path segment is reported, e.g. "ARServer/upload/1/2/3" gives
                    // "3".
                    callback(Path.GetFileName(kv.Key), success);
                }
                catch (Exception ex)
                {
                    MyHelper.showErrorMsg(ex.ToString());
                }
            }
        }).Start();
    }

    static bool fetch(string url, string localPath)
    {
        try
        {
            // .Result blocks this worker thread until the bytes arrive or the shared client's
            // 10-second timeout throws.
            byte[] data = HttpHelper.client.GetByteArrayAsync(url).Result;
            Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            File.WriteAllBytes(localPath, data);
            if (localPath.EndsWith(GlobalDefine.rarExt))
            {
                MyHelper.DecompressFileLZMA(localPath, localPath.Replace(GlobalDefine.rarExt, ".assetbundle"), true);
            }
            return true;
        }
        catch (Exception ex)
        {
            MyHelper.showWarningMsg(url + ":" + ex.Message);
            return false;
        }
    }
}
