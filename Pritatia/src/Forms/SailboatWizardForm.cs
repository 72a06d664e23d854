/*
 * Collects the parameters of a sailboat hull as text in a fixed dialog, keeps most fields tied to
 * a slider, marks bad entries through the error provider and asks the base wizard to redraw its
 * preview after nearly every change. Two slider schemes run side by side. The shape sliders map to
 * text through a fixed scale: _trackStemRake_ValueChanged writes the text, and SynchTrackbar
 * inside ValidateInput moves the slider back. The six length sliders move around a per-field base
 * and step held in index-aligned arrays and handled by SynchLengthSlider. The _validating flag and
 * EnableSynchTrackBar keep slider and text updates from chasing each other, while the Parameters
 * property moves all values in and out as a dictionary parsed and formatted with one shared
 * culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using System.IO;
using Rhino.Geometry;
using FenleLio.Framework;
using FenleLio.Geometry;
using Pritatia.HullAssistant;

namespace Pritatia.Forms
{
  /// <summary>
  /// The generic argument ties this form to SailboatAssistant in the base wizard. Members used here
  /// but not declared here, such as Preview, EnableSynchTrackBar, SynchTrackbar, the ValidateDouble
  /// helpers, _customSections and DefineCustomSections, come through WizardFormImpl.
  /// </summary>
  public class SailboatWizardForm : Pritatia.Forms.WizardFormImpl<SailboatAssistant>
  {
    /// <summary>
    /// SynchLengthSlider finds a control's index here by Name, so a text box that is not in this
    /// array is ignored by the relative slider logic.
    /// </summary>
    System.Windows.Forms.TextBox[] _lengthTextBoxes;
    /// <summary>
    /// Paired with _lengthTextBoxes at the same index. The designer sets no Minimum or Maximum for
    /// these, so they keep the TrackBar defaults of 0 and 10: position 5 is the centre, with five
    /// steps either way.
    /// </summary>
    System.Windows.Forms.TrackBar[] _lengthTrackBars;
    /// <summary>
    /// The value the text had when its slider was last centred; every slider position is measured
    /// from this number.
    /// </summary>
    double[] _lengthBaseValues;
    /// <summary>
    /// The size of one slider position for each length field, normally a twenty-fifth of the base
    /// rounded to three places, with a floor of 0.02 applied in SynchLengthSlider.
    /// </summary>
    double[] _lengthSteps;
    /// <summary>
    /// True for the whole run of ValidateInput. It lets _trackStemRake_ValueChanged ignore the
    /// ValueChanged events that SynchTrackbar raises while fields are being checked, including
    /// those from ValidateInput(null) after a load.
    /// </summary>
    bool _validating;
    public System.Windows.Forms.TrackBar _trackFlare;
    private System.Windows.Forms.Label label20;
    private System.Windows.Forms.TextBox _txtFlare;
    private System.Windows.Forms.Button _btnSections;
    private System.Windows.Forms.CheckBox _chkCustomSections;
    public System.Windows.Forms.TrackBar _trackHghtTransom;
    public System.Windows.Forms.TrackBar _trackDraft;
    public System.Windows.Forms.TrackBar _trackDkHghtTransom;
    public System.Windows.Forms.TrackBar _trackDkHghtStem;
    public System.Windows.Forms.TrackBar _trackBOD;
    public System.Windows.Forms.TrackBar _trackLOD;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Label _stcUnits7;
    private System.Windows.Forms.Label label30;
    private System.Windows.Forms.TextBox _txtRefHght;
    private System.Windows.Forms.CheckBox _chkPreviewNet;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.TextBox _txtDkHghtTransom;
    private System.Windows.Forms.TextBox _txtDkHghtStem;
    private System.Windows.Forms.TextBox _txtBOD;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox _txtHghtTransom;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.TextBox _txtDraft;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.TextBox _txtDeadrise;
    private System.Windows.Forms.TextBox _txtDraftPos;
    private System.Windows.Forms.TextBox _txtDkBeamPos;
    private System.Windows.Forms.TextBox _txtSheerHghtPos;
    private System.Windows.Forms.TextBox _txtSheerHght;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.Label label11;
    private System.Windows.Forms.TextBox _txtForefootShape;
    private System.Windows.Forms.TextBox _txtBilgeTurn;
    private System.Windows.Forms.Label label13;
    private System.Windows.Forms.Label label12;
    private System.Windows.Forms.Label label14;
    private System.Windows.Forms.Label label16;
    private System.Windows.Forms.Label label15;
    private System.Windows.Forms.TextBox _txtStemRake;
    private System.Windows.Forms.TextBox _txtTransomRake;
    public System.Windows.Forms.TrackBar _trackStemRake;
    public System.Windows.Forms.TrackBar _trackTransomRake;
    public System.Windows.Forms.TrackBar _trackSheerHeight;
    public System.Windows.Forms.TrackBar _trackSheerHeightPos;
    public System.Windows.Forms.TrackBar _trackDeadrise;
    public System.Windows.Forms.TrackBar _trackBilgeTurn;
    public System.Windows.Forms.TrackBar _trackForefoot;
    public System.Windows.Forms.TrackBar _trackDraftPos;
    public System.Windows.Forms.TrackBar _trackDeckBeamPos;
    private System.Windows.Forms.CheckBox _chkPreviewHull;
    private System.Windows.Forms.TabPage tabDimensions;
    private System.Windows.Forms.TabPage tabShape;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TextBox _txtLOD;
    private System.Windows.Forms.TrackBar _trackTransomBeam;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.TextBox _txtBt;
    private System.Windows.Forms.Label label18;
    private System.Windows.Forms.Label label17;
    private System.Windows.Forms.CheckBox _chkPreviewSections;
    private System.Windows.Forms.CheckBox _chkPreviewHydros;
    private System.Windows.Forms.Label _stcUnits6;
    private System.Windows.Forms.Label _stcUnits5;
    private System.Windows.Forms.Label _stcUnits4;
    private System.Windows.Forms.Label _stcUnits3;
    private System.Windows.Forms.Label _stcUnits2;
    private System.Windows.Forms.Label _stcUnits1;
    /// <summary>
    /// Created inside the components container with blinking turned off; the ValidateDouble helpers
    /// receive it so they can mark or clear each field.
    /// </summary>
    private System.Windows.Forms.ErrorProvider errorProvider;
    /// <summary>
    /// The designer gives this button a DialogResult of Retry, so when the form is shown as a
    /// dialog a click also closes it with that result, besides running BackToLibrary.
    /// </summary>
    private System.Windows.Forms.Button _btnLibrary;
    private System.Windows.Forms.Button _btnSave;
    private System.Windows.Forms.TextBox _txtDescription;
    private System.Windows.Forms.Label label19;
    private System.Windows.Forms.LinkLabel _lnkParameterDefinitions;
    /// <summary>
    /// Both net spinners have a minimum of 4 and are read-only, so only the arrows or code change
    /// them. Their ValueChanged and Leave events both run _txtSheerHght_Leave, which ends in a
    /// preview.
    /// </summary>
    private System.Windows.Forms.NumericUpDown _sb_Cols;
    private System.Windows.Forms.NumericUpDown _sb_Rows;

    /// <summary>
    /// Everything below relies on InitializeComponent having created every control before the
    /// arrays and texts are set.
    /// </summary>
    public SailboatWizardForm(PritatiaPlugInData plugIn)
      : base(plugIn)
    {
      // This call is required by the Windows Form Designer.
      InitializeComponent();

      // Make buttons where they belong.
      this._btnSave.Click += new EventHandler(SaveWizard);
      // The save and library clicks go to handlers this class inherits, so they are wired here and
      // not in the designer code.
      this._btnLibrary.Click += new EventHandler(BackToLibrary);

      // Stop overlapping OK, Cancel buttons.
      this._toolStripCreateHull.Location = new System.Drawing.Point(this._toolStripCreateHull.Location.X, this._btnLibrary.Location.Y);
      // The create-hull strip and the cancel button are moved to the library button's row.
      this._btnCancel.Location = new System.Drawing.Point(this._btnCancel.Location.X, this._btnLibrary.Location.Y);
      // The cancel width is clipped so its right edge stays one pixel left of the library button,
      // but never below 10. For example, with cancel at X 200, width 132 and the library button at
      // X 309, the width becomes min(132, 309 - 200 - 1) = 108.
      this._btnCancel.Width = System.Math.Max(10, Math.Min(this._btnCancel.Width, this._btnLibrary.Location.X - this._btnCancel.Location.X - 1));

      // Any failure below is only written to the console and the form still opens, possibly with
      // the length arrays unset.
      try
      {
        // Initial control values.
        this._txtLOD.Text = "10";
        this._txtBOD.Text = "3";
        this._txtBt.Text = "0.9";
        this._txtDkHghtStem.Text = "1";
        this._txtDkHghtTransom.Text = "0.9";
        this._txtHghtTransom.Text = "0";
        this._txtDraft.Text = "0.5";
        // This and the following starting texts match the designer positions of their fixed-scale
        // sliders. For example, Stem Rake 20 matches position 20, Sheer Height 0.9 matches 9 and
        // Sheer Height Position 0.5 matches 50, so text and slider agree before any validation
        // runs.
        this._txtStemRake.Text = "20";
        this._txtTransomRake.Text = "10";
        this._txtSheerHght.Text = "0.9";
        this._txtSheerHghtPos.Text = "0.5";
        this._txtDkBeamPos.Text = "0.5";
        this._txtDraftPos.Text = "0.5";
        this._txtDeadrise.Text = "0";
        this._txtFlare.Text = "0";
        this._txtBilgeTurn.Text = "0.5";
        this._txtForefootShape.Text = "0.5";
        this._txtRefHght.Text = "0";
        // These equal the designer values of 6 and 7. A NumericUpDown raises ValueChanged only
        // when the value actually changes, so these two lines start no preview.
        this._sb_Rows.Value = 6;
        this._sb_Cols.Value = 7;
        this._txtDescription.Text = "Sailboat Hull Assistant";

        // The order here sets the index used by _lengthBaseValues, _lengthSteps and the Parameters
        // setter: 0 length, 1 beam, 2 deck height at stem, 3 deck height at transom, 4 transom
        // height, 5 draft.
        this._lengthTextBoxes = new System.Windows.Forms.TextBox[] { this._txtLOD, this._txtBOD, 
            this._txtDkHghtStem, this._txtDkHghtTransom, this._txtHghtTransom, this._txtDraft };

        // This array must keep the same length and order as _lengthTextBoxes, because
        // SynchLengthSlider checks both arrays at one index.
        this._lengthTrackBars = new System.Windows.Forms.TrackBar[] { this._trackLOD, this._trackBOD, 
            this._trackDkHghtStem, this._trackDkHghtTransom, this._trackHghtTransom, this._trackDraft };

        // These start at zero until the Parameters setter or a text edit fills them.
        // SynchLengthSlider raises a zero step to 0.02 before it is used.
        this._lengthBaseValues = new double[6];
        this._lengthSteps = new double[6];
      }
      catch (Exception exception)
      {
        // Only the message text is kept; the exception type and stack are dropped.
        Console.WriteLine(exception.Message);
      }
    }

    #region Parameters Getter
    /// <summary>
    /// Relay parameters to the owner form.
    /// </summary>
    public override IDictionary<string, object> Parameters
    {
      // Builds a new dictionary from the current text each time it is read. If any field does not
      // parse, the user is told and null is returned, so callers must handle a null result.
      get
      {
        // Any parse failure in this block jumps to the catch below, so a partly filled dictionary
        // is never returned.
        try
        {
          Dictionary<string, object> parameters = new Dictionary<string, object>();

          // Text is parsed with the same culture the setter uses to format it, so values
          // round-trip whether the decimal separator is a comma or a point.
          parameters.Add("LengthOnDeck", Double.Parse(this._txtLOD.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          // NumberStyles.Float allows surrounding spaces, a leading sign, a decimal point and an
          // exponent, but no group separators. So "1e1" reads as 10, while a value written with a
          // thousands separator is rejected and the getter returns null.
          parameters.Add("BeamOnDeck", Double.Parse(this._txtBOD.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("BeamAtTransom", Double.Parse(this._txtBt.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("DeckHeightAtStem", Double.Parse(this._txtDkHghtStem.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("DeckHeightAtTransom", Double.Parse(this._txtDkHghtTransom.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("TransomHeight", Double.Parse(this._txtHghtTransom.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("Draft", Double.Parse(this._txtDraft.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("StemRake", Double.Parse(this._txtStemRake.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("TransomRake", Double.Parse(this._txtTransomRake.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("SheerHeight", Double.Parse(this._txtSheerHght.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("SheerHeightPosition", Double.Parse(this._txtSheerHghtPos.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("DeckBeamPosition", Double.Parse(this._txtDkBeamPos.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("DraftPosition", Double.Parse(this._txtDraftPos.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("Deadrise", Double.Parse(this._txtDeadrise.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("Flare", Double.Parse(this._txtFlare.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("BilgeTurn", Double.Parse(this._txtBilgeTurn.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          parameters.Add("ForefootShape", Double.Parse(this._txtForefootShape.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));
          // No range is checked here. A negative length that ValidateInput has marked as an error
          // still parses and is returned.
          parameters.Add("RefHeight", Double.Parse(this._txtRefHght.Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture));

          // The spinners are read-only with a minimum of 4, so the row and column counts only
          // change through the arrows.
          parameters.Add("NRows", Convert.ToInt32(this._sb_Rows.Value, FenleLio.Framework.Globalization.CurrentCulture));
          // The spinners hold whole numbers, so the conversion from decimal to int is exact. The
          // culture argument has no effect on a decimal.
          parameters.Add("NCols", Convert.ToInt32(this._sb_Cols.Value, FenleLio.Framework.Globalization.CurrentCulture));

          // The dictionary holds twenty entries: eighteen doubles keyed by name and the two
          // integer net counts.
          return parameters;
        }
        catch
        {
          // The box is shown from inside the getter, so reading Parameters can block on a modal
          // message.
          System.Windows.Forms.MessageBox.Show("Error trying to interpret one or more Hull Assistant parameters.\nPlease check all assistant input values.",
            "Hull Assistant Input Error",
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Error);
          // No field is cleared; the text stays as typed so the user can correct it.
          return null;
        }
      }

      // Keys that are missing leave their fields unchanged. A value of the wrong type throws, and
      // the user gets the error box; fields already set before that point keep their new values.
      set
      {
        // A null dictionary is ignored without any message.
        if (value != null)
        {
          try
          {
            object tempValue = null;
            FenleLio.Framework.Globalization.GetObjectStringForFile(tempValue);
            // Each value must be a boxed double, because the (Double) casts below are unboxing
            // casts. A boxed int such as 10 throws InvalidCastException and lands in the catch
            // below.
            if (value.TryGetValue("LengthOnDeck", out tempValue))
            {
              // For the six length fields, the slider base and step are also set here, so a loaded
              // value becomes the slider centre. The index must match the order of the arrays
              // built in the constructor.
              this._txtLOD.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
              this._lengthBaseValues[0] = (Double)tempValue;
              // With the default texts this gives steps of 0.4 for length 10, 0.12 for beam 3,
              // 0.04 for deck height 1 and 0.036 for 0.9. A transom height of 0 gives 0, which
              // SynchLengthSlider later raises to 0.02. Math.Abs keeps a negative transom height
              // from giving a negative step.
              this._lengthSteps[0] = Math.Round(Math.Abs((Double)tempValue) / 25.0, 3);
            }
            if (value.TryGetValue("BeamOnDeck", out tempValue))
            {
              this._txtBOD.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
              this._lengthBaseValues[1] = (Double)tempValue;
              this._lengthSteps[1] = Math.Round(Math.Abs((Double)tempValue) / 25.0, 3);
            }
            // Beam at Transom and the shape fields use fixed-scale sliders, so they have no base
            // or step to set.
            if (value.TryGetValue("BeamAtTransom", out tempValue)) this._txtBt.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("DeckHeightAtStem", out tempValue))
            {
              this._txtDkHghtStem.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
              this._lengthBaseValues[2] = (Double)tempValue;
              this._lengthSteps[2] = Math.Round(Math.Abs((Double)tempValue) / 25.0, 3);
            }
            if (value.TryGetValue("DeckHeightAtTransom", out tempValue))
            {
              this._txtDkHghtTransom.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
              this._lengthBaseValues[3] = (Double)tempValue;
              this._lengthSteps[3] = Math.Round(Math.Abs((Double)tempValue) / 25.0, 3);
            }
            if (value.TryGetValue("TransomHeight", out tempValue))
            {
              this._txtHghtTransom.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
              this._lengthBaseValues[4] = (Double)tempValue;
              this._lengthSteps[4] = Math.Round(Math.Abs((Double)tempValue) / 25.0, 3);
            }
            if (value.TryGetValue("Draft", out tempValue))
            {
              this._txtDraft.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
              this._lengthBaseValues[5] = (Double)tempValue;
              this._lengthSteps[5] = Math.Round(Math.Abs((Double)tempValue) / 25.0, 3);
            }
            // Rakes are in degrees. Like every field, the text is written with the same culture
            // the getter parses with, so the value reads back unchanged.
            if (value.TryGetValue("StemRake", out tempValue)) this._txtStemRake.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("TransomRake", out tempValue)) this._txtTransomRake.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("SheerHeight", out tempValue)) this._txtSheerHght.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("SheerHeightPosition", out tempValue)) this._txtSheerHghtPos.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("DeckBeamPosition", out tempValue)) this._txtDkBeamPos.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("DraftPosition", out tempValue)) this._txtDraftPos.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("Deadrise", out tempValue)) this._txtDeadrise.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("Flare", out tempValue)) this._txtFlare.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("BilgeTurn", out tempValue)) this._txtBilgeTurn.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("ForefootShape", out tempValue)) this._txtForefootShape.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);
            if (value.TryGetValue("RefHeight", out tempValue)) this._txtRefHght.Text = ((Double)tempValue).ToString(FenleLio.Framework.Globalization.CurrentCulture);

            // This is an unboxing cast, so the stored value must be a boxed int; a long or a
            // decimal would throw.
            if (value.TryGetValue("NRows", out tempValue)) this._sb_Rows.Value = (int)tempValue;
            // A number outside 4..100 throws and shows the error box; the spinners keep the
            // default maximum of 100. An accepted change raises ValueChanged, which runs
            // _txtSheerHght_Leave and so asks for a preview in the middle of the load.
            if (value.TryGetValue("NCols", out tempValue)) this._sb_Cols.Value = (int)tempValue;

            // All fields are revalidated after loading so error marks and fixed-scale sliders
            // match the new text.
            ValidateInput(null);
          }
          catch
          {
            // If an exception stops the load partway, ValidateInput(null) is skipped. Error marks
            // and fixed-scale sliders may then not match the text already written.
            MessageBox.Show("Invalid parameter sent to Sailboat Assistant Form.", "Sailboat Assistant Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }
    }
    #endregion

    #region Update Unit Labels
    /// <summary>
    /// Display a string representing the length units.
    /// </summary>
    protected override void UpdateUnitLabels()
    {
      base.UpdateUnitLabels();

      // Every label shows the same length unit. Only the six length fields and the reference
      // height carry one; the rake labels name degrees in their designer text.
      this._stcUnits1.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
      this._stcUnits2.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
      this._stcUnits3.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
      this._stcUnits4.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
      this._stcUnits5.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
      this._stcUnits6.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
      this._stcUnits7.Text = OrcaManager.Instance.GetUnitsManager().Label("length");

      // The sections button follows the checkbox, so it is enabled only while custom sections are
      // on.
      this._btnSections.Enabled = this._chkCustomSections.Checked;
    }
    #endregion

    #region Description
    /// <summary>
    /// Passes straight through to the description box, which the constructor fills with "Sailboat
    /// Hull Assistant".
    /// </summary>
    public override string Description
    {
      get
      {
        return this._txtDescription.Text;
      }
      set
      {
        this._txtDescription.Text = value;
      }
    }
    #endregion

    #region OnVisibleChanged
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      if (this.Visible)
      {
        // The preview is redrawn each time the form is shown, using whichever preview boxes are
        // checked.
        this.Preview(this._chkPreviewHull.Checked, this._chkPreviewSections.Checked, this._chkPreviewHydros.Checked, this._chkPreviewNet.Checked, false);
      }
    }

    #endregion

    #region _trackStemRake_ValueChanged
    /// <summary>
    /// One ValueChanged handler serves all eleven fixed-scale sliders, and the sender picks the
    /// branch. ValueChanged fires when code sets Value as well as when the user drags.
    /// </summary>
    private void _trackStemRake_ValueChanged(object sender, System.EventArgs e)
    {
      // Setting the text box makes ValidateInput move this same slider, which raises ValueChanged
      // again. _validating stops that second pass from going through validation and preview again.
      if (this._validating) return; // stop possible recursion.
      // Slider syncing is turned off while the text is written from the slider, and the earlier
      // state is restored at the end, so the text does not send the value back into the slider.
      bool wasSynchEnabled = this.EnableSynchTrackBar(false);

      // Any exception inside is swallowed, so the sync state below is always restored.
      try
      {
        // The rake sliders use a scale of 1, so the position is the angle in degrees: position 20
        // gives the text "20".
        if (sender == this._trackStemRake)
        {
          this._txtStemRake.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", this._trackStemRake.Value);
          // Passing one text box makes ValidateInput check and resync only that field, not the
          // whole form.
          ValidateInput(this._txtStemRake);
        }
        else if (sender == this._trackTransomRake)
        {
          this._txtTransomRake.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", this._trackTransomRake.Value);
          ValidateInput(this._txtTransomRake);
        }
        else if (sender == this._trackSheerHeight)
        {
          // Each shape slider holds the value times a fixed scale, which must match the scale
          // passed to SynchTrackbar in ValidateInput. For example, a Sheer Height slider at 9
          // gives 0.9, and a Sheer Height Position slider at 50 gives 0.5.
          this._txtSheerHght.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", (double)((double)this._trackSheerHeight.Value / 10));
          ValidateInput(this._txtSheerHght);
        }
        else if (sender == this._trackSheerHeightPos)
        {
          this._txtSheerHghtPos.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", (double)((double)this._trackSheerHeightPos.Value / 100));
          ValidateInput(this._txtSheerHghtPos);
        }
        else if (sender == this._trackDeckBeamPos)
        {
          // Deck Beam Position uses a scale of 10 while the two other position fields use 100.
          // Position 5 here gives 0.5, the same value as position 50 on Sheer Height Position.
          this._txtDkBeamPos.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", (double)((double)this._trackDeckBeamPos.Value / 10));
          ValidateInput(this._txtDkBeamPos);
        }
        else if (sender == this._trackDraftPos)
        {
          this._txtDraftPos.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", (double)((double)this._trackDraftPos.Value / 100));
          ValidateInput(this._txtDraftPos);
        }
        else if (sender == this._trackDeadrise)
        {
          this._txtDeadrise.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", (double)((double)this._trackDeadrise.Value / 10));
          ValidateInput(this._txtDeadrise);
        }
        else if (sender == this._trackFlare)
        {
          // The Flare slider's designer minimum is -10, so dragging left gives negative text down
          // to -1.
          this._txtFlare.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", (double)((double)this._trackFlare.Value / 10));
          ValidateInput(this._txtFlare);
        }
        else if (sender == this._trackTransomBeam)
        {
          // Position 9 gives 0.9, the starting Beam at Transom.
          this._txtBt.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", (double)((double)this._trackTransomBeam.Value / 10));
          ValidateInput(this._txtBt);
        }
        else if (sender == this._trackForefoot)
        {
          this._txtForefootShape.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", (double)((double)this._trackForefoot.Value / 10));
          ValidateInput(this._txtForefootShape);
        }
        else if (sender == this._trackBilgeTurn)
        {
          this._txtBilgeTurn.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:G}", (double)((double)this._trackBilgeTurn.Value / 10));
          ValidateInput(this._txtBilgeTurn);
        }

        // Runs once per slider change, after the text has been validated, even when the sender
        // matched no branch.
        this.Preview(this._chkPreviewHull.Checked, this._chkPreviewSections.Checked, this._chkPreviewHydros.Checked, this._chkPreviewNet.Checked, false);

      }
      catch
      {
      }

      // Restores the state from before this handler ran, so a nested call cannot leave slider
      // syncing switched off.
      EnableSynchTrackBar(wasSynchEnabled);
    }
    #endregion

    #region ValidateInput
    /// <summary>
    /// Verify parameters.
    /// </summary>
    protected override bool ValidateInput(object txtBox)
    {
      // Setting the flag first makes every SynchTrackbar call below stop at the guard in
      // _trackStemRake_ValueChanged. A null argument checks every field and a text box checks only
      // its own block. Any other object, such as a net spinner, matches no block and returns true.
      this._validating = true;
      // The results are combined with &=, which does not short-circuit, so every selected field is
      // still checked and marked after one of them fails.
      bool ok = true;
      // Reused as the out target by every block; each SynchTrackbar call receives only the value
      // from its own block.
      double value;

      // Length, beam and both deck heights must be strictly positive. Draft may be zero. The other
      // fields take any double, and their sliders only limit what can be dragged.
      if (txtBox == null || txtBox == this._txtLOD)
      {
        ok &= ValidateDouble_GreaterThan(this.errorProvider, this._txtLOD, 0.0, double.MaxValue, out value);
      }

      if (txtBox == null || txtBox == this._txtBOD)
      {
        ok &= ValidateDouble_GreaterThan(this.errorProvider, this._txtBOD, 0.0, double.MaxValue, out value);
      }

      if (txtBox == null || txtBox == this._txtBt)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtBt, double.MinValue, double.MaxValue, out value);
        // The scale and range here must match the slider's designer settings and the divisor in
        // _trackStemRake_ValueChanged. For example, 0.9 times 10 gives position 9.
        SynchTrackbar(value, this._trackTransomBeam, 10.0, 0, 10);
      }

      if (txtBox == null || txtBox == this._txtDkHghtStem)
      {
        ok &= ValidateDouble_GreaterThan(this.errorProvider, this._txtDkHghtStem, 0.0, double.MaxValue, out value);
        // no trackbar valid condition
      }

      if (txtBox == null || txtBox == this._txtDkHghtTransom)
      {
        ok &= ValidateDouble_GreaterThan(this.errorProvider, this._txtDkHghtTransom, 0.0, double.MaxValue, out value);
        //no trackbar valid condition
      }

      if (txtBox == null || txtBox == this._txtHghtTransom)
      {
        // Transom height takes any value, negatives included, and has no slider to keep in step.
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtHghtTransom, double.MinValue, double.MaxValue, out value);
        //no trackbar valid condition
      }

      if (txtBox == null || txtBox == this._txtDraft)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtDraft, 0.0, double.MaxValue, out value);
        //no trackbar valid condition
      }

      if (txtBox == null || txtBox == this._txtStemRake)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtStemRake, double.MinValue, double.MaxValue, out value);
        // Stem Rake maps one to one: the text 20 gives position 20.
        SynchTrackbar(value, this._trackStemRake, 1, 0, 45);
      }

      if (txtBox == null || txtBox == this._txtTransomRake)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtTransomRake, double.MinValue, double.MaxValue, out value);
        // Transom rake runs from -45 to 45, unlike stem rake, which starts at 0.
        SynchTrackbar(value, this._trackTransomRake, 1, -45, 45);
      }

      if (txtBox == null || txtBox == this._txtSheerHght)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtSheerHght, double.MinValue, double.MaxValue, out value);
        // Sheer Height 0.9 gives position 9 at scale 10.
        SynchTrackbar(value, this._trackSheerHeight, 10, 0, 10);
      }

      if (txtBox == null || txtBox == this._txtSheerHghtPos)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtSheerHghtPos, double.MinValue, double.MaxValue, out value);
        // Both this range (20..90 at scale 100) and the Draft Position range (30..60) are narrower
        // than 0..1. So fraction values such as 0.2..0.9 are the ones the slider can show.
        SynchTrackbar(value, this._trackSheerHeightPos, 100, 20, 90);
      }

      if (txtBox == null || txtBox == this._txtDkBeamPos)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtDkBeamPos, double.MinValue, double.MaxValue, out value);
        // Deck Beam Position 0.5 gives position 5 at scale 10, not 50.
        SynchTrackbar(value, this._trackDeckBeamPos, 10, 0, 10);
      }

      if (txtBox == null || txtBox == this._txtDraftPos)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtDraftPos, double.MinValue, double.MaxValue, out value);
        // The text 0.5 gives position 50 at scale 100, which lies inside 30..60.
        SynchTrackbar(value, this._trackDraftPos, 100, 30, 60);
      }

      if (txtBox == null || txtBox == this._txtDeadrise)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtDeadrise, double.MinValue, double.MaxValue, out value);
        SynchTrackbar(value, this._trackDeadrise, 10, 0, 10);
      }

      if (txtBox == null || txtBox == this._txtFlare)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtFlare, double.MinValue, double.MaxValue, out value);
        SynchTrackbar(value, this._trackFlare, 10, 0, 10);
      }

      if (txtBox == null || txtBox == this._txtBilgeTurn)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtBilgeTurn, double.MinValue, double.MaxValue, out value);
        // Bilge Tightness 0.5 gives position 5, the designer's starting value.
        SynchTrackbar(value, this._trackBilgeTurn, 10, 0, 10);
      }

      if (txtBox == null || txtBox == this._txtForefootShape)
      {
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtForefootShape, double.MinValue, double.MaxValue, out value);
        SynchTrackbar(value, this._trackForefoot, 10, 0, 10);
      }

      if (txtBox == null || txtBox == this._txtRefHght)
      {
        // Reference height is only checked; it has no slider.
        ok &= ValidateDouble_AtLeast(this.errorProvider, this._txtRefHght, double.MinValue, double.MaxValue, out value);
        //no trackbar valid condition
      }

      // Cleared before returning so that later user drags get past the guard.
      this._validating = false;
      // True only when every selected check passed; the calls in this form discard the result.
      return ok;
    }
    #endregion

    #region SynchLengthSlider
    /// <summary>
    /// Ties a length text box and its relative slider together. The six length sliders have no
    /// fixed scale: position 5 is the centre, and the text value is base + (position - 5) * step.
    /// For example, with a length of 10 the step is round(10 / 25, 3) = 0.4, so dragging to
    /// position 7 gives 10 + 2 * 0.4 = 10.8. Text boxes and sliders that are not in the paired
    /// arrays (the net row and column counts, the shape fields) find no index and return without
    /// changes.
    /// </summary>
    private void SynchLengthSlider(object control, bool resetStep, bool resetBase)
    {
      // -1 means no index was found and makes the method return without any change.
      int index = -1;
      int i = 0;
      try
      {
        // Any other control type keeps the empty name and also reaches the early return.
        string controlName = "";
        // The exact type is compared, not "is", so a subclass of TextBox or TrackBar gives an
        // empty name and the call does nothing.
        if (control.GetType() == typeof(TextBox))
        {
          controlName = ((TextBox)control).Name;
        }
        else if (control.GetType() == typeof(TrackBar))
        {
          controlName = ((TrackBar)control).Name;
        }
        if (controlName != "")
        {
          // One loop checks both arrays at the same index. This only works while _lengthTextBoxes
          // and _lengthTrackBars have the same length and order.
          while (i < this._lengthTextBoxes.Length)
          {
            // The slider is tested before the text box at each index. The two names differ, so
            // either order finds the same index.
            if (this._lengthTrackBars[i].Name == controlName)
            {
              index = i;
              break;
            }
            if (this._lengthTextBoxes[i].Name == controlName)
            {
              index = i;
              break;
            }
            i++;
          }
        }
        // This return is reached for the shape fields, the reference height and the net spinners,
        // which _txtSheerHght_Leave also sends here.
        if (index == -1)
        {
          return;
        }
        // Sets a floor of 0.02 per slider step. Without it a zero base (Transom Height defaults to
        // 0) would give a step of 0, and the slider could never move the value away from zero.
        if (0.02 > this._lengthSteps[index])
        {
          // The raised step is stored, so it stays at 0.02 until a text edit rescales it.
          this._lengthSteps[index] = 0.02;
        }
        // Re-basing puts the slider back at centre and takes the typed value as the new base.
        // Later drags then move around the current value and not around a stale one.
        if (resetBase)
        {
          // Setting Value from code does not raise Scroll, and these sliders handle only Scroll
          // and MouseUp. Re-centring therefore does not loop back into this method.
          this._lengthTrackBars[index].Value = 5;
          // Text that does not parse throws here after the slider has been centred. The catch logs
          // it, the base and step keep their old values, and the check at the end is skipped.
          this._lengthBaseValues[index] = Double.Parse(this._lengthTextBoxes[index].Text, System.Globalization.NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture);
        }
        else
        {
          // Rounding to 8 places removes binary noise such as 10.800000000000001 before it shows
          // in the text box.
          this._lengthTextBoxes[index].Text = Math.Round(this._lengthBaseValues[index] + (double)(this._lengthTrackBars[index].Value - 5) * this._lengthSteps[index], 8).ToString(FenleLio.Framework.Globalization.CurrentCulture);
        }
        // This must run after the re-base so the step is 1/25 of the new base. If the order were
        // swapped, the step would come from the previous value.
        if (resetStep)
        {
          // Only a text edit passes resetStep. A mouse-up re-base keeps the old step: after
          // dragging a length of 10 to 10.8 and releasing, the base is 10.8 but each position
          // still moves it by 0.4.
          this._lengthSteps[index] = Math.Round(Math.Abs(this._lengthBaseValues[index]) / 25.0, 3);
        }
        // Length fields have no fixed-scale slider, so this call only updates the error mark on
        // the one box.
        ValidateInput(this._lengthTextBoxes[index]);
      }
      catch (Exception exception)
      {
        // Failures here, including a parse error from the re-base, are only logged, and the
        // calling handler carries on.
        Console.WriteLine(exception.Message);
      }
    }
    #endregion

    /// <summary>
    /// After a change, revalidate the hull parameters and synchronize the trackbar.
    /// </summary>
    private void _txtSheerHght_Leave(object sender, System.EventArgs e)
    {
      // A text edit re-bases the slider and rescales its step, so the slider again covers about
      // ±20% of the typed value (5 steps of base/25).
      SynchLengthSlider(sender, true, true);
      // For fields outside the length arrays SynchLengthSlider changes nothing, so this call is
      // what validates them and moves their fixed-scale slider. For length fields it also marks an
      // error when the re-base could not parse the text. The handler is wired to Leave on all
      // eighteen parameter text boxes and to both net spinners.
      ValidateInput(sender);
      // Runs after validation, so any fixed-scale slider already matches the text when the preview
      // is drawn.
      this.Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
    }

    /// <summary>
    /// On release from a trackbar, recentre it on the current value.
    /// </summary>
    private void _trackLOD_MouseUp(object sender, System.EventArgs e)
    {
      // Releasing the mouse re-centres the slider on the value it produced. Without this, the next
      // drag would start from the edge and soon run out of travel.
      SynchLengthSlider(sender, false, true);
    }

    /// <summary>
    /// On any trackbar change, redefine the position of corresponding value in the textbox only.
    /// </summary>
    private void _trackLOD_Scroll(object sender, System.EventArgs e)
    {
      // While dragging, only the text is rewritten from the fixed base and step. The base stays
      // unchanged so the value can move back and forth without drift.
      SynchLengthSlider(sender, false, false);
      // Scroll fires again and again during a drag, so the preview is redrawn at each new
      // position, not only on release.
      this.Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
    }

    #region _chkPreviewHull_CheckedChanged
    private void _chkPreviewHull_CheckedChanged(object sender, System.EventArgs e)
    {
      // Each preview checkbox passes the full set of four flags plus false, so the result depends
      // on every box, not only on the one that changed.
      this.Preview(this._chkPreviewHull.Checked, this._chkPreviewSections.Checked, this._chkPreviewHydros.Checked, this._chkPreviewNet.Checked, false);
    }
    #endregion

    #region _chkPreviewSections_CheckedChanged
    private void _chkPreviewSections_CheckedChanged(object sender, System.EventArgs e)
    {
      this.Preview(this._chkPreviewHull.Checked, this._chkPreviewSections.Checked, this._chkPreviewHydros.Checked, this._chkPreviewNet.Checked, false);
    }
    #endregion

    #region _chkPreviewHydros_CheckedChanged
    private void _chkPreviewHydros_CheckedChanged(object sender, System.EventArgs e)
    {
      this.Preview(this._chkPreviewHull.Checked, this._chkPreviewSections.Checked, this._chkPreviewHydros.Checked, this._chkPreviewNet.Checked, false);
    }
    #endregion

    #region _chkPreviewNet_CheckedChanged
    private void _chkPreviewNet_CheckedChanged(object sender, System.EventArgs e)
    {
      this.Preview(this._chkPreviewHull.Checked, this._chkPreviewSections.Checked, this._chkPreviewHydros.Checked, this._chkPreviewNet.Checked, false);
    }
    #endregion

    #region SailboatWizardForm_HelpButtonClicked
    private void SailboatWizardForm_HelpButtonClicked(object sender, CancelEventArgs e)
    {
      // The help file is looked for in a Help folder beside the plug-in assembly.
      string help = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
      // The topic is chosen by an id string through HelpNavigator.TopicId. The help button, F1 and
      // the definitions link all open this same file and topic.
      Help.ShowHelp(this, help, HelpNavigator.TopicId, "1820");
      // Cancelling marks the help button click as handled after the help file opens, so the form
      // does not also enter its own help mode.
      e.Cancel = true;
    }
    #endregion

    #region SailboatWizardForm_HelpRequested
    /// <summary>
    /// Runs on F1 and builds the same path and topic as the help button.
    /// </summary>
    private void SailboatWizardForm_HelpRequested(object sender, HelpEventArgs e)
    {
      //If you are using the Id method of opening a help file
      string help = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
      Help.ShowHelp(this, help, HelpNavigator.TopicId, "1820");
    }
    #endregion

    #region _lnkParameterDefinitions_LinkClicked
    protected void _lnkParameterDefinitions_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      string help = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
      // The definitions link leads to the same topic as the form's help button.
      Help.ShowHelp(this, help, HelpNavigator.TopicId, "1820");
    }
    #endregion

    #region checkBox1_CheckedChanged
    protected void checkBox1_CheckedChanged(object sender, EventArgs e)
    {
      // The same enabling rule as in UpdateUnitLabels, applied at the moment the box changes.
      this._btnSections.Enabled = this._chkCustomSections.Checked;
      // The checkbox state is copied to _customSections so the preview and the hull build know
      // which sections to use.
      this._customSections = this._chkCustomSections.Checked;

      // The preview is redrawn at once so the change in section source shows right away.
      this.Preview(this._chkPreviewHull.Checked, this._chkPreviewSections.Checked, this._chkPreviewHydros.Checked, this._chkPreviewNet.Checked, false);
    }
    #endregion

    #region _btnSections_Click
    private void _btnSections_Click(object sender, EventArgs e)
    {
      // The button is enabled only while custom sections are on, so this runs only in that state.
      // The preview that follows picks up whatever DefineCustomSections produced.
      this.DefineCustomSections();

      this.Preview(this._chkPreviewHull.Checked, this._chkPreviewSections.Checked, this._chkPreviewHydros.Checked, this._chkPreviewNet.Checked, false);
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Managed parts are released only on an explicit dispose, not on the finalizer path.
      if (disposing)
      {
        if (components != null)
        {
          // The error provider was created with this container, so disposing the container
          // releases it too.
          components.Dispose();
        }
      }
      // The base call disposes the form itself and its child controls.
      base.Dispose(disposing);
    }
    #endregion

    #region InitializeComponents
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabDimensions = new System.Windows.Forms.TabPage();
      this._stcUnits7 = new System.Windows.Forms.Label();
      this.label30 = new System.Windows.Forms.Label();
      this._txtRefHght = new System.Windows.Forms.TextBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this._trackHghtTransom = new System.Windows.Forms.TrackBar();
      this.label1 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this._trackDraft = new System.Windows.Forms.TrackBar();
      this.label2 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this._trackDkHghtTransom = new System.Windows.Forms.TrackBar();
      this._txtHghtTransom = new System.Windows.Forms.TextBox();
      this.label5 = new System.Windows.Forms.Label();
      this._trackDkHghtStem = new System.Windows.Forms.TrackBar();
      this._txtDkHghtTransom = new System.Windows.Forms.TextBox();
      this.label6 = new System.Windows.Forms.Label();
      this._trackBOD = new System.Windows.Forms.TrackBar();
      this._txtDkHghtStem = new System.Windows.Forms.TextBox();
      this._txtDraft = new System.Windows.Forms.TextBox();
      this._trackLOD = new System.Windows.Forms.TrackBar();
      this._txtBOD = new System.Windows.Forms.TextBox();
      this._txtLOD = new System.Windows.Forms.TextBox();
      this._stcUnits1 = new System.Windows.Forms.Label();
      this._stcUnits2 = new System.Windows.Forms.Label();
      this._stcUnits6 = new System.Windows.Forms.Label();
      this._stcUnits3 = new System.Windows.Forms.Label();
      this._stcUnits4 = new System.Windows.Forms.Label();
      this._stcUnits5 = new System.Windows.Forms.Label();
      this._sb_Cols = new System.Windows.Forms.NumericUpDown();
      this._sb_Rows = new System.Windows.Forms.NumericUpDown();
      this.label18 = new System.Windows.Forms.Label();
      this.label17 = new System.Windows.Forms.Label();
      this.tabShape = new System.Windows.Forms.TabPage();
      this._trackFlare = new System.Windows.Forms.TrackBar();
      this.label20 = new System.Windows.Forms.Label();
      this._txtFlare = new System.Windows.Forms.TextBox();
      this._trackTransomBeam = new System.Windows.Forms.TrackBar();
      this._trackTransomRake = new System.Windows.Forms.TrackBar();
      this.label7 = new System.Windows.Forms.Label();
      this._trackSheerHeight = new System.Windows.Forms.TrackBar();
      this._trackSheerHeightPos = new System.Windows.Forms.TrackBar();
      this._trackDeadrise = new System.Windows.Forms.TrackBar();
      this._txtBt = new System.Windows.Forms.TextBox();
      this._trackBilgeTurn = new System.Windows.Forms.TrackBar();
      this._trackForefoot = new System.Windows.Forms.TrackBar();
      this._trackDraftPos = new System.Windows.Forms.TrackBar();
      this._trackDeckBeamPos = new System.Windows.Forms.TrackBar();
      this._trackStemRake = new System.Windows.Forms.TrackBar();
      this.label16 = new System.Windows.Forms.Label();
      this.label15 = new System.Windows.Forms.Label();
      this._txtStemRake = new System.Windows.Forms.TextBox();
      this._txtTransomRake = new System.Windows.Forms.TextBox();
      this.label14 = new System.Windows.Forms.Label();
      this._txtForefootShape = new System.Windows.Forms.TextBox();
      this._txtBilgeTurn = new System.Windows.Forms.TextBox();
      this.label13 = new System.Windows.Forms.Label();
      this.label12 = new System.Windows.Forms.Label();
      this.label11 = new System.Windows.Forms.Label();
      this.label10 = new System.Windows.Forms.Label();
      this.label9 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this._txtDeadrise = new System.Windows.Forms.TextBox();
      this._txtDraftPos = new System.Windows.Forms.TextBox();
      this._txtDkBeamPos = new System.Windows.Forms.TextBox();
      this._txtSheerHghtPos = new System.Windows.Forms.TextBox();
      this._txtSheerHght = new System.Windows.Forms.TextBox();
      this._chkPreviewHull = new System.Windows.Forms.CheckBox();
      this._chkPreviewSections = new System.Windows.Forms.CheckBox();
      this._chkPreviewHydros = new System.Windows.Forms.CheckBox();
      this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this._btnSave = new System.Windows.Forms.Button();
      this._btnLibrary = new System.Windows.Forms.Button();
      this.label19 = new System.Windows.Forms.Label();
      this._txtDescription = new System.Windows.Forms.TextBox();
      this._lnkParameterDefinitions = new System.Windows.Forms.LinkLabel();
      this._btnSections = new System.Windows.Forms.Button();
      this._chkCustomSections = new System.Windows.Forms.CheckBox();
      this._chkPreviewNet = new System.Windows.Forms.CheckBox();
      this.tabControl1.SuspendLayout();
      this.tabDimensions.SuspendLayout();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._trackHghtTransom)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDraft)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDkHghtTransom)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDkHghtStem)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackBOD)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackLOD)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._sb_Cols)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._sb_Rows)).BeginInit();
      this.tabShape.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._trackFlare)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackTransomBeam)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackTransomRake)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeight)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeightPos)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDeadrise)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackBilgeTurn)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackForefoot)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDraftPos)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDeckBeamPos)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackStemRake)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabDimensions);
      this.tabControl1.Controls.Add(this.tabShape);
      this.tabControl1.Location = new System.Drawing.Point(11, 54);
      this.tabControl1.Margin = new System.Windows.Forms.Padding(2);
      this.tabControl1.Multiline = true;
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(430, 300);
      this.tabControl1.TabIndex = 1;
      // 
      // tabDimensions
      // 
      this.tabDimensions.Controls.Add(this._stcUnits7);
      this.tabDimensions.Controls.Add(this.label30);
      this.tabDimensions.Controls.Add(this._txtRefHght);
      this.tabDimensions.Controls.Add(this.groupBox1);
      this.tabDimensions.Controls.Add(this._sb_Cols);
      this.tabDimensions.Controls.Add(this._sb_Rows);
      this.tabDimensions.Controls.Add(this.label18);
      this.tabDimensions.Controls.Add(this.label17);
      this.tabDimensions.Location = new System.Drawing.Point(4, 22);
      this.tabDimensions.Margin = new System.Windows.Forms.Padding(2);
      this.tabDimensions.Name = "tabDimensions";
      this.tabDimensions.Padding = new System.Windows.Forms.Padding(2);
      this.tabDimensions.Size = new System.Drawing.Size(422, 274);
      this.tabDimensions.TabIndex = 0;
      this.tabDimensions.Text = "Dimensions";
      this.tabDimensions.UseVisualStyleBackColor = true;
      // 
      // _stcUnits7
      // 
      this._stcUnits7.AutoSize = true;
      this._stcUnits7.Location = new System.Drawing.Point(233, 179);
      this._stcUnits7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this._stcUnits7.Name = "_stcUnits7";
      this._stcUnits7.Size = new System.Drawing.Size(29, 13);
      this._stcUnits7.TabIndex = 7;
      this._stcUnits7.Text = "units";
      // 
      // label30
      // 
      this.label30.AutoSize = true;
      this.label30.Location = new System.Drawing.Point(14, 179);
      this.label30.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label30.Name = "label30";
      this.label30.Size = new System.Drawing.Size(91, 13);
      this.label30.TabIndex = 4;
      this.label30.Text = "Reference Height";
      // 
      // _txtRefHght
      // 
      this._txtRefHght.Location = new System.Drawing.Point(150, 176);
      this._txtRefHght.Margin = new System.Windows.Forms.Padding(2);
      this._txtRefHght.Name = "_txtRefHght";
      this._txtRefHght.Size = new System.Drawing.Size(76, 20);
      this._txtRefHght.TabIndex = 1;
      this._txtRefHght.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this._trackHghtTransom);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Controls.Add(this._trackDraft);
      this.groupBox1.Controls.Add(this.label2);
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this._trackDkHghtTransom);
      this.groupBox1.Controls.Add(this._txtHghtTransom);
      this.groupBox1.Controls.Add(this.label5);
      this.groupBox1.Controls.Add(this._trackDkHghtStem);
      this.groupBox1.Controls.Add(this._txtDkHghtTransom);
      this.groupBox1.Controls.Add(this.label6);
      this.groupBox1.Controls.Add(this._trackBOD);
      this.groupBox1.Controls.Add(this._txtDkHghtStem);
      this.groupBox1.Controls.Add(this._txtDraft);
      this.groupBox1.Controls.Add(this._trackLOD);
      this.groupBox1.Controls.Add(this._txtBOD);
      this.groupBox1.Controls.Add(this._txtLOD);
      this.groupBox1.Controls.Add(this._stcUnits1);
      this.groupBox1.Controls.Add(this._stcUnits2);
      this.groupBox1.Controls.Add(this._stcUnits6);
      this.groupBox1.Controls.Add(this._stcUnits3);
      this.groupBox1.Controls.Add(this._stcUnits4);
      this.groupBox1.Controls.Add(this._stcUnits5);
      this.groupBox1.Location = new System.Drawing.Point(5, 5);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(412, 164);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      // 
      // _trackHghtTransom
      // 
      this._trackHghtTransom.AutoSize = false;
      this._trackHghtTransom.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackHghtTransom.Cursor = System.Windows.Forms.Cursors.Default;
      this._trackHghtTransom.Location = new System.Drawing.Point(279, 111);
      this._trackHghtTransom.Margin = new System.Windows.Forms.Padding(2);
      this._trackHghtTransom.Name = "_trackHghtTransom";
      this._trackHghtTransom.Size = new System.Drawing.Size(125, 18);
      this._trackHghtTransom.TabIndex = 10;
      this._trackHghtTransom.TickStyle = System.Windows.Forms.TickStyle.None;
      this._trackHghtTransom.Value = 5;
      this._trackHghtTransom.Scroll += new System.EventHandler(this._trackLOD_Scroll);
      this._trackHghtTransom.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(9, 19);
      this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(84, 13);
      this.label1.TabIndex = 12;
      this.label1.Text = "Length on Deck";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(9, 65);
      this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(102, 13);
      this.label3.TabIndex = 14;
      this.label3.Text = "Deck Height @Bow";
      // 
      // _trackDraft
      // 
      this._trackDraft.AutoSize = false;
      this._trackDraft.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackDraft.Cursor = System.Windows.Forms.Cursors.Default;
      this._trackDraft.Location = new System.Drawing.Point(279, 134);
      this._trackDraft.Margin = new System.Windows.Forms.Padding(2);
      this._trackDraft.Name = "_trackDraft";
      this._trackDraft.Size = new System.Drawing.Size(125, 18);
      this._trackDraft.TabIndex = 11;
      this._trackDraft.TickStyle = System.Windows.Forms.TickStyle.None;
      this._trackDraft.Value = 5;
      this._trackDraft.Scroll += new System.EventHandler(this._trackLOD_Scroll);
      this._trackDraft.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(9, 42);
      this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(78, 13);
      this.label2.TabIndex = 13;
      this.label2.Text = "Beam on Deck";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(9, 89);
      this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(122, 13);
      this.label4.TabIndex = 15;
      this.label4.Text = "Deck Height @Transom";
      // 
      // _trackDkHghtTransom
      // 
      this._trackDkHghtTransom.AutoSize = false;
      this._trackDkHghtTransom.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackDkHghtTransom.Cursor = System.Windows.Forms.Cursors.Default;
      this._trackDkHghtTransom.Location = new System.Drawing.Point(279, 88);
      this._trackDkHghtTransom.Margin = new System.Windows.Forms.Padding(2);
      this._trackDkHghtTransom.Name = "_trackDkHghtTransom";
      this._trackDkHghtTransom.Size = new System.Drawing.Size(125, 18);
      this._trackDkHghtTransom.TabIndex = 9;
      this._trackDkHghtTransom.TickStyle = System.Windows.Forms.TickStyle.None;
      this._trackDkHghtTransom.Value = 5;
      this._trackDkHghtTransom.Scroll += new System.EventHandler(this._trackLOD_Scroll);
      this._trackDkHghtTransom.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
      // 
      // _txtHghtTransom
      // 
      this._txtHghtTransom.Location = new System.Drawing.Point(145, 110);
      this._txtHghtTransom.Margin = new System.Windows.Forms.Padding(2);
      this._txtHghtTransom.Name = "_txtHghtTransom";
      this._txtHghtTransom.Size = new System.Drawing.Size(76, 20);
      this._txtHghtTransom.TabIndex = 4;
      this._txtHghtTransom.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(9, 112);
      this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(82, 13);
      this.label5.TabIndex = 16;
      this.label5.Text = "Transom Height";
      // 
      // _trackDkHghtStem
      // 
      this._trackDkHghtStem.AutoSize = false;
      this._trackDkHghtStem.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackDkHghtStem.Cursor = System.Windows.Forms.Cursors.Default;
      this._trackDkHghtStem.Location = new System.Drawing.Point(279, 65);
      this._trackDkHghtStem.Margin = new System.Windows.Forms.Padding(2);
      this._trackDkHghtStem.Name = "_trackDkHghtStem";
      this._trackDkHghtStem.Size = new System.Drawing.Size(125, 18);
      this._trackDkHghtStem.TabIndex = 8;
      this._trackDkHghtStem.TickStyle = System.Windows.Forms.TickStyle.None;
      this._trackDkHghtStem.Value = 5;
      this._trackDkHghtStem.Scroll += new System.EventHandler(this._trackLOD_Scroll);
      this._trackDkHghtStem.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
      // 
      // _txtDkHghtTransom
      // 
      this._txtDkHghtTransom.Location = new System.Drawing.Point(145, 86);
      this._txtDkHghtTransom.Margin = new System.Windows.Forms.Padding(2);
      this._txtDkHghtTransom.Name = "_txtDkHghtTransom";
      this._txtDkHghtTransom.Size = new System.Drawing.Size(76, 20);
      this._txtDkHghtTransom.TabIndex = 3;
      this._txtDkHghtTransom.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(9, 136);
      this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(91, 13);
      this.label6.TabIndex = 17;
      this.label6.Text = "Canoe Body Draft";
      // 
      // _trackBOD
      // 
      this._trackBOD.AutoSize = false;
      this._trackBOD.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackBOD.Cursor = System.Windows.Forms.Cursors.Default;
      this._trackBOD.Location = new System.Drawing.Point(279, 42);
      this._trackBOD.Margin = new System.Windows.Forms.Padding(2);
      this._trackBOD.Name = "_trackBOD";
      this._trackBOD.Size = new System.Drawing.Size(125, 18);
      this._trackBOD.TabIndex = 7;
      this._trackBOD.TickStyle = System.Windows.Forms.TickStyle.None;
      this._trackBOD.Value = 5;
      this._trackBOD.Scroll += new System.EventHandler(this._trackLOD_Scroll);
      this._trackBOD.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
      // 
      // _txtDkHghtStem
      // 
      this._txtDkHghtStem.Location = new System.Drawing.Point(145, 63);
      this._txtDkHghtStem.Margin = new System.Windows.Forms.Padding(2);
      this._txtDkHghtStem.Name = "_txtDkHghtStem";
      this._txtDkHghtStem.Size = new System.Drawing.Size(76, 20);
      this._txtDkHghtStem.TabIndex = 2;
      this._txtDkHghtStem.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _txtDraft
      // 
      this._txtDraft.Location = new System.Drawing.Point(145, 133);
      this._txtDraft.Margin = new System.Windows.Forms.Padding(2);
      this._txtDraft.Name = "_txtDraft";
      this._txtDraft.Size = new System.Drawing.Size(76, 20);
      this._txtDraft.TabIndex = 5;
      this._txtDraft.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _trackLOD
      // 
      this._trackLOD.AutoSize = false;
      this._trackLOD.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackLOD.Cursor = System.Windows.Forms.Cursors.Default;
      this._trackLOD.Location = new System.Drawing.Point(279, 19);
      this._trackLOD.Margin = new System.Windows.Forms.Padding(2);
      this._trackLOD.Name = "_trackLOD";
      this._trackLOD.Size = new System.Drawing.Size(125, 18);
      this._trackLOD.TabIndex = 6;
      this._trackLOD.TickStyle = System.Windows.Forms.TickStyle.None;
      this._trackLOD.Value = 5;
      this._trackLOD.Scroll += new System.EventHandler(this._trackLOD_Scroll);
      this._trackLOD.MouseUp += new System.Windows.Forms.MouseEventHandler(this._trackLOD_MouseUp);
      // 
      // _txtBOD
      // 
      this._txtBOD.Location = new System.Drawing.Point(145, 40);
      this._txtBOD.Margin = new System.Windows.Forms.Padding(2);
      this._txtBOD.Name = "_txtBOD";
      this._txtBOD.Size = new System.Drawing.Size(76, 20);
      this._txtBOD.TabIndex = 1;
      this._txtBOD.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _txtLOD
      // 
      this._txtLOD.Location = new System.Drawing.Point(145, 16);
      this._txtLOD.Margin = new System.Windows.Forms.Padding(2);
      this._txtLOD.Name = "_txtLOD";
      this._txtLOD.Size = new System.Drawing.Size(76, 20);
      this._txtLOD.TabIndex = 0;
      this._txtLOD.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _stcUnits1
      // 
      this._stcUnits1.AutoSize = true;
      this._stcUnits1.Location = new System.Drawing.Point(228, 19);
      this._stcUnits1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this._stcUnits1.Name = "_stcUnits1";
      this._stcUnits1.Size = new System.Drawing.Size(29, 13);
      this._stcUnits1.TabIndex = 18;
      this._stcUnits1.Text = "units";
      // 
      // _stcUnits2
      // 
      this._stcUnits2.AutoSize = true;
      this._stcUnits2.Location = new System.Drawing.Point(228, 42);
      this._stcUnits2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this._stcUnits2.Name = "_stcUnits2";
      this._stcUnits2.Size = new System.Drawing.Size(29, 13);
      this._stcUnits2.TabIndex = 19;
      this._stcUnits2.Text = "units";
      // 
      // _stcUnits6
      // 
      this._stcUnits6.AutoSize = true;
      this._stcUnits6.Location = new System.Drawing.Point(228, 136);
      this._stcUnits6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this._stcUnits6.Name = "_stcUnits6";
      this._stcUnits6.Size = new System.Drawing.Size(29, 13);
      this._stcUnits6.TabIndex = 23;
      this._stcUnits6.Text = "units";
      // 
      // _stcUnits3
      // 
      this._stcUnits3.AutoSize = true;
      this._stcUnits3.Location = new System.Drawing.Point(228, 65);
      this._stcUnits3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this._stcUnits3.Name = "_stcUnits3";
      this._stcUnits3.Size = new System.Drawing.Size(29, 13);
      this._stcUnits3.TabIndex = 20;
      this._stcUnits3.Text = "units";
      // 
      // _stcUnits4
      // 
      this._stcUnits4.AutoSize = true;
      this._stcUnits4.Location = new System.Drawing.Point(228, 89);
      this._stcUnits4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this._stcUnits4.Name = "_stcUnits4";
      this._stcUnits4.Size = new System.Drawing.Size(29, 13);
      this._stcUnits4.TabIndex = 21;
      this._stcUnits4.Text = "units";
      // 
      // _stcUnits5
      // 
      this._stcUnits5.AutoSize = true;
      this._stcUnits5.Location = new System.Drawing.Point(228, 112);
      this._stcUnits5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this._stcUnits5.Name = "_stcUnits5";
      this._stcUnits5.Size = new System.Drawing.Size(29, 13);
      this._stcUnits5.TabIndex = 22;
      this._stcUnits5.Text = "units";
      // 
      // _sb_Cols
      // 
      this._sb_Cols.Location = new System.Drawing.Point(166, 224);
      this._sb_Cols.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
      this._sb_Cols.Name = "_sb_Cols";
      this._sb_Cols.ReadOnly = true;
      this._sb_Cols.Size = new System.Drawing.Size(46, 20);
      this._sb_Cols.TabIndex = 3;
      this._sb_Cols.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
      this._sb_Cols.ValueChanged += new System.EventHandler(this._txtSheerHght_Leave);
      this._sb_Cols.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _sb_Rows
      // 
      this._sb_Rows.Location = new System.Drawing.Point(166, 200);
      this._sb_Rows.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
      this._sb_Rows.Name = "_sb_Rows";
      this._sb_Rows.ReadOnly = true;
      this._sb_Rows.Size = new System.Drawing.Size(46, 20);
      this._sb_Rows.TabIndex = 2;
      this._sb_Rows.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
      this._sb_Rows.ValueChanged += new System.EventHandler(this._txtSheerHght_Leave);
      this._sb_Rows.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // label18
      // 
      this.label18.AutoSize = true;
      this.label18.Location = new System.Drawing.Point(14, 226);
      this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label18.Name = "label18";
      this.label18.Size = new System.Drawing.Size(119, 13);
      this.label18.TabIndex = 6;
      this.label18.Text = "Number of Net Columns";
      // 
      // label17
      // 
      this.label17.AutoSize = true;
      this.label17.Location = new System.Drawing.Point(14, 202);
      this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label17.Name = "label17";
      this.label17.Size = new System.Drawing.Size(106, 13);
      this.label17.TabIndex = 5;
      this.label17.Text = "Number of Net Rows";
      // 
      // tabShape
      // 
      this.tabShape.Controls.Add(this._trackFlare);
      this.tabShape.Controls.Add(this.label20);
      this.tabShape.Controls.Add(this._txtFlare);
      this.tabShape.Controls.Add(this._trackTransomBeam);
      this.tabShape.Controls.Add(this._trackTransomRake);
      this.tabShape.Controls.Add(this.label7);
      this.tabShape.Controls.Add(this._trackSheerHeight);
      this.tabShape.Controls.Add(this._trackSheerHeightPos);
      this.tabShape.Controls.Add(this._trackDeadrise);
      this.tabShape.Controls.Add(this._txtBt);
      this.tabShape.Controls.Add(this._trackBilgeTurn);
      this.tabShape.Controls.Add(this._trackForefoot);
      this.tabShape.Controls.Add(this._trackDraftPos);
      this.tabShape.Controls.Add(this._trackDeckBeamPos);
      this.tabShape.Controls.Add(this._trackStemRake);
      this.tabShape.Controls.Add(this.label16);
      this.tabShape.Controls.Add(this.label15);
      this.tabShape.Controls.Add(this._txtStemRake);
      this.tabShape.Controls.Add(this._txtTransomRake);
      this.tabShape.Controls.Add(this.label14);
      this.tabShape.Controls.Add(this._txtForefootShape);
      this.tabShape.Controls.Add(this._txtBilgeTurn);
      this.tabShape.Controls.Add(this.label13);
      this.tabShape.Controls.Add(this.label12);
      this.tabShape.Controls.Add(this.label11);
      this.tabShape.Controls.Add(this.label10);
      this.tabShape.Controls.Add(this.label9);
      this.tabShape.Controls.Add(this.label8);
      this.tabShape.Controls.Add(this._txtDeadrise);
      this.tabShape.Controls.Add(this._txtDraftPos);
      this.tabShape.Controls.Add(this._txtDkBeamPos);
      this.tabShape.Controls.Add(this._txtSheerHghtPos);
      this.tabShape.Controls.Add(this._txtSheerHght);
      this.tabShape.Location = new System.Drawing.Point(4, 22);
      this.tabShape.Margin = new System.Windows.Forms.Padding(2);
      this.tabShape.Name = "tabShape";
      this.tabShape.Padding = new System.Windows.Forms.Padding(2);
      this.tabShape.Size = new System.Drawing.Size(422, 274);
      this.tabShape.TabIndex = 1;
      this.tabShape.Text = "Shape";
      this.tabShape.UseVisualStyleBackColor = true;
      // 
      // _trackFlare
      // 
      this._trackFlare.AutoSize = false;
      this._trackFlare.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackFlare.Location = new System.Drawing.Point(249, 199);
      this._trackFlare.Margin = new System.Windows.Forms.Padding(2);
      this._trackFlare.Minimum = -10;
      this._trackFlare.Name = "_trackFlare";
      this._trackFlare.Size = new System.Drawing.Size(172, 17);
      this._trackFlare.TabIndex = 17;
      this._trackFlare.TickFrequency = 2;
      this._trackFlare.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // label20
      // 
      this.label20.AutoSize = true;
      this.label20.Location = new System.Drawing.Point(19, 202);
      this.label20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label20.Name = "label20";
      this.label20.Size = new System.Drawing.Size(96, 13);
      this.label20.TabIndex = 30;
      this.label20.Text = "Flare/Tumblehome";
      // 
      // _txtFlare
      // 
      this._txtFlare.Location = new System.Drawing.Point(170, 200);
      this._txtFlare.Margin = new System.Windows.Forms.Padding(2);
      this._txtFlare.Name = "_txtFlare";
      this._txtFlare.Size = new System.Drawing.Size(76, 20);
      this._txtFlare.TabIndex = 16;
      this._txtFlare.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _trackTransomBeam
      // 
      this._trackTransomBeam.AutoSize = false;
      this._trackTransomBeam.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackTransomBeam.Location = new System.Drawing.Point(249, 105);
      this._trackTransomBeam.Margin = new System.Windows.Forms.Padding(2);
      this._trackTransomBeam.Name = "_trackTransomBeam";
      this._trackTransomBeam.Size = new System.Drawing.Size(172, 17);
      this._trackTransomBeam.TabIndex = 9;
      this._trackTransomBeam.Value = 9;
      this._trackTransomBeam.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // _trackTransomRake
      // 
      this._trackTransomRake.AutoSize = false;
      this._trackTransomRake.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackTransomRake.Location = new System.Drawing.Point(249, 36);
      this._trackTransomRake.Margin = new System.Windows.Forms.Padding(2);
      this._trackTransomRake.Maximum = 45;
      this._trackTransomRake.Minimum = -45;
      this._trackTransomRake.Name = "_trackTransomRake";
      this._trackTransomRake.Size = new System.Drawing.Size(172, 17);
      this._trackTransomRake.TabIndex = 3;
      this._trackTransomRake.TickFrequency = 5;
      this._trackTransomRake.Value = 10;
      this._trackTransomRake.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(19, 107);
      this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(89, 13);
      this.label7.TabIndex = 26;
      this.label7.Text = "Beam @Transom";
      // 
      // _trackSheerHeight
      // 
      this._trackSheerHeight.AutoSize = false;
      this._trackSheerHeight.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackSheerHeight.Location = new System.Drawing.Point(249, 58);
      this._trackSheerHeight.Margin = new System.Windows.Forms.Padding(2);
      this._trackSheerHeight.Maximum = 12;
      this._trackSheerHeight.Name = "_trackSheerHeight";
      this._trackSheerHeight.Size = new System.Drawing.Size(172, 17);
      this._trackSheerHeight.TabIndex = 5;
      this._trackSheerHeight.Value = 9;
      this._trackSheerHeight.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // _trackSheerHeightPos
      // 
      this._trackSheerHeightPos.AutoSize = false;
      this._trackSheerHeightPos.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackSheerHeightPos.Location = new System.Drawing.Point(249, 80);
      this._trackSheerHeightPos.Margin = new System.Windows.Forms.Padding(2);
      this._trackSheerHeightPos.Maximum = 90;
      this._trackSheerHeightPos.Minimum = 20;
      this._trackSheerHeightPos.Name = "_trackSheerHeightPos";
      this._trackSheerHeightPos.Size = new System.Drawing.Size(172, 17);
      this._trackSheerHeightPos.TabIndex = 7;
      this._trackSheerHeightPos.TickFrequency = 5;
      this._trackSheerHeightPos.Value = 50;
      this._trackSheerHeightPos.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // _trackDeadrise
      // 
      this._trackDeadrise.AutoSize = false;
      this._trackDeadrise.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackDeadrise.Location = new System.Drawing.Point(249, 175);
      this._trackDeadrise.Margin = new System.Windows.Forms.Padding(2);
      this._trackDeadrise.Name = "_trackDeadrise";
      this._trackDeadrise.Size = new System.Drawing.Size(172, 17);
      this._trackDeadrise.TabIndex = 15;
      this._trackDeadrise.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // _txtBt
      // 
      this._txtBt.Location = new System.Drawing.Point(170, 105);
      this._txtBt.Margin = new System.Windows.Forms.Padding(2);
      this._txtBt.Name = "_txtBt";
      this._txtBt.Size = new System.Drawing.Size(76, 20);
      this._txtBt.TabIndex = 8;
      this._txtBt.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _trackBilgeTurn
      // 
      this._trackBilgeTurn.AutoSize = false;
      this._trackBilgeTurn.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackBilgeTurn.Location = new System.Drawing.Point(249, 223);
      this._trackBilgeTurn.Margin = new System.Windows.Forms.Padding(2);
      this._trackBilgeTurn.Name = "_trackBilgeTurn";
      this._trackBilgeTurn.Size = new System.Drawing.Size(172, 17);
      this._trackBilgeTurn.TabIndex = 19;
      this._trackBilgeTurn.Value = 5;
      this._trackBilgeTurn.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // _trackForefoot
      // 
      this._trackForefoot.AutoSize = false;
      this._trackForefoot.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackForefoot.Location = new System.Drawing.Point(249, 247);
      this._trackForefoot.Margin = new System.Windows.Forms.Padding(2);
      this._trackForefoot.Name = "_trackForefoot";
      this._trackForefoot.Size = new System.Drawing.Size(172, 17);
      this._trackForefoot.TabIndex = 21;
      this._trackForefoot.Value = 5;
      this._trackForefoot.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // _trackDraftPos
      // 
      this._trackDraftPos.AutoSize = false;
      this._trackDraftPos.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackDraftPos.Location = new System.Drawing.Point(249, 151);
      this._trackDraftPos.Margin = new System.Windows.Forms.Padding(2);
      this._trackDraftPos.Maximum = 60;
      this._trackDraftPos.Minimum = 30;
      this._trackDraftPos.Name = "_trackDraftPos";
      this._trackDraftPos.Size = new System.Drawing.Size(172, 17);
      this._trackDraftPos.TabIndex = 13;
      this._trackDraftPos.TickFrequency = 5;
      this._trackDraftPos.Value = 50;
      this._trackDraftPos.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // _trackDeckBeamPos
      // 
      this._trackDeckBeamPos.AutoSize = false;
      this._trackDeckBeamPos.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackDeckBeamPos.Location = new System.Drawing.Point(249, 128);
      this._trackDeckBeamPos.Margin = new System.Windows.Forms.Padding(2);
      this._trackDeckBeamPos.Name = "_trackDeckBeamPos";
      this._trackDeckBeamPos.Size = new System.Drawing.Size(172, 17);
      this._trackDeckBeamPos.TabIndex = 11;
      this._trackDeckBeamPos.Value = 5;
      this._trackDeckBeamPos.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // _trackStemRake
      // 
      this._trackStemRake.AutoSize = false;
      this._trackStemRake.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._trackStemRake.Location = new System.Drawing.Point(249, 12);
      this._trackStemRake.Margin = new System.Windows.Forms.Padding(2);
      this._trackStemRake.Maximum = 50;
      this._trackStemRake.Name = "_trackStemRake";
      this._trackStemRake.Size = new System.Drawing.Size(172, 17);
      this._trackStemRake.TabIndex = 1;
      this._trackStemRake.TickFrequency = 5;
      this._trackStemRake.Value = 20;
      this._trackStemRake.ValueChanged += new System.EventHandler(this._trackStemRake_ValueChanged);
      // 
      // label16
      // 
      this.label16.AutoSize = true;
      this.label16.Location = new System.Drawing.Point(19, 38);
      this.label16.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label16.Name = "label16";
      this.label16.Size = new System.Drawing.Size(134, 13);
      this.label16.TabIndex = 23;
      this.label16.Text = "Transom Rake Angle (deg)";
      // 
      // label15
      // 
      this.label15.AutoSize = true;
      this.label15.Location = new System.Drawing.Point(19, 15);
      this.label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label15.Name = "label15";
      this.label15.Size = new System.Drawing.Size(114, 13);
      this.label15.TabIndex = 22;
      this.label15.Text = "Bow Rake Angle (deg)";
      // 
      // _txtStemRake
      // 
      this._txtStemRake.Location = new System.Drawing.Point(170, 13);
      this._txtStemRake.Margin = new System.Windows.Forms.Padding(2);
      this._txtStemRake.Name = "_txtStemRake";
      this._txtStemRake.Size = new System.Drawing.Size(76, 20);
      this._txtStemRake.TabIndex = 0;
      this._txtStemRake.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _txtTransomRake
      // 
      this._txtTransomRake.Location = new System.Drawing.Point(170, 36);
      this._txtTransomRake.Margin = new System.Windows.Forms.Padding(2);
      this._txtTransomRake.Name = "_txtTransomRake";
      this._txtTransomRake.Size = new System.Drawing.Size(76, 20);
      this._txtTransomRake.TabIndex = 2;
      this._txtTransomRake.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // label14
      // 
      this.label14.AutoSize = true;
      this.label14.Location = new System.Drawing.Point(19, 250);
      this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label14.Name = "label14";
      this.label14.Size = new System.Drawing.Size(80, 13);
      this.label14.TabIndex = 32;
      this.label14.Text = "Forefoot Shape";
      // 
      // _txtForefootShape
      // 
      this._txtForefootShape.Location = new System.Drawing.Point(170, 248);
      this._txtForefootShape.Margin = new System.Windows.Forms.Padding(2);
      this._txtForefootShape.Name = "_txtForefootShape";
      this._txtForefootShape.Size = new System.Drawing.Size(76, 20);
      this._txtForefootShape.TabIndex = 20;
      this._txtForefootShape.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _txtBilgeTurn
      // 
      this._txtBilgeTurn.Location = new System.Drawing.Point(170, 224);
      this._txtBilgeTurn.Margin = new System.Windows.Forms.Padding(2);
      this._txtBilgeTurn.Name = "_txtBilgeTurn";
      this._txtBilgeTurn.Size = new System.Drawing.Size(76, 20);
      this._txtBilgeTurn.TabIndex = 18;
      this._txtBilgeTurn.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // label13
      // 
      this.label13.AutoSize = true;
      this.label13.Location = new System.Drawing.Point(19, 227);
      this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label13.Name = "label13";
      this.label13.Size = new System.Drawing.Size(79, 13);
      this.label13.TabIndex = 31;
      this.label13.Text = "Bilge Tightness";
      // 
      // label12
      // 
      this.label12.AutoSize = true;
      this.label12.Location = new System.Drawing.Point(19, 178);
      this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label12.Name = "label12";
      this.label12.Size = new System.Drawing.Size(49, 13);
      this.label12.TabIndex = 29;
      this.label12.Text = "Deadrise";
      // 
      // label11
      // 
      this.label11.AutoSize = true;
      this.label11.Location = new System.Drawing.Point(19, 154);
      this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label11.Name = "label11";
      this.label11.Size = new System.Drawing.Size(131, 13);
      this.label11.TabIndex = 28;
      this.label11.Text = "Canoe Body Draft Position";
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(19, 131);
      this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(103, 13);
      this.label10.TabIndex = 27;
      this.label10.Text = "Deck Beam Position";
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(19, 84);
      this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(109, 13);
      this.label9.TabIndex = 25;
      this.label9.Text = "Sheer Height Position";
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(19, 61);
      this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(69, 13);
      this.label8.TabIndex = 24;
      this.label8.Text = "Sheer Height";
      // 
      // _txtDeadrise
      // 
      this._txtDeadrise.Location = new System.Drawing.Point(170, 176);
      this._txtDeadrise.Margin = new System.Windows.Forms.Padding(2);
      this._txtDeadrise.Name = "_txtDeadrise";
      this._txtDeadrise.Size = new System.Drawing.Size(76, 20);
      this._txtDeadrise.TabIndex = 14;
      this._txtDeadrise.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _txtDraftPos
      // 
      this._txtDraftPos.Location = new System.Drawing.Point(170, 152);
      this._txtDraftPos.Margin = new System.Windows.Forms.Padding(2);
      this._txtDraftPos.Name = "_txtDraftPos";
      this._txtDraftPos.Size = new System.Drawing.Size(76, 20);
      this._txtDraftPos.TabIndex = 12;
      this._txtDraftPos.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _txtDkBeamPos
      // 
      this._txtDkBeamPos.Location = new System.Drawing.Point(170, 128);
      this._txtDkBeamPos.Margin = new System.Windows.Forms.Padding(2);
      this._txtDkBeamPos.Name = "_txtDkBeamPos";
      this._txtDkBeamPos.Size = new System.Drawing.Size(76, 20);
      this._txtDkBeamPos.TabIndex = 10;
      this._txtDkBeamPos.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _txtSheerHghtPos
      // 
      this._txtSheerHghtPos.Location = new System.Drawing.Point(170, 81);
      this._txtSheerHghtPos.Margin = new System.Windows.Forms.Padding(2);
      this._txtSheerHghtPos.Name = "_txtSheerHghtPos";
      this._txtSheerHghtPos.Size = new System.Drawing.Size(76, 20);
      this._txtSheerHghtPos.TabIndex = 6;
      this._txtSheerHghtPos.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _txtSheerHght
      // 
      this._txtSheerHght.Location = new System.Drawing.Point(170, 58);
      this._txtSheerHght.Margin = new System.Windows.Forms.Padding(2);
      this._txtSheerHght.Name = "_txtSheerHght";
      this._txtSheerHght.Size = new System.Drawing.Size(76, 20);
      this._txtSheerHght.TabIndex = 4;
      this._txtSheerHght.Leave += new System.EventHandler(this._txtSheerHght_Leave);
      // 
      // _chkPreviewHull
      // 
      this._chkPreviewHull.AutoSize = true;
      this._chkPreviewHull.Location = new System.Drawing.Point(11, 358);
      this._chkPreviewHull.Margin = new System.Windows.Forms.Padding(2);
      this._chkPreviewHull.Name = "_chkPreviewHull";
      this._chkPreviewHull.Size = new System.Drawing.Size(85, 17);
      this._chkPreviewHull.TabIndex = 2;
      this._chkPreviewHull.Text = "Preview Hull";
      this._chkPreviewHull.UseVisualStyleBackColor = true;
      this._chkPreviewHull.CheckedChanged += new System.EventHandler(this._chkPreviewHull_CheckedChanged);
      // 
      // _chkPreviewSections
      // 
      this._chkPreviewSections.AutoSize = true;
      this._chkPreviewSections.Location = new System.Drawing.Point(11, 376);
      this._chkPreviewSections.Margin = new System.Windows.Forms.Padding(2);
      this._chkPreviewSections.Name = "_chkPreviewSections";
      this._chkPreviewSections.Size = new System.Drawing.Size(108, 17);
      this._chkPreviewSections.TabIndex = 3;
      this._chkPreviewSections.Text = "Preview Sections";
      this._chkPreviewSections.UseVisualStyleBackColor = true;
      this._chkPreviewSections.CheckedChanged += new System.EventHandler(this._chkPreviewSections_CheckedChanged);
      // 
      // _chkPreviewHydros
      // 
      this._chkPreviewHydros.AutoSize = true;
      this._chkPreviewHydros.Location = new System.Drawing.Point(11, 430);
      this._chkPreviewHydros.Margin = new System.Windows.Forms.Padding(2);
      this._chkPreviewHydros.Name = "_chkPreviewHydros";
      this._chkPreviewHydros.Size = new System.Drawing.Size(125, 17);
      this._chkPreviewHydros.TabIndex = 7;
      this._chkPreviewHydros.Text = "Preview Hydrostatics";
      this._chkPreviewHydros.UseVisualStyleBackColor = true;
      this._chkPreviewHydros.CheckedChanged += new System.EventHandler(this._chkPreviewHydros_CheckedChanged);
      // 
      // errorProvider
      // 
      this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
      this.errorProvider.ContainerControl = this;
      // 
      // _btnSave
      // 
      this._btnSave.Location = new System.Drawing.Point(309, 426);
      this._btnSave.Name = "_btnSave";
      this._btnSave.Size = new System.Drawing.Size(132, 23);
      this._btnSave.TabIndex = 8;
      this._btnSave.Text = "Save Settings";
      this._btnSave.UseVisualStyleBackColor = true;
      // 
      // _btnLibrary
      // 
      this._btnLibrary.DialogResult = System.Windows.Forms.DialogResult.Retry;
      this._btnLibrary.Location = new System.Drawing.Point(309, 456);
      this._btnLibrary.Name = "_btnLibrary";
      this._btnLibrary.Size = new System.Drawing.Size(132, 23);
      this._btnLibrary.TabIndex = 11;
      this._btnLibrary.Text = "Back To Hull Library";
      this._btnLibrary.UseVisualStyleBackColor = true;
      // 
      // label19
      // 
      this.label19.AutoSize = true;
      this.label19.Location = new System.Drawing.Point(11, 15);
      this.label19.Name = "label19";
      this.label19.Size = new System.Drawing.Size(60, 13);
      this.label19.TabIndex = 13;
      this.label19.Text = "Description";
      // 
      // _txtDescription
      // 
      this._txtDescription.Location = new System.Drawing.Point(77, 12);
      this._txtDescription.Name = "_txtDescription";
      this._txtDescription.Size = new System.Drawing.Size(359, 20);
      this._txtDescription.TabIndex = 0;
      // 
      // _lnkParameterDefinitions
      // 
      this._lnkParameterDefinitions.AutoSize = true;
      this._lnkParameterDefinitions.Location = new System.Drawing.Point(235, 358);
      this._lnkParameterDefinitions.Name = "_lnkParameterDefinitions";
      this._lnkParameterDefinitions.Size = new System.Drawing.Size(207, 13);
      this._lnkParameterDefinitions.TabIndex = 12;
      this._lnkParameterDefinitions.TabStop = true;
      this._lnkParameterDefinitions.Text = "Click here for input parameter definitions ...";
      this._lnkParameterDefinitions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lnkParameterDefinitions_LinkClicked);
      // 
      // _btnSections
      // 
      this._btnSections.AutoSize = true;
      this._btnSections.Location = new System.Drawing.Point(172, 390);
      this._btnSections.Margin = new System.Windows.Forms.Padding(2);
      this._btnSections.Name = "_btnSections";
      this._btnSections.Size = new System.Drawing.Size(26, 23);
      this._btnSections.TabIndex = 5;
      this._btnSections.Text = "...";
      this._btnSections.UseVisualStyleBackColor = true;
      this._btnSections.Click += new System.EventHandler(this._btnSections_Click);
      // 
      // _chkCustomSections
      // 
      this._chkCustomSections.AutoSize = true;
      this._chkCustomSections.Location = new System.Drawing.Point(32, 394);
      this._chkCustomSections.Margin = new System.Windows.Forms.Padding(2);
      this._chkCustomSections.Name = "_chkCustomSections";
      this._chkCustomSections.Size = new System.Drawing.Size(139, 17);
      this._chkCustomSections.TabIndex = 4;
      this._chkCustomSections.Text = "Define Custom Sections";
      this._chkCustomSections.UseVisualStyleBackColor = true;
      this._chkCustomSections.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
      // 
      // _chkPreviewNet
      // 
      this._chkPreviewNet.AutoSize = true;
      this._chkPreviewNet.Location = new System.Drawing.Point(11, 412);
      this._chkPreviewNet.Margin = new System.Windows.Forms.Padding(2);
      this._chkPreviewNet.Name = "_chkPreviewNet";
      this._chkPreviewNet.Size = new System.Drawing.Size(120, 17);
      this._chkPreviewNet.TabIndex = 6;
      this._chkPreviewNet.Text = "Preview Control Net";
      this._chkPreviewNet.UseVisualStyleBackColor = true;
      this._chkPreviewNet.CheckedChanged += new System.EventHandler(this._chkPreviewNet_CheckedChanged);
      // 
      // SailboatWizardForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(449, 489);
      this.Controls.Add(this._chkPreviewNet);
      this.Controls.Add(this._chkCustomSections);
      this.Controls.Add(this._btnSections);
      this.Controls.Add(this._lnkParameterDefinitions);
      this.Controls.Add(this._txtDescription);
      this.Controls.Add(this.label19);
      this.Controls.Add(this._btnLibrary);
      this.Controls.Add(this._btnSave);
      this.Controls.Add(this._chkPreviewHydros);
      this.Controls.Add(this._chkPreviewSections);
      this.Controls.Add(this._chkPreviewHull);
      this.Controls.Add(this.tabControl1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.HelpButton = true;
      this.Margin = new System.Windows.Forms.Padding(2);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SailboatWizardForm";
      this.Text = " Sailboat Assistant";
      this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SailboatWizardForm_HelpButtonClicked);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SailboatWizardForm_HelpRequested);
      this.tabControl1.ResumeLayout(false);
      this.tabDimensions.ResumeLayout(false);
      this.tabDimensions.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._trackHghtTransom)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDraft)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDkHghtTransom)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDkHghtStem)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackBOD)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackLOD)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._sb_Cols)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._sb_Rows)).EndInit();
      this.tabShape.ResumeLayout(false);
      this.tabShape.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._trackFlare)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackTransomBeam)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackTransomRake)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeight)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackSheerHeightPos)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDeadrise)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackBilgeTurn)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackForefoot)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDraftPos)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackDeckBeamPos)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._trackStemRake)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
