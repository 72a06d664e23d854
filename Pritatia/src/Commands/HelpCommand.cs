/*
 * Implements the OrcaHelp command. A prompt with a HelpType option list lets the user pick a
 * destination, and pressing Enter opens it: a web page, the license manager, or the compiled help
 * file beside the plug-in assembly. The constructor records itself as the static Instance.
 * Exceptions raised while handling the choice are shown in a message box and not propagated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Pritatia.PlugIn;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Command = Rhino.Commands.Command;
using Result = Rhino.Commands.Result;

namespace Pritatia.Commands
{
    [Guid("CFB293EF-2B36-4C27-BBE4-B878E625886F")]
    public class HelpCommand : Command
    {
        static HelpCommand helpCommand;
        public HelpCommand()
        {
            // Each construction replaces the static instance, so Instance refers to the most
            // recently created command.
            Instance = this;
        }

        /// <summary>
        /// The only instance of the HelpCommand command.
        /// </summary>
        public static HelpCommand Instance
        {
            get { return helpCommand; }
            private set { helpCommand = value; }
        }

        protected override string CommandContextHelpUrl
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/orca_welcome.htm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            }
        }

        public override string EnglishName
        {
            get { return "OrcaHelp"; }
        }
        protected override Result RunCommand(RhinoDoc rhinoDoc, RunMode mode)
        {
            try
            {
                
                GetOption go = new GetOption();
                // These indices must match the order of the list passed to AddOptionList, because
                // CurrentListOptionIndex is compared against them.
                const int idxContents = 0;
                const int idxNews = 1;
                const int idxVideos = 2;
                const int idxSupport = 3;
                const int idxLicenseManager = 4;
                int option_index = idxContents;

                go.AcceptNothing(true);
                go.SetCommandPrompt("Choose a Help option.");
                go.AddOptionList("HelpType", new List<string>() { "Contents", "News", "Videos", "Support", "LicenseManager" }, 0);

                // Each option click updates the choice and prompts again. Cancel returns at once,
                // and any other result leaves the loop, but an action runs only when the result is
                // Nothing, which means Enter was pressed.
                for (;;)
                {
                    if (go.Get() == GetResult.Option)
                    {
                        option_index = go.Option().CurrentListOptionIndex;
                        continue;
                    }

                    if (go.Result() == GetResult.Cancel)
                        return Result.Cancel;

                    if (go.Result() == GetResult.Nothing)
                    {
                        if (option_index == idxVideos)
                        { Process.Start("http://vendor.example/support/video-tutorials"); }
                        else if (option_index == idxSupport)
                        { Process.Start("http://vendor.example/support-request"); }
                        else if (option_index == idxNews)
                        { Process.Start("http://vendor.example/blog");}
                        else if (option_index == idxLicenseManager)
                        { PritatiaPlugInData.Singleton.ShowLicenseManager(true); }
                        else if (option_index == idxContents)
                        {
                            string help_file = Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location) + "/Help/MisaDex.chm";
                            // Checked before ShowHelp so that a missing file becomes a readable
                            // error in the catch below.
                            if (!File.Exists(help_file))
                                throw new Exception(string.Format("Could not locate MisaDex Help File, {0}", help_file));
                            // The Rhino main window is passed as the parent control for the help
                            // viewer.
                            Help.ShowHelp(Control.FromHandle(RhinoApp.MainWindowHandle()), help_file);
                        }
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Reached after a handled choice as well as after an error, so the command reports
            // Failure in both cases. Only a cancelled prompt returns Cancel.
            return Result.Failure;
        }
    }
}
