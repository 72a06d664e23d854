/*
 * A named, persistable collection of hydrostatics results that callers read through Results and
 * extend one entry at a time with AddResult.
 */
using System.Collections.Generic;
using FenleLio.ProductModel;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public interface IStabilityResult : IPersistable
    {
        string Name
        {
            get;
            set;
        }

        IList<IHydrostatics> Results
        {
            get;
        }

        void AddResult(IHydrostatics result);
    }
}
