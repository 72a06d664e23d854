using System.Collections.Generic;
using System.Drawing;
using FenleLio.Framework;
using Pritatia.Resistance;
using Pritatia.Utilities;

namespace Pritatia.Forms
{
    /// <summary>
    /// Showing the analysis parameters in the NavCad export dialog.
    /// </summary>
    public partial class NavCadAnalysisForm
    {
        /// <summary>
        /// Shows the parameters in the controls (in the units the entries are read in), enables
        /// the entries of the chosen float method and shows whether the body has been floated.
        /// </summary>
        private void UpdateControls()
        {
            // Until the parameters exist there is nothing to show, and the controls keep whatever
            // they last held.
            if (this.simericsParameters == null)
                return;
            UnitsManager units = OrcaManager.Instance.GetUnitsManager();
            System.Globalization.CultureInfo culture = FenleLio.Framework.Globalization.CurrentCulture;
            // The float method picks which entries are live: const_1 enables the plane entries
            // (height, trim, heel), and any other method enables the weight and centre-of-gravity
            // entries.
            bool plane = this.simericsParameters.GetFloatMethod() == SimericsParameters.FloatType.const_1;

            this._radWeightCG.Checked = !plane;
            this._radPlane.Checked = plane;

            // The weight is mass times the gravitational constant, converted to the display unit.
            // For example, a mass of 1000 with a gravitational constant of 9.81 gives 9810 before
            // conversion.
            this._txtWeight.Text = string.Format(culture, "{0:F3}", units.ToDisplay(DerivedDimension.const_15, this.simericsParameters.GetMass() * OrcaManager.Instance.GetGravitationalConstant()));
            this._txtLCG.Text = string.Format(culture, "{0:F3}", units.ToDisplay(BaseDimension.const_0, this.simericsParameters.GetLCG()));
            this._txtTCG.Text = string.Format(culture, "{0:F3}", units.ToDisplay(BaseDimension.const_0, this.simericsParameters.GetTCG()));
            this._txtVCG.Text = string.Format(culture, "{0:F3}", units.ToDisplay(BaseDimension.const_0, this.simericsParameters.GetVCG()));
            this._txtPlaneHeight.Text = string.Format(culture, "{0:F3}", units.ToDisplay(BaseDimension.const_0, this.simericsParameters.GetSinkage()));
            this._txtPlaneTrim.Text = string.Format(culture, "{0:F3}", units.ToDisplay(DerivedDimension.const_9, this.simericsParameters.GetTrim()));
            this._txtPlaneHeel.Text = string.Format(culture, "{0:F3}", units.ToDisplay(DerivedDimension.const_9, this.simericsParameters.GetHeel()));

            // Each chained assignment enables or disables the entry, its label and its unit label
            // together.
            this._txtWeight.Enabled = this._lblWeight.Enabled = this._stcUnitsWeight.Enabled = !plane;
            this._txtLCG.Enabled = this._lblLCG.Enabled = this._stcUnitsLCG.Enabled = !plane;
            this._txtTCG.Enabled = this._lblTCG.Enabled = this._stcUnitsTCG.Enabled = !plane;
            this._txtPlaneHeight.Enabled = this._lblPlaneHeight.Enabled = this._stcUnitsHeight.Enabled = plane;
            this._txtPlaneTrim.Enabled = this._lblPlaneTrim.Enabled = this._stcUnitsTrim.Enabled = plane;
            this._txtPlaneHeel.Enabled = this._lblPlaneHeel.Enabled = this._stcUnitsHeel.Enabled = plane;

            this._stcUnitsWeight.Text = units.Label(DerivedDimension.const_15);
            // All the centre-of-gravity and plane-height entries share one length unit label.
            this._stcUnitsLCG.Text = this._stcUnitsTCG.Text = this._stcUnitsVCG.Text = this._stcUnitsHeight.Text = units.Label(BaseDimension.const_0);
            this._stcUnitsTrim.Text = this._stcUnitsHeel.Text = units.Label(DerivedDimension.const_9);

            this._txtLoa.Text = string.Format(culture, "{0:F3}", units.ToDisplay(BaseDimension.const_0, this.simericsParameters.GetLoa()));
            this._txtBoa.Text = string.Format(culture, "{0:F3}", units.ToDisplay(BaseDimension.const_0, this.simericsParameters.GetBoa()));
            this._txtLwl.Text = string.Format(culture, "{0:F3}", units.ToDisplay(BaseDimension.const_0, this.simericsParameters.GetLwl()));
            this._txtBwl.Text = string.Format(culture, "{0:F3}", units.ToDisplay(BaseDimension.const_0, this.simericsParameters.GetBwl()));
            this._txtDepth.Text = string.Format(culture, "{0:F3}", units.ToDisplay(BaseDimension.const_0, this.simericsParameters.GetDepth()));
            this._txtDraft.Text = string.Format(culture, "{0:F3}", units.ToDisplay(BaseDimension.const_0, this.simericsParameters.GetDraft()));
            this._lblLoaUnits.Text = this._lblBoaUnits.Text = this._lblLwlUnits.Text = this._lblBwlUnits.Text = this._lblDepthUnits.Text = this._lblDraftUnits.Text = units.Label(BaseDimension.const_0);

            List<string> speeds = new List<string>();
            // Each speed shows up to three decimals with trailing zeros dropped, so 12.50 shows as
            // "12.5".
            foreach (double speed in this.simericsParameters.GetSpeeds())
                speeds.Add(string.Format(culture, "{0:0.###}", units.ToDisplay(DerivedDimension.const_12, speed)));
            // A culture whose list separator is a comma gets "12,15"; any other culture gets "12,
            // 15".
            this._txtSpeedsList.Text = string.Join(culture.TextInfo.ListSeparator == "," ? "," : ", ", speeds);
            // The design speed is left blank only when it is zero and no speeds are listed, so a
            // zero design speed alongside listed speeds still shows "0".
            this._txtDesignSpeed.Text = this.simericsParameters.GetDesignSpeed() == 0.0 && speeds.Count == 0 ? string.Empty : string.Format(culture, "{0:0.###}", units.ToDisplay(DerivedDimension.const_12, this.simericsParameters.GetDesignSpeed()));
            this._lblSpeedUnits.Text = this._lblDesignSpeedUnits.Text = units.Label(DerivedDimension.const_12);

            this._txtProjectName.Text = this.simericsParameters.GetAnalysisName();
            this._txtScriptFile.Text = this.simericsParameters.GetOutputDirectory();

            // The float state shows whether the entries have been floated since they last changed.
            this._lblMassPropertiesState.Text = this.massPropertiesFloated ? "Body floated with the current mass properties." : "Body not floated with the current mass properties.";
            this._lblMassPropertiesState.ForeColor = this.massPropertiesFloated ? Color.DarkGreen : Color.DarkRed;
            // The same button either runs NavCad or only writes the files, depending on the check
            // box.
            this._btnCreateFiles.Text = this._chkCreateFilesOnly.Checked ? "Create Files" : "Run NavCad";
        }
    }
}
