using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatia.Forms
{
    /// <summary>
    /// Asks whether to run the Pre-Float check before a hydrostatics computation: Yes runs it, No
    /// goes back to the dialog. The check box turns the requirement off.
    /// </summary>
    public class PrefloatCheckForm : Form
    {
        private Label _lblMessage;
        private CheckBox _chkDisable;
        private Button _btnYes;
        private Button _btnNo;

        public PrefloatCheckForm()
        {
            InitializeComponent();
        }

        /// <summary>True when the user no longer wants Pre-Float required.</summary>
        public bool DisableRequiredPreflight
        {
            // Read after the dialog closes, whichever of Yes or No closed it. Escape also closes
            // with No, because No is the cancel button.
            get { return _chkDisable.Checked; }
        }

        private void InitializeComponent()
        {
            _lblMessage = new Label();
            _chkDisable = new CheckBox();
            _btnYes = new Button();
            _btnNo = new Button();

            _lblMessage.Location = new Point(12, 12);
            _lblMessage.Size = new Size(330, 48);
            _lblMessage.Name = "_lblMessage";
            _lblMessage.Text = "Pre-Float has not been run for this geometry. Pre-Float checks that the " +
                "selected objects float as expected before the hydrostatics are computed.\nRun Pre-Float now?";
            _chkDisable.AutoSize = true;
            _chkDisable.Location = new Point(12, 68);
            _chkDisable.Name = "_chkDisable";
            _chkDisable.Text = "Do not require Pre-Float";
            _btnYes.Location = new Point(186, 96);
            _btnYes.Size = new Size(75, 23);
            _btnYes.Name = "_btnYes";
            _btnYes.Text = "Yes";
            _btnYes.DialogResult = DialogResult.Yes;
            _btnNo.Location = new Point(267, 96);
            _btnNo.Size = new Size(75, 23);
            _btnNo.Name = "_btnNo";
            _btnNo.Text = "No";
            _btnNo.DialogResult = DialogResult.No;

            AcceptButton = _btnYes;
            CancelButton = _btnNo;
            ClientSize = new Size(354, 131);
            Controls.Add(_lblMessage);
            Controls.Add(_chkDisable);
            Controls.Add(_btnYes);
            Controls.Add(_btnNo);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "PrefloatCheckForm";
            Text = "Pre-Float";
        }
    }
}
