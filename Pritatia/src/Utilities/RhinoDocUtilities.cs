using Rhino;

namespace Pritatia
{
    /// <summary>Small document helpers for the commands.</summary>
    public static class RhinoDocUtilities
    {
        /// <summary>Redraws every view of the document.</summary>
        public static void Redraw(RhinoDoc doc)
        {
            if (doc != null)
                doc.Views.Redraw();
        }
    }
}
