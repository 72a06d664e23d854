/*
 * Menu item that is also a menu, so it can hold subitems. It adds text, a shortcut, visible,
 * enabled and checked flags and an optional command.
 */
using System;
using FenleLio.Framework.Business;

namespace FenleLio.Framework.Client
{
	public class UIMenuItem : UIMenu, IMenuItem
	{
		protected String _text;
		protected String _shortCut;
		protected Boolean _isVisible;
		protected Boolean _isEnabled;
		protected Boolean _isChecked;
		protected ICommand _command;

		#region ctor
		/// <summary>
		/// The protected constructor starts hidden and disabled, unlike the public one, which
		/// defaults to visible and enabled.
		/// </summary>
		protected UIMenuItem()
		{
			_text = "";
			_shortCut = "";
			_isVisible = false;
			_isEnabled = false;
			_isChecked = false;
			_command = null;
		}

		/// <summary>
		/// The implicit call to the protected UIMenu constructor gives an empty name and an empty
		/// item list. Only the parent is set here, replacing the base's null.
		/// </summary>
		public UIMenuItem(String text, IMenu parent, ICommand command = null, String shortCut = "", Boolean isVisible = true, Boolean isEnabled = true, Boolean isChecked = false)
		{
			_text = text;
			_parent = parent;
			_command = command;
			_shortCut = shortCut;
			_isVisible = isVisible;
			_isEnabled = isEnabled;
			_isChecked = isChecked;
		}
		#endregion

		#region IMenuItem Members
		public String Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public String ShortCut
		{
			get { return _shortCut; }
			set { _shortCut = value; }
		}

		public Boolean IsVisible
		{
			get { return _isVisible; }
			set { _isVisible = value; }
		}

		public Boolean IsEnabled
		{
			get { return _isEnabled; }
			set { _isEnabled = value; }
		}

		public Boolean IsChecked
		{
			get { return _isChecked; }
			set { _isChecked = value; }
		}
		#endregion


		#region ICommandHolder Members
		public ICommand Command
		{
			get { return _command; }
			set { _command = value; }
		}
		#endregion
	}
}
