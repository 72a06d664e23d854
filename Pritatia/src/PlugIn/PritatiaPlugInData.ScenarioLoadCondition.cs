/*
 * Fills a scenario's operational objective taxonomy with load conditions: each call clears the
 * taxonomy and then appends one named child objective per condition. The first overload builds
 * conditions from every combination of the sinkage, trim, heel and VCG lists. Each objective pairs
 * a stability concept qualifier with controller qualifiers that fix either a state variable (Z,
 * Phi, Theta) or a mass property (Mass, LCG, TCG, VCG). Set points are converted to internal units
 * through the OrcaManager unit system and signed by the ship's axis unit vectors. The second
 * overload appends caller-built objectives under their dictionary keys, and both overloads turn
 * any exception into a console message and a false return.
 */
using System;
using System.Collections.Generic;
using Pritatia.Utilities;
using FenleLio.ProductModel;
using RMA.OpenNURBS;
using FenleLio.Math;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Framework;
using System.Collections;

namespace Pritatia.PlugIn
{
    public partial class PritatiaPlugInData
    {
        #region Public Methods
        /// <summary>
        /// Sets a scenario to condition where ship has a given sinkage, trim and heel and operates with VCG at given levels.
        /// </summary>
        /// <param name="scenario">The scenario to be modified.</param>
        /// <param name="sinkageType">The type of the sinkage value.</param>
        /// <param name="sinkageValues">The sinkage values.</param>
        /// <param name="trimType">The type of the trim values.</param>
        /// <param name="trimValues">The trim values.</param>
        /// <param name="heelType">The type of the heel values.</param>
        /// <param name="heelValues">The heel values.</param>
        /// <param name="vcgValues">The VCG values.</param>
        /// <param name="computeRA">Require computation of resistance and added resistance values.</param>
        /// <returns>True if successful; False elsewhere.</returns>
        /// <exception cref="System.ArgumentNullException">Input scenario cannot be null.</exception>
        public bool SetScenarioLoadCondition(IScenario scenario, 
            SinkageType sinkageType, IList<double> sinkageValues, 
            TrimType trimType, IList<double> trimValues, 
            HeelType heelType, IList<double> heelValues,
            IList<double> vcgValues,
            bool computeRA)
        {
            // The null-scenario ArgumentNullException is thrown inside this try, so it is caught
            // below like any other exception and reported to the caller only as a false return.
            try
            {
                if (scenario == null)
                {
                    throw (new ArgumentNullException("Input scenario cannot be null."));
                }

                // The manager is the single source of unit conversion, gravity and the Lpp, beam
                // and depth unit vectors that give each set point its sign.
                OrcaManager om = OrcaManager.GetInstance();

                // Clearing first means the taxonomy holds only this call's conditions. An
                // exception later in the loops leaves it cleared or partly filled, even though
                // false is returned.
                scenario.OperationalObjectiveTaxonomy.Clear();
                // Conditions are numbered from 1 with VCG varying fastest. For example, 2
                // sinkages, 3 trims, 1 heel and 2 VCGs give 12 children named "Condition 1" to
                // "Condition 12". An empty list gives no conditions, but the method still returns
                // true.
                int computationIndex = 1;

                // This branch runs only when sinkage, trim and heel are all given as positions or
                // angles, so every condition uses Z, Phi and Theta state controllers. Controllers
                // are listed in the order Z, Phi, Theta, VCG here. The other branch lists them as
                // sinkage, trim, heel, VCG.
                if (sinkageType != SinkageType.Weight && trimType != TrimType.LCG && heelType != HeelType.TCG)
                {
                    // A null list makes the foreach throw, and the catch below turns that into
                    // false.
                    foreach (double sinkage in sinkageValues)
                    {
                        foreach (double trim in trimValues)
                        {
                            foreach (double heel in heelValues)
                            {
                                foreach (double vcg in vcgValues)
                                {
                                    // Start building the objective.
                                    ObjectQualifier stabilityConceptQualifier = new ObjectQualifier(typeof(Pritatia.Stability.StabilityConcept));

                                    // Each condition gets its own controller list, so no two
                                    // objectives share one.
                                    IList<ObjectQualifier> controllerList = new List<ObjectQualifier>();

                                    // Set sinkage by controlling Z-translation
                                    ObjectQualifier draftController = new ObjectQualifier(typeof(StateController));

                                    // Sinkage is negated before conversion. A sinkage of 0.5
                                    // therefore becomes a Z set point of -0.5 in the user's length
                                    // unit before it is converted to internal units.
                                    draftController.AddQualifier("StateVariable", "Z");
                                    draftController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                        "length",
                                        -sinkage
                                        )
                                        );
                                    controllerList.Add(draftController);

                                    // Set heel by controlling X-rotation
                                    ObjectQualifier heelController = new ObjectQualifier(typeof(StateController));

                                    // Heel is negated and then multiplied by the sign of the Lpp
                                    // unit vector's x. With Lpp along +x, a heel of 5 gives -5,
                                    // and along -x it gives +5. If x is zero, Math.Sign returns 0
                                    // and the set point is 0.
                                    heelController.AddQualifier("StateVariable", "Phi");
                                    heelController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                        "plane angle",
                                        heel * (-1.0d) * Math.Sign(om.GetLppXyzUnitVector().x)
                                        )
                                        );
                                    controllerList.Add(heelController);

                                    // Set trim by controlling Y-rotation
                                    ObjectQualifier trimController = new ObjectQualifier(typeof(StateController));

                                    // Trim keeps its sign when the beam unit vector points along
                                    // +y and flips when it points along -y.
                                    trimController.AddQualifier("StateVariable", "Theta");
                                    trimController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                        "plane angle",
                                        trim * Math.Sign(om.GetBeamXyzUnitVector().y)
                                        )
                                        );
                                    controllerList.Add(trimController);

                                    // VCG is always driven through a mass controller on the "VCG"
                                    // property, in both branches, with its sign taken from the
                                    // depth unit vector's z.
                                    ObjectQualifier vcgController = new ObjectQualifier(typeof(MassController));

                                    vcgController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                            "length",
                                            vcg * Math.Sign(om.GetDepthXyzUnitVector().z)
                                            )
                                            );
                                    vcgController.AddQualifier("MassProperty", "VCG");
                                    controllerList.Add(vcgController);

