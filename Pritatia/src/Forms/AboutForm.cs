using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatia.Forms
{
    /// <summary>
    /// The plug-in's About box: the title, version and notices, and the licence status the About
    /// command fills in.
    /// </summary>
    public class AboutForm : Form
    {
        public RichTextBox _rtbTitle;
        public RichTextBox _rtbLicenseStatus;
        private Button _btnOK;

        public AboutForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this._rtbTitle = new RichTextBox();
            this._rtbLicenseStatus = new RichTextBox();
            this._btnOK = new Button();
            this.SuspendLayout();

            this._rtbTitle.Location = new Point(12, 12);
            this._rtbTitle.Size = new Size(460, 170);
            this._rtbTitle.ReadOnly = true;
            this._rtbTitle.BorderStyle = BorderStyle.None;
            this._rtbTitle.BackColor = SystemColors.Control;
            this._rtbTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._rtbTitle.Name = "_rtbTitle";

            this._rtbLicenseStatus.Location = new Point(12, 190);
            this._rtbLicenseStatus.Size = new Size(460, 130);
            this._rtbLicenseStatus.ReadOnly = true;
            this._rtbLicenseStatus.BorderStyle = BorderStyle.None;
            this._rtbLicenseStatus.BackColor = SystemColors.Control;
            this._rtbLicenseStatus.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._rtbLicenseStatus.Name = "_rtbLicenseStatus";

            this._btnOK.Text = "OK";
            this._btnOK.DialogResult = DialogResult.OK;
            this._btnOK.Location = new Point(397, 330);
            this._btnOK.Size = new Size(75, 23);
            this._btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._btnOK.Name = "_btnOK";

            this.AcceptButton = this._btnOK;
            this.CancelButton = this._btnOK;
            this.ClientSize = new Size(484, 365);
            this.Controls.Add(this._rtbTitle);
            this.Controls.Add(this._rtbLicenseStatus);
            this.Controls.Add(this._btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
            this.Name = "AboutForm";
            this.ResumeLayout(false);
        }
    }
}
