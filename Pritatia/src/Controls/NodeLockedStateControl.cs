namespace Pritatia.Controls
{
	#region Using Directives

	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Aga.Controls2.Tree;
	using Aga.Controls2.Tree.NodeControls;

	using Pritatia.Properties;

	#endregion Using Directives

	/// <summary>
	/// Draws and toggles the locked state of a layer node
	/// </summary>
	public class NodeLockedStateControl : InteractiveControl
	{
		#region Constructor

		/// <summary>
		/// Inititalize the images
		/// </summary>
		public NodeLockedStateControl()
		{
			// Each image is made transparent on white so the row background shows behind it.
			m_pUnlockedUnlockedImage = Resources.imageLayerUnlocked;
			m_pUnlockedUnlockedImage.MakeTransparent( Color.White );
			m_pUnlockedLockedImage = Resources.imageLayerLocked;
			m_pUnlockedLockedImage.MakeTransparent( Color.White );
			m_pLockedImage = Resources.imageLayerParentLocked;
			m_pLockedImage.MakeTransparent( Color.White );

			this.LeftMargin = 0;
		}

		#endregion Constructor

		#region Methods

		/// <summary>
		/// See <see cref="Aga.Controls2.Tree.NodeControls.InteractiveControl.MeasureSize"/> for more details.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override Size MeasureSize( TreeNodeAdv node, DrawContext context )
		{
			// The fixed size matches the 13 pixel indicator images.
			return new Size( 13, 13 );
		}

		/// <summary>
		/// See <see cref="Aga.Controls2.Tree.NodeControls.InteractiveControl.Draw"/> for more details.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="context"></param>
		public override void Draw( TreeNodeAdv node, DrawContext context )
		{
			Image img; // Image to draw for this node

			// The current layer shows no locked state
			if ( node.Tag is RhinoTreeNode && ( node.Tag as RhinoTreeNode ).IsCurrentLayer )
				return;

			// Get the bounds for the state image
			Rectangle rect = GetBounds( node, context );

			// Determine the state image
			switch ( GetNodeState( node ) )
			{
				case RhinoTreeNode.LockedState.unlocked: // If is unlocked
					img = m_pUnlockedUnlockedImage;
					break;

				case RhinoTreeNode.LockedState.locked: // If is locked
					img = m_pUnlockedLockedImage;
					break;

				// Unknown enum values share the parent-locked image through the default label.
				case RhinoTreeNode.LockedState.parent_locked: // If a parent is locked
				default:
					img = m_pLockedImage;
					break;
			}

			// Draw the node
			context.Graphics.DrawImage( img, rect.Location );
		}

		/// <summary>
		/// Get the node state from the RhinoTreeNode
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		protected virtual RhinoTreeNode.LockedState GetNodeState( TreeNodeAdv node )
		{
			if ( node.Tag is RhinoTreeNode )
				return ( node.Tag as RhinoTreeNode ).GetLockedState();

			// A node with no layer tag is treated as parent-locked, which also selects the default
			// image in Draw.
			return RhinoTreeNode.LockedState.parent_locked;
		}

		/// <summary>
		/// Set the node locked state for all selected noddes
		/// </summary>
		protected virtual void SetSelectedNodesLockedState( bool bLocked )
		{
			// Get the selected nodes and update their node locked state
			RhinoTreeNode.GetDoc().BeginUndoRecord( "" );
			// The selection is copied to an array first, so changing lock states cannot disturb
			// the collection while it is being walked.
			TreeNodeAdv[] selectedNodes = new TreeNodeAdv[ Parent.SelectedNodes.Count ];
			Parent.SelectedNodes.CopyTo( selectedNodes, 0 );
			foreach ( TreeNodeAdv node in selectedNodes )
			{
				if ( !( node.Tag is RhinoTreeNode ) )
					continue;

				// The current layer is skipped because it is never shown with a lock state.
				if ( ( node.Tag as RhinoTreeNode ).IsCurrentLayer )
					continue;

				( node.Tag as RhinoTreeNode ).SetLocked( bLocked, true );
			}
			RhinoTreeNode.GetDoc().EndUndoRecord();

			// Redraw the view
			RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().Redraw();
		}

		/// <summary>
		/// Checkbox mouse down handler function, Handles updating the check state
		/// </summary>
		/// <param name="args"></param>
		private void ToggleLockedState( TreeNodeAdvMouseEventArgs args )
		{
			// The new value comes from the clicked node: a locked node unlocks the selection,
			// while an unlocked or parent-locked node locks it.
			SetSelectedNodesLockedState( GetNodeState( args.Node ) != RhinoTreeNode.LockedState.locked );

			this.Parent.UpdateView();
		}
		#endregion Methods

		#region Member Functions

		/// <summary>
		/// See <see cref="Aga.Controls2.Tree.NodeControls.InteractiveControl.MouseDown"/> for more details.
		/// </summary>
		/// <param name="args"></param>
		public override void MouseDown( TreeNodeAdvMouseEventArgs args )
		{
			if ( args.Button != MouseButtons.Left )
				return;

			if ( !( args.Node.Tag is RhinoTreeNode ) )
				return;

			if ( !this.IsEditEnabled( args.Node ) )
				return;

			DrawContext c = new DrawContext();
			c.Bounds = args.ControlBounds;
			Rectangle rect = GetBounds( args.Node, c );

			if ( !rect.Contains( args.ViewLocation ) )
				return;

			// Only act on selected nodes
			if ( !args.Node.IsSelected )
				return;

			// Ignore clicks with modifier keys held down
			if ( args.ModifierKeys != Keys.None )
				return;

			// Update the checkbox display
			ToggleLockedState( args );
			args.Handled = true;
		}

		/// <summary>
		/// See <see cref="Aga.Controls2.Tree.NodeControls.InteractiveControl.PostInputMouseDown"/> for more details.
		/// </summary>
		/// <param name="args"></param>
		public override void PostInputMouseDown( TreeNodeAdvMouseEventArgs args )
		{
			// This runs after the tree has processed the click, so the selection already includes
			// the clicked node when the toggle is applied.
			if ( args.Button != MouseButtons.Left )
				return;

			if ( !( args.Node.Tag is RhinoTreeNode ) )
				return;

			if ( !this.IsEditEnabled( args.Node ) )
				return;

			DrawContext c = new DrawContext();
			c.Bounds = args.ControlBounds;
			Rectangle rect = GetBounds( args.Node, c );

			if ( !rect.Contains( args.ViewLocation ) )
				return;

			// Update the checkbox display
			ToggleLockedState( args );
			args.Handled = true;
		}

		/// <summary>
		/// See <see cref="Aga.Controls2.Tree.NodeControls.InteractiveControl.MouseDoubleClick"/> for more details.
		/// </summary>
		/// <param name="args"></param>
		public override void MouseDoubleClick( TreeNodeAdvMouseEventArgs args )
		{
			// Double clicks are consumed so rapid clicks on the lock cell do not reach the tree's
			// double-click handling.
			args.Handled = true;
		}

		/// <summary>
		/// See <see cref="Aga.Controls2.Tree.NodeControls.InteractiveControl.KeyDown"/> for more details.
		/// </summary>
		/// <param name="args"></param>
		public override void KeyDown( KeyEventArgs args )
		{
			if ( args.KeyCode != Keys.Space )
				return;

			if ( !this.EditEnabled )
				return;

			try
			{
				// BeginUpdate and EndUpdate in try/finally suppress repaints during the change and
				// restore painting even if setting a lock throws.
				Parent.BeginUpdate();

				if ( Parent.CurrentNode != null )
				{
					// As with the mouse, the new state comes from the focused node rather than
					// from each selected node.
					bool newChkState = GetNodeState( Parent.CurrentNode ) != RhinoTreeNode.LockedState.locked;

					foreach ( TreeNodeAdv node in Parent.SelectedNodes )
					{
						if ( node.Tag is RhinoTreeNode && ( node.Tag as RhinoTreeNode ).IsCurrentLayer )
							continue;

						// Set the check states for the line
						SetSelectedNodesLockedState( newChkState );
					}
				}
			}
			finally
			{
				Parent.EndUpdate();
			}

			args.Handled = true;
		}

		#endregion Member Functions

		#region Member Variables

		private Bitmap m_pUnlockedUnlockedImage;		// Image for unlocked layers
		private Bitmap m_pUnlockedLockedImage;		// Image for locked layers
		private Bitmap m_pLockedImage;		// Image for layers with a locked parent

		#endregion Member Variables
	}
}
