using System;
using System.IO;
using System.Net;
using UnityEngine;
using Vuforia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app in the example host as a fresh launch would (new data folders, the AR server
/// stand-in on this machine) and gives input the way the host does.
/// </summary>
public abstract class AppTest : IDisposable
{
    static HttpListener s_Server;
    static readonly TextWriter s_Console = Console.Out;
    readonly StringWriter m_Output = new StringWriter();
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "arviewer-tests", Guid.NewGuid().ToString("N"));

    protected AppTest()
    {
        if (s_Server == null)
            s_Server = ArServer.Start(Path.Combine(AppContext.BaseDirectory, "data"), ArServer.ConfiguredPort());
        GameManager.m_isModelExist = GameManager.m_isMenuPanelOn = false;
        MyImageTargetBehaviour.targetInfo = null;
        GlobalVariables.currState = GlobalDefine.trackState.tsFree;
        ConfigManager.localVersion.Clear();
        J_GyroController.m_GyroEnable = false;
        MyHelper.showLog = false;
        myCloudRecoTrackableEventHandler.currStatus = TrackableBehaviour.Status.UNKNOWN;
        Player.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Player.touches = new Vector2[0];
        Player.acceleration = new Vector3(0, -1, 0);
        Console.SetOut(TextWriter.Synchronized(m_Output));
        Host.Start(Data);
    }

    public void Dispose()
    {
        Player.LoadScene("ArSelectionScene");
        Console.SetOut(s_Console);
    }

    protected string Output { get { return m_Output.ToString(); } }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands) Host.Execute(c);
    }

    /// <summary>Runs frames until the condition holds or the seconds pass.</summary>
    protected static bool Until(Func<bool> done, float seconds = 8)
    {
        for (float t = 0; t < seconds && !done(); t += Player.frameTime) Player.Run(Player.frameTime);
        return done();
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
    }

    protected static GameObject Go(string name) { return Host.Find(name); }
    protected static T Get<T>(string name) { return Go(name).GetComponent<T>(); }

    /// <summary>Opens MainScene and lets the camera see a cloud target until its content exists.</summary>
    protected static void ShowTarget(string id = "1")
    {
        Player.LoadScene("MainScene");
        Do("wait 0.1", "see " + id);
        Assert.True(Until(() => GameManager.m_isModelExist));
    }

    /// <summary>The value of a Lua expression in the scene's Lua state.</summary>
    protected static object Lua(string expression)
    {
        object[] r = LuaManager.instance.doLuaFuncByText("probe", "function __probe() return " + expression + " end", "", "__probe", true);
        return r == null ? null : r[0];
    }
}
