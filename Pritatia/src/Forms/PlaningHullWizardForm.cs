/*
 * Edits the parameters of a planing hull through paired text boxes and sliders, validating each
 * entry and refreshing the preview after every change. The text boxes hold the values. The
 * Parameters getter parses every box into a dictionary. The setter writes a dictionary back into
 * the boxes, seeds the relative-slider bases, sets the mid-deadrise and chine-mode controls, then
 * validates everything. A box losing focus re-centres its relative slider or moves its absolute
 * slider through ValidateInput. Dragging an absolute slider writes position over factor into its
 * box. Dragging a relative slider writes base plus offset, and the slider re-centres on release.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Pritatia.HullAssistant;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using FenleLio.Framework;

namespace Pritatia.Forms
{
    /// <summary>
    /// Wizard page for the planing hull assistant. Seven dimension sliders step relative to a base
    /// value, while the shape and angle sliders map directly onto their text boxes. All text is
    /// parsed and formatted with Globalization.CurrentCulture, so values survive a round trip
    /// through the text boxes.
    /// </summary>
    public class PlaningHullWizardForm : WizardFormImpl<PlaningHullAssistant>
    {
        #region Form Designer generated variables

        /// <summary>
        /// These four arrays are index-aligned. Slot i always refers to the same dimension in each,
        /// in the order LOD, BOD, deck height at stem, deck height at transom, chine height at
        /// stem, transom height, chine width.
        /// </summary>
        private TextBox[] _sliderTextBoxes;
        /// <summary>
        /// Relative sliders paired with _sliderTextBoxes. The designer sets no Minimum or Maximum
        /// on them, so they keep the TrackBar default range of 0 to 10. Position 5 is the centre,
        /// with five notches on each side.
        /// </summary>
        private TrackBar[] _sliderTrackBars;
        /// <summary>
        /// Value the text box held when its slider was last centred. A slider position is read as
        /// an offset from this value.
        /// </summary>
        private double[] _sliderBaseValues;
        /// <summary>
        /// Change per slider notch for each relative slider: |base| / 25, rounded to 3 places, and
        /// never less than 0.02 once SynchSliderControl has run.
        /// </summary>
        private double[] _sliderSteps;
        /// <summary>
        /// 2 means the "Adjust Chine Vertically" option and 1 means "Adjust Chine Transversely", as
        /// set in UpdateMidDeadriseControls.
        /// </summary>
        private int _altChine;
        /// <summary>
        /// Holds designer-created components such as the error provider, and is disposed in
        /// Dispose.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Holds three pages: Dimensions, Shape and Angles.
        /// </summary>
        private TabControl _tabCtlAssistant;
        private TabPage _tabPgDimensions;
        private TabPage _tabPgShape;
        private CheckBox _chkPreviewHull;
        private CheckBox _chkPreviewHydros;
        private TextBox _txtChineWidth;
        private Label label18;
        private Label label17;
        private TextBox _txtChineHghtStem;
        private Label label6;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;
        private TextBox _txtHghtTransom;
        private TextBox _txtDkHghtTransom;
        private TextBox _txtDkHghtStem;
        private TextBox _txtBOD;
        private TextBox _txtLOD;
        private Label label1;
        private TrackBar _trackTransomBeam;
        private Label label7;
        public TrackBar _trackSheerHeight;
        public TrackBar _trackSheerHeightPos;
        public TrackBar _trackBowRounding;
        private TextBox _txtBt;
        public TrackBar _trackBowFullness;
        public TrackBar _trackForefoot;
        public TrackBar _trackTransomChineBeam;
        public TrackBar _trackDeckBeamPos;
        private Label label14;
        private TextBox _txtForefootShape;
        private TextBox _txtBowFullness;
        private Label label13;
        private Label label12;
        private Label label11;
        private Label label10;
        private Label label9;
        private Label label8;
        private TextBox _txtBowRounding;
        private TextBox _txtTransomChineBeam;
        private TextBox _txtDkBeamPos;
        private TextBox _txtSheerHghtPos;
        private TextBox _txtSheerHght;
        public TrackBar _trackBowTwist;
        private Label label22;
        private TextBox _txtBowTwist;
        private TabPage _tabPgAngles;
        public TrackBar _trackTransomDeadrise;
        public TrackBar _trackMidDeadrise;
        private TextBox _txtMidDeadrise;
        private Label label21;
        private TextBox _txtTransomDeadrise;
        public TrackBar _trackTransomRake;
        public TrackBar _trackStemRake;
        private Label label16;
        private Label label15;
        private TextBox _txtStemRake;
        private TextBox _txtTransomRake;
        public TrackBar _trackRocker;
        private Label label19;
        private TextBox _txtRocker;
        private CheckBox _chkPreviewSections;
        private Label _stcUnits7;
        private Label _stcUnits6;
        private Label _stcUnits5;
        private Label _stcUnits4;
        private Label _stcUnits3;
        private Label _stcUnits2;
        private Label _stcUnits1;
        /// <summary>
        /// Marks invalid boxes without blinking and is passed to every ValidateDouble_ call in
        /// ValidateInput.
        /// </summary>
        private ErrorProvider _errorProvider;
        /// <summary>
        /// Its DialogResult is Retry, so when the form is shown modally a click also closes it with
        /// that result, besides running BackToLibrary.
        /// </summary>
        private Button _btnLibrary;
        private Button _btnSave;
        private TextBox _txtDescription;
        private Label label24;
        /// <summary>
        /// While unchecked, mid deadrise mirrors the transom deadrise. The Parameters setter
        /// changes its state to match the loaded angles and chine mode.
        /// </summary>
        private CheckBox _chkMidDeadrise;
        private LinkLabel _lnkParameterDefinitions;
        /// <summary>
        /// Its state is copied into _customSections, which the preview reads.
        /// </summary>
        private CheckBox _chkCustomSections;
        private Button _btnSections;
        private GroupBox groupBox3;
        private Label _stcUnits8;
        private Label label30;
        private TextBox _txtRefHght;
        /// <summary>
        /// Holding both chine radio buttons in one panel makes them a single exclusive group.
        /// </summary>
        private Panel _pnlChineLock;
        /// <summary>
        /// Starts checked in the designer, and both radio buttons start disabled.
        /// </summary>
        private RadioButton _btnChineLkTrans;
        private RadioButton _btnChineLkVert;
        public TrackBar _trackLOD;
        public TrackBar _trackChineWidth;
        public TrackBar _trackHghtTransom;
        public TrackBar _trackChineHghtStem;
        public TrackBar _trackDkHghtTransom;
        public TrackBar _trackDkHghtStem;
        public TrackBar _trackBOD;
        /// <summary>
        /// Read-only spinner for the net column count, with a minimum of 4 and a start value of 7.
        /// Both its ValueChanged and Leave events run the shared Leave handler, so any change ends
        /// in a preview.
        /// </summary>
        private NumericUpDown _sb_Cols;
        private CheckBox _chkPreviewNet;
        #endregion

        /// <summary>
        /// Builds the controls, wires the save and library buttons, lines up the bottom buttons,
        /// and loads the default hull into the text boxes.
        /// </summary>
        public PlaningHullWizardForm(PritatiaPlugInData plugIn) : base(plugIn)
        {
            // Must run first, because every later statement touches controls it creates.
            InitializeComponent();

            // These two handlers are attached here and not in InitializeComponent.
            _btnSave.Click += SaveWizard;
            _btnLibrary.Click += BackToLibrary;

            // Moves the create-hull strip and Cancel onto the same row as the library button.
            _toolStripCreateHull.Location = new System.Drawing.Point(_toolStripCreateHull.Location.X, _btnLibrary.Location.Y);

            // Example for the width clamp below: with Cancel at X 200 and 120 wide and the library
            // button at X 306, the width becomes min(120, 306 − 200 − 1) = 105.
            _btnCancel.Location = new System.Drawing.Point(_btnCancel.Location.X, _btnLibrary.Location.Y);
            // Keeps Cancel from overlapping the library button. The width never drops below 10
            // pixels.
            _btnCancel.Width = Math.Max(10, Math.Min(_btnCancel.Width, _btnLibrary.Location.X - _btnCancel.Location.X - 1));

            // Failures here are only written to the console, and construction still completes.
            try
            {
                // Default hull. The Parameters setter overwrites these when saved settings are
                // loaded.
                _txtLOD.Text = "10";
                _txtBOD.Text = "2.75";
                _txtDkBeamPos.Text = "0.4";
                _txtBt.Text = "0.95";
                _txtTransomChineBeam.Text = "0.8";
                _txtDkHghtStem.Text = "1.0";
                _txtDkHghtTransom.Text = "0.8";
                _txtChineHghtStem.Text = "0.6";
                _txtHghtTransom.Text = "-0.3";
                _txtChineWidth.Text = "0.1";
                // Rake, deadrise and rocker values are in degrees, as the Angles tab labels state.
                _txtStemRake.Text = "40";
                _txtTransomRake.Text = "0";
                _txtSheerHght.Text = "0.9";
                // Scaled by 100, this gives 43, which is inside the 10 to 90 range of the sheer
                // position slider.
                _txtSheerHghtPos.Text = "0.43";
                _txtRocker.Text = "0";
                // Transom and mid deadrise start equal, so both deadrise sliders show the same
                // position while mid deadrise is unchecked.
                _txtTransomDeadrise.Text = "12";
                _txtMidDeadrise.Text = "12";
                _txtBowRounding.Text = "0.7";
                _txtBowFullness.Text = "0.8";
                // Bow twist 1 maps to position 10, the top of its 2 to 10 slider.
                _txtBowTwist.Text = "1";
                _txtForefootShape.Text = "0.7";
                // Reference height is validated but has no slider.
                _txtRefHght.Text = "0";
                // The designer already sets 7, so this restates the default.
                _sb_Cols.Value = 7;

                // Centre position of the relative sliders. Position 5 means "no offset from base".
                _trackLOD.Value = 5;
                _trackBOD.Value = 5;
                _trackDkHghtStem.Value = 5;
                _trackDkHghtTransom.Value = 5;
                _trackChineHghtStem.Value = 5;
                _trackHghtTransom.Value = 5;
                _trackChineWidth.Value = 5;

                // Starts in vertical chine mode to match the default state of the checkbox and
                // radio buttons handled in the Parameters setter.
                _altChine = 2;

                // The Parameters setter writes base and step by the hard-coded indices 0 to 6, so
                // any reordering here must be mirrored there.
                _sliderTextBoxes = new[] { _txtLOD, _txtBOD, _txtDkHghtStem, _txtDkHghtTransom, _txtChineHghtStem, _txtHghtTransom, _txtChineWidth };
                _sliderTrackBars = new[] { _trackLOD, _trackBOD, _trackDkHghtStem, _trackDkHghtTransom, _trackChineHghtStem, _trackHghtTransom, _trackChineWidth };
                // The base values and steps stay at zero until the Parameters setter or a text-box
                // Leave fills them. A zero step is raised to 0.02 on first use.
                _sliderBaseValues = new double[7];
                _sliderSteps = new double[7];
            }
            catch (Exception ex)
            {
                // Only the message reaches the console, and no message box is shown.
                Console.WriteLine(ex.Message);
            }
        }

        ///<summary>Gets/Sets Parameters</summary>
        public override System.Collections.Generic.IDictionary<string, object> Parameters
        {
            // Reads every text box back as a number. If any box does not parse, the user sees a
            // message box and the getter returns null, so callers must handle null.
            get
            {
                // Any parse failure jumps to the catch, and the partly filled dictionary is
                // dropped.
                try
                {
                    // A new dictionary is built on every read, so callers may keep or change it
                    // without affecting the form.
                    var values = new System.Collections.Generic.Dictionary<string, object>();
                    // NumberStyles.Float allows surrounding spaces, a leading sign, a decimal
                    // point and an exponent such as 1e1, but no group separators.
                    values.Add("LengthOnDeck", double.Parse(_txtLOD.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("BeamOnDeck", double.Parse(_txtBOD.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    // Key names must match the ones the setter reads. The setter uses TryGetValue,
                    // so a renamed key would be skipped silently on load.
                    values.Add("DeckBeamAtTransom", double.Parse(_txtBt.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("ChineBeamAtTransom", double.Parse(_txtTransomChineBeam.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("DeckHeightAtStem", double.Parse(_txtDkHghtStem.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("DeckHeightAtTransom", double.Parse(_txtDkHghtTransom.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("ChineHeightAtStem", double.Parse(_txtChineHghtStem.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    // Transom height may be negative (the default is -0.3). The getter does no
                    // range check; only ValidateInput does.
                    values.Add("TransomHeight", double.Parse(_txtHghtTransom.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("ChineWidth", double.Parse(_txtChineWidth.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("StemRake", double.Parse(_txtStemRake.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("TransomRake", double.Parse(_txtTransomRake.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("SheerHeight", double.Parse(_txtSheerHght.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("SheerHeightPosition", double.Parse(_txtSheerHghtPos.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("DeckBeamPosition", double.Parse(_txtDkBeamPos.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("BottomRocker", double.Parse(_txtRocker.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("TransomDeadrise", double.Parse(_txtTransomDeadrise.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    // Mid deadrise is stored even while the option is off and the box only mirrors
                    // the transom value.
                    values.Add("MidDeadrise", double.Parse(_txtMidDeadrise.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("BowRounding", double.Parse(_txtBowRounding.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("BowFullness", double.Parse(_txtBowFullness.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("BowTwist", double.Parse(_txtBowTwist.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("ForefootShape", double.Parse(_txtForefootShape.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    values.Add("RefHeight", double.Parse(_txtRefHght.Text, NumberStyles.Float, Globalization.CurrentCulture));
                    // _sb_Cols holds a decimal, and the dictionary stores it as an int.
                    values.Add("NumCols", Convert.ToInt32(_sb_Cols.Value, Globalization.CurrentCulture));
                    // Stored so that a reload restores the same chine adjustment mode.
                    values.Add("AltChine", _altChine);

                    return values;
                }
                catch
                {
                    // The message is shown from the getter itself, so just reading Parameters can
                    // open a dialog.
                    System.Windows.Forms.MessageBox.Show("Error trying to interpret one or more Hull Assistant parameters.\nPlease check all assistant input values.",
                        "Hull Assistant Input Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                return null;
            }
            // Loads saved or library settings. Keys that are missing leave their controls
            // unchanged. A value that is not a boxed double (or a boxed int for NumCols and
            // AltChine) throws on the cast and ends in the error message, leaving any earlier keys
            // already applied.
            set
            {
                // A null dictionary is ignored without a message.
                if (value == null) return;
                try
                {
                    object val;

                    // Text and base come from the same value, so the next slider drag starts from
                    // exactly the loaded number.
                    if (value.TryGetValue("LengthOnDeck", out val))
                    {
                        _txtLOD.Text = ((double)val).ToString(Globalization.CurrentCulture);
                        // The slider position is not changed here. SynchSliderControl reads
                        // offsets from this base on the next drag.
                        _sliderBaseValues[0] = (double)val;
                        // Step is 1/25 of the value per notch. For LOD 10 the step is 0.4, so five
                        // notches either way covers 8 to 12.
                        _sliderSteps[0] = Math.Round(Math.Abs((double)val) / 25, 3);
                    }

                    if (value.TryGetValue("BeamOnDeck", out val))
                    {
                        _txtBOD.Text = ((double)val).ToString(Globalization.CurrentCulture);
                        _sliderBaseValues[1] = (double)val;
                        // Example: 2.75 / 25 gives 0.11 per notch, so the slider covers 2.2 to
                        // 3.3.
                        _sliderSteps[1] = Math.Round(Math.Abs((double)val) / 25, 3);
                    }

                    if (value.TryGetValue("DeckHeightAtStem", out val))
                    {
                        _txtDkHghtStem.Text = ((double)val).ToString(Globalization.CurrentCulture);
                        _sliderBaseValues[2] = (double)val;
                        // Example: a deck height of 1.0 gives a step of 0.04.
                        _sliderSteps[2] = Math.Round(Math.Abs((double)val) / 25, 3);
                    }

                    if (value.TryGetValue("DeckHeightAtTransom", out val))
                    {
                        _txtDkHghtTransom.Text = ((double)val).ToString(Globalization.CurrentCulture);
                        _sliderBaseValues[3] = (double)val;
                        // Example: 0.8 / 25 gives a step of 0.032.
                        _sliderSteps[3] = Math.Round(Math.Abs((double)val) / 25, 3);
                    }

                    if (value.TryGetValue("ChineHeightAtStem", out val))
                    {
                        _txtChineHghtStem.Text = ((double)val).ToString(Globalization.CurrentCulture);
                        _sliderBaseValues[4] = (double)val;
                        // Example: 0.6 / 25 gives 0.024, which is above the 0.02 floor and is
                        // kept.
                        _sliderSteps[4] = Math.Round(Math.Abs((double)val) / 25, 3);
                    }

                    if (value.TryGetValue("TransomHeight", out val))
                    {
                        _txtHghtTransom.Text = ((double)val).ToString(Globalization.CurrentCulture);
                        _sliderBaseValues[5] = (double)val;
                        // Abs keeps the step positive for negative bases. For -0.3 the step is
                        // 0.012, which SynchSliderControl raises to the 0.02 floor on first use.
                        _sliderSteps[5] = Math.Round(Math.Abs((double)val) / 25, 3);
                    }

                    if (value.TryGetValue("ChineWidth", out val))
                    {
                        _txtChineWidth.Text = ((double)val).ToString(Globalization.CurrentCulture);
                        _sliderBaseValues[6] = (double)val;
                        // Example: 0.1 / 25 gives 0.004, and a zero width gives zero. Both are
                        // lifted to 0.02 on first use.
                        _sliderSteps[6] = Math.Round(Math.Abs((double)val) / 25, 3);
                    }

                    // The values below have absolute sliders. Their positions are set by
                    // ValidateInput(null) at the end, so no base or step is kept for them.
                    if (value.TryGetValue("DeckBeamAtTransom", out val))
                        _txtBt.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("ChineBeamAtTransom", out val))
                        _txtTransomChineBeam.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    // The text keeps whatever angle was saved; only the slider position goes
                    // through SynchTrackbar.
                    if (value.TryGetValue("StemRake", out val))
                        _txtStemRake.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("TransomRake", out val))
                        _txtTransomRake.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("SheerHeight", out val))
                        _txtSheerHght.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("SheerHeightPosition", out val))
                        _txtSheerHghtPos.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("DeckBeamPosition", out val))
                        _txtDkBeamPos.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("BottomRocker", out val))
                        _txtRocker.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("TransomDeadrise", out val))
                        _txtTransomDeadrise.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("MidDeadrise", out val))
                        _txtMidDeadrise.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("BowRounding", out val))
                        _txtBowRounding.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("BowFullness", out val))
                        _txtBowFullness.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("BowTwist", out val))
                        _txtBowTwist.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("ForefootShape", out val))
                        _txtForefootShape.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    if (value.TryGetValue("RefHeight", out val))
                        _txtRefHght.Text = ((double)val).ToString(Globalization.CurrentCulture);

                    // An int assigned to a decimal property. A value outside the spinner's 4 to
                    // 100 range throws and lands in the catch. A change raises ValueChanged, which
                    // runs the shared Leave handler and a preview.
                    if (value.TryGetValue("NumCols", out val))
                        _sb_Cols.Value = (int)val;

                    // Unboxing needs an exact int, so a saved long or double throws here.
                    if (value.TryGetValue("AltChine", out val))
                        _altChine = (int)val;

                    // Reads the text boxes, not the dictionary, so this also works when the
                    // deadrise keys were missing.
                    double transomDeadrise = double.Parse(_txtTransomDeadrise.Text, NumberStyles.Float, Globalization.CurrentCulture);
                    double midDeadrise = double.Parse(_txtMidDeadrise.Text, NumberStyles.Float, Globalization.CurrentCulture);
                    // Copied before the checkbox changes below, because those changes raise
                    // handlers that overwrite _altChine from the radio buttons.
                    int altChine = _altChine;

                    // Different deadrise values only make sense with the mid-deadrise option
                    // enabled. Setting Checked raises its CheckedChanged handler, which refreshes
                    // the enabled state and _altChine.
                    if (transomDeadrise != midDeadrise)
                    {
                        // Example: transom 12 and mid 15 turn the option on, whatever the chine
                        // mode.
                        if (!_chkMidDeadrise.Checked)
                            _chkMidDeadrise.Checked = true;
                    }
                    else if (_chkMidDeadrise.Checked)
                    {
                        // Equal values in transverse mode do not need a separate mid deadrise.
                        if (altChine == 1)
                            _chkMidDeadrise.Checked = false;
                    }
                    else if (altChine == 2)
                    {
                        // Vertical mode keeps the mid-deadrise option on even when both angles
                        // match.
                        _chkMidDeadrise.Checked = true;
                    }

                    // Selecting a radio button unchecks its partner in the same panel and raises
                    // the shared handler.
                    if (altChine == 2)
                        _btnChineLkVert.Checked = true;
                    else
                        _btnChineLkTrans.Checked = true;

                    // Null validates every field and moves every absolute slider to match the
                    // loaded text.
                    ValidateInput(null);
                }
                catch (Exception ex)
                {
                    // The console gets the exception text, and the user gets only a generic
                    // message.
                    Console.WriteLine(ex.Message);
                    System.Windows.Forms.MessageBox.Show("Invalid parameter sent to Planing Hull Assistant Form.",
                        "Planing Hull Assistant Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Updates the labels displaying the current unit.
        /// </summary>
        protected override void UpdateUnitLabels()
        {
            // Every length field uses the same unit label. This also brings the sections button's
            // enabled state into line with its checkbox.
            base.UpdateUnitLabels();

            // The units manager is asked again for each label, and all eight labels receive the
            // same length label.
            _stcUnits1.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
            _stcUnits2.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
            _stcUnits3.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
            _stcUnits4.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
            _stcUnits5.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
            _stcUnits6.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
            _stcUnits7.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
            _btnSections.Enabled = _chkCustomSections.Checked;
            _stcUnits8.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
        }

        /// <summary>
        /// Gets/Sets Description property.
        /// </summary>
        public override string Description
        {
            // The description lives only in the text box and is not validated.
            get => _txtDescription.Text;
            set => _txtDescription.Text = value;
        }

        /// <summary>
        /// Event handler for form becoming visable or invisible.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Only refreshes when the form becomes visible. Hiding it does no preview work.
            base.OnVisibleChanged(e);
            if (!Visible)
                return;
            // Brings the enabled state and _altChine in line with the checkbox and radio buttons
            // before previewing.
            UpdateMidDeadriseControls();
            // Every Preview call in this form passes the four checkbox states and false as the
            // last argument.
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
        }

        /// <summary>
        /// Shared Leave handler for every text box and for the column spinner. SynchSliderControl
        /// only acts on the seven relative dimension boxes and returns early for the rest. For
        /// those seven it re-centres the slider and takes the typed value as the new base and step.
        /// </summary>
        private void _txtTransomRake_Leave(object sender, EventArgs e)
        {
            // Order matters. The relative slider is re-centred and takes its base and step from
            // the typed text before validation marks the box, and the preview runs last so it sees
            // the final text. Example: typing 20 for LOD gives base 20 and step 0.8.
            SynchSliderControl(sender, true, true);
            // Only the field that lost focus is checked. For the transom deadrise box, this also
            // copies the value into mid deadrise while that option is off.
            ValidateInput(sender);
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
        }

        /// <summary>
        /// Validation code for form.
        /// </summary>
        protected override bool ValidateInput(object sender)
        {
            // Reused as the out target for every check. After each call it holds the number that
            // is passed on to SynchTrackbar.
            double value;

            // The results are combined with &= and not &&, so every selected field is still
            // checked and marked after an earlier one fails.
            bool ok = true;

            // Length, beam and deck heights must be strictly positive. Chine height at stem and
            // chine width may be zero.
            if (sender == null || sender == _txtLOD)
            {
                ok &= ValidateDouble_GreaterThan(_errorProvider, _txtLOD, 0d, double.MaxValue, out value);
            }

            if (sender == null || sender == _txtBOD)
            {
                ok &= ValidateDouble_GreaterThan(_errorProvider, _txtBOD, 0d, double.MaxValue, out value);
            }

            if (sender == null || sender == _txtDkBeamPos)
            {
                // Deck beam position has no bound here beyond the double range; only its slider
                // stops at 0 to 10 notches.
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtDkBeamPos, double.MinValue, double.MaxValue, out value);
                // The factor and range passed to SynchTrackbar match the designer Minimum/Maximum
                // of that slider and the division in _trackStemRake_Scroll. For example, 0.4 × 10
                // gives position 4. Change all three together.
                SynchTrackbar(value, _trackDeckBeamPos, 10, 0, 10);
            }

            if (sender == null || sender == _txtBt)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtBt, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackTransomBeam, 10, 0, 10);
            }

            if (sender == null || sender == _txtTransomChineBeam)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtTransomChineBeam, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackTransomChineBeam, 10, 0, 10);
            }

            if (sender == null || sender == _txtDkHghtStem)
            {
                ok &= ValidateDouble_GreaterThan(_errorProvider, _txtDkHghtStem, 0d, double.MaxValue, out value);
            }

            if (sender == null || sender == _txtDkHghtTransom)
            {
                ok &= ValidateDouble_GreaterThan(_errorProvider, _txtDkHghtTransom, 0d, double.MaxValue, out value);
            }

            if (sender == null || sender == _txtChineHghtStem)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtChineHghtStem, 0d, double.MaxValue, out value);
            }

            if (sender == null || sender == _txtHghtTransom)
            {
                // Transom height accepts negative values, which matches the -0.3 default.
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtHghtTransom, double.MinValue, double.MaxValue, out value);
            }

            if (sender == null || sender == _txtChineWidth)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtChineWidth, 0d, double.MaxValue, out value);
            }

            if (sender == null || sender == _txtStemRake)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtStemRake, double.MinValue, double.MaxValue, out value);
                // One degree per notch over 0 to 60, so 40 degrees gives position 40.
                SynchTrackbar(value, _trackStemRake, 1, 0, 60);
            }

            if (sender == null || sender == _txtTransomRake)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtTransomRake, double.MinValue, double.MaxValue, out value);
                // Transom rake runs from -45 to 45 degrees at one per notch, so 0 sits at the
                // centre.
                SynchTrackbar(value, _trackTransomRake, 1, -45, 45);
            }

            if (sender == null || sender == _txtSheerHght)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtSheerHght, double.MinValue, double.MaxValue, out value);
                // Example: 0.9 × 10 gives position 9.
                SynchTrackbar(value, _trackSheerHeight, 10, 0, 10);
            }

            if (sender == null || sender == _txtSheerHghtPos)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtSheerHghtPos, double.MinValue, double.MaxValue, out value);
                // Sheer height position uses a factor of 100 over 10..90, so 0.43 gives position
                // 43.
                SynchTrackbar(value, _trackSheerHeightPos, 100, 10, 90);
            }

            if (sender == null || sender == _txtRocker)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtRocker, double.MinValue, double.MaxValue, out value);
                // Rocker uses tenths of a degree. 0.4 gives position 4, and the slider spans -5 to
                // 5 degrees.
                SynchTrackbar(value, _trackRocker, 10, -50, 50);
            }

            if (sender == null || sender == _txtTransomDeadrise)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtTransomDeadrise, double.MinValue, double.MaxValue, out value);
                // Deadrise sliders use half-degree notches: 12 degrees gives position 24. The
                // transom slider is capped at 80 (40 degrees) and the mid slider at 120 (60
                // degrees).
                SynchTrackbar(value, _trackTransomDeadrise, 2, 0, 80);
                // While mid deadrise is not separately enabled, it follows the transom value in
                // both the text and the slider.
                if (!_chkMidDeadrise.Checked)
                {
                    _txtMidDeadrise.Text = _txtTransomDeadrise.Text;
                    SynchTrackbar(value, _trackMidDeadrise, 2, 0, 120);
                }
            }

            if (sender == null || sender == _txtMidDeadrise)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtMidDeadrise, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackMidDeadrise, 2, 0, 120);
            }

            if (sender == null || sender == _txtBowRounding)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtBowRounding, double.MinValue, double.MaxValue, out value);
                // Example: 0.7 gives position 7.
                SynchTrackbar(value, _trackBowRounding, 10, 0, 10);
            }

            if (sender == null || sender == _txtBowFullness)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtBowFullness, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackBowFullness, 10, 0, 10);
            }

            if (sender == null || sender == _txtBowTwist)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtBowTwist, double.MinValue, double.MaxValue, out value);
                // The bow twist slider minimum is 2, so values below 0.2 cannot be shown on it.
                SynchTrackbar(value, _trackBowTwist, 10, 2, 10);
            }

            if (sender == null || sender == _txtForefootShape)
            {
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtForefootShape, double.MinValue, double.MaxValue, out value);
                // Example: the default 0.7 gives position 7.
                SynchTrackbar(value, _trackForefoot, 10, 0, 10);
            }

            if (sender == null || sender == _txtRefHght)
            {
                // Reference height has no slider to move.
                ok &= ValidateDouble_AtLeast(_errorProvider, _txtRefHght, double.MinValue, double.MaxValue, out value);
            }

            // True only when every field checked in this call passed.
            return ok;
        }

        /// <summary>
        /// Scroll handler for all the absolute sliders. It writes slider position / factor into the
        /// matching text box, validates that box, then refreshes the preview.
        /// </summary>
        private void _trackStemRake_Scroll(object sender, EventArgs e)
        {
            // Suspends text-to-slider syncing while the slider is the source. The earlier state is
            // restored after the catch, so it is restored even when an exception is swallowed.
            bool wasSynchEnabled = EnableSynchTrackBar(false);
            // The whole dispatch sits in one try, so an exception in any branch also skips the
            // preview.
            try
            {
                // Each branch compares sender by reference, and at most one branch matches a given
                // slider.
                if (sender == _trackDeckBeamPos)
                {
                    // G format writes the shortest form, so position 4 becomes "0.4", or "0,4" in
                    // a culture that uses a decimal comma.
                    _txtDkBeamPos.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackDeckBeamPos.Value / 10d
                    });
                    // Validation marks the box. With syncing suspended, it does not reposition the
                    // slider being dragged.
                    ValidateInput(_txtDkBeamPos);
                }
                if (sender == _trackTransomBeam)
                {
                    _txtBt.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackTransomBeam.Value / 10d
                    });
                    ValidateInput(_txtBt);
                }
                if (sender == _trackTransomChineBeam)
                {
                    _txtTransomChineBeam.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackTransomChineBeam.Value / 10d
                    });
                    ValidateInput(_txtTransomChineBeam);
                }
                if (sender == _trackSheerHeight)
                {
                    _txtSheerHght.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackSheerHeight.Value / 10d
                    });
                    ValidateInput(_txtSheerHght);
                }
                if (sender == _trackSheerHeightPos)
                {
                    // Divides by 100, so position 43 writes 0.43.
                    _txtSheerHghtPos.Text = string.Format(Globalization.CurrentCulture, "{0:G}",
                        new object[]
                        {
                                _trackSheerHeightPos.Value /100.0
                        });
                    ValidateInput(_txtSheerHghtPos);
                }
                if (sender == _trackBowRounding)
                {
                    _txtBowRounding.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackBowRounding.Value / 10d
                    });
                    ValidateInput(_txtBowRounding);
                }
                if (sender == _trackBowFullness)
                {
                    _txtBowFullness.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackBowFullness.Value / 10d
                    });
                    ValidateInput(_txtBowFullness);
                }
                if (sender == _trackBowTwist)
                {
                    // Positions 2 to 10 write 0.2 to 1.
                    _txtBowTwist.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackBowTwist.Value / 10d
                    });
                    ValidateInput(_txtBowTwist);
                }
                if (sender == _trackForefoot)
                {
                    _txtForefootShape.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackForefoot.Value / 10d
                    });
                    ValidateInput(_txtForefootShape);
                }
                if (sender == _trackStemRake)
                {
                    // Rake angles map one degree per notch, so no division is applied.
                    _txtStemRake.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackStemRake.Value
                    });
                    ValidateInput(_txtStemRake);
                }
                if (sender == _trackTransomRake)
                {
                    _txtTransomRake.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackTransomRake.Value
                    });
                    ValidateInput(_txtTransomRake);
                }
                if (sender == _trackRocker)
                {
                    // Example: position -15 writes -1.5 degrees.
                    _txtRocker.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackRocker.Value / 10d
                    });
                    ValidateInput(_txtRocker);
                }
                if (sender == _trackTransomDeadrise)
                {
                    // Half-degree notches, so position 25 writes 12.5.
                    _txtTransomDeadrise.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackTransomDeadrise.Value / 2d
                    });
                    if (!_chkMidDeadrise.Checked)
                    {
                        // Copies the raw position. Both deadrise sliders use the same half-degree
                        // factor, so equal positions mean equal angles.
                        _trackMidDeadrise.Value = _trackTransomDeadrise.Value;
                    }
                    // Validating the transom box after the copy also rewrites the mid text while
                    // the option is off.
                    ValidateInput(_txtTransomDeadrise);
                }
                if (sender == _trackMidDeadrise)
                {
                    _txtMidDeadrise.Text = string.Format(Globalization.CurrentCulture, "{0:G}", new object[]
                    {
                        _trackMidDeadrise.Value / 2d
                    });
                    ValidateInput(_txtMidDeadrise);
                }
                // One preview per scroll event, after the text is settled.
                Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
            }
            catch
            {
            }
            // Restores the earlier state instead of forcing syncing back on.
            EnableSynchTrackBar(wasSynchEnabled);
        }

        /// <summary>
        /// Links one of the seven relative slider pairs, found by control Name. resetSlider
        /// re-centres the slider at 5 and takes the current text as the base. Otherwise the text is
        /// recomputed from the base plus the slider offset. updateStep recalculates the step from
        /// the base. Controls outside the seven pairs are ignored.
        /// </summary>
        private void SynchSliderControl(object control, bool updateStep, bool resetSlider)
        {
            try
            {
                // Stays empty for any other control type, such as the column spinner, and the
                // check below then ends the method.
                string name = string.Empty;
                // Exact type match. A subclass of TextBox or TrackBar yields no name and returns
                // early.
                if (control.GetType() == typeof(TextBox))
                {
                    name = ((TextBox)control).Name;
                }
                else if (control.GetType() == typeof(TrackBar))
                {
                    name = ((TrackBar)control).Name;
                }

                if (name == "")
                    return;

                // -1 means no match. Both arrays are searched, so either member of a pair gives
                // the same index.
                int index = -1;
                // There is no break, so the last match wins. This relies on control names being
                // unique.
                for (int i = 0; i < _sliderTextBoxes.Length; i++)
                {
                    if (_sliderTextBoxes[i].Name == name || _sliderTrackBars[i].Name == name)
                    {
                        index = i;
                    }
                }

                // Absolute sliders and the other text boxes stop here with no validation; their
                // callers validate them.
                if (index == -1)
                    return;

                // Enforces a minimum step so that a zero or tiny base still moves when the slider
                // is dragged.
                if (0.02 > _sliderSteps[index])
                {
                    // The floor is stored in the array. A later updateStep can set a smaller step
                    // again, such as 0.004 for a base of 0.1, and the next call raises it back
                    // before use.
                    _sliderSteps[index] = 0.02;
                }

                if (resetSlider)
                {
                    // Setting Value in code does not raise Scroll, so re-centring does not rewrite
                    // the text.
                    _sliderTrackBars[index].Value = 5;
                    // Throws if the text does not parse. The catch below only logs it, so the base
                    // stays as it was.
                    _sliderBaseValues[index] = double.Parse(_sliderTextBoxes[index].Text, NumberStyles.Float, Globalization.CurrentCulture);
                }
                else
                {
                    // Example: base 10, step 0.4, slider at 8 gives 10 + 3 × 0.4 = 11.2. Rounding
                    // to 8 places trims floating-point noise such as 11.200000000000001.
                    _sliderTextBoxes[index].Text = Math.Round(_sliderBaseValues[index] + (_sliderTrackBars[index].Value - 5) * _sliderSteps[index], 8).ToString(Globalization.CurrentCulture);
                }

                // Runs after the base is refreshed, so a typed value sets both base and step in
                // one pass.
                if (updateStep)
                {
                    // The step follows the new base. For a base of 2.75 the step is 0.11.
                    _sliderSteps[index] = Math.Round(Math.Abs(_sliderBaseValues[index]) / 25, 3);
                }

                // Validates the pair's box even when the slider was the sender, so a drag that
                // produces an invalid value is marked at once. Example: LOD base 0.1 with the 0.02
                // floor at position 0 gives 0.1 − 5 × 0.02 = 0, which fails.
                ValidateInput(_sliderTextBoxes[index]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Each preview checkbox re-runs the preview with the current state of all four boxes.
        /// </summary>
        private void _chkPreviewHull_CheckedChanged(object sender, EventArgs e)
        {
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
        }

        private void _chkPreviewHydros_CheckedChanged(object sender, EventArgs e)
        {
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
        }

        private void _chkPreviewSections_CheckedChanged(object sender, EventArgs e)
        {
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
        }

        private void _chkPreviewNet_CheckedChanged(object sender, EventArgs e)
        {
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
        }

        /// <summary>
        /// Raised by the title-bar help button, which HelpButton = true shows.
        /// </summary>
        private void PlaningHullWizardForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // Both help entry points open the same topic in the help file beside the plug-in
            // assembly.
            var lib = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            // Opens a fixed topic id in the help file. The same call is made from HelpRequested
            // and from the parameter definitions link.
            Help.ShowHelp(this, lib, HelpNavigator.TopicId, "1830");
            // Cancelling stops the form from entering its built-in "?" cursor mode after the help
            // opens.
            e.Cancel = true;
        }

        /// <summary>
        /// Raised when the user presses F1 while the form has focus.
        /// </summary>
        private void PlaningHullWizardForm_HelpRequested(object sender, HelpEventArgs e)
        {
            // Built with the invariant culture because the result is a path, not a number shown to
            // the user.
            var lib = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            Help.ShowHelp(this, lib, HelpNavigator.TopicId, "1830");
        }

        /// <summary>
        /// Also raised by both chine radio buttons. Revalidating the transom deadrise first copies
        /// it into mid deadrise when the option has just been turned off.
        /// </summary>
        private void _chkMidDeadrise_CheckedChanged(object sender, EventArgs e)
        {
            // Revalidates, then changes the enabled state, then previews, so the preview sees the
            // copied mid value and the current _altChine.
            ValidateInput(_txtTransomDeadrise);
            UpdateMidDeadriseControls();
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
        }

        /// <summary>
        /// Releasing a relative slider re-centres it at 5 and takes the value it produced as the
        /// new base. The step is left unchanged, so the next drag moves by the same amount.
        /// </summary>
        private void _trackLOD_MouseUp(object sender, EventArgs e)
        {
            // The re-centre reparses the box text that the last Scroll wrote, so the released
            // value becomes the new base.
            SynchSliderControl(sender, false, true);
        }

        /// <summary>
        /// While dragging, the text is recomputed from the fixed base, so the range stays at base ±
        /// 5 steps until the mouse is released.
        /// </summary>
        private void _trackLOD_Scroll(object sender, EventArgs e)
        {
            // Base and step stay fixed during a drag. Example: base 2.75 and step 0.11 at position
            // 7 show 2.75 + 2 × 0.11 = 2.97.
            SynchSliderControl(sender, false, false);
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
        }

        /// <summary>
        /// The mid-deadrise fields and chine mode buttons can only be edited while mid deadrise is
        /// enabled. _altChine is always refreshed from the radio buttons here, even while they are
        /// disabled.
        /// </summary>
        private void UpdateMidDeadriseControls()
        {
            if (_chkMidDeadrise.Checked)
            {
                _txtMidDeadrise.Enabled = true;
                _trackMidDeadrise.Enabled = true;
                _btnChineLkTrans.Enabled = true;
                _btnChineLkVert.Enabled = true;
            }
            else
            {
                _txtMidDeadrise.Enabled = false;
                _trackMidDeadrise.Enabled = false;
                _btnChineLkTrans.Enabled = false;
                _btnChineLkVert.Enabled = false;
            }
            // A disabled radio button keeps its Checked state, so the chosen mode is kept while
            // the option is off.
            if (_btnChineLkVert.Checked)
            {
                _altChine = 2;
                return;
            }
            // Any state other than vertical checked counts as transverse.
            _altChine = 1;
        }

        /// <summary>
        /// Function Called when Parameter Link is Pressed
        /// </summary>
        protected void _lnkParameterDefinitions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var lib = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            Help.ShowHelp(this, lib, HelpNavigator.TopicId, "1830");
        }

        /// <summary>
        /// Function Called when Custom Sectiom Checkbox is changed
        /// </summary>
        private void _chkCustomSections_CheckedChanged(object sender, EventArgs e)
        {
            _btnSections.Enabled = _chkCustomSections.Checked;
            // Passes the choice to the base class state used by the preview.
            _customSections = _chkCustomSections.Checked;
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
        }

        /// <summary>
        /// Runs DefineCustomSections, then previews so any changed sections show at once.
        /// </summary>
        private void _btnSections_Click(object sender, EventArgs e)
        {
            DefineCustomSections();
            Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components, including the error provider, are disposed only on an explicit
            // dispose and not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Form.Dispose disposes the child controls.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._tabCtlAssistant = new System.Windows.Forms.TabControl();
            this._tabPgDimensions = new System.Windows.Forms.TabPage();
            this._sb_Cols = new System.Windows.Forms.NumericUpDown();
            this._stcUnits8 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this._txtRefHght = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._trackChineWidth = new System.Windows.Forms.TrackBar();
            this._trackHghtTransom = new System.Windows.Forms.TrackBar();
            this._trackChineHghtStem = new System.Windows.Forms.TrackBar();
            this._trackDkHghtTransom = new System.Windows.Forms.TrackBar();
            this._trackDkHghtStem = new System.Windows.Forms.TrackBar();
            this._trackBOD = new System.Windows.Forms.TrackBar();
            this._trackLOD = new System.Windows.Forms.TrackBar();
            this.label3 = new System.Windows.Forms.Label();
            this._txtDkHghtStem = new System.Windows.Forms.TextBox();
            this._stcUnits6 = new System.Windows.Forms.Label();
            this._txtDkHghtTransom = new System.Windows.Forms.TextBox();
            this._stcUnits7 = new System.Windows.Forms.Label();
            this._stcUnits5 = new System.Windows.Forms.Label();
            this._stcUnits2 = new System.Windows.Forms.Label();
            this._txtChineWidth = new System.Windows.Forms.TextBox();
            this._txtHghtTransom = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this._stcUnits1 = new System.Windows.Forms.Label();
            this._stcUnits4 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._stcUnits3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._txtChineHghtStem = new System.Windows.Forms.TextBox();
            this._txtBOD = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._txtLOD = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this._tabPgShape = new System.Windows.Forms.TabPage();
            this._trackBowTwist = new System.Windows.Forms.TrackBar();
            this.label22 = new System.Windows.Forms.Label();
            this._txtBowTwist = new System.Windows.Forms.TextBox();
            this._trackTransomBeam = new System.Windows.Forms.TrackBar();
            this.label7 = new System.Windows.Forms.Label();
            this._trackSheerHeight = new System.Windows.Forms.TrackBar();
            this._trackSheerHeightPos = new System.Windows.Forms.TrackBar();
            this._trackBowRounding = new System.Windows.Forms.TrackBar();
            this._txtBt = new System.Windows.Forms.TextBox();
            this._trackBowFullness = new System.Windows.Forms.TrackBar();
            this._trackForefoot = new System.Windows.Forms.TrackBar();
            this._trackTransomChineBeam = new System.Windows.Forms.TrackBar();
            this._trackDeckBeamPos = new System.Windows.Forms.TrackBar();
            this.label14 = new System.Windows.Forms.Label();
            this._txtForefootShape = new System.Windows.Forms.TextBox();
            this._txtBowFullness = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this._txtBowRounding = new System.Windows.Forms.TextBox();
            this._txtTransomChineBeam = new System.Windows.Forms.TextBox();
            this._txtDkBeamPos = new System.Windows.Forms.TextBox();
            this._txtSheerHghtPos = new System.Windows.Forms.TextBox();
            this._txtSheerHght = new System.Windows.Forms.TextBox();
            this._tabPgAngles = new System.Windows.Forms.TabPage();
            this._pnlChineLock = new System.Windows.Forms.Panel();
            this._btnChineLkTrans = new System.Windows.Forms.RadioButton();
            this._btnChineLkVert = new System.Windows.Forms.RadioButton();
            this._chkMidDeadrise = new System.Windows.Forms.CheckBox();
            this._trackRocker = new System.Windows.Forms.TrackBar();
            this.label19 = new System.Windows.Forms.Label();
            this._txtRocker = new System.Windows.Forms.TextBox();
            this._trackTransomDeadrise = new System.Windows.Forms.TrackBar();
            this._trackMidDeadrise = new System.Windows.Forms.TrackBar();
            this._txtMidDeadrise = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this._txtTransomDeadrise = new System.Windows.Forms.TextBox();
            this._trackTransomRake = new System.Windows.Forms.TrackBar();
            this._trackStemRake = new System.Windows.Forms.TrackBar();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this._txtStemRake = new System.Windows.Forms.TextBox();
            this._txtTransomRake = new System.Windows.Forms.TextBox();
            this._chkPreviewHull = new System.Windows.Forms.CheckBox();
            this._chkPreviewHydros = new System.Windows.Forms.CheckBox();
            this._chkPreviewSections = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._btnLibrary = new System.Windows.Forms.Button();
            this._btnSave = new System.Windows.Forms.Button();
            this._txtDescription = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this._lnkParameterDefinitions = new System.Windows.Forms.LinkLabel();
            this._chkCustomSections = new System.Windows.Forms.CheckBox();
            this._btnSections = new System.Windows.Forms.Button();
            this._chkPreviewNet = new System.Windows.Forms.CheckBox();
            this._tabCtlAssistant.SuspendLayout();
            this._tabPgDimensions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._sb_Cols)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackChineWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackHghtTransom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackChineHghtStem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDkHghtTransom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDkHghtStem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBOD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackLOD)).BeginInit();
            this._tabPgShape.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackBowTwist)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomBeam)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeightPos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBowRounding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBowFullness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackForefoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomChineBeam)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDeckBeamPos)).BeginInit();
            this._tabPgAngles.SuspendLayout();
            this._pnlChineLock.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackRocker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomDeadrise)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackMidDeadrise)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomRake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackStemRake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tabCtlAssistant
            // 
            this._tabCtlAssistant.Controls.Add(this._tabPgDimensions);
            this._tabCtlAssistant.Controls.Add(this._tabPgShape);
            this._tabCtlAssistant.Controls.Add(this._tabPgAngles);
            this._tabCtlAssistant.Location = new System.Drawing.Point(9, 48);
            this._tabCtlAssistant.Margin = new System.Windows.Forms.Padding(2);
            this._tabCtlAssistant.Name = "_tabCtlAssistant";
            this._tabCtlAssistant.SelectedIndex = 0;
            this._tabCtlAssistant.Size = new System.Drawing.Size(436, 265);
            this._tabCtlAssistant.TabIndex = 1;
            // 
            // _tabPgDimensions
            // 
            this._tabPgDimensions.Controls.Add(this._sb_Cols);
            this._tabPgDimensions.Controls.Add(this._stcUnits8);
            this._tabPgDimensions.Controls.Add(this.label30);
            this._tabPgDimensions.Controls.Add(this._txtRefHght);
            this._tabPgDimensions.Controls.Add(this.groupBox3);
            this._tabPgDimensions.Controls.Add(this.label18);
            this._tabPgDimensions.Location = new System.Drawing.Point(4, 22);
            this._tabPgDimensions.Margin = new System.Windows.Forms.Padding(2);
            this._tabPgDimensions.Name = "_tabPgDimensions";
            this._tabPgDimensions.Padding = new System.Windows.Forms.Padding(2);
            this._tabPgDimensions.Size = new System.Drawing.Size(428, 239);
            this._tabPgDimensions.TabIndex = 0;
            this._tabPgDimensions.Text = "Dimensions";
            this._tabPgDimensions.UseVisualStyleBackColor = true;
            // 
            // _sb_Cols
            // 
            this._sb_Cols.Location = new System.Drawing.Point(171, 211);
            this._sb_Cols.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this._sb_Cols.Name = "_sb_Cols";
            this._sb_Cols.ReadOnly = true;
            this._sb_Cols.Size = new System.Drawing.Size(46, 20);
            this._sb_Cols.TabIndex = 2;
            this._sb_Cols.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this._sb_Cols.ValueChanged += new System.EventHandler(this._txtTransomRake_Leave);
            this._sb_Cols.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _stcUnits8
            // 
            this._stcUnits8.AutoSize = true;
            this._stcUnits8.Location = new System.Drawing.Point(236, 191);
            this._stcUnits8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits8.Name = "_stcUnits8";
            this._stcUnits8.Size = new System.Drawing.Size(29, 13);
            this._stcUnits8.TabIndex = 5;
            this._stcUnits8.Text = "units";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(20, 191);
            this.label30.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(91, 13);
            this.label30.TabIndex = 3;
            this.label30.Text = "Reference Height";
            // 
            // _txtRefHght
            // 
            this._txtRefHght.Location = new System.Drawing.Point(156, 188);
            this._txtRefHght.Margin = new System.Windows.Forms.Padding(2);
            this._txtRefHght.Name = "_txtRefHght";
            this._txtRefHght.Size = new System.Drawing.Size(76, 20);
            this._txtRefHght.TabIndex = 1;
            this._txtRefHght.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this._trackChineWidth);
            this.groupBox3.Controls.Add(this._trackHghtTransom);
            this.groupBox3.Controls.Add(this._trackChineHghtStem);
            this.groupBox3.Controls.Add(this._trackDkHghtTransom);
            this.groupBox3.Controls.Add(this._trackDkHghtStem);
            this.groupBox3.Controls.Add(this._trackBOD);
            this.groupBox3.Controls.Add(this._trackLOD);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this._txtDkHghtStem);
            this.groupBox3.Controls.Add(this._stcUnits6);
            this.groupBox3.Controls.Add(this._txtDkHghtTransom);
            this.groupBox3.Controls.Add(this._stcUnits7);
            this.groupBox3.Controls.Add(this._stcUnits5);
            this.groupBox3.Controls.Add(this._stcUnits2);
            this.groupBox3.Controls.Add(this._txtChineWidth);
            this.groupBox3.Controls.Add(this._txtHghtTransom);
            this.groupBox3.Controls.Add(this.label17);
            this.groupBox3.Controls.Add(this._stcUnits1);
            this.groupBox3.Controls.Add(this._stcUnits4);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this._stcUnits3);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this._txtChineHghtStem);
            this.groupBox3.Controls.Add(this._txtBOD);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this._txtLOD);
            this.groupBox3.Location = new System.Drawing.Point(13, 5);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(408, 178);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            // 
            // _trackChineWidth
            // 
            this._trackChineWidth.AutoSize = false;
            this._trackChineWidth.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackChineWidth.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackChineWidth.Location = new System.Drawing.Point(278, 152);
            this._trackChineWidth.Margin = new System.Windows.Forms.Padding(2);
            this._trackChineWidth.Name = "_trackChineWidth";
            this._trackChineWidth.Size = new System.Drawing.Size(125, 18);
            this._trackChineWidth.TabIndex = 13;
            this._trackChineWidth.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackChineWidth.Value = 5;
            this._trackChineWidth.Scroll += new System.EventHandler(this._trackLOD_Scroll);
            this._trackChineWidth.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
            // 
            // _trackHghtTransom
            // 
            this._trackHghtTransom.AutoSize = false;
            this._trackHghtTransom.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackHghtTransom.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackHghtTransom.Location = new System.Drawing.Point(278, 129);
            this._trackHghtTransom.Margin = new System.Windows.Forms.Padding(2);
            this._trackHghtTransom.Name = "_trackHghtTransom";
            this._trackHghtTransom.Size = new System.Drawing.Size(125, 18);
            this._trackHghtTransom.TabIndex = 12;
            this._trackHghtTransom.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackHghtTransom.Value = 5;
            this._trackHghtTransom.Scroll += new System.EventHandler(this._trackLOD_Scroll);
            this._trackHghtTransom.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
            // 
            // _trackChineHghtStem
            // 
            this._trackChineHghtStem.AutoSize = false;
            this._trackChineHghtStem.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackChineHghtStem.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackChineHghtStem.Location = new System.Drawing.Point(278, 106);
            this._trackChineHghtStem.Margin = new System.Windows.Forms.Padding(2);
            this._trackChineHghtStem.Name = "_trackChineHghtStem";
            this._trackChineHghtStem.Size = new System.Drawing.Size(125, 18);
            this._trackChineHghtStem.TabIndex = 11;
            this._trackChineHghtStem.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackChineHghtStem.Value = 5;
            this._trackChineHghtStem.Scroll += new System.EventHandler(this._trackLOD_Scroll);
            this._trackChineHghtStem.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
            // 
            // _trackDkHghtTransom
            // 
            this._trackDkHghtTransom.AutoSize = false;
            this._trackDkHghtTransom.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDkHghtTransom.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackDkHghtTransom.Location = new System.Drawing.Point(278, 83);
            this._trackDkHghtTransom.Margin = new System.Windows.Forms.Padding(2);
            this._trackDkHghtTransom.Name = "_trackDkHghtTransom";
            this._trackDkHghtTransom.Size = new System.Drawing.Size(125, 18);
            this._trackDkHghtTransom.TabIndex = 10;
            this._trackDkHghtTransom.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackDkHghtTransom.Value = 5;
            this._trackDkHghtTransom.Scroll += new System.EventHandler(this._trackLOD_Scroll);
            this._trackDkHghtTransom.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
            // 
            // _trackDkHghtStem
            // 
            this._trackDkHghtStem.AutoSize = false;
            this._trackDkHghtStem.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDkHghtStem.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackDkHghtStem.Location = new System.Drawing.Point(278, 60);
            this._trackDkHghtStem.Margin = new System.Windows.Forms.Padding(2);
            this._trackDkHghtStem.Name = "_trackDkHghtStem";
            this._trackDkHghtStem.Size = new System.Drawing.Size(125, 18);
            this._trackDkHghtStem.TabIndex = 9;
            this._trackDkHghtStem.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackDkHghtStem.Value = 5;
            this._trackDkHghtStem.Scroll += new System.EventHandler(this._trackLOD_Scroll);
            this._trackDkHghtStem.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
            // 
            // _trackBOD
            // 
            this._trackBOD.AutoSize = false;
            this._trackBOD.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBOD.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackBOD.Location = new System.Drawing.Point(278, 37);
            this._trackBOD.Margin = new System.Windows.Forms.Padding(2);
            this._trackBOD.Name = "_trackBOD";
            this._trackBOD.Size = new System.Drawing.Size(125, 18);
            this._trackBOD.TabIndex = 8;
            this._trackBOD.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackBOD.Value = 5;
            this._trackBOD.Scroll += new System.EventHandler(this._trackLOD_Scroll);
            this._trackBOD.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
            // 
            // _trackLOD
            // 
            this._trackLOD.AutoSize = false;
            this._trackLOD.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackLOD.Cursor = System.Windows.Forms.Cursors.Default;
            this._trackLOD.Location = new System.Drawing.Point(278, 14);
            this._trackLOD.Margin = new System.Windows.Forms.Padding(2);
            this._trackLOD.Name = "_trackLOD";
            this._trackLOD.Size = new System.Drawing.Size(125, 18);
            this._trackLOD.TabIndex = 7;
            this._trackLOD.TickStyle = System.Windows.Forms.TickStyle.None;
            this._trackLOD.Value = 5;
            this._trackLOD.Scroll += new System.EventHandler(this._trackLOD_Scroll);
            this._trackLOD.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 61);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(102, 13);
            this.label3.TabIndex = 22;
            this.label3.Text = "Deck Height @Bow";
            // 
            // _txtDkHghtStem
            // 
            this._txtDkHghtStem.Location = new System.Drawing.Point(143, 59);
            this._txtDkHghtStem.Margin = new System.Windows.Forms.Padding(2);
            this._txtDkHghtStem.Name = "_txtDkHghtStem";
            this._txtDkHghtStem.Size = new System.Drawing.Size(76, 20);
            this._txtDkHghtStem.TabIndex = 2;
            this._txtDkHghtStem.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _stcUnits6
            // 
            this._stcUnits6.AutoSize = true;
            this._stcUnits6.Location = new System.Drawing.Point(223, 131);
            this._stcUnits6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits6.Name = "_stcUnits6";
            this._stcUnits6.Size = new System.Drawing.Size(29, 13);
            this._stcUnits6.TabIndex = 37;
            this._stcUnits6.Text = "units";
            // 
            // _txtDkHghtTransom
            // 
            this._txtDkHghtTransom.Location = new System.Drawing.Point(143, 82);
            this._txtDkHghtTransom.Margin = new System.Windows.Forms.Padding(2);
            this._txtDkHghtTransom.Name = "_txtDkHghtTransom";
            this._txtDkHghtTransom.Size = new System.Drawing.Size(76, 20);
            this._txtDkHghtTransom.TabIndex = 3;
            this._txtDkHghtTransom.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _stcUnits7
            // 
            this._stcUnits7.AutoSize = true;
            this._stcUnits7.Location = new System.Drawing.Point(223, 153);
            this._stcUnits7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits7.Name = "_stcUnits7";
            this._stcUnits7.Size = new System.Drawing.Size(29, 13);
            this._stcUnits7.TabIndex = 38;
            this._stcUnits7.Text = "units";
            // 
            // _stcUnits5
            // 
            this._stcUnits5.AutoSize = true;
            this._stcUnits5.Location = new System.Drawing.Point(223, 108);
            this._stcUnits5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits5.Name = "_stcUnits5";
            this._stcUnits5.Size = new System.Drawing.Size(29, 13);
            this._stcUnits5.TabIndex = 36;
            this._stcUnits5.Text = "units";
            // 
            // _stcUnits2
            // 
            this._stcUnits2.AutoSize = true;
            this._stcUnits2.Location = new System.Drawing.Point(223, 39);
            this._stcUnits2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits2.Name = "_stcUnits2";
            this._stcUnits2.Size = new System.Drawing.Size(29, 13);
            this._stcUnits2.TabIndex = 33;
            this._stcUnits2.Text = "units";
            // 
            // _txtChineWidth
            // 
            this._txtChineWidth.Location = new System.Drawing.Point(143, 151);
            this._txtChineWidth.Margin = new System.Windows.Forms.Padding(2);
            this._txtChineWidth.Name = "_txtChineWidth";
            this._txtChineWidth.Size = new System.Drawing.Size(76, 20);
            this._txtChineWidth.TabIndex = 6;
            this._txtChineWidth.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _txtHghtTransom
            // 
            this._txtHghtTransom.Location = new System.Drawing.Point(143, 128);
            this._txtHghtTransom.Margin = new System.Windows.Forms.Padding(2);
            this._txtHghtTransom.Name = "_txtHghtTransom";
            this._txtHghtTransom.Size = new System.Drawing.Size(76, 20);
            this._txtHghtTransom.TabIndex = 5;
            this._txtHghtTransom.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(7, 153);
            this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(65, 13);
            this.label17.TabIndex = 30;
            this.label17.Text = "Chine Width";
            // 
            // _stcUnits1
            // 
            this._stcUnits1.AutoSize = true;
            this._stcUnits1.Location = new System.Drawing.Point(223, 15);
            this._stcUnits1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits1.Name = "_stcUnits1";
            this._stcUnits1.Size = new System.Drawing.Size(29, 13);
            this._stcUnits1.TabIndex = 32;
            this._stcUnits1.Text = "units";
            // 
            // _stcUnits4
            // 
            this._stcUnits4.AutoSize = true;
            this._stcUnits4.Location = new System.Drawing.Point(223, 84);
            this._stcUnits4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits4.Name = "_stcUnits4";
            this._stcUnits4.Size = new System.Drawing.Size(29, 13);
            this._stcUnits4.TabIndex = 35;
            this._stcUnits4.Text = "units";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 84);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(122, 13);
            this.label4.TabIndex = 24;
            this.label4.Text = "Deck Height @Transom";
            // 
            // _stcUnits3
            // 
            this._stcUnits3.AutoSize = true;
            this._stcUnits3.Location = new System.Drawing.Point(223, 61);
            this._stcUnits3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnits3.Name = "_stcUnits3";
            this._stcUnits3.Size = new System.Drawing.Size(29, 13);
            this._stcUnits3.TabIndex = 34;
            this._stcUnits3.Text = "units";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 131);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(117, 13);
            this.label5.TabIndex = 26;
            this.label5.Text = "Keel Height @Transom";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 108);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(103, 13);
            this.label6.TabIndex = 28;
            this.label6.Text = "Chine Height @Bow";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 39);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.TabIndex = 20;
            this.label2.Text = "Beam on Deck";
            // 
            // _txtChineHghtStem
            // 
            this._txtChineHghtStem.Location = new System.Drawing.Point(143, 105);
            this._txtChineHghtStem.Margin = new System.Windows.Forms.Padding(2);
            this._txtChineHghtStem.Name = "_txtChineHghtStem";
            this._txtChineHghtStem.Size = new System.Drawing.Size(76, 20);
            this._txtChineHghtStem.TabIndex = 4;
            this._txtChineHghtStem.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _txtBOD
            // 
            this._txtBOD.Location = new System.Drawing.Point(143, 36);
            this._txtBOD.Margin = new System.Windows.Forms.Padding(2);
            this._txtBOD.Name = "_txtBOD";
            this._txtBOD.Size = new System.Drawing.Size(76, 20);
            this._txtBOD.TabIndex = 1;
            this._txtBOD.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 15);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 18;
            this.label1.Text = "Length on Deck";
            // 
            // _txtLOD
            // 
            this._txtLOD.Location = new System.Drawing.Point(143, 13);
            this._txtLOD.Margin = new System.Windows.Forms.Padding(2);
            this._txtLOD.Name = "_txtLOD";
            this._txtLOD.Size = new System.Drawing.Size(76, 20);
            this._txtLOD.TabIndex = 0;
            this._txtLOD.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(20, 213);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(119, 13);
            this.label18.TabIndex = 4;
            this.label18.Text = "Number of Net Columns";
            // 
            // _tabPgShape
            // 
            this._tabPgShape.Controls.Add(this._trackBowTwist);
            this._tabPgShape.Controls.Add(this.label22);
            this._tabPgShape.Controls.Add(this._txtBowTwist);
            this._tabPgShape.Controls.Add(this._trackTransomBeam);
            this._tabPgShape.Controls.Add(this.label7);
            this._tabPgShape.Controls.Add(this._trackSheerHeight);
            this._tabPgShape.Controls.Add(this._trackSheerHeightPos);
            this._tabPgShape.Controls.Add(this._trackBowRounding);
            this._tabPgShape.Controls.Add(this._txtBt);
            this._tabPgShape.Controls.Add(this._trackBowFullness);
            this._tabPgShape.Controls.Add(this._trackForefoot);
            this._tabPgShape.Controls.Add(this._trackTransomChineBeam);
            this._tabPgShape.Controls.Add(this._trackDeckBeamPos);
            this._tabPgShape.Controls.Add(this.label14);
            this._tabPgShape.Controls.Add(this._txtForefootShape);
            this._tabPgShape.Controls.Add(this._txtBowFullness);
            this._tabPgShape.Controls.Add(this.label13);
            this._tabPgShape.Controls.Add(this.label12);
            this._tabPgShape.Controls.Add(this.label11);
            this._tabPgShape.Controls.Add(this.label10);
            this._tabPgShape.Controls.Add(this.label9);
            this._tabPgShape.Controls.Add(this.label8);
            this._tabPgShape.Controls.Add(this._txtBowRounding);
            this._tabPgShape.Controls.Add(this._txtTransomChineBeam);
            this._tabPgShape.Controls.Add(this._txtDkBeamPos);
            this._tabPgShape.Controls.Add(this._txtSheerHghtPos);
            this._tabPgShape.Controls.Add(this._txtSheerHght);
            this._tabPgShape.Location = new System.Drawing.Point(4, 22);
            this._tabPgShape.Margin = new System.Windows.Forms.Padding(2);
            this._tabPgShape.Name = "_tabPgShape";
            this._tabPgShape.Padding = new System.Windows.Forms.Padding(2);
            this._tabPgShape.Size = new System.Drawing.Size(428, 239);
            this._tabPgShape.TabIndex = 1;
            this._tabPgShape.Text = "Shape";
            this._tabPgShape.UseVisualStyleBackColor = true;
            // 
            // _trackBowTwist
            // 
            this._trackBowTwist.AutoSize = false;
            this._trackBowTwist.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBowTwist.Location = new System.Drawing.Point(244, 195);
            this._trackBowTwist.Margin = new System.Windows.Forms.Padding(2);
            this._trackBowTwist.Minimum = 2;
            this._trackBowTwist.Name = "_trackBowTwist";
            this._trackBowTwist.Size = new System.Drawing.Size(172, 17);
            this._trackBowTwist.TabIndex = 17;
            this._trackBowTwist.Value = 10;
            this._trackBowTwist.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(14, 198);
            this.label22.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(56, 13);
            this.label22.TabIndex = 60;
            this.label22.Text = "Bow Twist";
            // 
            // _txtBowTwist
            // 
            this._txtBowTwist.Location = new System.Drawing.Point(164, 196);
            this._txtBowTwist.Margin = new System.Windows.Forms.Padding(2);
            this._txtBowTwist.Name = "_txtBowTwist";
            this._txtBowTwist.Size = new System.Drawing.Size(76, 20);
            this._txtBowTwist.TabIndex = 16;
            this._txtBowTwist.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _trackTransomBeam
            // 
            this._trackTransomBeam.AutoSize = false;
            this._trackTransomBeam.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackTransomBeam.Location = new System.Drawing.Point(244, 59);
            this._trackTransomBeam.Margin = new System.Windows.Forms.Padding(2);
            this._trackTransomBeam.Name = "_trackTransomBeam";
            this._trackTransomBeam.Size = new System.Drawing.Size(172, 17);
            this._trackTransomBeam.TabIndex = 5;
            this._trackTransomBeam.Value = 9;
            this._trackTransomBeam.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(14, 62);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(118, 13);
            this.label7.TabIndex = 36;
            this.label7.Text = "Deck Beam @Transom";
            // 
            // _trackSheerHeight
            // 
            this._trackSheerHeight.AutoSize = false;
            this._trackSheerHeight.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackSheerHeight.Location = new System.Drawing.Point(244, 12);
            this._trackSheerHeight.Margin = new System.Windows.Forms.Padding(2);
            this._trackSheerHeight.Maximum = 12;
            this._trackSheerHeight.Name = "_trackSheerHeight";
            this._trackSheerHeight.Size = new System.Drawing.Size(172, 17);
            this._trackSheerHeight.TabIndex = 1;
            this._trackSheerHeight.Value = 9;
            this._trackSheerHeight.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // _trackSheerHeightPos
            // 
            this._trackSheerHeightPos.AutoSize = false;
            this._trackSheerHeightPos.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackSheerHeightPos.Location = new System.Drawing.Point(244, 35);
            this._trackSheerHeightPos.Margin = new System.Windows.Forms.Padding(2);
            this._trackSheerHeightPos.Maximum = 90;
            this._trackSheerHeightPos.Minimum = 10;
            this._trackSheerHeightPos.Name = "_trackSheerHeightPos";
            this._trackSheerHeightPos.Size = new System.Drawing.Size(172, 17);
            this._trackSheerHeightPos.TabIndex = 3;
            this._trackSheerHeightPos.TickFrequency = 5;
            this._trackSheerHeightPos.Value = 30;
            this._trackSheerHeightPos.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // _trackBowRounding
            // 
            this._trackBowRounding.AutoSize = false;
            this._trackBowRounding.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBowRounding.Location = new System.Drawing.Point(244, 150);
            this._trackBowRounding.Margin = new System.Windows.Forms.Padding(2);
            this._trackBowRounding.Name = "_trackBowRounding";
            this._trackBowRounding.Size = new System.Drawing.Size(172, 17);
            this._trackBowRounding.TabIndex = 13;
            this._trackBowRounding.Value = 5;
            this._trackBowRounding.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // _txtBt
            // 
            this._txtBt.Location = new System.Drawing.Point(164, 59);
            this._txtBt.Margin = new System.Windows.Forms.Padding(2);
            this._txtBt.Name = "_txtBt";
            this._txtBt.Size = new System.Drawing.Size(76, 20);
            this._txtBt.TabIndex = 4;
            this._txtBt.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _trackBowFullness
            // 
            this._trackBowFullness.AutoSize = false;
            this._trackBowFullness.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackBowFullness.Location = new System.Drawing.Point(244, 172);
            this._trackBowFullness.Margin = new System.Windows.Forms.Padding(2);
            this._trackBowFullness.Name = "_trackBowFullness";
            this._trackBowFullness.Size = new System.Drawing.Size(172, 17);
            this._trackBowFullness.TabIndex = 15;
            this._trackBowFullness.Value = 5;
            this._trackBowFullness.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // _trackForefoot
            // 
            this._trackForefoot.AutoSize = false;
            this._trackForefoot.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackForefoot.Location = new System.Drawing.Point(244, 127);
            this._trackForefoot.Margin = new System.Windows.Forms.Padding(2);
            this._trackForefoot.Name = "_trackForefoot";
            this._trackForefoot.Size = new System.Drawing.Size(172, 17);
            this._trackForefoot.TabIndex = 11;
            this._trackForefoot.Value = 7;
            this._trackForefoot.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // _trackTransomChineBeam
            // 
            this._trackTransomChineBeam.AutoSize = false;
            this._trackTransomChineBeam.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackTransomChineBeam.Location = new System.Drawing.Point(244, 81);
            this._trackTransomChineBeam.Margin = new System.Windows.Forms.Padding(2);
            this._trackTransomChineBeam.Name = "_trackTransomChineBeam";
            this._trackTransomChineBeam.Size = new System.Drawing.Size(172, 17);
            this._trackTransomChineBeam.TabIndex = 7;
            this._trackTransomChineBeam.Value = 8;
            this._trackTransomChineBeam.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // _trackDeckBeamPos
            // 
            this._trackDeckBeamPos.AutoSize = false;
            this._trackDeckBeamPos.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackDeckBeamPos.Location = new System.Drawing.Point(244, 104);
            this._trackDeckBeamPos.Margin = new System.Windows.Forms.Padding(2);
            this._trackDeckBeamPos.Name = "_trackDeckBeamPos";
            this._trackDeckBeamPos.Size = new System.Drawing.Size(172, 17);
            this._trackDeckBeamPos.TabIndex = 9;
            this._trackDeckBeamPos.Value = 4;
            this._trackDeckBeamPos.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(14, 130);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(80, 13);
            this.label14.TabIndex = 57;
            this.label14.Text = "Forefoot Shape";
            // 
            // _txtForefootShape
            // 
            this._txtForefootShape.Location = new System.Drawing.Point(164, 128);
            this._txtForefootShape.Margin = new System.Windows.Forms.Padding(2);
            this._txtForefootShape.Name = "_txtForefootShape";
            this._txtForefootShape.Size = new System.Drawing.Size(76, 20);
            this._txtForefootShape.TabIndex = 10;
            this._txtForefootShape.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _txtBowFullness
            // 
            this._txtBowFullness.Location = new System.Drawing.Point(164, 173);
            this._txtBowFullness.Margin = new System.Windows.Forms.Padding(2);
            this._txtBowFullness.Name = "_txtBowFullness";
            this._txtBowFullness.Size = new System.Drawing.Size(76, 20);
            this._txtBowFullness.TabIndex = 14;
            this._txtBowFullness.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(14, 176);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(69, 13);
            this.label13.TabIndex = 54;
            this.label13.Text = "Bow Fullness";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(14, 153);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(77, 13);
            this.label12.TabIndex = 51;
            this.label12.Text = "Bow Rounding";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(14, 84);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(122, 13);
            this.label11.TabIndex = 48;
            this.label11.Text = "Chine Beam @ Transom";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(14, 107);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(97, 13);
            this.label10.TabIndex = 45;
            this.label10.Text = "Max Beam Position";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(14, 38);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(109, 13);
            this.label9.TabIndex = 42;
            this.label9.Text = "Sheer Height Position";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(14, 15);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(69, 13);
            this.label8.TabIndex = 39;
            this.label8.Text = "Sheer Height";
            // 
            // _txtBowRounding
            // 
            this._txtBowRounding.Location = new System.Drawing.Point(164, 150);
            this._txtBowRounding.Margin = new System.Windows.Forms.Padding(2);
            this._txtBowRounding.Name = "_txtBowRounding";
            this._txtBowRounding.Size = new System.Drawing.Size(76, 20);
            this._txtBowRounding.TabIndex = 12;
            this._txtBowRounding.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _txtTransomChineBeam
            // 
            this._txtTransomChineBeam.Location = new System.Drawing.Point(164, 82);
            this._txtTransomChineBeam.Margin = new System.Windows.Forms.Padding(2);
            this._txtTransomChineBeam.Name = "_txtTransomChineBeam";
            this._txtTransomChineBeam.Size = new System.Drawing.Size(76, 20);
            this._txtTransomChineBeam.TabIndex = 6;
            this._txtTransomChineBeam.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _txtDkBeamPos
            // 
            this._txtDkBeamPos.Location = new System.Drawing.Point(164, 105);
            this._txtDkBeamPos.Margin = new System.Windows.Forms.Padding(2);
            this._txtDkBeamPos.Name = "_txtDkBeamPos";
            this._txtDkBeamPos.Size = new System.Drawing.Size(76, 20);
            this._txtDkBeamPos.TabIndex = 8;
            this._txtDkBeamPos.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _txtSheerHghtPos
            // 
            this._txtSheerHghtPos.Location = new System.Drawing.Point(164, 36);
            this._txtSheerHghtPos.Margin = new System.Windows.Forms.Padding(2);
            this._txtSheerHghtPos.Name = "_txtSheerHghtPos";
            this._txtSheerHghtPos.Size = new System.Drawing.Size(76, 20);
            this._txtSheerHghtPos.TabIndex = 2;
            this._txtSheerHghtPos.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _txtSheerHght
            // 
            this._txtSheerHght.Location = new System.Drawing.Point(164, 13);
            this._txtSheerHght.Margin = new System.Windows.Forms.Padding(2);
            this._txtSheerHght.Name = "_txtSheerHght";
            this._txtSheerHght.Size = new System.Drawing.Size(76, 20);
            this._txtSheerHght.TabIndex = 0;
            this._txtSheerHght.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _tabPgAngles
            // 
            this._tabPgAngles.Controls.Add(this._pnlChineLock);
            this._tabPgAngles.Controls.Add(this._chkMidDeadrise);
            this._tabPgAngles.Controls.Add(this._trackRocker);
            this._tabPgAngles.Controls.Add(this.label19);
            this._tabPgAngles.Controls.Add(this._txtRocker);
            this._tabPgAngles.Controls.Add(this._trackTransomDeadrise);
            this._tabPgAngles.Controls.Add(this._trackMidDeadrise);
            this._tabPgAngles.Controls.Add(this._txtMidDeadrise);
            this._tabPgAngles.Controls.Add(this.label21);
            this._tabPgAngles.Controls.Add(this._txtTransomDeadrise);
            this._tabPgAngles.Controls.Add(this._trackTransomRake);
            this._tabPgAngles.Controls.Add(this._trackStemRake);
            this._tabPgAngles.Controls.Add(this.label16);
            this._tabPgAngles.Controls.Add(this.label15);
            this._tabPgAngles.Controls.Add(this._txtStemRake);
            this._tabPgAngles.Controls.Add(this._txtTransomRake);
            this._tabPgAngles.Location = new System.Drawing.Point(4, 22);
            this._tabPgAngles.Margin = new System.Windows.Forms.Padding(2);
            this._tabPgAngles.Name = "_tabPgAngles";
            this._tabPgAngles.Padding = new System.Windows.Forms.Padding(2);
            this._tabPgAngles.Size = new System.Drawing.Size(428, 239);
            this._tabPgAngles.TabIndex = 2;
            this._tabPgAngles.Text = "Angles";
            this._tabPgAngles.UseVisualStyleBackColor = true;
            // 
            // _pnlChineLock
            // 
            this._pnlChineLock.Controls.Add(this._btnChineLkTrans);
            this._pnlChineLock.Controls.Add(this._btnChineLkVert);
            this._pnlChineLock.Location = new System.Drawing.Point(41, 129);
            this._pnlChineLock.Name = "_pnlChineLock";
            this._pnlChineLock.Size = new System.Drawing.Size(168, 46);
            this._pnlChineLock.TabIndex = 11;
            // 
            // _btnChineLkTrans
            // 
            this._btnChineLkTrans.AutoSize = true;
            this._btnChineLkTrans.Checked = true;
            this._btnChineLkTrans.Enabled = false;
            this._btnChineLkTrans.Location = new System.Drawing.Point(3, 3);
            this._btnChineLkTrans.Name = "_btnChineLkTrans";
            this._btnChineLkTrans.Size = new System.Drawing.Size(147, 17);
            this._btnChineLkTrans.TabIndex = 0;
            this._btnChineLkTrans.TabStop = true;
            this._btnChineLkTrans.Text = "Adjust Chine Transversely";
            this._btnChineLkTrans.UseVisualStyleBackColor = true;
            this._btnChineLkTrans.CheckedChanged += new System.EventHandler(this._chkMidDeadrise_CheckedChanged);
            // 
            // _btnChineLkVert
            // 
            this._btnChineLkVert.AutoSize = true;
            this._btnChineLkVert.Enabled = false;
            this._btnChineLkVert.Location = new System.Drawing.Point(3, 26);
            this._btnChineLkVert.Name = "_btnChineLkVert";
            this._btnChineLkVert.Size = new System.Drawing.Size(129, 17);
            this._btnChineLkVert.TabIndex = 1;
            this._btnChineLkVert.Text = "Adjust Chine Vertically";
            this._btnChineLkVert.UseVisualStyleBackColor = true;
            this._btnChineLkVert.CheckedChanged += new System.EventHandler(this._chkMidDeadrise_CheckedChanged);
            // 
            // _chkMidDeadrise
            // 
            this._chkMidDeadrise.AutoSize = true;
            this._chkMidDeadrise.Location = new System.Drawing.Point(20, 108);
            this._chkMidDeadrise.Margin = new System.Windows.Forms.Padding(2);
            this._chkMidDeadrise.Name = "_chkMidDeadrise";
            this._chkMidDeadrise.Size = new System.Drawing.Size(115, 17);
            this._chkMidDeadrise.TabIndex = 8;
            this._chkMidDeadrise.Text = "Mid Deadrise (deg)";
            this._chkMidDeadrise.UseVisualStyleBackColor = true;
            this._chkMidDeadrise.CheckedChanged += new System.EventHandler(this._chkMidDeadrise_CheckedChanged);
            // 
            // _trackRocker
            // 
            this._trackRocker.AutoSize = false;
            this._trackRocker.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackRocker.LargeChange = 50;
            this._trackRocker.Location = new System.Drawing.Point(244, 37);
            this._trackRocker.Margin = new System.Windows.Forms.Padding(2);
            this._trackRocker.Maximum = 50;
            this._trackRocker.Minimum = -50;
            this._trackRocker.Name = "_trackRocker";
            this._trackRocker.Size = new System.Drawing.Size(172, 17);
            this._trackRocker.TabIndex = 3;
            this._trackRocker.TickFrequency = 5;
            this._trackRocker.Value = 4;
            this._trackRocker.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(14, 39);
            this.label19.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(105, 13);
            this.label19.TabIndex = 13;
            this.label19.Text = "Bottom Rocker (deg)";
            // 
            // _txtRocker
            // 
            this._txtRocker.Location = new System.Drawing.Point(164, 37);
            this._txtRocker.Margin = new System.Windows.Forms.Padding(2);
            this._txtRocker.Name = "_txtRocker";
            this._txtRocker.Size = new System.Drawing.Size(76, 20);
            this._txtRocker.TabIndex = 2;
            this._txtRocker.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _trackTransomDeadrise
            // 
            this._trackTransomDeadrise.AutoSize = false;
            this._trackTransomDeadrise.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackTransomDeadrise.Location = new System.Drawing.Point(244, 83);
            this._trackTransomDeadrise.Margin = new System.Windows.Forms.Padding(2);
            this._trackTransomDeadrise.Maximum = 80;
            this._trackTransomDeadrise.Name = "_trackTransomDeadrise";
            this._trackTransomDeadrise.Size = new System.Drawing.Size(172, 17);
            this._trackTransomDeadrise.TabIndex = 7;
            this._trackTransomDeadrise.TickFrequency = 5;
            this._trackTransomDeadrise.Value = 24;
            this._trackTransomDeadrise.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // _trackMidDeadrise
            // 
            this._trackMidDeadrise.AutoSize = false;
            this._trackMidDeadrise.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackMidDeadrise.Location = new System.Drawing.Point(244, 106);
            this._trackMidDeadrise.Margin = new System.Windows.Forms.Padding(2);
            this._trackMidDeadrise.Maximum = 120;
            this._trackMidDeadrise.Name = "_trackMidDeadrise";
            this._trackMidDeadrise.Size = new System.Drawing.Size(172, 17);
            this._trackMidDeadrise.TabIndex = 10;
            this._trackMidDeadrise.TickFrequency = 5;
            this._trackMidDeadrise.Value = 24;
            this._trackMidDeadrise.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // _txtMidDeadrise
            // 
            this._txtMidDeadrise.Location = new System.Drawing.Point(164, 106);
            this._txtMidDeadrise.Margin = new System.Windows.Forms.Padding(2);
            this._txtMidDeadrise.Name = "_txtMidDeadrise";
            this._txtMidDeadrise.Size = new System.Drawing.Size(76, 20);
            this._txtMidDeadrise.TabIndex = 9;
            this._txtMidDeadrise.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(14, 86);
            this.label21.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(120, 13);
            this.label21.TabIndex = 15;
            this.label21.Text = "Transom Deadrise (deg)";
            // 
            // _txtTransomDeadrise
            // 
            this._txtTransomDeadrise.Location = new System.Drawing.Point(164, 83);
            this._txtTransomDeadrise.Margin = new System.Windows.Forms.Padding(2);
            this._txtTransomDeadrise.Name = "_txtTransomDeadrise";
            this._txtTransomDeadrise.Size = new System.Drawing.Size(76, 20);
            this._txtTransomDeadrise.TabIndex = 6;
            this._txtTransomDeadrise.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _trackTransomRake
            // 
            this._trackTransomRake.AutoSize = false;
            this._trackTransomRake.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackTransomRake.Location = new System.Drawing.Point(244, 60);
            this._trackTransomRake.Margin = new System.Windows.Forms.Padding(2);
            this._trackTransomRake.Maximum = 45;
            this._trackTransomRake.Minimum = -45;
            this._trackTransomRake.Name = "_trackTransomRake";
            this._trackTransomRake.Size = new System.Drawing.Size(172, 17);
            this._trackTransomRake.TabIndex = 5;
            this._trackTransomRake.TickFrequency = 5;
            this._trackTransomRake.Value = 22;
            this._trackTransomRake.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // _trackStemRake
            // 
            this._trackStemRake.AutoSize = false;
            this._trackStemRake.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._trackStemRake.Location = new System.Drawing.Point(244, 14);
            this._trackStemRake.Margin = new System.Windows.Forms.Padding(2);
            this._trackStemRake.Maximum = 60;
            this._trackStemRake.Name = "_trackStemRake";
            this._trackStemRake.Size = new System.Drawing.Size(172, 17);
            this._trackStemRake.TabIndex = 1;
            this._trackStemRake.TickFrequency = 5;
            this._trackStemRake.Value = 40;
            this._trackStemRake.Scroll += new System.EventHandler(this._trackStemRake_Scroll);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(14, 62);
            this.label16.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(134, 13);
            this.label16.TabIndex = 14;
            this.label16.Text = "Transom Rake Angle (deg)";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(14, 16);
            this.label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(114, 13);
            this.label15.TabIndex = 12;
            this.label15.Text = "Bow Rake Angle (deg)";
            // 
            // _txtStemRake
            // 
            this._txtStemRake.Location = new System.Drawing.Point(164, 14);
            this._txtStemRake.Margin = new System.Windows.Forms.Padding(2);
            this._txtStemRake.Name = "_txtStemRake";
            this._txtStemRake.Size = new System.Drawing.Size(76, 20);
            this._txtStemRake.TabIndex = 0;
            this._txtStemRake.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _txtTransomRake
            // 
            this._txtTransomRake.Location = new System.Drawing.Point(164, 60);
            this._txtTransomRake.Margin = new System.Windows.Forms.Padding(2);
            this._txtTransomRake.Name = "_txtTransomRake";
            this._txtTransomRake.Size = new System.Drawing.Size(76, 20);
            this._txtTransomRake.TabIndex = 4;
            this._txtTransomRake.Leave += new System.EventHandler(this._txtTransomRake_Leave);
            // 
            // _chkPreviewHull
            // 
            this._chkPreviewHull.AutoSize = true;
            this._chkPreviewHull.Location = new System.Drawing.Point(12, 319);
            this._chkPreviewHull.Margin = new System.Windows.Forms.Padding(2);
            this._chkPreviewHull.Name = "_chkPreviewHull";
            this._chkPreviewHull.Size = new System.Drawing.Size(85, 17);
            this._chkPreviewHull.TabIndex = 2;
            this._chkPreviewHull.Text = "Preview Hull";
            this._chkPreviewHull.UseVisualStyleBackColor = true;
            this._chkPreviewHull.CheckedChanged += new System.EventHandler(this._chkPreviewHull_CheckedChanged);
            // 
            // _chkPreviewHydros
            // 
            this._chkPreviewHydros.AutoSize = true;
            this._chkPreviewHydros.Location = new System.Drawing.Point(12, 395);
            this._chkPreviewHydros.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._chkPreviewHydros.Name = "_chkPreviewHydros";
            this._chkPreviewHydros.Size = new System.Drawing.Size(125, 17);
            this._chkPreviewHydros.TabIndex = 7;
            this._chkPreviewHydros.Text = "Preview Hydrostatics";
            this._chkPreviewHydros.UseVisualStyleBackColor = true;
            this._chkPreviewHydros.CheckedChanged += new System.EventHandler(this._chkPreviewHydros_CheckedChanged);
            // 
            // _chkPreviewSections
            // 
            this._chkPreviewSections.AutoSize = true;
            this._chkPreviewSections.Location = new System.Drawing.Point(12, 338);
            this._chkPreviewSections.Margin = new System.Windows.Forms.Padding(2);
            this._chkPreviewSections.Name = "_chkPreviewSections";
            this._chkPreviewSections.Size = new System.Drawing.Size(108, 17);
            this._chkPreviewSections.TabIndex = 3;
            this._chkPreviewSections.Text = "Preview Sections";
            this._chkPreviewSections.UseVisualStyleBackColor = true;
            this._chkPreviewSections.CheckedChanged += new System.EventHandler(this._chkPreviewSections_CheckedChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _btnLibrary
            // 
            this._btnLibrary.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnLibrary.Location = new System.Drawing.Point(306, 422);
            this._btnLibrary.Margin = new System.Windows.Forms.Padding(4);
            this._btnLibrary.Name = "_btnLibrary";
            this._btnLibrary.Size = new System.Drawing.Size(139, 23);
            this._btnLibrary.TabIndex = 11;
            this._btnLibrary.Text = "Back To Hull Library";
            this._btnLibrary.UseVisualStyleBackColor = true;
            // 
            // _btnSave
            // 
            this._btnSave.Location = new System.Drawing.Point(306, 391);
            this._btnSave.Margin = new System.Windows.Forms.Padding(4);
            this._btnSave.Name = "_btnSave";
            this._btnSave.Size = new System.Drawing.Size(139, 23);
            this._btnSave.TabIndex = 8;
            this._btnSave.Text = "Save Settings";
            this._btnSave.UseVisualStyleBackColor = true;
            // 
            // _txtDescription
            // 
            this._txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtDescription.Location = new System.Drawing.Point(107, 15);
            this._txtDescription.Margin = new System.Windows.Forms.Padding(4);
            this._txtDescription.Name = "_txtDescription";
            this._txtDescription.Size = new System.Drawing.Size(218, 20);
            this._txtDescription.TabIndex = 0;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(14, 15);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(60, 13);
            this.label24.TabIndex = 13;
            this.label24.Text = "Description";
            // 
            // _lnkParameterDefinitions
            // 
            this._lnkParameterDefinitions.AutoSize = true;
            this._lnkParameterDefinitions.Location = new System.Drawing.Point(239, 319);
            this._lnkParameterDefinitions.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lnkParameterDefinitions.Name = "_lnkParameterDefinitions";
            this._lnkParameterDefinitions.Size = new System.Drawing.Size(207, 13);
            this._lnkParameterDefinitions.TabIndex = 12;
            this._lnkParameterDefinitions.TabStop = true;
            this._lnkParameterDefinitions.Text = "Click here for input parameter definitions ...";
            this._lnkParameterDefinitions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lnkParameterDefinitions_LinkClicked);
            // 
            // _chkCustomSections
            // 
            this._chkCustomSections.AutoSize = true;
            this._chkCustomSections.Location = new System.Drawing.Point(36, 357);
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
            this._btnSections.Location = new System.Drawing.Point(177, 354);
            this._btnSections.Name = "_btnSections";
            this._btnSections.Size = new System.Drawing.Size(40, 23);
            this._btnSections.TabIndex = 5;
            this._btnSections.Text = "...";
            this._btnSections.UseVisualStyleBackColor = true;
            this._btnSections.Click += new System.EventHandler(this._btnSections_Click);
            // 
            // _chkPreviewNet
            // 
            this._chkPreviewNet.AutoSize = true;
            this._chkPreviewNet.Location = new System.Drawing.Point(12, 376);
            this._chkPreviewNet.Margin = new System.Windows.Forms.Padding(2);
            this._chkPreviewNet.Name = "_chkPreviewNet";
            this._chkPreviewNet.Size = new System.Drawing.Size(120, 17);
            this._chkPreviewNet.TabIndex = 6;
            this._chkPreviewNet.Text = "Preview Control Net";
            this._chkPreviewNet.UseVisualStyleBackColor = true;
            this._chkPreviewNet.CheckedChanged += new System.EventHandler(this._chkPreviewNet_CheckedChanged);
            // 
            // PlaningHullWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 456);
            this.Controls.Add(this._chkPreviewNet);
            this.Controls.Add(this._chkCustomSections);
            this.Controls.Add(this._btnSections);
            this.Controls.Add(this._lnkParameterDefinitions);
            this.Controls.Add(this._txtDescription);
            this.Controls.Add(this.label24);
            this.Controls.Add(this._btnLibrary);
            this.Controls.Add(this._btnSave);
            this.Controls.Add(this._chkPreviewSections);
            this.Controls.Add(this._chkPreviewHydros);
            this.Controls.Add(this._chkPreviewHull);
            this.Controls.Add(this._tabCtlAssistant);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlaningHullWizardForm";
            this.Text = "Planing Hull Assistant";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.PlaningHullWizardForm_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PlaningHullWizardForm_HelpRequested);
            this._tabCtlAssistant.ResumeLayout(false);
            this._tabPgDimensions.ResumeLayout(false);
            this._tabPgDimensions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._sb_Cols)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackChineWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackHghtTransom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackChineHghtStem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDkHghtTransom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDkHghtStem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBOD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackLOD)).EndInit();
            this._tabPgShape.ResumeLayout(false);
            this._tabPgShape.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackBowTwist)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomBeam)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeightPos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBowRounding)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackBowFullness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackForefoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomChineBeam)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackDeckBeamPos)).EndInit();
            this._tabPgAngles.ResumeLayout(false);
            this._tabPgAngles.PerformLayout();
            this._pnlChineLock.ResumeLayout(false);
            this._pnlChineLock.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackRocker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomDeadrise)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackMidDeadrise)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackTransomRake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackStemRake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
