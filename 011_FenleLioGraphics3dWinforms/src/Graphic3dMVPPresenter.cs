namespace FenleLio.Graphics3d.Winforms
{
	/// <summary>
	/// Summary description for Graphic3dMVPPresenter.
	/// </summary>
	public class Graphic3dMVPPresenter<TView, TPresenterInterface> : Graphic3dMVPPresenterBase where TView : IGraphic3dMVPView<TPresenterInterface> where TPresenterInterface :IGraphic3dMVPPresenter
	{

		// Reference to the view required in an MVP design
		private TView _view;

		// Ctor for the sub-types...
		public Graphic3dMVPPresenter()
		{
		}

		public TView View
		{
		    get { return _view;  }
		    set { _view = value; }
		}

        protected  virtual void OnViewSet()
		{
		    
		}

		// What they do use
		public Graphic3dMVPPresenter(TView vw)
		{
			View = vw;
		}
		
		/// <summary>
		/// Hands the typed view back to the base class, which only knows the view through the
		/// non-generic IGraphic3dMVPView interface.
		/// </summary>
		protected override IGraphic3dMVPView InternalGetView()
		{
			return _view;
		}
	}
}
