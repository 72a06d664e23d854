/*
 * Models a curve with one parametric direction on top of the generic NurbsNp<Point3d> base. The
 * base is built with one dimension, and every member here reads its basis functions, control point
 * counts, control points and weights through index 0. Constructors size the base from a degree or
 * a knot vector plus a point count, then copy points, knots and weights in. Range, evaluation,
 * ends, closure and planarity all come from the first and last knot and from base evaluation.
 * Placement and transformation rewrite the control points either in place, raising
 * GeometryChanged, or on a copy. A GeomIDImpl bound to the instance is serialized after the base
 * members and is notified on the clone through OnOwnerClone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// 
    /// ## NurbsCurve
    /// This class represents the NURBS curve entity, an open representation
    /// of a three-dimensional spline curve.
    /// ## <img src="../NURBS Curve/NURBSCurve_200x.png" />
    /// ## Implementation
    /// __NurbsCurve__ implements __ICurve__, __INurbsCurve__, __IGeometry__, and __IGeometryID__
    /// ## Properties
    /// ### Parameterization 
    /// The NURBS curve is a specified parameterization<br />
    /// ## Methods
    /// ### Evaluate 
    /// The Evaluate method returns the point on a NURBS curve corresponding 
    /// to the curve parameter argument s.
    /// ### ReverseOrder
    /// The ReverseOrder method reverses the direction of the curve so that
    /// start and end are reversed.

    public class NurbsCurve : NurbsNp<Point3d>, INurbsCurve, IPersistableEvents, IGeometryID
    {
        #region Fields and Constructors

        /// <summary>
        /// Identity holder bound to this curve; every constructor, the copy constructor included,
        /// creates a new one instead of sharing the source's.
        /// </summary>
        private GeomIDImpl _geomID;

        /// <summary>
        /// Only the dimension count is fixed here; degree and point count are left to the base's
        /// one-argument constructor.
        /// </summary>
        public NurbsCurve() : base(1)
        {
            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// Copies the base state of other, but gives the copy its own GeomIDImpl instead of
        /// other's.
        /// </summary>
        public NurbsCurve(NurbsCurve other) : base(other)
        {
            _geomID = new GeomIDImpl(this);
        }

        public NurbsCurve(int degree) : base(1, degree)
        {
            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// The count of the list sizes the curve, and each supplied point value is copied into
        /// the matching control point.
        /// </summary>
        public NurbsCurve(int degree, IList<Point3DVal> controlPoints) : base(1, new int[]{degree}, new int[]{controlPoints.Count})
        {
            for (int i = 0; i < GetControlPointCount(0); i++)
            {
                this[i].Value = controlPoints[i];
            }
            _geomID = new GeomIDImpl(this);
        }

        public NurbsCurve(int degree, int controlPointCount) : base(1, new int[] { degree }, new int[] { controlPointCount })
        {
            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// The degree is taken from the knot vector so that the base sizes its basis to match. The
        /// knot vector itself can only be set after the base exists.
        /// </summary>
        public NurbsCurve(KnotVector knotVector, IList<Point3DVal> controlPoints) : base(1, new int[] { knotVector.Degree }, new int[] { controlPoints.Count })
        {
            SetKnotVector(0, knotVector);
            for (int i = 0; i < GetControlPointCount(0); i++)
            {
                this[i].Value = controlPoints[i];
            }
            _geomID = new GeomIDImpl(this);
        }

        public NurbsCurve(KnotVector knotVector, IList<Point3DVal> controlPoints, IList<Double> weights)
            : base(1, new int[] { knotVector.Degree }, new int[] { controlPoints.Count })
        {
            // Checked before any knots, points or weights are copied in.
            if (weights.Count != controlPoints.Count)
            {
                throw new ArgumentException("Size of weights collection must match size of control points collection.");
            }

            SetKnotVector(0, knotVector);
            for (int i = 0; i < GetControlPointCount(0); i++)
            {
                this[i].Value = controlPoints[i];
                // Weights go through SetWeight with a one-element index array, which holds the
                // curve's single parametric coordinate.
                SetWeight(new int[]{i}, weights[i]);
            }
            _geomID = new GeomIDImpl(this);
        }

        #endregion // Fields and Constructors

        #region ICurve Members

        public bool IntersectCurve(ICurve curve, out IList<Point3DVal> intersections)
        {
            throw new NotImplementedException("This method is not yet implemented for NurbsCurve.");
        }

        public ParameterizationType Parameterization
        {
            get { return ParameterizationType.Specified; }
        }

        /// <summary>
        /// Returns false, leaving a default point, when s lies outside Range. With knots
        /// 0,0,0,1,2,2,2, s = 2.5 gives false and is never passed to the base evaluation.
        /// </summary>
        public bool Evaluate(double s, out Point3DVal pointOnCurve)
        {
            pointOnCurve = new Point3DVal();
            
            if (Range.ContainsValue(s))
            {
                pointOnCurve = Evaluate(new double[] { s }).Value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Swaps control points and their weights pairwise from both ends; with an odd count the
        /// middle point stays put. The knots are mirrored, so only the direction changes, and no
        /// change event is raised.
        /// </summary>
        public void ReverseOrder()
        {
            // The knots are reversed on a copy and stored back with SetKnotVector, so the base
            // takes the mirrored knots through its usual setter.
            var knotVector = new KnotVector(GetKnotVector(0));
            knotVector.ReverseOrder();
            SetKnotVector(0, knotVector);
            int i = GetControlPointCount(0)-1;
            // j walks up from the start and i down from the end. With 5 control points the swaps
            // are (0,4) and (1,3).
            for (int j = 0; j < GetControlPointCount(0) / 2; j++, i--)
            {
                Point3DVal temp = this[j].Value;
                this[j].Value = this[i].Value;
                this[i].Value = temp;
                // Each weight is swapped in the same step as its point, so it stays with that
                // point.
                double weight = _weights[j];
                _weights[j] = _weights[i];
                _weights[i] = weight;
            }
        }

        #endregion

        #region IGeometry members

        /// <summary>
        /// The box covers the control points, not evaluated curve points, so it can be larger than
        /// the curve. With positive weights the curve lies inside it.
        /// </summary>
        public IExtent3d Extents
        {
            get
            {
                var ext = new Extent3d();
                for (int i = 0; i < this.GetControlPointCount(0); i++)
                {
                    ext.IncludePoint(this[i].Value);
                }
                return ext;
            }
        }

        public bool IsPlanar
        {
            get
            {
                try
                {
                    // Up to three control points always lie in one plane, so no plane fit is
                    // needed.
                    if (base.ControlPoints.Count < 4)
                    {
                        return true;
                    }
                    // The plane is fitted through curve points at the Greville abscissae, but the
                    // test below measures the control points against it.
                    IPlane plane = this.BestFitPlane;
                    if (plane == null)
                    {
                        return false;
                    }
                    foreach (Point3d pt in this.ControlPoints)
                    {
                        // A single control point farther from the plane than the absolute distance
                        // tolerance makes the answer false.
                        if (plane.DistanceTo(pt.Value) > GeometryTolerances.AbsoluteDistanceTolerance)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception from fitting or measuring is printed, and the property then
                    // answers false.
                    Console.WriteLine(ex.Message);
                }
                return false;
            }
        }

        public bool IsClosed
        {
            get
            {
                // Unlike Evaluate, failure here is an exception: both an invalid range and an end
                // that cannot be evaluated throw.
                if (!Range.IsValid)
                {
                    throw new InvalidOperationException("Invalid range in nurbs curve.");
                }
                Point3DVal ptStart, ptEnd;
                if (!Evaluate(Range.Min, out ptStart) || !Evaluate(Range.Max, out ptEnd))
                {
                    throw new InvalidOperationException("Could not evaluate nurbs curve start or end.");
                }
                // Closed means only that the start and end points coincide within MathUtil.IsZero;
                // tangents are not compared.
                if (MathUtil.IsZero(ptStart.DistanceTo(ptEnd)) == true)
                {
                    return true;
                }
                return false;
            }
        }

        public IPlane BestFitPlane
        {
            // Get best-fit plane by evaluating the curve at
            // the Greville abscissa for each control point,
            // then finding the best-fit plane thru these
            // evaluated points.
            get
            {
                // Gets one abscissa per control point from the knot vector. Each is evaluated, and
                // any that Evaluate rejects throws instead of being skipped.
                IList<double> abscissa = this.KnotVector.GrevilleAbscissa();
                var arrPts = new List<Point3DVal>(abscissa.Count);
                foreach (double s in abscissa)
                {
                    Point3DVal pt;
                    if (!this.Evaluate(s, out pt))
                    {
                        throw new Exception("Failed to evaluate curve at Greville abscissa.");
                    }
                    arrPts.Add(pt);
                }
                return CurveUtility.GetBestFitPlane<Point3DVal>(arrPts);
            }
        }

        #endregion

        #region ICurve Members

        public bool Close()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion

        #region IAreaProperties Members

        public bool AreaProperties(out double area, out IAxis2Placement placement, out Vector2DVal secondAreaMoment)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public bool AreaProperties(IAxis2Placement placement, out double area)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public bool AreaProperties(IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public bool AreaProperties(IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment, out Vector3DVal secondAreaMoment)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion

        #region ICurve Members

        public Extent1d Range
        {
            get 
            {
                // The range runs from the first to the last entry of the full knot list, repeats
                // included. For example, knots 0,0,0,1,2,2,2 give [0, 2].
                var knots = _basisFunctions[0].KnotVector.CreateKnotList();
                return new Extent1d(knots[0], knots[knots.Count - 1]);
            }
        }

        public Point3DVal Start
        {
            get
            {
                Point3DVal pt;
                // If the start of the range cannot be evaluated, the first control point is
                // returned. For a clamped knot vector the two agree anyway.
                if (Evaluate(Range.Min, out pt))
                {
                    return pt;
                }
                return base.ControlPoints[0].Value;
            }
        }

        public Point3DVal End
        {
            get
            {
                Point3DVal pt;
                // Same fallback at the other end, using the last control point.
                if (Evaluate(Range.Max, out pt))
                {
                    return pt;
                }
                return base.ControlPoints[base.ControlPoints.Count - 1].Value;
            }
        }

        #endregion

        #region ITransformableGeometry Members

        /// <summary>
        /// Moves the curve in place by mapping every control point, then raises GeometryChanged
        /// once after the loop.
        /// </summary>
        public void Place(IAxis2Placement axis2Placement)
        {
            for (int i = 0; i < GetControlPointCount(0); i++)
            {
                this[i].Value = axis2Placement.TransformPoint(this[i].Value);
            }
            RaiseGeometryChanged();
        }

        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            // The copy is mapped and returned. This curve keeps its points and raises no event.
            var nurbs = new NurbsCurve(this);
            for (int i = 0; i < GetControlPointCount(0); i++)
            {
                nurbs[i].Value = axis2Placement.TransformPoint(this[i].Value);
            }
            return nurbs;
        }

        #endregion

        #region ITransformable Members

        /// <summary>
        /// Every non-null transformation is accepted.
        /// </summary>
        public bool CanTransform(ITransformation transformation)
        {
            if (transformation == null)
            {
                return false;
            }
            return true;
        }

        public void Transform(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("Null transformation passed into Transform method.");
            }
            for (int i = 0; i < GetControlPointCount(0); i++)
            {
                this[i].Value = transformation.TransformPoint(this[i].Value);
            }
            RaiseGeometryChanged();
        }

        /// <summary>
        /// Works like GetPlacedGeometry, but takes an ITransformation and rejects null first.
        /// </summary>
        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("Null transformation passed into Transform method.");
            }
            var nurbs = new NurbsCurve(this);
            for (int i = 0; i < GetControlPointCount(0); i++)
            {
                nurbs[i].Value = transformation.TransformPoint(this[i].Value);
            }
            return nurbs;
        }

        #endregion
        
        #region IGeometry

        [Browsable(false)]
        public virtual bool IsValidGeometry
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        #endregion

        #region IGeometryEvents Members

        /// <summary>
        /// Raised only by Place and Transform.
        /// </summary>
        public event EventHandler GeometryChanged;

        private void RaiseGeometryChanged()
        {
            if (this.GeometryChanged != null)
            {
                this.GeometryChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region IGeomID

        public Guid GeomID
        {
            get { return _geomID.GeomID; }
        }

        #endregion

        #region INurbsCurve Members

        /// <summary>
        /// Degree, count and knot vector are all read from direction 0 of the base, the curve's
        /// only direction.
        /// </summary>
        public int Degree
        {
            get { return _basisFunctions[0].Degree; }
        }

        public int ControlPointCount
        {
            get { return _controlPointCounts[0]; }
        }

        public KnotVector KnotVector
        {
            get { return GetKnotVector(0); }
        }

        /// <summary>
        /// Re-yields the base list lazily, so an enumeration sees the list as it stands while the
        /// iteration runs.
        /// </summary>
        public IEnumerable<Point3d> ControlPoints
        {
            get
            {
                foreach (Point3d pt in base.ControlPoints)
                {
                    yield return pt;
                }
            }
        }

        #endregion

        #region IPersistable Members

        /// <summary>
        /// GeomID is written after the base members under the key "GeomID".
        /// DeserializeCompoundTypeMembers reads the same key in the same order, so the two must
        /// change together.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("GeomID", this._geomID);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            reader.ReadSerializableInstance("GeomID", this._geomID);
        }

        #endregion // IPersistable Members

        #region ICloneable Members

        /// <summary>
        /// base.Clone makes the copy, and the copy's GeomIDImpl is then notified through
        /// OnOwnerClone. If the copy is not a NurbsCurve, the cast gives null and null is returned.
        /// </summary>
        public override object Clone()
        {
            var clone = base.Clone() as NurbsCurve;
            if (clone != null)
            {
                clone._geomID.OnOwnerClone();
            }
            return clone;
        }

        #endregion // ICloneable Members
    }
}
