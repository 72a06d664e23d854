/*
 * Rebuilds the form's controls from the simulation parameters and exposes its current state and
 * selections. UpdateControls reads _simParams and the display unit system to decide which tabs are
 * shown, which mass inputs are enabled, and what each field shows in display units. It also
 * rebuilds the propulsor and refinement-zone lists. The IsAttributionInSync setter calls
 * UpdateControls only when the flag actually changes. SelectedPropulsor is read before the
 * propulsor list is cleared, and the same object is selected again after the list is rebuilt. The
 * other properties hold the analysis state, the design condition and the derived .spro path
 * without refreshing anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Pritatia.Resistance;
using Pritatia.Stability;
using Pritatia.Utilities;

using DevAge.Drawing;

using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;

using FenleLio.Framework;
using static FenleLio.Framework.Globalization;

using Brush = System.Drawing.Brush;
using Color = System.Drawing.Color;
using Size = System.Drawing.Size;

namespace Pritatia.Forms
{
    public partial class SimericsAnalysisForm : Form
    {
        #region Interface

        /// <summary>
        /// Rebuilds every control from _simParams and the display unit system, so it must
        /// run again after any change to the parameters, the sync flags or the unit system. Tabs
        /// are added and removed here, so a tab that is re-added goes to the end of the tab strip
        /// rather than back to its first position.
        /// </summary>
        private void UpdateControls()
        {
            // The Advanced tab is removed on every refresh, and nothing in this method adds it
            // back.
            if (_tbSimericsAnalysis.TabPages.Contains(tbPageSimericsAdvanced))
                _tbSimericsAnalysis.TabPages.Remove(tbPageSimericsAdvanced);

            // The Propulsors tab appears only for a Nominal analysis. The Contains checks keep
            // repeated refreshes from adding the tab twice or removing a tab that is absent.
            if (this._simParams.AnalyzeType == SimericsParameters.AnalysisType.Nominal)
            {
                if (this._tbSimericsAnalysis.TabPages.Contains(_tabPropulsors) == false)
                    _tbSimericsAnalysis.TabPages.Add(_tabPropulsors);
            }
            else if (this._tbSimericsAnalysis.TabPages.Contains(_tabPropulsors))
            {
                this._tbSimericsAnalysis.TabPages.Remove(_tabPropulsors);
            }

            // The Refinement Zones tab follows the UseRefinementZones flag in the same
            // add-if-missing, remove-if-present pattern.
            if (this._simParams.UseRefinementZones)
            {
                if (!_tbSimericsAnalysis.TabPages.Contains(_tabRefinementZones))
                {
                    _tbSimericsAnalysis.TabPages.Add(_tabRefinementZones);
                }//if
            }
            else if (_tbSimericsAnalysis.TabPages.Contains(_tabRefinementZones))
            {
                _tbSimericsAnalysis.TabPages.Remove(_tabRefinementZones);
            }//if

            // Both attitude radios are disabled in the Submerged condition, so the user cannot
            // switch attitude there even though the Checked state still reflects MassAttitude.
            _radWeightCG.Checked = this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Weight;
            _radWeightCG.Enabled = this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged;
            _radPlane.Checked = this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Characteristic;
            _radPlane.Enabled = this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged;

            // The weight group (Weight, LCG, TCG and their labels and units) is editable when the
            // attitude is Weight or the condition is Submerged. For example, Characteristic plus
            // Submerged still enables these fields.
            _txtWeight.Enabled = (this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Weight ||
                                  this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Submerged);
            _txtLCG.Enabled = (this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Weight ||
                                  this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Submerged);
            _txtTCG.Enabled = (this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Weight ||
                                  this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Submerged);
            _lblWeight.Enabled = (this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Weight ||
                                  this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Submerged);
            _lblLCG.Enabled = (this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Weight ||
                                  this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Submerged);
            _lblTCG.Enabled = (this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Weight ||
                                  this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Submerged);
            _stcUnitsWeight.Enabled = (this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Weight ||
                                  this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Submerged);
            _stcUnitsLCG.Enabled = (this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Weight ||
                                  this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Submerged);
            _stcUnitsTCG.Enabled = (this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Weight ||
                                  this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Submerged);

            // The plane group is the complement: it is enabled only for the Characteristic
            // attitude outside Submerged. Checking the cases (Weight, Characteristic, Submerged)
            // shows the plane group and the weight group are never enabled together.
            _txtPlaneHeight.Enabled = this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Characteristic &&
                                      this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged;
            _txtPlaneHeel.Enabled = this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Characteristic &&
                                    this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged;
            _txtPlaneTrim.Enabled = this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Characteristic &&
                                    this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged;

            _lblPlaneHeight.Enabled =
                this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Characteristic &&
                this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged;

            _lblPlaneHeel.Enabled =
                this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Characteristic &&
                this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged;

            _lblPlaneTrim.Enabled =
                this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Characteristic &&
                this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged;

            _stcUnitsHeight.Enabled =
                this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Characteristic &&
                this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged;

            _stcUnitsHeel.Enabled = (this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Characteristic &&
                                  this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged);

            _stcUnitsTrim.Enabled =
                this._simParams.MassAttitude == SimericsParameters.AnalysisMassAttitude.Characteristic &&
                this._simParams.MassCondition != SimericsParameters.MassCodeTemplates.Submerged;

            // All stored values below are passed through this unit system before display and
            // formatted with three decimals in the current culture. Re-reading the fields after a
            // unit-system change therefore needs another UpdateControls call.
            UnitsManager unitSystem = Pritatia.Utilities.OrcaManager.Orca.DisplayUnitSystem;

            //Units for Mass Properties
            _txtPlaneHeight.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(BaseDimension.Length, this._simParams.PlaneHeight));
            _txtPlaneTrim.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(DerivedDimension.Angle, this._simParams.PlaneTrim));
            _txtPlaneHeel.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(DerivedDimension.Angle, this._simParams.PlaneHeel));
            // The stored Weight is multiplied by GravitationalConstant before conversion as a
            // Force, so the parameter is held as a mass. For example, 1000 with a constant of 9.81
            // gives 9810 before unit conversion.
            _txtWeight.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(DerivedDimension.Force, this._simParams.Weight * Pritatia.Utilities.OrcaManager.Orca.GravitationalConstant));
            _txtLCG.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(BaseDimension.Length, this._simParams.LCG));
            _txtTCG.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(BaseDimension.Length, this._simParams.TCG));
            // VCG and its label and units stay enabled in every attitude and mass condition,
            // unlike the other centre-of-gravity fields.
            _txtVCG.Enabled = true;
            _lblVCG.Enabled = true;
            _stcUnitsVCG.Enabled = true;
            _txtVCG.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(BaseDimension.Length, this._simParams.VCG));
            // The design-condition button is usable only once DesignCondition has been set.
            // Setting that property does not refresh this button until the next UpdateControls.
            _btnOrcaDesignCond.Enabled = this._designSimulation != null;

            _btnFloatBody.Text = this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Submerged ? "Submerge" : "Float";
            // _isBodyFloated marks floated properties as matching the inputs, shown in green. Only this
            // branch writes the state label, so when the flag is false the label keeps whatever
            // text it last had.
            if (_isBodyFloated)
            {
                // Green marks the floated properties as current. Yellow in the else branch prompts
                // the user to float or submerge again.
                _btnFloatBody.BackColor = Color.FromArgb(192, 255, 192);
                _lblMassPropertiesState.Text = "Floated ship properties match current input values.";
            }
            else
            {
                _btnFloatBody.BackColor = Color.Yellow;
            }

            // _isAttributionInSync is the face-attribution sync flag that IsAttributionInSync exposes.
            _btnAttributeFaces.BackColor = _isAttributionInSync ? Color.FromArgb(192, 255, 192) : Color.Yellow;
            // Each lock flag switches which of a pair can be edited. When it is checked, the
            // radius field (Kroll, Kpitch, Kyaw) is editable and the matching inertia field (Ixx,
            // Iyy, Izz) is not, and the reverse when it is unchecked.
            _cbKroll.Checked = this._simParams.LockKroll;
            _txtIxx.Enabled = !this._cbKroll.Checked;
            _txtKroll.Enabled = this._cbKroll.Checked;
            _cbKpitch.Checked = this._simParams.LockKpitch;
            _txtIyy.Enabled = !this._cbKpitch.Checked;
            _txtKpitch.Enabled = this._cbKpitch.Checked;
            _cbKyaw.Checked = this._simParams.LockKyaw;
            _txtIzz.Enabled = !this._cbKyaw.Checked;
            _txtKyaw.Enabled = this._cbKyaw.Checked;
            // The K values are formatted without any unit conversion, while the inertia values
            // below are converted as MassMomentOfInertia.
            _txtKroll.Text = string.Format(CurrentCulture, "{0:F3}", _simParams.Kroll);
            _txtKpitch.Text = string.Format(CurrentCulture, "{0:F3}", _simParams.Kpitch);
            _txtKyaw.Text = string.Format(CurrentCulture, "{0:F3}", _simParams.Kyaw);
            _txtIxx.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(DerivedDimension.MassMomentOfInertia, _simParams.Ixx));
            _txtIyy.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(DerivedDimension.MassMomentOfInertia, _simParams.Iyy));
            _txtIzz.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(DerivedDimension.MassMomentOfInertia, _simParams.Izz));
            _txtLoa.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(BaseDimension.Length, _simParams.Loa));
            _txtBoa.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(BaseDimension.Length, _simParams.Boa));
            _txtDepth.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(BaseDimension.Length, _simParams.Depth));
            _txtLwl.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(BaseDimension.Length, _simParams.Lwl));
            _txtBwl.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(BaseDimension.Length, _simParams.Bwl));
            _txtDraft.Text = string.Format(CurrentCulture, "{0:F3}", unitSystem.Convert(BaseDimension.Length, _simParams.Draft));
            // Speeds are converted by the "speed" name rather than a dimension constant. Each uses
            // plain ToString in the current culture (not F3), and the results are joined with
            // commas and no spaces. An empty SpeedsList gives an empty text box.
            var speedTexts = new List<string>();
            foreach (var speed in _simParams.SpeedsList)
            {
                var simSpeed = unitSystem.Convert("speed", speed);
                speedTexts.Add(simSpeed.ToString(CurrentCulture));
            }
            _txtSpeedsList.Text = string.Join(",", speedTexts);
            _txtSpeedsList.Enabled = true;
            _lblSpeedUnits.Enabled = true;
            _lblSpeedRange.Enabled = true;

            // Only the label text and the speeds link change with the analysis type; the speed box
            // itself is enabled in both cases.
            if (_simParams.AnalyzeType == SimericsParameters.AnalysisType.Nominal)
            {
                _lblSpeedRange.Text = "Nominal Speeds";
                _linkLabelSpeeds.Show();
            }
            else
            {
                _lblSpeedRange.Text = "Simulation Speeds";
                _linkLabelSpeeds.Hide();
            }

            _txtProjectName.Text = _simParams.AnalysisName;
            _txtSproFile.Text = _simParams.OutputDirectory;
            // The checkbox shows the inverse of SolveSymmetric, so checked means an asymmetric
            // solve.
            _chkSolveAsymmetric.Checked = !_simParams.SolveSymmetric;

            // The Selectable template has no matching entry, so the combo is cleared with index -1
            // instead of selecting an item.
            if (this._simParams.MassCondition == SimericsParameters.MassCodeTemplates.Selectable)
                _cbTemplate.SelectedIndex = -1;
            else
                this._cbTemplate.SelectedItem = this._simParams.MassCondition;
            // The analysis-type combo is matched by the enum's name string, so its items must be
            // those names for a selection to take.
            _cbAnalysisType.SelectedItem = this._simParams.AnalyzeType.ToString();

            // The button caption follows the checkbox's current state, not any value in
            // _simParams.
            _btnCreateFiles.Text = _chkCreateFilesOnly.Checked ? "Create Files" : "Run Simulation";

            // base units
            _stcUnitsWeight.Text = unitSystem.GetAbbreviation(DerivedDimension.Force);
            _stcUnitsLCG.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
            _stcUnitsTCG.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
            _stcUnitsVCG.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
            _stcUnitsHeight.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
            _stcUnitsHeel.Text = unitSystem.GetAbbreviation(DerivedDimension.Angle);
            _stcUnitsTrim.Text = unitSystem.GetAbbreviation(DerivedDimension.Angle);
            _lblIxxUnits.Text = unitSystem.GetAbbreviation(DerivedDimension.MassMomentOfInertia);
            _lblIyyUnits.Text = unitSystem.GetAbbreviation(DerivedDimension.MassMomentOfInertia);
            _lblIzzUnits.Text = unitSystem.GetAbbreviation(DerivedDimension.MassMomentOfInertia);
            _lblLoaUnits.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
            _lblBoaUnits.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
            _lblDepthUnits.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
            _lblLwlUnits.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
            _lblBwlUnits.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
            _lblDraftUnits.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
            _lblSpeedUnits.Text = unitSystem.GetAbbreviation(DerivedDimension.Velocity);

            // The selection has to be captured first, because clearing the ListView drops both its
            // items and its selection.
            var selectedPropulsor = SelectedPropulsor;
            // ListView.Clear removes columns as well as items, and the list is refilled only when
            // _propulsors is not null.
            _lvPropulsors.Clear();
            _lvPropulsors.SelectedIndices.Clear();
            if (this._propulsors != null)
            {
                foreach (ISimericsPropulsorModel propulsor in _propulsors)
                {
                    var displayString = string.Format(CurrentCulture, "Propulsor: {0}", propulsor.Name);
                    var item = _lvPropulsors.Items.Add(new ListViewItem(displayString));
                    item.Tag = propulsor;
                    // The match is by reference, so the same object is selected again only if it
                    // is still in _propulsors.
                    if (propulsor == selectedPropulsor)
                    {
                        item.Selected = true;
                    }//if
                }//foreach
            }//if

            // Runs after the list is rebuilt, so the button state sees the restored selection.
            UpdatePropulsorButtons();

            // The zone list is refilled with four columns: name, Leading to five decimals, zone
            // type, and the zone's ToString. Unlike the propulsors, any previous selection here is
            // not restored.
            _lstZones.Items.Clear();
            foreach (SimericsRefinementZone simericsRefinementZone in _simParams.ModeledAreas)
            {
                ListViewItem listViewItem = _lstZones.Items.Add(new ListViewItem(new string[] { simericsRefinementZone.Name, string.Format(CurrentCulture, "{0:F5}", new object[] { simericsRefinementZone.Leading }), simericsRefinementZone.ZoneType.ToString(), simericsRefinementZone.ToString() }));
                if (listViewItem == null)
                    continue;
                // The item checkbox mirrors IsIncluded, and the Tag carries the zone object that
                // SelectedRefinementZone reads back.
                listViewItem.Checked = simericsRefinementZone.IsIncluded;
                listViewItem.Tag = simericsRefinementZone;
            }

            UpdateZoneButtons();

            // The average cell length box always shows the literal text "Obsolete", although its
            // length unit label is still set.
            _txtAverageLongitudinalCellLength.Text = "Obsolete";
            _lblAvgCellLength.Text = unitSystem.GetAbbreviation(BaseDimension.Length);
        }

        #endregion

        #region Properties

        public bool IsAttributionInSync
        {
            get { return _isAttributionInSync; }
            set
            {
                // Returning early on an unchanged value avoids a full control rebuild. Any real
                // change repaints the attribution button's colour through UpdateControls.
                if (_isAttributionInSync == value) return;
                _isAttributionInSync = value;
                UpdateControls();
            }
        }

        public string SproFile
        {
            // The path is built from the current parameters on every read. For example,
            // OutputDirectory "runs" and AnalysisName "hull" give "runs\hull.spro" on Windows.
            get { return System.IO.Path.Combine(_simParams.OutputDirectory, _simParams.AnalysisName + ".spro"); }
        }


        /// <summary>
        /// A plain field wrapper: setting it does not call UpdateControls.
        /// </summary>
        public Commands.SimericsAnalysisCommand.SimericsAnalysisState AnalysisState
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Setting this does not refresh the form, so the design-condition button's enabled state
        /// catches up only on the next UpdateControls.
        /// </summary>
        public Pritatia.Stability.IStabilitySimulation DesignCondition
        {
            get { return _designSimulation; }
            set { _designSimulation = value; }
        }

        /// <summary>
        /// <see cref="ISimericsPropulsorModel"/> selected on the Propulsors <see cref="TabPage"/>. 
        /// </summary>
        /// <value>
        /// A <see cref="ISimericsPropulsorModel"/> representing the
        /// selected propulsor or <b>null</b> if no propulsor is selected.
        /// </value>
        public ISimericsPropulsorModel SelectedPropulsor
        {
            get
            {
                // A multi-selection, or an item whose Tag is not a propulsor model, gives null as
                // well.
                return _lvPropulsors.SelectedItems.Count == 1 ?
                       _lvPropulsors.SelectedItems[0].Tag as ISimericsPropulsorModel :
                       null;
            }
        }

        public SimericsRefinementZone SelectedRefinementZone
        {
            get
            {
                // Follows the same rule as SelectedPropulsor: exactly one selected item whose Tag
                // is a SimericsRefinementZone, otherwise null.
                if (_lstZones.SelectedItems.Count == 1)
                    return _lstZones.SelectedItems[0].Tag as SimericsRefinementZone;

                return null;
            }
        }

        #endregion
    }

}
