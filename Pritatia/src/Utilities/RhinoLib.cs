using System.Collections.Generic;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Pritatia.Display
{
    /// <summary>
    /// Meshing of document objects for the CFD preview.
    /// </summary>
    public static class RhinoLib
    {
        /// <summary>
        /// Meshes of an object: a copy of a mesh object's mesh, or the meshes of a brep's faces
        /// made with the parameters.
        /// </summary>
        public static IList<Mesh> CreateMeshes(RhinoObject rhinoObject, MeshingParameters parameters)
        {
            List<Mesh> meshes = new List<Mesh>();
            GeometryBase geometry = rhinoObject == null ? null : rhinoObject.Geometry;
            Mesh mesh = geometry as Mesh;
            if (mesh != null)
            {
                meshes.Add(mesh.DuplicateMesh());
                return meshes;
            }
            Brep brep = geometry == null ? null : Brep.TryConvertBrep(geometry);
            if (brep != null)
                meshes.AddRange(Mesh.CreateFromBrep(brep, parameters ?? MeshingParameters.Default));
            return meshes;
        }
    }
}
