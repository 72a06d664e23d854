using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia
{
    /// <summary>
    /// Screen-size helpers of the move conduits.
    /// </summary>
    public static class b6
    {
        /// <summary>
        /// The model length that shows as <paramref name="pixels"/> pixels in the pipeline's
        /// viewport (measured at the construction plane origin).
        /// </summary>
        public static double ModelLengthOfPixels(MRhinoDisplayPipeline pipeline, int pixels)
        {
            MRhinoViewport viewport = pipeline == null ? null : pipeline.GetRhinoVP();
            double pixelsPerUnit = 0.0;
            if (viewport == null || !viewport.GetWorldToScreenScale(new On3dPoint(viewport.ConstructionPlane().m_plane.origin), ref pixelsPerUnit) || pixelsPerUnit <= 0.0)
                return pixels;
            return pixels / pixelsPerUnit;
        }
    }
}
