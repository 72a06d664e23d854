using System;
using Pritatia.Stability;
using Pritatia.Utilities;

namespace Pritatia
{
    /// <summary>
    /// A heeling arm: a named lever, in length units, that heels the vessel. Its value upright
    /// falls off with heel as cos^Constant (Constant 0 keeps it constant). Inputs are kept as the
    /// user typed them, in the current display units, and converted to SI when the arm is
    /// evaluated.
    /// </summary>
    public abstract class heeling_arm
    {
        protected heeling_arm()
        {
            Name = string.Empty;
        }

        public string Name { get; set; }

        /// <summary>The kind of heeling arm.</summary>
        public HaType Ht { get; set; }

        /// <summary>Cosine exponent of the distribution over heel; 0 for a constant arm.</summary>
        public double Constant { get; set; }

        /// <summary>The arm upright, in metres, for a displacement weight in newtons.</summary>
        public abstract double UprightArm(double displacementWeight);

        /// <summary>The arm, in metres, at a heel angle in degrees for a displacement weight in newtons.</summary>
        public virtual double Arm(double heelAngle, double displacementWeight)
        {
            double cos = Math.Abs(Math.Cos(heelAngle * Math.PI / 180.0));
            return UprightArm(displacementWeight) * (Constant == 0.0 ? 1.0 : Math.Pow(cos, Constant));
        }

        /// <summary>A display-unit value of a dimension in SI.</summary>
        protected static double Si(string dimension, double value)
        {
            try
            {
                return OrcaManager.GetInstance().GetCurrentUnits().FromDisplay(dimension, value);
            }
            catch
            {
                return value;
            }
        }

