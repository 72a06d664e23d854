using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Represents geometric arcs.
    /// </summary>
    public class Arc : Circle, IArc
    {
        #region Instance variables and constructors

        /// <summary><see cref="Range"/></summary>
        private Extent1d _range;

        /// <summary>
        /// Construct an arc.
        /// </summary>
        public Arc()
        {
            // The default arc spans the full circle, -PI to PI, matching the range of a plain
            // circle.
            _range = new Extent1d(-System.Math.PI, System.Math.PI);
        }

        /// <summary>
        /// Construct an arc.
        /// </summary>
        /// <param name="p0">the first arc point</param>
        /// <param name="p1">any other point on the arc</param>
        /// <param name="p2">the final arc point</param>
        public Arc(Point3DVal p0, Point3DVal p1, Point3DVal p2)
            : base(p0, p1, p2)
        {
            // now determine the subtended angle
            Point3DVal pt = (p0 * _placement.Inverse);
            // Stays 0 only until one of the two branches below assigns the end angle.
            double angle0 = 0.0;
            // Start angle of p0 in the circle's own frame, before the placement is turned.
            double a0 = System.Math.Atan2(pt.Y, pt.X);

            // rotate the placement by 180 deg + start angle so the range starts
            // with -180 deg
            _placement = AffineMatrix3DVal.RotateAboutAxisAtPoint(_placement, a0 + System.Math.PI,
                _placement.Offset, _placement.ZAxis);
            // After the rotation p0 sits at -PI in local coordinates, so every angle below is
            // measured from the arc start.
            AffineMatrix3DVal inv = _placement.Inverse;
            Point3DVal e = p1 * inv;
            double a1 = System.Math.Atan2(e.Y, e.X);
            Point3DVal f = p2 * inv;
            double a2 = System.Math.Atan2(f.Y, f.X);
            // Here p1 comes before p2 going counter-clockwise from the start, so the arc runs p0,
            // p1, p2 and ends at p2's angle.
            if (a1 < a2)
            {
                // The range becomes -PI to a2; for example a2 = PI/2 gives a sweep of 3*PI/2.
                angle0 = a2;
            }
            else
            {
                // angle1 was negative, reverse the placement
                _placement = AffineMatrix3DVal.RotateAboutAxisAtPoint(_placement, a2 + System.Math.PI,
                    _placement.Offset, _placement.ZAxis);
                // The placement now has p2 at -PI, so the arc runs from p2 back to p0 and its end
                // angle is p0's new angle.
                pt = p0 * _placement.Inverse;
                a0 = System.Math.Atan2(pt.Y, pt.X);
                angle0 = a0;
            }

            // The range always starts at -PI; only the upper bound carries the sweep.
            _range = new Extent1d(-System.Math.PI, angle0);
        }

        /// <summary>
        /// Construct an arc.
        /// </summary>
        /// <param name="p0">the first arc point</param>
        /// <param name="tan0">the tangent at the first arc point</param>
        /// <param name="p1">the last arc point</param>
        public Arc(Point3DVal p0, Vector3DVal tan0, Point3DVal p1)
            : base(p0, tan0, p1)
        {
            // now determine the subtended angle
            Point3DVal pt = (p0 * _placement.Inverse);
            double angle0 = 0.0;
            // Start angle of p0 in the circle's own frame, before the placement is turned.
            double a0 = System.Math.Atan2(pt.Y, pt.X);

            // rotate the placement by 180 deg + start angle so the range starts
            // with -180 deg
            _placement = AffineMatrix3DVal.RotateAboutAxisAtPoint(_placement, a0 + System.Math.PI,
                _placement.Offset, _placement.ZAxis);
            // After the rotation p0 sits at -PI, so the angles below are measured from the arc
            // start.
            AffineMatrix3DVal inv = _placement.Inverse;
            Point3DVal e = p1 * inv;
            // p4 is one tangent step ahead of p0; its angle tells which way the tangent turns
            // around the centre.
            double angle1 = System.Math.Atan2(e.Y, e.X); Point3DVal p4 = (p0 + tan0) * inv;
            double phi = System.Math.Atan2(p4.Y, p4.X);
            // With p0 at -PI, a step that lands at a negative angle moves counter-clockwise, so
            // p1's angle is the end of the arc.
            if (phi < 0)
            {
                angle0 = angle1;
            }
            else
            {
                // angle1 was negative, reverse the placement
                _placement = AffineMatrix3DVal.RotateAboutAxisAtPoint(_placement, angle1 + System.Math.PI,
                    _placement.Offset, _placement.ZAxis);
                // The placement is turned so that p1 sits at -PI, and p0's new angle becomes the
                // end of the range.
                pt = p0 * _placement.Inverse;
                a0 = System.Math.Atan2(pt.Y, pt.X);
                angle0 = a0;
            }

            // The range always starts at -PI; the upper bound holds the sweep.
            _range = new Extent1d(-System.Math.PI, angle0);

        }

        /// <summary>
        /// Construct an arc from another <see cref="IArc"/>.
        /// </summary>
        /// <param name="other">the other arc</param>
        public Arc(IArc other)
            : base(other)
        {
            // The range is copied so that this arc does not share it with the source arc.
            _range = new Extent1d((other as ICurve).Range);
        }

        #endregion

        #region Public access functions

        /// <summary>
        /// Intersect this geometry with another curve.
        /// </summary>
        /// <param name="curve">the curve which to find the intersection with</param>
        /// <param name="intersections">a list of points in which to return intersections</param>
        /// <returns>a bool indicating whether the calculation succeeded</returns>
        /// <remarks>There is no known way to compute the intersection of non-lines at
        /// this time, so if the curve passed into this is not an <see cref="ILine"/>, raises
        /// <see cref="NotImplementedException"/></remarks>
        public override bool IntersectCurve(ICurve curve, out IList<Point3DVal> intersections)
        {
            intersections = new List<Point3DVal>();

            // not too much we can do here
            if (curve as ILine != null)
            {
                // Candidate points on the full circle, filtered below to the swept part.
                IList<Point3DVal> intersector = null;
                bool retval = FindIntersection(curve as ILine, out intersector);
                if (retval) // check to see that the intersection is in the arc sweep
                {
                    AffineMatrix3DVal inv = _placement.Inverse;
                    foreach (Point3DVal pt in intersector)
                    {
                        // The point is moved into the arc's local frame so its angle can be
                        // compared with the range.
                        Point3DVal ipt = pt * inv;
                        double angle = System.Math.Atan2(ipt.Y, ipt.X);
                        // Atan2 can return +PI, which is the same position as -PI. It is mapped to
                        // -PI so that a point at the start can match a range that begins there.
                        if (angle - System.Math.PI >= -MathUtil.EffZero)
                            angle -= 2 * System.Math.PI;
                        if (_range.ContainsValue(angle))
                            intersections.Add(pt);
                    }

                    // Points on the circle but outside the sweep count as no intersection.
                    if (intersections.Count < 1) // intersection point not within the curve range
                        retval = false;
                }

                return retval;
            }
            else
            {
                throw new NotImplementedException("This method is not yet implemented for anything other than line intersections.");
            }
        }

        /// <summary><see cref="Curve.Range"/></summary>
        public override Extent1d Range
        {
            // A copy is returned so callers cannot change the arc's range through it.
            get { return new Extent1d(_range); }
        }

        /// <summary>
        /// normalize s angle to be within -180-180 (-PI - PI) degrees
        /// </summary>
        /// <param name="s">the angle to normalize</param>
        /// <returns>normalized angle</returns>
        private double GetNormalizedAngle(double s)
        {
            var angle = s;
            /* 
             * if angle is not already in the range -pi - pi,
             * normalize it.
             */
            if (!new Extent1d(-System.Math.PI, System.Math.PI).ContainsValue(angle))
            {
                // The C# % operator keeps the sign of the dividend, so a single correction of 2*PI
                // afterwards brings the result into range; for example 7 % 2*PI is about 0.717.
                angle %= (2 * System.Math.PI);
                if (angle > System.Math.PI)
                    angle -= 2 * System.Math.PI;
                else if (angle < -System.Math.PI)
                    angle += 2 * System.Math.PI;
            }
            return angle;
        }

        /// <summary><see cref="Curve.Evaluate(double,out Point3DVal)"/></summary>
        public override bool Evaluate(double s, out Point3DVal pointOnCurve)
        {
            // The range check uses the normalized angle, but the point is computed from the raw s;
            // sine and cosine repeat every 2*PI, so both give the same position.
            double angle = GetNormalizedAngle(s);
            if (!_range.ContainsValue(angle))
            {
                pointOnCurve = new Point3DVal();
                return false;
            }
            Vector3DVal v = _radius * (_placement.XAxis * System.Math.Cos(s) + _placement.YAxis * System.Math.Sin(s));
            pointOnCurve = _placement.Offset + v;
            return true;
        }

        /// <summary>
        /// Indicates whether the arc is closed or not.
        /// </summary>
        /// <remarks>An arc is considered closed if the range of the arc subtends 360
        /// degrees.</remarks>
        public override bool IsClosed
        {
            get
            {
                // Closed when the sweep equals 2*PI within the MathUtil tolerance.
                return MathUtil.IsZero(SubtendedAngle - 2 * System.Math.PI);
            }
        }

        /// <summary>
        /// Closes the arc by sweeping the full 360 degrees.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise (e.g., if the arc is is already closed).</returns>
        public override bool Close()
        {
            if (IsClosed)
                return false;

            // Only the upper bound moves; the start stays at _range.Min.
            SubtendedAngle = 2 * System.Math.PI;
            return true;
        }

        /// <summary><see cref="Curve.ReverseOrder"/></summary>
        public override void ReverseOrder()
        {
            // Flipping about the local X axis reverses the direction of travel; the second
            // rotation then puts the old end where the new start is.
            _placement = AffineMatrix3DVal.RotateAboutAxisAtPoint(_placement, System.Math.PI, _placement.Offset, _placement.XAxis);
            _placement = AffineMatrix3DVal.RotateAboutAxisAtPoint(_placement, -SubtendedAngle, _placement.Offset, _placement.ZAxis);
        }

        /// <summary><see cref="Curve.Start"/></summary>
        public override Point3DVal Start
        {
            get
            {
                Point3DVal pt;
                // If Evaluate fails, the origin is returned as the point.
                if (Evaluate(_range.Min, out pt))
                    return pt;
                return new Point3DVal();
            }
        }

        /// <summary><see cref="Curve.End"/></summary>
        public override Point3DVal End
        {
            get
            {
                Point3DVal pt;
                if (Evaluate(_range.Max, out pt))
                    return pt;
                return new Point3DVal();
            }
        }

        #endregion

        #region IArc Members

        /// <summary><see cref="IArc.SubtendedAngle"/></summary>
        public double SubtendedAngle
        {
            get { return _range.Max - _range.Min; }
            set
            {
                // An exact comparison, so any change at all raises the notification.
                if (value != SubtendedAngle)
                {
                    // The sweep is stored as the upper bound; the lower bound does not change.
                    _range.Max = _range.Min + value;
                    RaiseNotifyPersistablePropertyChanged("SubtendedAngle");
                }
            }
        }

        #endregion
        #region IGeometry Members
        #region IPersistable Members
        /// <summary><see cref="IPersistable.IsValid"/></summary>
        public override bool IsValidGeometry
        {
            get
            {
                if (base.IsValidGeometry && _range.IsValid)
                    return true;
                return false;
            }
        }

        /// <summary><see cref="IPersistable.SerializeCompoundTypeMembers"/></summary>
        /// <param name="writer">the writer into which compound type data is to be written</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The range is written after the base circle data and read back in the same order.
            writer.WriteSerializableInstance("range", _range);
        }

        /// <summary><see cref="IPersistable.DeserializeCompoundTypeMembers"/></summary>
        /// <param name="reader">a reader object with instructions for how to parse compound data from the XML</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable ser = null;
            // If "range" is missing, the range already set in the constructor is kept. If the
            // instance read is not an Extent1d, the range becomes null.
            if (reader.ReadAndCreateInstance("range", out ser))
                _range = ser as Extent1d;
        }
        #endregion
        #endregion
    }
}
