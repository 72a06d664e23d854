/*
 * Looks up the weight-cost and CFD studies among Studies, and builds and runs stability
 * simulations. When no CFD study exists, one is created, registered with the manager and filed
 * under the product model's "Studies" node. CreateStabilitySimulation sets up the analysis,
 * initial state and force models, and puts the new simulation in the stability study's taxonomy in
 * place of earlier ones with the same IsDesign flag. RunStabilitySimulation keeps the simulation
 * and the progress form in fields. The cancel and progress handlers read those fields while
 * PlaySynchronously runs.
 */
using FenleLio.Framework;

namespace Pritatia.PlugIn
{
    public partial class PritatiaPlugInData
    {
        #region Properties

        public System.Collections.Generic.IList<IPointOfInterest> PointsOfInterest
        {
            // Returns the backing list itself, so callers work on the same instance the class
            // holds.
            get => pointsOfInterest;
        }

        public Pritatia.WeightAndCost.IWeightCostStudy WeightCostStudy
        {
            get
            {
                // The first weight-cost study in the order of Studies wins; null when there is
                // none.
                foreach (FenleLio.ProductModel.IStudy study in Studies)
                    if (study is Pritatia.WeightAndCost.IWeightCostStudy weightCostStudy)
                        return weightCostStudy;

                return null;
            }
        }

