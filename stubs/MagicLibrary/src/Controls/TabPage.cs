// A small stand-in for Crownwood.Magic.Controls.TabPage, written from the project's calls
// (new TabPage(title, control[, null]), Title, Control, Selected).
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.Magic.Controls
{
	/// <summary>
	/// One tab: a title and the control shown while the tab is selected. The control is placed
	/// directly in the tab control, so its Parent is the <see cref="TabControl"/>.
	/// </summary>
	public class TabPage
	{
		private string _title;
		private bool _selectWhenAdded;

		public TabPage(string title, Control control)
			: this(title, control, null)
		{
		}

		/// <param name="image">Drawn before the title on the tab; may be null.</param>
		public TabPage(string title, Control control, Image image)
		{
			_title = title ?? string.Empty;
			Control = control;
			Image = image;
		}

		/// <summary>
		/// Text of the tab; changing it redraws the tab strip.
		/// </summary>
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value ?? string.Empty;
				if (Owner != null)
					Owner.OnPageChanged();
			}
		}

		public Control Control { get; }

		/// <summary>
		/// Whether this is the selected tab of its tab control. Set before the page is added,
		/// the page becomes selected when it is added.
		/// </summary>
		public bool Selected
		{
			get { return Owner != null ? Owner.SelectedTab == this : _selectWhenAdded; }
			set
			{
				if (Owner != null)
				{
					if (value)
						Owner.SelectedTab = this;
				}
				else
				{
					_selectWhenAdded = value;
				}
			}
		}

		internal Image Image { get; }

		internal TabControl Owner { get; set; }

		internal bool TakeSelectWhenAdded()
		{
			bool wanted = _selectWhenAdded;
			_selectWhenAdded = false;
			return wanted;
		}
	}
}
