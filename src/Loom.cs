using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands work from worker threads to the main thread: the Loom in the scene runs the queued actions
/// on its next Update.
/// </summary>
public class Loom : MonoBehaviour
{
    static List<Action> m_Actions = new List<Action>();

    public static void QueueOnMainThread(Action action)
    {
        lock (m_Actions)
        {
            m_Actions.Add(action);
        }
    }

    void Update()
    {
        Action[] actions;
        lock (m_Actions)
        {
            actions = m_Actions.ToArray();
            m_Actions.Clear();
        }
        foreach (Action action in actions)
        {
            action();
        }
    }
}
