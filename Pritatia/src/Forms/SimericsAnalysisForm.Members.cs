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
        private bool bool_0;

        /// <summary>True when the last validation found every entry good.</summary>
        private bool bool_1 = true;

        /// <summary>True when faces have been given attributes.</summary>
        private bool bool_2;

        private SimericsParameters simericsParameters_0 { get { return _simParams; } set { _simParams = value; } }

        private SimericsParameters m_simericsParameters { get { return _simParams; } }

        private Rhino.Geometry.BoundingBox boundingBox_0 { get { return _boundingBox; } }

        private IStabilitySimulation istabilitySimulation_0 { get { return _designSimulation; } set { _designSimulation = value; } }

        private IList<ISimericsPropulsorModel> ilist_0 { get { return _propulsors; } }

        private IList<ISimericsPropulsorModel> m_Propulsors { get { return _propulsors; } }

        private ErrorProvider errorProvider_0 { get { return _errorProvider; } }

        private ErrorProvider errorProvider1 { get { return _errorProvider; } set { _errorProvider = value; } }

        private ToolTip toolTip_0 { get { return _toolTip; } }

        private ToolTip toolTip1 { get { return _toolTip; } set { _toolTip = value; } }

        private FolderBrowserDialog folderBrowserDialog_0 { get { return _folderBrowserDialog; } }

        private FolderBrowserDialog folderBrowserDialog1 { get { return _folderBrowserDialog; } set { _folderBrowserDialog = value; } }

        private IContainer icontainer_0 { get { return components; } }

        private Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState simericsAnalysisState_0 { get { return _state; } set { _state = value; } }

        private Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState m_SimericsAnalysisState { get { return _state; } set { _state = value; } }

        /// <summary>True when the last validation found every entry good.</summary>
        private bool m_bValidateParamsInProgress { get { return bool_1; } }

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
