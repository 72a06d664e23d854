using System.Collections.Generic;
using FenleLio.Geometry;
using RMA.OpenNURBS;
using Wintellect.PowerCollections;

namespace Pritatia
{
    /// <summary>
    /// Converts host meshes to the vertex and face lists the mesh slicer takes.
    /// </summary>
    public static class SlicerMeshData
    {
        /// <summary>
        /// Joins the meshes into one vertex array and one face list (three indices for a
        /// triangle, four for a quad); face indices are shifted to the joined vertex array.
        /// </summary>
        public static Pair<IPoint3d[], List<IList<int>>> JoinMeshes(IEnumerable<IOnMesh> meshes)
        {
            List<IPoint3d> vertices = new List<IPoint3d>();
            List<IList<int>> faces = new List<IList<int>>();
            if (meshes != null)
            {
                foreach (IOnMesh mesh in meshes)
                {
                    if (mesh == null)
                        continue;
                    int offset = vertices.Count;
                    for (int i = 0; i < mesh.VertexCount(); i++)
                    {
                        On3dPoint p = mesh.Vertex(i);
                        vertices.Add(new Point3d(p.x, p.y, p.z));
                    }
                    for (int i = 0; i < mesh.FaceCount(); i++)
                    {
                        int[] vi = mesh.Face(i).vi;
                        if (vi[2] == vi[3])
                            faces.Add(new List<int> { vi[0] + offset, vi[1] + offset, vi[2] + offset });
                        else
                            faces.Add(new List<int> { vi[0] + offset, vi[1] + offset, vi[2] + offset, vi[3] + offset });
                    }
                }
            }
            return new Pair<IPoint3d[], List<IList<int>>>(vertices.ToArray(), faces);
        }
    }
}
