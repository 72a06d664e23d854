/*
 * Estimates roll damping as the sum of four empirical components: hull friction, eddy shedding,
 * bilge keel and forward-speed lift. The constructor turns the hull parameters, midship
 * coefficient, CG height and bilge keel size into ratios and precomputed coefficients. Each
 * Compute method then combines those coefficients with frequency, amplitude and speed. GetDamping
 * adds the four results. Every component reads _useND on each call, so changing UseNonDimensional
 * affects later results without recomputing anything.
 */
using System;

namespace Norsavan.ProductModel
{
    public class IkedaSimpleRollDamping : IRollDamping
    {
        private NondimParameters _p;
        private double _nu;        // Kinematic viscosity m^2 / s
        private double _cmid;
        private double _ogd;

        private double _bkLengthRatio;
        private double _bkBeamRatio;

        /// <summary>
        /// When true, each Compute method returns damping divided by _ndScale. When false, it
        /// returns dimensional damping. The constructor sets it to true.
        /// </summary>
        private bool _useND;

        /// <summary>
        /// Friction and lift are computed in dimensional form and divided by this scale. Eddy and
        /// bilge keel are computed in nondimensional form and multiplied by it, so all four come
        /// out in the same units.
        /// </summary>
        private double _ndScale;
        private double _sqrtBover2G;

        private double _frictionRf;
        private double _frictionSf;

        private double _eddyCr;

        private double _bkF1;
        private double _bkF3;
        private double _bkB2;
        private double _bkB3;

        private double _liftC;

        public IkedaSimpleRollDamping(NondimParameters shipParams, double cmid, double og, double bkLength, double bkWidth)
        {
            _p = shipParams;
            _cmid = cmid;                   // Midship coefficient
            _ogd = og / _p.Draft;                 // CG - Draft ratio (can be negative)

            // Some assumptions
            _nu = 1.14E-6;                   // Kinematic viscosity of seawater @ 15C (m^2 / s)

            // Bilge keel parameters
            _bkLengthRatio = bkLength / _p.Length;
            _bkBeamRatio = bkWidth / _p.Beam;

            // The check reads _ogd, _cmid and both bilge keel ratios, so it must run after they
            // are assigned. Construction continues whatever it returns.
            CheckValidRange();

            _sqrtBover2G = Math.Sqrt(_p.Beam / (2 * _p.G));

            // Nondimensionalization
            _useND = true;
            _ndScale = _p.Rho * _p.Beam * _p.Beam * _p.Vol / _sqrtBover2G; // Nondimensionalization of roll damping

            // Lewis-form approximation to hull cross section (for friction component)
            _frictionRf = (0.887 + 0.145 * _p.CB) * (1.7 + _p.CB * _p.B2D) - 2 * _ogd;
            // The Lewis-form expression is in draft units, so multiplying by Draft / π gives the
            // friction lever arm rf in metres. ComputeFriction uses it.
            _frictionRf = _frictionRf * _p.Draft / Math.PI;

            // Wetted surface area of ship
            _frictionSf = _p.Length * _p.Draft * (1.75 + _p.CB * _p.B2D);

            // Eddy drag term - power terms on CB
            double cb2 = _p.CB * _p.CB;
            double cb3 = _p.CB * cb2;
            double cb4 = cb2 * cb2;

            // These are the coefficients for the empirical fit
            double p1 = (-0.0182 * _p.CB + 0.0155) * Math.Pow(_p.B2D - 1.8, 3) - 79.414 * cb4 + 215.695 * cb3 - 215.883 * cb2 + 93.894 * _p.CB - 14.848;
            double p2 = (-0.2 * _p.B2D + 1.6) * (3.98 * _p.CB - 5.1525) * _ogd * ((0.9717 * cb2 - 1.55 * _p.CB + 0.723) * _ogd + 0.04567 * _p.CB + 0.9408);
            double p3 = (0.25 * _ogd + 0.95) * _ogd - 219.2 * cb3 + 443.7 * cb2 - 283.3 * _p.CB + 59.6;
            double p4 = (46.5 - 15 * _p.B2D) * _p.CB + 11.2 * _p.B2D - 28.6;
            // _eddyCr depends only on hull shape and CG ratio. ComputeEddy scales it by frequency,
            // amplitude and a speed reduction.
            _eddyCr = p1 * Math.Exp(p2 + p3 * Math.Pow(_cmid, p4));

            // Bilge keel coefficients
            double invB = _bkBeamRatio * _bkBeamRatio;
            // The _bk coefficients depend only on hull and keel geometry. ComputeBilgeKeel adds
            // the amplitude-dependent terms on each call.
            _bkF1 = (-0.3651 * _p.CB + 0.3907) * Math.Pow(_p.B2D - 2.83, 2.0) - 2.21 * _p.CB + 2.632;
            _bkF3 = (-0.8913 * invB - 0.0733 * _bkBeamRatio) * _bkLengthRatio * _bkLengthRatio + (5.2857 * invB - 0.01185 * _bkBeamRatio + 0.00189) * _bkLengthRatio;
            _bkB2 = -15 * _bkBeamRatio + 1.2 * _p.CB - 0.1 * _p.B2D - 0.0657 * _ogd * _ogd + 0.0586 * _ogd + 1.6164;
            _bkB3 = 2.5 * _ogd + 15.75;

            // Lift term
            double addR = 0.0;
            // Fuller midship sections get a larger effective aspect-ratio term. For example, cmid
            // 0.98 gives 0.3, cmid 0.95 gives 0.1, and cmid 0.92 or below gives 0.
            if (_cmid > 0.97) 
            {
                addR = 0.3;
            }
            else if (_cmid > 0.92)
            {
                addR = 0.1;
            }
            double r_effDim = 2 * Math.PI * _p.Draft / _p.Length + addR * (4.1 * _p.Beam / _p.Length - 0.045);

            double acDim = 0.3 * _p.Draft; // Draft of added mass (meters)
            double scDim = 0.5 * _p.Draft; // Draft to center of pressure (meters)
            double liftCdim = 0.5 * _p.Rho * _p.Length * _p.Draft * r_effDim * acDim * scDim;
            // With og = 0 the correction b_u is 1, so lift is unchanged. A nonzero og adjusts it
            // through the added-mass and pressure-centre drafts.
            double b_u = 1.0 - 1.4 * og / scDim + 0.7 * og * og / (acDim * scDim);
            _liftC = liftCdim * b_u;
        }

