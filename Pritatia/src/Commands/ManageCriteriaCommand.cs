/*
 * Registers a Rhino command that, once a license check passes, opens a modal dialog for managing
 * stability criteria, built from the plug-in's shared singleton data. An OK result marks the
 * active document modified and reports success, and any other close reports cancel. A
 * non-interactive run prints a notice and returns nothing, and a failed check shows the check's
 * message and returns failure.
 */
using System;
using System.Windows.Forms;
using RMA.Rhino;
using Rhino.Runtime;
using Pritatia.PlugIn;
using Pritatia.PlugIn.Ship;

namespace Pritatia.Commands
{
	/// <summary>
	/// Command Class ManageCriteriaCommand.
	/// </summary>
	public class ManageCriteriaCommand : MRhinoScriptCommand
	{
		/// <summary>
		/// A new dialog is built on every interactive run, so this field keeps no dialog state from
		/// one run to the next.
		/// </summary>
		private ManageCriteriaForm manageCriteriaForm;
		private IRhinoCommandContext commandContext;
		#region MRhinoScriptCommand Members

		public override System.Guid CommandUUID()
		{
			return new Guid("{2CDD0056-DFDB-40EA-B5E9-F500AC6638A3}");
		}

		public override string EnglishCommandName()
		{
			return "OrcaManageStabilityCriteria";
		}

		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
			// The license gate: the key from PritatiaMath.Max must lie just above expectedKey (at
			// most 3 higher), and the module check must return expectedKey exactly. Both calls
			// fill message, which is shown when the gate fails.
			DateTime today = DateTime.Now.Date;
			TimeSpan timeOfDay = today.TimeOfDay;
			int seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
			long offset = 555L + seed * 223L % 333L;
			long expectedKey = (offset + 198024L + 308580L + 41213745L) % 10000L;
			string message = null;
			long licenseKey = PritatiaMath.Max(ref message, false, false);
			if (licenseKey > expectedKey && licenseKey <= expectedKey + 3L &&
				PritatiaMath.Abs(1, "Hull Form Modeling", ref message) == expectedKey)
			{
				commandContext = context;
				if (context.IsInteractive())
				{
					manageCriteriaForm = new ManageCriteriaForm(PritatiaPlugInData.Singleton);
					if (manageCriteriaForm.ShowDialog() == DialogResult.OK)
					{
						// Flags the document as changed, so Rhino treats the edits made in the
						// dialog as unsaved.
						RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);
						return IRhinoCommand.result.success;
					}
					return IRhinoCommand.result.cancel;
				}
				RhUtil.RhinoApp().Print(string.Format("The script version of the {0} command is under construction\n", EnglishCommandName()));
				return IRhinoCommand.result.nothing;
			}
			// message holds whatever text the two check calls left in it; if it is still null,
			// only the appended sentences appear.
			MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
				"MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return IRhinoCommand.result.failure;
		}
		#endregion
	}
}
