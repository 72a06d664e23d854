namespace FenleLio.Geometry
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using FenleLio.Framework;
    using FenleLio.Framework.Business;
    
    /// <summary>
    /// An axis-aligned bounding box is a 2d planar rectangle with edges that are aligned with the X and Y (and potentially, Z) axes.
    /// </summary>
    [TypeConverter(typeof(Extent2dConverter))]
    public class Extent2d : PersistableBase, IExtent2d
    {
        /// <summary>
        /// The smallest point in the extent, where minimal is defined as (min(X components), min(Y components))
        /// </summary>
        private Point2DVal _vMin;

        /// <summary>
        /// The largest point in the extent, where maximal is defined as (max(X components), max(Y components))
        /// </summary>
        private Point2DVal _vMax;

        /// <summary>
        /// Initializes a new instance of the Extent2d class.
        /// </summary>
        public Extent2d()
        {
            // The empty extent is inverted, with min at +infinity and max at -infinity, so IsValid
            // is false and the first IncludePoint sets both corners to that point.
            this._vMin = new Point2DVal(double.PositiveInfinity, double.PositiveInfinity);
            this._vMax = new Point2DVal(double.NegativeInfinity, double.NegativeInfinity);
        }

        /// <summary>
        /// Initializes a new instance of the Extent2d class.
        /// </summary>
        /// <param name="minAndMax">A point at which the minimum and maximim are defined.</param>
        public Extent2d(Point2DVal minAndMax)
        {
            // This gives a degenerate but valid extent of zero size.
            _vMin = minAndMax;
            _vMax = minAndMax;
        }

        /// <summary>
        /// Initializes a new instance of the Extent2d class.
        /// </summary>
        /// <param name="min">The minimum corner.</param>
        /// <param name="max">The maximum corner.</param>
        /// <remarks>No check is done to make sure this is the true mathematical min and max of the defined points.</remarks>
        public Extent2d(Point2DVal min, Point2DVal max)
        {
            // An inverted pair is stored as given and shows up only through IsValid.
            _vMin = min;
            _vMax = max;
        }

        /// <summary>
        /// Initializes a new instance of the Extent2d class by copying the parameters from the specified extent.
        /// </summary>
        /// <param name="extent">The extent from whence we are to copy.</param>
        public Extent2d(IExtent2d extent)
        {
            if (extent == null)
            {
                throw new ArgumentNullException("extent");
            }

            this._vMin = extent.Min;
            this._vMax = extent.Max;
        }

        /// <summary>
        /// Adds the specified point to the bounding box, creating a new min or max depending on the components of the point.
        /// </summary>
        /// <param name="point">The point to add.</param>
        public void IncludePoint(Point2DVal point)
        {
            // This will prevent the extent from getting notified when there is no actual change
            if (this.ContainsPoint(point, 0.0))
            {
                return;
            }

            // On an empty extent, Min against +infinity and Max against -infinity both give the
            // point itself, so no separate first-point case is needed.
            this._vMin = new Point2DVal(Math.Min(this._vMin.X, point.X), Math.Min(this._vMin.Y, point.Y));
            this._vMax = new Point2DVal(Math.Max(this._vMax.X, point.X), Math.Max(this._vMax.Y, point.Y));
            // This raises a state-changed notification, not the property notifications used by the
            // Min and Max setters.
            this.RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Includes the specified extent within ourselves.
        /// </summary>
        /// <param name="extent">The extent to include.</param>
        public void IncludeExtent(IExtent2d extent)
        {
            // Including the two corners is enough because every point of an axis-aligned box lies
            // between them. An empty, inverted extent is skipped, so it adds nothing to this one.
            if (!(extent.Min.X <= extent.Max.X && extent.Min.Y <= extent.Max.Y))
            {
                return;
            }

            this.IncludePoint(extent.Min);
            this.IncludePoint(extent.Max);
        }

        /// <summary>
        /// Determines whether or not the point referenced by the point parameter lies fully within this extent using the specified tolerance.
        /// </summary>
        /// <param name="point">The point of interest.</param>
        /// <param name="tolerance">A tolerance value with which to increase our bounding box, or better yet, to relax the bounds to which we compare (defaults to GeometryTolerances.AbsoluteDistanceTolerance).</param>
        /// <returns>True if the specified point is within our bounds (less an optional tolerance value), false otherwise.</returns>
        public bool ContainsPoint(Point2DVal point, double? tolerance = null)
        {
            // A null tolerance falls back to the library default, which may be non-zero, so a
            // point just outside the box can still count as contained.
            var tol = tolerance ?? GeometryTolerances.AbsoluteDistanceTolerance;
            // The sign is ignored, so a negative tolerance never shrinks the box.
            tol = Math.Abs(tol);

            // Check all the permutations that permit us to return false.
            if (point.X + tol < this._vMin.X)
            {
                // The tolerance widens each side; for example, with min X 0 and tolerance 0.1, a
                // point at X = -0.05 still passes.
                return false;
            }

            if (point.Y + tol < this._vMin.Y)
            {
                return false;
            }

            if (point.X - tol > _vMax.X)
            {
                return false;
            }

            if (point.Y - tol > _vMax.Y)
            {
                return false;
            }

            // On an empty, inverted extent every check fails, so this is never reached and nothing
            // is contained.
            return true;          // We have passed all the tests - yippee!
        }

        /// <summary>
        /// Gets whether or not the extent is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Equality is allowed, so a single point or a line segment counts as a valid
                // extent.
                return _vMin.X <= _vMax.X && _vMin.Y <= _vMax.Y;
            }
        }

        /// <summary>
        /// Gets or sets the minimum point in the extent.
        /// </summary>
        public Point2DVal Min
        {
            get { return _vMin; }
            set
            {
                // The setter does no ordering check, so setting Min above Max leaves the extent
                // invalid.
                _vMin = value;
                RaiseNotifyPersistablePropertyChanged("Min");
            }
        }

        /// <summary>
        /// Gets or sets the maximum point in the extent.
        /// </summary>
        public Point2DVal Max
        {
            get { return _vMax; }
            set
            {
                _vMax = value;
                RaiseNotifyPersistablePropertyChanged("Max");
            }
        }

        /// <summary>
        /// Clamps the specified point to be within our bounds (or right on the edge).
        /// </summary>
        /// <param name="point">The point of interest.</param>
        /// <returns>The result of clamping the specified point according to our min and max values.</returns>
        public Point2DVal ClampPoint(Point2DVal point)
        {
            // Each axis is clamped on its own; min is tested first, so an inverted extent returns
            // the min value.
            Point2DVal result = new Point2DVal(
                (point.X < _vMin.X) ? _vMin.X : (point.X > _vMax.X) ? _vMax.X : point.X,
                (point.Y < _vMin.Y) ? _vMin.Y : (point.Y > _vMax.Y) ? _vMax.Y : point.Y);
            return result;
        }

        /// <summary>
        /// Returns a new Extent2d instance that is the union of this and the specified box.
        /// </summary>
        /// <param name="other">The other box.</param>
        /// <returns>A new Extent2d instance that is the result of the union.</returns>
        public IExtent2d Union(IExtent2d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // The copy constructor leaves this extent unchanged; an empty other adds nothing.
            var result = new Extent2d(this);
            result.IncludeExtent(other);

            return result;
        }

        /// <summary>
        /// If there is an intersection between ourselves and the other bounding box, it is returned as defined...
        /// </summary>
        /// <param name="other">The other bounding box of interest.</param>
        /// <returns>The intersection</returns>
        public IExtent2d Intersection(IExtent2d other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // The overlap runs from the larger of the two mins to the smaller of the two maxes;
            // for example, [0,2] and [1,3] give [1,2].
            var result = new Extent2d(
                new Point2DVal(Math.Max(this._vMin.X, other.Min.X), Math.Max(this._vMin.Y, other.Min.Y)),
                new Point2DVal(Math.Min(this._vMax.X, other.Max.X), Math.Min(this._vMax.Y, other.Max.Y)));
            // Boxes that only touch give a zero-width result and still count as an intersection;
            // boxes that do not overlap give null, not an empty extent.
            if (result.IsValid)
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Writes all the simple-value properties of this instance to the specified simple-type writer instance.
        /// </summary>
        /// <param name="writer">The simple type writer to which to write.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("Min", _vMin);
            writer.WriteValue("Max", _vMax);
        }

        /// <summary>
        /// Populates this instance from the specified simple type reader.
        /// </summary>
        /// <param name="reader">The simple type reader instance from which to read.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            Point2DVal point;
            // A missing key keeps the current corner, so a partial record leaves the other corner
            // at its constructor default.
            if (reader.ReadValue<Point2DVal>("Min", out point))
            {
                this._vMin = point;
            }
            if (reader.ReadValue<Point2DVal>("Max", out point))
            {
                this._vMax = point;
            }
        }
    }
}
