/*
 * Passes surface plots keyed by criterion and the criteria collection, with an empty string,
 * straight to the Operability base.
 */
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Geometry.Plot;

namespace Norsavan.ProductModel
{
    public class SeakeepingOperability : Operability
    {
        public SeakeepingOperability(IDictionary<ILimitCriterion, SurfacePlot> splots, LimitCriteria criteria) 
            : base(splots, criteria, "") 
        {
            
        }
    }
}
