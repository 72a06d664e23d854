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
    /// Reads every field into simericsParameters_0 and sets bool_1 to false if any entry is bad,
    /// marking that control in errorProvider_0. A field that parses is still written even when
    /// other fields fail, so the parameters can end up partly updated. callFromCreateFilesOnly only
    /// makes the template and a non-empty speed list mandatory.
    /// </summary>
    private void ValidateInput(bool callFromCreateFilesOnly = false)
    {
      double dTmp;
      IList<double> lstSpeeds;
      bool bBadSpeedList;
      int iSpeedCounter;
      bool bBadAnalysisType;
      SimericsParameters.AnalysisType analysisType;

      errorProvider_0.Clear();
      bool_1 = true;

      // With no parameters object this returns with bool_1 still true, so callers treat the input
      // as valid.
      if (simericsParameters_0 == null)
        return;

      // These two flags are set on every call, before any check can fail.
      simericsParameters_0.SetAnalyzeHydrostatics(true);
      simericsParameters_0.SetLaunch(!_chkCreateFilesOnly.Checked);

      // Plane mode reads sinkage, trim, heel and VCG. Weight mode reads displacement and the
      // centres below.
      if (simericsParameters_0.GetFloatMethod() == SimericsParameters.FloatType.Plane)
      {
        if (!Double.TryParse(_txtPlaneHeight.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtPlaneHeight, "Sinkage must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.SetSinkage(OrcaManager.b().aq().a(BaseDimension.Length, dTmp));

        if (!Double.TryParse(_txtPlaneTrim.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtPlaneTrim, "Trim must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.SetTrim(OrcaManager.b().aq().a(DerivedDimension.Angle, dTmp));

        if (!Double.TryParse(_txtPlaneHeel.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtPlaneHeel, "Heel must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.SetHeel(OrcaManager.b().aq().a(DerivedDimension.Angle, dTmp));

        if (!Double.TryParse(_txtVCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtVCG, "VCG must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.e(OrcaManager.b().aq().a(BaseDimension.Length, dTmp));
      }

      // A sailboat always needs displacement and the centres, whatever the mode. In plane mode VCG
      // is then parsed a second time from the same box.
      if (simericsParameters_0.GetFloatMethod() == SimericsParameters.FloatType.Weight || simericsParameters_0.GetHullTemplate() == SimericsParameters.HullTemplate.Sailboat)
      {
        if (!Double.TryParse(_txtWeight.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtWeight, "Displacement must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.b(OrcaManager.b().aq().a(DerivedDimension.Weight, dTmp) / OrcaManager.b().j());

        if (!Double.TryParse(_txtLCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtLCG, "LCG must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.c(OrcaManager.b().aq().a(BaseDimension.Length, dTmp));

        if (!Double.TryParse(_txtTCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtTCG, "TCG must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.d(OrcaManager.b().aq().a(BaseDimension.Length, dTmp));

        if (!Double.TryParse(_txtVCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtVCG, "VCG must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.e(OrcaManager.b().aq().a(BaseDimension.Length, dTmp));
      }

      // The checkbox states are stored first because the branches below read IsRollLocked(), IsPitchLocked() and IsYawLocked() to
      // pick a gyration ratio or an inertia.
      simericsParameters_0.SetLockKroll(_cbKroll.Checked);
      simericsParameters_0.SetLockKpitch(_cbKpitch.Checked);
      simericsParameters_0.SetLockKyaw(_cbKyaw.Checked);

      if (simericsParameters_0.IsRollLocked())
      {
        if (!Double.TryParse(_txtKroll.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtKroll, "Kroll/BOA must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.SetKroll(dTmp);
      }
      else
      {
        if (!Double.TryParse(_txtIxx.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtIxx, "Iroll must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.SetIxx(OrcaManager.b().aq().a(DerivedDimension.MomentOfInertia, dTmp));
      }

      if (simericsParameters_0.IsPitchLocked())
      {
        if (!Double.TryParse(_txtKpitch.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtKpitch, "Kpitch/LOA must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.SetKpitch(dTmp);
      }
      else
      {
        if (!Double.TryParse(_txtIyy.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtIyy, "Ipitch must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.SetIyy(OrcaManager.b().aq().a(DerivedDimension.MomentOfInertia, dTmp));
      }

      if (simericsParameters_0.IsYawLocked())
      {
        if (!Double.TryParse(_txtKyaw.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtKyaw, "Kyaw/LOA must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.SetKyaw(dTmp);
      }
      else
      {
        if (!Double.TryParse(_txtIzz.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out dTmp))
        {
          errorProvider_0.SetError(_txtIzz, "Iyaw must be a number.");
          bool_1 = false;
        }
        else
          simericsParameters_0.SetIzz(OrcaManager.b().aq().a(DerivedDimension.MomentOfInertia, dTmp));
      }

      // IsNullOrEmpty lets a name of only spaces pass.
      if (string.IsNullOrEmpty(_txtProjectName.Text))
      {
        errorProvider_0.SetError(_txtProjectName, "A valid project name must be defined.");
        bool_1 = false;
      }
      else
      {
        simericsParameters_0.SetAnalysisName(_txtProjectName.Text);
      }

      if (string.IsNullOrEmpty(_txtSproFile.Text))
      {
        errorProvider_0.SetError(_txtSproFile, "A valid project file path must be defined.");
        bool_1 = false;
      }
      else
      {
        simericsParameters_0.SetOutputDirectory(_txtSproFile.Text);
      }

      if (_cbTemplate.SelectedItem is SimericsParameters.HullTemplate)
        simericsParameters_0.SetHullTemplate((SimericsParameters.HullTemplate)_cbTemplate.SelectedItem);
      else if (callFromCreateFilesOnly)
      {
        errorProvider_0.SetError(_cbTemplate, "Expecting a valid Simerics Hull Type.");
        bool_1 = false;
      }

      // An empty selection is not an error here, and the analysis type already held is kept.
      if (_cbAnalysisType.SelectedItem != null && !string.IsNullOrEmpty(_cbAnalysisType.SelectedItem.ToString()))
      {
        bBadAnalysisType = false;
        try
        {
          bBadAnalysisType = !Enum.TryParse<SimericsParameters.AnalysisType>(_cbAnalysisType.SelectedItem.ToString(), out analysisType);
          // a() is called even when TryParse fails, with analysisType left at its default. The
          // error flag set below is what blocks the caller.
          simericsParameters_0.SetAnalysisType(analysisType);
        }
        catch
        {
          bBadAnalysisType = true;
        }

        if (bBadAnalysisType)
        {
          errorProvider_0.SetError(_cbAnalysisType, "Expecting a SimericsAnalysis Type.");
          bool_1 = false;
        }
      }

      if (!string.IsNullOrWhiteSpace(_txtSpeedsList.Text))
      {
        bBadSpeedList = false;
        lstSpeeds = new List<double>();
        try
        {
          // A parse that reports success but yields no speeds is still rejected by the count check
          // below.
          bBadSpeedList = !b9.a(_txtSpeedsList.Text, ref lstSpeeds);
        }
        catch
        {
          bBadSpeedList = true;
        }

        if (lstSpeeds.Count == 0)
          bBadSpeedList = true;

        if (bBadSpeedList)
        {
          errorProvider_0.SetError(_txtSpeedsList, "Expecting a comma-separated list of speeds.");
          bool_1 = false;
        }
        else
        {
          // Speeds are converted in place before being stored, so the list passed on holds
          // converted values.
          for (iSpeedCounter = 0; iSpeedCounter < lstSpeeds.Count; iSpeedCounter++)
            lstSpeeds[iSpeedCounter] = OrcaManager.b().aq().a(DerivedDimension.Speed, lstSpeeds[iSpeedCounter]);

          simericsParameters_0.SetSpeeds((IEnumerable<double>)lstSpeeds);
        }
      }
      else if (callFromCreateFilesOnly)
      {
        // ar() gives the type stored above, so the wording follows the current selection.
        errorProvider_0.SetError(_txtSpeedsList, (simericsParameters_0.ar() == SimericsParameters.AnalysisType.Resistance) ? "No ship speeds defined. At least one ship speed is required for a resistance analysis" : "No nominal ship speeds defined. Must have one nominal ship speed for each propulsor RPM.");
        bool_1 = false;
      }

      // The stored flag is the inverse of the asymmetric checkbox.
      simericsParameters_0.SetSolveSymmetric(!_chkSolveAsymmetric.Checked);
    }

    /// <summary>
    /// Returns true only when every character matches the class. The range ",-=" spans ',' to '=',
    /// so '/', ':', ';' and '&lt;' also pass. An empty string gives 0 == 0 and returns true.
    /// </summary>
    public bool IsEnglish(string inputstring)
    {
      var re = new Regex("[A-Za-z0-9 .,-=+_(){}\\[\\]\\\\]");
      if (re.Matches(inputstring).Count.Equals(inputstring.Length))
        return true;
      else return false;
    }

    private void _radWeightCG_CheckedChanged(object sender, EventArgs e)
    {
      RadioButton radioButton = (RadioButton)sender;
      // Unchecking the old radio button also raises this event; only the newly checked one acts.
      if (radioButton == null || !radioButton.Checked)
        return;

      simericsParameters_0.SetFloatMethod(SimericsParameters.FloatType.Weight);
      // Clearing bool_0 makes create files ask for confirmation that mass properties and
      // equilibrium are consistent.
      bool_0 = false;
      method_0();
    }

    private void _radPlane_CheckedChanged(object sender, EventArgs e)
    {
      RadioButton radioButton = (RadioButton)sender;
      if (radioButton == null || !radioButton.Checked)
        return;

      simericsParameters_0.SetFloatMethod(SimericsParameters.FloatType.Plane);
      bool_0 = false;
      method_0();
    }

    private void _btnBrowse_Click(object sender, EventArgs e)
    {
      ValidateInput(false);
      // The folder dialog only opens once all input is valid.
      if (!bool_1)
        return;

      folderBrowserDialog_0.SelectedPath = simericsParameters_0.GetOutputDirectory();
      if (folderBrowserDialog_0.ShowDialog() != DialogResult.OK)
        return;

      simericsParameters_0.SetOutputDirectory(folderBrowserDialog_0.SelectedPath);
      method_0();
    }

    private void _btnCreateFiles_Click(object sender, EventArgs e)
    {
      // true makes the template and speed list mandatory for file creation.
      ValidateInput(true);

      if (!bool_1)
      {
        // None keeps the dialog open so the flagged fields can be corrected.
        DialogResult = DialogResult.None;
        return;
      }

      // bool_0 false means consistency is unconfirmed; only an explicit Yes continues.
      if (!bool_0 && MessageBox.Show("Ship mass properties, static equilibrium condition, and/or estimated inertias may not be consistent. Are you sure you wish to continue?", "Continue to create files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
      {
        DialogResult = DialogResult.None;
        return;
      }

      // IsEnglish is applied to the project name and then to the path; either can stop the
      // process.
      if (!IsEnglish(simericsParameters_0.GetAnalysisName()) && MessageBox.Show("The project name may contain characters that are not valid for the Simerics filename. Are you sure you wish to continue?", "Continue to create files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
      {
        DialogResult = DialogResult.None;
        return;
      }

      if (!IsEnglish(simericsParameters_0.GetOutputDirectory()) && MessageBox.Show("The project path may contain characters that are not valid for the Simerics filename. Are you sure you wish to continue?", "Continue to create files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
      {
        DialogResult = DialogResult.None;
        return;
      }

      simericsAnalysisState_0 = _chkCreateFilesOnly.Checked ? SimericsAnalysisCommand.SimericsAnalysisState.CreateFiles : SimericsAnalysisCommand.SimericsAnalysisState.RunAnalysis;
      // Retry closes the dialog; the caller reads simericsAnalysisState_0 to pick the action.
      DialogResult = DialogResult.Retry;
    }

    private void _btnPreviewMesh_Click(object sender, EventArgs e)
    {
      ValidateInput(false);
      if (bool_1)
      {
        // Preview validates without making the template and speeds mandatory.
        simericsAnalysisState_0 = SimericsAnalysisCommand.SimericsAnalysisState.PreviewMesh;
        DialogResult = DialogResult.Retry;
        return;
      }
      DialogResult = DialogResult.None;
    }

    private void _btnAttributeFaces_Click(object sender, EventArgs e)
    {
      ValidateInput(false);
      if (!bool_1)
      {
        DialogResult = DialogResult.None;
        return;
      }
      simericsAnalysisState_0 = SimericsAnalysisCommand.SimericsAnalysisState.AssignFaceAttributes;
      // bool_2 is set only on this path.
      bool_2 = true;
      DialogResult = DialogResult.Retry;
    }

    private void _cbKroll_CheckedChanged(object sender, EventArgs e)
    {
      ValidateInput(false);
      method_0();
    }

    private void _cbKpitch_CheckedChanged(object sender, EventArgs e)
    {
      ValidateInput(false);
      method_0();
    }

    private void _cbKyaw_CheckedChanged(object sender, EventArgs e)
    {
      ValidateInput(false);
      method_0();
    }

    private void _txtIxx_Validating(object sender, CancelEventArgs e)
    {
      // This handler never sets e.Cancel, so focus can leave the box even with errors.
      ValidateInput(false);
      method_0();
    }

    private void _txtWeight_Validated(object sender, EventArgs e)
    {
      // Editing the weight clears bool_0 without revalidating.
      bool_0 = false;
      method_0();
    }

    private void _cbAnalysisType_SelectionChangeCommitted(object sender, EventArgs e)
    {
      ValidateInput(false);
      method_0();
    }

    private void _lvPropulsors_SelectedIndexChanged(object sender, EventArgs e)
    {
      method_4();
      method_5();
    }
  }
}
