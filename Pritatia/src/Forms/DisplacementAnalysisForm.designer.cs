namespace Pritatia.Forms {
    partial class DisplacementAnalysisForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param> 
        protected override void Dispose( bool disposing ) {
            if( disposing && (components != null) ) {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            label1 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            label10 = new System.Windows.Forms.Label();
            label12 = new System.Windows.Forms.Label();
            label13 = new System.Windows.Forms.Label();
            label14 = new System.Windows.Forms.Label();
            label17 = new System.Windows.Forms.Label();
            label18 = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            label20 = new System.Windows.Forms.Label();
            groupBox2 = new System.Windows.Forms.GroupBox();
            label22 = new System.Windows.Forms.Label();
            label24 = new System.Windows.Forms.Label();
            label26 = new System.Windows.Forms.Label();
            groupBox3 = new System.Windows.Forms.GroupBox();
            _errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            groupBox4 = new System.Windows.Forms.GroupBox();
            label2 = new System.Windows.Forms.Label();
            _txtMinSpeed = new System.Windows.Forms.TextBox();
            _lblMinSpeedUnits = new System.Windows.Forms.Label();
            label9 = new System.Windows.Forms.Label();
            _lblSpeedIncrUnits = new System.Windows.Forms.Label();
            _txtMaxSpeed = new System.Windows.Forms.TextBox();
            _txtSpeedIncr = new System.Windows.Forms.TextBox();
            _lblMaxSpeedUnits = new System.Windows.Forms.Label();
            label16 = new System.Windows.Forms.Label();
            groupBox5 = new System.Windows.Forms.GroupBox();
            _cmbCa = new System.Windows.Forms.ComboBox();
            label5 = new System.Windows.Forms.Label();
            _txtDesignMargin = new System.Windows.Forms.TextBox();
            label19 = new System.Windows.Forms.Label();
            label21 = new System.Windows.Forms.Label();
            label23 = new System.Windows.Forms.Label();
            _txtPropulsiveEfficiency = new System.Windows.Forms.TextBox();
            label25 = new System.Windows.Forms.Label();
            groupBox6 = new System.Windows.Forms.GroupBox();
            _txtDraft = new System.Windows.Forms.TextBox();
            _lblHalfEntranceUnits = new System.Windows.Forms.Label();
            label49 = new System.Windows.Forms.Label();
            _lblTransomAreaUnits = new System.Windows.Forms.Label();
            _txtCStern = new System.Windows.Forms.TextBox();
            label47 = new System.Windows.Forms.Label();
            _lblDraftUnits = new System.Windows.Forms.Label();
            _lblLCBUnits = new System.Windows.Forms.Label();
            _txtLCB = new System.Windows.Forms.TextBox();
            _txtTransomArea = new System.Windows.Forms.TextBox();
            label48 = new System.Windows.Forms.Label();
            _lblZBulbUnits = new System.Windows.Forms.Label();
            label42 = new System.Windows.Forms.Label();
            _lblAwpUnits = new System.Windows.Forms.Label();
            label33 = new System.Windows.Forms.Label();
            _txtHalfEntrance = new System.Windows.Forms.TextBox();
            _txtAwp = new System.Windows.Forms.TextBox();
            label40 = new System.Windows.Forms.Label();
            _txtZBulb = new System.Windows.Forms.TextBox();
            label27 = new System.Windows.Forms.Label();
            label44 = new System.Windows.Forms.Label();
            _txtDisplacement = new System.Windows.Forms.TextBox();
            _lblDisplacementUnits = new System.Windows.Forms.Label();
            _txtABulb = new System.Windows.Forms.TextBox();
            label29 = new System.Windows.Forms.Label();
            _txtLwl = new System.Windows.Forms.TextBox();
            _lblABulbUnits = new System.Windows.Forms.Label();
            _lblLwlUnits = new System.Windows.Forms.Label();
            label46 = new System.Windows.Forms.Label();
            label31 = new System.Windows.Forms.Label();
            _txtBwl = new System.Windows.Forms.TextBox();
            _lblBwlUnits = new System.Windows.Forms.Label();
            _lblAxUnits = new System.Windows.Forms.Label();
            _txtAx = new System.Windows.Forms.TextBox();
            label36 = new System.Windows.Forms.Label();
            label37 = new System.Windows.Forms.Label();
            _lblWetSrfUnits = new System.Windows.Forms.Label();
            _txtWetSrf = new System.Windows.Forms.TextBox();
            _btnCalculate = new System.Windows.Forms.Button();
            _btnClose = new System.Windows.Forms.Button();
            groupBox7 = new System.Windows.Forms.GroupBox();
            label3 = new System.Windows.Forms.Label();
            _cmbSource = new System.Windows.Forms.ComboBox();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            _menuItemSwiftCraft = new System.Windows.Forms.ToolStripMenuItem();
            _menuItemNavCad = new System.Windows.Forms.ToolStripMenuItem();
            _exportFileDialog = new System.Windows.Forms.SaveFileDialog();
            _btnCSVFile = new System.Windows.Forms.Button();
            _txtCSVFile = new System.Windows.Forms.TextBox();
            _chkWriteToCSV = new System.Windows.Forms.CheckBox();
            _csvFileDialog = new System.Windows.Forms.SaveFileDialog();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_errorProvider).BeginInit();
            groupBox4.SuspendLayout();
            groupBox5.SuspendLayout();
            groupBox6.SuspendLayout();
            groupBox7.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(6, 16);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(190, 13);
            label1.TabIndex = 0;
            label1.Text = "Displacement";
            label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label4
            // 
            label4.Location = new System.Drawing.Point(6, 42);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(190, 13);
            label4.TabIndex = 3;
            label4.Text = "LCG (from origin)";
            label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label6
            // 
            label6.Location = new System.Drawing.Point(6, 68);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(190, 13);
            label6.TabIndex = 6;
            label6.Text = "VCG (from origin)";
            label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label8
            // 
            label8.Location = new System.Drawing.Point(6, 94);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(190, 13);
            label8.TabIndex = 9;
            label8.Text = "Propeller LCE (from origin)";
            label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label10
            // 
            label10.Location = new System.Drawing.Point(6, 120);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(190, 13);
            label10.TabIndex = 12;
            label10.Text = "Propeller VCE (from origin)";
            label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label12
            // 
            label12.Location = new System.Drawing.Point(6, 146);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(190, 13);
            label12.TabIndex = 15;
            label12.Text = "Shaft angle to baseline";
            label12.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(306, 16);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(15, 13);
            label13.TabIndex = 20;
            label13.Text = "%";
            // 
            // label14
            // 
            label14.Location = new System.Drawing.Point(6, 16);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(190, 13);
            label14.TabIndex = 18;
            label14.Text = "Resistance Design Margin";
            label14.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Location = new System.Drawing.Point(306, 42);
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size(15, 13);
            label17.TabIndex = 26;
            label17.Text = "%";
            // 
            // label18
            // 
            label18.Location = new System.Drawing.Point(6, 42);
            label18.Name = "label18";
            label18.Size = new System.Drawing.Size(190, 13);
            label18.TabIndex = 24;
            label18.Text = "Overall Propulsive Coefficient";
            label18.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(label12);
            groupBox1.Controls.Add(label10);
            groupBox1.Location = new System.Drawing.Point(15, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(456, 178);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Mass and Geometry";
            // 
            // label20
            // 
            label20.Location = new System.Drawing.Point(6, 16);
            label20.Name = "label20";
            label20.Size = new System.Drawing.Size(190, 13);
            label20.TabIndex = 28;
            label20.Text = "Minimum Speed";
            label20.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(label14);
            groupBox2.Controls.Add(label13);
            groupBox2.Controls.Add(label18);
            groupBox2.Controls.Add(label17);
            groupBox2.Location = new System.Drawing.Point(15, 323);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(456, 75);
            groupBox2.TabIndex = 2;
            groupBox2.TabStop = false;
            groupBox2.Text = "Margins and Efficiencies";
            // 
            // label22
            // 
            label22.Location = new System.Drawing.Point(6, 42);
            label22.Name = "label22";
            label22.Size = new System.Drawing.Size(190, 13);
            label22.TabIndex = 32;
            label22.Text = "Maximum Speed";
            label22.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label24
            // 
            label24.Location = new System.Drawing.Point(6, 68);
            label24.Name = "label24";
            label24.Size = new System.Drawing.Size(190, 13);
            label24.TabIndex = 35;
            label24.Text = "Speed Increment";
            label24.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label26
            // 
            label26.Location = new System.Drawing.Point(6, 94);
            label26.Name = "label26";
            label26.Size = new System.Drawing.Size(190, 13);
            label26.TabIndex = 38;
            label26.Text = "Design Speed";
            label26.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(label20);
            groupBox3.Controls.Add(label26);
            groupBox3.Controls.Add(label22);
            groupBox3.Controls.Add(label24);
            groupBox3.Location = new System.Drawing.Point(15, 194);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(456, 123);
            groupBox3.TabIndex = 1;
            groupBox3.TabStop = false;
            groupBox3.Text = "Speeds";
            // 
            // _errorProvider
            // 
            _errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            _errorProvider.ContainerControl = this;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(label2);
            groupBox4.Controls.Add(_txtMinSpeed);
            groupBox4.Controls.Add(_lblMinSpeedUnits);
            groupBox4.Controls.Add(label9);
            groupBox4.Controls.Add(_lblSpeedIncrUnits);
            groupBox4.Controls.Add(_txtMaxSpeed);
            groupBox4.Controls.Add(_txtSpeedIncr);
            groupBox4.Controls.Add(_lblMaxSpeedUnits);
            groupBox4.Controls.Add(label16);
            groupBox4.Location = new System.Drawing.Point(12, 223);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(268, 104);
            groupBox4.TabIndex = 1;
            groupBox4.TabStop = false;
            groupBox4.Text = "Speeds";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(13, 26);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(82, 13);
            label2.TabIndex = 28;
            label2.Text = "Minimum Speed";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _txtMinSpeed
            // 
            _txtMinSpeed.Location = new System.Drawing.Point(125, 23);
            _txtMinSpeed.Name = "_txtMinSpeed";
            _txtMinSpeed.Size = new System.Drawing.Size(83, 20);
            _txtMinSpeed.TabIndex = 0;
            _txtMinSpeed.Leave += _txtWetSrf_Leave;
            // 
            // _lblMinSpeedUnits
            // 
            _lblMinSpeedUnits.AutoSize = true;
            _lblMinSpeedUnits.Location = new System.Drawing.Point(214, 26);
            _lblMinSpeedUnits.Name = "_lblMinSpeedUnits";
            _lblMinSpeedUnits.Size = new System.Drawing.Size(29, 13);
            _lblMinSpeedUnits.TabIndex = 30;
            _lblMinSpeedUnits.Text = "units";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(10, 52);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(85, 13);
            label9.TabIndex = 32;
            label9.Text = "Maximum Speed";
            label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblSpeedIncrUnits
            // 
            _lblSpeedIncrUnits.AutoSize = true;
            _lblSpeedIncrUnits.Location = new System.Drawing.Point(214, 78);
            _lblSpeedIncrUnits.Name = "_lblSpeedIncrUnits";
            _lblSpeedIncrUnits.Size = new System.Drawing.Size(29, 13);
            _lblSpeedIncrUnits.TabIndex = 37;
            _lblSpeedIncrUnits.Text = "units";
            // 
            // _txtMaxSpeed
            // 
            _txtMaxSpeed.Location = new System.Drawing.Point(125, 49);
            _txtMaxSpeed.Name = "_txtMaxSpeed";
            _txtMaxSpeed.Size = new System.Drawing.Size(83, 20);
            _txtMaxSpeed.TabIndex = 1;
            _txtMaxSpeed.Leave += _txtWetSrf_Leave;
            // 
            // _txtSpeedIncr
            // 
            _txtSpeedIncr.Location = new System.Drawing.Point(125, 75);
            _txtSpeedIncr.Name = "_txtSpeedIncr";
            _txtSpeedIncr.Size = new System.Drawing.Size(83, 20);
            _txtSpeedIncr.TabIndex = 2;
            _txtSpeedIncr.Leave += _txtWetSrf_Leave;
            // 
            // _lblMaxSpeedUnits
            // 
            _lblMaxSpeedUnits.AutoSize = true;
            _lblMaxSpeedUnits.Location = new System.Drawing.Point(214, 52);
            _lblMaxSpeedUnits.Name = "_lblMaxSpeedUnits";
            _lblMaxSpeedUnits.Size = new System.Drawing.Size(29, 13);
            _lblMaxSpeedUnits.TabIndex = 34;
            _lblMaxSpeedUnits.Text = "units";
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new System.Drawing.Point(6, 78);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(88, 13);
            label16.TabIndex = 35;
            label16.Text = "Speed Increment";
            label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(_cmbCa);
            groupBox5.Controls.Add(label5);
            groupBox5.Controls.Add(_txtDesignMargin);
            groupBox5.Controls.Add(label19);
            groupBox5.Controls.Add(label21);
            groupBox5.Controls.Add(label23);
            groupBox5.Controls.Add(_txtPropulsiveEfficiency);
            groupBox5.Controls.Add(label25);
            groupBox5.Location = new System.Drawing.Point(286, 223);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new System.Drawing.Size(300, 104);
            groupBox5.TabIndex = 3;
            groupBox5.TabStop = false;
            groupBox5.Text = "Margins and Efficiencies";
            // 
            // _cmbCa
            // 
            _cmbCa.FormattingEnabled = true;
            _cmbCa.Location = new System.Drawing.Point(148, 23);
            _cmbCa.Name = "_cmbCa";
            _cmbCa.Size = new System.Drawing.Size(121, 21);
            _cmbCa.TabIndex = 28;
            _cmbCa.DropDown += _cmbCa_DropDown;
            _cmbCa.DropDownClosed += _cmbCa_DropDownClosed;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(8, 26);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(128, 13);
            label5.TabIndex = 27;
            label5.Text = "Correlation Allowance, Ca";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _txtDesignMargin
            // 
            _txtDesignMargin.Location = new System.Drawing.Point(148, 49);
            _txtDesignMargin.Name = "_txtDesignMargin";
            _txtDesignMargin.Size = new System.Drawing.Size(121, 20);
            _txtDesignMargin.TabIndex = 0;
            _txtDesignMargin.Leave += _txtWetSrf_Leave;
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Location = new System.Drawing.Point(5, 52);
            label19.Name = "label19";
            label19.Size = new System.Drawing.Size(131, 13);
            label19.TabIndex = 18;
            label19.Text = "Resistance Design Margin";
            label19.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label21
            // 
            label21.AutoSize = true;
            label21.Location = new System.Drawing.Point(273, 52);
            label21.Name = "label21";
            label21.Size = new System.Drawing.Size(15, 13);
            label21.TabIndex = 20;
            label21.Text = "%";
            // 
            // label23
            // 
            label23.AutoSize = true;
            label23.Location = new System.Drawing.Point(31, 78);
            label23.Name = "label23";
            label23.Size = new System.Drawing.Size(105, 13);
            label23.TabIndex = 24;
            label23.Text = "Propulsive Efficiency";
            label23.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _txtPropulsiveEfficiency
            // 
            _txtPropulsiveEfficiency.Location = new System.Drawing.Point(148, 75);
            _txtPropulsiveEfficiency.Name = "_txtPropulsiveEfficiency";
            _txtPropulsiveEfficiency.Size = new System.Drawing.Size(121, 20);
            _txtPropulsiveEfficiency.TabIndex = 1;
            _txtPropulsiveEfficiency.Leave += _txtWetSrf_Leave;
            // 
            // label25
            // 
            label25.AutoSize = true;
            label25.Location = new System.Drawing.Point(273, 78);
            label25.Name = "label25";
            label25.Size = new System.Drawing.Size(15, 13);
            label25.TabIndex = 26;
            label25.Text = "%";
            // 
            // groupBox6
            // 
            groupBox6.Controls.Add(_txtDraft);
            groupBox6.Controls.Add(_lblHalfEntranceUnits);
            groupBox6.Controls.Add(label49);
            groupBox6.Controls.Add(_lblTransomAreaUnits);
            groupBox6.Controls.Add(_txtCStern);
            groupBox6.Controls.Add(label47);
            groupBox6.Controls.Add(_lblDraftUnits);
            groupBox6.Controls.Add(_lblLCBUnits);
            groupBox6.Controls.Add(_txtLCB);
            groupBox6.Controls.Add(_txtTransomArea);
            groupBox6.Controls.Add(label48);
            groupBox6.Controls.Add(_lblZBulbUnits);
            groupBox6.Controls.Add(label42);
            groupBox6.Controls.Add(_lblAwpUnits);
            groupBox6.Controls.Add(label33);
            groupBox6.Controls.Add(_txtHalfEntrance);
            groupBox6.Controls.Add(_txtAwp);
            groupBox6.Controls.Add(label40);
            groupBox6.Controls.Add(_txtZBulb);
            groupBox6.Controls.Add(label27);
            groupBox6.Controls.Add(label44);
            groupBox6.Controls.Add(_txtDisplacement);
            groupBox6.Controls.Add(_lblDisplacementUnits);
            groupBox6.Controls.Add(_txtABulb);
            groupBox6.Controls.Add(label29);
            groupBox6.Controls.Add(_txtLwl);
            groupBox6.Controls.Add(_lblABulbUnits);
            groupBox6.Controls.Add(_lblLwlUnits);
            groupBox6.Controls.Add(label46);
            groupBox6.Controls.Add(label31);
            groupBox6.Controls.Add(_txtBwl);
            groupBox6.Controls.Add(_lblBwlUnits);
            groupBox6.Controls.Add(_lblAxUnits);
            groupBox6.Controls.Add(_txtAx);
            groupBox6.Controls.Add(label36);
            groupBox6.Controls.Add(label37);
            groupBox6.Controls.Add(_lblWetSrfUnits);
            groupBox6.Controls.Add(_txtWetSrf);
            groupBox6.Location = new System.Drawing.Point(12, 12);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new System.Drawing.Size(574, 205);
            groupBox6.TabIndex = 0;
            groupBox6.TabStop = false;
            groupBox6.Text = "Mass and Geometry";
            // 
            // _txtDraft
            // 
            _txtDraft.Location = new System.Drawing.Point(125, 125);
            _txtDraft.Name = "_txtDraft";
            _txtDraft.ReadOnly = true;
            _txtDraft.Size = new System.Drawing.Size(83, 20);
            _txtDraft.TabIndex = 4;
            _txtDraft.Leave += _txtWetSrf_Leave;
            // 
            // _lblHalfEntranceUnits
            // 
            _lblHalfEntranceUnits.AutoSize = true;
            _lblHalfEntranceUnits.Location = new System.Drawing.Point(214, 154);
            _lblHalfEntranceUnits.Name = "_lblHalfEntranceUnits";
            _lblHalfEntranceUnits.Size = new System.Drawing.Size(29, 13);
            _lblHalfEntranceUnits.TabIndex = 35;
            _lblHalfEntranceUnits.Text = "units";
            // 
            // label49
            // 
            label49.Location = new System.Drawing.Point(6, 177);
            label49.Name = "label49";
            label49.Size = new System.Drawing.Size(113, 22);
            label49.TabIndex = 24;
            label49.Text = "Stern Coefficient";
            label49.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblTransomAreaUnits
            // 
            _lblTransomAreaUnits.AutoSize = true;
            _lblTransomAreaUnits.Location = new System.Drawing.Point(505, 102);
            _lblTransomAreaUnits.Name = "_lblTransomAreaUnits";
            _lblTransomAreaUnits.Size = new System.Drawing.Size(29, 13);
            _lblTransomAreaUnits.TabIndex = 36;
            _lblTransomAreaUnits.Text = "units";
            // 
            // _txtCStern
            // 
            _txtCStern.Location = new System.Drawing.Point(125, 177);
            _txtCStern.Name = "_txtCStern";
            _txtCStern.ReadOnly = true;
            _txtCStern.Size = new System.Drawing.Size(83, 20);
            _txtCStern.TabIndex = 6;
            _txtCStern.Leave += _txtWetSrf_Leave;
            // 
            // label47
            // 
            label47.Location = new System.Drawing.Point(297, 99);
            label47.Name = "label47";
            label47.Size = new System.Drawing.Size(113, 22);
            label47.TabIndex = 25;
            label47.Text = "Transom Area";
            label47.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblDraftUnits
            // 
            _lblDraftUnits.AutoSize = true;
            _lblDraftUnits.Location = new System.Drawing.Point(214, 128);
            _lblDraftUnits.Name = "_lblDraftUnits";
            _lblDraftUnits.Size = new System.Drawing.Size(29, 13);
            _lblDraftUnits.TabIndex = 11;
            _lblDraftUnits.Text = "units";
            // 
            // _lblLCBUnits
            // 
            _lblLCBUnits.AutoSize = true;
            _lblLCBUnits.ForeColor = System.Drawing.Color.Black;
            _lblLCBUnits.Location = new System.Drawing.Point(214, 50);
            _lblLCBUnits.Name = "_lblLCBUnits";
            _lblLCBUnits.Size = new System.Drawing.Size(15, 13);
            _lblLCBUnits.TabIndex = 23;
            _lblLCBUnits.Text = "%";
            // 
            // _txtLCB
            // 
            _txtLCB.Location = new System.Drawing.Point(125, 47);
            _txtLCB.Name = "_txtLCB";
            _txtLCB.ReadOnly = true;
            _txtLCB.Size = new System.Drawing.Size(83, 20);
            _txtLCB.TabIndex = 1;
            _txtLCB.Leave += _txtWetSrf_Leave;
            // 
            // _txtTransomArea
            // 
            _txtTransomArea.Location = new System.Drawing.Point(416, 99);
            _txtTransomArea.Name = "_txtTransomArea";
            _txtTransomArea.ReadOnly = true;
            _txtTransomArea.Size = new System.Drawing.Size(83, 20);
            _txtTransomArea.TabIndex = 10;
            _txtTransomArea.Leave += _txtWetSrf_Leave;
            // 
            // label48
            // 
            label48.Location = new System.Drawing.Point(4, 151);
            label48.Name = "label48";
            label48.Size = new System.Drawing.Size(115, 22);
            label48.TabIndex = 23;
            label48.Text = "Half Entry Angle";
            label48.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblZBulbUnits
            // 
            _lblZBulbUnits.AutoSize = true;
            _lblZBulbUnits.Location = new System.Drawing.Point(503, 154);
            _lblZBulbUnits.Name = "_lblZBulbUnits";
            _lblZBulbUnits.Size = new System.Drawing.Size(29, 13);
            _lblZBulbUnits.TabIndex = 26;
            _lblZBulbUnits.Text = "units";
            // 
            // label42
            // 
            label42.ForeColor = System.Drawing.Color.Black;
            label42.Location = new System.Drawing.Point(4, 47);
            label42.Name = "label42";
            label42.Size = new System.Drawing.Size(115, 22);
            label42.TabIndex = 22;
            label42.Text = "LCB (% fwd midships)";
            label42.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblAwpUnits
            // 
            _lblAwpUnits.AutoSize = true;
            _lblAwpUnits.ForeColor = System.Drawing.Color.Black;
            _lblAwpUnits.Location = new System.Drawing.Point(505, 24);
            _lblAwpUnits.Name = "_lblAwpUnits";
            _lblAwpUnits.Size = new System.Drawing.Size(29, 13);
            _lblAwpUnits.TabIndex = 20;
            _lblAwpUnits.Text = "units";
            // 
            // label33
            // 
            label33.Location = new System.Drawing.Point(6, 125);
            label33.Name = "label33";
            label33.Size = new System.Drawing.Size(113, 22);
            label33.TabIndex = 9;
            label33.Text = "Tx";
            label33.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _txtHalfEntrance
            // 
            _txtHalfEntrance.Location = new System.Drawing.Point(125, 151);
            _txtHalfEntrance.Name = "_txtHalfEntrance";
            _txtHalfEntrance.ReadOnly = true;
            _txtHalfEntrance.Size = new System.Drawing.Size(83, 20);
            _txtHalfEntrance.TabIndex = 5;
            _txtHalfEntrance.Leave += _txtWetSrf_Leave;
            // 
            // _txtAwp
            // 
            _txtAwp.Location = new System.Drawing.Point(416, 21);
            _txtAwp.Name = "_txtAwp";
            _txtAwp.ReadOnly = true;
            _txtAwp.Size = new System.Drawing.Size(83, 20);
            _txtAwp.TabIndex = 7;
            _txtAwp.Leave += _txtWetSrf_Leave;
            // 
            // label40
            // 
            label40.ForeColor = System.Drawing.Color.Black;
            label40.Location = new System.Drawing.Point(297, 21);
            label40.Name = "label40";
            label40.Size = new System.Drawing.Size(113, 22);
            label40.TabIndex = 19;
            label40.Text = "Awp";
            label40.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _txtZBulb
            // 
            _txtZBulb.Location = new System.Drawing.Point(416, 151);
            _txtZBulb.Name = "_txtZBulb";
            _txtZBulb.ReadOnly = true;
            _txtZBulb.Size = new System.Drawing.Size(83, 20);
            _txtZBulb.TabIndex = 12;
            _txtZBulb.Leave += _txtWetSrf_Leave;
            // 
            // label27
            // 
            label27.ForeColor = System.Drawing.Color.Black;
            label27.Location = new System.Drawing.Point(6, 21);
            label27.Name = "label27";
            label27.Size = new System.Drawing.Size(113, 22);
            label27.TabIndex = 0;
            label27.Text = "Displacement";
            label27.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label44
            // 
            label44.Location = new System.Drawing.Point(297, 125);
            label44.Name = "label44";
            label44.Size = new System.Drawing.Size(113, 22);
            label44.TabIndex = 22;
            label44.Text = "ABulb";
            label44.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _txtDisplacement
            // 
            _txtDisplacement.Location = new System.Drawing.Point(125, 21);
            _txtDisplacement.Name = "_txtDisplacement";
            _txtDisplacement.ReadOnly = true;
            _txtDisplacement.Size = new System.Drawing.Size(83, 20);
            _txtDisplacement.TabIndex = 0;
            _txtDisplacement.Leave += _txtWetSrf_Leave;
            // 
            // _lblDisplacementUnits
            // 
            _lblDisplacementUnits.AutoSize = true;
            _lblDisplacementUnits.ForeColor = System.Drawing.Color.Black;
            _lblDisplacementUnits.Location = new System.Drawing.Point(214, 24);
            _lblDisplacementUnits.Name = "_lblDisplacementUnits";
            _lblDisplacementUnits.Size = new System.Drawing.Size(29, 13);
            _lblDisplacementUnits.TabIndex = 2;
            _lblDisplacementUnits.Text = "units";
            // 
            // _txtABulb
            // 
            _txtABulb.Location = new System.Drawing.Point(416, 125);
            _txtABulb.Name = "_txtABulb";
            _txtABulb.ReadOnly = true;
            _txtABulb.Size = new System.Drawing.Size(83, 20);
            _txtABulb.TabIndex = 11;
            _txtABulb.Leave += _txtWetSrf_Leave;
            // 
            // label29
            // 
            label29.ForeColor = System.Drawing.Color.Black;
            label29.Location = new System.Drawing.Point(6, 73);
            label29.Name = "label29";
            label29.Size = new System.Drawing.Size(113, 22);
            label29.TabIndex = 3;
            label29.Text = "Lwl";
            label29.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _txtLwl
            // 
            _txtLwl.Location = new System.Drawing.Point(125, 73);
            _txtLwl.Name = "_txtLwl";
            _txtLwl.ReadOnly = true;
            _txtLwl.Size = new System.Drawing.Size(83, 20);
            _txtLwl.TabIndex = 2;
            _txtLwl.Leave += _txtWetSrf_Leave;
            // 
            // _lblABulbUnits
            // 
            _lblABulbUnits.AutoSize = true;
            _lblABulbUnits.Location = new System.Drawing.Point(503, 128);
            _lblABulbUnits.Name = "_lblABulbUnits";
            _lblABulbUnits.Size = new System.Drawing.Size(29, 13);
            _lblABulbUnits.TabIndex = 23;
            _lblABulbUnits.Text = "units";
            // 
            // _lblLwlUnits
            // 
            _lblLwlUnits.AutoSize = true;
            _lblLwlUnits.ForeColor = System.Drawing.Color.Black;
            _lblLwlUnits.Location = new System.Drawing.Point(214, 76);
            _lblLwlUnits.Name = "_lblLwlUnits";
            _lblLwlUnits.Size = new System.Drawing.Size(29, 13);
            _lblLwlUnits.TabIndex = 5;
            _lblLwlUnits.Text = "units";
            // 
            // label46
            // 
            label46.Location = new System.Drawing.Point(270, 151);
            label46.Name = "label46";
            label46.Size = new System.Drawing.Size(140, 22);
            label46.TabIndex = 25;
            label46.Text = "ZBulb (below WL)";
            label46.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label31
            // 
            label31.ForeColor = System.Drawing.Color.Black;
            label31.Location = new System.Drawing.Point(6, 99);
            label31.Name = "label31";
            label31.Size = new System.Drawing.Size(113, 22);
            label31.TabIndex = 6;
            label31.Text = "Bwl";
            label31.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _txtBwl
            // 
            _txtBwl.Location = new System.Drawing.Point(125, 99);
            _txtBwl.Name = "_txtBwl";
            _txtBwl.ReadOnly = true;
            _txtBwl.Size = new System.Drawing.Size(83, 20);
            _txtBwl.TabIndex = 3;
            _txtBwl.Leave += _txtWetSrf_Leave;
            // 
            // _lblBwlUnits
            // 
            _lblBwlUnits.AutoSize = true;
            _lblBwlUnits.ForeColor = System.Drawing.Color.Black;
            _lblBwlUnits.Location = new System.Drawing.Point(214, 102);
            _lblBwlUnits.Name = "_lblBwlUnits";
            _lblBwlUnits.Size = new System.Drawing.Size(29, 13);
            _lblBwlUnits.TabIndex = 8;
            _lblBwlUnits.Text = "units";
            // 
            // _lblAxUnits
            // 
            _lblAxUnits.AutoSize = true;
            _lblAxUnits.ForeColor = System.Drawing.Color.Black;
            _lblAxUnits.Location = new System.Drawing.Point(505, 76);
            _lblAxUnits.Name = "_lblAxUnits";
            _lblAxUnits.Size = new System.Drawing.Size(29, 13);
            _lblAxUnits.TabIndex = 17;
            _lblAxUnits.Text = "units";
            // 
            // _txtAx
            // 
            _txtAx.Location = new System.Drawing.Point(416, 73);
            _txtAx.Name = "_txtAx";
            _txtAx.ReadOnly = true;
            _txtAx.Size = new System.Drawing.Size(83, 20);
            _txtAx.TabIndex = 9;
            _txtAx.Leave += _txtWetSrf_Leave;
            // 
            // label36
            // 
            label36.ForeColor = System.Drawing.Color.Black;
            label36.Location = new System.Drawing.Point(297, 73);
            label36.Name = "label36";
            label36.Size = new System.Drawing.Size(113, 22);
            label36.TabIndex = 15;
            label36.Text = "Ax";
            label36.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label37
            // 
            label37.ForeColor = System.Drawing.Color.Black;
            label37.Location = new System.Drawing.Point(297, 47);
            label37.Name = "label37";
            label37.Size = new System.Drawing.Size(113, 22);
            label37.TabIndex = 12;
            label37.Text = "Wetted Surface";
            label37.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblWetSrfUnits
            // 
            _lblWetSrfUnits.AutoSize = true;
            _lblWetSrfUnits.ForeColor = System.Drawing.Color.Black;
            _lblWetSrfUnits.Location = new System.Drawing.Point(505, 50);
            _lblWetSrfUnits.Name = "_lblWetSrfUnits";
            _lblWetSrfUnits.Size = new System.Drawing.Size(29, 13);
            _lblWetSrfUnits.TabIndex = 14;
            _lblWetSrfUnits.Text = "units";
            // 
            // _txtWetSrf
            // 
            _txtWetSrf.Location = new System.Drawing.Point(416, 47);
            _txtWetSrf.Name = "_txtWetSrf";
            _txtWetSrf.ReadOnly = true;
            _txtWetSrf.Size = new System.Drawing.Size(83, 20);
            _txtWetSrf.TabIndex = 8;
            _txtWetSrf.Leave += _txtWetSrf_Leave;
            // 
            // _btnCalculate
            // 
            _btnCalculate.AutoSize = true;
            _btnCalculate.Location = new System.Drawing.Point(209, 413);
            _btnCalculate.Name = "_btnCalculate";
            _btnCalculate.Size = new System.Drawing.Size(76, 27);
            _btnCalculate.TabIndex = 4;
            _btnCalculate.Text = "Calculate";
            _btnCalculate.UseVisualStyleBackColor = true;
            _btnCalculate.Click += _btnCalculate_Click;
            // 
            // _btnClose
            // 
            _btnClose.AutoSize = true;
            _btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            _btnClose.Location = new System.Drawing.Point(297, 413);
            _btnClose.Name = "_btnClose";
            _btnClose.Size = new System.Drawing.Size(75, 27);
            _btnClose.TabIndex = 5;
            _btnClose.Text = "Close";
            _btnClose.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            groupBox7.Controls.Add(label3);
            groupBox7.Controls.Add(_cmbSource);
            groupBox7.Location = new System.Drawing.Point(12, 336);
            groupBox7.Name = "groupBox7";
            groupBox7.Size = new System.Drawing.Size(268, 55);
            groupBox7.TabIndex = 2;
            groupBox7.TabStop = false;
            groupBox7.Text = "Mass and Geometry Source";
            // 
            // label3
            // 
            label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            label3.Location = new System.Drawing.Point(6, 20);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(120, 24);
            label3.TabIndex = 1;
            label3.Text = "Mass/Geometry from";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _cmbSource
            // 
            _cmbSource.DisplayMember = "Name";
            _cmbSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _cmbSource.FormattingEnabled = true;
            _cmbSource.Location = new System.Drawing.Point(132, 23);
            _cmbSource.Name = "_cmbSource";
            _cmbSource.Size = new System.Drawing.Size(127, 21);
            _cmbSource.TabIndex = 0;
            _cmbSource.SelectedValueChanged += _cmbSource_SelectedValueChanged;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { _menuItemSwiftCraft, _menuItemNavCad });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(143, 48);
            // 
            // _menuItemSwiftCraft
            // 
            _menuItemSwiftCraft.Name = "_menuItemSwiftCraft";
            _menuItemSwiftCraft.Size = new System.Drawing.Size(142, 22);
            _menuItemSwiftCraft.Text = "To SwiftCraft";
            _menuItemSwiftCraft.Click += _menuItemSwiftCraft_Click;
            // 
            // _menuItemNavCad
            // 
            _menuItemNavCad.Name = "_menuItemNavCad";
            _menuItemNavCad.Size = new System.Drawing.Size(142, 22);
            _menuItemNavCad.Text = "To NavCad";
            _menuItemNavCad.Click += _menuItemNavCad_Click;
            // 
            // _btnCSVFile
            // 
            _btnCSVFile.Location = new System.Drawing.Point(531, 369);
            _btnCSVFile.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            _btnCSVFile.Name = "_btnCSVFile";
            _btnCSVFile.Size = new System.Drawing.Size(43, 23);
            _btnCSVFile.TabIndex = 20;
            _btnCSVFile.Text = "...";
            _btnCSVFile.UseVisualStyleBackColor = true;
            _btnCSVFile.Click += _btnCSVFile_Click;
            // 
            // _txtCSVFile
            // 
            _txtCSVFile.Location = new System.Drawing.Point(297, 371);
            _txtCSVFile.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            _txtCSVFile.Name = "_txtCSVFile";
            _txtCSVFile.Size = new System.Drawing.Size(228, 20);
            _txtCSVFile.TabIndex = 19;
            _txtCSVFile.Text = "HoltropAnalysis.csv";
            // 
            // _chkWriteToCSV
            // 
            _chkWriteToCSV.AutoSize = true;
            _chkWriteToCSV.Location = new System.Drawing.Point(297, 350);
            _chkWriteToCSV.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            _chkWriteToCSV.Name = "_chkWriteToCSV";
            _chkWriteToCSV.Size = new System.Drawing.Size(168, 17);
            _chkWriteToCSV.TabIndex = 18;
            _chkWriteToCSV.Text = "Also Write Output To CSV File";
            _chkWriteToCSV.UseVisualStyleBackColor = true;
            _chkWriteToCSV.CheckedChanged += _chkWriteToCSV_CheckedChanged;
            // 
            // _csvFileDialog
            // 
            _csvFileDialog.DefaultExt = "csv";
            _csvFileDialog.Filter = "CSV Files|*.csv|All Files|*.*";
            _csvFileDialog.OverwritePrompt = false;
            _csvFileDialog.Title = "Specify CSV Filename";
            // 
            // DisplacementAnalysisForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(598, 452);
            Controls.Add(_btnCSVFile);
            Controls.Add(_txtCSVFile);
            Controls.Add(_chkWriteToCSV);
            Controls.Add(groupBox7);
            Controls.Add(groupBox4);
            Controls.Add(_btnCalculate);
            Controls.Add(_btnClose);
            Controls.Add(groupBox5);
            Controls.Add(groupBox6);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DisplacementAnalysisForm";
            Text = "Holtrop Speed/Power Analysis";
            HelpButtonClicked += DisplacementAnalysisForm_HelpButtonClicked;
            Load += DisplacementAnalysisForm_Load;
            HelpRequested += DisplacementAnalysisForm_HelpRequested;
            groupBox1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)_errorProvider).EndInit();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            groupBox7.ResumeLayout(false);
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _txtMinSpeed;
        private System.Windows.Forms.Label _lblMinSpeedUnits;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label _lblSpeedIncrUnits;
        private System.Windows.Forms.TextBox _txtMaxSpeed;
        private System.Windows.Forms.TextBox _txtSpeedIncr;
        private System.Windows.Forms.Label _lblMaxSpeedUnits;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.TextBox _txtDesignMargin;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox _txtPropulsiveEfficiency;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.TextBox _txtDisplacement;
        private System.Windows.Forms.Label _lblDisplacementUnits;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.TextBox _txtLwl;
        private System.Windows.Forms.Label _lblLwlUnits;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.TextBox _txtBwl;
        private System.Windows.Forms.Label _lblBwlUnits;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label _lblAxUnits;
        private System.Windows.Forms.TextBox _txtDraft;
        private System.Windows.Forms.TextBox _txtAx;
        private System.Windows.Forms.Label _lblDraftUnits;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.Label _lblWetSrfUnits;
        private System.Windows.Forms.TextBox _txtWetSrf;
        private System.Windows.Forms.Button _btnCalculate;
        private System.Windows.Forms.Button _btnClose;
        private System.Windows.Forms.Label _lblLCBUnits;
        private System.Windows.Forms.TextBox _txtLCB;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.Label _lblAwpUnits;
        private System.Windows.Forms.TextBox _txtAwp;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.Label _lblZBulbUnits;
        private System.Windows.Forms.TextBox _txtZBulb;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.Label _lblABulbUnits;
        private System.Windows.Forms.TextBox _txtABulb;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.TextBox _txtCStern;
        private System.Windows.Forms.TextBox _txtTransomArea;
        private System.Windows.Forms.TextBox _txtHalfEntrance;
        private System.Windows.Forms.Label _lblHalfEntranceUnits;
        private System.Windows.Forms.Label _lblTransomAreaUnits;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox _cmbSource;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem _menuItemSwiftCraft;
        private System.Windows.Forms.ToolStripMenuItem _menuItemNavCad;
        private System.Windows.Forms.SaveFileDialog _exportFileDialog;
        private System.Windows.Forms.Button _btnCSVFile;
        public System.Windows.Forms.TextBox _txtCSVFile;
        public System.Windows.Forms.CheckBox _chkWriteToCSV;
        private System.Windows.Forms.SaveFileDialog _csvFileDialog;
        private System.Windows.Forms.ComboBox _cmbCa;
        private System.Windows.Forms.Label label5;
    }
}