        public Pritatia.Resistance.ICfdStudy CfdStudy
        {
            get
            {
                // An existing CFD study is returned first; the creation path below runs only when
                // Studies holds none.
                foreach (FenleLio.ProductModel.IStudy study in Studies)
                    if (study is Pritatia.Resistance.ICfdStudy cfdStudy)
                        return cfdStudy;
                
                FenleLio.Framework.IRootTaxon rootTaxon =
                    Pritatia.Utilities.OrcaManager.GetInstance().GetEntryPoint("ProductModel")
                        as FenleLio.Framework.IRootTaxon;

                FenleLio.Framework.ITaxonomy taxonomy =
                    rootTaxon.Find("Studies") as FenleLio.Framework.ITaxonomy;
                
                // Without a "Studies" node nothing is created and the getter returns null.
                if (taxonomy != null)
                {
                    Pritatia.Resistance.ICfdStudy cfdStudy = new Pritatia.Resistance.CfdStudy(true);

                    // The new study is added to the manager before it is placed under the leaf
                    // named "CFD Study" and the root is refreshed.
                    Pritatia.Utilities.OrcaManager.GetInstance().AddInstance(cfdStudy);
                    taxonomy.CreateLeafFromPath("CFD Study", cfdStudy);

                    Pritatia.Utilities.OrcaManager.GetInstance().Update(rootTaxon);

                    return cfdStudy;
                }

                return null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when the concept or scenario is null, or when any step throws, because the
        /// catch below swallows every exception.
        /// </summary>
        public Pritatia.Stability.IStabilitySimulation CreateStabilitySimulation(
            bool isDesign,
            bool isLinkedToWeightCost,
            bool mirrorGeometry,
            Pritatia.Stability.IStabilityConcept stabilityConcept,
            FenleLio.ProductModel.IScenario stabilityScenario,
            double initialHeight,
            bool overrideHeight,
            string description,
            bool computeRA,
            System.Collections.Generic.IList<double> heelAngles,
            System.Collections.Generic.IDictionary<double, double> targetSac,
            bool hideVCG,
            Sorts sort
            )
        {
            try
            {
                if (stabilityConcept == null)
                    return null;

                if (stabilityScenario == null)
                    return null;

                Pritatia.Stability.IStabilitySimulation stabilitySimulation =
                    new Pritatia.Stability.StabilitySimulation(stabilityScenario, stabilityConcept, hideVCG, sort);

                Pritatia.Stability.IStabilityAnalysis stabilityAnalysis = null;

                if (computeRA)
                {
                    System.Collections.Generic.List<double> angles = new System.Collections.Generic.List<double>();

                    // Each heel angle takes the sign of the forward vector's longitudinal
                    // component, e.g. 10 becomes -10 when that component is negative; a zero
                    // component turns every angle into 0.
                    foreach (double heelAngle in heelAngles)
                        angles.Add(
                            heelAngle *
                            System.Math.Sign(Pritatia.Utilities.OrcaManager.GetInstance().GetLongitudinalComponent(
                                Pritatia.Utilities.OrcaManager.GetInstance().GetForwardVector())));

                    stabilityAnalysis =
                        new Pritatia.Stability.IntactStabilityAnalysis("Stability Condition", description, angles);
                }
                else
                    stabilityAnalysis = new Pritatia.Stability.UprightHydrostaticsAnalysis("Stability Condition",
                        description);

                stabilitySimulation.IsDesign = isDesign;
                stabilitySimulation.IsLinkedToWeightCostStudy = isLinkedToWeightCost;
                stabilitySimulation.OverrideInitialHeight = overrideHeight;
                stabilitySimulation.MirrorGeometry = mirrorGeometry;
                stabilitySimulation.Analysis = stabilityAnalysis;

                stabilitySimulation.TargetSac = targetSac;

                FenleLio.ProductModel.IStaticState staticState =
                    new FenleLio.ProductModel.EulerStaticState();
                
                // The initial height is negated and multiplied by the sign of the up vector's
                // vertical component, then converted to internal length units; e.g. 2 with an
                // upward-positive axis gives Z = -2 in user units before conversion.
                staticState.Z = Pritatia.Utilities.OrcaManager.GetInstance().GetUnitConverter().ToInternalUnits(
                    "length",
                    -initialHeight * 
                    System.Math.Sign(Pritatia.Utilities.OrcaManager.GetInstance().GetVerticalComponent(
                        Pritatia.Utilities.OrcaManager.GetInstance().GetUpVector())));

                stabilitySimulation.InitialState = staticState;

                // Every body gets both a self-weight and a buoyancy force model appended to its
                // force-model taxonomy.
                foreach (FenleLio.ProductModel.IRigidBody rigidBody in stabilitySimulation.Bodies)
                {
                    rigidBody.ForceModelTaxonomy.AppendChildTaxon("Self-Weight",
                        new Norsavan.ProductModel.WeightForceModel());

                    rigidBody.ForceModelTaxonomy.AppendChildTaxon("Buoyancy",
                        new Norsavan.ProductModel.HydrostaticForceModel());
                }

                Pritatia.Utilities.OrcaManager.GetInstance().AddInstance(stabilitySimulation);

                // When this taxonomy is null, the simulation is still returned, registered with
                // the manager but not filed in any taxonomy.
                FenleLio.Framework.ITaxonomy taxonomy = StabilityStudy.SimulationTaxonomy;

                if (taxonomy != null)
                {
                    // Only leaves whose data is both referenceable and a stability simulation are
                    // considered; those with the same IsDesign flag are deleted from the manager
                    // and their leaf removed, so the new simulation replaces them.
                    foreach (FenleLio.Framework.ILeafTaxon leafTaxon in taxonomy.GetLeafDescendents())
                    {
                        if (leafTaxon.Data is FenleLio.Framework.IReferenceable &&
                            leafTaxon.Data is Pritatia.Stability.IStabilitySimulation)
                        {
                            Pritatia.Stability.IStabilitySimulation stabilitySimulation2 =
                                leafTaxon.GetBoundData() as Pritatia.Stability.IStabilitySimulation;

                            if (stabilitySimulation2.IsDesign != isDesign)
                                continue;

                            FenleLio.Framework.IReferenceable referenceable = stabilitySimulation2;

                            Pritatia.Utilities.OrcaManager.GetInstance().Delete(ref referenceable);
                            taxonomy.Root.RemoveChildTaxon(taxonomy, leafTaxon);
                        }
                    }

                    // The taxonomy's name separator is replaced in the description so the name
                    // stays one level deep: '/' replaces '_' when '_' is the separator, otherwise
                    // '_' is used, e.g. "Load.1" becomes "Load_1" with '.' as separator.
                    description = description.Replace(taxonomy.Root.FullnameSeparator,
                        (taxonomy.Root.FullnameSeparator.CompareTo('_') == 0) ? '/' : '_');

                    // The stability study is refreshed only when the append returned a taxon.
                    FenleLio.Framework.ITaxon taxon = taxonomy.AppendChildTaxon(description, stabilitySimulation);

                    if (taxon != null)
                    {
                        Pritatia.Utilities.OrcaManager.GetInstance().Update(StabilityStudy);
                    }
                }

                return stabilitySimulation;
            }
            catch 
            {
            }

            // Reached only after an exception.
            return null;
        }

        public bool RunStabilitySimulation(
            Pritatia.Stability.IStabilitySimulation stabilitySimulation
            , bool isInteractive
        )
        {
            // Stored before any check, so the cancel handler stops this simulation even when the
            // call returns false.
            this.stabilitySimulation = stabilitySimulation;

            if (stabilitySimulation != null && stabilitySimulation.Analysis != null)
            {
                double totalWeight = 0.0;
                FenleLio.Geometry.IPoint3d centerOfGravity = null;
                double longitudinalCenterOfBuoyancy = 0.0;
                double transverseCenterOfBuoyancy = 0.0;

                // For a linked simulation the scenario's load condition is set from the
                // weight-cost totals before playing.
                if (stabilitySimulation.IsLinkedToWeightCostStudy)
                {
                    // When there is no weight-cost study or the totals fail, the error is shown;
                    // the run ends with false when no centre of gravity came back.
                    Pritatia.WeightAndCost.IWeightCostStudy weightCostStudy = WeightCostStudy;
                    if (weightCostStudy == null ||
                        weightCostStudy.GetWeightTotalCenterG(true, ref totalWeight, ref centerOfGravity,
                            ref longitudinalCenterOfBuoyancy, ref transverseCenterOfBuoyancy) == null)
                    {
                        System.Windows.Forms.MessageBox.Show(
                            "Failed to compute weight totals needed for the stability calculations.", "MisaDex Error",
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        if (centerOfGravity == null)
                            return false;
                    }

                    // Totals come back in internal units and are converted to user units: weight
                    // sets sinkage, centre-of-gravity X sets trim by LCG, Y sets heel by TCG, and
                    // Z is passed as well.
                    UnitConverter unitConverter = Pritatia.Utilities.OrcaManager.GetInstance().GetUnitConverter();

                    SetScenarioLoadCondition(stabilitySimulation.Scenario,
                        SinkageType.Weight, new double[] { unitConverter.FromInternalUnits("weight", totalWeight) },
                        TrimType.LCG, new double[] { unitConverter.FromInternalUnits("length", centerOfGravity.X) },
                        HeelType.TCG, new double[] { unitConverter.FromInternalUnits("length", centerOfGravity.Y) },
                        new double[] { unitConverter.FromInternalUnits("length", centerOfGravity.Z) }, false);
                }

                // Subscribed before playing and removed in the finally block; removal with a new
                // delegate works because delegates with the same target and method compare equal.
                stabilitySimulation.ProgressChanged +=
                    new System.ComponentModel.ProgressChangedEventHandler(simulation_ProgressChanged);

                try
                {
                    // Interactive runs show a wait cursor and a progress form owned by the Rhino
                    // main window, whose cancel button stops the simulation.
                    if (isInteractive)
                    {
                        System.Windows.Forms.Application.UseWaitCursor = true;

                        progressForm = new FenleLio.ProductModel.Client.Winforms.ProgressForm();
                        progressForm.Text = "Progress";

                        progressForm.CancelClicked += new System.EventHandler<System.EventArgs>(progressForm_CancelClicked);
                        progressForm.Show(RMA.Rhino.RhUtil.RhinoApp().MainWnd());
                        progressForm.Update();
                    }

                    // Blocks until the simulation finishes or is stopped; the result is its
                    // Succeeded flag.
                    stabilitySimulation.PlaySynchronously();

                    if (isInteractive)
                    {
                        System.Windows.Forms.Application.UseWaitCursor = false;
                    }

                    return stabilitySimulation.Succeeded;
                }
                catch (System.Exception ex)
                {
                    // The exception message goes to the console, and the method then falls through
                    // to return false.
                    System.Console.WriteLine(ex.Message);
                }
                finally
                {
                    stabilitySimulation.ProgressChanged -=
                        new System.ComponentModel.ProgressChangedEventHandler(simulation_ProgressChanged);

                    // The form is closed only if still visible; progressForm is not cleared, so
                    // a later non-interactive run still sees the old instance here.
                    if (progressForm != null)
                    {
                        if (progressForm.Visible)
                        {
                            progressForm.CancelClicked -= new System.EventHandler<System.EventArgs>(progressForm_CancelClicked);
                            progressForm.Close();
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stops whatever simulation the last RunStabilitySimulation call stored.
        /// </summary>
        private void progressForm_CancelClicked(object sender, System.EventArgs e)
        {
            if (this.stabilitySimulation != null)
                this.stabilitySimulation.Stop();
        }

        /// <summary>
        /// Copies the percentage to the progress form only while it exists and is visible;
        /// otherwise progress events are ignored.
        /// </summary>
        private void simulation_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (progressForm != null)
                if (progressForm.Visible)
                {
                    progressForm.ProgressPercentage = e.ProgressPercentage;
                }
        }

        #endregion
    }
}
