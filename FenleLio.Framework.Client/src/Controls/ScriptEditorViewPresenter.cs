/*
 * Presenter for a script editor view. It exposes a fixed language and line-number margin width,
 * holds a file path, and asks the view to initialize its controls once the view reports ready.
 */
using System;

namespace FenleLio.Framework.Client.Controls
{
	public class ScriptEditorViewPresenter : PresenterBase<IScriptEditorView>
	{
		#region Fields
		private String _language;
		private const Int32 LINE_NUMBERS_MARGIN_WIDTH = 45;
		private String _filePath;
		#endregion

		#region ctor
		public ScriptEditorViewPresenter() 
		{
			// Language has no setter, so this value stays for the presenter's whole lifetime.
			_language = "python";
		}
		#endregion

		#region PresenterBase Overrides
		public override void OnViewReady()
		{
			base.OnViewReady();
			// The base hook runs first, then the view builds its controls.
			this.View.InitializeControls();
		}
		#endregion

		#region Properties
		public String Language
		{
			get
			{
				return _language;
			}
		}

		public Int32 LineNumberMarginWidth
		{
			get
			{
				return LINE_NUMBERS_MARGIN_WIDTH;
			}
		}

		public String FilePath
		{
			get {return _filePath;}
			set {_filePath = value; }
		}
		#endregion
	}//class ScriptEditorViewPresenter : PresenterBase
}//namespace Controls
