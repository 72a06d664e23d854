/*
 * Event handlers for the ship hull wizard form. They keep each length parameter's text box and
 * track bar in step, refresh the hull preview when an input or preview checkbox changes, open the
 * help topic, and enable or disable dependent controls. AdjustParameter finds a parameter by
 * matching the sender's name against the parallel _lengthTextBoxes and _lengthTrackBars arrays.
 * _actualLengths holds each base value and _sliderLengths the value added per track step. Dragging
 * a track bar writes base plus offset into the text box; releasing it or leaving the text box
 * makes the text value the new base and re-centres the track.
 */
namespace Pritatia.Forms
{
	using Pritatia.HullAssistant;
	using Pritatia.PlugIn;
	using System;
	using System.Globalization;
	using System.IO;
	using System.Windows.Forms;
	using FenleLio.Framework;

	public partial class ShipWizardForm : WizardFormImpl<ShipAssistant>
	{
		/// <summary>
		/// Move Parameter Track Bar Slider
		/// </summary>
		/// <param name="sender">sender references the control that raised this event</param>
		/// <param name="genChange">Recompute the track step from the current value</param>
		/// <param name="doTrack">Update Track From Text Box Value</param>
		private void AdjustParameter(object sender, Boolean genChange = false, Boolean doTrack = false)
		{
			String name = "";
			Int32 trackidx = -1;

			try
			{
				// GetType is compared exactly, so a control derived from TextBox or TrackBar
				// leaves name empty and the method returns without doing anything.
				if (sender.GetType() == typeof(TextBox))                  //Input is a Text box (sender is a text box)
					name = ((TextBox)sender).Name;
				else if (sender.GetType() == typeof(TrackBar))            //Input is the last moved TrackBar control
					name = ((TrackBar)sender).Name;

				if (name == "")
					return;

				// The two arrays are indexed together, so _lengthTrackBars must be at least as
				// long as _lengthTextBoxes; the loop does not break, so the last matching index
				// wins.
				for (Int32 textidx = 0; textidx < this._lengthTextBoxes.Length; textidx++)
				{
					if (_lengthTextBoxes[textidx].Name == name)
						trackidx = textidx;
					else if (_lengthTrackBars[textidx].Name == name)
						trackidx = textidx;
				}
				if (trackidx == -1)
					return;

				// A step of at least 0.02 lets the slider change the value even when the base
				// length is zero or very small.
				if (0.02 > _sliderLengths[trackidx])
					_sliderLengths[trackidx] = 0.02;

				if (doTrack)
				{
					// Position 5 is the centre and means zero offset; the parsed text then becomes
					// the base, and a parse failure jumps to the catch block.
					_lengthTrackBars[trackidx].Value = 5;                         // Move Track to Center
					_actualLengths[trackidx] = Double.Parse(_lengthTextBoxes[trackidx].Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture);
				}
				else
				{
					// For base 10, step 0.4 and track at 7, the text becomes 10 + (7 - 5) * 0.4 =
					// 10.8, rounded to 8 decimals.
					_lengthTextBoxes[trackidx].Text = Math.Round((_actualLengths[trackidx] + (((double)_lengthTrackBars[trackidx].Value - 5) * _sliderLengths[trackidx])), 8).ToString(FenleLio.Framework.Globalization.CurrentCulture);
				}

				// The step becomes one twenty-fifth of the base's magnitude, so base 10 gives 0.4;
				// this runs after the 0.02 floor, so a zero base yields step 0 until the next call
				// raises it.
				if (genChange)
					_sliderLengths[trackidx] = Math.Round(Math.Abs(_actualLengths[trackidx]) / 25, 3);

				this.ValidateInput(_lengthTextBoxes[trackidx]);
			}
			catch (Exception e)
			{
				// Errors are only written to the console, and the ValidateInput call above is
				// skipped for that input.
				Console.WriteLine(e.Message);
			}
		}

		private void _trackBulbWidth_MouseUp(Object sender, EventArgs e)
		{
			// Releasing the slider rebases on the shown value, so the next drag offsets from
			// there.
			AdjustParameter(sender, doTrack: true);
		}

		private void _trackBulbWidth_Scroll(Object sender, EventArgs e)
		{
			// While dragging, only the text box is rewritten; the base stays fixed.
			AdjustParameter(sender);
			Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
		}

		private void _txtBulbLength_Leave(Object sender, EventArgs e)
		{
			// Leaving the text box both rebases and recomputes the step from the typed value;
			// ValidateInput here also runs when AdjustParameter returned early or failed.
			AdjustParameter(sender, genChange: true, doTrack: true);
			ValidateInput(sender);
			Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
		}

