/*
 * Defines event-argument classes that carry Rhino documents, objects, selections, layer changes
 * and command results to event handlers. Each constructor stores the references it receives
 * without checking or copying them. Most classes derive from PritatiaEventArgs, so the document is
 * reachable through the inherited Doc property. PritatiaReplaceObjectEventArgs builds on
 * PritatiaObjectEventArgs, reusing its RhinoObject for the old object and adding the new one.
 */
using System;

namespace Pritatia.PlugIn
{
    public class PritatiaEventArgs : EventArgs
    {
        /// <summary>
        /// Shared with every subclass through Doc; stored as given, so a null document passed in
        /// stays null.
        /// </summary>
        private RMA.Rhino.MRhinoDoc doc;

        public PritatiaEventArgs(RMA.Rhino.MRhinoDoc rhinoDoc) { doc = rhinoDoc; }

        public RMA.Rhino.MRhinoDoc Doc { get { return doc; } }
    }

    public class PritatiaEndCommandEventArgs : EventArgs
    {
        private RMA.Rhino.IRhinoCommand command;
        private RMA.Rhino.IRhinoCommandContext context;
        private RMA.Rhino.IRhinoCommand.result commandResult;

        /// <summary>
        /// Captures the command, its context and its result exactly as passed; nothing is
        /// validated.
        /// </summary>
        public PritatiaEndCommandEventArgs(RMA.Rhino.IRhinoCommand command,
            RMA.Rhino.IRhinoCommandContext context,
            RMA.Rhino.IRhinoCommand.result result)
        {
            this.command = command;
            this.context = context;
            commandResult = result;
        }
        private RMA.Rhino.IRhinoCommand Command { get { return command; } }
        private RMA.Rhino.IRhinoCommandContext Context { get { return context; } }
        private RMA.Rhino.IRhinoCommand.result Result { get { return commandResult; } }
    }

    public class PritatiaOpenDocEventArgs : PritatiaEventArgs
    {
        private string fileName;
        private bool merge;
        private bool reference;

        private string FileName { get { return fileName; } }
        private bool Merge { get { return merge; } }
        private bool Reference { get { return reference; } }

        /// <summary>
        /// The document goes to the base constructor, while the file name and both flags are stored
        /// here with no check for a null or empty name.
        /// </summary>
        public PritatiaOpenDocEventArgs(RMA.Rhino.MRhinoDoc rhinoDoc,
            string filename, bool bMerge, bool bReference) : base(rhinoDoc)
        {
            fileName = filename;
            merge = bMerge;
            reference = bReference;
        }
    }

    /// <summary>
    /// Derives from EventArgs directly, so unlike most classes here it carries no document
    /// reference.
    /// </summary>
    public class PritatiaLayerTableEventArgs : EventArgs
    {
        private RMA.Rhino.IRhinoEventWatcher.layer_event layerEvent;
        private RMA.Rhino.IRhinoLayerTable layerTable;
        private int layerIndex;
        private RMA.OpenNURBS.IOnLayer oldSettings;

        private RMA.Rhino.IRhinoEventWatcher.layer_event LayerEvent { get { return layerEvent; } }
        private RMA.Rhino.IRhinoLayerTable LayerTable { get { return layerTable; } }
        private int LayerIndex { get { return layerIndex; } }
        private RMA.OpenNURBS.IOnLayer OldSettings { get { return oldSettings; } }

        public PritatiaLayerTableEventArgs(RMA.Rhino.IRhinoEventWatcher.layer_event l_event,
            RMA.Rhino.IRhinoLayerTable layer_table, int layer_index,
            RMA.OpenNURBS.IOnLayer old_settings)
        {
            layerEvent = l_event;
            layerTable = layer_table;
            // The index is kept as a plain int with no range check, so negative or out-of-range
            // values pass through unchanged.
            layerIndex = layer_index;
            oldSettings = old_settings;
        }
    }

    /// <summary>
    /// Also serves as the base of PritatiaReplaceObjectEventArgs, where the object exposed here as
    /// RhinoObject is the old object.
    /// </summary>
    public class PritatiaObjectEventArgs : PritatiaEventArgs
    {
        private RMA.Rhino.MRhinoObject rhinoObject;

        public PritatiaObjectEventArgs(RMA.Rhino.MRhinoDoc rhinoDoc, RMA.Rhino.MRhinoObject rhinoObj)
            : base(rhinoDoc) { rhinoObject = rhinoObj; }

        public RMA.Rhino.MRhinoObject RhinoObject { get { return rhinoObject; } }
    }

    /// <summary>
    /// Holds the interface type IRhinoObject rather than the MRhinoObject used by
    /// PritatiaObjectEventArgs.
    /// </summary>
    public class PritatiaSelectObjectEventArgs : PritatiaEventArgs
    {
        private RMA.Rhino.IRhinoObject rhinoObject;

        public PritatiaSelectObjectEventArgs(RMA.Rhino.MRhinoDoc rhinoDoc, RMA.Rhino.IRhinoObject rhinoObj)
            : base(rhinoDoc) { rhinoObject = rhinoObj; }

        public RMA.Rhino.IRhinoObject RhinoObject { get { return rhinoObject; } }
    }

    public class PritatiaObjectDeselectAllEventArgs : PritatiaEventArgs
    {
        private int count;
        public PritatiaObjectDeselectAllEventArgs(RMA.Rhino.MRhinoDoc rhinoDoc, int count)
            : base(rhinoDoc) { this.count = count; }

        public int Count { get { return count; } }
    }

    public class PritatiaObjectSelectionEventArgs : PritatiaEventArgs
    {
        private RMA.Rhino.IRhinoObject[] rhinoObjects;

        public PritatiaObjectSelectionEventArgs(RMA.Rhino.MRhinoDoc rhinoDoc,
            RMA.Rhino.IRhinoObject[] rhinoObjs ) : base(rhinoDoc) { rhinoObjects = rhinoObjs; }

        public RMA.Rhino.IRhinoObject[] RhinoObjects { get { return rhinoObjects; } }
    }

    public class PritatiaReplaceObjectEventArgs : PritatiaObjectEventArgs
    {
        private RMA.Rhino.MRhinoObject newRhinoObject;
        
        public PritatiaReplaceObjectEventArgs(RMA.Rhino.MRhinoDoc rhinoDoc, RMA.Rhino.MRhinoObject old_object, RMA.Rhino.MRhinoObject new_object)
            : base(rhinoDoc, old_object) { newRhinoObject = new_object; }

        public RMA.Rhino.MRhinoObject NewRhinoObject{get{ return newRhinoObject;}}
    }

    /// <summary>
    /// Derives from PritatiaEventArgs rather than PritatiaObjectEventArgs, so it keeps its own
    /// object field, exposed as RhinoObj.
    /// </summary>
    public class PritatiaModifyAttributesEventArgs : PritatiaEventArgs
    {
        private RMA.Rhino.MRhinoObject rhinoObject;
        private RMA.Rhino.IRhinoObjectAttributes oldAttributes;

        public PritatiaModifyAttributesEventArgs(RMA.Rhino.MRhinoDoc rhinoDoc,
            RMA.Rhino.MRhinoObject rhinoObj, RMA.Rhino.IRhinoObjectAttributes old_attributes)
            : base(rhinoDoc)
        {
            rhinoObject = rhinoObj;
            oldAttributes = old_attributes;
        }

        public RMA.Rhino.MRhinoObject RhinoObj { get { return rhinoObject; } }
        public RMA.Rhino.IRhinoObjectAttributes OldAttributes { get { return oldAttributes; } }
    }
}
