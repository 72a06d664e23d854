/*
 * A sounding tube is a polyline tied to one compartment. Every constructor except the
 * parameterless one rejects a null compartment; the parameterless one leaves it unset so the
 * internal setter can supply it once later. TubeCenterline returns a plain polyline built from
 * copied vertex and parameter lists.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>Defines a sounding tube, which can be used for measuring the level and ullage inside a compartment</summary>
    public class SoundingTube : Polyline
    {
        private ICompartment _owningTank;

        /// <summary>Default constructor</summary>
        public SoundingTube()
        {
            _owningTank = null;
        }

        /// <summary>Constructor</summary>
        public SoundingTube(ICompartment owningTank, ParameterizationType parameterizationType, IList<Point3DVal> vertices, IList<double> parametricValues)
            : base(parameterizationType, vertices, parametricValues)
        {
            _owningTank = owningTank ?? throw new ArgumentNullException("owningTank", "Invalid owning tank in sounding tube constructor.");
        }

        /// <summary>Creates a vertical segment within the owning tank.</summary>
        public SoundingTube(ICompartment owningTank)
        {
            _owningTank = owningTank ?? throw new ArgumentNullException("owningTank", "Invalid owning tank in sounding tube constructor.");
            Extent3d tankExtent = owningTank.Extents;
            Point3DVal top0 = owningTank.GetLowestPoint(new Plane(0.0, 0.0, 1.0, 0.0));
            // The tube rises from the lowest point by the tank's full height; with extents from Z
            // 2 to Z 10, a lowest point at Z 2 gives a second vertex at Z 10.
            Point3DVal top1 = top0 + new Vector3DVal(0.0, 0.0, tankExtent.Max.Z - tankExtent.Min.Z);

            // The lowest point is added first, so the polyline runs upward.
            AddVertex(top0);
            AddVertex(top1);
        }

        /// <summary>Constructor</summary>
        public SoundingTube(ICompartment owningTank, IEnumerable<Point3DVal> vertices) : base(vertices)
        {
            _owningTank = owningTank ?? throw new ArgumentNullException("owningTank", "Invalid owning tank in sounding tube constructor.");
        }

        /// <summary>
        /// Once a tank is set, later assignments are ignored without error.
        /// </summary>
        internal ICompartment OwningTank { set { if (_owningTank == null) _owningTank = value; } }

        /// <summary>Gets a copy of this sounding tube</summary>
        public IPolyline TubeCenterline => new Polyline(Parameterization, Vertices.ToList(), ParametricValues.ToList());
    }
}
