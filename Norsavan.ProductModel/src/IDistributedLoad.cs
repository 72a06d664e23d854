/*
 * Defines a load whose mass is given as a function from double to double, shown through a sorted
 * globalized type converter.
 */
using System.ComponentModel;

using FenleLio.Math;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof (FenleLio.Framework.SortedGlobalizedObjectConverter))]
    public interface IDistributedLoad : ILoad
    {
        IFunction<double, double> MassDistribution { get; set; }
    }
}
