using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatia.Forms
{
    public partial class MoveObjectUserControl : UserControl
    {

        void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._radioButtonRelative = new System.Windows.Forms.RadioButton();
            this._radioButtonAbsolute = new System.Windows.Forms.RadioButton();
            this._numericUpDownHandleX = new Pritatia.Controls.NumericUpDownNoMouseWheel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._rbPolarZX = new System.Windows.Forms.RadioButton();
            this._rbPolarYZ = new System.Windows.Forms.RadioButton();
            this._rbPolarXY = new System.Windows.Forms.RadioButton();
            this._lbAngle = new System.Windows.Forms.Label();
            this._numericUpDownHandleRadius = new Pritatia.Controls.NumericUpDownNoMouseWheel();
            this._numericUpDownHandleAngle = new Pritatia.Controls.NumericUpDownNoMouseWheel();
            this._lbRadius = new System.Windows.Forms.Label();
            this.CartesianGroup = new System.Windows.Forms.GroupBox();
            this._numericUpDownHandleZ = new Pritatia.Controls.NumericUpDownNoMouseWheel();
            this._numericUpDownHandleY = new Pritatia.Controls.NumericUpDownNoMouseWheel();
            this._lbZ = new System.Windows.Forms.Label();
            this._lbY = new System.Windows.Forms.Label();
            this._lbX = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._radioButtonPolar = new System.Windows.Forms.RadioButton();
            this._radioButtonCartesian = new System.Windows.Forms.RadioButton();
            this._buttonHandleSelect = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._txtNudgeAngle = new System.Windows.Forms.TextBox();
            this._txtNudgeLen = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this._radioButtonFloat = new System.Windows.Forms.RadioButton();
            this._radioButtonFreeze = new System.Windows.Forms.RadioButton();
            this._buttonAnchor = new System.Windows.Forms.Button();
            this._lbAnchorZ = new System.Windows.Forms.Label();
            this._numericUpDownAnchorZ = new Pritatia.Controls.NumericUpDownNoMouseWheel();
            this._lbAnchorY = new System.Windows.Forms.Label();
            this._numericUpDownAnchorY = new Pritatia.Controls.NumericUpDownNoMouseWheel();
            this._lbAnchorX = new System.Windows.Forms.Label();
            this._numericUpDownAnchorX = new Pritatia.Controls.NumericUpDownNoMouseWheel();
            this._errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownHandleX)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownHandleRadius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownHandleAngle)).BeginInit();
            this.CartesianGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownHandleZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownHandleY)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownAnchorZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownAnchorY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownAnchorX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _radioButtonRelative
            // 
            this._radioButtonRelative.AutoSize = true;
            this._radioButtonRelative.Location = new System.Drawing.Point(72, 17);
            this._radioButtonRelative.Margin = new System.Windows.Forms.Padding(2);
            this._radioButtonRelative.Name = "_radioButtonRelative";
            this._radioButtonRelative.Size = new System.Drawing.Size(64, 17);
            this._radioButtonRelative.TabIndex = 1;
            this._radioButtonRelative.Text = "Relative";
            this._radioButtonRelative.UseVisualStyleBackColor = true;
            // 
            // _radioButtonAbsolute
            // 
            this._radioButtonAbsolute.AutoSize = true;
            this._radioButtonAbsolute.Checked = true;
            this._radioButtonAbsolute.Location = new System.Drawing.Point(4, 17);
            this._radioButtonAbsolute.Margin = new System.Windows.Forms.Padding(2);
            this._radioButtonAbsolute.Name = "_radioButtonAbsolute";
            this._radioButtonAbsolute.Size = new System.Drawing.Size(66, 17);
            this._radioButtonAbsolute.TabIndex = 0;
            this._radioButtonAbsolute.TabStop = true;
            this._radioButtonAbsolute.Text = "Absolute";
            this._radioButtonAbsolute.UseVisualStyleBackColor = true;
            this._radioButtonAbsolute.CheckedChanged += new System.EventHandler(this._radioButtonAbsolute_CheckedChanged);
            // 
            // _numericUpDownHandleX
            // 
            this._numericUpDownHandleX.Location = new System.Drawing.Point(52, 18);
            this._numericUpDownHandleX.Margin = new System.Windows.Forms.Padding(2);
            this._numericUpDownHandleX.Name = "_numericUpDownHandleX";
            this._numericUpDownHandleX.Size = new System.Drawing.Size(70, 20);
            this._numericUpDownHandleX.TabIndex = 1;
            this._numericUpDownHandleX.ValueChanged += new System.EventHandler(this._numericUpDownHandleY_ValueChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this._rbPolarZX);
            this.groupBox3.Controls.Add(this._rbPolarYZ);
            this.groupBox3.Controls.Add(this._rbPolarXY);
            this.groupBox3.Controls.Add(this._lbAngle);
            this.groupBox3.Controls.Add(this._numericUpDownHandleRadius);
            this.groupBox3.Controls.Add(this._numericUpDownHandleAngle);
            this.groupBox3.Controls.Add(this._lbRadius);
            this.groupBox3.Location = new System.Drawing.Point(6, 152);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox3.Size = new System.Drawing.Size(128, 115);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Polar Coordinates";
            // 
            // _rbPolarZX
            // 
            this._rbPolarZX.AutoSize = true;
            this._rbPolarZX.Location = new System.Drawing.Point(7, 46);
            this._rbPolarZX.Margin = new System.Windows.Forms.Padding(2);
            this._rbPolarZX.Name = "_rbPolarZX";
            this._rbPolarZX.Size = new System.Drawing.Size(69, 17);
            this._rbPolarZX.TabIndex = 2;
            this._rbPolarZX.Text = "ZX Plane";
            this._rbPolarZX.UseVisualStyleBackColor = true;
            this._rbPolarZX.CheckedChanged += new System.EventHandler(this._rbPolarXY_CheckedChanged);
            // 
            // _rbPolarYZ
            // 
            this._rbPolarYZ.AutoSize = true;
            this._rbPolarYZ.Checked = true;
            this._rbPolarYZ.Location = new System.Drawing.Point(7, 32);
            this._rbPolarYZ.Margin = new System.Windows.Forms.Padding(2);
            this._rbPolarYZ.Name = "_rbPolarYZ";
            this._rbPolarYZ.Size = new System.Drawing.Size(69, 17);
            this._rbPolarYZ.TabIndex = 1;
            this._rbPolarYZ.TabStop = true;
            this._rbPolarYZ.Text = "YZ Plane";
            this._rbPolarYZ.UseVisualStyleBackColor = true;
            this._rbPolarYZ.CheckedChanged += new System.EventHandler(this._rbPolarXY_CheckedChanged);
            // 
            // _rbPolarXY
            // 
            this._rbPolarXY.AutoSize = true;
            this._rbPolarXY.Location = new System.Drawing.Point(7, 17);
            this._rbPolarXY.Margin = new System.Windows.Forms.Padding(2);
            this._rbPolarXY.Name = "_rbPolarXY";
            this._rbPolarXY.Size = new System.Drawing.Size(69, 17);
            this._rbPolarXY.TabIndex = 0;
            this._rbPolarXY.Text = "XY Plane";
            this._rbPolarXY.UseVisualStyleBackColor = true;
            this._rbPolarXY.CheckedChanged += new System.EventHandler(this._rbPolarXY_CheckedChanged);
            // 
            // _lbAngle
            // 
            this._lbAngle.AutoSize = true;
            this._lbAngle.Location = new System.Drawing.Point(5, 93);
            this._lbAngle.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lbAngle.Name = "_lbAngle";
            this._lbAngle.Size = new System.Drawing.Size(34, 13);
            this._lbAngle.TabIndex = 5;
            this._lbAngle.Text = "Angle";
            // 
            // _numericUpDownHandleRadius
            // 
            this._numericUpDownHandleRadius.Location = new System.Drawing.Point(52, 68);
            this._numericUpDownHandleRadius.Margin = new System.Windows.Forms.Padding(2);
            this._numericUpDownHandleRadius.Name = "_numericUpDownHandleRadius";
            this._numericUpDownHandleRadius.Size = new System.Drawing.Size(70, 20);
            this._numericUpDownHandleRadius.TabIndex = 4;
            this._numericUpDownHandleRadius.ValueChanged += new System.EventHandler(this._numericUpDownHandleAngle_ValueChanged);
            // 
            // _numericUpDownHandleAngle
            // 
            this._numericUpDownHandleAngle.Location = new System.Drawing.Point(52, 89);
            this._numericUpDownHandleAngle.Margin = new System.Windows.Forms.Padding(2);
            this._numericUpDownHandleAngle.Name = "_numericUpDownHandleAngle";
            this._numericUpDownHandleAngle.Size = new System.Drawing.Size(70, 20);
            this._numericUpDownHandleAngle.TabIndex = 6;
            this._numericUpDownHandleAngle.ValueChanged += new System.EventHandler(this._numericUpDownHandleAngle_ValueChanged);
            // 
            // _lbRadius
            // 
            this._lbRadius.AutoSize = true;
            this._lbRadius.Location = new System.Drawing.Point(5, 70);
            this._lbRadius.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lbRadius.Name = "_lbRadius";
            this._lbRadius.Size = new System.Drawing.Size(40, 13);
            this._lbRadius.TabIndex = 3;
            this._lbRadius.Text = "Radius";
            // 
            // CartesianGroup
            // 
            this.CartesianGroup.Controls.Add(this._numericUpDownHandleZ);
            this.CartesianGroup.Controls.Add(this._numericUpDownHandleY);
            this.CartesianGroup.Controls.Add(this._numericUpDownHandleX);
            this.CartesianGroup.Controls.Add(this._lbZ);
            this.CartesianGroup.Controls.Add(this._lbY);
            this.CartesianGroup.Controls.Add(this._lbX);
            this.CartesianGroup.Location = new System.Drawing.Point(6, 62);
            this.CartesianGroup.Margin = new System.Windows.Forms.Padding(2);
            this.CartesianGroup.Name = "CartesianGroup";
            this.CartesianGroup.Padding = new System.Windows.Forms.Padding(2);
            this.CartesianGroup.Size = new System.Drawing.Size(128, 85);
            this.CartesianGroup.TabIndex = 3;
            this.CartesianGroup.TabStop = false;
            this.CartesianGroup.Text = "Cartesian Coordinates";
            // 
            // _numericUpDownHandleZ
            // 
            this._numericUpDownHandleZ.Location = new System.Drawing.Point(52, 63);
            this._numericUpDownHandleZ.Margin = new System.Windows.Forms.Padding(2);
            this._numericUpDownHandleZ.Name = "_numericUpDownHandleZ";
            this._numericUpDownHandleZ.Size = new System.Drawing.Size(70, 20);
            this._numericUpDownHandleZ.TabIndex = 5;
            this._numericUpDownHandleZ.ValueChanged += new System.EventHandler(this._numericUpDownHandleY_ValueChanged);
            // 
            // _numericUpDownHandleY
            // 
            this._numericUpDownHandleY.Location = new System.Drawing.Point(52, 41);
            this._numericUpDownHandleY.Margin = new System.Windows.Forms.Padding(2);
            this._numericUpDownHandleY.Name = "_numericUpDownHandleY";
            this._numericUpDownHandleY.Size = new System.Drawing.Size(70, 20);
            this._numericUpDownHandleY.TabIndex = 3;
            this._numericUpDownHandleY.ValueChanged += new System.EventHandler(this._numericUpDownHandleY_ValueChanged);
            // 
            // _lbZ
            // 
            this._lbZ.AutoSize = true;
            this._lbZ.Location = new System.Drawing.Point(5, 63);
            this._lbZ.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lbZ.Name = "_lbZ";
            this._lbZ.Size = new System.Drawing.Size(14, 13);
            this._lbZ.TabIndex = 4;
            this._lbZ.Text = "Z";
            // 
            // _lbY
            // 
            this._lbY.AutoSize = true;
            this._lbY.Location = new System.Drawing.Point(5, 41);
            this._lbY.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lbY.Name = "_lbY";
            this._lbY.Size = new System.Drawing.Size(14, 13);
            this._lbY.TabIndex = 2;
            this._lbY.Text = "Y";
            // 
            // _lbX
            // 
            this._lbX.AutoSize = true;
            this._lbX.Location = new System.Drawing.Point(5, 18);
            this._lbX.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lbX.Name = "_lbX";
            this._lbX.Size = new System.Drawing.Size(14, 13);
            this._lbX.TabIndex = 0;
            this._lbX.Text = "X";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._radioButtonPolar);
            this.groupBox2.Controls.Add(this._radioButtonCartesian);
            this.groupBox2.Controls.Add(this._buttonHandleSelect);
            this.groupBox2.Controls.Add(this.groupBox3);
            this.groupBox2.Controls.Add(this.CartesianGroup);
            this.groupBox2.Location = new System.Drawing.Point(4, 105);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox2.Size = new System.Drawing.Size(140, 273);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Handle";
            // 
            // _radioButtonPolar
            // 
            this._radioButtonPolar.AutoSize = true;
            this._radioButtonPolar.Location = new System.Drawing.Point(8, DYN_HANDLE_LEN);
            this._radioButtonPolar.Margin = new System.Windows.Forms.Padding(2);
            this._radioButtonPolar.Name = "_radioButtonPolar";
            this._radioButtonPolar.Size = new System.Drawing.Size(49, 17);
            this._radioButtonPolar.TabIndex = 1;
            this._radioButtonPolar.Text = "Polar";
            this._radioButtonPolar.UseVisualStyleBackColor = true;
            // 
            // _radioButtonCartesian
            // 
            this._radioButtonCartesian.AutoSize = true;
            this._radioButtonCartesian.Checked = true;
            this._radioButtonCartesian.Location = new System.Drawing.Point(8, 18);
            this._radioButtonCartesian.Margin = new System.Windows.Forms.Padding(2);
            this._radioButtonCartesian.Name = "_radioButtonCartesian";
            this._radioButtonCartesian.Size = new System.Drawing.Size(69, 17);
            this._radioButtonCartesian.TabIndex = 0;
            this._radioButtonCartesian.TabStop = true;
            this._radioButtonCartesian.Text = "Cartesian";
            this._radioButtonCartesian.UseVisualStyleBackColor = true;
            this._radioButtonCartesian.CheckedChanged += new System.EventHandler(this._radioButtonCartesian_CheckedChanged);
            // 
            // _buttonHandleSelect
            // 
            this._buttonHandleSelect.Location = new System.Drawing.Point(82, 16);
            this._buttonHandleSelect.Margin = new System.Windows.Forms.Padding(2);
            this._buttonHandleSelect.Name = "_buttonHandleSelect";
            this._buttonHandleSelect.Size = new System.Drawing.Size(52, 19);
            this._buttonHandleSelect.TabIndex = 2;
            this._buttonHandleSelect.Text = "Set";
            this._buttonHandleSelect.UseVisualStyleBackColor = true;
            this._buttonHandleSelect.Click += new System.EventHandler(this._buttonHandleSelect_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this._radioButtonAbsolute);
            this.groupBox4.Controls.Add(this._radioButtonRelative);
            this.groupBox4.Controls.Add(this.groupBox1);
            this.groupBox4.Location = new System.Drawing.Point(4, 3);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox4.Size = new System.Drawing.Size(140, 102);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Settings";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._txtNudgeAngle);
            this.groupBox1.Controls.Add(this._txtNudgeLen);
            this.groupBox1.Location = new System.Drawing.Point(6, 38);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(128, 60);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Nudge Step";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 15);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Distance";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 36);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Angle (Deg)";
            // 
            // _txtNudgeAngle
            // 
            this._txtNudgeAngle.Location = new System.Drawing.Point(69, 36);
            this._txtNudgeAngle.Margin = new System.Windows.Forms.Padding(2);
            this._txtNudgeAngle.Name = "_txtNudgeAngle";
            this._txtNudgeAngle.Size = new System.Drawing.Size(57, 20);
            this._txtNudgeAngle.TabIndex = 3;
            this._txtNudgeAngle.TabStop = false;
            this._txtNudgeAngle.TextChanged += new System.EventHandler(this._txtNudgeAngle_TextChanged);
            // 
            // _txtNudgeLen
            // 
            this._txtNudgeLen.Location = new System.Drawing.Point(69, 12);
            this._txtNudgeLen.Margin = new System.Windows.Forms.Padding(2);
            this._txtNudgeLen.Name = "_txtNudgeLen";
            this._txtNudgeLen.Size = new System.Drawing.Size(57, 20);
            this._txtNudgeLen.TabIndex = 1;
            this._txtNudgeLen.TabStop = false;
            this._txtNudgeLen.TextChanged += new System.EventHandler(this._txtNudgeLen_TextChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this._radioButtonFloat);
            this.groupBox5.Controls.Add(this._radioButtonFreeze);
            this.groupBox5.Controls.Add(this._buttonAnchor);
            this.groupBox5.Controls.Add(this._lbAnchorZ);
            this.groupBox5.Controls.Add(this._numericUpDownAnchorZ);
            this.groupBox5.Controls.Add(this._lbAnchorY);
            this.groupBox5.Controls.Add(this._numericUpDownAnchorY);
            this.groupBox5.Controls.Add(this._lbAnchorX);
            this.groupBox5.Controls.Add(this._numericUpDownAnchorX);
            this.groupBox5.Location = new System.Drawing.Point(4, 383);
            this.groupBox5.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox5.Size = new System.Drawing.Size(140, 124);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Local Origin";
            // 
            // _radioButtonFloat
            // 
            this._radioButtonFloat.AutoSize = true;
            this._radioButtonFloat.Checked = true;
            this._radioButtonFloat.Location = new System.Drawing.Point(7, 102);
            this._radioButtonFloat.Margin = new System.Windows.Forms.Padding(2);
            this._radioButtonFloat.Name = "_radioButtonFloat";
            this._radioButtonFloat.Size = new System.Drawing.Size(48, 17);
            this._radioButtonFloat.TabIndex = 7;
            this._radioButtonFloat.TabStop = true;
            this._radioButtonFloat.Text = "Float";
            this._radioButtonFloat.UseVisualStyleBackColor = true;
            this._radioButtonFloat.CheckedChanged += new System.EventHandler(this._radioButtonFloat_CheckedChanged);
            // 
            // _radioButtonFreeze
            // 
            this._radioButtonFreeze.AutoSize = true;
            this._radioButtonFreeze.Location = new System.Drawing.Point(7, 84);
            this._radioButtonFreeze.Margin = new System.Windows.Forms.Padding(2);
            this._radioButtonFreeze.Name = "_radioButtonFreeze";
            this._radioButtonFreeze.Size = new System.Drawing.Size(69, 17);
            this._radioButtonFreeze.TabIndex = 6;
            this._radioButtonFreeze.Text = "Specified";
            this._radioButtonFreeze.UseVisualStyleBackColor = true;
            // 
            // _buttonAnchor
            // 
            this._buttonAnchor.Location = new System.Drawing.Point(76, 84);
            this._buttonAnchor.Margin = new System.Windows.Forms.Padding(2);
            this._buttonAnchor.Name = "_buttonAnchor";
            this._buttonAnchor.Size = new System.Drawing.Size(52, 19);
            this._buttonAnchor.TabIndex = 8;
            this._buttonAnchor.Text = "Place...";
            this._buttonAnchor.UseVisualStyleBackColor = true;
            this._buttonAnchor.Click += new System.EventHandler(this._buttonAnchor_Click);
            // 
            // _lbAnchorZ
            // 
            this._lbAnchorZ.AutoSize = true;
            this._lbAnchorZ.Location = new System.Drawing.Point(5, 63);
            this._lbAnchorZ.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lbAnchorZ.Name = "_lbAnchorZ";
            this._lbAnchorZ.Size = new System.Drawing.Size(14, 13);
            this._lbAnchorZ.TabIndex = 4;
            this._lbAnchorZ.Text = "Z";
            // 
            // _numericUpDownAnchorZ
            // 
            this._numericUpDownAnchorZ.Location = new System.Drawing.Point(58, 61);
            this._numericUpDownAnchorZ.Margin = new System.Windows.Forms.Padding(2);
            this._numericUpDownAnchorZ.Name = "_numericUpDownAnchorZ";
            this._numericUpDownAnchorZ.Size = new System.Drawing.Size(70, 20);
            this._numericUpDownAnchorZ.TabIndex = 5;
            this._numericUpDownAnchorZ.ValueChanged += new System.EventHandler(this._numericUpDownAnchorX_ValueChanged);
            // 
            // _lbAnchorY
            // 
            this._lbAnchorY.AutoSize = true;
            this._lbAnchorY.Location = new System.Drawing.Point(5, 41);
            this._lbAnchorY.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lbAnchorY.Name = "_lbAnchorY";
            this._lbAnchorY.Size = new System.Drawing.Size(14, 13);
            this._lbAnchorY.TabIndex = 2;
            this._lbAnchorY.Text = "Y";
            // 
            // _numericUpDownAnchorY
            // 
            this._numericUpDownAnchorY.Location = new System.Drawing.Point(58, 39);
            this._numericUpDownAnchorY.Margin = new System.Windows.Forms.Padding(2);
            this._numericUpDownAnchorY.Name = "_numericUpDownAnchorY";
            this._numericUpDownAnchorY.Size = new System.Drawing.Size(70, 20);
            this._numericUpDownAnchorY.TabIndex = 3;
            this._numericUpDownAnchorY.ValueChanged += new System.EventHandler(this._numericUpDownAnchorX_ValueChanged);
            // 
            // _lbAnchorX
            // 
            this._lbAnchorX.AutoSize = true;
            this._lbAnchorX.Location = new System.Drawing.Point(5, 19);
            this._lbAnchorX.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lbAnchorX.Name = "_lbAnchorX";
            this._lbAnchorX.Size = new System.Drawing.Size(14, 13);
            this._lbAnchorX.TabIndex = 0;
            this._lbAnchorX.Text = "X";
            // 
            // _numericUpDownAnchorX
            // 
            this._numericUpDownAnchorX.Location = new System.Drawing.Point(58, 17);
            this._numericUpDownAnchorX.Margin = new System.Windows.Forms.Padding(2);
            this._numericUpDownAnchorX.Name = "_numericUpDownAnchorX";
            this._numericUpDownAnchorX.Size = new System.Drawing.Size(70, 20);
            this._numericUpDownAnchorX.TabIndex = 1;
            this._numericUpDownAnchorX.ValueChanged += new System.EventHandler(this._numericUpDownAnchorX_ValueChanged);
            // 
            // _errorProvider1
            // 
            this._errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider1.ContainerControl = this;
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // MoveObjectUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this._errorProvider1.SetIconAlignment(this, System.Windows.Forms.ErrorIconAlignment.TopRight);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximumSize = new System.Drawing.Size(148, 512);
            this.MinimumSize = new System.Drawing.Size(148, 512);
            this.Name = "MoveObjectUserControl";
            this.Size = new System.Drawing.Size(148, 512);
            this.VisibleChanged += new System.EventHandler(this.MoveObjectUserControl_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownHandleX)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownHandleRadius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownHandleAngle)).EndInit();
            this.CartesianGroup.ResumeLayout(false);
            this.CartesianGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownHandleZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownHandleY)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownAnchorZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownAnchorY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownAnchorX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        class HandleGetPoint : RMA.Rhino.MRhinoGetPoint
        {
			RMA.OpenNURBS.OnColor _xAxisColor = RMA.OpenNURBS.OnColor.FromColor(Color.Red), _yAxisColor = RMA.OpenNURBS.OnColor.FromColor(Color.Green), _zAxisColor = RMA.OpenNURBS.OnColor.FromColor(Color.SkyBlue);
			public HandleGetPoint()
			{
			}

            public override void DynamicDraw(IntPtr hdc, RMA.Rhino.MRhinoViewport viewport, RMA.OpenNURBS.IOn3dPoint point)
			{
				RMA.Rhino.MRhinoDisplayPipeline pipeline = viewport.DisplayPipeline();
				// Axis length is fixed in screen pixels and converted to world units on every
				// draw, so the handle looks the same size at any zoom.
				double length = DisplayUtilities.PixelsToWorld(pipeline, MoveObjectUserControl.DYN_HANDLE_LEN);
				// The dot and the X axis share one colour, so the point and the X direction read
				// as one.
				pipeline.DrawDot(point, "", (uint)(this._xAxisColor));
				pipeline.DrawLine(point, new RMA.OpenNURBS.On3dPoint(point.x + length, point.y, point.z), (uint)(this._xAxisColor), 2);
				pipeline.DrawLine(point, new RMA.OpenNURBS.On3dPoint(point.x, point.y + length, point.z), (uint)(this._yAxisColor), 2);
				pipeline.DrawLine(point, new RMA.OpenNURBS.On3dPoint(point.x, point.y, point.z + length), (uint)(this._zAxisColor), 2);
			}

			public override void OnMouseDown(RMA.Rhino.MRhinoViewport viewport, uint nFlags, RMA.OpenNURBS.IOn3dPoint point, Point view_wnd_point)
			{
				RMA.Rhino.MRhinoGetObject getObject = new RMA.Rhino.MRhinoGetObject();
				getObject.SetCommandPrompt("Select a handle point");
				getObject.SetGeometryFilter(RMA.Rhino.IRhinoGetObject.GEOMETRY_TYPE_FILTER.grip_object);
				getObject.EnablePostSelect(true);
				getObject.EnableOneByOnePostSelect(true);
				getObject.EnableReferenceObjectSelect(false);
				// Exactly one grip object is asked for; post-select is enabled so the pick can
				// happen after the click.
				getObject.GetObjects(1, 1);
				// The base handler runs only after the nested selection returns, so point
				// acquisition resumes once the pick is done.
				base.OnMouseDown(viewport, nFlags, point, view_wnd_point);
			}
		}

		partial class HandleConduit : RMA.Rhino.MRhinoDisplayConduit
        {
			bool _enabled;
			RMA.OpenNURBS.IOn3dPoint _point;
			RMA.OpenNURBS.IOn3dPoint _referencePoint;
			RMA.OpenNURBS.OnColor _xAxisColor = RMA.OpenNURBS.OnColor.FromColor(Color.Red), _yAxisColor = RMA.OpenNURBS.OnColor.FromColor(Color.Green), _zAxisColor = RMA.OpenNURBS.OnColor.FromColor(Color.SkyBlue);
			/// <summary>
			/// Only the overlay channel is requested, so the handle draws over shaded geometry.
			/// </summary>
			public HandleConduit() : base(new RMA.Rhino.MSupportChannels(RMA.Rhino.MSupportChannels.SC_DRAWOVERLAY))
			{
			}

			public bool Enabled
			{
                set { _enabled = value; }
                get { return _enabled; }
			}

			public RMA.OpenNURBS.IOn3dPoint Point
			{
				get { return _point; }
			}
		}
    }
}
