/*
 * Defines a Rhino command that resets the MisaDex product model id. RunCommand first runs a
 * license gate comparing a value from PritatiaMath.Max against a computed threshold. It then asks
 * interactive users to confirm before calling OrcaManager.Singleton.ResetProductModelId.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Rhino;
using System.Globalization;
using Rhino.Commands;
using Rhino.Input.Custom;
using RMA.Rhino;
using recorder = RMA.Rhino.MCommandRecorder;
using Pritatia.PlugIn;
using Pritatia;
using Pritatia.Utilities;
using Rhino.Display;
using Rhino.Geometry;

namespace Pritatia.Commands
{
	/// <summary>
	/// Resets the MisaDex product model id. 
	/// </summary>
	public class ResetProductModelIdCommand : RMA.Rhino.MRhinoCommand
	{


		/// <summary>
		/// Rhino identifies the command by this fixed GUID, so it must stay constant.
		/// </summary>
		public override System.Guid CommandUUID()
		{
			return new System.Guid("{A882C33F-F134-4B71-BA85-3D3276625C4F}");
		}

		public override string EnglishCommandName()
		{
			return "OrcaResetProductModelId";
		}

		/// <summary>
		/// Help opens the Misadex.chm in the Help folder beside the plug-in assembly, so this always
		/// returns true.
		/// </summary>
		public override bool ContextHelpURL(ref string url)
		{
			// Invariant culture keeps the formatted help URL independent of the user's locale.
			url = string.Format(
				CultureInfo.InvariantCulture,
				"mk:@MSITStore:{0}/Help/Misadex.chm::/orca_welcome.htm",
				Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location)
				);
			return true;
		}



		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
			bool doRun = false;

			DateTime cv = DateTime.Now.Date;
			uint xv = unchecked((uint)cv.TimeOfDay.TotalMilliseconds);
			Random rnd = new Random((int)xv);
			// Next(1, 500) yields 1 to 499, so l1 below falls between 555 and 887.
			int rndval = rnd.Next(1, 500);


			long l1 = 555 + (rndval * 223) % 333;
			long zz = 0 + l1;

			zz += 0 + 198024;
			zz += 0 + 308580;
			zz += 41213745;
			// The modulo keeps the threshold between 0 and 9999.
			zz %= 10000;


			string s = null;
			// The call fills s through ref with the text shown in either refusal dialog.
			long val =
				PritatiaMath.Max(ref s, false, false)
				;



			// The gate passes only when val exceeds zz by 1 to 3: val = zz + 3 runs, while val =
			// zz or zz + 4 is refused with the same warning.
			if (val > zz)
			{
				if (val > zz + 3)
				{
					MessageBox.Show(s + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return IRhinoCommand.result.failure;
				}

				doRun = true;
			}
			else
			{
				MessageBox.Show(s + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return IRhinoCommand.result.failure;
			}



			// In a non-interactive context doRun stays true from the gate, so the reset runs
			// without confirmation.
			if (context.IsInteractive())
			{
					DialogResult result = MessageBox.Show("Please use this command with care. In some circumstances it may invalidate your MisaDex Product Model, " +
						"so if you use it you should save your file with a new name afterwards in case you need to get back to the original model file. " +
						"Are you sure you wish to reset the MisaDex Product Model ID? This command cannot be undone.", "Reset ID?",
						MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				// Any answer other than Yes cancels the reset.
				doRun = DialogResult.Yes == result;


			}

			if (doRun)
			{
				OrcaManager.Singleton.ResetProductModelId();
			}



			// Success is returned whether the user confirmed or declined.
			return IRhinoCommand.result.success;
		}
	}
}