        /// <summary>
        /// Returns false if any ratio falls strictly outside its listed bounds. The bounds
        /// themselves count as valid.
        /// </summary>
        public bool CheckValidRange()
        {
            bool valid = true;
            string msg = String.Empty;
            if (_p.CB < 0.5 || _p.CB > 0.85)
            {
                msg = msg + "Block Coefficient, ";
            }
            if (_p.B2D < 2.5 || _p.B2D > 4.5)
            {
                msg = msg + "Beam-Draft Ratio, ";
            }
            if (_ogd < -1.5 || _ogd > 0.2)
            {
                msg = msg + "CG-Draft Ratio, ";
            }
            if (_cmid < 0.9 || _cmid > 0.99)
            {
                msg = msg + "Midship Coefficient, ";
            }
            if (_bkBeamRatio < 0.01 || _bkBeamRatio > 0.06)
            {
                msg = msg + "Bilge Keel Width Ratio, ";
            }
            if (_bkLengthRatio < 0.05 || _bkLengthRatio > 0.40)
            {
                msg = msg + "Bilge Keel Length Ratio, ";
            }
            if (!String.IsNullOrEmpty(msg))
            {
                msg = msg + "outside of valid range for the simplified Ikeda roll damping model.";
                valid = false;
            }
            return valid;
        }

        public bool UseNonDimensional { get { return _useND; } set { _useND = value; } }

        public NondimParameters ShipParameters { get { return _p; } }

        public double SqrtBover2G { get { return _sqrtBover2G; } }

