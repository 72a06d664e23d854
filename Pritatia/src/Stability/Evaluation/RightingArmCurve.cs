using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using RMA.OpenNURBS;

namespace Pritatia.Stability
{
    /// <summary>
    /// The righting-arm curve of one load condition (heel in degrees, arms in metres) with the
    /// upright hydrostatics, the downflooding points and the deck edges, and the quantities the
    /// criteria are checked on: arms and areas (plain or less a heeling arm), the named angles
    /// (maximum arm, flooding, vanishing, equilibrium, second intercept), flooding heights and
    /// freeboards.
    /// </summary>
    public class RightingArmCurve
    {
        private readonly List<Hydrostatics> heeled = new List<Hydrostatics>();
        private readonly List<IPoint3d> floodPoints = new List<IPoint3d>();
        private readonly OnCurveArray deckEdges;

        public RightingArmCurve(IStabilityResult result, IEnumerable<IPointOfInterest> pointsOfInterest, OnCurveArray deckEdges)
        {
            this.deckEdges = deckEdges;
            foreach (IHydrostatics h in result.Results)
            {
                Hydrostatics hydrostatics = h as Hydrostatics;
                if (hydrostatics == null)
                    continue;
                if (hydrostatics.ResultType == StabilityResultType.RightingArm)
                    heeled.Add(hydrostatics);
                else if (Upright == null)
                    Upright = hydrostatics;
            }
            heeled.Sort((a, b) => a.List.CompareTo(b.List));
            if (pointsOfInterest != null)
            {
                foreach (IPointOfInterest poi in pointsOfInterest)
                {
                    if (poi != null && poi.Calculate && poi.IsDownflood && poi.BodyLocation != null)
                        floodPoints.Add(poi.BodyLocation);
                }
            }
            ConditionName = Upright != null ? Upright.ConditionName : (heeled.Count > 0 ? heeled[0].ConditionName : string.Empty);
        }

        public string ConditionName { get; private set; }

        /// <summary>The upright (or level-trim) hydrostatics, or null.</summary>
        public Hydrostatics Upright { get; private set; }

        /// <summary>The heeled results, by heel.</summary>
        public IList<Hydrostatics> Heeled
        {
            get { return heeled; }
        }

        /// <summary>Displacement weight in the display unit.</summary>
        public double Displacement
        {
            get { return Upright != null ? Upright.Displacement : (heeled.Count > 0 ? heeled[0].Displacement : 0.0); }
        }

        /// <summary>The heeling arm the next quantities are measured against, or null.</summary>
        public heeling_arm HeelingArm { get; set; }

        public bool HasDownfloodPoints
        {
            get { return floodPoints.Count > 0; }
        }

        public double MinAngle
        {
            get { return heeled.Count > 0 ? heeled[0].List : 0.0; }
        }

        public double MaxAngle
        {
            get { return heeled.Count > 0 ? heeled[heeled.Count - 1].List : 0.0; }
        }

        /// <summary>Righting arm at a heel (linear between computed heels), m.</summary>
        public double Gz(double angle)
        {
            if (heeled.Count == 0)
                return double.NaN;
            if (angle <= heeled[0].List)
                return heeled[0].TransverseRightingArm;
            for (int i = 1; i < heeled.Count; i++)
            {
                if (angle <= heeled[i].List)
                {
                    double t = (angle - heeled[i - 1].List) / (heeled[i].List - heeled[i - 1].List);
                    return heeled[i - 1].TransverseRightingArm + t * (heeled[i].TransverseRightingArm - heeled[i - 1].TransverseRightingArm);
                }
            }
            return heeled[heeled.Count - 1].TransverseRightingArm;
        }

        /// <summary>Heeling arm at a heel, m (0 without one).</summary>
        public double Ha(double angle)
        {
            return HeelingArm == null ? 0.0 : HeelingArm.Arm(angle, Displacement);
        }

        /// <summary>Righting arm less heeling arm, m.</summary>
        public double ResidualGz(double angle)
        {
            return Gz(angle) - Ha(angle);
        }

        /// <summary>Area under the (residual) righting arm between two heels, m times the angle unit (degrees or radians).</summary>
        public double Area(double from, double to, bool residual, bool radians)
        {
            if (double.IsNaN(from) || double.IsNaN(to))
                return double.NaN;
            int steps = Math.Max(10, (int)Math.Ceiling(Math.Abs(to - from) * 4.0));
            double h = (to - from) / steps;
            double sum = 0.0;
            for (int i = 0; i <= steps; i++)
            {
                double a = from + i * h;
                double y = residual ? ResidualGz(a) : Gz(a);
                sum += (i == 0 || i == steps) ? 0.5 * y : y;
            }
            double area = sum * h;
            return radians ? area * Math.PI / 180.0 : area;
        }

        /// <summary>Largest (residual) arm between two heels, and its heel.</summary>
        public double Max(double from, double to, bool residual, out double at)
        {
            double best = double.NegativeInfinity;
            at = double.NaN;
            foreach (double a in Samples(from, to))
            {
                double y = residual ? ResidualGz(a) : Gz(a);
                if (y > best)
                {
                    best = y;
                    at = a;
                }
            }
            return best;
        }

