/*
 * Wraps a CrossFlowCollection as an instance attribute. It shows the collection's section ids to
 * property grids as a read-only array, and it hands equality and hashing to the wrapped
 * collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(CrossFlowCollectionAttributeConverter))]
    public class CrossFlowCollectionAttribute : InstanceAttributeBase<CrossFlowCollection>, IEquatable<CrossFlowCollectionAttribute>
    {
        #region constructors

        public CrossFlowCollectionAttribute()
            : base()
        { }

        public CrossFlowCollectionAttribute(CrossFlowCollection data)
            : base(data)
        { }

        #endregion

        #region properties

        [TypeConverter(typeof(ArrayConverter))]
        [ReadOnly(true)]
        public Guid[] SectionGuids
        {
            get
            {
                // The ids are copied into a new list and then into an array, so each read returns
                // a fresh array that callers cannot use to change the collection.
                List<Guid> guids = new List<Guid>(((CrossFlowCollection)Data).SectionGuids);
                return guids.ToArray();
            }
        }

        #endregion

        #region IEquatable<CrossFlowAttribute>

        public bool Equals(CrossFlowCollectionAttribute other)
        {
            // Two attributes are equal when their wrapped collections are equal. The argument must
            // not be null, because its Data is read.
            return ((CrossFlowCollection)Data).Equals(other.Data);
        }

        #endregion

        #region method overrides

        public override int GetHashCode()
        {
            return Data.GetHashCode();
        }

        #endregion
    }
}
