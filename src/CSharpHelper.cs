/*
 * Gives static read access to GameManager's menu-panel flag and to the gesture control's last
 * click position as an int, logging each read. doInit creates one GameObject carrying this
 * component if none was made yet.
 */
using LuaInterface;
using UnityEngine;

public class CSharpHelper : MonoBehaviour 
{
    static GameObject m_CSharpHelperObject;
    public static void doInit()
    {
        if(m_CSharpHelperObject == null)
        {
            m_CSharpHelperObject = new GameObject("CSharpHelperObject");
            m_CSharpHelperObject.AddComponent<CSharpHelper>();
        }
    }
    public static bool isMenuPanelOn
    {
        get
        {
            Debug.Log("isMenuPanelOn");
            return GameManager.m_isMenuPanelOn;
        }
    }
    public static int mouseClickPos
    {
        get
        {
            Debug.Log("mouseClickPos");
            return (int)J_FingureGestureControl.m_myMouseClickPos;
        }

    }
    
}
