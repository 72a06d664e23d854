using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The added drag from blockage of the flow by the bottom and banks of restricted water. A table of drag force and coefficient against speed; values between the tabulated
    /// speeds are interpolated, and other scales follow Froude similitude.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DragComponentConverter))]
    public class BlockageDrag : DragComponentImpl, IDragComponent
    {
        /// <summary>
        /// An empty table at similitude number 1 with Froude scaling.
        /// </summary>
        public BlockageDrag()
        {
            _similitudeNumber = 1.0;
            _similitudeType = SimilitudeType.Froude;
        }
    }
}
