using System;
using System.Collections.Generic;
using Pritatia.WeightAndCost;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Compares weight and cost items by the id of the model object they belong to, so two item
    /// instances of one object count as the same key.
    /// </summary>
    public class MRhinoObjectIdComparer : IEqualityComparer<IOrcaWeightCostComponent>
    {
        public bool Equals(IOrcaWeightCostComponent x, IOrcaWeightCostComponent y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return x.RhinoObjectId() == y.RhinoObjectId();
        }

        public int GetHashCode(IOrcaWeightCostComponent component)
        {
            return component == null ? 0 : component.RhinoObjectId().GetHashCode();
        }
    }
}
