/*
 * Adds a Rhino command for licence handling. An interactive run only opens OrcaLicenseForm. Other
 * runs offer a ForceUpdate option, which leads to the same accepted-window check the other command
 * uses, here passing true as the third argument to PritatiaMath.Max. Success or failure comes back
 * as the command result.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Pritatia.Forms;
using Pritatia.PlugIn;
using RMA.Rhino;

namespace Pritatia.Commands;

/// <summary>
/// Command that opens the licence form or starts a licence update.
/// </summary>
public class OrcaLicenseCommand : MRhinoCommand
{
	public override Guid CommandUUID()
	{
		return new Guid("{4DB2A2B4-CD89-41F7-BF5F-4D0C2195433D}");
	}

	public override bool ContextHelpURL(ref string helpUrl)
	{
		helpUrl = $"mk:@MSITStore:{Path.GetDirectoryName(base.PlugIn().OwnerAssembly.Location)}/Help/Misadex.chm::/orca_welcome.htm";
		return true;
	}

	public override string EnglishCommandName()
	{
		return "OrcaLicense";
	}

	public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
	{
		// An interactive run ends when the form closes and reports success whatever happens in the
		// form.
		if (context.IsInteractive())
		{
			new OrcaLicenseForm().ShowDialog();
			return IRhinoCommand.result.success;
		}
		MRhinoGetOption getOption = new MRhinoGetOption();
		getOption.SetCommandPrompt("Choose licensing option.");
		getOption.AcceptNothing(true);
		int forceUpdateOption = getOption.AddCommandOption("ForceUpdate");
		// Enter, cancel or any result other than an option ends the command with success and
		// nothing done.
		if (getOption.GetOption() != IRhinoGet.result.option)
		{
			return IRhinoCommand.result.success;
		}
		// Only ForceUpdate moves on; any other option index returns success.
		if (getOption.Option().m_option_index != forceUpdateOption)
		{
			return IRhinoCommand.result.success;
		}
		// Any answer other than Yes, including Cancel, leaves the licence untouched and still
		// returns success.
		if (context.IsInteractive() && MessageBox.Show("Updating the MisaDex license requires Internet access and may change the state of your current license. Are you sure you wish to continue with the license update?\n\n******************************************************\n******************************************************\nIf you click Yes, another dialog requesting permission to access the Internet might pop up behind the Rhino window. If that dialog does open, the license update process will not continue until you've selected that window and clicked the button to continue.\n******************************************************\n******************************************************", "Update MisaDex License?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
		{
			return IRhinoCommand.result.success;
		}
		DateTime dateTime = DateTime.Now;
		dateTime = dateTime.Date;
		TimeSpan timeOfDay = dateTime.TimeOfDay;
		int seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
		// The offset is 555 to 887, and threshold ends up between 0 and 9999, as in the cache
		// command.
		long offset = 555 + seed * 223 % 333;
		long threshold = 0L;
		threshold = threshold + offset + 198024;
		threshold = threshold + 308580 + 41213745;
		threshold %= 10000L;
		string message = null;
		// The third argument is true here, where the cache command passes false. The returned
		// message is shown when the check fails.
		long licenseLevel = PritatiaMath.Max(ref message, false, true);
		// The update counts as successful only when licenseLevel is threshold + 1 to threshold +
		// 3.
		if (licenseLevel <= threshold || licenseLevel > threshold + 3)
		{
			if (context.IsInteractive())
			{
				MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor with this error message.", "MisaDex command failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			return IRhinoCommand.result.failure;
		}
		if (context.IsInteractive())
		{
			MessageBox.Show("MisaDex License Update was successful. Use MisaDex > Help > About MisaDex to check license status.", "License Updated!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		return IRhinoCommand.result.success;
	}
}
