namespace FenleLio.Math.Blossoming
{
    using System;
    using System.Collections.Generic;
    using global::FenleLio.Framework;

    /// <summary>
    /// This classes wraps an HPoint as a 2D HPoint to provide strong
    /// typing.  This is not required by the blossoming algorithms,
    /// but it is convenient for 2D Bezier Curves.  I use IControlPoint
    /// so that strongly typed derivations can be used with KnotCurves
    /// and KnotPatches, however, this forces us to implement redundant
    /// methods like Add and ScalarMultiply.  One could also use extension
    /// methods for the same purpose.
    /// </summary>
    public class HPoint2D :
        IControlPoint<HPoint2D>,
        ICloneable
    {
        #region Member Variables

        /// <summary>
        /// This holds the HPoint that every operation is delegated to. Results convert back through
        /// the implicit operator, which rejects any dimension other than 2.
        /// </summary>
        private HPoint _internalPoint;

        #endregion // Member Variables

        #region Constructors

        public HPoint2D()
        {
            _internalPoint = HPoint.New2D();
        }

        public HPoint2D(double x, double y, double flavor = 1.0)
        {
            _internalPoint = HPoint.New2D(x, y, flavor);
        }

        /// <summary>
        /// X and Y are affine values and New2D premultiplies them again by flavor, so the stored
        /// weighted coordinates round-trip unchanged.
        /// </summary>
        public static implicit operator HPoint2D(HPoint hPoint)
        {
            if (hPoint.Dimension != 2)
            {
                throw new ArgumentException(
                    "For exact conversion HPoint must be of dimension 2");
            }
            return new HPoint2D(hPoint.X, hPoint.Y, hPoint.Flavor);
        }

        /// <summary>
        /// This returns the internal instance itself, not a copy. That is acceptable because HPoint
        /// does not change after construction.
        /// </summary>
        public static implicit operator HPoint(HPoint2D hPoint2D)
        {
            return hPoint2D._internalPoint;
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

        public HPoint2D ScaleAndAdd(Double scale, HPoint2D otherControlPt)
        {
            // The other point converts to HPoint implicitly, and the result converts back through
            // the check on dimension 2.
            return (HPoint2D)_internalPoint.ScaleAndAdd(scale, otherControlPt);
        }

        public HPoint2D SetRangeValues(IList<double> rangeValues, double flavor)
        {
            // The throw from the conversion happens when rangeValues does not hold exactly two
            // values.
            return (HPoint2D)_internalPoint.SetRangeValues(rangeValues, flavor);
        }

        #endregion // IControlPoint<HPoint> Methods

        #region ControlPoint<HPoint> Methods

        /// <summary>
        /// The wrapper returns itself, since the immutable internal point makes a copy unnecessary.
        /// </summary>
        public HPoint2D ExtractType()
        {
            return this;
        }

        public HPoint2D ScalarMultiply(double scale)
        {
            return (HPoint2D)_internalPoint.ScalarMultiply(scale);
        }

        public HPoint2D Add(HPoint2D other)
        {
            return (HPoint2D)_internalPoint.Add(other);
        }

        #endregion // ControlPoint<HPoint> Methods

        #region Definitions Already Provided in HPoint

        public IList<double> GetRangeValues()
        {
            return _internalPoint.GetRangeValues();
        }

        public HPoint2D SetRangeValues(IList<double> range)
        {
            return (HPoint2D)_internalPoint.SetRangeValues(range);
        }

        public IList<double> GetRangeValues(out double flavor)
        {
            return _internalPoint.GetRangeValues(out flavor);
        }

        #endregion // Definitions Already Provided in HPoint

        #region ICloneable Methods

        public object Clone()
        {
            return (HPoint2D)(HPoint)_internalPoint.Clone();
        }

        #endregion // ICloneable Methods
    }
}
