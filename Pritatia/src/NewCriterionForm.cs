/*
 * Shows a dialog that takes a criteria set name and a description for a new criterion, then builds
 * the criterion either blank or as a copy of one from an existing set. The constructor that takes
 * an index loads the sets from the shared CriteriaDocumentData instance. Load then fills the set
 * name box and the list of set names, which serves both the source combo and the duplicate-name
 * check. Choosing Copy enables the two combos, and picking a set refills the description combo
 * from that set. OK validates the input and keeps the dialog open on any error; on success it
 * stores Source, Description and the criterion, which the caller reads through Criterion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Pritatia {
public class NewCriterionForm : Form {
	private CriterionBase criterion;
	private string source;
	private string description;
	/// <summary>
	/// Index into criteriaSets of the set that gets the new criterion; when it is out of range, the
	/// set name is typed in and must be new.
	/// </summary>
	private int criteriaSetIndex;
	private IContainer components;
	private Label label2;
	private ComboBox _cb_Source;
	private ComboBox _cb_Description;
	private Label label3;
	private Button _btn_Ok;
	private Button _btn_Cancel;
	private Label label1;
	private TextBox _txt_Source;
	private RadioButton _rb_Empty;
	private RadioButton _rb_Copy;
	private ErrorProvider errorProvider;
	private TextBox _txt_Description;

	private Label label4;

	/// <summary>
	/// Sets offered in the source combo; empty unless the indexed constructor loaded them.
	/// </summary>
	private List<CriteriaSetBase> criteriaSets;
	/// <summary>
	/// Names of criteriaSets in the same order, so combo index i matches criteriaSets[i].
	/// </summary>
	private List<string> criteriaSetNames;
	private List<string> criterionNames;

	/// <summary>
	/// With this constructor criteriaSets stays empty, so Load leaves the set name editable and the
	/// copy lists empty.
	/// </summary>
	public NewCriterionForm () {
		criteriaSets = new List<CriteriaSetBase>();
		criteriaSetNames = new List<string>();
		criterionNames = new List<string>();
		InitializeComponent ();
	}

	public NewCriterionForm (int critsetIndex) {
		criteriaSets = new List<CriteriaSetBase>();
		criteriaSetNames = new List<string>();
		criterionNames = new List<string>();
		InitializeComponent ();
		criteriaSets = CriteriaDocumentData.Instance().GetSets();
		// The index is only compared against Count, so any value past the end, e.g. 3 with three
		// sets, means a new set rather than an error.
		criteriaSetIndex = critsetIndex;
	}

	private void NewCriterionForm_Load(object sender, EventArgs e)
	{
		// Inside the range, the name is fixed to the existing set's name; otherwise the user types
		// one.
		if(criteriaSetIndex < criteriaSets.Count)
		{
			_txt_Source.Text = criteriaSets[criteriaSetIndex].GetName();
			_txt_Source.ReadOnly = true;
		}
		// Blank Criterion is checked at start, so the copy combos begin disabled.
		_cb_Source.Enabled = false;
		_cb_Description.Enabled = false;
		// Filled even while the combos are disabled because OK uses criteriaSetNames to reject a
		// duplicate set name.
		FillCriteriaSets();
	}

	private void FillCriteriaSets()
	{
		// Both lists are cleared first so repeated calls, such as each switch to Copy, do not add
		// names twice.
		criteriaSetNames.Clear();
		_cb_Source.Items.Clear();
		for(int i = 0; i < criteriaSets.Count; i++)
			criteriaSetNames.Add(criteriaSets[i].GetName());
		_cb_Source.Items.AddRange(criteriaSetNames.ToArray());
	}

	private void _cb_Source_SelectedIndexChanged(object sender, EventArgs e)
	{
		int index = _cb_Source.SelectedIndex;
		// The combo's SelectedIndex is used directly as the index into criteriaSets, which relies
		// on FillCriteriaSets keeping the same order.
		criterionNames = criteriaSets[index].GetDescriptions();
		_cb_Description.Items.Clear();
		_cb_Description.Items.AddRange(criterionNames.ToArray());
	}

	/// <summary>
	/// Only _rb_Copy raises this handler. The two radio buttons share a container, so checking
	/// either one unchecks the other and fires it. The combos are emptied first so a selection from
	/// an earlier copy is dropped.
	/// </summary>
	private void _rb_Copy_CheckedChanged(object sender, EventArgs e)
	{
		_cb_Source.Items.Clear();
		_cb_Description.Items.Clear();
		if(_rb_Empty.Checked)
		{
			_cb_Source.Enabled = false;
			_cb_Description.Enabled = false;
		}
		if(_rb_Copy.Checked)
		{
			_cb_Source.Enabled = true;
			_cb_Description.Enabled = true;
			FillCriteriaSets();
		}
	}

	/// <summary>
	/// Because _btn_Ok carries DialogResult.OK, the dialog would close after this handler. Each
	/// failed check sets DialogResult to None so it stays open with an error mark beside the
	/// offending control.
	/// </summary>
	private void _btn_Ok_Click(object sender, EventArgs e)
	{
		// Removes marks from an earlier attempt so only the current error shows.
		errorProvider.Clear();

		// A read-only name belongs to an existing set and is not checked; a typed name must be
		// non-empty and differ from every set name.
		if (!_txt_Source.ReadOnly) {
			if (_txt_Source.Text == "") {
				errorProvider.SetError (this._txt_Source, "Please enter a unique source name");
				DialogResult = DialogResult.None;
				return;
			}

			if (criteriaSetNames.Contains (_txt_Source.Text)) {
				errorProvider.SetError (this._txt_Source, "Please enter a unique source name");
				DialogResult = DialogResult.None;
				return;
			}
		}

		if (_txt_Description.Text == "") {
			errorProvider.SetError (this._txt_Description, "Please enter a unique description ");
			DialogResult = DialogResult.None;
			return;
		}

		// Description uniqueness is checked only within the target set, and only when the index
		// points at an existing one; a new set has no descriptions to clash with.
		if (criteriaSetIndex < criteriaSets.Count && criteriaSets[criteriaSetIndex].GetDescriptions().Contains (_txt_Description.Text)) {
			errorProvider.SetError (this._txt_Description, "Please enter a unique description ");
			DialogResult = DialogResult.None;
			return;
		}

		// Stored once the text checks pass, so a later combo error still leaves these set.
		Source = _txt_Source.Text;
		Description = _txt_Description.Text;

		if (this._rb_Empty.Checked) {
			// An existing criterion is kept; a new blank one with HaType.Intact is made only when
			// none exists yet.
			if (this.criterion == null)
				this.criterion = new BlankCriterion (Stability.HaType.Intact);
		} else {

			int CritsetIdx = this._cb_Source.SelectedIndex;
			int CritIdx = this._cb_Description.SelectedIndex;

			// Both combos need a selection; otherwise the first missing one is flagged, the source
			// before the description.
			if(CritsetIdx != -1 && CritIdx != -1){
				// The chosen criterion is copied with Copy() rather than shared, so edits to the new
				// criterion leave the source set untouched.
				this.criterion = (this.criteriaSets[CritsetIdx].GetCriteria()[CritIdx].Copy());
			}else{
				if (CritsetIdx == -1) {
					errorProvider.SetError (_cb_Source, "Select a source.");
					DialogResult = DialogResult.None;
					return;
				} else {
					errorProvider.SetError (_cb_Description, "Select a description.");
					DialogResult = DialogResult.None;
					return;
				}
			}
		}
		// The new criterion takes the typed description, replacing the one carried over from a
		// copied criterion.
		criterion.Description = description;
	}

	public string Source {
		get {
			return source;
		}
		set {
			source = value;
		}
	}

	public string Description {
		get {
			return description;
		}

		set {
			description = value;
		}
	}

	/// <summary>
	/// Each read returns a fresh copy through Copy(), so callers cannot change the form's own
	/// criterion; it throws if read before OK succeeded, since the field is still null then.
	/// </summary>
	public CriterionBase Criterion {
		get {
			return criterion.Copy();
		}
	}

	/// <summary>
	/// Setting Cancel stops the form from entering its default context help mode after the
	/// title-bar button is pressed.
	/// </summary>
	void NewCriterionForm_HelpButtonClicked(object sender, CancelEventArgs e)
	{
		// The help file is looked up in a Help folder next to the plug-in's assembly.
		String prgDir = Path.GetDirectoryName(PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);
		String helpFile = String.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", prgDir);
		Help.ShowHelp(this, helpFile, HelpNavigator.TopicId, "1024");
		e.Cancel = true;
	}


	/// <summary>
	/// Raised for help requests such as F1; shows the same topic as the title-bar button.
	/// </summary>
	private void NewCriterionForm_HelpRequested(object sender, HelpEventArgs e)
	{
		String prgDir = Path.GetDirectoryName(PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);
		String helpFile = String.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", prgDir);
		Help.ShowHelp(this, helpFile, HelpNavigator.TopicId, "1024");
	}

	/// <summary>
	/// Disposing the container also releases errorProvider, which was created with it.
	/// </summary>
	protected override void Dispose (bool disposing) {
		if (disposing && (components != null)) {
			components.Dispose ();
		}
		base.Dispose (disposing);
	}

	/// <summary>
	/// Besides layout, the event hookups here connect the source combo, the Copy radio button, OK,
	/// Load and both help events to the handlers above.
	/// </summary>
	private void InitializeComponent () {
		components = new System.ComponentModel.Container();
		label2 = new System.Windows.Forms.Label();
		_cb_Source = new System.Windows.Forms.ComboBox();
		_cb_Description = new System.Windows.Forms.ComboBox();
		label3 = new System.Windows.Forms.Label();
		_btn_Ok = new System.Windows.Forms.Button();
		_btn_Cancel = new System.Windows.Forms.Button();
		label1 = new System.Windows.Forms.Label();
		_txt_Source = new System.Windows.Forms.TextBox();
		_rb_Empty = new System.Windows.Forms.RadioButton();
		_rb_Copy = new System.Windows.Forms.RadioButton();
		errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
		_txt_Description = new System.Windows.Forms.TextBox();
		label4 = new System.Windows.Forms.Label();
		((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
		// Layout is suspended while controls are configured and resumed at the end.
		this.SuspendLayout();
		//
		// label2
		//
		label2.AutoSize = true;
		label2.Location = new System.Drawing.Point(12, 134);
		label2.Name = "label2";
		label2.Size = new System.Drawing.Size(61, 13);
		label2.TabIndex = 9;
		label2.Text = "Criteria Set:";
		//
		// _cb_Source
		//
		_cb_Source.AccessibleName = "";
		_cb_Source.AllowDrop = true;
		// DropDownList blocks typing, so SelectedIndex is either a listed set or -1.
		_cb_Source.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		_cb_Source.FormattingEnabled = true;
		_cb_Source.Location = new System.Drawing.Point(30, 151);
		_cb_Source.Name = "_cb_Source";
		_cb_Source.Size = new System.Drawing.Size(332, 21);
		_cb_Source.TabIndex = 4;
		_cb_Source.SelectedIndexChanged += new System.EventHandler(this._cb_Source_SelectedIndexChanged);
		//
		// _cb_Description
		//
		_cb_Description.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		_cb_Description.FormattingEnabled = true;
		_cb_Description.Location = new System.Drawing.Point(30, 193);
		_cb_Description.Name = "_cb_Description";
		_cb_Description.Size = new System.Drawing.Size(332, 21);
		_cb_Description.TabIndex = 5;
		//
		// label3
		//
		label3.AutoSize = true;
		label3.Location = new System.Drawing.Point(12, 176);
		label3.Name = "label3";
		label3.Size = new System.Drawing.Size(48, 13);
		label3.TabIndex = 8;
		label3.Text = "Criterion:";
		//
		// _btn_Ok
		//
		_btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
		_btn_Ok.Location = new System.Drawing.Point(196, 227);
		_btn_Ok.Name = "_btn_Ok";
		_btn_Ok.Size = new System.Drawing.Size(94, 24);
		_btn_Ok.TabIndex = 7;
		_btn_Ok.Text = "OK";
		_btn_Ok.UseVisualStyleBackColor = true;
		_btn_Ok.Click += new System.EventHandler(this._btn_Ok_Click);
		//
		// _btn_Cancel
		//
		_btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		_btn_Cancel.Location = new System.Drawing.Point(86, 227);
		_btn_Cancel.Name = "_btn_Cancel";
		_btn_Cancel.Size = new System.Drawing.Size(94, 24);
		_btn_Cancel.TabIndex = 6;
		_btn_Cancel.Text = "Cancel";
		_btn_Cancel.UseVisualStyleBackColor = true;
		//
		// label1
		//
		label1.AutoSize = true;
		label1.Location = new System.Drawing.Point(12, 9);
		label1.Name = "label1";
		label1.Size = new System.Drawing.Size(92, 13);
		label1.TabIndex = 11;
		label1.Text = "Criteria Set Name:";
		//
		// _txt_Source
		//
		_txt_Source.Location = new System.Drawing.Point(28, 25);
		_txt_Source.Name = "_txt_Source";
		_txt_Source.Size = new System.Drawing.Size(335, 20);
		_txt_Source.TabIndex = 0;
		//
		// _rb_Empty
		//
		_rb_Empty.AutoSize = true;
		// Blank is the initial choice, which matches the combos being disabled in Load.
		_rb_Empty.Checked = true;
		_rb_Empty.Location = new System.Drawing.Point(53, 91);
		_rb_Empty.Name = "_rb_Empty";
		_rb_Empty.Size = new System.Drawing.Size(93, 17);
		_rb_Empty.TabIndex = 2;
		_rb_Empty.TabStop = true;
		_rb_Empty.Text = "Blank Criterion";
		_rb_Empty.UseVisualStyleBackColor = true;
		//
		// _rb_Copy
		//
		_rb_Copy.AutoSize = true;
		_rb_Copy.Location = new System.Drawing.Point(53, 114);
		_rb_Copy.Name = "_rb_Copy";
		_rb_Copy.Size = new System.Drawing.Size(78, 17);
		_rb_Copy.TabIndex = 3;
		_rb_Copy.TabStop = true;
		_rb_Copy.Text = "Copy From:";
		_rb_Copy.UseVisualStyleBackColor = true;
		_rb_Copy.CheckedChanged += new System.EventHandler(this._rb_Copy_CheckedChanged);
		//
		// errorProvider
		//
		errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
		// Error icons are placed relative to this form.
		this.errorProvider.ContainerControl = this;
		//
		// _txt_Description
		//
		_txt_Description.Location = new System.Drawing.Point(27, 65);
		_txt_Description.Name = "_txt_Description";
		_txt_Description.Size = new System.Drawing.Size(335, 20);
		_txt_Description.TabIndex = 1;
		//
		// label4
		//
		label4.AutoSize = true;
		label4.Location = new System.Drawing.Point(12, 49);
		label4.Name = "label4";
		label4.Size = new System.Drawing.Size(79, 13);
		label4.TabIndex = 10;
		label4.Text = "Criterion Name:";
		//
		// NewCriterionForm
		//
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(375, 263);
		this.Controls.Add(this._txt_Description);
		this.Controls.Add(this.label4);
		this.Controls.Add(this._rb_Copy);
		this.Controls.Add(this._rb_Empty);
		this.Controls.Add(this._txt_Source);
		this.Controls.Add(this.label1);
		this.Controls.Add(this._btn_Cancel);
		this.Controls.Add(this._btn_Ok);
		this.Controls.Add(this.label2);
		this.Controls.Add(this._cb_Source);
		this.Controls.Add(this._cb_Description);
		this.Controls.Add(this.label3);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		// The title-bar help button appears only because MaximizeBox and MinimizeBox are both
		// false.
		this.HelpButton = true;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "NewCriterionForm";
		this.ShowIcon = false;
		this.Text = "New Criterion";
		this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.NewCriterionForm_HelpButtonClicked);
		this.Load += new System.EventHandler(this.NewCriterionForm_Load);
		this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.NewCriterionForm_HelpRequested);
		((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
		// ResumeLayout(false) followed by PerformLayout applies the layout once after all controls
		// are added.
		this.ResumeLayout(false);
		this.PerformLayout();

	}
}
}
