namespace Pritatia.Controls
{
	#region Using Directives

	using System.Drawing;
	using System.Windows.Forms;

	using Aga.Controls2.Tree;
	using Aga.Controls2.Tree.NodeControls;

	using Pritatia.Properties;

	#endregion Using Directives

	/// <summary>
	/// Draws an indicator showing whether a layer node is the current layer
	/// </summary>
	public class NodeCurrentLayerCheckbox : InteractiveControl
	{
		#region Constructor

		/// <summary>
		/// Inititalize the images to be drawn
		/// </summary>
		public NodeCurrentLayerCheckbox()
		{
			// The white background of each resource image is made transparent so the row
			// background shows through when drawn.
			m_pCheckedImage = Resources.imageLayerCurrent;
			m_pCheckedImage.MakeTransparent(Color.White);
			m_pUncheckedImage = Resources.imageLayerNotCurrent;
			m_pUncheckedImage.MakeTransparent(Color.White);

			// Zero margin keeps the 13 by 13 indicator flush with the left of its column.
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

			// Get the bounds for the state image
			Rectangle rect = GetBounds( node, context );

			// Determine the state image
			if ( IsCurrentLayer( node ) ) // If is current
				img = m_pCheckedImage;
			else
				img = m_pUncheckedImage;

			// Draw the node
			context.Graphics.DrawImage( img, rect.Location );
		}

		/// <summary>
		/// Test if the node is the current layer
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		protected virtual bool IsCurrentLayer( TreeNodeAdv node )
		{
			if ( node.Tag is RhinoTreeNode )
				return ( node.Tag as RhinoTreeNode ).IsCurrentLayer;

			// Nodes whose tag is not a layer node are never shown as current and cannot be made
			// current.
			return false;
		}

		protected virtual void SetNodeCurrent( TreeNodeAdv node )
		{
			if ( node.Tag == null || !( node.Tag is RhinoTreeNode ) )
				return;

			// Begin and end wrap the change so one undo step restores the previous current layer;
			// the record is opened only after the tag check, so non-layer nodes never open an
			// empty record.
			RhinoTreeNode.GetDoc().BeginUndoRecord( "" );
			( node.Tag as RhinoTreeNode ).SetAsCurrentLayer();
			RhinoTreeNode.GetDoc().EndUndoRecord();
		}

		#endregion Methods

		#region Member Functions

		/// <summary>
		/// See <see cref="Aga.Controls2.Tree.NodeControls.InteractiveControl.MouseDown"/> for more details.
		/// </summary>
		/// <param name="args"></param>
		public override void MouseDown( TreeNodeAdvMouseEventArgs args )
		{
			// A fresh draw context carries only the control bounds, which is enough for GetBounds
			// to give the hit area of the indicator in view coordinates.
			DrawContext c = new DrawContext();
			c.Bounds = args.ControlBounds;
			Rectangle rect = GetBounds( args.Node, c );

			if ( args.Button != MouseButtons.Left )
				return;

			if ( !this.IsEditEnabled( args.Node ) )
				return;

			if ( !rect.Contains( args.ViewLocation ) )
				return;

			// Clicking the layer that is already current changes nothing, but the view still
			// refreshes and the click is still consumed.
			if ( !IsCurrentLayer( args.Node ) )
				SetNodeCurrent( args.Node );

			Parent.UpdateView();
			args.Handled = true;
		}

		/// <summary>
		/// See <see cref="Aga.Controls2.Tree.NodeControls.InteractiveControl.MouseDoubleClick"/> for more details.
		/// </summary>
		/// <param name="args"></param>
		public override void MouseDoubleClick( TreeNodeAdvMouseEventArgs args )
		{
			// Double clicks are swallowed so they do not also trigger the tree's own double-click
			// handling on the indicator cell.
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

			// Space acts only when exactly one node is selected, since only one layer can be
			// current; with zero or several selected the key is still consumed.
			if ( Parent.SelectedNodes.Count == 1 && !IsCurrentLayer( Parent.SelectedNode ) )
				SetNodeCurrent( Parent.SelectedNode );

			args.Handled = true;
		}

		#endregion Member Functions

		#region Member Variables

		private Bitmap m_pCheckedImage;			// Image for the current layer
		private Bitmap m_pUncheckedImage;		// Image for other layers

		#endregion Member Variables
	}
}
