// A small stand-in for Crownwood.Magic.Collections.TabPageCollection, written from the project's
// calls (TabGroupLeaf.TabPages: Add, Remove, Clear, Count, indexer, foreach).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Crownwood.Magic.Controls;

namespace Crownwood.Magic.Collections
{
	/// <summary>
	/// The pages of one tab control, in tab order. Adding or removing a page shows or hides its
	/// control in the owning tab control.
	/// </summary>
	public class TabPageCollection : Collection<TabPage>
	{
		internal event Action<TabPage> PageAdded;
		internal event Action<TabPage> PageRemoved;

		protected override void InsertItem(int index, TabPage item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			base.InsertItem(index, item);
			PageAdded?.Invoke(item);
		}

		protected override void SetItem(int index, TabPage item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			TabPage old = this[index];
			base.SetItem(index, item);
			PageRemoved?.Invoke(old);
			PageAdded?.Invoke(item);
		}

		protected override void RemoveItem(int index)
		{
			TabPage old = this[index];
			base.RemoveItem(index);
			PageRemoved?.Invoke(old);
		}

		protected override void ClearItems()
		{
			List<TabPage> old = new List<TabPage>(this);
			base.ClearItems();
			foreach (TabPage page in old)
				PageRemoved?.Invoke(page);
		}
	}
}
