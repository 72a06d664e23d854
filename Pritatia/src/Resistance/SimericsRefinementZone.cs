using System.Globalization;
using Rhino.Geometry;

namespace Pritatia.Resistance
{
    /// <summary>
    /// A region of the CFD domain where the mesh is refined: a box or a cylinder, with a label,
    /// whether the refinement is enabled, whether the zone is included in the analysis and the
    /// cell size used inside it.
    /// </summary>
    public class SimericsRefinementZone
    {
        /// <summary>A box zone between two corners.</summary>
        public SimericsRefinementZone(string revision, bool enable, Point3d min, Point3d max, bool behavior)
        {
            Revision = revision ?? string.Empty;
            Enable = enable;
            Behavior = behavior;
            Type = RefinementZoneType.BoundingBox;
            BoundingBox = new BoundingBox(min, max);
            CylinderZone = default(Cylinder);
        }

        /// <summary>A cylinder zone on a circle, of the given height.</summary>
        public SimericsRefinementZone(string revision, bool enable, Circle circle, double height, bool behavior)
        {
            Revision = revision ?? string.Empty;
            Enable = enable;
            Behavior = behavior;
            Type = RefinementZoneType.Cylinder;
            BoundingBox = BoundingBox.Unset;
            CylinderZone = new Cylinder(circle, height);
        }

        /// <summary>Label of the zone.</summary>
        public string Revision { get; set; }

        public string Name { get { return Revision; } }

        public string name { get { return Revision; } }

        /// <summary>True when the refinement is switched on.</summary>
        public bool Enable { get; set; }

        /// <summary>True when the zone is included in the analysis.</summary>
        public bool Behavior { get; set; }

        public bool IsIncluded { get { return Behavior; } }

        /// <summary>Includes or leaves out the zone.</summary>
        public void SetIncluded(bool included) { Behavior = included; }

        public RefinementZoneType Type { get; private set; }

        public RefinementZoneType ZoneType { get { return Type; } }

        public BoundingBox BoundingBox { get; set; }

        public Cylinder CylinderZone { get; set; }

        /// <summary>Cell size inside the zone (m).</summary>
        public double Leading { get; set; }

        public override string ToString()
        {
            CultureInfo c = FenleLio.Framework.Globalization.CurrentCulture;
            if (Type == RefinementZoneType.Cylinder)
                return string.Format(c, "Cylinder r={0:F3} h={1:F3}", CylinderZone.Radius, CylinderZone.TotalHeight);
            return string.Format(c, "Box {0:F3} x {1:F3} x {2:F3}", BoundingBox.Max.X - BoundingBox.Min.X,
                BoundingBox.Max.Y - BoundingBox.Min.Y, BoundingBox.Max.Z - BoundingBox.Min.Z);
        }
    }
}
