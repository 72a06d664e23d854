/*
 * Windows Forms dialog that gathers the inputs for a cross-curves-of-stability run: a displacement
 * or sinkage list, a trim or LCG value, a heel or TCG value, VCG, rollover heel angles, mirroring,
 * an initial plane height and an optional CSV output path. Callers read the choices through typed
 * properties that parse the text boxes again on every read, so malformed text throws at read time.
 * One shared handler, _chkWriteCSV_CheckedChanged, is wired to several radio buttons and
 * checkboxes and refreshes enabled states, caption labels and unit labels. SetBoundingBox calls
 * the same handler directly so the default initial height comes from the supplied box. The OK
 * button closes the dialog only when ValidateInput accepts every field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Pritatia.Utilities;
using Pritatia.PlugIn;
using FenleLio.Framework;

using RMA.OpenNURBS;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Pritatia.Forms
{
    public class CrossCurvesForm : System.Windows.Forms.Form
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Starts as a new box, so the handler's null and IsValid checks decide whether a height is
        /// filled in before SetBoundingBox has been called.
        /// </summary>
        protected OnBoundingBox _bbox = new OnBoundingBox(); // for defaulting initial height

        public CrossCurvesForm()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // SetDefaults must follow InitializeComponent because it writes to controls created
            // there. Checking the wired radio buttons fires the shared handler, so labels and unit
            // text are refreshed during construction.
            SetDefaults();
        }

        public void SetDefaults()
        {
            // Radio buttons that share a group box exclude each other, so checking these clears
            // the sinkage, LCG and TCG buttons. Those three have no handler of their own, but the
            // checked buttons fire CheckedChanged on both check and uncheck, so toggling either
            // member of a pair refreshes the labels.
            _radSpecifyDisplacement.Checked = true;
            _radSpecifyTrim.Checked = true;
            _radSpecifyHeel.Checked = true;

            _txtTrimParam.Text = string.Format(Globalization.CurrentCulture, "{0}", 0);
            _txtHeelParam.Text = string.Format(Globalization.CurrentCulture, "{0}", 0);
            _txtVCG.Text = string.Format(Globalization.CurrentCulture, "{0}", 0);
            _txtHeelAngles.Text = string.Format(Globalization.CurrentCulture, "{0},{1},....,{2}", 0, 10, 90);
            // The path box and browse button stay disabled until the CSV checkbox is ticked.
            _txtWriteCSV.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\CrossCurves.csv";
        }

        /// <summary>
        /// The displacement radio maps to Weight and the sinkage radio maps to Sinkage.
        /// </summary>
        public PritatiaPlugInData.SinkageType SinkageType
        {
            get
            {
                if (_radSpecifySinkage.Checked)
                    return PritatiaPlugInData.SinkageType.Sinkage;
                else
                    return PritatiaPlugInData.SinkageType.Weight;
            }
        }

        /// <summary>
        /// Any state other than the trim radio being checked is reported as LCG.
        /// </summary>
        public PritatiaPlugInData.TrimType TrimType
        {
            get
            {
                if (_radSpecifyTrim.Checked)
                    return PritatiaPlugInData.TrimType.Trim;
                else
                    return PritatiaPlugInData.TrimType.LCG;
            }
        }

        /// <summary>
        /// Any state other than the heel radio being checked is reported as TCG.
        /// </summary>
        public PritatiaPlugInData.HeelType HeelType
        {
            get
            {
                if (_radSpecifyHeel.Checked)
                    return PritatiaPlugInData.HeelType.Heel;
                else
                    return PritatiaPlugInData.HeelType.TCG;
            }
        }

        /// <summary>
        /// Passing null stores null, which the handler treats as "no default height". The handler
        /// ignores its sender and event arguments, so nulls are accepted. Unless override is
        /// checked, this replaces whatever height text is present.
        /// </summary>
        public void SetBoundingBox(OnBoundingBox bbox)
        {
            _bbox = bbox;
            _chkWriteCSV_CheckedChanged(null, null);
        }

        public bool MirrorGeometry
        {
            get { return _chkMirrorGeometry.Checked; }
        }

        public bool WriteToCSV
        {
            get { return _chkWriteCSV.Checked; }
        }

        public string CSVFilename
        {
            get { return _txtWriteCSV.Text; }
        }

        /// <summary>
        /// Parsed on each read with the current culture; double.Parse throws on empty or malformed
        /// text, so read these only after ValidateInput has succeeded.
        /// </summary>
        public double Vcg
        {
            get { return double.Parse(_txtVCG.Text, Globalization.CurrentCulture); }
        }

        public double HeelParam
        {
            get { return double.Parse(_txtHeelParam.Text, Globalization.CurrentCulture); }
        }

        public double TrimParam
        {
            get { return double.Parse(_txtTrimParam.Text, Globalization.CurrentCulture); }
        }

        /// <summary>
        /// StreamIO.ParseList fills the list through its ref argument. A false return becomes a
        /// FormatException, and each read builds the list again from the current text.
        /// </summary>
        public IList<double> SinkageParamList
        {
            get 
            {
                IList<double> sinkageParamList = null;
                if (!StreamIO.ParseList(_txtSinkage.Text, ref sinkageParamList))
                    throw new FormatException("Invalid list of sinkage/displacement values.");
                return sinkageParamList; 
            }
        }

        /// <summary>
        /// Same contract as SinkageParamList, applied to the rollover heel-angle text.
        /// </summary>
        public IList<double> HeelAngles
        {
            get 
            {
                IList<double> heelAngles = null;
                if (!StreamIO.ParseList(_txtHeelAngles.Text, ref heelAngles))
                    throw new FormatException("Invalid list of heel angle values for rollover.");

                return heelAngles; 
            }
        }

        public bool OverrideInitialHeight
        {
            get { return _chkOverrideHeight.Checked; }
        }

        public double InitialHeight
        {
            get { return double.Parse(_txtInitialHeight.Text, Globalization.CurrentCulture); }
        }
        
        /// <summary>
        /// Cancelling the save dialog leaves the current path text unchanged.
        /// </summary>
        private void _btnWriteCSV_Click(object sender, System.EventArgs e)
        {
            if (saveFileDialog_0.ShowDialog(this) != DialogResult.OK)
                return;

            this._txtWriteCSV.Text = saveFileDialog_0.FileName;
        }

        /// <summary>
        /// Despite its name, this handler serves the CSV checkbox, the override checkbox and the
        /// displacement, trim and heel radios, and SetBoundingBox calls it too. It recomputes every
        /// dependent control from the current check states.
        /// </summary>
        private void _chkWriteCSV_CheckedChanged(object sender, System.EventArgs e)
        {
            _txtInitialHeight.Enabled = _chkOverrideHeight.Checked;
            _lblPlaneHeightUnits.Enabled = _chkOverrideHeight.Checked;

            _txtWriteCSV.Enabled = _chkWriteCSV.Checked;
            _btnWriteCSV.Enabled = _chkWriteCSV.Checked;

            // Sinkage is entered as a length and displacement as a weight. Trim is entered as a
            // plane angle and LCG as a length; heel and TCG below follow the same pattern.
            _lblSinkageUnits.Text = OrcaManager.Instance.UnitQuantityToUnitLabel(_radSpecifySinkage.Checked ? "Length" : "Weight");
            _lblTrimUnits.Text = OrcaManager.Instance.UnitQuantityToUnitLabel(_radSpecifyTrim.Checked ? "PlaneAngle" : "Length");
            _lblVCGUnits.Text = OrcaManager.Instance.UnitQuantityToUnitLabel("Length");
            _lblPlaneHeightUnits.Text = OrcaManager.Instance.UnitQuantityToUnitLabel("Length");

            _lblSinkage.Text = _radSpecifySinkage.Checked ? "Sinkage" : "Displacement";
            _lblTrim.Text = _radSpecifyTrim.Checked ? "Trim" : "LCG";
            _lblHeel.Text = _radSpecifyHeel.Checked ? "Heel" : "TCG";
            _lblHeelUnits.Text = OrcaManager.Instance.UnitQuantityToUnitLabel(_radSpecifyHeel.Checked ? "PlaneAngle" : "Length");

            // While override is checked, the user's typed height is kept. Otherwise the height is
            // rewritten every time any wired control changes.
            if (_chkOverrideHeight.Checked)
                return;

            if (null == _bbox)
                return;

            if (!_bbox.IsValid())
                return;

            // Formatted with the same culture that InitialHeight and ValidateInput parse with, so
            // the auto-filled text parses back.
            _txtInitialHeight.Text = OrcaManager.Instance.ConvertDocumentUnitsToDisplayUnits(_bbox.Center()).ToString(Globalization.CurrentCulture);
        }

        /// <summary>
        /// Each field is checked in its own try block so every bad field gets an error icon in one
        /// pass rather than stopping at the first failure. Returns false if any check fails.
        /// </summary>
        private bool ValidateInput()
        {
            bool retStatus = true;

            // Removes icons left from an earlier failed OK press before the fields are checked
            // again.
            errorProvider_0.Clear();
            // Scratch list shared by both list checks; the parsed values are discarded and only
            // success matters here.
            IList<double> list = null;
            try
            {
                // Covers both ways ParseList can reject text: a false return or a thrown
                // exception.
                try
                {
                    if (!StreamIO.ParseList(_txtSinkage.Text, ref list))
                    {
                        retStatus = false;
                        errorProvider_0.SetError(this._txtSinkage, "Expecting a comma-separated list of displacement/sinkage values.");
                    }
                }
                catch
                {
                    errorProvider_0.SetError(this._txtSinkage, "Expecting a comma-separated list of displacement/sinkage values.");
                    retStatus = false;
                }

                try
                {
                    double.Parse(_txtTrimParam.Text, Globalization.CurrentCulture);
                }
                catch
                {
                    errorProvider_0.SetError(this._txtTrimParam, "Expecting a single trim/lcg value.");
                    retStatus = false;
                }

                try
                {
                    double.Parse(_txtHeelParam.Text, Globalization.CurrentCulture);
                }
                catch
                {
                    errorProvider_0.SetError(this._txtHeelParam, "Expecting a single heel/tcg value.");
                    retStatus = false;
                }

                try
                {
                    double.Parse(_txtVCG.Text, Globalization.CurrentCulture);
                }
                catch
                {
                    errorProvider_0.SetError(this._txtVCG, "Expecting a single vcg value.");
                    retStatus = false;
                }

                try
                {
                    if (!StreamIO.ParseList(_txtHeelAngles.Text, ref list))
                    {
                        retStatus = false;
                        errorProvider_0.SetError(this._txtHeelAngles, "Expecting a comma-separated list of rollover values.");
                    }
                }
                catch
                {
                    errorProvider_0.SetError(this._txtHeelAngles, "Expecting a comma-separated list of rollover values.");
                    retStatus = false;
                }

                // This is checked whether or not override is ticked, so the auto-filled text must
                // also parse.
                try
                {
                    double.Parse(_txtInitialHeight.Text, Globalization.CurrentCulture);
                }
                catch
                {
                    errorProvider_0.SetError(this._txtInitialHeight, "Expecting a single initial height value.");
                    retStatus = false;
                }
            }
            catch (Exception ex)
            {
                errorProvider_0.SetError(null, ex.Message);
                retStatus = false;
            }

            return retStatus;
        }

        /// <summary>
        /// The designer sets this button's DialogResult to OK, which would close the form. Setting
        /// None on failure keeps the dialog open with the error icons showing.
        /// </summary>
        private void _btnOk_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = ValidateInput() ? DialogResult.OK : DialogResult.None;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The container owns designer components such as errorProvider_0 and releases them
            // only on an explicit dispose.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label _lblSinkageUnits;
        private System.Windows.Forms.TextBox _txtSinkage;
        private System.Windows.Forms.Label _lblSinkage;
        private System.Windows.Forms.RadioButton _radSpecifySinkage;
        private System.Windows.Forms.RadioButton _radSpecifyDisplacement;
        private System.Windows.Forms.RadioButton _radSpecifyTrim;
        private System.Windows.Forms.TextBox _txtTrimParam;
        private System.Windows.Forms.RadioButton _radSpecifyLCG;
        private System.Windows.Forms.RadioButton _radSpecifyHeel;
        private System.Windows.Forms.TextBox _txtHeelParam;
        private System.Windows.Forms.RadioButton _radSpecifyTCG;
        private System.Windows.Forms.TextBox _txtVCG;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox _txtHeelAngles;
        private System.Windows.Forms.CheckBox _chkMirrorGeometry;
        private System.Windows.Forms.CheckBox _chkOverrideHeight;
        private System.Windows.Forms.TextBox _txtInitialHeight;
        private System.Windows.Forms.Label _lblPlaneHeightUnits;
        private System.Windows.Forms.Label _lblTrimUnits;
        private System.Windows.Forms.Label _lblHeelUnits;
        private System.Windows.Forms.CheckBox _chkWriteCSV;
        private System.Windows.Forms.TextBox _txtWriteCSV;
        private System.Windows.Forms.Button _btnWriteCSV;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label _lblTrim;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label _lblHeel;
        private System.Windows.Forms.Button _btnOk;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label _lblVCGUnits;
        private System.Windows.Forms.Label label13;
        /// <summary>
        /// Used only by the browse button; its FileName is copied into _txtWriteCSV.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog saveFileDialog_0;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Shows a non-blinking error icon next to each control that ValidateInput rejects.
        /// </summary>
        private ErrorProvider errorProvider_0;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this._lblSinkageUnits = new System.Windows.Forms.Label();
            this._txtSinkage = new System.Windows.Forms.TextBox();
            this._lblSinkage = new System.Windows.Forms.Label();
            this._radSpecifySinkage = new System.Windows.Forms.RadioButton();
            this._radSpecifyDisplacement = new System.Windows.Forms.RadioButton();
            this._radSpecifyTrim = new System.Windows.Forms.RadioButton();
            this._txtTrimParam = new System.Windows.Forms.TextBox();
            this._radSpecifyLCG = new System.Windows.Forms.RadioButton();
            this._radSpecifyHeel = new System.Windows.Forms.RadioButton();
            this._txtHeelParam = new System.Windows.Forms.TextBox();
            this._radSpecifyTCG = new System.Windows.Forms.RadioButton();
            this._txtVCG = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this._txtHeelAngles = new System.Windows.Forms.TextBox();
            this._chkMirrorGeometry = new System.Windows.Forms.CheckBox();
            this._chkOverrideHeight = new System.Windows.Forms.CheckBox();
            this._txtInitialHeight = new System.Windows.Forms.TextBox();
            this._lblPlaneHeightUnits = new System.Windows.Forms.Label();
            this._lblTrimUnits = new System.Windows.Forms.Label();
            this._lblHeelUnits = new System.Windows.Forms.Label();
            this._chkWriteCSV = new System.Windows.Forms.CheckBox();
            this._txtWriteCSV = new System.Windows.Forms.TextBox();
            this._btnWriteCSV = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._lblTrim = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this._lblHeel = new System.Windows.Forms.Label();
            this._btnOk = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this._lblVCGUnits = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.saveFileDialog_0 = new System.Windows.Forms.SaveFileDialog();
            this.errorProvider_0 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider_0)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._lblSinkageUnits);
            this.groupBox1.Controls.Add(this._txtSinkage);
            this.groupBox1.Controls.Add(this._lblSinkage);
            this.groupBox1.Controls.Add(this._radSpecifySinkage);
            this.groupBox1.Controls.Add(this._radSpecifyDisplacement);
            this.groupBox1.Location = new System.Drawing.Point(9, 10);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox1.Size = new System.Drawing.Size(361, 102);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Displacement Range";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(102, 85);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 13);
            this.label2.TabIndex = 24;
            this.label2.Text = "e.g. -4,-3,...,0,2,...,6";
            // 
            // _lblSinkageUnits
            // 
            this._lblSinkageUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._lblSinkageUnits.AutoSize = true;
            this._lblSinkageUnits.Location = new System.Drawing.Point(293, 65);
            this._lblSinkageUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblSinkageUnits.Name = "_lblSinkageUnits";
            this._lblSinkageUnits.Size = new System.Drawing.Size(29, 13);
            this._lblSinkageUnits.TabIndex = 8;
            this._lblSinkageUnits.Text = "units";
            // 
            // _txtSinkage
            // 
            this._txtSinkage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtSinkage.Location = new System.Drawing.Point(99, 62);
            this._txtSinkage.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtSinkage.Name = "_txtSinkage";
            this._txtSinkage.Size = new System.Drawing.Size(190, 20);
            this._txtSinkage.TabIndex = 5;
            // 
            // _lblSinkage
            // 
            this._lblSinkage.AutoSize = true;
            this._lblSinkage.Location = new System.Drawing.Point(19, 66);
            this._lblSinkage.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblSinkage.Name = "_lblSinkage";
            this._lblSinkage.Size = new System.Drawing.Size(76, 13);
            this._lblSinkage.TabIndex = 2;
            this._lblSinkage.Text = "Displacements";
            this._lblSinkage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _radSpecifySinkage
            // 
            this._radSpecifySinkage.AutoSize = true;
            this._radSpecifySinkage.Location = new System.Drawing.Point(5, 40);
            this._radSpecifySinkage.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._radSpecifySinkage.Name = "_radSpecifySinkage";
            this._radSpecifySinkage.Size = new System.Drawing.Size(102, 17);
            this._radSpecifySinkage.TabIndex = 1;
            this._radSpecifySinkage.TabStop = true;
            this._radSpecifySinkage.Text = "Specify Sinkage";
            this._radSpecifySinkage.UseVisualStyleBackColor = true;
            // 
            // _radSpecifyDisplacement
            // 
            this._radSpecifyDisplacement.AutoSize = true;
            this._radSpecifyDisplacement.Location = new System.Drawing.Point(5, 18);
            this._radSpecifyDisplacement.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._radSpecifyDisplacement.Name = "_radSpecifyDisplacement";
            this._radSpecifyDisplacement.Size = new System.Drawing.Size(127, 17);
            this._radSpecifyDisplacement.TabIndex = 0;
            this._radSpecifyDisplacement.TabStop = true;
            this._radSpecifyDisplacement.Text = "Specify Displacement";
            this._radSpecifyDisplacement.UseVisualStyleBackColor = true;
            this._radSpecifyDisplacement.CheckedChanged += new System.EventHandler(this._chkWriteCSV_CheckedChanged);
            // 
            // _radSpecifyTrim
            // 
            this._radSpecifyTrim.AutoSize = true;
            this._radSpecifyTrim.Location = new System.Drawing.Point(5, 21);
            this._radSpecifyTrim.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._radSpecifyTrim.Name = "_radSpecifyTrim";
            this._radSpecifyTrim.Size = new System.Drawing.Size(250, 17);
            this._radSpecifyTrim.TabIndex = 0;
            this._radSpecifyTrim.TabStop = true;
            this._radSpecifyTrim.Text = "Specify Trim (trim constant for all displacements)";
            this._radSpecifyTrim.UseVisualStyleBackColor = true;
            this._radSpecifyTrim.CheckedChanged += new System.EventHandler(this._chkWriteCSV_CheckedChanged);
            // 
            // _txtTrimParam
            // 
            this._txtTrimParam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtTrimParam.Location = new System.Drawing.Point(99, 68);
            this._txtTrimParam.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtTrimParam.Name = "_txtTrimParam";
            this._txtTrimParam.Size = new System.Drawing.Size(100, 20);
            this._txtTrimParam.TabIndex = 1;
            // 
            // _radSpecifyLCG
            // 
            this._radSpecifyLCG.AutoSize = true;
            this._radSpecifyLCG.Location = new System.Drawing.Point(5, 42);
            this._radSpecifyLCG.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._radSpecifyLCG.Name = "_radSpecifyLCG";
            this._radSpecifyLCG.Size = new System.Drawing.Size(240, 17);
            this._radSpecifyLCG.TabIndex = 2;
            this._radSpecifyLCG.TabStop = true;
            this._radSpecifyLCG.Text = "Specify LCG (trim changes with displacement)";
            this._radSpecifyLCG.UseVisualStyleBackColor = true;
            // 
            // _radSpecifyHeel
            // 
            this._radSpecifyHeel.AutoSize = true;
            this._radSpecifyHeel.Location = new System.Drawing.Point(4, 21);
            this._radSpecifyHeel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._radSpecifyHeel.Name = "_radSpecifyHeel";
            this._radSpecifyHeel.Size = new System.Drawing.Size(256, 17);
            this._radSpecifyHeel.TabIndex = 4;
            this._radSpecifyHeel.TabStop = true;
            this._radSpecifyHeel.Text = "Specify Heel (heel constant for all displacements)";
            this._radSpecifyHeel.UseVisualStyleBackColor = true;
            this._radSpecifyHeel.CheckedChanged += new System.EventHandler(this._chkWriteCSV_CheckedChanged);
            // 
            // _txtHeelParam
            // 
            this._txtHeelParam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtHeelParam.Location = new System.Drawing.Point(99, 64);
            this._txtHeelParam.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtHeelParam.Name = "_txtHeelParam";
            this._txtHeelParam.Size = new System.Drawing.Size(100, 20);
            this._txtHeelParam.TabIndex = 5;
            // 
            // _radSpecifyTCG
            // 
            this._radSpecifyTCG.AutoSize = true;
            this._radSpecifyTCG.Location = new System.Drawing.Point(4, 43);
            this._radSpecifyTCG.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._radSpecifyTCG.Name = "_radSpecifyTCG";
            this._radSpecifyTCG.Size = new System.Drawing.Size(245, 17);
            this._radSpecifyTCG.TabIndex = 6;
            this._radSpecifyTCG.TabStop = true;
            this._radSpecifyTCG.Text = "Specify TCG (heel changes with displacement)";
            this._radSpecifyTCG.UseVisualStyleBackColor = true;
            // 
            // _txtVCG
            // 
            this._txtVCG.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtVCG.Location = new System.Drawing.Point(139, 313);
            this._txtVCG.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtVCG.Name = "_txtVCG";
            this._txtVCG.Size = new System.Drawing.Size(100, 20);
            this._txtVCG.TabIndex = 8;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 316);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(102, 13);
            this.label7.TabIndex = 9;
            this.label7.Text = "VCG (or pole height)";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(9, 341);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(121, 13);
            this.label8.TabIndex = 11;
            this.label8.Text = "Heel Angles for Rollover";
            // 
            // _txtHeelAngles
            // 
            this._txtHeelAngles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtHeelAngles.Location = new System.Drawing.Point(139, 337);
            this._txtHeelAngles.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtHeelAngles.Name = "_txtHeelAngles";
            this._txtHeelAngles.Size = new System.Drawing.Size(186, 20);
            this._txtHeelAngles.TabIndex = 12;
            // 
            // _chkMirrorGeometry
            // 
            this._chkMirrorGeometry.AutoSize = true;
            this._chkMirrorGeometry.Location = new System.Drawing.Point(9, 373);
            this._chkMirrorGeometry.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._chkMirrorGeometry.Name = "_chkMirrorGeometry";
            this._chkMirrorGeometry.Size = new System.Drawing.Size(191, 17);
            this._chkMirrorGeometry.TabIndex = 13;
            this._chkMirrorGeometry.Text = "Mirror Geometry About Centerplane";
            this._chkMirrorGeometry.UseVisualStyleBackColor = true;
            // 
            // _chkOverrideHeight
            // 
            this._chkOverrideHeight.AutoSize = true;
            this._chkOverrideHeight.Location = new System.Drawing.Point(9, 396);
            this._chkOverrideHeight.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._chkOverrideHeight.Name = "_chkOverrideHeight";
            this._chkOverrideHeight.Size = new System.Drawing.Size(157, 17);
            this._chkOverrideHeight.TabIndex = 14;
            this._chkOverrideHeight.Text = "Override Initial Plane Height";
            this._chkOverrideHeight.UseVisualStyleBackColor = true;
            this._chkOverrideHeight.CheckedChanged += new System.EventHandler(this._chkWriteCSV_CheckedChanged);
            // 
            // _txtInitialHeight
            // 
            this._txtInitialHeight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtInitialHeight.Enabled = false;
            this._txtInitialHeight.Location = new System.Drawing.Point(175, 394);
            this._txtInitialHeight.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtInitialHeight.Name = "_txtInitialHeight";
            this._txtInitialHeight.Size = new System.Drawing.Size(100, 20);
            this._txtInitialHeight.TabIndex = 15;
            // 
            // _lblPlaneHeightUnits
            // 
            this._lblPlaneHeightUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._lblPlaneHeightUnits.AutoSize = true;
            this._lblPlaneHeightUnits.Enabled = false;
            this._lblPlaneHeightUnits.Location = new System.Drawing.Point(279, 397);
            this._lblPlaneHeightUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblPlaneHeightUnits.Name = "_lblPlaneHeightUnits";
            this._lblPlaneHeightUnits.Size = new System.Drawing.Size(29, 13);
            this._lblPlaneHeightUnits.TabIndex = 16;
            this._lblPlaneHeightUnits.Text = "units";
            // 
            // _lblTrimUnits
            // 
            this._lblTrimUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._lblTrimUnits.AutoSize = true;
            this._lblTrimUnits.Location = new System.Drawing.Point(203, 71);
            this._lblTrimUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblTrimUnits.Name = "_lblTrimUnits";
            this._lblTrimUnits.Size = new System.Drawing.Size(29, 13);
            this._lblTrimUnits.TabIndex = 17;
            this._lblTrimUnits.Text = "units";
            // 
            // _lblHeelUnits
            // 
            this._lblHeelUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._lblHeelUnits.AutoSize = true;
            this._lblHeelUnits.Location = new System.Drawing.Point(203, 67);
            this._lblHeelUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblHeelUnits.Name = "_lblHeelUnits";
            this._lblHeelUnits.Size = new System.Drawing.Size(29, 13);
            this._lblHeelUnits.TabIndex = 18;
            this._lblHeelUnits.Text = "units";
            // 
            // _chkWriteCSV
            // 
            this._chkWriteCSV.AutoSize = true;
            this._chkWriteCSV.Location = new System.Drawing.Point(9, 420);
            this._chkWriteCSV.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._chkWriteCSV.Name = "_chkWriteCSV";
            this._chkWriteCSV.Size = new System.Drawing.Size(168, 17);
            this._chkWriteCSV.TabIndex = 19;
            this._chkWriteCSV.Text = "Also Write Output To CSV File";
            this._chkWriteCSV.UseVisualStyleBackColor = true;
            this._chkWriteCSV.CheckedChanged += new System.EventHandler(this._chkWriteCSV_CheckedChanged);
            // 
            // _txtWriteCSV
            // 
            this._txtWriteCSV.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtWriteCSV.Enabled = false;
            this._txtWriteCSV.Location = new System.Drawing.Point(175, 418);
            this._txtWriteCSV.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtWriteCSV.Name = "_txtWriteCSV";
            this._txtWriteCSV.Size = new System.Drawing.Size(226, 20);
            this._txtWriteCSV.TabIndex = 20;
            // 
            // _btnWriteCSV
            // 
            this._btnWriteCSV.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnWriteCSV.Enabled = false;
            this._btnWriteCSV.Location = new System.Drawing.Point(404, 418);
            this._btnWriteCSV.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._btnWriteCSV.Name = "_btnWriteCSV";
            this._btnWriteCSV.Size = new System.Drawing.Size(33, 19);
            this._btnWriteCSV.TabIndex = 21;
            this._btnWriteCSV.Text = "...";
            this._btnWriteCSV.UseVisualStyleBackColor = true;
            this._btnWriteCSV.Click += new System.EventHandler(this._btnWriteCSV_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this._lblTrim);
            this.groupBox3.Controls.Add(this._radSpecifyLCG);
            this.groupBox3.Controls.Add(this._radSpecifyTrim);
            this.groupBox3.Controls.Add(this._txtTrimParam);
            this.groupBox3.Controls.Add(this._lblTrimUnits);
            this.groupBox3.Location = new System.Drawing.Point(9, 116);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox3.Size = new System.Drawing.Size(361, 92);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Trim Options";
            // 
            // _lblTrim
            // 
            this._lblTrim.AutoSize = true;
            this._lblTrim.Location = new System.Drawing.Point(67, 72);
            this._lblTrim.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblTrim.Name = "_lblTrim";
            this._lblTrim.Size = new System.Drawing.Size(27, 13);
            this._lblTrim.TabIndex = 18;
            this._lblTrim.Text = "Trim";
            this._lblTrim.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this._lblHeel);
            this.groupBox4.Controls.Add(this._radSpecifyHeel);
            this.groupBox4.Controls.Add(this._txtHeelParam);
            this.groupBox4.Controls.Add(this._radSpecifyTCG);
            this.groupBox4.Controls.Add(this._lblHeelUnits);
            this.groupBox4.Location = new System.Drawing.Point(9, 213);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox4.Size = new System.Drawing.Size(361, 90);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Heel Options";
            // 
            // _lblHeel
            // 
            this._lblHeel.AutoSize = true;
            this._lblHeel.Location = new System.Drawing.Point(66, 68);
            this._lblHeel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblHeel.Name = "_lblHeel";
            this._lblHeel.Size = new System.Drawing.Size(29, 13);
            this._lblHeel.TabIndex = 19;
            this._lblHeel.Text = "Heel";
            this._lblHeel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _btnOk
            // 
            this._btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOk.Location = new System.Drawing.Point(374, 10);
            this._btnOk.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._btnOk.Name = "_btnOk";
            this._btnOk.Size = new System.Drawing.Size(67, 21);
            this._btnOk.TabIndex = 4;
            this._btnOk.Text = "OK";
            this._btnOk.UseVisualStyleBackColor = true;
            this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // button3
            // 
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button3.Location = new System.Drawing.Point(374, 33);
            this.button3.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(65, 21);
            this.button3.TabIndex = 5;
            this.button3.Text = "Cancel";
            this.button3.UseVisualStyleBackColor = true;
            // 
            // _lblVCGUnits
            // 
            this._lblVCGUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._lblVCGUnits.AutoSize = true;
            this._lblVCGUnits.Location = new System.Drawing.Point(243, 316);
            this._lblVCGUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblVCGUnits.Name = "_lblVCGUnits";
            this._lblVCGUnits.Size = new System.Drawing.Size(29, 13);
            this._lblVCGUnits.TabIndex = 22;
            this._lblVCGUnits.Text = "units";
            // 
            // label13
            // 
            this.label13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(328, 339);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(112, 13);
            this.label13.TabIndex = 23;
            this.label13.Text = "e.g. 0,5,...,30,40,...,90";
            // 
            // errorProvider_0
            // 
            this.errorProvider_0.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider_0.ContainerControl = this;
            // 
            // CrossCurvesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 451);
            this.Controls.Add(this.label13);
            this.Controls.Add(this._lblVCGUnits);
            this.Controls.Add(this._btnWriteCSV);
            this.Controls.Add(this.button3);
            this.Controls.Add(this._txtWriteCSV);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._chkWriteCSV);
            this.Controls.Add(this._lblPlaneHeightUnits);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this._txtInitialHeight);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this._chkOverrideHeight);
            this.Controls.Add(this._chkMirrorGeometry);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._txtHeelAngles);
            this.Controls.Add(this._txtVCG);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MinimumSize = new System.Drawing.Size(450, 480);
            this.Name = "CrossCurvesForm";
            this.Text = "Cross Curves Of Stability";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider_0)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