		private void _chkPreviewHull_CheckedChanged(Object sender, EventArgs e)
		{
			Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
		}

		private void _chkPreviewSections_CheckedChanged(Object sender, EventArgs e)
		{
			Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
		}

		private void _chkPreviewHydros_CheckedChanged(Object sender, EventArgs e)
		{
			// Unlike the other preview checkboxes, this handler passes a sixth argument of false.
			Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false, false);
		}

		private void _chkPreviewNet_CheckedChanged(Object sender, EventArgs e)
		{
			Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false);
		}

		private void ShipWizardForm_HelpButtonClicked(Object sender, System.ComponentModel.CancelEventArgs e)
		{
			String helpFilePath;
			// The help file is found beside the plug-in assembly; three handlers open the same
			// topic.
			helpFilePath = String.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			Help.ShowHelp(this, helpFilePath, HelpNavigator.Topic, "orca_quickstart_hull_assistants.htm");
			// Cancelling stops the form from entering its default context-help mode after the help
			// button opens the file.
			e.Cancel = true;
		}

		private void ShipWizardForm_HelpRequested(Object sender, HelpEventArgs e)
		{
			String helpFilePath;
			helpFilePath = String.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			Help.ShowHelp(this, helpFilePath, HelpNavigator.Topic, "orca_quickstart_hull_assistants.htm");
		}

		protected void _lnkParameterDefinitions_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
		{
			String helpFilePath;
			helpFilePath = String.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			Help.ShowHelp(this, helpFilePath, HelpNavigator.Topic, "orca_quickstart_hull_assistants.htm");
		}

		private void _chkCustomSections_CheckedChanged(Object sender, EventArgs e)
		{
			// The sections button is usable only while custom sections are on, and the flag is
			// kept in _customSections.
			this._btnSections.Enabled = this._chkCustomSections.Checked;
			this._customSections = this._chkCustomSections.Checked;
			this.Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false, false);
		}

		private void _btnSections_Click(Object sender, EventArgs e)
		{
			this.DefineCustomSections();
			this.Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false, false);
		}

		private void UpdateBulbControlsEnabled()
		{
			Boolean enabled = this._chkBulbEnabled.Checked;
			this._txtBulbLength.Enabled = enabled;
			this._txtBulbWidth.Enabled = enabled;
			this._trackBulbLength.Enabled = enabled;
			this._trackBulbWidth.Enabled = enabled;

			this._txtBulbHeight.Enabled = enabled;
			this._trackBulbHeight.Enabled = enabled;
			this._txtBulbCutwaterHeight.Enabled = enabled;
			this._trackBulbCutwaterHeight.Enabled = enabled;

			this._txtBulbFullnessHi.Enabled = enabled;
			this._trackBulbFullnessHi.Enabled = enabled;
			this._txtBulbFullnessLo.Enabled = enabled;
			this._trackBulbFullnessLo.Enabled = enabled;
			// Tip height controls also need the tip height checkbox cleared, the same rule
			// _chkBulbTipHeight_CheckedChanged applies.
			this._txtBulbTipHeight.Enabled = enabled && !this._chkBulbTipHeight.Checked;
			this._trackBulbTipHeight.Enabled = enabled && !this._chkBulbTipHeight.Checked;
			this._txtBulbTipFullness.Enabled = enabled;
			this._trackBulbTipFullness.Enabled = enabled;
			this._txtBulbFairingFactor.Enabled = enabled;
			this._txtBulbBottomProfile.Enabled = enabled;
			this._trackBulbBottomProfile.Enabled = enabled;
			this._trackBulbFairingFactor.Enabled = enabled;
		}

		private void _chkBulbEnabled_CheckedChanged(Object sender, EventArgs e)
		{
			UpdateBulbControlsEnabled();
			// Inputs are re-validated because the set of enabled bulb controls has changed.
			ValidateInput(null);
			Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false, true);
		}

		private void _chkBulbTipHeight_CheckedChanged(Object sender, EventArgs e)
		{
			this._txtBulbTipHeight.Enabled = this._chkBulbEnabled.Checked && !this._chkBulbTipHeight.Checked;
			this._trackBulbTipHeight.Enabled = this._chkBulbEnabled.Checked && !this._chkBulbTipHeight.Checked;
			ValidateInput(null);
			Preview(_chkPreviewHull.Checked, _chkPreviewSections.Checked, _chkPreviewHydros.Checked, _chkPreviewNet.Checked, false, false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			// Only when disposing is true are the designer components released; the base class is
			// called in both cases.
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
