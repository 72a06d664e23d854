// Plain stand-in for the CAD host's Windows helper library, written from the plug-in's calls.
using System;
using System.Windows.Forms;

namespace RhinoWindows
{
	/// <summary>The host's main window (none here: forms open without an owner).</summary>
	public static class RhinoWinApp
	{
		public static IWin32Window MainWindow { get { return null; } }
	}
}

namespace RhinoWindows.Forms
{
	/// <summary>Form helpers of the host.</summary>
	public static class FormUtilities
	{
		/// <summary>Hides the form, runs the pick handler (which prompts on the command line), then shows the form again.</summary>
		public static void PushPickButton(Form form, EventHandler<EventArgs> pickHandler)
		{
			bool wasVisible = form != null && form.Visible;
			if (wasVisible) form.Hide();
			try { if (pickHandler != null) pickHandler(form, EventArgs.Empty); }
			finally { if (wasVisible) form.Show(); }
		}
	}
}
