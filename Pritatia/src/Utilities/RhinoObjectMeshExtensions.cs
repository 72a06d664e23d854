using System.Collections.Generic;
using Pritatia.Utilities;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Pritatia
{
    /// <summary>
    /// Meshing of document objects as the face attribute display calls it.
    /// </summary>
    public static class RhinoObjectMeshExtensions
    {
        /// <summary>
        /// Meshes the object with the plug-in's mesh settings, one mesh per face (see <see cref="CfdFaceMeshes.MeshPerFace"/>).
        /// </summary>
        public static bool CreateMeshFromRhinoObject(this RhinoObject rhinoObject, out IList<Mesh> meshes)
        {
            meshes = CfdFaceMeshes.MeshPerFace(rhinoObject, OrcaManager.Instance.GetMeshParameters());
            return meshes.Count > 0;
        }
    }
}
