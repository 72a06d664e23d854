using RMA.OpenNURBS;

namespace Pritatia.Utilities
{
    /// <summary>Short names the move panel uses for plug-in component calls.</summary>
    public static class OrcaComponentExtensions
    {
        /// <summary>Shows the component with the given geometry in place of its own (a move preview).</summary>
        public static void ShowPreview(this IOrcaComponent component, IOnGeometry geometry)
        {
            component.SetPreviewGeometry(geometry);
        }
    }
}
