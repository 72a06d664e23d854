/*
 * Shows meshed copies of the given Rhino objects, colored by a per-mesh face type string, so face
 * types can be assigned. The constructor meshes each object and collects its naked-edge polylines.
 * Enabling hides the originals and adds each mesh to the active document, mapping the new object
 * id to that mesh; disabling deletes those objects and shows the originals again. SetFace writes a
 * face type into a mesh's user dictionary, and PostDrawObjects reads it back to choose a color.
 * Both dictionaries hold the same Mesh instances, so a type set through an added object's id shows
 * up when the meshes are drawn from _meshes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;

using FenleLio.Framework;

using Pritatia.Resistance;

namespace Pritatia.Display
{
	public class FaceAttributeConduit : DisplayConduit
	{
		/// <summary>
		/// Keyed by original object id; each value holds the meshes created for that object.
		/// </summary>
		protected Dictionary<Guid, IList<Mesh>> _meshes;
		/// <summary>
		/// Keyed by the id of the document object added for each mesh while enabled, and emptied on
		/// disable.
		/// </summary>
		protected Dictionary<Guid, Mesh> _meshGuids;
		protected List<Polyline> _edges;
		protected SimericsParameters _simericsParameters;

		public FaceAttributeConduit(IList<RhinoObject> objects, SimericsParameters parameters)
		{
			_meshes = new Dictionary<Guid, IList<Mesh>>();
			_meshGuids = new Dictionary<Guid, Mesh>();
			_edges = new List<Polyline>();

			// If either argument is null, both collections stay empty and nothing is drawn.
			if (null != objects && null != parameters)
			{
				bool badMesh = false;

				// Create the meshes
				IList<Mesh> meshes;
				foreach (RhinoObject rhinoObject in objects)
				{
					rhinoObject.CreateMeshFromRhinoObject(out meshes);
					_meshes.Add(rhinoObject.Id, meshes);

					// Get the naked edges of the meshes for the edges conduit
					foreach (Mesh m in meshes)
					{
						Polyline[] nake = m.GetNakedEdges();
						if (null != nake)
							_edges.AddRange(nake);
						else
							badMesh = true;
					}
				}

				// A single warning covers every mesh whose naked edges came back null.
				if (badMesh)
					MessageBox.Show("One or more meshes generated for the selected Rhino geometry could not have its edges computed. This could be an indication of problematic geometry. Check your model for degenerate geometry if you find downstream issues in the Simerics volume grid.", "MisaDex Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);

				_simericsParameters = parameters;
			}
		}

		/// <summary>
		/// Because this hides the base property with new, the add, hide and delete steps only run
		/// when Enabled is set through a FaceAttributeConduit reference.
		/// </summary>
		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;

				try
				{
					if (base.Enabled)
					{
						// Add the meshes with custom drawing to the model
						foreach (KeyValuePair<Guid, IList<Mesh>> kvp in _meshes)
						{
							// Flag if any of the meshes in the IList<Mesh> is bad
							bool badMesh = false;

							// Let's hide the original shape
							RhinoDoc.ActiveDoc.Objects.Hide(kvp.Key, true);

							foreach (Mesh m in kvp.Value)
							{
								m.Normals.Clear();
								Guid id = RhinoDoc.ActiveDoc.Objects.AddMesh(m);
								// An empty id means the mesh was not added. It is left out of
								// _meshGuids, so SetFace ignores it, but it is still drawn from
								// _meshes.
								if (Guid.Empty == id)
								{
									badMesh = true;
									continue;
								}

								_meshGuids.Add(id, m);
							}

							if (badMesh)
								MessageBox.Show(String.Format(Globalization.CurrentCulture, "The mesh representation of the Rhino object with ID {0} could not be fully displayed because one or more of the created meshes are invalid. You will not be able to set the face attribution on those meshes for this object. Make sure that you check the Simerics volume grid before running the CFD simulation.", kvp.Key), "MisaDex Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
					}
					else
					{
						// Delete our extra objects from the model
						foreach (Guid objId in _meshGuids.Keys)
							RhinoDoc.ActiveDoc.Objects.Delete(objId, true);

						_meshGuids.Clear();

						// Show all the old objects
						foreach (Guid id in _meshes.Keys)
							RhinoDoc.ActiveDoc.Objects.Show(id, true);
					}
				}
				catch
				{
					// Failures while enabling are swallowed silently; only a failure while
					// disabling is reported.
					if (!value) // Should not be enabling again, we are in an error state
						MessageBox.Show("An error occurred while disabling the MisaDex FaceAttribute Display Conduit. Depending on where the error occurred, you may find some extra mesh objects inserted in your model and some of your other model objects are hidden. You can delete the extra mesh objects and unhide the hidden objects to return to the original state.", "MisaDex Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		#region API
		public bool ContainsObject(Guid objId)
		{
			return _meshGuids.ContainsKey(objId);
		}

		public void SetFace(Guid meshId, string faceType)
		{
			// Ids that are not added mesh objects are ignored.
			if (!_meshGuids.ContainsKey(meshId))
				return;

			_meshGuids[meshId].UserDictionary.Set("SimericsFaceAttribute", faceType);
		}
		#endregion API

		#region Overridden Instance Methods

		protected override void PreDrawObject(DrawObjectEventArgs e)
		{
			base.PreDrawObject(e);

			RhinoObject rhinoObject = e.RhinoObject;

			// Exclude if this is an original geometry object
			if (_meshes.ContainsKey(rhinoObject.Id))
			{
				// Originals are also hidden while enabled, and this keeps them from being drawn
				// either way.
				e.DrawObject = false;
				return;
			}

			// No need to handle other objects
			if (!_meshGuids.ContainsKey(rhinoObject.Id))
				return;

			// Added mesh objects are suppressed because PostDrawObjects draws the same meshes in
			// their attribute colors.
			e.DrawObject = false;
		}

		protected override void PostDrawObjects(DrawEventArgs e)
		{
			base.PostDrawObjects (e);

			bool shaded = e.Display.DisplayPipelineAttributes.ShadingEnabled;

			foreach (IList<Mesh> meshList in _meshes.Values)
			{
				foreach (Mesh m in meshList)
				{
					DisplayMaterial mat = new DisplayMaterial(SimericsParameters.DefaultFaceRgb);
					string type = null;

					if (m.UserDictionary.ContainsKey("SimericsFaceAttribute"))
						type = m.UserDictionary.GetString("SimericsFaceAttribute");

					// A missing type, or one the parameters don't know, keeps the default color.
					if (null != type && _simericsParameters.ContainsFaceType(type))
						mat = new DisplayMaterial(_simericsParameters.GetRgbAndCodeFromFaceType(type).Item1);

					if (shaded)
						e.Display.DrawMeshShaded(m, mat);
					else
						e.Display.DrawMeshWires(m, mat.Diffuse);
				}
			}

			// Edges are drawn only in shaded mode, since the wireframe branch already draws mesh
			// wires.
			if (!shaded)
				return;

			foreach (Polyline e3d in _edges)
				e.Display.DrawCurve(new PolylineCurve(e3d), Color.Black);
		}

		#endregion Overridden Instance Methods
	}
}
