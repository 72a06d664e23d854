/*
 * Counts motion-induced interruption events in three time series of equal length and equal
 * sampling, and turns the counts into rates per minute. For each sample, one ratio is formed from
 * roll rate, lateral acceleration and vertical acceleration, and it is compared with a fixed
 * threshold for each requested task type. An event is counted when the ratio rises to or above the
 * threshold and then falls back below it. Results come back through out lists indexed like the
 * input list of types.
 */
using System;
using System.Collections.Generic;
using TH = FenleLio.Framework;
using TM = FenleLio.Math;

namespace Norsavan.ProductModel
{
    public class MotionInducedInterruption
    {
        /// <summary>
        /// Computes the MII.  Note that all inputs MUST be in international units.
        /// </summary>
        /// <param name="verticalAcceleration"></param>
        /// <param name="lateralAcceleration"></param>
        /// <param name="phiDot"></param>
        /// <param name="miiPerMin"></param>
        public static void Compute(TM.TimeSeries verticalAcceleration, TM.TimeSeries lateralAcceleration, TM.TimeSeries phiDot, double cgHeight, IList<MotionInducedInterruptionType> miiTypes, out IList<int> miiCounts, out IList<double> miiPerMin)
        {
            if (verticalAcceleration == null || lateralAcceleration == null || phiDot == null)
                throw new ArgumentNullException("vertical and lateral acceleration or phiDot times series can not be null.");

            if (verticalAcceleration.Count != lateralAcceleration.Count || verticalAcceleration.Count != phiDot.Count)
                throw new InvalidOperationException("vertical and lateral accleration r phiDot time series are not the same length.");

            if (verticalAcceleration.DeltaTime != lateralAcceleration.DeltaTime || verticalAcceleration.DeltaTime != phiDot.DeltaTime)
                throw new InvalidOperationException("vertical and lateral accleration r phiDot time series do not have the same DeltaTime.");

            int N = verticalAcceleration.Count;
            double dt = verticalAcceleration.DeltaTime;


            // Arrays serve as the IList outputs, one slot per requested type; an empty type list
            // gives empty outputs.
            miiCounts = new int[miiTypes.Count];
            miiPerMin = new double[miiTypes.Count];
            bool[] inMiiOld = new bool[miiTypes.Count];
            bool[] newMii = new bool[miiTypes.Count];

            for (int k = 0; k < miiTypes.Count; k++)
            {
                inMiiOld[k] = false;
                newMii[k] = true;
                miiCounts[k] = 0;
                miiPerMin[k] = 0.0;
            }

            double A;

            for (int i = 0; i < N; i++)
            {
                // The ratio is the absolute value of (-cgHeight*phiDot/3 - lateral acceleration)
                // divided by vertical acceleration. A zero vertical acceleration gives infinity,
                // which is at or above any threshold, or NaN, which fails both comparisons below
                // and leaves the state unchanged.
                A = Math.Abs((-1.0 / 3.0 * cgHeight * phiDot[i] - lateralAcceleration[i]) / verticalAcceleration[i]);

                for (int k = 0; k < miiTypes.Count; k++)
                {
                    MotionInducedInterruptionType miiType = miiTypes[k];
                    // This is really a reentrant threshold; the newMii flag keeps an occurrence
                    // from being tripped again until it has been counted.
                    if (A >= MotionInducedInterruption.GetMIIThreshold(miiType)
                            && !inMiiOld[k]
                            && newMii[k])
                    {
                        inMiiOld[k] = true;
                        newMii[k] = false;
                    }
                    else if ((A < MotionInducedInterruption.GetMIIThreshold(miiType)) && inMiiOld[k] && !newMii[k])
                    {
                        inMiiOld[k] = false;
                        newMii[k] = true;
                        // Because counting happens on the downward crossing, an excursion still
                        // above threshold at the last sample is not counted. For example, with
                        // threshold 0.27 the ratios 0.1, 0.3, 0.35, 0.2, 0.3 count one event.
                        miiCounts[k]++;
                    }
                }
            }

            // The rate uses the total sample span N*dt. For example, 6000 samples at 0.1 s make 10
            // minutes, so 25 events give 2.5 per minute. With no samples the rates stay at zero.
            double minutes = N * dt / 60;
            if (minutes > 0)
            {
                for (int k = 0; k < miiTypes.Count; k++)
                    miiPerMin[k] = miiCounts[k] / minutes;
            }
        }

        /// <summary>
        /// Maps each task type to its fixed ratio threshold. Any unlisted value returns 0.0, and
        /// since the ratio is an absolute value it never falls below that, so such a type enters
        /// one excursion and never completes a count.
        /// </summary>
        private static double GetMIIThreshold(MotionInducedInterruptionType miiType)
        {
            double mii = 0.0;

            switch (miiType)
            {
                case MotionInducedInterruptionType.StandingFacingForeAft:
                    mii = 0.27;
                    break;

                case MotionInducedInterruptionType.WeaponLoading:
                    mii = 0.20;
                    break;

                case MotionInducedInterruptionType.StandingFacingAftArmsAloft:
                    mii = 0.292;
                    break;

                case MotionInducedInterruptionType.WalkingAthwartShips:
                    mii = 0.272;
                    break;

                case MotionInducedInterruptionType.StandingFacingAthwartShips:
                    mii = 0.182;
                    break;

                case MotionInducedInterruptionType.MeanAcrossAllTasks:
                    mii = 0.243;
                    break;
            }

            return mii;
        }
    }
}
