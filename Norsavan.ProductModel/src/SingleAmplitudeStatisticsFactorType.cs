using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Factors applied to a power distribution to yield corresponding single amplitude.
    /// </summary>
    /// <remarks>
    /// RMS = root mean square, HE(x) = highest expected of x amplitudes.
    /// </remarks>
    [Obsolete("Superseded by FenleLio StatisticalAmplitudeType.", true)]
    public enum SingleAmplitudeStatisticsFactorType
    {
        /// <summary>
        /// 1.0 * RMS Amplitude.
        /// </summary>
        RootMeanSquareAmplitude = 100,
        /// <summary>
        /// 1.25 * RMS Amplitude.
        /// </summary>
        AverageAmplitude = 125,
        /// <summary>
        /// 2.0 * RMS Amplitude.
        /// </summary>
        SignificantAmplitudes = 200,
        /// <summary>
        /// 2.15 * RMS Amplitude.
        /// </summary>
        HighestExpectedAmplitudeIn10SuccessiveAmplitudes = 215,
        /// <summary>
        /// 2.55 * RMS Amplitude.
        /// </summary>
        AverageOfHighest1in10Amplitudes = 255,
        /// <summary>
        /// 2.61 * RMS Amplitude.
        /// </summary>
        HighestExpectedAmplitudeIn30SuccessiveAmplitudes = 261,
        /// <summary>
        /// 2.80 * RMS Amplitude.
        /// </summary>
        HighestExpectedAmplitudeIn50SuccessiveAmplitudes = 280,
        /// <summary>
        /// 3.03 * RMS Amplitude.
        /// </summary>
        HighestExpectedAmplitudeIn100SuccessiveAmplitudes = 303,
        /// <summary>
        /// 3.25 * RMS Amplitude.
        /// </summary>
        HighestExpectedAmplitudeIn200SuccessiveAmplitudes = 325,
        /// <summary>
        /// 3.72 * RMS Amplitude.
        /// </summary>
        HighestExpectedAmplitudeIn1000SuccessiveAmplitudes = 372,
        /// <summary>
        /// 4.00 * RMS Amplitude.
        /// </summary>
        HighestExpectedAmplitudeIn3000SuccessiveAmplitudes = 400
    }
}
