/*
 * Copies a file into a DCIM/album folder under the persistent data path, creating the folder and
 * overwriting any same-named file, and returns the new path.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Phone-side file helpers.
/// </summary>
public class ExtendHelper : MonoBehaviour
{
    public static ExtendHelper instance;

    void Awake()
    {
        instance = this;
    }

    //把文件复制到手机相册目录，返回新路径
    public string copyFileToCamera(string file, string album, string name)
    {
        string dir = Application.persistentDataPath + "/DCIM/" + album;
        Directory.CreateDirectory(dir);
        string path = dir + "/" + name;
        File.Copy(file, path, true);
        return path;
    }
}
