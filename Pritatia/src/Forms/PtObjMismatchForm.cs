using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using RMA.OpenNURBS;

namespace Pritatia.Forms
{
    /// <summary>
    /// Asks whether a weight/cost point object that is not where its component says should be
    /// moved there. Yes moves it, No leaves it. With "Remember" ticked the answer is kept in
    /// <see cref="Remeber"/> (1 move, 2 leave) and the caller stops asking; 0 means ask.
    /// </summary>
    public class PtObjMismatchForm : Form
    {
        private Label _lblMessage;
        private CheckBox _chkRemember;
        private Button _btnYes;
        private Button _btnNo;

        public PtObjMismatchForm()
        {
            InitializeComponent();
        }

        /// <summary>Name of the point object.</summary>
        public string ObjName { get; set; }

        /// <summary>Where the point object is.</summary>
        public On3dPoint Computed { get; set; }

        /// <summary>Where its weight/cost component puts it.</summary>
        public On3dPoint Assigned { get; set; }

        /// <summary>0 ask each time, 1 always move, 2 never move.</summary>
        public int Remeber { get; set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            CultureInfo culture = FenleLio.Framework.Globalization.CurrentCulture;
            _lblMessage.Text = string.Format(culture,
                "The point object '{0}' is at ({1:G6}, {2:G6}, {3:G6}), but its weight/cost component is at ({4:G6}, {5:G6}, {6:G6}).\n\nMove the point object to the component's location?",
                ObjName,
                Computed == null ? 0.0 : Computed.x, Computed == null ? 0.0 : Computed.y, Computed == null ? 0.0 : Computed.z,
                Assigned == null ? 0.0 : Assigned.x, Assigned == null ? 0.0 : Assigned.y, Assigned == null ? 0.0 : Assigned.z);
        }

        private void Answer(DialogResult result)
        {
            if (_chkRemember.Checked)
                Remeber = result == DialogResult.Yes ? 1 : 2;
            DialogResult = result;
            Close();
        }

        private void InitializeComponent()
        {
            this._lblMessage = new Label { Name = "_lblMessage", Location = new Point(12, 12), Size = new Size(400, 80) };
            this._chkRemember = new CheckBox { Name = "_chkRemember", Text = "Remember my answer for the other points", AutoSize = true, Location = new Point(12, 100) };
            this._btnYes = new Button { Name = "_btnYes", Text = "Yes", Location = new Point(256, 130), Size = new Size(75, 23) };
            this._btnNo = new Button { Name = "_btnNo", Text = "No", Location = new Point(337, 130), Size = new Size(75, 23) };
            this._btnYes.Click += (s, e) => Answer(DialogResult.Yes);
            this._btnNo.Click += (s, e) => Answer(DialogResult.No);
            this.SuspendLayout();
            this.Controls.Add(this._lblMessage);
            this.Controls.Add(this._chkRemember);
            this.Controls.Add(this._btnYes);
            this.Controls.Add(this._btnNo);
            this.AcceptButton = this._btnYes;
            this.CancelButton = this._btnNo;
            this.ClientSize = new Size(424, 165);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Point Object Location";
            this.Name = "PtObjMismatchForm";
            this.ResumeLayout(false);
        }
    }
}
