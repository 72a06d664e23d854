using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using System.Xml;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// Maps shortcut keys to commands of the "commands" section, read from the ShortcutKeys element
	/// of the commandHolders section: &lt;shortcut keys="Ctrl+Z" commandKey="Undo" /&gt;.
	/// </summary>
	public class ShortcutManager
	{
		private Dictionary<Keys, ICommandHolder> _shortcuts = new Dictionary<Keys, ICommandHolder>();

		/// <summary>
		/// Holds the command of one shortcut; it is what the form runs when the keys are pressed.
		/// </summary>
		private class ShortcutCommandHolder : ICommandHolder
		{
			public ICommand Command { get; set; }
		}

		/// <summary>
		/// Reads every shortcut element; a shortcut naming an unknown command or unreadable keys is
		/// skipped, and a later shortcut for the same keys replaces an earlier one.
		/// </summary>
		public void ParseShortcuts(XmlElement elKeys)
		{
			var commands = ConfigurationManager.GetSection("commands") as IDictionary<string, ICommand>;
			if (elKeys == null || commands == null)
			{
				return;
			}
			foreach (XmlElement elShortcut in elKeys.SelectNodes("shortcut"))
			{
				string commandKey = elShortcut.GetAttribute("commandKey");
				Keys keys = ParseKeys(elShortcut.GetAttribute("keys"));
				if (keys == Keys.None || !commands.ContainsKey(commandKey))
				{
					Utilities.Debug.WriteLine(string.Format("Can't read shortcut: {0}", elShortcut.OuterXml));
					continue;
				}
				_shortcuts[keys] = new ShortcutCommandHolder { Command = commands[commandKey] };
			}
		}

		/// <summary>
		/// The holder of the command bound to the keys, or null.
		/// </summary>
		public ICommandHolder GetCommand(Keys keys)
		{
			ICommandHolder holder;
			return _shortcuts.TryGetValue(keys, out holder) ? holder : null;
		}

		/// <summary>
		/// The keys bound to a command (matched by name), or Keys.None.
		/// </summary>
		public Keys GetShortcut(ICommand command)
		{
			if (command != null)
			{
				foreach (KeyValuePair<Keys, ICommandHolder> pair in _shortcuts)
				{
					if (pair.Value.Command != null && pair.Value.Command.Name == command.Name)
					{
						return pair.Key;
					}
				}
			}
			return Keys.None;
		}

		/// <summary>
		/// Reads "Ctrl+Shift+S" style text: modifiers and a key name joined by '+'.
		/// </summary>
		private static Keys ParseKeys(string text)
		{
			Keys keys = Keys.None;
			if (string.IsNullOrEmpty(text))
			{
				return keys;
			}
			try
			{
				foreach (string part in text.Split('+'))
				{
					string name = part.Trim();
					if (string.Equals(name, "Ctrl", StringComparison.OrdinalIgnoreCase))
					{
						keys |= Keys.Control;
					}
					else
					{
						keys |= (Keys)Enum.Parse(typeof(Keys), name, true);
					}
				}
			}
			catch (ArgumentException)
			{
				return Keys.None;
			}
			return keys;
		}
	}
}
