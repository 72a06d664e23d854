using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The added resistance of a hull in waves. A table of drag force and coefficient against speed; values between the tabulated
    /// speeds are interpolated, and other scales follow Froude similitude.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DragComponentConverter))]
    public class AddedWaveDrag : DragComponentImpl, IDragComponent
    {
        /// <summary>
        /// An empty table at similitude number 1 with Froude scaling.
        /// </summary>
        public AddedWaveDrag()
        {
            _similitudeNumber = 1.0;
            _similitudeType = SimilitudeType.Froude;
        }
    }
}
