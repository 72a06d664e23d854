/*
 * Shows the selected propulsor in the editors and writes edited values back into it in base units,
 * and runs the propulsor, performance and refinement-zone buttons of the Simerics analysis form.
 * UpdatePropulsorPanel fills and enables the editors from SelectedPropulsor. Each editor's
 * Validating or commit event reruns ValidateNewPropulsor, which parses every editor and updates
 * the model field by field. The geometry, refinement-zone and options actions close the dialog
 * with DialogResult.Retry after storing the requested step in _state. The refinement-zone add and
 * options actions first call ValidateParams and leave the form open with DialogResult.None while
 * _isInputValid is false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using static FenleLio.Framework.Globalization;
using Pritatia.Resistance;
using Norsavan.ProductModel;
using Pritatia.Utilities;

namespace Pritatia.Forms
{
	public partial class SimericsAnalysisForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Fills the editors from SelectedPropulsor, colors the performance button, then gives
		/// every propulsor control one shared enabled state and refreshes the unit labels. The
		/// while (true) loop runs at most once and is only a block that break can leave early;
		/// every path ends in a break.
		/// </summary>
		private void UpdatePropulsorPanel()
		{
			ISimericsPropulsorModel propeller;

			// Stays true unless no propulsor is selected, in which case every propulsor control
			// below is disabled.
			bool bEnablePropulsorPanel = true;

			while (true)
			{
				propeller = SelectedPropulsor;

				// First fill in panels
				if (propeller != null)
				{
					_txtPropID.Text = string.Format(CurrentCulture, "Propulsor: {0}", propeller.Id);

					// A selected propulsor always shows the first type entry; the type is not read
					// from the model here.
					_cmbPropType.SelectedIndex = 0;

					_cmbPropRotation.SelectedItem = propeller.Rotation;

					// The model keeps lengths in base units; they are mapped to display units and
					// shown with three decimals, the reverse of the mapping in
					// ValidateNewPropulsor.
					_txtPropDiameter.Text =
						string.Format(
							CurrentCulture,
							"{0:F3}", OrcaManager.Instance.UnitsOfMeasureInfo.m_MapBaseDimensionToEnumUnits(BaseDimension.Length, propeller.Diameter));

					// The three coordinates are joined with the culture's list separator, e.g.
					// "1.000,0.000,2.500" when it is ",". ValidateNewPropulsor splits on the same
					// separator, so the two formats must stay in step.
					_txtPropLocation.Text =
						string.Format(
							CurrentCulture,
							"{0:F3}{3}{1:F3}{3}{2:F3}",
							OrcaManager.Instance.UnitsOfMeasureInfo.m_MapBaseDimensionToEnumUnits(BaseDimension.Length, propeller.Placement.Origin.X),
							OrcaManager.Instance.UnitsOfMeasureInfo.m_MapBaseDimensionToEnumUnits(BaseDimension.Length, propeller.Placement.Origin.Y),
							OrcaManager.Instance.UnitsOfMeasureInfo.m_MapBaseDimensionToEnumUnits(BaseDimension.Length, propeller.Placement.Origin.Z),
							CurrentCulture.TextInfo.ListSeparator
							);
					_txtPropThickness.Text = string.Format(CurrentCulture, "{0:F3}", OrcaManager.Instance.UnitsOfMeasureInfo.m_MapBaseDimensionToEnumUnits(BaseDimension.Length, propeller.HubThickness));

					_txtPropHubDiameter.Text = string.Format(CurrentCulture, "{0:F3}", OrcaManager.Instance.UnitsOfMeasureInfo.m_MapBaseDimensionToEnumUnits(BaseDimension.Length, propeller.HubDiameter));

					// Find baseline angle and assign
					IVector3d vAxis = propeller.Placement.XAxis;

					// The placement X axis is the shaft axis, and its K component is the sine of
					// the angle to the centerline. Clamping to [-1, 1] keeps Asin defined when
					// rounding pushes a unit vector's component just past 1.
					double dAngleCL = System.Math.Asin(System.Math.Min(1.0, System.Math.Max(-1.0, OrcaManager.Instance.VectorComponentK(vAxis))));

					// Over Asin's range the cosine is not negative, so dividing both arguments by
					// it leaves the Atan2 angle unchanged. Example: axis (0.6, 0.8, 0) gives a
					// centerline angle of 0 and a baseline angle of Atan2(0.8, 0.6), about 0.927
					// rad.
					double dAngleBaseline = System.Math.Atan2(OrcaManager.Instance.VectorComponentJ(vAxis) / System.Math.Cos(dAngleCL), OrcaManager.Instance.VectorComponentI(vAxis) / System.Math.Cos(dAngleCL));

					// Both angles are in radians here and go through the unit mapping for display.
					_txtPropAngleBaseline.Text = string.Format(CurrentCulture, "{0:F3}", OrcaManager.Instance.UnitsOfMeasureInfo.m_MapBaseDimensionToEnumUnits(DerivedDimension.Angle, dAngleBaseline));
					_txtPropAngleCL.Text = string.Format(CurrentCulture, "{0:F3}", OrcaManager.Instance.UnitsOfMeasureInfo.m_MapBaseDimensionToEnumUnits(DerivedDimension.Angle, dAngleCL));
				}
				else
				{
					// With no selection every editor is blanked, the combos are cleared with index
					// -1, and the panel is disabled below.
					_txtPropID.Text = string.Empty;
					_cmbPropType.SelectedIndex = -1;
					_cmbPropRotation.SelectedIndex = -1;
					_txtPropDiameter.Text = string.Empty;
					_txtPropLocation.Text = string.Empty;
					_txtPropThickness.Text = string.Empty;
					_txtPropHubDiameter.Text = string.Empty;
					_txtPropAngleBaseline.Text = string.Empty;
					_txtPropAngleCL.Text = string.Empty;

					_btnPerformance.BackColor = Color.Transparent;
					bEnablePropulsorPanel = false;
					break;
				}
				// Now configure panel colors
				if (propeller.PropulsorPerformance == null || !propeller.PropulsorPerformance.IsValid)
					_btnPerformance.BackColor = Color.Yellow;
				else
				{
					// Valid performance with no simulation profiles still counts as incomplete and
					// shows yellow.
					if (propeller.SimulationProfiles == null || propeller.SimulationProfiles.Count() == 0)
					{
						_btnPerformance.BackColor = Color.Yellow;
						break;
					}
					else
					{
						// Light green means valid performance and at least one simulation profile.
						_btnPerformance.BackColor = Color.FromArgb(192, 255, 192);
					}
				}
				break;
			}
			// One chained assignment gives editors, labels, the geometry and performance buttons,
			// and the copy and delete toolbar buttons the same enabled state.
			_txtPropID.Enabled =
				_cmbPropType.Enabled =
				_cmbPropRotation.Enabled =
				_txtPropDiameter.Enabled =
				_txtPropLocation.Enabled =
				_txtPropThickness.Enabled =
				_txtPropHubDiameter.Enabled =
				_txtPropAngleBaseline.Enabled =
				_txtPropAngleCL.Enabled =
				_lblPropDiameter.Enabled =
				_lblPropHubDiameter.Enabled =
				_lblPropLocation.Enabled =
				_lblPropThickness.Enabled =
				_lblPropAngleBaseline.Enabled =
				_lblPropAngleCL.Enabled =
				_btnGeometry.Enabled =
				_btnPerformance.Enabled =
				_tsbtnDeletePropulsor.Enabled =
				_tsbtnCopyPropulsor.Enabled =
				bEnablePropulsorPanel;

			// Set the labels
			_lblPropDiameter.Text = OrcaManager.Instance.UnitsOfMeasureInfo.m_GetBaseDimensionLabel(BaseDimension.Length);
			_lblPropHubDiameter.Text = OrcaManager.Instance.UnitsOfMeasureInfo.m_GetBaseDimensionLabel(BaseDimension.Length);
			_lblPropLocation.Text = OrcaManager.Instance.UnitsOfMeasureInfo.m_GetBaseDimensionLabel(BaseDimension.Length);
			_lblPropThickness.Text = OrcaManager.Instance.UnitsOfMeasureInfo.m_GetBaseDimensionLabel(BaseDimension.Length);
			// The labels are set whether or not a propulsor is selected, so they follow the
			// current units even while the panel is disabled.
			_lblPropAngleBaseline.Text = OrcaManager.Instance.UnitsOfMeasureInfo.m_GetDerivedDimensionLabel(DerivedDimension.Angle);
			_lblPropAngleCL.Text = OrcaManager.Instance.UnitsOfMeasureInfo.m_GetDerivedDimensionLabel(DerivedDimension.Angle);
		}

		/// <summary>
		/// Clears old errors, then checks each editor on its own: a valid value is written into the
		/// selected propulsor at once in base units, and an invalid one is flagged on
		/// _errorProvider and leaves that model value unchanged. A partly valid form therefore
		/// still commits its good fields. Returns false if any check fails, and true with no errors
		/// when nothing is selected.
		/// </summary>
		private bool ValidateNewPropulsor()
		{
			ISimericsPropulsorModel propeller = SelectedPropulsor;

            // Clearing first means the errors shown reflect only this pass.
            _errorProvider.Clear();

			bool ret_val = true;

			if (propeller != null)
			{
				double dNewDiameter, dNewHubDiameter, dNewHubThickness;
				string[] sLocation;

				// Validate diameter consistency
				if (!double.TryParse(_txtPropDiameter.Text, NumberStyles.Float, CurrentCulture, out dNewDiameter))
				{
					// A diameter that does not parse or is zero or negative is rejected.
					_errorProvider.SetError(_txtPropDiameter, "Propeller diameter must be a positive value.");
					ret_val = false;
				}
				else if (dNewDiameter <= 0)
				{
					_errorProvider.SetError(_txtPropDiameter, "Propeller diameter must be a positive value.");
					ret_val = false;
				}
				else propeller.Diameter = OrcaManager.Instance.UnitsOfMeasureInfo.m_MapEnumUnitsToBaseDimension(BaseDimension.Length, dNewDiameter);

				// Validate Hub Diameter
				if (!double.TryParse(_txtPropHubDiameter.Text, NumberStyles.Float, CurrentCulture, out dNewHubDiameter))
				{
					_errorProvider.SetError(_txtPropHubDiameter, "Propeller hub diameter must be a positive value.");
					ret_val = false;
				}
				else if (dNewHubDiameter < 0)
				{
					// Only a negative hub diameter fails here, so zero is accepted, unlike
					// diameter and thickness.
					_errorProvider.SetError(_txtPropHubDiameter, "Propeller hub diameter must be a positive value.");
					ret_val = false;
				}
				else propeller.HubDiameter = OrcaManager.Instance.UnitsOfMeasureInfo.m_MapEnumUnitsToBaseDimension(BaseDimension.Length, dNewHubDiameter);

				// Validate Hub Thickness
				if (!double.TryParse(_txtPropThickness.Text, NumberStyles.Float, CurrentCulture, out dNewHubThickness))
				{
					_errorProvider.SetError(_txtPropThickness, "Propeller thickness must be a positive value.");
					ret_val = false;
				}
				else if (dNewHubThickness <= 0)
				{
					_errorProvider.SetError(_txtPropThickness, "Propeller thickness must be a positive value.");
					ret_val = false;
				}
				else propeller.HubThickness = OrcaManager.Instance.UnitsOfMeasureInfo.m_MapEnumUnitsToBaseDimension(BaseDimension.Length, dNewHubThickness);

				// Validate Location consistency
				sLocation = _txtPropLocation.Text.Split(CurrentCulture.TextInfo.ListSeparator.ToCharArray());

				// The text is split on each character of the list separator; with "," the text
				// "1.5,0,2" gives three parts and "1.5,0" gives two, which fails below.
				if (sLocation == null)
				{
					_errorProvider.SetError(_txtPropLocation, "Propeller location must be a list of three floating point values.");
					ret_val = false;
				}
				else if (sLocation.Length != 3)
				{
					_errorProvider.SetError(_txtPropLocation, "Propeller location must be a list of three floating point values.");
					ret_val = false;
				}
				else if (double.TryParse(sLocation[0], NumberStyles.Float, CurrentCulture, out dNewDiameter))
				{
					// dNewDiameter, dNewHubDiameter and dNewHubThickness are reused here to hold
					// X, Y and Z. No coordinate is written unless all three parse.
					if (double.TryParse(sLocation[1], NumberStyles.Float, CurrentCulture, out dNewHubDiameter))
					{
						if (double.TryParse(sLocation[2], NumberStyles.Float, CurrentCulture, out dNewHubThickness))
						{
							propeller.Placement.Origin.X = OrcaManager.Instance.UnitsOfMeasureInfo.m_MapEnumUnitsToBaseDimension(BaseDimension.Length, dNewDiameter);
							propeller.Placement.Origin.Y = OrcaManager.Instance.UnitsOfMeasureInfo.m_MapEnumUnitsToBaseDimension(BaseDimension.Length, dNewHubDiameter);
							propeller.Placement.Origin.Z = OrcaManager.Instance.UnitsOfMeasureInfo.m_MapEnumUnitsToBaseDimension(BaseDimension.Length, dNewHubThickness);
						}
						else
						{
							_errorProvider.SetError(_txtPropLocation, "Propeller location must be a list of three floating point values.");
							ret_val = false;
						}
					}
					else
					{
						_errorProvider.SetError(_txtPropLocation, "Propeller location must be a list of three floating point values.");
						ret_val = false;
					}
				}
				else
				{
					_errorProvider.SetError(_txtPropLocation, "Propeller location must be a list of three floating point values.");
					ret_val = false;
				}

				double dAngleBaseline, dAngleCL;
				// The two angles are each checked separately first, so both can be flagged in one
				// pass.
				if (!double.TryParse(_txtPropAngleBaseline.Text, NumberStyles.Float, CurrentCulture, out dAngleBaseline))
				{
					_errorProvider.SetError(_txtPropAngleBaseline, "Propeller angle to baseline must be a floating point value.");
					ret_val = false;
				}
				if (!double.TryParse(_txtPropAngleCL.Text, NumberStyles.Float, CurrentCulture, out dAngleCL))
				{
					_errorProvider.SetError(_txtPropAngleCL, "Propeller angle to centerline must be a floating point value.");
					ret_val = false;
				}
				// The axis is rebuilt only when both angles parse, so one bad angle leaves the
				// whole axis unchanged.
				if (double.TryParse(_txtPropAngleBaseline.Text, NumberStyles.Float, CurrentCulture, out dAngleBaseline) && double.TryParse(_txtPropAngleCL.Text, NumberStyles.Float, CurrentCulture, out dAngleCL))
				{
					// Rebuilds the shaft axis from the two angles in degrees; e.g. baseline 0 and
					// centerline 0 give (1, 0, 0), and baseline 90 with centerline 0 gives (0, 1,
					// 0).
					IVector3d vAxis = new Vector3d(System.Math.Cos(Utility.DegreesToRadians(dAngleCL)) * System.Math.Cos(Utility.DegreesToRadians(dAngleBaseline)),
						System.Math.Cos(Utility.DegreesToRadians(dAngleCL)) * System.Math.Sin(Utility.DegreesToRadians(dAngleBaseline)),
						System.Math.Sin(Utility.DegreesToRadians(dAngleCL))
						);
					// cos²(CL)·(cos²(B) + sin²(B)) + sin²(CL) = 1, so the vector already has unit
					// length, and Unitize only evens out rounding.
					vAxis.Unitize();
					// The components are stored as built, so the stored axis equals the vector
					// built above; any change to the formula must keep these sign
					// conventions in step with the read-back in UpdatePropulsorPanel.
					RMA.OpenNURBS.On3dVector onVector = OrcaManager.Instance.On3dVectorFromComponents(vAxis.X, vAxis.Y, vAxis.Z);
					propeller.Placement.XAxis = new Vector3d(onVector.x, onVector.y, onVector.z);
				}

				// An empty rotation combo (index -1) has a null SelectedItem, which fails this
				// test and is reported.
				if (_cmbPropRotation.SelectedItem is PropulsorRotation)
					propeller.Rotation = (PropulsorRotation)_cmbPropRotation.SelectedItem;
				else
				{
					_errorProvider.SetError(_cmbPropRotation, "Propeller rotation direction must be specified.");
					ret_val = false;
				}
			}
            // The handlers in this part ignore the result; errors reach the user through
            // _errorProvider.
            return ret_val;
        }



        #region Event Handlers

        /// <summary>
        /// Each Validating handler reruns the whole validation, not just its own field. e.Cancel is
        /// not set, so focus can always leave an editor.
        /// </summary>
        private void _txtPropDiameter_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ValidateNewPropulsor();
        }
        private void _txtPropHubDiameter_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ValidateNewPropulsor();
        }
        private void _txtPropThickness_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ValidateNewPropulsor();
        }
        private void _txtPropLocation_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ValidateNewPropulsor();
        }
        private void _txtPropAngleBaseline_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ValidateNewPropulsor();
        }
        private void _txtPropAngleCL_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ValidateNewPropulsor();
        }

        private void _cmbPropType_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ValidateNewPropulsor();
        }

        /// <summary>
        /// SelectionChangeCommitted fires for user choices, not for the SelectedItem assignment in
        /// UpdatePropulsorPanel, so filling the panel does not trigger validation.
        /// </summary>
        private void _cmbPropRotation_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            ValidateNewPropulsor();
        }

        private void _btnGeometry_Click(object sender, EventArgs e)
        {
            // Pending edits are committed before leaving, and the result is ignored, so the
            // geometry step goes ahead even when some fields are flagged.
            ValidateNewPropulsor();

            // For a modal form, setting DialogResult closes it; _state records that propulsor
            // geometry was requested.
            _state = Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState.GetPropulsorGeometry;
            this.DialogResult = System.Windows.Forms.DialogResult.Retry;
        }

        /// <summary>
        /// Edits the selected propulsor's performance in a separate modal dialog; any result other
        /// than OK leaves the model untouched.
        /// </summary>
        private void _btnPerformance_Click(object sender, EventArgs e)
        {
            ISimericsPropulsorModel propulsor = SelectedPropulsor;

            if (propulsor == null)
                return;

            SimericsPropulsorForm frmPropulsor = new SimericsPropulsorForm(propulsor);
            if (frmPropulsor.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            // Here we copy this over to the ISimericsPropulsor model and write it out.
            // We need to do this explicitly so we do not wind up overwriting 
            // traditional propulsor performance data with Simerics data and vice versa.
            propulsor.PropulsorPerformance = frmPropulsor.PropulsorPerformance;

            // Save3dm runs after the new performance is assigned and before the profiles below are
            // added.
            propulsor.Save3dm();

            // Each profile returned by the dialog is passed to AddSimulationProfile.
            foreach (SimericsSimulationProfile profile in frmPropulsor.SimulationProfiles)
                propulsor.AddSimulationProfile(profile);

            // Refreshing recolors the performance button for the new performance and profiles.
            UpdatePropulsorPanel();
        }


        private void _tsbtnAddPropulsor_Click(object sender, EventArgs e)
        {
            // The new Id is one more than the largest existing Id: an empty list gives 1, and Ids
            // {1, 4} give 5, so gaps left by deletion are not reused.
            uint nMaxId = 0;
            foreach (ISimericsPropulsorModel propulsor in _propulsors)
                nMaxId = System.Math.Max(nMaxId, propulsor.Id);

            SimericsPropeller prop = new SimericsPropeller(nMaxId + 1);

            // The new propeller's X axis comes from OrcaManager's Origin vector and its Y axis
            // from the negated Baseline vector.
            prop.Placement.XAxis = new Vector3d(OrcaManager.Instance.Origin.x, OrcaManager.Instance.Origin.y, OrcaManager.Instance.Origin.z);
            prop.Placement.YAxis = new Vector3d(-OrcaManager.Instance.Baseline.x, -OrcaManager.Instance.Baseline.y, -OrcaManager.Instance.Baseline.z);
            _propulsors.Add(prop);

            RefreshPropulsorsListView();

            // Selecting the last list item picks the new propulsor only when the refreshed list
            // shows it last.
            if (_lvPropulsors.Items.Count > 0)
                _lvPropulsors.Items[_lvPropulsors.Items.Count - 1].Selected = true;
        }

        private void _tsbtnCopyPropulsor_Click(object sender, System.EventArgs e)
        {
            ISimericsPropulsorModel propulsor = SelectedPropulsor;
            if (propulsor == null)
                return;

            uint nMaxId = 0;
            foreach (ISimericsPropulsorModel prop in _propulsors)
                nMaxId = System.Math.Max(nMaxId, prop.Id);

            // CopyAs gives the copy an Id from the same largest-plus-one rule as a new propulsor.
            SimericsPropeller newProp = propulsor.CopyAs(nMaxId + 1);
            _propulsors.Add(newProp);

            RefreshPropulsorsListView();

            if (_lvPropulsors.Items.Count <= 0)
                return;

            _lvPropulsors.Items[_lvPropulsors.Items.Count - 1].Selected = true;
        }

        private void _tsbtnDeletePropulsor_Click(object sender, System.EventArgs e)
        {
            ISimericsPropulsorModel propulsor = SelectedPropulsor;
            if (propulsor == null)
                return;
            // After removal the list is refreshed, but no item is selected here.
            _propulsors.Remove(propulsor);

            RefreshPropulsorsListView();
        }

        private void _chkCreateFilesOnly_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling this option reruns parameter validation and redraws the list.
            ValidateParams(false);
            RefreshPropulsorsListView();
        }

        private void SimericsAnalysisForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ValidateParams(false);
        }

        private void _tsbtnAddRefinementZone_Click(object sender, System.EventArgs e)
        {
            ValidateParams(false);
            if (!_isInputValid)
            {
                // DialogResult.None keeps the dialog open while the parameters are invalid;
                // otherwise Retry closes it with DefineRefinementZones in _state.
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }

            _state = Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState.DefineRefinementZones;

            this.DialogResult = System.Windows.Forms.DialogResult.Retry;
        }

        private void _tsbtnDeleteRefinementZone_Click(object sender, EventArgs e)
        {
            // Deletion needs exactly one selected zone, and items whose Tag is not a
            // SimericsRefinementZone are ignored without a message.
            if (_lstZones.SelectedItems.Count != 1)
                return;

            if (_lstZones.SelectedItems[0].Tag is SimericsRefinementZone)
            {
                // Any answer other than Yes cancels the deletion.
                if (MessageBox.Show(string.Format(CultureInfo.InvariantCulture, "Are you sure you wish to delete the refinement zone {0}?", (_lstZones.SelectedItems[0].Tag as SimericsRefinementZone).name), "Delete Refinement Zone?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;

                // Delete reports whether the zone was removed; on success the form redraws with
                // the same refresh used after propulsor changes.
                if (_simParams.Delete(_lstZones.SelectedItems[0].Tag as SimericsRefinementZone))
                    RefreshPropulsorsListView();
                else
                    MessageBox.Show("Selected refinement zone could not be removed.");
            }
        }

        private void _lstZones_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The hit item is used only to decide whether Edit and Delete are offered.
            ListViewItem hit = _lstZones.HitTest(e.Location).Item;

            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                System.Windows.Forms.ContextMenu contextMenu = new System.Windows.Forms.ContextMenu(
    new System.Windows.Forms.MenuItem[]                                      {
                                                          new System.Windows.Forms.MenuItem("Add", new System.EventHandler(_tsbtnAddRefinementZone_Click))
                                                      });
                // Edit and Delete appear only when the right-click lands on an item; the delete
                // handler acts on SelectedItems, not on this hit item.
                if (hit != null)
                {
                    contextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("Edit", new System.EventHandler(_tsbtnEditRefinementZone_Click)));
                    contextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("Delete", new System.EventHandler(_tsbtnDeleteRefinementZone_Click)));
                }
                contextMenu.Show(_lstZones, e.Location);
            }
        }

        private void _btnOptions_Click(object sender, EventArgs e)
        {
            // Same pattern as adding a zone: invalid parameters keep the form open, and valid ones
            // close it with SetCFDOptions in _state.
            ValidateParams(false);

            if (_isInputValid)
            {
                _state = Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState.SetCFDOptions;
                this.DialogResult = System.Windows.Forms.DialogResult.Retry;
            }
            else
                this.DialogResult = System.Windows.Forms.DialogResult.None;
        }
        #endregion

    }
}
