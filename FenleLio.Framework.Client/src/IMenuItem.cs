/*
 * Menu tree contracts. A menu has a name, an optional parent and an indexed, editable list of
 * items; a menu item is itself a menu and also carries a command, display text, a shortcut and
 * visible, enabled and checked states.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
	public interface IMenu
	{
		String Name { get; }
		Boolean IsParent { get; }
		IMenu Parent { get; }
		IEnumerable<IMenuItem> MenuItems { get; }

		Int32 Count { get; }
		IMenuItem this [Int32 index] { get; }
		void Clear();
		Int32 Add(IMenuItem item);
		void AddRange(IEnumerable<IMenuItem> items);
		Int32 IndexOf(IMenuItem item);
		void Remove(IMenuItem item);
		void RemoveAt(Int32 index);
	}

	public interface IMenuItem : IMenu, ICommandHolder
	{
		String Text { get; set; }
		String ShortCut { get; set; }
		Boolean IsVisible { get; set; }
		Boolean IsEnabled { get; set; }
		Boolean IsChecked { get; set; }
	}

}
