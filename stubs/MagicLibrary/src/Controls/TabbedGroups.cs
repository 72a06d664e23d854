// A small stand-in for Crownwood.Magic.Controls.TabbedGroups, written from the project's calls
// (FirstLeaf, NextLeaf, ActiveLeaf, PageCloseRequest / PageCloseRequestHandler and the designer's
// AtLeastOneLeaf, ProminentLeaf, ResizeBarColor, BeginInit/EndInit).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.Magic.Controls
{
	/// <summary>
	/// Area holding groups of tabbed pages. The stand-in holds one group (leaf), made when the
	/// control is created, filling the whole area.
	/// </summary>
	public class TabbedGroups : Control, ISupportInitialize
	{
		/// <summary>
		/// Handler of <see cref="PageCloseRequest"/>.
		/// </summary>
		public delegate void PageCloseRequestHandler(TabbedGroups tg, TGCloseRequestEventArgs e);

		private readonly List<TabGroupLeaf> _leaves = new List<TabGroupLeaf>();
		private TabGroupLeaf _activeLeaf;

		public TabbedGroups()
		{
			AddLeaf();
		}

		/// <summary>
		/// Raised when the user closes a tab, before it is removed; a handler may cancel.
		/// </summary>
		public event PageCloseRequestHandler PageCloseRequest;

		/// <summary>
		/// Whether a leaf is kept even when it has no pages. The stand-in always keeps its leaf.
		/// </summary>
		public bool AtLeastOneLeaf { get; set; } = true;

		/// <summary>
		/// A leaf given more room than the others; with a single leaf nothing changes.
		/// </summary>
		public TabGroupLeaf ProminentLeaf { get; set; }

		/// <summary>
		/// Colour of the bars between leaves; kept for the designer, no bar is drawn with one leaf.
		/// </summary>
		public Color ResizeBarColor { get; set; } = SystemColors.Control;

		/// <summary>
		/// The leaf the user worked in last, or the first leaf.
		/// </summary>
		public TabGroupLeaf ActiveLeaf
		{
			get { return _activeLeaf ?? FirstLeaf(); }
		}

		public TabGroupLeaf FirstLeaf()
		{
			return _leaves.Count > 0 ? _leaves[0] : null;
		}

		/// <summary>
		/// The leaf after <paramref name="leaf"/>, or null after the last one.
		/// </summary>
		public TabGroupLeaf NextLeaf(TabGroupLeaf leaf)
		{
			int index = _leaves.IndexOf(leaf);
			if (index < 0 || index + 1 >= _leaves.Count)
				return null;
			return _leaves[index + 1];
		}

		void ISupportInitialize.BeginInit()
		{
			SuspendLayout();
		}

		void ISupportInitialize.EndInit()
		{
			ResumeLayout(true);
		}

		internal void OnPageCloseRequest(TabGroupLeaf leaf, TabPage page)
		{
			TGCloseRequestEventArgs e = new TGCloseRequestEventArgs(page);
			PageCloseRequest?.Invoke(this, e);
			if (!e.Cancel)
				leaf.TabPages.Remove(page);
		}

		private void AddLeaf()
		{
			TabGroupLeaf leaf = new TabGroupLeaf(this);
			_leaves.Add(leaf);
			Control group = leaf.GroupControl;
			group.Dock = DockStyle.Fill;
			group.Enter += (s, e) => _activeLeaf = leaf;
			group.MouseDown += (s, e) => _activeLeaf = leaf;
			Controls.Add(group);
		}
	}
}
