using RMA.OpenNURBS;
using RMA.Rhino;
using Pritatia.PlugIn;

namespace Pritatia.Controls
{
    /// <summary>
    /// Host queries of the layer tree.
    /// </summary>
    public static class RhinoHelper
    {
        /// <summary>Major version of the host.</summary>
        public static int GetRhinoVersion()
        {
            return HostGlue.HostMajorVersion();
        }

        /// <summary>
        /// Visibility of a layer of the active document: 0 visible, 1 hidden (its own switch is
        /// off), 2 hidden because a parent layer is (the order of <see cref="RhinoTreeNode.Visibility"/>).
        /// </summary>
        public static int GetLayerVisibility(int layerIndex)
        {
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            IRhinoLayer layer = doc == null ? null : doc.m_layer_table[layerIndex];
            if (layer == null)
                return 1;
            if (!IsOwnVisible(layer))
                return 1;
            for (IRhinoLayer parent = layer.ParentLayer(); parent != null; parent = parent.ParentLayer())
            {
                if (!IsOwnVisible(parent))
                    return 2;
            }
            return 0;
        }

        private static bool IsOwnVisible(IRhinoLayer layer)
        {
            OnLayer settings = layer as OnLayer;
            return settings == null ? layer.IsVisible() : settings.m_bVisible;
        }
    }

    /// <summary>
    /// Layer-table look-ups of the layer tree.
    /// </summary>
    public static class LayerTableHelper
    {
        /// <summary>
        /// Index of the layer with the given id, or -1 when the id is not a layer's.
        /// </summary>
        public static int FindLayerIndex(MRhinoLayerTable layerTable, System.Guid layerId, bool ignoreDeletedLayers)
        {
            if (layerTable == null || layerId == System.Guid.Empty)
                return -1;
            for (int i = 0; i < layerTable.LayerCount(); i++)
            {
                IRhinoLayer layer = layerTable[i];
                if (layer == null || (ignoreDeletedLayers && layer.IsDeleted()))
                    continue;
                if (((IOnLayer)layer).m_layer_id == layerId)
                    return i;
            }
            return -1;
        }
    }
}
