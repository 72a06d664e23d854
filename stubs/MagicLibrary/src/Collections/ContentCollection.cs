// A small stand-in for Crownwood.Magic.Collections.ContentCollection, written from the project's
// calls (DockingManager.Contents: Add(control, title[, imageList, imageIndex]), [title], foreach).
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Crownwood.Magic.Docking;

namespace Crownwood.Magic.Collections
{
	/// <summary>
	/// The contents known to one docking manager. A new content is not shown until it is docked.
	/// </summary>
	public class ContentCollection : Collection<Content>
	{
		private readonly DockingManager _manager;

		internal ContentCollection(DockingManager manager)
		{
			_manager = manager;
		}

		/// <summary>
		/// Wraps a control as a new content with the given title.
		/// </summary>
		public Content Add(Control control, string title)
		{
			return Add(control, title, null, -1);
		}

		/// <summary>
		/// Wraps a control as a new content whose tab shows image <paramref name="imageIndex"/> of
		/// <paramref name="imageList"/>.
		/// </summary>
		public Content Add(Control control, string title, ImageList imageList, int imageIndex)
		{
			Content content = new Content(_manager, control, title, imageList, imageIndex);
			Add(content);
			return content;
		}

		/// <summary>
		/// The first content with this title, or null.
		/// </summary>
		public Content this[string title]
		{
			get
			{
				foreach (Content c in this)
				{
					if (string.Equals(c.Title, title, StringComparison.Ordinal))
						return c;
				}
				return null;
			}
		}

		protected override void RemoveItem(int index)
		{
			Content old = this[index];
			base.RemoveItem(index);
			_manager.Detach(old);
		}

		protected override void ClearItems()
		{
			Content[] old = new Content[Count];
			CopyTo(old, 0);
			base.ClearItems();
			foreach (Content c in old)
				_manager.Detach(c);
		}
	}
}
