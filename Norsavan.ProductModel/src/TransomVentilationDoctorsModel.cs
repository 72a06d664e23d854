/*
 * Estimates a transom ventilation factor from flow speed, beam and draft with a power-law fit.
 * Both constructors set gravity and kinematic viscosity and then call Initialize, which loads the
 * fit coefficients and clears the results. Compute fills the result properties, and they keep
 * those values until the next call. The results are meaningful only while IsValid is true.
 */
using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Transom ventilation model that estimates the ventilation factor of a transom
    /// from the transom Froude number, beam to draft ratio, and Reynolds number.
    /// </summary>
    public class TransomVentilationDoctorsModel
    {
        #region Fields

        private double _g;
        private double _nu;
        /// <summary>
        /// These hold the factor and exponents of VentilationFactor = c1 * Fn^c2 * (B/T)^c3 *
        /// Re^c4, and Initialize loads them.
        /// </summary>
        private double _c1; // = 0.1577
        private double _c2; // = 1.966
        private double _c3; // = 0.000251
        private double _c4; // = 0.000000;

        #endregion

        #region Results

        /// <summary>
        /// This is false until Compute receives positive speed, beam and draft; while it is false,
        /// the Froude number, Reynolds number and factor are all zero.
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// The flow speed used in the last computation.
        /// </summary>
        public double Speed { get; private set; }

        public double Draft { get; private set; }

        public double Beam { get; private set; }

        public double FroudeNumber { get; private set; }

        public double ReynoldsNumber { get; private set; }

        public double VentilationFactor { get; private set; }

        #endregion

        #region Constructors

        public TransomVentilationDoctorsModel()
        {
            _g = Gravity.StandardG;
            // This is the kinematic viscosity of fresh water at 290 K.
            _nu = TemperatureCorrectedProperties.ComputeFreshWaterKinematicViscosity(290);
            // Every constructor must reach this call, because otherwise all four coefficients stay
            // zero and every factor comes out as 0.
            Initialize();
        }

        public TransomVentilationDoctorsModel(double g, double nu)
        {
            if (g <= 0)
                throw new ArgumentException("TransomVentilationDoctorsModel " +
                                        "constructor requires g > 0.");

            if (nu <= 0)
                throw new ArgumentException("TransomVentilationDoctorsModel " +
                                        "constructor requires nu > 0.");

            _g = g;
            _nu = nu;
            Initialize();
        }

        #endregion

        #region Methods

        private void Initialize()
        {
            FroudeNumber = 0;
            ReynoldsNumber = 0;
            VentilationFactor = 0;
            IsValid = false;

            _c1 = 0.1577;
            _c2 = 1.966;
            _c3 = 0.000251;
            _c4 = 0;
        }

        /// <summary>
        /// Computes the transom Froude number, Reynolds number, and ventilation factor.
        /// </summary>
        /// <param name="u">The flow speed in m/s.</param>
        /// <param name="b">The hull beam in meters at the plane of transom.</param>
        /// <param name="t">The hull draft at the plane of the transom in meters.</param>
        public void Compute(double u, double b, double t)
        {
            // Check immersion condition before computing coefficients.
            Speed = u;
            Beam = b;
            Draft = t;

            // The guard keeps Sqrt and Pow away from zero or negative lengths, yet Speed, Beam and
            // Draft still record the rejected inputs.
            if (Speed <= 0 || Beam <= 0 || Draft <= 0)
            {
                FroudeNumber = 0;
                ReynoldsNumber = 0;
                VentilationFactor = 0;
                IsValid = false;
                return;
            }

            // For example, with g = 9.81, u = 5 and T = 1, Fn ≈ 1.596, and B = 4 gives a factor of
            // about 0.1577 * 2.51 * 1.0003 ≈ 0.396.
            FroudeNumber = Speed / Math.Sqrt(_g * Draft);
            // Speed does not enter this number, since the velocity scale is sqrt(g*T) and the
            // length is the draft; with the default c4 of 0 the term becomes 1.
            ReynoldsNumber = Math.Sqrt(_g * Draft  * Draft * Draft) / _nu;
            VentilationFactor = _c1 * Math.Pow(FroudeNumber, _c2) *
                Math.Pow(Beam / Draft, _c3) *
                Math.Pow(ReynoldsNumber, _c4);

            // The raw fit can exceed 1 at high Froude numbers: u = 20 with T = 1 gives about 6.3,
            // which is clamped to 1.
            if (VentilationFactor < 0)
                VentilationFactor = 0;
            if (VentilationFactor > 1)
                VentilationFactor = 1;

            IsValid = true;
        }

        #endregion

        #region Properties

        public double G
        {
            get { return _g; }
            set
            {
                // Changing G does not recompute the stored results, so Compute must be called
                // again.
                if (value <= 0)
                    throw new ArgumentException("TransomVentilationDoctorsModel requires g > 0.");

                _g = value;
            }
        }

        public double Nu
        {
            get { return _nu; }
            set
            {
                if (value <= 0)
                    throw new ArgumentException("TransomVentilationDoctorsModel requires nu > 0.");

                _nu = value;
            }
        }

        public double C1
        {
            get { return _c1; }
            set
            {
                // A zero or negative value is ignored without an error and leaves the previous
                // coefficient in place; C2, C3 and C4 follow the same rule.
                if (value > 0)
                    _c1 = value;
            }
        }

        public double C2
        {
            get { return _c2; }
            set
            {
                if (value > 0)
                    _c2 = value;
            }
        }

        public double C3
        {
            get { return _c3; }
            set
            {
                if (value > 0)
                    _c3 = value;
            }
        }

        public double C4
        {
            get { return _c4; }
            set
            {
                if (value > 0)
                    _c4 = value;
            }
        }

        #endregion
    }
}
