/*
 * Instance attribute that holds an IBehavior. Both constructors only forward to
 * InstanceAttributeBase and add no state of their own.
 */
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    public class BehaviorInstanceAttribute : InstanceAttributeBase<IBehavior>
    {
        #region Constructors

        public BehaviorInstanceAttribute() : base()
        {
        }

        public BehaviorInstanceAttribute(IBehavior behavior) :
            base(behavior)
        {
        }

       
        #endregion

    }
}
