/*
 * Generic base for presenters that hold a view of type TView. It offers overridable view hooks and
 * the standard dispose pattern, in which subclasses override Dispose(Boolean).
 */
using System;

namespace FenleLio.Framework.Client
{
	/// <summary>
	/// Base class, for creating a Presenter, in a CommandProcessor's
	/// Document/View/Presenter/Context architecture.
	/// </summary>
	public abstract class PresenterBase<TView> : IDisposable
	{
		#region Fields
		protected TView _view;
		#endregion

		#region ctor
		public PresenterBase() { }

		public PresenterBase(TView view)
		{
			_view = view;
		}

		#endregion

		#region Properties
		public virtual TView View
		{
			get { return _view; }
			set { _view = value; }
		}
		#endregion

		#region Methods

		protected virtual void CloseView() { }

		public virtual void OnViewReady() { }
		#endregion

		#region Dispose Mechanics
		~PresenterBase()
		{
			Dispose(false);
		}

		/// <summary>
		/// Suppressing finalization means the finalizer's Dispose(false) path runs only for
		/// presenters that were never disposed explicitly.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Subclasses release resources here. disposing is false when this is called from the
		/// finalizer, and then other managed objects should not be touched.
		/// </summary>
		protected virtual void Dispose(Boolean disposing) { }
		#endregion
	}
}
