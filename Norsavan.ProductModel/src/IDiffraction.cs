/*
 * Gathers diffraction records one at a time, processes them, and interpolates the results over
 * frequency and heading. Frequency interpolation takes a list of wave frequencies and returns
 * nothing, while heading interpolation returns complex arrays. Frequencies and headings can be
 * enumerated, and WaveFrequencies is exposed as an array.
 */
using System;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public interface IDiffraction : IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable
    {
        void AddDiffractionRecord(DiffractionRecord record);

        void ProcessDiffractionRecords();

        void PerformFrequencyInterpolation(IList<double> waveFrequencies);

        /// <summary>
        /// Returns a list of complex arrays for a heading, while the overload that also takes
        /// waveFreq returns a single array.
        /// </summary>
        IList<Complex[]> PerformHeadingInterpolation(double waveHeading);

        Complex[] PerformHeadingInterpolation(double waveHeading, double waveFreq);

        double ReferenceLength { get; set; }

        DiffractionSourceType Source { get; }

        IEnumerable<double> Frequencies { get; }

        double[] WaveFrequencies { get; }

        IEnumerable<double> Headings { get; }

        bool IsFrequencyInterpolationValid { get; }
    }
}
