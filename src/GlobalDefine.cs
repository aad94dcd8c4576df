/// <summary>
/// Fixed values shared by the app: file extensions, share texts, the server's error texts and codes,
/// and the Lua file key.
/// </summary>
public class GlobalDefine
{
    public const string luaExt = ".lua";
    //下载的压缩包扩展名，解压后为.assetbundle
    public const string rarExt = ".lzma";
    public const string shareTitle = "我的AR视频";
    public const string shareContent = "快来看看我用AR拍的视频吧";
    //下载的Lua文件每行用此密钥做AES加密
    public const string luaKey = "ArViewerLuaLineKey-2016-AES-256!";

    //按服务器错误码排列，0表示服务器无应答
    public static readonly string[] Errors =
    {
        "服务器无应答",
        "用户不存在",
        "密码错误",
        "识别目标不存在",
        "资源不存在",
    };

    public static string getErrorInfo(int error)
    {
        if (error < 0 || error >= Errors.Length)
        {
            return "未知错误";
        }
        return Errors[error];
    }

    //服务器的子目标TYPE
    public enum subTargetType
    {
        sttModel = 1,
        sttAudio,
        sttVideo,
        sttButton,
        sttUrl,
    }

    public enum optionType
    {
        otGyro,
        otRotation,
        otScale,
        otCutImage,
        otRec,
        otChangeCamera,
    }

    /// <summary>
    /// LuaManager runs the Lua updates from tsParsed (3) on.
    /// </summary>
    public enum trackState
    {
        tsFree = 0,
        tsFound = 1,
        tsParsed = 3,
    }
}
