/*
 * Keeps named menus and, for each runtime type, a list of menu names, then builds a context menu
 * for a selected object and the control that owns it. GetContextMenu looks up the exact runtime
 * type of both objects and concatenates the items of every associated menu in order, separating
 * groups with "--" items. Each associated name must be a key in _menus when the menu is built, or
 * that lookup throws.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
	public class UIContext: IUIContext
	{

		protected Dictionary<string, IMenu> _menus;
		/// <summary>
		/// Matched on exact runtime type, so associations on base types or interfaces are not
		/// found.
		/// </summary>
		protected Dictionary<Type, IList<string>> _contextMenuMap;


		public UIContext()
		{
			_menus = new Dictionary<string, IMenu>();
			_contextMenuMap = new Dictionary<Type, IList<string>>();
		}

		public int Count
		{
			get { return _menus.Count; }
		}

		public IEnumerable<IMenu> Menus
		{
			get { return _menus.Values; }
		}

		public IEnumerable<string> MenuKeys
		{
			get { return _menus.Keys; }
		}

		public IMenu this[string key]
		{
			get { return _menus[key]; }
		}


		#region IClientContext Members


		public void ClearContextMenuAssociations()
		{
			_contextMenuMap.Clear();
		}


		public void AddContextMenuAssociation(Type type, IMenu menu)
		{
			// Repeated adds record the same menu name again, so its items appear twice.
			if (_contextMenuMap.ContainsKey(type))
			{
				IList<string> menuList = _contextMenuMap[type];
				menuList.Add(menu.Name);
			}
			else
			{
				IList<string> menuList = new List<string>(new string[] { menu.Name });
				_contextMenuMap.Add(type, menuList);
			}
		}


		public void RemoveContextMenuAssociation(Type type, IMenu menu)
		{
			// Removes only the first occurrence, so a menu added twice stays associated once.
			if (_contextMenuMap.ContainsKey(type))
				_contextMenuMap[type].Remove(menu.Name);
		}

		public IMenu GetContextMenu(object selectedObject, object owningUIControl)
		{
			UIMenu rslt = new UIMenu("", null);
			// A type without associations contributes no items.
			if (_contextMenuMap.ContainsKey(selectedObject.GetType()))
			foreach (string menuKey in _contextMenuMap[selectedObject.GetType()])
			{
				// A "--" item separates the item groups of different menus.
				if (rslt.Count > 0)
					rslt.Add(new UIMenuItem("--", rslt, null));
				rslt.AddRange(_menus[menuKey].MenuItems);
			}
			// The control's menus follow the selected object's; a menu associated with both types
			// appears twice.
			if (_contextMenuMap.ContainsKey(owningUIControl.GetType()))
			foreach (string menuKey in _contextMenuMap[owningUIControl.GetType()])
			{
				if (rslt.Count > 0)
					rslt.Add(new UIMenuItem("--", rslt, null));
				rslt.AddRange(_menus[menuKey].MenuItems);
			}
			return rslt;
		}
		#endregion
	}
}
