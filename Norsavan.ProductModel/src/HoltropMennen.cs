/*
 * Estimates the calm-water resistance of a displacement hull at a given speed, built from
 * empirical regression formulas. It also estimates wake fraction, thrust deduction and relative
 * rotative efficiency. Hull data lives in fields set by the constructors or properties, and every
 * quantity is recomputed on demand from those fields through small helper functions, with nothing
 * cached. Changing a property therefore changes every later result. TotalResistance sums
 * frictional (with form factor), appendage, wave, bulb, transom and correlation components.
 * Optional inputs for half entrance angle, wetted area and correlation allowance fall back to
 * estimates when null, and propeller data is set only through properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using FenleLio.Framework;
using Norsavan.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The Holtrop and Mennen Regression is a general resistance regression applicable to trawlers, tugboats, fishing vessels and cargo ships. The total resistance is the sum of:
    /// * combination of form factor and frictional resistance
    /// * appendage resistance
    /// * wave resistance
    /// * additional pressure resistance of bulbous bow (where applicable)
    /// * stern immersion resistance (where applicable)
    /// * model-ship correlation resistance
    /// 
    /// Estimates of the wake fraction, thrust deduction factor and relative rotative efficiency are also provided.
    /// </summary>
    [Description("")]
    [System.ComponentModel.DisplayName("Holtrop Mennen Regression")]
    public class HoltropMennen : ResistanceMethodBase, IResistanceMethod
    {
        /// <summary>
        /// Nearly every formula divides by this length, so it must be nonzero before any result is
        /// asked for.
        /// </summary>
        private double _waterlineLength;
        private double _lengthBetweenPerpendiculars;
        private double _beam;
        private double _draftForward;
        private double _draftAft;
        /// <summary>
        /// Displaced volume ∇; together with the length it sets L³/∇, which c15 and the form factor
        /// use.
        /// </summary>
        private double _displacedVolume;
        private double _longitudinalCenterBuoyancy;
        private double _transverseBulbArea;
        private double _heightBulbCenter;
        private double _midshipCoefficient;
        private double _waterplaneCoefficient;
        private double _transomArea;
        /// <summary>
        /// Used numerically by c14, c20 and ThrustDeductionSingleScrew; SternShape exposes the same
        /// value as an enum.
        /// </summary>
        private double _sternShapeCoef;
        private double _prismaticCoefficient;
        /// <summary>
        /// Each appendage contributes Value() and WettedSurfaceArea to AppendageResistance, and an
        /// empty list gives zero appendage resistance.
        /// </summary>
        private IList<HoltropMennenAppendage> _appendages;
        /// <summary>
        /// _wetArea, _ie and _ca are optional overrides: when null, WetArea, HalfAngleEntrance and
        /// CorrelationAllowance compute their estimates instead, on every call.
        /// </summary>
        private double? _wetArea;
        private double? _ie;
        private double? _ca;
        /// <summary>
        /// Propeller data is set only through properties, never by a constructor; it feeds the
        /// wake, thrust deduction and relative rotative efficiency estimates.
        /// </summary>
        private double _propellerDiameter;
        private double _propellerPitch;
        private double _expandedBladeAreaRatio;
        /// <summary>
        /// Gravity has no setter; viscosity changes only through the constructor's
        /// kinematicViscosity argument.
        /// </summary>
        private double _gravity = 9.80665;
        private double _kinematicViscosity = 1.18831E-06;
        /// <summary>
        /// Replaced by the constructor's rho argument when that argument is not null.
        /// </summary>
        private double _rho = 1025.90; // density of salt water

        /// <summary>
        /// All hull values start at zero and the overrides at null, so properties must be set
        /// before use, because the formulas divide by length, beam, draft and volume.
        /// </summary>
        public HoltropMennen()
        {
            _waterlineLength = 0;
            _lengthBetweenPerpendiculars = 0;
            _beam = 0.0;
            _draftForward = 0.0;
            _draftAft = 0.0;
            _displacedVolume = 0;
            _longitudinalCenterBuoyancy = 0;
            _transverseBulbArea = 0; 
            _heightBulbCenter = 0;
            _midshipCoefficient = 0.0;
            _waterplaneCoefficient = 0.0;
            _transomArea = 0.0;
            _sternShapeCoef = 0.0;
            _prismaticCoefficient = 0.0;
            _appendages = new List<HoltropMennenAppendage>();
        }

        /// <summary>
        /// Casts the enum to its numeric value and delegates, so SternShape later returns the same
        /// member whenever that member has a whole-number value.
        /// </summary>
        public HoltropMennen(
            double waterlineLength,
            double lengthBetweenPerpendiculars,
            double beam,
            double draftForward,
            double draftAft,
            double displacedVolume,
            double longitudinalCenterBuoyancy,
            double transverseBulbArea,
            double heightBulbCenter,
            double midshipCoefficient,
            double waterplaneCoefficient,
            double transomArea,
            AfterbodyFormType sternShape,
            double prismaticCoefficient,
            IList<HoltropMennenAppendage> appendages,
            double? halfEntrance = null,
            double? wetArea = null,
            double? ca = null,
            double? rho = null,
            double? kinematicViscosity = null)
            : this(
                waterlineLength,
                lengthBetweenPerpendiculars,
                beam,
                draftForward,
                draftAft,
                displacedVolume,
                longitudinalCenterBuoyancy,
                transverseBulbArea,
                heightBulbCenter,
                midshipCoefficient,
                waterplaneCoefficient,
                transomArea,
                (double)sternShape,
                prismaticCoefficient,
                appendages,
                halfEntrance,
                wetArea,
                ca,
                rho,
                kinematicViscosity)
        {
        }

        /// <summary>
        /// Stores each argument as given. Overrides left null fall back to estimates later, while
        /// rho and kinematicViscosity left null keep the field defaults.
        /// </summary>
        public HoltropMennen(
            double waterlineLength, 
            double lengthBetweenPerpendiculars, 
            double beam, 
            double draftForward, 
            double draftAft, 
            double displacedVolume,
            double longitudinalCenterBuoyancy, 
            double transverseBulbArea, 
            double heightBulbCenter, 
            double midshipCoefficient, 
            double waterplaneCoefficient,
            double transomArea,
            double sternShapeCoef, 
            double prismaticCoefficient,
            IList<HoltropMennenAppendage> appendages,
            double? halfEntrance = null,
            double? wetArea = null,
            double? ca = null,
            double? rho = null,
            double? kinematicViscosity = null)
        {
            _waterlineLength = waterlineLength;
            _lengthBetweenPerpendiculars = lengthBetweenPerpendiculars;
            _beam = beam;
            _draftForward = draftForward;
            _draftAft = draftAft;
            _displacedVolume = displacedVolume;
            _longitudinalCenterBuoyancy = longitudinalCenterBuoyancy;
            _transverseBulbArea = transverseBulbArea;
            _heightBulbCenter = heightBulbCenter;
            _midshipCoefficient = midshipCoefficient;
            _waterplaneCoefficient = waterplaneCoefficient;
            _transomArea = transomArea;
            _sternShapeCoef = sternShapeCoef;
            _prismaticCoefficient = prismaticCoefficient;
            _appendages = appendages;
            _ie = halfEntrance;
            _wetArea = wetArea;
            _ca = ca;
            // ?? keeps the initial field value when no density is passed.
            _rho = rho ?? _rho;
            _kinematicViscosity = kinematicViscosity ?? _kinematicViscosity;
        }

        public double PrismaticCoefficient
        {
            get { return _prismaticCoefficient; }
            set { _prismaticCoefficient = value; }
        }

        public double WaterlineLength
        {
            get { return _waterlineLength; }
            set { _waterlineLength = value; }
        }

        public double LengthBetweenPerpendiculars
        {
            get { return _lengthBetweenPerpendiculars; }
            set { _lengthBetweenPerpendiculars = value; }
        }

        public double Beam
        {
            get { return _beam; }
            set { _beam = value; }
        }

        public double DraftForward
        {
            get { return _draftForward; }
            set { _draftForward = value; }
        }

        public double DraftAft
        {
            get { return _draftAft; }
            set { _draftAft = value; }
        }

        public double DisplacedVolume
        {
            get { return _displacedVolume; }
            set { _displacedVolume = value; }
        }

        public double LongitudinalCenterBuoyancy
        {
            get { return _longitudinalCenterBuoyancy; }
            set { _longitudinalCenterBuoyancy = value; }
        }

        public double TransverseBulbArea
        {
            get { return _transverseBulbArea; }
            set { _transverseBulbArea = value; }
        }

        public double HeightBulbCenter
        {
            get { return _heightBulbCenter; }
            set { _heightBulbCenter = value; }
        }

        public double MidshipCoefficient
        {
            get { return _midshipCoefficient; }
            set { _midshipCoefficient = value; }
        }

        public double WaterplaneCoefficient
        {
            get { return _waterplaneCoefficient; }
            set { _waterplaneCoefficient = value; }
        }

        /// <summary>
        /// Immersed area of the transom. Used in the transom resistance and the wave resistance. If none, leave zero
        /// </summary>
        public double TransomArea
        {
            get { return _transomArea; }
            set { _transomArea = value; }
        }

        public IList<HoltropMennenAppendage> Appendages
        {
            get { return _appendages; }
            set { _appendages = value; }
        }

        /// <summary>
        /// The stern shape coefficient
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        public double SternShapeCoeff
        {
            get { return _sternShapeCoef; }
            set { _sternShapeCoef = value; }
        }

        public AfterbodyFormType SternShape
        {
            get
            {
                // The coefficient maps back to the enum only when it has no fractional part and
                // that whole number is a defined member. For example, 2.5 gives Unknown, and so
                // does a whole number with no matching member.
                return Math.Abs(_sternShapeCoef % 1) < double.Epsilon && Enum.IsDefined(typeof(AfterbodyFormType), (AfterbodyFormType)(int)_sternShapeCoef) 
                    ? (AfterbodyFormType)(int)_sternShapeCoef 
                    : AfterbodyFormType.Unknown;
            }
            // Stores the member's integer value, which c14, c20 and ThrustDeductionSingleScrew
            // then use directly as a number.
            set { _sternShapeCoef = (int)value; }
        }

        #region Estimates
        public double PropellerDiameter
        {
            get { return _propellerDiameter; }
            set { _propellerDiameter = value; }
        }

        public double PropellerPitch
        {
            get { return _propellerPitch; }
            set { _propellerPitch = value; }
        }

        public double ExpandedBladeAreaRatio
        {
            get { return _expandedBladeAreaRatio; }
            set { _expandedBladeAreaRatio = value; }
        }

        /// <summary>
        /// This is the mean draft in meters average of T = (TF + TA) / 2
        /// </summary>
        /// <returns></returns>
        public double DraftAverage()
        {
            // Most formulas use this mean draft; only c3, c4, pb and the bulb Froude number read
            // the forward draft directly, and c8, c11 and the single-screw wake read the aft
            // draft.
            return (_draftForward + _draftAft) / 2;
        }

        /// <summary>
        /// Longitudinal Buoyancy Center Referenced to Midship expressed as % Length in front (+) or aft (-)
        /// </summary>
        /// <returns></returns>
        public double LcbRefereceMidships()
        {
            // Example: L = 100 and _longitudinalCenterBuoyancy = 48 give (50 − 48)/100 × 100 = +2,
            // while 52 would give −2.
            return ((_waterlineLength / 2.0) - _longitudinalCenterBuoyancy) / _waterlineLength * 100.0;
        }

        public double LengthRun()
        {
            // Floored at zero. Example: Cp = 0.6, lcb = −2 and L = 100 give 0.06·0.6·(−2)/1.4 =
            // −0.0514, then (1 − 0.6 − 0.0514)·100 = 34.9.
            return Math.Max(0, (1 - _prismaticCoefficient + (0.06 * _prismaticCoefficient * LcbRefereceMidships() / 
                ((4 * _prismaticCoefficient) - 1))) * WaterlineLength);
        }

        private double c1()
        {
            // Uses the half entrance angle in degrees, so an override passed as halfEntrance must
            // be in degrees too.
            return 2223105.0 * Math.Pow(c7(), 3.78613) * Math.Pow(DraftAverage() / _beam, 1.07961) * Math.Pow(90.0 - HalfAngleEntrance(), -1.37565);
        }

        private double c2()
        {
            // With no bulb, c3 is 0 and c2 is exactly 1, which leaves the wave and correlation
            // terms unreduced.
            return Math.Exp(-1.89 * Math.Sqrt(c3()));
        }

        private double c3()
        {
            // Zero bulb area makes the numerator, and so c3, zero.
            return 0.56 * Math.Pow(_transverseBulbArea, 1.5) / (_beam * DraftAverage() * (0.31 * Math.Sqrt(_transverseBulbArea) + _draftForward - _heightBulbCenter));
        }

        private double c4()
        {
            double result = 0;
            var value = _draftForward / _waterlineLength;
            // Caps TF/L at 0.04. For example, TF = 5 and L = 100 give 0.05, capped to 0.04, which
            // makes the (0.04 − c4) bulb term of the correlation allowance vanish.
            if (value <= 0.04)
                result = value;
            else if (value > 0.04)
                result = 0.04;
            return result;
        }

        private double c5()
        {
            // With no transom c5 is 1, and a larger transom area relative to B·T·CM lowers it.
            return 1 - (0.8 * _transomArea / (_beam * DraftAverage() * _midshipCoefficient));
        }

        private double c6(double velocity)
        {
            double result = 0;
            // Example: FnT = 2 gives 0.2 × (1 − 0.4) = 0.12. With zero transom area FnT is
            // infinite, or NaN at zero speed, and both fail the < 5 test, so the result stays 0
            // and TransomResistance is zero.
            if (FroudeNumberTransomImmersion(velocity) < 5)
            {
                result = 0.2 * (1 - 0.2 * FroudeNumberTransomImmersion(velocity));
            }
            else if (FroudeNumberTransomImmersion(velocity) >= 5)
            {
                result = 0;
            }
            return result;
        }

        private double c7()
        {
            double result = 0;
            var value = _beam / _waterlineLength;
            // Uses three B/L bands. For example, B/L = 0.15 returns 0.15, and B/L = 0.3 returns
            // 0.5 − 0.0625/0.3 = 0.292.
            if (value <= 0.11)
                result = 0.229577 * Math.Pow(value, 0.33333);
            else if (value > 0.11 && value < 0.25)
                result = value;
            else if (value >= 0.25)
                result = 0.5 - 0.0625 * (_waterlineLength / _beam);

            return result;
        }

        private double c8()
        {
            double result = 0;
            // Needs _draftAft and _propellerDiameter to be nonzero, and reads WetArea, so the wake
            // estimate follows any wetted area override.
            var value = _beam / _draftAft;
            if (value < 5)
                result = _beam * WetArea / (_waterlineLength * _propellerDiameter * _draftAft);
            else if (value >= 5)
                result = WetArea * (7 * _beam / _draftAft - 25) / (_waterlineLength * _propellerDiameter * (_beam / _draftAft - 3));

            return result;
        }

        private double c9()
        {
            double result = 0;
            double value = c8();
            // Passes c8 through below 28 and compresses it above; the branches meet at 28 (32 −
            // 16/4), and c8 = 32 gives 30.
            if (value < 28)
                result = value;
            else if (value >= 28)
                result = 32 - (16 / (value - 24));

            return result;
        }

        private double c10()
        {
            double result = 0;
            var value = _waterlineLength / _beam;
            if (value >= 5.2)
                result = _beam / _waterlineLength;
            else if (value < 5.2)
                result = 0.25 - (0.003328402 / ((_beam / _waterlineLength) - 0.134615385));

            return result;
        }

        private double c11()
        {
            double result = 0;
            var value = _draftAft / _propellerDiameter;
            // Both branches give 2 at TA/D = 2 (0.0833333·8 + 1.33333), so the switch is
            // continuous.
            if (value < 2)
                result = value;
            else if (value >= 2)
                result = 0.0833333 * Math.Pow(value, 3.0) + 1.33333;

            return result;
        }

        private double c12()
        {
            double result = 0;
            var value = DraftAverage() / WaterlineLength;
            if (value >= 0.05)
                result = Math.Pow(value, 0.2228446);
            else if (value > 0.02 && value < 0.05)
                result = 48.2 * Math.Pow(value - 0.02, 2.078) + 0.479948;
            else if (value <= 0.02)
                result = 0.479948;

            return result;
        }

        private double c13()
        {
            return 1 + 0.003 * _sternShapeCoef;
        }

        private double c14()
        {
            // Example: a stern coefficient of 10 gives 1.11, which scales the shape term of the
            // form factor.
            return 1 + 0.011 * _sternShapeCoef;
        }

        /// <summary>
        /// Section 12.4, Calculation of wave resistance
        /// </summary>
        /// <returns></returns>
        private double c15()
        {
            double result = 0;
            // Works on L³/∇. At 512 the middle formula has L/∇^(1/3) = 8 and matches −1.69385, and
            // at 1726.91 L/∇^(1/3) ≈ 12.0 gives ≈ 0, so the bands join. When c15 is 0, m4 vanishes
            // and the cosine term drops out of the wave resistance.
            var value = Math.Pow(_waterlineLength, 3.0) / _displacedVolume;
            if (value <= 512)
                result = -1.69385;
            else if (value > 512 && value < 1726.91)
                result = -1.69385 + ((_waterlineLength / Math.Pow(_displacedVolume, 0.33333) - 8.0) / 2.36);
            else if (value >= 1726.91)
                result = 0;
            return result;
        }

        private double c16()
        {
            double result = 0;
            // Example: Cp = 0.6 gives 4.848 − 4.992 + 1.509 = 1.364; from 0.8 upward a linear form
            // is used instead.
            if (_prismaticCoefficient < 0.8)
                result = 8.07981 * _prismaticCoefficient - 13.8673 * Math.Pow(_prismaticCoefficient, 2) + 6.984388 * Math.Pow(_prismaticCoefficient, 3);
            else if (_prismaticCoefficient >= 0.8)
                result = 1.73014 - 0.7067 * _prismaticCoefficient;

            return result;
        }

        private double c17()
        {
            // Used only by the high-speed wave formula, in place of c1; L/B − 2 must be positive
            // for the fractional power to give a real number.
            return 6919.3 * Math.Pow(_midshipCoefficient, -1.3346) * Math.Pow(_displacedVolume / Math.Pow(_waterlineLength, 3.0), 2.00977) * Math.Pow(_waterlineLength / _beam - 2.0, 1.40692);
        }

        private double c18()
        {
            return 0.0;
        }

        private double c19()
        {
            double result = 0;
            // Switches at Cp = 0.7 between a block/prismatic form and a midship/prismatic form,
            // and feeds only the single-screw wake fraction.
            if (_prismaticCoefficient < 0.7)
                result = (0.12997 / (0.95 - BlockCoefficient())) - (0.11056 / (0.95 - _prismaticCoefficient));
            else if (_prismaticCoefficient >= 0.7)
                result = (0.18567 / (1.3571 - _midshipCoefficient)) - 0.71276 + (0.38648 * _prismaticCoefficient);

            return result;
        }

        private double c20()
        {
            // Scales all three terms of the single-screw wake fraction.
            return 1 + 0.015 * _sternShapeCoef;
        }

        private double cp1()
        {
            // Example: Cp = 0.6 and lcb = −2 give 0.87 − 0.315 + 0.045 = 0.6.
            return 1.45 * PrismaticCoefficient - 0.315 - 0.0225 * LcbRefereceMidships();
        }

        /// <summary>
        /// Section 12.4, Calculation of wave resistance
        /// </summary>
        /// <returns></returns>
        private double Lambda()
        {
            double result = 0;
            // Both branches give 1.446·Cp − 0.36 at L/B = 12, so the switch is continuous.
            var value = _waterlineLength / _beam;
            if (value < 12.0)
                result = 1.446 * _prismaticCoefficient - 0.03 * value;
            else if (value >= 12.0)
                result = 1.446 * _prismaticCoefficient - 0.36;

            return result;
        }

        private double m1()
        {
            // Exponent factor of the low-speed wave formula; subtracting c16 carries the prismatic
            // coefficient into it.
            return 0.0140407 * _waterlineLength / DraftAverage()
                    - 1.75254 * Math.Pow(_displacedVolume, 0.33333) / _waterlineLength
                    - 4.79323 * _beam / _waterlineLength - c16();
        }

        private double m2(double velocity)
        {
            return c15() * Math.Pow(_prismaticCoefficient, 2) * Math.Exp(-0.1 * Math.Pow(FroudeNumber(velocity), -2));
        }

        private double m3()
        {
            return -7.2035 * Math.Pow(_beam / _waterlineLength, 0.326869) * Math.Pow(DraftAverage() / _beam, 0.605375);
        }

        private double m4(double velocity)
        {
            // Multiplies the cosine term of both wave formulas, and Fn enters it as a negative
            // power.
            return c15() * 0.4 * Math.Exp(-0.034 * Math.Pow(FroudeNumber(velocity), -3.29));
        }

        private double pb()
        {
            // Used only by BulbResistance; zero bulb area gives 0, and the exp(−3·pb⁻²) factor
            // then becomes 0.
            return 0.56 * Math.Sqrt(_transverseBulbArea) / (_draftForward - 1.5 * _heightBulbCenter);
        }

        /// <summary>
        /// Section 12.1, Equation (3) Refined calculation of the form factor (1+k1)
        /// </summary>
        /// <returns></returns>
        public double FormFactor()
        {
            try
            {
                // The expression is 1 + k1 and then 1.0 is subtracted, so the method returns k1
                // alone; FrictionalResistance and ViscousResistanceCoefficient add the 1 back.
                return (0.93 + 0.487118 * c14() * Math.Pow(_beam / _waterlineLength, 1.06806) * Math.Pow(DraftAverage() / _waterlineLength, 0.46106) * Math.Pow(_waterlineLength / LengthRun(), 0.121563) *
                    Math.Pow(Math.Pow(_waterlineLength, 3.0) / _displacedVolume, 0.36486) * Math.Pow(1.0 - _prismaticCoefficient, -0.604247)) - 1.0;
            }
            catch
            {
                // ignored
            }

            return 0;
        }

        /// <summary>
        /// Frictional resistance coefficient per the ITTC-1957 formula
        /// </summary>
        /// <param name="velocity"></param>
        /// <returns></returns>
        public double FrictionalCoefficient(double velocity)
        {
            // Example: v = 5 m/s, L = 100 and the default viscosity give Re ≈ 4.21e8 and log10 ≈
            // 8.624, so CF = 0.075/6.624² ≈ 0.00171.
            return 0.075 / Math.Pow(Math.Log10(ReynoldsNumber(velocity)) - 2.0, 2);
        }

        public double FrictionalResistance(double velocity)
        {
            // Dynamic pressure 0.5·ρ·v² times WetArea times CF, scaled by 1 + k1; WetArea and
            // FormFactor are recomputed on each call.
            return FrictionalCoefficient(velocity) * 0.5 * _rho * Math.Pow(velocity, 2.0) * WetArea * (1 + FormFactor());
        }

        public double WaveResistance(double velocity)
        {
            double result = 0;
            // An Fn of exactly 0.4 or 0.55 takes the interpolated branch. For example, L = 100
            // puts Fn = 0.4 at 0.4·√(9.80665·100) ≈ 12.5 m/s.
            double froudeNumber = FroudeNumber(velocity);
            // Wave resistance, interpolated between the low and high speed formulations
            if (froudeNumber < 0.4)
                result = WaveResistanceA(velocity);
            else if (froudeNumber >= 0.4 && froudeNumber <= 0.55)
                result = WaveResistanceI(velocity);
            else if (froudeNumber > 0.55)
                result = WaveResistanceB(velocity);

            return result;
        }

        private double WaveResistanceA(double velocity)
        {
            // Low-speed form: c1 and m1 set the level and decay, c2 and c5 reduce it for bulb and
            // transom, and velocity enters only through Fn.
            return c1() * c2() * c5() * _displacedVolume * _rho * _gravity * Math.Exp(m1() * Math.Pow(FroudeNumber(velocity), -0.9) + m4(velocity) * Math.Cos(Lambda() * Math.Pow(FroudeNumber(velocity), -2.0)));
        }

        private double WaveResistanceB(double velocity)
        {
            // High-speed form, with the same structure but c17 and m3 in place of c1 and m1.
            return c17() * c2() * c5() * _displacedVolume * _rho * _gravity * Math.Exp(m3() * Math.Pow(FroudeNumber(velocity), -0.9) + m4(velocity) * Math.Cos(Lambda() * Math.Pow(FroudeNumber(velocity), -2.0)));
        }

        private double WaveResistanceI(double velocity)
        {
            // Evaluates the low-speed formula at exactly Fn 0.4 and the high-speed one at exactly
            // Fn 0.55, then blends them linearly. (10·Fn − 4)/1.5 runs from 0 to 1 across the
            // band, so Fn = 0.5 lies two thirds of the way from R_1 to R_2.
            double speed1 = Velocity(0.4);
            double speed2 = Velocity(0.55);
            double R_1 = WaveResistanceA(speed1);
            double R_2 = WaveResistanceB(speed2);

            return R_1 + (10 * FroudeNumber(velocity) - 4) * (R_2 - R_1) / 1.5;
        }

        public double AppendageResistance(double velocity)
        {
            double numerator = 0;
            double denominator = 0;

            // An empty list leaves both sums at 0 and the result 0; a null list cannot be
            // enumerated and throws.
            foreach (var appendage in _appendages)
            {
                numerator += appendage.Value();
                denominator += appendage.WettedSurfaceArea;
            }

            double appendageFormFactor = 0;
            // When both sums are nonzero, denominator × (numerator/denominator) equals the
            // numerator, so the result is 0.5·ρ·v²·CF times the summed Value() of all appendages.
            if (MathUtil.IsNotZero(numerator) && MathUtil.IsNotZero(denominator))
                appendageFormFactor = numerator / denominator;

            return 0.5 * _rho * Math.Pow(velocity, 2.0) * denominator * appendageFormFactor * FrictionalCoefficient(velocity);
        }

        public double BulbResistance(double velocity)
        {
            // With zero bulb area, pb is 0, exp(−3·pb⁻²) is 0, and so is the result.
            return 0.11 * Math.Exp(-3.0 * Math.Pow(pb(), -2.0)) * Math.Pow(FroudeNumberBulbImmersion(velocity), 3.0) * Math.Pow(_transverseBulbArea, 1.5) * _rho * _gravity / (1.0 + Math.Pow(FroudeNumberBulbImmersion(velocity), 2.0));
        }

        public double TransomResistance(double velocity)
        {
            // Nonzero only when c6 is, which needs a transom whose FnT is below 5.
            return 0.5 * _rho * Math.Pow(velocity, 2.0) * _transomArea * c6(velocity);
        }

        /// <summary>
        /// This is the Holtrop Correlation Allowance Coefficient
        /// </summary>
        /// <param name="lwl"></param>
        /// <param name="bwl"></param>
        /// <param name="tfwd"></param>
        /// <param name="taft"></param>
        /// <param name="cb"></param>
        /// <param name="abt"></param>
        /// <param name="zb"></param>
        /// <returns></returns>
        public static double ComputeHoltropCa(double lwl, double bwl, double tfwd, double taft, double cb, double abt, double zb)
        {
            // Same correlation formula as EstimateCorrelationAllowance, but built from arguments:
            // the mean draft comes from tfwd and taft, and c3 is floored at 0.
            var c3 = Math.Max(0, 0.56 * Math.Pow(abt, 1.5) / (bwl * 0.5 * (tfwd + taft) * (0.31 * Math.Sqrt(abt) + tfwd - zb)));
            var c2 = Math.Exp(-1.89 * Math.Sqrt(c3));

            double c4 = 0;
            var value = tfwd / lwl;
            if (value <= 0.04)
                c4 = value;
            else if (value > 0.04)
                c4 = 0.04;
            // Example: lwl = 100 gives 0.006·200^−0.16 − 0.00205 ≈ 0.00052, which is the whole
            // result when tfwd/lwl ≥ 0.04, because c4 is then 0.04.
            return 0.006 * (Math.Pow(lwl + 100.0, -0.16)) - 0.00205 + (0.003 * Math.Sqrt(lwl / 7.5) * Math.Pow(cb, 4.0) * c2 * (0.04 - c4));
        }

        /// <summary>
        /// ITTC 1978 Reference
        /// </summary>
        /// <param name="lwl"></param>
        /// <param name="ks"></param>
        /// <returns></returns>
        public static double ComputeITTC78Ca(double lwl, double ks = 0.00015)
        {
            // Example: lwl = 100 and the default ks give (1.5e−6)^(1/3) ≈ 0.01145, so
            // 0.105·0.01145 − 0.00064 ≈ 0.00056.
            return (0.105 * Math.Pow(ks / lwl, 1.0 / 3.0)) - 0.00064;
        }


        /// <summary>
        /// Section 12.3, Eqn 23 Calculation of model-ship correlation allowance
        /// </summary>
        /// <returns></returns>
        public double EstimateCorrelationAllowance()
        {
            // Uses the instance fields and BlockCoefficient from the mean draft, giving the same
            // value as ComputeHoltropCa for the same inputs whenever c3 is not negative.
            return 0.006 * (Math.Pow(_waterlineLength + 100.0, -0.16)) - 0.00205 + (0.003 * Math.Sqrt(_waterlineLength / 7.5) * Math.Pow(BlockCoefficient(), 4.0) * c2() * (0.04 - c4()));
        }

        public double CorrelationAllowance()
        {
            // A correlation allowance passed to the constructor takes precedence over the
            // estimate, both here and in the viscous coefficient.
            return _ca ?? EstimateCorrelationAllowance();
        }

        public double CorrelationResistance(double velocity)
        {
            return 0.5 * _rho * Math.Pow(velocity, 2.0) * WetArea * CorrelationAllowance();
        }

        public double TotalResistance(double velocity)
        {
            double r_f = FrictionalResistance(velocity);
            double r_APP = AppendageResistance(velocity);
            double r_W = WaveResistance(velocity);
            double r_B = BulbResistance(velocity);
            double r_TR = TransomResistance(velocity);
            double r_A = CorrelationResistance(velocity);
            // Sum of the six components, each recomputed from the current fields; none is cached,
            // so changing a property between calls changes the next total.
            double r_t = r_f + r_APP + r_W + r_B + r_TR + r_A;
            return r_t;
        }

        public double ViscousResistanceCoefficient(double velocity)
        {
            // (1 + k1)·CF + CA, shared by all three wake fraction estimates; the single-screw
            // estimate calls it twice.
            return (1 + FormFactor()) * FrictionalCoefficient(velocity) + CorrelationAllowance();
        }

        /// <summary>
        /// Section 12.5, Eq 33 Calculation of wake fraction for a single screw ship
        /// </summary>
        /// <returns></returns>
        public double WakeFractionSingleScrew(double velocity)
        {
            // Needs PropellerDiameter through c9 and c11; term1 scales with L/TA and with the
            // viscous coefficient.
            double term1 = c9() * c20() * ViscousResistanceCoefficient(velocity) * _waterlineLength / DraftAft * (0.050776 + 0.93405 * c11() * ViscousResistanceCoefficient(velocity) / (1 - cp1()));
            double term2 = 0.27915 * c20() * Math.Sqrt(_beam / (_waterlineLength * (1 - cp1())));
            double term3 = c19() * c20();
            return term1 + term2 + term3;
        }

        /// <summary>
        /// Section 12.5, Eq. 37 Calculation of wake fraction for an open stern vessel
        /// </summary>
        /// <returns></returns>
        public double WakeFractionOpenStern(double velocity)
        {
            // Depends only on the block coefficient and the viscous coefficient, with no propeller
            // data.
            return (0.3 * BlockCoefficient()) + 10.0 * ViscousResistanceCoefficient(velocity) * BlockCoefficient() - 0.1;
        }

        /// <summary>
        /// Section 12.5, Eq. 34 Calculation of wake fraction for a Twin Screw vessel
        /// </summary>
        /// <returns></returns>
        public double WakeFractionTwinScrew(double velocity)
        {
            // With PropellerDiameter left at 0, the last term drops out.
            return (0.3095 * BlockCoefficient()) + 10.0 * ViscousResistanceCoefficient(velocity) * BlockCoefficient() - 0.23 * _propellerDiameter / Math.Sqrt(_beam * DraftAverage());
        }

        /// <summary>
        /// Section 12.5, Eq. 36 Calculation of thrust deduction factor for a single screw vessel
        /// </summary>
        /// <returns></returns>
        public double ThrustDeductionSingleScrew()
        {
            // The stern coefficient adds 0.0015 per unit, so 10 adds 0.015; PropellerDiameter must
            // be nonzero.
            return 0.25014 * Math.Pow(_beam / _waterlineLength, 0.28956) * Math.Pow(Math.Sqrt(_beam * DraftAverage()) / _propellerDiameter, 0.2624) / Math.Pow(1.0 - _prismaticCoefficient + 0.0225 * LcbRefereceMidships(), 0.01762) + 0.0015 * _sternShapeCoef;
        }

        /// <summary>
        /// Section 12.5, Eq. 38 Calculation of thrust deduction factor for an open stern vessel
        /// </summary>
        /// <returns></returns>
        public double ThrustDeductionOpenStern()
        {
            return 0.1;
        }

        /// <summary>
        /// Section 12.5, Eq. 35 Calculation of thrust deduction factor for a twin screw vessel
        /// </summary>
        /// <returns></returns>
        public double ThrustDeductionTwinScrew()
        {
            // With PropellerDiameter left at 0, this reduces to 0.325·CB.
            return 0.325 * BlockCoefficient() - 0.1885 * _propellerDiameter / Math.Sqrt(_beam * DraftAverage());
        }

        /// <summary>
        ///  Section 12.5, Eq. 39 Calculation of relative rotative efficiency for a single screw vessel
        /// </summary>
        /// <returns></returns>
        public double EtaRelativeRotativeSingleScrew()
        {
            // A blade area ratio left at 0 simply removes the middle term.
            return 0.9922 - 0.05908 * _expandedBladeAreaRatio + 0.07424 * (PrismaticCoefficient - 0.0225 * LcbRefereceMidships());
        }

        /// <summary>
        /// Section 12.5, Eq. 41 Calculation of relative rotative efficiency for an open stern vessel
        /// </summary>
        /// <returns></returns>
        public double EtaRelativeRotativeOpenStern()
        {
            return 0.98;
        }

        /// <summary>
        /// Section 12.5, Eq. 40 Calculation of relative rotative efficiency for a twin screw vessel
        /// </summary>
        /// <returns></returns>
        public double EtaRelativeRotativeTwinScrew()
        {
            // Needs both PropellerPitch and PropellerDiameter; a larger pitch-to-diameter ratio
            // lowers the result.
            return 0.9737 + 0.111 * (PrismaticCoefficient - 0.0225 * LcbRefereceMidships()) - 0.06325 * _propellerPitch / _propellerDiameter;
        }


        /// <summary>
        /// Speed to length ratio
        /// </summary>
        /// <param name="velocity"></param>
        /// <returns></returns>
        public double SpeedLengthRatio(double velocity)
        {
            // Divides by √L without g, so unlike FroudeNumber the ratio depends on the units of
            // speed and length.
            return velocity / Math.Sqrt(_waterlineLength);
        }

        public double ReynoldsNumber(double velocity)
        {
            // Uses the default kinematic viscosity or the one passed to the constructor.
            return (velocity * _waterlineLength) / _kinematicViscosity;
        }

        public double FroudeNumber(double velocity)
        {
            // Every speed-dependent branch of the wave resistance is chosen from this value.
            return velocity / Math.Sqrt(_gravity * _waterlineLength);
        }

        /// <summary>
        /// Inverts the relationship to determine the velocity from the Froude Number
        /// </summary>
        /// <param name="froudeNumber"></param>
        /// <returns></returns>
        public double Velocity(double froudeNumber)
        {
            // Used by WaveResistanceI to find the speeds at Fn 0.4 and 0.55.
            return froudeNumber * Math.Sqrt(_gravity * _waterlineLength);
        }

        public double FroudeNumberBulbImmersion(double velocity)
        {
            // From section 12.4, Eqn 15, Calc. Wave Resistance
            // This is the Froude Number based upon the immersion of the bulb
            return velocity / Math.Sqrt(_gravity * (_draftForward - _heightBulbCenter - 0.25 * Math.Sqrt(_transverseBulbArea)) + 0.15 * Math.Pow(velocity, 2.0));
        }

        public double FroudeNumberTransomImmersion(double velocity)
        {
            // From section 12.4, Eqn 14, Calculation of wave resistance
            return velocity / Math.Sqrt((2.0 * _gravity * (_transomArea) / (_beam + _beam * _waterplaneCoefficient)));
        }

        /// <summary>
        /// Block coefficient:
        ///  C_B = \nabla/(L_{WL}*T_{MEAN}*B)
        /// </summary>
        /// <returns></returns>
        public double BlockCoefficient()
        {
            return _displacedVolume / (_waterlineLength * DraftAverage() * _beam);
        }

        /// <summary>
        /// Section 12.2 eqn (2) Refined estimate of the wetted surface area for the general hull form
        /// </summary>
        /// <returns></returns>
        public double EstimateWettedSurfaceArea()
        {
            // A hull term from length, mean draft, beam, CM, CB and CWP, plus 2.38·ABT/CB for the
            // bulb; CB comes from BlockCoefficient and so from the mean draft.
            return (_waterlineLength * (2.0 * DraftAverage() + _beam) * Math.Sqrt(_midshipCoefficient) *  
                (0.453 + 0.4425 * BlockCoefficient() - 0.2862 * _midshipCoefficient -
                 0.003467 * _beam / DraftAverage() + 0.3696 * _waterplaneCoefficient)) +
                 2.38 * _transverseBulbArea / BlockCoefficient();
        }

        /// <summary>
        /// Recomputed on each access when no override was given.
        /// </summary>
        public double WetArea => _wetArea ?? EstimateWettedSurfaceArea();

        /// <summary>
        /// Section 12.6.1. This is the half entrance angle in degrees.
        /// </summary>  
        public double EstimateHalfAngleEntrance()
        {
            // For positive bases the exponent is negative, so the result lies above 1 and at most
            // 90 degrees; it depends on LengthRun and the LCB offset, so LCB must be set first.
            return 1 + 89 * Math.Exp(-Math.Pow(_waterlineLength / _beam, 0.80856)
                                     * Math.Pow(1 - _waterplaneCoefficient, 0.30484)
                                     * Math.Pow(1 - _prismaticCoefficient - 0.0225 * LcbRefereceMidships(), 0.6367)
                                     * Math.Pow(LengthRun() / _beam, 0.34574)
                                     * Math.Pow(100 * _displacedVolume / Math.Pow(_waterlineLength, 3.0), 0.16302));
        }
        #endregion


        public double HalfAngleEntrance()
        {
            // An override passed as halfEntrance is returned unchanged, without the range that the
            // estimate keeps.
            return _ie ?? EstimateHalfAngleEntrance();
        }

    }
}
