/*
 * Drives the refinement-zone list, its edit/delete/view buttons, the hull template combo box, two
 * help links and disposal for the analysis dialog. The edit and view buttons first run
 * ValidateInput. On invalid input they set DialogResult None. Otherwise they store a requested
 * action in _state and set DialogResult Retry. Checking a list item writes the checked flag into
 * the zone object held in that item's Tag. Choosing hull template c overwrites sinkage, heel, trim
 * and float method before the controls are redrawn from _simParams.
 */
using System;
using System.Windows.Forms;

namespace Pritatia.Forms
{
    public partial class SimericsAnalysisForm : Form
    {
        #region Refinement zone stuff
        /// <summary>
        /// Both buttons are enabled only when at least one item is selected and every selected item
        /// still belongs to a ListView.
        /// </summary>
        private void UpdateRefinementZoneButtons()
        {
            if (_lstZones.SelectedItems.Count == 0)
            {
                _tsbtnEditRefinementZone.Enabled = false;
                _tsbtnDeleteRefinementZone.Enabled = false;
            }
            else
            {
                foreach (ListViewItem listViewItem in _lstZones.SelectedItems)
                {
                    // A selected item whose ListView is null has been removed from the list. One
                    // such item disables both buttons, and the return skips the enabling below.
                    if (listViewItem.ListView == null)
                    {
                        _tsbtnEditRefinementZone.Enabled = false;
                        _tsbtnDeleteRefinementZone.Enabled = false;
                        return;
                    }
                }
                _tsbtnEditRefinementZone.Enabled = true;
                _tsbtnDeleteRefinementZone.Enabled = true;
            }
        }

        private void _tsbtnEditRefinementZone_Click(object sender, System.EventArgs e)
        {
            // ValidateInput sets _isInputValid; when it is false, DialogResult None keeps the dialog open so
            // the user can correct the input.
            ValidateInput(false);
            if (!_isInputValid)
            {
                DialogResult = DialogResult.None;
                return;
            }
            _state = Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState.EditRefinementZones;
            // Retry closes the dialog so the caller can act on _state and reopen
            // the dialog afterwards.
            DialogResult = DialogResult.Retry;
        }

        /// <summary>
        /// Runs on both selection and deselection, so clearing the last selected item disables edit
        /// and delete.
        /// </summary>
        private void _lstZones_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            UpdateRefinementZoneButtons();
        }

        private void _lstZones_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Items whose Tag is null or not a refinement zone ignore the check change.
            if (e.Item.Tag is Pritatia.Resistance.SimericsRefinementZone)
            {
                (e.Item.Tag as Pritatia.Resistance.SimericsRefinementZone).SetIncluded(e.Item.Checked);
            }
        }

        #endregion

        /// <summary>
        /// Uses the same validate-then-Retry sequence as the edit button, with PreviewZones as the
        /// requested state.
        /// </summary>
        private void _tsBtnViewZones_Click(object sender, EventArgs e)
        {
            ValidateInput(false);
            if (!_isInputValid)
            {
                DialogResult = DialogResult.None;
                return;
            }
            _state = Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState.PreviewZones;
            DialogResult = DialogResult.Retry;
        }

        private void _cbTemplate_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Controls are read back into the parameters first, so UpdateControls redisplays the user's
            // other edits instead of discarding them.
            ValidateInput(false);
            // Any other template leaves the values read back from the controls unchanged.
            if (_simParams.GetHullTemplate() == Pritatia.Resistance.SimericsParameters.HullTemplate.c)
            {
                // When the bounding box is valid, sinkage is twice the diagonal length plus the
                // top Z, converted from display length units. For example, diagonal 10 and Max.Z 3
                // give 23 display units. An invalid box gives 0.
                _simParams.SetSinkage(_boundingBox.IsValid
                    ? Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(FenleLio.Framework.BaseDimension.LENGTH, 2.0 * _boundingBox.Diagonal.Length + _boundingBox.Max.Z)
                    : 0.0);
                _simParams.SetHeel(0.0);
                _simParams.SetTrim(0.0);
                _simParams.SetFloatMethod(Pritatia.Resistance.SimericsParameters.FloatType.d);
            }
            UpdateControls();
        }

        private void _cbTemplate_Format(object sender, ListControlConvertEventArgs e)
        {
            // Only string conversions are handled. For those, HullTemplate items get their display
            // text and other items keep the default formatting.
            if (e.DesiredType != typeof(string))
            {
                return;
            }
            else
            {
                if (e.ListItem is Pritatia.Resistance.SimericsParameters.HullTemplate)
                {
                    e.Value = EnumDisplay.GetDisplayText((Enum)e.ListItem);
                    return;
                }
            }
        }

        private void _linkLabelSpeeds_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The tooltip text of the link label is reused as the message body, so the hover text
            // and the dialog show the same explanation.
            MessageBox.Show(_toolTip.GetToolTip(_linkLabelSpeeds), "What are nominal speeds?", MessageBoxButtons.OK, MessageBoxIcon.Question);
        }

        private void _linkLabelAsymmetry_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("If you are doing an upright, zero yaw/heel Resistance analysis and your model has port/starboard symmetry, leave this box "
                   + "unchecked. This allows the CFD analysis to be run with the assumption of symmetry across the centerplane, which reduces the run-time by "
                   + "half. The same is true for Powering analyses with an even number of propellers. If you are doing a Powering analysis and have an "
                   + "odd number of propellers, you should check this box since one propeller will be on centerline. If you are running a Resistance "
                   + "calculation with heel or yaw, you should check this box to solve the full asymmetric problem. Note that running an asymmetric analysis will "
                   + "significantly increase the time required. If you are doing a symmetric powered run (e.g., there are two outboard engines), you "
                   + "should define the engine on the port side of the vessel (i.e., enter the Rotation and transverse location for the engine on the port "
                   + "side). See the Help file for more details.", "What is an asymmetric run?", MessageBoxButtons.OK, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Owned components are released only on an explicit Dispose call (disposing true).
            // base.Dispose runs in both cases.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    }
}
