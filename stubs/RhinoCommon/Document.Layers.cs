// Plain stand-in for the CAD host's SDK (more of Rhino.DocObjects: layer hierarchy and per-view
// visibility, material sources, objects by runtime serial number), written from the plug-in's
// calls.
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Rhino.DocObjects
{
	/// <summary>Where an object's material comes from.</summary>
	public enum ObjectMaterialSource { MaterialFromLayer = 0, MaterialFromObject = 1, MaterialFromParent = 3 }

	public partial class ObjectAttributes
	{
		public ObjectMaterialSource MaterialSource { get { return (ObjectMaterialSource)a.MaterialSource(); } set { a.SetMaterialSource((int)value); } }
	}

	public partial class Layer
	{
		/// <summary>The layer's render material.</summary>
		public Render.RenderMaterial RenderMaterial { get; set; }

		/// <summary>The layer's direct sub-layers; null when it has none.</summary>
		public Layer[] GetChildren()
		{
			MRhinoLayer live = l as MRhinoLayer;
			if (doc == null || live == null) return null;
			IRhinoLayer[] children = live.Children();
			if (children.Length == 0) return null;
			return Array.ConvertAll(children, c => doc.Layers[c.m_layer_index]);
		}

		/// <summary>Whether this layer lies (at any depth) under the layer at the index.</summary>
		public bool IsChildOf(int layerIndex)
		{
			MRhinoLayer live = l as MRhinoLayer;
			Layer other = doc == null ? null : doc.Layers[layerIndex];
			MRhinoLayer parent = other == null ? null : other.l as MRhinoLayer;
			return live != null && parent != null && live.IsChildOf(parent);
		}

		/// <summary>Shows or hides the layer in one viewport only.</summary>
		public void SetPerViewportVisible(Guid viewportId, bool visible)
		{
			MRhinoLayer live = l as MRhinoLayer;
			if (live != null) live.SetPerViewportVisible(viewportId, visible);
		}
	}

	public partial class RhinoObject
	{
		/// <summary>The active document's object with the runtime serial number.</summary>
		public static RhinoObject FromRuntimeSerialNumber(uint serialNumber)
		{
			RhinoDoc d = RhinoDoc.ActiveDoc;
			return d == null ? null : Wrap(d.m.LookupObjectByRuntimeSerialNumber(serialNumber));
		}

		/// <summary>The runtime serial number the next object made will get.</summary>
		public static uint NextRuntimeSerialNumber { get { return MRhinoObject.NextRuntimeSerialNumber; } }

		/// <summary>How many meshes the object has of the kind.</summary>
		public int MeshCount(MeshType meshType, MeshingParameters parameters) { return m.MeshCount((int)meshType, parameters == null ? null : parameters.on); }
	}
}
