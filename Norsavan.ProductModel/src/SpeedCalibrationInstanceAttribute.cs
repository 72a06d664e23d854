using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Collections;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// An instance attribute holding the data associated with the speed and propulsor rpm calibration attribute.
    /// </summary>
    [TypeConverter(typeof(SpeedCalibrationInstanceAttributeConverter))]
    public class SpeedCalibrationInstanceAttribute : InstanceAttributeBase<ShipSpeedShaftSpeedDictionary>
    {
        [NoAutoInitializeAttribute()]
        BSpline1p<ValueControlPoint> _shipSpeedToShaftSpeed;
        [NoAutoInitializeAttribute()]
        BSpline1p<ValueControlPoint> _shaftSpeedToShipSpeed;

        private int _degree;


        public SpeedCalibrationInstanceAttribute()
        {
            _degree = 3;
            _shipSpeedToShaftSpeed = null;
            _shaftSpeedToShipSpeed = null;
        }

        public SpeedCalibrationInstanceAttribute(ShipSpeedShaftSpeedDictionary data, int degree)
            : base(data)
        {
            // Data and degree have to be valid.
            if (data == null)
            {
                throw new ArgumentNullException("SpeedRpmDictionary of speed, rpm can not be null.");
            }

            if (data.Count < degree + 1)
            {
                throw new ArgumentOutOfRangeException("The number of data points must be one more than degree.");
            }


            _degree = degree;

            _shipSpeedToShaftSpeed = Data.CreateShipSpeedBSpline(_degree);

            _shaftSpeedToShipSpeed = Data.CreateShaftSpeedBSpline(_degree);


            if (_shipSpeedToShaftSpeed == null || _shaftSpeedToShipSpeed == null)

            {
                throw new InvalidOperationException("SortedDictionary of speed, rpm fails to spline properly");
            }
        }

        #region ISpeedCalibrationInstanceAttribute Members

        /// <summary>
        /// Get the degree of the bspline used to fit the speed rpm calibration data
        /// </summary>
        [Category("")]
        [DisplayName("Bspline Degree")]
        [Description("The degree of the bspline used to interpolate the speed rpm calibration data.")]
        [PropertyOrder(3)]
        public int Degree
        {
            get
            {
                return _degree;
            }
        }


        /// <summary>
        /// Get the vessel speeds associated with the speed rpm calibration data.
        /// </summary>
        [Unit(DerivedDimension.Velocity)]
        [Category("")]
        [DisplayName("Speeds")]
        [Description("The vessels speeds used to interpolate the speed rpm calibration data.")]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [PropertyOrder(1)]
        public IList<double> Speeds
        {
            get
            {
                return new List<double>(Data.Data.Keys);
            }
        }

        /// <summary>
        /// Get the rpms associated with the calibration data.
        /// </summary>
        [Unit(DerivedDimension.AngularVelocity)]
        [Category("")]
        [DisplayName("RPMs")]
        [Description("The propulsor RPMs used to interpolate the speed rpm calibration data.")]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [PropertyOrder(2)]
        public IList<double> RPMs
        {
            get
            {
                return new List<double>(Data.Data.Values);
            }
        }


        /// <summary>
        /// Evaluate the speed from a specified rpm.
        /// </summary>
        /// <param name="shaftSpeed"></param>
        /// <returns></returns>
        public double EvaluateSpeed(double shaftSpeed)
        {
            return _shipSpeedToShaftSpeed.Evaluate(shaftSpeed, true).Value;
        }

        /// <summary>
        /// Evaluate the shaft speed from a specified ship speed.
        /// </summary>
        /// <param name="shipSpeed"></param>
        /// <returns></returns>
        public double EvaluateShaftSpeed(double shipSpeed)
        {
            return _shaftSpeedToShipSpeed.Evaluate(shipSpeed, true).Value;
        }


        #endregion

        #region InstanceAttributeBase Members

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            reader.ReadValue("degree", out _degree);


        }

        /// <summary>
        /// Called after deserialization is complete to perform any additional steps required to prepare
        /// the object for use.
        /// </summary>

        [NoPrePostDeserialize()]
        public override void PostDeserialize()
        {

            base.PostDeserialize();


            _shipSpeedToShaftSpeed = Data.CreateShipSpeedBSpline(_degree);

            _shaftSpeedToShipSpeed = Data.CreateShaftSpeedBSpline(_degree);


            if (_shipSpeedToShaftSpeed == null || _shaftSpeedToShipSpeed == null)

            {
                throw new InvalidOperationException("SortedDictionary of speed, rpm fails to spline properly");
            }

        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("degree", _degree);

        }

        #endregion
    }
}
