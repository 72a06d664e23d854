using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using Pritatia.Utilities;

namespace Pritatia.Stability
{
    /// <summary>
    /// Checks a criterion's limits on a righting-arm curve. Angles may be numbers (in the limit's
    /// angle unit), the names of <see cref="LimitAngle"/> (also "GZ0" for the vanishing angle
    /// and "Flood" for the flooding angle), upright hydrostatics property names, or arithmetic of
    /// these. At takes the value at the first angle; Between the largest arm (or the area) over
    /// the range; From the smallest arm over the range; Angle and GZ the extreme over the range.
    /// </summary>
    public class CriterionEvaluator : IEvaluator
    {
        private readonly List<OutputInterval> intervals = new List<OutputInterval>();

        public CriterionEvaluator(string description, IEnumerable<Limit> limits, heeling_arm heelingArm)
        {
            // A null description becomes empty. With null limits there are no intervals, and
            // Evaluate returns a result without limits.
            Description = description ?? string.Empty;
            HeelingArm = heelingArm;
            if (limits != null)
            {
                foreach (Limit limit in limits)
                    intervals.Add(new OutputInterval(limit));
            }
        }

        public string Description { get; private set; }

        public heeling_arm HeelingArm { get; private set; }

        public IList<OutputInterval> GetOutputIntervalList()
        {
            return intervals;
        }

        /// <summary>True when a limit needs the flooding angle or flooding heights.</summary>
        public bool NeedsDownfloodPoints()
        {
            foreach (OutputInterval interval in intervals)
            {
                Limit limit = interval.Limit;
                // Also true for any angle or requirement text that contains "Flood" in any case,
                // so "Flooding" counts too.
                if (limit.LmtType == LimitType.FloodHt || Mentions(limit, "Flood"))
                    return true;
            }
            return false;
        }

        /// <summary>True when a limit needs the deck edges.</summary>
        public bool NeedsDeckEdges()
        {
            foreach (OutputInterval interval in intervals)
            {
                if (interval.Limit.LmtType == LimitType.Freeboard)
                    return true;
            }
            return false;
        }

