using System;
using System.Windows.Forms;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// A "Tasks" menu item naming a task manager class (assembly and class) that the form loads
	/// when the item is clicked.
	/// </summary>
	public class DynamicMenuItem : ToolStripMenuItem
	{
		public DynamicMenuItem(string text, EventHandler onClick)
			: base(text, null, onClick)
		{
		}

		/// <summary>
		/// The assembly holding the task manager class.
		/// </summary>
		public string AssemblyName { get; set; }

		/// <summary>
		/// The full name of the task manager class.
		/// </summary>
		public string ClassName { get; set; }
	}
}
