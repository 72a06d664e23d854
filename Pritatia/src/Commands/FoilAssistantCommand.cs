/*
 * Runs the foil assistant behind the same date-derived license gate used by the other commands. It
 * opens a modeless FoilWizardForm and pumps Windows messages until the user hides the form or
 * leaves it open with result OK. On OK, a FoilAssistant built from the form's parameters
 * calculates geometry; the first two items are added as breps named Foil and Bulb, with crease
 * splitting switched off during the add and restored afterwards. A creation record is appended to
 * the document notes. When Weight and Cost is licensed and the form supplies materials, solid
 * breps are registered as weight-cost components in the plug-in's study.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;
using Rhino;

using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.HullAssistant;
using Pritatia.Resistance;
using Pritatia.WeightAndCost;

namespace Pritatia.Commands
{
    /// <summary>
    ///<para>
    /// Starts the Orca Foil Assistant
    /// </para>
    /// </summary>
    public class FoilAssistantCommand : MRhinoScriptCommand
    {
        /// <summary>
        /// Created on the first run and kept for later runs, so the wizard keeps its state between
        /// invocations of this command object.
        /// </summary>
        FoilWizardForm foilWizardForm;
        #region Overrides
        public override System.Guid CommandUUID()
        {
            return new System.Guid("{119aa54a-7adc-49cb-bc48-aaeeb4da0450}");
        }
        public override string EnglishCommandName()
        {
            return "OrcaCreateFoil";
        }

        public override bool ContextHelpURL(ref string link)
        {
            link = String.Format(System.Globalization.CultureInfo.InvariantCulture,
                @"mk:@MSITStore:{0}/Help/Misadex.chm::/orca_foil_assistant.htm",
                Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }

        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            bool weightAndCostLicensed = false;
            DateTime dateTime = DateTime.Now.Date;
            TimeSpan timeOfDay = dateTime.TimeOfDay;
            int seedValue = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
            long offset = 555 + (((seedValue * 223) % 333));
            long expectedCode = 0;
            expectedCode = 0 + offset;
            expectedCode +=198024;
            expectedCode +=308580 + 41213745;
            expectedCode %= 10000;
            string licenseMessage = null;
            long licenseCode = PritatiaMath.Max(ref licenseMessage, false, false);
            // The hull-form module must pass this gate, or the command fails with the vendor
            // message.
            if (licenseCode <= expectedCode || licenseCode > expectedCode + 3 ||
                PritatiaMath.Abs(1L, "Hull Form Modeling", ref licenseMessage) != expectedCode) {
                System.Windows.Forms.MessageBox.Show(licenseMessage + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return IRhinoCommand.result.failure;
            }
            // A second query for the 'Weight and Cost' module; a mismatch does not stop the
            // command, it only disables the weight-cost step further down.
            weightAndCostLicensed = PritatiaMath.Abs(3L, "Weight and Cost", ref licenseMessage) == expectedCode;
            PritatiaPlugInData plugInData = PritatiaPlugInData.Singleton;
            // Scripted runs stop here with result nothing, after licensing has already been
            // checked.
            if (context.IsInteractive() == false) {
                MessageBox.Show("Scriptable version of this command not yet implemented");
                return IRhinoCommand.result.nothing;
            }

            try {
                if (foilWizardForm == null)
                    foilWizardForm = new FoilWizardForm(plugInData, weightAndCostLicensed);
                // Reset before showing, so a result left over from a previous run neither ends the
                // loop nor triggers creation at once.
                foilWizardForm.DialogResult = DialogResult.None;
                foilWizardForm.Show(RhUtil.RhinoApp().MainWnd());
                // Keeps the command running while the modeless form is open; every pass that does
                // not return or break only processes pending window messages and spins.
                while (true) {
                    // A hidden form with any result, OK included, ends the command as cancelled,
                    // so geometry is built only while the form is still visible with result OK.
                    if (foilWizardForm.DialogResult != DialogResult.None && !foilWizardForm.Visible)
                        return IRhinoCommand.result.cancel;

                    Application.DoEvents();
                    // None and every other non-OK result keep waiting; only OK goes on to build
                    // geometry.
                    if (foilWizardForm.DialogResult != DialogResult.OK)
                        continue;

                    List<IOnGeometry> geometries = new List<IOnGeometry>();
                    FoilAssistant foilAssistant = new FoilAssistant();
                    foilAssistant.Parameters = foilWizardForm.Parameters;

                    // On failure the loop goes round again, and while the form stays visible with
                    // result OK the calculation repeats on the next pass.
                    if (!foilAssistant.CalcGeometry(geometries, FoilAxis.X)) {
                        continue;
                    }

                    // A copy of the current general settings, used below both to detect the change
                    // and to restore the original values.
                    RMA.Rhino.IRhinoAppGeneralSettings generalSettings = new RMA.Rhino.MRhinoAppGeneralSettings(RhUtil.RhinoApp().AppSettings().GeneralSettings());

                    // Split-creased-surfaces is switched off while adding, presumably so the breps
                    // enter the document unsplit; the saved settings are restored once they are added.
                    if (generalSettings.m_bSplitCreasedSurfaces) {
                        // A separate copy is changed so generalSettings keeps the original flag
                        // for the restore.
                        RMA.Rhino.MRhinoAppGeneralSettings settings1 = new RMA.Rhino.MRhinoAppGeneralSettings(generalSettings);
                        settings1.m_bSplitCreasedSurfaces = false;
                        RhUtil.RhinoApp().AppSettings().SetGeneralSettings(settings1);
                    }

                    #region Add Geometry to Rhino Model
                    // The record, holding the current time and the assistant's ToString text, is
                    // appended only when the document already has a notes object.
                    if (context.m_doc.Properties().Notes() != null) {
                        RMA.OpenNURBS.On3dmNotes onNotes = new On3dmNotes();
                        onNotes.m_notes = context.m_doc.Properties().Notes().m_notes +
                            System.String.Format("\n\nMisaDex Foil Assistant Geometry Creation\nCreation Date: {0}{1}", DateTime.Now.ToString(FenleLio.Framework.Globalization.CurrentCulture), foilAssistant.ToString());
                        context.m_doc.Properties().SetNotes(onNotes);
                    }

                    RhUtil.RhinoApp().RunScript("-_Zoom _A _E", 0);

                    int iCounter = 0;
                    RMA.Rhino.MRhinoObject foilobject = null, bulbobject = null;
                    RMA.Rhino.MRhinoObjectAttributes outFoilAttribs = new MRhinoObjectAttributes();
                    RMA.Rhino.MRhinoObjectAttributes outBulbAttribs = new MRhinoObjectAttributes();
                    // Both attribute sets start from the document defaults and differ only in the
                    // name set below.
                    RhUtil.RhinoApp().ActiveDoc().GetDefaultObjectAttributes(ref outFoilAttribs);
                    RhUtil.RhinoApp().ActiveDoc().GetDefaultObjectAttributes(ref outBulbAttribs);
                    
                    // Change unique attributes
                    outFoilAttribs.m_name = "Foil";
                    outBulbAttribs.m_name = "Bulb";

                    // Order matters: item 0 becomes the foil and item 1 the bulb, and any further
                    // items are skipped; if only one item exists, bulbobject stays null.
                    foreach (RMA.OpenNURBS.IOnGeometry iOnGeometry in geometries) {
                        if (iCounter == 0) {
                            foilobject = context.m_doc.AddBrepObject(iOnGeometry as OnBrep, outFoilAttribs);
                        } else if (iCounter == 1) {
                            bulbobject = context.m_doc.AddBrepObject(iOnGeometry as OnBrep, outBulbAttribs);
                        }
                        iCounter++;
                    }
                    // The whole saved settings object is written back only when the flag was
                    // changed above.
                    if (RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != generalSettings.m_bSplitCreasedSurfaces)
                        RhUtil.RhinoApp().AppSettings().SetGeneralSettings(generalSettings);
                    #endregion
                    #region Add To Cost Weight Items
                    try {
                        // Registration needs the license, a foil material from the form and a
                        // closed solid brep; the bulb also needs HasBulb, CreateSolids and its own
                        // material, and a bulb with no material is skipped without a message.
                        if (weightAndCostLicensed) {
                            if (foilWizardForm._material != null) {
                                if (foilobject != null) {
                                    // The brep form is wrapped in a new OnBrep only to test
                                    // whether it is solid.
                                    if (new OnBrep(foilobject.Geometry().BrepForm()).IsSolid())
                                    {
                                        IOrcaWeightCostComponent comp = null;
                                        // The component is tied to the Rhino object by its id, has
                                        // every automatic calculation flag set, and is registered
                                        // with OrcaManager and the study; its moniker is stored on
                                        // the object under the key OrcaComponent so the object can
                                        // be traced back to it.
                                        comp = new OrcaWeightCostComponent(foilobject.ModelObjectId());
                                        comp.Material = foilWizardForm._material;
                                        comp.AutoCalculateValues = true;
                                        comp.AutoCalculateCost = true;
                                        comp.AutoCalculateDensity = true;
                                        comp.AutoCalculateWeight = true;
                                        OrcaManager.Instance.AddInstance(comp);
                                        String strName = "Orca Component for Foil";
                                        plugInData.WeightCostStudy.AddModelItem(strName, comp, true);
                                        foilobject.SetUserString("OrcaComponent", comp.GetMoniker().MonikerAsString()); 
                                    }
                                    else
                                        System.Windows.Forms.MessageBox.Show("Foil was not a closed solid, therefore a solid Weight Cost Item could not be Added.", "Weight Cost Message");
                                }
                                if (foilAssistant.HasBulb == true && foilAssistant.CreateSolids == true) {
                                    if (bulbobject != null) {
                                        if (foilWizardForm._bulbMaterial != null) {
                                            if (new OnBrep(bulbobject.Geometry().BrepForm()).IsSolid()) {
                                                IOrcaWeightCostComponent comp = null;
                                                comp = new OrcaWeightCostComponent(bulbobject.ModelObjectId());
                                                comp.Material = foilWizardForm._bulbMaterial;
                                                comp.AutoCalculateValues = true;
                                                comp.AutoCalculateCost = true;
                                                comp.AutoCalculateDensity = true;
                                                comp.AutoCalculateWeight = true;
                                                OrcaManager.Instance.AddInstance(comp);
                                                String strName = "Orca Component for Bulb";
                                                plugInData.WeightCostStudy.AddModelItem(strName, comp, true);
                                                bulbobject.SetUserString("OrcaComponent", comp.GetMoniker().MonikerAsString()); 
                                            }
                                            else
                                                System.Windows.Forms.MessageBox.Show("Bulb was not a closed solid, therefore a solid Weight Cost Item could not be Added.", "Weight Cost Message");
                                        }
                                    }
                                }
                            }
                        }
                    } catch (System.Exception ex) {
                        // The error is shown but the geometry already added stays, and the command
                        // still goes on to report success.
                        System.Windows.Forms.MessageBox.Show("Error When Adding As Weight Cost Item. \n\nError = \"" + ex.Message + "\"", "Foil Creation Error");
                    }
                    #endregion

                    // One successful creation ends the loop.
                    break;
                }
                context.m_doc.Redraw();

                return IRhinoCommand.result.success;
            } catch {
                // Any exception outside the inner weight-cost try, including in the form or the
                // geometry calculation, ends the command as failure without a message.
                return IRhinoCommand.result.failure;
            }
        }
        #endregion
    }
}
