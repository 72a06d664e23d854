using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatia
{
    /// <summary>
    /// Asks for a new name; <see cref="Rename"/> holds the name shown and, after OK, the one typed.
    /// </summary>
    public class RenameForm : Form
    {
        private TextBox _txtName;
        private Button _btnOK;
        private Button _btnCancel;
        private ErrorProvider errorProvider;

        public RenameForm()
        {
            InitializeComponent();
        }

        public string Rename
        {
            get { return _txtName.Text; }
            // Null is shown as an empty box, so the getter never returns null.
            set { _txtName.Text = value ?? string.Empty; }
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            errorProvider.Clear();
            // A name of only spaces counts as empty.
            if (_txtName.Text.Trim() == string.Empty)
            {
                errorProvider.SetError(_txtName, "Enter a name");
                // None cancels the close that the OK button's DialogResult would cause, so the
                // form stays open with the error shown.
                DialogResult = DialogResult.None;
            }
        }

        private void InitializeComponent()
        {
            _txtName = new TextBox();
            _btnOK = new Button();
            _btnCancel = new Button();
            errorProvider = new ErrorProvider();
            Label label = new Label();

            label.AutoSize = true;
            label.Location = new Point(12, 15);
            label.Text = "Name:";
            _txtName.Location = new Point(60, 12);
            _txtName.Size = new Size(220, 20);
            _txtName.Name = "_txtName";
            _btnOK.Location = new Point(124, 44);
            _btnOK.Size = new Size(75, 23);
            _btnOK.Text = "OK";
            _btnOK.Name = "_btnOK";
            _btnOK.DialogResult = DialogResult.OK;
            _btnOK.Click += new EventHandler(_btnOK_Click);
            _btnCancel.Location = new Point(205, 44);
            _btnCancel.Size = new Size(75, 23);
            _btnCancel.Text = "Cancel";
            _btnCancel.Name = "_btnCancel";
            _btnCancel.DialogResult = DialogResult.Cancel;
            errorProvider.ContainerControl = this;

            AcceptButton = _btnOK;
            CancelButton = _btnCancel;
            ClientSize = new Size(300, 80);
            Controls.Add(label);
            Controls.Add(_txtName);
            Controls.Add(_btnOK);
            Controls.Add(_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "RenameForm";
            Text = "Rename";
        }
    }
}
