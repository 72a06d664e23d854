using System;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Represents a segment of a strip in the strip theory model. For most applications, it represents the intersection of a hydrostatic deck with the section.
    /// Arguably, this whole class could be refactored out as a wet surface, but in the short run, I just needed an IFenleLioSerialzable to return within the Body types, since the motions at the strip segments are computed for output.
    /// </summary>
    public class StripTheorySegment : PersistableBase
    {

        private Point3DVal _startPoint;
        private Point3DVal _endPoint;
        private Vector3DVal _normal;
        private Axis2Placement _motionsAxis;

        public StripTheorySegment()
            :base()
        {
            _startPoint = new Point3DVal();
            _endPoint = new Point3DVal();
            _normal = new Vector3DVal();
            _motionsAxis = new Axis2Placement();
            // Changes to the owned axis are forwarded so the segment is marked as changed whenever
            // its axis changes.
            this._motionsAxis.PersistableStateChanged += STLP_PersistableStateChanged;
        }

        public StripTheorySegment(StripTheorySegment other)
            : base()
        {
            _startPoint = other._startPoint;
            _endPoint = other._endPoint;
            _normal = other._normal;
            // The axis is copied rather than shared, which keeps the event subscription on an
            // instance this segment owns.
            _motionsAxis = new Axis2Placement(other._motionsAxis.Value);
            this._motionsAxis.PersistableStateChanged += STLP_PersistableStateChanged;
        }

        public StripTheorySegment(Point3DVal startPoint, Point3DVal endPoint, Vector3DVal normal)
            : base()
        {
            _startPoint = startPoint;
            _endPoint = endPoint;
            _normal = normal;
            _motionsAxis = new Axis2Placement();
            this._motionsAxis.PersistableStateChanged += STLP_PersistableStateChanged;
        }

        public StripTheorySegment(Point3DVal startPoint, Point3DVal endPoint, Vector3DVal normal, IAxis2Placement motionsAxis)
            : base()
        {
            _startPoint = startPoint;
            _endPoint = endPoint;
            _normal = normal;
            _motionsAxis = new Axis2Placement(motionsAxis.Value);
            this._motionsAxis.PersistableStateChanged += STLP_PersistableStateChanged;
        }

        void STLP_PersistableStateChanged(object sender, EventArgs e)
        {
            this.RaiseNotifyPersistableStateChanged();
        }

        public Point3DVal CenterOfMass
        {
            // The origin of the motions axis serves as the reference point, and Roll, Pitch and
            // Yaw are measured about it.
            get { return _motionsAxis.Origin; }
        }

        public IAxis2Placement MotionsAxis
        {
            // A copy is returned, so changes made by callers do not reach the stored axis or raise
            // change events.
            get { return new Axis2Placement(_motionsAxis.Value); }
        }

        public Point3DVal StartPoint
        {
            get { return _startPoint; }
        }

        public Point3DVal EndPoint
        {
            get { return _endPoint; }
        }

        public Point3DVal CenterPoint
        {
            get
            {
                return Point3DVal.MeanPosition(new Point3DVal[] { _startPoint, _endPoint });
            }
        }

        public Vector3DVal Tangent
        {
            // A zero-length segment gives a zero vector to normalize.
            get { return Vector3DVal.Normalize(_endPoint - _startPoint); }
        }

        /// <summary>
        /// It must point down because this is likely a keel or hull and it doesn't makes sense to be positive otherwise.
        /// </summary>
        public Vector3DVal Normal
        {
            get { return _normal; }
        }

        public double Surge
        {
            get { return Vector3DVal.DotProduct(_normal, _motionsAxis.XAxis); }
        }

        public double Sway
        {
            get { return Vector3DVal.DotProduct(_normal, _motionsAxis.YAxis); }
        }

        public double Heave
        {
            get { return Vector3DVal.DotProduct(_normal, _motionsAxis.ZAxis); }
        }

        /// <summary>
        /// Roll is the X moment
        /// </summary>
        public double Roll
        {
            // Moment arms run from the axis origin to the segment midpoint, and the cross product
            // with the normal is projected on each axis.
            get { return Vector3DVal.DotProduct((this.CenterPoint - _motionsAxis.Origin) * _normal, _motionsAxis.XAxis); }
        }

        /// <summary>
        /// Pitch is the Y moment
        /// </summary>
        public double Pitch
        {
            get { return Vector3DVal.DotProduct((this.CenterPoint - _motionsAxis.Origin) * _normal, _motionsAxis.YAxis); }
        }

        /// <summary>
        /// Yaw is the Z moment
        /// </summary>
        public double Yaw
        {
            get { return Vector3DVal.DotProduct((this.CenterPoint - _motionsAxis.Origin) * _normal, _motionsAxis.ZAxis); }
        }

        public double Length
        {
            get { return this._startPoint.DistanceTo(this._endPoint); }
        }

        #region IFenleLioSerializable Implementation

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue<Point3DVal>("StartPoint", out _startPoint);
            reader.ReadValue<Point3DVal>("EndPoint", out _endPoint);
            reader.ReadValue<Vector3DVal>("Normal", out _normal);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable serializable;
            if (reader.ReadAndCreateInstance("MotionsAxis", out serializable))
            {
                // A deserialized axis replaces the field without the change handler being
                // attached, and a failed cast leaves the field null.
                _motionsAxis = serializable as Axis2Placement;

            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // The base call must come first, because it writes the version information ahead of
            // the members.
            base.SerializeSimpleTypeMembers(writer);  // Version Information
            writer.WriteValue<Point3DVal>("StartPoint", _startPoint);
            writer.WriteValue<Point3DVal>("EndPoint", _endPoint);
            writer.WriteValue<Vector3DVal>("Normal", _normal);

        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);  // Version Information
            writer.WriteSerializableInstance("MotionsAxis", _motionsAxis);
        }
        #endregion
    }

}
