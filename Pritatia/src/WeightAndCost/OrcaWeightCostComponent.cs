using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using Pritatia.PlugIn;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// A weight and cost item tied to a model object. Its mass, centre of mass, material cost and
    /// labour cost are each either entered or computed: the mass and costs from the assigned
    /// stock material times the size of the object (1 for a point, its length, area or volume),
    /// the centre of mass from the object's geometry. Values are in SI units (kg, m).
    /// </summary>
    public class OrcaWeightCostComponent : ReferenceableBase, IOrcaWeightCostComponent, IMass
    {
        private Guid objectId;
        /// <summary>
        /// Every new item, including a copy, gets its own id. Reading from a file replaces it with
        /// the saved id.
        /// </summary>
        private Guid componentGuid = Guid.NewGuid();
        private Guid materialGuid;
        /// <summary>
        /// Only materialGuid is persisted. The material object is looked up again from it by
        /// GetStockMaterial after loading.
        /// </summary>
        [NonSerialized]
        private IOrcaStockMaterial material;
        private bool enabled = true;
        private bool massComputed = true;
        private bool centerComputed = true;
        private bool materialCostComputed = true;
        private bool laborCostComputed = true;
        private bool densityComputed = true;
        private bool readOnly;
        private bool isPointComponent;
        private double mass;
        private double materialCost;
        private double laborCost;
        private Point3d center = new Point3d(0.0, 0.0, 0.0);
        [NonSerialized]
        private IOnGeometry previewGeometry;

        /// <summary>An item of no object (for reading from a file).</summary>
        public OrcaWeightCostComponent()
        {
        }

        /// <summary>An item of the model object with the id.</summary>
        public OrcaWeightCostComponent(Guid rhinoObjectId)
        {
            objectId = rhinoObjectId;
        }

        /// <summary>A copy of an item (same object, values and material, a new item id).</summary>
        public OrcaWeightCostComponent(OrcaWeightCostComponent other)
        {
            // CopyValues copies neither the object id nor the item id. The copy constructor sets
            // the object id itself, and CopyFor binds the copy to another object.
            CopyValues(other);
            objectId = other.objectId;
        }

        private void CopyValues(OrcaWeightCostComponent other)
        {
            materialGuid = other.materialGuid;
            material = other.material;
            enabled = other.enabled;
            massComputed = other.massComputed;
            centerComputed = other.centerComputed;
            materialCostComputed = other.materialCostComputed;
            laborCostComputed = other.laborCostComputed;
            densityComputed = other.densityComputed;
            readOnly = other.readOnly;
            isPointComponent = other.isPointComponent;
            mass = other.mass;
            materialCost = other.materialCost;
            laborCost = other.laborCost;
            // A new point is made so the copy never shares the source's centre.
            center = new Point3d(other.center.X, other.center.Y, other.center.Z);
        }

        #region Plain members

        /// <summary>True for an item made as a weight point.</summary>
        public bool IsPointComponent
        {
            get { return isPointComponent; }
            set { isPointComponent = value; }
        }

        /// <summary>The assigned stock material, or null.</summary>
        public IOrcaStockMaterial StockMaterial
        {
            get { return GetStockMaterial(); }
            set { if (value == null) ClearStockMaterial(); else SetStockMaterial(value); }
        }

        /// <summary>Hull-assistant name of <see cref="StockMaterial"/>.</summary>
        public IOrcaStockMaterial Material
        {
            get { return StockMaterial; }
            set { StockMaterial = value; }
        }

        /// <summary>True when the mass is computed from the stock material.</summary>
        public void ShowMass(bool computed) { massComputed = computed; }

        /// <summary>True when both costs are computed from the stock material.</summary>
        public void ShowCost(bool computed)
        {
            materialCostComputed = computed;
            laborCostComputed = computed;
        }

        /// <summary>True when the entered values cannot be edited.</summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        /// <summary>The mass (kg): computed when so set and a material is assigned, else the entered mass.</summary>
        public double Mass
        {
            get
            {
                IOrcaStockMaterial stock = GetStockMaterial();
                // The computed value applies only while a material is assigned; otherwise the
                // entered mass is returned even with the flag on. A constant of 7.85 times a
                // quantity of 2 gives 15.7.
                if (massComputed && stock != null)
                    return stock.State.MassConstant * Quantity();
                return mass;
            }
            set
            {
                mass = value;
                // The entered mass is stored even while the mass is computed. The getter keeps
                // returning the computed value until the flag is turned off or the material is
                // removed.
                RaiseNotifyPersistablePropertyChanged(nameof(Mass));
            }
        }

        /// <summary>
        /// The centre of mass (m): the centroid of the object when computed, else the entered point
        /// (which may be edited in place).
        /// </summary>
        public Point3d CenterOfMass
        {
            get
            {
                // When the centre is computed but no centroid can be found (no geometry, zero
                // length or area), the entered point is used instead.
                if (centerComputed)
                {
                    On3dPoint centroid = Centroid();
                    if (centroid != null)
                        return new Point3d(centroid.x, centroid.y, centroid.z);
                }
                return center;
            }
        }

        public double MaterialCost
        {
            get { return GetMaterialCost(); }
            set { SetMaterialCost(value); }
        }

        public double LaborCost
        {
            get { return GetLaborCost(); }
            set { SetLaborCost(value); }
        }

        #endregion

        #region IOrcaComponent

        /// <summary>
        /// This only tests that an id is set. The object may still be absent from the document, and
        /// then LookupObject returns null.
        /// </summary>
        public bool IsGeometric { get { return objectId != Guid.Empty; } }

        [Browsable(false)]
        public Guid Guid { get { return componentGuid; } }

        public Guid Id { get { return objectId; } }

        public Guid OnGuid { get { return objectId; } }

        public Guid RhinoObjectGuid { get { return objectId; } }

        public Guid RhinoObjectId() { return objectId; }

        public Guid GetObjectId() { return objectId; }

        public Guid mrhinoid() { return objectId; }

        public MRhinoObject RhinoObject { get { return LookupObject(); } }

        public bool HasModelObject() { return objectId != Guid.Empty; }

        public MRhinoObject LookupObject()
        {
            // Null is returned when there is no application, no active document or no object id.
            MRhinoDoc doc = RhUtil.RhinoApp() == null ? null : RhUtil.RhinoApp().ActiveDoc();
            return doc == null || objectId == Guid.Empty ? null : doc.LookupObject(objectId);
        }

        public void SetPreviewGeometry(IOnGeometry geometry) { previewGeometry = geometry; }

        public void RestoreGeometry() { previewGeometry = null; }

        public void EndPreview() { RestoreGeometry(); }

        #endregion

        #region IOrcaWeightCostComponent

        public IXmlMoniker GetMoniker() { return new XmlMoniker(Moniker); }

        /// <summary>
        /// This maps only to the centre-of-mass flag, not to mass or costs.
        /// </summary>
        public bool AutoCalculateValues
        {
            get { return centerComputed; }
            set { centerComputed = value; }
        }

        public bool AutoCalculateCost
        {
            // True only when both costs are computed. Setting it sets both.
            get { return materialCostComputed && laborCostComputed; }
            set { ShowCost(value); }
        }

        public bool AutoCalculateDensity
        {
            get { return densityComputed; }
            set { densityComputed = value; }
        }

        public bool AutoCalculateWeight
        {
            get { return massComputed; }
            set { massComputed = value; }
        }

        public bool InEditingProcess { get; set; }

        public bool LocationVerified { get; set; }

        public bool IsEnabled() { return enabled; }

        public void SetEnabled(bool value)
        {
            enabled = value;
            RaiseNotifyPersistablePropertyChanged("Enabled");
        }

        public bool GetEnabled() { return enabled; }

        public IOrcaStockMaterial GetStockMaterial()
        {
            // A material that is found is cached and not looked up again. When the lookup finds
            // nothing, it is tried again on every call.
            if (material == null && materialGuid != Guid.Empty)
                material = OrcaStockMaterialManager.Singleton.Find(materialGuid);
            return material;
        }

        public void SetStockMaterial(IOrcaStockMaterial stockMaterial)
        {
            material = stockMaterial;
            // The id is kept in step with the material so the link survives saving. Passing null
            // clears both and still raises the change.
            materialGuid = stockMaterial == null ? Guid.Empty : stockMaterial.Guid;
            RaiseNotifyPersistablePropertyChanged("StockMaterial");
        }

        public void ClearStockMaterial() { SetStockMaterial(null); }

        public bool IsMassComputed() { return massComputed; }

        public void SetMassComputed(bool computed) { massComputed = computed; }

        public bool IsCenterOfMassComputed() { return centerComputed; }

        public void SetCenterOfMassComputed(bool computed) { centerComputed = computed; }

        public bool IsMaterialCostComputed() { return materialCostComputed; }

        public void SetMaterialCostComputed(bool computed) { materialCostComputed = computed; }

        public bool IsLaborCostComputed() { return laborCostComputed; }

        public void SetLaborCostComputed(bool computed) { laborCostComputed = computed; }

        /// <summary>Material cost: computed when so set and a material is assigned, else the entered cost.</summary>
        public double GetMaterialCost()
        {
            IOrcaStockMaterial stock = GetStockMaterial();
            if (materialCostComputed && stock != null)
                return stock.State.CostPerUnitMass * Quantity();
            return materialCost;
        }

        public void SetMaterialCost(double cost)
        {
            materialCost = cost;
            RaiseNotifyPersistablePropertyChanged(nameof(MaterialCost));
        }

        /// <summary>Labour cost: computed when so set and a material is assigned, else the entered cost.</summary>
        public double GetLaborCost()
        {
            IOrcaStockMaterial stock = GetStockMaterial();
            if (laborCostComputed && stock != null)
                return stock.State.LaborCost * Quantity();
            return laborCost;
        }

        public void SetLaborCost(double cost)
        {
            laborCost = cost;
            RaiseNotifyPersistablePropertyChanged(nameof(LaborCost));
        }

        /// <summary>
        /// The value is read-only when the item is marked so, or while it is computed from an
        /// assigned material.
        /// </summary>
        public bool IsWeightReadOnly() { return readOnly || (massComputed && GetStockMaterial() != null); }

        public bool IsCenterOfMassReadOnly() { return centerComputed; }

        public bool IsMaterialCostReadOnly() { return readOnly || (materialCostComputed && GetStockMaterial() != null); }

        public bool IsLaborCostReadOnly() { return readOnly || (laborCostComputed && GetStockMaterial() != null); }

        public void GetData(ref double itemMass, ref IPoint3d massCenter, ref double materialCostRate, ref double laborCostRate, ref double reserved)
        {
            itemMass = Mass;
            massCenter = CenterOfMass;
            materialCostRate = GetMaterialCost();
            laborCostRate = GetLaborCost();
            // The last argument receives the quantity.
            reserved = Quantity();
        }

        /// <summary>Weight (N), centre of gravity (m), material cost, labour cost and quantity of the item.</summary>
        public void GetReportData(ref double weight, ref IPoint3d centerOfGravity, ref double cost, ref double laborHours, ref double quantity)
        {
            // Weight is mass times the gravitational constant: with 9.81, 10 kg gives 98.1.
            weight = Mass * Pritatia.Utilities.OrcaManager.Singleton.GravitationalConstant;
            centerOfGravity = CenterOfMass;
            cost = GetMaterialCost();
            laborHours = GetLaborCost();
            quantity = Quantity();
        }

        public bool IsBlockInstance()
        {
            MRhinoObject rhinoObject = LookupObject();
            return rhinoObject != null && rhinoObject.ObjectType() == IOn.object_type.instance_reference;
        }

        /// <summary>The items of the objects of the block this item's object is an instance of.</summary>
        public IOrcaWeightCostComponent[] GetPartItems()
        {
            List<IOrcaWeightCostComponent> children = new List<IOrcaWeightCostComponent>();
            // An empty array is returned when the object is not a block instance or there is no
            // document. Block parts without an item are skipped.
            if (!IsBlockInstance() || Rhino.RhinoDoc.ActiveDoc == null)
                return children.ToArray();
            Rhino.DocObjects.InstanceObject instance = Rhino.RhinoDoc.ActiveDoc.Objects.FindId(objectId) as Rhino.DocObjects.InstanceObject;
            if (instance == null || instance.InstanceDefinition == null)
                return children.ToArray();
            foreach (Rhino.DocObjects.RhinoObject part in instance.InstanceDefinition.GetObjects())
            {
                IOrcaWeightCostComponent child = part == null ? null : WeightCostStudy.FindComponent(part.Id);
                if (child != null)
                    children.Add(child);
            }
            return children.ToArray();
        }

        public IOrcaWeightCostComponent CopyFor(IRhinoObject rhinoObject)
        {
            // A null object gives a copy with no object, for which IsGeometric is false.
            OrcaWeightCostComponent copy = new OrcaWeightCostComponent(rhinoObject == null ? Guid.Empty : rhinoObject.ModelObjectId());
            copy.CopyValues(this);
            return copy;
        }

        #endregion

        #region IMass

        double IMass.Mass { get { return Mass; } }

        Point3DVal IMass.CenterOfMass { get { return new Point3DVal((IPoint3d)CenterOfMass); } }

        // A point mass about its own centre.
        double IMass.Ixx { get { return 0.0; } }

        double IMass.Iyy { get { return 0.0; } }

        double IMass.Izz { get { return 0.0; } }

        double IMass.Ixy { get { return 0.0; } }

        double IMass.Ixz { get { return 0.0; } }

        double IMass.Iyz { get { return 0.0; } }

        #endregion

        #region Geometry

        private IOnGeometry Geometry()
        {
            // Preview geometry, while set, takes the place of the object's geometry, so quantity
            // and centroid follow the preview.
            if (previewGeometry != null)
                return previewGeometry;
            MRhinoObject rhinoObject = LookupObject();
            return rhinoObject == null ? null : rhinoObject.Geometry();
        }

        /// <summary>
        /// Size of the object in the measure of the stock material: 1 for an item material, the
        /// length of a curve, the area of a surface or mesh, the volume of a closed solid.
        /// </summary>
        public double Quantity()
        {
            IOrcaStockMaterial stock = GetStockMaterial();
            // With no material the rank is 0 and the quantity is 1. A material measured per item
            // likewise gives its constant times 1.
            int rank = stock == null ? 0 : stock.Dimension.Rank;
            if (rank == 0)
                return 1.0;
            IOnGeometry geometry = Geometry();
            // Missing geometry gives 0 rather than falling back, so computed mass and costs become
            // 0 while the object cannot be found.
            if (geometry == null)
                return 0.0;
            if (rank == 1)
            {
                IOnCurve curve = geometry as IOnCurve;
                double length = 0.0;
                // For a length measure, geometry that is not a curve gives length 0.
                if (curve != null)
                    curve.GetLength(ref length);
                return length;
            }
            double area, volume;
            On3dPoint areaCentroid, volumeCentroid;
            MeshProperties(geometry, out area, out areaCentroid, out volume, out volumeCentroid);
            // Any rank other than 1 or 2 takes the volume, which is 0 unless the geometry is
            // closed.
            return rank == 2 ? area : volume;
        }

        /// <summary>Centroid of the object's geometry (of its volume when it is closed), or null.</summary>
        private On3dPoint Centroid()
        {
            IOnGeometry geometry = Geometry();
            if (geometry == null)
                return null;
            IOnPoint point = geometry as IOnPoint;
            if (point != null)
                return new On3dPoint(((OnPoint)point).point);
            IOnCurve curve = geometry as IOnCurve;
            if (curve != null)
            {
                OnInterval domain = curve.Domain();
                // The centroid is the length-weighted mean of the midpoints of 256 chords. A line
                // from (0,0,0) to (2,0,0) gives (1,0,0).
                const int count = 256;
                double sx = 0, sy = 0, sz = 0, total = 0;
                On3dPoint previous = curve.PointAt(domain.m_t0);
                for (int i = 1; i <= count; i++)
                {
                    On3dPoint next = curve.PointAt(domain.m_t0 + (domain.m_t1 - domain.m_t0) * i / count);
                    double segment = previous.DistanceTo(next);
                    sx += segment * 0.5 * (previous.x + next.x);
                    sy += segment * 0.5 * (previous.y + next.y);
                    sz += segment * 0.5 * (previous.z + next.z);
                    total += segment;
                    previous = next;
                }
                // A zero-length curve falls back to its start point, which avoids dividing by
                // zero.
                return total > 0.0 ? new On3dPoint(sx / total, sy / total, sz / total) : curve.PointAt(domain.m_t0);
            }
            double area, volume;
            On3dPoint areaCentroid, volumeCentroid;
            MeshProperties(geometry, out area, out areaCentroid, out volume, out volumeCentroid);
            IOrcaStockMaterial stock = GetStockMaterial();
            // The volume centroid is used only for closed geometry when the material is measured
            // by volume or there is no material. Otherwise the surface centroid is used.
            bool useVolume = volumeCentroid != null && (stock == null || stock.Dimension.Rank == 3);
            return useVolume ? volumeCentroid : areaCentroid;
        }

        /// <summary>Area and area centroid of the meshed geometry; volume and its centroid when closed.</summary>
        private static void MeshProperties(IOnGeometry geometry, out double area, out On3dPoint areaCentroid, out double volume, out On3dPoint volumeCentroid)
        {
            area = 0.0;
            volume = 0.0;
            areaCentroid = null;
            volumeCentroid = null;
            // Geometry that is neither a mesh nor has a brep form gives zero area and volume and
            // null centroids.
            List<OnMesh> meshes = new List<OnMesh>();
            bool closed = false;
            OnMesh mesh = geometry as OnMesh;
            if (mesh != null)
            {
                meshes.Add(mesh);
            }
            else if (geometry.HasBrepForm())
            {
                OnBrep brep = geometry as OnBrep ?? geometry.BrepForm();
                if (brep == null)
                    return;
                // A brep's closedness comes from its solid test before meshing. A mesh's
                // closedness comes from its edges further down.
                closed = brep.IsSolid();
                OnMesh[] parts = null;
                brep.CreateMesh(new OnMeshParameters { m_grid_min_count = 1024 }, ref parts);
                if (parts != null)
                    meshes.AddRange(parts);
            }
            double ax = 0, ay = 0, az = 0, vx = 0, vy = 0, vz = 0;
            foreach (OnMesh part in meshes)
            {
                foreach (OnMeshFace face in part.m_F)
                {
                    // A quad is split into two triangles.
                    int[][] triangles = face.IsQuad()
                        ? new[] { new[] { face.vi[0], face.vi[1], face.vi[2] }, new[] { face.vi[0], face.vi[2], face.vi[3] } }
                        : new[] { new[] { face.vi[0], face.vi[1], face.vi[2] } };
                    foreach (int[] t in triangles)
                    {
                        On3dPoint p0 = part.m_V[t[0]], p1 = part.m_V[t[1]], p2 = part.m_V[t[2]];
                        double ux = p1.x - p0.x, uy = p1.y - p0.y, uz = p1.z - p0.z;
                        double wx = p2.x - p0.x, wy = p2.y - p0.y, wz = p2.z - p0.z;
                        double cx = uy * wz - uz * wy, cy = uz * wx - ux * wz, cz = ux * wy - uy * wx;
                        // Half the length of the cross product is the triangle's area. (0,0,0),
                        // (1,0,0), (0,1,0) give a cross product of (0,0,1) and an area of 0.5.
                        double a = 0.5 * Math.Sqrt(cx * cx + cy * cy + cz * cz);
                        area += a;
                        ax += a * (p0.x + p1.x + p2.x) / 3.0;
                        ay += a * (p0.y + p1.y + p2.y) / 3.0;
                        az += a * (p0.z + p1.z + p2.z) / 3.0;
                        // Signed volume of the tetrahedron from the origin.
                        double v = (p0.x * (p1.y * p2.z - p1.z * p2.y) - p0.y * (p1.x * p2.z - p1.z * p2.x) + p0.z * (p1.x * p2.y - p1.y * p2.x)) / 6.0;
                        volume += v;
                        // The tetrahedron's fourth vertex is the origin, so its centroid is the
                        // sum of the other three divided by 4. Over a closed surface the signed
                        // volumes add up to the enclosed volume wherever the origin lies.
                        vx += v * (p0.x + p1.x + p2.x) / 4.0;
                        vy += v * (p0.y + p1.y + p2.y) / 4.0;
                        vz += v * (p0.z + p1.z + p2.z) / 4.0;
                    }
                }
            }
            if (area > 0.0)
                areaCentroid = new On3dPoint(ax / area, ay / area, az / area);
            if (mesh != null)
                closed = IsClosedMesh(mesh);
            // The division uses the signed volume, so a mesh whose faces point inward still gives
            // the right centroid, because the signs cancel.
            if (closed && Math.Abs(volume) > 0.0)
                volumeCentroid = new On3dPoint(vx / volume, vy / volume, vz / volume);
            // The absolute value makes inward-facing solids positive. Open geometry reports no
            // volume.
            volume = closed ? Math.Abs(volume) : 0.0;
        }

        /// <summary>True when every edge of the mesh is shared by two faces.</summary>
        private static bool IsClosedMesh(OnMesh mesh)
        {
            Dictionary<long, int> edges = new Dictionary<long, int>();
            foreach (OnMeshFace face in mesh.m_F)
            {
                int n = face.IsQuad() ? 4 : 3;
                for (int i = 0; i < n; i++)
                {
                    int a = face.vi[i], b = face.vi[(i + 1) % n];
                    // The smaller index comes first, so an edge counts the same in either
                    // direction: edge 7–3 has key 3000007.
                    long key = Math.Min(a, b) * 1000000L + Math.Max(a, b);
                    int count;
                    edges.TryGetValue(key, out count);
                    edges[key] = count + 1;
                }
            }
            // A mesh with no faces is not treated as closed.
            if (edges.Count == 0)
                return false;
            foreach (int count in edges.Values)
                if (count != 2)
                    return false;
            return true;
        }

        #endregion

        #region Persistence

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // These names must match those read in DeserializeSimpleTypeMembers. InEditingProcess,
            // LocationVerified and the preview geometry are not written.
            writer.WriteValue("objectId", objectId);
            writer.WriteValue("componentGuid", componentGuid);
            writer.WriteValue("materialGuid", materialGuid);
            writer.WriteValue("enabled", enabled);
            writer.WriteValue("massComputed", massComputed);
            writer.WriteValue("centerComputed", centerComputed);
            writer.WriteValue("materialCostComputed", materialCostComputed);
            writer.WriteValue("laborCostComputed", laborCostComputed);
            writer.WriteValue("densityComputed", densityComputed);
            writer.WriteValue("readOnly", readOnly);
            writer.WriteValue("isPointComponent", isPointComponent);
            writer.WriteValue("mass", mass);
            writer.WriteValue("materialCost", materialCost);
            writer.WriteValue("laborCost", laborCost);
            writer.WriteValue("centerX", center.X);
            writer.WriteValue("centerY", center.Y);
            writer.WriteValue("centerZ", center.Z);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("objectId", out objectId);
            // This overwrites the id made by the field initializer, so an item keeps its id across
            // saving and loading.
            reader.ReadValue("componentGuid", out componentGuid);
            reader.ReadValue("materialGuid", out materialGuid);
            reader.ReadValue("enabled", out enabled);
            reader.ReadValue("massComputed", out massComputed);
            reader.ReadValue("centerComputed", out centerComputed);
            reader.ReadValue("materialCostComputed", out materialCostComputed);
            reader.ReadValue("laborCostComputed", out laborCostComputed);
            reader.ReadValue("densityComputed", out densityComputed);
            reader.ReadValue("readOnly", out readOnly);
            reader.ReadValue("isPointComponent", out isPointComponent);
            reader.ReadValue("mass", out mass);
            reader.ReadValue("materialCost", out materialCost);
            reader.ReadValue("laborCost", out laborCost);
            double x, y, z;
            reader.ReadValue("centerX", out x);
            reader.ReadValue("centerY", out y);
            reader.ReadValue("centerZ", out z);
            center = new Point3d(x, y, z);
            // Any cached material is dropped and looked up again from materialGuid on the next
            // access.
            material = null;
        }

        #endregion
    }
}
