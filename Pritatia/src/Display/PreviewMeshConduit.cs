/*
 * Previews selected Rhino objects as triangle meshes and marks triangles whose quality falls past
 * a cutoff. The constructor and UpdateMeshes fill a shared list pairing each object id with its
 * meshes and a list of flagged face indices. UpdateMeshes triangulates each mesh, culls degenerate
 * faces, then flags faces by aspect ratio or area. While the conduit draws, it hides the original
 * objects, draws the meshes gray with black wires, and redraws only the flagged faces as wires in
 * the selection color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;

namespace Pritatia.Display
{

	public class PreviewMeshConduit : DisplayConduit
	{
		protected IList<RhinoObject> _selectedObjects;

		/// <summary>
		/// Each tuple holds an object id, one of its meshes and that mesh's flagged face indices;
		/// an object with several meshes adds several tuples.
		/// </summary>
		protected List<Tuple<System.Guid, Mesh, List<int>>> _objectMeshes;

		protected MeshingParameters _meshParameters;

		protected DisplayVariableType _displayVariable;

		protected double _cutoffValue;

		public enum DisplayVariableType
		{
			None,
			AspectRatio,
			Area
		}

		/// <summary>
		/// A null list leaves the conduit with no objects and no meshes; no faces are flagged until
		/// UpdateMeshes runs.
		/// </summary>
		public PreviewMeshConduit(IList<RhinoObject> objects)
		{
			_objectMeshes = new List<Tuple<System.Guid, Mesh, List<int>>>();
			_selectedObjects = new List<RhinoObject>();
			_meshParameters = MeshingParameters.Default;
			if (objects == null)
				return;
			_selectedObjects = objects;

			IList<Mesh> meshes;
			foreach (var item in objects)
			{
				// An object's existing meshes of any type are used when present; otherwise meshes
				// are built with the current meshing parameters.
				if (item.MeshCount(MeshType.Any, null) > 0)
					meshes = item.GetMeshes(MeshType.Any);
				else
					meshes = RhinoLib.CreateMeshes(item, MeshParameters);
				foreach (var subMesh in meshes)
				{
					_objectMeshes.Add(new Tuple<System.Guid, Mesh, List<int>>(item.Id, subMesh, new List<int>()));
				}
			}
			MeshParameters = MeshingParameters.Default;
			_cutoffValue = 0;
		}

		/// <summary>
		/// Flags the faces past the cutoff of the display variable; the meshes are rebuilt from the
		/// selected objects first only when recompute is true.
		/// </summary>
		public void UpdateMeshes(bool recompute)
		{
			if (recompute)
			{
				// A rebuild throws away the earlier meshes and flags, so meshes made after the
				// parameters changed replace them.
				_objectMeshes.Clear();
				foreach (var rhinoObject in _selectedObjects)
				{
					if (rhinoObject.MeshCount(MeshType.Any, null) > 0)
					{
						foreach (var mesh in rhinoObject.GetMeshes(MeshType.Any))
							_objectMeshes.Add(new Tuple<System.Guid, Mesh, List<int>>(rhinoObject.Id, mesh, new List<int>()));
					}
					else
					{
						foreach (var mesh in RhinoLib.CreateMeshes(rhinoObject, MeshParameters))
							_objectMeshes.Add(new Tuple<System.Guid, Mesh, List<int>>(rhinoObject.Id, mesh, new List<int>()));
					}
				}
			}
			foreach (var meshTuple in _objectMeshes)
			{
				var mesh = meshTuple.Item2;
				meshTuple.Item3.Clear(); // Clear the list of 'bad' face indices
				// Triangulating and culling come before flagging, so the stored indices match the
				// faces that DrawOverlay later reads.
				mesh.Faces.ConvertQuadsToTriangles();
				mesh.Faces.CullDegenerateFaces();
				if (_displayVariable == DisplayVariableType.None)
					continue;

				// Faces are reached through their topology vertices, so one triangle is visited
				// once from each of its corners and its index can be added more than once.
				for (var i = 0; i < mesh.TopologyVertices.Count; i++)
				{
					var faceIndices = mesh.TopologyVertices.ConnectedFaces(i);
					for (var j = 0; j < faceIndices.Length; j++)
					{
						var faceIndex = faceIndices[j];
						Point3f p1;
						Point3f p2;
						Point3f p3;
						Point3f p4;
						mesh.Faces.GetFaceVertices(faceIndex, out p1, out p2, out p3, out p4);
						var meshFace = mesh.Faces[faceIndex];
						if (!meshFace.IsTriangle)
							continue;

						// For a triangle p4 repeats p3, so a, c and b are its three side lengths.
						var diffVec = p1 - p2;
						double a = diffVec.Length;
						diffVec = p3 - p2;
						double c = diffVec.Length;
						diffVec = p1 - p3;
						double b = diffVec.Length;
						if (_displayVariable == DisplayVariableType.AspectRatio)
						{
							// abc divided by this product equals the circumradius over twice the
							// inradius: 1 for an equilateral triangle, growing as the triangle
							// thins; for sides 3, 4, 5 it is 60 / 48 = 1.25.
							var product = (a + c - b) * (c + b - a) * (b + a - c);
							if (!FenleLio.Math.Utility.IsZero(product))
							{
								var aspect = System.Math.Abs((a * c * b) / product);
								if (aspect >= _cutoffValue)
									meshTuple.Item3.Add(faceIndex);
							}
							else
							{
								// A zero product means the points are collinear, so the face is
								// always flagged.
								meshTuple.Item3.Add(faceIndex);
							}
						}
						else if (_displayVariable == DisplayVariableType.Area)
						{
							// Heron's formula: for sides 3, 4, 5 the semi-sum is 6 and the area is
							// sqrt(6·3·2·1) = 6, flagged when the cutoff is at least 6.
							var semisum = (a + c + b) * 0.5;
							if (System.Math.Sqrt(semisum * (semisum - a) * (semisum - c) * (semisum - b)) <= _cutoffValue)
								meshTuple.Item3.Add(faceIndex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns a new list of every stored mesh for the id, or an empty list when none match.
		/// </summary>
		public IEnumerable<Mesh> GetMeshes(System.Guid objId)
		{
			var meshes = new List<Mesh>();
			foreach (var data in _objectMeshes)
			{
				if (data.Item1 == objId)
					meshes.Add(data.Item2);
			}
			return meshes;
		}

		public MeshingParameters MeshParameters
		{
			get => _meshParameters;
            set => _meshParameters = value;
        }

		public DisplayVariableType DisplayVariable
		{
			get => _displayVariable;
            set => _displayVariable = value;
        }

		public double CutoffValue
		{
			get => _cutoffValue;
            set => _cutoffValue = value;
        }

		/// <summary>
		/// Hides each selected object so that only its preview mesh shows in its place.
		/// </summary>
		protected override void PreDrawObject(DrawObjectEventArgs drawObjectEventArgs1)
		{
			base.PreDrawObject(drawObjectEventArgs1);
			// Don't draw the selected objects
			foreach (var rhinoObject in _selectedObjects)
			{
				if (rhinoObject.Id == drawObjectEventArgs1.RhinoObject.Id)
				{
					drawObjectEventArgs1.DrawObject = false;
					return;
				}
			}
		}

		protected override void PostDrawObjects(DrawEventArgs drawEventArgs1)
		{
			base.PostDrawObjects(drawEventArgs1);

			var shadingEnabled = drawEventArgs1.Display.DisplayPipelineAttributes.ShadingEnabled;

			foreach (var meshTuple in _objectMeshes)
			{
				// The gray shaded mesh is drawn only in viewports with shading on; the wires are
				// drawn in every viewport.
				if (shadingEnabled)
					drawEventArgs1.Display.DrawMeshShaded(meshTuple.Item2, new DisplayMaterial(System.Drawing.Color.Gray));
				drawEventArgs1.Display.DrawMeshWires(meshTuple.Item2, Color.Black);
			}
		}

		protected override void DrawOverlay(DrawEventArgs drawEventArgs1)
		{
			base.DrawOverlay(drawEventArgs1);
			foreach (var meshTuple in _objectMeshes)
			{
				var faces = new List<MeshFace>();
				foreach (var faceIndex in meshTuple.Item3)
				{
					var meshFace = meshTuple.Item2.Faces[faceIndex];
					faces.Add(meshFace);
				}

				// A copy of the mesh keeps all its vertices but only the flagged faces, so the
				// stored mesh is left unchanged.
				var errorMesh = meshTuple.Item2.DuplicateMesh();
				errorMesh.Faces.Clear();
				errorMesh.Faces.AddFaces(faces);
				drawEventArgs1.Display.DrawMeshWires(errorMesh, AppearanceSettings.SelectedObjectColor);
			}
		}
	}
}
