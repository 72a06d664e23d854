using System;
using System.Windows.Forms;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// A menu item that holds a command; the form runs the command on the item's
	/// <see cref="EventType"/> (a click, or the opening of its drop-down).
	/// </summary>
	public class CmdMenuItem : ToolStripMenuItem, ICommandHolder
	{
		public CmdMenuItem()
		{
		}

		public CmdMenuItem(string text)
			: base(text)
		{
		}

		public CmdMenuItem(string text, ToolStripItem[] dropDownItems)
			: base(text, null, dropDownItems)
		{
		}

		/// <summary>
		/// When the command runs: on Click (the default) or on Popup, as the drop-down opens.
		/// </summary>
		public ButtonEventTypes EventType { get; set; } = ButtonEventTypes.Click;

		/// <summary>
		/// The command the item runs; null leaves the item unbound.
		/// </summary>
		public ICommand Command { get; set; }
	}
}
