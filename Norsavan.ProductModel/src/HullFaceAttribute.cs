/*
 * Tags a topological face with a HullFaceType value. Two such tags can merge into one whose value
 * is the bitwise OR of both, so a face reached from several sources carries every type.
 */
using System;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class HullFaceAttribute : InstanceAttributeValueTypeBase<HullFaceType>
    {
        #region constructors

        public HullFaceAttribute()
        { }

        public HullFaceAttribute(HullFaceType faceType)
            : base(faceType)
        { }

        public HullFaceAttribute(HullFaceAttribute other)
            : base(other)
        { }

        #endregion

        #region IInstanceAttribute method overrides

        public override bool IsCombinable
        {
            get { return true; }
        }

        /// <summary>
        /// Only attributes with the same data type combine, and a mismatch throws
        /// ArgumentException. For example, Deck combined with Shell returns a new attribute holding
        /// Deck|Shell; neither input is changed.
        /// </summary>
        public override IInstanceAttribute Combine(IInstanceAttribute attribute)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("Null instance attribute passed in to Combine method.");
            }
            if (attribute.DataType != DataType)
            {
                throw new ArgumentException("Cannot combine instance attributes of different data types.");
            }
            return new HullFaceAttribute((HullFaceType)Data | (HullFaceType)attribute.Data);
        }

        #endregion
    }
}
