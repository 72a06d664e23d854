/*
 * Checks the ship wizard's numeric text boxes and reports problems through _errorProvider, either
 * for one box or, when given null, for every box in one pass. Each check parses one box with
 * ValidateDouble_AtLeast or ValidateDouble_GreaterThan. Most checks then hand the parsed number,
 * together with a trackbar, to SynchTrackbar. All outcomes are folded into one flag for the
 * caller, and the bulb fields take part only while the bulb checkbox is ticked.
 */
using System.Windows.Forms;

namespace Pritatia.Forms
{
    public partial class ShipWizardForm : Pritatia.Forms.WizardFormImpl<Pritatia.HullAssistant.ShipAssistant>
    {
        /// <summary>
        /// Pass null to check every field in one call, or pass one of the text boxes to check just
        /// that box. Any other object matches no branch, so nothing is checked and the method
        /// returns true. A bulb box passed while _chkBulbEnabled is unchecked also falls through
        /// every branch and returns true.
        /// </summary>
        protected override bool ValidateInput(object txtBox)
        {
            // _validating is true only while this method runs, and it is cleared just before the
            // return.
            _validating = true;
            // Starts true and is only ever narrowed with &=, so one failed field makes the whole
            // result false. The &= operator on bool does not short-circuit, so every later
            // validator still runs and receives _errorProvider after an earlier failure. For
            // example, if both _txtDraft and _txtLOD fail, both checks still execute and the
            // result is false.
            bool inputIsValid = true;
            // One out target is shared by every check. Each block writes it through its own
            // validator call immediately before SynchTrackbar reads it, so a trackbar always
            // receives the value produced for its own box, never one left over from an earlier
            // field.
            double value;

            // The first six fields have no trackbar, so only the validator result is used. Their
            // bounds differ: transom height and transom depth use the AtLeast form with 0; bow
            // depth, BOD and LOD use the GreaterThan form with 0; draft passes double.MinValue.
            if (txtBox == null || txtBox == _txtHeightTransom) inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtHeightTransom, 0, double.MaxValue, out value);
            if (txtBox == null || txtBox == _txtDraft) inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtDraft, double.MinValue, double.MaxValue, out value);
            if (txtBox == null || txtBox == _txtDepthBow) inputIsValid &= ValidateDouble_GreaterThan(_errorProvider, _txtDepthBow, 0, double.MaxValue, out value);
            if (txtBox == null || txtBox == _txtDepthTrns) inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtDepthTrns, 0, double.MaxValue, out value);
            if (txtBox == null || txtBox == _txtBOD) inputIsValid &= ValidateDouble_GreaterThan(_errorProvider, _txtBOD, 0, double.MaxValue, out value);
            if (txtBox == null || txtBox == _txtLOD) inputIsValid &= ValidateDouble_GreaterThan(_errorProvider, _txtLOD, 0, double.MaxValue, out value);
            // From here on, each block validates a box and then calls SynchTrackbar with the
            // resulting value. That call happens even when validation failed, because nothing
            // checks the returned flag before it. Unless noted below, the deck taper, deadrise,
            // tightness, flare, slope, keel and bow blocks pass 10, 0, 10 as the last three
            // arguments.
            if (txtBox == null || txtBox == _txtDkTaperAft)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtDkTaperAft, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackDkTaperAft, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtDkTaperFwd)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtDkTaperFwd, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackDkTaperFwd, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtDeadriseAft)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtDeadriseAft, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackDeadriseAft, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtDeadriseMid)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtDeadriseMid, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackDeadriseMid, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtDeadriseFwd)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtDeadriseFwd, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackDeadriseFwd, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtTightAft)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtTightAft, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackSecTightAft, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtTightMid)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtTightMid, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackSecTightMid, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtTightFwd)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtTightFwd, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackSecTightFwd, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtFlareAft)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtFlareAft, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackFlareAft, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtFlareMid)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtFlareMid, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackFlareMid, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtFlareFwd)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtFlareFwd, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackFlareFwd, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtSlopeAft)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtSlopeAft, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackSlopeAft, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtSlopeMid)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtSlopeMid, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackSlopeMid, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtSlopeFwd)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtSlopeFwd, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackSlopeFwd, 10, 0, 10);
            }
            // _txtXAx is the only box in this run checked with the GreaterThan form and a 0 bound.
            // Its trackbar also gets 20, 0, 20 instead of 10, 0, 10.
            if (txtBox == null || txtBox == _txtXAx)
            {
                inputIsValid &= ValidateDouble_GreaterThan(_errorProvider, _txtXAx, 0, double.MaxValue, out value);
                SynchTrackbar(value, _trackXAx, 20, 0, 20);
            }
            if (txtBox == null || txtBox == _txtKeelRisePt)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtKeelRisePt, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackKeelRisePt, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtKeelRiseRateAft)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtKeelRiseRateAft, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackKeelRiseRateAft, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtKeelRiseRateFwd)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtKeelRiseRateFwd, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackKeelRiseRateFwd, 10, 0, 10);
            }
            // Transom beam uses the GreaterThan form but with double.MinValue as the bound, unlike
            // every other GreaterThan call here, which passes 0.
            if (txtBox == null || txtBox == _txtBeamTransom)
            {
                inputIsValid &= ValidateDouble_GreaterThan(_errorProvider, _txtBeamTransom, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackTransomBeam, 10, 0, 10);
            }
            // Stem rake and transom rake are the only calls that pass 1.0 and a negative lower
            // argument to SynchTrackbar: -45 to 45 here, and -20 to 20 for transom rake below.
            if (txtBox == null || txtBox == _txtStemRake)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtStemRake, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackStemRake, 1.0, -45, 45);
            }
            if (txtBox == null || txtBox == _txtTransomRake)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtTransomRake, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackTransomRake, 1.0, -20, 20);
            }
            if (txtBox == null || txtBox == _txtBowRound)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBowRound, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackBowRound, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtBowCurve)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBowCurve, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackBowCurve, 10, 0, 10);
            }
            if (txtBox == null || txtBox == _txtForefoot)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtForefoot, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackForefoot, 10, 0, 10);
            }
            // Prism passes 20, 0, 20 to SynchTrackbar, as do _txtXAx and the sheer height position
            // below.
            if (txtBox == null || txtBox == _txtPrism)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtPrism, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackPrism, 20, 0, 20);
            }
            if (txtBox == null || txtBox == _txtSheerHghtPos)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtSheerHghtPos, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackSheerHeightPos, 20, 0, 20);
            }
            // Sheer height passes 10, 0, 12, while every other call with 10 as its third argument
            // ends in 10.
            if (txtBox == null || txtBox == _txtSheerHght)
            {
                inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtSheerHght, double.MinValue, double.MaxValue, out value);
                SynchTrackbar(value, _trackSheerHeight, 10, 0, 12);
            }

            // The bulb checkbox gates the whole group. While it is unchecked, none of the bulb
            // boxes is validated, even when txtBox is null, so whatever text they hold cannot make
            // the result false.
            if (_chkBulbEnabled.Checked)
            {
                // Bulb length, width and height have no trackbar. Like every bulb field, they use
                // the AtLeast form with a 0 bound rather than double.MinValue.
                if (txtBox == null || txtBox == _txtBulbLength) inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBulbLength, 0, double.MaxValue, out value);
                if (txtBox == null || txtBox == _txtBulbWidth) inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBulbWidth, 0, double.MaxValue, out value);
                if (txtBox == null || txtBox == _txtBulbHeight) inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBulbHeight, 0, double.MaxValue, out value);
                // The remaining bulb fields also pass their parsed value to SynchTrackbar with 10,
                // 0, 10, in the same validate-then-sync order as the hull fields above.
                if (txtBox == null || txtBox == _txtBulbCutwaterHeight)
                {
                    inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBulbCutwaterHeight, 0, double.MaxValue, out value);
                    SynchTrackbar(value, _trackBulbCutwaterHeight, 10, 0, 10);
                }
                if (txtBox == null || txtBox == _txtBulbFullnessHi)
                {
                    inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBulbFullnessHi, 0, double.MaxValue, out value);
                    SynchTrackbar(value, _trackBulbFullnessHi, 10, 0, 10);
                }
                if (txtBox == null || txtBox == _txtBulbFullnessLo)
                {
                    inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBulbFullnessLo, 0, double.MaxValue, out value);
                    SynchTrackbar(value, _trackBulbFullnessLo, 10, 0, 10);
                }
                if (txtBox == null || txtBox == _txtBulbTipHeight)
                {
                    inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBulbTipHeight, 0, double.MaxValue, out value);
                    SynchTrackbar(value, _trackBulbTipHeight, 10, 0, 10);
                }
                if (txtBox == null || txtBox == _txtBulbTipFullness)
                {
                    inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBulbTipFullness, 0, double.MaxValue, out value);
                    SynchTrackbar(value, _trackBulbTipFullness, 10, 0, 10);
                }
                if (txtBox == null || txtBox == _txtBulbFairingFactor)
                {
                    inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBulbFairingFactor, 0, double.MaxValue, out value);
                    SynchTrackbar(value, _trackBulbFairingFactor, 10, 0, 10);
                }
                if (txtBox == null || txtBox == _txtBulbBottomProfile)
                {
                    inputIsValid &= ValidateDouble_AtLeast(_errorProvider, _txtBulbBottomProfile, 0, double.MaxValue, out value);
                    SynchTrackbar(value, _trackBulbBottomProfile, 10, 0, 10);
                }
            }

            _validating = false;
            // The result is true when txtBox matched no active field; otherwise it is the AND of
            // every check that ran.
            return inputIsValid;
        }
    }
}