        public double ComputeFriction(double omega, double amp, double u = 0.0, bool inlcudeTurbulence = false)
        {
            // omega must be nonzero and positive for the period, the Reynolds number and the speed
            // term below to be finite.
            double period = 2 * Math.PI / omega;
            double reynolds = 3.22 * _frictionRf * _frictionRf * amp * amp / (period * _nu);
            // This is the laminar skin-friction coefficient 1.328/√Re. The optional turbulent term
            // adds 0.014·Re^−0.114.
            double C_friction = 1.328 * Math.Pow(reynolds, -0.5);
            if (inlcudeTurbulence)
            {
                C_friction += 0.014 * Math.Pow(reynolds, -0.114);
            }

            // The speed factor grows with reduced speed. For example, u = 5 m/s, L = 100 m and ω =
            // 0.5 give 1 + 4.1 × 0.1 = 1.41.
            double BvDim = 0.4244131815783876 * _p.Rho * _frictionSf * Math.Pow(_frictionRf, 3) * amp * omega * C_friction * (1.0 + 4.1 * Math.Abs(u / (_p.Length * omega)));
            if (!_useND)
            {
                return BvDim;
            }
            return BvDim / _ndScale;
        }

        public double ComputeEddy(double omega, double amp, double u = 0.0)
        {
            double numerator = 0.04 * omega * omega * _p.Length * _p.Length;
            double scale = omega * 4.0 * _sqrtBover2G * amp / (3.0 * Math.PI * _p.CB * Math.Pow(_p.B2D, 3));
            // Forward speed suppresses eddy damping through numerator / (u² + numerator). For
            // example, ω = 0.5 and L = 100 make the numerator 100, so u = 10 halves the eddy term
            // and u = 0 leaves it unchanged.
            double bv = scale * _eddyCr * numerator / (u * u + numerator);
            if (_useND)
            {
                return bv;
            }
            return bv * _ndScale;
        }

        public double ComputeBilgeKeel(double omega, double amp)
        {
            // A zero keel length or width means there is no bilge keel, so this component drops
            // out.
            if (_bkLengthRatio == 0.0 || _bkBeamRatio == 0.0)
            {
                return 0.0;
            }
            // For example, 0.1 rad becomes about 5.73°. The empirical fits below expect degrees.
            double angularAmp = amp * 180 / Math.PI; // Amplitude of oscillation in degrees
            double x2 = 0.00255 * angularAmp * angularAmp + 0.122 * angularAmp + 0.4794;
            double xpower = _bkF1 * x2 * _bkF3;
            double pow = (5.0 * _bkBeamRatio + 0.3 * _p.B2D - 0.2 * _bkLengthRatio + 0.00125 * angularAmp * angularAmp - 0.0425 * angularAmp - 1.86) * _ogd;
            double bv = xpower * Math.Exp(pow + _bkB2 * Math.Pow(_cmid, _bkB3)) * omega * _sqrtBover2G;
            if (_useND)
            {
                return bv;
            }
            return bv * _ndScale;
        }

        public double ComputeLift(double u)      // u is speed
        {
            // Lift damping applies only at positive speed. Zero or reverse speed adds nothing.
            if (u <= 0.0)
            {
                return 0.0;
            }
            double liftDim = _liftC * u;
            if (!_useND)
            {
                return liftDim;
            }
            return liftDim / _ndScale;
        }

        /// <summary>
        /// Compute the damping
        /// </summary>
        /// <param name="speed">the speed in m/s</param>
        /// <param name="omegaE">the encounter frequency in 1/s</param>
        /// <param name="amp">the amplitude in radians</param>
        public double GetDamping(double speed, double omegaE, double amp)
        {
            // Friction always includes the turbulent term here, and every component shares the
            // same unit mode set by _useND.
            double friction = ComputeFriction(omegaE, amp, speed, true);
            double eddy = ComputeEddy(omegaE, amp, speed);
            double keel = ComputeBilgeKeel(omegaE, amp);
            double hydroLift = ComputeLift(speed);
            return friction + eddy + keel + hydroLift;
        }

        public bool IsNonlinear { get { return true; } }

        public RollDampingType Method { get { return RollDampingType.SimpleIkeda; } }
    }
}
