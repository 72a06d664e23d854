namespace Pritatia.Forms
{
    /// <summary>
    /// The flags the parts of the CFD analysis form share, and the short helpers their handlers
    /// call.
    /// </summary>
    public partial class SimericsAnalysisForm
    {
        /// <summary>True when the body was floated with the current mass properties.</summary>
        private bool _isBodyFloated;

        /// <summary>True when the last validation found every entry good.</summary>
        private bool _isInputValid = true;

        /// <summary>True when faces have been given attributes.</summary>
        private bool _isAttributionInSync;

        private void ValidateParams(bool callFromCreateFilesOnly) { ValidateInput(callFromCreateFilesOnly); }

        /// <summary>Lists the propulsors again (with the rest of the form).</summary>
        private void RefreshPropulsorsListView() { UpdateControls(); }

        private void UpdateZoneButtons() { UpdateRefinementZoneButtons(); }

        /// <summary>Copy and delete apply to the selected propulsor.</summary>
        private void UpdatePropulsorButtons()
        {
            bool selected = SelectedPropulsor != null;
            _tsbtnCopyPropulsor.Enabled = selected;
            _tsbtnDeletePropulsor.Enabled = selected;
        }

        /// <summary>Shows the controls for the chosen template and analysis type.</summary>
        private void OnAnalysisTemplateChange() { UpdateControls(); }
    }
}
