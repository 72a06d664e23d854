/*
 * Sorts a result's hydrostatics rows into one equilibrium row and the rows of a righting-arm
 * curve, and turns any numeric property of the curve rows into points against heel. The
 * equilibrium row is the row whose base ID is blank. Curve rows are those whose base ID parses as
 * a GUID, and only rows that share the first GUID found are kept. `GetRightingArmValues` builds on
 * `RightingArmHydrostatics` and reads the named property by reflection.
 */
using System;
using System.Collections.Generic;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class RightingArmResult : StabilityResult, IRightingArmResult
    {
        #region Ctors and initialize

        public RightingArmResult() :
            base()
        {
        }

        #endregion

        #region Properties

        public IHydrostatics EquilibriumHydrostatics
        {
            get
            {
                // The first row with a blank or whitespace base ID is returned. If no row
                // qualifies, the result is null.
                foreach (IHydrostatics hydrostatics in _hydrostatics)
                {
                    if (string.IsNullOrWhiteSpace(hydrostatics.HydrostaticsBaseID))
                    {
                        // if no hydrostatics base ID is provided then this should be the equilibrium point
                        return hydrostatics;
                    }
                }
                return null;
            }
        }

        public IEnumerable<IHydrostatics> RightingArmHydrostatics
        {
            get
            {
                Guid rootGuid = Guid.Empty;
                List<IHydrostatics> nonZeroHydrostatics = new List<IHydrostatics>();
                foreach (IHydrostatics hydrostatics in _hydrostatics)
                {
                    Guid g;
                    // A row whose base ID is not blank but does not parse as a GUID is skipped
                    // here, and it is not treated as the equilibrium row either. Example: base IDs
                    // A, blank, A, B, "x" give rows 1 and 3.
                    if (!string.IsNullOrWhiteSpace(hydrostatics.HydrostaticsBaseID) && Guid.TryParse(hydrostatics.HydrostaticsBaseID, out g))
                    {
                        // Only the rows of the first root are used; rows of other roots are duplicates
                        if (rootGuid == Guid.Empty || rootGuid == g)
                        {
                            nonZeroHydrostatics.Add(hydrostatics);
                            rootGuid = g;
                        }
                    }
                }
                return nonZeroHydrostatics;
            }
        }

        public IEnumerable<Point2DVal> GetRightingArmValues(string propertyName)
        {
            // An unknown property name, or a property that is not a double, gives an empty
            // sequence instead of an exception. Because the method uses yield, nothing runs until
            // the result is enumerated, and every enumeration rebuilds the row list.
            System.Reflection.PropertyInfo propInfo = typeof(IHydrostatics).GetProperty(propertyName);
            if (propInfo != null)
            {
                if (propInfo.PropertyType == typeof(double))
                {
                    foreach (IHydrostatics hs in this.RightingArmHydrostatics)
                    {
                        // X is the row's heel (`List`) cast to double, and Y is the value of the
                        // named property.
                        yield return new FenleLio.Geometry.Point2DVal((double)hs.List, (double)propInfo.GetValue(hs));
                    }
                }
            }
        }

        #endregion
    }
}
