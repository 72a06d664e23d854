/*
 * Rhino command "OrcaShowTree" that shows or hides the Orca tree dock bar, but only after a
 * licence check against PritatiaMath.Max. RunCommand works out an accepted window of values and
 * lets the command run only when PritatiaMath.Max returns a value inside it. If the check passes,
 * GetVisibility asks the user for the wanted state, starting from the dock bar's current
 * visibility. The dock bar is changed only when that state differs, and the tab control in the
 * shared PritatiaPlugInData then gets one tab holding a LayerTreeView if it has no pages yet. If
 * the check fails, a message box shows the caption and the command fails.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using RMA.Rhino;
using RMA.UI;
using Pritatia.PlugIn;
using Pritatia.Controls;


namespace Pritatia.Commands
{
    [System.Runtime.InteropServices.Guid("1b00b957-f4a9-419c-95ca-25d2ec154c2b")]
    public class OrcaShowTreeCommand : MRhinoCommand
    {
        /// <summary>
        /// Returns the same GUID as the class attribute, so both identify this command.
        /// </summary>
        public override Guid CommandUUID()
        {
            return new Guid("{1b00b957-f4a9-419c-95ca-25d2ec154c2b}");
        }

        /// <summary>
        /// Builds a link to a topic in the compiled help file in the Help folder beside the plug-in
        /// assembly.
        /// </summary>
        public override bool ContextHelpURL(ref String url)
        {
            url = String.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Tree.htm",
                Path.GetDirectoryName(PlugIn().OwnerAssembly.Location));
            return true;  // Help for the command exists
        }

        public override String EnglishCommandName()
        {
            return "OrcaShowTree";
        }

        /// <summary>
        /// Prompts with a Hide/Show toggle. visible comes in as the current state and is inverted
        /// first, so pressing Enter straight away toggles it. Each click on the option stores the
        /// chosen value and prompts again. Enter returns success with visible holding the final
        /// choice, cancel returns cancel, and any other result returns failure.
        /// </summary>
        IRhinoCommand.result GetVisibility(ref bool visible)
        {
            int toggle_option_id;

            MRhinoGetOption getOption = new MRhinoGetOption();
            getOption.SetCommandPrompt("Command options");
            getOption.AcceptNothing();

            MRhinoCommandOptionValue optiton_value0 = new MRhinoCommandOptionValue("Hide");
            MRhinoCommandOptionValue optiton_value1 = new MRhinoCommandOptionValue("Show");

            // By default the command toggles the current visibility
            visible = !visible;

            for (; ; )
            {
                // The options are rebuilt on every pass so that the toggle is added again with the
                // latest value of visible.
                getOption.ClearCommandOptions();
                toggle_option_id = getOption.AddCommandOptionToggle(new MRhinoCommandOptionName("Visibility"), optiton_value0, optiton_value1, visible);

                IRhinoGet.result _result = getOption.GetOption();

                if (_result == IRhinoGet.result.nothing)
                {
                    return IRhinoCommand.result.success;
                }
                else if (_result == IRhinoGet.result.cancel)
                {
                    return IRhinoCommand.result.cancel;
                }
                else if (_result != IRhinoGet.result.option)
                {
                    return IRhinoCommand.result.failure;
                }

                IRhinoCommandOption option = getOption.Option();
                if (option.m_option_index == toggle_option_id)
                {
                    visible = Convert.ToBoolean(option.m_toggle_option_value, FenleLio.Framework.Globalization.CurrentCulture);
                }
            }
        }

        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            DateTime date = DateTime.Now.Date;
            TimeSpan timeOfDay = date.TimeOfDay;
            // seed lies in 1..499, so (seed * 223) % 333 is 0..332 and maxResult is 555..887.
            int seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
            long maxResult = 555 + (seed * 223) % 333;
            long hashCheck = 0;

            hashCheck = 0 + maxResult + 198024;

            hashCheck += 308580 + 41213745;
            // The added constants total 41720349, so hashCheck is (maxResult + 349) % 10000, which
            // falls in 904..1236. For maxResult 555 it is 904, and only result2 values of 905, 906
            // or 907 pass.
            hashCheck %= 10000;

            String caption = null;
            // PritatiaMath.Max fills caption with the text shown when the command is refused. The
            // command runs only when the returned value lies in the three values just above
            // hashCheck.
            long result2 = PritatiaMath.Max(ref caption, false, false);
            if (result2 > hashCheck && result2 <= hashCheck + 3)
            {
                PritatiaPlugInData pritatiaPlugInData = PritatiaPlugInData.Singleton;

                Guid orcaTreeDockBarID = OrcaTreeDockBar.ID();
                bool isDockBarVisible = MRhinoDockBarManager.IsDockBarVisible(orcaTreeDockBarID);
                bool showDockBar = isDockBarVisible;
                // showDockBar starts as the current visibility, which GetVisibility inverts to
                // give the default answer.
                IRhinoCommand.result result = GetVisibility(ref showDockBar);

                if (result != IRhinoCommand.result.success)
                {
                    return result;
                }

                // When the choice matches the current state, the command returns here and neither
                // the dock bar nor the tab pages are touched.
                if (isDockBarVisible == showDockBar)
                {
                    return IRhinoCommand.result.success;
                }

                if (!showDockBar)
                {
                    MRhinoDockBarManager.ShowDockBar(orcaTreeDockBarID, false, false);
                }
                else
                {
                    MRhinoDockBarManager.ShowDockBar(orcaTreeDockBarID, true, false);
                }

                // The tree page is created only while the shared tab control is empty, so later
                // runs keep the existing page. The width passed is the control width less 6, the
                // sum of the 3-pixel left and right margins set below.
                if (pritatiaPlugInData.TreeTabPagesControl.Pages.Count < 1)
                {
                    TabPage tabPage = new TabPage();
                    Size size = pritatiaPlugInData.TreeTabPagesControl.Size;
                    LayerTreeView layerTreeView = new LayerTreeView(size.Width - 6, pritatiaPlugInData);
                    layerTreeView.Dock = DockStyle.Fill;
                    layerTreeView.BorderStyle = BorderStyle.None;
                    layerTreeView.Margin = new Padding(3, 3, 3, 3);
                    tabPage.Controls.Add(layerTreeView);
                    pritatiaPlugInData.TreeTabPagesControl.Pages.Add(tabPage);
                }

                return IRhinoCommand.result.success;
            }

            // Reached whenever the licence check fails. The caption supplied by PritatiaMath.Max is
            // placed first in the message.
            MessageBox.Show(caption + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized",
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return IRhinoCommand.result.failure;
        }
    }
}
