/*
 * Registers a Rhino command that, once a license check passes, shows a modal heeling-arms dialog.
 * The dialog is created on the first interactive run and then reused on later runs of the same
 * command instance. OK marks the document modified, and any other close reports cancel. An
 * exception thrown while the dialog is shown is reported in a message box and returns failure.
 * Script runs only print a notice.
 */
using System;
using System.Windows.Forms;
using FenleLio.Framework;
using RMA.Rhino;
using Pritatia.PlugIn;
using Pritatia.PlugIn.Ship;

namespace Pritatia.Commands
{
	/// <summary>
	/// Command Class ManageHeelingArmsCommand.
	/// </summary>
	public class ManageHeelingArmsCommand : MRhinoScriptCommand
	{
		private HeelingArmsForm heelingArmsForm;
		private IRhinoCommandContext commandContext;
		#region MRhinoScriptCommand Members

		public override string EnglishCommandName()
		{
			return "OrcaManageHeelingArms";
		}

		public override System.Guid CommandUUID()
		{
			return new Guid("{F40EFAEE-8C8F-48A2-B204-EAE99387EE59}");
		}

		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
			// Uses the same license arithmetic and module check as the other commands in this
			// folder.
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
					// Lazy creation means one form instance serves every run, so a reshown dialog
					// starts from the state it had when it was last closed.
					if (heelingArmsForm == null)
					{
						heelingArmsForm = new HeelingArmsForm();
					}
					try
					{
						if (heelingArmsForm.ShowDialog() == DialogResult.OK)
						{
							RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);
							return IRhinoCommand.result.success;
						}
						return IRhinoCommand.result.cancel;
					}
					catch (Exception exception)
					{
						// Only the inner exception is formatted, so an exception without one
						// leaves the text after the colon empty.
						MessageBox.Show(
							string.Format(FenleLio.Framework.Globalization.CurrentCulture, "Command failed to execute: \n {0}", exception.InnerException),
							"MisaDex Warning",
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
						return IRhinoCommand.result.failure;
					}
				}
				RhUtil.RhinoApp().Print(string.Format("The script version of the {0} command is under construction\n", EnglishCommandName()));
				return IRhinoCommand.result.nothing;
			}
			MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
				"MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return IRhinoCommand.result.failure;
		}
		#endregion
	}
}
