// Short example that does the CAD host's part for the plug-in, on the plain stand-in of the
// host's SDK: it makes a headless document, loads Pritatia.PlugIn.MisaDexPlugIn the way the host
// does (OnLoad, then the plug-in's commands are offered only when the load succeeds), and runs
// each program argument as one typed command line (the command's name, then the answers its
// prompts take, in order).
using System;
using Rhino;
using Rhino.PlugIns;

namespace HostExample
{
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			AnswerMessageBoxes();
			RhinoDoc doc = RhinoDoc.CreateHeadless(null);
			doc.Activate();
			Console.WriteLine("Document: " + doc.Name);

			PlugIn plugIn = new Pritatia.PlugIn.MisaDexPlugIn();
			string message;
			LoadReturnCode rc = PlugIn.LoadPlugIn(plugIn, out message);
			Console.WriteLine("Load result: " + rc + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")"));
			Console.WriteLine("Commands offered: " + Rhino.Commands.Command.GetCommandList().Length);

			int failed = 0;
			foreach (string line in args)
			{
				bool ok = RhinoApp.RunScript(line, true);
				Console.WriteLine((ok ? "Done: " : "Failed: ") + line);
				if (!ok) failed++;
			}

			if (rc == LoadReturnCode.Success) PlugIn.UnloadPlugIn(plugIn);
			return failed == 0 ? 0 : 1;
		}

		/// <summary>
		/// No one sits at this host: a message box the plug-in shows is printed and answered with
		/// its first button, as a user reading it would.
		/// </summary>
		private static void AnswerMessageBoxes()
		{
			var timer = new System.Windows.Forms.Timer { Interval = 300 };
			timer.Tick += (s, e) =>
			{
				foreach (System.Windows.Forms.Form form in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
				{
					if (!form.GetType().Name.Contains("MessageBox")) continue;
					Console.WriteLine("Message box \"" + form.Text + "\":");
					foreach (System.Windows.Forms.Control c in form.Controls)
						if (!(c is System.Windows.Forms.Button) && !string.IsNullOrEmpty(c.Text)) Console.WriteLine(c.Text);
					form.Close();
				}
			};
			timer.Start();
		}
	}
}
