using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// Layer look-ups of the real-time display.
    /// </summary>
    public static class LayerUtilities
    {
        /// <summary>
        /// The layer named <paramref name="name"/> in the document, or an unnamed (invalid)
        /// layer when there is none.
        /// </summary>
        public static OnLayer FindLayer(MRhinoDoc doc, string name)
        {
            int index = doc == null ? -1 : doc.m_layer_table.FindLayer(name, true);
            if (index < 0)
                return new OnLayer();
            return (OnLayer)doc.m_layer_table[index];
        }
    }
}
