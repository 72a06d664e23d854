using System;
using System.Windows.Forms;

namespace Pritatia.Forms
{
    public partial class SimericsAnalysisForm : Form
    {
        #region Refinement zone stuff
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
                    // An item whose ListView is null has been detached from the list, so editing
                    // or deleting it is refused even though the selection still reports it.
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
            // method_2 sets bool_1; when it is false, DialogResult None keeps the dialog open so
            // the user can correct the input.
            method_2(false);
            if (!bool_1)
            {
                DialogResult = DialogResult.None;
                return;
            }
            simericsAnalysisState_0 = Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState.EditRefinementZones;
            // Retry closes the dialog so the caller can act on simericsAnalysisState_0 and reopen
            // the dialog afterwards.
            DialogResult = DialogResult.Retry;
        }

        private void _lstZones_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            UpdateRefinementZoneButtons();
        }

        private void _lstZones_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Only items tagged with a refinement zone carry a checked state through to the model;
            // other items are ignored.
            if (e.Item.Tag is Pritatia.Resistance.SimericsRefinementZone)
            {
                (e.Item.Tag as Pritatia.Resistance.SimericsRefinementZone).a(e.Item.Checked);
            }
        }

        #endregion

        private void _tsBtnViewZones_Click(object sender, EventArgs e)
        {
            method_2(false);
            if (!bool_1)
            {
                DialogResult = DialogResult.None;
                return;
            }
            // This follows the same close-and-reopen protocol as editing, with the state set to
            // preview.
            simericsAnalysisState_0 = Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState.PreviewZones;
            DialogResult = DialogResult.Retry;
        }

        private void _cbTemplate_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Controls are read back into the parameters first, so method_0 redisplays the user's
            // other edits instead of discarding them.
            method_2(false);
            // Defaults are applied only for the template value c; other templates keep whatever
            // the user has already entered.
            if (simericsParameters_0.GetHullTemplate() == Pritatia.Resistance.SimericsParameters.HullTemplate.c)
            {
                // A valid bounding box gives a default of twice its diagonal length plus its top
                // Z, converted by the length dimension; e.g. diagonal 10 and Max.Z 2 give 22
                // before conversion. Without a valid box the value falls back to 0.
                simericsParameters_0.SetSinkage(boundingBox_0.IsValid
                    ? Pritatia.Utilities.OrcaManager.b().aq().a(FenleLio.Framework.BaseDimension.LENGTH, 2.0 * boundingBox_0.Diagonal.Length + boundingBox_0.Max.Z)
                    : 0.0);
                simericsParameters_0.SetHeel(0.0);
                simericsParameters_0.SetTrim(0.0);
                simericsParameters_0.SetFloatMethod(Pritatia.Resistance.SimericsParameters.FloatType.d);
            }
            method_0();
        }

        private void _cbTemplate_Format(object sender, ListControlConvertEventArgs e)
        {
            // Only string conversions are formatted here; other target types keep the default
            // conversion.
            if (e.DesiredType != typeof(string))
            {
                return;
            }
            else
            {
                if (e.ListItem is Pritatia.Resistance.SimericsParameters.HullTemplate)
                {
                    e.Value = bg.a((Enum)(Pritatia.Resistance.SimericsParameters.HullTemplate)e.ListItem);
                    return;
                }
            }
        }

        private void _linkLabelSpeeds_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The explanation reuses the link's tooltip text, so both always show the same
            // wording.
            MessageBox.Show(toolTip_0.GetToolTip(_linkLabelSpeeds), "What are nominal speeds?", MessageBoxButtons.OK, MessageBoxIcon.Question);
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
            if( disposing )
            {
                if (icontainer_0 != null)
                {
                    icontainer_0.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    }
}
