/*
 * Marks a created object with its sub-target ID and Lua flag.
 */
using UnityEngine;
public class ObjectData : MonoBehaviour
{
    public int ID;
    public bool ActiveLua;
}
