/*
 * Instance attribute holding a FaceDynamicTransformType value. Its default, value and copy
 * constructors only forward to InstanceAttributeValueTypeBase.
 */
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    public class DynamicTransformInstanceAttribute : InstanceAttributeValueTypeBase<FaceDynamicTransformType>
    {
        #region Constructors

        public DynamicTransformInstanceAttribute() : base()
        {
        }

        public DynamicTransformInstanceAttribute(FaceDynamicTransformType option) : base(option)
        {
        }

        public DynamicTransformInstanceAttribute(DynamicTransformInstanceAttribute other) : base(other)
        {
        }

        #endregion

    }
}
