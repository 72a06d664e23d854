// A small stand-in for Crownwood.Magic.Controls.TabControl, written from the project's calls
// (SelectedTab, TabPageFromPoint, and page controls whose Parent is the tab control).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Collections;

namespace Crownwood.Magic.Controls
{
	/// <summary>
	/// A strip of tabs over a page area. Only the selected page's control is visible; the others
	/// stay in the control hidden. The cross at the right of the strip closes the selected page.
	/// </summary>
	public class TabControl : Control
	{
		private const int TabPadding = 6;
		private const int IconSize = 16;
		private const int CloseBoxSize = 12;

		private readonly TabPageCollection _tabPages = new TabPageCollection();
		private TabPage _selectedTab;

		public TabControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
			         | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			_tabPages.PageAdded += OnPageAdded;
			_tabPages.PageRemoved += OnPageRemoved;
		}

		/// <summary>
		/// Raised by the close cross with the selected page; with no handler the page is removed.
		/// </summary>
		internal event Action<TabPage> CloseRequested;

		internal TabPageCollection TabPages
		{
			get { return _tabPages; }
		}

		/// <summary>
		/// The page whose control is shown, or null when there are no pages.
		/// </summary>
		public TabPage SelectedTab
		{
			get { return _selectedTab; }
			set
			{
				if (value != null && value.Owner != this)
					throw new ArgumentException("The page is not in this tab control.", "value");
				if (_selectedTab == value)
					return;
				_selectedTab = value;
				foreach (TabPage page in _tabPages)
				{
					if (page.Control != null)
						page.Control.Visible = page == _selectedTab;
				}
				PerformLayout();
				Invalidate();
			}
		}

		/// <summary>
		/// The page whose tab is under <paramref name="point"/> (client coordinates), or null.
		/// </summary>
		public TabPage TabPageFromPoint(Point point)
		{
			List<Rectangle> rects = TabRectangles();
			for (int i = 0; i < rects.Count; i++)
			{
				if (rects[i].Contains(point))
					return _tabPages[i];
			}
			return null;
		}

		internal void OnPageChanged()
		{
			Invalidate();
		}

		private int HeaderHeight
		{
			get { return Math.Max(Font.Height, IconSize) + 2 * TabPadding; }
		}

		private Rectangle PageArea
		{
			get
			{
				int header = HeaderHeight;
				return new Rectangle(0, header, ClientSize.Width, Math.Max(0, ClientSize.Height - header));
			}
		}

		private Rectangle CloseBox
		{
			get
			{
				return new Rectangle(ClientSize.Width - CloseBoxSize - TabPadding,
				                     (HeaderHeight - CloseBoxSize) / 2, CloseBoxSize, CloseBoxSize);
			}
		}

		private List<Rectangle> TabRectangles()
		{
			List<Rectangle> rects = new List<Rectangle>(_tabPages.Count);
			int x = 2;
			int height = HeaderHeight - 2;
			foreach (TabPage page in _tabPages)
			{
				int width = TextRenderer.MeasureText(page.Title, Font).Width + 2 * TabPadding;
				if (page.Image != null)
					width += IconSize + 2;
				rects.Add(new Rectangle(x, 2, width, height));
				x += width;
			}
			return rects;
		}

		private void OnPageAdded(TabPage page)
		{
			if (page.Owner != null && page.Owner != this)
				page.Owner.TabPages.Remove(page);
			page.Owner = this;
			bool select = page.TakeSelectWhenAdded() || _selectedTab == null;
			if (page.Control != null)
			{
				page.Control.Visible = false;
				Controls.Add(page.Control);
			}
			if (select)
				SelectedTab = page;
			PerformLayout();
			Invalidate();
		}

		private void OnPageRemoved(TabPage page)
		{
			bool wasSelected = page == _selectedTab;
			if (wasSelected)
				_selectedTab = null;
			page.Owner = null;
			if (page.Control != null && Controls.Contains(page.Control))
				Controls.Remove(page.Control);
			// The last remaining page takes over from a removed selected page.
			if (wasSelected && _tabPages.Count > 0)
				SelectedTab = _tabPages[_tabPages.Count - 1];
			Invalidate();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (_selectedTab != null && _selectedTab.Control != null)
				_selectedTab.Control.Bounds = PageArea;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			if (_selectedTab != null && CloseBox.Contains(e.Location))
			{
				if (CloseRequested != null)
					CloseRequested(_selectedTab);
				else
					_tabPages.Remove(_selectedTab);
				return;
			}
			TabPage page = TabPageFromPoint(e.Location);
			if (page != null)
				SelectedTab = page;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle header = new Rectangle(0, 0, ClientSize.Width, HeaderHeight);
			using (Brush back = new SolidBrush(SystemColors.Control))
				g.FillRectangle(back, header);
			g.FillRectangle(SystemBrushes.Window, PageArea);

			List<Rectangle> rects = TabRectangles();
			for (int i = 0; i < rects.Count; i++)
			{
				TabPage page = _tabPages[i];
				Rectangle r = rects[i];
				g.FillRectangle(page == _selectedTab ? SystemBrushes.Window : SystemBrushes.ControlLight, r);
				g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height);
				int textX = r.X + TabPadding;
				if (page.Image != null)
				{
					g.DrawImage(page.Image, new Rectangle(textX, r.Y + (r.Height - IconSize) / 2, IconSize, IconSize));
					textX += IconSize + 2;
				}
				TextRenderer.DrawText(g, page.Title, Font, new Rectangle(textX, r.Y, r.Right - textX, r.Height),
				                      SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
			}
			g.DrawLine(SystemPens.ControlDark, 0, HeaderHeight - 1, ClientSize.Width, HeaderHeight - 1);

			if (_selectedTab != null)
			{
				Rectangle box = CloseBox;
				g.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 2, box.Right - 2, box.Bottom - 2);
				g.DrawLine(SystemPens.ControlText, box.Left + 2, box.Bottom - 2, box.Right - 2, box.Top + 2);
			}
			base.OnPaint(e);
		}
	}
}
