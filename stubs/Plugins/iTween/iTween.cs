// Replacement for the iTween tweening library: moves, turns and scales an object over "time" seconds
// of the player loop (linear), in "space" for the By/Add forms, then sends "oncomplete" to the
// object by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { Position, Rotation, Scale }
    Kind m_Kind;
    Vector3 m_From, m_To, m_Amount;
    bool m_Relative;
    Space m_Space = Space.Self;
    float m_Time = 1, m_Elapsed;
    string m_OnComplete;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Position, false, false); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Position, true, false); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Position, false, true); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotation, false, false); }
    public static void RotateFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotation, true, false); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotation, false, true); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false, false); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true, false); }
    public static void ScaleBy(GameObject target, Hashtable args)
    {
        Vector3 s = target.transform.localScale;
        Vector3 f = Read(args, Vector3.one);
        args["x"] = s.x * f.x; args["y"] = s.y * f.y; args["z"] = s.z * f.z;
        ScaleTo(target, args);
    }

    static Vector3 Read(Hashtable args, Vector3 current)
    {
        return new Vector3(args.Contains("x") ? Convert.ToSingle(args["x"]) : current.x,
                           args.Contains("y") ? Convert.ToSingle(args["y"]) : current.y,
                           args.Contains("z") ? Convert.ToSingle(args["z"]) : current.z);
    }

    /// <summary>
    /// Only the x, y, z, time, space and oncomplete keys are read here. iTween also honours keys
    /// such as position, amount, delay, speed, easetype and looptype, which this stub ignores.
    /// </summary>
    static void Launch(GameObject target, Hashtable args, Kind kind, bool from, bool relative)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_Kind = kind;
        tween.m_Relative = relative;
        if (args.Contains("time")) tween.m_Time = Convert.ToSingle(args["time"]);
        if (args.Contains("space")) tween.m_Space = "world".Equals(args["space"].ToString().ToLower()) ? Space.World : Space.Self;
        tween.m_OnComplete = args.Contains("oncomplete") ? args["oncomplete"].ToString() : null;
        if (relative) { tween.m_Amount = Read(args, Vector3.zero); return; }
        Vector3 current = tween.Get();
        Vector3 given = Read(args, current);
        tween.m_From = from ? given : current;
        tween.m_To = from ? current : given;
        if (from) tween.Set(given);
    }

    Vector3 Get()
    {
        if (m_Kind == Kind.Position) return transform.position;
        if (m_Kind == Kind.Rotation) return transform.eulerAngles;
        return transform.localScale;
    }
    void Set(Vector3 v)
    {
        if (m_Kind == Kind.Position) transform.position = v;
        else if (m_Kind == Kind.Rotation) transform.eulerAngles = v;
        else transform.localScale = v;
    }

    void Update()
    {
        float before = m_Time <= 0 ? 0 : Mathf.Clamp01(m_Elapsed / m_Time);
        m_Elapsed += Time.deltaTime;
        // Progress is linear here, while iTween eases by easeOutExpo unless an easetype is given.
        float t = m_Time <= 0 ? 1 : Mathf.Clamp01(m_Elapsed / m_Time);
        if (m_Relative)
        {
            Vector3 step = m_Amount * (t - before);
            if (m_Kind == Kind.Position) transform.Translate(step, m_Space);
            else transform.Rotate(step, m_Space);
        }
        else if (m_Kind == Kind.Rotation) transform.rotation = Quaternion.Slerp(Quaternion.Euler(m_From), Quaternion.Euler(m_To), t);
        else Set(Vector3.Lerp(m_From, m_To, t));
        if (t < 1) return;
        Destroy(this);
        if (m_OnComplete != null) SendMessage(m_OnComplete, null, SendMessageOptions.DontRequireReceiver);
    }
}
