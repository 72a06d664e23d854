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
	/// Draws a checkbox that is given a check state of unknown
	/// </summary>
	public class NodeCustomCheckBox : NodeCheckBox
	{
		#region Constructor/Destructor

		/// <summary>
		/// Default constructor
		/// </summary>
		public NodeCustomCheckBox() : this( string.Empty )
		{
		}

		/// <summary>
		/// Create a node check box interface
		/// </summary>
		/// <param name="propertyName"></param>
		public NodeCustomCheckBox( string propertyName ) : base( propertyName )
		{
			// These defaults can be replaced through the image properties below; Draw reads the
			// fields on every call, so a replacement takes effect on the next repaint.
			m_pCheckedImage = Resources.imageChecked;
			m_pUncheckedImage = Resources.imageUnchecked;
			m_pUnknownImage = Resources.imageUnknownCheckState;
		}

		#endregion Constructor/Destructor

		#region Methods

		/// <summary>
		/// See <see cref="Aga.Controls2.Tree.NodeControls.NodeCheckBox.MeasureSize"/> for more details.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override Size MeasureSize( TreeNodeAdv node, DrawContext context )
		{
			// The size comes from the checked image, so all three state images are expected to
			// share its dimensions.
			return new Size( m_pCheckedImage.Size.Height, m_pCheckedImage.Size.Width );
		}

		/// <summary>
		/// See <see cref="Aga.Controls2.Tree.NodeControls.NodeCheckBox.Draw"/> for more details.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="context"></param>
		public override void Draw( TreeNodeAdv node, DrawContext context )
		{
			Image img; // Image to draw for this node

			// Get the bounds for the state image
			Rectangle rect = GetBounds( node, context );

			// Determine the state image
			CheckState chkState = GetCheckState( node );
			// Any state other than Checked or Unchecked, including Indeterminate, falls through to
			// the unknown image.
			if ( chkState == CheckState.Checked ) // If is checked
				img = m_pCheckedImage; // Set to be checked
			else if ( chkState == CheckState.Unchecked ) // If is unchecked
				img = m_pUncheckedImage;
			else // If this is the unknown state
				img = m_pUnknownImage;

			// Draw the node
			context.Graphics.DrawImage( img, rect.Location );
		}

		#endregion Methods

		#region Member Variables

		private Image m_pCheckedImage;		// Image for checked items
		private Image m_pUncheckedImage;	// Image for unchecked items
		private Image m_pUnknownImage;		// Image for unknown check state

		#endregion Member Variables

		#region Properties

		/// <summary>
		/// A replacement image should be non-null, since Draw passes it straight to DrawImage.
		/// </summary>
		public Image CheckedImage 
		{
			get { return m_pCheckedImage; }
			set { m_pCheckedImage = value; }
		}
		public Image UncheckedImage
		{
			get { return m_pUncheckedImage; }
			set { m_pUncheckedImage = value; }
		}
		public Image UnknownImage
		{
			get { return m_pUnknownImage; }
			set { m_pUnknownImage = value; }
		}

		#endregion Properties
	}
}
