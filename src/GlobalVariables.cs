/*
 * Holds app-wide static state and builds matching local and server paths for downloaded content.
 * Local paths sit under a "data" folder inside Application.persistentDataPath, and server URIs
 * repeat the same layout under "ARServer", so a pair can be handed straight to DownloadHelperEx.
 * checkOption reads the current target's permissions from MyImageTargetBehaviour.targetInfo.
 */
using UnityEngine;

/// <summary>
/// Values shared by the scenes, the local and server paths of downloaded content, and the current
/// target's options.
/// </summary>
public class GlobalVariables
{
    public static int UserId;
    /// <summary>
    /// Every run starts with no target found.
    /// </summary>
    public static GlobalDefine.trackState currState = GlobalDefine.trackState.tsFree;
    public static MyCrypt cry = new MyCrypt(GlobalDefine.luaKey);

    //所有下载的数据都在此目录下，清除缓存时删除
    static string getDataPath()
    {
        return Application.persistentDataPath + "/data";
    }

    public static string getLuaPath()
    {
        return getDataPath() + "/lua";
    }

    /// <summary>
    /// Worked example: (1, 2, 3) gives "&lt;persistentDataPath&gt;/data/upload/1/2/3", the local
    /// twin of getURI's "ARServer/upload/1/2/3".
    /// </summary>
    public static string getLocalPath(int projectId, int targetId, int subId)
    {
        return string.Format("{0}/upload/{1}/{2}/{3}", getDataPath(), projectId, targetId, subId);
    }

    public static string getAppResourcePath(int lid)
    {
        return getDataPath() + "/AppResources/" + lid;
    }

    public static string getURI(int projectId, int targetId, int subId)
    {
        return string.Format("ARServer/upload/{0}/{1}/{2}", projectId, targetId, subId);
    }

    public static string getResourceURI(int lid, int subId)
    {
        return string.Format("ARServer/AppResources/{0}/{1}", lid, subId);
    }

    /// <summary>
    /// The current target's flag for the option; every option is allowed while there is no target.
    /// </summary>
    public static bool checkOption(GlobalDefine.optionType type, bool tell = false)
    {
        MyImageTargetBehaviour.TargetInfo info = MyImageTargetBehaviour.targetInfo;
        if (info == null)
        {
            return true;
        }
        bool allow = false;
        switch (type)
        {
            case GlobalDefine.optionType.otGyro: allow = info.gyro; break;
            case GlobalDefine.optionType.otRotation: allow = info.rotation; break;
            case GlobalDefine.optionType.otScale: allow = info.scale; break;
            case GlobalDefine.optionType.otCutImage: allow = info.cutImage; break;
            case GlobalDefine.optionType.otRec: allow = info.rec; break;
            case GlobalDefine.optionType.otChangeCamera: allow = info.changeCamera; break;
        }
        // A tip appears only when the option is refused and tell is true; with no target the
        // method returns true without a tip.
        if (!allow && tell)
        {
            Tips.instance.ShowTip(MyString.NOT_ALLOW);
        }
        return allow;
    }
}
