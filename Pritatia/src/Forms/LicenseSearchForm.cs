using System.Drawing;
using System.Windows.Forms;

namespace Pritatia.Forms
{
    /// <summary>
    /// The small window shown while the licence is being looked for at load.
    /// </summary>
    public class LicenseSearchForm : Form
    {
        private Label _lblMessage;
        private ProgressBar _progressBar;

        public LicenseSearchForm()
        {
            this._lblMessage = new Label { Name = "_lblMessage", Text = "Searching for a MisaDex license...", AutoSize = true, Location = new Point(12, 14) };
            // A marquee bar only shows activity and carries no progress value.
            this._progressBar = new ProgressBar { Name = "_progressBar", Style = ProgressBarStyle.Marquee, Location = new Point(12, 40), Size = new Size(300, 18) };
            this.SuspendLayout();
            this.Controls.Add(this._lblMessage);
            this.Controls.Add(this._progressBar);
            this.ClientSize = new Size(324, 72);
            // With no control box the user cannot close the window, so whoever shows it has to
            // close it. It stays on top and out of the taskbar.
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "MisaDex";
            this.Name = "LicenseSearchForm";
            this.ResumeLayout(false);
        }
    }
}
