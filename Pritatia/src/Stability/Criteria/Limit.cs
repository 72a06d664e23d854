using System;
using System.Globalization;
using Pritatia.Stability;
using Pritatia.Utilities;

namespace Pritatia
{
    /// <summary>
    /// One requirement of a stability criterion, kept as the user typed it: what is checked
    /// (LmtType), how the angles are read (LmtModifier), the angles, the comparison operator and
    /// the required value. LmtAngleUnit and LmtPattern record the units in force when the limit
    /// was defined, so a later change of units can be spotted.
    /// </summary>
    public class Limit
    {
        public Limit()
        {
            LmtType = LimitType.GZ;
            LmtModifier = LimitMod.At;
            LmtAngle1 = string.Empty;
            LmtAngle2 = string.Empty;
            LmtAngleUnit = string.Empty;
            LmtOperator = string.Empty;
            LmtRequirement = string.Empty;
            LmtPattern = string.Empty;
        }

        /// <summary>Copies another limit.</summary>
        public Limit(Limit other)
        {
            LmtType = other.LmtType;
            LmtModifier = other.LmtModifier;
            LmtAngle1 = other.LmtAngle1;
            LmtAngle2 = other.LmtAngle2;
            LmtAngleUnit = other.LmtAngleUnit;
            LmtOperator = other.LmtOperator;
            LmtRequirement = other.LmtRequirement;
            LmtPattern = other.LmtPattern;
        }

        public LimitType LmtType { get; set; }

        public LimitMod LmtModifier { get; set; }

        /// <summary>First angle: a number, a <see cref="LimitAngle"/> name or an expression.</summary>
        public string LmtAngle1 { get; set; }

        /// <summary>Second angle; empty when the modifier is At.</summary>
        public string LmtAngle2 { get; set; }

        /// <summary>Angle unit symbol in force when the limit was defined.</summary>
        public string LmtAngleUnit { get; set; }

        /// <summary>Comparison operator, such as "&gt;=" or "&lt;".</summary>
        public string LmtOperator { get; set; }

        /// <summary>Required value: a number, a <see cref="LimitAngle"/> name or an expression.</summary>
        public string LmtRequirement { get; set; }

        /// <summary>Unit pattern of the requirement in force when the limit was defined.</summary>
        public string LmtPattern { get; set; }

        /// <summary>
        /// The unit pattern of a limit type's requirement in the current units: the document's
        /// length unit for lengths, "length-angle" for areas under the righting-arm curve, the
        /// angle or moment symbol otherwise.
        /// </summary>
        public static string GetPattern(LimitType limitType)
        {
            string length = LengthUnitName();
            string angle = UnitLabel("plane angle", "deg");
            switch (limitType)
            {
                case LimitType.GZ:
                case LimitType.ResGZ:
                case LimitType.GM:
                case LimitType.FloodHt:
                case LimitType.Freeboard:
                    return length;
                case LimitType.Area:
                case LimitType.ResArea:
                    return length + "-" + angle;
                case LimitType.Angle:
                    return angle;
                case LimitType.RightingMom:
                    return UnitLabel("moment", "N-m");
                default:
                    return string.Empty;
            }
        }

        private static string LengthUnitName()
        {
            try
            {
                return RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().UnitSystem().ToString();
            }
            catch
            {
                return RMA.OpenNURBS.IOn.unit_system.meters.ToString();
            }
        }

        private static string UnitLabel(string quantity, string fallback)
        {
            try
            {
                string label = OrcaManager.GetInstance().GetCurrentUnits().AbbreviatedName(quantity);
                return string.IsNullOrEmpty(label) ? fallback : label;
            }
            catch
            {
                return fallback;
            }
        }

        public override bool Equals(object obj)
        {
            Limit other = obj as Limit;
            if (other == null)
                return false;
            return LmtType == other.LmtType && LmtModifier == other.LmtModifier &&
                   LmtAngle1 == other.LmtAngle1 && (LmtAngle2 ?? "") == (other.LmtAngle2 ?? "") &&
                   LmtOperator == other.LmtOperator && LmtRequirement == other.LmtRequirement;
        }

        public override int GetHashCode()
        {
            return (LmtType.GetHashCode() * 397) ^ (LmtAngle1 ?? "").GetHashCode() ^ (LmtRequirement ?? "").GetHashCode();
        }

        /// <summary>Reads like the criterion text, e.g. "GZ Between 30 and 40 &gt;= 0.2 (meters)".</summary>
        public override string ToString()
        {
            string angles;
            switch (LmtModifier)
            {
                case LimitMod.At:
                    angles = "At " + LmtAngle1;
                    break;
                case LimitMod.From:
                    angles = "From " + LmtAngle1 + " to " + LmtAngle2;
                    break;
                default:
                    angles = LmtModifier + " " + LmtAngle1 + (string.IsNullOrEmpty(LmtAngle2) ? "" : " and " + LmtAngle2);
                    break;
            }
            string text = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", LmtType, angles, LmtOperator, LmtRequirement);
            if (!string.IsNullOrEmpty(LmtPattern))
                text += " (" + LmtPattern + ")";
            return text;
        }
    }
}
