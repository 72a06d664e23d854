/*
 * Reads the Simerics analysis dialog's text boxes, combo boxes and check boxes into the shared
 * _simParams object, converting display units to internal units through the units manager, and
 * marks bad entries in _errorProvider. The button handlers call ValidateInput first and go on only
 * while _isInputValid stays true. They then set _state and close the dialog with
 * DialogResult.Retry, or set DialogResult.None to keep it open. The lock check boxes, the inertia
 * box and the analysis type combo revalidate before UpdateControls, while the float radio buttons
 * and the weight box clear _isBodyFloated. IsEnglish screens the project name and output path
 * before files are created.
 */
using Pritatia.Commands;
using Pritatia.Resistance;
using Pritatia.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FenleLio.Framework;

namespace Pritatia.Forms
{
  public partial class SimericsAnalysisForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Reads every field into _simParams and sets _isInputValid to false if any entry is bad,
    /// marking that control in _errorProvider. A field that parses is still written even when
    /// other fields fail, so the parameters can end up partly updated. callFromCreateFilesOnly only
    /// makes the template and a non-empty speed list mandatory.
    /// </summary>
    private void ValidateInput(bool callFromCreateFilesOnly = false)
    {
      // dTmp is the out target of every Double.TryParse below. On a failed parse its value is
      // never stored, because only the else branch writes it.
      double dTmp;
      IList<double> lstSpeeds;
      bool bBadSpeedList;
      int iSpeedCounter;
      bool bBadAnalysisType;
      SimericsParameters.AnalysisType analysisType;

      // Clearing old marks and resetting the flag makes each call reflect only the controls'
      // current contents, so a field fixed since the last call loses its error icon.
      _errorProvider.Clear();
      _isInputValid = true;

      // With no parameters object this returns with _isInputValid still true, so callers treat the input
      // as valid.
      if (_simParams == null)
        return;

      // Hydrostatics is always switched on. The launch flag is the inverse of the
      // create-files-only box, so checking that box stores files without launching.
      _simParams.SetAnalyzeHydrostatics(true);
      _simParams.SetLaunch(!_chkCreateFilesOnly.Checked);

      // The Plane method reads sinkage, trim, heel and VCG. Lengths convert through
      // BaseDimension.Length and the two angles through DerivedDimension.Angle.
      if (_simParams.GetFloatMethod() == SimericsParameters.FloatType.Plane)
      {
        if (!Double.TryParse(_txtPlaneHeight.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtPlaneHeight, "Sinkage must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetSinkage(OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, dTmp));

        if (!Double.TryParse(_txtPlaneTrim.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtPlaneTrim, "Trim must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetTrim(OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.Angle, dTmp));

        if (!Double.TryParse(_txtPlaneHeel.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtPlaneHeel, "Heel must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetHeel(OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.Angle, dTmp));

        if (!Double.TryParse(_txtVCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtVCG, "VCG must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetVCG(OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, dTmp));
      }

      // This block also runs for the Sailboat template under the Plane method. In that case VCG is
      // parsed and stored by both blocks from the same text, with the same result.
      if (_simParams.GetFloatMethod() == SimericsParameters.FloatType.Weight || _simParams.GetHullTemplate() == SimericsParameters.HullTemplate.Sailboat)
      {
        // The displacement box holds a weight. After conversion it is divided by the gravitational
        // constant so SetMass receives a mass, e.g. a converted weight of 9810 with a constant of
        // 9.81 stores a mass of 1000.
        if (!Double.TryParse(_txtWeight.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtWeight, "Displacement must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetMass(OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.Weight, dTmp) / OrcaManager.Instance.GetGravitationalConstant());

        if (!Double.TryParse(_txtLCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtLCG, "LCG must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetLCG(OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, dTmp));

        if (!Double.TryParse(_txtTCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtTCG, "TCG must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetTCG(OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, dTmp));

        if (!Double.TryParse(_txtVCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtVCG, "VCG must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetVCG(OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, dTmp));
      }

      // The checkbox states are stored first because the branches below read IsRollLocked(), IsPitchLocked() and IsYawLocked() to
      // pick a gyration ratio or an inertia.
      _simParams.SetLockKroll(_cbKroll.Checked);
      _simParams.SetLockKpitch(_cbKpitch.Checked);
      _simParams.SetLockKyaw(_cbKyaw.Checked);

      // A locked axis takes the gyration ratio, stored as typed with no unit conversion. An
      // unlocked axis takes the moment of inertia, converted from display units. Only the branch
      // chosen here is read, so the other box's contents are ignored even if they are not numbers.
      if (_simParams.IsRollLocked())
      {
        if (!Double.TryParse(_txtKroll.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtKroll, "Kroll/BOA must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetKroll(dTmp);
      }
      else
      {
        if (!Double.TryParse(_txtIxx.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtIxx, "Iroll must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetIxx(OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.MomentOfInertia, dTmp));
      }

      if (_simParams.IsPitchLocked())
      {
        if (!Double.TryParse(_txtKpitch.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtKpitch, "Kpitch/LOA must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetKpitch(dTmp);
      }
      else
      {
        if (!Double.TryParse(_txtIyy.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtIyy, "Ipitch must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetIyy(OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.MomentOfInertia, dTmp));
      }

      if (_simParams.IsYawLocked())
      {
        if (!Double.TryParse(_txtKyaw.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtKyaw, "Kyaw/LOA must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetKyaw(dTmp);
      }
      else
      {
        if (!Double.TryParse(_txtIzz.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          _errorProvider.SetError(_txtIzz, "Iyaw must be a number.");
          _isInputValid = false;
        }
        else
          _simParams.SetIzz(OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.MomentOfInertia, dTmp));
      }

      // Only an empty name is rejected, so a name of spaces passes and is stored as typed.
      // Character checks happen later through IsEnglish in the create-files handler.
      if (string.IsNullOrEmpty(_txtProjectName.Text))
      {
        _errorProvider.SetError(_txtProjectName, "A valid project name must be defined.");
        _isInputValid = false;
      }
      else
      {
        _simParams.SetAnalysisName(_txtProjectName.Text);
      }

      // The project file box is stored as the output directory without any check that the path
      // exists.
      if (string.IsNullOrEmpty(_txtSproFile.Text))
      {
        _errorProvider.SetError(_txtSproFile, "A valid project file path must be defined.");
        _isInputValid = false;
      }
      else
      {
        _simParams.SetOutputDirectory(_txtSproFile.Text);
      }

      // If the selection is not a HullTemplate, the template already in _simParams stays. Only the
      // create-files call turns that into an error.
      if (_cbTemplate.SelectedItem is SimericsParameters.HullTemplate)
        _simParams.SetHullTemplate((SimericsParameters.HullTemplate)_cbTemplate.SelectedItem);
      else if (callFromCreateFilesOnly)
      {
        _errorProvider.SetError(_cbTemplate, "Expecting a valid Simerics Hull Type.");
        _isInputValid = false;
      }

      // A missing or empty selection skips this block entirely, leaving the stored analysis type
      // and raising no error.
      if (_cbAnalysisType.SelectedItem != null && !string.IsNullOrEmpty(_cbAnalysisType.SelectedItem.ToString()))
      {
        bBadAnalysisType = false;
        try
        {
          // This Enum.TryParse overload matches names case-sensitively.
          bBadAnalysisType = !Enum.TryParse<SimericsParameters.AnalysisType>(_cbAnalysisType.SelectedItem.ToString(), out analysisType);
          // SetAnalysisType is called even when TryParse fails, with analysisType left at its default. The
          // error flag set below is what blocks the caller.
          _simParams.SetAnalysisType(analysisType);
        }
        catch
        {
          bBadAnalysisType = true;
        }

        if (bBadAnalysisType)
        {
          _errorProvider.SetError(_cbAnalysisType, "Expecting a SimericsAnalysis Type.");
          _isInputValid = false;
        }
      }

      // A list of only whitespace counts as no list, which is an error only when creating files.
      if (!string.IsNullOrWhiteSpace(_txtSpeedsList.Text))
      {
        bBadSpeedList = false;
        lstSpeeds = new List<double>();
        try
        {
          // lstSpeeds is passed by ref, and any exception from the parser is treated as a failed
          // parse.
          bBadSpeedList = !NumberListInput.TryParse(_txtSpeedsList.Text, ref lstSpeeds);
        }
        catch
        {
          bBadSpeedList = true;
        }

        // A parse that succeeds but yields no values still counts as bad, e.g. a text of only
        // separators.
        if (lstSpeeds.Count == 0)
          bBadSpeedList = true;

        if (bBadSpeedList)
        {
          _errorProvider.SetError(_txtSpeedsList, "Expecting a comma-separated list of speeds.");
          _isInputValid = false;
        }
        else
        {
          // Each speed is converted in place from display units before the whole list is stored. A
          // bad list stores nothing and keeps the previous speeds.
          for (iSpeedCounter = 0; iSpeedCounter < lstSpeeds.Count; iSpeedCounter++)
            lstSpeeds[iSpeedCounter] = OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.Speed, lstSpeeds[iSpeedCounter]);

          _simParams.SetSpeeds((IEnumerable<double>)lstSpeeds);
        }
      }
      else if (callFromCreateFilesOnly)
      {
        // GetAnalysisType() gives the type stored above, so the wording follows the current selection.
        _errorProvider.SetError(_txtSpeedsList, (_simParams.GetAnalysisType() == SimericsParameters.AnalysisType.Resistance) ? "No ship speeds defined. At least one ship speed is required for a resistance analysis" : "No nominal ship speeds defined. Must have one nominal ship speed for each propulsor RPM.");
        _isInputValid = false;
      }

      // The symmetric flag is the inverse of the asymmetric check box.
      _simParams.SetSolveSymmetric(!_chkSolveAsymmetric.Checked);
    }

    /// <summary>
    /// True when every character falls in the bracket class, since each match covers one character.
    /// The ,-= inside the class is a range from comma to equals, so / : ; &lt; also pass. For
    /// example, "C:\Temp" has 7 matches for 7 characters and returns true. Any accented letter
    /// lowers the count and gives false. An empty string gives 0 equals 0, so true.
    /// </summary>
    public bool IsEnglish(string inputstring)
    {
      var regex = new Regex("[A-Za-z0-9 .,-=+_(){}\\[\\]\\\\]");
      if (regex.Matches(inputstring).Count.Equals(inputstring.Length))
        return true;
      else return false;
    }

    /// <summary>
    /// CheckedChanged fires on both the button that was cleared and the one that was set. Acting
    /// only when Checked avoids running this twice per switch.
    /// </summary>
    private void _radWeightCG_CheckedChanged(object sender, EventArgs e)
    {
      RadioButton radioButton = (RadioButton)sender;
      if (radioButton == null || !radioButton.Checked)
        return;

      _simParams.SetFloatMethod(SimericsParameters.FloatType.Weight);
      // Clearing _isBodyFloated makes create files ask for confirmation that mass properties and
      // equilibrium are consistent.
      _isBodyFloated = false;
      UpdateControls();
    }

    /// <summary>
    /// Mirrors the weight handler for the Plane method, likewise invalidating the floated state.
    /// </summary>
    private void _radPlane_CheckedChanged(object sender, EventArgs e)
    {
      RadioButton radioButton = (RadioButton)sender;
      if (radioButton == null || !radioButton.Checked)
        return;

      _simParams.SetFloatMethod(SimericsParameters.FloatType.Plane);
      _isBodyFloated = false;
      UpdateControls();
    }

    /// <summary>
    /// Validating first means bad fields block browsing. The dialog opens at the stored output
    /// directory, and a chosen folder replaces it.
    /// </summary>
    private void _btnBrowse_Click(object sender, EventArgs e)
    {
      ValidateInput(false);
      if (!_isInputValid)
        return;

      _folderBrowserDialog.SelectedPath = _simParams.GetOutputDirectory();
      if (_folderBrowserDialog.ShowDialog() != DialogResult.OK)
        return;

      _simParams.SetOutputDirectory(_folderBrowserDialog.SelectedPath);
      UpdateControls();
    }

    /// <summary>
    /// Strict validation here also requires a hull template and at least one speed.
    /// </summary>
    private void _btnCreateFiles_Click(object sender, EventArgs e)
    {
      ValidateInput(true);

      // Setting DialogResult to None keeps the form open.
      if (!_isInputValid)
      {
        DialogResult = DialogResult.None;
        return;
      }

      // _isBodyFloated false means consistency is unconfirmed; only an explicit Yes continues.
      if (!_isBodyFloated && MessageBox.Show("Ship mass properties, static equilibrium condition, and/or estimated inertias may not be consistent. Are you sure you wish to continue?", "Continue to create files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
      {
        DialogResult = DialogResult.None;
        return;
      }

      // The three prompts run in order: mass consistency, then project name, then output path. A
      // No at any of them stops before _state is set.
      if (!IsEnglish(_simParams.GetAnalysisName()) && MessageBox.Show("The project name may contain characters that are not valid for the Simerics filename. Are you sure you wish to continue?", "Continue to create files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
      {
        DialogResult = DialogResult.None;
        return;
      }

      if (!IsEnglish(_simParams.GetOutputDirectory()) && MessageBox.Show("The project path may contain characters that are not valid for the Simerics filename. Are you sure you wish to continue?", "Continue to create files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
      {
        DialogResult = DialogResult.None;
        return;
      }

      // The create-files-only box decides whether the caller only writes files or also runs the
      // analysis.
      _state = _chkCreateFilesOnly.Checked ? SimericsAnalysisCommand.SimericsAnalysisState.CreateFiles : SimericsAnalysisCommand.SimericsAnalysisState.RunAnalysis;
      // Retry closes the dialog; the caller reads _state to pick the action.
      DialogResult = DialogResult.Retry;
    }

    /// <summary>
    /// Previewing the mesh uses the lenient validation, so template and speeds are not required.
    /// </summary>
    private void _btnPreviewMesh_Click(object sender, EventArgs e)
    {
      ValidateInput(false);
      if (_isInputValid)
      {
        _state = SimericsAnalysisCommand.SimericsAnalysisState.PreviewMesh;
        DialogResult = DialogResult.Retry;
        return;
      }
      DialogResult = DialogResult.None;
    }

    private void _btnAttributeFaces_Click(object sender, EventArgs e)
    {
      ValidateInput(false);
      if (!_isInputValid)
      {
        DialogResult = DialogResult.None;
        return;
      }
      _state = SimericsAnalysisCommand.SimericsAnalysisState.AssignFaceAttributes;
      // _isAttributionInSync is set only on this path.
      _isAttributionInSync = true;
      DialogResult = DialogResult.Retry;
    }

    /// <summary>
    /// Revalidating stores the new lock state before UpdateControls, and refreshes the error marks
    /// for whichever box, ratio or inertia, is now read.
    /// </summary>
    private void _cbKroll_CheckedChanged(object sender, EventArgs e)
    {
      ValidateInput(false);
      UpdateControls();
    }

    private void _cbKpitch_CheckedChanged(object sender, EventArgs e)
    {
      ValidateInput(false);
      UpdateControls();
    }

    private void _cbKyaw_CheckedChanged(object sender, EventArgs e)
    {
      ValidateInput(false);
      UpdateControls();
    }

    /// <summary>
    /// e.Cancel is never set, so focus can leave the box even when the validation marks an error.
    /// </summary>
    private void _txtIxx_Validating(object sender, CancelEventArgs e)
    {
      ValidateInput(false);
      UpdateControls();
    }

    private void _txtWeight_Validated(object sender, EventArgs e)
    {
      // Editing the weight clears _isBodyFloated without revalidating.
      _isBodyFloated = false;
      UpdateControls();
    }

    /// <summary>
    /// SelectionChangeCommitted fires only on user selection, so changes to the combo made in code
    /// do not revalidate.
    /// </summary>
    private void _cbAnalysisType_SelectionChangeCommitted(object sender, EventArgs e)
    {
      ValidateInput(false);
      UpdateControls();
    }

    /// <summary>
    /// Selecting a propulsor only refreshes the propulsor panel and buttons. It neither validates
    /// nor touches _simParams.
    /// </summary>
    private void _lvPropulsors_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdatePropulsorPanel();
      UpdatePropulsorButtons();
    }
  }
}
