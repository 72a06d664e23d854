using System.ComponentModel;
using FenleLio.Geometry;
using FenleLio.Framework;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// The Point of Interest class.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class PointOfInterest : GeometryImpl, IGeometry, IPointOfInterest, IEquatable<IPointOfInterest>
    {
        private string _pointName;
        private Point3DVal _pointLocation;
        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public PointOfInterest()
        {
            _pointName = String.Empty;
            _pointLocation = default(Point3DVal);
        }

        /// <summary>
        /// Construct with values.
        /// </summary>
        public PointOfInterest(String name, Point3DVal point)
        {
            _pointName = name;
            // A copy is stored, so later changes to the caller's point object do not move this
            // point.
            _pointLocation = new Point3DVal(point);
        }

        /// <summary>
        /// Construct a duplicate.
        /// </summary>
        public PointOfInterest(IPointOfInterest other)
        {
            if (other == null)
            {
                // The text is passed as the parameter name, not as the message.
                throw new ArgumentNullException("Other Point of Interest can not be null.");
            }
            _pointName = other.Name;
            _pointLocation = new Point3DVal(other.Location);
        }
        #endregion

        /// <summary>
        /// A string that contains the name of the Point of Interest.
        /// </summary>
        [DisplayName("Point Name")]
        [Category("Point of Interest Parameters")]
        [Description("The name of the Point of Interest.")]
        [PropertyOrder(1)]
        public String Name
        {
            get { return _pointName; }
            set
            {
                _pointName = value;
                RaiseNotifyPersistablePropertyChanged("Name");
            }
        }

        /// <summary>
        /// The location of the Point of Interest.
        /// </summary>
        [Unit(BaseDimension.length)]
        [TypeConverter(typeof(Point3dConverter))]
        [DisplayName("Point Location")]
        [Category("Point of Interest Parameters")]
        [Description("The location of the Point of Interest.")]
        [PropertyOrder(2)]
        public Point3DVal Location
        {
            get { return _pointLocation; }
            set
            {
                // Assigning an equal location raises no notification and no geometry-changed
                // event.
                if(value != _pointLocation)
                {
                    _pointLocation = new Point3DVal(value);
                    RaiseNotifyPersistablePropertyChanged("Location");
                    // The persistable notification comes before the geometry change event, so
                    // listeners of either see the new location.
                    OnGeometryChanged();
                }
            }
        }

        #region Manual Serialization
        /// <summary>
        /// Method to deserialize the values.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            string str;
            if (reader.ReadValue("pointName", out str))
                _pointName = str;
            double a;
            double b;
            double c;
            // All three coordinates must be present; if any is missing the location keeps its
            // previous value instead of being partly overwritten.
            if (reader.ReadValue("x", out a) &&
                reader.ReadValue("y", out b) &&
                reader.ReadValue("z", out c))
            {
                _pointLocation = new Point3DVal(a, b, c);
            }
        }
        /// <summary>
        /// Method to serialize the values.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("pointName", _pointName);
            writer.WriteValue("x", _pointLocation.X);
            writer.WriteValue("y", _pointLocation.Y);
            writer.WriteValue("z", _pointLocation.Z);
        }
        #endregion

        #region IEquatable<> implementation
        /// <summary>
        /// Equals operator overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as IPointOfInterest);
        }
        /// <summary>
        /// Proper GetHashCode override for equality.
        /// </summary>
        public override int GetHashCode()
        {
            // Combines the same fields that Equals compares, so points that are equal always hash
            // alike.
            return this.GetType().GetHashCode() ^ Name.GetHashCode() ^ Location.X.GetHashCode() ^ Location.Y.GetHashCode() ^ Location.Z.GetHashCode();
        }
        /// <summary>
        /// Equality test for this interface.
        /// </summary>
        public virtual Boolean Equals(IPointOfInterest other)
        {
            // Requires the exact same runtime type, so a derived class is never equal to a base
            // PointOfInterest with the same name and location.
            if (other != null && this.GetType() == other.GetType() && this.Name == other.Name)
            {
                // Exact floating-point comparison: a point moved away and back again through
                // rounding may no longer be equal.
                if (Location.X == other.Location.X)
                {
                    if (Location.Y == other.Location.Y)
                    {
                        if (Location.Z == other.Location.Z)
                            return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region IGeometry implementation members
        /// <summary>
        ///An indication of whether the Point of Interest can be transformed.
        /// </summary>
        public override Boolean CanTransform(ITransformation transformation)
        {
            // A point of interest is represented by its location.
            // That can always be transformed.
            return true;
        }
        /// <summary>
        ///Method to return a Placed Point of Interest.
        /// </summary>
        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
                throw new ArgumentNullException("Null axis2placement");
            // The copy is moved, so the original point stays where it is.
            PointOfInterest gi = new PointOfInterest(this);
            gi.Place(axis2Placement);
            return gi;
        }
        /// <summary>
        ///Method to get a Transformed Point of Interest.
        /// </summary>
        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            if (transformation == null)
                throw new ArgumentNullException("Null transformation");
            // Make a copy
            PointOfInterest gi = new PointOfInterest(this);
            // Transfrom it.
            gi.Transform(transformation);
            return gi;
        }
        /// <summary>
        ///Method to Place the Point of Interest.
        /// In this implementation, it's location will be transformed by the axis2Placement.
        /// </summary>
        public override void Place(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
                throw new ArgumentNullException("Null axis2placement");
            // Perform the operation.
            _pointLocation = axis2Placement.TransformPoint(_pointLocation);
        }
        /// <summary>
        ///Method to Transform the Point of Interest.
        /// In this implementation, the PoI location will be transformed.
        /// </summary>
        public override void Transform(ITransformation transformation)
        {
            if (transformation == null)
                throw new ArgumentNullException("Null transformation");
            // Perform the operation.
            _pointLocation = transformation.TransformPoint(_pointLocation);
        }
        #endregion
    }
}
