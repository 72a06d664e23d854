using System;
using System.Windows.Forms;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// A toolbar button that holds a command; menu items put under it become its drop-down.
	/// </summary>
	public class CmdToolBarButton : ToolStripDropDownButton, ICommandHolder
	{
		/// <summary>
		/// The drop-down arrow is hidden; a button with drop-down items still opens them on a click.
		/// </summary>
		public CmdToolBarButton()
		{
			ShowDropDownArrow = false;
		}

		/// <summary>
		/// The command the button runs; null leaves the button unbound.
		/// </summary>
		public ICommand Command { get; set; }
	}
}
