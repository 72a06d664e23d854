using System;
using System.Configuration;


namespace FenleLio.Geometry
{
    /// <summary>
    /// Struct holding constant tolerance values for geometric comparisons.
    /// </summary>
    /// <remarks>Need centralized tolerances for testing points etc.
    /// related to constructions, e.g. contact surface construction,
    /// tolerance for differences in distance between these centerline gap constructions.
    /// Also currently being used for geometric error checking.
    /// Values currently depend on .config file settings, MinimumFeatureSize,
    /// MaximumFeatureSize and RelativeTolerance. If the .config file entries are not found,
    /// values of 1.0e-5, 1.0e5, and 1.0e-5 are used, respectively.</remarks>
    public static class GeometryTolerances
    {
        private static FenleLio.Math.Extent1d _domainExtent;
        private static double _relativeTolerance;

        #region Default Values.
        private const double _defaultMin = 1.0e-5;
        private const double _defaultMax = 1.0e5;
        private const double _defaulRelativeTolerance = 1.0e-5;
        #endregion

        /// <summary>
        /// Reads the tolerances once from app settings, parsed with the current culture. Missing,
        /// unparsable or non-positive feature sizes fall back to 1e-5 and 1e5.
        /// </summary>
        static GeometryTolerances()
        {
            // Set domain extent.
            double minVal;
            if (!double.TryParse(System.Configuration.ConfigurationManager.AppSettings["MinimumFeatureSize"],
                out minVal) || minVal <= 0.0)
                minVal = _defaultMin;

            double maxVal;
            if (!double.TryParse(System.Configuration.ConfigurationManager.AppSettings["MaximumFeatureSize"],
                out maxVal) || maxVal <= 0.0)
                maxVal = _defaultMax;

            // Now do a final check to make sure setting is legitimate.
            if (!(minVal < maxVal))
            {
                minVal = _defaultMin;
                maxVal = _defaultMax;
                FenleLio.Framework.ExceptionManager.Singleton.Publish(new Exception("Invalid domain extent. Default values used."));
            }
            _domainExtent = new FenleLio.Math.Extent1d(minVal, maxVal);

            // The relative tolerance is only parsed, so a zero or negative setting is kept as
            // given.
            if (!double.TryParse(System.Configuration.ConfigurationManager.AppSettings["RelativeTolerance"],
                out _relativeTolerance))
                _relativeTolerance = _defaulRelativeTolerance;
        }

        /// <summary>
        /// Absolute value for the geometric starting point for model.
        /// </summary>
        /// <remarks>Everything less than or equal to this is considered zero.</remarks>
        public static double AbsoluteDistanceTolerance
        {
            get { return _domainExtent.Min; }
        }

        /// <summary>
        /// Angle value tolerance.
        /// </summary>
        public static double AngleTolerance
        {
            // The ratio of smallest to largest feature size. With the defaults, 1e-5 / 1e5 =
            // 1e-10.
            get { return _domainExtent.Min / _domainExtent.Max; }
        }

        /// <summary>
        /// Relative tolerance introduced in point origin comparison.
        /// </summary>
        public static double RelativeTolerance
        {
            get { return _relativeTolerance; }
        }
    }
}
