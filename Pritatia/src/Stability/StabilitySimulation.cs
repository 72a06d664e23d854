using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using Norsavan.ProductModel;
using Pritatia.Geometry;
using Pritatia.Utilities;
using Section = Pritatia.Geometry.Section;
using RMA.OpenNURBS;

namespace Pritatia.Stability
{
    /// <summary>
    /// Floats a stability concept in calm water for each load condition of a scenario and, for an
    /// intact stability analysis, computes the righting arms over the heel angles. A load
    /// condition is an operational objective whose controllers hold the mass (or a fixed
    /// sinkage Z), the LCG (or a fixed trim Theta), the TCG (or a fixed heel Phi) and the VCG, in
    /// SI units. The hydrostatics are computed by <see cref="HydrostaticsCalculator"/>.
    /// </summary>
    public class StabilitySimulation : SimulationBase, IStabilitySimulation
    {
        private LateBoundObject<IScenario> scenario = new LateBoundObject<IScenario>();
        private LateBoundObject<IConcept> concept = new LateBoundObject<IConcept>();
        private readonly List<IStabilityResult> results = new List<IStabilityResult>();
        private List<IOnMesh> modelMeshes = new List<IOnMesh>();
        private IStaticState initialState = new EulerStaticState();
        private bool isBusy;
        private bool succeeded = true;
        private bool stopRequested;
        private string lastError = string.Empty;

        public StabilitySimulation()
        {
        }

        public StabilitySimulation(IScenario scenario, IStabilityConcept concept, bool hideVCG, OrcaDefs.SortBy sortBy)
        {
            this.scenario = new LateBoundObject<IScenario>(scenario);
            this.concept = new LateBoundObject<IConcept>(concept);
            HideVCG = hideVCG;
            SortBy = sortBy;
            // Only this constructor sets the seawater density of 1025 kg/m^3; the parameterless
            // one relies on deserialization to supply FluidDensity.
            FluidDensity = 1025.0;
        }

        public bool IsDesign { get; set; }

        public bool IsLinkedToWeightCostStudy { get; set; }

        public bool OverrideInitialHeight { get; set; }

        public bool MirrorGeometry { get; set; }

        public bool HideVCG { get; set; }

        public OrcaDefs.SortBy SortBy { get; set; }

        public IStabilityAnalysis Analysis { get; set; }

        public IDictionary<double, double> TargetSac { get; set; }

        public IStaticState InitialState
        {
            get { return initialState; }
            // Null is replaced by an upright state, so initialState.Z can always be read.
            set { initialState = value ?? new EulerStaticState(); }
        }

        public IScenario Scenario
        {
            get { return scenario.Data; }
        }

        public IConcept Concept
        {
            get { return concept.Data; }
        }

        private IStabilityConcept FloatedConcept
        {
            get { return concept.Data as IStabilityConcept; }
        }

        public IList<IStabilityResult> Results
        {
            get { return results; }
        }

        public bool IsBusy
        {
            get { return isBusy; }
        }

        public bool Succeeded
        {
            get { return succeeded; }
        }

        public string LastError
        {
            get { return lastError; }
        }

