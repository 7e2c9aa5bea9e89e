/*
 * Holds three float coordinates as public fields, set by the constructor and writable afterwards.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Vector3Json
    {
        public Vector3Json(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float x;
        public float y;
        public float z;
    }
}
