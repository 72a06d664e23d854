/*
 * Wraps one Guid that can name either a layer or an object in the active Rhino document, and
 * exposes its color, name, lock, visibility and parent for a tree view. Most members first try to
 * resolve the Guid through the layer table and fall back to an object lookup only when no layer
 * matches, so a layer always takes priority. Changes are never made in place: the code copies the
 * layer or the object's attributes, edits the copy, and commits it with ModifyLayer or
 * ModifyObjectAttributes. GetDoc fetches the active document on every call, so the node holds only
 * the Guid (and possibly a stored object) and re-resolves everything else each time. Lock and
 * visibility are reported as three-valued enums that combine the item's own mode with the state of
 * its layer.
 */
using System;
using System.Linq;
using Aga.Controls2.Tree;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Controls
{
    public class RhinoTreeNode : ITreeNodeGuid
    {
        #region Enumerations
        /// <summary>
        /// locked means the item's own lock is on; parent_locked means its own lock is off (or, on
        /// the older-version layer path, only the inherited lock is on) but a containing layer's
        /// lock applies.
        /// </summary>
        public enum LockedState
        {
            unlocked,
            locked,
            parent_locked,
        }
        /// <summary>
        /// Member order matters: GetVisibility casts the integer from
        /// RhinoHelper.GetLayerVisibility straight to this type, so 0 is visible, 1 hidden and 2
        /// parent_hidden.
        /// </summary>
        public enum Visibility
        {
            visible,
            hidden,
            parent_hidden,
        }
        #endregion // Enumerations

        #region Constructors

        public RhinoTreeNode(Guid guid)
        {
            m_guid = guid;
        }

        /// <summary>
        /// Only the layer id is kept; the layer itself is looked up again on every access, so a
        /// deleted layer simply stops resolving.
        /// </summary>
        public RhinoTreeNode(IRhinoLayer layer)
        {
            m_guid = layer.m_layer_id;
        }

        /// <summary>
        /// Keeps the object's uuid from its attributes; the object is looked up again later through
        /// GetRhinoObject.
        /// </summary>
        public RhinoTreeNode(IRhinoObject rhinoObject)
        {
            m_guid = rhinoObject.Attributes().m_uuid;
        }

        #endregion // Constructors

        #region Properties

        public bool IsRhinoLayer
        {
            get { return (GetRhinoLayer() != null); }
        }

        /// <summary>
        /// Has no layer branch and acts only through the object path; when no object resolves it
        /// returns without doing anything.
        /// </summary>
        public void SetColorSource(IOn.object_color_source source)
        {
            MRhinoObject rhinoObject = GetRhinoObject();

            if (rhinoObject == null)
            {
                return;
            }

            // The current attributes are copied into a new MRhinoObjectAttributes, edited, and
            // then handed back to the document instead of being changed on the live object.
            MRhinoObjectAttributes new_attributes = new MRhinoObjectAttributes((rhinoObject.Attributes() as On3dmObjectAttributes));
            new_attributes.SetColorSource(source);

            MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
            GetDoc().ModifyObjectAttributes(objRef, new_attributes, true);
        }

        /// <summary>
        /// A layer match changes the layer's color and returns; otherwise the object's m_color is
        /// set. The object's color source is not touched here; SetColorSource sets that separately.
        /// </summary>
        public void SetColor(IOnColor color)
        {
            int nLayer;
            MRhinoLayerTable layerTable;
            IRhinoLayer layer = GetRhinoLayer(out nLayer, out layerTable);
            if (layer != null)
            {
                OnLayer layerCopy = new OnLayer(layer);
                layerCopy.SetColor(color);

                // The edited copy replaces the layer at nLayer, the index the lookup just
                // produced.
                layerTable.ModifyLayer(layerCopy, nLayer, true);

                return;
            }

            MRhinoObject rhinoObject = GetRhinoObject();

            if (rhinoObject == null)
            {
                return;
            }

            MRhinoObjectAttributes new_attributes = new MRhinoObjectAttributes((rhinoObject.Attributes() as On3dmObjectAttributes));
            new_attributes.m_color = new OnColor(color);

            MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
            GetDoc().ModifyObjectAttributes(objRef, new_attributes, true);
        }

        /// <summary>
        /// color_from_layer doubles as the default: layers, unresolved Guids and objects without
        /// attributes all report it.
        /// </summary>
        public IOn.object_color_source ColorSource
        {
            get
            {
                int nLayer;
                MRhinoLayerTable layerTable;
                if (GetRhinoLayer(out nLayer, out layerTable) != null)
                {
                    return IOn.object_color_source.color_from_layer;
                }

                MRhinoObject rhinoObject = GetRhinoObject();
                if (rhinoObject == null)
                {
                    return IOn.object_color_source.color_from_layer;
                }

                if (rhinoObject.Attributes() == null)
                {
                    return IOn.object_color_source.color_from_layer;
                }

                return rhinoObject.Attributes().ColorSource();
            }
        }

        /// <summary>
        /// Returns null when the Guid resolves to neither a layer nor an object, so callers must
        /// handle a null color.
        /// </summary>
        public IOnColor Color
        {
            get
            {
                int nLayer;
                MRhinoLayerTable layerTable;
                IRhinoLayer layer = GetRhinoLayer(out nLayer, out layerTable);
                if (layer != null)
                {
                    // The layer is copied into an OnLayer to read m_color from it.
                    return new OnLayer(layer).m_color;
                }

                MRhinoObject rhinoObject = GetRhinoObject();
                if (rhinoObject == null)
                {
                    return null;
                }

                // DrawColor is used for objects, so the result is the color the object is drawn
                // with, which can differ from the stored m_color.
                return rhinoObject.Attributes().DrawColor();
            }
        }

        /// <summary>
        /// Is this layer current in Rhino?
        /// </summary>
        public bool IsCurrentLayer
        {
            get
            {
                int nLayer;
                MRhinoLayerTable layerTable;
                IRhinoLayer layer = GetRhinoLayer(out nLayer, out layerTable);
                if (layer == null)
                {
                    return false;
                }

                // Objects and unresolved Guids already returned false above; a layer is current
                // only when its index equals the table's current index.
                return (layerTable.CurrentLayerIndex() == nLayer);
            }
        }

        /// <summary>
        /// Returns false when the Guid is not a layer; for a layer it returns true once the index
        /// has been passed to the table, without checking the switch.
        /// </summary>
        public bool SetAsCurrentLayer()
        {
            int nLayer;
            MRhinoLayerTable layerTable;
            IRhinoLayer layer = GetRhinoLayer(out nLayer, out layerTable);
            if (layer != null)
            {
                layerTable.SetCurrentLayerIndex(nLayer, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the visibility of the layer at the given index, which callers take from an
        /// object's m_layer_index. Without a document or layer table it returns false, which
        /// GetVisibility then reports as parent_hidden.
        /// </summary>
        private Boolean IsVisible(Int32 nLayerIndex)
        {
            MRhinoDoc doc = GetDoc();
            if (doc == null)
            {
                return false;
            }

            MRhinoLayerTable layerTable = doc.m_layer_table;
            if (layerTable == null)
            {
                return false;
            }
            return layerTable[nLayerIndex].IsVisible();
        }

        /// <summary>
        /// Same lookup as IsVisible but for the lock flag; without a document or table it returns
        /// false, so GetLockedState then reports unlocked rather than parent_locked.
        /// </summary>
        private Boolean IsLocked(Int32 nLayerIndex)
        {
            MRhinoDoc doc = GetDoc();
            if (doc == null)
            {
                return false;
            }

            MRhinoLayerTable layerTable = doc.m_layer_table;
            if (layerTable == null)
            {
                return false;
            }
            return layerTable[nLayerIndex].IsLocked();
        }

        #endregion // Properties
    
        #region Methods

        /// <summary>
        /// bSaveSelectionState has an effect only on the object path; layers just get their lock
        /// flag set on a copy and committed.
        /// </summary>
        public void SetLocked(Boolean bLocked, Boolean bSaveSelectionState)
        {
            Int32 nLayerIndex;
            MRhinoLayerTable layerTable;
            MRhinoDoc doc = GetDoc();

            IRhinoLayer layer = GetRhinoLayer(out nLayerIndex, out layerTable);
            if (layer != null)
            {
                OnLayer layerCopy = new OnLayer(layerTable[nLayerIndex]);
                layerCopy.SetLocked(bLocked);
                layerTable.ModifyLayer((OnLayer)layerCopy, nLayerIndex, true);
                return;
            }

            MRhinoObject rhinoObject = GetRhinoObject();
            if (rhinoObject == null)
            {
                return;
            }

            // The selection state is captured before any change so it can be put back afterwards.
            Int32 bSelected = rhinoObject.IsSelected();
            On3dmObjectAttributes attributes = rhinoObject.Attributes() as On3dmObjectAttributes;
            if (null == attributes)
            {
                return;
            }

            Boolean bChanged = false;
            // An object has a single mode, so lock and hide exclude each other. Example: a hidden
            // object passed to SetLocked(true, ...) becomes locked_object, leaves hidden mode, and
            // GetVisibility then reports it as visible when its layer is visible.
            switch (attributes.Mode())
            {
                case IOn.object_mode.normal_object:
                    {
                        if (bLocked)
                        {
                            MRhinoObjectAttributes newAttributes = new MRhinoObjectAttributes(attributes);
                            newAttributes.SetMode(IOn.object_mode.locked_object);
                            MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
                            doc.ModifyObjectAttributes(objRef, newAttributes, true);
                            bChanged = true;
                        }
                    }
                    break;

                case IOn.object_mode.hidden_object:
                    {
                        if (bLocked)
                        {
                            MRhinoObjectAttributes newAttributes = new MRhinoObjectAttributes(attributes);
                            newAttributes.SetMode(IOn.object_mode.locked_object);
                            MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
                            doc.ModifyObjectAttributes(objRef, newAttributes, true);
                            bChanged = true;
                        }
                    }
                    break;

                // Unlocking sets normal_object; unlocking a normal or hidden object and locking an
                // already locked one leave the mode as it is and bChanged false.
                case IOn.object_mode.locked_object:
                    {
                        if (!bLocked)
                        {
                            MRhinoObjectAttributes newAttributes = new MRhinoObjectAttributes(attributes);
                            newAttributes.SetMode(IOn.object_mode.normal_object);
                            MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
                            doc.ModifyObjectAttributes(objRef, newAttributes, true);
                            bChanged = true;
                        }
                    }
                    break;

                case IOn.object_mode.idef_object:
                    // Can't change these!
                    
                    break;
            }

            // Selection is restored only if a mode was actually changed, and then to the exact
            // value captured before the change, whether selected or not.
            if (bChanged && bSaveSelectionState)
            {
                rhinoObject.Select(bSelected != 0);
            }
        }

        /// <summary>
        /// Mirrors SetLocked for visibility: layers get their visible flag set on a copy, objects
        /// switch mode.
        /// </summary>
        public void SetVisible(Boolean bVisible, Boolean bSaveSelectionState)
        {
            Int32 nLayerIndex;
            MRhinoLayerTable layerTable;
            MRhinoDoc doc = GetDoc();

            IRhinoLayer layer = GetRhinoLayer(out nLayerIndex, out layerTable);
            if (layer != null)
            {
                OnLayer layerCopy = new OnLayer(layerTable[nLayerIndex]);
                layerCopy.SetVisible(bVisible);
                layerTable.ModifyLayer((OnLayer)layerCopy, nLayerIndex, true);
                return;
            }

            MRhinoObject rhinoObject = GetRhinoObject();
            if (rhinoObject == null)
            {
                return;
            }

            Int32 bSelected = rhinoObject.IsSelected();
            On3dmObjectAttributes attributes = rhinoObject.Attributes() as On3dmObjectAttributes;
            if (null == attributes)
            {
                return;
            }

            Boolean bChanged = false;
            switch (attributes.Mode())
            {
                case IOn.object_mode.hidden_object:
                    {
                        if (bVisible)
                        {
                            MRhinoObjectAttributes newAttributes = new MRhinoObjectAttributes(attributes);
                            newAttributes.SetMode(IOn.object_mode.normal_object);
                            MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
                            doc.ModifyObjectAttributes(objRef, newAttributes, true);
                            bChanged = true;
                        }
                    }
                    break;

                case IOn.object_mode.normal_object:
                    {
                        if (!bVisible)
                        {
                            MRhinoObjectAttributes newAttributes = new MRhinoObjectAttributes(attributes);
                            newAttributes.SetMode(IOn.object_mode.hidden_object);
                            MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
                            doc.ModifyObjectAttributes(objRef, newAttributes, true);
                            bChanged = true;
                        }
                    }
                    break;

                // Hiding a locked object replaces locked_object with hidden_object, so the lock is
                // lost. Example: lock, then SetVisible(false), then SetVisible(true) leaves the
                // object as normal_object, unlocked.
                case IOn.object_mode.locked_object:
                    {
                        if (!bVisible)
                        {
                            MRhinoObjectAttributes newAttributes = new MRhinoObjectAttributes(attributes);
                            newAttributes.SetMode(IOn.object_mode.hidden_object);
                            MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
                            doc.ModifyObjectAttributes(objRef, newAttributes, true);
                            bChanged = true;
                        }
                    }
                    break;

                case IOn.object_mode.idef_object:
                    // Can't change it!
                    break;
            }

            if (bChanged && bSaveSelectionState)
            {
                rhinoObject.Select(bSelected != 0);
            }
        }

        /// <summary>
        /// Layers and objects are judged differently. When GetRhinoVersion is above 4, a layer
        /// reports only its own IsLocked as locked or unlocked and never parent_locked. In either
        /// version branch a Guid that is not a layer falls through to the object path.
        /// </summary>
        public LockedState GetLockedState()
        {
            IRhinoLayer layer = GetRhinoLayer();
            if (RhinoHelper.GetRhinoVersion() > 4)
            {
                if (layer != null)
                {
                    if (layer.IsLocked())
                    {
                        return LockedState.locked;
                    }

                    return LockedState.unlocked;
                }
            }
            else if (layer != null)
            {
                // At version 4 or below, m_sublayer_bLocked is checked first and means locked.
                // Otherwise unlocked is returned when IsLocked is false, and parent_locked when
                // IsLocked is true, so the lock there comes only from the parent.
                if (layer.m_sublayer_bLocked)
                {
                    return LockedState.locked;
                }

                if (!layer.IsLocked())
                {
                    return LockedState.unlocked;
                }

                return LockedState.parent_locked;
            }

            MRhinoObject rhinoObject = GetRhinoObject();
            if (rhinoObject == null)
            {
                // Missing objects and objects without attributes are reported as locked, so
                // nothing can be edited through an unresolved node.
                return LockedState.locked;
            }

            On3dmObjectAttributes attributes = rhinoObject.Attributes() as On3dmObjectAttributes;
            if (null == attributes)
            {
                return LockedState.locked;
            }

            // Normal and hidden objects fall through to the layer check. An idef object is locked
            // when it is hidden and otherwise goes to the layer check. A locked object, or any
            // other mode, is locked.
            switch (attributes.Mode())
            {
                case IOn.object_mode.normal_object:
                case IOn.object_mode.hidden_object:
                    break;

                case IOn.object_mode.idef_object:
                    if (rhinoObject.IsHidden())
                    {
                        return LockedState.locked;
                    }
                    break;

                case IOn.object_mode.locked_object:
                default:
                    return LockedState.locked;
            }

            // An object whose own mode is unlocked still reports parent_locked when the layer at
            // its m_layer_index is locked.
            if (IsLocked(attributes.m_layer_index))
            {
                return LockedState.parent_locked;
            }

            return LockedState.unlocked;
        }

        public Visibility GetVisibility()
        {
            IRhinoLayer layer = GetRhinoLayer();
            if (layer != null)
            {
                // For layers the answer comes entirely from RhinoHelper.GetLayerVisibility, cast
                // by value onto this enum.
                return (Visibility)RhinoHelper.GetLayerVisibility(layer.LayerIndex());
            }

            MRhinoObject rhinoObject = GetRhinoObject();
            if (rhinoObject == null)
            {
                // Missing objects and objects without attributes are reported as hidden.
                return Visibility.hidden;
            }

            On3dmObjectAttributes attributes = rhinoObject.Attributes() as On3dmObjectAttributes;
            if (null == attributes)
            {
                return Visibility.hidden;
            }

            // Normal and locked objects go on to the layer check. A hidden idef object is reported
            // as hidden. A hidden_object, or any other mode, is hidden.
            switch (attributes.Mode())
            {
                case IOn.object_mode.normal_object:
                case IOn.object_mode.locked_object:
                    break;
                case IOn.object_mode.idef_object:
                    if (rhinoObject.IsHidden())
                    {
                        return Visibility.hidden;
                    }
                    break;
                case IOn.object_mode.hidden_object:
                default:
                    return Visibility.hidden;
            }

            // An object that is shown by its own mode still reports parent_hidden when its layer
            // is not visible.
            if (!IsVisible(attributes.m_layer_index))
            {
                return Visibility.parent_hidden;
            }
            return Visibility.visible;
        }

        /// <summary>
        /// Static and uncached: each call asks the application for its active document, and returns
        /// null when there is no application.
        /// </summary>
        public static MRhinoDoc GetDoc()
        {
            MRhinoApp app = RhUtil.RhinoApp();
            if (null == app)
            {
                return null;
            }

            return app.ActiveDoc();
        }

        /// <summary>
        /// Convenience overload that throws away the index and table.
        /// </summary>
        public IRhinoLayer GetRhinoLayer()
        {
            Int32 nLayer;
            MRhinoLayerTable layerTable;
            return GetRhinoLayer(out nLayer, out layerTable);
        }

        public IRhinoLayer GetRhinoLayer(out Int32 nLayer)
        {
            MRhinoLayerTable layerTable;
            return GetRhinoLayer(out nLayer, out layerTable);
        }

        /// <summary>
        /// Both out values are set before any early return, so callers always see -1 and null on
        /// failure. layerTable can still be non-null when the method returns null, which happens
        /// when the Guid has no layer index.
        /// </summary>
        public IRhinoLayer GetRhinoLayer(out Int32 nLayer, out MRhinoLayerTable layerTable)
        {
            nLayer = -1;
            layerTable = null;

            MRhinoDoc doc = GetDoc();
            if (null == doc)
            {
                return null;
            }

            layerTable = doc.m_layer_table;
            if (null == layerTable)
            {
                return null;
            }

            // A negative index from FindLayerIndex means the Guid is not a layer in this table.
            nLayer = LayerTableHelper.FindLayerIndex(layerTable, m_guid, true);
            if (nLayer < 0)
            {
                return null;
            }

            return layerTable[nLayer];
        }

        /// <summary>
        /// When m_bTriedtoSetValue is true this returns the stored m_rhinoObject without a lookup.
        /// Otherwise it looks m_guid up in the active document each time and stores the result,
        /// which is null when there is no document or no match.
        /// </summary>
        public MRhinoObject GetRhinoObject()
        {
            if (m_bTriedtoSetValue)
            {
                return m_rhinoObject;
            }

            MRhinoDoc doc = GetDoc();
            if (null == doc)
            {
                return null;
            }

            m_rhinoObject = doc.LookupObject(m_guid);
            return m_rhinoObject;
        }

        /// <summary>
        /// Performs an object lookup through GetRhinoObject on every read.
        /// </summary>
        public bool IsRhinoObject
        {
            get { return (GetRhinoObject() != null); }
        }

        /// <summary>
        /// For a layer, a null parent sets m_parent_layer_id to Guid.Empty so the layer has no
        /// parent, and a non-null parent makes it a sublayer. For an object, a null parent does
        /// nothing, and a non-null parent moves the object onto the parent's layer index.
        /// </summary>
        public void SetParentLayer(IRhinoLayer parent)
        {
            MRhinoLayerTable layerTable;
            Int32 nLayer;
            IRhinoLayer layer = GetRhinoLayer(out nLayer, out layerTable);
            if (layer != null)
            {
                OnLayer layerCopy = new OnLayer(layer);

                if (parent != null)
                {
                    layerCopy.m_parent_layer_id = (parent).m_layer_id;
                }
                else
                {
                    layerCopy.m_parent_layer_id = Guid.Empty;
                }
                // This call passes two arguments, while the color and lock setters pass a third
                // argument of true to ModifyLayer.
                layerTable.ModifyLayer(layerCopy, nLayer);
                return;
            }

            MRhinoObject rhinoObject = GetRhinoObject();
            if (rhinoObject == null)
            {
                return;
            }

            if (parent != null)
            {
                MRhinoObjectAttributes new_attributes = new MRhinoObjectAttributes((rhinoObject.Attributes() as On3dmObjectAttributes));
                new_attributes.m_layer_index = parent.m_layer_index;

                MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
                GetDoc().ModifyObjectAttributes(objRef, new_attributes, true);
            }
        }

        /// <summary>
        /// A layer is renamed through SetLayerName on a copy. An object gets a new m_name in its
        /// attributes instead.
        /// </summary>
        public void SetName(String name)
        {
            MRhinoLayerTable layerTable;
            Int32 nLayer;
            IRhinoLayer layer = GetRhinoLayer(out nLayer, out layerTable);
            if (layer != null)
            {
                OnLayer layerCopy = new OnLayer(layer);
                layerCopy.SetLayerName(name);
                layerTable.ModifyLayer(layerCopy, nLayer);
                return;
            }

            MRhinoObject rhinoObject = GetRhinoObject();
            if (rhinoObject == null)
            {
                return;
            }

            MRhinoObjectAttributes new_attributes = new MRhinoObjectAttributes((rhinoObject.Attributes() as On3dmObjectAttributes));
            new_attributes.m_name = name;

            MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
            GetDoc().ModifyObjectAttributes(objRef, new_attributes, true);
        }

        /// <summary>
        /// Returns the layer name for layers and an empty string when nothing resolves. An object
        /// without a name falls back to ShortDescription(false) so the node still has a label.
        /// </summary>
        internal String GetName()
        {
            IRhinoLayer layer = GetRhinoLayer();
            if (layer != null)
            {
                return layer.m_name;
            }

            MRhinoObject rhinoObject = GetRhinoObject();
            if (rhinoObject == null)
            {
                return string.Empty;
            }

            IRhinoObjectAttributes attributes = rhinoObject.Attributes();
            if (attributes.m_name == string.Empty)
            {
                return rhinoObject.ShortDescription(false);
            }

            return attributes.m_name;
        }

        #endregion // Methods

        #region Data

        /// <summary>
        /// m_guid is the node's only identity; every layer and object lookup is keyed on it.
        /// </summary>
        private Guid m_guid;
        /// <summary>
        /// Gates GetRhinoObject: when true, the stored m_rhinoObject is returned instead of a fresh
        /// lookup.
        /// </summary>
        private Boolean m_bTriedtoSetValue;
        /// <summary>
        /// Holds the result of the last object lookup and may be null.
        /// </summary>
        private MRhinoObject m_rhinoObject;

        #endregion // Data

        #region ITreeNodeGuid Members

        /// <summary>
        /// Implements ITreeNodeGuid. The setter repoints the node, and GetRhinoLayer and
        /// GetRhinoObject's document lookup both read m_guid on each call.
        /// </summary>
        public Guid Guid
        {
            get
            {
                return m_guid;
            }
            set
            {
                m_guid = value;
            }
        }

        #endregion // ITreeNodeGuid Members
    }
}
