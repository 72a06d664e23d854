/*
 * Sets the active viewport's construction plane to a station, buttock or waterplane through the
 * origin. RunCommand asks for one of three options, maps the chosen option index to a row of a
 * table of axis pairs taken from OrcaManager, builds the plane from that row and redraws the
 * document. Escape cancels the command.
 */
using System;
using System.IO;

using Rhino.Commands;
using Rhino.Geometry;

using RMA.OpenNURBS;
using RMA.Rhino;
using Rhino;

using Pritatia.Utilities;
using Pritatia.Forms;
using Pritatia.PlugIn;

namespace Pritatia.Commands
{
	/// <summary>
	/// Editing Plane
	/// Sets the construction plane to a station, buttock or waterplane.
	/// </summary>
	public class EditPlaneCommand : MRhinoCommand
	{
		public override System.Guid CommandUUID()
		{
			return new System.Guid("{8cb09ac3-50d1-437b-a45a-12d15ef1175b}");
		}

		public override string EnglishCommandName()
		{
			return "OrcaEditPlane";
		}

		/// <summary>
		/// Points to the control-points topic of the compiled help file in the plug-in assembly's
		/// folder.
		/// </summary>
		public override bool ContextHelpURL(ref string link)
		{
			link = String.Format(System.Globalization.CultureInfo.InvariantCulture,
			    @"mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Hull_Modeling.htm#OrcaControlPoints", 
			    Path.GetDirectoryName(this.PlugIn().OwnerAssembly.Location));

			return true;
		}
		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
		{
		    MRhinoGetOption go = new MRhinoGetOption();
		    go.SetCommandPrompt("Select editing plane");
		    go.AcceptNothing(false);
			
		    // Predefined plane count and option indices
		    const int PLANE_COUNT = 3;
		    // Starting values only; both are replaced by the indices that AddCommandOption returns
		    // on each pass of the loop.
		    int BUTTOCK = 1, WATERLINE = 2;
			
		    On3dmConstructionPlane plane = new On3dmConstructionPlane();
		    OrcaManager orcaMgr = OrcaManager.Instance;
			
		    // Predefined construction plane data
		    On3dVector[,] vTable = new On3dVector[PLANE_COUNT, 2] {
		        // Plane X axis, Plane Y axis
		        {orcaMgr.GetWorldXAxis(), orcaMgr.GetWorldZAxis()},  // STATION
		        {orcaMgr.GetWorldYAxis(), orcaMgr.GetWorldZAxis()},  // BUTTOCK
		        {orcaMgr.GetWorldYAxis(), orcaMgr.GetWorldXAxis()}}; // WATERLINE
		    // Options are cleared and added again on each pass so the stored indices stay current;
		    // any result other than cancel or an option prompts again.
		    while (true)
		    {
		        go.ClearCommandOptions();
		        go.AddCommandOption(new MRhinoCommandOptionName("Station"));
		        BUTTOCK = go.AddCommandOption(new MRhinoCommandOptionName("Buttock"));
		        WATERLINE = go.AddCommandOption(new MRhinoCommandOptionName("Waterplane"));
		        IRhinoGet.result res = go.GetOption();
		        // Esc pressed
		        if (res == IRhinoGet.result.cancel)
		            return IRhinoCommand.result.cancel;
		        if (go.GetResult() == IRhinoGet.result.option)
		            break;
		    }

		    int index = go.Option().m_option_index;
		    // Row 0 (station) is the fallback for any index matching neither buttock nor
		    // waterplane, which covers the Station option; picking Waterplane selects row 2, whose
		    // Y and X axes become the plane's X and Y axes.
		    int select = 0;
		    if (index == WATERLINE)
		        select = 2;
		    else if (index == BUTTOCK)
		        select = 1;

		    // Construct a plane
		    plane.m_plane.CreateFromFrame(new On3dPoint(0.0, 0.0, 0.0), vTable[select, 0], vTable[select, 1]);
		    RhUtil.RhinoApp().ActiveView().ActiveViewport().SetConstructionPlane(plane);
		    // Displays construction plane properly
		    context.m_doc.Redraw();
		    return IRhinoCommand.result.success;
		}
	}
}
