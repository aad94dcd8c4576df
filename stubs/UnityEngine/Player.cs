// Stand-in for Unity's engine: the player loop that a host drives frame by frame, scene and prefab
// registration, object lifetime, messages, coroutines and invokes. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner; internal IEnumerator routine; internal string name;
        internal object wait; internal float resumeAt; internal int frame; internal bool done;
    }
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }

    /// <summary>The host's side of the engine: what Unity's player does around the scripts.</summary>
    public static class Player
    {
        internal class Invocation { public MonoBehaviour owner; public string name; public float at, rate; }

        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyLater = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool building, buildingAsset;
        static string pendingScene;
        static AsyncOperation pendingAsync;

        public static float frameTime = 0.02f;
        public static int screenWidth = 1080, screenHeight = 1920;
        public static string persistentDataPath = "", temporaryCachePath = "";
        public static string resourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quitRequested;
        public static string loadedLevelName = "";
        public static int frameCount;
        public static Vector2[] touches = new Vector2[0];
        public static Vector3 acceleration = new Vector3(0, -1, 0);
        public static Quaternion gyroAttitude = Quaternion.identity;

        public static void AddScene(string name, Action build)
        {
            scenes.RemoveAll(s => s.Key == name);
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }
        public static void AddPrefab(string path, Func<GameObject> build) { prefabs[path] = BuildAsset(build); }
        public static T BuildAsset<T>(Func<T> build)
        {
            buildingAsset = true;
            try { return build(); } finally { buildingAsset = false; }
        }
        internal static Object Prefab(string path) { Object o; return prefabs.TryGetValue(path, out o) ? o : null; }
        public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(g => !g.destroyed); } }

        internal static string SceneName(int index) { return scenes[index].Key; }

        /// <summary>Unloads the current scene and builds the named one whole, then wakes it.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject g in objects.ToList()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyLater.Clear();
            loadedLevelName = name;
            building = true;
            // A name that was never registered with AddScene makes First throw
            // InvalidOperationException. Unity instead logs an error for a scene that is not in
            // the build settings.
            try { scenes.First(s => s.Key == name).Value(); }
            finally { building = false; }
            foreach (GameObject g in objects.ToList()) if (g.transform.parent == null) AwakeTree(g);
        }
        internal static void RequestScene(string name) { pendingScene = name; }
        internal static AsyncOperation RequestSceneAsync(string name) { pendingAsync = new AsyncOperation { scene = name }; return pendingAsync; }

        internal static void AwakeTree(GameObject root)
        {
            if (building || root.isAsset) return;
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>()) if (!mb.awoken) Awake(mb);
        }
        internal static void Awake(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.time += frameTime;
            Time.deltaTime = frameTime;
            Input.NextFrame();
            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && Runs(mb)) { mb.started = true; object r = Call(mb, "Start"); if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null); }
            // FixedUpdate runs exactly once per frame here, right before Update. Unity runs it
            // zero or more times per frame on its own fixed timestep, independent of the frame
            // rate.
            Phase(live, "FixedUpdate");
            Resume(c => c.wait is WaitForFixedUpdate);
            Phase(live, "Update");
            foreach (Invocation inv in invokes.ToList())
            {
                if (!invokes.Contains(inv) || inv.at > Time.time) continue;
                if (inv.rate < 0) invokes.Remove(inv); else inv.at += inv.rate;
                if (inv.owner) CallMessage(inv.owner, inv.name, null);
            }
            Resume(c => c.frame < frameCount && (c.wait == null || c.wait is WaitForSeconds && Time.time >= c.resumeAt
                || c.wait is WWW && ((WWW)c.wait).isDone || c.wait is AsyncOperation && ((AsyncOperation)c.wait).isDone
                || c.wait is Coroutine && ((Coroutine)c.wait).done));
            Phase(live, "LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (Object o in destroyLater.ToList()) DestroyNow(o);
            destroyLater.Clear();
            if (pendingAsync != null && pendingAsync.allowSceneActivation)
            {
                AsyncOperation op = pendingAsync; pendingAsync = null; pendingScene = null;
                LoadScene(op.scene); op.isDone = true;
            }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        /// <summary>Runs frames for the given seconds, paced to real time, or until the app quits.</summary>
        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / frameTime));
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < n && !quitRequested; i++)
            {
                Frame();
                int ahead = (int)((i + 1) * frameTime * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) System.Threading.Thread.Sleep(ahead);
            }
        }

        static List<MonoBehaviour> Live() { return objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList(); }
        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }
        static void Phase(List<MonoBehaviour> live, string name)
        {
            foreach (MonoBehaviour mb in live) if (mb.started && Runs(mb)) Call(mb, name);
        }

        internal static MethodInfo FindMethod(Type type, string name, int maxArgs)
        {
            string key = type.FullName + "." + name + maxArgs;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= maxArgs);
            return methods[key] = m;
        }
        static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Invoke(mb, m, null);
        }
        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException ex) { Debug.LogError(ex.InnerException); }
            catch (Exception ex) { Debug.LogError(ex); }
            return null;
        }
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            if (m == null) return false;
            object r = Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, name);
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception ex) { Debug.LogError(ex); c.done = true; return; }
            object w = c.routine.Current;
            if (w is IEnumerator) w = StartCoroutine(c.owner, (IEnumerator)w, null);
            c.wait = w is YieldInstruction || w is WWW ? w : null;
            c.frame = frameCount;
            if (w is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)w).seconds;
        }
        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || !coroutines.Contains(c)) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (!ready(c)) continue;
                Step(c);
                if (c.done) coroutines.Remove(c);
            }
        }
        internal static void StopInactiveCoroutines()
        {
            coroutines.RemoveAll(c => !c.owner || !c.owner.gameObject.activeInHierarchy);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject g = o as GameObject;
            if (g != null)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToList()) DestroyNow(c);
                g.transform.SetParentRaw(null);
                g.destroyed = true;
                objects.Remove(g);
                return;
            }
            Component comp = o as Component;
            if (comp is MonoBehaviour && ((MonoBehaviour)comp).awoken) Call((MonoBehaviour)comp, "OnDestroy");
            o.destroyed = true;
            if (comp != null && !(comp is Transform)) comp.go.components.Remove(comp);
            coroutines.RemoveAll(c => c.owner == comp);
            invokes.RemoveAll(i => i.owner == comp);
        }

        /// <summary>Deep copy of a game object and its children, their components' fields copied.</summary>
        internal static Object Clone(Object original)
        {
            GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, null, map);
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
            copy.name = src.name + "(Clone)";
            AwakeTree(copy);
            return original is Component ? map[original] : copy;
        }
        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            g.tag = src.tag;
            g.SetActive(src.activeSelf);
            map[src] = g; map[src.transform] = g.transform;
            Transform t = g.transform, s = src.transform;
            t.SetParentRaw(parent);
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (s is RectTransform) ((RectTransform)t).sizeDelta = ((RectTransform)s).sizeDelta;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in s.children) CloneTree(child.gameObject, t, map);
            return g;
        }
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field not marked NonSerialized is copied, private ones
                    // included, and values that are not Unity objects are copied by reference. A
                    // List field, for example, ends up shared between original and clone. Unity's
                    // Instantiate copies only serialized fields (public or SerializeField) and
                    // gives the clone its own copies of serialized lists and arrays.
                    if (f.IsNotSerialized) continue;
                    object v = f.GetValue(from);
                    Object uo = v as Object, mapped;
                    f.SetValue(to, uo != null && map.TryGetValue(uo, out mapped) ? mapped : v);
                }
        }
    }
}
