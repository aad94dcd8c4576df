// Replacement for the uLua LuaInterface bridge, handing on to NLua. Scripts reach the game's
// classes by their names (CSharpHelper, MyHelper, GameObject, Vector3 ...), as the real binder
// gives them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace LuaInterface
{
    public class LuaFunction
    {
        readonly NLua.LuaFunction m_Function;
        internal LuaFunction(NLua.LuaFunction function) { m_Function = function; }

        /// <summary>The function's results, or null when it returns none.</summary>
        public object[] Call(params object[] args)
        {
            object[] results = m_Function.Call(args);
            return results == null || results.Length == 0 ? null : results;
        }
    }

    public class LuaState : IDisposable
    {
        internal readonly NLua.Lua L = new NLua.Lua();
        static Dictionary<string, Type> s_Types;

        public LuaState()
        {
            L.State.Encoding = Encoding.UTF8;
            L.LoadCLRPackage();
            L.RegisterFunction("__gameTypeName", typeof(LuaState).GetMethod("GameTypeName", BindingFlags.Static | BindingFlags.NonPublic));
            foreach (Assembly a in GameAssemblies()) L.DoString("luanet.load_assembly('" + a.GetName().Name + "')");
            L.DoString(@"local import_type = luanet.import_type
setmetatable(_G, { __index = function(t, name)
    local full = __gameTypeName(name)
    if full == nil then return nil end
    local ty = import_type(full)
    rawset(t, name, ty)
    return ty
end })", "binder");
        }

        static IEnumerable<Assembly> GameAssemblies()
        {
            string[] names = { "Assembly-CSharp", "UnityEngine", "Plugins" };
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => names.Contains(a.GetName().Name));
        }

        static string GameTypeName(string name)
        {
            if (s_Types == null)
            {
                s_Types = new Dictionary<string, Type>();
                foreach (Type t in GameAssemblies().SelectMany(a => a.GetExportedTypes()).Where(t => !t.IsNested))
                    if (!s_Types.ContainsKey(t.Name) || t.Namespace == null) s_Types[t.Name] = t;
            }
            Type type;
            return s_Types.TryGetValue(name, out type) ? type.FullName : null;
        }

        public object[] DoString(string chunk) { return L.DoString(chunk); }
        public object[] DoString(string chunk, string chunkName) { return L.DoString(chunk, chunkName); }
        /// <summary>
        /// The env table is ignored and the chunk runs in the global environment, whereas uLua's
        /// overload sets env as the chunk's environment.
        /// </summary>
        public object[] DoString(string chunk, string chunkName, NLua.LuaTable env) { return L.DoString(chunk, chunkName); }

        /// <summary>The function at a dotted path such as "Module.func", or null when there is none.</summary>
        public LuaFunction GetFunction(string path)
        {
            string[] parts = path.Split('.');
            object o = L[parts[0]];
            for (int i = 1; i < parts.Length && o != null; i++)
                o = o is NLua.LuaTable ? ((NLua.LuaTable)o)[parts[i]] : null;
            return o is NLua.LuaFunction ? new LuaFunction((NLua.LuaFunction)o) : null;
        }

        public void Dispose() { L.Dispose(); }
    }

    public class LuaScriptMgr
    {
        public LuaState lua;

        public void Start() { lua = new LuaState(); }
        public LuaFunction GetLuaFunction(string name) { return lua == null ? null : lua.GetFunction(name); }
        void CallGlobal(string name)
        {
            LuaFunction f = GetLuaFunction(name);
            if (f != null) f.Call();
        }
        public void Update() { CallGlobal("Update"); }
        public void LateUpate() { CallGlobal("LateUpdate"); }
        public void FixedUpdate() { CallGlobal("FixedUpdate"); }
        public void Destroy()
        {
            if (lua != null) lua.Dispose();
            lua = null;
        }
    }

    public static class LuaRegistrationHelper
    {
        public static void TaggedInstanceMethods(LuaState lua, object o) { NLua.LuaRegistrationHelper.TaggedInstanceMethods(lua.L, o); }
    }
}
