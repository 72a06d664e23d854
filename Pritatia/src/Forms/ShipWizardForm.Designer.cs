using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Pritatia.Forms
{
    partial class ShipWizardForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._tabWizard = new System.Windows.Forms.TabControl();
            this._tabPgDimensions = new System.Windows.Forms.TabPage();
            this._trackHeightTransom = new System.Windows.Forms.TrackBar();
            this._trackDraft = new System.Windows.Forms.TrackBar();
            this._trackDepthTrns = new System.Windows.Forms.TrackBar();
            this._trackDepthBow = new System.Windows.Forms.TrackBar();
            this._trackBOD = new System.Windows.Forms.TrackBar();
            this._trackLOD = new System.Windows.Forms.TrackBar();
            this._stcUnits4 = new System.Windows.Forms.Label();
            this.label42 = new System.Windows.Forms.Label();
            this._txtDepthTrns = new System.Windows.Forms.TextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this._sb_Cols = new System.Windows.Forms.NumericUpDown();
            this._sb_Rows = new System.Windows.Forms.NumericUpDown();
            this._stcUnits6 = new System.Windows.Forms.Label();
            this._stcUnits5 = new System.Windows.Forms.Label();
            this._stcUnits3 = new System.Windows.Forms.Label();
            this._stcUnits2 = new System.Windows.Forms.Label();
            this._stcUnits1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._txtHeightTransom = new System.Windows.Forms.TextBox();
            this._txtDraft = new System.Windows.Forms.TextBox();
            this._txtDepthBow = new System.Windows.Forms.TextBox();
            this._txtBOD = new System.Windows.Forms.TextBox();
            this._txtLOD = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._tabPgHullForm = new System.Windows.Forms.TabPage();
            this._trackSheerHeight = new System.Windows.Forms.TrackBar();
            this._txtSheerHght = new System.Windows.Forms.TextBox();
            this._trackSheerHeightPos = new System.Windows.Forms.TrackBar();
            this._txtSheerHghtPos = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.label40 = new System.Windows.Forms.Label();
            this._trackDkTaperFwd = new System.Windows.Forms.TrackBar();
            this._trackDkTaperAft = new System.Windows.Forms.TrackBar();
            this.label25 = new System.Windows.Forms.Label();
            this._txtDkTaperAft = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this._txtDkTaperFwd = new System.Windows.Forms.TextBox();
            this._trackXAx = new System.Windows.Forms.TrackBar();
            this.label9 = new System.Windows.Forms.Label();
            this._txtXAx = new System.Windows.Forms.TextBox();
            this._trackPrism = new System.Windows.Forms.TrackBar();
            this.label39 = new System.Windows.Forms.Label();
            this._txtPrism = new System.Windows.Forms.TextBox();
            this._trackSlopeFwd = new System.Windows.Forms.TrackBar();
            this._trackSlopeMid = new System.Windows.Forms.TrackBar();
            this._trackSlopeAft = new System.Windows.Forms.TrackBar();
            this.label34 = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this._txtSlopeAft = new System.Windows.Forms.TextBox();
            this._txtSlopeMid = new System.Windows.Forms.TextBox();
            this._txtSlopeFwd = new System.Windows.Forms.TextBox();
            this.label37 = new System.Windows.Forms.Label();
            this._trackFlareFwd = new System.Windows.Forms.TrackBar();
            this._trackFlareMid = new System.Windows.Forms.TrackBar();
            this._trackFlareAft = new System.Windows.Forms.TrackBar();
            this.label30 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this._txtFlareAft = new System.Windows.Forms.TextBox();
            this._txtFlareMid = new System.Windows.Forms.TextBox();
            this._txtFlareFwd = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this._trackDeadriseFwd = new System.Windows.Forms.TrackBar();
            this._trackDeadriseMid = new System.Windows.Forms.TrackBar();
            this._trackDeadriseAft = new System.Windows.Forms.TrackBar();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this._txtDeadriseAft = new System.Windows.Forms.TextBox();
            this._txtDeadriseMid = new System.Windows.Forms.TextBox();
            this._txtDeadriseFwd = new System.Windows.Forms.TextBox();
            this._trackSecTightFwd = new System.Windows.Forms.TrackBar();
            this._trackSecTightMid = new System.Windows.Forms.TrackBar();
            this._trackSecTightAft = new System.Windows.Forms.TrackBar();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this._txtTightAft = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this._txtTightMid = new System.Windows.Forms.TextBox();
            this._txtTightFwd = new System.Windows.Forms.TextBox();
            this._tabPgBowTransom = new System.Windows.Forms.TabPage();
            this._trackBowCurve = new System.Windows.Forms.TrackBar();
            this.label38 = new System.Windows.Forms.Label();
            this._txtBowCurve = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this._trackKeelRiseRateFwd = new System.Windows.Forms.TrackBar();
            this._trackKeelRiseRateAft = new System.Windows.Forms.TrackBar();
            this.label22 = new System.Windows.Forms.Label();
            this._txtKeelRiseRateAft = new System.Windows.Forms.TextBox();
            this._txtKeelRiseRateFwd = new System.Windows.Forms.TextBox();
            this._trackKeelRisePt = new System.Windows.Forms.TrackBar();
            this.label15 = new System.Windows.Forms.Label();
            this._txtKeelRisePt = new System.Windows.Forms.TextBox();
            this._trackForefoot = new System.Windows.Forms.TrackBar();
            this.label11 = new System.Windows.Forms.Label();
            this._txtForefoot = new System.Windows.Forms.TextBox();
            this._trackTransomBeam = new System.Windows.Forms.TrackBar();
            this._trackTransomRake = new System.Windows.Forms.TrackBar();
            this._trackStemRake = new System.Windows.Forms.TrackBar();
            this._trackBowRound = new System.Windows.Forms.TrackBar();
            this.label10 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._txtBowRound = new System.Windows.Forms.TextBox();
            this._txtBeamTransom = new System.Windows.Forms.TextBox();
            this._txtTransomRake = new System.Windows.Forms.TextBox();
            this._txtStemRake = new System.Windows.Forms.TextBox();
            this._tabPgBulb = new System.Windows.Forms.TabPage();
            this._chkPreviewHull = new System.Windows.Forms.CheckBox();
            this._chkPreviewSections = new System.Windows.Forms.CheckBox();
            this._chkPreviewHydros = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._btnLibrary = new System.Windows.Forms.Button();
            this._btnSave = new System.Windows.Forms.Button();
            this._txtDescription = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this._lnkParameterDefinitions = new System.Windows.Forms.LinkLabel();
            this._chkCustomSections = new System.Windows.Forms.CheckBox();
            this._btnSections = new System.Windows.Forms.Button();
            this._chkPreviewNet = new System.Windows.Forms.CheckBox();
            this._lblUnits1 = new System.Windows.Forms.Label();
            this._lblUnits2 = new System.Windows.Forms.Label();
            this._lblUnits3 = new System.Windows.Forms.Label();
            this._chkBulbTipHeight = new System.Windows.Forms.CheckBox();
            this._chkBulbEnabled = new System.Windows.Forms.CheckBox();
            this._trackBulbFairingFactor = new System.Windows.Forms.TrackBar();
            this._trackBulbTipFullness = new System.Windows.Forms.TrackBar();
            this._trackBulbTipHeight = new System.Windows.Forms.TrackBar();
            this.label55 = new System.Windows.Forms.Label();
            this._txtBulbTipHeight = new System.Windows.Forms.TextBox();
            this.label58 = new System.Windows.Forms.Label();
            this.label59 = new System.Windows.Forms.Label();
            this._txtBulbFairingFactor = new System.Windows.Forms.TextBox();
            this._txtBulbTipFullness = new System.Windows.Forms.TextBox();
            this._trackBulbFullnessLo = new System.Windows.Forms.TrackBar();
            this._trackBulbFullnessHi = new System.Windows.Forms.TrackBar();
            this._trackBulbCutwaterHeight = new System.Windows.Forms.TrackBar();
            this.label43 = new System.Windows.Forms.Label();
            this._txtBulbCutwaterHeight = new System.Windows.Forms.TextBox();
            this.label49 = new System.Windows.Forms.Label();
            this.label50 = new System.Windows.Forms.Label();
            this.label51 = new System.Windows.Forms.Label();
            this.label52 = new System.Windows.Forms.Label();
            this._txtBulbFullnessLo = new System.Windows.Forms.TextBox();
            this._txtBulbFullnessHi = new System.Windows.Forms.TextBox();
            this._txtBulbHeight = new System.Windows.Forms.TextBox();
            this._txtBulbWidth = new System.Windows.Forms.TextBox();
            this._txtBulbLength = new System.Windows.Forms.TextBox();
            this.label53 = new System.Windows.Forms.Label();
            this._trackBulbLength = new System.Windows.Forms.TrackBar();
            this._trackBulbWidth = new System.Windows.Forms.TrackBar();
            this._trackBulbHeight = new System.Windows.Forms.TrackBar();
            this._txtBulbBottomProfile = new System.Windows.Forms.TextBox();
            this._lblBulbBottomProfile = new System.Windows.Forms.Label();
            this._trackBulbBottomProfile = new System.Windows.Forms.TrackBar();
            this._tabWizard.SuspendLayout();
            this._tabPgDimensions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackHeightTransom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDraft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDepthTrns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDepthBow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBOD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackLOD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sb_Cols)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sb_Rows)).BeginInit();
            this._tabPgHullForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeightPos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDkTaperFwd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDkTaperAft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackXAx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackPrism)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSlopeFwd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSlopeMid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSlopeAft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackFlareFwd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackFlareMid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackFlareAft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDeadriseFwd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDeadriseMid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDeadriseAft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSecTightFwd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSecTightMid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSecTightAft)).BeginInit();
            this._tabPgBowTransom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackBowCurve)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackKeelRiseRateFwd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackKeelRiseRateAft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackKeelRisePt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackForefoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomBeam)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomRake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackStemRake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBowRound)).BeginInit();
            this._tabPgBulb.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbFairingFactor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbTipFullness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbTipHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbFullnessLo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbFullnessHi)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbCutwaterHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // _tabWizard
            // 
            this._tabWizard.Controls.Add(this._tabPgDimensions);
            this._tabWizard.Controls.Add(this._tabPgHullForm);
            this._tabWizard.Controls.Add(this._tabPgBowTransom);
            this._tabWizard.Controls.Add(this._tabPgBulb);
            this._tabWizard.Location = new System.Drawing.Point(11, 52);
            this._tabWizard.Margin = new System.Windows.Forms.Padding(2);
            this._tabWizard.Name = "_tabWizard";
            this._tabWizard.SelectedIndex = 0;
            this._tabWizard.Size = new System.Drawing.Size(490, 300);
            this._tabWizard.TabIndex = 1;
            // 
            // _tabPgDimensions
            // 
            this._tabPgDimensions.Controls.Add(this._trackHeightTransom);
            this._tabPgDimensions.Controls.Add(this._trackDraft);
            this._tabPgDimensions.Controls.Add(this._trackDepthTrns);
            this._tabPgDimensions.Controls.Add(this._trackDepthBow);
            this._tabPgDimensions.Controls.Add(this._trackBOD);
            this._tabPgDimensions.Controls.Add(this._trackLOD);
            this._tabPgDimensions.Controls.Add(this._stcUnits4);
            this._tabPgDimensions.Controls.Add(this.label42);
            this._tabPgDimensions.Controls.Add(this._txtDepthTrns);
            this._tabPgDimensions.Controls.Add(this.label32);
            this._tabPgDimensions.Controls.Add(this.label12);
            this._tabPgDimensions.Controls.Add(this._sb_Cols);
            this._tabPgDimensions.Controls.Add(this._sb_Rows);
            this._tabPgDimensions.Controls.Add(this._stcUnits6);
            this._tabPgDimensions.Controls.Add(this._stcUnits5);
            this._tabPgDimensions.Controls.Add(this._stcUnits3);
            this._tabPgDimensions.Controls.Add(this._stcUnits2);
            this._tabPgDimensions.Controls.Add(this._stcUnits1);
            this._tabPgDimensions.Controls.Add(this.label5);
            this._tabPgDimensions.Controls.Add(this.label4);
            this._tabPgDimensions.Controls.Add(this.label3);
            this._tabPgDimensions.Controls.Add(this.label2);
            this._tabPgDimensions.Controls.Add(this._txtHeightTransom);
            this._tabPgDimensions.Controls.Add(this._txtDraft);
            this._tabPgDimensions.Controls.Add(this._txtDepthBow);
            this._tabPgDimensions.Controls.Add(this._txtBOD);
            this._tabPgDimensions.Controls.Add(this._txtLOD);
            this._tabPgDimensions.Controls.Add(this.label1);
            this._tabPgDimensions.Location = new System.Drawing.Point(4, 22);
            this._tabPgDimensions.Margin = new System.Windows.Forms.Padding(2);
            this._tabPgDimensions.Name = "_tabPgDimensions";
            this._tabPgDimensions.Padding = new System.Windows.Forms.Padding(2);
            this._tabPgDimensions.Size = new System.Drawing.Size(482, 244);
            this._tabPgDimensions.TabIndex = 0;
            this._tabPgDimensions.Text = "Dimensions";
            this._tabPgDimensions.UseVisualStyleBackColor = true;
            // 
            // _trackHeightTransom
            // 
            this._trackHeightTransom.AutoSize = false;
            this._trackHeightTransom.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackHeightTransom.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackHeightTransom.Location = new System.Drawing.Point(268, 133);
            this._trackHeightTransom.Margin = new System.Windows.Forms.Padding(2);
            this._trackHeightTransom.Name = "_trackHeightTransom";
            this._trackHeightTransom.Size = new System.Drawing.Size(125, 18);
            this._trackHeightTransom.TabIndex = 13;
            this._trackHeightTransom.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackHeightTransom.Value = 5;
            this._trackHeightTransom.Scroll += new System.EventHandler(this._trackBulbWidth_Scroll);
            this._trackHeightTransom.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackBulbWidth_MouseUp);
            // 
            // _trackDraft
            // 
            this._trackDraft.AutoSize = false;
            this._trackDraft.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDraft.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackDraft.Location = new System.Drawing.Point(268, 110);
            this._trackDraft.Margin = new System.Windows.Forms.Padding(2);
            this._trackDraft.Name = "_trackDraft";
            this._trackDraft.Size = new System.Drawing.Size(125, 18);
            this._trackDraft.TabIndex = 12;
            this._trackDraft.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackDraft.Value = 5;
            this._trackDraft.Scroll += new System.EventHandler(this._trackBulbWidth_Scroll);
            this._trackDraft.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackBulbWidth_MouseUp);
            // 
            // _trackDepthTrns
            // 
            this._trackDepthTrns.AutoSize = false;
            this._trackDepthTrns.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDepthTrns.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackDepthTrns.Location = new System.Drawing.Point(268, 87);
            this._trackDepthTrns.Margin = new System.Windows.Forms.Padding(2);
            this._trackDepthTrns.Name = "_trackDepthTrns";
            this._trackDepthTrns.Size = new System.Drawing.Size(125, 18);
            this._trackDepthTrns.TabIndex = 11;
            this._trackDepthTrns.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackDepthTrns.Value = 5;
            this._trackDepthTrns.Scroll += new System.EventHandler(this._trackBulbWidth_Scroll);
            this._trackDepthTrns.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackBulbWidth_MouseUp);
            // 
            // _trackDepthBow
            // 
            this._trackDepthBow.AutoSize = false;
            this._trackDepthBow.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDepthBow.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackDepthBow.Location = new System.Drawing.Point(268, 64);
            this._trackDepthBow.Margin = new System.Windows.Forms.Padding(2);
            this._trackDepthBow.Name = "_trackDepthBow";
            this._trackDepthBow.Size = new System.Drawing.Size(125, 18);
            this._trackDepthBow.TabIndex = 10;
            this._trackDepthBow.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackDepthBow.Value = 5;
            this._trackDepthBow.Scroll += new System.EventHandler(this._trackBulbWidth_Scroll);
            this._trackDepthBow.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackBulbWidth_MouseUp);
            // 
            // _trackBOD
            // 
            this._trackBOD.AutoSize = false;
            this._trackBOD.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBOD.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBOD.Location = new System.Drawing.Point(268, 41);
            this._trackBOD.Margin = new System.Windows.Forms.Padding(2);
            this._trackBOD.Name = "_trackBOD";
            this._trackBOD.Size = new System.Drawing.Size(125, 18);
            this._trackBOD.TabIndex = 9;
            this._trackBOD.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackBOD.Value = 5;
            this._trackBOD.Scroll += new System.EventHandler(this._trackBulbWidth_Scroll);
            this._trackBOD.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackBulbWidth_MouseUp);
            // 
            // _trackLOD
            // 
            this._trackLOD.AutoSize = false;
            this._trackLOD.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackLOD.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackLOD.Location = new System.Drawing.Point(268, 18);
            this._trackLOD.Margin = new System.Windows.Forms.Padding(2);
            this._trackLOD.Name = "_trackLOD";
            this._trackLOD.Size = new System.Drawing.Size(125, 18);
            this._trackLOD.TabIndex = 8;
            this._trackLOD.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackLOD.Value = 5;
            this._trackLOD.Scroll += new System.EventHandler(this._trackBulbWidth_Scroll);
            this._trackLOD.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackBulbWidth_MouseUp);
            // 
            // _stcUnits4
            // 
            this._stcUnits4.Location = new System.Drawing.Point(218, 90);
            this._stcUnits4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits4.Name = "_stcUnits4";
            this._stcUnits4.Size = new System.Drawing.Size(60, 14);
            this._stcUnits4.TabIndex = 37;
            this._stcUnits4.Text = "units";
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(9, 90);
            this.label42.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(94, 13);
            this.label42.TabIndex = 36;
            this.label42.Text = "Depth @ Transom";
            // 
            // _txtDepthTrns
            // 
            this._txtDepthTrns.Location = new System.Drawing.Point(139, 87);
            this._txtDepthTrns.Margin = new System.Windows.Forms.Padding(2);
            this._txtDepthTrns.Name = "_txtDepthTrns";
            this._txtDepthTrns.Size = new System.Drawing.Size(76, 20);
            this._txtDepthTrns.TabIndex = 3;
            this._txtDepthTrns.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(9, 188);
            this.label32.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(119, 13);
            this.label32.TabIndex = 26;
            this.label32.Text = "Number of Net Columns";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(9, 162);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(106, 13);
            this.label12.TabIndex = 25;
            this.label12.Text = "Number of Net Rows";
            // 
            // _sb_Cols
            // 
            this._sb_Cols.BackColor = System.Drawing.SystemColors.Control;
            this._sb_Cols.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._sb_Cols.Location = new System.Drawing.Point(153, 186);
            this._sb_Cols.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this._sb_Cols.Name = "_sb_Cols";
            this._sb_Cols.ReadOnly = true;
            this._sb_Cols.Size = new System.Drawing.Size(50, 20);
            this._sb_Cols.TabIndex = 7;
            this._sb_Cols.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._sb_Cols.ValueChanged += new System.EventHandler(this._txtBulbLength_Leave);
            this._sb_Cols.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _sb_Rows
            // 
            this._sb_Rows.BackColor = System.Drawing.SystemColors.Control;
            this._sb_Rows.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._sb_Rows.Location = new System.Drawing.Point(153, 160);
            this._sb_Rows.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._sb_Rows.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this._sb_Rows.Name = "_sb_Rows";
            this._sb_Rows.ReadOnly = true;
            this._sb_Rows.Size = new System.Drawing.Size(50, 20);
            this._sb_Rows.TabIndex = 6;
            this._sb_Rows.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this._sb_Rows.ValueChanged += new System.EventHandler(this._txtBulbLength_Leave);
            this._sb_Rows.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _stcUnits6
            // 
            this._stcUnits6.Location = new System.Drawing.Point(218, 137);
            this._stcUnits6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits6.Name = "_stcUnits6";
            this._stcUnits6.Size = new System.Drawing.Size(60, 14);
            this._stcUnits6.TabIndex = 34;
            this._stcUnits6.Text = "units";
            // 
            // _stcUnits5
            // 
            this._stcUnits5.Location = new System.Drawing.Point(218, 114);
            this._stcUnits5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits5.Name = "_stcUnits5";
            this._stcUnits5.Size = new System.Drawing.Size(60, 14);
            this._stcUnits5.TabIndex = 33;
            this._stcUnits5.Text = "units";
            // 
            // _stcUnits3
            // 
            this._stcUnits3.Location = new System.Drawing.Point(218, 66);
            this._stcUnits3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits3.Name = "_stcUnits3";
            this._stcUnits3.Size = new System.Drawing.Size(60, 14);
            this._stcUnits3.TabIndex = 32;
            this._stcUnits3.Text = "units";
            // 
            // _stcUnits2
            // 
            this._stcUnits2.Location = new System.Drawing.Point(218, 42);
            this._stcUnits2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits2.Name = "_stcUnits2";
            this._stcUnits2.Size = new System.Drawing.Size(60, 14);
            this._stcUnits2.TabIndex = 31;
            this._stcUnits2.Text = "units";
            // 
            // _stcUnits1
            // 
            this._stcUnits1.Location = new System.Drawing.Point(218, 19);
            this._stcUnits1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits1.Name = "_stcUnits1";
            this._stcUnits1.Size = new System.Drawing.Size(60, 14);
            this._stcUnits1.TabIndex = 30;
            this._stcUnits1.Text = "units";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 137);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(125, 13);
            this.label5.TabIndex = 24;
            this.label5.Text = "Transom Height (abv BL)";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 114);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(30, 13);
            this.label4.TabIndex = 23;
            this.label4.Text = "Draft";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 66);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(74, 13);
            this.label3.TabIndex = 22;
            this.label3.Text = "Depth @ Bow";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 42);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "Beam On Deck";
            // 
            // _txtHeightTransom
            // 
            this._txtHeightTransom.Location = new System.Drawing.Point(139, 135);
            this._txtHeightTransom.Margin = new System.Windows.Forms.Padding(2);
            this._txtHeightTransom.Name = "_txtHeightTransom";
            this._txtHeightTransom.Size = new System.Drawing.Size(76, 20);
            this._txtHeightTransom.TabIndex = 5;
            this._txtHeightTransom.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtDraft
            // 
            this._txtDraft.Location = new System.Drawing.Point(139, 111);
            this._txtDraft.Margin = new System.Windows.Forms.Padding(2);
            this._txtDraft.Name = "_txtDraft";
            this._txtDraft.Size = new System.Drawing.Size(76, 20);
            this._txtDraft.TabIndex = 4;
            this._txtDraft.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtDepthBow
            // 
            this._txtDepthBow.Location = new System.Drawing.Point(139, 63);
            this._txtDepthBow.Margin = new System.Windows.Forms.Padding(2);
            this._txtDepthBow.Name = "_txtDepthBow";
            this._txtDepthBow.Size = new System.Drawing.Size(76, 20);
            this._txtDepthBow.TabIndex = 2;
            this._txtDepthBow.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtBOD
            // 
            this._txtBOD.Location = new System.Drawing.Point(139, 40);
            this._txtBOD.Margin = new System.Windows.Forms.Padding(2);
            this._txtBOD.Name = "_txtBOD";
            this._txtBOD.Size = new System.Drawing.Size(76, 20);
            this._txtBOD.TabIndex = 1;
            this._txtBOD.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtLOD
            // 
            this._txtLOD.Location = new System.Drawing.Point(139, 16);
            this._txtLOD.Margin = new System.Windows.Forms.Padding(2);
            this._txtLOD.Name = "_txtLOD";
            this._txtLOD.Size = new System.Drawing.Size(76, 20);
            this._txtLOD.TabIndex = 0;
            this._txtLOD.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 19);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Length On Deck";
            // 
            // _tabPgHullForm
            // 
            this._tabPgHullForm.Controls.Add(this._trackSheerHeight);
            this._tabPgHullForm.Controls.Add(this._txtSheerHght);
            this._tabPgHullForm.Controls.Add(this._trackSheerHeightPos);
            this._tabPgHullForm.Controls.Add(this._txtSheerHghtPos);
            this._tabPgHullForm.Controls.Add(this.label33);
            this._tabPgHullForm.Controls.Add(this.label40);
            this._tabPgHullForm.Controls.Add(this._trackDkTaperFwd);
            this._tabPgHullForm.Controls.Add(this._trackDkTaperAft);
            this._tabPgHullForm.Controls.Add(this.label25);
            this._tabPgHullForm.Controls.Add(this._txtDkTaperAft);
            this._tabPgHullForm.Controls.Add(this.label26);
            this._tabPgHullForm.Controls.Add(this.label31);
            this._tabPgHullForm.Controls.Add(this._txtDkTaperFwd);
            this._tabPgHullForm.Controls.Add(this._trackXAx);
            this._tabPgHullForm.Controls.Add(this.label9);
            this._tabPgHullForm.Controls.Add(this._txtXAx);
            this._tabPgHullForm.Controls.Add(this._trackPrism);
            this._tabPgHullForm.Controls.Add(this.label39);
            this._tabPgHullForm.Controls.Add(this._txtPrism);
            this._tabPgHullForm.Controls.Add(this._trackSlopeFwd);
            this._tabPgHullForm.Controls.Add(this._trackSlopeMid);
            this._tabPgHullForm.Controls.Add(this._trackSlopeAft);
            this._tabPgHullForm.Controls.Add(this.label34);
            this._tabPgHullForm.Controls.Add(this.label35);
            this._tabPgHullForm.Controls.Add(this.label36);
            this._tabPgHullForm.Controls.Add(this._txtSlopeAft);
            this._tabPgHullForm.Controls.Add(this._txtSlopeMid);
            this._tabPgHullForm.Controls.Add(this._txtSlopeFwd);
            this._tabPgHullForm.Controls.Add(this.label37);
            this._tabPgHullForm.Controls.Add(this._trackFlareFwd);
            this._tabPgHullForm.Controls.Add(this._trackFlareMid);
            this._tabPgHullForm.Controls.Add(this._trackFlareAft);
            this._tabPgHullForm.Controls.Add(this.label30);
            this._tabPgHullForm.Controls.Add(this.label29);
            this._tabPgHullForm.Controls.Add(this.label28);
            this._tabPgHullForm.Controls.Add(this._txtFlareAft);
            this._tabPgHullForm.Controls.Add(this._txtFlareMid);
            this._tabPgHullForm.Controls.Add(this._txtFlareFwd);
            this._tabPgHullForm.Controls.Add(this.label27);
            this._tabPgHullForm.Controls.Add(this._trackDeadriseFwd);
            this._tabPgHullForm.Controls.Add(this._trackDeadriseMid);
            this._tabPgHullForm.Controls.Add(this._trackDeadriseAft);
            this._tabPgHullForm.Controls.Add(this.label19);
            this._tabPgHullForm.Controls.Add(this.label20);
            this._tabPgHullForm.Controls.Add(this.label21);
            this._tabPgHullForm.Controls.Add(this._txtDeadriseAft);
            this._tabPgHullForm.Controls.Add(this._txtDeadriseMid);
            this._tabPgHullForm.Controls.Add(this._txtDeadriseFwd);
            this._tabPgHullForm.Controls.Add(this._trackSecTightFwd);
            this._tabPgHullForm.Controls.Add(this._trackSecTightMid);
            this._tabPgHullForm.Controls.Add(this._trackSecTightAft);
            this._tabPgHullForm.Controls.Add(this.label18);
            this._tabPgHullForm.Controls.Add(this.label17);
            this._tabPgHullForm.Controls.Add(this.label16);
            this._tabPgHullForm.Controls.Add(this._txtTightAft);
            this._tabPgHullForm.Controls.Add(this.label14);
            this._tabPgHullForm.Controls.Add(this.label13);
            this._tabPgHullForm.Controls.Add(this._txtTightMid);
            this._tabPgHullForm.Controls.Add(this._txtTightFwd);
            this._tabPgHullForm.Location = new System.Drawing.Point(4, 22);
            this._tabPgHullForm.Margin = new System.Windows.Forms.Padding(2);
            this._tabPgHullForm.Name = "_tabPgHullForm";
            this._tabPgHullForm.Padding = new System.Windows.Forms.Padding(2);
            this._tabPgHullForm.Size = new System.Drawing.Size(482, 244);
            this._tabPgHullForm.TabIndex = 1;
            this._tabPgHullForm.Text = "Hull Form";
            this._tabPgHullForm.UseVisualStyleBackColor = true;
            // 
            // _trackSheerHeight
            // 
            this._trackSheerHeight.AutoSize = false;
            this._trackSheerHeight.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackSheerHeight.Location = new System.Drawing.Point(169, 161);
            this._trackSheerHeight.Margin = new System.Windows.Forms.Padding(2);
            this._trackSheerHeight.Maximum = 12;
            this._trackSheerHeight.Name = "_trackSheerHeight";
            this._trackSheerHeight.Size = new System.Drawing.Size(110, 18);
            this._trackSheerHeight.TabIndex = 41;
            this._trackSheerHeight.TabStop = false;
            this._trackSheerHeight.TickFrequency = 2;
            this._trackSheerHeight.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _txtSheerHght
            // 
            this._txtSheerHght.Location = new System.Drawing.Point(133, 160);
            this._txtSheerHght.Margin = new System.Windows.Forms.Padding(2);
            this._txtSheerHght.Name = "_txtSheerHght";
            this._txtSheerHght.Size = new System.Drawing.Size(32, 20);
            this._txtSheerHght.TabIndex = 40;
            this._txtSheerHght.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _trackSheerHeightPos
            // 
            this._trackSheerHeightPos.AutoSize = false;
            this._trackSheerHeightPos.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackSheerHeightPos.Location = new System.Drawing.Point(169, 185);
            this._trackSheerHeightPos.Margin = new System.Windows.Forms.Padding(2);
            this._trackSheerHeightPos.Maximum = 20;
            this._trackSheerHeightPos.Name = "_trackSheerHeightPos";
            this._trackSheerHeightPos.Size = new System.Drawing.Size(110, 18);
            this._trackSheerHeightPos.TabIndex = 43;
            this._trackSheerHeightPos.TabStop = false;
            this._trackSheerHeightPos.TickFrequency = 2;
            this._trackSheerHeightPos.Value = 10;
            this._trackSheerHeightPos.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _txtSheerHghtPos
            // 
            this._txtSheerHghtPos.Location = new System.Drawing.Point(133, 184);
            this._txtSheerHghtPos.Margin = new System.Windows.Forms.Padding(2);
            this._txtSheerHghtPos.Name = "_txtSheerHghtPos";
            this._txtSheerHghtPos.Size = new System.Drawing.Size(32, 20);
            this._txtSheerHghtPos.TabIndex = 42;
            this._txtSheerHghtPos.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(8, 186);
            this.label33.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(109, 13);
            this.label33.TabIndex = 84;
            this.label33.Text = "Sheer Height Position";
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(8, 163);
            this.label40.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(69, 13);
            this.label40.TabIndex = 83;
            this.label40.Text = "Sheer Height";
            // 
            // _trackDkTaperFwd
            // 
            this._trackDkTaperFwd.AutoSize = false;
            this._trackDkTaperFwd.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDkTaperFwd.Location = new System.Drawing.Point(169, 209);
            this._trackDkTaperFwd.Margin = new System.Windows.Forms.Padding(2);
            this._trackDkTaperFwd.Name = "_trackDkTaperFwd";
            this._trackDkTaperFwd.Size = new System.Drawing.Size(110, 18);
            this._trackDkTaperFwd.TabIndex = 45;
            this._trackDkTaperFwd.TabStop = false;
            this._trackDkTaperFwd.Value = 2;
            this._trackDkTaperFwd.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackDkTaperAft
            // 
            this._trackDkTaperAft.AutoSize = false;
            this._trackDkTaperAft.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDkTaperAft.Location = new System.Drawing.Point(365, 209);
            this._trackDkTaperAft.Margin = new System.Windows.Forms.Padding(2);
            this._trackDkTaperAft.Name = "_trackDkTaperAft";
            this._trackDkTaperAft.Size = new System.Drawing.Size(110, 18);
            this._trackDkTaperAft.TabIndex = 47;
            this._trackDkTaperAft.TabStop = false;
            this._trackDkTaperAft.Value = 5;
            this._trackDkTaperAft.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(307, 210);
            this.label25.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(20, 13);
            this.label25.TabIndex = 78;
            this.label25.Text = "Aft";
            // 
            // _txtDkTaperAft
            // 
            this._txtDkTaperAft.Location = new System.Drawing.Point(330, 208);
            this._txtDkTaperAft.Margin = new System.Windows.Forms.Padding(2);
            this._txtDkTaperAft.Name = "_txtDkTaperAft";
            this._txtDkTaperAft.Size = new System.Drawing.Size(32, 20);
            this._txtDkTaperAft.TabIndex = 46;
            this._txtDkTaperAft.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(104, 210);
            this.label26.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(27, 13);
            this.label26.TabIndex = 77;
            this.label26.Text = "Fwd";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(8, 210);
            this.label31.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(45, 13);
            this.label31.TabIndex = 76;
            this.label31.Text = "Fullness";
            // 
            // _txtDkTaperFwd
            // 
            this._txtDkTaperFwd.Location = new System.Drawing.Point(133, 208);
            this._txtDkTaperFwd.Margin = new System.Windows.Forms.Padding(2);
            this._txtDkTaperFwd.Name = "_txtDkTaperFwd";
            this._txtDkTaperFwd.Size = new System.Drawing.Size(32, 20);
            this._txtDkTaperFwd.TabIndex = 44;
            this._txtDkTaperFwd.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _trackXAx
            // 
            this._trackXAx.AutoSize = false;
            this._trackXAx.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackXAx.Location = new System.Drawing.Point(169, 17);
            this._trackXAx.Margin = new System.Windows.Forms.Padding(2);
            this._trackXAx.Maximum = 20;
            this._trackXAx.Name = "_trackXAx";
            this._trackXAx.Size = new System.Drawing.Size(110, 18);
            this._trackXAx.TabIndex = 13;
            this._trackXAx.TabStop = false;
            this._trackXAx.TickFrequency = 2;
            this._trackXAx.Value = 10;
            this._trackXAx.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 19);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(96, 13);
            this.label9.TabIndex = 71;
            this.label9.Text = "Max Area Location";
            // 
            // _txtXAx
            // 
            this._txtXAx.Location = new System.Drawing.Point(133, 16);
            this._txtXAx.Margin = new System.Windows.Forms.Padding(2);
            this._txtXAx.Name = "_txtXAx";
            this._txtXAx.Size = new System.Drawing.Size(32, 20);
            this._txtXAx.TabIndex = 12;
            this._txtXAx.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _trackPrism
            // 
            this._trackPrism.AutoSize = false;
            this._trackPrism.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackPrism.Location = new System.Drawing.Point(169, 41);
            this._trackPrism.Margin = new System.Windows.Forms.Padding(2);
            this._trackPrism.Maximum = 20;
            this._trackPrism.Name = "_trackPrism";
            this._trackPrism.Size = new System.Drawing.Size(110, 18);
            this._trackPrism.TabIndex = 15;
            this._trackPrism.TabStop = false;
            this._trackPrism.TickFrequency = 2;
            this._trackPrism.Value = 10;
            this._trackPrism.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(8, 43);
            this.label39.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(116, 13);
            this.label39.TabIndex = 68;
            this.label39.Text = "Long\'l Prismatic Control";
            // 
            // _txtPrism
            // 
            this._txtPrism.Location = new System.Drawing.Point(133, 40);
            this._txtPrism.Margin = new System.Windows.Forms.Padding(2);
            this._txtPrism.Name = "_txtPrism";
            this._txtPrism.Size = new System.Drawing.Size(32, 20);
            this._txtPrism.TabIndex = 14;
            this._txtPrism.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _trackSlopeFwd
            // 
            this._trackSlopeFwd.AutoSize = false;
            this._trackSlopeFwd.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackSlopeFwd.Location = new System.Drawing.Point(169, 113);
            this._trackSlopeFwd.Margin = new System.Windows.Forms.Padding(2);
            this._trackSlopeFwd.Name = "_trackSlopeFwd";
            this._trackSlopeFwd.Size = new System.Drawing.Size(56, 18);
            this._trackSlopeFwd.TabIndex = 29;
            this._trackSlopeFwd.TabStop = false;
            this._trackSlopeFwd.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackSlopeMid
            // 
            this._trackSlopeMid.AutoSize = false;
            this._trackSlopeMid.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackSlopeMid.Location = new System.Drawing.Point(292, 113);
            this._trackSlopeMid.Margin = new System.Windows.Forms.Padding(2);
            this._trackSlopeMid.Name = "_trackSlopeMid";
            this._trackSlopeMid.Size = new System.Drawing.Size(56, 18);
            this._trackSlopeMid.TabIndex = 31;
            this._trackSlopeMid.TabStop = false;
            this._trackSlopeMid.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackSlopeAft
            // 
            this._trackSlopeAft.AutoSize = false;
            this._trackSlopeAft.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackSlopeAft.Location = new System.Drawing.Point(417, 113);
            this._trackSlopeAft.Margin = new System.Windows.Forms.Padding(2);
            this._trackSlopeAft.Name = "_trackSlopeAft";
            this._trackSlopeAft.Size = new System.Drawing.Size(56, 18);
            this._trackSlopeAft.TabIndex = 33;
            this._trackSlopeAft.TabStop = false;
            this._trackSlopeAft.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(229, 115);
            this.label34.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(24, 13);
            this.label34.TabIndex = 60;
            this.label34.Text = "Mid";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(353, 115);
            this.label35.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(20, 13);
            this.label35.TabIndex = 61;
            this.label35.Text = "Aft";
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(104, 115);
            this.label36.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(27, 13);
            this.label36.TabIndex = 59;
            this.label36.Text = "Fwd";
            // 
            // _txtSlopeAft
            // 
            this._txtSlopeAft.Location = new System.Drawing.Point(382, 112);
            this._txtSlopeAft.Margin = new System.Windows.Forms.Padding(2);
            this._txtSlopeAft.Name = "_txtSlopeAft";
            this._txtSlopeAft.Size = new System.Drawing.Size(32, 20);
            this._txtSlopeAft.TabIndex = 32;
            this._txtSlopeAft.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtSlopeMid
            // 
            this._txtSlopeMid.Location = new System.Drawing.Point(257, 112);
            this._txtSlopeMid.Margin = new System.Windows.Forms.Padding(2);
            this._txtSlopeMid.Name = "_txtSlopeMid";
            this._txtSlopeMid.Size = new System.Drawing.Size(32, 20);
            this._txtSlopeMid.TabIndex = 30;
            this._txtSlopeMid.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtSlopeFwd
            // 
            this._txtSlopeFwd.Location = new System.Drawing.Point(133, 112);
            this._txtSlopeFwd.Margin = new System.Windows.Forms.Padding(2);
            this._txtSlopeFwd.Name = "_txtSlopeFwd";
            this._txtSlopeFwd.Size = new System.Drawing.Size(32, 20);
            this._txtSlopeFwd.TabIndex = 28;
            this._txtSlopeFwd.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(8, 115);
            this.label37.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(58, 13);
            this.label37.TabIndex = 58;
            this.label37.Text = "Side Slope";
            // 
            // _trackFlareFwd
            // 
            this._trackFlareFwd.AutoSize = false;
            this._trackFlareFwd.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackFlareFwd.Location = new System.Drawing.Point(169, 137);
            this._trackFlareFwd.Margin = new System.Windows.Forms.Padding(2);
            this._trackFlareFwd.Name = "_trackFlareFwd";
            this._trackFlareFwd.Size = new System.Drawing.Size(56, 18);
            this._trackFlareFwd.TabIndex = 35;
            this._trackFlareFwd.TabStop = false;
            this._trackFlareFwd.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackFlareMid
            // 
            this._trackFlareMid.AutoSize = false;
            this._trackFlareMid.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackFlareMid.Location = new System.Drawing.Point(292, 137);
            this._trackFlareMid.Margin = new System.Windows.Forms.Padding(2);
            this._trackFlareMid.Name = "_trackFlareMid";
            this._trackFlareMid.Size = new System.Drawing.Size(56, 18);
            this._trackFlareMid.TabIndex = 37;
            this._trackFlareMid.TabStop = false;
            this._trackFlareMid.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackFlareAft
            // 
            this._trackFlareAft.AutoSize = false;
            this._trackFlareAft.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackFlareAft.Location = new System.Drawing.Point(417, 137);
            this._trackFlareAft.Margin = new System.Windows.Forms.Padding(2);
            this._trackFlareAft.Name = "_trackFlareAft";
            this._trackFlareAft.Size = new System.Drawing.Size(56, 18);
            this._trackFlareAft.TabIndex = 39;
            this._trackFlareAft.TabStop = false;
            this._trackFlareAft.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(229, 138);
            this.label30.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(24, 13);
            this.label30.TabIndex = 64;
            this.label30.Text = "Mid";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(353, 138);
            this.label29.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(20, 13);
            this.label29.TabIndex = 65;
            this.label29.Text = "Aft";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(104, 138);
            this.label28.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(27, 13);
            this.label28.TabIndex = 63;
            this.label28.Text = "Fwd";
            // 
            // _txtFlareAft
            // 
            this._txtFlareAft.Location = new System.Drawing.Point(382, 136);
            this._txtFlareAft.Margin = new System.Windows.Forms.Padding(2);
            this._txtFlareAft.Name = "_txtFlareAft";
            this._txtFlareAft.Size = new System.Drawing.Size(32, 20);
            this._txtFlareAft.TabIndex = 38;
            this._txtFlareAft.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtFlareMid
            // 
            this._txtFlareMid.Location = new System.Drawing.Point(257, 136);
            this._txtFlareMid.Margin = new System.Windows.Forms.Padding(2);
            this._txtFlareMid.Name = "_txtFlareMid";
            this._txtFlareMid.Size = new System.Drawing.Size(32, 20);
            this._txtFlareMid.TabIndex = 36;
            this._txtFlareMid.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtFlareFwd
            // 
            this._txtFlareFwd.Location = new System.Drawing.Point(133, 136);
            this._txtFlareFwd.Margin = new System.Windows.Forms.Padding(2);
            this._txtFlareFwd.Name = "_txtFlareFwd";
            this._txtFlareFwd.Size = new System.Drawing.Size(32, 20);
            this._txtFlareFwd.TabIndex = 34;
            this._txtFlareFwd.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(8, 139);
            this.label27.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(30, 13);
            this.label27.TabIndex = 62;
            this.label27.Text = "Flare";
            // 
            // _trackDeadriseFwd
            // 
            this._trackDeadriseFwd.AutoSize = false;
            this._trackDeadriseFwd.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDeadriseFwd.Location = new System.Drawing.Point(169, 89);
            this._trackDeadriseFwd.Margin = new System.Windows.Forms.Padding(2);
            this._trackDeadriseFwd.Name = "_trackDeadriseFwd";
            this._trackDeadriseFwd.Size = new System.Drawing.Size(56, 18);
            this._trackDeadriseFwd.TabIndex = 23;
            this._trackDeadriseFwd.TabStop = false;
            this._trackDeadriseFwd.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackDeadriseMid
            // 
            this._trackDeadriseMid.AutoSize = false;
            this._trackDeadriseMid.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDeadriseMid.Location = new System.Drawing.Point(292, 89);
            this._trackDeadriseMid.Margin = new System.Windows.Forms.Padding(2);
            this._trackDeadriseMid.Name = "_trackDeadriseMid";
            this._trackDeadriseMid.Size = new System.Drawing.Size(56, 18);
            this._trackDeadriseMid.TabIndex = 25;
            this._trackDeadriseMid.TabStop = false;
            this._trackDeadriseMid.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackDeadriseAft
            // 
            this._trackDeadriseAft.AutoSize = false;
            this._trackDeadriseAft.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDeadriseAft.Location = new System.Drawing.Point(417, 89);
            this._trackDeadriseAft.Margin = new System.Windows.Forms.Padding(2);
            this._trackDeadriseAft.Name = "_trackDeadriseAft";
            this._trackDeadriseAft.Size = new System.Drawing.Size(56, 18);
            this._trackDeadriseAft.TabIndex = 27;
            this._trackDeadriseAft.TabStop = false;
            this._trackDeadriseAft.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(229, 91);
            this.label19.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(24, 13);
            this.label19.TabIndex = 56;
            this.label19.Text = "Mid";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(353, 91);
            this.label20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(20, 13);
            this.label20.TabIndex = 57;
            this.label20.Text = "Aft";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(104, 91);
            this.label21.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(27, 13);
            this.label21.TabIndex = 55;
            this.label21.Text = "Fwd";
            // 
            // _txtDeadriseAft
            // 
            this._txtDeadriseAft.Location = new System.Drawing.Point(382, 88);
            this._txtDeadriseAft.Margin = new System.Windows.Forms.Padding(2);
            this._txtDeadriseAft.Name = "_txtDeadriseAft";
            this._txtDeadriseAft.Size = new System.Drawing.Size(32, 20);
            this._txtDeadriseAft.TabIndex = 26;
            this._txtDeadriseAft.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtDeadriseMid
            // 
            this._txtDeadriseMid.Location = new System.Drawing.Point(257, 88);
            this._txtDeadriseMid.Margin = new System.Windows.Forms.Padding(2);
            this._txtDeadriseMid.Name = "_txtDeadriseMid";
            this._txtDeadriseMid.Size = new System.Drawing.Size(32, 20);
            this._txtDeadriseMid.TabIndex = 24;
            this._txtDeadriseMid.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtDeadriseFwd
            // 
            this._txtDeadriseFwd.Location = new System.Drawing.Point(133, 88);
            this._txtDeadriseFwd.Margin = new System.Windows.Forms.Padding(2);
            this._txtDeadriseFwd.Name = "_txtDeadriseFwd";
            this._txtDeadriseFwd.Size = new System.Drawing.Size(32, 20);
            this._txtDeadriseFwd.TabIndex = 22;
            this._txtDeadriseFwd.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _trackSecTightFwd
            // 
            this._trackSecTightFwd.AutoSize = false;
            this._trackSecTightFwd.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackSecTightFwd.Location = new System.Drawing.Point(169, 65);
            this._trackSecTightFwd.Margin = new System.Windows.Forms.Padding(2);
            this._trackSecTightFwd.Name = "_trackSecTightFwd";
            this._trackSecTightFwd.Size = new System.Drawing.Size(56, 18);
            this._trackSecTightFwd.TabIndex = 17;
            this._trackSecTightFwd.TabStop = false;
            this._trackSecTightFwd.Value = 8;
            this._trackSecTightFwd.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackSecTightMid
            // 
            this._trackSecTightMid.AutoSize = false;
            this._trackSecTightMid.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackSecTightMid.Location = new System.Drawing.Point(292, 65);
            this._trackSecTightMid.Margin = new System.Windows.Forms.Padding(2);
            this._trackSecTightMid.Name = "_trackSecTightMid";
            this._trackSecTightMid.Size = new System.Drawing.Size(56, 18);
            this._trackSecTightMid.TabIndex = 19;
            this._trackSecTightMid.TabStop = false;
            this._trackSecTightMid.Value = 2;
            this._trackSecTightMid.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackSecTightAft
            // 
            this._trackSecTightAft.AutoSize = false;
            this._trackSecTightAft.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackSecTightAft.Location = new System.Drawing.Point(417, 65);
            this._trackSecTightAft.Margin = new System.Windows.Forms.Padding(2);
            this._trackSecTightAft.Name = "_trackSecTightAft";
            this._trackSecTightAft.Size = new System.Drawing.Size(56, 18);
            this._trackSecTightAft.TabIndex = 21;
            this._trackSecTightAft.TabStop = false;
            this._trackSecTightAft.Value = 8;
            this._trackSecTightAft.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(229, 66);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(24, 13);
            this.label18.TabIndex = 52;
            this.label18.Text = "Mid";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(353, 66);
            this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(20, 13);
            this.label17.TabIndex = 53;
            this.label17.Text = "Aft";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(104, 66);
            this.label16.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(27, 13);
            this.label16.TabIndex = 51;
            this.label16.Text = "Fwd";
            // 
            // _txtTightAft
            // 
            this._txtTightAft.Location = new System.Drawing.Point(382, 64);
            this._txtTightAft.Margin = new System.Windows.Forms.Padding(2);
            this._txtTightAft.Name = "_txtTightAft";
            this._txtTightAft.Size = new System.Drawing.Size(32, 20);
            this._txtTightAft.TabIndex = 20;
            this._txtTightAft.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(8, 66);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(92, 13);
            this.label14.TabIndex = 50;
            this.label14.Text = "Section Tightness";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(8, 91);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(49, 13);
            this.label13.TabIndex = 54;
            this.label13.Text = "Deadrise";
            // 
            // _txtTightMid
            // 
            this._txtTightMid.Location = new System.Drawing.Point(257, 64);
            this._txtTightMid.Margin = new System.Windows.Forms.Padding(2);
            this._txtTightMid.Name = "_txtTightMid";
            this._txtTightMid.Size = new System.Drawing.Size(32, 20);
            this._txtTightMid.TabIndex = 18;
            this._txtTightMid.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtTightFwd
            // 
            this._txtTightFwd.Location = new System.Drawing.Point(133, 64);
            this._txtTightFwd.Margin = new System.Windows.Forms.Padding(2);
            this._txtTightFwd.Name = "_txtTightFwd";
            this._txtTightFwd.Size = new System.Drawing.Size(32, 20);
            this._txtTightFwd.TabIndex = 16;
            this._txtTightFwd.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _tabPgBowTransom
            // 
            this._tabPgBowTransom.Controls.Add(this._trackBowCurve);
            this._tabPgBowTransom.Controls.Add(this.label38);
            this._tabPgBowTransom.Controls.Add(this._txtBowCurve);
            this._tabPgBowTransom.Controls.Add(this.label23);
            this._tabPgBowTransom.Controls.Add(this._trackKeelRiseRateFwd);
            this._tabPgBowTransom.Controls.Add(this._trackKeelRiseRateAft);
            this._tabPgBowTransom.Controls.Add(this.label22);
            this._tabPgBowTransom.Controls.Add(this._txtKeelRiseRateAft);
            this._tabPgBowTransom.Controls.Add(this._txtKeelRiseRateFwd);
            this._tabPgBowTransom.Controls.Add(this._trackKeelRisePt);
            this._tabPgBowTransom.Controls.Add(this.label15);
            this._tabPgBowTransom.Controls.Add(this._txtKeelRisePt);
            this._tabPgBowTransom.Controls.Add(this._trackForefoot);
            this._tabPgBowTransom.Controls.Add(this.label11);
            this._tabPgBowTransom.Controls.Add(this._txtForefoot);
            this._tabPgBowTransom.Controls.Add(this._trackTransomBeam);
            this._tabPgBowTransom.Controls.Add(this._trackTransomRake);
            this._tabPgBowTransom.Controls.Add(this._trackStemRake);
            this._tabPgBowTransom.Controls.Add(this._trackBowRound);
            this._tabPgBowTransom.Controls.Add(this.label10);
            this._tabPgBowTransom.Controls.Add(this.label8);
            this._tabPgBowTransom.Controls.Add(this.label7);
            this._tabPgBowTransom.Controls.Add(this.label6);
            this._tabPgBowTransom.Controls.Add(this._txtBowRound);
            this._tabPgBowTransom.Controls.Add(this._txtBeamTransom);
            this._tabPgBowTransom.Controls.Add(this._txtTransomRake);
            this._tabPgBowTransom.Controls.Add(this._txtStemRake);
            this._tabPgBowTransom.Location = new System.Drawing.Point(4, 22);
            this._tabPgBowTransom.Margin = new System.Windows.Forms.Padding(2);
            this._tabPgBowTransom.Name = "_tabPgBowTransom";
            this._tabPgBowTransom.Padding = new System.Windows.Forms.Padding(2);
            this._tabPgBowTransom.Size = new System.Drawing.Size(482, 244);
            this._tabPgBowTransom.TabIndex = 2;
            this._tabPgBowTransom.Text = "Bow / Transom";
            this._tabPgBowTransom.UseVisualStyleBackColor = true;
            // 
            // _trackBowCurve
            // 
            this._trackBowCurve.AutoSize = false;
            this._trackBowCurve.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBowCurve.Location = new System.Drawing.Point(169, 41);
            this._trackBowCurve.Margin = new System.Windows.Forms.Padding(2);
            this._trackBowCurve.Minimum = -10;
            this._trackBowCurve.Name = "_trackBowCurve";
            this._trackBowCurve.Size = new System.Drawing.Size(110, 18);
            this._trackBowCurve.TabIndex = 3;
            this._trackBowCurve.TabStop = false;
            this._trackBowCurve.TickFrequency = 2;
            this._trackBowCurve.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(8, 43);
            this.label38.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(80, 13);
            this.label38.TabIndex = 31;
            this.label38.Text = "Stem Curvature";
            // 
            // _txtBowCurve
            // 
            this._txtBowCurve.Location = new System.Drawing.Point(133, 40);
            this._txtBowCurve.Margin = new System.Windows.Forms.Padding(2);
            this._txtBowCurve.Name = "_txtBowCurve";
            this._txtBowCurve.Size = new System.Drawing.Size(32, 20);
            this._txtBowCurve.TabIndex = 2;
            this._txtBowCurve.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(353, 163);
            this.label23.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(28, 13);
            this.label23.TabIndex = 42;
            this.label23.Text = "Vel1";
            // 
            // _trackKeelRiseRateFwd
            // 
            this._trackKeelRiseRateFwd.AutoSize = false;
            this._trackKeelRiseRateFwd.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackKeelRiseRateFwd.Location = new System.Drawing.Point(292, 161);
            this._trackKeelRiseRateFwd.Margin = new System.Windows.Forms.Padding(2);
            this._trackKeelRiseRateFwd.Name = "_trackKeelRiseRateFwd";
            this._trackKeelRiseRateFwd.Size = new System.Drawing.Size(56, 18);
            this._trackKeelRiseRateFwd.TabIndex = 21;
            this._trackKeelRiseRateFwd.TabStop = false;
            this._trackKeelRiseRateFwd.Value = 5;
            this._trackKeelRiseRateFwd.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackKeelRiseRateAft
            // 
            this._trackKeelRiseRateAft.AutoSize = false;
            this._trackKeelRiseRateAft.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackKeelRiseRateAft.Location = new System.Drawing.Point(419, 161);
            this._trackKeelRiseRateAft.Margin = new System.Windows.Forms.Padding(2);
            this._trackKeelRiseRateAft.Name = "_trackKeelRiseRateAft";
            this._trackKeelRiseRateAft.Size = new System.Drawing.Size(56, 18);
            this._trackKeelRiseRateAft.TabIndex = 23;
            this._trackKeelRiseRateAft.TabStop = false;
            this._trackKeelRiseRateAft.Value = 5;
            this._trackKeelRiseRateAft.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(229, 163);
            this.label22.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(28, 13);
            this.label22.TabIndex = 41;
            this.label22.Text = "Vel0";
            // 
            // _txtKeelRiseRateAft
            // 
            this._txtKeelRiseRateAft.Location = new System.Drawing.Point(384, 160);
            this._txtKeelRiseRateAft.Margin = new System.Windows.Forms.Padding(2);
            this._txtKeelRiseRateAft.Name = "_txtKeelRiseRateAft";
            this._txtKeelRiseRateAft.Size = new System.Drawing.Size(32, 20);
            this._txtKeelRiseRateAft.TabIndex = 22;
            this._txtKeelRiseRateAft.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtKeelRiseRateFwd
            // 
            this._txtKeelRiseRateFwd.Location = new System.Drawing.Point(257, 160);
            this._txtKeelRiseRateFwd.Margin = new System.Windows.Forms.Padding(2);
            this._txtKeelRiseRateFwd.Name = "_txtKeelRiseRateFwd";
            this._txtKeelRiseRateFwd.Size = new System.Drawing.Size(32, 20);
            this._txtKeelRiseRateFwd.TabIndex = 20;
            this._txtKeelRiseRateFwd.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _trackKeelRisePt
            // 
            this._trackKeelRisePt.AutoSize = false;
            this._trackKeelRisePt.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackKeelRisePt.Location = new System.Drawing.Point(169, 161);
            this._trackKeelRisePt.Margin = new System.Windows.Forms.Padding(2);
            this._trackKeelRisePt.Name = "_trackKeelRisePt";
            this._trackKeelRisePt.Size = new System.Drawing.Size(56, 18);
            this._trackKeelRisePt.TabIndex = 19;
            this._trackKeelRisePt.TabStop = false;
            this._trackKeelRisePt.Value = 5;
            this._trackKeelRisePt.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(8, 163);
            this.label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(79, 13);
            this.label15.TabIndex = 40;
            this.label15.Text = "Keel Rise Point";
            // 
            // _txtKeelRisePt
            // 
            this._txtKeelRisePt.Location = new System.Drawing.Point(133, 160);
            this._txtKeelRisePt.Margin = new System.Windows.Forms.Padding(2);
            this._txtKeelRisePt.Name = "_txtKeelRisePt";
            this._txtKeelRisePt.Size = new System.Drawing.Size(32, 20);
            this._txtKeelRisePt.TabIndex = 18;
            this._txtKeelRisePt.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _trackForefoot
            // 
            this._trackForefoot.AutoSize = false;
            this._trackForefoot.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackForefoot.Location = new System.Drawing.Point(169, 89);
            this._trackForefoot.Margin = new System.Windows.Forms.Padding(2);
            this._trackForefoot.Name = "_trackForefoot";
            this._trackForefoot.Size = new System.Drawing.Size(110, 18);
            this._trackForefoot.TabIndex = 7;
            this._trackForefoot.TabStop = false;
            this._trackForefoot.Value = 5;
            this._trackForefoot.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(8, 90);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(80, 13);
            this.label11.TabIndex = 33;
            this.label11.Text = "Forefoot Shape";
            // 
            // _txtForefoot
            // 
            this._txtForefoot.Location = new System.Drawing.Point(133, 88);
            this._txtForefoot.Margin = new System.Windows.Forms.Padding(2);
            this._txtForefoot.Name = "_txtForefoot";
            this._txtForefoot.Size = new System.Drawing.Size(32, 20);
            this._txtForefoot.TabIndex = 6;
            this._txtForefoot.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _trackTransomBeam
            // 
            this._trackTransomBeam.AutoSize = false;
            this._trackTransomBeam.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackTransomBeam.Location = new System.Drawing.Point(169, 137);
            this._trackTransomBeam.Margin = new System.Windows.Forms.Padding(2);
            this._trackTransomBeam.Name = "_trackTransomBeam";
            this._trackTransomBeam.Size = new System.Drawing.Size(110, 18);
            this._trackTransomBeam.TabIndex = 11;
            this._trackTransomBeam.TabStop = false;
            this._trackTransomBeam.Value = 8;
            this._trackTransomBeam.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackTransomRake
            // 
            this._trackTransomRake.AutoSize = false;
            this._trackTransomRake.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackTransomRake.LargeChange = 1;
            this._trackTransomRake.Location = new System.Drawing.Point(169, 113);
            this._trackTransomRake.Margin = new System.Windows.Forms.Padding(2);
            this._trackTransomRake.Maximum = 30;
            this._trackTransomRake.Minimum = -30;
            this._trackTransomRake.Name = "_trackTransomRake";
            this._trackTransomRake.Size = new System.Drawing.Size(110, 18);
            this._trackTransomRake.TabIndex = 9;
            this._trackTransomRake.TabStop = false;
            this._trackTransomRake.TickFrequency = 5;
            this._trackTransomRake.Value = -10;
            this._trackTransomRake.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackStemRake
            // 
            this._trackStemRake.AutoSize = false;
            this._trackStemRake.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackStemRake.Location = new System.Drawing.Point(169, 17);
            this._trackStemRake.Margin = new System.Windows.Forms.Padding(2);
            this._trackStemRake.Maximum = 50;
            this._trackStemRake.Minimum = -50;
            this._trackStemRake.Name = "_trackStemRake";
            this._trackStemRake.Size = new System.Drawing.Size(110, 18);
            this._trackStemRake.TabIndex = 1;
            this._trackStemRake.TabStop = false;
            this._trackStemRake.TickFrequency = 10;
            this._trackStemRake.Value = 30;
            this._trackStemRake.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackBowRound
            // 
            this._trackBowRound.AutoSize = false;
            this._trackBowRound.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBowRound.Location = new System.Drawing.Point(169, 65);
            this._trackBowRound.Margin = new System.Windows.Forms.Padding(2);
            this._trackBowRound.Name = "_trackBowRound";
            this._trackBowRound.Size = new System.Drawing.Size(110, 18);
            this._trackBowRound.TabIndex = 5;
            this._trackBowRound.TabStop = false;
            this._trackBowRound.Value = 5;
            this._trackBowRound.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 66);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(77, 13);
            this.label10.TabIndex = 32;
            this.label10.Text = "Bow Rounding";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 138);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(108, 13);
            this.label8.TabIndex = 35;
            this.label8.Text = "Transom Deck Width";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 114);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(104, 13);
            this.label7.TabIndex = 34;
            this.label7.Text = "Transom Rake (deg)";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 19);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(87, 13);
            this.label6.TabIndex = 30;
            this.label6.Text = "Stem Rake (deg)";
            // 
            // _txtBowRound
            // 
            this._txtBowRound.Location = new System.Drawing.Point(133, 64);
            this._txtBowRound.Margin = new System.Windows.Forms.Padding(2);
            this._txtBowRound.Name = "_txtBowRound";
            this._txtBowRound.Size = new System.Drawing.Size(32, 20);
            this._txtBowRound.TabIndex = 4;
            this._txtBowRound.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtBeamTransom
            // 
            this._txtBeamTransom.Location = new System.Drawing.Point(133, 136);
            this._txtBeamTransom.Margin = new System.Windows.Forms.Padding(2);
            this._txtBeamTransom.Name = "_txtBeamTransom";
            this._txtBeamTransom.Size = new System.Drawing.Size(32, 20);
            this._txtBeamTransom.TabIndex = 10;
            this._txtBeamTransom.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtTransomRake
            // 
            this._txtTransomRake.Location = new System.Drawing.Point(133, 112);
            this._txtTransomRake.Margin = new System.Windows.Forms.Padding(2);
            this._txtTransomRake.Name = "_txtTransomRake";
            this._txtTransomRake.Size = new System.Drawing.Size(32, 20);
            this._txtTransomRake.TabIndex = 8;
            this._txtTransomRake.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtStemRake
            // 
            this._txtStemRake.Location = new System.Drawing.Point(133, 16);
            this._txtStemRake.Margin = new System.Windows.Forms.Padding(2);
            this._txtStemRake.Name = "_txtStemRake";
            this._txtStemRake.Size = new System.Drawing.Size(32, 20);
            this._txtStemRake.TabIndex = 0;
            this._txtStemRake.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _tabPgBulb
            // 
            this._tabPgBulb.BackColor = System.Drawing.Color.Transparent;
            this._tabPgBulb.Controls.Add(this._trackBulbWidth);
            this._tabPgBulb.Controls.Add(this._trackBulbLength);
            this._tabPgBulb.Controls.Add(this._lblUnits1);
            this._tabPgBulb.Controls.Add(this._lblUnits2);
            this._tabPgBulb.Controls.Add(this._lblUnits3);
            this._tabPgBulb.Controls.Add(this._chkBulbTipHeight);
            this._tabPgBulb.Controls.Add(this._chkBulbEnabled);
            this._tabPgBulb.Controls.Add(this._trackBulbFairingFactor);
            this._tabPgBulb.Controls.Add(this._trackBulbTipFullness);
            this._tabPgBulb.Controls.Add(this._trackBulbTipHeight);
            this._tabPgBulb.Controls.Add(this.label55);
            this._tabPgBulb.Controls.Add(this._txtBulbTipHeight);
            this._tabPgBulb.Controls.Add(this.label58);
            this._tabPgBulb.Controls.Add(this.label59);
            this._tabPgBulb.Controls.Add(this._txtBulbFairingFactor);
            this._tabPgBulb.Controls.Add(this._txtBulbTipFullness);
            this._tabPgBulb.Controls.Add(this._trackBulbFullnessLo);
            this._tabPgBulb.Controls.Add(this._trackBulbFullnessHi);
            this._tabPgBulb.Controls.Add(this._trackBulbCutwaterHeight);
            this._tabPgBulb.Controls.Add(this._trackBulbHeight);
            this._tabPgBulb.Controls.Add(this.label43);
            this._tabPgBulb.Controls.Add(this._txtBulbCutwaterHeight);
            this._tabPgBulb.Controls.Add(this.label49);
            this._tabPgBulb.Controls.Add(this.label50);
            this._tabPgBulb.Controls.Add(this.label51);
            this._tabPgBulb.Controls.Add(this.label52);
            this._tabPgBulb.Controls.Add(this._txtBulbFullnessLo);
            this._tabPgBulb.Controls.Add(this._txtBulbFullnessHi);
            this._tabPgBulb.Controls.Add(this._txtBulbHeight);
            this._tabPgBulb.Controls.Add(this._txtBulbWidth);
            this._tabPgBulb.Controls.Add(this._txtBulbLength);
            this._tabPgBulb.Controls.Add(this.label53);
            this._tabPgBulb.Controls.Add(this._lblBulbBottomProfile);
            this._tabPgBulb.Controls.Add(this._txtBulbBottomProfile);
            this._tabPgBulb.Controls.Add(this._trackBulbBottomProfile);
            this._tabPgBulb.Location = new System.Drawing.Point(4, 22);
            this._tabPgBulb.Name = "_tabPgBulb";
            this._tabPgBulb.Size = new System.Drawing.Size(482, 244);
            this._tabPgBulb.TabIndex = 3;
            this._tabPgBulb.Text = "Bow Bulb";
            this._tabPgBulb.UseVisualStyleBackColor = true;
            // 
            // _chkPreviewHull
            // 
            this._chkPreviewHull.AutoSize = true;
            this._chkPreviewHull.Location = new System.Drawing.Point(11, 354);
            this._chkPreviewHull.Margin = new System.Windows.Forms.Padding(2);
            this._chkPreviewHull.Name = "_chkPreviewHull";
            this._chkPreviewHull.Size = new System.Drawing.Size(85, 17);
            this._chkPreviewHull.TabIndex = 2;
            this._chkPreviewHull.Text = "Preview Hull";
            this._chkPreviewHull.UseVisualStyleBackColor = true;
            this._chkPreviewHull.CheckedChanged += new System.EventHandler(this._chkPreviewHull_CheckedChanged);
            // 
            // _chkPreviewNet
            // 
            this._chkPreviewNet.AutoSize = true;
            this._chkPreviewNet.Location = new System.Drawing.Point(11, 408);
            this._chkPreviewNet.Margin = new System.Windows.Forms.Padding(2);
            this._chkPreviewNet.Name = "_chkPreviewNet";
            this._chkPreviewNet.Size = new System.Drawing.Size(120, 17);
            this._chkPreviewNet.TabIndex = 6;
            this._chkPreviewNet.Text = "Preview Control Net";
            this._chkPreviewNet.UseVisualStyleBackColor = true;
            this._chkPreviewNet.CheckedChanged += new System.EventHandler(this._chkPreviewNet_CheckedChanged);
            // 
            // _chkPreviewSections
            // 
            this._chkPreviewSections.AutoSize = true;
            this._chkPreviewSections.Location = new System.Drawing.Point(11, 372);
            this._chkPreviewSections.Margin = new System.Windows.Forms.Padding(2);
            this._chkPreviewSections.Name = "_chkPreviewSections";
            this._chkPreviewSections.Size = new System.Drawing.Size(108, 17);
            this._chkPreviewSections.TabIndex = 3;
            this._chkPreviewSections.Text = "Preview Sections";
            this._chkPreviewSections.UseVisualStyleBackColor = true;
            this._chkPreviewSections.CheckedChanged += new System.EventHandler(this._chkPreviewSections_CheckedChanged);
            // 
            // _chkCustomSections
            // 
            this._chkCustomSections.AutoSize = true;
            this._chkCustomSections.Location = new System.Drawing.Point(35, 390);
            this._chkCustomSections.Margin = new System.Windows.Forms.Padding(2);
            this._chkCustomSections.Name = "_chkCustomSections";
            this._chkCustomSections.Size = new System.Drawing.Size(139, 17);
            this._chkCustomSections.TabIndex = 4;
            this._chkCustomSections.Text = "Define Custom Sections";
            this._chkCustomSections.UseVisualStyleBackColor = true;
            this._chkCustomSections.CheckedChanged += new System.EventHandler(this._chkCustomSections_CheckedChanged);
            // 
            // _btnSections
            // 
            this._btnSections.AutoSize = true;
            this._btnSections.Location = new System.Drawing.Point(180, 387);
            this._btnSections.Margin = new System.Windows.Forms.Padding(2);
            this._btnSections.Name = "_btnSections";
            this._btnSections.Size = new System.Drawing.Size(26, 23);
            this._btnSections.TabIndex = 5;
            this._btnSections.Text = "...";
            this._btnSections.UseVisualStyleBackColor = true;
            this._btnSections.Click += new System.EventHandler(this._btnSections_Click);
            // 
            // _chkPreviewHydros
            // 
            this._chkPreviewHydros.AutoSize = true;
            this._chkPreviewHydros.Location = new System.Drawing.Point(11, 426);
            this._chkPreviewHydros.Margin = new System.Windows.Forms.Padding(2);
            this._chkPreviewHydros.Name = "_chkPreviewHydros";
            this._chkPreviewHydros.Size = new System.Drawing.Size(125, 17);
            this._chkPreviewHydros.TabIndex = 7;
            this._chkPreviewHydros.Text = "Preview Hydrostatics";
            this._chkPreviewHydros.UseVisualStyleBackColor = true;
            this._chkPreviewHydros.CheckedChanged += new System.EventHandler(this._chkPreviewHydros_CheckedChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _btnLibrary
            // 
            this._btnLibrary.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnLibrary.Location = new System.Drawing.Point(369, 458);
            this._btnLibrary.Name = "_btnLibrary";
            this._btnLibrary.Size = new System.Drawing.Size(130, 23);
            this._btnLibrary.TabIndex = 11;
            this._btnLibrary.Text = "Back To Hull Library";
            this._btnLibrary.UseVisualStyleBackColor = true;
            // 
            // _btnSave
            // 
            this._btnSave.Location = new System.Drawing.Point(369, 429);
            this._btnSave.Name = "_btnSave";
            this._btnSave.Size = new System.Drawing.Size(130, 23);
            this._btnSave.TabIndex = 8;
            this._btnSave.Text = "Save Settings";
            this._btnSave.UseVisualStyleBackColor = true;
            // 
            // _txtDescription
            // 
            this._txtDescription.Location = new System.Drawing.Point(78, 17);
            this._txtDescription.Name = "_txtDescription";
            this._txtDescription.Size = new System.Drawing.Size(419, 20);
            this._txtDescription.TabIndex = 0;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(12, 20);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(60, 13);
            this.label24.TabIndex = 13;
            this.label24.Text = "Description";
            // 
            // _lnkParameterDefinitions
            // 
            this._lnkParameterDefinitions.AutoSize = true;
            this._lnkParameterDefinitions.Location = new System.Drawing.Point(304, 354);
            this._lnkParameterDefinitions.Name = "_lnkParameterDefinitions";
            this._lnkParameterDefinitions.Size = new System.Drawing.Size(207, 13);
            this._lnkParameterDefinitions.TabIndex = 12;
            this._lnkParameterDefinitions.TabStop = true;
            this._lnkParameterDefinitions.Text = "Click here for input parameter definitions ...";
            this._lnkParameterDefinitions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lnkParameterDefinitions_LinkClicked);
            // 
            // _lblUnits1
            // 
            this._lblUnits1.Location = new System.Drawing.Point(396, 57);
            this._lblUnits1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblUnits1.Name = "_lblUnits1";
            this._lblUnits1.Size = new System.Drawing.Size(58, 14);
            this._lblUnits1.TabIndex = 114;
            this._lblUnits1.Text = "units";
            // 
            // _lblUnits2
            // 
            this._lblUnits2.Location = new System.Drawing.Point(396, 33);
            this._lblUnits2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblUnits2.Name = "_lblUnits2";
            this._lblUnits2.Size = new System.Drawing.Size(58, 14);
            this._lblUnits2.TabIndex = 113;
            this._lblUnits2.Text = "units";
            // 
            // _lblUnits3
            // 
            this._lblUnits3.Location = new System.Drawing.Point(396, 81);
            this._lblUnits3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblUnits3.Name = "_lblUnits3";
            this._lblUnits3.Size = new System.Drawing.Size(58, 14);
            this._lblUnits3.TabIndex = 113;
            this._lblUnits3.Text = "units";
            // 
            // _chkBulbTipHeight
            // 
            this._chkBulbTipHeight.AutoSize = true;
            this._chkBulbTipHeight.Location = new System.Drawing.Point(400, 172);
            this._chkBulbTipHeight.Name = "_chkBulbTipHeight";
            this._chkBulbTipHeight.Size = new System.Drawing.Size(60, 17);
            this._chkBulbTipHeight.TabIndex = 112;
            this._chkBulbTipHeight.Text = "Default";
            this._chkBulbTipHeight.UseVisualStyleBackColor = true;
            this._chkBulbTipHeight.CheckedChanged += new System.EventHandler(this._chkBulbTipHeight_CheckedChanged);
            // 
            // _chkBulbEnabled
            // 
            this._chkBulbEnabled.AutoSize = true;
            this._chkBulbEnabled.Location = new System.Drawing.Point(22, 7);
            this._chkBulbEnabled.Name = "_chkBulbEnabled";
            this._chkBulbEnabled.Size = new System.Drawing.Size(122, 17);
            this._chkBulbEnabled.TabIndex = 111;
            this._chkBulbEnabled.Text = "Create Bulbous Bow";
            this._chkBulbEnabled.UseVisualStyleBackColor = true;
            this._chkBulbEnabled.CheckedChanged += new System.EventHandler(this._chkBulbEnabled_CheckedChanged);
            // 
            // _trackBulbFairingFactor
            // 
            this._trackBulbFairingFactor.AutoSize = false;
            this._trackBulbFairingFactor.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBulbFairingFactor.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBulbFairingFactor.Location = new System.Drawing.Point(272, 216);
            this._trackBulbFairingFactor.Margin = new System.Windows.Forms.Padding(2);
            this._trackBulbFairingFactor.Name = "_trackBulbFairingFactor";
            this._trackBulbFairingFactor.Size = new System.Drawing.Size(125, 18);
            this._trackBulbFairingFactor.TabIndex = 107;
            this._trackBulbFairingFactor.Value = 5;
            this._trackBulbFairingFactor.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackBulbTipFullness
            // 
            this._trackBulbTipFullness.AutoSize = false;
            this._trackBulbTipFullness.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBulbTipFullness.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBulbTipFullness.Location = new System.Drawing.Point(272, 193);
            this._trackBulbTipFullness.Margin = new System.Windows.Forms.Padding(2);
            this._trackBulbTipFullness.Name = "_trackBulbTipFullness";
            this._trackBulbTipFullness.Size = new System.Drawing.Size(125, 18);
            this._trackBulbTipFullness.TabIndex = 106;
            this._trackBulbTipFullness.Value = 5;
            this._trackBulbTipFullness.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackBulbTipHeight
            // 
            this._trackBulbTipHeight.AutoSize = false;
            this._trackBulbTipHeight.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBulbTipHeight.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBulbTipHeight.Location = new System.Drawing.Point(272, 170);
            this._trackBulbTipHeight.Margin = new System.Windows.Forms.Padding(2);
            this._trackBulbTipHeight.Name = "_trackBulbTipHeight";
            this._trackBulbTipHeight.Size = new System.Drawing.Size(125, 18);
            this._trackBulbTipHeight.TabIndex = 105;
            this._trackBulbTipHeight.Value = 5;
            this._trackBulbTipHeight.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.Location = new System.Drawing.Point(44, 173);
            this.label55.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label55.Name = "label55";
            this.label55.Size = new System.Drawing.Size(97, 13);
            this.label55.TabIndex = 110;
            this.label55.Text = "Tip Height Fraction";
            // 
            // _txtBulbTipHeight
            // 
            this._txtBulbTipHeight.Location = new System.Drawing.Point(186, 170);
            this._txtBulbTipHeight.Margin = new System.Windows.Forms.Padding(2);
            this._txtBulbTipHeight.Name = "_txtBulbTipHeight";
            this._txtBulbTipHeight.Size = new System.Drawing.Size(74, 20);
            this._txtBulbTipHeight.TabIndex = 102;
            // 
            // label58
            // 
            this.label58.AutoSize = true;
            this.label58.Location = new System.Drawing.Point(44, 220);
            this.label58.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label58.Name = "label58";
            this.label58.Size = new System.Drawing.Size(71, 13);
            this.label58.TabIndex = 109;
            this.label58.Text = "Fairing Factor";
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.Location = new System.Drawing.Point(44, 197);
            this.label59.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label59.Name = "label59";
            this.label59.Size = new System.Drawing.Size(94, 13);
            this.label59.TabIndex = 108;
            this.label59.Text = "Tip Width Fraction";
            // 
            // _txtBulbFairingFactor
            // 
            this._txtBulbFairingFactor.Location = new System.Drawing.Point(186, 218);
            this._txtBulbFairingFactor.Margin = new System.Windows.Forms.Padding(2);
            this._txtBulbFairingFactor.Name = "_txtBulbFairingFactor";
            this._txtBulbFairingFactor.Size = new System.Drawing.Size(74, 20);
            this._txtBulbFairingFactor.TabIndex = 104;
            // 
            // _txtBulbBottomProfile
            // 
            this._txtBulbBottomProfile.Location = new System.Drawing.Point(186, 241);
            this._txtBulbBottomProfile.Margin = new System.Windows.Forms.Padding(2);
            this._txtBulbBottomProfile.Name = "_txtBulbBottomProfile";
            this._txtBulbBottomProfile.Size = new System.Drawing.Size(74, 20);
            this._txtBulbBottomProfile.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _lblBulbBottomProfile
            // 
            this._lblBulbBottomProfile.AutoSize = true;
            this._lblBulbBottomProfile.Location = new System.Drawing.Point(44, 241);
            this._lblBulbBottomProfile.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblBulbBottomProfile.Name = "_lblBulbBottomProfile";
            this._lblBulbBottomProfile.Size = new System.Drawing.Size(94, 13);
            this._lblBulbBottomProfile.Text = "Bottom Profile";
            // 
            // _trackBulbBottomProfile
            // 
            this._trackBulbBottomProfile.AutoSize = false;
            this._trackBulbBottomProfile.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBulbBottomProfile.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBulbBottomProfile.Location = new System.Drawing.Point(272, 241);
            this._trackBulbBottomProfile.Margin = new System.Windows.Forms.Padding(2);
            this._trackBulbBottomProfile.Name = "_trackBulbBottomProfile";
            this._trackBulbBottomProfile.Size = new System.Drawing.Size(125, 18);
            this._trackBulbBottomProfile.TabIndex = 107;
            this._trackBulbBottomProfile.Value = 5;
            this._trackBulbBottomProfile.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _txtBulbTipFullness
            // 
            this._txtBulbTipFullness.Location = new System.Drawing.Point(186, 194);
            this._txtBulbTipFullness.Margin = new System.Windows.Forms.Padding(2);
            this._txtBulbTipFullness.Name = "_txtBulbTipFullness";
            this._txtBulbTipFullness.Size = new System.Drawing.Size(74, 20);
            this._txtBulbTipFullness.TabIndex = 103;
            // 
            // _trackBulbFullnessLo
            // 
            this._trackBulbFullnessLo.AutoSize = false;
            this._trackBulbFullnessLo.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBulbFullnessLo.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBulbFullnessLo.Location = new System.Drawing.Point(272, 145);
            this._trackBulbFullnessLo.Margin = new System.Windows.Forms.Padding(2);
            this._trackBulbFullnessLo.Name = "_trackBulbFullnessLo";
            this._trackBulbFullnessLo.Size = new System.Drawing.Size(125, 18);
            this._trackBulbFullnessLo.TabIndex = 95;
            this._trackBulbFullnessLo.Value = 5;
            this._trackBulbFullnessLo.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackBulbFullnessHi
            // 
            this._trackBulbFullnessHi.AutoSize = false;
            this._trackBulbFullnessHi.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBulbFullnessHi.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBulbFullnessHi.Location = new System.Drawing.Point(272, 122);
            this._trackBulbFullnessHi.Margin = new System.Windows.Forms.Padding(2);
            this._trackBulbFullnessHi.Name = "_trackBulbFullnessHi";
            this._trackBulbFullnessHi.Size = new System.Drawing.Size(125, 18);
            this._trackBulbFullnessHi.TabIndex = 94;
            this._trackBulbFullnessHi.Value = 5;
            this._trackBulbFullnessHi.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // _trackBulbCutwaterHeight
            // 
            this._trackBulbCutwaterHeight.AutoSize = false;
            this._trackBulbCutwaterHeight.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBulbCutwaterHeight.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBulbCutwaterHeight.Location = new System.Drawing.Point(272, 99);
            this._trackBulbCutwaterHeight.Margin = new System.Windows.Forms.Padding(2);
            this._trackBulbCutwaterHeight.Name = "_trackBulbCutwaterHeight";
            this._trackBulbCutwaterHeight.Size = new System.Drawing.Size(125, 18);
            this._trackBulbCutwaterHeight.TabIndex = 93;
            this._trackBulbCutwaterHeight.Value = 5;
            this._trackBulbCutwaterHeight.ValueChanged += new System.EventHandler(this._trackBulbCutwaterHeight_ValueChanged);
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(44, 102);
            this.label43.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(124, 13);
            this.label43.TabIndex = 101;
            this.label43.Text = "Cutwater Height Fraction";
            // 
            // _txtBulbCutwaterHeight
            // 
            this._txtBulbCutwaterHeight.Location = new System.Drawing.Point(186, 99);
            this._txtBulbCutwaterHeight.Margin = new System.Windows.Forms.Padding(2);
            this._txtBulbCutwaterHeight.Name = "_txtBulbCutwaterHeight";
            this._txtBulbCutwaterHeight.Size = new System.Drawing.Size(74, 20);
            this._txtBulbCutwaterHeight.TabIndex = 89;
            this._txtBulbCutwaterHeight.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Location = new System.Drawing.Point(44, 149);
            this.label49.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label49.Name = "label49";
            this.label49.Size = new System.Drawing.Size(105, 13);
            this.label49.TabIndex = 100;
            this.label49.Text = "Width Fraction - Low";
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(44, 126);
            this.label50.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(107, 13);
            this.label50.TabIndex = 99;
            this.label50.Text = "Width Fraction - High";
            // 
            // label51
            // 
            this.label51.AutoSize = true;
            this.label51.Location = new System.Drawing.Point(44, 78);
            this.label51.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label51.Name = "label51";
            this.label51.Size = new System.Drawing.Size(79, 13);
            this.label51.TabIndex = 98;
            this.label51.Text = "Bulb Height";
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(44, 54);
            this.label52.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label52.Name = "label52";
            this.label52.Size = new System.Drawing.Size(78, 13);
            this.label52.TabIndex = 97;
            this.label52.Text = "Bulb Reference Width";
            // 
            // _txtBulbFullnessLo
            // 
            this._txtBulbFullnessLo.Location = new System.Drawing.Point(186, 147);
            this._txtBulbFullnessLo.Margin = new System.Windows.Forms.Padding(2);
            this._txtBulbFullnessLo.Name = "_txtBulbFullnessLo";
            this._txtBulbFullnessLo.Size = new System.Drawing.Size(74, 20);
            this._txtBulbFullnessLo.TabIndex = 91;
            this._txtBulbFullnessLo.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtBulbFullnessHi
            // 
            this._txtBulbFullnessHi.Location = new System.Drawing.Point(186, 123);
            this._txtBulbFullnessHi.Margin = new System.Windows.Forms.Padding(2);
            this._txtBulbFullnessHi.Name = "_txtBulbFullnessHi";
            this._txtBulbFullnessHi.Size = new System.Drawing.Size(74, 20);
            this._txtBulbFullnessHi.TabIndex = 90;
            this._txtBulbFullnessHi.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtBulbHeight
            // 
            this._txtBulbHeight.Location = new System.Drawing.Point(186, 75);
            this._txtBulbHeight.Margin = new System.Windows.Forms.Padding(2);
            this._txtBulbHeight.Name = "_txtBulbHeight";
            this._txtBulbHeight.Size = new System.Drawing.Size(74, 20);
            this._txtBulbHeight.TabIndex = 88;
            this._txtBulbHeight.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtBulbWidth
            // 
            this._txtBulbWidth.Location = new System.Drawing.Point(186, 51);
            this._txtBulbWidth.Margin = new System.Windows.Forms.Padding(2);
            this._txtBulbWidth.Name = "_txtBulbWidth";
            this._txtBulbWidth.Size = new System.Drawing.Size(74, 20);
            this._txtBulbWidth.TabIndex = 87;
            this._txtBulbWidth.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // _txtBulbLength
            // 
            this._txtBulbLength.Location = new System.Drawing.Point(186, 28);
            this._txtBulbLength.Margin = new System.Windows.Forms.Padding(2);
            this._txtBulbLength.Name = "_txtBulbLength";
            this._txtBulbLength.Size = new System.Drawing.Size(74, 20);
            this._txtBulbLength.TabIndex = 86;
            this._txtBulbLength.Leave += new System.EventHandler(this._txtBulbLength_Leave);
            // 
            // label53
            // 
            this.label53.AutoSize = true;
            this.label53.Location = new System.Drawing.Point(44, 31);
            this.label53.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label53.Name = "label53";
            this.label53.Size = new System.Drawing.Size(40, 13);
            this.label53.TabIndex = 96;
            this.label53.Text = "Bulb Length";
            // 
            // _trackBulbLength
            // 
            this._trackBulbLength.AutoSize = false;
            this._trackBulbLength.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBulbLength.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBulbLength.Location = new System.Drawing.Point(272, 30);
            this._trackBulbLength.Margin = new System.Windows.Forms.Padding(2);
            this._trackBulbLength.Name = "_trackBulbLength";
            this._trackBulbLength.Size = new System.Drawing.Size(125, 18);
            this._trackBulbLength.TabIndex = 115;
            this._trackBulbLength.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackBulbLength.Value = 5;
            this._trackBulbLength.Scroll += new System.EventHandler(this._trackBulbWidth_Scroll);
            this._trackBulbLength.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackBulbWidth_MouseUp);
            // 
            // _trackBulbHeight
            // 
            this._trackBulbHeight.AutoSize = false;
            this._trackBulbHeight.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBulbHeight.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBulbHeight.Location = new System.Drawing.Point(272, 76);
            this._trackBulbHeight.Margin = new System.Windows.Forms.Padding(2);
            this._trackBulbHeight.Name = "_trackBulbHeight";
            this._trackBulbHeight.Size = new System.Drawing.Size(125, 18);
            this._trackBulbHeight.TabIndex = 92;
            this._trackBulbHeight.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackBulbHeight.Value = 5;
            this._trackBulbHeight.Scroll += new System.EventHandler(this._trackBulbWidth_Scroll);
            this._trackBulbHeight.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackBulbWidth_MouseUp);
            // 
            // _trackBulbWidth
            // 
            this._trackBulbWidth.AutoSize = false;
            this._trackBulbWidth.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBulbWidth.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBulbWidth.Location = new System.Drawing.Point(272, 53);
            this._trackBulbWidth.Margin = new System.Windows.Forms.Padding(2);
            this._trackBulbWidth.Name = "_trackBulbWidth";
            this._trackBulbWidth.Size = new System.Drawing.Size(125, 18);
            this._trackBulbWidth.TabIndex = 116;
            this._trackBulbWidth.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackBulbWidth.Value = 5;
            this._trackBulbWidth.Scroll += new System.EventHandler(this._trackBulbWidth_Scroll);
            this._trackBulbWidth.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackBulbWidth_MouseUp);
            // 
            // ShipWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(509, 489);
            this.Controls.Add(this._chkPreviewNet);
            this.Controls.Add(this._chkCustomSections);
            this.Controls.Add(this._btnSections);
            this.Controls.Add(this._lnkParameterDefinitions);
            this.Controls.Add(this._txtDescription);
            this.Controls.Add(this.label24);
            this.Controls.Add(this._btnLibrary);
            this.Controls.Add(this._btnSave);
            this.Controls.Add(this._chkPreviewHydros);
            this.Controls.Add(this._chkPreviewSections);
            this.Controls.Add(this._chkPreviewHull);
            this.Controls.Add(this._tabWizard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShipWizardForm";
            this.Text = "Ship Hull Assistant";
            this.HelpButtonClicked += new CancelEventHandler(this.ShipWizardForm_HelpButtonClicked);
            this.HelpRequested += new HelpEventHandler(this.ShipWizardForm_HelpRequested);
            this._tabWizard.ResumeLayout(false);
            this._tabPgDimensions.ResumeLayout(false);
            this._tabPgDimensions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackHeightTransom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDraft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDepthTrns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDepthBow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBOD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackLOD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sb_Cols)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sb_Rows)).EndInit();
            this._tabPgHullForm.ResumeLayout(false);
            this._tabPgHullForm.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeightPos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDkTaperFwd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDkTaperAft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackXAx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackPrism)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSlopeFwd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSlopeMid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSlopeAft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackFlareFwd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackFlareMid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackFlareAft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDeadriseFwd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDeadriseMid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDeadriseAft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSecTightFwd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSecTightMid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSecTightAft)).EndInit();
            this._tabPgBowTransom.ResumeLayout(false);
            this._tabPgBowTransom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackBowCurve)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackKeelRiseRateFwd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackKeelRiseRateAft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackKeelRisePt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackForefoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomBeam)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomRake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackStemRake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBowRound)).EndInit();
            this._tabPgBulb.ResumeLayout(false);
            this._tabPgBulb.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbFairingFactor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbTipFullness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbTipHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbFullnessLo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbFullnessHi)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbCutwaterHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBulbWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
