/*
 * Combines several wave environments into one IWaveEnvironment, with a count, enumeration,
 * appending and removal by index.
 */
using System.Collections.Generic;

namespace Norsavan.ProductModel
{
    public interface ICompositeWaveEnvironment : IWaveEnvironment
    {
        int Count { get; }
        IEnumerable<IWaveEnvironment> Environments { get; }

        void AddEnvironment(IWaveEnvironment environment);
        void RemoveEnvironmentAt(int index);
    }
}
