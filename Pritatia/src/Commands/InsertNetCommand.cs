/*
 * Implements a Rhino command that adds a control-net row or column to one selected surface and
 * replaces the object with a rebuilt brep. After an authorization gate, it takes the first surface
 * of the selected brep as a NURBS net and turns grips on when GripsOn reports 0. The insertion
 * parameter comes from an interactive control-net picker or, in scripted runs, from a typed number
 * checked against the surface domain. Picks too close to an edge or at a singularity are rejected.
 * Otherwise the net is rebuilt, flipped if the face was reversed, and swapped in while crease
 * splitting is switched off. _direction and _isMidPt keep their values between runs of the same
 * command instance.
 */
using System;
using RMA.Rhino;
using RMA.OpenNURBS;

namespace Pritatia.Commands
{
  public class InsertNetCommand : MRhinoCommand
  {
    public override Guid CommandUUID() { return new Guid("{5880327a-54da-44b2-8437-21c3908576d6}");}
    public override string EnglishCommandName() { return "OrcaInsertNet"; }


    /// <summary>
    /// Shows a message box when interactive. Otherwise it prints "title: message" to the command
    /// line and answers Yes, so Yes/No confirmations go ahead in scripted runs.
    /// </summary>
    protected System.Windows.Forms.DialogResult ShowMessageToUser(bool isInteractive, string message, string title, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon)
    {
      if (isInteractive)
        return System.Windows.Forms.MessageBox.Show(message, title, buttons, icon);

      RMA.Rhino.RhUtil.RhinoApp().Print(String.Format("{0}: {1}\n", title, message));
      return System.Windows.Forms.DialogResult.Yes;
    }


    /// <summary>
    /// Parameter direction index, passed to Domain and used to index uv. It is kept between runs,
    /// so the last choice becomes the default.
    /// </summary>
    protected int _direction = 1;
    /// <summary>
    /// Midpoint choice last made in the interactive picker, handed back to the picker on the next
    /// run.
    /// </summary>
    protected bool _isMidPt = false;


    public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
    {
      // Authorization gate: the command continues only when the value from PritatiaMath.Max lies
      // between testVal+1 and testVal+3 and PritatiaMath.Abs returns testVal. Otherwise outVal is
      // reported and the command fails.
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
      if (curVal <= testVal || curVal > testVal + 3 || Pritatia.PlugIn.PritatiaMath.Abs(1L, "Hull Form Modeling", ref outVal) != testVal) { ShowMessageToUser(context.IsInteractive(), outVal + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation); return IRhinoCommand.result.failure; }

      // Asks for exactly one surface object and allows preselection. Enter or Esc ends the command
      // with cancel.
      MRhinoGetObject object_to_insert_getter = new MRhinoGetObject();
      object_to_insert_getter.AcceptNothing(true);
      object_to_insert_getter.SetCommandPrompt("Please select surface for inserting control net row/column.");
      object_to_insert_getter.EnablePreSelect(true);
      object_to_insert_getter.EnableSubObjectSelect(false);
      object_to_insert_getter.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object);

      if (object_to_insert_getter.GetObjects(1, 1) != IRhinoGet.result.@object)
        return IRhinoCommand.result.cancel;

      MRhinoObjRef obj_ref = null;
      IOnBrep brep = null;
      IOnSurface srf = null;
      bool needsSwap = false;
      OnNurbsSurface control_net = null;

      // The loop body runs once, because every path either returns or reaches the break.
      while (true)
      {
        obj_ref = object_to_insert_getter.Object(0);
        brep = obj_ref.Brep();

        srf = null;
        needsSwap = false;

        if (brep == null)
          return IRhinoCommand.result.cancel;

        // Only the first surface of the brep is edited.
        srf = brep.m_S[0];

        if (srf == null)
          return IRhinoCommand.result.cancel;

        // A brep that is not a plain surface is treated as trimmed. Rebuilding from the bare NURBS
        // surface drops the trims, so the user must confirm first.
        if (!brep.IsSurface())
        {
          if (System.Windows.Forms.DialogResult.No == ShowMessageToUser(context.IsInteractive(),
            "You selected a trimmed surface. Inserting a net row/column in a " +
            "trimmed surface will cause it to become untrimmed. Are you sure you wish" +
            " to insert a net row/column in this surface?",
            "MisaDex Information", 
            System.Windows.Forms.MessageBoxButtons.YesNo,
            System.Windows.Forms.MessageBoxIcon.Question))
          {
            return IRhinoCommand.result.cancel;
          }
        }

        // A reversed face means the new brep has to be flipped
        if (brep.m_F.Count() > 0 && brep.m_F[0].m_bRev)
        {
          needsSwap = true;
        }

        // Successful from object selection getter
        break;
      }

