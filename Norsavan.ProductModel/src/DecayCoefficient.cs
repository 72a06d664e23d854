/*
 * Estimates decay coefficients from a sampled decaying oscillation in two passes over the same
 * series. The first pass interpolates zero crossings into a weighted mean period. The second finds
 * turning points of the absolute signal, refines each by parabolic interpolation and stores up to
 * twice maxCount amplitudes. The chosen method then turns consecutive stored amplitudes into (mean
 * amplitude, coefficient) pairs.
 */
using System;
using System.Collections.Generic;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public class DecayCoefficient
    {
        public enum CalcMethod
        {
            AveragePeakTrough,
            SuccessivePeaks,
            DoubleAmplitude
        }

        public static void Compute(TimeSeries data, out IList<PersistableTuple<double, double> > averagePeakDecay, out double period, int maxCount = 5, CalcMethod calcMethod = CalcMethod.AveragePeakTrough)
        {
            int n = data.Count;
            double dt = data.DeltaTime;

            // Holds the sign of the previous sample, with zero treated as non-positive; a mismatch
            // with data[i] marks a zero crossing.
            bool changedDir = data[0] > 0;
            int skip = 2;
            double periodCount = 0;
            double periodSum = 0;
            double periodTime = 0;
            double sign = 0;
            int count = maxCount;

            for (int i = 1; i < n && count != 0; ++i)
            {
                // Look for direction change.
                //
                if (changedDir != (data[i] > 0))
                {
                    changedDir = !changedDir;

                    // At direction change.
                    double partialTime = System.Math.Abs(data[i] - data[i - 1]);
                    // The crossing time comes from linear interpolation between samples i - 1 and
                    // i. With dt = 0.1, data[4] = 0.3 and data[5] = -0.1, partialTime is 0.4 and
                    // change is 0.75 * 0.1 + 0.4 = 0.475.
                    double change = System.Math.Abs(data[i - 1] / partialTime) * dt + dt * (i - 1);

                    // The first two crossings only set the reference time. Each later crossing
                    // adds the time since the previous crossing, weighted by the jump across zero.
                    // The period is twice this weighted half-period mean, so crossings at 1.5 and
                    // 2.5 alone give a period of 2.
                    if (skip <= 0)
                    {
                        // Looking at every other change.
                        //
                        periodTime += System.Math.Abs(change - sign) * partialTime;
                        periodSum += System.Math.Abs(change - sign);
                        periodCount += partialTime;
                    }
                    else
                    {
                        --skip;
                    }
                    sign = change;

                    --count;
                }
            }

            // Period
            //
            period = 2 * (periodTime / periodCount);

            // Average peak decay
            //
            double first = 0;
            // This is a window of three absolute samples and their times; inside the loop the
            // middle sample always sits at (i - 1) * dt.
            double second = System.Math.Abs(data[0]);
            double third = System.Math.Abs(data[1]);
            double peakInterval = 0;
            double previousPeakInterval = dt;

            double firstOffset = 0;
            double secondOffset = 0;
            double thirdOffset = dt;

            bool inc = third > second;
            int dcCount = 0;
            int remaining = maxCount * 2;
            double[] dd = new double[remaining];
            // Toggled at each turn of |data|, and a value is stored only when it flips to false.
            // Starting it equal to inc stores the first turn after a rising start and skips it
            // after a falling one, so dd holds only maxima of |data|.
            bool peakFound = inc;
            for (int i = 2; i < n && remaining > 0; ++i)
            {
                first = second;
                second = third;
                third = System.Math.Abs(data[i]);

                firstOffset = secondOffset;
                secondOffset = thirdOffset;
                thirdOffset = thirdOffset + dt;

                if (inc != third > second)
                {
                    // We found a peak or valley.
                    //
                    inc = !inc;
                    peakFound = !peakFound;

                    // peak is the vertex time of the parabola through the three samples, and the
                    // Lagrange quadratic is evaluated there to give the refined amplitude.
                    if (!peakFound)
                    {
                        // We found a peak.  Now find the actual intersection point.
                        // See http://en.wikipedia.org/wiki/Parabolic_interpolation

                        double peak = (i - 1) * dt - 0.5 * (dt * dt * (first - third)) / (dt * (2 * second - third - first));

                        // Second order interpolation
                        double dmax = System.Math.Abs(first * (peak - secondOffset) * (peak - thirdOffset) / (firstOffset - secondOffset) / (firstOffset - thirdOffset) + second * (peak - firstOffset) * (peak - thirdOffset) / (secondOffset - firstOffset) / (secondOffset - thirdOffset) + third * (peak - firstOffset) * (peak - secondOffset) / (thirdOffset - firstOffset) / (thirdOffset - secondOffset)); 

                        dd[dcCount] = dmax;
                        ++dcCount;
                        --remaining;
                    }
                }
            }

            averagePeakDecay = new List<PersistableTuple<double, double>>();
            // Adjacent stored values are a peak and a trough half a cycle apart, hence the
            // division by π. For dd of 1.0, 0.8 and 0.64, a is 0.9, b is 0.72 and coeff is ln 1.25
            // / π, about 0.071.
            if (calcMethod == CalcMethod.AveragePeakTrough)
            {
                for (int n2 = 0; n2 < dcCount - 2; ++n2)
                {
                    double a = (dd[n2] + dd[n2 + 1]) / 2;
                    double b = (dd[n2 + 1] + dd[n2 + 2]) / 2;
                    double coeff = 1 / System.Math.PI * System.Math.Log(a / b);
                    double meanAmplitude = (a + b) / 2;

                    averagePeakDecay.Add(new PersistableTuple<double, double> (meanAmplitude, coeff));
                }
            }
            else
            {
                if (calcMethod == CalcMethod.SuccessivePeaks)
                {
                    // Caclulate using successive peaks
                    //
                    for (int n2 = 0; n2 < dcCount - 2; ++n2)
                    {
                        double meanAmplitude = 0.5 * (dd[n2] + dd[n2 + 2]);
                        // dd[n2] and dd[n2 + 2] are a full cycle apart, hence the division by 2π.
                        double coeff = 1 / (2*System.Math.PI) * System.Math.Log(dd[n2] / dd[n2+2]);

                        averagePeakDecay.Add(new PersistableTuple<double, double> (meanAmplitude, coeff));
                    }

                }
                else
                    if (calcMethod == CalcMethod.DoubleAmplitude)
                    {
                        // The loop steps by two so that each double amplitude is a separate
                        // peak-plus-trough pair; ten stored values give four entries. The factor
                        // 0.25 * (amp1 + amp2) averages the four single amplitudes.
                        for (int n2 = 0; n2 < dcCount - 3; n2 += 2)
                        {
                            double amp1 = dd[n2] + dd[n2+1];
                            double amp2 = dd[n2+2] + dd[n2+3];
                            double coeff = 1 / (2*System.Math.PI) * System.Math.Log(amp1 / amp2);
                            double meanAmplitude = 0.25*(amp1 + amp2);

                            averagePeakDecay.Add(new PersistableTuple<double, double> (meanAmplitude, coeff));
                        }
                    }
            }
        }

    }
}
