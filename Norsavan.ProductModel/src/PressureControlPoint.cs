using System;
using System.Collections.Generic;


using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;


namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class represents a control point on a input surface of radiator 
    /// (radiator surface, duck plane)
    /// </summary>
    public class PressureControlPoint : PersistableBase, ICartesianPoint, IPressureControlPoint, IControlPoint<PressureControlPoint>, IHasRecord<Complex>
    {
        /// <summary>
        /// Coordinates of the point
        /// </summary>
        private Point3DVal _point;
        /// <summary>
        /// Position in time (Complex value)
        /// </summary>
        private Record<Complex> _pressure;

        /// <summary>
        /// Default constructor
        /// </summary>
        public PressureControlPoint()
        {
            _point = new Point3DVal();
            _pressure = new Record<Complex>();
            _pressure.Add(new Complex());
        }

        /// <summary>
        /// Constructor with input parameters
        /// </summary>
        public PressureControlPoint(Point3DVal point, Complex pressure)
        {
            _point = point;
            _pressure = new Record<Complex>();
            _pressure.Add(new Complex(pressure.Real, pressure.Imaginary));
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public PressureControlPoint(PressureControlPoint other)
        {
            // Record.Add stores a clone of the other point's pressure, so the two points do not
            // share it.
            _point = other.Point;
            _pressure = new Record<Complex>();
            _pressure.Add(other.Pressure);
        }


        #region IControlPoint implementation
        /// <summary>
        /// Complex value of pressure of the point
        /// </summary>
        public Complex Pressure
        {
            get
            {
                return _pressure[0];
            }
            set
            {
                // Stores a copy so the caller's Complex stays independent of this point.
                _pressure[0] = new Complex(value);
            }
        }
        /// <summary>
        /// 3D coordinates of the point
        /// </summary>
        public Point3DVal Point
        {
            get
            {
                return _point;
            }
            set
            {
                this._point = value;
            }
        }


        /// <summary>
        /// Adds a <see cref="PressureControlPoint"/> instance to this instance.
        /// </summary>
        /// <param name="other">The <see cref="PressureControlPoint"/>
        /// to add to this instance.</param>
        /// <returns>New <see cref="PressureControlPoint"/>
        /// instance that is the result of the addition.</returns>
        public PressureControlPoint Add(PressureControlPoint other)
        {
            if (other != null)
            {
                PressureControlPoint returnValue = new PressureControlPoint()
                {
                    Pressure = new Complex(this.Pressure + other.Pressure),
                    Point = this._point.Add(other._point)
                };
                return returnValue;
            }
            // A null argument returns this same instance rather than a new one.
            return this;
        }

        /// <summary>
        /// Scales the control point by a scalar. Returns a new instance.
        /// </summary>
        /// <param name="scale">Times to scale this control point.</param>
        /// <returns>A new instance that has been scaled from
        /// the original.</returns>
        PressureControlPoint IControlPoint<PressureControlPoint>.ScalarMultiply(double scale)
        {
            PressureControlPoint retValue = new PressureControlPoint();
            Complex newPressure = Pressure * scale;
            retValue.Pressure = newPressure;
            // Scales both the position and the pressure, for example a point at (1,2,3) scaled by
            // 2 moves to (2,4,6).
            retValue.Point = this._point.ScalarMultiply(scale);
            return retValue;
        }

        #endregion

        #region IPersistable Support

        /// <summary>
        /// Deserializes the simple (numeric, string, enumeration) type members
        /// of the persistable object.
        /// </summary>
        /// <param name="reader">The reader to use to deserialize the
        /// data.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            reader.ReadValue<Point3DVal>("Point3d", out _point);
        }

        /// <summary>
        /// Deserializes the compound type members
        /// of the persistable object.
        /// </summary>
        /// <param name="reader">The reader to use to deserialize the
        /// data.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable value;
            if (reader.ReadAndCreateInstance("Pressure", out value))
            {
                // A stored value that is not a Record<Complex> leaves _pressure null.
                _pressure = value as Record<Complex>;
            }
        }

        /// <summary>
        /// Serializes the simple (numeric, string, enumeration) type members
        /// of the persistable object.
        /// </summary>
        /// <param name="writer">Object to use to serialize the simple
        /// types.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue<Point3DVal>("Point3d", this._point);
        }

        /// <summary>
        /// Serializes the compound type members of the persistable object.
        /// </summary>
        /// <param name="writer">Object to use to serialize the compound
        /// types.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("Pressure", this._pressure);
        }


        #endregion  // IPersistable Support

        Record<Complex> IHasRecord<Complex>.Record
        {
            get
            {
                return _pressure;
            }
            set
            {
                // The record replaces the pressure storage directly. It must contain at least one
                // item or Pressure will fail.
                _pressure = value;
            }
        }

        #region IRangeValues implementation
        /// <summary>
        /// Get the values of this object.
        /// </summary>
        public IList<double> GetRangeValues()
        {
            // Values come out in the order X, Y, Z, pressure real part, pressure imaginary part.
            // SetRangeValues reads them back in the same order.
            List<double> returnValue = new List<double>();
            returnValue.Add(_point.X);
            returnValue.Add(_point.Y);
            returnValue.Add(_point.Z);
            returnValue.Add(_pressure[0].Real);
            returnValue.Add(_pressure[0].Imaginary);

            return returnValue;
        }

        /// <summary>
        /// Set the values of this object with the specified values, and 
        /// return this object.
        /// </summary>
        /// <returns>This object.</returns>
        public PressureControlPoint SetRangeValues(IList<double> range)
        {
            _point = new Point3DVal(range[0], range[1], range[2]);
            // Pressure is set only when all five values are present. A three-value range updates
            // just the position.
            if (range.Count == 5)
            {
                _pressure[0].Real = range[3];
                _pressure[0].Imaginary = range[4];
            }

            return this;
        }
        #endregion

        #region ICartesianPoint implementation

        /// <summary>
        /// Get the number of dimensions.
        /// </summary>
        int ICartesianPoint.Dimensions
        {
            get { return 3; }
        }

        /// <summary>
        /// Get the X-dimension.
        /// </summary>
        double ICartesianPoint.X
        {
            get { return _point.X; }
        }

        /// <summary>
        /// Get the Y-dimension.
        /// </summary>
        double ICartesianPoint.Y
        {
            get { return _point.Y; }
        }

        /// <summary>
        /// Get the Z-dimension.
        /// </summary>
        double ICartesianPoint.Z
        {
            get { return _point.Z; }
        }
        #endregion

    }
}
