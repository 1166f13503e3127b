/*
 * Converts a 3D vector to a 2D vector from its x and z components.
 */
using UnityEngine;

namespace Assets.Helpers {
    public static class Extensions {
        public static Vector2 ToVector2xz(this Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }
    }
}
