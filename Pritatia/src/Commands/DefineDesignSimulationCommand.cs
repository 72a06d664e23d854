/*
 * Runs a Rhino command that builds a design-condition hydrostatics simulation from document
 * geometry, after a license check that must pass before anything else happens. Scripted runs take
 * the currently selected surfaces, breps, meshes and instances, then read the load case, mirror,
 * weight link, initial height and description from command-line options. Interactive runs
 * preselect the existing design displacers, let the user pick geometry and then edit everything in
 * a dialog that can hand control back to Rhino through Retry results. Both paths then call the
 * plug-in data singleton in a fixed order: update the stability concept, create the scenario, then
 * create the simulation, which needs both. Any exception is caught, shown only when interactive,
 * and turned into a failure result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Stability;
using Pritatia.Utilities;

using RMA.OpenNURBS;
using RMA.Rhino;

using FenleLio.ProductModel;

namespace Pritatia.Commands
{

  /// <summary>
  /// Defines a design loading condition using entities in the current Rhino
  /// document.
  /// </summary>
  public class DefineDesignSimulationCommand : MRhinoCommand
  {

    #region Fields (1)

    /// <summary>
    /// Created anew on each interactive run and reused across every Retry round of the dialog loop,
    /// so object picks and point edits all land in the same form instance.
    /// </summary>
    private DesignHydrostaticsForm designHydrostaticsForm;

    #endregion Fields

    #region Properties (3)

    /// <summary>
    /// Gets the UUID of the command.
    /// </summary>
    ///
    /// <returns>
    /// The UUID of the command.
    /// </returns>
    public override Guid CommandUUID()
    {
      // Must stay constant, since Rhino identifies the command by this value rather than by its
      // name.
      return new Guid("{c0179780-d6cf-4c78-8ac7-68b7a810edc6}");
    }

    /// <summary>
    /// Gets the English command name.
    /// </summary>
    ///
    /// <returns>
    /// The English command name.
    /// </returns>
    public override string EnglishCommandName()
    {
      // This is the name typed at the command line or used in scripts, which is what reaches the
      // non-interactive branch of RunCommand.
      return "OrcaDefineDesignSimulation";
    }

    /// <summary>
    /// If a class can provide the url of a help file, it overrides this
    /// member and supplies the url.
    /// </summary>
    ///
    /// <param name="url">
    /// Url gets placed here.
    /// </param>
    ///
    /// <returns>
    /// true if an url was returned, false if no help is available.
    /// </returns>
    public override bool ContextHelpURL(ref string url)
    {
      // Builds a compiled-help URL to a topic inside the .chm file in a Help folder beside the
      // plug-in assembly; the invariant culture keeps the formatting independent of the user's
      // locale.
      url = string.Format(
        CultureInfo.InvariantCulture,
        "mk:" + @"@MSITStore:{0}/Help/Misadex.chm::/Orca_QuickStart_Design_Hydrostatics.htm",
        Path.GetDirectoryName(((Rhino.PlugIns.PlugIn)PritatiaPlugInData.Singleton.OrcaPlugIn).Assembly.Location));
      // Reports help as available without checking that the help file exists.
      return true;
    }

    #endregion Properties

    #region Methods (1)

    // Public Methods (1)

    /// <summary>
    /// Runs a Rhino command.
    /// </summary>
    ///
    /// <remarks>
    /// Interactively the design condition is edited in a dialog; when
    /// scripted, the selected objects are used and the options are read
    /// from the command line.
    /// </remarks>
    ///
    /// <param name="context">
    /// The context under which the command should run (i.e. Scripted or
    /// interactive).
    /// </param>
    ///
    /// <returns>
    /// A \ref IRhinoCommand.result enumeration that details the results of the
    /// command.
    /// </returns>
    ///
    /// @see IRhinoCommand.result
    /// @see IRhinoCommandContext.RunCommand
    public override IRhinoCommand.result RunCommand(
      IRhinoCommandContext context)
    {
      // Stays false unless the optional weight-and-cost module check below succeeds; it gates both
      // the LinkToWeight option and the weight-cost study given to the form.
      bool hasWeightAndCost = false;
      DateTime today = DateTime.Now;
      today = today.Date;
      TimeSpan timeOfDay = today.TimeOfDay;
      // Next(1, 500) has an exclusive upper bound, so the salt lies in 1..499.
      int salt = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
      long offset = 555L + salt * 223L % 333L;
      long key = 0L;
      key = 0L + offset + 198024L;
      key = key + 308580L + 41213745L;
      // Every term added so far is positive, so after the modulo the key lies in 0..9999.
      key %= 10000L;
      string licenseMessage = null;
      // The returned value and the message filled in by reference are both compared or shown
      // below.
      long licenseValue = PritatiaMath.Max(ref licenseMessage, false, false);

      // The command proceeds only when the license value lies in key+1..key+3 and the check for
      // the named module returns exactly the key. Because || short-circuits, the module check runs
      // only if the range test passes, so the message shown is from whichever call ran last.
      if (licenseValue <= key
          || licenseValue > key + 3L
          || PritatiaMath.Abs(2L, "Intact Stability", ref licenseMessage) != key)
      {
        MessageBox.Show(licenseMessage + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", @"MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

        return IRhinoCommand.result.failure;
      }

      // Reuses licenseMessage, but its text is no longer shown once the gate has passed.
      hasWeightAndCost = PritatiaMath.Abs(3L, "Weight and Cost", ref licenseMessage) == key;

      // Everything from here is wrapped so that a thrown exception becomes a failure result
      // instead of escaping into Rhino.
      try
      {
        PritatiaPlugInData plugInData = PritatiaPlugInData.Singleton;

        // Returns silently here, with no message, unlike the exceptions thrown later.
        if (plugInData == null)
        {
          return IRhinoCommand.result.failure;
        }

        // Shared by both branches: the scripted path fills it from the selection, and the
        // interactive path rebuilds it from the user's picks before it is handed to
        // UpdateStabilityConcept.
        List<IRhinoObject> objects = new List<IRhinoObject>();

        // Scripted branch: there is no dialog, so every setting comes from command-line options
        // and the objects that are already selected.
        if (!context.IsInteractive())
        {
          MRhinoObjectIterator iterator = new MRhinoObjectIterator(
            IRhinoObjectIterator.object_state.normal_or_locked_objects,
            IRhinoObjectIterator.object_category.active_objects);
          // Restricts the iteration to selected objects, so a script must select the hull geometry
          // before running the command.
          iterator.EnableSelectedFilter(true, false);

          foreach (IRhinoObject rhinoObject in iterator)
          {
            // Skips objects without geometry so that HasBrepForm is never called on a null
            // reference.
            if (rhinoObject.Geometry() == null)
            {
              continue;
            }

            // Keeps anything convertible to a brep, plus surfaces, breps, meshes and instance
            // references; other selected objects are silently ignored.
            if (rhinoObject.Geometry().HasBrepForm()
                || rhinoObject.ObjectType() == IOn.object_type.surface_object
                || rhinoObject.ObjectType() == IOn.object_type.brep_object
                || rhinoObject.ObjectType() == IOn.object_type.mesh_object
                || rhinoObject.ObjectType() == IOn.object_type.instance_reference)
            {
              objects.Add(rhinoObject);
            }
          }

          // With no usable geometry the command ends with nothing, and no concept, scenario or
          // simulation is created.
          if (objects.Count == 0)
          {
            return IRhinoCommand.result.nothing;
          }

          // These holders are updated in place by Rhino's option handling, so their Value
          // properties reflect the user's last choice after the loop.
          MRhinoGet.BooleanOption mirror = new MRhinoGet.BooleanOption(false);
          MRhinoGet.BooleanOption linkToWeight = new MRhinoGet.BooleanOption(false);
          MRhinoGet.DoubleOption initialHeight = new MRhinoGet.DoubleOption(0.0);
          MRhinoCommandOptionValue yesValue = new MRhinoCommandOptionValue("Yes");
          MRhinoCommandOptionValue noValue = new MRhinoCommandOptionValue("No");
          double sinkage = 0.0;
          double trim = 0.0;
          double heel = 0.0;
          double vcg = 0.0;
          // Index 0 means enter the quantity directly (sinkage, trim, heel) and 1 means enter the
          // loading value (weight, LCG, TCG). The index selects both the prompt text and, later,
          // the enum type passed to CreateStabilityScenario.
          int sinkageOption = 0;
          int trimOption = 0;
          int heelOption = 0;
          string[] sinkagePrompts = new string[] { "Enter model sinkage value", "Enter model weight value" };
          string[] trimPrompts = new string[] { "Enter model trim value", "Enter model lcg value" };
          string[] heelPrompts = new string[] { "Enter model heel value", "Enter model tcg value" };
          // Kept as the description if the user never edits it.
          string description = "Design Hydrostatics & Stability Analysis";

          MRhinoGetOption getOption = new MRhinoGetOption();
          getOption.SetCommandPrompt("Select design hydrostatics option or <Enter> to finish");
          getOption.AcceptNothing(true);

          // Options are cleared and re-added on every pass, so each toggle shows its current value
          // and the indices are fresh for the comparison after GetOption.
          while (true)
          {
            getOption.ClearCommandOptions();
            int descriptionIndex = getOption.AddCommandOption(new MRhinoCommandOptionName("Description"));
            int loadCaseIndex = getOption.AddCommandOption(new MRhinoCommandOptionName("LoadCase"));
            getOption.AddCommandOptionToggle(new MRhinoCommandOptionName("Mirror"), noValue, yesValue, mirror.Value, mirror);
            // Unlicensed users never see this toggle, so linkToWeight stays false; the AND with
            // hasWeightAndCost at simulation creation enforces the same rule again.
            if (hasWeightAndCost)
            {
              getOption.AddCommandOptionToggle(new MRhinoCommandOptionName("LinkToMisaDexWeight"), noValue, yesValue, linkToWeight.Value, linkToWeight);
            }
            // A value of 0 means no override: the simulation's override flag is computed as
            // initialHeight != 0.
            getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("InitialHeight"), initialHeight, "Enter initial plane height for free float iteration");

            // Cancel aborts the whole command, while Enter ends option entry and goes on to create
            // the simulation. Toggle and number options are applied by Rhino itself, so only
            // LoadCase and Description need branches below.
            if (getOption.GetOption() != IRhinoGet.result.option)
            {
              if (getOption.GetResult() == IRhinoGet.result.cancel)
              {
                return IRhinoCommand.result.cancel;
              }

              if (getOption.GetResult() == IRhinoGet.result.nothing)
              {
                break;
              }

              continue;
            }

            // Opens a nested prompt whose list options start at the previously chosen entries, so
            // reopening LoadCase shows the last choices.
            if (getOption.Option().m_option_index == loadCaseIndex)
            {
              MRhinoGetOption getLoadCase = new MRhinoGetOption();
              getLoadCase.SetCommandPrompt("Define loading condition");
              getLoadCase.AcceptNothing(true);
              int sinkageIndex = getLoadCase.AddCommandOptionList(
                new MRhinoCommandOptionName("SinkageOptions"),
                new MRhinoCommandOptionValue[] { new MRhinoCommandOptionValue("SpecifySinkage"), new MRhinoCommandOptionValue("SpecifyWeight") },
                sinkageOption);
              int trimIndex = getLoadCase.AddCommandOptionList(
                new MRhinoCommandOptionName("TrimOptions"),
                new MRhinoCommandOptionValue[] { new MRhinoCommandOptionValue("SpecifyTrim"), new MRhinoCommandOptionValue("SpecifyLCG") },
                trimOption);
              int heelIndex = getLoadCase.AddCommandOptionList(
                new MRhinoCommandOptionName("HeelOptions"),
                new MRhinoCommandOptionValue[] { new MRhinoCommandOptionValue("SpecifyHeel"), new MRhinoCommandOptionValue("SpecifyTCG") },
                heelOption);
              int vcgIndex = getLoadCase.AddCommandOption(new MRhinoCommandOptionName("VCG"));

              // Loops until Enter; a cancel at any depth ends the entire command rather than just
              // this sub-prompt.
              while (true)
              {
                if (getLoadCase.GetOption() != IRhinoGet.result.option)
                {
                  if (getLoadCase.GetResult() == IRhinoGet.result.cancel)
                  {
                    return IRhinoCommand.result.cancel;
                  }

                  if (getLoadCase.GetResult() == IRhinoGet.result.nothing)
                  {
                    break;
                  }

                  continue;
                }

                int optionIndex = getLoadCase.Option().m_option_index;

                if (optionIndex == sinkageIndex)
                {
                  // The picked list entry decides the meaning of the number. For example, choosing
                  // SpecifyWeight sets sinkageOption to 1, shows "Enter model weight value", and
                  // later selects SinkageType.Weight for that value.
                  sinkageOption = getLoadCase.Option().m_list_option_current;
                  MRhinoGetNumber getSinkage = new MRhinoGetNumber();
                  // The current value is offered as the default so pressing Enter keeps it.
                  getSinkage.SetCommandPrompt(sinkagePrompts[sinkageOption]);
                  getSinkage.SetDefaultNumber(sinkage);
                  getSinkage.AcceptString(false);
                  getSinkage.AcceptNumber(true);
                  getSinkage.AcceptNothing(true);

                  // Repeats until a number is entered; Enter leaves the loop, and the number is
                  // read below in either case.
                  while (getSinkage.GetNumber() != IRhinoGet.result.number)
                  {
                    if (getSinkage.GetResult() == IRhinoGet.result.cancel)
                    {
                      return IRhinoCommand.result.cancel;
                    }

                    if (getSinkage.GetResult() == IRhinoGet.result.nothing)
                    {
                      break;
                    }
                  }

                  sinkage = getSinkage.Number();
                }
                else if (optionIndex == trimIndex)
                {
                  // Same pattern as sinkage: entry 1 (SpecifyLCG) makes the number an LCG and
                  // later selects TrimType.Lcg.
                  trimOption = getLoadCase.Option().m_list_option_current;
                  MRhinoGetNumber getTrim = new MRhinoGetNumber();
                  getTrim.SetCommandPrompt(trimPrompts[trimOption]);
                  getTrim.SetDefaultNumber(trim);
                  getTrim.AcceptString(false);
                  getTrim.AcceptNumber(true);
                  getTrim.AcceptNothing(true);

                  while (getTrim.GetNumber() != IRhinoGet.result.number)
                  {
                    if (getTrim.GetResult() == IRhinoGet.result.cancel)
                    {
                      return IRhinoCommand.result.cancel;
                    }

                    if (getTrim.GetResult() == IRhinoGet.result.nothing)
                    {
                      break;
                    }
                  }

                  trim = getTrim.Number();
                }
                else if (optionIndex == heelIndex)
                {
                  // Entry 1 (SpecifyTCG) makes the number a TCG and later selects HeelType.Tcg.
                  heelOption = getLoadCase.Option().m_list_option_current;
                  MRhinoGetNumber getHeel = new MRhinoGetNumber();
                  getHeel.SetCommandPrompt(heelPrompts[heelOption]);
                  getHeel.SetDefaultNumber(heel);
                  getHeel.AcceptString(false);
                  getHeel.AcceptNumber(true);
                  getHeel.AcceptNothing(true);

                  while (getHeel.GetNumber() != IRhinoGet.result.number)
                  {
                    if (getHeel.GetResult() == IRhinoGet.result.cancel)
                    {
                      return IRhinoCommand.result.cancel;
                    }

                    if (getHeel.GetResult() == IRhinoGet.result.nothing)
                    {
                      break;
                    }
                  }

                  heel = getHeel.Number();
                }
                else if (optionIndex == vcgIndex)
                {
                  // VCG has no list choice and is always a direct value.
                  MRhinoGetNumber getVcg = new MRhinoGetNumber();
                  getVcg.SetCommandPrompt("Enter a VCG value");
                  getVcg.SetDefaultNumber(vcg);
                  getVcg.AcceptString(false);
                  getVcg.AcceptNumber(true);
                  getVcg.AcceptNothing(true);

                  while (getVcg.GetNumber() != IRhinoGet.result.number)
                  {
                    if (getVcg.GetResult() == IRhinoGet.result.cancel)
                    {
                      return IRhinoCommand.result.cancel;
                    }

                    if (getVcg.GetResult() == IRhinoGet.result.nothing)
                    {
                      break;
                    }
                  }

                  vcg = getVcg.Number();
                }
              }
            }
            else if (getOption.Option().m_option_index == descriptionIndex)
            {
              // Text entry only; the current description is the default, so Enter keeps it.
              MRhinoGetString getDescription = new MRhinoGetString();
              getDescription.SetCommandPrompt("Enter Analysis Description");
              getDescription.SetDefaultString(description);
              getDescription.AcceptString(true);
              getDescription.AcceptNumber(false);
              getDescription.AcceptNothing(true);

              while (getDescription.GetString() != IRhinoGet.result.@string)
              {
                if (getDescription.GetResult() == IRhinoGet.result.cancel)
                {
                  return IRhinoCommand.result.cancel;
                }

                if (getDescription.GetResult() == IRhinoGet.result.nothing)
                {
                  break;
                }
              }

              description = getDescription.String();
            }
          }

          // The concept is rebuilt from the collected objects and the mirror flag. A null result
          // throws, which the catch below turns into a silent failure because this run is
          // scripted.
          IStabilityConcept scriptedConcept = plugInData.UpdateStabilityConcept(true, objects, mirror.Value);

          if (scriptedConcept == null)
          {
            throw new Exception("Failed to update stability concept.");
          }

          // Each quantity is passed as a one-element list. For example, trimOption 1 with trim
          // 12.5 becomes TrimType.Lcg with the list {12.5}.
          IScenario scriptedScenario = plugInData.CreateStabilityScenario(
            true,
            sinkageOption == 1 ? PritatiaPlugInData.SinkageType.Weight : PritatiaPlugInData.SinkageType.Sinkage,
            new List<double>(new double[] { sinkage }),
            trimOption == 1 ? PritatiaPlugInData.TrimType.Lcg : PritatiaPlugInData.TrimType.Trim,
            new List<double>(new double[] { trim }),
            heelOption == 1 ? PritatiaPlugInData.HeelType.Tcg : PritatiaPlugInData.HeelType.Heel,
            new List<double>(new double[] { heel }),
            new List<double>(new double[] { vcg }),
            false);

          // Needs the concept and scenario created above. InitialHeight 0.75 passes 0.75 with the
          // override set to true, while 0 turns the override off. No points of interest and no
          // target SAC are passed in scripted mode.
          IStabilitySimulation scriptedSimulation = plugInData.CreateStabilitySimulation(
            true,
            hasWeightAndCost && linkToWeight.Value,
            mirror.Value,
            scriptedConcept,
            scriptedScenario,
            initialHeight.Value,
            initialHeight.Value != 0.0,
            description,
            false,
            new List<double>(),
            null,
            false,
            StabilityAnalysis.SimulationType.Hydrostatics);

          if (scriptedSimulation == null)
          {
            throw new Exception("Failed to create stability simulation.");
          }

          // Marks the document as changed so Rhino treats the new simulation data as unsaved.
          RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);

          return IRhinoCommand.result.success;
        }

        // Interactive branch. The form receives the weight-cost study only when that module is
        // licensed; otherwise it gets null.
        designHydrostaticsForm = new DesignHydrostaticsForm(hasWeightAndCost
                                                              ? plugInData.WeightCostStudy : null,
                                                            plugInData.StabilityStudy,
                                                            plugInData.SectionList);

        // This check runs after the form is built; the exception reaches the catch, which shows
        // its message to the user.
        if (plugInData.StabilityStudy == null)
        {
          throw new InvalidOperationException("No valid MisaDex stability study was found.");
        }

        IStabilityConcept designConcept = null;
        // Only the first concept flagged as design is used; any later design concepts are ignored.
        foreach (IStabilityConcept stabilityConcept in ((IStudy)plugInData.StabilityStudy).Concepts)
        {
          if (stabilityConcept.IsDesign)
          {
            designConcept = stabilityConcept;
            break;
          }
        }

        if (designConcept == null)
        {
          throw new InvalidOperationException("No valid MisaDex design stability concept was found.");
        }

        // Clears the selection only when there are existing displacers to preselect. Otherwise the
        // user's current selection survives and counts as preselection for the object pick below.
        if (designConcept.Displacers.Count > 0)
        {
          context.m_doc.UnselectAll();
        }

        List<IRhinoObject> unselectableObjects = new List<IRhinoObject>();
        bool displayErrorMessage = true;

        // Each existing displacer is looked up by its stored GUID and selected, so the previous
        // design geometry appears already chosen.
        foreach (IOrcaComponent orcaComponent in designConcept.Displacers)
        {
          MRhinoObject rhinoObject = context.m_doc.LookupObject(orcaComponent.RhinoObjectGuid);
          if (rhinoObject == null)
          {
            if (displayErrorMessage)
            {
              // Answering No stops further warnings for the remaining missing objects; missing
              // objects are dropped from the design condition either way.
              displayErrorMessage = MessageBox.Show(string.Format((IFormatProvider)FenleLio.Framework.Globalization.CurrentCulture, "Rhino object with ID {{{0}}} could not be found.\nThis object will not be included in the design hydrostatics.\n\nDo you wish to continue notification of missing objects?", (object)orcaComponent.RhinoObjectGuid), "MisaDex Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes;
            }
          }
          else
          {
            // Hidden or locked objects are remembered so that they are appended to the geometry
            // later, even though the user cannot pick them.
            if (!rhinoObject.IsSelectable(true, true, false, false))
            {
              unselectableObjects.Add(rhinoObject);
            }

            rhinoObject.Select(true, true, true, true);
          }
        }

        // On Yes the objects are shown, unlocked and selected, and the list is cleared so they
        // count only through the user's pick. On No they stay in the list and are appended on
        // every pick below.
        if (unselectableObjects.Count > 0
            && MessageBox.Show("One or more of the Rhino objects that are part of the design condition are not selectable (they are hidden or locked or on hidden or locked layers).\n\nDo you want to make these objects selectable? If you choose Yes, both objects and layers that are currently hidden or locked will be made visible and unlocked as necessary. If you choose No, the unselectable objects will remain included as part of the design condition although they may not be visible.", "Unhide/Unlock Objects?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
          foreach (IRhinoObject rhinoObject in unselectableObjects)
          {
            MRhinoObjectAttributes attributes = rhinoObject.Attributes() as MRhinoObjectAttributes;
            if (attributes == null)
            {
              continue;
            }

            MRhinoObjRef objectReference = new MRhinoObjRef(rhinoObject);
            context.m_doc.ShowObject(objectReference, true);
            context.m_doc.UnlockObject(objectReference, true);
            int layerIndex = attributes.m_layer_index;

            // An out-of-range layer index skips the layer repair, but the object itself has
            // already been shown and unlocked.
            if (layerIndex < 0 || layerIndex >= context.m_doc.m_layer_table.LayerCount())
            {
              continue;
            }

            List<IRhinoLayer> layerList = new List<IRhinoLayer>();
            // Walks from the object's layer up through its parents, inserting at the front so the
            // list runs from root to leaf. For example, layer C under B under A gives [A, B, C],
            // and parents are opened before their children.
            for (IRhinoLayer rhinoLayer = context.m_doc.m_layer_table[layerIndex]; rhinoLayer != null; rhinoLayer = rhinoLayer.ParentLayer(false))
            {
              layerList.Insert(0, rhinoLayer);
            }

            foreach (IRhinoLayer rhinoLayer in layerList)
            {
              if (rhinoLayer.IsLocked() || !rhinoLayer.IsVisible())
              {
                // Works on an editable copy of the layer, then writes it back to the table at the
                // same index.
                OnLayer onLayer = new OnLayer(rhinoLayer);
                onLayer.SetLocked(false);
                onLayer.SetVisible(true);
                context.m_doc.m_layer_table.ModifyLayer(onLayer, onLayer.LayerIndex());
              }
            }

            // Selected again now that it is selectable, so it is part of the preselection.
            rhinoObject.Select(true, true, true, true);
          }

          unselectableObjects.Clear();
        }

        // Redraws so the preselected displacers are highlighted before the pick prompt appears.
        context.m_doc.Redraw();

        MRhinoGetObject getObject = new MRhinoGetObject();
        getObject.AcceptNothing(false);
        #region Command Prompt Messages
        getObject.SetCommandPrompt("Select surfaces, polysurfaces, and meshes for design hydrostatics.");
        #endregion
        // Preselection lets the displacers selected above count as the answer without any
        // clicking.
        getObject.EnablePreSelect(true);
        getObject.EnableSubObjectSelect(true);
        getObject.SetGeometryFilter(
          IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object
            | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object
            | IRhinoGetObject.GEOMETRY_TYPE_FILTER.instance_reference
            | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_filter);

        // GetObjects(1, 0) requires at least one object and sets no maximum; any other result,
        // including Escape, cancels the command.
        if (getObject.GetObjects(1, 0) != IRhinoGet.result.@object)
        {
          return IRhinoCommand.result.cancel;
        }

        // The form's GUID list and the objects list are rebuilt together in the same order, so
        // both describe the same geometry.
        designHydrostaticsForm.RhinoObjectGuids.Clear();
        objects.Clear();
        for (int objectCount = 0; objectCount < getObject.ObjectCount(); ++objectCount)
        {
          designHydrostaticsForm.AddGeometry(getObject.Object(objectCount).Object().Attributes().m_uuid);
          objects.Add(getObject.Object(objectCount).Object());
        }

        // Kept hidden or locked objects are appended after the picks, because they could not be
        // picked.
        foreach (IRhinoObject rhinoObject in unselectableObjects)
        {
          designHydrostaticsForm.AddGeometry(rhinoObject.Attributes().m_uuid);
          objects.Add(rhinoObject);
        }

        // A Retry result means the form is asking the command to run a Rhino interaction and then
        // reopen it.
        DialogResult result = designHydrostaticsForm.ShowDialog();

        while (result == DialogResult.Retry)
        {
          // Re-picking starts from an empty set with preselection off, so the old selection does
          // not carry over. The lists are replaced only if the pick succeeds; otherwise the
          // previous geometry stays.
          if (designHydrostaticsForm.InAddObjects)
          {
            getObject.ClearObjects();
            getObject.EnableClearObjectsOnEntry(true);
            getObject.ClearObjects();
            getObject.EnablePreSelect(false);
            getObject.EnablePostSelect(true);

            if (getObject.GetObjects(1, 0) == IRhinoGet.result.@object)
            {
              designHydrostaticsForm.RhinoObjectGuids.Clear();
              objects.Clear();
              for (int objectCount = 0; objectCount < getObject.ObjectCount(); ++objectCount)
              {
                designHydrostaticsForm.AddGeometry(getObject.Object(objectCount).Object().Attributes().m_uuid);
                objects.Add(getObject.Object(objectCount).Object());
                getObject.Object(objectCount).Object().Select(true);
              }

              foreach (IRhinoObject rhinoObject in unselectableObjects)
              {
                designHydrostaticsForm.AddGeometry(rhinoObject.Attributes().m_uuid);
                objects.Add(rhinoObject);
              }
            }
          }
          else if (designHydrostaticsForm.InPointsOfInterest && plugInData.PointsOfInterest != null)
          {
            // Points-of-interest editing runs only when the plug-in holds a list. It uses a nested
            // dialog with its own Retry loop, and each add request picks one point in the
            // viewport.
            MRhinoGetPoint getPoint = new MRhinoGetPoint();
            getPoint.AcceptNothing(true);
            getPoint.AcceptString(false);
            #region Command Prompt Messages
            getPoint.SetCommandPrompt("Select point(s) of interest.");
            #endregion
            PointsOfInterestForm pointsOfInterestForm = new PointsOfInterestForm(plugInData.PointsOfInterest);

            DialogResult pointsResult = pointsOfInterestForm.ShowDialog();
            while (pointsResult == DialogResult.Retry)
            {
              if (pointsOfInterestForm.InAddPoints && getPoint.GetPoint() == IRhinoGet.result.point)
              {
                pointsOfInterestForm.AddPoint(getPoint.Point());
              }

              pointsResult = pointsOfInterestForm.ShowDialog();
            }

            // On OK the plug-in's list is emptied and refilled from the form; on any other result
            // it is left untouched.
            if (pointsResult == DialogResult.OK)
            {
              plugInData.PointsOfInterest.Clear();
              foreach (var pointInfo in pointsOfInterestForm.PointsOfInterest)
              {
                plugInData.PointsOfInterest.Add(pointInfo);
              }
            }
          }

          // The main form is reopened after each Retry is handled, until it returns something
          // other than Retry.
          result = designHydrostaticsForm.ShowDialog();
        }

        // Closing the dialog in any way other than OK cancels the command without creating
        // anything.
        if (result != DialogResult.OK)
        {
          return IRhinoCommand.result.cancel;
        }

        // Guards against the user removing every object inside the dialog.
        if (designHydrostaticsForm.RhinoObjectGuids.Count < 1)
        {
          MessageBox.Show("Failed to create Design stability scenario because no geometry was selected.", "Design Scenario Failed");
          return IRhinoCommand.result.failure;
        }

        // The real-time flags are stored on the manager singleton first, and the dock-bar logic
        // after simulation creation reads them back.
        OrcaManager.GetSingleton().SetRealTimeHydro(designHydrostaticsForm.RealTimeHydro);
        OrcaManager.GetSingleton().SetRealTimeSac(designHydrostaticsForm.RealTimeSAC);

        new UprightHydrostaticsAnalysis("Design Condition", designHydrostaticsForm.Description);

        // Uses the final objects list and the mirror choice from the form.
        IStabilityConcept concept = plugInData.UpdateStabilityConcept(true, objects, designHydrostaticsForm.Mirror);

        if (concept == null)
        {
          throw new Exception("Failed to update stability concept");
        }

        // The form also supplies the type for each value, so a sinkage value may mean a weight,
        // just as in the scripted path.
        double sinkageValue = designHydrostaticsForm.Sinkage;
        double trimValue = designHydrostaticsForm.Trim;
        double heelValue = designHydrostaticsForm.Heel;
        double vcgValue = designHydrostaticsForm.VCG;

        IScenario scenario = plugInData.CreateStabilityScenario(
          true,
          designHydrostaticsForm.SinkageType,
          new List<double>(new double[]
          {
            sinkageValue }),
          designHydrostaticsForm.TrimType,
          new List<double>(new double[]
          {
            trimValue }),
          designHydrostaticsForm.HeelType,
          new List<double>(new double[]
          {
            heelValue }),
          new List<double>(new double[]
          {
            vcgValue }),
          false);

        if (scenario == null)
        {
          throw new Exception("Failed to create stability scenario.");
        }

        #region Design Desciption
        // Falls back to the default text when the form's description is null or empty.
        String designDescription = "Design Hydrostatics & Stability Analysis";
        if (!string.IsNullOrEmpty(designHydrostaticsForm.Description))
        {
          designDescription = designHydrostaticsForm.Description;
        }
        #endregion

        // Unlike the scripted call, this one passes the form's override flag, target SAC and
        // hide-VCG setting. The weight link is still ANDed with the license flag.
        IStabilitySimulation simulation = plugInData.CreateStabilitySimulation(
          true,
          hasWeightAndCost && designHydrostaticsForm.LinkToWeightCost,
          designHydrostaticsForm.Mirror,
          concept,
          scenario,
          designHydrostaticsForm.InitialHeight,
          designHydrostaticsForm.OverrideHeight,
          designDescription,
          false,
          new List<double>(),
          designHydrostaticsForm.TargetSac,
          designHydrostaticsForm.HideVCG,
          StabilityAnalysis.SimulationType.Hydrostatics);

        if (simulation == null)
        {
          throw new Exception("Failed to create stability simulation.");
        }

        // A dock bar is hidden when its feature is off. For example, with hydrostatics on and SAC
        // off, the SAC bar is hidden and the default result is still shown.
        if (!OrcaManager.GetSingleton().IsRealTimeHydroEnabled())
        {
          plugInData.RealTimeSectionHandler.HideHydrostaticsDockBar();
        }

        if (!OrcaManager.GetSingleton().IsRealTimeSacEnabled())
        {
          plugInData.RealTimeSectionHandler.HideSacDockBar();
        }

        // Shows the default result when at least one real-time feature is enabled.
        if (OrcaManager.GetSingleton().IsRealTimeHydroEnabled()
            || OrcaManager.GetSingleton().IsRealTimeSacEnabled())
        {
          plugInData.RealTimeSectionHandler.ShowDefaultHydrostaticsSimulationResult(null);
        }

        RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);

        return IRhinoCommand.result.success;
      }
      catch (Exception e)
      {
        // Scripted runs fail silently; both modes fall through to the failure result below.
        if (context.IsInteractive())
          MessageBox.Show(e.Message, "MisaDex Command Error");
      }
      return IRhinoCommand.result.failure;
    }

    #endregion Methods
  }
}
