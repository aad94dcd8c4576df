// Stand-in for Unity's engine: time, input, screen, application, resources, asset bundles, WWW,
// camera projection, the plain components (Light, Renderer, Collider, Animator, audio) and Debug.
// The host sets input, screen size, folders and network state through Player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }
    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude { get { return Player.gyroAttitude; } }
    }

    public static class Input
    {
        static Touch[] m_Touches = new Touch[0];
        static bool m_WasDown;
        static Vector3 m_Mouse;
        static bool m_DownThisFrame;
        static readonly Gyroscope m_Gyro = new Gyroscope();

        internal static void NextFrame()
        {
            Vector2[] p = Player.touches;
            Touch[] next = new Touch[p.Length];
            for (int i = 0; i < p.Length; i++)
            {
                bool had = i < m_Touches.Length;
                next[i].position = p[i];
                next[i].deltaPosition = had ? p[i] - m_Touches[i].position : Vector2.zero;
                // This stub reports only Began, Moved or Stationary; a lifted finger simply
                // vanishes from the list, unlike Unity, which reports it once as Ended.
                next[i].phase = !had ? TouchPhase.Began : next[i].deltaPosition.magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
            }
            m_Touches = next;
            if (p.Length > 0) m_Mouse = p[0];
            m_DownThisFrame = p.Length > 0 && !m_WasDown;
            m_WasDown = p.Length > 0;
        }

        public static int touchCount { get { return m_Touches.Length; } }
        public static Touch GetTouch(int index) { return m_Touches[index]; }
        /// <summary>The first touch, or where the last touch ended.</summary>
        public static Vector3 mousePosition { get { return m_Mouse; } }
        public static bool GetMouseButton(int button) { return button == 0 && m_Touches.Length > 0; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && m_DownThisFrame; }
        public static Vector3 acceleration { get { return Player.acceleration; } }
        public static Gyroscope gyro { get { return m_Gyro; } }
    }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public static class Screen
    {
        public static int width { get { return Player.screenWidth; } }
        public static int height { get { return Player.screenHeight; } }
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
    }

    public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform it is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get { return Player.persistentDataPath; } }
        public static string temporaryCachePath { get { return Player.temporaryCachePath; } }
        public static NetworkReachability internetReachability { get { return Player.reachability; } }
        public static string loadedLevelName { get { return Player.loadedLevelName; } }
        public static void LoadLevel(string name) { Player.RequestScene(name); }
        public static void LoadLevel(int index) { Player.RequestScene(Player.SceneName(index)); }
        public static AsyncOperation LoadLevelAsync(string name) { return Player.RequestSceneAsync(name); }
        public static void Quit() { Debug.Log("Application.Quit"); Player.quitRequested = true; }
        /// <summary>
        /// Only logs the address in this stub, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>A registered prefab, else the text file Resources/&lt;path&gt;.* as a TextAsset.</summary>
        public static Object Load(string path)
        {
            Object prefab = Player.Prefab(path);
            if (prefab != null) return prefab;
            string dir = Path.Combine(Player.resourcesPath, Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
    }

    /// <summary>
    /// The stand-in's plain bundle format: one line "GameObject NAME [Component ...]" (a blank object
    /// with a Renderer and the listed engine components) or "AudioClip NAME". Any other file fails to
    /// load, as a file that is not a bundle does in the engine: CreateFromFile returns null.
    /// </summary>
    public class AssetBundle : Object
    {
        public Object mainAsset { get; private set; }
        public static AssetBundle CreateFromFile(string path)
        {
            string[] words = File.ReadAllText(path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2 || (words[0] != "AudioClip" && words[0] != "GameObject")) return null;
            AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
            if (words[0] == "AudioClip") bundle.mainAsset = new AudioClip { name = words[1] };
            else if (words[0] == "GameObject")
                bundle.mainAsset = Player.BuildAsset(() =>
                {
                    GameObject go = new GameObject(words[1]);
                    go.AddComponent<Renderer>();
                    foreach (string c in words.Skip(2)) go.AddComponent(Type.GetType("UnityEngine." + c, true));
                    return go;
                });
            return bundle;
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && mainAsset != null) mainAsset.destroyed = true;
            destroyed = true;
        }
    }

    /// <summary>Reads file:// and http:// addresses for real, in the background.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> m_Task;
        readonly string m_Url;
        public WWW(string url)
        {
            m_Url = url;
            if (url.StartsWith("file://"))
            {
                string path = url.Substring(7);
                while (path.StartsWith("//")) path = path.Substring(1);
                m_Task = Task.Run(() => File.ReadAllBytes(path));
            }
            else m_Task = client.GetByteArrayAsync(url);
        }
        public bool isDone { get { return m_Task.IsCompleted; } }
        /// <summary>
        /// Gives an empty clip named after the address and ignores the downloaded bytes, unlike
        /// Unity, which builds the clip from the downloaded data.
        /// </summary>
        public AudioClip audioClip { get { return new AudioClip { name = Path.GetFileNameWithoutExtension(m_Url) }; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public static Camera main { get { return (Camera)FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera"); } }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((v.x / (h * aspect) + 1) * 0.5f * Screen.width, (v.y / h + 1) * 0.5f * Screen.height, v.z);
        }
    }

    public class Light : Behaviour { }
    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Bounds here are centred on the position and sized by the scale, unlike Unity, which
        /// takes them from the rendered mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class Collider : Component { public bool enabled = true; }
    public class Collision { public GameObject gameObject; }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Plays nothing, and isPlaying stays true until Pause or Stop, unlike Unity, where it
        /// turns false once a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; Debug.Log("AudioSource.Play " + (clip == null ? "(no clip)" : clip.name)); }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }
}