        /// <summary>Fluid mass density, kg/m^3.</summary>
        public double FluidDensity { get; set; }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("IsDesign", IsDesign);
            writer.WriteValue("IsLinkedToWeightCostStudy", IsLinkedToWeightCostStudy);
            writer.WriteValue("OverrideInitialHeight", OverrideInitialHeight);
            writer.WriteValue("MirrorGeometry", MirrorGeometry);
            writer.WriteValue("HideVCG", HideVCG);
            writer.WriteValue("SortBy", SortBy);
            writer.WriteValue("FluidDensity", FluidDensity);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // Each value is applied only when its key is present, so data without it keeps the
            // current value.
            if (reader.ReadValue("IsDesign", out bool isDesign)) IsDesign = isDesign;
            if (reader.ReadValue("IsLinkedToWeightCostStudy", out bool linked)) IsLinkedToWeightCostStudy = linked;
            if (reader.ReadValue("OverrideInitialHeight", out bool overrideHeight)) OverrideInitialHeight = overrideHeight;
            if (reader.ReadValue("MirrorGeometry", out bool mirror)) MirrorGeometry = mirror;
            if (reader.ReadValue("HideVCG", out bool hideVCG)) HideVCG = hideVCG;
            if (reader.ReadValue("SortBy", out OrcaDefs.SortBy sortBy)) SortBy = sortBy;
            if (reader.ReadValue("FluidDensity", out double density)) FluidDensity = density;
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("Scenario", scenario);
            writer.WriteSerializableInstance("Concept", concept);
            writer.WriteSerializableInstance("InitialState", (IFenleLioSerializable)initialState);
            writer.WriteSerializableInstance("Analysis", Analysis as IFenleLioSerializable);
            // TargetSac is written only when set; on reading, an absent entry leaves TargetSac
            // unchanged.
            if (TargetSac != null)
                SerializationHelper.WriteGenericDictionary<double, double>(writer, "TargetSac", TargetSac);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable instance;
            if (reader.ReadAndCreateInstance("Scenario", out instance)) scenario = instance as LateBoundObject<IScenario>;
            if (reader.ReadAndCreateInstance("Concept", out instance)) concept = instance as LateBoundObject<IConcept>;
            if (reader.ReadAndCreateInstance("InitialState", out instance)) InitialState = instance as IStaticState;
            if (reader.ReadAndCreateInstance("Analysis", out instance)) Analysis = instance as IStabilityAnalysis;
            Dictionary<double, double> targetSac = new Dictionary<double, double>();
            if (SerializationHelper.ReadGenericDictionary(reader, "TargetSac", targetSac)) TargetSac = targetSac;
        }

        public override void Stop()
        {
            // The flag is checked between load conditions and between heel angles, so a float
            // already running finishes first.
            stopRequested = true;
            base.Stop();
        }

        /// <summary>Runs every load condition and returns when all are done.</summary>
        public void PlaySynchronously()
        {
            // This runs on the caller's thread, with no worker event arguments.
            DoWork(this, null);
        }

        /// <summary>Runs every load condition; derived simulations post-process Results after calling this.</summary>
        protected override void DoWork(object sender, DoWorkEventArgs e)
        {
            // The run state is reset so a rerun does not mix with the results or errors of an
            // earlier run.
            isBusy = true;
            stopRequested = false;
            succeeded = true;
            lastError = string.Empty;
            results.Clear();
            try
            {
                if (FloatedConcept == null)
                    throw new InvalidOperationException("The simulation has no concept to float.");
                // modelMeshes must be filled before any condition runs, because AddStationData
                // cuts stations from them.
                IList<AnalysisMesh> meshes = CollectMeshes(out modelMeshes);
                if (meshes.Count == 0)
                    throw new InvalidOperationException("None of the displacers has geometry that can be meshed.");
                IList<LoadCondition> conditions = ReadLoadConditions();
                IntactStabilityAnalysis intact = Analysis as IntactStabilityAnalysis;
                if (intact != null)
                    intact.ClearGZMaxAngles();
                for (int i = 0; i < conditions.Count && !stopRequested; i++)
                {
                    // ReadLoadConditions always returns at least one condition; for 4 conditions
                    // progress reads 0, 25, 50 and 75, then 100.
                    ReportProgress(100 * i / Math.Max(1, conditions.Count));
                    StabilityResult result = new StabilityResult(conditions[i].Name);
                    // A failed condition does not stop the loop, and any results it did produce
                    // are still kept.
                    if (!RunCondition(meshes, conditions[i], intact, result))
                        succeeded = false;
                    if (result.Results.Count > 0)
                        results.Add(result);
                }
                ReportProgress(100);
            }
            catch (Exception ex)
            {
                succeeded = false;
                // This replaces any per-condition errors gathered so far.
                lastError = "Hydrostatics and stability analysis failed.\n" + ex.Message;
            }
            finally
            {
                isBusy = false;
            }
        }

