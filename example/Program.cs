// The host's part: plays Unity's role for the app. It sets the screen and folders, starts scene 0,
// runs the player loop and takes a person's input as typed lines on standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;

public static class Host
{
    /// <summary>
    /// Number arguments are parsed with the invariant culture, so a command such as "wait 0.5" uses
    /// a dot as the decimal separator under any system locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>Registers the scenes, sets the folders under <paramref name="dataDir"/> and loads scene 0.</summary>
    public static void Start(string dataDir)
    {
        // Both folders sit under the given data folder and are created up front;
        // Directory.CreateDirectory also succeeds when a folder already exists, so a restart with
        // the same folder keeps what earlier runs wrote there.
        Player.persistentDataPath = Path.Combine(dataDir, "persistent");
        Player.temporaryCachePath = Path.Combine(dataDir, "cache");
        Directory.CreateDirectory(Player.persistentDataPath);
        Directory.CreateDirectory(Player.temporaryCachePath);
        // Cleared here because Main's input loop stops as soon as this flag is true.
        Player.quitRequested = false;
        // The scene names and prefabs must be registered before LoadScene looks "LoadingScene" up
        // by name.
        Scenes.Register();
        Player.LoadScene("LoadingScene");
    }

    public static GameObject Find(string name)
    {
        // An active object wins over an inactive one of the same name; the fallback still finds
        // hidden panels, so "show" can inspect them. Among several matches, the first in
        // SceneObjects order is used.
        GameObject go = Player.SceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy)
            ?? Player.SceneObjects.FirstOrDefault(g => g.name == name);
        // Returns null after printing; the input commands then skip their action but still run a
        // frame.
        if (go == null) Console.WriteLine("no object " + name);
        return go;
    }

    static float F(string s) { return float.Parse(s, Inv); }

    /// <summary>Carries out one command line; input commands then run one frame.</summary>
    public static void Execute(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps, so "
        // click   BtnMenu " becomes ["click", "BtnMenu"].
        string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        GameObject go;
        switch (a[0])
        {
            // wait, show and quit return early and never reach Player.Frame; wait instead runs the
            // player loop for the given seconds.
            case "wait": Player.Run(F(a[1])); return;
            case "show": Show(a.Length > 1 ? Find(a[1]) : null); return;
            case "quit": Player.quitRequested = true; return;
            case "click": if ((go = Find(a[1])) != null) Pointer.Click(go); break;
            case "press": if ((go = Find(a[1])) != null) Pointer.Down(go); break;
            case "release": if ((go = Find(a[1])) != null) Pointer.Up(go); break;
            case "touch":
            // touch and drag both replace the touch list with one point, which stays held across
            // frames until "up" clears it.
            case "drag": Player.touches = new[] { new Vector2(F(a[1]), F(a[2])) }; break;
            case "touch2":
            case "drag2": Player.touches = new[] { new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])) }; break;
            case "up": Player.touches = new Vector2[0]; break;
            case "tilt": Player.acceleration = new Vector3(F(a[1]), F(a[2]), F(a[3])); break;
            case "gyro": Player.gyroAttitude = new Quaternion(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
            case "see": CloudRecoBehaviour.See(a[1]); break;
            case "track":
                // Every TrackableBehaviour gets the same status; the argument must name a Status
                // member, since Enum.Parse throws otherwise.
                foreach (TrackableBehaviour t in (TrackableBehaviour[])UnityEngine.Object.FindObjectsOfType(typeof(TrackableBehaviour)))
                    t.SetStatus((TrackableBehaviour.Status)Enum.Parse(typeof(TrackableBehaviour.Status), a[1]));
                break;
            case "page":
                foreach (UniWebView web in (UniWebView[])UnityEngine.Object.FindObjectsOfType(typeof(UniWebView))) web.Open(a[1]);
                break;
            // Any argument other than "off" counts as connected.
            case "net": Player.reachability = a[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
            default: Console.WriteLine("unknown command " + a[0]); return;
        }
        // One frame runs after each input command so the new input reaches the components' Update
        // before the next line is read.
        Player.Frame();
    }

    /// <summary>Prints the scene tree, or one object in detail.</summary>
    public static void Show(GameObject go)
    {
        if (go == null)
        {
            Console.WriteLine("scene " + Application.loadedLevelName);
            foreach (GameObject root in Player.SceneObjects.Where(g => g.transform.parent == null)) Tree(root.transform, 1);
            return;
        }
        Transform t = go.transform;
        // The header shows world position, euler rotation and local scale; the Transform is then
        // skipped in the component list below.
        Console.WriteLine(go.name + (go.activeSelf ? "" : " (inactive)") + " position " + t.position + " rotation " + (t.eulerAngles + Vector3.zero) + " scale " + t.localScale);
        foreach (Component c in go.GetComponents<Component>())
        {
            string detail = "";
            if (c is Text) detail = " \"" + ((Text)c).text + "\"";
            else if (c is Behaviour && !((Behaviour)c).enabled) detail = " (disabled)";
            // Renderer assigns rather than appends, so its own enabled state decides the marker.
            if (c is Renderer) detail = ((Renderer)c).enabled ? "" : " (disabled)";
            if (c is AudioSource) detail += ((AudioSource)c).isPlaying ? " playing" : " stopped";
            if (c is Animator) detail += " " + string.Join(",", ((Animator)c).bools.Where(kv => kv.Value).Select(kv => kv.Key));
            if (c is VideoPlaybackBehaviour) detail += " " + ((VideoPlaybackBehaviour)c).CurrentState;
            if (!(c is Transform)) Console.WriteLine("  " + c.GetType().Name + detail);
        }
    }

    static void Tree(Transform t, int depth)
    {
        // Two spaces per level; roots are printed at depth 1, so they are indented by two.
        Console.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)"));
        for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth + 1);
    }

    public static void Main(string[] args)
    {
        MyHelper.showLog = Array.IndexOf(args, "--log") >= 0;
        int i = Array.IndexOf(args, "--data");
        // "--data" takes the next argument as the data folder; without it, or when it is the last
        // argument, "appdata" beside the executable is used.
        Start(i >= 0 && i + 1 < args.Length ? args[i + 1] : Path.Combine(AppContext.BaseDirectory, "appdata"));
        // A first tenth of a second lets scene 0 start up before the first command is read.
        Player.Run(0.1f);
        string line;
        // Reading stops on the "quit" command or at the end of standard input.
        while (!Player.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Execute(line);
        }
    }
}
