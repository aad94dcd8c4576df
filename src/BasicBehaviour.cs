/*
 * A base MonoBehaviour that wraps each Unity callback in a pair of Lua hooks. It calls a "_before"
 * hook in the object's Lua module, runs the matching virtual do method for subclasses, then calls
 * the "_after" hook. A before hook that returns false skips both the do method and the after hook
 * for that call. Every hook goes through doLuaFunctionEx, which decides once, from ObjectData,
 * whether Lua is active, and remembers hooks whose call returned null so they are not tried again.
 * Animation frame events and tracking-state strings are turned into Lua calls as well.
 */
using UnityEngine;
using LuaInterface;
using System.Collections.Generic;



    /// <summary>
    /// Subclasses override the protected virtual do methods rather than the Unity messages, so the
    /// Lua hooks stay around their code.
    /// </summary>
    public class BasicBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Function names looked up in the Lua module. Scripts must use these exact spellings, for
        /// example fixUpdate_before for FixedUpdate.
        /// </summary>
        const string Awake_Before           = "awake_before";
        const string Awake_After	        = "awake_after";
        const string Start_Before           = "start_before";
        const string Start_After	        = "start_after";
        const string Update_Before	        = "update_before";
        const string Update_After	        = "update_after";
        const string LateUpdate_Before	    = "lateUpdate_before";
        const string LateUpdate_After	    = "lateUpdate_after";
        const string FixedUpdate_Before     = "fixUpdate_before";
        const string FixedUpdate_After	    = "fixUpdate_after";
        const string Input_Before           = "input_before";
        const string Input_After            = "input_after";
        const string OnCollisionEnter_Before     = "onCollisionEnter_before";
        const string OnCollisionEnter_After      = "onCollisionEnter_after";
        const string OnCollisionStay_Before      = "onCollisionStay_before";
        const string OnCollisionStay_After       = "onCollisionStay_after";
        const string OnCollisionExit_Before      = "onCollisionExit_before";
        const string OnCollisionExit_After       = "onCollisionExit_after";
        const string OnTriggerEnter_Before       = "onTriggerEnter_before";
        const string OnTriggerEnter_After        = "onTriggerEnter_after";
        const string OnTriggerStay_Before        = "onTriggerStay_before";
        const string OnTriggerStay_After         = "onTriggerStay_after";
        const string OnTriggerExit_Before        = "onTriggerExit_before";
        const string OnTriggerExit_After         = "onTriggerExit_after";
        const string Frame_Event                 = "frameEvent";
        const string ShowRender_Event            = "OnShowRender";
        ObjectData     ObjData;

        /// <summary>
        /// Hooks whose Lua call returned null. Each is skipped, and counts as success, for the rest
        /// of this component's life.
        /// </summary>
        List<string>   failFunc = new List<string>();

        /// <summary>
        /// Makes the inactive-Lua message print only once.
        /// </summary>
        bool           isShowLog = false;

        /// <summary>
        /// -1 means not yet checked, 0 means Lua is inactive so every hook is skipped and reports
        /// success, and 1 means Lua is active. It is decided on the first hook call and never
        /// re-checked, so later changes to ObjData.ActiveLua have no effect.
        /// </summary>
        int          checkState = -1;

        /// <summary>
        /// Lua module to call into; when left empty, the GameObject's name is used.
        /// </summary>
        public string ModuleName = string.Empty;

        bool doLuaFunction(string func)
        {
            return doLuaFunctionEx(func, gameObject);
        }

        /// <summary>
        /// Returns whether the caller should go on. It is true when the hook is skipped, missing or
        /// returns true, and false only when the Lua function's first result is false. vars become
        /// the Lua arguments; doLuaFunction passes only the GameObject.
        /// </summary>
        bool doLuaFunctionEx(string func, params object[] vars)
        {
            if (failFunc.Contains(func))
                return true;

            if (checkState == 0)
            {
                if(!isShowLog)
                {
                    isShowLog = true;
                    MyHelper.showLogMsg(this.gameObject.name + "checkState == 0");
                }
                return true;
            }
            else if (checkState == -1)
            {
                if (ObjData != null && ObjData.ActiveLua)
                    checkState = 1;
                else
                {
                    if (ObjData == null)
                        MyHelper.showLogMsg("ObjData == null");
                    else if (!ObjData.ActiveLua)
                        MyHelper.showLogMsg("ObjData.ActiveLua==false");
                    checkState = 0;
                    return true;
                }
            }
            

            // The file is the ObjectData ID plus GlobalDefine.luaExt, and func is called inside
            // the chosen module.
            string luaFileName =ObjData.ID + GlobalDefine.luaExt;
            string moduleName = string.Empty;
            if (ModuleName == string.Empty)
                moduleName = gameObject.name;
            else
                moduleName = ModuleName;
            object[] objRes = LuaManager.instance.doLuaFuncByFile(luaFileName, moduleName, func,
                true,vars);

            if (objRes != null)
            {
                // The first result must be a bool, because any other type makes this cast throw.
                bool bRes = (bool)objRes[0];
                if (bRes == false)
                    return false;
            }
            else
            {
                failFunc.Add(func);
            }
           
            return true;
        }

        /// <summary>
        /// ObjData is fetched before the first hook, because that call performs the one-time Lua
        /// check.
        /// </summary>
        void Awake()
        {
            checkState = -1;
            ObjData = GetComponent<ObjectData>();
            if (!doLuaFunction(Awake_Before))
                return;
            doAwake();
            doLuaFunction(Awake_After);

            gameObject.GetComponentsInChildren(typeof(Light));
        }

        protected virtual void doAwake()
        {

        }

        void Start()
        {
            if (!doLuaFunction(Start_Before))
                return;
            doStart();
            doLuaFunction(Start_After);
        }
        protected virtual void doStart()
        {

        }

        /// <summary>
        /// Unlike the other callbacks, the input hooks run every frame even when update_before
        /// returns false. They use the gesture control's shared finger state.
        /// </summary>
        void Update()
        {
            if (doLuaFunction(Update_Before))
            {
                doUpdate();
                doLuaFunction(Update_After);
            }
            doInputEventEx(J_FingureGestureControl.m_myFingureProp.m_FingureState);
        }
        protected virtual void doUpdate()
        {

        }

        void LateUpdate()
        {
            if (!doLuaFunction(LateUpdate_Before))
                return;
            doLateUpdate();
            doLuaFunction(LateUpdate_After);
        }
        protected virtual void doLateUpdate()
        {

        }

        void FixedUpdate()
        {
            if (!doLuaFunction(FixedUpdate_Before))
                return;
            doFixedUpdate();
            doLuaFunction(FixedUpdate_After);
        }
        protected virtual void doFixedUpdate()
        {

        }
        /// <summary>
        /// Collision and trigger hooks receive the GameObject and the other Collision or Collider
        /// as Lua arguments.
        /// </summary>
        void OnCollisionEnter(Collision other)
        {
            if (!doLuaFunctionEx(OnCollisionEnter_Before, gameObject, other))
                return;
            doCollisionEnter(other);
            doLuaFunctionEx(OnCollisionEnter_After, gameObject, other);
        }
        protected virtual void doCollisionEnter(Collision collision)
        {
 
        }
        void OnCollisionStay(Collision other)
        {
            if (!doLuaFunctionEx(OnCollisionStay_Before, gameObject, other))
                return;
            doCollisionStay(other);
            doLuaFunctionEx(OnCollisionStay_After, gameObject, other);
        }

        protected virtual void doCollisionStay(Collision collision)
        {

        }

        void OnCollisionExit(Collision other)
        {
            if (!doLuaFunctionEx(OnCollisionExit_Before, gameObject, other))
                return;
            doCollisionExit(other);
            doLuaFunctionEx(OnCollisionExit_After, gameObject, other);
        }

        protected virtual void doCollisionExit(Collision other)
        {

        }

        void OnTriggerEnter(Collider other)
        {
            if (!doLuaFunctionEx(OnTriggerEnter_Before, gameObject, other))
                return;
            doTriggerEnter(other);
            doLuaFunctionEx(OnTriggerEnter_After, gameObject, other);
        }
        protected virtual void doTriggerEnter(Collider other)
        {

        }
        void OnTriggerStay(Collider other)
        {
            if (!doLuaFunctionEx(OnTriggerStay_Before, gameObject, other))
                return;
            doTriggerStay(other);
            doLuaFunctionEx(OnTriggerStay_After, gameObject, other);
        }

        protected virtual void doTriggerStay(Collider other)
        {

        }
        void OnTriggerExit(Collider other)
        {
            if (!doLuaFunctionEx(OnTriggerExit_Before, gameObject, other))
                return;
            doTriggerExit(other);
            doLuaFunctionEx(OnTriggerExit_After, gameObject, other);
        }
        protected virtual void doTriggerExit(Collider other)
        {

        }

        protected virtual void doInputEvent(J_FingureGestureControl.FingureState state)
        {

        }

        /// <summary>
        /// The finger state reaches Lua as its integer value.
        /// </summary>
        private void doInputEventEx(J_FingureGestureControl.FingureState state)
        {
            if (!doLuaFunctionEx(Input_Before, gameObject, (int)state))
                return;
            doInputEvent(state);
            doLuaFunctionEx(Input_After,gameObject, (int)state);
        }
        /// <summary>
        /// Expects "startFrame:animName" with optional further colon-separated values, and builds
        /// the function name from the object name without "(Clone)". On "Door(Clone)" with
        /// "12:open:a:b", it calls Door_12_frameEvent_open with the GameObject and the array {"a",
        /// "b"}. Fewer than two parts makes values[1] throw.
        /// </summary>
        protected virtual void doFrameEvent(string param)
        {
            string[] values = param.Split(':');
            string startFrame = values[0].Trim();
            string aniName = values[1];

            string objName = gameObject.name;
            objName = objName.Replace("(Clone)", string.Empty);
            string fun = string.Format("{0}_{1}_{2}_{3}",objName,startFrame, Frame_Event,aniName);

            object[] args = new string[values.Length-2];

            for(int i = 2;i < values.Length;i++)
            {
                args[i-2] = values[i];
            }
            // With two arguments given, params packs them as they are, so the extra values reach
            // Lua as one array after the GameObject.
            doLuaFunctionEx(fun,gameObject,args);
        }
        protected virtual void doTrackableStateChanged(string str)
        {
            // Expects "previous:new" as two integers. Any other part count is ignored, and a
            // non-numeric part makes int.Parse throw.
            string[] values = str.Split(':');
            if (values.Length != 2)
                return;

            int previousState = int.Parse(values[0]);
            int newState = int.Parse(values[1]);
            // Both states go to the fixed OnTrackableStateChanged function as integers.
            doLuaFunctionEx("OnTrackableStateChanged",gameObject, previousState, newState);
        }
        /// <summary>
        /// Logs, then calls the OnShowRender Lua hook with only the GameObject and ignores its
        /// result.
        /// </summary>
        protected virtual void OnShowRender()
        {
            MyHelper.showLogMsg(gameObject.name + ":OnShowRender");
            doLuaFunction(ShowRender_Event);
        }
    }