        /// <summary>Smallest (residual) arm between two heels.</summary>
        public double Min(double from, double to, bool residual)
        {
            double best = double.PositiveInfinity;
            foreach (double a in Samples(from, to))
                best = Math.Min(best, residual ? ResidualGz(a) : Gz(a));
            return best;
        }

        private IEnumerable<double> Samples(double from, double to)
        {
            if (double.IsNaN(from) || double.IsNaN(to))
                yield break;
            if (to < from)
            {
                double t = from;
                from = to;
                to = t;
            }
            int steps = Math.Max(1, (int)Math.Ceiling((to - from) * 4.0));
            for (int i = 0; i <= steps; i++)
                yield return from + (to - from) * i / steps;
        }

        /// <summary>Heel of the largest righting arm.</summary>
        public double MaxGzAngle()
        {
            double at;
            Max(MinAngle, MaxAngle, false, out at);
            return at;
        }

        /// <summary>First heel past the maximum where the righting arm falls to zero; the last heel computed when it stays positive.</summary>
        public double VanishingAngle()
        {
            double start = MaxGzAngle();
            if (double.IsNaN(start))
                return double.NaN;
            double crossing = FirstCrossing(start, MaxAngle, false, true);
            return double.IsNaN(crossing) ? MaxAngle : crossing;
        }

        /// <summary>First heel where the righting arm reaches the heeling arm.</summary>
        public double EquilibriumAngle()
        {
            if (ResidualGz(0.0) >= 0.0)
                return 0.0;
            return FirstCrossing(Math.Max(0.0, MinAngle), MaxAngle, true, false);
        }

        /// <summary>Second heel where the arms cross (the righting arm falls below the heeling arm again).</summary>
        public double SecondInterceptAngle()
        {
            double equilibrium = EquilibriumAngle();
            if (double.IsNaN(equilibrium))
                return double.NaN;
            double crossing = FirstCrossing(equilibrium + 0.25, MaxAngle, true, true);
            return double.IsNaN(crossing) ? MaxAngle : crossing;
        }

        /// <summary>First heel where a downflooding point reaches the water; NaN when none is immersed over the heels computed.</summary>
        public double FloodingAngle()
        {
            if (floodPoints.Count == 0 || heeled.Count == 0)
                return double.NaN;
            double previousAngle = double.NaN;
            double previousHeight = double.NaN;
            foreach (Hydrostatics h in heeled)
            {
                if (h.List < 0.0)
                    continue;
                double height = FloodHeight(h);
                if (height <= 0.0)
                {
                    if (double.IsNaN(previousAngle))
                        return h.List;
                    return previousAngle + (h.List - previousAngle) * previousHeight / (previousHeight - height);
                }
                previousAngle = h.List;
                previousHeight = height;
            }
            return double.NaN;
        }

        /// <summary>Lowest height of the downflooding points above the water at a heel, m.</summary>
        public double FloodHeightAt(double angle)
        {
            Hydrostatics h = Nearest(angle);
            return h == null ? double.NaN : FloodHeight(h);
        }

        /// <summary>Lowest height of the deck edges above the water at a heel, m.</summary>
        public double FreeboardAt(double angle)
        {
            Hydrostatics h = Nearest(angle);
            if (h == null || deckEdges == null || deckEdges.Count() == 0)
                return double.NaN;
            double lowest = double.PositiveInfinity;
            // The results' placements are in the product model's frame, x aft.
            foreach (OnCurve curve in deckEdges)
            {
                if (curve == null)
                    continue;
                OnInterval domain = curve.Domain();
                for (int i = 0; i <= 50; i++)
                {
                    On3dPoint p = curve.PointAt(domain.m_t0 + (domain.m_t1 - domain.m_t0) * i / 50.0);
                    lowest = Math.Min(lowest, h.Placement.TransformPoint(new Point3DVal(-p.x, p.y, p.z)).Z);
                }
            }
            return double.IsInfinity(lowest) ? double.NaN : lowest;
        }

        private double FloodHeight(Hydrostatics h)
        {
            double lowest = double.PositiveInfinity;
            foreach (IPoint3d p in floodPoints)
                lowest = Math.Min(lowest, h.Placement.TransformPoint(new Point3DVal(-p.X, p.Y, p.Z)).Z);
            return lowest;
        }

        private Hydrostatics Nearest(double angle)
        {
            Hydrostatics best = null;
            foreach (Hydrostatics h in heeled)
            {
                if (best == null || Math.Abs(h.List - angle) < Math.Abs(best.List - angle))
                    best = h;
            }
            if (best == null || (Upright != null && Math.Abs(angle) < Math.Abs(best.List - angle)))
                return Upright ?? best;
            return best;
        }

        /// <summary>First heel in the range where the (residual) arm changes sign, going down when downward is set.</summary>
        private double FirstCrossing(double from, double to, bool residual, bool downward)
        {
            double previous = double.NaN;
            double previousAngle = double.NaN;
            foreach (double a in Samples(from, to))
            {
                double y = residual ? ResidualGz(a) : Gz(a);
                if (!double.IsNaN(previous))
                {
                    bool crossed = downward ? (previous > 0.0 && y <= 0.0) : (previous < 0.0 && y >= 0.0);
                    if (crossed)
                        return previousAngle + (a - previousAngle) * previous / (previous - y);
                }
                previous = y;
                previousAngle = a;
            }
            return double.NaN;
        }
    }
}
