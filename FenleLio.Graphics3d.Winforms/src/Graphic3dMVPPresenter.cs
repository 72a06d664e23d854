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
		    set
		    {
		        _view = value;
		        // The view sets itself here with its GL context current, so the shader program is
		        // built now.
		        if (null != _view)
		            CreateShaders();
		        OnViewSet();
		    }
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

		/// <summary>
		/// Without a view there is nothing to redraw.
		/// </summary>
		protected override void UpdateScene(bool immediate)
		{
			if (null != _view)
				_view.UpdateScene(immediate);
		}

		/// <summary>
		/// False without a view: there is then no GL context to make current.
		/// </summary>
		protected override bool MakeCurrent()
		{
			return null != _view && _view.MakeCurrent();
		}

		protected override void SafeInvokeAsync(System.Delegate threadDelegate, object[] theArguments)
		{
			if (null != _view)
				_view.SafeInvokeAsync(threadDelegate, theArguments);
		}
	}
}
