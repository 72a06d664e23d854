using System.Collections.Generic;
using Pritatia.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// Cuts geometry with a section plane for the real-time section display.
    /// </summary>
    public static class SectionCurveGenerator
    {
        /// <summary>
        /// Cuts each brep or mesh with the plane through <paramref name="origin"/> normal to
        /// <paramref name="normal"/>. Breps are meshed with the plug-in's mesh settings and the
        /// meshes cut, so the cuts come as polylines; <paramref name="curves"/> receives no exact
        /// curves.
        /// </summary>
        public static void GetSectionCurve(IList<IOnGeometry> geometry, On3dPoint origin, On3dPoint normal, List<OnCurve> curves, List<OnPolyline> polylines)
        {
            if (geometry == null || origin == null || normal == null || polylines == null)
                return;
            double length = System.Math.Sqrt(normal.x * normal.x + normal.y * normal.y + normal.z * normal.z);
            if (length <= 0.0)
                return;
            On3dVector unit = new On3dVector(normal.x / length, normal.y / length, normal.z / length);
            double offset = origin.x * unit.x + origin.y * unit.y + origin.z * unit.z;
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            double tolerance = doc == null ? 1.0e-6 : doc.AbsoluteTolerance();

            foreach (IOnGeometry item in geometry)
            {
                List<OnMesh> meshes = new List<OnMesh>();
                if (item is OnMesh mesh)
                {
                    meshes.Add(mesh);
                }
                else if (item is OnBrep brep)
                {
                    OnMesh[] brepMeshes = null;
                    brep.CreateMesh(Pritatia.Utilities.OrcaManager.Instance.HullMeshParameters, ref brepMeshes);
                    if (brepMeshes != null)
                        meshes.AddRange(brepMeshes);
                }
                foreach (OnMesh part in meshes)
                    polylines.AddRange(MeshSection.Cut(part, unit, offset, tolerance));
            }
        }
    }
}
