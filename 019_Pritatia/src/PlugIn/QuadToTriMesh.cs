using System.Collections.Generic;
using FenleLio.Geometry;
using RMA.OpenNURBS;
using Wintellect.PowerCollections;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// Turns host meshes into one triangle list for the mesh slicer.
    /// </summary>
    public static class QuadToTriMesh
    {
        /// <summary>
        /// The joined vertices of the meshes and their faces as triangles (a quad gives two),
        /// with indices into the joined vertex array.
        /// </summary>
        public static Pair<Point3DVal[], IList<IList<int>>> Quad2Tri(IEnumerable<IOnMesh> meshes)
        {
            List<Point3DVal> vertices = new List<Point3DVal>();
            List<IList<int>> triangles = new List<IList<int>>();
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
                        vertices.Add(new Point3DVal(p.x, p.y, p.z));
                    }
                    for (int i = 0; i < mesh.FaceCount(); i++)
                    {
                        int[] vi = mesh.Face(i).vi;
                        triangles.Add(new List<int> { vi[0] + offset, vi[1] + offset, vi[2] + offset });
                        if (vi[2] != vi[3])
                            triangles.Add(new List<int> { vi[0] + offset, vi[2] + offset, vi[3] + offset });
                    }
                }
            }
            return new Pair<Point3DVal[], IList<IList<int>>>(vertices.ToArray(), triangles);
        }
    }
}
