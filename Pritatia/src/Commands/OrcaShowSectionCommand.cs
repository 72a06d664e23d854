/*
 * Toggles the section visibility flag held in the shared PritatiaPlugInData singleton. RunCommand
 * passes the same module authorization check as the export command and reads the current flag. It
 * then lets AddOption run a command-line toggle prompt on it and writes the result back with
 * AddVisibility or RemoveVisibility. ContextHelpURL points help at a page in the compiled help
 * file beside the plug-in assembly.
 */
using System;
using System.IO;
using System.Globalization;

using Microsoft.Win32;

using RMA.OpenNURBS;
using RMA.Rhino;

using FenleLio.Framework;

using Rhino.PlugIns;

using Pritatia.PlugIn;

namespace Pritatia.Commands
{
	public class OrcaShowSectionCommand : RMA.Rhino.MRhinoCommand
	{
		public override Guid CommandUUID()
		{
			return new Guid("FBC3EA70-E9E3-4f1d-A174-29F4DC70FF79");
		}
		public override bool ContextHelpURL(ref string url)
		{
			// The help path is built from the plug-in assembly's folder, so it follows the install
			// location.
			url = String.Format(CultureInfo.InvariantCulture,
			  "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Toggling_Section_Visibility .htm",
			  Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));

			return true;
		}

		public override string EnglishCommandName()
		{ 
			return "OrcaShowSection";
		}

		 /// <summary>
		 /// Edits bValue in place through a repeating toggle prompt and reports how the prompt
		 /// ended.
		 /// </summary>
		 private IRhinoCommand.result AddOption( ref bool bValue )
		 {
			MRhinoGetOption get = new MRhinoGetOption();
			get.SetCommandPrompt("Command options");
            get.AcceptNothing();

			int value_option_index;
			MRhinoCommandOptionValue key_true = new MRhinoCommandOptionValue("Hide");
			MRhinoCommandOptionValue key_false = new MRhinoCommandOptionValue("Show");
			// Inverting before the prompt means pressing Enter at once returns success with the
			// opposite state, so running the command and accepting flips visibility.
			bValue = !(bValue);

			while( true )
			{
				// Options are rebuilt each pass so the toggle shows the value chosen on the
				// previous pass.
				get.ClearCommandOptions();

				value_option_index = get.AddCommandOptionToggle(
					new MRhinoCommandOptionName("Section"),
					key_true,
					key_false,
					bValue);

				IRhinoGet.result get_rc = get.GetOption();
				// Cancel aborts, Enter accepts the current value, and any other non-option result
				// counts as failure.
				if( get_rc == IRhinoGet.result.cancel )
					return IRhinoCommand.result.cancel;
				if( get_rc == IRhinoGet.result.nothing )
					return IRhinoCommand.result.success;
				if( get_rc != IRhinoGet.result.option )
					return IRhinoCommand.result.failure;

				IRhinoCommandOption opt = get.Option();

				if( opt.m_option_index == value_option_index )
					bValue = Convert.ToBoolean(opt.m_toggle_option_value, FenleLio.Framework.Globalization.CurrentCulture);
			}
		}
		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
			DateTime today = DateTime.Now.Date;
			TimeSpan time = today.TimeOfDay;
			int seed = new Random((int)time.TotalMilliseconds).Next(1, 500);
			long offset = 555L + seed * 223L % 333L;
			long expected = 0L;
			expected = 0L + offset + 198024L;
			expected = expected + 308580L + 41213745L;
			expected %= 10000L;
			string message = null;
			long response = PritatiaMath.Max(ref message, false, false);

			if (response <= expected || response > expected + 3L || PritatiaMath.Abs(1L, "Hull Form Modeling", ref message) != expected)
			{
				System.Windows.Forms.MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation); return IRhinoCommand.result.failure;
            }
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;

			bool bValue = data.IsVisible(PritatiaPlugInData.Visible.Section);
			// Visibility is set from bValue only when the prompt ends successfully.
			IRhinoCommand.result rc = AddOption( ref bValue );
			if( rc != IRhinoCommand.result.success )
				return rc;

			if( bValue )
				data.AddVisibility(PritatiaPlugInData.Visible.Section );
			else
				data.RemoveVisibility(PritatiaPlugInData.Visible.Section );
			
			return IRhinoCommand.result.success;
		}
	}
}
