namespace Norsavan.ProductModel
{
    using FenleLio.Framework;
    using FenleLio.Math;

    /// <summary>
    /// Base of classes which generate cross flow attenuation functions
    /// </summary>
    public class CrossFlowAttenuationBase : LightWeightPersistableBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CrossFlowAttenuationBase"/> class
        /// </summary>
        public CrossFlowAttenuationBase()
        {
        }
    }
}
