/*
 * An empty component; adding it to an object gives no behaviour.
 */
using UnityEngine;

public class VersionManager : MonoBehaviour
{
}
