using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FenleLio.Geometry;
using Norsavan.ProductModel;
using Pritatia.Resistance;
using Pritatia.Stability;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Forms
{
    /// <summary>
    /// The displacement-hull resistance prediction: takes the hull's hydrostatic particulars and
    /// predicts the calm-water drag over a speed range with the Holtrop-Mennen method of the
    /// product model (<see cref="HoltropMennen"/>). Lengths in m, areas in m2, the displacement
    /// as a weight in N, the LCB in percent of Lwl forward of midships, the half entrance angle in
    /// degrees (0 to estimate it), speeds in the display speed unit. Failures leave their reason
    /// in <see cref="GetErrorMessage"/>.
    /// </summary>
    public class DragLibraryHelper
    {
        private readonly List<IRhinoObject> hullObjects = new List<IRhinoObject>();
        private string errorMessage = string.Empty;
        private HoltropMennen method;
        private double weight, lwl, bwl, draft, wettedSurface, midshipArea, waterplaneArea, lcbPercent;
        private double bulbArea, bulbHeight, halfEntrance, transomArea, sternCoefficient, designMargin;
        private double minSpeed, maxSpeed, speedIncrement;
        private double? correlationAllowance;
        private HoltropReportData lastResult;

        public string GetErrorMessage() { return errorMessage; }

        /// <summary>Takes the hull objects the prediction is for; false when there are none.</summary>
        public bool Initialize(IList<IRhinoObject> objects)
        {
            hullObjects.Clear();
            lastResult = null;
            if (objects != null)
                hullObjects.AddRange(objects);
            if (hullObjects.Count == 0)
            {
                errorMessage = "No hull objects are selected.";
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Lists the hull surfaces the derived data come from and derives the rest from the hull
        /// objects' meshes at even keel, the waterplane through the given point at the forward end
        /// of the waterline: the section areas half way along the waterline (midship), at its aft
        /// end (transom) and, when the wetted hull reaches further forward, where it meets the stem
        /// (bulb, with the height of its centre above the keel), and the half entrance angle (deg),
        /// the steepest the waterline runs from its forward end; the stern coefficient is that of a
        /// normal stern section (0).
        /// </summary>
        public bool ComputeDerivedGeometry(double waterlineLength, double waterlineBeam, double hullDraft, IAxis2Placement placement,
            IPoint3d forwardPoint, Extent3d wetExtent, bool useSurfaces, IList<Rhino.DocObjects.RhinoObject> surfaces,
            ref double halfEntranceAngle, ref double transom, ref double sternCoeff, ref double sectionArea, ref double bulb, ref double bulbCenterHeight)
        {
            if (waterlineLength <= 0.0 || waterlineBeam <= 0.0 || hullDraft <= 0.0)
            {
                errorMessage = "The waterline length, beam and draft must be positive.";
                return false;
            }
            if (surfaces != null && useSurfaces)
            {
                surfaces.Clear();
                foreach (IRhinoObject hull in hullObjects)
                {
                    Rhino.DocObjects.RhinoObject rhinoObject = Rhino.RhinoDoc.ActiveDoc == null ? null : Rhino.RhinoDoc.ActiveDoc.Objects.FindId(hull.ModelObjectId());
                    if (rhinoObject != null)
                        surfaces.Add(rhinoObject);
                }
            }
            // The hull in ship axes (x forward, y to port, z up), as the section code cuts it.
            OrcaManager manager = OrcaManager.Singleton;
            List<OnMesh> meshes = new List<OnMesh>();
            foreach (IRhinoObject hull in hullObjects)
                foreach (OnMesh mesh in Geometry.GeometryAnalysis.MeshesOf(hull.Geometry()))
                {
                    OnMesh ship = new OnMesh(mesh);
                    for (int i = 0; i < ship.m_V.Count; i++)
                        ship.m_V[i] = new On3dPoint(manager.Longitudinal(mesh.m_V[i]), manager.Transverse(mesh.m_V[i]), manager.Vertical(mesh.m_V[i]));
                    meshes.Add(ship);
                }
            On3dPoint point = new On3dPoint(forwardPoint.X, forwardPoint.Y, forwardPoint.Z);
            double bow = manager.Longitudinal(point), waterline = manager.Vertical(point), end = 1e-6 * waterlineLength, girth, moment = 0.0;
            IAxis2Placement floating = HydrostaticsCalculator.PlacementFor(waterline, 0.0, 0.0);
            sectionArea = HydrostaticsCalculator.ImmersedSectionArea(meshes, bow - waterlineLength / 2.0, floating, out girth);
            transom = HydrostaticsCalculator.ImmersedSectionArea(meshes, bow - waterlineLength + end, floating, out girth);
            // A bulb reaches forward of the waterline below it; its section's moment about the
            // waterline is the section's immersed area summed over the waterline heights.
            double front = Math.Max(manager.Longitudinal(new On3dPoint(wetExtent.Min.X, wetExtent.Min.Y, wetExtent.Min.Z)),
                manager.Longitudinal(new On3dPoint(wetExtent.Max.X, wetExtent.Max.Y, wetExtent.Max.Z)));
            // The bow section is cut once; each height only clips its loops anew.
            List<OnPolyline> bulbLoops = front > bow + end ? HydrostaticsCalculator.SectionLoops(meshes, bow - end) : new List<OnPolyline>();
            bulb = HydrostaticsCalculator.ImmersedSectionArea(bulbLoops, floating, out girth);
            for (int i = 0; bulb > 0.0 && i < 50; i++)
                moment += HydrostaticsCalculator.ImmersedSectionArea(bulbLoops,
                    HydrostaticsCalculator.PlacementFor(waterline - hullDraft * (i + 0.5) / 50.0, 0.0, 0.0), out girth) * hullDraft / 50.0;
            bulbCenterHeight = bulb > 0.0 ? hullDraft - moment / bulb : 0.0;
            sternCoeff = 0.0;

            // The waterline seen from its forward end (the point there nearest the centreline).
            List<On3dPoint> points = new List<On3dPoint>();
            foreach (OnPolyline line in Geometry.MeshSection.Cut(meshes, new On3dVector(0.0, 0.0, 1.0), waterline, 1e-9))
                for (int i = 0; i < line.Count(); i++)
                    points.Add(line[i]);
            On3dPoint stem = points.OrderByDescending(p => p.x).ThenBy(p => Math.Abs(p.y)).FirstOrDefault();
            if (stem == null)
            {
                errorMessage = "The hull does not reach the waterline.";
                return false;
            }
            halfEntranceAngle = 0.0;
            foreach (On3dPoint p in points)
                halfEntranceAngle = Math.Max(halfEntranceAngle, Math.Atan2(Math.Abs(p.y - stem.y), stem.x - p.x) * 180.0 / Math.PI);
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>Stores the particulars and the speed range; false when they cannot be used.</summary>
        public bool SetupLibraryWithParameters(double displacement, double waterlineLength, double waterlineBeam, double hullDraft,
            double wetted, double ax, double awp, double lcb, double aBulb, double zBulb, double halfEnt, double transom,
            double cStern, double margin, double speedMin, double speedMax, double speedStep, double? ca)
        {
            if (displacement <= 0.0 || waterlineLength <= 0.0 || waterlineBeam <= 0.0 || hullDraft <= 0.0)
            {
                errorMessage = "The displacement, waterline length, beam and draft must be positive.";
                return false;
            }
            if (ax <= 0.0 || awp <= 0.0)
            {
                errorMessage = "The midship section and waterplane areas must be positive.";
                return false;
            }
            if (speedStep <= 0.0 || speedMax < speedMin || speedMin < 0.0)
            {
                errorMessage = "The speed range must run from a speed of zero or more up to the maximum in positive steps.";
                return false;
            }
            weight = displacement;
            lwl = waterlineLength;
            bwl = waterlineBeam;
            draft = hullDraft;
            wettedSurface = wetted;
            midshipArea = ax;
            waterplaneArea = awp;
            lcbPercent = lcb;
            bulbArea = aBulb;
            bulbHeight = zBulb;
            halfEntrance = halfEnt;
            transomArea = transom;
            sternCoefficient = cStern;
            designMargin = margin;
            minSpeed = speedMin;
            maxSpeed = speedMax;
            speedIncrement = speedStep;
            correlationAllowance = ca.HasValue && ca.Value != 0.0 ? ca : null;

            double density = OrcaManager.Singleton.FluidDensity;
            double volume = weight / (density * OrcaManager.Singleton.GravitationalConstant);
            double cm = midshipArea / (bwl * draft);
            double cwp = waterplaneArea / (lwl * bwl);
            double cp = volume / (midshipArea * lwl);
            double lcbFromForward = lwl / 2.0 - lcbPercent / 100.0 * lwl;
            method = new HoltropMennen(lwl, lwl, bwl, draft, draft, volume, lcbFromForward, bulbArea, bulbHeight, cm, cwp,
                transomArea, sternCoefficient, cp, new List<HoltropMennenAppendage>(),
                halfEntrance > 0.0 ? (double?)halfEntrance : null, wettedSurface > 0.0 ? (double?)wettedSurface : null,
                correlationAllowance, density, null);
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>Predicts the drag and effective power over the speed range.</summary>
        public bool CalculateDragAndPower(ref HoltropReportData reportData)
        {
            if (method == null)
            {
                errorMessage = "The resistance library has not been set up.";
                return false;
            }
            if (reportData == null)
                reportData = new HoltropReportData();
            return Fill(reportData);
        }

        /// <summary>Fills the report tables of a result.</summary>
        protected bool Fill(HoltropReportData data)
        {
            try
            {
                UnitsManager units = OrcaManager.Singleton.Units;
                string lengthUnit = units.Label("length"), areaUnit = units.Label("area"), forceUnit = units.Label("weight");
                string speedUnit = units.Label("speed"), powerUnit = "kW";
                data.Clear();
                data.Parameters.Add(new PredictionParameter("Displacement", units.ToDisplay("weight", weight), forceUnit));
                data.Parameters.Add(new PredictionParameter("Lwl", units.ToDisplay("length", lwl), lengthUnit));
                data.Parameters.Add(new PredictionParameter("Bwl", units.ToDisplay("length", bwl), lengthUnit));
                data.Parameters.Add(new PredictionParameter("Draft", units.ToDisplay("length", draft), lengthUnit));
                data.Parameters.Add(new PredictionParameter("Wetted surface", units.ToDisplay("area", method.WetArea), areaUnit));
                data.Parameters.Add(new PredictionParameter("Midship area", units.ToDisplay("area", midshipArea), areaUnit));
                data.Parameters.Add(new PredictionParameter("Waterplane area", units.ToDisplay("area", waterplaneArea), areaUnit));
                data.Parameters.Add(new PredictionParameter("LCB (fwd of midships)", lcbPercent, "% Lwl"));
                data.Parameters.Add(new PredictionParameter("Bulb area", units.ToDisplay("area", bulbArea), areaUnit));
                data.Parameters.Add(new PredictionParameter("Bulb centre height", units.ToDisplay("length", bulbHeight), lengthUnit));
                data.Parameters.Add(new PredictionParameter("Transom area", units.ToDisplay("area", transomArea), areaUnit));
                data.Parameters.Add(new PredictionParameter("Stern coefficient", sternCoefficient, string.Empty));
                data.Parameters.Add(new PredictionParameter("Design margin", designMargin, "%"));

                double cp = method.PrismaticCoefficient;
                data.Vessel.Add(new VesselData("Block coefficient", method.BlockCoefficient(), string.Empty));
                data.Vessel.Add(new VesselData("Prismatic coefficient", cp, string.Empty));
                data.Vessel.Add(new VesselData("Midship coefficient", method.MidshipCoefficient, string.Empty));
                data.Vessel.Add(new VesselData("Waterplane coefficient", method.WaterplaneCoefficient, string.Empty));
                data.Vessel.Add(new VesselData("Half entrance angle", method.HalfAngleEntrance(), "deg"));
                data.Vessel.Add(new VesselData("Form factor (1+k1)", 1.0 + method.FormFactor(), string.Empty));
                data.Vessel.Add(new VesselData("Correlation allowance", method.CorrelationAllowance(), string.Empty));

                data.Checks.Add(new ParameterCheck("Prismatic coefficient", cp, 0.55, 0.85));
                data.Checks.Add(new ParameterCheck("L/B", lwl / bwl, 3.9, 9.5));
                data.Checks.Add(new ParameterCheck("B/T", bwl / draft, 2.1, 4.0));

                double gravity = OrcaManager.Singleton.GravitationalConstant;
                double maxFroude = 0.0;
                int count = (int)Math.Floor((maxSpeed - minSpeed) / speedIncrement + 1e-9) + 1;
                for (int i = 0; i < count; i++)
                {
                    double displaySpeed = minSpeed + i * speedIncrement;
                    double v = units.FromDisplay("speed", displaySpeed);
                    if (v <= 0.0)
                        continue;
                    DisplacementDragResult row = new DisplacementDragResult();
                    row.Speed = displaySpeed;
                    row.FroudeNumber = v / Math.Sqrt(gravity * lwl);
                    maxFroude = Math.Max(maxFroude, row.FroudeNumber);
                    double total = method.TotalResistance(v);
                    double withMargin = total * (1.0 + designMargin / 100.0);
                    row.Frictional = units.ToDisplay("weight", method.FrictionalResistance(v));
                    row.Appendage = units.ToDisplay("weight", method.AppendageResistance(v));
                    row.Wave = units.ToDisplay("weight", method.WaveResistance(v));
                    row.Bulb = units.ToDisplay("weight", method.BulbResistance(v));
                    row.Transom = units.ToDisplay("weight", method.TransomResistance(v));
                    row.Correlation = units.ToDisplay("weight", method.CorrelationResistance(v));
                    row.Total = units.ToDisplay("weight", total);
                    row.TotalWithMargin = units.ToDisplay("weight", withMargin);
                    row.EffectivePower = withMargin * v / 1000.0;
                    data.Drag.Add(row);
                    data.Margins.Add(new DragReduction(displaySpeed, designMargin, units.ToDisplay("weight", withMargin - total)));
                }
                data.Notes.Add(new PredictionNote(string.Format(CultureInfo.InvariantCulture,
                    "Holtrop-Mennen prediction, speeds in {0}, drag in {1}, effective power in {2}.", speedUnit, forceUnit, powerUnit)));
                if (maxFroude > 0.45)
                    data.Notes.Add(new PredictionNote("Froude numbers above 0.45 lie outside the range of the method."));
                foreach (ParameterCheck check in data.Checks)
                    if (!check.InRange)
                        data.CheckNotes.Add(new CheckNote(string.Format(CultureInfo.InvariantCulture,
                            "{0} = {1:F3} lies outside {2} to {3}.", check.Parameter, check.Value, check.Minimum, check.Maximum)));
                lastResult = data;
                errorMessage = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = "The resistance prediction failed: " + ex.Message;
                return false;
            }
        }

        /// <summary>Writes the drag table as CSV, with the delivered power for the propulsive efficiency (%).</summary>
        public bool WriteDataToCSV(StreamWriter writer, HoltropReportData data, double propulsiveEfficiency)
        {
            if (writer == null || data == null || propulsiveEfficiency <= 0.0)
            {
                errorMessage = "Nothing to write, or the propulsive efficiency is not positive.";
                return false;
            }
            CultureInfo c = CultureInfo.InvariantCulture;
            writer.WriteLine("Speed,Froude number,Frictional,Appendage,Wave,Bulb,Transom,Correlation,Total,Total with margin,Effective power (kW),Delivered power (kW)");
            foreach (DisplacementDragResult row in data.Drag)
                writer.WriteLine(string.Format(c, "{0},{1:F4},{2:F3},{3:F3},{4:F3},{5:F3},{6:F3},{7:F3},{8:F3},{9:F3},{10:F3},{11:F3}",
                    row.Speed, row.FroudeNumber, row.Frictional, row.Appendage, row.Wave, row.Bulb, row.Transom, row.Correlation,
                    row.Total, row.TotalWithMargin, row.EffectivePower, row.EffectivePower / (propulsiveEfficiency / 100.0)));
            return true;
        }

        /// <summary>Writes the particulars and the drag table for SwiftCraft (name, value lines, then the table).</summary>
        public bool DoSwiftCraftExport(string fileName) { return Export(fileName, "SwiftCraft"); }

        /// <summary>Writes the particulars and the drag table for NavCad (name, value lines, then the table).</summary>
        public bool DoNavCadExport(string fileName) { return Export(fileName, "NavCad"); }

        private bool Export(string fileName, string target)
        {
            if (lastResult == null)
            {
                errorMessage = "No resistance results to export.";
                return false;
            }
            try
            {
                using (StreamWriter writer = File.CreateText(fileName))
                {
                    writer.WriteLine("# Hull data for " + target);
                    foreach (PredictionParameter parameter in lastResult.Parameters)
                        writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", parameter.Name, parameter.Value, parameter.Units));
                    return WriteDataToCSV(writer, lastResult, 100.0);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }
    }
}
