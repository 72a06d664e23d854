using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using Pritatia.Utilities;
using RMA.OpenNURBS;

namespace Pritatia.Geometry
{
    /// <summary>
    /// One hull section: a plane of a given kind (station, buttock, waterline, diagonal ...) at a
    /// location along the ship axis its kind is measured on, with the ids of the curves drawn for it.
    /// </summary>
    public class Section : PlanarGeometry
    {
        private SectionType sectionType;

        /// <summary>
        /// A section of the given kind at a location in model units.
        /// </summary>
        public Section(SectionType sectionType, double location)
            : this(sectionType, 0.0, location, Guid.NewGuid(), true, null)
        {
        }

        /// <summary>
        /// A section in one of the three views of a lines plan, turned by angle (degrees) about the
        /// ship axis it is measured on (diagonals).
        /// </summary>
        public Section(PlaneType planeType, double angle, double location, Guid id, bool calculate, OnColor color)
            : this(TypeOf(planeType), angle, location, id, calculate, color)
        {
        }

        public Section(SectionType sectionType, double angle, double location, Guid id, bool calculate, OnColor color)
            : base(NormalOf(sectionType, angle), location, color)
        {
            this.sectionType = sectionType;
            Angle = angle;
            Id = id;
            Calculate = calculate;
            Visible = true;
        }

        public Guid Id { get; private set; }

        public double Angle { get; private set; }

        public SectionType SectionType
        {
            get { return sectionType; }
        }

        /// <summary>True when hydrostatics use this section.</summary>
        public bool Calculate { get; set; }

        public bool Visible { get; set; }

        /// <summary>Same as <see cref="Visible"/>.</summary>
        public bool IsVisible
        {
            get { return Visible; }
        }

        /// <summary>Signed distance of the plane from the origin along its normal.</summary>
        public double SignedDistanceToCenterplane
        {
            get { return Coordinate; }
        }

        /// <summary>Same as <see cref="SectionType"/>.</summary>
        public SectionType GetSectionType()
        {
            return sectionType;
        }

        /// <summary>Sets <see cref="Calculate"/>.</summary>
        public void SetCalculate(bool calculate)
        {
            Calculate = calculate;
        }

        /// <summary>True when a curve of the section was last seen in curvature-graph analysis mode.</summary>
        public bool CurvatureGraph { get; private set; }

        /// <summary>Sets <see cref="CurvatureGraph"/>.</summary>
        public void SetCurvatureGraph(bool curvatureGraph)
        {
            CurvatureGraph = curvatureGraph;
        }

        /// <summary>Ids of the curves drawn for the section.</summary>
        public IList<Guid> GeometryReferences()
        {
            return geometryReferences;
        }

        private static SectionType TypeOf(PlaneType planeType)
        {
            switch (planeType)
            {
                case PlaneType.Plan: return SectionType.WaterLine;
                case PlaneType.Profile: return SectionType.Buttock;
                default: return SectionType.Station;
            }
        }

        /// <summary>
        /// Normal of a section kind in model coordinates: stations are cut across the length,
        /// buttocks across the beam, waterlines across the depth; a diagonal is a buttock plane
        /// turned by its angle toward the waterplane.
        /// </summary>
        private static Vector3d NormalOf(SectionType sectionType, double angle)
        {
            OrcaManager manager = OrcaManager.Instance;
            On3dVector axis;
            switch (sectionType)
            {
                case SectionType.Buttock:
                    axis = manager.PortVector();
                    break;
                case SectionType.WaterLine:
                    axis = manager.UpVector();
                    break;
                case SectionType.Diagonal:
                case SectionType.Cant:
                case SectionType.Incline:
                    double radians = angle * Math.PI / 180.0;
                    axis = Math.Cos(radians) * manager.PortVector() + Math.Sin(radians) * manager.UpVector();
                    break;
                default:
                    axis = manager.ForwardVector();
                    break;
            }
            return new Vector3d(axis.x, axis.y, axis.z);
        }
    }
}
