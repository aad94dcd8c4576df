/*
 * Owns one LuaScriptMgr and runs Lua functions through it. doInit creates the manager and executes
 * the Common script from Resources. doLuaFuncByFile reads a script from the Lua path, decrypting
 * it when asked, caches its text by relative path and passes it to doLuaFuncByText, which executes
 * each new chunk once and then calls module.function. clearScript unloads every recorded module
 * and empties both caches. Engine ticks reach the manager only from tsParsed on, or in
 * ResourceScene.
 */
using UnityEngine;
using System.Collections.Generic;
using LuaInterface;
using System.IO;

class LuaManager : MonoBehaviour
{
    static LuaManager _instance;
    public static LuaManager instance;

    /// <summary>
    /// Created by Start or by the first function call; while it is null the tick methods do
    /// nothing.
    /// </summary>
    LuaScriptMgr mgr;

    /// <summary>
    /// Maps each relative script path to its source text. A path present here is not executed
    /// again, because doLuaFuncByFile then passes needLoad false.
    /// </summary>
    Dictionary<string, string> m_scripts = new Dictionary<string, string>();

    /// <summary>
    /// Holds one module name per executed chunk, in load order; clearScript passes each one to
    /// Common.unLoad.
    /// </summary>
    List<string> m_Modules = new List<string>();

    public LuaManager()
    {
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (mgr == null)
            doInit();
    }

    public void doInit()
    {
        CSharpHelper.doInit();
        mgr = new LuaScriptMgr();
        mgr.Start();
        // The Common chunk runs right after the manager starts, because clearScript calls
        // Common.unLoad through it.
        string common=loadCommonLua();
        mgr.lua.DoString(common, "Common", null);
    }

    public static void doDestroy()
    {
        if (instance != null)
        {
            GameObject go = instance.gameObject;
            // DestroyImmediate runs OnDestroy at once and releases the old manager. The freshly
            // added component starts with empty caches, its Awake resets instance and its Start
            // builds a new manager.
            DestroyImmediate(instance);
            go.AddComponent<LuaManager>();
        }
    }

    void OnDestroy()
    {
        if (mgr != null)
        {
            mgr.Destroy();
        }
    }

    public string loadCommonLua()
    {
        TextAsset textAsset = Resources.Load("LuaFiles/Logic/Common") as TextAsset;
        if (textAsset == null)
        {
            MyHelper.showLogMsg("common == null");
        }
        string common = textAsset.text;
        MyHelper.showLogMsg("common");
        return common;
    }

    public void clearScript()
    {
        for (int i = 0; i <= m_Modules.Count - 1; i++)
        {
            mgr.lua.DoString("Common.unLoad('" + m_Modules[i] + "')");
        }
        m_scripts.Clear();
        m_Modules.Clear();
    }

    public void removeScript(string luaFile)
    {
        if (m_scripts != null && m_scripts.ContainsKey(luaFile))
        {
            // Only the cache entry is dropped. The next call for this file reads and executes it
            // again and records the module name a second time.
            m_scripts.Remove(luaFile);
        }
    }

    public object[] doLuaFuncByFile(string luaFile, string moduleName, string funcName,bool decode, params object[] args)
    {
        string luaRoot = GlobalVariables.getLuaPath();
        // The relative path is both the cache key and the chunk name. For example "Logic/A.lua" is
        // read from the Lua root plus "/Logic/A.lua" but cached as "Logic/A.lua".
        string chunkName = luaFile;
        luaFile = luaRoot + "/" + luaFile;
        if (!File.Exists(luaFile))
        {
            MyHelper.showWarningMsg(luaFile + ": is not exist");
            return null;
        }

        string luaText = string.Empty;
        bool needLoad = true;
        if (m_scripts.ContainsKey(chunkName))
        {
            luaText = m_scripts[chunkName];
            needLoad = false;
        }
        else
        {
            if (decode)
            {
                List<string> lines = MyHelper.readFileEx(luaFile);
                luaText = GlobalVariables.cry.Decrypt(lines,true);
            }
            else
            {
                luaText = MyHelper.readFile(luaFile);
            }
            m_scripts.Add(chunkName, luaText);
        }

        return doLuaFuncByText(chunkName,luaText, moduleName, funcName,needLoad, args);
    }

    public object[] doLuaFuncByText(string chunkName, string luaText, string moduleName, string funcName, bool needLoad, params object[] args)
    {
        if (mgr == null || mgr.lua == null)
        {
            doInit();
        }
        // Unity appends "(Clone)" to instantiated object names, so module "Panel(Clone)" with
        // funcName "onClick" resolves to "Panel.onClick"; an empty module name calls a global
        // function.
        moduleName = moduleName.Replace("(Clone)", string.Empty);
        if (needLoad)
        {
            mgr.lua.DoString(luaText, chunkName);
            m_Modules.Add(moduleName);
        }
        if (moduleName != string.Empty)
        {
            funcName = moduleName + "." + funcName;
        }
        LuaFunction func = mgr.GetLuaFunction(funcName);

        if (func == null)
        {
            // A function that Lua does not define yields null instead of throwing.
            return null;
        }

        return func.Call(args);
    }

    public void registerLuaFunction(object classObj)
    {
        // Needs mgr to exist, so it must run after doInit.
        LuaRegistrationHelper.TaggedInstanceMethods(mgr.lua, classObj);

    }

    /// <summary>
    /// The Lua update hooks run only from tsParsed on, or in ResourceScene.
    /// </summary>
    void Update()
    {
        if (mgr != null)
        {
            if (GlobalVariables.currState >= GlobalDefine.trackState.tsParsed || Application.loadedLevelName.Equals("ResourceScene"))
            {
                mgr.Update();
            }
        }
    }
    void LateUpdate()
    {
        if (mgr != null)
        {
            if (GlobalVariables.currState >= GlobalDefine.trackState.tsParsed || Application.loadedLevelName.Equals("ResourceScene"))
            {
                mgr.LateUpate();
            }
        }
    }

    void FixedUpdate()
    {
        if (mgr != null)
        {
            if (GlobalVariables.currState >= GlobalDefine.trackState.tsParsed || Application.loadedLevelName.Equals("ResourceScene"))
            {
                mgr.FixedUpdate();
            }
        }
    }
}
