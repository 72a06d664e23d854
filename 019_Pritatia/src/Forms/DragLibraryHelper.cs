using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FenleLio.Geometry;
using Norsavan.ProductModel;
using Pritatia.Resistance;
using Pritatia.Utilities;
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
        private const double SaltWaterDensity = 1025.9;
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
        /// Lists the hull surfaces the derived data come from and sets the derived values the
        /// method estimates itself: half entrance angle 0 (estimated from the form coefficients),
        /// no transom, a normal stern section, no bulb, and no section area (the hydrostatic
        /// midship area is kept).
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
            halfEntranceAngle = 0.0;
            transom = 0.0;
            sternCoeff = 0.0;
            sectionArea = 0.0;
            bulb = 0.0;
            bulbCenterHeight = 0.0;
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

            double volume = weight / (SaltWaterDensity * OrcaManager.Singleton.GravitationalConstant);
            double cm = midshipArea / (bwl * draft);
            double cwp = waterplaneArea / (lwl * bwl);
            double cp = volume / (midshipArea * lwl);
            double lcbFromForward = lwl / 2.0 - lcbPercent / 100.0 * lwl;
            method = new HoltropMennen(lwl, lwl, bwl, draft, draft, volume, lcbFromForward, bulbArea, bulbHeight, cm, cwp,
                transomArea, sternCoefficient, cp, new List<HoltropMennenAppendage>(),
                halfEntrance > 0.0 ? (double?)halfEntrance : null, wettedSurface > 0.0 ? (double?)wettedSurface : null,
                correlationAllowance, SaltWaterDensity, null);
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
