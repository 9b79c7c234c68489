/*
 * An empty marker component for a platform object.
 */
using UnityEngine;

public class PlatformInfo : MonoBehaviour
{
}
