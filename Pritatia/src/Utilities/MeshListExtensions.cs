using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;

namespace Pritatia
{
    /// <summary>Indexed views of a framework mesh's vertices and faces, for copying it into the host.</summary>
    public static class MeshListExtensions
    {
        extension(Mesh mesh)
        {
            /// <summary>The vertices in order.</summary>
            public IList<Point3DVal> VertexList => mesh.Vertices.ToList();

            /// <summary>The faces as vertex index lists, in order.</summary>
            public IList<IList<int>> FaceList => mesh.FaceLists.ToList();
        }
    }
}
