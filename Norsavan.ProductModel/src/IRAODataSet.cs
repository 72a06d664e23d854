using System.Collections;
using System.Collections.Generic;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a set of parameters that constitute a full RAO dataset, including metadata.
    /// </summary>
    public interface IRAODataSet
    {
        /// <summary>Gets the speed in SI units.</summary>
        double Speed { get; }

        /// <summary>Gets the heading in degrees.</summary>
        double Heading { get; }

        /// <summary>Gets the depth in meters.</summary>
        double Depth { get; }

        /// <summary>Gets the amplitude in meters.</summary>
        double Amplitude { get; }

        /// <summary>Gets the number of input sets containing Froude number and RAO information.</summary>
        int Count { get; }
    }

    /// <summary>
    /// Describes a collection of RAO components.
    /// </summary>
    public interface IRAODataSets : IEnumerable
    {
        /// <summary>Gets the collection of wave headings.</summary>
        IList<double> Headings { get; }

        /// <summary>Gets the collection of speeds.</summary>
        IList<double> Speeds { get; }

        /// <summary>Gets the collection of wave frequencies.</summary>
        IList<double> WaveFrequencies { get; }

        /// <summary>Gets the number of load sets.</summary>
        int NumberOfSets { get; }
    }
}
