// Stand-in for the CaptureAndSave plugin: nothing is rendered, so it saves a blank placeholder
// picture in the phone's album folder (under the persistent path) and prints its path.
using System;
using System.IO;
using UnityEngine;

public class CaptureAndSave : MonoBehaviour
{
    public void CaptureAndSaveToAlbum()
    {
        string dir = Path.Combine(Application.persistentDataPath, "DCIM", "Camera");
        Directory.CreateDirectory(dir);
        string file = Path.Combine(dir, "IMG_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png");
        File.WriteAllBytes(file, new byte[0]);
        Debug.Log("CaptureAndSave: saved " + file);
    }
}
