using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A signal envelope is a peak detector algorithm that allows for the degrading of old peaks and samples of signal.
    /// </summary>
    public interface ISignalEnvelope
    {
        /// <summary>
        /// The new time step derived from the sample rate
        /// </summary>
        double TimeStep { get; }
        /// <summary>
        /// The count of samples
        /// </summary>
        int XCount { get;}
        /// <summary>
        /// The outside envelope data to palette against the signal.
        /// </summary>
        IEnumerable<double> EnvelopePeaks { get;}
        /// <summary>
        ///  The signal data corresponding directly to the envelope data.
        /// </summary>
        IEnumerable<double> SignalPeaks { get;}
        /// <summary>
        /// The absoolute maximum value of the signal.
        /// </summary>
        double AbsMax { get;}
    }
}
