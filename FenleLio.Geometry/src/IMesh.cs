/*
 * A mesh surface built from a vertex list and face lists, where each face list holds integer
 * vertex indices. Vertices and faces can be added or removed, or appended from another mesh.
 * IntersectWithPlane cuts the mesh into polylines.
 */
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface IMesh : ISurface
    {
        IEnumerable<Point3DVal> Vertices { get; }
        int VertexCount { get; }
        IEnumerable<IList<int>> FaceLists { get; }
        int FaceListCount { get; }
        IList<int> GetFaceList(int index);
        void AddVertex(Point3DVal vertex);
        void AddFaceList(IList<int> facelist);
        Point3DVal this[int index] { get; set; }

        void RemoveVertexAt(int index);
        void RemoveFaceListAt(int index);
        IList<IPolyline> IntersectWithPlane(IPlane plane, double? tolerance = null);
        /// <summary>
        /// Same cut as the overload above, but it also returns nested lists of face normals through
        /// the out parameter. The tolerance must be passed explicitly here.
        /// </summary>
        IList<IPolyline> IntersectWithPlane(IPlane plane, double? tolerance, out IList<IList<Vector3DVal>> faceNormals);
        void Append(IMesh mesh);
    }
}
