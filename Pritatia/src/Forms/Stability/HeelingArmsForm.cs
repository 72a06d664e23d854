using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatia.PlugIn.Ship
{
    /// <summary>
    /// Lists the heeling arms the stability criteria can be checked with, and adds, edits and
    /// deletes them through the heeling arm dialog. OK keeps the changes (and saves them with the
    /// user's criteria); Cancel drops them.
    /// </summary>
    public class HeelingArmsForm : Form
    {
        private List<heeling_arm> arms = new List<heeling_arm>();

        private ListBox _lbArms;
        private Button _btnNew;
        private Button _btnEdit;
        private Button _btnDelete;
        private Button _btnOK;
        private Button _btnCancel;

        public HeelingArmsForm()
        {
            InitializeComponent();
        }

        /// <summary>The arms as edited in the dialog.</summary>
        public IList<heeling_arm> HeelingArms
        {
            get { return arms; }
        }

        private void HeelingArmsForm_Load(object sender, EventArgs e)
        {
            arms = new List<heeling_arm>(CriteriaSetManager.Instance().HeelingArms);
            FillList();
        }

        private void FillList()
        {
            _lbArms.Items.Clear();
            foreach (heeling_arm arm in arms)
                _lbArms.Items.Add(arm.Name + " (" + arm.Ht + ")");
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            _btnEdit.Enabled = _lbArms.SelectedIndex >= 0;
            _btnDelete.Enabled = _lbArms.SelectedIndex >= 0;
        }

        private void _btnNew_Click(object sender, EventArgs e)
        {
            NewHeelingArmForm form = new NewHeelingArmForm();
            if (form.ShowDialog(this) != DialogResult.OK || form.Ha == null)
                return;
            int existing = arms.FindIndex(a => a.Name == form.Ha.Name);
            if (existing >= 0)
            {
                if (MessageBox.Show("A heeling arm named \"" + form.Ha.Name + "\" exists.\nReplace it?", "Heeling Arms", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
                arms[existing] = form.Ha;
            }
            else
                arms.Add(form.Ha);
            FillList();
        }

        private void _btnEdit_Click(object sender, EventArgs e)
        {
            int index = _lbArms.SelectedIndex;
            if (index < 0)
                return;
            NewHeelingArmForm form = new NewHeelingArmForm();
            form.Ha = arms[index];
            if (form.ShowDialog(this) != DialogResult.OK || form.Ha == null)
                return;
            arms[index] = form.Ha;
            FillList();
        }

        private void _btnDelete_Click(object sender, EventArgs e)
        {
            int index = _lbArms.SelectedIndex;
            if (index < 0)
                return;
            if (MessageBox.Show("Delete heeling arm \"" + arms[index].Name + "\"?", "Delete", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            arms.RemoveAt(index);
            FillList();
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            List<heeling_arm> held = CriteriaSetManager.Instance().HeelingArms;
            held.Clear();
            held.AddRange(arms);
            CriteriaSetManager.Instance().PersistCriteriaSet(string.Empty);
        }

        private void InitializeComponent()
        {
            _lbArms = new ListBox();
            _btnNew = new Button();
            _btnEdit = new Button();
            _btnDelete = new Button();
            _btnOK = new Button();
            _btnCancel = new Button();

            _lbArms.Location = new Point(12, 12);
            _lbArms.Size = new Size(260, 160);
            _lbArms.Name = "_lbArms";
            _lbArms.SelectedIndexChanged += delegate { UpdateButtons(); };
            _lbArms.DoubleClick += new EventHandler(_btnEdit_Click);
            _btnNew.Location = new Point(284, 12);
            _btnNew.Size = new Size(90, 23);
            _btnNew.Name = "_btnNew";
            _btnNew.Text = "New...";
            _btnNew.Click += new EventHandler(_btnNew_Click);
            _btnEdit.Location = new Point(284, 41);
            _btnEdit.Size = new Size(90, 23);
            _btnEdit.Name = "_btnEdit";
            _btnEdit.Text = "Edit...";
            _btnEdit.Click += new EventHandler(_btnEdit_Click);
            _btnDelete.Location = new Point(284, 70);
            _btnDelete.Size = new Size(90, 23);
            _btnDelete.Name = "_btnDelete";
            _btnDelete.Text = "Delete";
            _btnDelete.Click += new EventHandler(_btnDelete_Click);
            _btnOK.Location = new Point(203, 184);
            _btnOK.Size = new Size(80, 23);
            _btnOK.Name = "_btnOK";
            _btnOK.Text = "OK";
            _btnOK.DialogResult = DialogResult.OK;
            _btnOK.Click += new EventHandler(_btnOK_Click);
            _btnCancel.Location = new Point(294, 184);
            _btnCancel.Size = new Size(80, 23);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Text = "Cancel";
            _btnCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = _btnOK;
            CancelButton = _btnCancel;
            ClientSize = new Size(386, 219);
            Controls.Add(_lbArms);
            Controls.Add(_btnNew);
            Controls.Add(_btnEdit);
            Controls.Add(_btnDelete);
            Controls.Add(_btnOK);
            Controls.Add(_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "HeelingArmsForm";
            Text = "Manage Heeling Arms";
            Load += new EventHandler(HeelingArmsForm_Load);
        }
    }
}
