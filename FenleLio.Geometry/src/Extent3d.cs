/*
 * Keeps an axis-aligned 3D box as six separate bounds that start empty and widen as points or
 * other boxes are included. The constructors, the Min and Max setters and deserialization all
 * write these same fields, and the corner getters rebuild values from them on each read. A box
 * counts as valid only while each minimum is at most its maximum. The empty starting state fails
 * that test, so Center and IncludeExtent check IsValid first. Changes raise PersistableBase
 * notifications, and Min and Max are the serialized form.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    [TypeConverter(typeof(Extent3dConverter))]
    public class Extent3d : PersistableBase, IExtent3d
    {
        /// <summary>
        /// Minimums start at positive infinity and maximums at negative infinity, so the first
        /// IncludePoint sets both bounds to that point: Min(+inf, 4) is 4 and Max(-inf, 4) is 4.
        /// </summary>
        double _minX = double.PositiveInfinity;
        double _minY = double.PositiveInfinity;
        double _minZ = double.PositiveInfinity;
        double _maxX = double.NegativeInfinity;
        double _maxY = double.NegativeInfinity;
        double _maxZ = double.NegativeInfinity;

        public Extent3d() { }

        void Extent3dPersistableStateChanged(object sender, System.EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        public Extent3d(Point3DVal minAndMax)
        {
            _minX = _maxX = minAndMax.X;
            _minY = _maxY = minAndMax.Y;
            _minZ = _maxZ = minAndMax.Z;
        }

        /// <summary>
        /// The corners are taken as given and are not reordered, so a min greater than max on any
        /// axis leaves the box invalid.
        /// </summary>
        public Extent3d(Point3DVal min, Point3DVal max)
        {
            _minX = min.X;
            _minY = min.Y;
            _minZ = min.Z;
            _maxX = max.X;
            _maxY = max.Y;
            _maxZ = max.Z;
        }

        /// <summary>
        /// Starts from the empty state, so an empty sequence gives an invalid extent whose Center
        /// is NaN.
        /// </summary>
        public Extent3d(IEnumerable<Point3DVal> points) : this()
        {
            foreach (var p in points)
                IncludePoint(p);
        }

        public Extent3d(IExtent3d extent) : this(extent.Min, extent.Max)
        {
        }

        /// <summary>
        /// An extent between two corner points.
        /// </summary>
        public Extent3d(IPoint3d min, IPoint3d max)
            : this(new Point3DVal(min.X, min.Y, min.Z), new Point3DVal(max.X, max.Y, max.Z))
        {
        }

        /// <summary>
        /// An extent between two corners given as position vectors.
        /// </summary>
        public Extent3d(IVector3d min, IVector3d max)
            : this(new Point3DVal(min.X, min.Y, min.Z), new Point3DVal(max.X, max.Y, max.Z))
        {
        }

        [TypeConverter(typeof(Point3DValConverter))]
        public Point3DVal Min
        {
            get { return new Point3DVal(_minX, _minY, _minZ); }
            set {
                _minX = value.X;
                _minY = value.Y;
                _minZ = value.Z;
                RaiseNotifyPersistablePropertyChanged("Min");
            }
        }

        [TypeConverter(typeof(Point3DValConverter))]
        public Point3DVal Max
        {
            get { return new Point3DVal(_maxX, _maxY, _maxZ); }
            set {
                _maxX = value.X;
                _maxY = value.Y;
                _maxZ = value.Z;
                RaiseNotifyPersistablePropertyChanged("Max");
            }
        }

        public Point3DVal Center
        {
            get
            {
                // Without this check, an inverted box with X from 10 to 0 would report a midpoint
                // of 5; here any invalid box yields NaN on all three axes.
                if (!IsValid)
                    return new Point3DVal(double.NaN, double.NaN, double.NaN);
                return new Point3DVal(
                    0.5 * (_minX + _maxX), 0.5 * (_minY + _maxY), 0.5 * (_minZ + _maxZ));
            }
        }

        public void IncludePoint(Point3DVal point)
        {
            _minX = System.Math.Min(_minX, point.X);
            _minY = System.Math.Min(_minY, point.Y);
            _minZ = System.Math.Min(_minZ, point.Z);
            _maxX = System.Math.Max(_maxX, point.X);
            _maxY = System.Math.Max(_maxY, point.Y);
            _maxZ = System.Math.Max(_maxZ, point.Z);
            RaiseNotifyPersistableStateChanged();
        }

        public void IncludeExtent(IExtent3d ext)
        {
            // The two corners of a valid box are enough to cover all of it. Including the infinite
            // corners of an empty box would stretch this box to infinity on every axis.
            if (!ext.IsValid)
                return;
            IncludePoint(ext.Min);
            IncludePoint(ext.Max);
        }

        public bool ContainsPoint(Point3DVal point, double? tolerance = null)
        {
            // A null tolerance falls back to GeometryTolerances.AbsoluteDistanceTolerance, and the
            // sign is dropped, so -0.5 acts like 0.5.
            double test = tolerance.HasValue ? tolerance.GetValueOrDefault() : GeometryTolerances.AbsoluteDistanceTolerance;
            test = System.Math.Abs(test);
            // Each test grows the box by the tolerance on both sides: with X bounds 0 to 10 and
            // tolerance 0.5, x = -0.4 and x = 10.4 pass but x = -0.6 fails. An empty box rejects
            // every finite point.
            if (point.X + test < _minX)
                return false;
            if (point.Y + test < _minY)
                return false;
            if (point.Z + test < _minZ)
                return false;
            if (point.X - test > _maxX)
                return false;
            if (point.Y - test > _maxY)
                return false;
            if (point.Z - test > _maxZ)
                return false;
            return true;
        }

        /// <summary>
        /// False for the default empty state, because +inf &lt;= -inf fails, and for any NaN bound.
        /// </summary>
        [Browsable(false)]
        public bool IsValid {  get { return (_minX <= _maxX) && (_minY <= _maxY) && (_minZ <= _maxZ); } }

        public FenleLio.Math.IExtent1d[] GetDimensionExtents()
        {
            FenleLio.Math.IExtent1d[] extents = new FenleLio.Math.Extent1d[]
            {
                new FenleLio.Math.Extent1d(_minX, _maxX),
                new FenleLio.Math.Extent1d(_minY, _maxY),
                new FenleLio.Math.Extent1d(_minZ, _maxZ)
            };
            return extents;
        }

        public double MinExtentSpan
        {
            get
            {
                // Starts at double.MaxValue so that the first axis span replaces it; MaxExtentSpan
                // mirrors this with double.MinValue.
                double min = double.MaxValue;
                foreach (var e in GetDimensionExtents())
                {
                    min = System.Math.Min(min, e.Span);
                }
                return min;
            }
        }

        public double MaxExtentSpan
        {
            get
            {
                double max = double.MinValue;
                foreach (var e in GetDimensionExtents())
                {
                    max = System.Math.Max(max, e.Span);
                }
                return max;
            }
        }

        /// <summary>
        /// Reads go through the Min and Max setters, so each value found raises a property-change
        /// notification, while a missing key leaves that corner unchanged.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            Point3DVal pt;
            if (reader.ReadValue("Min", out pt))
                Min = pt;
            if (reader.ReadValue("Max", out pt))
                Max = pt;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("Min", Min);
            writer.WriteValue("Max", Max);
        }
    }
}
