// A small stand-in for Crownwood.Magic.Docking.WindowContent, written from the project's calls
// (returned by AddContentWithState, passed to AddContentToWindowContent).
using System.Collections.Generic;
using System.Windows.Forms;

namespace Crownwood.Magic.Docking
{
	/// <summary>
	/// A window docked on one edge of the host form, showing its visible contents as tabs. It
	/// hides itself, with its splitter, while none of its contents is visible.
	/// </summary>
	public class WindowContent : Panel
	{
		private readonly List<Content> _contents = new List<Content>();
		private readonly System.Windows.Forms.TabControl _tabs;

		internal WindowContent(State state)
		{
			State = state;
			Dock = ToDockStyle(state);
			if (Dock == DockStyle.Right)
				Width = 220;
			else
				Height = 150;
			Splitter = new Splitter { Dock = Dock };
			_tabs = new System.Windows.Forms.TabControl { Dock = DockStyle.Fill };
			Controls.Add(_tabs);
		}

		internal State State { get; }

		/// <summary>
		/// The bar that resizes the window; it sits on the window's inner side.
		/// </summary>
		internal Splitter Splitter { get; }

		internal IList<Content> Contents
		{
			get { return _contents; }
		}

		internal void AddContent(Content content)
		{
			if (!_contents.Contains(content))
				_contents.Add(content);
			content.Window = this;
			content.LastState = State;
			if (content.Page == null)
			{
				content.Page = new System.Windows.Forms.TabPage(content.Title);
				if (content.Control != null)
				{
					content.Control.Dock = DockStyle.Fill;
					content.Page.Controls.Add(content.Control);
				}
			}
			RefreshPages();
		}

		internal void RemoveContent(Content content)
		{
			_contents.Remove(content);
			if (content.Window == this)
				content.Window = null;
			if (content.Page != null && _tabs.TabPages.Contains(content.Page))
				_tabs.TabPages.Remove(content.Page);
			RefreshPages();
		}

		/// <summary>
		/// Shows one tab per visible content, in the order they were added.
		/// </summary>
		internal void RefreshPages()
		{
			System.Windows.Forms.TabPage selected = _tabs.SelectedTab;
			_tabs.SuspendLayout();
			_tabs.TabPages.Clear();
			_tabs.ImageList = null;
			bool any = false;
			foreach (Content c in _contents)
			{
				if (!c.Visible || c.Page == null)
					continue;
				if (_tabs.ImageList == null && c.ImageList != null)
					_tabs.ImageList = c.ImageList;
				if (c.ImageList != null && c.ImageList == _tabs.ImageList)
					c.Page.ImageIndex = c.ImageIndex;
				_tabs.TabPages.Add(c.Page);
				any = true;
			}
			if (selected != null && _tabs.TabPages.Contains(selected))
				_tabs.SelectedTab = selected;
			_tabs.ResumeLayout();
			Visible = any;
			Splitter.Visible = any;
		}

		internal void SelectContent(Content content)
		{
			if (content.Page != null && _tabs.TabPages.Contains(content.Page))
				_tabs.SelectedTab = content.Page;
		}

		private static DockStyle ToDockStyle(State state)
		{
			switch (state)
			{
				case State.DockBottom:
					return DockStyle.Bottom;
				default:
					return DockStyle.Right;
			}
		}
	}
}
