using UnityEngine;

namespace Melmenix
{
    public static class Extension
    {
        /// <summary>
        /// The center plus the distance vector turned by the euler angles.
        /// </summary>
        public static Vector3 RotateDistanceCenter(Vector3 center, Vector3 distance, Vector3 euler)
        {
            return center + Quaternion.Euler(euler) * distance;
        }
    }
}
