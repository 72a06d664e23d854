using System;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Resources;
using DevAge.Windows.Forms;
using Pritatia.HullAssistant;

namespace Pritatia.Forms
{
	/// <summary>
	/// The basic Wizard form.
	/// </summary>
	public partial class ShipWizardForm : WizardFormImpl<Pritatia.HullAssistant.ShipAssistant>
	{
		#region Properties

		/// <summary>
		/// Get a list of the parameters for this ship hull form from the UI.
		/// </summary>
		public override System.Collections.Generic.IDictionary<string, object> Parameters
		{
			// Builds a new dictionary from the current text boxes, check boxes and scroll bars on
			// every read, so the caller gets a snapshot of the form rather than a live view. Each
			// key's text is parsed with the culture from Globalization.CurrentCulture, the same
			// culture the setter formats with, so text written by the setter uses separators this
			// getter accepts.
			get
			{
				// All parsing shares one try block, so a single bad field makes the whole result
				// null. The caller never receives a dictionary that has only some of the keys.
				try
				{
					// NumberStyles.Float accepts surrounding white space, a leading sign, a
					// decimal point and an exponent such as "1.5e2", but no thousands separators.
					// An empty box makes double.Parse throw, so every numeric box must hold text.
					// The key names must match the ones the setter looks up. Some keys differ from
					// their control names: "StationMaxArea" comes from _txtXAx and "BulbTipWidth"
					// from _txtBulbTipFullness. The two bulb flags are stored as bool and the two
					// mesh counts as int, not double.
					var parameters = new System.Collections.Generic.Dictionary<string, object>()
					{
						// Main Form
						{"LengthOnDeck", double.Parse(_txtLOD.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BeamOnDeck", double.Parse(_txtBOD.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BeamAtTransom", double.Parse(_txtBeamTransom.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BowDepth", double.Parse(_txtDepthBow.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"TransomDepth", double.Parse(_txtDepthTrns.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"Draft", double.Parse(_txtDraft.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"TransomHeight", double.Parse(_txtHeightTransom.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"DeckTaperAft", double.Parse(_txtDkTaperAft.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"DeckTaperFwd", double.Parse(_txtDkTaperFwd.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"KeelRisePt", double.Parse(_txtKeelRisePt.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"KeelRiseRateFwd", double.Parse(_txtKeelRiseRateFwd.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"KeelRiseRateAft", double.Parse(_txtKeelRiseRateAft.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"StemRake", double.Parse(_txtStemRake.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"TransomRake", double.Parse(_txtTransomRake.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"DeadriseMid", double.Parse(_txtDeadriseMid.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"DeadriseAft", double.Parse(_txtDeadriseAft.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"DeadriseFwd", double.Parse(_txtDeadriseFwd.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"SectionTightnessMid", double.Parse(_txtTightMid.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"SectionTightnessAft", double.Parse(_txtTightAft.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"SectionTightnessFwd", double.Parse(_txtTightFwd.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"FlareMid", double.Parse(_txtFlareMid.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"FlareAft", double.Parse(_txtFlareAft.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"FlareFwd", double.Parse(_txtFlareFwd.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"SlopeMid", double.Parse(_txtSlopeMid.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"SlopeAft", double.Parse(_txtSlopeAft.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"SlopeFwd", double.Parse(_txtSlopeFwd.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"StationMaxArea", double.Parse(_txtXAx.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BowRounding", double.Parse(_txtBowRound.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BowCurvature", double.Parse(_txtBowCurve.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"ForefootShape", double.Parse(_txtForefoot.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"PrismaticControl", double.Parse(_txtPrism.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"SheerHeight", double.Parse(_txtSheerHght.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"SheerHeightPosition", double.Parse(_txtSheerHghtPos.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						// Bulb
						{"BulbEnabled", _chkBulbEnabled.Checked},
						{"BulbUseDefaultTipHeight", _chkBulbTipHeight.Checked},
						{"BulbLength", double.Parse(_txtBulbLength.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BulbFullnessLo", double.Parse(_txtBulbFullnessLo.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BulbFullnessHi", double.Parse(_txtBulbFullnessHi.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BulbWidth", double.Parse(_txtBulbWidth.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BulbHeight", double.Parse(_txtBulbHeight.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BulbCutHeight", double.Parse(_txtBulbCutwaterHeight.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BulbTipHeight", double.Parse(_txtBulbTipHeight.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BulbTipWidth", double.Parse(_txtBulbTipFullness.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BulbFairing", double.Parse(_txtBulbFairingFactor.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						{"BulbBottomProfile", double.Parse(_txtBulbBottomProfile.Text, NumberStyles.Float, Globalization.CurrentCulture)},
						// Mesh Density
						{"NRows", Convert.ToInt32(_sb_Rows.Value, Globalization.CurrentCulture)},
						{"NCols", Convert.ToInt32(_sb_Cols.Value, Globalization.CurrentCulture)},
					};
					// The dictionary holds every key listed above. On this path none of the keys
					// is missing or null.
					return parameters;
				}
				catch
				{
					// The catch has no filter, so any exception from a parse or a conversion ends
					// here. The dialog does not say which field failed.
					MessageBox.Show("Error trying to interpret one or more Hull Assistant parameters.\nPlease check all assistant input values.", "Hull Assistant Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// Null is the getter's failure signal, so callers must check for it before
					// they read keys.
					return null;
				}
			}
			// Applies only the keys that are present, so a partial dictionary updates just those
			// controls and leaves all others as they were. Nine of the values are also copied into
			// _actualLengths and _sliderLengths at fixed indexes. The six main-hull lengths use
			// indexes 0 to 5, and BulbLength, BulbWidth and BulbHeight use 6, 7 and 8.
			set
			{
				// A null dictionary is ignored without a message, which differs from the getter,
				// where failure shows a dialog.
				if (value == null) return;
				// Each value is unboxed with a direct cast, so it must be a boxed double, bool or
				// int exactly as the getter produces. A boxed int under a double key, for example,
				// throws InvalidCastException. Keys handled before the failing one stay applied
				// and the rest are skipped, so the form can end up partly updated.
				try
				{
					// Main Form
					if (value.TryGetValue("LengthOnDeck", out var parameter)) { _txtLOD.Text = ((double) parameter).ToString(Globalization.CurrentCulture); _actualLengths[0] = (double) parameter; _sliderLengths[0] = Math.Round(Math.Abs((double) parameter) / 25d, 3); }
					// The slider figure is the absolute value divided by 25 and rounded to three
					// decimals. A beam of 12.34 gives 0.4936, which is stored as 0.494, and -12.34
					// gives the same slider value while _actualLengths keeps the sign.
					if (value.TryGetValue("BeamOnDeck", out parameter)) { _txtBOD.Text = ((double) parameter).ToString(Globalization.CurrentCulture); _actualLengths[1] = (double) parameter; _sliderLengths[1] = Math.Round(Math.Abs((double) parameter) / 25d, 3); }
					if (value.TryGetValue("BowDepth", out parameter)) { _txtDepthBow.Text = ((double) parameter).ToString(Globalization.CurrentCulture); _actualLengths[2] = (double) parameter; _sliderLengths[2] = Math.Round(Math.Abs((double) parameter) / 25d, 3); }
					if (value.TryGetValue("TransomDepth", out parameter)) { _txtDepthTrns.Text = ((double) parameter).ToString(Globalization.CurrentCulture); _actualLengths[3] = (double) parameter; _sliderLengths[3] = Math.Round(Math.Abs((double) parameter) / 25d, 3); }
					if (value.TryGetValue("Draft", out parameter)) { _txtDraft.Text = ((double) parameter).ToString(Globalization.CurrentCulture); _actualLengths[4] = (double) parameter; _sliderLengths[4] = Math.Round(Math.Abs((double) parameter) / 25d, 3); }
					// TransomHeight is the last main-hull value mirrored into the arrays, at index
					// 5.
					if (value.TryGetValue("TransomHeight", out parameter)) { _txtHeightTransom.Text = ((double) parameter).ToString(Globalization.CurrentCulture); _actualLengths[5] = (double) parameter; _sliderLengths[5] = Math.Round(Math.Abs((double) parameter) / 25d, 3); }
					// BeamAtTransom and the keys after it only update their text box and have no
					// slot in _actualLengths or _sliderLengths.
					if (value.TryGetValue("BeamAtTransom", out parameter)) { _txtBeamTransom.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("DeckTaperAft", out parameter)) { _txtDkTaperAft.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("DeckTaperFwd", out parameter)) { _txtDkTaperFwd.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("KeelRisePt", out parameter)) { _txtKeelRisePt.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("KeelRiseRateFwd", out parameter)) { _txtKeelRiseRateFwd.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("KeelRiseRateAft", out parameter)) { _txtKeelRiseRateAft.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("StemRake", out parameter)) { _txtStemRake.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("TransomRake", out parameter)) { _txtTransomRake.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("DeadriseMid", out parameter)) { _txtDeadriseMid.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("DeadriseAft", out parameter)) { _txtDeadriseAft.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("DeadriseFwd", out parameter)) { _txtDeadriseFwd.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("SectionTightnessMid", out parameter)) { _txtTightMid.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("SectionTightnessAft", out parameter)) { _txtTightAft.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("SectionTightnessFwd", out parameter)) { _txtTightFwd.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("FlareMid", out parameter)) { _txtFlareMid.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("FlareAft", out parameter)) { _txtFlareAft.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("FlareFwd", out parameter)) { _txtFlareFwd.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("SlopeMid", out parameter)) { _txtSlopeMid.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("SlopeAft", out parameter)) { _txtSlopeAft.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("SlopeFwd", out parameter)) { _txtSlopeFwd.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					// "StationMaxArea" is written into _txtXAx, the same control the getter reads
					// it from.
					if (value.TryGetValue("StationMaxArea", out parameter)) { _txtXAx.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("BowRounding", out parameter)) { _txtBowRound.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("BowCurvature", out parameter)) { _txtBowCurve.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("ForefootShape", out parameter)) { _txtForefoot.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("PrismaticControl", out parameter)) { _txtPrism.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("SheerHeight", out parameter)) { _txtSheerHght.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("SheerHeightPosition", out parameter)) { _txtSheerHghtPos.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					// Bulb
					if (value.TryGetValue("BulbEnabled", out parameter)) { _chkBulbEnabled.Checked = (bool) parameter; }
					// BulbLength, BulbWidth and BulbHeight continue the array slots at 6, 7 and 8,
					// using the same divide-by-25 slider rule as the hull lengths.
					if (value.TryGetValue("BulbLength", out parameter)) { _txtBulbLength.Text = ((double) parameter).ToString(Globalization.CurrentCulture); _actualLengths[6] = (double) parameter; _sliderLengths[6] = Math.Round(Math.Abs((double) parameter) / 25d, 3); }
					if (value.TryGetValue("BulbWidth", out parameter)) { _txtBulbWidth.Text = ((double) parameter).ToString(Globalization.CurrentCulture); _actualLengths[7] = (double) parameter; _sliderLengths[7] = Math.Round(Math.Abs((double) parameter) / 25d, 3); }
					// The default-tip-height flag is applied between BulbWidth and BulbHeight.
					// This order is unlike the getter's, which does not matter for a dictionary.
					if (value.TryGetValue("BulbUseDefaultTipHeight", out parameter)) { _chkBulbTipHeight.Checked = (bool) parameter; }
					if (value.TryGetValue("BulbHeight", out parameter)) { _txtBulbHeight.Text = ((double) parameter).ToString(Globalization.CurrentCulture); _actualLengths[8] = (double) parameter; _sliderLengths[8] = Math.Round(Math.Abs((double) parameter) / 25d, 3); }
					if (value.TryGetValue("BulbFullnessLo", out parameter)) { _txtBulbFullnessLo.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("BulbFullnessHi", out parameter)) { _txtBulbFullnessHi.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("BulbCutHeight", out parameter)) { _txtBulbCutwaterHeight.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("BulbTipHeight", out parameter)) { _txtBulbTipHeight.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					// "BulbTipWidth" maps onto _txtBulbTipFullness, matching the getter.
					if (value.TryGetValue("BulbTipWidth", out parameter)) { _txtBulbTipFullness.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("BulbFairing", out parameter)) { _txtBulbFairingFactor.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					if (value.TryGetValue("BulbBottomProfile", out parameter)) { _txtBulbBottomProfile.Text = ((double) parameter).ToString(Globalization.CurrentCulture); }
					// Mesh Density
					if (value.TryGetValue("NRows", out parameter)) { _sb_Rows.Value = (int) parameter; }
					// Both mesh counts must be boxed ints, because a boxed double or long fails
					// the (int) cast and lands in the catch.
					if (value.TryGetValue("NCols", out parameter)) { _sb_Cols.Value = (int) parameter; }

					// Runs once after every present key has been written, so it sees the full new
					// state of the form. If any cast or assignment above throws, this call is
					// skipped.
					ValidateInput(null);
				}
				catch (Exception x)
				{
					// The message goes to the console as well as to the dialog below.
					Console.WriteLine(x.Message);
					// The dialog appends the exception text, which names the kind of failure (for
					// example an invalid cast) but not which key caused it.
					MessageBox.Show("Invalid parameter sent to Hull Assistant Form.\n" + x.Message, "Hull Assistant Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}	
		#endregion
	}
}
