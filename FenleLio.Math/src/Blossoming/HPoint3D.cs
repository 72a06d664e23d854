namespace FenleLio.Math.Blossoming
{
    using System;
    using System.Collections.Generic;
    using global::FenleLio.Framework;

    /// <summary>
    /// This classes wraps an HPoint as a 3D HPoint to provide strong
    /// typing.  This is not required by the blossoming algorithms,
    /// but it is convenient for 3D Bezier Curves.  I use IControlPoint
    /// so that strongly typed derivations can be used with KnotCurves
    /// and KnotPatches, however, this forces us to implement redundant
    /// methods like Add and ScalarMultiply.  One could also use extension
    /// methods for the same purpose.
    /// </summary>
    public class HPoint3D :
        IControlPoint<HPoint3D>,
        ICloneable
    {
        #region Member Variables

        /// <summary>
        /// This holds the HPoint that every operation is delegated to. Results convert back through
        /// the implicit operator, which rejects any dimension other than 3.
        /// </summary>
        private HPoint _internalPoint;

        #endregion // Member Variables

        #region Constructors

        public HPoint3D()
        {
            _internalPoint = HPoint.New3D();
        }

        public HPoint3D(double x, double y, double z, double flavor = 1.0)
        {
            _internalPoint = HPoint.New3D(x, y, z, flavor);
        }

        /// <summary>
        /// X, Y and Z are affine values and New3D premultiplies them again by flavor, so the stored
        /// weighted coordinates round-trip unchanged.
        /// </summary>
        public static implicit operator HPoint3D(HPoint hPoint)
        {
            if (hPoint.Dimension != 3)
            {
                throw new ArgumentException(
                    "For exact conversion HPoint must be of dimension 3");
            }
            return new HPoint3D(hPoint.X, hPoint.Y, hPoint.Z, hPoint.Flavor);
        }

        /// <summary>
        /// This returns the internal instance itself, not a copy. That is acceptable because HPoint
        /// does not change after construction.
        /// </summary>
        public static implicit operator HPoint(HPoint3D hPoint3D)
        {
            return hPoint3D._internalPoint;
        }

        #endregion // Constructors

        #region IControlPoint<HPoint> Methods

        public int Dimension
        {
            get { return _internalPoint.Dimension; }
        }

        public Double Flavor
        {
            get { return _internalPoint.Flavor; }
        }

        public HPoint3D ScaleAndAdd(Double scale, HPoint3D otherControlPt)
        {
            // The other point converts to HPoint implicitly, and the result converts back through
            // the check on dimension 3.
            return (HPoint3D)_internalPoint.ScaleAndAdd(scale, otherControlPt);
        }

        public HPoint3D SetRangeValues(IList<double> rangeValues, double flavor)
        {
            // The throw from the conversion happens when rangeValues does not hold exactly three
            // values.
            return (HPoint3D)_internalPoint.SetRangeValues(rangeValues, flavor);
        }

        #endregion // IControlPoint<HPoint> Methods

        #region ControlPoint<HPoint> Methods

        /// <summary>
        /// The wrapper returns itself, since the immutable internal point makes a copy unnecessary.
        /// </summary>
        public HPoint3D ExtractType()
        {
            return this;
        }

        public HPoint3D ScalarMultiply(double scale)
        {
            return (HPoint3D)_internalPoint.ScalarMultiply(scale);
        }

        public HPoint3D Add(HPoint3D other)
        {
            return (HPoint3D)_internalPoint.Add(other);
        }

        #endregion // ControlPoint<HPoint> Methods

        #region Definitions Already Provided in HPoint

        public IList<double> GetRangeValues()
        {
            return _internalPoint.GetRangeValues();
        }

        public HPoint3D SetRangeValues(IList<double> range)
        {
            return (HPoint3D)_internalPoint.SetRangeValues(range);
        }

        public IList<double> GetRangeValues(out double flavor)
        {
            return _internalPoint.GetRangeValues(out flavor);
        }

        #endregion // Definitions Already Provided in HPoint

        #region ICloneable Methods

        public object Clone()
        {
            return (HPoint3D)(HPoint)_internalPoint.Clone();
        }

        #endregion // ICloneable Methods
    }
}
