using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Pritatia.Resistance;
using IStabilitySimulation = Pritatia.Stability.IStabilitySimulation;

namespace Pritatia.Forms
{
    /// <summary>
    /// The names the other parts of the CFD analysis form use for its state: each is the field of
    /// the main part it names, and the short method names are the handlers they stand for.
    /// </summary>
    public partial class SimericsAnalysisForm
    {
        /// <summary>True when the body was floated with the current mass properties.</summary>
        private bool _isBodyFloated;

        /// <summary>True when the last validation found every entry good.</summary>
        private bool _isInputValid = true;

        /// <summary>True when faces have been given attributes.</summary>
        private bool _isAttributionInSync;

        /// <summary>Shows the parameters in the controls.</summary>
        private void method_0() { UpdateControls(); }

        /// <summary>Reads the controls into the parameters (see <see cref="ValidateInput"/>).</summary>
        private void method_2(bool callFromCreateFilesOnly) { ValidateInput(callFromCreateFilesOnly); }

        private void ValidateParams(bool callFromCreateFilesOnly) { ValidateInput(callFromCreateFilesOnly); }

        private void method_4() { UpdatePropulsorPanel(); }

        private void method_5() { UpdatePropulsorButtons(); }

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
