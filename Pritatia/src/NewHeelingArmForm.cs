/*
 * Lets the user define or edit one heeling arm in a modal dialog, as one of six formula types on
 * the tabs or as a custom curve. The caller sets Ha before showing the form. The Load handler
 * fills the unit labels and then LoadHeelingArm copies that arm into the controls. The three
 * method radio buttons share one handler, which uses the state of other controls as its record of
 * the current mode. On OK, _btn_OK_Click builds a new arm from the selected tab, method and
 * distribution, or refuses to close through the error provider. The caller then reads the result
 * back from Ha.
 */
using Pritatia.Stability;
using Pritatia.Utilities;
using RMA.Rhino;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Pritatia
{
	/// <summary>
	/// Only the heelingArm and customValues fields carry data between loading and OK. Everything
	/// else is kept in control state, such as Checked, Enabled, Visible and label text.
	/// </summary>
	public class NewHeelingArmForm : Form
	{
		public NewHeelingArmForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The order matters. The defined-curve label is cleared before LoadHeelingArm runs,
		/// because loading a custom arm sets it again.
		/// </summary>
		private void NewHeelingArmForm_Load(object sender, EventArgs e)
		{
			// The designer sets this label to "(Defined)". It must be emptied because OK and
			// DefineCustomValues treat an empty label as "no curve yet".
			this._txt_customDefined.Text = "";
			// The designer checks _rb_form, so the dialog opens in formula mode. The custom
			// exponent controls appear only when the mode handler switches to max-value mode.
			this._rb_cosCustom.Visible = false;
			this._txt_custCos.Visible = false;
			// The unit labels are filled at load time from the units manager, so they follow the
			// document's current unit system.
			this._txt_wind_laUnits.Text = this.units.GetUnitLabel("length");
			this._txt_wind_sailUnits.Text = this.units.GetUnitLabel("area");
			this._txt_wind_speedUnits.Text = this.units.GetUnitLabel("speed");
			this._txt_ice_laUnits.Text = this.units.GetUnitLabel("length");
			this._txt_ice_iceLaUnits.Text = this.units.GetUnitLabel("length");
			this._txt_ice_saUnits.Text = this.units.GetUnitLabel("area");
			this._txt_ice_speedUnits.Text = this.units.GetUnitLabel("speed");
			this._txt_ice_weightUnits.Text = this.units.GetUnitLabel("weight");
			this._txt_ice_longLocUnits.Text = this.units.GetUnitLabel("length");
			this._txt_lift_hUnits.Text = this.units.GetUnitLabel("length");
			this._txt_lift_lUnits.Text = this.units.GetUnitLabel("length");
			this._txt_lift_longLocUnits.Text = this.units.GetUnitLabel("length");
			this._txt_lift_weightUnits.Text = this.units.GetUnitLabel("weight");
			this._txt_tow_diaUnits.Text = this.units.GetUnitLabel("length");
			this._txt_tow_laUnits.Text = this.units.GetUnitLabel("length");
			this._txt_tow_shpUnits.Text = this.units.GetUnitLabel("power");
			this._txt_crowd_laUnits.Text = this.units.GetUnitLabel("length");
			this._txt_crowd_weightUnits.Text = this.units.GetUnitLabel("weight");
			this._txt_turn_laUnits.Text = this.units.GetUnitLabel("length");
			this._txt_turn_radiusUnits.Text = this.units.GetUnitLabel("length");
			this._txt_turn_speedUnits.Text = this.units.GetUnitLabel("speed");
			// The maximum-value box gets the length label, the same unit as the lever-arm fields.
			this._txt_maxValueUnits.Text = this.units.GetUnitLabel("length");
			// This runs after the labels are filled. It may check radio buttons, and each check
			// runs the CheckedChanged handlers that enable or disable the tab inputs.
			this.LoadHeelingArm();
		}

		private void NewHeelingArmForm_HelpButtonClicked(object sender, CancelEventArgs e)
		{
			// The help file is looked for in a Help folder next to the plug-in assembly.
			string helpFilePath = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", new object[]
			{
				Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location)
			});
			// The same help topic opens from the title-bar help button and from F1. Cancelling
			// stops the cursor from switching to its help mode.
			Help.ShowHelp(this, helpFilePath, HelpNavigator.TopicId, 1026.ToString());
			e.Cancel = true;
		}

		/// <summary>
		/// Raised by F1. It opens the same topic as the title-bar button.
		/// </summary>
		private void NewHeelingArmForm_HelpRequested(object sender, HelpEventArgs e)
		{
			string helpFilePath = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", new object[]
			{
				Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location)
			});
			Help.ShowHelp(this, helpFilePath, HelpNavigator.TopicId, 1026.ToString());
		}

		/// <summary>
		/// Every failure path sets DialogResult to None and returns before the shared tail, so
		/// Name, Ht and Constant are applied only to an arm that passed validation. In formula mode
		/// a failed parse still leaves the partly filled arm in heelingArm while the dialog stays
		/// open.
		/// </summary>
		private void _btn_OK_Click(object sender, EventArgs e)
		{
			// Errors from earlier attempts are removed first. Otherwise an OK-button error left by
			// a failed parse would block every later OK.
			this.errorProvider.Clear();
			// Only an empty name is rejected. A name made only of spaces passes.
			if (this.HmmtName.Text == "")
			{
				this.errorProvider.SetError(this.HmmtName, "Enter a Name");
				// Setting DialogResult to None cancels the OK button's own DialogResult, so the
				// dialog stays open for correction.
				this.DialogResult = DialogResult.None;
				return;
			}
			if (this._rb_form.Checked)
			{
				// The tab's Name, not its caption, picks the builder. The names are set in
				// InitializeComponent.
				string text = this.tabControl1.SelectedTab.Name;
				if (text == "wind")
					this.heelingArm = this.CreateWindArm();
				else if (text == "icing")
					this.heelingArm = this.CreateWindAndIcingArm();
				else if (text == "lifting")
					this.heelingArm = this.CreateLiftingArm();
				else if (text == "pulling")
					this.heelingArm = this.CreateTowlinePullingArm();
				else if (text == "crowding")
					this.heelingArm = this.CreateDeckCrowdingArm();
				else if (text == "turning")
					this.heelingArm = this.CreateTurningArm();
				// Each Create*Arm method signals a parse failure by putting an error on the OK
				// button instead of throwing. This check turns that error into a refusal to close
				// the dialog. If the selected tab is "Custom", no arm is created here.
				if (this.errorProvider.GetError(this._btn_OK) != "")
				{
					this.DialogResult = DialogResult.None;
					return;
				}
			}
			else if (this._rb_max.Checked)
			{
				max_value maxValue = new max_value();
				// The Ht set here is the one GetDistributionExponent reads below. For example, the
				// icing tab gives HaType.icing and so a cos exponent of 2.
				switch (this.tabControl1.SelectedTab.Name)
				{
					case "wind":
						maxValue.Ht = HaType.wind;
						break;
					case "icing":
						maxValue.Ht = HaType.icing;
						break;
					case "lifting":
						maxValue.Ht = HaType.lifting;
						break;
					case "pulling":
						maxValue.Ht = HaType.towLinePull;
						break;
					case "crowding":
						maxValue.Ht = HaType.crowding;
						break;
					case "turning":
						maxValue.Ht = HaType.turning;
						break;
					case "custom":
						maxValue.Ht = HaType.custom;
						break;
				}
				try
				{
					// This parses with the thread's current culture, unlike the field parsers,
					// which use the framework culture.
					maxValue.Value = double.Parse(this.HmmtValue.Text);
				}
				catch
				{
					// The error icon goes on the value box itself, not on the OK button.
					this.errorProvider.SetError(this.HmmtValue, "This value is invalid");
					this.DialogResult = DialogResult.None;
					return;
				}
				// Only one distribution button can be checked at a time. For example, with cos^
				// checked and "1.5" typed in, Constant becomes 1.5. That value survives the shared
				// tail, which skips max-value arms.
				try
				{
					if (this._rb_const.Checked)
						maxValue.Constant = 0.0;
					if (this._rb_cos.Checked)
						maxValue.Constant = this.GetDistributionExponent(maxValue.Ht);
					if (this._rb_cosCustom.Checked)
						maxValue.Constant = double.Parse(this._txt_custCos.Text);
				}
				catch
				{
					this.errorProvider.SetError(this._txt_custCos, "Must be an number.");
					this.DialogResult = DialogResult.None;
					return;
				}
				this.heelingArm = maxValue;
			}
			else if (this._rb_custom.Checked)
			{
				// The custom arm takes its points from the customValues field, which loading or
				// DefineCustomValues filled.
				custom_mode custom = new custom_mode();
				// An empty label means no curve has been defined yet. The curve editor is opened
				// once. If it is cancelled or returns a single point, the label stays empty and OK
				// is refused.
				if (this._txt_customDefined.Text == "")
				{
					// If the editor is cancelled or returns one point, DefineCustomValues switches
					// the dialog to max-value mode and leaves the label empty, so this OK is
					// refused.
					this.DefineCustomValues();
					if (this._txt_customDefined.Text == "")
					{
						this.DialogResult = DialogResult.None;
						return;
					}
				}
				custom.Defined = this.customValues;
				this.heelingArm = custom;
			}
			else
			{
				// This is reached only when none of the three method buttons is checked.
				this.errorProvider.SetError(this._rb_form, "Select a method for calculation.");
				this.DialogResult = DialogResult.None;
				return;
			}

			// The shared tail runs only after one of the three branches has stored an arm in
			// heelingArm.
			this.heelingArm.Name = this.HmmtName.Text;
			// Casting SelectedIndex + 1 to HaType ties the tab order to the enum. Wind is index 0
			// and maps to HaType value 1, and icing is index 1 and maps to value 2. Reordering the
			// tabs or the enum members changes which type is saved. This line also overwrites the
			// Ht that the max-value branch set from the tab name.
			this.heelingArm.Ht = (HaType)(this.tabControl1.SelectedIndex + 1);
			// A max-value arm already got its Constant inside its own branch, including a custom
			// cosine exponent. That branch is excluded here so the exponent is not overwritten.
			// For formula and custom arms, the distribution radio buttons decide the value: 0 for
			// constant, and for cosine the exponent from GetDistributionExponent.
			if (this._rb_const.Checked && !this._rb_max.Checked)
				this.heelingArm.Constant = 0.0;
			else if (this._rb_cos.Checked && !this._rb_max.Checked)
				this.heelingArm.Constant = this.GetDistributionExponent(this.heelingArm.Ht);
			// The Rhino document is marked modified so that the new or edited arm is saved.
			RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);
		}

		/// <summary>
		/// One handler serves the CheckedChanged events of _rb_form, _rb_max and _rb_custom. Each
		/// branch reads the current mode from control state. Enabled tab inputs mean formula mode,
		/// and a visible cos^ button means max-value mode.
		/// </summary>
		private void _rb_custom_CheckedChanged(object sender, EventArgs e)
		{
			// Checking a radio button raises CheckedChanged on both the button being checked and
			// the one being cleared, and this handler itself changes other controls. The flag
			// stops that from re-entering it. The flag is static, so it is shared by every open
			// instance of this form.
			if (isUpdating)
			{
				return;
			}
			// The flag is set before any control is changed, so changes made below cannot re-enter
			// this handler.
			isUpdating = true;
			if (this._rb_form.Checked)
			{
				// The first control on the first tab being enabled means the tabs are already in
				// formula mode. This is how the handler tells that the second event of a radio
				// pair has nothing left to do.
				if (this.tabControl1.Controls[0].Controls[0].Enabled)
				{
					// The flag has to be cleared on every early return. If it stayed set, every
					// later mode switch would be ignored in every instance of the form.
					isUpdating = false;
					return;
				}
				this._rb_cosCustom.Visible = false;
				this._txt_custCos.Visible = false;
				// The maximum-value box can be edited only in max-value mode.
				this.HmmtValue.Enabled = false;
				this.UpdateCosineLabel();
				// The tab control's Controls are its TabPages. Every child of every page is
				// enabled, including the labels and pictures.
				foreach (TabPage tabPage in this.tabControl1.Controls)
				{
					foreach (Control control in tabPage.Controls)
					{
						control.Enabled = true;
					}
				}
				// These are enabled again because custom mode disables them.
				this._rb_const.Enabled = true;
				this._rb_cos.Enabled = true;
			}
			if (this._rb_max.Checked)
			{
				// A visible custom-exponent button means max-value mode is already set up, so the
				// repeated event returns early.
				if (this._rb_cosCustom.Visible)
				{
					isUpdating = false;
					return;
				}
				this._rb_cosCustom.Visible = true;
				this._txt_custCos.Visible = true;
				// The exponent box stays read-only until cos^ is checked. _rb_const_CheckedChanged
				// unlocks it.
				this._txt_custCos.ReadOnly = true;
				this.HmmtValue.Enabled = true;
				foreach (TabPage tabPage in this.tabControl1.Controls)
				{
					foreach (Control control in tabPage.Controls)
					{
						// In max-value mode only the value box matters, so all the tab inputs are
						// disabled.
						control.Enabled = false;
					}
				}
				this._rb_const.Enabled = true;
				this._rb_cos.Enabled = true;
			}
			// This branch runs only on a switch into Custom from one of the other two modes. It
			// prompts for the curve straight away, and cancelling that prompt falls back to
			// max-value mode.
			if (this._rb_custom.Checked && (this._rb_cosCustom.Visible || this.tabControl1.Controls[0].Controls[0].Enabled))
			{
				this._rb_cosCustom.Visible = false;
				this._txt_custCos.Visible = false;
				this.HmmtValue.Enabled = false;
				this.UpdateCosineLabel();
				foreach (TabPage tabPage in this.tabControl1.Controls)
				{
					foreach (Control control in tabPage.Controls)
					{
						control.Enabled = false;
					}
				}
				// The distribution buttons are disabled, but their checked state still decides a
				// custom arm's Constant in the OK tail.
				this._rb_const.Enabled = false;
				this._rb_cos.Enabled = false;
				// isUpdating is still true while the editor runs, so a radio change made inside
				// DefineCustomValues returns early from this handler.
				this.DefineCustomValues();
			}
			isUpdating = false;
		}

		/// <summary>
		/// This handler is wired to all three distribution buttons. Both the button being checked
		/// and the one being cleared raise it, and the last event leaves ReadOnly matching the
		/// checked button.
		/// </summary>
		private void _rb_const_CheckedChanged(object sender, EventArgs e)
		{
			// The exponent box can be edited only while the custom cos^ button is checked.
			if (this._rb_const.Checked || this._rb_cos.Checked)
				this._txt_custCos.ReadOnly = true;
			if (this._rb_cosCustom.Checked)
				this._txt_custCos.ReadOnly = false;
		}

		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The tab named "Custom" has no input fields, so computing from inputs cannot apply to
			// it. If formula mode is active when this tab is selected, the method is forced to max
			// value.
			if (this.tabControl1.SelectedTab.Name == "Custom")
			{
				// If _rb_max is checked here, the mode handler runs and disables all the tab
				// inputs.
				this._rb_form.Enabled = false;
				if (this._rb_form.Checked)
					this._rb_max.Checked = true;
			}
			else
			{
				this._rb_form.Enabled = true;
			}
			// The cos label follows the tab: cos^2 on wind and icing, and cos on the other tabs.
			this.UpdateCosineLabel();
		}

		/// <summary>
		/// When Ha was never set, this returns at once and the designer defaults stay. Numbers are
		/// formatted with the same framework culture that the Create*Arm parsers use, so the values
		/// a formula arm shows can be parsed back on OK.
		/// </summary>
		private void LoadHeelingArm()
		{
			if (this.heelingArm == null)
			{
				return;
			}
			// This is the inverse of the SelectedIndex + 1 mapping used on OK. An Ht value below 1
			// falls back to the first tab rather than going to a negative index.
			this.tabControl1.SelectedIndex = (((int)this.heelingArm.Ht - 1 >= 0) ? ((int)this.heelingArm.Ht - 1) : 0);
			// Checking a mode button below runs the mode handler, which can enable or disable
			// controls on the tab just selected.
			this.HmmtName.Text = this.heelingArm.Name;
			if (this.heelingArm is max_value)
			{
				max_value maxValue = this.heelingArm as max_value;
				this._rb_max.Checked = true;
				// This is shown with the framework culture, but OK parses this box with the thread
				// culture.
				this.HmmtValue.Text = maxValue.Value.ToString(FenleLio.Framework.Globalization.CurrentCulture);
				// The stored Constant picks the distribution button. For example, with Constant
				// unchecked, a wind arm with Constant 2 selects cos^2, while one with 1.5 selects
				// cos^ and shows 1.5 in the exponent box.
				if (maxValue.Constant == 0.0)
				{
					this._rb_const.Checked = true;
				}
				else if (maxValue.Constant == this.GetDistributionExponent(maxValue.Ht))
				{
					this._rb_cos.Checked = true;
				}
				else
				{
					this._rb_cosCustom.Checked = true;
					this._txt_custCos.Text = maxValue.Constant.ToString(FenleLio.Framework.Globalization.CurrentCulture);
				}
			}
			else if (this.heelingArm is custom_mode)
			{
				custom_mode custom = this.heelingArm as custom_mode;
				// The stored curve is reused, so OK can return it without reopening the editor.
				this.customValues = custom.Defined;
				// A non-empty label tells _btn_OK_Click that a curve already exists.
				this._txt_customDefined.Text = "(Defined)";
				this._rb_custom.Checked = true;
			}
			else
			{
				this._rb_form.Checked = true;
				// Only a Constant of 0 changes the distribution. Any other value leaves the
				// designer default, cos, checked.
				if (this.heelingArm.Constant == 0.0)
					this._rb_const.Checked = true;
				if (this.heelingArm is Pritatia.wind)
				{
					Pritatia.wind windArm = this.heelingArm as Pritatia.wind;
					this._txt_wind_sail.Text = windArm.Area.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_wind_la.Text = windArm.LLever.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_wind_speed.Text = windArm.Speed.ToString(FenleLio.Framework.Globalization.CurrentCulture);
				}
				if (this.heelingArm is heavy_lifting)
				{
					heavy_lifting lift = this.heelingArm as heavy_lifting;
					this._txt_lift_h.Text = lift.Height.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_lift_l.Text = lift.Offset.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_lift_weight.Text = lift.Weight.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_lift_longLoc.Text = lift.LongLoc.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					// Each of these returns skips the trailing Constant check at the end of the
					// method.
					return;
				}
				if (this.heelingArm is towline_pulling)
				{
					towline_pulling towline = this.heelingArm as towline_pulling;
					this._txt_pull_nProp.Text = towline.PropCount.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_pull_propDia.Text = towline.PropDiameter.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_pull_shp.Text = towline.ShaftPower.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_pull_la.Text = towline.LLever.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_pull_s.Text = towline.SFraction.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					return;
				}
				if (this.heelingArm is deck_crowding)
				{
					deck_crowding crowd = this.heelingArm as deck_crowding;
					this._txt_crowd_la.Text = crowd.LLever.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_crowd_weight.Text = crowd.Weight.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					return;
				}
				if (this.heelingArm is high_speed_turn)
				{
					high_speed_turn turn = this.heelingArm as high_speed_turn;
					this._txt_turn_la.Text = turn.LLever.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_turn_speed.Text = turn.Speed.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_turn_radius.Text = turn.Radius.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					return;
				}
				if (this.heelingArm is wind_and_icing)
				{
					wind_and_icing wai = this.heelingArm as wind_and_icing;
					this._txt_ice_weight.Text = wai.Weight.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					// The arm's CenterZ fills the ice height box.
					this._txt_ice_Ht.Text = wai.CenterZ.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_ice_sail.Text = wai.Area.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_ice_la.Text = wai.LLever.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_ice_speed.Text = wai.Speed.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					this._txt_ice_longLoc.Text = wai.LongLoc.ToString(FenleLio.Framework.Globalization.CurrentCulture);
					return;
				}
			}
			// This is reached only for a max-value arm, a custom arm or a wind arm, because the
			// other formula types return early. For a max-value arm it can override the button
			// chosen above.
			if (this.heelingArm.Constant == 0.0)
			{
				this._rb_const.Checked = true;
			}
		}

		/// <summary>
		/// Opens the curve editor modally and applies its result in one of three ways. Cancel falls
		/// back to max-value mode with the label cleared. A single point becomes a constant max
		/// value. Any other count is stored and marked "(Defined)", including a dictionary with no
		/// points.
		/// </summary>
		private void DefineCustomValues()
		{
			CustHmmtForm custHeelingArmForm = new CustHmmtForm();
			// The editor gets a copy of the dictionary, so cancelling leaves the stored points
			// unchanged.
			custHeelingArmForm._scatter = new Dictionary<double, double>(this.customValues);
			// ShowDialog blocks until the editor closes, so the code below sees its final points.
			if (custHeelingArmForm.ShowDialog() == DialogResult.Cancel)
			{
				// Clearing the label makes a later OK in custom mode open the editor again.
				this._rb_max.Checked = true;
				this._txt_customDefined.Text = "";
				return;
			}
			// The editor's dictionary replaces the stored points only when the editor was
			// confirmed.
			this.customValues = custHeelingArmForm._scatter;
			// A curve with a single point carries no shape. It is turned into a max-value arm with
			// constant distribution using that point's value, and the custom mode is dropped.
			if (this.customValues.Count == 1)
			{
				this._rb_max.Checked = true;
				this._rb_const.Checked = true;
				// The loop runs once and drops the point's key. For example, the single point
				// {30.0: 0.12} puts "0.12" into the value box.
				foreach (double value in this.customValues.Values)
				{
					this.HmmtValue.Text = value.ToString(FenleLio.Framework.Globalization.CurrentCulture);
				}
				return;
			}
			this._txt_customDefined.Text = "(Defined)";
		}

		/// <summary>
		/// Returns the cosine exponent used as the arm's Constant. Constant distribution gives 0,
		/// wind and icing give 2 (cos^2), and every other type gives 1 (cos). The same numbers are
		/// hard-coded in the Create*Arm methods and in UpdateCosineLabel, so a change here has to
		/// be made in all three places.
		/// </summary>
		private int GetDistributionExponent(HaType haType)
		{
			if (this._rb_const.Checked)
				return 0;
			if (haType == HaType.wind || haType == HaType.icing)
				return 2;
			return 1;
		}

		/// <summary>
		/// Only the caption of the cos button changes. A tab name matched by neither case leaves
		/// the caption as it was, and no Constant is touched.
		/// </summary>
		private void UpdateCosineLabel()
		{
			string text = this.tabControl1.SelectedTab.Name;
			switch (text)
			{
				case "wind":
				case "icing":
					this._rb_cos.Text = "cos^2";
					return;
				case "lifting":
				case "pulling":
				case "crowding":
				case "turning":
				case "Custom":
					this._rb_cos.Text = "cos";
					return;
			}
		}

		/// <summary>
		/// This is the pattern all the builders share. A fresh arm is created and the tab's boxes
		/// are parsed in order with the framework culture. Constant is set last from the
		/// distribution buttons.
		/// </summary>
		private heeling_arm CreateWindArm()
		{
			Pritatia.wind windArm = new Pritatia.wind();
			try
			{
				windArm.Area = double.Parse(this._txt_wind_sail.Text, FenleLio.Framework.Globalization.CurrentCulture);
				windArm.LLever = double.Parse(this._txt_wind_la.Text, FenleLio.Framework.Globalization.CurrentCulture);
				windArm.Speed = double.Parse(this._txt_wind_speed.Text, FenleLio.Framework.Globalization.CurrentCulture);
				// Wind loads use a cos^2 distribution, so the exponent is 2. The lifting, towing,
				// crowding and turning arms use 1.
				windArm.Constant = this._rb_const.Checked ? 0 : 2;
			}
			catch
			{
				// Fields parsed before the failing one keep their values. The partly filled arm is
				// still returned, and the caller must check the error on the OK button.
				this.errorProvider.SetError(this._btn_OK, "One or more of the input values is invalid");
			}
			return windArm;
		}

		/// <summary>
		/// Heavy lifting uses the cos exponent of 1. The Offset value comes from the "Distance Off
		/// Center" box.
		/// </summary>
		private heeling_arm CreateLiftingArm()
		{
			heavy_lifting lift = new heavy_lifting();
			try
			{
				lift.Height = double.Parse(this._txt_lift_h.Text, FenleLio.Framework.Globalization.CurrentCulture);
				lift.Offset = double.Parse(this._txt_lift_l.Text, FenleLio.Framework.Globalization.CurrentCulture);
				lift.LongLoc = double.Parse(this._txt_lift_longLoc.Text, FenleLio.Framework.Globalization.CurrentCulture);
				lift.Weight = double.Parse(this._txt_lift_weight.Text, FenleLio.Framework.Globalization.CurrentCulture);
				lift.Constant = this._rb_const.Checked ? 0 : 1;
			}
			catch
			{
				this.errorProvider.SetError(this._btn_OK, "One or more of the input values is invalid");
			}
			return lift;
		}

		/// <summary>
		/// This builds a towing arm from five boxes.
		/// </summary>
		private heeling_arm CreateTowlinePullingArm()
		{
			towline_pulling towline = new towline_pulling();
			try
			{
				// The propeller count and the shaft power are parsed as integers, so a decimal
				// entry such as 1.5 fails the whole arm.
				towline.PropCount = int.Parse(this._txt_pull_nProp.Text, FenleLio.Framework.Globalization.CurrentCulture);
				towline.PropDiameter = double.Parse(this._txt_pull_propDia.Text, FenleLio.Framework.Globalization.CurrentCulture);
				towline.ShaftPower = int.Parse(this._txt_pull_shp.Text, FenleLio.Framework.Globalization.CurrentCulture);
				towline.LLever = double.Parse(this._txt_pull_la.Text, FenleLio.Framework.Globalization.CurrentCulture);
				// SFraction is parsed as a double, with no range check in this code.
				towline.SFraction = double.Parse(this._txt_pull_s.Text, FenleLio.Framework.Globalization.CurrentCulture);
				towline.Constant = this._rb_const.Checked ? 0 : 1;
			}
			catch
			{
				this.errorProvider.SetError(this._btn_OK, "One or more of the input values is invalid");
			}
			return towline;
		}

		/// <summary>
		/// Deck crowding needs only a lever arm and a weight.
		/// </summary>
		private heeling_arm CreateDeckCrowdingArm()
		{
			deck_crowding crowd = new deck_crowding();
			try
			{
				crowd.LLever = double.Parse(this._txt_crowd_la.Text, FenleLio.Framework.Globalization.CurrentCulture);
				crowd.Weight = double.Parse(this._txt_crowd_weight.Text, FenleLio.Framework.Globalization.CurrentCulture);
				crowd.Constant = this._rb_const.Checked ? 0 : 1;
			}
			catch
			{
				this.errorProvider.SetError(this._btn_OK, "One or more of the input values is invalid");
			}
			return crowd;
		}

		/// <summary>
		/// This builds a turning arm from a lever arm, a speed and a radius.
		/// </summary>
		private heeling_arm CreateTurningArm()
		{
			high_speed_turn turn = new high_speed_turn();
			try
			{
				turn.LLever = double.Parse(this._txt_turn_la.Text, FenleLio.Framework.Globalization.CurrentCulture);
				turn.Speed = double.Parse(this._txt_turn_speed.Text, FenleLio.Framework.Globalization.CurrentCulture);
				turn.Radius = double.Parse(this._txt_turn_radius.Text, FenleLio.Framework.Globalization.CurrentCulture);
				turn.Constant = this._rb_const.Checked ? 0 : 1;
			}
			catch
			{
				this.errorProvider.SetError(this._btn_OK, "One or more of the input values is invalid");
			}
			return turn;
		}

		/// <summary>
		/// Wind with icing takes six inputs. Like plain wind, it uses the cos^2 exponent of 2.
		/// </summary>
		private heeling_arm CreateWindAndIcingArm()
		{
			wind_and_icing ice = new wind_and_icing();
			try
			{
				ice.Area = double.Parse(this._txt_ice_sail.Text, FenleLio.Framework.Globalization.CurrentCulture);
				ice.LLever = double.Parse(this._txt_ice_la.Text, FenleLio.Framework.Globalization.CurrentCulture);
				ice.CenterZ = double.Parse(this._txt_ice_Ht.Text, FenleLio.Framework.Globalization.CurrentCulture);
				ice.LongLoc = double.Parse(this._txt_ice_longLoc.Text, FenleLio.Framework.Globalization.CurrentCulture);
				ice.Weight = double.Parse(this._txt_ice_weight.Text, FenleLio.Framework.Globalization.CurrentCulture);
				ice.Speed = double.Parse(this._txt_ice_speed.Text, FenleLio.Framework.Globalization.CurrentCulture);
				ice.Constant = this._rb_const.Checked ? 0 : 2;
			}
			catch
			{
				this.errorProvider.SetError(this._btn_OK, "One or more of the input values is invalid");
			}
			return ice;
		}

		/// <summary>
		/// components owns the error provider, which was created with it. The controls themselves
		/// are released by base.Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
		    if (disposing)
				if (this.components != null)
					this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The tabs are added to tabControl1 in the order wind, icing, lifting,
		/// pulling, crowding, turning, Custom, so their indexes 0 to 6 feed the HaType cast in
		/// _btn_OK_Click. It also sets the start state: _rb_form and _rb_cos checked and HmmtValue
		/// disabled.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Pritatia.NewHeelingArmForm));
            this.icing = new TabPage();
            this._txt_ice_longLoc = new TextBox();
            this._txt_ice_longLocUnits = new Label();
            this.label13 = new Label();
            this.pictureBox6 = new PictureBox();
            this._txt_ice_Ht = new TextBox();
            this._txt_ice_iceLaUnits = new Label();
            this.label12 = new Label();
            this.label6 = new Label();
            this.label8 = new Label();
            this.label11 = new Label();
            this._txt_ice_weight = new TextBox();
            this._txt_ice_weightUnits = new Label();
            this.label10 = new Label();
            this._txt_ice_speed = new TextBox();
            this._txt_ice_speedUnits = new Label();
            this._txt_ice_la = new TextBox();
            this._txt_ice_saUnits = new Label();
            this._txt_ice_sail = new TextBox();
            this._txt_ice_laUnits = new Label();
            this.turning = new TabPage();
            this.pictureBox5 = new PictureBox();
            this._txt_turn_radius = new TextBox();
            this._txt_turn_speed = new TextBox();
            this._txt_turn_la = new TextBox();
            this._txt_turn_radiusUnits = new Label();
            this._txt_turn_speedUnits = new Label();
            this._txt_turn_laUnits = new Label();
            this.label36 = new Label();
            this.label37 = new Label();
            this.label38 = new Label();
            this.crowding = new TabPage();
            this.pictureBox4 = new PictureBox();
            this._txt_crowd_weight = new TextBox();
            this._txt_crowd_la = new TextBox();
            this._txt_crowd_weightUnits = new Label();
            this._txt_crowd_laUnits = new Label();
            this.label31 = new Label();
            this.label32 = new Label();
            this.pulling = new TabPage();
            this.pictureBox3 = new PictureBox();
            this._txt_pull_s = new TextBox();
            this._txt_pull_la = new TextBox();
            this._txt_pull_shp = new TextBox();
            this._txt_pull_propDia = new TextBox();
            this._txt_pull_nProp = new TextBox();
            this._txt_tow_diaUnits = new Label();
            this.label14 = new Label();
            this.label22 = new Label();
            this._txt_tow_laUnits = new Label();
            this._txt_tow_shpUnits = new Label();
            this.label16 = new Label();
            this.label17 = new Label();
            this.label18 = new Label();
            this.lifting = new TabPage();
            this._txt_lift_longLoc = new TextBox();
            this._txt_lift_longLocUnits = new Label();
            this.label15 = new Label();
            this.pictureBox2 = new PictureBox();
            this._txt_lift_l = new TextBox();
            this._txt_lift_lUnits = new Label();
            this.label9 = new Label();
            this._txt_lift_weight = new TextBox();
            this._txt_lift_h = new TextBox();
            this._txt_lift_weightUnits = new Label();
            this._txt_lift_hUnits = new Label();
            this.label25 = new Label();
            this.label26 = new Label();
            this.wind = new TabPage();
            this.pictureBox1 = new PictureBox();
            this._txt_wind_speed = new TextBox();
            this._txt_wind_la = new TextBox();
            this._txt_wind_sail = new TextBox();
            this._txt_wind_speedUnits = new Label();
            this._txt_wind_laUnits = new Label();
            this._txt_wind_sailUnits = new Label();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.tabControl1 = new TabControl();
            this.Custom = new TabPage();
            this.label2 = new Label();
            this.label1 = new Label();
            this.HmmtName = new TextBox();
            this._btn_OK = new Button();
            this._btn_Cancel = new Button();
            this.HmmtValue = new TextBox();
            this.errorProvider = new ErrorProvider(this.components);
            this._rb_form = new RadioButton();
            this._rb_max = new RadioButton();
            this._rb_custom = new RadioButton();
            this._txt_maxValueUnits = new Label();
            this._txt_customDefined = new Label();
            this.groupBox1 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this._txt_custCos = new TextBox();
            this._rb_cosCustom = new RadioButton();
            this._rb_cos = new RadioButton();
            this._rb_const = new RadioButton();
            this.icing.SuspendLayout();
            ((ISupportInitialize)this.pictureBox6).BeginInit();
            this.turning.SuspendLayout();
            ((ISupportInitialize)this.pictureBox5).BeginInit();
            this.crowding.SuspendLayout();
            ((ISupportInitialize)this.pictureBox4).BeginInit();
            this.pulling.SuspendLayout();
            ((ISupportInitialize)this.pictureBox3).BeginInit();
            this.lifting.SuspendLayout();
            ((ISupportInitialize)this.pictureBox2).BeginInit();
            this.wind.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.tabControl1.SuspendLayout();
            this.Custom.SuspendLayout();
            ((ISupportInitialize)this.errorProvider).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            this.icing.Controls.Add((Control)this._txt_ice_longLoc);
            this.icing.Controls.Add((Control)this._txt_ice_longLocUnits);
            this.icing.Controls.Add((Control)this.label13);
            this.icing.Controls.Add((Control)this.pictureBox6);
            this.icing.Controls.Add((Control)this._txt_ice_Ht);
            this.icing.Controls.Add((Control)this._txt_ice_iceLaUnits);
            this.icing.Controls.Add((Control)this.label12);
            this.icing.Controls.Add((Control)this.label6);
            this.icing.Controls.Add((Control)this.label8);
            this.icing.Controls.Add((Control)this.label11);
            this.icing.Controls.Add((Control)this._txt_ice_weight);
            this.icing.Controls.Add((Control)this._txt_ice_weightUnits);
            this.icing.Controls.Add((Control)this.label10);
            this.icing.Controls.Add((Control)this._txt_ice_speed);
            this.icing.Controls.Add((Control)this._txt_ice_speedUnits);
            this.icing.Controls.Add((Control)this._txt_ice_la);
            this.icing.Controls.Add((Control)this._txt_ice_saUnits);
            this.icing.Controls.Add((Control)this._txt_ice_sail);
            this.icing.Controls.Add((Control)this._txt_ice_laUnits);
            this.icing.Location = new Point(4, 22);
            this.icing.Name = "icing";
            this.icing.Size = new Size(508, 189);
            this.icing.TabIndex = 5;
            this.icing.Text = "Wind w/ Icing";
            this.icing.UseVisualStyleBackColor = true;
            this._txt_ice_longLoc.Location = new Point(137, 153);
            this._txt_ice_longLoc.Name = "_txt_ice_longLoc";
            this._txt_ice_longLoc.Size = new Size(54, 20);
            this._txt_ice_longLoc.TabIndex = 5;
            this._txt_ice_longLocUnits.AutoSize = true;
            this._txt_ice_longLocUnits.Location = new Point(197, 156);
            this._txt_ice_longLocUnits.Name = "_txt_ice_longLocUnits";
            this._txt_ice_longLocUnits.Size = new Size(29, 13);
            this._txt_ice_longLocUnits.TabIndex = 35;
            this._txt_ice_longLocUnits.Text = "units";
            this.label13.AutoSize = true;
            this.label13.Location = new Point(1, 156);
            this.label13.Name = "label13";
            this.label13.Size = new Size(129, 13);
            this.label13.TabIndex = 34;
            this.label13.Text = "Ice Longitudinal Location:";
            this.pictureBox6.BackColor = Color.White;
            this.pictureBox6.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox6.Image = (Image)componentResourceManager.GetObject("pictureBox6.Image");
            this.pictureBox6.Location = new Point(252, 6);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new Size(243, 155);
            this.pictureBox6.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox6.TabIndex = 32;
            this.pictureBox6.TabStop = false;
            this._txt_ice_Ht.Location = new Point(137, 127);
            this._txt_ice_Ht.Name = "_txt_ice_Ht";
            this._txt_ice_Ht.Size = new Size(54, 20);
            this._txt_ice_Ht.TabIndex = 4;
            this._txt_ice_iceLaUnits.AutoSize = true;
            this._txt_ice_iceLaUnits.Location = new Point(197, 130);
            this._txt_ice_iceLaUnits.Name = "_txt_ice_iceLaUnits";
            this._txt_ice_iceLaUnits.Size = new Size(29, 13);
            this._txt_ice_iceLaUnits.TabIndex = 31;
            this._txt_ice_iceLaUnits.Text = "units";
            this.label12.AutoSize = true;
            this.label12.Location = new Point(14, 130);
            this.label12.Name = "label12";
            this.label12.Size = new Size(116, 13);
            this.label12.TabIndex = 30;
            this.label12.Text = "Ice Height (from origin):";
            this.label6.AutoSize = true;
            this.label6.Location = new Point(15, 78);
            this.label6.Name = "label6";
            this.label6.Size = new Size(116, 13);
            this.label6.TabIndex = 28;
            this.label6.Text = "Nominal Wind Velocity:";
            this.label6.TextAlign = ContentAlignment.TopRight;
            this.label8.AutoSize = true;
            this.label8.Location = new Point(44, 52);
            this.label8.Name = "label8";
            this.label8.Size = new Size(86, 13);
            this.label8.TabIndex = 27;
            this.label8.Text = "Wind Lever Arm:";
            this.label11.AutoSize = true;
            this.label11.Location = new Point(16, 26);
            this.label11.Name = "label11";
            this.label11.Size = new Size(115, 13);
            this.label11.TabIndex = 26;
            this.label11.Text = "Lateral Projected Area:";
            this._txt_ice_weight.Location = new Point(137, 101);
            this._txt_ice_weight.Name = "_txt_ice_weight";
            this._txt_ice_weight.Size = new Size(54, 20);
            this._txt_ice_weight.TabIndex = 3;
            this._txt_ice_weightUnits.AutoSize = true;
            this._txt_ice_weightUnits.Location = new Point(197, 104);
            this._txt_ice_weightUnits.Name = "_txt_ice_weightUnits";
            this._txt_ice_weightUnits.Size = new Size(29, 13);
            this._txt_ice_weightUnits.TabIndex = 25;
            this._txt_ice_weightUnits.Text = "units";
            this.label10.AutoSize = true;
            this.label10.Location = new Point(69, 104);
            this.label10.Name = "label10";
            this.label10.Size = new Size(62, 13);
            this.label10.TabIndex = 24;
            this.label10.Text = "Ice Weight:";
            this._txt_ice_speed.Location = new Point(137, 75);
            this._txt_ice_speed.Name = "_txt_ice_speed";
            this._txt_ice_speed.Size = new Size(54, 20);
            this._txt_ice_speed.TabIndex = 2;
            this._txt_ice_speedUnits.AutoSize = true;
            this._txt_ice_speedUnits.Location = new Point(197, 78);
            this._txt_ice_speedUnits.Name = "_txt_ice_speedUnits";
            this._txt_ice_speedUnits.Size = new Size(29, 13);
            this._txt_ice_speedUnits.TabIndex = 22;
            this._txt_ice_speedUnits.Text = "units";
            this._txt_ice_la.Location = new Point(137, 49);
            this._txt_ice_la.Name = "_txt_ice_la";
            this._txt_ice_la.Size = new Size(54, 20);
            this._txt_ice_la.TabIndex = 1;
            this._txt_ice_saUnits.AutoSize = true;
            this._txt_ice_saUnits.Location = new Point(197, 26);
            this._txt_ice_saUnits.Name = "_txt_ice_saUnits";
            this._txt_ice_saUnits.Size = new Size(29, 13);
            this._txt_ice_saUnits.TabIndex = 19;
            this._txt_ice_saUnits.Text = "units";
            this._txt_ice_sail.Location = new Point(137, 23);
            this._txt_ice_sail.Name = "_txt_ice_sail";
            this._txt_ice_sail.Size = new Size(54, 20);
            this._txt_ice_sail.TabIndex = 0;
            this._txt_ice_laUnits.AutoSize = true;
            this._txt_ice_laUnits.Location = new Point(197, 52);
            this._txt_ice_laUnits.Name = "_txt_ice_laUnits";
            this._txt_ice_laUnits.Size = new Size(29, 13);
            this._txt_ice_laUnits.TabIndex = 2;
            this._txt_ice_laUnits.Text = "units";
            this.turning.Controls.Add((Control)this.pictureBox5);
            this.turning.Controls.Add((Control)this._txt_turn_radius);
            this.turning.Controls.Add((Control)this._txt_turn_speed);
            this.turning.Controls.Add((Control)this._txt_turn_la);
            this.turning.Controls.Add((Control)this._txt_turn_radiusUnits);
            this.turning.Controls.Add((Control)this._txt_turn_speedUnits);
            this.turning.Controls.Add((Control)this._txt_turn_laUnits);
            this.turning.Controls.Add((Control)this.label36);
            this.turning.Controls.Add((Control)this.label37);
            this.turning.Controls.Add((Control)this.label38);
            this.turning.Location = new Point(4, 22);
            this.turning.Name = "turning";
            this.turning.Size = new Size(508, 189);
            this.turning.TabIndex = 4;
            this.turning.Text = "High-Speed Turn";
            this.turning.UseVisualStyleBackColor = true;
            this.pictureBox5.BackColor = Color.White;
            this.pictureBox5.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox5.Image = (Image)componentResourceManager.GetObject("pictureBox5.Image");
            this.pictureBox5.Location = new Point(252, 6);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new Size(243, 155);
            this.pictureBox5.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox5.TabIndex = 17;
            this.pictureBox5.TabStop = false;
            this._txt_turn_radius.Location = new Point(137, 75);
            this._txt_turn_radius.Name = "_txt_turn_radius";
            this._txt_turn_radius.Size = new Size(54, 20);
            this._txt_turn_radius.TabIndex = 2;
            this._txt_turn_speed.Location = new Point(137, 49);
            this._txt_turn_speed.Name = "_txt_turn_speed";
            this._txt_turn_speed.Size = new Size(54, 20);
            this._txt_turn_speed.TabIndex = 1;
            this._txt_turn_la.Location = new Point(137, 23);
            this._txt_turn_la.Name = "_txt_turn_la";
            this._txt_turn_la.Size = new Size(54, 20);
            this._txt_turn_la.TabIndex = 0;
            this._txt_turn_radiusUnits.AutoSize = true;
            this._txt_turn_radiusUnits.Location = new Point(197, 78);
            this._txt_turn_radiusUnits.Name = "_txt_turn_radiusUnits";
            this._txt_turn_radiusUnits.Size = new Size(29, 13);
            this._txt_turn_radiusUnits.TabIndex = 6;
            this._txt_turn_radiusUnits.Text = "units";
            this._txt_turn_speedUnits.AutoSize = true;
            this._txt_turn_speedUnits.Location = new Point(197, 52);
            this._txt_turn_speedUnits.Name = "_txt_turn_speedUnits";
            this._txt_turn_speedUnits.Size = new Size(29, 13);
            this._txt_turn_speedUnits.TabIndex = 7;
            this._txt_turn_speedUnits.Text = "units";
            this._txt_turn_laUnits.AutoSize = true;
            this._txt_turn_laUnits.Location = new Point(197, 26);
            this._txt_turn_laUnits.Name = "_txt_turn_laUnits";
            this._txt_turn_laUnits.Size = new Size(29, 13);
            this._txt_turn_laUnits.TabIndex = 8;
            this._txt_turn_laUnits.Text = "units";
            this.label36.AutoSize = true;
            this.label36.Location = new Point(51, 78);
            this.label36.Name = "label36";
            this.label36.Size = new Size(80, 13);
            this.label36.TabIndex = 5;
            this.label36.Text = "Radius of Turn:";
            this.label37.AutoSize = true;
            this.label37.Location = new Point(53, 52);
            this.label37.Name = "label37";
            this.label37.Size = new Size(78, 13);
            this.label37.TabIndex = 4;
            this.label37.Text = "Speed of Turn:";
            this.label38.AutoSize = true;
            this.label38.Location = new Point(73, 26);
            this.label38.Name = "label38";
            this.label38.Size = new Size(58, 13);
            this.label38.TabIndex = 3;
            this.label38.Text = "Lever Arm:";
            this.crowding.Controls.Add((Control)this.pictureBox4);
            this.crowding.Controls.Add((Control)this._txt_crowd_weight);
            this.crowding.Controls.Add((Control)this._txt_crowd_la);
            this.crowding.Controls.Add((Control)this._txt_crowd_weightUnits);
            this.crowding.Controls.Add((Control)this._txt_crowd_laUnits);
            this.crowding.Controls.Add((Control)this.label31);
            this.crowding.Controls.Add((Control)this.label32);
            this.crowding.Location = new Point(4, 22);
            this.crowding.Name = "crowding";
            this.crowding.Size = new Size(508, 189);
            this.crowding.TabIndex = 3;
            this.crowding.Text = "Deck Crowding";
            this.crowding.UseVisualStyleBackColor = true;
            this.pictureBox4.BackColor = Color.White;
            this.pictureBox4.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox4.Image = (Image)componentResourceManager.GetObject("pictureBox4.Image");
            this.pictureBox4.Location = new Point(252, 6);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(243, 155);
            this.pictureBox4.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox4.TabIndex = 17;
            this.pictureBox4.TabStop = false;
            this._txt_crowd_weight.Location = new Point(137, 49);
            this._txt_crowd_weight.Name = "_txt_crowd_weight";
            this._txt_crowd_weight.Size = new Size(54, 20);
            this._txt_crowd_weight.TabIndex = 1;
            this._txt_crowd_la.Location = new Point(137, 23);
            this._txt_crowd_la.Name = "_txt_crowd_la";
            this._txt_crowd_la.Size = new Size(54, 20);
            this._txt_crowd_la.TabIndex = 0;
            this._txt_crowd_weightUnits.AutoSize = true;
            this._txt_crowd_weightUnits.Location = new Point(197, 52);
            this._txt_crowd_weightUnits.Name = "_txt_crowd_weightUnits";
            this._txt_crowd_weightUnits.Size = new Size(29, 13);
            this._txt_crowd_weightUnits.TabIndex = 5;
            this._txt_crowd_weightUnits.Text = "units";
            this._txt_crowd_laUnits.AutoSize = true;
            this._txt_crowd_laUnits.Location = new Point(197, 26);
            this._txt_crowd_laUnits.Name = "_txt_crowd_laUnits";
            this._txt_crowd_laUnits.Size = new Size(29, 13);
            this._txt_crowd_laUnits.TabIndex = 4;
            this._txt_crowd_laUnits.Text = "units";
            this.label31.AutoSize = true;
            this.label31.Location = new Point(25, 52);
            this.label31.Name = "label31";
            this.label31.Size = new Size(106, 13);
            this.label31.TabIndex = 3;
            this.label31.Text = "Weight of Personnel:";
            this.label32.AutoSize = true;
            this.label32.Location = new Point(73, 26);
            this.label32.Name = "label32";
            this.label32.Size = new Size(58, 13);
            this.label32.TabIndex = 2;
            this.label32.Text = "Lever Arm:";
            this.pulling.Controls.Add((Control)this.pictureBox3);
            this.pulling.Controls.Add((Control)this._txt_pull_s);
            this.pulling.Controls.Add((Control)this._txt_pull_la);
            this.pulling.Controls.Add((Control)this._txt_pull_shp);
            this.pulling.Controls.Add((Control)this._txt_pull_propDia);
            this.pulling.Controls.Add((Control)this._txt_pull_nProp);
            this.pulling.Controls.Add((Control)this._txt_tow_diaUnits);
            this.pulling.Controls.Add((Control)this.label14);
            this.pulling.Controls.Add((Control)this.label22);
            this.pulling.Controls.Add((Control)this._txt_tow_laUnits);
            this.pulling.Controls.Add((Control)this._txt_tow_shpUnits);
            this.pulling.Controls.Add((Control)this.label16);
            this.pulling.Controls.Add((Control)this.label17);
            this.pulling.Controls.Add((Control)this.label18);
            this.pulling.Location = new Point(4, 22);
            this.pulling.Name = "pulling";
            this.pulling.Size = new Size(508, 189);
            this.pulling.TabIndex = 2;
            this.pulling.Text = "Towline Pulling";
            this.pulling.UseVisualStyleBackColor = true;
            this.pictureBox3.BackColor = Color.White;
            this.pictureBox3.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox3.Image = (Image)componentResourceManager.GetObject("pictureBox3.Image");
            this.pictureBox3.Location = new Point(252, 6);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(243, 155);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox3.TabIndex = 17;
            this.pictureBox3.TabStop = false;
            this._txt_pull_s.Location = new Point(137, 127);
            this._txt_pull_s.Name = "_txt_pull_s";
            this._txt_pull_s.Size = new Size(54, 20);
            this._txt_pull_s.TabIndex = 4;
            this._txt_pull_la.Location = new Point(137, 101);
            this._txt_pull_la.Name = "_txt_pull_la";
            this._txt_pull_la.Size = new Size(54, 20);
            this._txt_pull_la.TabIndex = 3;
            this._txt_pull_shp.Location = new Point(137, 75);
            this._txt_pull_shp.Name = "_txt_pull_shp";
            this._txt_pull_shp.Size = new Size(54, 20);
            this._txt_pull_shp.TabIndex = 2;
            this._txt_pull_propDia.Location = new Point(137, 49);
            this._txt_pull_propDia.Name = "_txt_pull_propDia";
            this._txt_pull_propDia.Size = new Size(54, 20);
            this._txt_pull_propDia.TabIndex = 1;
            this._txt_pull_nProp.Location = new Point(137, 23);
            this._txt_pull_nProp.Name = "_txt_pull_nProp";
            this._txt_pull_nProp.Size = new Size(54, 20);
            this._txt_pull_nProp.TabIndex = 0;
            this._txt_tow_diaUnits.AutoSize = true;
            this._txt_tow_diaUnits.Location = new Point(197, 52);
            this._txt_tow_diaUnits.Name = "_txt_tow_diaUnits";
            this._txt_tow_diaUnits.Size = new Size(29, 13);
            this._txt_tow_diaUnits.TabIndex = 12;
            this._txt_tow_diaUnits.Text = "units";
            this.label14.AutoSize = true;
            this.label14.Location = new Point(35, 52);
            this.label14.Name = "label14";
            this.label14.Size = new Size(96, 13);
            this.label14.TabIndex = 6;
            this.label14.Text = "Propeller Diameter:";
            this.label22.AutoSize = true;
            this.label22.Location = new Point(73, 130);
            this.label22.Name = "label22";
            this.label22.Size = new Size(58, 13);
            this.label22.TabIndex = 9;
            this.label22.Text = "S Fraction:";
            this._txt_tow_laUnits.AutoSize = true;
            this._txt_tow_laUnits.Location = new Point(197, 104);
            this._txt_tow_laUnits.Name = "_txt_tow_laUnits";
            this._txt_tow_laUnits.Size = new Size(29, 13);
            this._txt_tow_laUnits.TabIndex = 10;
            this._txt_tow_laUnits.Text = "units";
            this._txt_tow_shpUnits.AutoSize = true;
            this._txt_tow_shpUnits.Location = new Point(197, 78);
            this._txt_tow_shpUnits.Name = "_txt_tow_shpUnits";
            this._txt_tow_shpUnits.Size = new Size(29, 13);
            this._txt_tow_shpUnits.TabIndex = 11;
            this._txt_tow_shpUnits.Text = "units";
            this.label16.AutoSize = true;
            this.label16.Location = new Point(15, 78);
            this.label16.Name = "label16";
            this.label16.Size = new Size(116, 13);
            this.label16.TabIndex = 7;
            this.label16.Text = "Shaft Horsepower (ea):";
            this.label17.AutoSize = true;
            this.label17.Location = new Point(73, 104);
            this.label17.Name = "label17";
            this.label17.Size = new Size(58, 13);
            this.label17.TabIndex = 8;
            this.label17.Text = "Lever Arm:";
            this.label18.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label18.AutoSize = true;
            this.label18.Location = new Point(23, 26);
            this.label18.Name = "label18";
            this.label18.Size = new Size(108, 13);
            this.label18.TabIndex = 5;
            this.label18.Text = "Number of Propellers:";
            this.lifting.Controls.Add((Control)this._txt_lift_longLoc);
            this.lifting.Controls.Add((Control)this._txt_lift_longLocUnits);
            this.lifting.Controls.Add((Control)this.label15);
            this.lifting.Controls.Add((Control)this.pictureBox2);
            this.lifting.Controls.Add((Control)this._txt_lift_l);
            this.lifting.Controls.Add((Control)this._txt_lift_lUnits);
            this.lifting.Controls.Add((Control)this.label9);
            this.lifting.Controls.Add((Control)this._txt_lift_weight);
            this.lifting.Controls.Add((Control)this._txt_lift_h);
            this.lifting.Controls.Add((Control)this._txt_lift_weightUnits);
            this.lifting.Controls.Add((Control)this._txt_lift_hUnits);
            this.lifting.Controls.Add((Control)this.label25);
            this.lifting.Controls.Add((Control)this.label26);
            this.lifting.Location = new Point(4, 22);
            this.lifting.Name = "lifting";
            this.lifting.Padding = new Padding(3, 3, 3, 3);
            this.lifting.Size = new Size(508, 189);
            this.lifting.TabIndex = 1;
            this.lifting.Text = "Heavy Lifting";
            this.lifting.UseVisualStyleBackColor = true;
            this._txt_lift_longLoc.Location = new Point(137, 75);
            this._txt_lift_longLoc.Name = "_txt_lift_longLoc";
            this._txt_lift_longLoc.Size = new Size(54, 20);
            this._txt_lift_longLoc.TabIndex = 2;
            this._txt_lift_longLocUnits.AutoSize = true;
            this._txt_lift_longLocUnits.Location = new Point(197, 78);
            this._txt_lift_longLocUnits.Name = "_txt_lift_longLocUnits";
            this._txt_lift_longLocUnits.Size = new Size(29, 13);
            this._txt_lift_longLocUnits.TabIndex = 23;
            this._txt_lift_longLocUnits.Text = "units";
            this.label15.AutoSize = true;
            this.label15.Location = new Point(17, 78);
            this.label15.Name = "label15";
            this.label15.Size = new Size(111, 13);
            this.label15.TabIndex = 22;
            this.label15.Text = "Longitudinal Location:";
            this.pictureBox2.BackColor = Color.White;
            this.pictureBox2.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox2.Image = (Image)componentResourceManager.GetObject("pictureBox2.Image");
            this.pictureBox2.Location = new Point(252, 6);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(243, 155);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 20;
            this.pictureBox2.TabStop = false;
            this._txt_lift_l.Location = new Point(137, 49);
            this._txt_lift_l.Name = "_txt_lift_l";
            this._txt_lift_l.Size = new Size(54, 20);
            this._txt_lift_l.TabIndex = 1;
            this._txt_lift_lUnits.AutoSize = true;
            this._txt_lift_lUnits.Location = new Point(197, 52);
            this._txt_lift_lUnits.Name = "_txt_lift_lUnits";
            this._txt_lift_lUnits.Size = new Size(29, 13);
            this._txt_lift_lUnits.TabIndex = 19;
            this._txt_lift_lUnits.Text = "units";
            this.label9.AutoSize = true;
            this.label9.Location = new Point(28, 52);
            this.label9.Name = "label9";
            this.label9.Size = new Size(103, 13);
            this.label9.TabIndex = 18;
            this.label9.Text = "Distance Off Center:";
            this._txt_lift_weight.Location = new Point(137, 101);
            this._txt_lift_weight.Name = "_txt_lift_weight";
            this._txt_lift_weight.Size = new Size(54, 20);
            this._txt_lift_weight.TabIndex = 3;
            this._txt_lift_h.Location = new Point(137, 23);
            this._txt_lift_h.Name = "_txt_lift_h";
            this._txt_lift_h.Size = new Size(54, 20);
            this._txt_lift_h.TabIndex = 0;
            this._txt_lift_weightUnits.AutoSize = true;
            this._txt_lift_weightUnits.Location = new Point(197, 104);
            this._txt_lift_weightUnits.Name = "_txt_lift_weightUnits";
            this._txt_lift_weightUnits.Size = new Size(29, 13);
            this._txt_lift_weightUnits.TabIndex = 5;
            this._txt_lift_weightUnits.Text = "units";
            this._txt_lift_hUnits.AutoSize = true;
            this._txt_lift_hUnits.Location = new Point(197, 26);
            this._txt_lift_hUnits.Name = "_txt_lift_hUnits";
            this._txt_lift_hUnits.Size = new Size(29, 13);
            this._txt_lift_hUnits.TabIndex = 4;
            this._txt_lift_hUnits.Text = "units";
            this.label25.AutoSize = true;
            this.label25.Location = new Point(58, 104);
            this.label25.Name = "label25";
            this.label25.Size = new Size(73, 13);
            this.label25.TabIndex = 3;
            this.label25.Text = "Weight of Lift:";
            this.label26.AutoSize = true;
            this.label26.Location = new Point(1, 26);
            this.label26.Name = "label26";
            this.label26.Size = new Size(127, 13);
            this.label26.TabIndex = 2;
            this.label26.Text = "Height of Lift (from origin):";
            this.wind.Controls.Add((Control)this.pictureBox1);
            this.wind.Controls.Add((Control)this._txt_wind_speed);
            this.wind.Controls.Add((Control)this._txt_wind_la);
            this.wind.Controls.Add((Control)this._txt_wind_sail);
            this.wind.Controls.Add((Control)this._txt_wind_speedUnits);
            this.wind.Controls.Add((Control)this._txt_wind_laUnits);
            this.wind.Controls.Add((Control)this._txt_wind_sailUnits);
            this.wind.Controls.Add((Control)this.label5);
            this.wind.Controls.Add((Control)this.label4);
            this.wind.Controls.Add((Control)this.label3);
            this.wind.Location = new Point(4, 22);
            this.wind.Name = "wind";
            this.wind.Padding = new Padding(3, 3, 3, 3);
            this.wind.Size = new Size(508, 189);
            this.wind.TabIndex = 0;
            this.wind.Text = "Wind";
            this.wind.UseVisualStyleBackColor = true;
            this.pictureBox1.BackColor = Color.White;
            this.pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox1.Image = (Image)componentResourceManager.GetObject("pictureBox1.Image");
            this.pictureBox1.InitialImage = (Image)componentResourceManager.GetObject("pictureBox1.InitialImage");
            this.pictureBox1.Location = new Point(252, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(243, 155);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 17;
            this.pictureBox1.TabStop = false;
            this._txt_wind_speed.Location = new Point(137, 75);
            this._txt_wind_speed.Name = "_txt_wind_speed";
            this._txt_wind_speed.Size = new Size(54, 20);
            this._txt_wind_speed.TabIndex = 2;
            this._txt_wind_la.Location = new Point(137, 49);
            this._txt_wind_la.Name = "_txt_wind_la";
            this._txt_wind_la.Size = new Size(54, 20);
            this._txt_wind_la.TabIndex = 1;
            this._txt_wind_sail.Location = new Point(137, 23);
            this._txt_wind_sail.Name = "_txt_wind_sail";
            this._txt_wind_sail.Size = new Size(54, 20);
            this._txt_wind_sail.TabIndex = 0;
            this._txt_wind_speedUnits.AutoSize = true;
            this._txt_wind_speedUnits.Location = new Point(197, 78);
            this._txt_wind_speedUnits.Name = "_txt_wind_speedUnits";
            this._txt_wind_speedUnits.Size = new Size(29, 13);
            this._txt_wind_speedUnits.TabIndex = 8;
            this._txt_wind_speedUnits.Text = "units";
            this._txt_wind_laUnits.AutoSize = true;
            this._txt_wind_laUnits.Location = new Point(197, 52);
            this._txt_wind_laUnits.Name = "_txt_wind_laUnits";
            this._txt_wind_laUnits.Size = new Size(29, 13);
            this._txt_wind_laUnits.TabIndex = 6;
            this._txt_wind_laUnits.Text = "units";
            this._txt_wind_sailUnits.AutoSize = true;
            this._txt_wind_sailUnits.Location = new Point(197, 26);
            this._txt_wind_sailUnits.Name = "_txt_wind_sailUnits";
            this._txt_wind_sailUnits.Size = new Size(29, 13);
            this._txt_wind_sailUnits.TabIndex = 4;
            this._txt_wind_sailUnits.Text = "units";
            this.label5.AutoSize = true;
            this.label5.Location = new Point(15, 78);
            this.label5.Name = "label5";
            this.label5.Size = new Size(116, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Nominal Wind Velocity:";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(73, 52);
            this.label4.Name = "label4";
            this.label4.Size = new Size(58, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Lever Arm:";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(16, 26);
            this.label3.Name = "label3";
            this.label3.Size = new Size(115, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Lateral Projected Area:";
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl1.Controls.Add((Control)this.wind);
            this.tabControl1.Controls.Add((Control)this.icing);
            this.tabControl1.Controls.Add((Control)this.lifting);
            this.tabControl1.Controls.Add((Control)this.pulling);
            this.tabControl1.Controls.Add((Control)this.crowding);
            this.tabControl1.Controls.Add((Control)this.turning);
            this.tabControl1.Controls.Add((Control)this.Custom);
            this.tabControl1.Location = new Point(12, 42);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(516, 215);
            this.tabControl1.TabIndex = 1;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            this.Custom.Controls.Add((Control)this.label2);
            this.Custom.Location = new Point(4, 22);
            this.Custom.Name = "Custom";
            this.Custom.Padding = new Padding(3, 3, 3, 3);
            this.Custom.Size = new Size(508, 189);
            this.Custom.TabIndex = 6;
            this.Custom.Text = "Custom";
            this.Custom.UseVisualStyleBackColor = true;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(143, 70);
            this.label2.Name = "label2";
            this.label2.Size = new Size(176, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Define a Custom heeling arm below:";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(33, 17);
            this.label1.Name = "label1";
            this.label1.Size = new Size(38, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Name:";
            this.HmmtName.Location = new Point(92, 14);
            this.HmmtName.Name = "HmmtName";
            this.HmmtName.Size = new Size(159, 20);
            this.HmmtName.TabIndex = 0;
            this._btn_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this._btn_OK.DialogResult = DialogResult.OK;
            this._btn_OK.Location = new Point(287, 365);
            this._btn_OK.Name = "_btn_OK";
            this._btn_OK.Size = new Size(91, 21);
            this._btn_OK.TabIndex = 5;
            this._btn_OK.Text = "OK";
            this._btn_OK.UseVisualStyleBackColor = true;
            this._btn_OK.Click += new EventHandler(this._btn_OK_Click);
            this._btn_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this._btn_Cancel.DialogResult = DialogResult.Cancel;
            this._btn_Cancel.Location = new Point(160, 365);
            this._btn_Cancel.Name = "_btn_Cancel";
            this._btn_Cancel.Size = new Size(91, 21);
            this._btn_Cancel.TabIndex = 4;
            this._btn_Cancel.Text = "Cancel";
            this._btn_Cancel.UseVisualStyleBackColor = true;
            this.HmmtValue.Enabled = false;
            this.HmmtValue.Location = new Point(200, 41);
            this.HmmtValue.Name = "HmmtValue";
            this.HmmtValue.Size = new Size(73, 20);
            this.HmmtValue.TabIndex = 2;
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = (ContainerControl)this;
            this._rb_form.AutoSize = true;
            this._rb_form.Checked = true;
            this._rb_form.Location = new Point(20, 19);
            this._rb_form.Name = "_rb_form";
            this._rb_form.Size = new Size(162, 17);
            this._rb_form.TabIndex = 0;
            this._rb_form.TabStop = true;
            this._rb_form.Text = "Compute from Inputs (Above)";
            this._rb_form.UseVisualStyleBackColor = true;
            this._rb_form.CheckedChanged += new EventHandler(this._rb_custom_CheckedChanged);
            this._rb_max.AutoSize = true;
            this._rb_max.Location = new Point(20, 42);
            this._rb_max.Name = "_rb_max";
            this._rb_max.Size = new Size(168, 17);
            this._rb_max.TabIndex = 1;
            this._rb_max.Text = "Compute from maximum value:";
            this._rb_max.UseVisualStyleBackColor = true;
            this._rb_max.CheckedChanged += new EventHandler(this._rb_custom_CheckedChanged);
            this._rb_custom.AutoSize = true;
            this._rb_custom.Location = new Point(20, 65);
            this._rb_custom.Name = "_rb_custom";
            this._rb_custom.Size = new Size(60, 17);
            this._rb_custom.TabIndex = 3;
            this._rb_custom.Text = "Custom";
            this._rb_custom.UseVisualStyleBackColor = true;
            this._rb_custom.CheckedChanged += new EventHandler(this._rb_custom_CheckedChanged);
            this._txt_maxValueUnits.AutoSize = true;
            this._txt_maxValueUnits.Location = new Point(279, 44);
            this._txt_maxValueUnits.Name = "_txt_maxValueUnits";
            this._txt_maxValueUnits.Size = new Size(29, 13);
            this._txt_maxValueUnits.TabIndex = 5;
            this._txt_maxValueUnits.Text = "units";
            this._txt_customDefined.AutoSize = true;
            this._txt_customDefined.Location = new Point(86, 67);
            this._txt_customDefined.Name = "_txt_customDefined";
            this._txt_customDefined.Size = new Size(50, 13);
            this._txt_customDefined.TabIndex = 4;
            this._txt_customDefined.Text = "(Defined)";
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add((Control)this._rb_max);
            this.groupBox1.Controls.Add((Control)this._rb_custom);
            this.groupBox1.Controls.Add((Control)this._txt_customDefined);
            this.groupBox1.Controls.Add((Control)this.HmmtValue);
            this.groupBox1.Controls.Add((Control)this._txt_maxValueUnits);
            this.groupBox1.Controls.Add((Control)this._rb_form);
            this.groupBox1.Location = new Point(16, 263);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(371, 95);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Computation Method";
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.groupBox2.Controls.Add((Control)this._txt_custCos);
            this.groupBox2.Controls.Add((Control)this._rb_cosCustom);
            this.groupBox2.Controls.Add((Control)this._rb_cos);
            this.groupBox2.Controls.Add((Control)this._rb_const);
            this.groupBox2.Location = new Point(393, 263);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(131, 95);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Distribution";
            this._txt_custCos.Location = new Point(64, 60);
            this._txt_custCos.Name = "_txt_custCos";
            this._txt_custCos.Size = new Size(46, 20);
            this._txt_custCos.TabIndex = 3;
            this._rb_cosCustom.AutoSize = true;
            this._rb_cosCustom.Location = new Point(20, 63);
            this._rb_cosCustom.Name = "_rb_cosCustom";
            this._rb_cosCustom.Size = new Size(48, 17);
            this._rb_cosCustom.TabIndex = 2;
            this._rb_cosCustom.TabStop = true;
            this._rb_cosCustom.Text = "cos^";
            this._rb_cosCustom.UseVisualStyleBackColor = true;
            this._rb_cosCustom.CheckedChanged += new EventHandler(this._rb_const_CheckedChanged);
            this._rb_cos.AutoSize = true;
            this._rb_cos.Checked = true;
            this._rb_cos.Location = new Point(20, 42);
            this._rb_cos.Name = "_rb_cos";
            this._rb_cos.Size = new Size(54, 17);
            this._rb_cos.TabIndex = 1;
            this._rb_cos.TabStop = true;
            this._rb_cos.Text = "cos^2";
            this._rb_cos.UseVisualStyleBackColor = true;
            this._rb_cos.CheckedChanged += new EventHandler(this._rb_const_CheckedChanged);
            this._rb_const.AutoSize = true;
            this._rb_const.Location = new Point(20, 19);
            this._rb_const.Name = "_rb_const";
            this._rb_const.Size = new Size(67, 17);
            this._rb_const.TabIndex = 0;
            this._rb_const.TabStop = true;
            this._rb_const.Text = "Constant";
            this._rb_const.UseVisualStyleBackColor = true;
            this._rb_const.CheckedChanged += new EventHandler(this._rb_const_CheckedChanged);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(539, 398);
            this.Controls.Add((Control)this._btn_Cancel);
            this.Controls.Add((Control)this._btn_OK);
            this.Controls.Add((Control)this.HmmtName);
            this.Controls.Add((Control)this.label1);
            this.Controls.Add((Control)this.tabControl1);
            this.Controls.Add((Control)this.groupBox1);
            this.Controls.Add((Control)this.groupBox2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewHeelingArmForm";
            this.ShowIcon = false;
            this.Text = "Heeling Arm Definition";
            this.HelpButtonClicked += new CancelEventHandler(this.NewHeelingArmForm_HelpButtonClicked);
            this.Load += new EventHandler(this.NewHeelingArmForm_Load);
            this.HelpRequested += new HelpEventHandler(this.NewHeelingArmForm_HelpRequested);
            this.icing.ResumeLayout(false);
            this.icing.PerformLayout();
            ((ISupportInitialize)this.pictureBox6).EndInit();
            this.turning.ResumeLayout(false);
            this.turning.PerformLayout();
            ((ISupportInitialize)this.pictureBox5).EndInit();
            this.crowding.ResumeLayout(false);
            this.crowding.PerformLayout();
            ((ISupportInitialize)this.pictureBox4).EndInit();
            this.pulling.ResumeLayout(false);
            this.pulling.PerformLayout();
            ((ISupportInitialize)this.pictureBox3).EndInit();
            this.lifting.ResumeLayout(false);
            this.lifting.PerformLayout();
            ((ISupportInitialize)this.pictureBox2).EndInit();
            this.wind.ResumeLayout(false);
            this.wind.PerformLayout();
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.Custom.ResumeLayout(false);
            this.Custom.PerformLayout();
            ((ISupportInitialize)this.errorProvider).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		/// <summary>
		/// This is both the input and the result. Set it before ShowDialog to edit an arm, and read
		/// it after OK. After Cancel it holds whatever was last assigned, which can be a partly
		/// built arm from an OK attempt that failed.
		/// </summary>
		public heeling_arm Ha
		{
			get
			{
				return this.heelingArm;
			}
			set
			{
				this.heelingArm = value;
			}
		}

		private heeling_arm heelingArm;

		/// <summary>
		/// This is static, so it is shared across form instances.
		/// </summary>
		private static bool isUpdating;

		/// <summary>
		/// Maps each curve point's key to its value. It starts empty so DefineCustomValues can
		/// always copy it.
		/// </summary>
		private Dictionary<double, double> customValues = new Dictionary<double, double>();

		/// <summary>
		/// This is taken when the form is constructed, before the constructor body runs, and Load
		/// reads it for the unit labels.
		/// </summary>
		private readonly UnitsManager units = OrcaManager.GetInstance().GetUnits();

		private IContainer components;

		private TabPage icing;

		private TabPage turning;

		private TabPage crowding;

		private TabPage pulling;

		private TabPage lifting;

		private TabPage wind;

		/// <summary>
		/// Tab names drive which builder is used, and the selected index drives the saved HaType.
		/// </summary>
		private TabControl tabControl1;

		private Label label1;

		private TextBox HmmtName;

		private Button _btn_OK;

		private Label label5;

		private Label label4;

		private Label label3;

		private Button _btn_Cancel;

		private Label _txt_wind_speedUnits;

		private Label _txt_wind_laUnits;

		private Label _txt_wind_sailUnits;

		private Label _txt_tow_diaUnits;

		private Label label14;

		private Label label22;

		private Label _txt_tow_laUnits;

		private Label _txt_tow_shpUnits;

		private Label label16;

		private Label label17;

		private Label label18;

		private Label _txt_lift_weightUnits;

		private Label _txt_lift_hUnits;

		private Label label25;

		private Label label26;

		private Label _txt_crowd_weightUnits;

		private Label _txt_crowd_laUnits;

		private Label label31;

		private Label label32;

		private Label _txt_ice_laUnits;

		private Label _txt_turn_radiusUnits;

		private Label _txt_turn_speedUnits;

		private Label _txt_turn_laUnits;

		private Label label36;

		private Label label37;

		private Label label38;

		private TextBox _txt_ice_sail;

		private TextBox _txt_turn_radius;

		private TextBox _txt_turn_speed;

		private TextBox _txt_turn_la;

		private TextBox _txt_crowd_weight;

		private TextBox _txt_crowd_la;

		private TextBox _txt_pull_s;

		private TextBox _txt_pull_la;

		private TextBox _txt_pull_shp;

		private TextBox _txt_pull_propDia;

		private TextBox _txt_pull_nProp;

		private TextBox _txt_lift_weight;

		private TextBox _txt_lift_h;

		private TextBox _txt_wind_speed;

		private TextBox _txt_wind_la;

		private TextBox _txt_wind_sail;

		private TextBox HmmtValue;

		/// <summary>
		/// Besides showing icons, the error text on the OK button is how the builders report a
		/// parse failure to _btn_OK_Click.
		/// </summary>
		private ErrorProvider errorProvider;

		private RadioButton _rb_custom;

		private RadioButton _rb_max;

		private RadioButton _rb_form;

		private Label _txt_maxValueUnits;

		/// <summary>
		/// This label doubles as the "curve defined" flag: empty means no curve.
		/// </summary>
		private Label _txt_customDefined;

		private GroupBox groupBox1;

		private GroupBox groupBox2;

		private RadioButton _rb_cos;

		private RadioButton _rb_const;

		private TextBox _txt_custCos;

		/// <summary>
		/// This button is shown only in max-value mode. The mode handler also uses its visibility
		/// to tell which mode is already set up.
		/// </summary>
		private RadioButton _rb_cosCustom;

		private Label label6;

		private Label label8;

		private Label label11;

		private TextBox _txt_ice_weight;

		private Label _txt_ice_weightUnits;

		private Label label10;

		private TextBox _txt_ice_speed;

		private Label _txt_ice_speedUnits;

		private TextBox _txt_ice_la;

		private Label _txt_ice_saUnits;

		private TabPage Custom;

		private Label label2;

		private TextBox _txt_lift_l;

		private Label _txt_lift_lUnits;

		private Label label9;

		private TextBox _txt_ice_Ht;

		private Label _txt_ice_iceLaUnits;

		private Label label12;

		private PictureBox pictureBox1;

		private PictureBox pictureBox6;

		private PictureBox pictureBox5;

		private PictureBox pictureBox4;

		private PictureBox pictureBox3;

		private PictureBox pictureBox2;

		private TextBox _txt_ice_longLoc;

		private Label _txt_ice_longLocUnits;

		private Label label13;

		private TextBox _txt_lift_longLoc;

		private Label _txt_lift_longLocUnits;

		private Label label15;
	}
}
