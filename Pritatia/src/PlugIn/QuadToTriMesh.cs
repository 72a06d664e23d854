using System.Collections.Generic;
using System.Linq;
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
            Pair<IPoint3d[], List<IList<int>>> joined = SlicerMeshData.JoinMeshes(meshes);
            List<IList<int>> triangles = new List<IList<int>>();
            foreach (IList<int> face in joined.Second)
            {
                triangles.Add(new List<int> { face[0], face[1], face[2] });
                if (face.Count == 4)
                    triangles.Add(new List<int> { face[0], face[2], face[3] });
            }
            return new Pair<Point3DVal[], IList<IList<int>>>(
                joined.First.Select(p => new Point3DVal(p.X, p.Y, p.Z)).ToArray(), triangles);
        }
    }
}