        /// <summary>Wind pressure in N/m^2 for a wind speed in m/s (0.004 lb/ft^2 per knot squared).</summary>
        protected static double WindPressure(double speed)
        {
            return 0.7238 * speed * speed;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>A heeling arm given by its maximum value.</summary>
    public class max_value : heeling_arm
    {
        /// <summary>Maximum arm, display length units.</summary>
        public double Value { get; set; }

        public override double UprightArm(double displacementWeight)
        {
            return Si("length", Value);
        }
    }

    /// <summary>A heeling arm given point by point: heel angle (degrees) to arm (display length units).</summary>
    public class custom_mode : heeling_arm
    {
        public custom_mode()
        {
            Defined = new System.Collections.Generic.Dictionary<double, double>();
        }

        public System.Collections.Generic.Dictionary<double, double> Defined { get; set; }

        public override double UprightArm(double displacementWeight)
        {
            return Arm(0.0, displacementWeight);
        }

        /// <summary>Linear interpolation in the defined points, held flat past the ends.</summary>
        public override double Arm(double heelAngle, double displacementWeight)
        {
            if (Defined == null || Defined.Count == 0)
                return 0.0;
            System.Collections.Generic.List<double> angles = new System.Collections.Generic.List<double>(Defined.Keys);
            angles.Sort();
            double a = Math.Abs(heelAngle);
            if (a <= angles[0])
                return Si("length", Defined[angles[0]]);
            for (int i = 1; i < angles.Count; i++)
            {
                if (a <= angles[i])
                {
                    double t = (a - angles[i - 1]) / (angles[i] - angles[i - 1]);
                    return Si("length", Defined[angles[i - 1]] + t * (Defined[angles[i]] - Defined[angles[i - 1]]));
                }
            }
            return Si("length", Defined[angles[angles.Count - 1]]);
        }
    }

    /// <summary>Beam wind on the lateral area above the waterline.</summary>
    public class wind : heeling_arm
    {
        /// <summary>Lateral projected area, display area units.</summary>
        public double Area { get; set; }

        /// <summary>Lever from the centre of lateral resistance to the centre of wind pressure, display length units.</summary>
        public double LLever { get; set; }

        /// <summary>Wind speed, display speed units.</summary>
        public double Speed { get; set; }

        public override double UprightArm(double displacementWeight)
        {
            if (displacementWeight <= 0.0)
                return 0.0;
            return WindPressure(Si("speed", Speed)) * Si("area", Area) * Si("length", LLever) / displacementWeight;
        }
    }

    /// <summary>Beam wind with ice on deck: the ice adds weight and raises the centre of gravity.</summary>
    public class wind_and_icing : heeling_arm
    {
        public double Area { get; set; }

        public double LLever { get; set; }

        public double Speed { get; set; }

        /// <summary>Weight of the ice, display weight units.</summary>
        public double Weight { get; set; }

        /// <summary>Height of the ice's centre above the centre of gravity, display length units.</summary>
        public double CenterZ { get; set; }

        /// <summary>Longitudinal location of the ice, display length units.</summary>
        public double LongLoc { get; set; }

        public override double UprightArm(double displacementWeight)
        {
            double total = displacementWeight + Si("weight", Weight);
            if (total <= 0.0)
                return 0.0;
            return WindPressure(Si("speed", Speed)) * Si("area", Area) * Si("length", LLever) / total;
        }

        /// <summary>The wind arm plus the loss of righting arm from the raised centre of gravity.</summary>
        public override double Arm(double heelAngle, double displacementWeight)
        {
            double ice = Si("weight", Weight);
            double total = displacementWeight + ice;
            double rise = total > 0.0 ? ice * Si("length", CenterZ) / total : 0.0;
            return base.Arm(heelAngle, displacementWeight) + rise * Math.Abs(Math.Sin(heelAngle * Math.PI / 180.0));
        }
    }

    /// <summary>A weight lifted over the side.</summary>
    public class heavy_lifting : heeling_arm
    {
        /// <summary>Height of the boom head above the centre of gravity, display length units.</summary>
        public double Height { get; set; }

        /// <summary>Transverse reach of the boom head from the centreplane, display length units.</summary>
        public double Offset { get; set; }

        public double Weight { get; set; }

        public double LongLoc { get; set; }

        public override double UprightArm(double displacementWeight)
        {
            if (displacementWeight <= 0.0)
                return 0.0;
            return Si("weight", Weight) * Si("length", Offset) / displacementWeight;
        }

        /// <summary>The offset arm plus the loss of righting arm from the weight hanging at the boom head.</summary>
        public override double Arm(double heelAngle, double displacementWeight)
        {
            double rise = displacementWeight > 0.0 ? Si("weight", Weight) * Si("length", Height) / displacementWeight : 0.0;
            return base.Arm(heelAngle, displacementWeight) + rise * Math.Abs(Math.Sin(heelAngle * Math.PI / 180.0));
        }
    }

    /// <summary>Towline pull abeam: 2 N (SHP D)^(2/3) s h / (38 displacement), in hp, ft and long tons.</summary>
    public class towline_pulling : heeling_arm
    {
        public int PropCount { get; set; }

        /// <summary>Propeller diameter, display length units.</summary>
        public double PropDiameter { get; set; }

        /// <summary>Shaft power per shaft, display power units.</summary>
        public int ShaftPower { get; set; }

        /// <summary>Height of the towline above the propeller shaft, display length units.</summary>
        public double LLever { get; set; }

        /// <summary>Fraction of the propeller slipstream deflected by the rudder.</summary>
        public double SFraction { get; set; }

        public override double UprightArm(double displacementWeight)
        {
            if (displacementWeight <= 0.0)
                return 0.0;
            double shp = Si("power", ShaftPower) / 745.7;
            double diameterFt = Si("length", PropDiameter) / 0.3048;
            double leverFt = Si("length", LLever) / 0.3048;
            double displacementLT = displacementWeight / 9964.02;
            double armFt = 2.0 * PropCount * Math.Pow(shp * diameterFt, 2.0 / 3.0) * SFraction * leverFt / (38.0 * displacementLT);
            return armFt * 0.3048;
        }
    }

    /// <summary>Passengers crowded to one side.</summary>
    public class deck_crowding : heeling_arm
    {
        /// <summary>Transverse lever of the crowd from the centreplane, display length units.</summary>
        public double LLever { get; set; }

        /// <summary>Weight of the crowd, display weight units.</summary>
        public double Weight { get; set; }

        public override double UprightArm(double displacementWeight)
        {
            if (displacementWeight <= 0.0)
                return 0.0;
            return Si("weight", Weight) * Si("length", LLever) / displacementWeight;
        }
    }

    /// <summary>Centrifugal heel in a high-speed turn: V^2 a / (g R).</summary>
    public class high_speed_turn : heeling_arm
    {
        /// <summary>Height of the centre of gravity above half the draft, display length units.</summary>
        public double LLever { get; set; }

        public double Speed { get; set; }

        /// <summary>Turning radius, display length units.</summary>
        public double Radius { get; set; }

        public override double UprightArm(double displacementWeight)
        {
            double radius = Si("length", Radius);
            if (radius <= 0.0)
                return 0.0;
            double speed = Si("speed", Speed);
            return speed * speed * Si("length", LLever) / (9.80665 * radius);
        }
    }
}
