/*
 * A mutable float 3-vector with static cross and dot products and a Euclidean length, which
 * ArcBall uses to build its rotations. Cross writes its result into a vector the caller passes in.
 */
using System;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d
{
    [Serializable()]
    public class Vector3f
    {
        public float x;
        public float y;
        public float z;

        public Vector3f() 
        {
        }
        
        public Vector3f(float X, float Y, float Z) 
        {
            this.x = X;
            this.y = Y;
            this.z = Z;
        }

        /// <summary>
        /// Computes v1 × v2 in right-handed order; for example, (1, 0, 0) × (0, 1, 0) gives (0, 0,
        /// 1).
        /// </summary>
        public static void cross(Vector3f Result, Vector3f v1, Vector3f v2)
        {
            Result.x = (v1.y * v2.z) - (v1.z * v2.y);
            Result.y = (v1.z * v2.x) - (v1.x * v2.z);
            Result.z = (v1.x * v2.y) - (v1.y * v2.x);
        }

        public static float dot(Vector3f v1, Vector3f v2)
        {
            return (v1.x * v2.x) + (v1.y * v2.y) + (v1.z * v2.z);
        }

        public float length()
        {
            return (float)System.Math.Sqrt((x * x) + (y * y) + (z * z));
        }
    }
}
