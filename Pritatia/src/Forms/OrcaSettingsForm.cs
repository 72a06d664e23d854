using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Pritatia.Utilities;

namespace Pritatia.Forms
{
    /// <summary>
    /// The plug-in's document settings: project and company, the ship's directions in the model,
    /// the fluid, gravity and the heel and trim thresholds, and the units preferences. OK applies
    /// the values to <see cref="OrcaManager"/>; "Model Units..." closes with Retry so the caller
    /// can open the host's units page.
    /// </summary>
    public class OrcaSettingsForm : Form
    {
        private TextBox _txtProjectTitle;
        private TextBox _txtCompanyName;
        private TextBox _txtLogoFile;
        private ComboBox _cmbForward;
        private ComboBox _cmbUp;
        private ComboBox _cmbFluid;
        private TextBox _txtDensity;
        private TextBox _txtGravity;
        private TextBox _txtHeelThreshold;
        private TextBox _txtTrimThreshold;
        private CheckBox _chkRequirePreFloat;
        private Button _btnUnits;
        private Button _btnModelUnits;
        private Button _btnOK;
        private Button _btnCancel;
        private ErrorProvider _errorProvider;

        public OrcaSettingsForm()
        {
            InitializeComponent();
            // The settings are loaded after the combo boxes are filled, because setting
            // SelectedItem to a value missing from the list selects nothing.
            LoadSettings();
        }

        private void LoadSettings()
        {
            OrcaManager manager = OrcaManager.Instance;
            CultureInfo culture = FenleLio.Framework.Globalization.CurrentCulture;
            _txtProjectTitle.Text = manager.ProjectTitle;
            _txtCompanyName.Text = manager.CompanyName;
            _txtLogoFile.Text = manager.LogoFileName;
            _cmbForward.SelectedItem = manager.Forward;
            _cmbUp.SelectedItem = manager.Up;
            // Selecting the fluid fires _cmbFluid_SelectedIndexChanged, which fills in the salt or
            // fresh density; the next line then writes the stored density over that value.
            _cmbFluid.SelectedItem = manager.FluidType;
            _txtDensity.Text = manager.FluidDensity.ToString(culture);
            _txtGravity.Text = manager.GravitationalConstant.ToString(culture);
            _txtHeelThreshold.Text = manager.HeelThreshold.ToString(culture);
            _txtTrimThreshold.Text = manager.TrimThreshold.ToString(culture);
            _chkRequirePreFloat.Checked = manager.RequirePreFloat;
        }

        private bool ReadNumber(TextBox box, bool positive, out double value)
        {
            // The text is parsed in the framework's current culture. When positive is set, zero
            // and negative values fail. A value that passes clears any earlier error mark.
            bool ok = double.TryParse(box.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out value)
                && (!positive || value > 0.0);
            _errorProvider.SetError(box, ok ? string.Empty : (positive ? "Expecting a positive number." : "Expecting a number."));
            return ok;
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            double density, gravity, heel, trim;
            bool ok = ReadNumber(_txtDensity, true, out density);
            // The non-short-circuit &= checks every box, so every bad entry gets its error mark in
            // one pass.
            ok &= ReadNumber(_txtGravity, true, out gravity);
            ok &= ReadNumber(_txtHeelThreshold, true, out heel);
            ok &= ReadNumber(_txtTrimThreshold, true, out trim);
            ShipConceptDirection forward = (ShipConceptDirection)_cmbForward.SelectedItem;
            ShipConceptDirection up = (ShipConceptDirection)_cmbUp.SelectedItem;
            // Up must be one of the two vertical directions, and forward must be neither of them.
            bool directionsOk = IsVertical(up) && !IsVertical(forward);
            _errorProvider.SetError(_cmbUp, directionsOk ? string.Empty : "The up direction must be vertical and the forward direction horizontal.");
            if (!ok || !directionsOk)
                return;

            OrcaManager manager = OrcaManager.Instance;
            manager.ProjectTitle = _txtProjectTitle.Text;
            manager.CompanyName = _txtCompanyName.Text;
            manager.LogoFileName = _txtLogoFile.Text;
            manager.Forward = forward;
            manager.Up = up;
            DisplacerFluidType fluid = (DisplacerFluidType)_cmbFluid.SelectedItem;
            // For a named fluid only the type is stored and the manager supplies the density; the
            // typed density is applied only for Other. The density box is still validated in both
            // cases.
            if (fluid == DisplacerFluidType.Other)
                manager.FluidDensity = density;
            else
                manager.FluidType = fluid;
            manager.GravitationalConstant = gravity;
            manager.HeelThreshold = heel;
            manager.TrimThreshold = trim;
            manager.RequirePreFloat = _chkRequirePreFloat.Checked;
            // Listeners are notified only after every value is stored, so they see the complete
            // new set.
            manager.OnSettingsChanged();
            DialogResult = DialogResult.OK;
            Close();
        }

        private static bool IsVertical(ShipConceptDirection direction)
        {
            return direction == ShipConceptDirection.ShipVertical || direction == ShipConceptDirection.ShipVerticalReversed;
        }

