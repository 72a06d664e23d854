using System.Globalization;
using Pritatia.Utilities;

namespace Pritatia.Stability
{
    /// <summary>
    /// A value of a limit as typed (a number, a named angle or an expression) with what it
    /// measures, so its units can be told.
    /// </summary>
    public class IntervalValue
    {
        public IntervalValue(string text, bool isAngle, LimitType limitType)
        {
            Text = text ?? string.Empty;
            IsAngle = isAngle;
            LimitType = limitType;
        }

        public string Text { get; private set; }

        /// <summary>True for an angle, false for a requirement of the limit type.</summary>
        public bool IsAngle { get; private set; }

        public LimitType LimitType { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// One limit of a criterion as the evaluation reads it: its angles and requirement with the
    /// units they were defined in.
    /// </summary>
    public class OutputInterval
    {
        public OutputInterval(Limit limit)
        {
            Limit = limit;
        }

        public Limit Limit { get; private set; }

        public IntervalValue Angle1()
        {
            return new IntervalValue(Limit.LmtAngle1, true, Limit.LmtType);
        }

        public IntervalValue Angle2()
        {
            return new IntervalValue(Limit.LmtAngle2, true, Limit.LmtType);
        }

        public string Requirement()
        {
            return Limit.LmtOperator + " " + Limit.LmtRequirement;
        }

        public IntervalValue RequirementValue()
        {
            return new IntervalValue(Limit.LmtRequirement, false, Limit.LmtType);
        }

        /// <summary>Angle unit the limit was defined in.</summary>
        public string Angle1Units()
        {
            return Limit.LmtAngleUnit ?? string.Empty;
        }

        /// <summary>Requirement unit pattern the limit was defined in.</summary>
        public string RequirementUnits()
        {
            return Limit.LmtPattern ?? string.Empty;
        }

        /// <summary>The current units of what a value measures.</summary>
        public static string UnitsOf(IntervalValue value)
        {
            if (value == null)
                return string.Empty;
            if (value.IsAngle)
            {
                try
                {
                    return OrcaManager.GetInstance().GetCurrentUnits().AbbreviatedName("plane angle");
                }
                catch
                {
                    return "deg";
                }
            }
            return Limit.GetPattern(value.LimitType);
        }

        public override string ToString()
        {
            return Limit.ToString();
        }
    }
}
