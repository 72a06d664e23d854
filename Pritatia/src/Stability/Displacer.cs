using System;
using System.Collections.Generic;
using FenleLio.Framework;
using Norsavan.ProductModel;
using Pritatia.Geometry;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Stability
{
    /// <summary>
    /// A hull part that displaces water: a model object (surface, polysurface or mesh) taken by
    /// its object id. Its analysis meshes are built from the object's meshes (mirrored about the
    /// centreplane when Mirror is set) and are rebuilt on ResetAnalyses.
    /// </summary>
    public class Displacer : Hull, IOrcaComponent
    {
        private Guid rhinoObjectId;
        private IOnGeometry previewGeometry;
        private IList<AnalysisMesh> analysisMeshes;
        private bool mirror;

        public Displacer()
        {
        }

        public Displacer(Guid rhinoObjectId)
        {
            this.rhinoObjectId = rhinoObjectId;
        }

        /// <summary>True when the object is half a hull, mirrored about the centreplane (y = 0).</summary>
        public override bool Mirror
        {
            get { return mirror; }
            set
            {
                if (mirror == value)
                    return;
                mirror = value;
                analysisMeshes = null;
            }
        }

        /// <summary>The analysis meshes of the object (built on first use).</summary>
        public IList<AnalysisMesh> AnalysisMeshes
        {
            get
            {
                if (analysisMeshes == null)
                    ResetAnalyses();
                return analysisMeshes;
            }
        }

        /// <summary>The object's meshes in model coordinates, the mirrored copies included.</summary>
        public IList<IOnMesh> GetMeshes()
        {
            List<IOnMesh> meshes = new List<IOnMesh>();
            IOnGeometry geometry = previewGeometry;
            if (geometry == null)
            {
                MRhinoObject rhinoObject = LookupObject();
                if (rhinoObject == null)
                    return meshes;
                geometry = rhinoObject.Geometry();
            }
            foreach (OnMesh mesh in GeometryAnalysis.MeshesOf(geometry))
            {
                meshes.Add(mesh);
                if (Mirror)
                    meshes.Add(MirroredMesh(mesh));
            }
            return meshes;
        }

        /// <summary>A copy reflected about the centreplane (y = 0) with its faces reversed.</summary>
        private static OnMesh MirroredMesh(OnMesh mesh)
        {
            OnMesh copy = new OnMesh();
            foreach (On3dPoint v in mesh.m_V)
                copy.m_V.Add(new On3dPoint(v.x, -v.y, v.z));
            foreach (OnMeshFace f in mesh.m_F)
            {
                OnMeshFace face = new OnMeshFace();
                if (f.IsTriangle())
                    face.vi = new[] { f.vi[2], f.vi[1], f.vi[0], f.vi[0] };
                else
                    face.vi = new[] { f.vi[3], f.vi[2], f.vi[1], f.vi[0] };
                copy.m_F.Add(face);
            }
            return copy;
        }

        /// <summary>Rebuilds the analysis meshes from the object's current geometry.</summary>
        public void ResetAnalyses()
        {
            IList<AnalysisMesh> meshes = null;
            if (!GeometryAnalysis.CreateAnalysisMeshes(GetMeshes(), ref meshes, true, true))
                meshes = new List<AnalysisMesh>();
            analysisMeshes = meshes;
        }

        /// <summary>Drops the analysis meshes.</summary>
        public void ClearAnalyses()
        {
            analysisMeshes = null;
        }

        #region IOrcaComponent

        public bool IsGeometric
        {
            get { return true; }
        }

        Guid IOrcaComponent.Guid
        {
            get { return rhinoObjectId; }
        }

        Guid IOrcaComponent.Id
        {
            get { return rhinoObjectId; }
        }

        public Guid OnGuid
        {
            get { return rhinoObjectId; }
        }

        public Guid RhinoObjectGuid
        {
            get { return rhinoObjectId; }
        }

        public Guid RhinoObjectId()
        {
            return rhinoObjectId;
        }

        public Guid GetObjectId()
        {
            return rhinoObjectId;
        }

        public Guid mrhinoid()
        {
            return rhinoObjectId;
        }

        public MRhinoObject RhinoObject
        {
            get { return LookupObject(); }
        }

        /// <summary>True while the object is in the document.</summary>
        public bool HasModelObject()
        {
            return LookupObject() != null;
        }

        public MRhinoObject LookupObject()
        {
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            return doc == null ? null : doc.LookupObject(rhinoObjectId);
        }

        /// <summary>Uses the given geometry instead of the object's until RestoreGeometry.</summary>
        public void SetPreviewGeometry(IOnGeometry geometry)
        {
            previewGeometry = geometry;
            analysisMeshes = null;
        }

        public void RestoreGeometry()
        {
            previewGeometry = null;
            analysisMeshes = null;
        }

        /// <summary>Follows a change of the object's geometry.</summary>
        public void EndPreview()
        {
            analysisMeshes = null;
        }

        #endregion

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("RhinoObjectId", rhinoObjectId);
            writer.WriteValue("Mirror", mirror);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("RhinoObjectId", out rhinoObjectId);
            reader.ReadValue("Mirror", out mirror);
        }
    }
}
