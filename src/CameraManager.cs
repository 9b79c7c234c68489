/*
 * Snaps the camera to a stored position and rotation by index, then turns it toward the target
 * when one is given.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// 0 menu, 1 store, 2 match, 3 winner.
    /// </summary>
    public List<Transform> positions;

    public void ChangeCameraPosition(int index, Transform target)
    {
        transform.position = positions[index].position;
        transform.rotation = positions[index].rotation;
        if (target != null)
        {
            // LookAt replaces the rotation copied just above.
            transform.LookAt(target.position);
        }
    }
}
