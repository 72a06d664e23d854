/*
 * Menu node holding a name, an optional parent and an ordered list of items. Add and AddRange skip
 * items already in the list, while removal and indexing pass straight through to the list.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
	public class UIMenu : IMenu
	{
		protected String _name;
		protected List<IMenuItem> _menuItems;
		protected IMenu _parent;

		/// <summary>
		/// Protected constructor for subclasses: empty name, empty item list and no parent.
		/// </summary>
		protected UIMenu ()
		{
			_name = "";
			_menuItems = new List<IMenuItem> ();
			_parent = null;
		}

		public UIMenu (String name, IEnumerable<IMenuItem> menuItems = null, IMenu parent = null)
		{
			_name = name;
			// Copies the given items into a new list, so a null sequence gives an empty menu;
			// items passed here are not checked for duplicates.
			_menuItems = new List<IMenuItem> (menuItems ?? Enumerable.Empty<IMenuItem>());
			_parent = parent;
		}

		#region IMenu Members

		public String Name
		{
			get { return _name;}
		}

		public bool IsParent
		{
			get
			{ 
				// A menu counts as a parent as soon as it holds any item.
				return 0 < _menuItems.Count;
			}
		}

		public IMenu Parent
		{
			get { return _parent; }
		}

		public IEnumerable<IMenuItem> MenuItems
		{
			// Returns the underlying list itself, so callers see later additions and removals.
			get { return this._menuItems; }
		}

		public int Count
		{
			get { return _menuItems.Count; }
		}

		public IMenuItem this [Int32 index]
		{
			get { return _menuItems[index]; }
		}

		public void Clear()
		{
			_menuItems.Clear();
		}

		/// <summary>
		/// Returns the new item's index, or -1 when List.Contains already finds the item. Example:
		/// adding a third distinct item returns 2.
		/// </summary>
		public Int32 Add(IMenuItem item)
		{
			if (_menuItems.Contains(item))
			{
				return -1;
			}
			_menuItems.Add(item);
		 	return _menuItems.Count-1;
		}

		public void AddRange(IEnumerable<IMenuItem> items)
		{
			foreach(var item in items)
			{
				// The return value of Add is discarded, so duplicates in items are silently
				// skipped.
				this.Add(item);
			}
		}

		public Int32 IndexOf(IMenuItem item)
		{
			return _menuItems.IndexOf(item);
		}

		public void Remove(IMenuItem item)
		{
			_menuItems.Remove(item);
		}

		public void RemoveAt(Int32 index)
		{
			_menuItems.RemoveAt(index);
		}

		#endregion
	}
}
