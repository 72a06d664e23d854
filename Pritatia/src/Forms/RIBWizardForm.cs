using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using FenleLio.Framework;
using Pritatia.HullAssistant;
using Pritatia.PlugIn;

namespace Pritatia.Forms
{
    /// <summary>
    /// The RIB hull assistant's form: one text box per assistant input, with preview, library and
    /// save buttons; the create button and Cancel come from the shared wizard form.
    /// </summary>
    public class RIBWizardForm : WizardFormImpl<RIBAssistant>
    {
        private readonly Dictionary<string, TextBox> _inputs = new Dictionary<string, TextBox>();
        private readonly ErrorProvider _errorProvider = new ErrorProvider();
        private TextBox _txtDescription;
        private CheckBox _chkPreviewHull;
        private CheckBox _chkPreviewSections;
        private Button _btnPreview;
        private Button _btnLibrary;
        private Button _btnSave;
        private Button _btnSaveAs;

        public RIBWizardForm(PritatiaPlugInData myPlugIn) : base(myPlugIn)
        {
            BuildInputs();
            Wizard = _wizard;
        }

        private void BuildInputs()
        {
            SuspendLayout();
            TableLayoutPanel table = new TableLayoutPanel();
            table.ColumnCount = 2;
            table.AutoScroll = true;
            table.Location = new System.Drawing.Point(9, 9);
            table.Size = new System.Drawing.Size(270, 370);
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45));

            _txtDescription = new TextBox();
            table.Controls.Add(new Label { Text = "Description", AutoSize = true });
            table.Controls.Add(_txtDescription);
            foreach (string key in _wizard.Parameters.Keys)
            {
                TextBox box = new TextBox { Name = "_txt" + key };
                box.Leave += (s, e) => ValidateInput(s);
                _inputs[key] = box;
                table.Controls.Add(new Label { Text = key, AutoSize = true });
                table.Controls.Add(box);
            }

            _chkPreviewHull = new CheckBox { Text = "Preview hull", Location = new System.Drawing.Point(9, 385), AutoSize = true };
            _chkPreviewSections = new CheckBox { Text = "Preview sections", Location = new System.Drawing.Point(130, 385), AutoSize = true };
            _btnPreview = new Button { Text = "Preview", Location = new System.Drawing.Point(9, 420) };
            _btnLibrary = new Button { Text = "Library...", Location = new System.Drawing.Point(90, 420) };
            _btnSave = new Button { Text = "Save", Location = new System.Drawing.Point(171, 420) };
            _btnSaveAs = new Button { Text = "Save As", Location = new System.Drawing.Point(9, 430 + 20) };
            _btnPreview.Click += (s, e) => Preview(_chkPreviewHull.Checked || !_chkPreviewSections.Checked, _chkPreviewSections.Checked, false, false);
            _btnLibrary.Click += BackToLibrary;
            _btnSave.Click += SaveWizard;
            _btnSaveAs.Click += SaveWizardAs;
            _toolStripCreateHull.Location = new System.Drawing.Point(9, 490);
            _btnCancel.Location = new System.Drawing.Point(202, 490);
            Controls.AddRange(new Control[] { table, _chkPreviewHull, _chkPreviewSections, _btnPreview, _btnLibrary, _btnSave, _btnSaveAs });
            ClientSize = new System.Drawing.Size(290, 525);
            Text = "MisaDex RIB Hull Assistant";
            ResumeLayout(false);
        }

        public override IDictionary<string, object> Parameters
        {
            get
            {
                try
                {
                    Dictionary<string, object> values = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, TextBox> input in _inputs)
                    {
                        if (input.Key == "NumCols" || input.Key == "AltChine")
                            values.Add(input.Key, int.Parse(input.Value.Text, NumberStyles.Integer, Globalization.CurrentCulture));
                        else
                            values.Add(input.Key, double.Parse(input.Value.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    }
                    return values;
                }
                catch
                {
                    MessageBox.Show("Error trying to interpret one or more Hull Assistant parameters.\nPlease check all assistant input values.",
                        "Hull Assistant Input Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                return null;
            }
            set
            {
                if (value == null)
                    return;
                foreach (KeyValuePair<string, object> pair in value)
                {
                    TextBox box;
                    if (_inputs.TryGetValue(pair.Key, out box))
                        box.Text = Convert.ToString(pair.Value, Globalization.CurrentCulture);
                }
            }
        }

        public override string Description
        {
            get { return _txtDescription.Text; }
            set { _txtDescription.Text = value; }
        }

        /// <summary>Checks one box (or all when null); integers for the column counts, numbers otherwise.</summary>
        protected override bool ValidateInput(object txtBox)
        {
            bool ok = true;
            foreach (KeyValuePair<string, TextBox> input in _inputs)
            {
                if (txtBox != null && !ReferenceEquals(txtBox, input.Value))
                    continue;
                if (input.Key == "NumCols" || input.Key == "AltChine")
                {
                    int count;
                    ok &= ValidateInt(_errorProvider, input.Value, input.Key == "NumCols" ? 4 : 0, 100, out count);
                }
                else
                {
                    double number;
                    ok &= ValidateDouble_AtLeast(_errorProvider, input.Value, -1e6, 1e6, out number);
                }
            }
            return ok;
        }
    }
}
