/*
 * Plain four-float quaternion with scalar part s; identity sets s to 1 and x, y, z to 0.
 */
using UnityEngine;

namespace PNLibCSharpImporter
{
    public struct Quaternion4_t
    {
        public float s;
        public float x;
        public float y;
        public float z;

        public static Quaternion4_t identity
        {
            get { return new Quaternion4_t { x = 0.0f, y = 0f, z = 0f, s = 1.0f }; }
        }
    }
}
