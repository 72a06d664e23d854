using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using RMA.OpenNURBS;

namespace Pritatia.Geometry
{
    /// <summary>
    /// A plane the plug-in cuts the hull with: its unit normal and its offset along the normal
    /// (the plane holds every point p with p . normal == offset), with a display colour.
    /// </summary>
    public abstract class PlanarGeometry
    {
        private Vector3d normal;
        private double offset;

        /// <summary>Ids of the curves drawn for the plane.</summary>
        protected readonly List<Guid> geometryReferences = new List<Guid>();

        protected PlanarGeometry(Vector3d normal, double offset, OnColor color)
        {
            SetPlane(normal, offset);
            Color = color ?? new OnColor(0, 0, 0);
        }

        /// <summary>Unit normal of the plane.</summary>
        public Vector3d Normal
        {
            get { return normal; }
        }

        /// <summary>Distance of the plane from the origin along its normal.</summary>
        public double Coordinate
        {
            get { return offset; }
        }

        /// <summary>Same as <see cref="Coordinate"/>.</summary>
        public double Position
        {
            get { return offset; }
        }

        /// <summary>The point of the plane nearest the origin.</summary>
        public Point3d Origin
        {
            get { return new Point3d(normal.X * offset, normal.Y * offset, normal.Z * offset); }
        }

        /// <summary>The normal as a point (the frame the plane is built from).</summary>
        public Point3d FrenetFrame
        {
            get { return new Point3d(normal.X, normal.Y, normal.Z); }
        }

        public OnColor Color { get; private set; }

        public double Offset()
        {
            return offset;
        }

        /// <summary>True when the plane is mirrored across the centreplane (its normal has a transverse part).</summary>
        public bool IsYMirror()
        {
            return Math.Abs(normal.Y) > 1e-9;
        }

        /// <summary>Ids of the curves drawn for the plane.</summary>
        public IList<Guid> GetGeometryReferences()
        {
            return geometryReferences;
        }

        /// <summary>Sets the colour.</summary>
        public void SetColor(OnColor color)
        {
            Color = color ?? new OnColor(0, 0, 0);
        }

        protected void SetPlane(Vector3d planeNormal, double planeOffset)
        {
            double length = Math.Sqrt(planeNormal.X * planeNormal.X + planeNormal.Y * planeNormal.Y + planeNormal.Z * planeNormal.Z);
            if (length <= 0)
                throw new ArgumentException("A plane needs a non-zero normal.", nameof(planeNormal));
            normal = new Vector3d(planeNormal.X / length, planeNormal.Y / length, planeNormal.Z / length);
            offset = planeOffset;
        }
    }
}