                                    // Construct the operational objective.
                                    IOperationalObjective oObjective = new OperationalObjective(stabilityConceptQualifier, controllerList);
                                    // The running index keeps each child name unique within the
                                    // freshly cleared taxonomy.
                                    scenario.OperationalObjectiveTaxonomy.AppendChildTaxon("Condition " + computationIndex.ToString(), oObjective);

                                    // The index is incremented only after a successful append, so
                                    // numbering has no gaps.
                                    computationIndex++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Deal with sinkage
                    foreach (double sinkage in sinkageValues)
                    {
                        // The loop nesting and order match the first branch, so condition
                        // numbering means the same combination in both branches.
                        foreach (double trim in trimValues)
                        {
                            foreach (double heel in heelValues)
                            {
                                foreach (double vcg in vcgValues)
                                {
                                    // Start building the objective.
                                    ObjectQualifier stabilityConceptQualifier = new ObjectQualifier(typeof(Pritatia.Stability.StabilityConcept));

                                    IList<ObjectQualifier> controllerList = new List<ObjectQualifier>();

                                    // Each controller is picked per condition from its type, so a
                                    // load condition can mix mass-based and position-based
                                    // controllers.
                                    ObjectQualifier draftController = null;

                                    // Weight sinkage fixes total mass instead of Z translation.
                                    if (sinkageType == SinkageType.Weight)
                                    {
                                        draftController = new ObjectQualifier(typeof(MassController));

                                        // The weight is converted to internal units and then
                                        // divided by gravity to give the mass.
                                        draftController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                            "weight",
                                            sinkage
                                            ) / om.Gravity());
                                        // The weight is divided by gravity after conversion. For
                                        // instance, if the converted weight is 9810 and Gravity
                                        // returns 9.81, the mass set point is 1000.
                                        draftController.AddQualifier("MassProperty", "Mass");
                                    }
                                    else
                                    {
                                        // Any other sinkage type falls back to the same negated Z
                                        // set point as the first branch.
                                        draftController = new ObjectQualifier(typeof(StateController));

                                        draftController.AddQualifier("StateVariable", "Z");
                                        draftController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                            "length",
                                            -sinkage
                                            )
                                            );
                                    }
                                    controllerList.Add(draftController);

