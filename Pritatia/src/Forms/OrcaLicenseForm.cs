using System;
using System.Drawing;
using System.Windows.Forms;
using Pritatia.PlugIn;

namespace Pritatia.Forms
{
    /// <summary>
    /// The licence dialog: shows what the licence check reports and the product code, and opens
    /// the licence manager. It only reports; it changes no licence state itself.
    /// </summary>
    public class OrcaLicenseForm : Form
    {
        private TextBox _txtStatus;
        private TextBox _txtProductCode;
        private Button _btnCheck;
        private Button _btnLicenseManager;
        private Button _btnClose;

        public OrcaLicenseForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The first check runs once the dialog is visible, so the wait cursor shows over it, and
        /// it does not force web access.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ShowStatus(false);
        }

        /// <summary>
        /// Runs the licence check (optionally forcing web access) and shows its message.
        /// </summary>
        private void ShowStatus(bool forceWebAccess)
        {
            // The finally block restores the cursor even when the check throws.
            Cursor = Cursors.WaitCursor;
            try
            {
                string message = string.Empty;
                // Both strings start empty and are shown as whatever the calls leave in them.
                PritatiaMath.Max(ref message, false, forceWebAccess);
                _txtStatus.Text = message;
                string code = string.Empty;
                PritatiaMath.Floor(ref code);
                _txtProductCode.Text = code;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void _btnCheck_Click(object sender, EventArgs e)
        {
            // "Check Again" is the only path that forces web access.
            ShowStatus(true);
        }

        private void _btnLicenseManager_Click(object sender, EventArgs e)
        {
            // The status box is not re-read after the licence manager closes; "Check Again"
            // refreshes it.
            PritatiaPlugInData.Singleton.ShowLicenseManager(true);
        }

        private void InitializeComponent()
        {
            Label statusLabel = new Label { Text = "License status", AutoSize = true, Location = new Point(12, 12) };
            Label codeLabel = new Label { Text = "Product code", AutoSize = true, Location = new Point(12, 132) };
            this._txtStatus = new TextBox { Name = "_txtStatus", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Location = new Point(12, 30), Size = new Size(420, 92) };
            this._txtProductCode = new TextBox { Name = "_txtProductCode", ReadOnly = true, Location = new Point(12, 150), Size = new Size(420, 20) };
            this._btnCheck = new Button { Name = "_btnCheck", Text = "Check Again", Location = new Point(12, 184), Size = new Size(100, 23) };
            this._btnLicenseManager = new Button { Name = "_btnLicenseManager", Text = "License Manager...", Location = new Point(118, 184), Size = new Size(120, 23) };
            this._btnClose = new Button { Name = "_btnClose", Text = "Close", DialogResult = DialogResult.OK, Location = new Point(357, 184), Size = new Size(75, 23) };
            this._btnCheck.Click += new EventHandler(this._btnCheck_Click);
            this._btnLicenseManager.Click += new EventHandler(this._btnLicenseManager_Click);

            this.SuspendLayout();
            this.Controls.Add(statusLabel);
            this.Controls.Add(codeLabel);
            this.Controls.Add(this._txtStatus);
            this.Controls.Add(this._txtProductCode);
            this.Controls.Add(this._btnCheck);
            this.Controls.Add(this._btnLicenseManager);
            this.Controls.Add(this._btnClose);
            this.AcceptButton = this._btnClose;
            this.CancelButton = this._btnClose;
            this.ClientSize = new Size(444, 219);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "MisaDex License";
            this.Name = "OrcaLicenseForm";
            this.ResumeLayout(false);
        }
    }
}
