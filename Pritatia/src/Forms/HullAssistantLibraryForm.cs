using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Pritatia.HullAssistant;

namespace Pritatia.Forms
{
    /// <summary>
    /// Lists hull assistants by description. Create closes with OK, Edit with Retry (to open the
    /// assistant's own form).
    /// </summary>
    public class HullAssistantLibraryForm : Form
    {
        private readonly List<IHullAssistant> _assistants;
        private ListBox _lstAssistants;
        private Button _btnCreate;
        private Button _btnEdit;
        private Button _btnCancel;

        public HullAssistantLibraryForm(IList<IHullAssistant> assistants)
        {
            // The copy is filled in the same order as the list box, so the list box's
            // SelectedIndex indexes straight into it. A null argument gives an empty list.
            _assistants = new List<IHullAssistant>(assistants ?? new List<IHullAssistant>());
            InitializeComponent();
            foreach (IHullAssistant assistant in _assistants)
                _lstAssistants.Items.Add(assistant.Description ?? assistant.GetType().Name);
            if (_lstAssistants.Items.Count > 0)
                _lstAssistants.SelectedIndex = 0;
        }

        /// <summary>The assistant picked, or null.</summary>
        public IHullAssistant SelectedWizard
        {
            get
            {
                int index = _lstAssistants.SelectedIndex;
                // SelectedIndex is -1 with nothing picked, which yields null.
                return index >= 0 && index < _assistants.Count ? _assistants[index] : null;
            }
        }

        private void InitializeComponent()
        {
            _lstAssistants = new ListBox();
            _btnCreate = new Button();
            _btnEdit = new Button();
            _btnCancel = new Button();
            SuspendLayout();

            _lstAssistants.Location = new Point(12, 12);
            _lstAssistants.Size = new Size(360, 220);
            _lstAssistants.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _lstAssistants.DoubleClick += (s, e) => { if (SelectedWizard != null) { DialogResult = DialogResult.OK; Close(); } };

            _btnCreate.Text = "Create";
            _btnCreate.Location = new Point(12, 240);
            _btnCreate.DialogResult = DialogResult.OK;

            _btnEdit.Text = "Edit...";
            _btnEdit.Location = new Point(102, 240);
            _btnEdit.DialogResult = DialogResult.Retry;

            _btnCancel.Text = "Cancel";
            _btnCancel.Location = new Point(297, 240);
            _btnCancel.DialogResult = DialogResult.Cancel;

            foreach (Button button in new[] { _btnCreate, _btnEdit, _btnCancel })
                button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            AcceptButton = _btnCreate;
            CancelButton = _btnCancel;
            ClientSize = new Size(384, 275);
            Controls.AddRange(new Control[] { _lstAssistants, _btnCreate, _btnEdit, _btnCancel });
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            Text = "MisaDex Hull Assistant Library";
            ResumeLayout(false);
        }
    }
}
