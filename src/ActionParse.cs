/*
 * Reads a JSON list of action groups into TActions and TAction objects and plays them on this
 * GameObject one item at a time, using iTween tweens, timed waits, Lua calls and Animator bools.
 * parseJson fills m_Actions or a caller's list, and doAction resets the cursor (m_ActionIndex,
 * m_SubActionIndex) to the first item and starts it. Each item ends by reaching doNextAction:
 * directly for instant items, through a coroutine for delays, or through iTween's oncomplete
 * callback for tweens. doNextAction then advances the cursor across groups and starts the next
 * item, until the cursor leaves the list. The nested TAction also converts between enum values,
 * JSON keywords and display labels.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One component plays one action list at a time on its own GameObject, and every entry point below
/// shares m_Actions and the cursor fields.
/// </summary>
public class ActionParse : MonoBehaviour
{
    void Awake()
    {
        instance = this;
    }
       
	public void parseJson(string json)
    {
        parseJson(json,ref m_Actions);
    }
    /// <summary>
    /// Expected shape: an object with an "Actions" array. Each element holds a "sequence" flag and
    /// an "items" array, whose entries carry type, subtype, x, y, z, time, anistate and luafunc.
    /// </summary>
    public void parseJson(string json,ref List<TActions> refActons)
    {

        // An empty string returns before the clear below, so the list keeps whatever it held, and
        // doAction(string) then replays the previous list.
        if (json == string.Empty)
            return;
        // The list is cleared before parsing, and again on a failure, so a broken text leaves no
        // groups or items to run.
        refActons.Clear();
        try
        {
            JsonData jsonData = JsonMapper.ToObject(json);
            JsonData jsonActions = jsonData["Actions"];
            for (int i = 0; i <= jsonActions.Count - 1; ++i)
            {
                TActions actions = new TActions();
                actions.isSequence = MyHelper.getJsonBoolValue(jsonActions[i], "sequence");

                JsonData jsonItems = jsonActions[i]["items"];

                for (int j = 0; j <= jsonItems.Count - 1; ++j)
                {
                    TAction action = new TAction();
                    string actionType = MyHelper.getJsonStringValue(jsonItems[j], "type");
                    string actionValueType = MyHelper.getJsonStringValue(jsonItems[j], "subtype");

                    // Type and subtype are matched exactly and case-sensitively, and any other
                    // value becomes ttUnKown. Subtype only matters for move, rotate and scale.
                    action.actionType = getActionType(actionType);
                    action.valueType = getValueType(actionValueType);
                    // For move and rotate these are the target or offset values, and for scale
                    // they are world-space scales converted at run time. Time is the tween
                    // duration or the delay in seconds.
                    action.x = MyHelper.getJsonFloatValue(jsonItems[j], "x");
                    action.y = MyHelper.getJsonFloatValue(jsonItems[j], "y");
                    action.z = MyHelper.getJsonFloatValue(jsonItems[j], "z");
                    action.time = MyHelper.getJsonFloatValue(jsonItems[j], "time");
                    action.aniState = MyHelper.getJsonStringValue(jsonItems[j], "anistate");
                    action.luaFunc = MyHelper.getJsonStringValue(jsonItems[j], "luafunc");

                    actions.actions.Add(action);
                }

                refActons.Add(actions);
            }
            

         
        }
        catch
        {
            refActons.Clear();
            // Logs the object name with the raw text and does not rethrow, so the caller just sees
            // an empty list.
            print(gameObject.name + "action_text = " + json);
        }
    }
    /// <summary>
    /// ttUnKown is the fallback for unmatched text and, as the first member, the default value. A
    /// ttAni item has no work of its own beyond the Animator bool that every item sets, so it
    /// advances at once.
    /// </summary>
    public enum TActionType
    {
        ttUnKown,
        ttMove,
        ttRotate,
        ttScale,
        ttDealy,
        ttLuaFunc,
        ttAni,
     }

    /// <summary>
    /// How a tween uses x, y, z: From animates from those values to the current state, To animates
    /// to them, and By applies them as an offset.
    /// </summary>
    public enum TValueType
    {
        ttUnKown,
        ttFrom,
        ttTo,
        ttBy,
    }

    /// <summary>
    /// One step of a group. Its public fields are filled by parseJson, and time keeps its default
    /// of 0 when not set.
    /// </summary>
    public class TAction
    {
        public TActionType actionType;
        public TValueType valueType;
        public float       x;
        public float       y;
        public float       z;
        public float       time;
        public string      aniState;
        public string      luaFunc;

        public TAction()
        {
            actionType = TActionType.ttUnKown;
            valueType = TValueType.ttUnKown;
            x = 0;
            y = 0;
            z = 0;
            aniState = string.Empty;
            luaFunc = string.Empty;
        }

        /// <summary>
        /// Maps a display label to its JSON keyword and sets actType to match. An unknown label
        /// returns an empty string and leaves actType as the caller passed it, unlike
        /// getValueStrFromChStr, which resets its value.
        /// </summary>
        public static string getActStrFromChStr(string chr, ref TActionType actType)
        {
            if (string.Equals(chr, "移动"))
            { 
                actType = TActionType.ttMove;
                return "move";
            }
            else if(string.Equals(chr,"旋转"))
            {
                actType = TActionType.ttRotate;
                return "rotate";
            }
            else if (string.Equals(chr, "缩放"))
            {
                actType = TActionType.ttScale;
                return "scale";
            }
            else if(string.Equals(chr, "函数"))
            {
                actType = TActionType.ttLuaFunc;
                return "luafunc";
            }
            else if(string.Equals(chr,"延迟"))
            {
                actType = TActionType.ttDealy;
                return "delay";
            }
            else if(string.Equals(chr,"动画"))
            {
                actType = TActionType.ttAni;
                return "anistate";
            }
            return string.Empty;
        }
        /// <summary>
        /// Reverse of getActionType: returns the keyword the parser accepts, so an item can be
        /// written back out. ttUnKown gives an empty string.
        /// </summary>
        public string getActionStr()
        {
            string strTemp = string.Empty;
            switch (actionType)
            {
                case TActionType.ttMove:
                strTemp = "move";
                break;
                case TActionType.ttRotate:
                strTemp = "rotate";
                break;
                case TActionType.ttScale:
                strTemp = "scale";
                break;
                case TActionType.ttLuaFunc:
                strTemp = "luafunc";
                break;
                case TActionType.ttDealy:
                strTemp = "delay";
                break;
                case TActionType.ttAni:
                strTemp = "anistate";
                break;
            }
            return strTemp;
        }
        /// <summary>
        /// Display label for actionType, the reverse of getActStrFromChStr; empty for ttUnKown.
        /// </summary>
        public string getActionChStr()
        {
            string strTemp = string.Empty;
            switch (actionType)
            {
                case TActionType.ttMove:
                    strTemp = "移动";
                    break;
                case TActionType.ttRotate:
                    strTemp = "旋转";
                    break;
                case TActionType.ttScale:
                    strTemp = "缩放";
                    break;
                case TActionType.ttLuaFunc:
                    strTemp = "函数";
                    break;
                case TActionType.ttDealy:
                    strTemp = "延迟";
                    break;
                case TActionType.ttAni:
                    strTemp = "动画";
                    break;
            }
            return strTemp;
        }
        /// <summary>
        /// Label-to-keyword mapping for subtypes. An unmatched label sets valueType to ttUnKown and
        /// returns an empty string.
        /// </summary>
        public static string getValueStrFromChStr(string chr, ref TValueType valueType)
        {
            if (string.Equals(chr, "起始"))
            {
                valueType = TValueType.ttFrom;
                return "from";
            }
            else if (string.Equals(chr, "终点"))
            {
                valueType = TValueType.ttTo;
                return "to";
            }
            else if (string.Equals(chr, "偏移"))
            {
                valueType = TValueType.ttBy;
                return "by";
            }
            valueType = TValueType.ttUnKown;
            return string.Empty;
        }
        /// <summary>
        /// Keyword for valueType, in the form getValueType parses; empty for ttUnKown.
        /// </summary>
        public string getValueStr()
        {
            string strTemp = string.Empty;
            switch(valueType)
            {
                case TValueType.ttFrom:
                    strTemp = "from";
                    break;
                case TValueType.ttTo:
                    strTemp = "to";
                    break;
                case TValueType.ttBy:
                    strTemp = "by";
                    break;
            }
            return strTemp;
        }

        /// <summary>
        /// Display label for valueType; empty for ttUnKown.
        /// </summary>
        public string getValueChStr()
        {
            string strTemp = string.Empty;
            switch(valueType)
            {
                case TValueType.ttFrom:
                    strTemp = "起始";
                    break;
                case TValueType.ttTo:
                    strTemp = "终点";
                    break;
                case TValueType.ttBy:
                    strTemp = "偏移";
                 break;
            }
            return strTemp;
        }
    }

    /// <summary>
    /// A group. Its items run in list order, and the next group starts only after this group's last
    /// item reaches doNextAction.
    /// </summary>
    public class TActions
    {
        public bool isSequence;
        public List<TAction> actions;
        public TActions()
        {
            actions = new List<TAction>();
        }
    }

    
    /// <summary>
    /// Set in Awake. With several of these components, it holds whichever woke last.
    /// </summary>
    public static ActionParse instance;

    /// <summary>
    /// Cursor into m_Actions: the group index and the item index within that group. doNextAction
    /// moves it, and doAction(int, int) stores it after a bounds check.
    /// </summary>
    int m_ActionIndex;
    int m_SubActionIndex;

    /// <summary>
    /// The list being played. doAction(List) copies group references into it, so changes to a
    /// shared TActions object show up here.
    /// </summary>
    public List<TActions> m_Actions = new List<TActions>();

    /// <summary>
    /// Delay step: resumes after the given seconds and then advances. Because it runs as a
    /// coroutine on this component, deactivating the object stops the chain there.
    /// </summary>
    private IEnumerator wait(float delay)
    {
        yield return new WaitForSeconds(delay);
        doNextAction();
    }
    /// <summary>
    /// Replaces the current list with the given groups and starts from the first item. The caller's
    /// list object itself is not kept.
    /// </summary>
    public void doAction(List<TActions> actions)
    {
        m_Actions.Clear();
        m_Actions.AddRange(actions);
        doAction();
    }
    /// <summary>
    /// Restarts from group 0, item 0. An empty list does nothing.
    /// </summary>
    public void doAction()
    {
        if(m_Actions.Count == 0)
            return;
        m_ActionIndex = 0;
        m_SubActionIndex = 0;
        doAction(m_ActionIndex, m_SubActionIndex);
    }
    /// <summary>
    /// Parses, then plays. If parsing fails, the list is empty and nothing runs.
    /// </summary>
    public void doAction(string jsonText)
    {
        parseJson(jsonText);
        doAction();
    }
 
    /// <summary>
    /// Starts one item and returns at once; the chain continues only when the item later reaches
    /// doNextAction. Out-of-range indices end the run without a message. A group with no items also
    /// ends it, because item 0 is then out of range.
    /// </summary>
    private void doAction(int index,int subIndex)
    {
        if (index < 0 || m_ActionIndex > m_Actions.Count - 1)
            return;
        if (subIndex < 0 || subIndex > m_Actions[index].actions.Count - 1)
            return;

        m_ActionIndex = index;
        m_SubActionIndex = subIndex;

        TAction action = m_Actions[m_ActionIndex].actions[m_SubActionIndex];
        Animator anim = this.gameObject.GetComponent<Animator>();
        // Runs for every item type before its own work: a non-empty anistate sets that Animator
        // bool to true.
        if (action.aniState != string.Empty && anim != null)
            anim.SetBool(action.aniState, true);
        
        switch (action.actionType)
        {
            case TActionType.ttMove:
            {
                switch (action.valueType)
                {
                    case TValueType.ttFrom:
                        {
                            // iTween calls doNextAction by name on this GameObject when the tween
                            // ends, so that method's name must stay in step with this string.
                            iTween.MoveFrom(gameObject, iTween.Hash("x", action.x,
                                                                    "y", action.y,
                                                                    "z", action.z,
                                                                    "time", action.time,
                                                    "oncomplete", "doNextAction"));
                            break;
                        }
                    case TValueType.ttTo:
                        {
                            iTween.MoveTo(gameObject, iTween.Hash("x", action.x,
                                                                    "y", action.y,
                                                                    "z", action.z,
                                                                    "time", action.time,
                                                    "oncomplete", "doNextAction"));
                            break;
                        }
                    case TValueType.ttBy:
                        {
                            // By offsets are applied in world space. The From and To branches
                            // leave the space to iTween's default.
                            iTween.MoveBy(gameObject, iTween.Hash("x", action.x,
                                                                    "y", action.y,
                                                                    "z", action.z,
                                                                    "time", action.time,
                                                                    "oncomplete", "doNextAction",
                                                                    "space", "world"));
                            break;
                        }
                    // A move without a recognised subtype does no work and advances at once. The
                    // rotate and scale branches do the same.
                    default:
                        doNextAction();
                        break;
                }
                break;
            }
            case TActionType.ttRotate:
            {
                switch (action.valueType)
                {
                    case TValueType.ttFrom:
                        {
                            iTween.RotateFrom(gameObject, iTween.Hash("x", action.x,
                                                                    "y", action.y,
                                                                    "z", action.z,
                                                                    "time", action.time,
                                                    "oncomplete", "doNextAction"));
                            break;
                        }
                    case TValueType.ttTo:
                        {
                            iTween.RotateTo(gameObject, iTween.Hash("x", action.x,
                                                                    "y", action.y,
                                                                    "z", action.z,
                                                                    "time", action.time,
                                                    "oncomplete", "doNextAction"));
                            break;
                        }
                    case TValueType.ttBy:
                        {
                            // The By case adds the angles with RotateAdd, in world space.
                            iTween.RotateAdd(gameObject, iTween.Hash("x", action.x,
                                                                    "y", action.y,
                                                                    "z", action.z,
                                                                    "time", action.time,
                                                                    "oncomplete", "doNextAction",
                                                                    "space","world"));
                            break;
                        }
                    default:
                        doNextAction();
                        break;
                }
                break;
            }
            case TActionType.ttScale:
            {
                // Values are treated as world scale: dividing by the parent's lossyScale gives the
                // local scale that produces them. With a parent lossyScale of (2, 2, 2) and x = 1,
                // scaleX is 0.5, which shows as 1 in the world. Without a parent the values pass
                // through unchanged.
                Vector3 parentScale = Vector3.one;
                if (this.gameObject.transform.parent != null)
                    parentScale = this.gameObject.transform.parent.lossyScale;
                float scaleX = action.x / parentScale.x;
                float scaleY = action.y / parentScale.y;
                float scaleZ = action.z / parentScale.z;
                switch (action.valueType)
                {
                    case TValueType.ttFrom:
                        {
                            iTween.ScaleFrom(gameObject, iTween.Hash("x", scaleX,
                                                                    "y", scaleY,
                                                                    "z", scaleZ,
                                                                    "time", action.time,
                                                    "oncomplete", "doNextAction"));
                            break;
                        }
                    case TValueType.ttTo:
                        {
                            iTween.ScaleTo(gameObject, iTween.Hash("x", scaleX,
                                                                    "y", scaleY,
                                                                    "z", scaleZ,
                                                                    "time", action.time,
                                                    "oncomplete", "doNextAction"));
                            break;
                        }
                    case TValueType.ttBy:
                        {
                            iTween.ScaleBy(gameObject, iTween.Hash("x", scaleX,
                                                                   "y", scaleY,
                                                                   "z", scaleZ,
                                                                   "time", action.time,
                                                                    "oncomplete", "doNextAction"));
                            
                            break;
                        }
                    default:
                        doNextAction();
                        break;
                }
                 break;
            }
            case TActionType.ttDealy:
            {
                StartCoroutine(wait(action.time));
                break;
            }
            case TActionType.ttLuaFunc:
            {
                // The Lua file name is this object's ObjectData ID plus ".lua", and the module is
                // the object's name, so an ObjectData component must be on this object.
                string lua = this.gameObject.GetComponent<ObjectData>().ID + ".lua";
                LuaManager.instance.doLuaFuncByFile(lua, this.gameObject.name, action.luaFunc,
                   true);
                // A Lua call counts as instant: the next item starts right after it returns.
                doNextAction();
                break;
            }
            default:
            {
                // An animator-only or unknown item, or a step without a known subtype, has nothing
                // to wait for, so the run moves on at once.
                doNextAction();
                break;
            }
        }
    }

    /// <summary>
    /// Moves to the next item, rolling over to item 0 of the next group after a group's last item.
    /// With groups of 3 and 2 items, (0,2) becomes (1,0), and (1,1) becomes (2,0), which doAction
    /// rejects, ending the run. Any exception while advancing or starting the next item is logged
    /// with both indices, and the chain stops there.
    /// </summary>
    private void doNextAction()
    {
        try
        {
            m_SubActionIndex++;
            if (m_SubActionIndex > m_Actions[m_ActionIndex].actions.Count - 1)
            {
                m_SubActionIndex = 0;
                m_ActionIndex++;
            }
            doAction(m_ActionIndex, m_SubActionIndex);
            
        }
        catch
        {
            Debug.LogError(string.Format("m_SubActionIndex={0};m_ActionIndex={1}", m_SubActionIndex, m_ActionIndex));
        }
    }

    /// <summary>
    /// Exact, case-sensitive keyword match used by parseJson; anything else gives ttUnKown.
    /// </summary>
    private TValueType getValueType(string value)
    {
        if(string.Equals(value,"from"))
            return TValueType.ttFrom;
        if(string.Equals(value,"to"))
            return TValueType.ttTo;
        if( string.Equals(value,"by"))
            return TValueType.ttBy;
        return TValueType.ttUnKown;
    }

    /// <summary>
    /// Same matching for item types; "delay" maps to ttDealy.
    /// </summary>
    private TActionType getActionType(string value)
    {
        if(string.Equals(value,"move"))
            return TActionType.ttMove;
        if(string.Equals(value,"rotate"))
            return TActionType.ttRotate;
        if(string.Equals(value,"scale"))
            return TActionType.ttScale;
        if(string.Equals(value,"delay"))
            return TActionType.ttDealy;
        if (string.Equals(value, "luafunc"))
            return TActionType.ttLuaFunc;
        if (string.Equals(value, "anistate"))
            return TActionType.ttAni;
        return TActionType.ttUnKown;
    
    }
}
