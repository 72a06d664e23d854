/*
 * Keeps the hull wizard's numeric text boxes in step with their sliders, and refreshes its unit
 * labels and hull preview. One ValueChanged handler serves every slider. It turns the slider
 * position into text, writes that text to the matching text box, passes the box to ValidateInput,
 * and then calls Preview with the four preview check boxes. The _validating flag and
 * EnableSynchTrackBar are shared state that the handler checks and toggles while it runs. Showing
 * the form also triggers a preview, so the display matches the current settings when the page
 * appears.
 */
using System;
using System.Globalization;using System.Windows.Forms;
using static FenleLio.Framework.Globalization;
using OrcaManager = Pritatia.Utilities.OrcaManager;
using ShipAssistant = Pritatia.HullAssistant.ShipAssistant;
namespace Pritatia.Forms{public partial class ShipWizardForm:WizardFormImpl<ShipAssistant>{protected override void UpdateUnitLabels(){
#line 2405
// Calls the base version first, then gives all nine unit labels the same text: the units manager's
// label for length. The manager is fetched again through OrcaManager.Instance for each label. The
// sections button is enabled only while the custom-sections box is checked, so the button reflects
// that box as it stands at the time of this call.
base.UpdateUnitLabels();_stcUnits1.Text=OrcaManager.Instance.GetUnitsManager().Label("length");_stcUnits2.Text=OrcaManager.Instance.GetUnitsManager().Label("length");_stcUnits3.Text=OrcaManager.Instance.GetUnitsManager().Label("length");_stcUnits4.Text=OrcaManager.Instance.GetUnitsManager().Label("length");_stcUnits5.Text=OrcaManager.Instance.GetUnitsManager().Label("length");_stcUnits6.Text=OrcaManager.Instance.GetUnitsManager().Label("length");_lblUnits1.Text=OrcaManager.Instance.GetUnitsManager().Label("length");_lblUnits2.Text=OrcaManager.Instance.GetUnitsManager().Label("length");_lblUnits3.Text=OrcaManager.Instance.GetUnitsManager().Label("length");_btnSections.Enabled=_chkCustomSections.Checked;}
#line hidden
#line 1993
/// <summary>
/// Reads and writes the text box directly, so the description is whatever text the box holds, with
/// no trimming or checking here.
/// </summary>
public override String Description{get{return _txtDescription.Text;}set{_txtDescription.Text=value;}}protected override void OnVisibleChanged(EventArgs e){
#line 2428
// Runs the base handler first, then draws a preview only when the form has just become visible;
// hiding the form skips it. The four check boxes choose what is previewed, and the fifth argument
// is passed as false.
base.OnVisibleChanged(e);if(this.Visible){Preview(_chkPreviewHull.Checked,_chkPreviewSections.Checked,_chkPreviewHydros.Checked,_chkPreviewNet.Checked,false);}
#line hidden
}private void _trackBulbCutwaterHeight_ValueChanged(Object sender,EventArgs e){
#line 2818
// Shared ValueChanged handler for every hull slider; sender picks the one text box to update. When
// _validating is set the event is ignored, so setting slider values from code does not echo back into
// the text boxes. EnableSynchTrackBar(false) returns the previous state, which is restored after
// the try block, so the text-box update cannot drive the slider back while this runs.
if(this._validating){return;}bool synchWasEnabled=EnableSynchTrackBar(false);try{if(sender==this._trackDeadriseFwd){
#line 2824
// The slider position is divided by the slider's Maximum to give a fraction. The cast to double
// stops this being integer division, which would give only 0 or 1 for non-negative positions up to
// Maximum. For example, Value 35 with Maximum 100 gives 0.35, written with the current culture's
// decimal separator, so it appears as "0,35" where a comma is used.
this._txtDeadriseFwd.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackDeadriseFwd.Value/this._trackDeadriseFwd.Maximum);
#line hidden
// The text box is filled first so that ValidateInput sees the new text from the slider rather than
// the old entry.
this.ValidateInput(this._txtDeadriseFwd);}else 
#line 2825
if(sender==this._trackDeadriseMid){
#line 2826
// Uses the same fraction rule as the forward deadrise slider, applied to the midship one; each
// branch below pairs one slider with one text box.
this._txtDeadriseMid.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackDeadriseMid.Value/this._trackDeadriseMid.Maximum);
#line hidden
this.ValidateInput(this._txtDeadriseMid);}else 
#line 2827
if(sender==this._trackDeadriseAft){
#line 2828
this._txtDeadriseAft.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackDeadriseAft.Value/this._trackDeadriseAft.Maximum);
#line hidden
this.ValidateInput(this._txtDeadriseAft);}else 
#line 2829
if(sender==this._trackSecTightFwd){
#line 2830
this._txtTightFwd.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackSecTightFwd.Value/this._trackSecTightFwd.Maximum);
#line hidden
this.ValidateInput(this._txtTightFwd);}else 
#line 2831
if(sender==this._trackSecTightMid){
#line 2832
this._txtTightMid.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackSecTightMid.Value/this._trackSecTightMid.Maximum);
#line hidden
this.ValidateInput(this._txtTightMid);}else 
#line 2833
if(sender==this._trackSecTightAft){
#line 2834
this._txtTightAft.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackSecTightAft.Value/this._trackSecTightAft.Maximum);
#line hidden
this.ValidateInput(this._txtTightAft);}else 
#line 2835
if(sender==this._trackBowCurve){
#line 2836
this._txtBowCurve.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackBowCurve.Value/this._trackBowCurve.Maximum);
#line hidden
this.ValidateInput(this._txtBowCurve);}else 
#line 2837
if(sender==this._trackPrism){
#line 2838
this._txtPrism.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackPrism.Value/this._trackPrism.Maximum);
#line hidden
this.ValidateInput(this._txtPrism);}else 
#line 2839
if(sender==this._trackSlopeFwd){
#line 2840
this._txtSlopeFwd.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackSlopeFwd.Value/this._trackSlopeFwd.Maximum);
#line hidden
this.ValidateInput(this._txtSlopeFwd);}else 
#line 2841
if(sender==this._trackSlopeMid){
#line 2842
this._txtSlopeMid.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackSlopeMid.Value/this._trackSlopeMid.Maximum);
#line hidden
this.ValidateInput(this._txtSlopeMid);}else 
#line 2843
if(sender==this._trackSlopeAft){
#line 2844
this._txtSlopeAft.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackSlopeAft.Value/this._trackSlopeAft.Maximum);
#line hidden
this.ValidateInput(this._txtSlopeAft);}else 
#line 2845
if(sender==this._trackXAx){
#line 2846
this._txtXAx.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackXAx.Value/this._trackXAx.Maximum);
#line hidden
this.ValidateInput(this._txtXAx);}else 
#line 2847
if(sender==this._trackStemRake){
#line 2848
// Stem rake is shown as the raw slider position with no scaling, so Value 12 appears as "12".
this._txtStemRake.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",this._trackStemRake.Value);
#line hidden
this.ValidateInput(this._txtStemRake);}else 
#line 2849
if(sender==this._trackTransomBeam){
#line 2850
this._txtBeamTransom.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackTransomBeam.Value/this._trackTransomBeam.Maximum);
#line hidden
this.ValidateInput(this._txtBeamTransom);}else 
#line 2851
if(sender==this._trackTransomRake){
#line 2852
// Like stem rake, transom rake uses the unscaled integer position.
this._txtTransomRake.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",this._trackTransomRake.Value);
#line hidden
this.ValidateInput(this._txtTransomRake);}else 
#line 2853
if(sender==this._trackDkTaperFwd){
#line 2854
this._txtDkTaperFwd.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackDkTaperFwd.Value/this._trackDkTaperFwd.Maximum);
#line hidden
this.ValidateInput(this._txtDkTaperFwd);}else 
#line 2855
if(sender==this._trackDkTaperAft){
#line 2856
this._txtDkTaperAft.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackDkTaperAft.Value/this._trackDkTaperAft.Maximum);
#line hidden
this.ValidateInput(this._txtDkTaperAft);}else 
#line 2857
if(sender==this._trackSheerHeightPos){
#line 2858
// Sheer height position is a fraction of Maximum, unlike the sheer height slider below, which uses
// a fixed scale.
this._txtSheerHghtPos.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackSheerHeightPos.Value/this._trackSheerHeightPos.Maximum);
#line hidden
this.ValidateInput(this._txtSheerHghtPos);}else 
#line 2859
if(sender==this._trackSheerHeight){
#line 2860
// Sheer height uses a fixed divisor of 10 rather than Maximum, giving one decimal place per slider
// step: Value 37 becomes 3.7, whatever the slider's range is.
this._txtSheerHght.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",this._trackSheerHeight.Value/10.0);
#line hidden
this.ValidateInput(this._txtSheerHght);}else 
#line 2861
if(sender==this._trackFlareFwd){
#line 2862
this._txtFlareFwd.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackFlareFwd.Value/this._trackFlareFwd.Maximum);
#line hidden
this.ValidateInput(this._txtFlareFwd);}else 
#line 2863
if(sender==this._trackFlareMid){
#line 2864
this._txtFlareMid.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackFlareMid.Value/this._trackFlareMid.Maximum);
#line hidden
this.ValidateInput(this._txtFlareMid);}else 
#line 2865
if(sender==this._trackFlareAft){
#line 2866
this._txtFlareAft.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackFlareAft.Value/this._trackFlareAft.Maximum);
#line hidden
this.ValidateInput(this._txtFlareAft);}else 
#line 2867
if(sender==this._trackKeelRisePt){
#line 2868
this._txtKeelRisePt.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackKeelRisePt.Value/this._trackKeelRisePt.Maximum);
#line hidden
this.ValidateInput(this._txtKeelRisePt);}else 
#line 2869
if(sender==this._trackKeelRiseRateFwd){
#line 2870
this._txtKeelRiseRateFwd.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackKeelRiseRateFwd.Value/this._trackKeelRiseRateFwd.Maximum);
#line hidden
this.ValidateInput(this._txtKeelRiseRateFwd);}else 
#line 2871
if(sender==this._trackKeelRiseRateAft){
#line 2872
this._txtKeelRiseRateAft.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackKeelRiseRateAft.Value/this._trackKeelRiseRateAft.Maximum);
#line hidden
this.ValidateInput(this._txtKeelRiseRateAft);}else 
#line 2873
if(sender==this._trackForefoot){
#line 2874
this._txtForefoot.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackForefoot.Value/this._trackForefoot.Maximum);
#line hidden
this.ValidateInput(this._txtForefoot);}else 
#line 2875
if(sender==this._trackBowRound){
#line 2876
this._txtBowRound.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackBowRound.Value/this._trackBowRound.Maximum);
#line hidden
this.ValidateInput(this._txtBowRound);}else 
#line 2877
if(sender==this._trackBulbFairingFactor){
#line 2878
// The bulb sliders from here on use the same fraction-of-Maximum rule as the hull sliders above.
this._txtBulbFairingFactor.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackBulbFairingFactor.Value/this._trackBulbFairingFactor.Maximum);
#line hidden
this.ValidateInput(this._txtBulbFairingFactor);}else 
#line 2879
if(sender==this._trackBulbTipFullness){
#line 2880
this._txtBulbTipFullness.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackBulbTipFullness.Value/this._trackBulbTipFullness.Maximum);
#line hidden
this.ValidateInput(this._txtBulbTipFullness);}else 
#line 2881
if(sender==this._trackBulbTipHeight){
#line 2882
this._txtBulbTipHeight.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackBulbTipHeight.Value/this._trackBulbTipHeight.Maximum);
#line hidden
this.ValidateInput(this._txtBulbTipHeight);}else 
#line 2883
if(sender==this._trackBulbFullnessLo){
#line 2884
this._txtBulbFullnessLo.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackBulbFullnessLo.Value/this._trackBulbFullnessLo.Maximum);
#line hidden
this.ValidateInput(this._txtBulbFullnessLo);}else 
#line 2885
if(sender==this._trackBulbFullnessHi){
#line 2886
this._txtBulbFullnessHi.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackBulbFullnessHi.Value/this._trackBulbFullnessHi.Maximum);
#line hidden
this.ValidateInput(this._txtBulbFullnessHi);}else {
#line 2887
// The last two slider checks sit inside an else block. The extra braces do not change the order of
// the checks, and a sender that matches no slider falls through without updating any text box.
if(sender==this._trackBulbCutwaterHeight){
#line 2888
this._txtBulbCutwaterHeight.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackBulbCutwaterHeight.Value/this._trackBulbCutwaterHeight.Maximum);
#line hidden
this.ValidateInput(this._txtBulbCutwaterHeight);}else 
#line 2889
if(sender==this._trackBulbBottomProfile){
#line 2890
this._txtBulbBottomProfile.Text=string.Format(CultureInfo.CurrentCulture,"{0:G}",(double)this._trackBulbBottomProfile.Value/this._trackBulbBottomProfile.Maximum);
#line hidden
// Once this chain ends, Preview runs for any sender while _validating is clear, whether it matched
// a slider or not, with both trailing arguments false. Any exception thrown in the chain or in
// Preview is caught, so the earlier EnableSynchTrackBar state is still put back.
this.ValidateInput(this._txtBulbBottomProfile);
#line 2892
}}Preview(_chkPreviewHull.Checked,_chkPreviewSections.Checked,_chkPreviewHydros.Checked,_chkPreviewNet.Checked,false,false);
#line hidden
}catch{}EnableSynchTrackBar(synchWasEnabled);
#line hidden
}
}
}
