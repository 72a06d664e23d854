/*
 * Presents a selected product object, or a collection of them, as a 3D scene graph and keeps it in
 * step with a context's selection set. Setting Context subscribes to that selection set and pushes
 * the current selection into ViewPart. Setting ViewPart rebuilds the whole render tree through
 * RegenerateDisplayLists, which calls HandleObject recursively on each object and its parts, and
 * then rescales the gnomon and zoom from the bounding box. Each rendered geometry is recorded in
 * _viewPartGeometry so its GeometryChanged event starts another full rebuild. Picks in the scene
 * go through FilterSelection and AddToSelection back into the selection set, whose change event
 * redraws the highlight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using OpenTK;
using FenleLio.ProductModel;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;

namespace FenleLio.Graphics3d.Winforms
{
	public class TaxonGeometryPresenter : 
		Graphic3dMVPPresenter<ITaxonGeometryView, ITaxonGeometryPresenter>, ITaxonGeometryPresenter,
		IGraphic3dMVPPresenter, IGraphic3dCapture
	{
		#region Construction, destruction, initialization.

		public TaxonGeometryPresenter()
		{ 
			_viewPartGeometry = new List<PersistableTuple<object,IGeometry,IRenderBase>>();

			_ra = new RenderAttributes();
			_raCG = new RenderAttributes();
			_raPOI = new RenderAttributes();

			// This holds only until a ViewPart with a finite, non-zero extent is assigned, which
			// rescales it to 1% of that extent.
			GnomonLength = 1.0;

			_ra.Primitive = new PrimitiveTypeRenderAttribute(PrimitiveType.Points);
			_ra.FaceMaterial = new RenderAttribute<IMaterial>(
				new Material(System.Drawing.Color.Red,
				System.Drawing.Color.Red, System.Drawing.Color.White,System.Drawing.Color.Black,1.0f,null,""));
			_ra.EdgeColor = new RenderAttribute<System.Drawing.Color>(System.Drawing.Color.MediumBlue);

			_raCG.FaceMaterial = new RenderAttribute<IMaterial>(
				new Material(System.Drawing.Color.Black,
				System.Drawing.Color.Black, System.Drawing.Color.Black, System.Drawing.Color.Gray, 1.0f, null, ""),true);
			_raCG.Visible = new RenderAttribute<bool>(true);

			_raPOI.FaceMaterial = new RenderAttribute<IMaterial>(
				new Material(
				System.Drawing.Color.Black,
				System.Drawing.Color.Black, System.Drawing.Color.Black, System.Drawing.Color.LightGreen, 1.0f));
			_raPOI.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Points);
			_raPOI.PointSize = new RenderAttribute<float>(10);
			_raPOI.PointColor = new RenderAttribute<System.Drawing.Color>(System.Drawing.Color.LightGreen);
			_raPOI.Visible = new RenderAttribute<bool>(true);

			// An empty starting node gives RegenerateDisplayLists a child it can remove and
			// replace on the first rebuild.
			_brepNode = new RenderNode(_ra);

			_selectionTypeFilter = typeof(IDataObjectHolder);

			// Scene-graph changes are made between LockSceneGraph and UnlockSceneGraph, here and
			// in every other method that changes the tree.
			LockSceneGraph();
			{
				RootNode.Children.Add(_brepNode);
			}
			UnlockSceneGraph();
		}

		#endregion Construction, destruction, initialization.

		#region Data

		/// <summary>
		/// This is either a single object or an IEnumerable of objects, and null means the scene is
		/// empty.
		/// </summary>
		private object						_viewPart;
		/// <summary>
		/// This is a list of primitive geometry objects that are actually used in the 
		/// current _viewPart.
		/// </summary>
		private List<PersistableTuple<object,IGeometry,IRenderBase>>	_viewPartGeometry;
		/// <summary>
		/// This is the single subtree under the root that holds everything drawn for _viewPart.
		/// Each rebuild swaps in a new one instead of editing it in place.
		/// </summary>
		private RenderNode					_brepNode;
		private RenderAttributes			_ra;
		/// <summary>
		/// Every center-of-mass gnomon is built with this one instance, so ShowCenterMass toggles
		/// them all through one shared Visible value.
		/// </summary>
		private RenderAttributes			_raCG;
		/// <summary>
		/// Every point-of-interest marker shares this instance: points drawn 10 in size, in light
		/// green.
		/// </summary>
		private RenderAttributes			_raPOI;
		private IContext					_context;
		private Type						_selectionTypeFilter;

		#endregion Data

		#region Properties

		/// <summary>
		/// Gets/sets the context whose selection set is displayed.
		/// </summary>
		public IContext Context
		{
			set
			{
				// Assigning the same context again does nothing, so the handler is never
				// subscribed twice.
				if(value != _context)
				{
					// The handler is detached from the old selection set before the swap so that
					// old set no longer drives this presenter.
					if(null != _context && null != _context.SelectionSet)
					{
              _context.SelectionSet.SelectionSetChanged -= SelectionSet_SelectionSetChanged;
          }

					_context = value;

					if(null != _context && null != _context.SelectionSet)
					{
						_context.SelectionSet.SelectionSetChanged += SelectionSet_SelectionSetChanged;
						// Here the scene is rebuilt from the new selection. Setting the context to
						// null, or to one without a selection set, leaves the current ViewPart on
						// screen.
						ViewPart = _context.SelectionSet.ToArray();
					}
				}
			}
			get
			{
				return _context;
			}
		}

		/// <summary>
		/// Retrieves and sets the part type that is acceptable for selection.
		/// </summary>
		/// <value>
		/// An interface or class type.  It defaults to IDataObjectHolder.
		/// </value>
		public Type SelectionFilter
		{
			set
			{
				_selectionTypeFilter = value;
			}
			get
			{
				return _selectionTypeFilter;
			}
		}

		/// <summary>
		/// Sets the visibility of a center of mass (if any).
		/// </summary>
		public bool ShowCenterMass
		{
			get
			{
				return _raCG.Visible.Value;
			}
			set
			{
				// This changes the shared attribute in place, so nodes built earlier with _raCG
				// see the new value without a rebuild.
				_raCG.Visible.Value = value;
			}
		}

		/// <summary>
		/// Sets the visibility of point of interests (if any).
		/// </summary>
		public bool ShowPointsOfInterest
		{
			get
			{
				return _raPOI.Visible.Value;
			}
			set
			{
				_raPOI.Visible.Value = value;
			}
		}

		#endregion Properties

		#region Encapsulation of processes.

		/// <summary>
		/// A selection change only re-highlights the existing nodes and does not rebuild the tree.
		/// </summary>
		private void SelectionSet_SelectionSetChanged(object sender, SelectionSetChangedEventArgs<object> e)
		{
			UpdateSelectionSet();
			UpdateScene(true);
		}

		private void UpdateSelectionSet()
		{
			if(null != _context)
			{
				LockSceneGraph();

				// The highlight is rebuilt from scratch for each change. Selected objects with no
				// tagged node in the scene add nothing.
				_selectedHighlight.ClearHighlight();

				foreach (object o in _context.SelectionSet)
				{
					RenderVisitorFind rvf = new RenderVisitorFind(this);

					// This finds every node whose Tag is this object, paired with its accumulated
					// transform. One object can match several nodes, for example its geometry node
					// and its own taxon node.
					PersistableTupleList<IRenderBase,IRenderAttributes,Matrix4> matches = rvf.FindByTag(o);
					
					foreach(PersistableTuple<IRenderBase,IRenderAttributes,Matrix4> m in matches)
					{
						_selectedHighlight.AddToHighlight(m.Item3, m.Item1);
					}
				}

				UnlockSceneGraph();
			}
		}

		#endregion
		#region ISceneSite Implementation

		public override void AddToSelection(PersistableTuple<Matrix4, IRenderBase> itemToAdd)
		{
			// Only the picked node's Tag enters the selection set, so untagged nodes cannot be
			// selected. Adding to the set raises SelectionSetChanged, which then re-highlights.
			if (null != _context && null != itemToAdd && null != itemToAdd.Item2 && null != itemToAdd.Item2.Tag)
			{
				_context.SelectionSet.Add(itemToAdd.Item2.Tag);
			}
		}

		public override void ClearSelection()
		{
			if (null != _context)
			{
				_context .SelectionSet .Clear();
			}
		}

		public override PersistableTuple<Matrix4,IRenderBase> FilterSelection(PersistableTuple<Matrix4,IRenderBase>[]  ancestors)
		{
			PersistableTuple<Matrix4,IRenderBase> retval = null;

			// A null or empty path returns null, meaning nothing selectable was hit.
			if(null != ancestors && 0 != ancestors.Length)
			{
				/// Look for the leaf-most node with a tag that matches the filter.
				for (int i = ancestors.Length - 1; -1 != i; i--)
				{
					if
					(
						null != ancestors[i] && null != ancestors[i].Item2 && null != ancestors[i].Item2.Tag
					)
					{
						// An interface filter matches any tag type that implements it. A class
						// filter matches the type itself or a subclass. A filter that is neither
						// an interface nor a class matches nothing.
						Type tagType = ancestors[i].Item2.Tag.GetType();

						/// we care about the interface type, or subclasses for object types.
						if
						(
							(
								_selectionTypeFilter.IsInterface &&
								null != tagType.GetInterface(_selectionTypeFilter.FullName)
							)
							||
							(
								_selectionTypeFilter.IsClass &&
								(
									tagType.Equals(_selectionTypeFilter) ||
									tagType.IsSubclassOf(_selectionTypeFilter)
								)
							)
						)
						{
							retval = ancestors[i];
							break;
						}
					}
				}
			}

			return retval;
		}
		#endregion

		#region Taxon specific process.

		private void SetTabName(string name)
		{
			try
			{
				// If the view's parent is not that tab control, the cast gives null and the catch
				// below takes the exception, writing the name to the console instead.
				Crownwood.Magic.Controls.TabControl tp = ((System.Windows.Forms.UserControl)View).Parent as Crownwood.Magic.Controls.TabControl;
				tp.SelectedTab.Title = name;
			}
			catch
			{
        Console.WriteLine(name);
      }
		}
		public object ViewPart
		{
			set
			{
				_viewPart = value;
				RegenerateDisplayLists();
				Extent3d bb = BoundingBox();
				// maxDim is the box diagonal. For a box from (0,0,0) to (80,0,0), maxDim is 80,
				// GnomonLength becomes 0.8 and ZoomScaleFactor becomes 0.01 + 0.99*80/160 = 0.505,
				// reaching 1.0 at a diagonal of 160.
				double maxDim = (bb.Max - bb.Min).Length;

				// A zero or infinite extent, such as an empty scene, keeps the previous gnomon
				// length and zoom.
				if(MathUtil.IsNotZero(maxDim) && !double.IsInfinity(maxDim))
				{
					GnomonLength = maxDim*0.01;
					CameraTransform.ZoomScaleFactor = 0.01 + 0.99 * maxDim / 160.0;
				}
			}
			get
			{
				return _viewPart;
			}
		}

		/// <summary>
		/// Any change to any recorded geometry rebuilds the whole tree, not just the node that
		/// changed.
		/// </summary>
		private void viewPartRootTaxon_GeometryChanged(object sender, EventArgs e)
		{
			RegenerateDisplayLists();
		}

		private void RegenerateDisplayLists()
		{
			// Handlers come off the old geometry before the list is cleared, so geometry no longer
			// shown stops starting rebuilds.
			foreach(PersistableTuple<object,IGeometry,IRenderBase> pt in _viewPartGeometry)
			{
				if(null != pt.Item2)
				{
					pt.Item2.GeometryChanged -= new EventHandler(viewPartRootTaxon_GeometryChanged);
					pt.Item2 = null;
				}
			}
			_viewPartGeometry.Clear();

			RenderNode newBrepNode = new RenderNode(_ra);

			if (null != _viewPart)
			{
				string tabName = "";

				// An enumerable view part labels the tab "Multiple". A single object labels it
				// with its component name, or "Unknown".
				if(_viewPart is IEnumerable)
				{
					foreach(object o in (IEnumerable)_viewPart)
					{
						HandleObject(o, newBrepNode);
					}
					tabName = "Multiple";
				}
				else
				{
					tabName = HandleObject(_viewPart,newBrepNode);
				}
				SetTabName(tabName);

				/*
				 * Now that the render nodes are built, hook up listeners to the primitive geometry.
				 */
				if(0 != _viewPartGeometry.Count)
				{
					foreach(PersistableTuple<object,IGeometry,IRenderBase> pt in _viewPartGeometry)
					{
						if(null != pt.Item2)
						{
							pt.Item2.GeometryChanged += new EventHandler(viewPartRootTaxon_GeometryChanged);
						}
					}
				}
			}

			LockSceneGraph();
			// The new subtree replaces the old one and the highlight is recomputed under one lock,
			// so the swap and the re-highlight happen together.
			RenderNode oldBrepNode = _brepNode;
			_rootGraphNode.Children.Remove(oldBrepNode);
			_brepNode = newBrepNode;
			_rootGraphNode.Children.Add(_brepNode);
			UpdateSelectionSet();
			UnlockSceneGraph();
			
			UpdateScene(true);
			
			// The old branch is disposed only after it is off the graph and the scene has been
			// updated.
			if(null != oldBrepNode)
			{
				SafeRecursiveDisposeSceneGraphBranch(oldBrepNode);
			}
		}

		private string HandleObject(object theObject, RenderNode parent)
		{
			// Defaults:
			string objectName = "Unknown";

			// A data holder brings its Data object along, so geometry and children are gathered
			// from the holder and from its data.
			List<object> objList = new List<object>();
			objList.Add(theObject);
      if(theObject is IDataObjectHolder)
			{
				objList.Add(((IDataObjectHolder)theObject).Data);
      }

			// One object can add up to three geometries: itself as an IGeometry, its brep when it
			// is an IComponent (the non-aggregate one for an IConcept), and its DefaultGeometry.
			List<PersistableTuple<object, IGeometry>> geometryList = new List<PersistableTuple<object,IGeometry>>();
			foreach(object o in objList)
			{
				if(o is IGeometry)
				{
					geometryList.Add(new PersistableTuple<object,IGeometry>(o,(IGeometry)o));
				}
        if(o is IComponent)
				{
					IBrep brep = o is IConcept?((IConcept)o).NonAggregateBrep:((IComponent)o).Brep;
					if(null != brep)
					{
						geometryList.Add(new PersistableTuple<object,IGeometry>(o,brep));
					}
        }
        if(o is ICanElsaroGeorGeometry)
				{
					geometryList.Add(new PersistableTuple<object,IGeometry>(o,((ICanElsaroGeorGeometry)o).DefaultGeometry));
				}
      }
			// Every visited object gets its own tagged node, even with no geometry, so selection
			// and FindByTag can still reach it.
			RenderNode taxonRenderNode = new RenderNode();
			taxonRenderNode.Tag = theObject;
			parent.Children.Add(taxonRenderNode);

			if(theObject is IComponentTaxon)
			{
				IComponentTaxon component = theObject as IComponentTaxon;
        double[,] p;
				// Get the placement from the root taxonomy, if possible.
        if(component.Root is IComponentTaxonomy)
				{
					// The placement relative to the taxonomy root is used when one exists;
					// otherwise only the placement relative to the parent is used.
					p = ((IComponentTaxonomy)component.Root).ComputeComponentToRootPlacement(component).Matrix;
        }
				else
				{
					p = ((IComponentTaxon)theObject).ToParentPlacement.Matrix;
        }
				// The 4x4 double matrix is copied entry by entry, row by row, into the float
				// Matrix4, with each value narrowed to float.
				taxonRenderNode.Transformation = 
					new OpenTK.Matrix4((float)p[0, 0], (float)p[0, 1], (float)p[0, 2], (float)p[0, 3],
							(float)p[1, 0], (float)p[1, 1], (float)p[1, 2], (float)p[1, 3],
							(float)p[2, 0], (float)p[2, 1], (float)p[2, 2], (float)p[2, 3],
							(float)p[3, 0], (float)p[3, 1], (float)p[3, 2], (float)p[3, 3]);
				objectName = component.Name;
			}

			foreach(PersistableTuple<object,IGeometry> pt in geometryList)
			{
				IRenderBase rb = RenderGeometryFactory.FromGeometry(pt.Item2);
				if(null != rb)
				{
					rb.Tag = pt.Item1;
					taxonRenderNode.Children.Add(rb);
					// Each geometry is recorded with its owner and its render node. A geometry the
					// factory cannot render is still recorded with a null node so its
					// GeometryChanged event is still watched.
					_viewPartGeometry.Add(new PersistableTuple<object,IGeometry,IRenderBase>(pt.Item1,pt.Item2,rb));
				}
				else
				{
					_viewPartGeometry.Add(new PersistableTuple<object,IGeometry,IRenderBase>(pt.Item1,pt.Item2,null));
				}

				/* See if there is mass and center of mass to display */

				IMass imass = pt.Item2 as IMass;
				// The gnomon size grows with the cube root of the mass: a mass of 1000 gives 0.01
				// * 10 = 0.1.
				if(null != imass && Point3DVal.IsValid(imass.CenterOfMass))
				{
					taxonRenderNode.Children.Add
					(
						new RenderNode
						(
							_raCG, Matrix4.CreateTranslation((float)imass.CenterOfMass.X, (float)imass.CenterOfMass.Y, (float)imass.CenterOfMass.Z),
							new Gnomon3d(0.01 * System.Math.Pow(imass.Mass, 1.0/3.0))
						)
					);
				}

				IPointOfInterest pointOfInterest = pt.Item2 as IPointOfInterest;
				if(null != pointOfInterest && Point3DVal.IsValid(pointOfInterest.Location))
				{
					// A two-point polyline on one location, drawn with the point primitive, shows
					// the point of interest as a single marker.
					Polyline3d pl = new Polyline3d(new List<Point3DVal>() { pointOfInterest.Location, pointOfInterest.Location });
					IRenderBase poiNode = new RenderNode(_raPOI, Matrix4.Identity, pl);
					// The marker is tagged with the visited object, not the geometry's owner, so
					// picking it selects that object.
					poiNode.Tag = theObject;
					taxonRenderNode.Children.Add(poiNode);
					_viewPartGeometry.Add(new PersistableTuple<object,IGeometry,IRenderBase>(pt.Item1,pt.Item2,poiNode));
				}
			}

			/*
			 * Children may be supplied in three different forms.
			 */
			foreach(object o in objList)
			{
				if (null != o)
				{
          /*
					 * If the supplied object is a Taxonomy, then its looping will take priority
					 * over the loop over its child record.
					 */
					ITaxonomy tax = o as ITaxonomy;
					if(null != tax)
					{
						foreach (ITaxon taxon in tax)
						{
							HandleObject(taxon,taxonRenderNode);
						}
					}
					/*
					 * If the supplied object supports the Decomposable interface, then loop over its
					 * parts in the same manner.
					 */
					IDecomposable decomposable = o as IDecomposable;
					if (null != decomposable)
					{
						foreach (IDecomposedPart part in decomposable)
						{
							HandleObject(part,taxonRenderNode);
						}
						// A decomposable object's parts come only from its enumeration, so the
						// reflection lookup below is skipped for it.
						continue;
					}
					/*
					 * Otherwise, look for parts to display by reflection, using the attributes.
					 */
					foreach(MemberInfo mi in DecomposableImpl.FindDecomposablePartMembers(o))
					{
						IDecomposedPart part = DecomposableImpl.GetPartForObject(o,mi);
						if(null != part)
						{
							HandleObject(part,taxonRenderNode);
						}
					}
				}
			}
			return objectName;
		}

		/// <summary>
		/// Visits the nodes in the scene graph, ultimately calling vnd for each member.
		/// </summary>
		/// <param name="vnd">The delegate to use to visit and nodes.  If it returns "false", stop visiting.</param>
		public void VisitNodes(VisitNodesDelegate vnd)
		{
			if(null != vnd)
			{
				// The try/finally releases the scene-graph lock even when the visitor throws.
				LockSceneGraph();
				try
				{
					RecursiveVisitNodes(RootNode, vnd);
				}
				finally
				{
					UnlockSceneGraph();
				}
			}
		}

		/// <summary>
		/// Delegate for the VisitNodes interface.  Return "false" to halt visitation.
		/// </summary>
		/// <param name="node">The node being visited.</param>
		/// <param name="obj">The tag attached to the node by the presenter.</param>
		/// <returns>True if visiting should continue, False if visitation should stop.</returns>
		public delegate bool VisitNodesDelegate(IRenderBase node, object obj);

		private bool RecursiveVisitNodes(IRenderBase rb, VisitNodesDelegate vnd)
		{
			// Nodes are visited depth first, parent before children. Untagged nodes are not passed
			// to the visitor, but their children still are.
			if(null != rb)
			{
				/// We call the visitor, but do not continue, if the visitor so dictates.
				if(null != rb.Tag && !vnd(rb,rb.Tag))
				{
					return false;
				}
				IRenderNode rn = rb as IRenderNode;
				if(null != rn)
				{
					foreach(IRenderBase child in rn.Children)
					{
						if(!RecursiveVisitNodes(child,vnd))
						{
							// A false from any descendant passes up through every level and ends
							// the whole walk.
							return false;
						}
					}
				}
			}
			return true;
		}

		#endregion Taxon specific process.

		protected override int TotalFrameCount(object token)
		{
			// 72 frames, each turning the camera 5 degrees, make one full 360-degree orbit.
			return 72;
		}

		protected override double FrameRate(object token)
		{
			// At 9 frames per second, the 72-frame orbit lasts 8 seconds.
			return 9.0;
		}

		protected override bool AdvanceFrame(object token, int frameNumber)
		{
			double x = CameraTransform.Position.X - CameraTransform.Target.X;
			double y = CameraTransform.Position.Y - CameraTransform.Target.Y;
			// The camera turns about a vertical axis through the target. The horizontal radius and
			// the camera height stay fixed while the angle grows by 5 degrees per frame.
			double theta = System.Math.Atan2(y,x) + 5.0 * System.Math.PI / 180.0;
			double r = System.Math.Sqrt(x*x + y*y);
			CameraTransform.Position.SetCanonical
				(CameraTransform.Target.X + r * System.Math.Cos(theta),
				CameraTransform.Target.Y + r * System.Math.Sin(theta),
				CameraTransform.Position.Z);
			return true;
		}
	}
}