        private void _cmbFluid_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_cmbFluid.SelectedItem == null)
                return;
            DisplacerFluidType fluid = (DisplacerFluidType)_cmbFluid.SelectedItem;
            // The density is editable only for Other; for Other the text is left as it was.
            _txtDensity.ReadOnly = fluid != DisplacerFluidType.Other;
            OrcaManager manager = OrcaManager.Instance;
            if (fluid == DisplacerFluidType.Salt)
                _txtDensity.Text = manager.DensitySaltWater.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            else if (fluid == DisplacerFluidType.Fresh)
                _txtDensity.Text = manager.DensityFreshWater.ToString(FenleLio.Framework.Globalization.CurrentCulture);
        }

        private void _btnUnits_Click(object sender, EventArgs e)
        {
            UnitsManager units = OrcaManager.Instance.GetUnitsManager();
            using (UnitsPreferencesForm form = new UnitsPreferencesForm(units))
            {
                // The preference is applied only when the dialog returns OK and names a system.
                if (form.ShowDialog(this) == DialogResult.OK && !string.IsNullOrEmpty(form.GetUnitsPreference()))
                {
                    form.SetPreference();
                    units.CurrentSystemName = form.GetUnitsPreference();
                }
            }
        }

        private void _btnModelUnits_Click(object sender, EventArgs e)
        {
            // Retry closes the form without applying any values, so the caller can open the host's
            // units page.
            DialogResult = DialogResult.Retry;
            Close();
        }

        private Label AddRow(string text, Control control, int row)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            // The label sits 3 pixels below its control so the text lines up, and rows are 28
            // pixels apart: row 9 puts the control at 12 + 252 = 264.
            label.Location = new Point(12, 15 + row * 28);
            control.Location = new Point(170, 12 + row * 28);
            control.Width = 220;
            Controls.Add(label);
            Controls.Add(control);
            return label;
        }

        /// <summary>
        /// Eleven rows of 28 pixels put the buttons at 12 + 308 + 8 = 328, and the client height at
        /// 364.
        /// </summary>
        private void InitializeComponent()
        {
            this._txtProjectTitle = new TextBox { Name = "_txtProjectTitle" };
            this._txtCompanyName = new TextBox { Name = "_txtCompanyName" };
            this._txtLogoFile = new TextBox { Name = "_txtLogoFile" };
            this._cmbForward = new ComboBox { Name = "_cmbForward", DropDownStyle = ComboBoxStyle.DropDownList };
            this._cmbUp = new ComboBox { Name = "_cmbUp", DropDownStyle = ComboBoxStyle.DropDownList };
            this._cmbFluid = new ComboBox { Name = "_cmbFluid", DropDownStyle = ComboBoxStyle.DropDownList };
            this._txtDensity = new TextBox { Name = "_txtDensity" };
            this._txtGravity = new TextBox { Name = "_txtGravity" };
            this._txtHeelThreshold = new TextBox { Name = "_txtHeelThreshold" };
            this._txtTrimThreshold = new TextBox { Name = "_txtTrimThreshold" };
            this._chkRequirePreFloat = new CheckBox { Name = "_chkRequirePreFloat", Text = "Require pre-float check" };
            this._btnUnits = new Button { Name = "_btnUnits", Text = "Units..." };
            this._btnModelUnits = new Button { Name = "_btnModelUnits", Text = "Model Units..." };
            this._btnOK = new Button { Name = "_btnOK", Text = "OK" };
            this._btnCancel = new Button { Name = "_btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            this._errorProvider = new ErrorProvider();
            this.SuspendLayout();

            foreach (ShipConceptDirection direction in Enum.GetValues(typeof(ShipConceptDirection)))
            {
                this._cmbForward.Items.Add(direction);
                this._cmbUp.Items.Add(direction);
            }
            foreach (DisplacerFluidType fluid in Enum.GetValues(typeof(DisplacerFluidType)))
                this._cmbFluid.Items.Add(fluid);

            AddRow("Project title", this._txtProjectTitle, 0);
            AddRow("Company name", this._txtCompanyName, 1);
            AddRow("Logo file", this._txtLogoFile, 2);
            AddRow("Forward direction", this._cmbForward, 3);
            AddRow("Up direction", this._cmbUp, 4);
            AddRow("Fluid", this._cmbFluid, 5);
            AddRow("Fluid density (kg/m^3)", this._txtDensity, 6);
            AddRow("Gravity (m/s^2)", this._txtGravity, 7);
            AddRow("Heel threshold", this._txtHeelThreshold, 8);
            AddRow("Trim threshold", this._txtTrimThreshold, 9);
            this._chkRequirePreFloat.Location = new Point(170, 12 + 10 * 28);
            this._chkRequirePreFloat.AutoSize = true;
            this.Controls.Add(this._chkRequirePreFloat);

            int buttonsTop = 12 + 11 * 28 + 8;
            this._btnUnits.Location = new Point(12, buttonsTop);
            this._btnUnits.Width = 90;
            this._btnModelUnits.Location = new Point(108, buttonsTop);
            this._btnModelUnits.Width = 100;
            this._btnOK.Location = new Point(234, buttonsTop);
            this._btnCancel.Location = new Point(315, buttonsTop);
            this._btnUnits.Click += new EventHandler(this._btnUnits_Click);
            this._btnModelUnits.Click += new EventHandler(this._btnModelUnits_Click);
            this._btnOK.Click += new EventHandler(this._btnOK_Click);
            this._cmbFluid.SelectedIndexChanged += new EventHandler(this._cmbFluid_SelectedIndexChanged);
            this.Controls.Add(this._btnUnits);
            this.Controls.Add(this._btnModelUnits);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._btnCancel);

            this.AcceptButton = this._btnOK;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new Size(404, buttonsTop + 36);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "MisaDex Properties";
            this.Name = "OrcaSettingsForm";
            this.ResumeLayout(false);
        }
    }
}
