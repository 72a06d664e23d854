using System.Collections.Generic;
using FenleLio.Geometry;
using RMA.OpenNURBS;
using Wintellect.PowerCollections;

namespace Pritatia.Geometry
{
    /// <summary>Mesh data of surfaces for slicing.</summary>
    public static class SurfaceGeometry
    {
        /// <summary>The meshes' points and face vertex loops, merged into one set (as the slicer takes them).</summary>
        public static Pair<IPoint3d[], List<IList<int>>> GetMesh_MeshPoints_MeshFaceLoops_(IList<IOnMesh> meshes)
        {
            return global::Pritatia.SlicerMeshData.JoinMeshes(meshes);
        }
    }

    /// <summary>Vector helpers.</summary>
    public static class VectorUtility
    {
        /// <summary>Scales the vector in place to unit length; false for a zero vector.</summary>
        public static bool Unitize(Vector3d vector)
        {
            double length = System.Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z);
            if (length == 0)
                return false;
            vector.X /= length;
            vector.Y /= length;
            vector.Z /= length;
            return true;
        }
    }
}
