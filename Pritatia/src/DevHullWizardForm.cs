/*
 * Edits the settings of a developable hull assistant and previews the result live in the Rhino
 * viewport. Values come in through the Parameters setter, which fills the text boxes, apex fields,
 * strake grids and the track bar step table. They go back out through the getter, which parses
 * them into a fresh dictionary. Most control changes end in CheckedChanged, which enables
 * dependent controls, reruns the preview and refills the BehaviorFeedback conduit before
 * redrawing. Picking apexes or curves in the 3D view hides the form, snapshots Parameters and
 * restores the snapshot on cancel; _displayFlag must be set before hiding so the conduit stays on.
 */
using Pritatia.HullAssistant;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Rhino;
using Rhino.Display;
using Pritatia.Forms;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.PlugIns;
using SourceGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using FenleLio.Framework;


namespace Pritatia
{
    /// <summary>
    /// The generic base is bound to DevHullAssistant. Its _wizard field is cast back to that type
    /// wherever labels or extension geometry are read from it.
    /// </summary>
    public class DevHullWizardForm : WizardFormImpl<DevHullAssistant>
    {
        #region Private Variables
        //master curves
        private NurbsCurve _innerMasterCurve;		// current hull shape of inner master curve	
        private NurbsCurve _outerMasterCurve;		// current hull shape of outer master curve	
        private NurbsCurve _shearCurve;				// current hull shape of shear curve

        //apexes
        private Point3d _topApex;					// current hull shape of top apex
        private Point3d _midApex;					// current hull shape of mid apex
        private Point3d _botApex;					// current hull shape of bot apex

        //panels
        private DevStrake _topPanels;
        private DevStrake _botPanels;

        /// <summary>
        /// Maps each track bar to a two-slot array of {base value, step per tick}. SetTextChange
        /// indexes it directly, so a track bar without an entry throws inside its try and both the
        /// text and the bar are left as they were.
        /// </summary>
        private Dictionary<TrackBar, double[]> _slopeDict;

        //global for grid
        private const int HeaderRow = 0, UpperRow = 1, MidRow = 2, LowerRow = 3;
        /// <summary>
        /// Shared by every cell of both strake grids. SmartSetText creates new editors on each
        /// call, so rows added afterwards use the newest ones.
        /// </summary>
        private SourceGrid.Cells.Editors.EditorBase _editorControlValue;
        private SourceGrid.Cells.Editors.ComboBox _comboControl;
        private SourceGrid.Cells.Editors.EditorBase _editorControlDouble;

        //Rhino Interop tools/flags
        BehaviorFeedback _bf;
        /// <summary>
        /// True only while the form is hidden for an in-view pick. OnVisibleChanged copies it into
        /// _bf.Enabled on hide, so the preview keeps drawing during the pick.
        /// </summary>
        bool _displayFlag = false;
        #endregion

        #region Designer Variables
        /// <summary>
        /// Owns the ErrorProvider and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button _btnTopApex;
        private Button _btnEditInMC;
        private TextBox _txtDescription;
        private Label label1;
        private CheckBox _chkCustomSections;
        private Button _btnSections;
        private Button _btnLibrary;
        private Button _btnSave;
        private CheckBox _chkPreviewSections;
        private CheckBox _chkPreviewHydros;
        private CheckBox _chkPreviewHull;
        private TabControl _tabCtlAssistant;
        private TabPage _tabPgDimensions;
        private GroupBox groupBox3;
        public TrackBar _trackTransomRake;
        public TrackBar _trackTransomX;
        private Label _uTransomRake;
        private Label _uTransomX;
        private Label label2;
        private TextBox _txtTransomRake;
        private Label label7;
        private TextBox _txtTransomX;
        private TabPage _tabPgPanels;
        private ErrorProvider _errorProvider;
        private GroupBox groupBox1;
        /// <summary>
        /// Rows 1 onward are panels of the top strake. Column 1 holds the start fraction, column 2
        /// the shape and column 3 the apex height.
        /// </summary>
        private SourceGrid.Grid _gridTopPanel;
        private GroupBox _gbKnuckle;
        private Label label5;
        private Label label11;
        private Label label12;
        public TrackBar _trackUpHeel;
        public TrackBar _trackUpTrim;
        public TrackBar _trackUpHt;
        private TextBox _txtUpHt;
        private TextBox _txtUpTrim;
        private Label _uUCAng;
        private Label _uUCTrim;
        private Label _uUCHt;
        private TextBox _txtUpHeel;
        private GroupBox groupBox2;
        public TrackBar _trackDeckHeel;
        public TrackBar _trackDeckTrim;
        public TrackBar _trackDeckHt;
        private Label label3;
        private TextBox _txtDeckHt;
        private TextBox _txtDeckTrim;
        private Label _uDeckAng;
        private Label _uDeckTrim;
        private Label label4;
        private Label _uDeckHt;
        private Label label6;
        private TextBox _txtDeckHeel;
        private GroupBox _gbBottomPanel;
        /// <summary>
        /// Same layout as the top grid. SwitchFlatBottom hides and disables it when a flat bottom
        /// is chosen.
        /// </summary>
        private SourceGrid.Grid _gridBottomPanel;
        private TabPage _tabGeometry;
        private Button _btnBotRemove;
        private Button _btnBotAdd;
        private Button _btnTopRemove;
        private Button _btnTopAdd;
        private CheckBox _chkMidPanel;
        private GroupBox groupBox7;
        private Button _btnEditOutMC;
        private GroupBox groupBox6;
        private Button _btnBotApex;
        private Button _btnMidApex;
        private TextBox _txt_midX;
        private TextBox _txt_botX;
        private TextBox _txt_topX;
        private Label label17;
        private Label label16;
        private Label label8;
        private TextBox _txt_midZ;
        private TextBox _txt_botZ;
        private TextBox _txt_topZ;
        private TextBox _txt_midY;
        private TextBox _txt_botY;
        private TextBox _txt_topY;
        private Label label27;
        private Label label28;
        private Label label29;
        private Label _uABz;
        private Label _uAMz;
        private Label _uATz;
        private Label _uABy;
        private Label _uAMy;
        private Label _uATy;
        private Label _uABx;
        private Label _uAMx;
        private Label _uATx;
        public CheckBox _chkShowGeo;
        private CheckBox _chkChineFlat;
        private Button _btnSelOutMC;
        private Button _btnSelInMC;
        private GroupBox groupBox4;
        private CheckBox _chkExtTop;
        private CheckBox _chkExtBot;
        private CheckBox _chkShowGhostGeo;
        private CheckBox _chkLabelPanels;
        private PictureBox _clrOuter;
        private PictureBox _clrInner;
        private PictureBox _clrBot;
        private PictureBox _clrTop;
        private PictureBox _clrMid;
        private Button _btnSelShear;
        private Button _btnEditShear;
        private CheckBox _chkAdvShear;
        public TrackBar _trackFExtLen;
        private Label _uFExtLen;
        private TextBox _txtFExtLen;
        private Label label10;
        private Label label9;
        private ComboBox _cmbFExtType;
        private CheckBox _chkExtGhost;
        private CheckBox _chkFlatBottom;
        public TrackBar _trackAExtLen;
        private Label _uAExtLen;
        private TextBox _txtAExtLen;
        private Label label13;
        private ComboBox _cmbAExtType;
        private Label label14;
        #endregion

        /// <summary>
        /// InitializeComponent has to run first, because every line after it uses controls that it
        /// creates.
        /// </summary>
        public DevHullWizardForm (PritatiaPlugInData plugIn) : base(plugIn)
        {
            InitializeComponent();
            // These two buttons are wired here rather than in InitializeComponent; the handlers
            // come from the base form.
            _btnSave.Click += SaveWizard;
            _btnLibrary.Click += BackToLibrary;
            // Only the vertical position changes, so the create-hull strip keeps its designed X
            // and lines up with the library button's row.
            _toolStripCreateHull.Location = new System.Drawing.Point(_toolStripCreateHull.Location.X, _btnLibrary.Location.Y);
            _btnCancel.Location = new System.Drawing.Point(_btnCancel.Location.X, _btnLibrary.Location.Y);
            // The cancel button is moved onto the library button's row and narrowed so it stops 1
            // pixel short of it, but it is never narrower than 10.
            _btnCancel.Width = Math.Max(10, Math.Min(_btnCancel.Width, _btnLibrary.Location.X - _btnCancel.Location.X - 1));

            // The port and star allside have real meaning.  Internally, we always do port,
            // so hide these menu items.
            _splitBtnCreateHull.DropDownItems.Remove(_menuCreateAllPort);
            _splitBtnCreateHull.DropDownItems.Remove(_menuCreateAllStbd);
            // Geometry is always built on both sides, so the port-only and starboard-only menu
            // entries are removed.
            GeometryCreationOption = BuildGeometryOption.Both;

            // Any exception during this setup is only written to the console, so the form still
            // opens. A pair whose Tags were not set makes SetTextChange return early later on.
            try
            {
                // Each track bar and its text box point at each other through Tag, so a single
                // handler pair can serve every value.
                _slopeDict = new Dictionary<TrackBar, double[]>();
                // The conduit is turned on and off in OnVisibleChanged, not here.
                _bf = new BehaviorFeedback();

                //for changing the text change functions easily.

                _trackTransomX.Tag = _txtTransomX;
                _trackTransomRake.Tag = _txtTransomRake;

                _trackDeckHt.Tag = _txtDeckHt;
                _trackDeckTrim.Tag = _txtDeckTrim;
                _trackDeckHeel.Tag = _txtDeckHeel;
                _trackUpHt.Tag = _txtUpHt;
                _trackUpTrim.Tag = _txtUpTrim;
                _trackUpHeel.Tag = _txtUpHeel;

                // The two extension lengths on the geometry tab use the same Tag pairing and the
                // same handlers as the dimension values.
                _trackFExtLen.Tag = _txtFExtLen;
                _trackAExtLen.Tag = _txtAExtLen;

                _txtTransomX.Tag = _trackTransomX;
                _txtTransomRake.Tag = _trackTransomRake;

                _txtDeckHt.Tag = _trackDeckHt;
                _txtDeckTrim.Tag = _trackDeckTrim;
                _txtDeckHeel.Tag = _trackDeckHeel;
                _txtUpHt.Tag = _trackUpHt;
                _txtUpTrim.Tag = _trackUpTrim;
                _txtUpHeel.Tag = _trackUpHeel;

                _txtFExtLen.Tag = _trackFExtLen;
                _txtAExtLen.Tag = _trackAExtLen;

                // Both combos list the CurveExtensionStyle values. The getter returns SelectedItem
                // as the boxed enum value, and the setter selects by that same value.
                _cmbFExtType.DataSource = Enum.GetValues(typeof(CurveExtensionStyle));
                _cmbAExtType.DataSource = Enum.GetValues(typeof(CurveExtensionStyle));
            }
            catch (Exception e)
            {
                // Setup errors are not shown to the user.
                Console.WriteLine(e.Message);
            }
        }
  
        #region Properties
        /// <summary>
        /// This cast assumes the wizard passed to the base class is a DevHullAssistant.
        /// </summary>
        public DevHullAssistant Assistant { get { return (DevHullAssistant)_wizard; } }

