/*
 * Catalog leaf whose data can be assigned once, and only to an object that is immutable or can be
 * made immutable.
 */
using System;
using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    public class CatalogLeafTaxon : LeafTaxon
    {
        #region constructors
        public CatalogLeafTaxon() :
            base()
        {
        }

        public CatalogLeafTaxon(string name, IPersistable data) :
            base(name, data)
        {
        }

        public CatalogLeafTaxon(string name, IPersistable data, bool isDataContained) :
            base(name, data, isDataContained)
        {
        }

        #endregion // constructors

        #region properties
        public override IPersistable Data
        {
            get
            {
                return base.Data;
            }
            set
            {
                // Assignment succeeds only while no data is set. Any later assignment throws
                // InvalidOperationException, so a leaf's data never changes once set.
                if (null == base.Data)
                {
                    IImmutable immutableReference = value as IImmutable;
                    // The value is accepted if MutabilityHelpers already considers it immutable.
                    // Failing that, it is accepted if it implements IImmutable, reports
                    // CanMakeImmutable, and its MakeImmutable call returns true. MakeImmutable
                    // runs only when the first check fails. A rejected value throws
                    // ArgumentException and leaves the data unset.
                    if ((MutabilityHelpers.IsImmutable(value)) ||
                        ((null != immutableReference) && immutableReference.CanMakeImmutable && immutableReference.MakeImmutable()))
                    {
                        base.Data = value;
                    }
                    else
                    {
                        throw new ArgumentException(
                            FenleLio.Framework.Utilities.ExceptionStringHelper.FormatExceptionString(this, "Can only catalog items that are or can be made immutable."));
                    }
                }
                else
                {
                    throw new InvalidOperationException(
                        FenleLio.Framework.Utilities.ExceptionStringHelper.FormatExceptionString(this, "Changing the data in a catalog taxon in not allowed."));
                }
            }
        }

        #endregion // properties
    }
}
