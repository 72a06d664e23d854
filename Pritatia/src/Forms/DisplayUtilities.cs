using RMA.Rhino;

namespace Pritatia.Forms
{
    /// <summary>Screen-size helpers for display conduits.</summary>
    public static class DisplayUtilities
    {
        /// <summary>The model length that shows as the given number of pixels in the pipeline's viewport.</summary>
        public static double PixelsToWorld(MRhinoDisplayPipeline pipeline, int pixels)
        {
            return global::Pritatia.b6.ModelLengthOfPixels(pipeline, pixels);
        }
    }
}
