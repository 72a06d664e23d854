using System.Collections.Generic;
using RMA.OpenNURBS;

namespace Pritatia.Geometry
{
    /// <summary>
    /// Section curves of model geometry.
    /// </summary>
    public static class GeometryAnalysis
    {
        /// <summary>
        /// Cuts each brep or mesh with the plane through origin with the given normal; the cuts are
        /// added to polylines (the meshes of breps are cut, so no exact curves are added to curves).
        /// </summary>
        public static void SectionGeometry(IList<IOnGeometry> geometry, On3dPoint normal, On3dPoint origin, List<OnCurve> curves, List<OnPolyline> polylines)
        {
            On3dVector n = new On3dVector(normal.x, normal.y, normal.z);
            if (!n.Unitize())
                return;
            double offset = origin.x * n.x + origin.y * n.y + origin.z * n.z;
            foreach (IOnGeometry item in geometry)
            {
                foreach (OnMesh mesh in MeshesOf(item))
                    polylines.AddRange(MeshSection.Cut(mesh, n, offset, 1e-6));
            }
        }

        /// <summary>
        /// The meshes of a brep (meshed finely) or the mesh itself.
        /// </summary>
        public static IList<OnMesh> MeshesOf(IOnGeometry geometry)
        {
            var meshes = new List<OnMesh>();
            if (geometry is OnMesh mesh)
            {
                meshes.Add(mesh);
            }
            else if (geometry is OnBrep brep)
            {
                OnMesh[] brepMeshes = null;
                brep.CreateMesh(new OnMeshParameters { m_grid_min_count = 1024 }, ref brepMeshes);
                if (brepMeshes != null)
                    meshes.AddRange(brepMeshes);
            }
            return meshes;
        }

        /// <summary>
        /// Builds analysis meshes for the hydrostatics from model meshes: one per mesh, or one for
        /// all of them when combine is set; with weld, vertices closer than 1e-9 are merged so the
        /// hull reads as one closed surface. Returns false when no mesh has faces.
        /// </summary>
        public static bool CreateAnalysisMeshes(IList<IOnMesh> meshes, ref IList<Norsavan.ProductModel.AnalysisMesh> analysisMeshes, bool combine, bool weld)
        {
            analysisMeshes = new List<Norsavan.ProductModel.AnalysisMesh>();
            var points = new List<FenleLio.Geometry.Point3DVal>();
            var faces = new List<IList<int>>();
            var index = new Dictionary<string, int>();
            foreach (IOnMesh item in meshes)
            {
                OnMesh mesh = item as OnMesh;
                if (mesh == null || mesh.m_F.Count == 0)
                    continue;
                if (!combine)
                {
                    points = new List<FenleLio.Geometry.Point3DVal>();
                    faces = new List<IList<int>>();
                    index = new Dictionary<string, int>();
                }
                var map = new int[mesh.m_V.Count];
                for (int i = 0; i < mesh.m_V.Count; i++)
                {
                    On3dPoint v = mesh.m_V[i];
                    string key = weld ? string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F9},{1:F9},{2:F9}", v.x, v.y, v.z) : null;
                    int at;
                    if (key == null || !index.TryGetValue(key, out at))
                    {
                        at = points.Count;
                        points.Add(new FenleLio.Geometry.Point3DVal(v.x, v.y, v.z));
                        if (key != null)
                            index.Add(key, at);
                    }
                    map[i] = at;
                }
                foreach (OnMeshFace face in mesh.m_F)
                {
                    // A corner welded onto another is dropped: a quad closing to a point at a stem
                    // or keel is a triangle, and a face left with fewer than three corners is none.
                    var corners = new List<int>();
                    for (int k = 0; k < (face.IsTriangle() ? 3 : 4); k++)
                        if (!corners.Contains(map[face.vi[k]]))
                            corners.Add(map[face.vi[k]]);
                    if (corners.Count >= 3)
                        faces.Add(corners);
                }
                if (!combine)
                    analysisMeshes.Add(new Norsavan.ProductModel.AnalysisMesh(new FenleLio.Geometry.Mesh(points, faces)));
            }
            if (combine && faces.Count > 0)
                analysisMeshes.Add(new Norsavan.ProductModel.AnalysisMesh(new FenleLio.Geometry.Mesh(points, faces)));
            return analysisMeshes.Count > 0;
        }
    }
}