                                    ObjectQualifier trimController = null;
                                    // With LCG the trim value is read as a length and signed like
                                    // heel angles: negated and multiplied by the sign of the Lpp
                                    // unit vector's x.
                                    if (trimType == TrimType.LCG)
                                    {
                                        // Set trim by controlling LCG
                                        trimController = new ObjectQualifier(typeof(MassController));

                                        trimController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                            "length",
                                            (trim) * (-1.0d) * Math.Sign(om.GetLppXyzUnitVector().x)
                                            )
                                            );
                                        // The longitudinal centre of gravity is fixed here, not
                                        // the trim angle itself.
                                        trimController.AddQualifier("MassProperty", "LCG");
                                    }
                                    else
                                    {
                                        // Set trim by controlling Y-rotation
                                        trimController = new ObjectQualifier(typeof(StateController));

                                        trimController.AddQualifier("StateVariable", "Theta");
                                        // The Theta set point uses the same beam-y sign rule as
                                        // the first branch.
                                        trimController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                            "plane angle",
                                            (trim) * Math.Sign(om.GetBeamXyzUnitVector().y)
                                            )
                                            );
                                    }
                                    controllerList.Add(trimController);

                                    ObjectQualifier heelController = null;
                                    // With TCG the heel value is read as a length and signed like
                                    // trim angles: multiplied by the sign of the beam unit
                                    // vector's y, without negation.
                                    if (heelType == HeelType.TCG)
                                    {
                                        // Set heel by controlling TCG
                                        heelController = new ObjectQualifier(typeof(MassController));

                                        heelController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                            "length",
                                            heel * Math.Sign(om.GetBeamXyzUnitVector().y)
                                            )
                                            );
                                        heelController.AddQualifier("MassProperty", "TCG");
                                    }
                                    else
                                    {
                                        // Set heel by controlling X-rotation
                                        heelController = new ObjectQualifier(typeof(StateController));

                                        heelController.AddQualifier("StateVariable", "Phi");
                                        // Heel as an angle follows the same rule as the first
                                        // branch: negated and signed by the Lpp unit vector's x.
                                        heelController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                            "plane angle",
                                            heel * (-1.0) * Math.Sign(om.GetLppXyzUnitVector().x)
                                            )
                                            );
                                    }
                                    // Heel is added after trim in this branch, the reverse of the
                                    // first branch's order.
                                    controllerList.Add(heelController);

                                    ObjectQualifier vcgController = new ObjectQualifier(typeof(MassController));

                                    // The VCG set point is identical to the first branch, so the
                                    // branch choice only affects the sinkage, trim and heel
                                    // controllers.
                                    vcgController.AddQualifier("SetPoint", om.UnitSystem.ConvertFromUnitValue<double>(
                                            "length",
                                            vcg * Math.Sign(om.GetDepthXyzUnitVector().z)
                                            )
                                            );
                                    vcgController.AddQualifier("MassProperty", "VCG");
                                    controllerList.Add(vcgController);

                                    // Construct the operational objective.
                                    IOperationalObjective oObjective = new OperationalObjective(stabilityConceptQualifier, controllerList);
                                    // Children are appended in loop order under "Condition n"
                                    // names, exactly as in the first branch.
                                    scenario.OperationalObjectiveTaxonomy.AppendChildTaxon("Condition " + computationIndex.ToString(), oObjective);

                                    computationIndex++;
                                }
                            }
                        }
                    }
                }

                // True is reached only when every combination has been appended without an
                // exception.
                return (true);
            }
            catch (Exception ex)
            {
                // The exception is reported only through its message on the console. The caller
                // sees false and no stack trace.
                System.Console.WriteLine(ex.Message);
            }

            return (false);
        }

        /// <summary>
        /// Sets the scenario load condition.
        /// </summary>
        /// <param name="scenario">The scenario to set.</param>
        /// <param name="objectives">The objectives.</param>
        /// <param name="computeRA">if set to <c>true</c> [compute ra].</param>
        /// <returns>True if successful; False elsewhere.</returns>
        /// <exception cref="System.ArgumentNullException">Input scenario cannot be null.</exception>
        public bool SetScenarioLoadCondition(IScenario scenario,
            IDictionary<string, IOperationalObjective> objectives, 
            bool computeRA)
        {
            // As in the list-based overload, the null check throws inside the try, so a null
            // scenario yields false rather than an exception.
            try
            {
                if (scenario == null)
                {
                    throw (new ArgumentNullException("Input scenario cannot be null."));
                }

                // The existing objectives are removed before the new ones are added. A failure
                // during the loop therefore leaves only the entries appended so far.
                scenario.OperationalObjectiveTaxonomy.Clear();

                // Children are appended in the dictionary's enumeration order, and each key
                // becomes the taxon name. A null dictionary throws here and is turned into false
                // after the taxonomy has already been cleared.
                foreach (KeyValuePair<string, IOperationalObjective> pair in objectives)
                {
                    scenario.OperationalObjectiveTaxonomy.AppendChildTaxon(pair.Key, pair.Value);
                }
                
                // An empty dictionary still returns true and leaves the taxonomy empty.
                return (true);
            }
            catch (Exception ex)
            {
                // Failures are reported the same way as in the list-based overload, by message on
                // the console and a false return.
                System.Console.WriteLine(ex.Message);
            }

            return (false);
        }

        #endregion
    }
}