        /// <summary>
        /// Gathers the dialog's values into the keys the assistant reads. Text boxes are parsed in
        /// the framework's current culture. On any parse failure a message is shown and null is
        /// returned.
        /// </summary>
        public override IDictionary<string, object> Parameters 
        {
            // Each read builds a new dictionary, so callers such as EditOrPlaceApex can copy it as
            // a snapshot without sharing state with the form.
            get
            {
                try
                {
                    // The key names are the contract with the assistant and with the setter below;
                    // renaming one here without the other silently drops that value on reload.
                    var param = new Dictionary<string, object>();
                    param.Add("InnerMasterCurve", _innerMasterCurve);
                    param.Add("OuterMasterCurve", _outerMasterCurve);
                    param.Add("ShearCurve", _shearCurve);
                    // SelectedItem is null when the combo has no selection, and null is stored
                    // under the key in that case.
                    param.Add("FwdExtensionType", _cmbFExtType.SelectedItem);
                    param.Add("AftExtensionType", _cmbAExtType.SelectedItem);
                    // The apexes are stored as boxed copies of the current fields.
                    param.Add("TopApex", _topApex);
                    param.Add("MidApex", _midApex);
                    param.Add("BottomApex", _botApex);
                    // NumberStyles.Float accepts surrounding spaces, a leading sign, a decimal
                    // point and an exponent, but no group separators. For example "1,234.5" fails
                    // where the culture uses commas for grouping, and the whole read then returns
                    // null.
                    param.Add("DeckHeight", double.Parse(_txtDeckHt.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
                    param.Add("DeckTrim", double.Parse(_txtDeckTrim.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
                    param.Add("DeckHeel", double.Parse(_txtDeckHeel.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
                    param.Add("UpperChineHeight", double.Parse(_txtUpHt.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
                    param.Add("UpperChineTrim", double.Parse(_txtUpTrim.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
                    param.Add("UpperChineHeel", double.Parse(_txtUpHeel.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
                    param.Add("TransomLocation", double.Parse(_txtTransomX.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
                    param.Add("TransomRake", double.Parse(_txtTransomRake.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));

                    // These are the same strake objects bound to the grids, so the grid edits made
                    // so far are included.
                    param.Add("TopPanelDivs", _topPanels);
                    param.Add("BottomPanelDivs", _botPanels);
                    param.Add("CreateFlatBottom", _chkFlatBottom.Checked);
                    param.Add("CreateMidPanel", _chkMidPanel.Checked);
                    param.Add("CreateChineFlat", _chkChineFlat.Checked);
                    param.Add("UseShearCurve", _chkAdvShear.Checked);
                    param.Add("FwdExtensionLength", double.Parse(_txtFExtLen.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
                    param.Add("AftExtensionLength", double.Parse(_txtAExtLen.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
                    // Every key is always present when the getter succeeds, so the setter can read
                    // back its own output in full.
                    return param;
                }
                catch
                { MessageBox.Show("Error trying to interpret one or more Hull Assistant parameters.\nPlease check all assistant input values.", 
                    "Hull Assistant Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Callers must handle null. EditOrPlaceApex and EditMasterCurveOrShearCurve return
                // early on it, and SelMasterCurveOrShearCurve passes the value straight on to the
                // assistant.
                return null;
            }

            // Loads values into the dialog. A missing key leaves its control unchanged, and null
            // is ignored. Numbers are shown rounded to 2 places.
            set 
            {
                object o;
                // A null dictionary is skipped entirely and leaves every control as it was.
                if (value != null) {
                    try {
                        // A null value passes the cast and clears the field. A value of another
                        // type throws, jumping to the catch, so none of the keys after it are
                        // applied.
                        if (value.TryGetValue("InnerMasterCurve", out o)) _innerMasterCurve = (NurbsCurve)o;
                        if (value.TryGetValue("OuterMasterCurve", out o)) _outerMasterCurve = (NurbsCurve)o;
                        if (value.TryGetValue("ShearCurve", out o)) _shearCurve = (NurbsCurve)o;
						// The combo's selection is set from the stored enum value, which is the
						// same kind of object the getter returns.
						if (value.TryGetValue("FwdExtensionType", out o)) _cmbFExtType.SelectedItem = o;
						if (value.TryGetValue("AftExtensionType", out o)) _cmbAExtType.SelectedItem = o;
                        if (value.TryGetValue("TopApex", out o))
                        {
                            // Unboxing needs an actual Point3d. A null or any other type throws
                            // and stops the load at this key.
                            _topApex = (Point3d)o;
                            // Rounding affects only the text; the field keeps full precision.
                            // _txt_topX_Leave rereads the text, so after any apex box loses focus
                            // 3.14159 becomes 3.14 in the field as well.
                            _txt_topX.Text = Math.Round(_topApex.X, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _txt_topY.Text = Math.Round(_topApex.Y, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _txt_topZ.Text = Math.Round(_topApex.Z, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                        }

                        if (value.TryGetValue("MidApex", out o))
                        {
                            _midApex = (Point3d)o;
                            _txt_midX.Text = Math.Round(_midApex.X, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _txt_midY.Text = Math.Round(_midApex.Y, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _txt_midZ.Text = Math.Round(_midApex.Z, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                        }

                        if (value.TryGetValue("BottomApex", out o))
                        {
                            _botApex = (Point3d)o;
                            _txt_botX.Text = Math.Round(_botApex.X, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _txt_botY.Text = Math.Round(_botApex.Y, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _txt_botZ.Text = Math.Round(_botApex.Z, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                        }

                        // The dictionary is rebuilt on every assignment. A key missing from value
                        // leaves its track bar without an entry.
                        _slopeDict = new Dictionary<TrackBar, double[]>();

                        // The cast needs a boxed double. A boxed int such as 3 throws
                        // InvalidCastException even though its value is numeric.
                        if (value.TryGetValue("DeckHeight", out o))
                        {
                            _txtDeckHt.Text = Math.Round((double)o, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            // Each value entry is {base, step}. The step is |value|/25 rounded to
                            // 3 places, for example 2.5 → 0.1. SetTextChange reads and updates
                            // both slots.
                            _slopeDict.Add(_trackDeckHt, new[] { (double)o, Math.Round(Math.Abs((double)o) / 25.0, 3) });
                        }
                        if (value.TryGetValue("DeckTrim", out o))
                        {
                            _txtDeckTrim.Text = Math.Round((double)o, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            // A negative value gives a positive step, because the absolute value
                            // is used. For example, a trim of -5 gives base -5 and step 0.2.
                            _slopeDict.Add(_trackDeckTrim, new[] { (double)o, Math.Round(Math.Abs((double)o) / 25.0, 3) });
                        }
                        if (value.TryGetValue("DeckHeel", out o))
                        {
                            _txtDeckHeel.Text = Math.Round((double)o, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _slopeDict.Add(_trackDeckHeel, new[] { (double)o, Math.Round(Math.Abs((double)o) / 25.0, 3) });
                        }
                        if (value.TryGetValue("UpperChineHeight", out o))
                        {
                            _txtUpHt.Text = Math.Round((double)o, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _slopeDict.Add(_trackUpHt, new[] { (double)o, Math.Round(Math.Abs((double)o) / 25.0, 3) });
                        }
                        if (value.TryGetValue("UpperChineTrim", out o))
                        {
                            _txtUpTrim.Text = Math.Round((double)o, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _slopeDict.Add(_trackUpTrim, new[] { (double)o, Math.Round(Math.Abs((double)o) / 25.0, 3) });
                        }
                        if (value.TryGetValue("UpperChineHeel", out o))
                        {
                            _txtUpHeel.Text = Math.Round((double)o, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _slopeDict.Add(_trackUpHeel, new[] { (double)o, Math.Round(Math.Abs((double)o) / 25.0, 3) });
                        }
                        if (value.TryGetValue("TransomLocation", out o))
                        {
                            _txtTransomX.Text = Math.Round((double)o, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            // Small values give steps below the 0.02 floor. For example, 0.3 gives
                            // 0.012, which SetTextChange raises to 0.02 on first use.
                            _slopeDict.Add(_trackTransomX, new[] { (double)o, Math.Round(Math.Abs((double)o) / 25.0, 3) });
                        }
                        if (value.TryGetValue("TransomRake", out o))
                        {
                            _txtTransomRake.Text = Math.Round((double)o, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _slopeDict.Add(_trackTransomRake, new[] { (double)o, Math.Round(Math.Abs((double)o) / 25.0, 3) });
                        }

                        //Strake Panels
                        if (value.TryGetValue("TopPanelDivs", out o))
                        {
                            // The strake object is shared with the grid through its Tag. Edits in
                            // the grid change this same object, and the Parameters getter hands it
                            // back.
                            _topPanels = o as DevStrake;
                            // SmartSetText rebuilds the grid's rows from the strake. A value that
                            // is not a DevStrake becomes null here, and the rebuild then throws
                            // into the catch below.
                            SmartSetText(_gridTopPanel, _topPanels);
                        }

                        if (value.TryGetValue("BottomPanelDivs", out o))
                        {
                            _botPanels = o as DevStrake;
                            // The true flag only changes the row labels to the "Panel B" form.
                            SmartSetText(_gridBottomPanel, _botPanels, true);
                        }

                        if (value.TryGetValue("CreateFlatBottom", out o))
                            _chkFlatBottom.Checked = (Boolean) o;
                        if (value.TryGetValue("CreateMidPanel", out o))
                            _chkMidPanel.Checked = (Boolean) o;
                        if (value.TryGetValue("CreateChineFlat", out o))
                            _chkChineFlat.Checked = (Boolean) o;
                        if (value.TryGetValue("UseShearCurve", out o))
                            _chkAdvShear.Checked = (Boolean)o;
                        if (value.TryGetValue("FwdExtensionLength", out o))
                        {
                            _txtFExtLen.Text = Math.Round((double)o, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            // The extension lengths load after the checkboxes, so any refresh
                            // raised above still sees the old lengths.
                            _slopeDict.Add(_trackFExtLen, new[] { (double)o, Math.Round(Math.Abs((double)o) / 25.0, 3) });
                        }
                        if (value.TryGetValue("AftExtensionLength", out o))
                        {
                            _txtAExtLen.Text = Math.Round((double)o, 2).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                            _slopeDict.Add(_trackAExtLen, new[] { (double)o, Math.Round(Math.Abs((double)o) / 25.0, 3) });
                        }
                        
                    }
                    catch (Exception e)
                    {
                        // The error goes to the console and to a message box, and the keys applied
                        // before the failure stay applied.
                        Console.WriteLine(e.Message);
                        MessageBox.Show("Invalid parameter sent to Planing Hull Assistant Form.",
                            "Planing Hull Assistant Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <inheritdoc/>
        public override string Description
        {
            // The description is kept only in the text box and is not part of Parameters.
            get { return _txtDescription.Text; }
            set { _txtDescription.Text = value; }
        }

        /// <inheritdoc/>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // The base handler runs first, before the conduit and geometry are adjusted.
            base.OnVisibleChanged(e);
            // On show, the conduit is enabled and a full refresh runs. The null sender means the
            // viewports are not refitted.
            if (Visible) {
                _bf.Enabled = true;
                this.CheckedChanged(null, new EventArgs());
                ToggleConstructionGeometry();
            }
            else {
                // On hide, every construction item is cleared. The conduit then stays on only if a
                // pick in progress set _displayFlag.
                ToggleConstructionGeometry(false, false, false, false, false, false);
                _bf.Enabled = _displayFlag;
            }
        }

        /// <summary>
        /// Unit names come from the manager singleton by quantity name. Heights, locations and
        /// lengths use "length", while trim, heel and rake use "plane angle".
        /// </summary>
        protected override void UpdateUnitLabels()
        {
            base.UpdateUnitLabels();
            _uTransomX.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uTransomRake.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("plane angle");
            _uDeckHt.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uDeckTrim.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("plane angle");
            _uDeckAng.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("plane angle");
            _uUCHt.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uUCTrim.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("plane angle");
            _uUCAng.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("plane angle");            
            _uFExtLen.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uAExtLen.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uATx.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uATy.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uATz.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uAMx.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uAMy.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uAMz.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uABx.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uABy.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            _uABz.Text = OrcaManager.GetInstance().Aquiva.GetUnitsName("length");
            // This also keeps the sections button in line with its checkbox whenever units are
            // refreshed.
            _btnSections.Enabled = _chkCustomSections.Checked;
        }

        /// <summary>
        /// This form accepts every input, so the ValidateInput calls in the handlers below have no
        /// effect here.
        /// </summary>
        protected override bool ValidateInput(object sender) { return true; }
        #endregion

        #region Methods

        /// <summary>
        /// Runs when a value box loses focus. The typed text becomes the new base for its track bar
        /// and the step is recomputed from it before the preview refreshes.
        /// </summary>
        private void _txtFExtLen_Leave(object sender, EventArgs e) 
        {
            // The text is taken as the new base and the step is recomputed. For example, with "4"
            // typed the bar recentres at 5 and the step becomes 0.16.
            this.SetTextChange(sender, true, true);
            this.ValidateInput(sender);
            // A TextBox sender does not trigger the viewport refit in CheckedChanged.
            this.CheckedChanged(sender, e);
        }

        /// <summary>
        /// Keeps a text box and its track bar in step.
        /// </summary>
        /// <param name="sender">the text box or track bar that changed</param>
        /// <param name="updateSlope">recalculate the track bar step from the base value</param>
        /// <param name="resetTrack">recenter the track bar and take the text as the new base value</param>
        private void SetTextChange(object sender, Boolean updateSlope, Boolean resetTrack)
        {
            try
            {
                TrackBar trk = null;
                TextBox txt = null;

                // The type checks are exact, so a subclass of TextBox or TrackBar matches neither
                // branch and the method returns.
                if (sender.GetType() == typeof(TextBox)) {
                    txt = (TextBox)sender;
                    trk = txt.Tag as TrackBar;
                } //IF: TextBox
                else if (sender.GetType() == typeof(TrackBar)) {
                    trk = (TrackBar)sender;
                    txt = trk.Tag as TextBox;
                } //IF: TrackBar

                // This covers a sender of any other type and a control whose partner was never
                // stored in Tag.
                if (txt == null || trk == null) return;

                //Keep a minimal step for the track bar
                if (_slopeDict[trk][1] < 0.02) {
                    _slopeDict[trk][1] = 0.02;
                }

                // Resetting recentres the bar at 5 and takes the typed text as the new base. Later
                // ticks then move the value relative to what the user entered.
                if (resetTrack) {
                    // The designer leaves the default range of 0 to 10, so centring at 5 gives
                    // five ticks either way. A text that fails to parse on the next line throws
                    // after the bar has moved but before the base changes.
                    trk.Value = 5;
                    _slopeDict[trk][0] = double.Parse(txt.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture);
                }
                else {
                    //Update texbox to be in current units
                    txt.Text = Math.Round(_slopeDict[trk][0] + ((trk.Value - 5) * _slopeDict[trk][1]), 8).ToString(FenleLio.Framework.Globalization.CurrentCulture);
                }

                // The step is recomputed from the base as |base|/25, rounded to 3 places. This
                // keeps a full sweep of the bar to roughly ±20% of the base.
                if (updateSlope) {
                    // This runs after the 0.02 floor was applied above, so a small base such as
                    // 0.3 leaves 0.012 stored until the next call raises it again.
                    _slopeDict[trk][1] = Math.Round(Math.Abs(_slopeDict[trk][0]) / 25.0, 3);
                }

                // The text box, not the bar, is passed to ValidateInput.
                ValidateInput(txt);
            } //TRY
            catch (Exception exception) {
                Console.WriteLine(exception.Message);
            }
        }

        /// <summary>
        /// When the mouse is released, the current value becomes the new base and the bar snaps
        /// back to centre. Further drags then move relative to it.
        /// </summary>
        private void _trackFExtLen_MouseUp(object sender, MouseEventArgs e) { SetTextChange(sender, false, true); }

        /// <summary>
        /// While dragging, the text follows the bar and the preview is rebuilt on every scroll
        /// step.
        /// </summary>
        private void _trackFExtLen_Scroll(object sender, EventArgs e) { 
            // The text follows the bar first, so the refresh reads the new value.
            SetTextChange(sender, false, false);
            CheckedChanged(null, new EventArgs());
        }

        /// <summary>
        /// Index 2 selects the shear curve in both helpers. The refresh afterwards rebuilds the
        /// preview from the edited state.
        /// </summary>
        private void _btnEditShear_Click(object sender, EventArgs e)
        {
            EditMasterCurveOrShearCurve(2);
            CheckedChanged(null, new EventArgs());
        }

        /// <summary>
        /// Picks a document curve to replace the shear curve, then refreshes.
        /// </summary>
        private void _btnSelShear_Click(object sender, EventArgs e)
        {
            SelMasterCurveOrShearCurve(2);
            CheckedChanged(null, new EventArgs());
        }

        #region "Dynamic Panel Grid Code" 
        /// <summary>
        /// CREATE PANEL GRID
        /// </summary>
        /// <param name="gObj">grid to fill</param>
        /// <param name="strakeObj">strake object to input values from</param>
        /// <param name="bottomgrid">if this is a top or bottomgrid</param>
        private void SmartSetText(Grid gObj, DevStrake strakeObj, bool bottomgrid = false)
        {
            //Set first row correctly
            gObj.ColumnsCount = 4;
            // No columns are fixed, so the panel name column scrolls with the rest.
            gObj.FixedColumns = 0;
            // Setting RowsCount to UpperRow (1) leaves only the header row before the panel rows
            // are added.
            gObj.RowsCount = UpperRow;
            gObj.FixedRows = 1;
            // The Tag is how the grid handlers and AddGridRow find the strake they edit.
            gObj.Tag = strakeObj;

            // The name column uses a string editor with no editable mode, so panel names cannot be
            // typed over.
            _editorControlValue = SourceGrid.Cells.Editors.Factory.Create(typeof(string));
            _editorControlValue.EditableMode = EditableMode.None;
            // The shape combo lists every PanelShape value, and DropDownList stops free text being
            // entered.
            _comboControl = new SourceGrid.Cells.Editors.ComboBox(typeof(PanelShape), System.Enum.GetValues(typeof(PanelShape)), true);
            _comboControl.EditableMode = EditableMode.Focus | EditableMode.F2Key | EditableMode.SingleClick | EditableMode.AnyKey;
            _comboControl.Control.DropDownStyle = ComboBoxStyle.DropDownList;
            _editorControlDouble = SourceGrid.Cells.Editors.Factory.Create(typeof(double));
            // The numeric editor parses and formats in the framework's culture, matching the text
            // boxes elsewhere on the form.
            _editorControlDouble.TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), FenleLio.Framework.Globalization.CurrentCulture);
            _editorControlDouble.EditableMode = EditableMode.Focus | EditableMode.DoubleClick | EditableMode.SingleClick;
            // A cleared numeric cell yields null. grid_TextChanged then puts the strake's stored
            // value back into it.
            _editorControlDouble.AllowNull = true;

            //just to make it look even
            gObj.Columns[0].Width = 40;
            gObj.Columns[1].Width = 30;
            gObj.Columns[2].Width = 30;
            gObj.Columns[3].Width = 30;

            // Row 0 holds only headers. grid_TextChanged ignores edits there through HeaderRow.
            gObj[0, 0] = new SourceGrid.Cells.ColumnHeader("Panel #");
            gObj[0, 1] = new SourceGrid.Cells.ColumnHeader("Start Point (%)");
            gObj[0, 2] = new SourceGrid.Cells.ColumnHeader("Shape");
            gObj[0, 3] = new SourceGrid.Cells.ColumnHeader("Apex Ht");

            ((SourceGrid.Cells.ColumnHeader)gObj[0, 0]).AutomaticSortEnabled = false;
            ((SourceGrid.Cells.ColumnHeader)gObj[0, 1]).AutomaticSortEnabled = false;
            ((SourceGrid.Cells.ColumnHeader)gObj[0, 2]).AutomaticSortEnabled = false;
            ((SourceGrid.Cells.ColumnHeader)gObj[0, 3]).AutomaticSortEnabled = false;

            // Whole rows are selected one at a time. RemoveGridRow relies on this when it checks
            // whether the last row is selected.
            gObj.SelectionMode = GridSelectionMode.Row;
            gObj.Columns.StretchToFit();
            gObj.Selection.EnableMultiSelection = false;

            //Fill in rest of grid 
            if (bottomgrid){
                // One row is added per apex height. ApexHts already holds at least as many entries
                // as the row being added, so AddGridRow appends nothing to the strake while
                // rebuilding.
                foreach (double row in strakeObj.ApexHts){
                    AddGridRow(gObj, true);
                }
            }
            else{
                foreach (double row in strakeObj.ApexHts) {
                    AddGridRow(gObj);
                }
            }
            // Row 1, column 1 is the first panel's start point. It is always 0, so that cell is
            // made unselectable.
            gObj[UpperRow, 1].AddController(SourceGrid.Cells.Controllers.Unselectable.Default);	//Set Col:1 Row:1 to be Unwritable since it is static
            gObj.Selection.CellLostFocus += grid_TextChanged;  //Set the selection control to change text values in cuttings array

        }

        /// <summary>
        /// Runs when a grid cell loses focus and writes the edited cell back into the strake bound
        /// to that grid. The old focus position is the cell that was just edited.
        /// </summary>
        void grid_TextChanged(Object sender, SourceGrid.ChangeActivePositionEventArgs e)
        {
            // The handler is attached to the grid's selection, so the sender is the selection
            // object, not the grid.
            SourceGrid.Selection.FreeSelection gridCell = sender as SourceGrid.Selection.FreeSelection;
            if (object.ReferenceEquals(gridCell, null)) { return; } 
            
            // A grid whose Tag holds no strake is ignored.
            DevStrake sObj = gridCell.Grid.Tag as DevStrake;
            if (sObj == null) return;
            Grid myGrid;

            // The grid is chosen by which strake its Tag holds. A strake that is neither the top
            // nor the bottom one is ignored.
            if (ReferenceEquals(sObj, _botPanels)){
                myGrid = _gridBottomPanel;
            }
            else if (ReferenceEquals(sObj, _topPanels)){
                myGrid = _gridTopPanel;
            }
            else { return; } //no reason to go any further

            //Set values for intrepertation
            int selRow = e.OldFocusPosition.Row;
            int selCol = e.OldFocusPosition.Column;

            //Don't try to evaluate column headers or the panel name column
            if (selRow == HeaderRow) return;
            // Column 0 holds only the read-only panel name.
            if (selCol == 0) return;
            
            // Start points are fractions of the strake, from 0 to 1. The first panel is fixed at
            // 0. BreakPts holds one entry per later panel, so grid row r maps to BreakPts[r - 2],
            // while Shapes and ApexHts map to index r - 1.
            if (selCol == 1) //Changed value is in start column, update
            {
                // The first panel's start is reset to 0 whatever was typed, and no strake value is
                // written.
                if (selRow == UpperRow) {
                    //the first panel always starts at zero
                    myGrid[UpperRow, selCol].Value = 0.0;
                } else {
                    //Check if current cell value is out of bounds and correct if necessary
                    if (myGrid[selRow, selCol].Value == null) myGrid[selRow, selCol].Value = sObj.BreakPts[selRow - 2];
                    var currCellValue = (double)myGrid[selRow, selCol].Value;

                    //Get last and next neighboring location
                    var prevCellValue = selRow == 2 ? 0 : (double)myGrid[selRow - 1, selCol].Value;
                    // The last panel row has 1 as its upper neighbour. For example, with 2 break
                    // points, row 3 is last because 3 - 1 equals the count.
                    var nextCellValue = selRow - 1 == sObj.BreakPts.Count ? 1 : (double)myGrid[selRow + 1, selCol].Value;

                    // An out-of-order value is clamped to 0.01 inside its neighbour. For example,
                    // between 0.4 and 0.7, an entry of 0.9 becomes 0.69 and an entry of 0.2
                    // becomes 0.41. This keeps the break points strictly increasing.
                    if (currCellValue > nextCellValue) {
                        sObj.BreakPts[selRow - 2] = nextCellValue - 0.01;
                        myGrid[selRow, selCol].Value = nextCellValue - 0.01;
                        MessageBox.Show("Value must be less than 1 or the next panel location.", "Panel Error", MessageBoxButtons.OK);
                    } else if (currCellValue < prevCellValue) {
                        sObj.BreakPts[selRow - 2] = prevCellValue + 0.01;
                        myGrid[selRow, selCol].Value = prevCellValue + 0.01;
                        MessageBox.Show("Value must be greater than the previous panel location.", "Panel Error", MessageBoxButtons.OK);
                    } else { sObj.BreakPts[selRow - 2] = double.Parse(myGrid[selRow, selCol].Value.ToString()); }
                }
            }else if (selCol == 2) //Changed panel shape, update
            {
                // Changing the shape does not touch the apex height cell. Its shown value only
                // changes when SmartSetText rebuilds the grid.
                sObj.Shapes[selRow - 1] = (PanelShape)myGrid[selRow, selCol].Value;
            } else if (selCol == 3) //Changed apex height, update
            {
                // A cleared apex cell is refilled from the strake before it is parsed, so clearing
                // never removes a value.
                if (myGrid[selRow, selCol].Value == null) myGrid[selRow, selCol].Value = sObj.ApexHts[selRow - 1];
                double myval = double.Parse(myGrid[selRow, selCol].Value.ToString());
                sObj.ApexHts[selRow - 1] = myval;
            }
            // Every accepted edit refreshes the preview with a null sender, so the view is not
            // refitted.
            CheckedChanged(null, new EventArgs());
        }

        /// <summary>
        /// Adds a row to custom grid and attaches objects from member object
        /// </summary>
        /// <param name="myGrid"></param>
        /// <param name="IsBottomGrid">if this is a top or bottomgrid</param>
        private void AddGridRow(Grid myGrid, bool IsBottomGrid = false)
        {
            // The current row count is the index of the row about to be added, because row 0 is
            // the header.
            int myNewRow = myGrid.RowsCount; //get new row number
            // The grid grows by exactly one row per call.
            myGrid.Rows.SetCount(myNewRow + 1);  //add a row

            //Apply all the cell controls
            myGrid[myNewRow, 0] = new SourceGrid.Cells.Cell(null, _editorControlValue);
            myGrid[myNewRow, 1] = new SourceGrid.Cells.Cell(null, _editorControlDouble);
            myGrid[myNewRow, 2] = new SourceGrid.Cells.Cell(null, _comboControl); 
            myGrid[myNewRow, 3] = new SourceGrid.Cells.Cell(null, _editorControlDouble);

            DevStrake sObj;
            sObj = myGrid.Tag as DevStrake;
            // Without a strake in Tag the row stays with empty cells.
            if (sObj == null) return;

            //If the strake has no panel for this row yet, copy the previous one
            if (sObj.ApexHts.Count < myNewRow)
            {
                // The new break point lies halfway between the previous break point and 1. For
                // example, 0.6 gives 0.8, and with no break points yet the value is 0.5.
                sObj.BreakPts.Add(sObj.BreakPts.Count == 0 ? 0.5 : 0.5 + 0.5 * sObj.BreakPts[myNewRow - 3]);
                // The shape and apex height are copied from the previous panel. For example, with
                // rows 1 and 2 present and break points [0.6], adding row 3 appends 0.8 and copies
                // Shapes[1] and ApexHts[1]. The 0.5 case also avoids reading index -1 when row 2
                // is added.
                sObj.Shapes.Add(sObj.Shapes[myNewRow - 2]);
                sObj.ApexHts.Add(sObj.ApexHts[myNewRow - 2]);
            }

            // The label uses the row number, so the third panel of the bottom grid reads "Panel
            // B3".
            myGrid[myNewRow, 0].Value = string.Format(IsBottomGrid ? "Panel B{0}" : "Panel T{0}", myNewRow);
            // Row 1 always shows 0. Later rows read their break point from one index lower than
            // their shape.
            myGrid[myNewRow, 1].Value = myNewRow == 1 ? 0.0 : sObj.BreakPts[myNewRow - 2];
            myGrid[myNewRow, 2].Value = sObj.Shapes[myNewRow - 1];
            // Only curved panels show their stored apex height. Other shapes show 1.0.
            myGrid[myNewRow, 3].Value = sObj.Shapes[myNewRow - 1] == PanelShape.Curved ? sObj.ApexHts[myNewRow - 1] : 1.0;
        }

        /// <summary>
        /// Remove the last row from custom gird
        /// </summary>
        /// <param name="myGrid"></param>
        private static void RemoveGridRow(Grid myGrid)
        {
            // A grid with only the header and one panel row is left unchanged.
            if (myGrid.RowsCount <= (UpperRow+1)) return;
            // Worked numbers: a header plus 3 panels gives myRows 4. Row 3 is removed, then
            // ApexHts and Shapes lose index 2 and BreakPts index 1.
            int myRows = myGrid.RowsCount;
            // A selected row that is about to disappear is deselected first, so the selection
            // never points past the last row.
            if (myGrid.Selection.IsSelectedRow(myRows-UpperRow)){ 
                myGrid.Selection.ResetSelection(false);
            }
            // Rows are removed before the strake lists, but the strake indexes come from the saved
            // count, so the order does not shift them.
            myGrid.Rows.SetCount(myRows - UpperRow); //Remove the row
            var sObj = myGrid.Tag as DevStrake;

            // Without a strake in Tag only the grid shrinks.
            if (sObj==null) { return; }
            // With myRows rows including the header, the last panel sits at row myRows - 1. Its
            // shape and apex height are at index myRows - 2 and its break point at myRows - 3,
            // which is why the row constants are used as plain offsets here.
            sObj.ApexHts.RemoveAt(myRows-MidRow);
            sObj.Shapes.RemoveAt(myRows-MidRow);
            sObj.BreakPts.RemoveAt(myRows - LowerRow);
        }
        #endregion

        #region TOP AND BOTTOM PANELS
        ///************************ TOP AND BOTTOM PANELS GRIDS ************************ 
		
        private void _btnTopAdd_Click(object sender, EventArgs e)
        {
            // The new panel copies the last one, so the preview changes only after it is edited.
            AddGridRow(_gridTopPanel);
            CheckedChanged(null, new EventArgs());
        }

        private void _btnTopRemove_Click(object sender, EventArgs e)
        {
            // The first panel row is never removed; RemoveGridRow returns early when only one
            // panel remains.
            RemoveGridRow(_gridTopPanel);  
            CheckedChanged(null, new EventArgs());
        }

        private void _btnBotAdd_Click(object sender, EventArgs e)
        {
            // The bottom grid gets "Panel B" labels through the flag.
            AddGridRow(_gridBottomPanel,true);
            CheckedChanged(null, new EventArgs());
        }

        private void _btnBotRemove_Click(object sender, EventArgs e)
        {
            // Removes the last bottom panel from the grid and the strake, then refreshes.
            RemoveGridRow(_gridBottomPanel);
            CheckedChanged(null, new EventArgs());
        }

        private void _chkLabelPanels_CheckedChanged(object sender, EventArgs e)
        {
            // Labels are copied from the assistant when turned on and cleared when turned off. The
            // redraw is needed because the conduit does not redraw by itself.
            if (_chkLabelPanels.Checked) { _bf.SetPanelLabels(((DevHullAssistant)_wizard).GetLabels()); }
            else { _bf.GetLabels().Clear(); }
            // The active document's views are redrawn on every toggle, including when this handler
            // is called from CheckedChanged.
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        #endregion

        #region EDIT MASTER CURVES AND APEXES

        private void _btnTopApex_Click(object sender, EventArgs e)
        {
            // Index 0 is the top apex. The boxes below are not rounded, unlike the setter's
            // 2-place display.
            EditOrPlaceApex(0);
            // The boxes are refreshed from the fields after the pick. If the pick was cancelled,
            // they show the restored apex.
            _txt_topX.Text = _topApex.X.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txt_topY.Text = _topApex.Y.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txt_topZ.Text = _topApex.Z.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            CheckedChanged(null, new EventArgs());
        }

        private void _btnMidApex_Click(object sender, EventArgs e)
        {
            // Index 1 is the mid apex, then its three boxes are refreshed from the field.
            EditOrPlaceApex(1);
            _txt_midX.Text = _midApex.X.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txt_midY.Text = _midApex.Y.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txt_midZ.Text = _midApex.Z.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            CheckedChanged(null, new EventArgs());
        }

        private void _btnBotApex_Click(object sender, EventArgs e)
        {
            // Index 2 is the bottom apex, then its three boxes are refreshed from the field.
            EditOrPlaceApex(2);
            _txt_botX.Text = _botApex.X.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txt_botY.Text = _botApex.Y.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txt_botZ.Text = _botApex.Z.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            CheckedChanged(null, new EventArgs());
        }

        /// <summary>
        /// Rereads all nine apex boxes whenever any one of them loses focus. A box that does not
        /// parse keeps its previous coordinate. Parsing uses the framework's current culture.
        /// </summary>
        private void _txt_topX_Leave(object sender, EventArgs e)
        {
            // Each coordinate is written in place into the struct field, so one bad box leaves
            // only that coordinate unchanged.
            double my_new;

            // change Top Apex Value when a table value changes
            if (double.TryParse(_txt_topX.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out my_new))
                _topApex.X = my_new;

            if (double.TryParse(_txt_topY.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out my_new))
                _topApex.Y = my_new;

            if (double.TryParse(_txt_topZ.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out my_new))
                _topApex.Z = my_new;

            // change Mid Apex value when a table value changes
            if (double.TryParse(_txt_midX.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out my_new))
                _midApex.X = my_new;

            if (double.TryParse(_txt_midY.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out my_new))
                _midApex.Y = my_new;

            if (double.TryParse(_txt_midZ.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out my_new))
                _midApex.Z = my_new;

            //change Bottom Apex value when a table value changes
            if (double.TryParse(_txt_botX.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out my_new))
                _botApex.X = my_new; // X location value

            if (double.TryParse(_txt_botY.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out my_new))
                _botApex.Y = my_new; // Y location value

            if (double.TryParse(_txt_botZ.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out my_new))
                _botApex.Z = my_new; // Z location value

            // The refresh uses the text box as sender, so the viewports are not refitted.
            CheckedChanged(sender, e);
        }

        /// <summary>
        /// Hides the dialog while the user picks a new apex location in the 3D view. The parameters
        /// are copied first so a cancelled pick can put every value back as it was. Any value of
        /// which other than 0 (top), 1 (mid) or 2 (bottom) returns with the dialog still hidden and
        /// _displayFlag still set.
        /// </summary>
        private void EditOrPlaceApex(int which)
        {
            // This must be set before Visible goes false. OnVisibleChanged then leaves the
            // feedback conduit enabled, so the hull stays drawn during the pick.
            var p = Parameters;
            if (p == null) return;
            _displayFlag = true;
            this.Visible = false;
            // This is a snapshot taken before the pick, used by the setter on cancel. The setter
            // also rebuilds the grids and the track bar table from it.
            var d = new Dictionary<string, object>(p);
            Point3d pt;
            switch (which) {
                case 0:
                    // A copy of the current apex is used as the anchor for the rubber-band line.
                    pt = new Point3d(_topApex);
                    break;
                case 1:
                    pt = new Point3d(_midApex);
                    break;
                case 2:
                    pt = new Point3d(_botApex);
                    break;
                default:
                    return;
            }
            // The getter receives this form, and which tells it the apex being placed.
            var ptApex = new ApexPointGetter(this);
            ptApex.SetCommandPrompt("Location of Apex");
            ptApex.ConstrainToConstructionPlane(false);
            //draw a line from the current apex location to the new point
            ptApex.DrawLineFromPoint(pt, true);
            ptApex.GetApexPoint(which);
            // A cancelled pick is handled only after the form is shown again.
            var gr = ptApex.Get();
            // The conduit is turned off before the dialog is shown again. Showing the dialog runs
            // OnVisibleChanged, which turns it back on and redraws with the new apex.
            _bf.Enabled = false;
            this.Visible = true;
            _displayFlag = false;
            //restore the previous parameters when cancelled
            if (gr == GetResult.Cancel)
            {
                // The setter also rewrites the apex boxes, so the button handler that called this
                // then shows the restored coordinates.
                Parameters = d;
            }
        }

        /// <summary>
        /// Lets the user move control points of one curve, one point at a time, until they stop
        /// picking. which selects the curve: 0 is the inner master curve, 1 the outer master curve,
        /// 2 the shear curve.
        /// </summary>
        private void EditMasterCurveOrShearCurve(int which)
        {
            // Parsing failure shows the error dialog and aborts the edit before the form is
            // hidden.
            var p = Parameters;
            if (p == null) return;
            _displayFlag = true;
            this.Visible = false;
            // This is a snapshot for cancel. It is taken again after every accepted point, so a
            // cancel undoes only the point in progress and keeps the earlier edits.
            var d = new Dictionary<string, object>(p);
            //show only the curve being edited when construction geometry is hidden
            if (!_chkShowGeo.Checked)
                this.ToggleConstructionGeometry(false, false, false, which == 0, which == 1, which == 2);

            // A which outside 0 to 2 leaves mc null and takes the early return below.
            NurbsCurve mc = null;
            switch (which)
            {
                case 0: mc = _innerMasterCurve; break;
                case 1: mc = _outerMasterCurve; break;
                case 2: mc = _shearCurve; break;
            }
            // If the chosen curve was never set, there is nothing to edit. Restore the display and
            // return before any point is requested.
            if (mc == null)
            {
                ToggleConstructionGeometry();
                this.Visible = true;
                _displayFlag = false;
                return;
            }

            List<Point3d> pts = new List<Point3d>();
            // The snap list is a copy of the locations, so later edits do not change it.
            foreach (ControlPoint cp in mc.Points)
                pts.Add(cp.Location);

            GetPoint gp = new GetPoint();
            // Pressing Enter with nothing picked returns a result other than Point and ends the
            // loop normally.
            gp.AcceptNothing(true);
            gp.AcceptString(false);
            // Snap targets are the control point locations as they were when editing began. They
            // are not refreshed after a point moves.
            gp.AddSnapPoints(pts.ToArray());
            gp.SetCommandPrompt("Select point to edit.");
            int cp_num = -1;
            Point3d pt = new Point3d();

            //keep editing control points until the user stops picking
            while (gp.Get() == Rhino.Input.GetResult.Point)
            {
                ControlPointGetter getter = new ControlPointGetter(this);
                getter.SetCommandPrompt("Location of Control Point");
                getter.ConstrainToConstructionPlane(false);
                Point3d click_pt = new Point3d(gp.Point());

                // Starting at the largest double means the first control point always becomes the
                // first candidate.
                double l = double.MaxValue;

                //snaps the selected point to the nearest original control point
                for (int i = 0; i < mc.Points.Count; i++)
                {
                    var cur_pt = mc.Points[i];
                    Point3d cur_pt_loc = cur_pt.Location;
                    // The strict comparison keeps the lowest index when two control points are
                    // equally near the click.
                    if (cur_pt_loc.DistanceTo(click_pt) < l)
                    {
                        l = cur_pt_loc.DistanceTo(click_pt);
                        pt = new Point3d(cur_pt_loc.X, cur_pt_loc.Y, cur_pt_loc.Z);
                        cp_num = i;
                    }
                }
                getter.DrawLineFromPoint(pt, true);
                getter.ConstrainToConstructionPlane(false);
                // The index of the chosen control point and the curve selector are passed on
                // before the pick starts.
                getter.GetControlPoint(cp_num, which);

                Rhino.Input.GetResult ppo = getter.Get();
                // Redrawing after each pick shows the latest edit whether it was accepted or
                // cancelled.
                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
                if (ppo == Rhino.Input.GetResult.Cancel)
                {
                    ToggleConstructionGeometry();
                    this.Visible = true;
                    _displayFlag = false;
                    Parameters = d;
                    // After the break, the three restore lines after the loop run once more, with
                    // the same effect.
                    break;
                }
                // Take a new snapshot after the accepted edit, so a later cancel returns to this
                // state.
                d = new Dictionary<string, object>(Parameters);
            }

            ToggleConstructionGeometry();
            this.Visible = true;
            _displayFlag = false;
        }

        /// <summary>
        /// Copies a curve picked in the document into the inner master curve (0), the outer master
        /// curve (1) or the shear curve (2). The picked document object itself is left unchanged.
        /// </summary>
        private void SelMasterCurveOrShearCurve(int which)
        {
            _displayFlag = true;
            this.Visible = false;
            // All construction geometry is hidden while picking, so only document objects are
            // seen.
            ToggleConstructionGeometry(false, false, false, false, false, false);
            GetObject curveObject = new GetObject();
            // Enter with nothing selected returns a result other than Object and takes the early
            // return below.
            curveObject.AcceptNothing(true);
            
            curveObject.SetCommandPrompt("Select new master curve to copy.");
            // Objects selected before the command are not used; the user must pick again.
            curveObject.EnablePreSelect(false, false);
            // If a sub-object such as a surface edge is picked, Object() gives its owning object,
            // which is not of type Curve, so the check below rejects it.
            curveObject.SubObjectSelect = true;
            curveObject.GeometryFilter = Rhino.DocObjects.ObjectType.Curve;

            // GetMultiple(1, 0) asks for at least one curve. Only the first selected object is
            // used.
            if (curveObject.GetMultiple(1, 0) != GetResult.Object)
            {
                ToggleConstructionGeometry();
                this.Visible = true;
                _displayFlag = false;
                return;
            }

            // Only the first of any selected objects is read.
            Rhino.DocObjects.RhinoObject pickedObject = curveObject.Object(0).Object();
            if (pickedObject.ObjectType != Rhino.DocObjects.ObjectType.Curve)
            {
                ToggleConstructionGeometry();
                this.Visible = true;
                _displayFlag = false;
                return;
            }
            Rhino.Geometry.Curve cur = pickedObject.Geometry as Rhino.Geometry.Curve;
            
            // The sign of the X axis in user coordinates decides which way the copied curve must
            // run.
            double dir = OrcaManager.GetInstance().LenToUserX(OrcaManager.GetInstance().XAxis());

            Point3d start = cur.PointAtStart;
            Point3d end = cur.PointAtEnd;
            FenleLio.Geometry.IPoint3d s = new FenleLio.Geometry.Point3d(start.X, start.Y, start.Z);
            FenleLio.Geometry.IPoint3d e = new FenleLio.Geometry.Point3d(end.X, end.Y, end.Z);
            // Despite their names, sy and ey hold the user X of the curve's start and end.
            double sy = OrcaManager.GetInstance().LenToUserX(s);
            double ey = OrcaManager.GetInstance().LenToUserX(e);

            // check for a revserse of orientation here for now, but the user
            // should be aware of which way they are laying the curve
            if (sy > ey && dir < 0) { cur.Reverse(); }
            else if (sy < ey && dir > 0) { cur.Reverse(); }
            // end rev orientation check

            NurbsCurve my_nc = cur.ToNurbsCurve();

            switch (which)
            {
                case 0:
                    _innerMasterCurve = my_nc;
                    break;
                case 1:
                    _outerMasterCurve = my_nc;
                    break;
                case 2:
                    _shearCurve = my_nc;
                    break;
            }
            // The picked object is deselected, so the document selection does not carry over.
            pickedObject.Select(false);
            
            //by passing parameters back into the assistant it reenables and redraws the same amount of construction geometry
            _wizard.Parameters = Parameters;

            ToggleConstructionGeometry();
            this.Visible = true;
            _displayFlag = false;
        }

        private void _chkShowGeo_CheckedChanged(object sender, EventArgs e)
        {
            // The geometry toggle runs here and again inside CheckedChanged. The checkbox sender
            // lets the refresh refit the viewports.
            ToggleConstructionGeometry();
            CheckedChanged(sender, e);
        }

        /// <summary>
        /// method which turns on and off construction geometry display
        /// </summary>
        public void ToggleConstructionGeometry() { ToggleConstructionGeometry(_chkShowGeo.Checked,
                                                                          _chkShowGeo.Checked && _chkMidPanel.Checked,
                                                                          _chkShowGeo.Checked,
                                                                          _chkShowGeo.Checked && _btnSelInMC.Enabled,
                                                                          _chkShowGeo.Checked && _btnSelOutMC.Enabled,
                                                                          _chkShowGeo.Checked);}
        
        /// <summary>
        /// Allows for the selective activation of different construction geometry
        /// </summary>
        /// <param name="botApex">bottom apex</param>
        /// <param name="midApex">middle apex</param>
        /// <param name="topApex">top apex</param>
        /// <param name="innerMCurve">central master curve</param>
        /// <param name="outerMCurve">outer master curve</param>
        /// <param name="shearCurve">shearCurve</param>
        public void ToggleConstructionGeometry(bool botApex, bool midApex, bool topApex, bool innerMCurve, bool outerMCurve, bool shearCurve)
        {
            // Each slot is cleared first, so repeated calls never stack up old points or curves.
            _bf._constructapex.Clear();
            _bf._innermastercurve.Clear();
            // The list _innermastercurve receives both master curves, and the single
            // _outermastercurve slot holds the shear curve.
            _bf._outermastercurve = null;
           
            // Apexes are added in the order bottom, top, mid.
            if (botApex) { _bf._constructapex.Add(_botApex); }
            if (topApex) { _bf._constructapex.Add(_topApex); }
            if (midApex) { _bf._constructapex.Add(_midApex); }
            if (outerMCurve) { _bf._innermastercurve.Add(_outerMasterCurve); }
            // The inner master curve is shown only when the chine flat is on, and the shear curve
            // only when advanced sheer controls are on. Both rules hold whatever the caller
            // passes.
            if (innerMCurve && _chkChineFlat.Checked) { _bf._innermastercurve.Add(_innerMasterCurve); }
            if (shearCurve && _chkAdvShear.Checked) { _bf._outermastercurve = _shearCurve; }
        }

        /// <summary>
        /// Rebuilds the extension preview. A top, bottom or ghosted option counts only while it is
        /// both checked and enabled, and CheckedChanged enables them only when Show Extrusions is
        /// on.
        /// </summary>
        public void ToggleFutureGeometry()
        {
            // Only _futuremastercurve is cleared here; the extension geometry itself goes into
            // _futureshearcurve below.
            _bf._futuremastercurve.Clear();

            bool top = _chkExtTop.Checked && _chkExtTop.Enabled;
            bool bot = _chkExtBot.Checked && _chkExtBot.Enabled;
            bool ghost = _chkExtGhost.Checked && _chkExtGhost.Enabled;

            _bf._ghosted = ghost;
            // The assistant builds the extension geometry each call from the top and bottom flags.
            _bf._futureshearcurve = ((DevHullAssistant)_wizard).GetConstructGeometry(top, bot);
        }

  
        #endregion

        #endregion

        private void _chkCustomSections_CheckedChanged(object sender, EventArgs e)
        {
            // The sections button is usable only while custom sections are on.
            _btnSections.Enabled = _chkCustomSections.Checked;
            // Custom sections are turned on or off together with the button that defines them.
            _customSections = _chkCustomSections.Checked;
            CheckedChanged(null, new EventArgs());
        }

        private void _btnSections_Click(object sender, EventArgs e)
        {
            // The base form defines the sections, and a refresh follows.
            this.DefineCustomSections();
            CheckedChanged(null, new EventArgs());
        }

        /// <summary>
        /// Returns the length of the longest of the inner master, outer master and shear curves.
        /// All three must be set.
        /// </summary>
        private double InMidOutLength()
        {
            // Starting from the smallest double, the largest length wins. For example, lengths 10,
            // 12 and 11 give 12.
            double n = double.MinValue;

            if (_innerMasterCurve.GetLength() > n) n = _innerMasterCurve.GetLength();
            if (_outerMasterCurve.GetLength() > n) n = _outerMasterCurve.GetLength();
            if (_shearCurve.GetLength() > n) n = _shearCurve.GetLength();
            return n;
        }

        private void _btnEditInMC_Click(object sender, EventArgs e)
        {
            // Index 0 is the inner master curve; its buttons are enabled only while chine flat is
            // checked.
            EditMasterCurveOrShearCurve(0);
            CheckedChanged(null, new EventArgs());
        }

        private void _btnEditOutMC_Click(object sender, EventArgs e)
        {
            // Index 1 is the outer master curve; its buttons are never disabled in CheckedChanged.
            EditMasterCurveOrShearCurve(1);
            CheckedChanged(null, new EventArgs());
        }

        private void _btnSelInMC_Click(object sender, EventArgs e) 
        {
            // Picks a document curve to replace the inner master curve, then refreshes.
            SelMasterCurveOrShearCurve(0);
            CheckedChanged(null, new EventArgs());
        }

        private void _btnSelOutMC_Click(object sender, EventArgs e)
        {
            // Picks a document curve to replace the outer master curve, then refreshes.
            SelMasterCurveOrShearCurve(1);
            CheckedChanged(null, new EventArgs());
        }

        #region Error Checking and Overrides
        /// <summary>
        /// Opens the help topic and cancels the event, so the form does not also enter its own
        /// context-help mode.
        /// </summary>
        private void DevHullWizardForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // The help file path is built next to the plug-in assembly with the invariant culture.
            string locationOfHelp = String.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(_plugIn.OrcaPlugIn.Assembly.Location));
            Help.ShowHelp(this, locationOfHelp, HelpNavigator.TopicId, "1830");
            e.Cancel = true;
        }

        private void DevHullWizardForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            string locationOfHelp = String.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(_plugIn.OrcaPlugIn.Assembly.Location));
            // Pressing F1 opens the same topic as the title bar help button.
            Help.ShowHelp(this, locationOfHelp, HelpNavigator.TopicId, "1830");
        }

        /// <summary>
        /// Central refresh for every option change. It sets which controls are enabled, updates the
        /// flat bottom grid, the preview, the extensions, the labels and the construction geometry,
        /// and then redraws.
        /// </summary>
        public void CheckedChanged(Object sender, EventArgs e)
        {
            // The mid apex coordinates and Place button follow the middle strake checkbox.
            _txt_midX.Enabled = _chkMidPanel.Checked;
            _txt_midY.Enabled = _chkMidPanel.Checked;
            _txt_midZ.Enabled = _chkMidPanel.Checked;
            _btnMidApex.Enabled = _chkMidPanel.Checked;

            // Every control in the knuckle group, including its labels, is enabled only with a
            // middle strake.
            foreach (Control i in _gbKnuckle.Controls)
            {
                i.Enabled = (_chkMidPanel.Checked);
            }

            // The inner master curve can be edited or replaced only while chine flat is checked.
            _btnEditInMC.Enabled      = _chkChineFlat.Checked;
            _btnSelInMC.Enabled       = _chkChineFlat.Checked;

            // The extension options follow Show Extrusions. ToggleFutureGeometry ignores them
            // while they are disabled.
            _chkExtTop.Enabled = _chkShowGhostGeo.Checked;
            _chkExtBot.Enabled = _chkShowGhostGeo.Checked;
            _chkExtGhost.Enabled = _chkShowGhostGeo.Checked;
            // The shear curve buttons follow the advanced controls checkbox.
            _btnSelShear.Enabled = _chkAdvShear.Checked;
            _btnEditShear.Enabled = _chkAdvShear.Checked;
            // With advanced sheer controls on, the sheer comes from the shear curve, so the deck
            // height, trim and heel boxes are disabled.
            _txtDeckHeel.Enabled = !_chkAdvShear.Checked;
            _txtDeckHt.Enabled = !_chkAdvShear.Checked;
            _txtDeckTrim.Enabled = !_chkAdvShear.Checked;
            
            // The flat bottom state is applied before the preview, so the grid shows the current
            // choice.
            SwitchFlatBottom();

            // The first three flags come from the preview checkboxes; the last three are always
            // false here.
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, false, false, false);

            //toggles the ghost extrusion of lines
            ToggleFutureGeometry();

            /*	********* CHECKED CHANGED BEHAVIOR *********
            ToggleConstructionGeometry sets the displayfeedback conduit parameters
            and is therefore always necessary to get new feedback geometry.
            */

            _chkLabelPanels_CheckedChanged(sender, e);
            // This runs after the label handler, which may already have redrawn, and refills the
            // conduit's construction slots.
            ToggleConstructionGeometry();

            // The view is refitted only for checkbox changes, which can add geometry to the
            // display. The bounding box only grows by union.
            if (sender is CheckBox) {
                _bbox.Union(_bf.BoundingBox);
                UpdateLinkedViewports();
            }
            // The final redraw shows all conduit changes made above.
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Only the component container is disposed here; the controls are released by the
            // base.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// With a flat bottom the bottom strake grid is greyed out and read-only. Rows from 1
        /// onward are hidden, so only the header stays visible.
        /// </summary>
        private void SwitchFlatBottom()
        {
            if (_chkFlatBottom.Checked) {
                // The selection is reset first, so no hidden row stays selected.
                _gridBottomPanel.Selection.ResetSelection(false);
                _gridBottomPanel.BackColor = SystemColors.Control;
                _gridBottomPanel.ForeColor = SystemColors.GrayText;
                int rowCount = _gridBottomPanel.Rows.Count;
                // Index 0 is the header, so it stays visible.
                for (int i = 1; i < rowCount; i++) {
                    _gridBottomPanel.Rows[i].Visible = false;
                }
                this._gridBottomPanel.Enabled = false;
                this._btnBotAdd.Enabled = false;
                this._btnBotRemove.Enabled = false;
            } else {
                _gridBottomPanel.BackColor = Color.Transparent;
                _gridBottomPanel.ForeColor = SystemColors.ControlText;
                // Every row, including the header, is made visible again.
                foreach (SourceGrid.RowInfo row in _gridBottomPanel.Rows) {
                    row.Visible = true;
                }
                this._gridBottomPanel.Enabled = true;
                this._btnBotAdd.Enabled = true;
                this._btnBotRemove.Enabled = true;
            }
        }

        /// <summary>
        /// Builds and lays out every control. The ten track bars share the same Scroll and MouseUp
        /// handlers, the ten value boxes share one Leave handler, and the nine apex boxes share
        /// another. Each bar starts at 5 with the default range of 0 to 10. The extension
        /// checkboxes start checked but disabled until Show Extrusions is on, and both extension
        /// combos and most checkboxes route to CheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _btnTopApex = new Button();
            _btnEditInMC = new Button();
            _txtDescription = new TextBox();
            label1 = new Label();
            _chkCustomSections = new CheckBox();
            _btnSections = new Button();
            _btnLibrary = new Button();
            _btnSave = new Button();
            _chkPreviewSections = new CheckBox();
            _chkPreviewHydros = new CheckBox();
            _chkPreviewHull = new CheckBox();
            _tabCtlAssistant = new TabControl();
            _tabPgDimensions = new TabPage();
            _gbKnuckle = new GroupBox();
            label5 = new Label();
            label11 = new Label();
            label12 = new Label();
            _trackUpHeel = new TrackBar();
            _trackUpTrim = new TrackBar();
            _trackUpHt = new TrackBar();
            _txtUpHt = new TextBox();
            _txtUpTrim = new TextBox();
            _uUCAng = new Label();
            _uUCTrim = new Label();
            _uUCHt = new Label();
            _txtUpHeel = new TextBox();
            groupBox2 = new GroupBox();
            _btnEditShear = new Button();
            _chkAdvShear = new CheckBox();
            _btnSelShear = new Button();
            _trackDeckHeel = new TrackBar();
            _trackDeckTrim = new TrackBar();
            _trackDeckHt = new TrackBar();
            label3 = new Label();
            _txtDeckHt = new TextBox();
            _txtDeckTrim = new TextBox();
            _uDeckAng = new Label();
            _uDeckTrim = new Label();
            label4 = new Label();
            _uDeckHt = new Label();
            label6 = new Label();
            _txtDeckHeel = new TextBox();
            groupBox3 = new GroupBox();
            _trackTransomRake = new TrackBar();
            _trackTransomX = new TrackBar();
            _uTransomRake = new Label();
            _uTransomX = new Label();
            label2 = new Label();
            _txtTransomRake = new TextBox();
            label7 = new Label();
            _txtTransomX = new TextBox();
            _tabPgPanels = new TabPage();
            _chkFlatBottom = new CheckBox();
            _chkLabelPanels = new CheckBox();
            _chkChineFlat = new CheckBox();
            _btnBotRemove = new Button();
            _btnBotAdd = new Button();
            _btnTopRemove = new Button();
            _btnTopAdd = new Button();
            _chkMidPanel = new CheckBox();
            _gbBottomPanel = new GroupBox();
            _gridBottomPanel = new SourceGrid.Grid();
            groupBox1 = new GroupBox();
            _gridTopPanel = new SourceGrid.Grid();
            _tabGeometry = new TabPage();
            groupBox4 = new GroupBox();
            _cmbAExtType = new ComboBox();
            label14 = new Label();
            _trackAExtLen = new TrackBar();
            _uAExtLen = new Label();
            _txtAExtLen = new TextBox();
            label13 = new Label();
            _cmbFExtType = new ComboBox();
            label10 = new Label();
            label9 = new Label();
            _trackFExtLen = new TrackBar();
            _uFExtLen = new Label();
            _txtFExtLen = new TextBox();
            groupBox7 = new GroupBox();
            _clrOuter = new PictureBox();
            _clrInner = new PictureBox();
            _btnSelOutMC = new Button();
            _btnSelInMC = new Button();
            _btnEditOutMC = new Button();
            groupBox6 = new GroupBox();
            _clrBot = new PictureBox();
            _clrTop = new PictureBox();
            _clrMid = new PictureBox();
            label27 = new Label();
            label28 = new Label();
            label29 = new Label();
            _uABz = new Label();
            _uAMz = new Label();
            _uATz = new Label();
            _uABy = new Label();
            _uAMy = new Label();
            _uATy = new Label();
            _uABx = new Label();
            _uAMx = new Label();
            _uATx = new Label();
            _txt_midZ = new TextBox();
            _txt_botZ = new TextBox();
            _txt_topZ = new TextBox();
            _txt_midY = new TextBox();
            _txt_botY = new TextBox();
            _txt_topY = new TextBox();
            _txt_midX = new TextBox();
            _txt_botX = new TextBox();
            _txt_topX = new TextBox();
            label17 = new Label();
            label16 = new Label();
            label8 = new Label();
            _btnBotApex = new Button();
            _btnMidApex = new Button();
            _chkExtTop = new CheckBox();
            _chkExtBot = new CheckBox();
            _chkShowGhostGeo = new CheckBox();
            _chkShowGeo = new CheckBox();
            _errorProvider = new ErrorProvider(components);
            _chkExtGhost = new CheckBox();
            _tabCtlAssistant.SuspendLayout();
            _tabPgDimensions.SuspendLayout();
            _gbKnuckle.SuspendLayout();
            ((ISupportInitialize)_trackUpHeel).BeginInit();
            ((ISupportInitialize)_trackUpTrim).BeginInit();
            ((ISupportInitialize)_trackUpHt).BeginInit();
            groupBox2.SuspendLayout();
            ((ISupportInitialize)_trackDeckHeel).BeginInit();
            ((ISupportInitialize)_trackDeckTrim).BeginInit();
            ((ISupportInitialize)_trackDeckHt).BeginInit();
            groupBox3.SuspendLayout();
            ((ISupportInitialize)_trackTransomRake).BeginInit();
            ((ISupportInitialize)_trackTransomX).BeginInit();
            _tabPgPanels.SuspendLayout();
            _gbBottomPanel.SuspendLayout();
            groupBox1.SuspendLayout();
            _tabGeometry.SuspendLayout();
            groupBox4.SuspendLayout();
            ((ISupportInitialize)_trackAExtLen).BeginInit();
            ((ISupportInitialize)_trackFExtLen).BeginInit();
            groupBox7.SuspendLayout();
            ((ISupportInitialize)_clrOuter).BeginInit();
            ((ISupportInitialize)_clrInner).BeginInit();
            groupBox6.SuspendLayout();
            ((ISupportInitialize)_clrBot).BeginInit();
            ((ISupportInitialize)_clrTop).BeginInit();
            ((ISupportInitialize)_clrMid).BeginInit();
            ((ISupportInitialize)_errorProvider).BeginInit();
            this.SuspendLayout();
            // 
            // _btnTopApex
            // 
            _btnTopApex.BackColor = Color.Transparent;
            _btnTopApex.Location = new System.Drawing.Point(328, 36);
            _btnTopApex.Name = "_btnTopApex";
            _btnTopApex.Size = new Size(50, 23);
            _btnTopApex.TabIndex = 10;
            _btnTopApex.Text = "Place...";
            _btnTopApex.UseVisualStyleBackColor = false;
            _btnTopApex.Click += _btnTopApex_Click;
            // 
            // _btnEditInMC
            // 
            _btnEditInMC.BackColor = Color.Transparent;
            _btnEditInMC.Location = new System.Drawing.Point(43, 25);
            _btnEditInMC.Name = "_btnEditInMC";
            _btnEditInMC.Size = new Size(117, 23);
            _btnEditInMC.TabIndex = 0;
            _btnEditInMC.Text = "Edit Inner Curve";
            _btnEditInMC.UseVisualStyleBackColor = false;
            _btnEditInMC.Click += _btnEditInMC_Click;
            // 
            // _txtDescription
            // 
            _txtDescription.Location = new System.Drawing.Point(81, 12);
            _txtDescription.Name = "_txtDescription";
            _txtDescription.Size = new Size(230, 20);
            _txtDescription.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 15);
            label1.Name = "label1";
            label1.Size = new Size(63, 13);
            label1.TabIndex = 14;
            label1.Text = "Description:";
            // 
            // _chkCustomSections
            // 
            _chkCustomSections.AutoSize = true;
            _chkCustomSections.Location = new System.Drawing.Point(35, 557);
            _chkCustomSections.Name = "_chkCustomSections";
            _chkCustomSections.Size = new Size(139, 17);
            _chkCustomSections.TabIndex = 5;
            _chkCustomSections.Text = "Define Custom Sections";
            _chkCustomSections.UseVisualStyleBackColor = true;
            _chkCustomSections.CheckedChanged += _chkCustomSections_CheckedChanged;
            // 
            // _btnSections
            // 
            _btnSections.AutoSize = true;
            _btnSections.Location = new System.Drawing.Point(176, 554);
            _btnSections.Name = "_btnSections";
            _btnSections.Size = new Size(40, 23);
            _btnSections.TabIndex = 6;
            _btnSections.Text = "...";
            _btnSections.UseVisualStyleBackColor = true;
            _btnSections.Click += _btnSections_Click;
            // 
            // _btnLibrary
            // 
            _btnLibrary.DialogResult = DialogResult.Retry;
            _btnLibrary.Location = new System.Drawing.Point(256, 609);
            _btnLibrary.Margin = new Padding(4);
            _btnLibrary.Name = "_btnLibrary";
            _btnLibrary.Size = new Size(139, 23);
            _btnLibrary.TabIndex = 12;
            _btnLibrary.Text = "Back To Hull Library";
            _btnLibrary.UseVisualStyleBackColor = true;
            // 
            // _btnSave
            // 
            _btnSave.Location = new System.Drawing.Point(256, 578);
            _btnSave.Margin = new Padding(4);
            _btnSave.Name = "_btnSave";
            _btnSave.Size = new Size(139, 23);
            _btnSave.TabIndex = 11;
            _btnSave.Text = "Save Settings";
            _btnSave.UseVisualStyleBackColor = true;
            // 
            // _chkPreviewSections
            // 
            _chkPreviewSections.AutoSize = true;
            _chkPreviewSections.Location = new System.Drawing.Point(11, 538);
            _chkPreviewSections.Margin = new Padding(2);
            _chkPreviewSections.Name = "_chkPreviewSections";
            _chkPreviewSections.Size = new Size(108, 17);
            _chkPreviewSections.TabIndex = 4;
            _chkPreviewSections.Text = "Preview Sections";
            _chkPreviewSections.UseVisualStyleBackColor = true;
            _chkPreviewSections.CheckedChanged += CheckedChanged;
            // 
            // _chkPreviewHydros
            // 
            _chkPreviewHydros.AutoSize = true;
            _chkPreviewHydros.Location = new System.Drawing.Point(11, 579);
            _chkPreviewHydros.Margin = new Padding(3, 2, 3, 2);
            _chkPreviewHydros.Name = "_chkPreviewHydros";
            _chkPreviewHydros.Size = new Size(125, 17);
            _chkPreviewHydros.TabIndex = 8;
            _chkPreviewHydros.Text = "Preview Hydrostatics";
            _chkPreviewHydros.UseVisualStyleBackColor = true;
            _chkPreviewHydros.CheckedChanged += CheckedChanged;
            // 
            // _chkPreviewHull
            // 
            _chkPreviewHull.AutoSize = true;
            _chkPreviewHull.Location = new System.Drawing.Point(11, 517);
            _chkPreviewHull.Margin = new Padding(2);
            _chkPreviewHull.Name = "_chkPreviewHull";
            _chkPreviewHull.Size = new Size(85, 17);
            _chkPreviewHull.TabIndex = 2;
            _chkPreviewHull.Text = "Preview Hull";
            _chkPreviewHull.UseVisualStyleBackColor = true;
            _chkPreviewHull.CheckedChanged += CheckedChanged;
            // 
            // _tabCtlAssistant
            // 
            _tabCtlAssistant.Controls.Add(_tabPgDimensions);
            _tabCtlAssistant.Controls.Add(_tabPgPanels);
            _tabCtlAssistant.Controls.Add(_tabGeometry);
            _tabCtlAssistant.Location = new System.Drawing.Point(2, 37);
            _tabCtlAssistant.Margin = new Padding(2);
            _tabCtlAssistant.Name = "_tabCtlAssistant";
            _tabCtlAssistant.SelectedIndex = 0;
            _tabCtlAssistant.Size = new Size(404, 401);
            _tabCtlAssistant.TabIndex = 1;
            // 
            // _tabPgDimensions
            // 
            _tabPgDimensions.Controls.Add(_gbKnuckle);
            _tabPgDimensions.Controls.Add(groupBox2);
            _tabPgDimensions.Controls.Add(groupBox3);
            _tabPgDimensions.Location = new System.Drawing.Point(4, 22);
            _tabPgDimensions.Margin = new Padding(2);
            _tabPgDimensions.Name = "_tabPgDimensions";
            _tabPgDimensions.Padding = new Padding(2);
            _tabPgDimensions.Size = new Size(396, 375);
            _tabPgDimensions.TabIndex = 0;
            _tabPgDimensions.Text = "Dimensions";
            _tabPgDimensions.UseVisualStyleBackColor = true;
            // 
            // _gbKnuckle
            // 
            _gbKnuckle.Controls.Add(label5);
            _gbKnuckle.Controls.Add(label11);
            _gbKnuckle.Controls.Add(label12);
            _gbKnuckle.Controls.Add(_trackUpHeel);
            _gbKnuckle.Controls.Add(_trackUpTrim);
            _gbKnuckle.Controls.Add(_trackUpHt);
            _gbKnuckle.Controls.Add(_txtUpHt);
            _gbKnuckle.Controls.Add(_txtUpTrim);
            _gbKnuckle.Controls.Add(_uUCAng);
            _gbKnuckle.Controls.Add(_uUCTrim);
            _gbKnuckle.Controls.Add(_uUCHt);
            _gbKnuckle.Controls.Add(_txtUpHeel);
            _gbKnuckle.Location = new System.Drawing.Point(13, 238);
            _gbKnuckle.Name = "_gbKnuckle";
            _gbKnuckle.Size = new Size(373, 111);
            _gbKnuckle.TabIndex = 2;
            _gbKnuckle.TabStop = false;
            _gbKnuckle.Text = "Knuckle";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(41, 21);
            label5.Margin = new Padding(2, 0, 2, 0);
            label5.Name = "label5";
            label5.Size = new Size(38, 13);
            label5.TabIndex = 0;
            label5.Text = "Height";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(41, 48);
            label11.Margin = new Padding(2, 0, 2, 0);
            label11.Name = "label11";
            label11.Size = new Size(27, 13);
            label11.TabIndex = 4;
            label11.Text = "Trim";
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point(41, 76);
            label12.Margin = new Padding(2, 0, 2, 0);
            label12.Name = "label12";
            label12.Size = new Size(29, 13);
            label12.TabIndex = 8;
            label12.Text = "Heel";
            // 
            // _trackUpHeel
            // 
            _trackUpHeel.AutoSize = false;
            _trackUpHeel.BackColor = SystemColors.ControlLightLight;
            _trackUpHeel.Cursor = Cursors.Default;
            _trackUpHeel.Location = new System.Drawing.Point(232, 73);
            _trackUpHeel.Margin = new Padding(2);
            _trackUpHeel.Name = "_trackUpHeel";
            _trackUpHeel.Size = new Size(125, 18);
            _trackUpHeel.TabIndex = 11;
            _trackUpHeel.TickStyle = TickStyle.None;
            _trackUpHeel.Value = 5;
            _trackUpHeel.Scroll += _trackFExtLen_Scroll;
            _trackUpHeel.MouseUp += _trackFExtLen_MouseUp;
            // 
            // _trackUpTrim
            // 
            _trackUpTrim.AutoSize = false;
            _trackUpTrim.BackColor = SystemColors.ControlLightLight;
            _trackUpTrim.Cursor = Cursors.Default;
            _trackUpTrim.Location = new System.Drawing.Point(232, 46);
            _trackUpTrim.Margin = new Padding(2);
            _trackUpTrim.Name = "_trackUpTrim";
            _trackUpTrim.Size = new Size(125, 18);
            _trackUpTrim.TabIndex = 7;
            _trackUpTrim.TickStyle = TickStyle.None;
            _trackUpTrim.Value = 5;
            _trackUpTrim.Scroll += _trackFExtLen_Scroll;
            _trackUpTrim.MouseUp += _trackFExtLen_MouseUp;
            // 
            // _trackUpHt
            // 
            _trackUpHt.AutoSize = false;
            _trackUpHt.BackColor = SystemColors.ControlLightLight;
            _trackUpHt.Cursor = Cursors.Default;
            _trackUpHt.Location = new System.Drawing.Point(232, 19);
            _trackUpHt.Margin = new Padding(2);
            _trackUpHt.Name = "_trackUpHt";
            _trackUpHt.Size = new Size(125, 18);
            _trackUpHt.TabIndex = 3;
            _trackUpHt.TickStyle = TickStyle.None;
            _trackUpHt.Value = 5;
            _trackUpHt.Scroll += _trackFExtLen_Scroll;
            _trackUpHt.MouseUp += _trackFExtLen_MouseUp;
            // 
            // _txtUpHt
            // 
            _txtUpHt.Location = new System.Drawing.Point(97, 18);
            _txtUpHt.Margin = new Padding(2);
            _txtUpHt.Name = "_txtUpHt";
            _txtUpHt.Size = new Size(76, 20);
            _txtUpHt.TabIndex = 1;
            _txtUpHt.Leave += _txtFExtLen_Leave;
            // 
            // _txtUpTrim
            // 
            _txtUpTrim.Location = new System.Drawing.Point(97, 45);
            _txtUpTrim.Margin = new Padding(2);
            _txtUpTrim.Name = "_txtUpTrim";
            _txtUpTrim.Size = new Size(76, 20);
            _txtUpTrim.TabIndex = 5;
            _txtUpTrim.Leave += _txtFExtLen_Leave;
            // 
            // _uUCAng
            // 
            _uUCAng.AutoSize = true;
            _uUCAng.Location = new System.Drawing.Point(177, 75);
            _uUCAng.Margin = new Padding(2, 0, 2, 0);
            _uUCAng.Name = "_uUCAng";
            _uUCAng.Size = new Size(29, 13);
            _uUCAng.TabIndex = 10;
            _uUCAng.Text = "units";
            // 
            // _uUCTrim
            // 
            _uUCTrim.AutoSize = true;
            _uUCTrim.Location = new System.Drawing.Point(177, 47);
            _uUCTrim.Margin = new Padding(2, 0, 2, 0);
            _uUCTrim.Name = "_uUCTrim";
            _uUCTrim.Size = new Size(29, 13);
            _uUCTrim.TabIndex = 6;
            _uUCTrim.Text = "units";
            // 
            // _uUCHt
            // 
            _uUCHt.AutoSize = true;
            _uUCHt.Location = new System.Drawing.Point(177, 20);
            _uUCHt.Margin = new Padding(2, 0, 2, 0);
            _uUCHt.Name = "_uUCHt";
            _uUCHt.Size = new Size(29, 13);
            _uUCHt.TabIndex = 2;
            _uUCHt.Text = "units";
            // 
            // _txtUpHeel
            // 
            _txtUpHeel.Location = new System.Drawing.Point(97, 72);
            _txtUpHeel.Margin = new Padding(2);
            _txtUpHeel.Name = "_txtUpHeel";
            _txtUpHeel.Size = new Size(76, 20);
            _txtUpHeel.TabIndex = 9;
            _txtUpHeel.Leave += _txtFExtLen_Leave;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(_btnEditShear);
            groupBox2.Controls.Add(_chkAdvShear);
            groupBox2.Controls.Add(_btnSelShear);
            groupBox2.Controls.Add(_trackDeckHeel);
            groupBox2.Controls.Add(_trackDeckTrim);
            groupBox2.Controls.Add(_trackDeckHt);
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(_txtDeckHt);
            groupBox2.Controls.Add(_txtDeckTrim);
            groupBox2.Controls.Add(_uDeckAng);
            groupBox2.Controls.Add(_uDeckTrim);
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(_uDeckHt);
            groupBox2.Controls.Add(label6);
            groupBox2.Controls.Add(_txtDeckHeel);
            groupBox2.Location = new System.Drawing.Point(13, 82);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(373, 150);
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            groupBox2.Text = "Sheer";
            // 
            // _btnEditShear
            // 
            _btnEditShear.AutoSize = true;
            _btnEditShear.Location = new System.Drawing.Point(193, 120);
            _btnEditShear.Name = "_btnEditShear";
            _btnEditShear.Size = new Size(87, 23);
            _btnEditShear.TabIndex = 16;
            _btnEditShear.Text = "Edit Curve...";
            _btnEditShear.UseVisualStyleBackColor = true;
            _btnEditShear.Click += _btnEditShear_Click;
            // 
            // _chkAdvShear
            // 
            _chkAdvShear.AutoSize = true;
            _chkAdvShear.Location = new System.Drawing.Point(5, 96);
            _chkAdvShear.Margin = new Padding(2);
            _chkAdvShear.Name = "_chkAdvShear";
            _chkAdvShear.Size = new Size(116, 17);
            _chkAdvShear.TabIndex = 15;
            _chkAdvShear.Text = "Advanced Controls";
            _chkAdvShear.UseVisualStyleBackColor = true;
            _chkAdvShear.CheckedChanged += CheckedChanged;
            // 
            // _btnSelShear
            // 
            _btnSelShear.AutoSize = true;
            _btnSelShear.Location = new System.Drawing.Point(73, 120);
            _btnSelShear.Name = "_btnSelShear";
            _btnSelShear.Size = new Size(87, 23);
            _btnSelShear.TabIndex = 13;
            _btnSelShear.Text = "Select Curve...";
            _btnSelShear.UseVisualStyleBackColor = true;
            _btnSelShear.Click += _btnSelShear_Click;
            // 
            // _trackDeckHeel
            // 
            _trackDeckHeel.AutoSize = false;
            _trackDeckHeel.BackColor = SystemColors.ControlLightLight;
            _trackDeckHeel.Cursor = Cursors.Default;
            _trackDeckHeel.Location = new System.Drawing.Point(232, 69);
            _trackDeckHeel.Margin = new Padding(2);
            _trackDeckHeel.Name = "_trackDeckHeel";
            _trackDeckHeel.Size = new Size(125, 18);
            _trackDeckHeel.TabIndex = 11;
            _trackDeckHeel.TickStyle = TickStyle.None;
            _trackDeckHeel.Value = 5;
            _trackDeckHeel.Scroll += _trackFExtLen_Scroll;
            _trackDeckHeel.MouseUp += _trackFExtLen_MouseUp;
            // 
            // _trackDeckTrim
            // 
            _trackDeckTrim.AutoSize = false;
            _trackDeckTrim.BackColor = SystemColors.ControlLightLight;
            _trackDeckTrim.Cursor = Cursors.Default;
            _trackDeckTrim.Location = new System.Drawing.Point(232, 43);
            _trackDeckTrim.Margin = new Padding(2);
            _trackDeckTrim.Name = "_trackDeckTrim";
            _trackDeckTrim.Size = new Size(125, 18);
            _trackDeckTrim.TabIndex = 7;
            _trackDeckTrim.TickStyle = TickStyle.None;
            _trackDeckTrim.Value = 5;
            _trackDeckTrim.Scroll += _trackFExtLen_Scroll;
            _trackDeckTrim.MouseUp += _trackFExtLen_MouseUp;
            // 
            // _trackDeckHt
            // 
            _trackDeckHt.AutoSize = false;
            _trackDeckHt.BackColor = SystemColors.ControlLightLight;
            _trackDeckHt.Cursor = Cursors.Default;
            _trackDeckHt.Location = new System.Drawing.Point(232, 17);
            _trackDeckHt.Margin = new Padding(2);
            _trackDeckHt.Name = "_trackDeckHt";
            _trackDeckHt.Size = new Size(125, 18);
            _trackDeckHt.TabIndex = 3;
            _trackDeckHt.TickStyle = TickStyle.None;
            _trackDeckHt.Value = 5;
            _trackDeckHt.Scroll += _trackFExtLen_Scroll;
            _trackDeckHt.MouseUp += _trackFExtLen_MouseUp;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(41, 19);
            label3.Margin = new Padding(2, 0, 2, 0);
            label3.Name = "label3";
            label3.Size = new Size(38, 13);
            label3.TabIndex = 0;
            label3.Text = "Height";
            // 
            // _txtDeckHt
            // 
            _txtDeckHt.Location = new System.Drawing.Point(97, 16);
            _txtDeckHt.Margin = new Padding(2);
            _txtDeckHt.Name = "_txtDeckHt";
            _txtDeckHt.Size = new Size(76, 20);
            _txtDeckHt.TabIndex = 1;
            _txtDeckHt.Leave += _txtFExtLen_Leave;
            // 
            // _txtDeckTrim
            // 
            _txtDeckTrim.Location = new System.Drawing.Point(97, 42);
            _txtDeckTrim.Margin = new Padding(2);
            _txtDeckTrim.Name = "_txtDeckTrim";
            _txtDeckTrim.Size = new Size(76, 20);
            _txtDeckTrim.TabIndex = 5;
            _txtDeckTrim.Leave += _txtFExtLen_Leave;
            // 
            // _uDeckAng
            // 
            _uDeckAng.AutoSize = true;
            _uDeckAng.Location = new System.Drawing.Point(177, 71);
            _uDeckAng.Margin = new Padding(2, 0, 2, 0);
            _uDeckAng.Name = "_uDeckAng";
            _uDeckAng.Size = new Size(29, 13);
            _uDeckAng.TabIndex = 10;
            _uDeckAng.Text = "units";
            // 
            // _uDeckTrim
            // 
            _uDeckTrim.AutoSize = true;
            _uDeckTrim.Location = new System.Drawing.Point(177, 44);
            _uDeckTrim.Margin = new Padding(2, 0, 2, 0);
            _uDeckTrim.Name = "_uDeckTrim";
            _uDeckTrim.Size = new Size(29, 13);
            _uDeckTrim.TabIndex = 6;
            _uDeckTrim.Text = "units";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(41, 45);
            label4.Margin = new Padding(2, 0, 2, 0);
            label4.Name = "label4";
            label4.Size = new Size(27, 13);
            label4.TabIndex = 4;
            label4.Text = "Trim";
            // 
            // _uDeckHt
            // 
            _uDeckHt.AutoSize = true;
            _uDeckHt.Location = new System.Drawing.Point(177, 18);
            _uDeckHt.Margin = new Padding(2, 0, 2, 0);
            _uDeckHt.Name = "_uDeckHt";
            _uDeckHt.Size = new Size(29, 13);
            _uDeckHt.TabIndex = 2;
            _uDeckHt.Text = "units";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(41, 72);
            label6.Margin = new Padding(2, 0, 2, 0);
            label6.Name = "label6";
            label6.Size = new Size(29, 13);
            label6.TabIndex = 8;
            label6.Text = "Heel";
            // 
            // _txtDeckHeel
            // 
            _txtDeckHeel.Location = new System.Drawing.Point(97, 68);
            _txtDeckHeel.Margin = new Padding(2);
            _txtDeckHeel.Name = "_txtDeckHeel";
            _txtDeckHeel.Size = new Size(76, 20);
            _txtDeckHeel.TabIndex = 9;
            _txtDeckHeel.Leave += _txtFExtLen_Leave;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(_trackTransomRake);
            groupBox3.Controls.Add(_trackTransomX);
            groupBox3.Controls.Add(_uTransomRake);
            groupBox3.Controls.Add(_uTransomX);
            groupBox3.Controls.Add(label2);
            groupBox3.Controls.Add(_txtTransomRake);
            groupBox3.Controls.Add(label7);
            groupBox3.Controls.Add(_txtTransomX);
            groupBox3.Location = new System.Drawing.Point(13, 8);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(373, 68);
            groupBox3.TabIndex = 0;
            groupBox3.TabStop = false;
            groupBox3.Text = "Transom";
            // 
            // _trackTransomRake
            // 
            _trackTransomRake.AutoSize = false;
            _trackTransomRake.BackColor = SystemColors.ControlLightLight;
            _trackTransomRake.Cursor = Cursors.Default;
            _trackTransomRake.Location = new System.Drawing.Point(232, 40);
            _trackTransomRake.Margin = new Padding(2);
            _trackTransomRake.Name = "_trackTransomRake";
            _trackTransomRake.Size = new Size(125, 18);
            _trackTransomRake.TabIndex = 7;
            _trackTransomRake.TickStyle = TickStyle.None;
            _trackTransomRake.Value = 5;
            _trackTransomRake.Scroll += _trackFExtLen_Scroll;
            _trackTransomRake.MouseUp += _trackFExtLen_MouseUp;
            // 
            // _trackTransomX
            // 
            _trackTransomX.AutoSize = false;
            _trackTransomX.BackColor = SystemColors.ControlLightLight;
            _trackTransomX.Cursor = Cursors.Default;
            _trackTransomX.Location = new System.Drawing.Point(232, 14);
            _trackTransomX.Margin = new Padding(2);
            _trackTransomX.Name = "_trackTransomX";
            _trackTransomX.Size = new Size(125, 18);
            _trackTransomX.TabIndex = 3;
            _trackTransomX.TickStyle = TickStyle.None;
            _trackTransomX.Value = 5;
            _trackTransomX.Scroll += _trackFExtLen_Scroll;
            _trackTransomX.MouseUp += _trackFExtLen_MouseUp;
            // 
            // _uTransomRake
            // 
            _uTransomRake.AutoSize = true;
            _uTransomRake.Location = new System.Drawing.Point(177, 42);
            _uTransomRake.Margin = new Padding(2, 0, 2, 0);
            _uTransomRake.Name = "_uTransomRake";
            _uTransomRake.Size = new Size(29, 13);
            _uTransomRake.TabIndex = 6;
            _uTransomRake.Text = "units";
            // 
            // _uTransomX
            // 
            _uTransomX.AutoSize = true;
            _uTransomX.Location = new System.Drawing.Point(177, 15);
            _uTransomX.Margin = new Padding(2, 0, 2, 0);
            _uTransomX.Name = "_uTransomX";
            _uTransomX.Size = new Size(29, 13);
            _uTransomX.TabIndex = 2;
            _uTransomX.Text = "units";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(41, 43);
            label2.Margin = new Padding(2, 0, 2, 0);
            label2.Name = "label2";
            label2.Size = new Size(33, 13);
            label2.TabIndex = 4;
            label2.Text = "Rake";
            // 
            // _txtTransomRake
            // 
            _txtTransomRake.Location = new System.Drawing.Point(97, 39);
            _txtTransomRake.Margin = new Padding(2);
            _txtTransomRake.Name = "_txtTransomRake";
            _txtTransomRake.Size = new Size(76, 20);
            _txtTransomRake.TabIndex = 5;
            _txtTransomRake.Leave += _txtFExtLen_Leave;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(41, 16);
            label7.Margin = new Padding(2, 0, 2, 0);
            label7.Name = "label7";
            label7.Size = new Size(48, 13);
            label7.TabIndex = 0;
            label7.Text = "Location";
            // 
            // _txtTransomX
            // 
            _txtTransomX.Location = new System.Drawing.Point(97, 13);
            _txtTransomX.Margin = new Padding(2);
            _txtTransomX.Name = "_txtTransomX";
            _txtTransomX.Size = new Size(76, 20);
            _txtTransomX.TabIndex = 1;
            _txtTransomX.Leave += _txtFExtLen_Leave;
            // 
            // _tabPgPanels
            // 
            _tabPgPanels.Controls.Add(_chkFlatBottom);
            _tabPgPanels.Controls.Add(_chkLabelPanels);
            _tabPgPanels.Controls.Add(_chkChineFlat);
            _tabPgPanels.Controls.Add(_btnBotRemove);
            _tabPgPanels.Controls.Add(_btnBotAdd);
            _tabPgPanels.Controls.Add(_btnTopRemove);
            _tabPgPanels.Controls.Add(_btnTopAdd);
            _tabPgPanels.Controls.Add(_chkMidPanel);
            _tabPgPanels.Controls.Add(_gbBottomPanel);
            _tabPgPanels.Controls.Add(groupBox1);
            _tabPgPanels.Location = new System.Drawing.Point(4, 22);
            _tabPgPanels.Margin = new Padding(2);
            _tabPgPanels.Name = "_tabPgPanels";
            _tabPgPanels.Padding = new Padding(2);
            _tabPgPanels.Size = new Size(396, 375);
            _tabPgPanels.TabIndex = 2;
            _tabPgPanels.Text = "Panels";
            _tabPgPanels.UseVisualStyleBackColor = true;
            // 
            // _chkFlatBottom
            // 
            _chkFlatBottom.AutoSize = true;
            _chkFlatBottom.Location = new System.Drawing.Point(29, 345);
            _chkFlatBottom.Name = "_chkFlatBottom";
            _chkFlatBottom.Size = new Size(113, 17);
            _chkFlatBottom.TabIndex = 13;
            _chkFlatBottom.Text = "Create Flat Bottom";
            _chkFlatBottom.UseVisualStyleBackColor = true;
            _chkFlatBottom.CheckedChanged += CheckedChanged;
            // 
            // _chkLabelPanels
            // 
            _chkLabelPanels.AutoSize = true;
            _chkLabelPanels.Location = new System.Drawing.Point(29, 276);
            _chkLabelPanels.Name = "_chkLabelPanels";
            _chkLabelPanels.Size = new Size(117, 17);
            _chkLabelPanels.TabIndex = 12;
            _chkLabelPanels.Text = "Show Panel Labels";
            _chkLabelPanels.UseVisualStyleBackColor = true;
            _chkLabelPanels.CheckedChanged += _chkLabelPanels_CheckedChanged;
            // 
            // _chkChineFlat
            // 
            _chkChineFlat.AutoSize = true;
            _chkChineFlat.Location = new System.Drawing.Point(29, 322);
            _chkChineFlat.Name = "_chkChineFlat";
            _chkChineFlat.Size = new Size(107, 17);
            _chkChineFlat.TabIndex = 11;
            _chkChineFlat.Text = "Create Chine Flat";
            _chkChineFlat.UseVisualStyleBackColor = true;
            _chkChineFlat.CheckedChanged += CheckedChanged;
            // 
            // _btnBotRemove
            // 
            _btnBotRemove.Location = new System.Drawing.Point(368, 227);
            _btnBotRemove.Name = "_btnBotRemove";
            _btnBotRemove.Size = new Size(23, 23);
            _btnBotRemove.TabIndex = 10;
            _btnBotRemove.Text = "-";
            _btnBotRemove.UseVisualStyleBackColor = true;
            _btnBotRemove.Click += _btnBotRemove_Click;
            // 
            // _btnBotAdd
            // 
            _btnBotAdd.Location = new System.Drawing.Point(368, 198);
            _btnBotAdd.Name = "_btnBotAdd";
            _btnBotAdd.Size = new Size(23, 23);
            _btnBotAdd.TabIndex = 9;
            _btnBotAdd.Text = "+";
            _btnBotAdd.UseVisualStyleBackColor = true;
            _btnBotAdd.Click += _btnBotAdd_Click;
            // 
            // _btnTopRemove
            // 
            _btnTopRemove.Location = new System.Drawing.Point(368, 77);
            _btnTopRemove.Name = "_btnTopRemove";
            _btnTopRemove.Size = new Size(23, 23);
            _btnTopRemove.TabIndex = 8;
            _btnTopRemove.Text = "-";
            _btnTopRemove.UseVisualStyleBackColor = true;
            _btnTopRemove.Click += _btnTopRemove_Click;
            // 
            // _btnTopAdd
            // 
            _btnTopAdd.Location = new System.Drawing.Point(368, 48);
            _btnTopAdd.Name = "_btnTopAdd";
            _btnTopAdd.Size = new Size(23, 23);
            _btnTopAdd.TabIndex = 7;
            _btnTopAdd.Text = "+";
            _btnTopAdd.UseVisualStyleBackColor = true;
            _btnTopAdd.Click += _btnTopAdd_Click;
            // 
            // _chkMidPanel
            // 
            _chkMidPanel.AutoSize = true;
            _chkMidPanel.Location = new System.Drawing.Point(29, 299);
            _chkMidPanel.Name = "_chkMidPanel";
            _chkMidPanel.Size = new Size(125, 17);
            _chkMidPanel.TabIndex = 2;
            _chkMidPanel.Text = "Create Middle Strake";
            _chkMidPanel.UseVisualStyleBackColor = true;
            _chkMidPanel.CheckedChanged += CheckedChanged;
            // 
            // _gbBottomPanel
            // 
            _gbBottomPanel.Controls.Add(_gridBottomPanel);
            _gbBottomPanel.Location = new System.Drawing.Point(6, 157);
            _gbBottomPanel.Name = "_gbBottomPanel";
            _gbBottomPanel.Size = new Size(356, 111);
            _gbBottomPanel.TabIndex = 1;
            _gbBottomPanel.TabStop = false;
            _gbBottomPanel.Text = "Bottom Strake";
            // 
            // _gridBottomPanel
            // 
            _gridBottomPanel.ColumnsCount = 4;
            _gridBottomPanel.Dock = DockStyle.Fill;
            _gridBottomPanel.Location = new System.Drawing.Point(3, 16);
            _gridBottomPanel.Name = "_gridBottomPanel";
            _gridBottomPanel.OptimizeMode = CellOptimizeMode.ForRows;
            _gridBottomPanel.SelectionMode = GridSelectionMode.Row;
            _gridBottomPanel.Size = new Size(350, 92);
            _gridBottomPanel.TabIndex = 0;
            _gridBottomPanel.TabStop = true;
            _gridBottomPanel.ToolTipText = "";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(_gridTopPanel);
            groupBox1.Location = new System.Drawing.Point(5, 5);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(357, 146);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Top Strake";
            // 
            // _gridTopPanel
            // 
            _gridTopPanel.ColumnsCount = 4;
            _gridTopPanel.Dock = DockStyle.Fill;
            _gridTopPanel.Location = new System.Drawing.Point(3, 16);
            _gridTopPanel.Name = "_gridTopPanel";
            _gridTopPanel.OptimizeMode = CellOptimizeMode.ForRows;
            _gridTopPanel.SelectionMode = GridSelectionMode.Row;
            _gridTopPanel.Size = new Size(351, 127);
            _gridTopPanel.TabIndex = 0;
            _gridTopPanel.TabStop = true;
            _gridTopPanel.ToolTipText = "";
            // 
            // _tabGeometry
            // 
            _tabGeometry.Controls.Add(groupBox4);
            _tabGeometry.Controls.Add(groupBox7);
            _tabGeometry.Controls.Add(groupBox6);
            _tabGeometry.Location = new System.Drawing.Point(4, 22);
            _tabGeometry.Name = "_tabGeometry";
            _tabGeometry.Padding = new Padding(3);
            _tabGeometry.Size = new Size(396, 375);
            _tabGeometry.TabIndex = 3;
            _tabGeometry.Text = "Geometry";
            _tabGeometry.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(_cmbAExtType);
            groupBox4.Controls.Add(label14);
            groupBox4.Controls.Add(_trackAExtLen);
            groupBox4.Controls.Add(_uAExtLen);
            groupBox4.Controls.Add(_txtAExtLen);
            groupBox4.Controls.Add(label13);
            groupBox4.Controls.Add(_cmbFExtType);
            groupBox4.Controls.Add(label10);
            groupBox4.Controls.Add(label9);
            groupBox4.Controls.Add(_trackFExtLen);
            groupBox4.Controls.Add(_uFExtLen);
            groupBox4.Controls.Add(_txtFExtLen);
            groupBox4.Location = new System.Drawing.Point(6, 259);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new Size(384, 113);
            groupBox4.TabIndex = 5;
            groupBox4.TabStop = false;
            groupBox4.Text = "Master Curve Extension Properties";
            // 
            // _cmbAExtType
            // 
            _cmbAExtType.FormattingEnabled = true;
            _cmbAExtType.Location = new System.Drawing.Point(264, 86);
            _cmbAExtType.Name = "_cmbAExtType";
            _cmbAExtType.Size = new Size(111, 21);
            _cmbAExtType.TabIndex = 28;
            _cmbAExtType.SelectedIndexChanged += CheckedChanged;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(196, 89);
            label14.Name = "label14";
            label14.Size = new Size(68, 13);
            label14.TabIndex = 27;
            label14.Text = "Aft Ext Type:";
            // 
            // _trackAExtLen
            // 
            _trackAExtLen.AutoSize = false;
            _trackAExtLen.BackColor = SystemColors.ControlLightLight;
            _trackAExtLen.Cursor = Cursors.Default;
            _trackAExtLen.Location = new System.Drawing.Point(250, 56);
            _trackAExtLen.Margin = new Padding(2);
            _trackAExtLen.Name = "_trackAExtLen";
            _trackAExtLen.Size = new Size(125, 18);
            _trackAExtLen.TabIndex = 26;
            _trackAExtLen.TickStyle = TickStyle.None;
            _trackAExtLen.Value = 5;
            _trackAExtLen.Scroll += _trackFExtLen_Scroll;
            _trackAExtLen.MouseUp += _trackFExtLen_MouseUp;
            // 
            // _uAExtLen
            // 
            _uAExtLen.AutoSize = true;
            _uAExtLen.Location = new System.Drawing.Point(203, 58);
            _uAExtLen.Margin = new Padding(2, 0, 2, 0);
            _uAExtLen.Name = "_uAExtLen";
            _uAExtLen.Size = new Size(29, 13);
            _uAExtLen.TabIndex = 25;
            _uAExtLen.Text = "units";
            // 
            // _txtAExtLen
            // 
            _txtAExtLen.Location = new System.Drawing.Point(123, 55);
            _txtAExtLen.Margin = new Padding(2);
            _txtAExtLen.Name = "_txtAExtLen";
            _txtAExtLen.Size = new Size(76, 20);
            _txtAExtLen.TabIndex = 24;
            _txtAExtLen.Leave += _txtFExtLen_Leave;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(7, 57);
            label13.Name = "label13";
            label13.Size = new Size(108, 13);
            label13.TabIndex = 23;
            label13.Text = "Aft Extension Length:";
            // 
            // _cmbFExtType
            // 
            _cmbFExtType.FormattingEnabled = true;
            _cmbFExtType.Location = new System.Drawing.Point(80, 86);
            _cmbFExtType.Name = "_cmbFExtType";
            _cmbFExtType.Size = new Size(111, 21);
            _cmbFExtType.TabIndex = 22;
            _cmbFExtType.SelectedIndexChanged += CheckedChanged;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(6, 89);
            label10.Name = "label10";
            label10.Size = new Size(75, 13);
            label10.TabIndex = 21;
            label10.Text = "Fwd Ext Type:";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(7, 28);
            label9.Name = "label9";
            label9.Size = new Size(115, 13);
            label9.TabIndex = 20;
            label9.Text = "Fwd Extension Length:";
            // 
            // _trackFExtLen
            // 
            _trackFExtLen.AutoSize = false;
            _trackFExtLen.BackColor = SystemColors.ControlLightLight;
            _trackFExtLen.Cursor = Cursors.Default;
            _trackFExtLen.Location = new System.Drawing.Point(250, 27);
            _trackFExtLen.Margin = new Padding(2);
            _trackFExtLen.Name = "_trackFExtLen";
            _trackFExtLen.Size = new Size(125, 18);
            _trackFExtLen.TabIndex = 11;
            _trackFExtLen.TickStyle = TickStyle.None;
            _trackFExtLen.Value = 5;
            _trackFExtLen.Scroll += _trackFExtLen_Scroll;
            _trackFExtLen.MouseUp += _trackFExtLen_MouseUp;
            // 
            // _uFExtLen
            // 
            _uFExtLen.AutoSize = true;
            _uFExtLen.Location = new System.Drawing.Point(203, 28);
            _uFExtLen.Margin = new Padding(2, 0, 2, 0);
            _uFExtLen.Name = "_uFExtLen";
            _uFExtLen.Size = new Size(29, 13);
            _uFExtLen.TabIndex = 10;
            _uFExtLen.Text = "units";
            // 
            // _txtFExtLen
            // 
            _txtFExtLen.Location = new System.Drawing.Point(123, 25);
            _txtFExtLen.Margin = new Padding(2);
            _txtFExtLen.Name = "_txtFExtLen";
            _txtFExtLen.Size = new Size(76, 20);
            _txtFExtLen.TabIndex = 9;
            _txtFExtLen.Leave += _txtFExtLen_Leave;
            // 
            // groupBox7
            // 
            groupBox7.Controls.Add(_clrOuter);
            groupBox7.Controls.Add(_clrInner);
            groupBox7.Controls.Add(_btnSelOutMC);
            groupBox7.Controls.Add(_btnSelInMC);
            groupBox7.Controls.Add(_btnEditOutMC);
            groupBox7.Controls.Add(_btnEditInMC);
            groupBox7.Location = new System.Drawing.Point(6, 154);
            groupBox7.Name = "groupBox7";
            groupBox7.Size = new Size(384, 99);
            groupBox7.TabIndex = 4;
            groupBox7.TabStop = false;
            groupBox7.Text = "Edit Master Curves";
            // 
            // _clrOuter
            // 
            _clrOuter.BackColor = Color.Orange;
            _clrOuter.Location = new System.Drawing.Point(20, 63);
            _clrOuter.Name = "_clrOuter";
            _clrOuter.Size = new Size(17, 14);
            _clrOuter.TabIndex = 29;
            _clrOuter.TabStop = false;
            // 
            // _clrInner
            // 
            _clrInner.BackColor = Color.Green;
            _clrInner.Location = new System.Drawing.Point(20, 29);
            _clrInner.Name = "_clrInner";
            _clrInner.Size = new Size(17, 14);
            _clrInner.TabIndex = 28;
            _clrInner.TabStop = false;
            // 
            // _btnSelOutMC
            // 
            _btnSelOutMC.BackColor = Color.Transparent;
            _btnSelOutMC.Location = new System.Drawing.Point(199, 59);
            _btnSelOutMC.Name = "_btnSelOutMC";
            _btnSelOutMC.Size = new Size(117, 23);
            _btnSelOutMC.TabIndex = 3;
            _btnSelOutMC.Text = "Select Outer Curve";
            _btnSelOutMC.UseVisualStyleBackColor = false;
            _btnSelOutMC.Click += _btnSelOutMC_Click;
            // 
            // _btnSelInMC
            // 
            _btnSelInMC.BackColor = Color.Transparent;
            _btnSelInMC.Location = new System.Drawing.Point(199, 25);
            _btnSelInMC.Name = "_btnSelInMC";
            _btnSelInMC.Size = new Size(117, 23);
            _btnSelInMC.TabIndex = 2;
            _btnSelInMC.Text = "Select Inner Curve";
            _btnSelInMC.UseVisualStyleBackColor = false;
            _btnSelInMC.Click += _btnSelInMC_Click;
            // 
            // _btnEditOutMC
            // 
            _btnEditOutMC.BackColor = Color.Transparent;
            _btnEditOutMC.Location = new System.Drawing.Point(43, 59);
            _btnEditOutMC.Name = "_btnEditOutMC";
            _btnEditOutMC.Size = new Size(117, 23);
            _btnEditOutMC.TabIndex = 1;
            _btnEditOutMC.Text = "Edit Outer Curve";
            _btnEditOutMC.UseVisualStyleBackColor = false;
            _btnEditOutMC.Click += _btnEditOutMC_Click;
            // 
            // groupBox6
            // 
            groupBox6.Controls.Add(_clrBot);
            groupBox6.Controls.Add(_clrTop);
            groupBox6.Controls.Add(_clrMid);
            groupBox6.Controls.Add(label27);
            groupBox6.Controls.Add(label28);
            groupBox6.Controls.Add(label29);
            groupBox6.Controls.Add(_uABz);
            groupBox6.Controls.Add(_uAMz);
            groupBox6.Controls.Add(_uATz);
            groupBox6.Controls.Add(_uABy);
            groupBox6.Controls.Add(_uAMy);
            groupBox6.Controls.Add(_uATy);
            groupBox6.Controls.Add(_uABx);
            groupBox6.Controls.Add(_uAMx);
            groupBox6.Controls.Add(_uATx);
            groupBox6.Controls.Add(_txt_midZ);
            groupBox6.Controls.Add(_txt_botZ);
            groupBox6.Controls.Add(_txt_topZ);
            groupBox6.Controls.Add(_txt_midY);
            groupBox6.Controls.Add(_txt_botY);
            groupBox6.Controls.Add(_txt_topY);
            groupBox6.Controls.Add(_txt_midX);
            groupBox6.Controls.Add(_txt_botX);
            groupBox6.Controls.Add(_txt_topX);
            groupBox6.Controls.Add(label17);
            groupBox6.Controls.Add(label16);
            groupBox6.Controls.Add(label8);
            groupBox6.Controls.Add(_btnBotApex);
            groupBox6.Controls.Add(_btnMidApex);
            groupBox6.Controls.Add(_btnTopApex);
            groupBox6.Location = new System.Drawing.Point(6, 6);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new Size(384, 142);
            groupBox6.TabIndex = 2;
            groupBox6.TabStop = false;
            groupBox6.Text = "Apex Locations";
            // 
            // _clrBot
            // 
            _clrBot.BackColor = Color.Blue;
            _clrBot.Location = new System.Drawing.Point(69, 108);
            _clrBot.Name = "_clrBot";
            _clrBot.Size = new Size(17, 14);
            _clrBot.TabIndex = 29;
            _clrBot.TabStop = false;
            // 
            // _clrTop
            // 
            _clrTop.BackColor = Color.Red;
            _clrTop.Location = new System.Drawing.Point(69, 40);
            _clrTop.Name = "_clrTop";
            _clrTop.Size = new Size(17, 14);
            _clrTop.TabIndex = 28;
            _clrTop.TabStop = false;
            // 
            // _clrMid
            // 
            _clrMid.BackColor = Color.Yellow;
            _clrMid.Location = new System.Drawing.Point(69, 74);
            _clrMid.Name = "_clrMid";
            _clrMid.Size = new Size(17, 14);
            _clrMid.TabIndex = 27;
            _clrMid.TabStop = false;
            // 
            // label27
            // 
            label27.AutoSize = true;
            label27.Location = new System.Drawing.Point(266, 22);
            label27.Margin = new Padding(2, 0, 2, 0);
            label27.Name = "label27";
            label27.Size = new Size(14, 13);
            label27.TabIndex = 8;
            label27.Text = "Z";
            // 
            // label28
            // 
            label28.AutoSize = true;
            label28.Location = new System.Drawing.Point(185, 22);
            label28.Margin = new Padding(2, 0, 2, 0);
            label28.Name = "label28";
            label28.Size = new Size(14, 13);
            label28.TabIndex = 5;
            label28.Text = "Y";
            // 
            // label29
            // 
            label29.AutoSize = true;
            label29.Location = new System.Drawing.Point(104, 22);
            label29.Margin = new Padding(2, 0, 2, 0);
            label29.Name = "label29";
            label29.Size = new Size(14, 13);
            label29.TabIndex = 2;
            label29.Text = "X";
            // 
            // _uABz
            // 
            _uABz.AutoSize = true;
            _uABz.Location = new System.Drawing.Point(297, 108);
            _uABz.Margin = new Padding(2, 0, 2, 0);
            _uABz.Name = "_uABz";
            _uABz.Size = new Size(29, 13);
            _uABz.TabIndex = 25;
            _uABz.Text = "units";
            // 
            // _uAMz
            // 
            _uAMz.AutoSize = true;
            _uAMz.Location = new System.Drawing.Point(297, 74);
            _uAMz.Margin = new Padding(2, 0, 2, 0);
            _uAMz.Name = "_uAMz";
            _uAMz.Size = new Size(29, 13);
            _uAMz.TabIndex = 17;
            _uAMz.Text = "units";
            // 
            // _uATz
            // 
            _uATz.AutoSize = true;
            _uATz.Location = new System.Drawing.Point(297, 41);
            _uATz.Margin = new Padding(2, 0, 2, 0);
            _uATz.Name = "_uATz";
            _uATz.Size = new Size(29, 13);
            _uATz.TabIndex = 9;
            _uATz.Text = "units";
            // 
            // _uABy
            // 
            _uABy.AutoSize = true;
            _uABy.Location = new System.Drawing.Point(216, 108);
            _uABy.Margin = new Padding(2, 0, 2, 0);
            _uABy.Name = "_uABy";
            _uABy.Size = new Size(29, 13);
            _uABy.TabIndex = 23;
            _uABy.Text = "units";
            // 
            // _uAMy
            // 
            _uAMy.AutoSize = true;
            _uAMy.Location = new System.Drawing.Point(216, 74);
            _uAMy.Margin = new Padding(2, 0, 2, 0);
            _uAMy.Name = "_uAMy";
            _uAMy.Size = new Size(29, 13);
            _uAMy.TabIndex = 15;
            _uAMy.Text = "units";
            // 
            // _uATy
            // 
            _uATy.AutoSize = true;
            _uATy.Location = new System.Drawing.Point(216, 41);
            _uATy.Margin = new Padding(2, 0, 2, 0);
            _uATy.Name = "_uATy";
            _uATy.Size = new Size(29, 13);
            _uATy.TabIndex = 6;
            _uATy.Text = "units";
            // 
            // _uABx
            // 
            _uABx.AutoSize = true;
            _uABx.Location = new System.Drawing.Point(135, 108);
            _uABx.Margin = new Padding(2, 0, 2, 0);
            _uABx.Name = "_uABx";
            _uABx.Size = new Size(29, 13);
            _uABx.TabIndex = 21;
            _uABx.Text = "units";
            // 
            // _uAMx
            // 
            _uAMx.AutoSize = true;
            _uAMx.Location = new System.Drawing.Point(135, 74);
            _uAMx.Margin = new Padding(2, 0, 2, 0);
            _uAMx.Name = "_uAMx";
            _uAMx.Size = new Size(29, 13);
            _uAMx.TabIndex = 13;
            _uAMx.Text = "units";
            // 
            // _uATx
            // 
            _uATx.AutoSize = true;
            _uATx.Location = new System.Drawing.Point(135, 41);
            _uATx.Margin = new Padding(2, 0, 2, 0);
            _uATx.Name = "_uATx";
            _uATx.Size = new Size(29, 13);
            _uATx.TabIndex = 3;
            _uATx.Text = "units";
            // 
            // _txt_midZ
            // 
            _txt_midZ.Location = new System.Drawing.Point(250, 71);
            _txt_midZ.Name = "_txt_midZ";
            _txt_midZ.Size = new Size(44, 20);
            _txt_midZ.TabIndex = 16;
            _txt_midZ.Leave += _txt_topX_Leave;
            // 
            // _txt_botZ
            // 
            _txt_botZ.Location = new System.Drawing.Point(250, 105);
            _txt_botZ.Name = "_txt_botZ";
            _txt_botZ.Size = new Size(44, 20);
            _txt_botZ.TabIndex = 24;
            _txt_botZ.Leave += _txt_topX_Leave;
            // 
            // _txt_topZ
            // 
            _txt_topZ.Location = new System.Drawing.Point(250, 38);
            _txt_topZ.Name = "_txt_topZ";
            _txt_topZ.Size = new Size(44, 20);
            _txt_topZ.TabIndex = 7;
            _txt_topZ.Leave += _txt_topX_Leave;
            // 
            // _txt_midY
            // 
            _txt_midY.Location = new System.Drawing.Point(169, 71);
            _txt_midY.Name = "_txt_midY";
            _txt_midY.Size = new Size(44, 20);
            _txt_midY.TabIndex = 14;
            _txt_midY.Leave += _txt_topX_Leave;
            // 
            // _txt_botY
            // 
            _txt_botY.Location = new System.Drawing.Point(169, 105);
            _txt_botY.Name = "_txt_botY";
            _txt_botY.Size = new Size(44, 20);
            _txt_botY.TabIndex = 22;
            _txt_botY.Leave += _txt_topX_Leave;
            // 
            // _txt_topY
            // 
            _txt_topY.Location = new System.Drawing.Point(169, 38);
            _txt_topY.Name = "_txt_topY";
            _txt_topY.Size = new Size(44, 20);
            _txt_topY.TabIndex = 4;
            _txt_topY.Leave += _txt_topX_Leave;
            // 
            // _txt_midX
            // 
            _txt_midX.Location = new System.Drawing.Point(88, 71);
            _txt_midX.Name = "_txt_midX";
            _txt_midX.Size = new Size(44, 20);
            _txt_midX.TabIndex = 12;
            _txt_midX.Leave += _txt_topX_Leave;
            // 
            // _txt_botX
            // 
            _txt_botX.Location = new System.Drawing.Point(88, 105);
            _txt_botX.Name = "_txt_botX";
            _txt_botX.Size = new Size(44, 20);
            _txt_botX.TabIndex = 20;
            _txt_botX.Leave += _txt_topX_Leave;
            // 
            // _txt_topX
            // 
            _txt_topX.Location = new System.Drawing.Point(88, 38);
            _txt_topX.Name = "_txt_topX";
            _txt_topX.Size = new Size(44, 20);
            _txt_topX.TabIndex = 1;
            _txt_topX.Leave += _txt_topX_Leave;
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Location = new System.Drawing.Point(4, 108);
            label17.Name = "label17";
            label17.Size = new Size(70, 13);
            label17.TabIndex = 19;
            label17.Text = "Bottom Apex:";
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new System.Drawing.Point(4, 74);
            label16.Name = "label16";
            label16.Size = new Size(68, 13);
            label16.TabIndex = 11;
            label16.Text = "Middle Apex:";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.BackColor = Color.Transparent;
            label8.ForeColor = SystemColors.ActiveCaptionText;
            label8.Location = new System.Drawing.Point(4, 41);
            label8.Name = "label8";
            label8.Size = new Size(56, 13);
            label8.TabIndex = 0;
            label8.Text = "Top Apex:";
            // 
            // _btnBotApex
            // 
            _btnBotApex.BackColor = Color.Transparent;
            _btnBotApex.Location = new System.Drawing.Point(328, 103);
            _btnBotApex.Name = "_btnBotApex";
            _btnBotApex.Size = new Size(50, 23);
            _btnBotApex.TabIndex = 26;
            _btnBotApex.Text = "Place...";
            _btnBotApex.UseVisualStyleBackColor = false;
            _btnBotApex.Click += _btnBotApex_Click;
            // 
            // _btnMidApex
            // 
            _btnMidApex.BackColor = Color.Transparent;
            _btnMidApex.Location = new System.Drawing.Point(328, 69);
            _btnMidApex.Name = "_btnMidApex";
            _btnMidApex.Size = new Size(50, 23);
            _btnMidApex.TabIndex = 18;
            _btnMidApex.Text = "Place...";
            _btnMidApex.UseVisualStyleBackColor = false;
            _btnMidApex.Click += _btnMidApex_Click;
            // 
            // _chkExtTop
            // 
            _chkExtTop.AutoSize = true;
            _chkExtTop.Checked = true;
            _chkExtTop.CheckState = CheckState.Checked;
            _chkExtTop.Enabled = false;
            _chkExtTop.Location = new System.Drawing.Point(108, 494);
            _chkExtTop.Margin = new Padding(2);
            _chkExtTop.Name = "_chkExtTop";
            _chkExtTop.Size = new Size(45, 17);
            _chkExtTop.TabIndex = 7;
            _chkExtTop.Text = "Top";
            _chkExtTop.UseVisualStyleBackColor = true;
            _chkExtTop.CheckedChanged += CheckedChanged;
            // 
            // _chkExtBot
            // 
            _chkExtBot.AutoSize = true;
            _chkExtBot.Checked = true;
            _chkExtBot.CheckState = CheckState.Checked;
            _chkExtBot.Enabled = false;
            _chkExtBot.Location = new System.Drawing.Point(45, 494);
            _chkExtBot.Margin = new Padding(2);
            _chkExtBot.Name = "_chkExtBot";
            _chkExtBot.Size = new Size(59, 17);
            _chkExtBot.TabIndex = 5;
            _chkExtBot.Text = "Bottom";
            _chkExtBot.UseVisualStyleBackColor = true;
            _chkExtBot.CheckedChanged += CheckedChanged;
            // 
            // _chkShowGhostGeo
            // 
            _chkShowGhostGeo.AutoSize = true;
            _chkShowGhostGeo.Location = new System.Drawing.Point(11, 473);
            _chkShowGhostGeo.Margin = new Padding(2);
            _chkShowGhostGeo.Name = "_chkShowGhostGeo";
            _chkShowGhostGeo.Size = new Size(104, 17);
            _chkShowGhostGeo.TabIndex = 4;
            _chkShowGhostGeo.Text = "Show Extrusions";
            _chkShowGhostGeo.UseVisualStyleBackColor = true;
            _chkShowGhostGeo.CheckedChanged += CheckedChanged;
            // 
            // _chkShowGeo
            // 
            _chkShowGeo.AutoSize = true;
            _chkShowGeo.Location = new System.Drawing.Point(11, 452);
            _chkShowGeo.Margin = new Padding(2);
            _chkShowGeo.Name = "_chkShowGeo";
            _chkShowGeo.Size = new Size(183, 17);
            _chkShowGeo.TabIndex = 3;
            _chkShowGeo.Text = "Show Apexes and Master Curves";
            _chkShowGeo.UseVisualStyleBackColor = true;
            _chkShowGeo.CheckedChanged += _chkShowGeo_CheckedChanged;
            // 
            // _errorProvider
            // 
            _errorProvider.ContainerControl = this;
            // 
            // _chkExtGhost
            // 
            _chkExtGhost.AutoSize = true;
            _chkExtGhost.Checked = true;
            _chkExtGhost.CheckState = CheckState.Checked;
            _chkExtGhost.Enabled = false;
            _chkExtGhost.Location = new System.Drawing.Point(157, 494);
            _chkExtGhost.Margin = new Padding(2);
            _chkExtGhost.Name = "_chkExtGhost";
            _chkExtGhost.Size = new Size(96, 17);
            _chkExtGhost.TabIndex = 15;
            _chkExtGhost.Text = "Show Ghosted";
            _chkExtGhost.UseVisualStyleBackColor = true;
            _chkExtGhost.CheckedChanged += CheckedChanged;
            // 
            // DevHullWizardForm
            // 
            this.AccessibleRole = AccessibleRole.Window;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(413, 641);
            this.Controls.Add(_chkExtGhost);
            this.Controls.Add(_tabCtlAssistant);
            this.Controls.Add(_chkCustomSections);
            this.Controls.Add(_btnSections);
            this.Controls.Add(_btnLibrary);
            this.Controls.Add(_btnSave);
            this.Controls.Add(_chkPreviewSections);
            this.Controls.Add(_chkExtTop);
            this.Controls.Add(_chkExtBot);
            this.Controls.Add(_chkShowGhostGeo);
            this.Controls.Add(_chkPreviewHydros);
            this.Controls.Add(_chkShowGeo);
            this.Controls.Add(_chkPreviewHull);
            this.Controls.Add(label1);
            this.Controls.Add(_txtDescription);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.ImeMode = ImeMode.Alpha;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DevHullWizardForm";
            this.Text = "Developable Hull Assistant";
            this.HelpButtonClicked += DevHullWizardForm_HelpButtonClicked;
            this.HelpRequested += DevHullWizardForm_HelpRequested;
            _tabCtlAssistant.ResumeLayout(false);
            _tabPgDimensions.ResumeLayout(false);
            _gbKnuckle.ResumeLayout(false);
            _gbKnuckle.PerformLayout();
            ((ISupportInitialize)_trackUpHeel).EndInit();
            ((ISupportInitialize)_trackUpTrim).EndInit();
            ((ISupportInitialize)_trackUpHt).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((ISupportInitialize)_trackDeckHeel).EndInit();
            ((ISupportInitialize)_trackDeckTrim).EndInit();
            ((ISupportInitialize)_trackDeckHt).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ((ISupportInitialize)_trackTransomRake).EndInit();
            ((ISupportInitialize)_trackTransomX).EndInit();
            _tabPgPanels.ResumeLayout(false);
            _tabPgPanels.PerformLayout();
            _gbBottomPanel.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            _tabGeometry.ResumeLayout(false);
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            ((ISupportInitialize)_trackAExtLen).EndInit();
            ((ISupportInitialize)_trackFExtLen).EndInit();
            groupBox7.ResumeLayout(false);
            ((ISupportInitialize)_clrOuter).EndInit();
            ((ISupportInitialize)_clrInner).EndInit();
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            ((ISupportInitialize)_clrBot).EndInit();
            ((ISupportInitialize)_clrTop).EndInit();
            ((ISupportInitialize)_clrMid).EndInit();
            ((ISupportInitialize)_errorProvider).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