      // The NURBS form is the control net that gets edited; a null result ends the command with
      // failure.
      control_net = srf.NurbsSurface();
      if (control_net == null)
      {
        ShowMessageToUser(context.IsInteractive(), "Could not retrieve Nurbs surface from selected object.", "Net Insertion Failed",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Error);

        return IRhinoCommand.result.failure;
      }

      MRhinoObject db_object = context.m_doc.LookupObject(obj_ref.m_uuid);
      // True when GripsOn returns 0. Grips are then enabled so the net shows during picking, and
      // disabled again on the cancelled path and after the replacement.
      bool GripsAreOn = db_object.GripsOn() == 0;
      if (GripsAreOn)
      {
        db_object.EnableGrips(true);
        context.m_doc.Regen();
      }

      bool cancelled = false;
      // Insertion parameters. The picker fills both values, while scripted input fills only
      // uv[_direction] and leaves the other at 0.
      double[] uv = new double[2];

      if (context.IsInteractive())
      {
        // Get sub-division choice
        MRhinoGetControlNet cn_getter = new MRhinoGetControlNet(control_net, (_direction == 1), _isMidPt);
        cn_getter.AcceptNothing(true);
        cn_getter.AcceptPoint(false);
        cn_getter.AcceptString(false);
        cn_getter.SetCommandPrompt("Select the location at which to insert the net row/column");
        // Restricts picking to the selected brep, drawn with the object's wire density.
        cn_getter.Constrain(brep, obj_ref.Object().Attributes().m_wire_density, 0, false);
        cn_getter.PermitObjectSnap(true);

        // Each option click stores the new choice and asks again. A picked point leaves the loop;
        // any other result, such as Esc, cancels.
        while (true)
        {
          if (cn_getter.GetPoint() != IRhinoGet.result.option)
          {
            if (cn_getter.GetResult() != IRhinoGet.result.point)
            {
              // User pressed ESC to cancel command
              return IRhinoCommand.result.cancel;
            }
            break;
          }

          if (cn_getter.Option().m_option_index == 1)
          {
            // User changed direction
            _direction = cn_getter.Option().m_toggle_option_value;
          }
          else if (cn_getter.Option().m_option_index == 2)
          {
            _isMidPt = cn_getter.Option().m_toggle_option_value == 1;
          }
        }

        // If the picker cannot report a parameter pair, the run is treated as cancelled.
        if (!cn_getter.NetInsertionPoint(ref uv[0], ref uv[1]))
          cancelled = true;
      }
      else
      {
        // Scripted path: reads a number, and offers a Direction toggle between V and U whose value
        // becomes _direction.
        MRhinoGetOption param_getter = new MRhinoGetOption();
        param_getter.SetCommandPrompt("Enter the parametric value for the net insertion");
        param_getter.AcceptNothing(false);
        param_getter.AcceptNumber(true);
        param_getter.AddCommandOptionToggle(new MRhinoCommandOptionName("Direction"), new MRhinoCommandOptionValue("V"), new MRhinoCommandOptionValue("U"), _direction == 1);

        while (true)
        {
          IRhinoGet.result rc = param_getter.GetOption();
          if (rc == IRhinoGet.result.option)
          {
            // User changed direction
            _direction = param_getter.Option().m_toggle_option_value;
            continue;
          }

          if (rc == IRhinoGet.result.number)
          {
            double value = param_getter.Number();
            IOnInterval domain = control_net.Domain(_direction);

            // A value outside the domain in the current direction prints the range and cancels
            // instead of asking again. A value exactly on an end passes here but is refused by the
            // edge check below.
            if (value > domain.Max())
            {
              RMA.Rhino.RhUtil.RhinoApp().Print(String.Format("The number entered is outside the knot vector ({0} to {1})\n", domain.Min(), domain.Max()));
              cancelled = true;
            }
            else if (value < domain.Min())
            {
              RMA.Rhino.RhUtil.RhinoApp().Print(String.Format("The number entered is outside the knot vector ({0} to {1})\n", domain.Min(), domain.Max()));
              cancelled = true;
            }
            else
            {
              uv[_direction] = value;
            }
            break;
          }

          if (rc == IRhinoGet.result.cancel)
          {
            cancelled = true;
            break;
          }

          // Any other result prints a hint and asks again.
          RMA.Rhino.RhUtil.RhinoApp().Print("Invalid parametric value, please enter a number or cancel\n");
        }
      }

