using System;
using FenleLio.Framework;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Utilities
{
    /// <summary>
    /// A product-model component of the plug-in that stands for an object of the CAD model (a
    /// displacer, a weight item); the object is found through its id. The callers name the id
    /// several ways (Id, OnGuid, RhinoObjectGuid, RhinoObjectId(), GetObjectId(), mrhinoid()).
    /// </summary>
    public interface IOrcaComponent : IReferenceable
    {
        /// <summary>True when the component has geometry in the model.</summary>
        bool IsGeometric { get; }

        /// <summary>Id of the component itself.</summary>
        Guid Guid { get; }

        /// <summary>Id of the model object.</summary>
        Guid Id { get; }

        Guid OnGuid { get; }

        Guid RhinoObjectGuid { get; }

        Guid RhinoObjectId();

        Guid GetObjectId();

        Guid mrhinoid();

        /// <summary>The model object, or null when it is not in the document.</summary>
        MRhinoObject RhinoObject { get; }

        /// <summary>True when the component is tied to a model object.</summary>
        bool HasModelObject();

        /// <summary>Looks the model object up in the active document.</summary>
        MRhinoObject LookupObject();

        /// <summary>Shows this geometry in place of the object's while it is being moved.</summary>
        void SetPreviewGeometry(IOnGeometry geometry);

        /// <summary>Puts the object's own geometry back after a preview.</summary>
        void RestoreGeometry();

        /// <summary>Called when a move preview of the object ends.</summary>
        void EndPreview();
    }
}
