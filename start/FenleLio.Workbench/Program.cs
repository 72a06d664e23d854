using System;
using System.Windows.Forms;
using FenleLio.Framework.Client.Winforms.Controls;

namespace FenleLio.Workbench
{
	/// <summary>
	/// Starts the workbench: the main window reads its commands, menus, toolbars and shortcuts from
	/// App.config.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new frmMain());
		}
	}
}
