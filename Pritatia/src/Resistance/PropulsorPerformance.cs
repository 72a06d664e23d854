using System;
using System.Collections.Generic;

namespace Pritatia.Resistance
{
    /// <summary>
    /// Open-water performance of a propulsor: thrust and torque coefficients (KT, KQ) against
    /// advance ratio J, interpolated linearly.
    /// </summary>
    public class PropulsorPerformance
    {
        private readonly List<double[]> points = new List<double[]>();

        /// <summary>The points (J, KT, KQ) in ascending J.</summary>
        public IList<double[]> Points { get { return points.AsReadOnly(); } }

        /// <summary>True with at least two points.</summary>
        public bool IsValid { get { return points.Count >= 2; } }

        public void Add(double j, double kt, double kq)
        {
            points.Add(new[] { j, kt, kq });
            points.Sort((a, b) => a[0].CompareTo(b[0]));
        }

        /// <summary>KT and KQ at an advance ratio (end values outside the range).</summary>
        public Tuple<double, double> At(double j)
        {
            if (points.Count == 0)
                return Tuple.Create(0.0, 0.0);
            if (j <= points[0][0])
                return Tuple.Create(points[0][1], points[0][2]);
            for (int i = 1; i < points.Count; i++)
            {
                if (j <= points[i][0])
                {
                    double t = (j - points[i - 1][0]) / (points[i][0] - points[i - 1][0]);
                    return Tuple.Create(points[i - 1][1] + t * (points[i][1] - points[i - 1][1]),
                        points[i - 1][2] + t * (points[i][2] - points[i - 1][2]));
                }
            }
            double[] last = points[points.Count - 1];
            return Tuple.Create(last[1], last[2]);
        }
    }
}
