using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Represents a two-dimensional nurbs curve.
    /// Used in higher-level nurbs curve and surface structures.
    /// </summary>
    /// <preliminary/>
    public class TrimCurve : NurbsNp<Point2d>, IGeometryID
    {
        /// <summary>
        /// Identity object; each constructor creates a new one, so copies never share a GeomID with
        /// the source.
        /// </summary>
        private GeomIDImpl _geomID;

        /// <summary>
        /// Default constructor creates a 1st degree NURBS curve with a pre-initialized normalized open knot vector and
        /// a set of 2 default control points.
        /// </summary>
        /// <preliminary/>
        public TrimCurve()
            : base(1)
        {
            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// Copy-ctor to initialize a parameter set.
        /// </summary>
        /// <param name="other">other parameter set to copy</param>
        public TrimCurve(TrimCurve other)
            : base(other)
        {
            // A copy gets a new identity rather than the other curve's GeomID.
            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// NURBS Curve Constructor. Initialize a new NURBS Curve of a given degree.
        /// </summary>
        /// <param name="degree">The degree for this NURBS instance</param>
        /// <preliminary/>
        public TrimCurve(int degree)
            : base(1, degree)
        {
            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// NURBS Curve Constructor. Initialize a new NURBS Curve with given degree, control points, and control point weights.  
        /// The knot vector of the NURBS curve is initialized to default of 1.
        /// </summary>
        /// <param name="degree">The degree of the curve.</param>
        /// <param name="controlPoints">The initial control points of the curve.</param>
        public TrimCurve(int degree, IList<Point2DVal> controlPoints)
            : base(1, new int[] { degree }, new int[] { controlPoints.Count })
        {
            for (int ii = 0; ii < GetControlPointCount(0); ii++)
            {
                this[ii].Value = controlPoints[ii];
            }

            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// NURBS Curve Constructor. Initialize a new NURBS Curve with given degree, control points, and control point weights.  
        /// The knot vector of the NURBS curve is initialized to default of 1.
        /// </summary>
        /// <param name="degree">The degree of the curve.</param>
        /// <param name="controlPointCount">The number of control points that the curve will have.</param>
        public TrimCurve(int degree, int controlPointCount)
            : base(1, new int[] { degree }, new int[] { controlPointCount })
        {
            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// NURBS Curve Constructor. Initialize a new NURBS Curve with given degree, control points, and control point weights.  
        /// The weights will be assumed as 1 for each control point.
        /// </summary>
        /// <param name="knotVector">The knot vector corresponding to this curve, defining the parameterization</param>
        /// <param name="controlPoints">The initial control points of the curve.</param>
        public TrimCurve(KnotVector knotVector, IList<Point2DVal> controlPoints)
            : base(1, new int[] { knotVector.Degree }, new int[] { controlPoints.Count })
        {
            SetKnotVector(0, knotVector);

            // Fills as many points as the base created from controlPoints.Count, so every given
            // point is used.
            for(int ii=0;  ii<GetControlPointCount(0); ii++)
            {
                this[ii].Value = controlPoints[ii];
            }

            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// NURBS Curve Constructor. Initialize a new NURBS Curve with given degree, control points, and control point weights.  
        /// </summary>
        /// <param name="knotVector">The knot vector corresponding to this curve, defining the parameterization</param>
        /// <param name="controlPoints">The initial control points of the curve.</param>
        /// <param name="weights">the weight for each point.</param>
        public TrimCurve(KnotVector knotVector, IList<Point2DVal> controlPoints, IList<double> weights)
            : base(1, new int[] { knotVector.Degree }, new int[] { controlPoints.Count })
        {
            // Checked before any state is set, so a mismatch throws before the curve is filled.
            if (weights.Count != controlPoints.Count)
            {
                throw new ArgumentException("Size of weights collection must match size of control points collection.");
            }

            SetKnotVector(0, knotVector);

            for (int ii = 0; ii < GetControlPointCount(0); ii++)
            {
                this[ii].Value = controlPoints[ii];
                SetWeight(new int[] { ii }, weights[ii]);
            }

            _geomID = new GeomIDImpl(this);
        }

        #region ICurve Implementation

        /// <summary>
        /// The parameterization of this curve.
        /// </summary>
        public ParameterizationType Parameterization
        {
            get
            {
                return ParameterizationType.Specified;
            }
        }

        /// <summary>
        /// Evaluate this nurbs curve.
        /// </summary>
        /// <param name="s">parameter value at which to calculate the position on curve.</param>
        /// <param name="pointOnCurve">place to put evaluation result.</param>
        /// <returns>true if evaluated</returns>
        public bool Evaluate(double s, out Point2d pointOnCurve)
        {
            pointOnCurve = new Point2d();
            // Parameters outside the knot range are rejected, not extrapolated; pointOnCurve then
            // stays a default point.
            if(Range.ContainsValue(s))
            {
                pointOnCurve = Evaluate(new double[] { s });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extents of this item.
        /// </summary>
        public IExtent2d Extents
        {
            get
            {
                Extent2d ext = new Extent2d();

                // Control point extents bound the curve, since a NURBS curve with positive weights
                // lies in the hull of its control points; the box can be larger than the curve.
                for (int ii = 0; ii < GetControlPointCount(0); ii++)
                {
                    ext.IncludePoint(this[ii].Value);
                }

                return ext;
            }
        }

        /// <summary>
        /// Is the nurbs curve degenerate, i.e. the start == end?
        /// </summary>
        public bool IsClosed
        {
            get
            {
                // An invalid range would make the end evaluations meaningless, so this throws
                // rather than returning false.
                if(Range.IsValid == false)
                {
                    throw new InvalidOperationException("Invalid range in nurbs curve.");
                }

                Point2d start;
                Point2d end;

                if(Evaluate(Range.Min, out start) == false || Evaluate(Range.Max, out end) == false)
                {
                    throw new InvalidOperationException("Could not evaluate nurbs curve start or end.");
                }

                // Closure is compared with the IsZero tolerance, not exact equality.
                if(start.DistanceTo(end).IsZero())
                {
                    return true;
                }

                return false;

            }
        }


        /// <summary>
        /// This curve is parameterized from [0,1], no knot values outside of the range.
        /// </summary>
        public Extent1d Range
        {
            get
            {
                // The range runs from the first knot to the last, so it follows the knot vector
                // rather than always [0,1].
                IList<double> knotVals = _basisFunctions[0].KnotVector.CreateKnotList();
                return new Extent1d(knotVals[0], knotVals[knotVals.Count - 1]);
            }
        }

        /// <summary>
        /// Gets the start point of this curve.  May be expensive (does an evaluate around the parameter = 0).
        /// </summary>
        /// <returns>First point on this curve.</returns>
        public Point2d Start
        {
            get
            {                
                Point2d pt;
                // If evaluation fails, the first control point is returned; for a clamped knot
                // vector it coincides with the curve start.
                if(Evaluate(Range.Min, out pt))
                {
                    return pt;
                }
                else
                {
                    //fallback to control point
                    return base.ControlPoints[0];
                }
            }
        }

        /// <summary>
        /// Gets the end point of this curve.  May be expensive (does an evaluate around the parameter = 1).
        /// </summary>
        /// <returns>Last point on this curve.</returns>
        public Point2d End
        {
            get
            {
                Point2d pt;
                if(Evaluate(Range.Max, out pt))
                {
                    return pt;
                }
                else
                {
                    //fallback to control point
                    return base.ControlPoints[base.ControlPoints.Count - 1];
                }
            }
        }

        #endregion

        #region IGeometry Implementation

        /// <summary>Implementation-specific validity</summary>
        /// <preliminary/>
        [Browsable(false)]
        public virtual bool IsValidGeometry
        {
            get
            { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Occurs whenever values such that the output of 'evaluate' changes but the control point locations do not.
        /// </summary>
        public event EventHandler GeometryChanged;

        private void RaiseGeometryChanged()
        {
            // Raise the event; client classes may handle or ignore it.
            if (GeometryChanged != null)
            {
                GeometryChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Trim Curve Specific Behavior

        /// <summary>
        /// Degree of the nurbs spline.
        /// </summary>
        public int Degree
        {
            get
            {
                return _basisFunctions[0].Degree;
            }
        }

        /// <summary>
        /// Size of the control points collection.
        /// </summary>
        public int ControlPointCount
        {
            get
            {
                return _controlPointCounts[0];
            }
        }

        /// <summary>
        /// Knot vector for this nurbs curve.
        /// </summary>
        public KnotVector KnotVector
        {
            get
            {
                return GetKnotVector(0);
            }
        }

        /// <summary>
        /// Enumerate through all the 2d points of this nurbs curve.
        /// </summary>
        public IEnumerable<Point2d> ControlPoints
        {
            get
            {
                foreach (var pt in base.ControlPoints)
                {
                    yield return pt;
                }
            }
        }

        #endregion
        #region serialization
        /// <summary>Serialize the compound data members for this type</summary>
        /// <param name="writer">Writer to which we are serializing this type.</param>
        /// <preliminary/>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Written as a compound instance so the identifier survives save and open.
            writer.WriteSerializableInstance("GeomID", _geomID, false);
        }

        /// <summary>Deserialize the compound data members for this type</summary>
        /// <param name="reader">reader from which we are deserializing this type.</param>
        /// <preliminary/>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // Read into the existing identity object, which keeps its link to this curve.
            reader.ReadSerializableInstance("GeomID", _geomID);
        }
        #endregion

        /// <summary>Clone this instance.</summary>
        public override object Clone()
        {
            object rv = base.Clone();
            // The base clone copies fields, so the new curve would otherwise share this identity;
            // OnOwnerClone gives it its own.
            if(rv is TrimCurve newTrim)
            {
                // each clone should start with a new GeomID.
                newTrim._geomID.OnOwnerClone();
            }
            return rv;
        }

        /// <summary>Unique identifier of this instance. Invariant through save/open.</summary>
        public Guid GeomID
        {
            get
            {
                return _geomID.GeomID;
            }
        }
    }
}
