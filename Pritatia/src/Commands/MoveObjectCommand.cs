/*
 * Rhino command that shows or hides the dock bar identified by DockBarIds.MoveObjectDockBarId, and
 * points its help to a page located beside the plug-in assembly. After the same authorization gate
 * used by the insert-net command, GetVisibilityOption prompts for a Visibility toggle whose
 * starting state is the opposite of the current one, so pressing Enter at once flips the dock bar.
 * The dock bar is changed only when the chosen state differs from its current visibility.
 */
using System;
using RMA.Rhino;
using RMA.OpenNURBS;
using RMA.UI;

namespace Pritatia.Commands
{
  public class MoveObjectCommand : MRhinoCommand
  {
    public override Guid CommandUUID()   {     return new Guid("{D983BB62-5760-438a-BE63-0DD748404A5F}"); }
    public override string EnglishCommandName()    {     return "OrcaMove";    }
    
    public override bool ContextHelpURL(ref string rsStaticHelpURL)
    {
      // Builds the help path from the assembly's directory, formatted with the invariant culture.
      rsStaticHelpURL = string.Format(System.Globalization.CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Moving_Control_Points.htm", System.IO.Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
      return true;
    }

    public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
    {
      // Authorization gate: continues only when PritatiaMath.Max lies between testVal+1 and
      // testVal+3 and PritatiaMath.Abs returns testVal. Here the refusal always appears as a
      // message box, even in scripted runs.
      DateTime thisDay = DateTime.Now;
      thisDay = thisDay.Date;
      TimeSpan thisSpan = thisDay.TimeOfDay;
      int num = new Random((int)(thisSpan.TotalMilliseconds)).Next(1, 500);
      long first = 555L + ((num * 223L) % 333L);
      long testVal = 0;
      testVal = testVal + first + 198024;
      testVal = testVal + 308580 + 41213745;
      testVal = testVal % 10000;
      string outVal = null;
      long curVal = Pritatia.PlugIn.PritatiaMath.Max(ref outVal, false, false);
      if (curVal <= testVal || curVal > testVal + 3 || Pritatia.PlugIn.PritatiaMath.Abs(1L, "Hull Form Modeling", ref outVal) != testVal) { System.Windows.Forms.MessageBox.Show(outVal + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation); return IRhinoCommand.result.failure; }

      Guid id = DockBarIds.MoveObjectDockBarId();
      bool viewState = MRhinoDockBarManager.IsDockBarVisible(id);
      bool visible = viewState;
      IRhinoCommand.result rc = GetVisibilityOption(ref visible);
      if (rc != IRhinoCommand.result.success)
        return rc;

      // If the chosen state equals the current one, the dock bar is left alone.
      if (viewState == visible)
        return IRhinoCommand.result.success;
  
      if(visible)
        MRhinoDockBarManager.ShowDockBar(id, true, false);
      else
      MRhinoDockBarManager.ShowDockBar(id, false, false);

      return IRhinoCommand.result.success;
    }


    MoveObjHighlightConduit m_conduit = new MoveObjHighlightConduit();


    /// <summary>
    /// Returns success on Enter, with visible holding the final toggle state, cancel on Esc and
    /// failure on any other result. Example: with the bar shown, the toggle starts at Hide;
    /// pressing Enter yields false, and the bar is hidden.
    /// </summary>
    private IRhinoCommand.result GetVisibilityOption(ref bool visible)
    {
      // Command line options
      MRhinoGetOption go = new MRhinoGetOption();
      go.SetCommandPrompt("Command options");
      go.AcceptNothing();

      MRhinoCommandOptionValue hidden = new MRhinoCommandOptionValue("Hide");
      MRhinoCommandOptionValue shown = new MRhinoCommandOptionValue("Show");
      // Inverted so that the default offered is the opposite of the current visibility.
      visible = !visible;

      while (true)
      {
        // Options are cleared and added again on each pass, so the toggle displays the updated
        // visible value.
        go.ClearCommandOptions();
        int optionHidden = go.AddCommandOptionToggle(new MRhinoCommandOptionName("Visibility"), hidden, shown, visible);

        IRhinoGet.result rc = go.GetOption();

        if (IRhinoGet.result.nothing == rc)
        {
          // user pressed enter
          return IRhinoCommand.result.success;
        }
        else if (IRhinoGet.result.cancel == rc)
        {
          // user cancelled
          return IRhinoCommand.result.cancel;
        }
        else if (IRhinoGet.result.option != rc)
        {
          return IRhinoCommand.result.failure;
        }

        IRhinoCommandOption option = go.Option();
        if (option.m_option_index == optionHidden)
        {
          // A nonzero toggle value (Show) converts to true, and zero (Hide) to false.
          visible = Convert.ToBoolean(option.m_toggle_option_value, FenleLio.Framework.Globalization.CurrentCulture);
        }
      }
    }
  }
}