        private void ReportProgress(int percent)
        {
            // A failure while reporting progress is ignored so it cannot abort the analysis.
            try
            {
                ReportProgressChanged(percent);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>All displacers' meshes (mirrored where asked) as analysis meshes.</summary>
        private IList<AnalysisMesh> CollectMeshes(out List<IOnMesh> meshes)
        {
            meshes = new List<IOnMesh>();
            foreach (Displacer displacer in FloatedConcept.GetDisplacers())
            {
                bool mirror = displacer.Mirror;
                // Mirroring is forced only while meshing; the displacer's own flag is restored so
                // the concept is left as it was.
                displacer.Mirror = mirror || MirrorGeometry;
                meshes.AddRange(displacer.GetMeshes());
                displacer.Mirror = mirror;
            }
            IList<AnalysisMesh> analysisMeshes = null;
            // A failure yields an empty list, which DoWork turns into the "cannot be meshed"
            // error.
            if (!GeometryAnalysis.CreateAnalysisMeshes(meshes, ref analysisMeshes, true, true))
                return new List<AnalysisMesh>();
            return analysisMeshes;
        }

        /// <summary>One load condition in SI units; NaN for a quantity not given.</summary>
        private class LoadCondition
        {
            public string Name = "Condition";
            public double Mass = double.NaN;
            public double Sinkage = double.NaN;
            public double Lcg = double.NaN;
            public double Trim = double.NaN;
            public double Tcg = double.NaN;
            public double Heel = double.NaN;
            public double Vcg = double.NaN;
        }

        private IList<LoadCondition> ReadLoadConditions()
        {
            List<LoadCondition> conditions = new List<LoadCondition>();
            FenleLio.Framework.ITaxonomy taxonomy = (Scenario as FenleLio.Framework.ITaxonomy) == null ? null :
                ((FenleLio.Framework.ITaxonomy)Scenario).Find("Operational Objectives") as FenleLio.Framework.ITaxonomy;
            if (taxonomy != null)
            {
                foreach (FenleLio.Framework.ILeafTaxon leaf in taxonomy.GetLeafDescendents())
                {
                    IOperationalObjective objective = leaf.Data as IOperationalObjective;
                    if (objective == null)
                        continue;
                    LoadCondition condition = new LoadCondition();
                    // An unnamed leaf is numbered by position, so the third condition found
                    // becomes "Condition 3".
                    condition.Name = string.IsNullOrEmpty(leaf.Name) ? "Condition " + (conditions.Count + 1) : leaf.Name;
                    // Later controllers for the same quantity overwrite earlier ones. A controller
                    // with a MassProperty is never read as a state variable.
                    foreach (ObjectQualifier controller in objective.Controllers)
                    {
                        // A missing or non-numeric set point gives NaN, which means "not given".
                        double value = ToDouble(controller.GetQualifierValue("SetPoint"));
                        string massProperty = controller.GetQualifierValue("MassProperty") as string;
                        string stateVariable = controller.GetQualifierValue("StateVariable") as string;
                        // LCG is negated when the forward vector points along +x and kept when it
                        // points along -x. Z is negated into sinkage, and Theta and Phi go from
                        // radians to degrees, e.g. 0.1 rad to 5.73 deg.
                        if (massProperty == "Mass") condition.Mass = value;
                        else if (massProperty == "LCG") condition.Lcg = -value * Math.Sign(OrcaManager.Singleton.ForwardVector().x);
                        else if (massProperty == "TCG") condition.Tcg = value;
                        else if (massProperty == "VCG") condition.Vcg = value;
                        else if (stateVariable == "Z") condition.Sinkage = -value;
                        else if (stateVariable == "Theta") condition.Trim = value * 180.0 / Math.PI;
                        else if (stateVariable == "Phi") condition.Heel = value * 180.0 / Math.PI;
                    }
                    conditions.Add(condition);
                }
            }
            if (conditions.Count == 0)
            {
                // No load condition: float at the initial height, upright and level.
                LoadCondition condition = new LoadCondition();
                // With no objectives, one unnamed condition floats at the initial height with no
                // mass, so it is computed at a fixed placement.
                condition.Sinkage = -initialState.Z;
                conditions.Add(condition);
            }
            return conditions;
        }

        private static double ToDouble(object value)
        {
            if (value == null)
                return double.NaN;
            try
            {
                // With the invariant culture, "1.5" parses the same under every locale.
                return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }

        private bool RunCondition(IList<AnalysisMesh> meshes, LoadCondition condition, IntactStabilityAnalysis intact, StabilityResult result)
        {
            // Each condition gets its own calculator, so no float state carries over between
            // conditions.
            HydrostaticsCalculator calculator = new HydrostaticsCalculator(meshes, null, false, null, new CalmWaterEnvironment(), new Axis2Placement());
            calculator.FluidDensity = FluidDensity;
            double heel = double.IsNaN(condition.Heel) ? 0.0 : condition.Heel;
            double trim = double.IsNaN(condition.Trim) ? 0.0 : condition.Trim;
            // Without a given sinkage, the initial height is used only when OverrideInitialHeight
            // is set; otherwise the hull sits at zero.
            double sinkage = double.IsNaN(condition.Sinkage) ? (OverrideInitialHeight ? -initialState.Z : 0.0) : condition.Sinkage;
            // A mass means a free float to the matching volume, e.g. 1,025,000 kg at 1025 kg/m^3
            // gives 1000 m^3. Without a mass the placement is fixed and the volume is read back.
            bool freeFloat = !double.IsNaN(condition.Mass);
            double volume = freeFloat ? condition.Mass / FluidDensity : double.NaN;
            // Trim is solved only when both mass and LCG are given and the trim is not fixed.
            bool freeTrim = freeFloat && !double.IsNaN(condition.Lcg) && double.IsNaN(condition.Trim);

            if (freeFloat)
            {
                // A missing VCG is passed as 0.
                if (!calculator.Float(volume, condition.Lcg, heel, freeTrim, ref sinkage, ref trim, double.IsNaN(condition.Vcg) ? 0.0 : condition.Vcg))
                {
                    lastError += calculator.LastError + "\n";
                    return false;
                }
            }
            else
            {
                calculator.Placement = HydrostaticsCalculator.PlacementFor(sinkage, heel, trim);
                if (!calculator.Compute())
                {
                    lastError += calculator.LastError + "\n";
                    return false;
                }
                volume = calculator.Result.Volume;
            }

            Hydrostatics upright = calculator.Result;
            Describe(upright, condition, StabilityResultType.Upright);
            // The resolved values are recorded; in a free float the call above has updated sinkage
            // and trim.
            upright.Sinkage = sinkage;
            upright.Trim = trim;
            upright.List = heel;
            // Without an LCG the CG is put at the upright LCB.
            double lcg = double.IsNaN(condition.Lcg) ? upright.LCB : condition.Lcg;
            double tcg = double.IsNaN(condition.Tcg) ? 0.0 : condition.Tcg;
            if (!double.IsNaN(condition.Vcg))
            {
                upright.VCG = condition.Vcg.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // GM is the metacentric height above the keel less VCG, e.g. 6.2 - 5.0 = 1.2 m. It
                // is set only when VCG is known.
                upright.TransverseGM = upright.TransverseMetacenter - condition.Vcg;
                upright.LongitudinalGM = upright.LongitudinalMetacenter - condition.Vcg;
            }
            AddStationData(upright, calculator.Placement);
            result.Results.Add(upright);

            // Righting arms need a VCG, so without it only the upright row is produced.
            if (intact == null || double.IsNaN(condition.Vcg))
                return true;

            Point3DVal cg = new Point3DVal(lcg, tcg, condition.Vcg);
            // MinValue lets the first successful angle become the maximum. If no angle succeeds, 0
            // is recorded. maxAngle stays in the unit the angles were given in, not degrees.
            double maxArm = double.MinValue;
            double maxAngle = 0.0;
            bool ok = true;
            foreach (double displayAngle in intact.HeelAngles)
            {
                if (stopRequested)
                    break;
                double angle = DisplayAngleToDegrees(displayAngle);
                // Each heel starts from the upright sinkage and trim, not from the previous angle.
                double s = sinkage;
                double t = trim;
                // Here trim is solved whenever an LCG is given.
                if (!calculator.Float(volume, lcg, angle, !double.IsNaN(condition.Lcg), ref s, ref t, condition.Vcg))
                {
                    lastError += string.Format(System.Globalization.CultureInfo.InvariantCulture, "Heel {0}: {1}\n", angle, calculator.LastError);
                    ok = false;
                    // A failed angle is skipped, so that row is missing from the curve; the
                    // remaining angles still run.
                    continue;
                }
                Hydrostatics heeled = calculator.Result;
                Describe(heeled, condition, StabilityResultType.RightingArm);
                // Links each heeled row to its upright row.
                heeled.HydrostaticsBaseID = upright.HydrostaticsID;
                heeled.Sinkage = s;
                heeled.Trim = t;
                heeled.List = angle;
                heeled.VCG = upright.VCG;
                heeled.TransverseRightingArm = calculator.RightingArm(cg);
                // The moment is the arm times the displacement, in weight units times metres.
                heeled.TransverseRightingMoment = heeled.TransverseRightingArm * heeled.Displacement;
                if (heeled.TransverseRightingArm > maxArm)
                {
                    maxArm = heeled.TransverseRightingArm;
                    maxAngle = displayAngle;
                }
                result.Results.Add(heeled);
            }
            // The angle is recorded even when the loop was stopped early.
            intact.AddGZMaxAngle(maxAngle);
            return ok;
        }

        /// <summary>The immersed area and girth at each station of the concept's history (the sectional-area curve).</summary>
        private void AddStationData(Hydrostatics hydrostatics, IAxis2Placement placement)
        {
            if (FloatedConcept == null || FloatedConcept.History == null)
                return;
            List<double> locations = new List<double>();
            foreach (Section station in FloatedConcept.History)
            {
                if (station != null && station.SectionType == SectionType.Station)
                    locations.Add(station.Coordinate);
            }
            // Stations are sorted by coordinate, whatever their order in History.
            locations.Sort();
            foreach (double x in locations)
            {
                double girth;
                // The section is cut from the meshed displacers, mirrored as collected, at this
                // condition's placement.
                double area = HydrostaticsCalculator.ImmersedSectionArea(modelMeshes, x, placement, out girth);
                hydrostatics.StationData.Add(new StationPoint(x, area, girth));
            }
        }

        private static double DisplayAngleToDegrees(double angle)
        {
            try
            {
                // The commands hand the heel angles over in model units (radians, ConvertToModelUnit).
                return angle * 180.0 / Math.PI;
            }
            catch (Exception)
            {
                return angle;
            }
        }

        private void Describe(Hydrostatics hydrostatics, LoadCondition condition, StabilityResultType type)
        {
            hydrostatics.ResultType = type;
            hydrostatics.ConditionName = condition.Name;
            hydrostatics.MirrorGeometry = MirrorGeometry;
            UprightHydrostaticsAnalysis analysis = Analysis as UprightHydrostaticsAnalysis;
            if (analysis != null)
                hydrostatics.AnalysisDescription = analysis.Description;
            if (HideVCG)
                hydrostatics.VCG = "None available";
            // Lengths are SI and weights in the display unit, as the calculator gives them.
            hydrostatics.LengthUnitSymbol = "m";
            hydrostatics.AreaUnitSymbol = "m^2";
            hydrostatics.VolumeUnitSymbol = "m^3";
            hydrostatics.WeightUnitSymbol = OrcaManager.Singleton.Units.Label("weight");
            hydrostatics.PlaneAngleUnitSymbol = "deg";
            hydrostatics.MassDensityUnitSymbol = "kg/m^3";
            // The compound units follow the weight label, e.g. "t" gives "t-m", "t-m/cm" and
            // "t/cm".
            hydrostatics.MomentUnitSymbol = hydrostatics.WeightUnitSymbol + "-m";
            hydrostatics.MomentToTrimUnitSymbol = hydrostatics.WeightUnitSymbol + "-m/cm";
            hydrostatics.WeightToImmerseUnitSymbol = hydrostatics.WeightUnitSymbol + "/cm";
            if (FloatedConcept != null)
            {
                // Every result lists all displacers. A displacer with no Rhino object gets an
                // empty type and name but keeps its id.
                foreach (Displacer displacer in FloatedConcept.GetDisplacers())
                {
                    RMA.Rhino.MRhinoObject rhinoObject = displacer.LookupObject();
                    string objectType = rhinoObject == null || rhinoObject.Geometry() == null ? string.Empty : rhinoObject.Geometry().ObjectType().ToString();
                    string name = rhinoObject == null ? string.Empty : rhinoObject.Attributes().m_name;
                    hydrostatics.DisplacerData.Add(new DisplacerObject(objectType, name, displacer.RhinoObjectId()));
                }
            }
        }
    }
}
