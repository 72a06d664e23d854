using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a response amplitude operator for a single motion response.
    /// </summary>
    public interface IResponseAmplitudeOperator : IRAODataSet, IPersistable, IFenleLioSerializable, IImmutable
    {
        /// <summary>Gets the response.</summary>
        MotionType Response { get; }

        /// <summary>Gets the wave encounter frequencies.</summary>
        IList<double> Omegas { get; }

        /// <summary>Gets the equal energy frequencies.</summary>
        IList<double> OmegaEs { get; }

        /// <summary>Gets the magnitude amplitudes.</summary>
        IList<double> Magnitudes { get; }

        /// <summary>Gets the phases.</summary>
        IList<double> Phases { get; }
    }
}
