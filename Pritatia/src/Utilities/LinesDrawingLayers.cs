using RMA.Rhino;

namespace Pritatia
{
    /// <summary>
    /// Layer look-up of the lines drawing.
    /// </summary>
    public static class LinesDrawingLayers
    {
        /// <summary>
        /// Index of the layer named <paramref name="name"/>, or -1 when there is none.
        /// </summary>
        public static int FindLayerIndex(MRhinoLayerTable layerTable, string name, bool ignoreDeletedLayers)
        {
            if (layerTable == null || string.IsNullOrEmpty(name))
                return -1;
            return layerTable.FindLayer(name, ignoreDeletedLayers);
        }
    }
}
