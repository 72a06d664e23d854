/*
 * Implements a Rhino command that puts a chine (a crease) into one selected surface by inserting a
 * knot at a chosen parameter with multiplicity equal to the surface degree. The command first
 * passes an authorization gate. It then takes a surface and a parameter: a picked isocurve point
 * when run interactively, or a typed value plus a U/V toggle when scripted. It rejects or confirms
 * locations near an edge or at a singularity, and snaps to a nearby existing knot. Finally it
 * rebuilds an untrimmed brep and swaps it into the document, with the split-creased-surfaces
 * setting switched off around the replacement and restored afterwards.
 */
using System;
using RMA.Rhino;
using RMA.OpenNURBS;

namespace Pritatia.Commands
  {
    /// <summary>
    /// Command <b>OrcaInsertChine</b>
    /// </summary>
    public class InsertChineCommand : RMA.Rhino.MRhinoCommand
    {
      /// <summary>Context-sensitive help for this command.</summary>
      public override bool ContextHelpURL ( ref string helpUrl )
      {
        // The help page lives in a compiled help file inside the folder that holds the plug-in
        // assembly; invariant culture keeps the path formatting independent of the user's locale.
        helpUrl = string.Format ( System.Globalization.CultureInfo.InvariantCulture,
            "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Inserting_a_chine.htm", System.IO.Path.GetDirectoryName ( Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location ) );
        return true;
      }

      /// <summary>
      /// Gets the RhinoCommand UUID for the InsertChine command
      /// </summary>
      /// <returns></returns>
      public override Guid CommandUUID()
      {
        // Rhino identifies the command by this fixed GUID, so changing it makes Rhino treat it as
        // a different command.
        return new Guid ( "{d666a241-d88b-49ae-8ee8-f2d034e3edac}" );
      }


      /// <summary>
      /// Gets the RhinoCommand's English name
      /// <para>Technically, the command name can be anything. But, in practice, use the command name without any spaces.</para>
      /// </summary>
      /// <returns></returns>
      public override string  EnglishCommandName()
      {
        // Scripts and macros invoke the command by this name.
        return "OrcaInsertChine";
      }


      /// <summary>
      /// Shows a message box when running interactively; otherwise prints the message to the command line.
      /// </summary>
      protected System.Windows.Forms.DialogResult ShowMessageToUser ( bool isInteractive, string message, string title, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon )
      {
        // Scripted runs cannot answer a dialog, so the message is printed and Yes is returned;
        // every Yes/No confirmation in this command therefore counts as accepted when not
        // interactive.
        if ( isInteractive )
          return System.Windows.Forms.MessageBox.Show ( message, title, buttons, icon );
        RhUtil.RhinoApp ().Print ( string.Format ( "{0}: {1}\n", title, message ) );
        return System.Windows.Forms.DialogResult.Yes;
      }


      /// <summary>
      /// MisaDex command OrcaInsertChine's RunCommand function
      /// </summary>
      /// <param name="context">
      /// This interface provides access to the state of the document and what is driving the command execution (script, 
      /// interactive user, ...).
      /// </param>
      public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
      {
        {
        // Authorization gate: the values returned by the plug-in math helpers must match a value
        // computed in this block. On a mismatch the text those helpers placed in s234 is shown and
        // the command fails before any selection happens.
        System.DateTime expire_test = DateTime.Now.Date;
        System.TimeSpan to_day = expire_test.TimeOfDay;

        int random = new Random ( ( int )to_day.TotalMilliseconds ).Next( 1, 500 );
        long secret1 = (long)(555 + (random * 223) % 333);

        long secret2 = 0;
        secret2 = 0 
                  + secret1
                  + 198024
                  ;


        secret2 = secret2 + 308580 + 41213745;

        
        secret2 = secret2 % 10000;


        string s234 = null;
        long ver5 = Pritatia.PlugIn.PritatiaMath.Max ( ref s234, false, false );
        
        
        if ( ver5 <= secret2 || ver5 > secret2 + 3
             || Pritatia.PlugIn.PritatiaMath.Abs ( 1, @"Hull Form Modeling", ref s234 ) != secret2 )
          { ShowMessageToUser ( context.IsInteractive(), s234 + "\n\n" + "Please contact your MisaDex vendor" + "\n" + "if you wish to purchase additional modules.", "MisaDex command not authorized", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation );
            return IRhinoCommand.result.failure; 
          }
        }

        // Exactly one whole surface object may be selected, and a preselected object is accepted.
        MRhinoGetObject go = new MRhinoGetObject ();
        go.AcceptNothing (true);
        go.SetCommandPrompt ("Select surface for inserting chine.");
        go.EnablePreSelect (true);
        go.EnableSubObjectSelect (false);
        go.SetGeometryFilter (IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object);

        // Anything other than an object result cancels, including pressing Enter, which
        // AcceptNothing allows.
        if ( go.GetObjects ( 1, 1 ) != IRhinoGet.result.@object )
          return IRhinoCommand.result.cancel;

        RMA.Rhino.MRhinoObjRef obj_ref = go.Object ( 0 );
        IOnBrep obj_brep = obj_ref.Brep ();
        IOnSurface obj_surface = null;
        bool reversed = false;

        if ( obj_brep == null )
          return IRhinoCommand.result.cancel;

        // Only the brep's first underlying surface is used; the filter limits the selection to
        // surface objects.
        obj_surface = obj_brep.m_S [ 0 ];
        if ( obj_surface == null )
          return IRhinoCommand.result.cancel;

        // A trimmed surface becomes untrimmed when the chine is inserted.
        if ( !obj_brep.IsSurface () )
          {
          // In a scripted run this returns Yes, so the trimmed surface is processed without
          // asking.
          if ( ShowMessageToUser(context.IsInteractive(), "You selected a trimmed surface. Inserting a chine in a trimmed surface will cause it to become untrimmed. Are you sure you wish to insert a chine in this surface?",
              "MisaDex Information", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question ) == System.Windows.Forms.DialogResult.No )
              return IRhinoCommand.result.cancel;
          }

        // The face may run opposite to its underlying surface; the flag lets the rebuilt brep be
        // flipped later so its normals keep their direction.
        if ( obj_brep.m_F.Count () > 0 && obj_brep.m_F [ 0 ].m_bRev )
          reversed = true;

        // Knot insertion and the domain and knot queries below all work on this NURBS form of the
        // surface.
        OnNurbsSurface net_surface = obj_surface.NurbsSurface ();
        if (net_surface == null)
          { ShowMessageToUser ( context.IsInteractive(), "Could not retrieve Nurbs surface from selected object.", "Chine Insertion Failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error ); 
          return IRhinoCommand.result.failure; }

        // Direction index 0 means U and 1 means V; it selects both the entry of inserted_net_point
        // and the domain that are used. The default is V.
        int net_direction = 1;
        double [] inserted_net_point = new double [ 2 ];

        if (context.IsInteractive())
          {
          // The pick is constrained to isoparametric curves of the brep, spaced by the object's
          // wire density.
          MRhinoGetIsoParm iso_point_getter = new MRhinoGetIsoParm ( obj_surface );
          iso_point_getter.AcceptNothing(true);
          iso_point_getter.AcceptPoint(false);
          iso_point_getter.AcceptString(false);
          iso_point_getter.SetCommandPrompt("Select the location at which to insert the chine");
          iso_point_getter.Constrain(obj_brep, obj_ref.Object().Attributes().m_wire_density, 0, false);
          iso_point_getter.PermitObjectSnap(true);

          // Each option result toggles the direction. The toggle value is mapped by (value + 1) %
          // 2, so 0 gives 1 (V) and 1 gives 0 (U).
          while ( iso_point_getter.GetPoint () == IRhinoGet.result.option )
            {
            net_direction = iso_point_getter.Option().m_toggle_option_value;
            net_direction = (net_direction + 1) % 2;
            }

          if (iso_point_getter.GetResult () != IRhinoGet.result.point)
            return IRhinoCommand.result.cancel;

          // Both surface parameters are filled from the picked point; a null result cancels.
          if (iso_point_getter.PointOnSurface (ref inserted_net_point[0], ref inserted_net_point[1]) == null)
            return IRhinoCommand.result.cancel;
          }
        else // Not interactive
          {
          // In a scripted run the user types a parameter value and can toggle Direction between U
          // and V. The toggle starts from net_direction == 0, which is false for the default V.
          MRhinoGetOption direction_getter = new MRhinoGetOption();
          direction_getter.SetCommandPrompt("Enter the parametric value for the net insertion");
          direction_getter.AcceptNothing(false);
          direction_getter.AcceptNumber(true);
          direction_getter.AddCommandOptionToggle(new MRhinoCommandOptionName("Direction"),
                                                  new MRhinoCommandOptionValue("U"),
                                                  new MRhinoCommandOptionValue("V"),
                                                  net_direction == 0
                                                  );

          while (true)
            {
            IRhinoGet.result get_results = direction_getter.GetOption();

            if (get_results == IRhinoGet.result.option)
              {
              // Same mapping as in the interactive loop; the prompt is then repeated so a number
              // can still be entered.
              net_direction = (direction_getter.Option().m_toggle_option_value + 1) % 2;
              continue;
              }
            if (get_results == IRhinoGet.result.number)
              {
              double user_param = direction_getter.Number();
              // Values outside the domain of the current direction are refused and re-prompted;
              // for example, with a domain of 0 to 10, entering 12 prints the range and asks
              // again.
              IOnInterval direction_range = net_surface.Domain(net_direction);
              if (user_param > direction_range.Max() || user_param < direction_range.Min())
                {
                RhUtil.RhinoApp().Print(string.Format("The number entered is outside the knot vector ({0} to {1})\n", direction_range.Min(), direction_range.Max()));
                continue;
                }
              // Only the coordinate in the chosen direction is set; the other coordinate stays 0
              // and is used as-is by the singularity test.
              inserted_net_point[net_direction] = user_param;
              break;
              }
            if (get_results == IRhinoGet.result.cancel)
              return IRhinoCommand.result.cancel;

            // Any other result prints a hint and loops back to the prompt.
            RhUtil.RhinoApp().Print("Invalid parametric value, please enter a number or cancel\n");
            }
          }

        // Check for singularity
        bool at_sing = obj_surface.IsAtSingularity ( inserted_net_point[0], inserted_net_point[1], false );
        // These are the distances from the chosen parameter to both ends of the domain in the
        // insertion direction.
        IOnInterval knot_dir = net_surface.Domain(net_direction);
        double min_diff = Math.Abs ( inserted_net_point[net_direction] - knot_dir.Min() ),
               max_diff = Math.Abs ( inserted_net_point[net_direction] - knot_dir.Max() );

        // The tolerance scales with the domain length: with a length of 10 and a relative
        // tolerance of 0.01, error_delta is 0.1.
        double error_delta = knot_dir.Length () * context.m_doc.Properties().ModelUnitsAndTolerances().m_relative_tolerance ;

        if (Math.Min (min_diff, max_diff) <= error_delta)
          {
          ShowMessageToUser(context.IsInteractive(), "You selected a point within tolerance of an edge. You cannot insert a chine this close to an edge.", "MisaDex Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
          return IRhinoCommand.result.cancel;
          }
        // A point within 10% of an edge needs confirmation; with a domain of 0 to 10, a value of
        // 0.8 gives min_diff 0.8 ≤ 1. Because of the else-if, the singularity check runs only for
        // points farther than 10% from both edges.
        if (Math.Min (min_diff, max_diff) <= 0.1 * knot_dir.Length())
          { if ( ShowMessageToUser ( context.IsInteractive(), string.Format( "{0} point within 10% of the edge. {1}", (context.IsInteractive() ? "You selected a" : "Specified"), (context.IsInteractive() ? "Are you sure you wish to insert a chine there?" : "") ), 
            "MisaDex Information", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question ) == System.Windows.Forms.DialogResult.No )
            return IRhinoCommand.result.cancel; }
        else if (at_sing == true)
          { ShowMessageToUser ( context.IsInteractive(), "You selected a point at a surface singularity. You cannot insert a chine at a singularity.", "MisaDex Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation ); 
            return IRhinoCommand.result.cancel; }

        // Snap to an existing knot that lies within tolerance of the chosen parameter.
        int degree = obj_surface.Degree(net_direction);
        // The first knot within error_delta replaces the chosen value, so insertion raises that
        // knot's multiplicity instead of adding a new knot right beside it.
        int knot_count = net_surface.KnotCount(net_direction);
        for (int i = 0; i < knot_count; i++)
          {
          double knot = net_surface.Knot(net_direction, i);
          if (Math.Abs(inserted_net_point[net_direction] - knot) <= error_delta)
            {
            inserted_net_point[net_direction] = knot;
            break;
            }
          }

        // A degree of 0 or less leaves nothing to insert; the command returns success without
        // changing the surface.
        if (degree <= 0)
          return IRhinoCommand.result.success;

        // Creased surfaces must not be split while the new surface replaces the old one.
        MRhinoAppGeneralSettings setting = new MRhinoAppGeneralSettings(RhUtil.RhinoApp().AppSettings().GeneralSettings());
        if (setting.m_bSplitCreasedSurfaces)
          {
          // The setting is turned off only when it is on, which avoids a needless settings write.
          MRhinoAppGeneralSettings no_split_setting = new MRhinoAppGeneralSettings(setting);
          no_split_setting.m_bSplitCreasedSurfaces = false;
          RhUtil.RhinoApp().AppSettings().SetGeneralSettings(no_split_setting);
          }

        // Inserting the knot with multiplicity equal to the degree reduces continuity there to C0,
        // which forms the crease; a cubic surface gets the knot three times.
        net_surface.InsertKnot ( net_direction, inserted_net_point [ net_direction ], degree );

        // insert on surface
        OnBrep brep = new OnBrep ();
        // The brep is built from the whole surface, so any trimming of the original is lost, as
        // the earlier prompt warns.
        brep.Create ( net_surface );
        if (reversed)
          brep.Flip ();
        // The new brep takes the place of the selected object.
        context.m_doc.ReplaceObject ( obj_ref, brep );

        // The earlier setting is restored only when it was changed above; no early return lies
        // between the change and this restore.
        if (RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != setting.m_bSplitCreasedSurfaces)
          RhUtil.RhinoApp().AppSettings().SetGeneralSettings(setting);
        // A redraw makes the creased surface visible immediately.
        context.m_doc.Redraw();
        return IRhinoCommand.result.success;
      }

    }

}