      if (!cancelled)
      {
        OnSurface test = control_net as OnSurface;
        // The singularity test uses both uv values, including the 0 left by scripted input.
        bool isSingular = srf.IsAtSingularity(uv[0], uv[1], false);

        IOnInterval domainOfEdit = test.Domain(_direction);
        // diffA and diffB are the distances to the two ends of the domain in the edit direction.
        // Example: with a domain of 0 to 10 and a relative tolerance of 0.01, minVal is 0.1. A
        // value of 9.95 is refused, 9.5 (0.5 from the end, inside the 1.0 band of 10%) asks for
        // confirmation, and 5 goes on to the singularity check.
        double diffA = Math.Abs(uv[_direction] - domainOfEdit.Min());
        double diffB = Math.Abs(uv[_direction] - domainOfEdit.Max());
        double minVal = domainOfEdit.Length() * context.m_doc.Properties().ModelUnitsAndTolerances().m_relative_tolerance;
        if (Math.Min(diffA, diffB) <= minVal)
        {
          ShowMessageToUser(context.IsInteractive(), "You selected a point within tolerance of an edge.\n" + 
            "You cannot insert a net row/column this close to an edge.", "MisaDex Warning",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Exclamation);
          cancelled = true;
        }
        else if (Math.Min(diffA, diffB) <= (0.1 * domainOfEdit.Length()))
        {
          // In scripted runs the message is only printed, and the helper's Yes lets the insertion
          // proceed.
          if (System.Windows.Forms.DialogResult.No == ShowMessageToUser(context.IsInteractive(), String.Format("{0} point within 10% of the edge. {1}",
            (context.IsInteractive() ? "You selected a" : "Specified"),
            (context.IsInteractive() ? "Are you sure you wish to insert a net row/column there?" : "")),
            "MisaDex Information",
            System.Windows.Forms.MessageBoxButtons.YesNo,
            System.Windows.Forms.MessageBoxIcon.Question))
            cancelled = true;
        }
        else if (isSingular)
        {
          ShowMessageToUser(context.IsInteractive(), "You selected a point at a surface singularity.\n" +
            "You cannot insert a net row/column at a singularity.", "MisaDex Warning",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Exclamation);
          cancelled = true;
        }
      }

      if (cancelled)
      {
        // Turns grips back off only when this command turned them on.
        if (GripsAreOn)
        {
          db_object = context.m_doc.LookupObject(obj_ref.m_uuid);
          db_object.EnableGrips(false);
          context.m_doc.Regen();
        }
        return IRhinoCommand.result.cancel;
      }

      // The new surface comes from ControlNetTools.InsertControlNet, given the direction and the
      // chosen parameter in that direction.
      OnNurbsSurface inserted_net = ControlNetTools.InsertControlNet(control_net, _direction, uv[_direction]);

      // Splitting creased surfaces is turned off while the surface is replaced
      IRhinoAppGeneralSettings generalsettings = new MRhinoAppGeneralSettings(RhUtil.RhinoApp().AppSettings().GeneralSettings());
      // generalsettings holds the settings as they were before any change, and is used to put them
      // back after ReplaceObject.
      if (generalsettings.m_bSplitCreasedSurfaces)
      {
        MRhinoAppGeneralSettings tmpgeneralsettings = new MRhinoAppGeneralSettings(generalsettings);
        tmpgeneralsettings.m_bSplitCreasedSurfaces = false;
        RhUtil.RhinoApp().AppSettings().SetGeneralSettings(tmpgeneralsettings);
      }

      // Wraps the new surface in a fresh brep. Flipping it keeps the orientation of a face that
      // was reversed.
      OnBrep ret = new OnBrep();
      ret.Create(inserted_net);
      if (needsSwap)
        ret.Flip();

      context.m_doc.ReplaceObject(obj_ref, ret);

      // Reset
      if (RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != generalsettings.m_bSplitCreasedSurfaces)
      {
        // Settings are written back only if they differ from the saved copy.
        RhUtil.RhinoApp().AppSettings().SetGeneralSettings(generalsettings);
      }

      context.m_doc.Redraw();

      if (GripsAreOn)
      {
        // The object is fetched again by obj_ref.m_uuid after the replacement, not reused from the
        // earlier lookup.
        db_object = context.m_doc.LookupObject(obj_ref.m_uuid);
        db_object.EnableGrips(false);
        context.m_doc.Regen();
      }

      return IRhinoCommand.result.success;
    }
  }
}
