/*
 * A plain mutable quaternion with public x, y, z and w.
 */
using System;
namespace FenleLio.Graphics3d
{
    [Serializable()]
    public class Quat4f
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
