/*
 * Event handlers for a dialog that read design-condition set points into the simulation
 * parameters, request a float-body pass and recheck input as fields change. Each handler first
 * calls ValidateInput(false) and then reads _isInputValid. The design-condition handler scans the
 * controller qualifiers of each operational objective and applies the recognised values,
 * correcting their signs from the manager's world-to-strip conversions of the global axes. It then
 * picks the deciding load from which values arrived and refreshes the controls.
 */
using System;
using System.Windows.Forms;
using RMA.OpenNURBS;
using Pritatia.Commands;
using Pritatia.Stability;
using Pritatia.Resistance;
using Pritatia.Utilities;

namespace Pritatia.Forms
{
    public partial class SimericsAnalysisForm : Form
    {
        // Methods
        private void _btnOrcaDesignCond_Click(object sender, EventArgs e)
        {
            // Runs the shared check without forcing a refresh; _isInputValid holds its verdict, and the
            // handler stops quietly when it is false.
            this.ValidateInput(false);
            if (!this._isInputValid)
            {
                return;
            }
            if (this._designSimulation == null)
            {
                MessageBox.Show("No Design Condition was found.", "MisaDex Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            OrcaManager manager = OrcaManager.Instance;
            try
            {
                // Position is set before the scan, so it stays the deciding load unless one of the
                // complete groups checked below is found.
                this._simParams.SetDecidingLoad(SimericsParameters.DecidingLoad.Position);
                // One flag per recognised variable, in the order Mass, LCG, TCG, VCG, Z, Theta,
                // Phi; a flag is set once that variable has been applied.
                bool[] flagArray = new bool[7];
                foreach (FenleLio.ProductModel.IOperationalObjective objective in this._designSimulation.Scenario.OperationalObjectives)
                {
                    foreach (FenleLio.Framework.Business.ObjectQualifier qualifier in objective.Controllers)
                    {
                        object qualifierValue = null;
                        object variable = null;
                        // Only mass controllers that have SetPoint and MassProperty, and state
                        // controllers that have SetPoint and StateVariable, supply a pair; any
                        // other qualifier leaves both values null and is skipped.
                        if (qualifier.QualifiedType == typeof(FenleLio.ProductModel.MassController))
                        {
                            if (qualifier.ContainsQualifier("SetPoint") && qualifier.ContainsQualifier("MassProperty"))
                            {
                                qualifierValue = qualifier.GetQualifierValue("SetPoint");
                                variable = qualifier.GetQualifierValue("MassProperty");
                            }
                        }
                        else if ((qualifier.QualifiedType == typeof(FenleLio.ProductModel.StateController)) && qualifier.ContainsQualifier("SetPoint") && qualifier.ContainsQualifier("StateVariable"))
                        {
                            qualifierValue = qualifier.GetQualifierValue("SetPoint");
                            variable = qualifier.GetQualifierValue("StateVariable");
                        }
                        if ((qualifierValue != null) && (variable != null))
                        {
                            // The types must match exactly, so a boxed int or float set point is
                            // ignored rather than converted, and an unknown variable name falls
                            // through the switch. A later qualifier for the same variable
                            // overwrites an earlier one.
                            if ((qualifierValue.GetType() == typeof(double)) && (variable.GetType() == typeof(string)))
                            {
                                double setPoint = (double) qualifierValue;
                                switch ((string) variable)
                                {
                                    case "Mass":
                                        this._simParams.SetMass(setPoint);
                                        flagArray[0] = true;
                                        break;

                                    case "LCG":
                                        // Math.Sign gives -1, 0 or 1, so the set point is kept,
                                        // flipped or zeroed by the direction of the converted
                                        // global X. For example, set point 5 with a positive
                                        // converted X gives -5, and a converted X of zero gives 0.
                                        this._simParams.SetLCG(setPoint * -Math.Sign(manager.ConvertXWorldToStrip(manager.GlobalX())));
                                        flagArray[1] = true;
                                        break;

                                    case "TCG":
                                        this._simParams.SetTCG(setPoint * Math.Sign(manager.ConvertYWorldToStrip(manager.GlobalY())));
                                        flagArray[2] = true;
                                        break;

                                    case "VCG":
                                        this._simParams.SetVCG(setPoint * Math.Sign(manager.ConvertZWorldToStrip(manager.GlobalZ())));
                                        flagArray[3] = true;
                                        break;

                                    case "Z":
                                        // Z is always negated, with no axis check.
                                        this._simParams.SetZ(setPoint * -1.0);
                                        flagArray[4] = true;
                                        break;

                                    case "Theta":
                                        this._simParams.SetTheta(setPoint * Math.Sign(manager.ConvertYWorldToStrip(manager.GlobalY())));
                                        flagArray[5] = true;
                                        break;

                                    case "Phi":
                                        this._simParams.SetPhi(setPoint * -Math.Sign(manager.ConvertXWorldToStrip(manager.GlobalX())));
                                        flagArray[6] = true;
                                        break;
                                }
                            }
                        }
                    }
                }
                // Mass plus all three centres selects Mass, and this check wins when both groups
                // are complete; VCG counts toward both groups.
                if (flagArray[0] && flagArray[1] && flagArray[2] && flagArray[3])
                {
                    this._simParams.SetDecidingLoad(SimericsParameters.DecidingLoad.Mass);
                }
                else if (flagArray[3] && flagArray[4] && flagArray[5] && flagArray[6])
                {
                    // This branch repeats the default set above, so when neither group is complete
                    // Position still holds.
                    this._simParams.SetDecidingLoad(SimericsParameters.DecidingLoad.Position);
                }
                this.UpdateControls();
            }
            catch
            {
                // Any exception from the scan or a setter ends up here. Setters that already ran
                // keep their values, and UpdateControls is skipped.
                MessageBox.Show("MisaDex ran into an issue while getting the design condition.\nPlease check your values before proceeding.", "MisaDex Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void _btnFloatBody_Click(object sender, EventArgs e)
        {
            this.ValidateInput(false);
            if (!this._isInputValid)
            {
                // None keeps the dialog open when the input is invalid.
                base.DialogResult = DialogResult.None;
            }
            else
            {
                this._state = SimericsAnalysisCommand.SimericsAnalysisState.FloatBody;
                // Retry closes the dialog with the float-body state, and _isBodyFloated marks that this
                // request was made from the dialog.
                base.DialogResult = DialogResult.Retry;
                this._isBodyFloated = true;
            }
        }

        private void OnInputChanged(object sender, EventArgs e)
        {
            // Recomputes _isInputValid on every change, so the buttons act on a current verdict.
            this.ValidateInput(false);
        }

        private void _txtWeight_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // e.Cancel is never set, so focus can leave the field even when the input is invalid.
            this.ValidateInput(false);
        }
    }
}
