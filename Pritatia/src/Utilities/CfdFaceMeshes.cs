using System.Collections.Generic;
using RMA.OpenNURBS;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Pritatia
{
    /// <summary>
    /// Meshes of document objects for the CFD export, one mesh per face, each carrying the face's
    /// CFD face attribute.
    /// </summary>
    public static class CfdFaceMeshes
    {
        private const string FaceAttributeKey = "SimericsFaceAttribute";

        /// <summary>
        /// Meshes the object: one mesh per brep face, with the face's attribute copied onto it;
        /// a mesh object gives a copy of its mesh.
        /// </summary>
        public static IList<Mesh> MeshPerFace(RhinoObject rhinoObject, OnMeshParameters meshParameters)
        {
            List<Mesh> meshes = new List<Mesh>();
            if (rhinoObject == null)
                return meshes;
            GeometryBase geometry = rhinoObject.Geometry;
            Mesh mesh = geometry as Mesh;
            if (mesh != null)
            {
                meshes.Add(mesh.DuplicateMesh());
                return meshes;
            }
            Brep brep = geometry == null ? null : Brep.TryConvertBrep(geometry);
            if (brep == null)
                return meshes;
            MeshingParameters parameters = new MeshingParameters();
            if (meshParameters != null)
                parameters.GridMinCount = meshParameters.m_grid_min_count;
            foreach (BrepFace face in brep.Faces)
            {
                Mesh faceMesh = new Mesh();
                foreach (Mesh part in Mesh.CreateFromBrep(face.DuplicateFace(false), parameters))
                    faceMesh.Append(part);
                string faceType = face.UserDictionary.GetString(FaceAttributeKey);
                if (!string.IsNullOrEmpty(faceType))
                    faceMesh.UserDictionary.Set(FaceAttributeKey, faceType);
                meshes.Add(faceMesh);
            }
            return meshes;
        }

        /// <summary>
        /// Clears empty face attributes of a read object, so its untagged faces are treated alike.
        /// </summary>
        public static void ClearEmptyFaceAttributes(RhinoObject rhinoObject)
        {
            GeometryBase geometry = rhinoObject == null ? null : rhinoObject.Geometry;
            Brep brep = geometry == null ? null : Brep.TryConvertBrep(geometry);
            if (brep == null)
                return;
            foreach (BrepFace face in brep.Faces)
            {
                if (face.UserDictionary.ContainsKey(FaceAttributeKey) && string.IsNullOrEmpty(face.UserDictionary.GetString(FaceAttributeKey)))
                    face.UserDictionary.Remove(FaceAttributeKey);
            }
        }
    }
}
