/*
 * A named limit with a location, threshold value, level list, units and notes. It is persisted and
 * cloned like other framework objects and linked to its parent LimitCriteria.
 */
using System;
using System.Collections.Generic;

using FenleLio.Framework;

namespace FenleLio.Geometry.Plot
{
    public interface ILimitCriterion : IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable
    {
        string Name { get; set; }
        string Location { get; set; }
        double Limit { get; set; }
        IList<double> Levels { get; set; }
        string Units { get; }
        string Notes { get; }
        LimitCriteria Parent { get; set; }
    }
}
