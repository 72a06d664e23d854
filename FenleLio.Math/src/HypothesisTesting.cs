/*
 * Runs two-sample hypothesis tests on means and variances and computes the matching Type II error
 * (beta). Samples are given either as mean, standard deviation and size, or as ISampledDataStats
 * objects that the overloads unpack. The classical tests build a t or F distribution from the
 * sample sizes and take the critical values for the chosen tail. They return true when the
 * statistic lies inside the acceptance region and false when the null hypothesis is rejected. The
 * Type II methods shift the acceptance bounds by an effect size and read the probability of still
 * accepting from the distribution's cumulative function.
 */
using System;
using System.Linq;

namespace FenleLio.Math
{
    public static class HypothesisTesting
    {
        /// <summary>
        /// Unpooled statistic, in which each variance is divided by its own sample size. With x1 =
        /// 10, x2 = 8, s1 = s2 = 2 and n1 = n2 = 4: (10 - 8) / sqrt(4/4 + 4/4) ≈ 1.414.
        /// </summary>
        public static double TValueStatistic(double x1, double x2, double s1, double s2, int n1, int n2)
        {
            double num = x1 - x2;
            double denom = System.Math.Sqrt(System.Math.Pow(s1, 2) / n1 + System.Math.Pow(s2, 2) / n2);
            return num / denom;
        }
        public static double TValueStatistic(ISampledDataStats set1, ISampledDataStats set2)
        {
            return TValueStatistic(set1.Mean, set2.Mean, set1.StandardDeviation, set2.StandardDeviation, set1.Count, set2.Count);
        }
        /// <summary>
        /// The sizes come before the standard deviations here, the reverse of TValueStatistic. The
        /// pooled deviation is scaled by sqrt(1/n1 + 1/n2), which is about 0.707 for n1 = n2 = 4.
        /// </summary>
        public static double PooledTStatistic(double x1, double x2, int n1, int n2, double s1, double s2)
        {
            double num = x1 - x2;
            double denom = StatisticsUtility.PooledStdDev(n1, n2, s1, s2) * System.Math.Sqrt(1.0 / n1 + 1.0 / n2);
            return num / denom;
        }
        public static bool TTestClassical(HypothesesType type, ISampledDataStats set1, ISampledDataStats set2, double alpha)
        {
            double t0, tCritical;
            return TTestClassical(type, set1, set2, alpha, out t0, out tCritical);
        }
        public static bool TTestClassical(HypothesesType type, ISampledDataStats set1, ISampledDataStats set2, double alpha, out double t0, out double tCritical)
        {
            return TTestClassical(type, set1.Mean, set2.Mean, set1.StandardDeviation, set2.StandardDeviation, set1.Count, set2.Count, alpha, out t0, out tCritical);
        }
        public static bool TTestClassical(HypothesesType type, double x1, double x2, double s1, double s2, int n1, int n2, double alpha)
        {
            double t0; double tCritical;
            return TTestClassical(type, x1, x2, s1, s2, n1, n2, alpha, out t0, out tCritical);
        }
        public static bool TTestClassical(HypothesesType type, double x1, double x2, double s1, double s2, int n1, int n2, double alpha, out double t0, out double tCritical)
        {
            // Uses the pooled statistic with n1 + n2 - 2 degrees of freedom, for example 20 for
            // samples of 10 and 12.
            t0 = PooledTStatistic(x1, x2, n1, n2, s1, s2);
            tDistribution tdist = new tDistribution(n1 + n2 - 2);

            tCritical = 0;
            switch (type)
            {
                case HypothesesType.TwoTailed:
                    tCritical = tdist.CriticalValueRightTwoSided(alpha);
                    // The test accepts only when t0 lies strictly between -tCritical and
                    // tCritical.
                    return (t0 > -tCritical && t0 < tCritical);
                case HypothesesType.LeftTailed:
                    // Both one-tailed cases use the positive right one-sided critical value and
                    // mirror it for the left tail. tCritical is reported as that positive value.
                    // For an unrecognized type it stays 0 and the method returns true.
                    tCritical = tdist.CriticalValueRightOneSided(alpha);
                    return -tCritical < t0;
                case HypothesesType.RightTailed:
                    tCritical = tdist.CriticalValueRightOneSided(alpha);
                    return t0 < tCritical;
                default:
                    return true;
            }
        }
        public static bool FTestClassical(HypothesesType type, ISampledDataStats set1, ISampledDataStats set2, double alpha)
        {
            double F0, FCritical;
            return FTestClassical(type, set1, set2, alpha, out F0, out FCritical);
        }
        public static bool FTestClassical(HypothesesType type, ISampledDataStats set1, ISampledDataStats set2, double alpha, out double F0, out double FCritical)
        {
            return FTestClassical(type, set1.Count, set2.Count, set1.Variance, set2.Variance, alpha, out F0, out FCritical);
        }
        public static bool FTestClassical(HypothesesType type, int n1, int n2, double S1, double S2, double alpha)
        {
            double F0, FCritical;
            return FTestClassical(type, n1, n2, S1, S2, alpha, out F0, out FCritical);
        }
        public static bool FTestClassical(HypothesesType type, int n1, int n2, double S1, double S2, double alpha, out double F0, out double FCritical)
        {
            // Each sample has its size minus one degrees of freedom. F0 puts the first sample's
            // variance on top; the overloads taking ISampledDataStats pass Variance, not the
            // standard deviation.
            FDistribution dist = new FDistribution(n1 - 1, n2 - 1);
            F0 = S1 / S2;

            FCritical = -1;
            switch (type)
            {
                case HypothesesType.TwoTailed:
                    FCritical = dist.CriticalValueRightTwoSided(alpha);
                    // Acceptance lies strictly between the left and right two-sided critical
                    // values, but only the right one is returned in FCritical. FCritical stays -1
                    // for an unrecognized type.
                    return F0 > dist.CriticalValueLeftTwoSided(alpha) && F0 < FCritical;
                case HypothesesType.LeftTailed:
                    FCritical = dist.CriticalValueLeftOneSided(alpha);
                    return F0 > FCritical;
                case HypothesesType.RightTailed:
                    FCritical = dist.CriticalValueRightOneSided(alpha);
                    return F0 < FCritical;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Makes the same decision as above, but the caller supplies the distribution instead of
        /// having it built from sample sizes.
        /// </summary>
        public static bool FTestClassical(HypothesesType type, double S1, double S2, double alpha, ICDFInverse fdist, out double F0, out double FCritical)
        {
            F0 = S1 / S2;

            FCritical = -1;
            switch (type)
            {
                case HypothesesType.TwoTailed:
                    FCritical = fdist.CriticalValueRightTwoSided(alpha);
                    return F0 > fdist.CriticalValueLeftTwoSided(alpha) && F0 < FCritical;
                case HypothesesType.LeftTailed:
                    FCritical = fdist.CriticalValueLeftOneSided(alpha);
                    return F0 > FCritical;
                case HypothesesType.RightTailed:
                    FCritical = fdist.CriticalValueRightOneSided(alpha);
                    return F0 < FCritical;
                default:
                    return true;
            }
        }

        public static double FTestTypeIIError(HypothesesType type, ISampledDataStats set1, ISampledDataStats set2, double alpha, double sdMargin)
        {
            // Converts each sample's size to degrees of freedom as Count - 1.
            return FTestTypeIIError(type, set1.Count - 1, set2.Count - 1, alpha, sdMargin);
        }
        public static double FTestTypeIIError(HypothesesType type, double alpha, double sdMargin, ICDFInverse fDist)
        {
            // The result stays 0 for an unrecognized type.
            double result = 0.0;

            switch (type)
            {
                case HypothesesType.TwoTailed:
                    // Alpha is split between the tails, 0.025 each for alpha = 0.05. Both bounds
                    // are lowered by sdMargin, and beta is the cumulative mass between them.
                    double a = fDist.CriticalValueRightOneSided(alpha * 0.5);
                    double b = fDist.CriticalValueLeftOneSided(alpha * 0.5);
                    double ea = fDist.EvaluateCumulative(a - sdMargin);
                    double eb = fDist.EvaluateCumulative(b - sdMargin);
                    // A NaN upper value makes the result NaN. A NaN lower value is treated as zero
                    // mass below the lower bound.
                    if (double.IsNaN(ea))
                        return double.NaN;
                    if (double.IsNaN(eb))
                        result = ea;
                    else
                        result = ea - eb;
                    break;
                case HypothesesType.LeftTailed:
                    double c = fDist.CriticalValueLeftOneSided(alpha);
                    result = 1.0 - fDist.EvaluateCumulative(c - sdMargin);
                    break;
                case HypothesesType.RightTailed:
                    double d = fDist.CriticalValueRightOneSided(alpha);
                    result = fDist.EvaluateCumulative(d - sdMargin);
                    break;
            }
            return result;
        }

        public static double FTestTypeIIError(HypothesesType type, int df1, int df2, double alpha, double sdMargin)
        {
            // Same computation as the ICDFInverse overload, using an F distribution with df1 and
            // df2.
            FDistribution fDist = new FDistribution(df1, df2);
            double result = 0.0;

            switch (type)
            {
                case HypothesesType.TwoTailed:
                    double a = fDist.CriticalValueRightOneSided(alpha * 0.5);
                    double b = fDist.CriticalValueLeftOneSided(alpha * 0.5);
                    double ea = fDist.EvaluateCumulative(a - sdMargin);
                    double eb = fDist.EvaluateCumulative(b - sdMargin);
                    if (double.IsNaN(ea))
                        return double.NaN;
                    if (double.IsNaN(eb))
                        result = ea;
                    else
                        result = ea - eb;
                    break;
                case HypothesesType.LeftTailed:
                    double c = fDist.CriticalValueLeftOneSided(alpha);
                    result = 1.0 - fDist.EvaluateCumulative(c - sdMargin);
                    break;
                case HypothesesType.RightTailed:
                    double d = fDist.CriticalValueRightOneSided(alpha);
                    result = fDist.EvaluateCumulative(d - sdMargin);
                    break;
            }
            return result;
        }

        public static double TTestTypeIIError(HypothesesType type, ISampledDataStats set1, ISampledDataStats set2, double alpha, double spShiftFactor)
        {
            return TTestTypeIIError(type, alpha, set1.Count, set2.Count, set1.StandardDeviation, set2.StandardDeviation, spShiftFactor);
        }
        public static double TTestTypeIIError(HypothesesType type, double alpha, int n1, int n2, double s1, double s2, double spShiftFactor)
        {
            // Turns a shift measured in pooled standard deviations into delta. For n1 = n2 = 8,
            // sqrt(1/8 + 1/8) = 0.5, so a factor of 1 gives delta = 2.
            double delta = spShiftFactor / System.Math.Sqrt(1.0 / n1 + 1.0 / n2);
            tDistribution tDist = new tDistribution(n1 + n2 - 2);
            double beta = 0.0;
            double t = 0.0;
            switch (type)
            {
                case HypothesesType.TwoTailed:
                    // Abs makes t the positive bound. Beta is the mass of the band [-t, t] after
                    // it is shifted by delta.
                    t = System.Math.Abs(tDist.CriticalValueLeftTwoSided(alpha));
                    double f2 = tDist.EvaluateCumulative(t - delta);
                    double f1 = tDist.EvaluateCumulative(-t - delta);
                    beta = f2 - f1;
                    break;
                case HypothesesType.LeftTailed:
                    t = System.Math.Abs(tDist.CriticalValueLeftOneSided(alpha));
                    beta = 1.0 - tDist.EvaluateCumulative(-t - delta);
                    break;
                case HypothesesType.RightTailed:
                    // Both one-tailed cases read t from the left one-sided critical value and take
                    // the mass on the accepting side of the shifted bound.
                    t = System.Math.Abs(tDist.CriticalValueLeftOneSided(alpha));
                    beta = tDist.EvaluateCumulative(t - delta);
                    break;
            }
            return beta;
        }

        public static double ZTestTypeIIError(HypothesesType type, double alpha, int n1, int n2, double s1, double s2, double xShift)
        {
            NormalDistribution normal = new NormalDistribution();
            // Delta is an absolute shift divided by the pooled deviation times sqrt(1/n1 + 1/n2);
            // probabilities come from a default-constructed NormalDistribution.
            double delta = (xShift) / (StatisticsUtility.PooledStdDev(n1, n2, s1, s2) * System.Math.Sqrt(1.0 / n1 + 1.0 / n2));
            double beta = 0.0;
            double t = 0.0;
            switch (type)
            {
                case HypothesesType.TwoTailed:
                    t = System.Math.Abs(normal.CriticalValueLeftTwoSided(alpha));
                    double f2 = normal.EvaluateCumulative(t - delta);
                    double f1 = normal.EvaluateCumulative(-t - delta);
                    beta = f2 - f1;
                    break;
                case HypothesesType.LeftTailed:
                    t = System.Math.Abs(normal.CriticalValueLeftOneSided(alpha));
                    beta = 1.0 - normal.EvaluateCumulative(-t - delta);
                    break;
                case HypothesesType.RightTailed:
                    t = System.Math.Abs(normal.CriticalValueLeftOneSided(alpha));
                    beta = normal.EvaluateCumulative(t - delta);
                    break;
            }
            return beta;
        }
    }
}
