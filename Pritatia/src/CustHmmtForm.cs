/*
 * Shows a heeling arm curve as angle/value pairs in a two-column grid, lets the user edit them,
 * and writes the edited pairs back into the public dictionary. On load, the dictionary fills the
 * grid, and the column headers take their units from the units manager and the active Rhino
 * document. Pressing OK rebuilds the dictionary from the rows. A bad row, a lone point the user
 * won't accept, or an empty grid changes how the dialog closes or keeps it open. The help button
 * and F1 both open one topic of a compiled help file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Pritatia.Utilities;

namespace Pritatia
{
    /// <summary>
    /// Dialog for entering a custom heeling arm curve.
    /// </summary>
    public class CustHmmtForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Angle;
        private DataGridViewTextBoxColumn Value;
        private Button button1;
        private Button button2;
        /// <summary>
        /// Angle/value pairs of the heeling arm curve; a caller may fill it before showing the form
        /// and reads it back after OK.
        /// </summary>
        public Dictionary<double, double> _scatter = new Dictionary<double, double>();

        /// <summary>
        /// Its error icon appears beside the OK button, not beside the faulty cell.
        /// </summary>
        private ErrorProvider errorProvider_0;

        public CustHmmtForm()
        {
            InitializeComponent();
        }


        private void CustHmmtForm_Load(object sender, System.EventArgs e)
        {
            // These headers replace the designer's fixed "Angle (deg)" and "Value (m)" text with
            // the current unit labels.
            dataGridView1.Columns[0].HeaderText = "Angle (" + OrcaManager.Instance.GetUnitsManager().Label("plane angle") + ")";
            dataGridView1.Columns[1].HeaderText = "Value (" + RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().UnitSystem().ToString() + ")";
            // A caller may have replaced the public field with null.
            if (_scatter == null)
                _scatter = new Dictionary<double, double>();

            // This counter is both the pair's position and the row index it is written to, because
            // each Add appends one row before the cells are set.
            int count = 0;
            foreach (KeyValuePair<double, double> val in _scatter)
            {
                dataGridView1.Rows.Add();
                dataGridView1[0, count].Value = val.Key;
                dataGridView1[1, count].Value = val.Value;
                count++;
            }
        }

        /// <summary>
        /// Runs before the form closes with the OK button's DialogResult, so any result set here
        /// overrides it.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // The old pairs are cleared before validation, so a failed OK leaves the dictionary
            // partly filled.
            _scatter.Clear();

            #region verify values
            // The loop stops one row short because the grid's last row is the empty new-row
            // placeholder.
            for (int count = 1; count < dataGridView1.Rows.Count; count++)
            {
                try
                {
                    // An empty cell has a null Value and throws here, which reports the row as
                    // invalid; a repeated angle throws from Add.
                    double d = double.Parse(dataGridView1[0, count - 1].Value.ToString());
                    // Parsing uses the current culture, as does the ToString that Load's stored
                    // doubles go through.
                    double e2 = double.Parse(dataGridView1[1, count - 1].Value.ToString());
                    _scatter.Add(d, e2);
                }
                catch (Exception ex)
                {
                    errorProvider_0.SetError(button1, "Line " + count + " contains invalid data\n" + ex.Message);
                    // Setting None keeps the dialog open, since the button's DialogResult would
                    // otherwise close it with OK.
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            // With one point, Yes lets the dialog close with OK and that single pair.
            if (_scatter.Count == 1)
            {
                if (MessageBox.Show("More than one point is required. " + '\n' + "Convert to constant definition?", "Single Point Definition", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            else if (_scatter.Count == 0)
            {
                // Yes closes the dialog as Cancel, leaving the dictionary empty. No keeps the
                // dialog open for more input.
                if (MessageBox.Show("No points defined. " + '\n' + "Cancel custom definition?", "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                {
                    this.DialogResult = DialogResult.Cancel;
                }
                else this.DialogResult = DialogResult.None;
                return;
            }
            #endregion
        }

        private void CustHmmtForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // The help file is looked for in a Help folder beside the plug-in assembly.
            string myPath = string.Format(CultureInfo.InvariantCulture, @"{0}/Help/Misadex.chm", Path.GetDirectoryName(((Rhino.PlugIns.PlugIn)Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn).Assembly.Location));
            // Opens the help file at a fixed topic id rather than at its contents page.
            Help.ShowHelp(this, myPath, HelpNavigator.TopicId, "1026");
            // Cancelling stops the form from entering context-help mode after the help is shown.
            e.Cancel = true;
        }

        /// <summary>
        /// The F1 key reaches this handler and opens the same topic as the title-bar help button.
        /// </summary>
        private void CustHmmtForm_HelpRequested(object sender, HelpEventArgs e)
        {
            string myPath = string.Format(CultureInfo.InvariantCulture, @"{0}/Help/Misadex.chm", Path.GetDirectoryName(((Rhino.PlugIns.PlugIn)Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn).Assembly.Location));
            Help.ShowHelp(this, myPath, HelpNavigator.TopicId, "1026");
        }

        /// <summary>
        /// The components container owns the error provider, which is created with it, so disposing
        /// the container frees the provider too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Both buttons carry a DialogResult, so a click closes the modal dialog unless the OK
        /// handler resets the result. The HelpButton appears because the form has no minimize or
        /// maximize box.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Angle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.errorProvider_0 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider_0)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Angle,
            this.Value});
            this.dataGridView1.Location = new System.Drawing.Point(121, 13);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(230, 451);
            this.dataGridView1.TabIndex = 2;
            // 
            // Angle
            // 
            this.Angle.HeaderText = "Angle (deg)";
            this.Angle.Name = "Angle";
            // 
            // Value
            // 
            this.Value.HeaderText = "Value (m)";
            this.Value.Name = "Value";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(12, 13);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(89, 28);
            this.button1.TabIndex = 0;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(12, 47);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(89, 28);
            this.button2.TabIndex = 1;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // errorProvider_0
            // 
            this.errorProvider_0.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider_0.ContainerControl = this;
            // 
            // CustHmmtForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(363, 476);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.dataGridView1);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 130);
            this.Name = "CustHmmtForm";
            this.ShowIcon = false;
            this.Text = "Custom Heeling Arm Curve";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.CustHmmtForm_HelpButtonClicked);
            this.Load += new System.EventHandler(this.CustHmmtForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.CustHmmtForm_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider_0)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