        private static bool Mentions(Limit limit, string word)
        {
            foreach (string text in new[] { limit.LmtAngle1, limit.LmtAngle2, limit.LmtRequirement })
            {
                if (text != null && text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }
            return false;
        }

        public StabilityCrit Evaluate(RightingArmCurve curve)
        {
            // The curve keeps this heeling arm after the call, and the residual values computed
            // below use it.
            curve.HeelingArm = HeelingArm;
            StabilityCrit crit = new StabilityCrit(curve.ConditionName, Description, HeelingArm == null ? string.Empty : HeelingArm.Name);
            foreach (OutputInterval interval in intervals)
                crit.GetLimits().Add(EvaluateLimit(interval.Limit, curve));
            return crit;
        }

        /// <summary>Evaluates one limit in SI units (metres, degrees).</summary>
        public static StabilityLimit EvaluateLimit(Limit limit, RightingArmCurve curve)
        {
            try
            {
                // Only "rad", in any case, means radians; any other unit, or none, is read as
                // degrees.
                bool radians = string.Equals(limit.LmtAngleUnit, "rad", StringComparison.OrdinalIgnoreCase);
                double a1 = Angle(limit.LmtAngle1, curve, radians);
                double a2 = string.IsNullOrEmpty(limit.LmtAngle2) ? double.NaN : Angle(limit.LmtAngle2, curve, radians);
                double required = Requirement(limit, curve, radians);
                // A range needs both a modifier other than At and a second angle; otherwise the
                // first angle alone is used.
                bool range = limit.LmtModifier != LimitMod.At && !double.IsNaN(a2);
                bool residual = limit.LmtType == LimitType.ResGZ || limit.LmtType == LimitType.ResArea;
                double attained;
                double at;
                switch (limit.LmtType)
                {
                    case LimitType.GZ:
                    case LimitType.ResGZ:
                        if (!range)
                            attained = residual ? curve.ResidualGz(a1) : curve.Gz(a1);
                        else if (limit.LmtModifier == LimitMod.From)
                            attained = curve.Min(a1, a2, residual);
                        else
                            attained = curve.Max(a1, a2, residual, out at);
                        break;
                    case LimitType.Area:
                    case LimitType.ResArea:
                        // With one angle the area runs from a1 to a1. For example, with the Angle
                        // modifier and Angle1 "30", it becomes 0 to 30.
                        if (double.IsNaN(a2))
                            a2 = a1;
                        if (limit.LmtModifier == LimitMod.Angle && string.IsNullOrEmpty(limit.LmtAngle2))
                        {
                            a2 = a1;
                            a1 = 0.0;
                        }
                        attained = curve.Area(a1, a2, residual, radians);
                        break;
                    case LimitType.Angle:
                        // a1 is already in degrees, so for a radian limit it goes back to radians
                        // to match the requirement. For example, "0.5" rad gives 28.65° here and
                        // then 0.5 again.
                        attained = radians ? a1 * Math.PI / 180.0 : a1;
                        break;
                    case LimitType.GM:
                        // Without upright hydrostatics the attained value is NaN, so the limit
                        // fails.
                        attained = curve.Upright == null ? double.NaN : curve.Upright.TransverseGM;
                        break;
                    case LimitType.FloodHt:
                        attained = range ? MinOver(a1, a2, curve.FloodHeightAt) : curve.FloodHeightAt(a1);
                        break;
                    case LimitType.Freeboard:
                        attained = range ? MinOver(a1, a2, curve.FreeboardAt) : curve.FreeboardAt(a1);
                        break;
                    case LimitType.RightingMom:
                        // The moment is the arm times curve.Displacement, so its unit follows the
                        // displacement.
                        attained = (range ? curve.Max(a1, a2, false, out at) : curve.Gz(a1)) * curve.Displacement;
                        break;
                    case LimitType.Max:
                        // Without a range the search starts at 0: Angle1 "40" gives the maximum
                        // over 0 to 40. With a range the angles may be given in either order.
                        attained = curve.Max(range ? Math.Min(a1, a2) : 0.0, range ? Math.Max(a1, a2) : a1, false, out at);
                        break;
                    case LimitType.Min:
                        attained = curve.Min(range ? Math.Min(a1, a2) : 0.0, range ? Math.Max(a1, a2) : a1, false);
                        break;
                    default:
                        attained = double.NaN;
                        break;
                }
                // A NaN on either side fails the limit whatever the operator, even for "!=".
                bool passed = !double.IsNaN(attained) && !double.IsNaN(required) && Compare(attained, limit.LmtOperator, required);
                return new StabilityLimit(limit, required, attained, passed, string.Empty);
            }
            catch (Exception ex)
            {
                // Any exception becomes a failed limit carrying its message, so one bad limit does
                // not stop the other limits.
                return new StabilityLimit(limit, double.NaN, double.NaN, false, ex.Message);
            }
        }

        private static double MinOver(double from, double to, Func<double, double> value)
        {
            double lowest = double.PositiveInfinity;
            // Takes 21 samples including both ends, so 0 to 40 is checked every 2 degrees. from
            // may be larger than to.
            for (int i = 0; i <= 20; i++)
                lowest = Math.Min(lowest, value(from + (to - from) * i / 20.0));
            return double.IsInfinity(lowest) ? double.NaN : lowest;
        }

        public static bool Compare(double attained, string op, double required)
        {
            // ">=" and "<=" accept a value 1e-9 past the requirement, while ">" and "<" have no
            // tolerance. For equality the tolerance grows with the requirement: 1000 allows 1e-6.
            const double tolerance = 1e-9;
            switch ((op ?? string.Empty).Trim())
            {
                case ">": return attained > required;
                case ">=": return attained >= required - tolerance;
                case "<": return attained < required;
                case "<=": return attained <= required + tolerance;
                case "=":
                case "==": return Math.Abs(attained - required) <= tolerance * Math.Max(1.0, Math.Abs(required));
                case "!=":
                case "<>": return Math.Abs(attained - required) > tolerance * Math.Max(1.0, Math.Abs(required));
                // An unknown or empty operator works as ">=".
                default: return attained >= required - tolerance;
            }
        }

        /// <summary>An angle text in degrees.</summary>
        private static double Angle(string text, RightingArmCurve curve, bool radians)
        {
            // Numbers in radians are scaled by 180/π, so "0.5" gives 28.648. Named angles are
            // already in degrees and are not scaled.
            return Evaluate(text, curve, radians ? 180.0 / Math.PI : 1.0, true);
        }

        /// <summary>The requirement in SI (metres, metre-degrees or metre-radians, degrees, newton-metres).</summary>
        private static double Requirement(Limit limit, RightingArmCurve curve, bool radians)
        {
            // The number stays in the limit's own unit; only the pattern below converts it.
            double value = Evaluate(limit.LmtRequirement, curve, 1.0, limit.LmtType == LimitType.Angle);
            switch (limit.LmtType)
            {
                case LimitType.GZ:
                case LimitType.ResGZ:
                case LimitType.GM:
                case LimitType.FloodHt:
                case LimitType.Freeboard:
                case LimitType.Max:
                case LimitType.Min:
                    return value * LengthToMeters(limit.LmtPattern);
                case LimitType.Area:
                case LimitType.ResArea:
                    // Only the length part is converted; the angle unit of the area is handled by
                    // curve.Area through the radians flag.
                    return value * LengthToMeters((limit.LmtPattern ?? string.Empty).Split('-')[0]);
                case LimitType.RightingMom:
                    return value * MomentToSI(limit.LmtPattern);
                default:
                    return value;
            }
        }

        /// <summary>
        /// An unknown or null unit name gives a factor of 1, so the value is taken as metres.
        /// </summary>
        private static double LengthToMeters(string unitSystem)
        {
            try
            {
                RMA.OpenNURBS.IOn.unit_system units = (RMA.OpenNURBS.IOn.unit_system)Enum.Parse(typeof(RMA.OpenNURBS.IOn.unit_system), unitSystem, true);
                return RMA.OpenNURBS.OnUtil.UnitScale(units, RMA.OpenNURBS.IOn.unit_system.meters);
            }
            catch (Exception)
            {
                return 1.0;
            }
        }

        private static double MomentToSI(string symbol)
        {
            try
            {
                UnitBasis unit = OrcaManager.GetInstance().GetCurrentUnits().FindUnit("moment", symbol);
                // An unknown symbol gives a factor of 1, so the value is taken as SI.
                return unit == null ? 1.0 : unit.ToSI;
            }
            catch (Exception)
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Evaluates a number, a named angle, an upright hydrostatics property or arithmetic of
        /// these; numbers are multiplied by numberScale, named angles are in degrees.
        /// </summary>
        private static double Evaluate(string text, RightingArmCurve curve, double numberScale, bool isAngle)
        {
            if (string.IsNullOrEmpty(text))
                return double.NaN;
            double number;
            // Numbers are read in FenleLio's current culture, not the invariant one.
            if (double.TryParse(text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out number))
                return number * numberScale;
            StringBuilder expression = new StringBuilder();
            StringBuilder token = new StringBuilder();
            // The appended space ends the last token.
            foreach (char c in text + " ")
            {
                // Each token is replaced by its value in parentheses, written with "R" so
                // DataTable can read it. For example, "MaxGZ-5" with MaxGZ at 32 becomes
                // "(32)-(5)".
                if ("+-*/()^ ".IndexOf(c) >= 0)
                {
                    if (token.Length > 0)
                    {
                        double value = Token(token.ToString(), curve, numberScale);
                        // One token that cannot be resolved makes the whole text NaN.
                        if (double.IsNaN(value))
                            return double.NaN;
                        expression.Append("(" + value.ToString("R", CultureInfo.InvariantCulture) + ")");
                        token.Length = 0;
                    }
                    if (c != ' ')
                        expression.Append(c);
                }
                else
                    token.Append(c);
            }
            object result = new DataTable().Compute(expression.ToString(), null);
            return Convert.ToDouble(result, CultureInfo.InvariantCulture);
        }

        private static double Token(string token, RightingArmCurve curve, double numberScale)
        {
            double number;
            if (double.TryParse(token, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out number))
                return number * numberScale;
            // Named angles match in any case and are in degrees.
            switch (token.ToLowerInvariant())
            {
                case "maxgz": return curve.MaxGzAngle();
                case "flooding":
                case "flood":
                    double flooding = curve.FloodingAngle();
                    // Without a flooding angle, the largest angle of the curve is used.
                    return double.IsNaN(flooding) ? curve.MaxAngle : flooding;
                case "vanishing":
                case "gz0": return curve.VanishingAngle();
                case "equilibrium": return curve.EquilibriumAngle();
                case "secondintercept": return curve.SecondInterceptAngle();
            }
            if (curve.Upright != null)
            {
                // The property name is case-sensitive, and only double properties count. Their
                // values are not scaled by numberScale.
                PropertyInfo property = typeof(Hydrostatics).GetProperty(token);
                if (property != null && property.PropertyType == typeof(double))
                    return (double)property.GetValue(curve.Upright, null);
            }
            return double.NaN;
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
