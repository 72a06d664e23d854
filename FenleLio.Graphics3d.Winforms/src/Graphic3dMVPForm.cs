namespace FenleLio.Graphics3d.Winforms
{
	using System.Windows.Forms;

	using OpenTK;

	using FenleLio.Utilities;

	/// <summary>
	/// A superclass of forms which have graphics in the form of
	/// a 4x4 matrix per <see cref="IGraphic3dMVPPresenter"/>
	/// </summary>
	public partial class Graphic3dMVPForm : Form
	{
		#region ctor
		/// <summary>
		/// Construct the Graphic3dMVPForm form
		/// </summary>
		public Graphic3dMVPForm()
		{
			InitializeComponent();
		}
		#endregion

		#region attributes
		/// <summary>
		/// The view of the model
		/// </summary>
		protected IGraphic3dMVPView _view;
		#endregion

		#region methods
		/// <summary>
		/// Create the view in subclasses
		/// </summary>
		/// <returns>The view of the model</returns>
		protected virtual IGraphic3dMVPView CreateView()
		{
			// The default view is bound to this form's GLControl; subclasses override CreateView
			// to supply their own presenter and view types.
			return new Graphic3dMVPView<Graphic3dMVPPresenter<IGraphic3dMVPView<IGraphic3dMVPPresenter>, IGraphic3dMVPPresenter>, IGraphic3dMVPPresenter, IGraphic3dMVPView<IGraphic3dMVPPresenter>>(this._glControl);
		}
		#endregion

		#region properties
		/// <summary>
		/// Get the view of the model
		/// </summary>
		public IGraphic3dMVPView View
		{
			get
			{
				// The view is created on first access, so CreateView overrides in subclasses run
				// after the base constructor has built _glControl.
				if (_view == null)
				{
					_view = CreateView();
				}
				return _view;
			}
		}
		#endregion
	}
}
