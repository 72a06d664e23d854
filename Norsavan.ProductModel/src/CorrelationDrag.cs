using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The model-ship correlation allowance, the drag not explained by the other components. A table of drag force and coefficient against speed; values between the tabulated
    /// speeds are interpolated, and other scales follow Reynolds similitude.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DragComponentConverter))]
    public class CorrelationDrag : DragComponentImpl, IDragComponent
    {
        /// <summary>
        /// An empty table at similitude number 1 with Reynolds scaling.
        /// </summary>
        public CorrelationDrag()
        {
            _similitudeNumber = 1.0;
            _similitudeType = SimilitudeType.Reynolds;
        }
    }
}
