/*
 * Estimates the calm-water drag and running trim of a planing hull with Savitsky's regression,
 * blended with Egeberg's pre-planing correction at low volume Froude numbers. Constructors take SI
 * inputs and store everything in feet, pounds, slugs and degrees, and every calculation method
 * then works in those units. Compute handles one speed at a time: FindEquilibriumDrag sweeps trim
 * until NetForceEqulibriumCheck changes sign, drawing on Lambda, Cl0, MeanVelocity, Cf and the
 * moment arms, and below a volume Froude number of 3 the result is blended with PrePlaningDrag.
 * Drag is returned in newtons and trim in radians, and CriticalTau gives a porpoising trim limit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Norsavan.ProductModel;
using FenleLio.Framework;
using FenleLio.Math;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Holds one hull in US customary units; all public methods expect velocity in ft/s and trim in
    /// degrees, except CriticalTau, which divides its velocity by 0.3048 first.
    /// </summary>
    [DisplayName("Savitsky Planing Hull Regression")]
    [Description("")]
    public class Savitsky : ResistanceMethodBase, IResistanceMethod
    {
        /// <summary>
        /// Selects the critical-trim formula in CriticalTau; Unknown falls to the default branch
        /// there and yields 0.
        /// </summary>
        public enum PorpoisingMethod
        {
            Unknown,
            Savitsky,
            Celano
        }

        /// <summary>
        /// Kept with _temperature so the FluidType and Temperature setters can recompute _rho and
        /// _kinematicViscosity; the user-defined constructor leaves _temperature at 0.
        /// </summary>
        private FluidType _fluidType = FluidType.UserDefined;
        private double _effectiveBeamFt;		//The acronym MB is used in the report
        private double _effectiveDeadriseDeg;	//The acronym βm is used in the report
        private double _lpFt;					//The acronym Lm is used in the report
        /// <summary>
        /// Height of the CG above the transom keel, in feet; DistanceFromVcgToDragCenter measures
        /// from it.
        /// </summary>
        private double _vcgFt;
        private double _lcgFt;
        private double _deltaLbs;							//The acronym Δ is used in the report
        private double _shaftAngleDeg;							//shaft angle with respect to calm waterline
        private double _distanceFromShaftLineToCGFt;			//longitudinal distance to the CG from the thrust contribution
        /// <summary>
        /// Never negative after construction; Cf adds it directly onto the smooth-plate friction
        /// coefficient.
        /// </summary>
        private double _surfaceRoughness;
        private double _temperature;

        #region Fluid Properties

        /// <summary>
        /// Gravity in ft/s², _rho in slugs/ft³ and _kinematicViscosity in ft²/s, so dynamic
        /// pressure ½ρV² with V in ft/s comes out in lbf/ft².
        /// </summary>
        private double _gravity;
        private double _kinematicViscosity;
        private double _rho;

        #endregion

        #region Conversion Factors

        /// <summary>
        /// Metres become feet by dividing by this, e.g. 10 m / 0.3048 = 32.81 ft; Compute also uses
        /// it to turn m/s speeds into ft/s.
        /// </summary>
        private const double _mToFt = 0.3048;
        private const double _lbsToKg = 0.45359237;
        /// <summary>
        /// Applied to drag only once, at the end of Compute, after the drag coefficient has been
        /// formed in pounds.
        /// </summary>
        private const double _lbfToN = 4.448222;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="beam">Effective beam in (m).</param>
        /// <param name="vcg">Distance from the transom keel corner in (m).</param>
        /// <param name="lcg">Longitudinal distance from the aft end of the wetted chine in (m).</param>
        /// <param name="delta">Displacement (kg).</param>
        /// <param name="beta">Deadrise angle at 50% of the wetted chine length in (rad).</param>
        /// <param name="lChine">Wetted chine length (m).</param>
        /// <param name="shaftAngle">(rad).</param>
        /// <param name="distanceFromShaftLineToCG">(m).</param>
        /// <param name="surfaceRoughness">(non-dim). Use zero to ignore this effect.</param>
        public Savitsky(double beam, double lChine, double vcg, double lcg, double delta, double beta, double shaftAngle,
                        double distanceFromShaftLineToCG, double surfaceRoughness)
        {
            // Defaults to salt water at 288.15 (15 °C in kelvin) before the shared conversion
            // runs.
            _fluidType = FluidType.SaltWater;
            _temperature = 288.15;
            FluidProperties props = TemperatureCorrectedProperties.Compute(_fluidType, _temperature);

            InternalConstructor(beam, lChine, vcg, lcg, delta, beta, shaftAngle, distanceFromShaftLineToCG, surfaceRoughness, props.MassDensity, props.KinematicViscosity);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="beam">Effective beam (m).</param>
        /// <param name="lChine">Wetted chine length (m).</param>
        /// <param name="vcg">Height of cg from transom keel (m).</param>
        /// <param name="lcg">Distance of cg from transom keel (m).</param>
        /// <param name="delta">Displacement (kg).</param>
        /// <param name="beta">Deadrise angle at 50% of the wetted chine length (rad).</param>
        /// <param name="shaftAngle">(rad).</param>
        /// <param name="distanceFromShaftLineToCG">(m).</param>
        /// <param name="surfaceRoughness">(non-dim). Use zero to ignore this effect.</param>
        /// <param name="fluid">Fluid type.</param>
        /// <param name="temperature">Fluid temperature.</param>
        public Savitsky(double beam, double lChine, double vcg, double lcg, double delta, double beta, double shaftAngle,
                        double distanceFromShaftLineToCG, double surfaceRoughness, FluidType fluid, double temperature)
        {
            // Density and viscosity come from the library's fluid tables at the given temperature
            // and are then converted in InternalConstructor like any user-supplied pair.
            _fluidType = fluid;
            _temperature = temperature;
            FluidProperties props = TemperatureCorrectedProperties.Compute(fluid, temperature);

            InternalConstructor(beam, lChine, vcg, lcg, delta, beta, shaftAngle, distanceFromShaftLineToCG, surfaceRoughness, props.MassDensity, props.KinematicViscosity);
        }

        public Savitsky(double beam, double lChine, double vcg, double lcg, double delta, double beta, double shaftAngle,
                        double distanceFromShaftLineToCG, double surfaceRoughness, double fluidDensity, double fluidKinematicViscosity)
        {
            // Density and viscosity are taken as given; _temperature stays 0, so a later FluidType
            // or Temperature set replaces these values with tabulated ones.
            _fluidType = FluidType.UserDefined;
            InternalConstructor(beam, lChine, vcg, lcg, delta, beta, shaftAngle, distanceFromShaftLineToCG, surfaceRoughness,
                fluidDensity, fluidKinematicViscosity);
        }

        /// <summary>
        /// Shared by all constructors: converts lengths to feet, mass to pounds and angles to
        /// degrees, then rejects impossible geometry with InvalidOperationException before the
        /// object can be used.
        /// </summary>
        private void InternalConstructor(double beam, double lChine, double vcg, double lcg, double delta, double beta, double shaftAngle,
                                double distanceFromShaftLineToCG, double surfaceRoughness, double rho, double nu)
        {
            _effectiveBeamFt = beam / _mToFt;
            _lpFt = lChine / _mToFt;
            _vcgFt = vcg / _mToFt;
            _lcgFt = lcg / _mToFt;
            _deltaLbs = delta / _lbsToKg;
            _effectiveDeadriseDeg = beta.RadiansToDegrees();
            _shaftAngleDeg = shaftAngle.RadiansToDegrees();
            _distanceFromShaftLineToCGFt = distanceFromShaftLineToCG / _mToFt;
            // Negative roughness is clamped to 0, which leaves Cf as the smooth-surface value.
            _surfaceRoughness = Math.Max(0, surfaceRoughness);

            // _gravity must be set before _rho, because the density conversion divides by it.
            _gravity = new Gravity().GravitationalConstant.Length / _mToFt;
            // kg/m³ becomes slugs/ft³: e.g. 1025 / 0.45359 = 2259.7 lb/m³, × 0.3048³ = 63.99
            // lb/ft³, / 32.17 ≈ 1.989 slug/ft³.
            _rho = (rho / _lbsToKg) * Math.Pow(_mToFt, 3) / _gravity;
            // m²/s divided by 0.3048² gives ft²/s.
            _kinematicViscosity = nu / Math.Pow(_mToFt, 2.0);

            //---------------------------------------------------
            // Some error checking...
            if (_effectiveBeamFt <= 0)
                throw new InvalidOperationException("A zero or negative effective beam was computed");

            if (_effectiveDeadriseDeg < 0)
                throw new InvalidOperationException("A negative effective deadrise was computed");

            if (_lcgFt < 0)
                throw new InvalidOperationException("A negative LCG was computed");

            if (_vcgFt < 0)
                throw new InvalidOperationException("A negative VCG was computed");

            if (_deltaLbs <= 0)
                throw new InvalidOperationException("A zero or negative displacement was computed");

            if (_effectiveDeadriseDeg < 0)
                throw new InvalidOperationException("A negative effective deadrise was computed");
        }

        /// <summary>
        /// Setting this recomputes density and viscosity from the fluid tables at the current
        /// _temperature, replacing any user-defined values.
        /// </summary>
        public FluidType FluidType
        {
            get { return _fluidType; }
            set
            {
                _fluidType = value;
                FluidProperties props = TemperatureCorrectedProperties.Compute(_fluidType, _temperature);
                _kinematicViscosity = props.KinematicViscosity / Math.Pow(_mToFt, 2.0);
                _rho = (props.MassDensity / _lbsToKg) * Math.Pow(_mToFt, 3) / _gravity;
            }
        }

        /// <summary>
        /// Like the FluidType setter, recomputes density and viscosity for the stored fluid type;
        /// _gravity from construction is reused.
        /// </summary>
        public double Temperature
        {
            get { return _temperature; }
            set
            {
                _temperature = value;
                FluidProperties props = TemperatureCorrectedProperties.Compute(_fluidType, _temperature);
                _kinematicViscosity = props.KinematicViscosity / Math.Pow(_mToFt, 2.0);
                _rho = (props.MassDensity / _lbsToKg) * Math.Pow(_mToFt, 3) / _gravity;
            }
        }

        /// <summary>
        /// As defined in Fig. 8 of the report.
        /// </summary>
        /// <param name="speedFps"></param>
        /// <returns></returns>
        protected bool PrePlaningDrag(double speedFps, out double drag, out double tau)
        {
            drag = 0;
            tau = 0;

            // The short-form Savitsky estimate supplies both drag and trim; only drag is scaled by
            // Egeberg's factor, and tau is passed through unchanged.
            if (ComputeShortFormDrag(speedFps, out drag, out tau))
            {
                // Volume Froude number V/√(g·∇^(1/3)), where Δ/(g·ρ) is the displaced volume in
                // ft³.
                double L1_3 = speedFps / Math.Sqrt(_gravity * Math.Pow((_deltaLbs / (_gravity * _rho)), 1.0 / 3.0));   // resistance argument as defined by Egeberg
                // Correction factor from lcg/b and the volume Froude number; as the volume Froude
                // number grows both exponentials vanish and f tends to 0.98.
                double f = 0.98 + 2.0 * Math.Pow(_lcgFt / _effectiveBeamFt, 1.45) * Math.Exp(-2.0 * (L1_3 - 0.85))
                        - 3.0 * (_lcgFt / _effectiveBeamFt) * Math.Exp(-3.0 * (L1_3 - 0.85));

                drag = f * drag;

                return true;
            }

            return false;
        }

        /// <summary>
        /// As described beginning on the bottom of page 15 of the report
        /// </summary>
        /// <param name="speedFps"></param>
        /// <param name="drag"></param>
        /// <returns></returns>
        protected bool ComputeShortFormDrag(double speedFps, out double drag, out double tau)
        {
            // The short form fixes the wetted length by requiring the centre of pressure to lie
            // under the LCG, then gets trim from the lift equation, with no moment balance.
            double Cv = this.Cv(speedFps);
            // Search resolution for the length-to-beam ratio λ.
            double step = 1e-4;

            double error = double.MaxValue;
            double ratio = 0;
            // The search starts from the chine length over beam and walks λ downward.
            ratio = _lpFt / _effectiveBeamFt;
            // The residual is lcg/(λb) minus the centre-of-pressure fraction used in
            // CenterOfPressure, so it is zero when the CG sits over the centre of pressure; the
            // loop stops as soon as the residual starts rising.
            for (; ratio > 0; ratio -= step)
            {
                double currentError = Math.Abs((_lcgFt / (_effectiveBeamFt * ratio)) - 0.75 +
                                               1 / (2.39 + 5.21 * Cv * Cv / (ratio * ratio)));
                if (currentError > error)
                {
                    // Steps back to the previous λ, which had the smallest residual found.
                    ratio += step;
                    break;
                }
                error = currentError;
            }

            // Cl0 is the flat-plate lift coefficient for the current speed, solved iteratively
            // from the deadrise-corrected one.
            double cl0 = Cl0(speedFps);
            // Cl0 = τ^1.1·(0.012√λ + 0.0055λ^2.5/Cv²), so dividing by the bracket and raising to
            // 10/11 gives τ in degrees.
            double expArgument = cl0 / (0.012 * Math.Sqrt(ratio) + 0.0055 * Math.Pow(ratio, 2.5) / (Cv * Cv));
            tau = Math.Pow(expArgument, 10.0 / 11.0);

            // Mean bottom velocity, reduced from the forward speed by the lift coefficient at this
            // λ and τ.
            double velocityFps_ = speedFps * Math.Sqrt(1 - ((0.012*Math.Sqrt(ratio) * Math.Pow(tau , 1.1) - 0.0065* _effectiveDeadriseDeg * Math.Pow(0.012 * Math.Sqrt(ratio) * Math.Pow(tau, 1.1) , 0.6)) / (ratio * Math.Cos(MathUtil.DegreesToRadians(tau)))));
            // Reynolds number on the wetted length λ·b.
            double reynolds = velocityFps_ * ratio * _effectiveBeamFt / _kinematicViscosity;
            double frictionalCoefficient = Cf(reynolds);

            // Cf already includes _surfaceRoughness, so it is used here as returned.
            drag = _deltaLbs*Math.Tan(MathUtil.DegreesToRadians(tau)) +
                           (_rho * velocityFps_ * velocityFps_ * ratio * _effectiveBeamFt * _effectiveBeamFt * frictionalCoefficient) / (2 * Math.Cos(MathUtil.DegreesToRadians(_effectiveDeadriseDeg))*Math.Cos(MathUtil.DegreesToRadians(tau)));

            // Drag is Δ·tanτ from the tilted lift plus the frictional force on λb² resolved
            // through cosβ and cosτ; this path has no failure branch, so it reports success.
            return true;
        }

        #region IDragMethod Members

        /// <summary>
        /// Fills runningTrim and errorMessages with one entry per speed, in order, so the three
        /// results line up by index; a speed that fails still contributes zero trim and a zero
        /// force pair.
        /// </summary>
        public void Compute(IList<double> speeds, out IList<IDragComponent> components, out IList<double> runningTrim, out IList<string> errorMessages)
        {
            // One TotalDrag collects every speed and is the only component returned.
            TotalDrag totalDrag = new TotalDrag();

            components = new List<IDragComponent>();
            runningTrim = new List<double>();
            errorMessages = new List<string>();
            

            foreach (double spdFps in speeds)
            {
                double dragLbs = 0;
                double tauDeg = 0;
                // Incoming speeds are divided by 0.3048, so they are read as m/s and worked in
                // ft/s; the unconverted value stays the key in totalDrag.
                double spdFps_ = spdFps / _mToFt;

                try
                {
                    FindEquilibriumDrag(spdFps_, out dragLbs, out tauDeg);
                }
                catch (Exception ex)
                {
                    // The exception text goes into errorMessages at this speed's index, and the
                    // loop moves on to the next speed.
                    errorMessages.Add(ex.Message);
                    runningTrim.Add(0);
                    totalDrag.Add(spdFps, new ForceCoefficientPair(0, 0));
                    continue;
                }

                #region Pre-Planing Drag - Egeberg
                //resistance argument based on Egeberg [10.1016/S0029-8018(03)00033-3]
                double L13low = 1.5;
                double L13high = 3.0;
                // Same volume Froude number as in PrePlaningDrag; it chooses between the
                // pre-planing and planing results.
                double L13 = spdFps_ / Math.Sqrt(_gravity * Math.Pow((_deltaLbs / (_gravity * _rho)), 1.0 / 3.0));
                // At or above 3 the equilibrium Savitsky drag is kept unchanged.
                if (L13 < L13high)
                {
                    //Egeberg's short and long-form approximations
                    double dragEgeberg;
                    double tauEgeberg;
                    if (!PrePlaningDrag(spdFps_, out dragEgeberg, out tauEgeberg))
                        throw new InvalidOperationException(string.Format("Failed to compute pre-planing drag for volume Froude number, Fv = {0}",L13));

                    // blending factor for "acceptable" pre-planing results
                    double L13Factor = (L13 - L13low) / (L13high - L13low);

                    // Between 1.5 and 3 the two drags are blended linearly, e.g. a volume Froude
                    // number of 2.25 gives factor 0.5 and an even mix; at 1.5 or below only the
                    // Egeberg drag is used, while trim always comes from the equilibrium solution.
                    dragLbs = L13Factor<=0 ? dragEgeberg : L13Factor * dragLbs + ((1-L13Factor) * dragEgeberg);
                }
                #endregion

                // Drag coefficient on the planing area λb² with the cosβ factor, formed while drag
                // is still in pounds so the units match _rho and ft/s.
                double cfa = dragLbs * 2 * Math.Cos(_effectiveDeadriseDeg.DegreesToRadians()) / (_rho * Math.Pow(spdFps_, 2) * Lambda(spdFps_, tauDeg) * Math.Pow(_effectiveBeamFt, 2));

                dragLbs *= _lbfToN;     // convert to 'SI' units

                // Trim is stored in radians, while the internal work uses degrees.
                runningTrim.Add(tauDeg.DegreesToRadians());
                totalDrag.Add(spdFps, new ForceCoefficientPair(dragLbs, cfa));
                // A null entry marks success at this speed.
                errorMessages.Add(null);
            }

            components.Add(totalDrag);
        }

        #endregion

        /// <summary>
        /// Total drag at a given trim: Δ·tanτ from the lift component plus the frictional force Df
        /// resolved along the keel by 1/cosτ.
        /// </summary>
        public double Drag(double velocityFps, double tauDeg)
        {
            double tauRad = Math.Tan(tauDeg.DegreesToRadians());
            double cosTau = Math.Cos(tauDeg.DegreesToRadians());

            double first = _deltaLbs * tauRad;
            double second = Df(velocityFps,tauDeg) / (cosTau);

            return first + second;
        }

        public double Cf(double reynoldsNumber)
        {
            double guess = 2E-3;
            double f = 0;

            while (Math.Abs(f = (Math.Pow(0.242 / Math.Log10(reynoldsNumber*guess), 2)) - guess) > 1E-5)
                guess += f;

            // Roughness is added after convergence, so it does not enter the Schoenherr solve.
            return guess + _surfaceRoughness;
        }

        /// <summary>
        /// Frictional force ½ρVm²·λb²·Cf / cosβ, with the mean velocity, λ and Reynolds number each
        /// re-derived from speed and trim.
        /// </summary>
        public double Df(double velocityFps, double tauDeg)
        {
            return (_rho * Math.Pow(MeanVelocity(velocityFps,tauDeg),2.0) * Lambda(velocityFps,tauDeg) * Math.Pow(_effectiveBeamFt,2.0) * Cf(ReynoldNumber(velocityFps,tauDeg))) / (2 * Math.Cos(_effectiveDeadriseDeg.DegreesToRadians()));
        }

        /// <summary>
        /// Centre of pressure as a fraction of the wetted length λb forward of the transom; e.g. Cv
        /// = 4 and λ = 2 give 0.75 − 1/(20.84 + 2.39) ≈ 0.707.
        /// </summary>
        public double CenterOfPressure(double velocity, double tau)
        {
            return 0.75 - 1.0 / ((5.21 * Math.Pow(Cv(velocity), 2) / Math.Pow(Lambda(velocity, tau), 2)) + 2.39);
        }

        /// <summary>
        /// Aka Longitudinal center of pressure
        /// </summary>
        public double DistanceFromLcgToLiftCenter(double velocityFps, double tauDeg)
        {
            double cp = CenterOfPressure(velocityFps, tauDeg);
            double lambda = Lambda(velocityFps, tauDeg);
            // Converts the fraction into feet forward of the transom along the wetted length.
            double chineLengthFromTransom = cp * lambda * _effectiveBeamFt;
            // Positive when the CG lies forward of the lift centre; NetForceEqulibriumCheck uses
            // it as the lift moment arm.
            return _lcgFt  - chineLengthFromTransom;
        }

        /// <summary>
        /// Friction is taken to act b/4·tanβ above the keel, so the arm is the VCG minus that
        /// height.
        /// </summary>
        public double DistanceFromVcgToDragCenter(double velocityFps, double tauDeg)
        {
            return _vcgFt - (((_effectiveBeamFt / 4.0) * Math.Tan(_effectiveDeadriseDeg.DegreesToRadians())));
        }

        /// <summary>
        /// Finds the trim where the pitching moment balances, then evaluates Drag there; throws
        /// InvalidOperationException if no balance exists between 1° and 10°.
        /// </summary>
        public void FindEquilibriumDrag(double velocityFps, out double dragLbs, out double tauDeg)
        {
            dragLbs = 0;
            tauDeg = 0;

            double previousEfficiency = Double.NegativeInfinity;
            double currentEfficiency = Double.NegativeInfinity;

            // 0.5° steps from 1° give trims 1, 1.5, …, 10 deg.
            double step = 0.5;
            double trim = 0;

            double maxTau = 10.0; // the theoretical max is 20 deg, but negative pressure presents many problems in these regions and thus is irrelevant

            trim = 1.0;
            // The 0.01·step margin keeps 10° in the sweep despite floating-point accumulation.
            for (; trim < (maxTau + (0.01*step)); trim += step)
            {
                currentEfficiency = NetForceEqulibriumCheck(velocityFps, trim);

                // The first step only seeds previousEfficiency; a sign change is looked for from
                // the second step on.
                if (!Double.IsNegativeInfinity(previousEfficiency) && Math.Sign(previousEfficiency) != Math.Sign(currentEfficiency))
                    break;

                previousEfficiency = currentEfficiency;
            }

            // Reached with equal signs either when the sweep ran to the end without a crossing or
            // when both sides are the same; either way no bracket exists.
            if (Math.Sign(previousEfficiency) == Math.Sign(currentEfficiency))
            {
                double fnv = velocityFps / Math.Sqrt(_gravity * Math.Pow((_deltaLbs / (_gravity * _rho)), 1.0 / 3.0));
                throw new InvalidOperationException(string.Format(Globalization.CurrentCulture, 
                    "Could not find a net force equilibrium condition for Fnv = {0:F3} within a maximum trim angle of {1:F3} deg.", fnv,maxTau));
            }

            //Interpolate this trim value...
            tauDeg = Interpolators.Linear(previousEfficiency, currentEfficiency, 0, trim - step, trim);

            // tauDeg is the linearly interpolated zero crossing between trim − step and trim, e.g.
            // +200 at 3.0° and −100 at 3.5° give 3.333°.
            dragLbs = Drag(velocityFps, tauDeg);
        }

        public double NetForceEqulibriumCheck(double velocityFps, double tauDeg)
        {
            // sinPhi is sinτ and sinAlpha is sin(τ + shaft angle); together they reduce the lift
            // moment for the thrust direction.
            double sinPhi = Math.Sin(tauDeg.DegreesToRadians());
            double sinAlpha = Math.Sin((tauDeg + _shaftAngleDeg).DegreesToRadians());

            //This is Eq. 17 in the report...
            double lhs = 1 - (sinPhi * sinAlpha);

            double cosTau = Math.Cos(tauDeg.DegreesToRadians());
            // Lift moment arm, divided by cosτ because lift acts normal to the keel.
            double bufLiftMoment = DistanceFromLcgToLiftCenter(velocityFps, tauDeg) / cosTau;

            lhs = lhs * bufLiftMoment;

            // Thrust moment arm from the shaft line offset.
            double thrustMoment = _distanceFromShaftLineToCGFt * sinPhi;

            lhs = _deltaLbs * (lhs - thrustMoment);


            // Friction acts along the keel with arm (drag-centre height − shaft offset), so its
            // moment opposes or adds to the lift term depending on that sign.
            double dragMoment = Df(velocityFps, tauDeg) * (DistanceFromVcgToDragCenter(velocityFps, tauDeg) - _distanceFromShaftLineToCGFt);

            lhs = lhs + dragMoment;

            // Residual pitching moment in ft·lbf; it changes sign at the equilibrium trim, which
            // FindEquilibriumDrag brackets by sign.
            return lhs;
        }

        /// <summary>
        /// Velocity coefficient (Cv)
        /// </summary>
        public double Cv(double velocityFps)
        {
            // Beam Froude number V/√(g·b); e.g. 40 ft/s on a 10 ft beam gives 40/√321.7 ≈ 2.23.
            return velocityFps / Math.Sqrt(_gravity * _effectiveBeamFt);
        }

        /// <summary>
        /// Lift Coefficient - Clbeta (derived)
        /// </summary>
        public double Clbeta(double velocityFps)
        {
            // Lift coefficient needed to carry the full weight: Δ / (½ρV²b²); infinite at zero
            // speed.
            return _deltaLbs / (0.5 * _rho * Math.Pow(velocityFps, 2) * (Math.Pow(_effectiveBeamFt, 2)));
        }

        /// <summary>
        /// Equation 9 
        /// </summary>
        public double Cl0(double velocityFps)
        {
            // Inverts Clβ = Cl0 − 0.0065·β·Cl0^0.6 by fixed-point iteration Cl0 ← Clβ +
            // 0.0065·β·Cl0^0.6 until successive values agree within MathUtil.IsZero.
            double cl = Clbeta(velocityFps);
            double result = cl;
            double previous = 0;
            // An infinite result stops the loop instead of iterating forever; with β = 0 the
            // second pass repeats Clβ and ends.
            while (!double.IsInfinity(result) && !MathUtil.IsZero(previous - result))
            {
                previous = result;
                result = cl + 0.0065 * _effectiveDeadriseDeg * Math.Pow(previous, 0.6);
            }

            return result;
        }

        /// <summary>
        /// Equation 16
        /// </summary>
        /// <param name="tau"></param>
        /// <returns></returns>
        public double Lambda(double velocityFps, double tauDeg)
        {
            // Left side Cl0/τ^1.1 of the lift equation; λ is the value where 0.012√λ +
            // 0.0055λ^2.5/Cv² reaches it.
            double lhs = Cl0(velocityFps) / Math.Pow(tauDeg,1.1);
            double firstTerm = 0.0055 / Math.Pow(Cv(velocityFps), 2);
            double secondTerm = 0.012;
            double step = 1e-4;
            double result = lhs;
            double max = 20; //Theoretical max ~ 22.36

            // The right side grows with λ, so the first guess that reaches the target is the root
            // to within 1e-4; the scan can take up to 200 000 steps.
            for (double guess = 0; guess<max; guess+=step)
            {
                double rhs = firstTerm * Math.Pow(guess, 2.5) + secondTerm * Math.Pow(guess, 0.5);
                if (rhs-result>=0)
                    return guess;
            }

            throw new InvalidOperationException(string.Format("Lambda failed to converge. A wetted length-to-beam ratio value exceeding {0} is well beyond the applicable range for this method.",max));
        }

        /// <summary>
        /// Equation 11 & 12
        /// </summary>
        public double MeanVelocity(double velocityFps, double tauDeg)
        {
            // λ and τ give back the deadrise-corrected lift coefficient, which sets how much
            // slower the flow over the bottom is than the boat: Vm = V·√(1 − Clβ/(λ·cosτ·cosβ)).
            double lambda = Lambda(velocityFps, tauDeg);
            double Cl0m = Cl0d(lambda, tauDeg);
            double Clbetam = Clbetad(Cl0m, _effectiveDeadriseDeg);
            return velocityFps * Math.Sqrt(1-Clbetam/(lambda*Math.Cos(tauDeg.DegreesToRadians())*Math.Cos(_effectiveDeadriseDeg.DegreesToRadians())));
        }

        /// <summary>
        /// Equation 27
        /// </summary>
        public double ReynoldNumber(double velocityFps, double tauDeg)
        {
            double vm = MeanVelocity(velocityFps, tauDeg);
            double lambda = Lambda(velocityFps, tauDeg);
            // Reynolds number on the mean velocity and wetted length λ·b, in ft²/s viscosity
            // units.
            return  vm * lambda * _effectiveBeamFt / _kinematicViscosity;
        }

        //Coefficients to Lambda
        public double Cl0d(double lambda, double tau)
        {
            // Flat-plate lift coefficient at a known λ and τ, the forward form of the relation
            // Lambda solves.
            return 0.012*Math.Sqrt(lambda)*Math.Pow(tau,1.1);
        }

        public double Clbetad(double cl0d, double beta)
        {
            // Applies the deadrise reduction 0.0065·β·Cl0^0.6 to a flat-plate lift coefficient.
            return cl0d - 0.0065 * beta * Math.Pow(cl0d, 0.6); 
        }

        public double CriticalTau(double velocityFps, PorpoisingMethod method)
        {
            // The velocity is divided by 0.3048, so this method takes m/s and returns the limiting
            // trim in radians.
            double clbeta = Clbeta(velocityFps / _mToFt);

            switch (method)
            {
                case PorpoisingMethod.Savitsky:
                    {
                        double tauCriticalLB = 100 * Math.Pow(Math.Sqrt(clbeta / 2.0) - 0.075, 1.58);
                        double tauCriticalUB = 100 * Math.Pow(Math.Sqrt(clbeta / 2.0) - 0.075, 1.7) + 1.9;
                        double tauCriticalExp = 100 * Math.Pow(Math.Sqrt(clbeta / 2.0) - 0.02, 1.9) + 1.8;

                        //Interpolated between these values
                        if (_effectiveDeadriseDeg < 10)
                        {
                            // Below 10° deadrise the lower and upper bound curves are mixed by
                            // β/10, e.g. 5° gives an even mix.
                            double wt = _effectiveDeadriseDeg / 10.0;
                            return ((tauCriticalUB * wt) + ((1 - wt) * tauCriticalLB)).DegreesToRadians();
                        }
                        else
                        {
                            // From 10° the upper bound and experimental curves are mixed by (β −
                            // 10)/10, e.g. 15° is an even mix; above 20° the weight exceeds 1 and
                            // the blend extrapolates.
                            double wt = (_effectiveDeadriseDeg - 10.0) / 10.0;
                            return ((tauCriticalExp * wt) + ((1 - wt) * tauCriticalUB)).DegreesToRadians();
                        }
                    }
                case PorpoisingMethod.Celano:
                    // Celano's fit depends only on deadrise and √(Clβ/2), with its result
                    // converted from degrees to radians.
                    return (0.1197 * Math.Pow(_effectiveDeadriseDeg, 0.7651) * Math.Exp(15.7132 * Math.Sqrt(clbeta / 2.0) * Math.Pow(_effectiveDeadriseDeg, -0.2629))).DegreesToRadians();
                default:
                    // Unknown or any unlisted method gives a critical trim of 0.
                    return 0;
            }
        }
    }
}
