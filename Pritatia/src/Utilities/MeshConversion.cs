using System.Collections.Generic;
using FenleLio.Geometry;
using RMA.OpenNURBS;

namespace Pritatia.Utilities
{
    /// <summary>Copies host meshes into the framework's meshes.</summary>
    public static class MeshConversion
    {
        /// <summary>
        /// One framework mesh per host mesh, with the same vertices and faces. With quadFaces a
        /// triangle keeps its repeated last corner, so every face has four vertex indices;
        /// otherwise triangles get three. False when no mesh had faces.
        /// </summary>
        public static bool ToGeometryMeshes(IList<IOnMesh> meshes, ref IList<IMesh> result, bool quadFaces)
        {
            result = new List<IMesh>();
            foreach (IOnMesh mesh in meshes)
            {
                if (mesh == null || mesh.FaceCount() == 0)
                    continue;
                Mesh converted = new Mesh();
                for (int i = 0; i < mesh.VertexCount(); i++)
                {
                    On3dPoint v = mesh.Vertex(i);
                    converted.AddVertex(new Point3DVal(v.x, v.y, v.z));
                }
                for (int f = 0; f < mesh.FaceCount(); f++)
                {
                    int[] vi = mesh.Face(f).vi;
                    bool triangle = vi[2] == vi[3];
                    converted.AddFaceList(triangle && !quadFaces ? new List<int> { vi[0], vi[1], vi[2] } : new List<int> { vi[0], vi[1], vi[2], vi[3] });
                }
                result.Add(converted);
            }
            return result.Count > 0;
        }
    }
}
