using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Adds the layers the commands put their results on.
    /// </summary>
    public static class LayerHelper
    {
        /// <summary>
        /// Index of the top-level layer <paramref name="name"/>, added when the document lacks it.
        /// </summary>
        public static int AddLayer(MRhinoDoc doc, string name)
        {
            MRhinoLayerTable table = doc.m_layer_table;
            int index = table.FindLayer(name, true);
            if (index >= 0)
                return index;
            OnLayer layer = new OnLayer();
            layer.m_name = name;
            layer.SetVisible(true);
            return table.AddLayer(layer);
        }

        /// <summary>
        /// Index of a new layer <paramref name="name"/> under the layer <paramref name="parentName"/>
        /// (added too when missing).
        /// </summary>
        public static int AddChildLayer(MRhinoDoc doc, string parentName, string name)
        {
            MRhinoLayerTable table = doc.m_layer_table;
            int parentIndex = AddLayer(doc, parentName);
            OnLayer layer = new OnLayer();
            layer.m_name = name;
            layer.SetVisible(true);
            layer.m_parent_layer_id = table[parentIndex].m_layer_id;
            return table.AddLayer(layer);
        }
    }
}
