using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Norsavan.ProductModel;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Forms
{
    /// <summary>
    /// The planing-hull resistance prediction: takes the planing surface (its chine beam, chine
    /// length, deadrise and transom position from its extent) and the loading, and predicts the
    /// running trim and drag over a speed range with the Savitsky method of the product model
    /// (<see cref="Savitsky"/>). Lengths in model units (m), the displacement as a weight in the
    /// display unit, angles in degrees, speeds in the display speed unit. Failures leave their
    /// reason in <see cref="GetLastError"/>.
    /// </summary>
    public class PlaningAnalysisDragLibraryHelper
    {
        private string lastError = string.Empty;
        private double beam, chineLength, deadrise, transomPosition, keelHeight;
        private Savitsky method;
        private double designMargin, minSpeed, maxSpeed, speedIncrement;
        private DragLibraryResult lastResult;
        private readonly List<string> parameterLines = new List<string>();

        public string GetLastError() { return lastError; }

        /// <summary>Takes the planing surface; false when it has no usable extent.</summary>
        public bool SetPlaningHull(IRhinoObject planingSurface)
        {
            // Both a null surface and a surface without geometry are reported as no selection.
            IOnGeometry geometry = planingSurface == null ? null : planingSurface.Geometry();
            if (geometry == null)
            {
                lastError = "No planing surface is selected.";
                return false;
            }
            OnBoundingBox box = geometry.BoundingBox();
            OrcaManager manager = OrcaManager.Singleton;
            double minL = double.MaxValue, maxL = double.MinValue, maxT = 0.0, minV = double.MaxValue, maxV = double.MinValue;
            // Bits 0, 1 and 2 of i choose min or max for x, y and z, visiting all eight box
            // corners. Each corner is mapped to ship axes because the forward and up directions
            // are settings. For example, i = 5 is (max x, min y, max z).
            for (int i = 0; i < 8; i++)
            {
                On3dPoint corner = new On3dPoint((i & 1) == 0 ? box.m_min.x : box.m_max.x, (i & 2) == 0 ? box.m_min.y : box.m_max.y, (i & 4) == 0 ? box.m_min.z : box.m_max.z);
                double l = manager.Longitudinal(corner), t = manager.Transverse(corner), v = manager.Vertical(corner);
                minL = Math.Min(minL, l);
                maxL = Math.Max(maxL, l);
                // The absolute value gives a positive offset whichever side the half surface lies
                // on.
                maxT = Math.Max(maxT, Math.Abs(t));
                minV = Math.Min(minV, v);
                maxV = Math.Max(maxV, v);
            }
            // A half surface (one side) spans from the centreline: the beam is twice its offset.
            beam = 2.0 * maxT;
            chineLength = maxL - minL;
            // The lowest longitudinal coordinate is taken as the transom and the lowest vertical
            // coordinate as the keel; the LCG and VCG are then measured from these.
            transomPosition = minL;
            keelHeight = minV;
            // The deadrise is the box rise over the half beam. For example, a rise of 0.5 over a
            // half beam of 1.0 gives atan(0.5) = 26.57 degrees. The guard avoids dividing by a
            // zero half beam before the check below rejects it.
            deadrise = beam > 0.0 ? Math.Atan2(maxV - minV, beam / 2.0) * 180.0 / Math.PI : 0.0;
            if (beam <= 0.0 || chineLength <= 0.0)
            {
                lastError = "The planing surface has no beam or length.";
                return false;
            }
            lastError = string.Empty;
            return true;
        }

        /// <summary>
        /// Stores the loading (displacement, centre of gravity, thrust point and shaft angle) and
        /// the speed range; plungingOutOfRange is set when the deadrise lies outside the range
        /// the method was derived for (a surface reaching above the chine).
        /// </summary>
        public bool SetMassAndGeometry(double displacement, double lcg, double vcg, double lce, double vce, double shaftAngle,
            double margin, double speedMin, double speedMax, double speedStep, ref bool plungingOutOfRange)
        {
            // The beam is positive only after a successful SetPlaningHull.
            if (beam <= 0.0)
            {
                lastError = "The planing surface has not been set.";
                return false;
            }
            // speedMin equal to speedMax is allowed and gives a single speed.
            if (displacement <= 0.0 || speedStep <= 0.0 || speedMax < speedMin || speedMin < 0.0)
            {
                lastError = "The displacement must be positive and the speed range must run upward in positive steps.";
                return false;
            }
            UnitsManager units = OrcaManager.Singleton.Units;
            // The display weight is converted to newtons, then divided by gravity for the mass
            // passed to the Savitsky model: 98100 N / 9.81 = 10000.
            double weight = units.FromDisplay("weight", displacement);
            double lcgFromTransom = lcg - transomPosition;
            double vcgAboveKeel = vcg - keelHeight;
            double epsilon = shaftAngle * Math.PI / 180.0;
            // Perpendicular distance from the centre of gravity to the thrust line.
            double f = (vcg - vce) * Math.Cos(epsilon) - (lcg - lce) * Math.Sin(epsilon);
            // The flag only reports the deadrise; the setup still continues past 30 degrees.
            plungingOutOfRange = deadrise > 30.0;
            designMargin = margin;
            minSpeed = speedMin;
            maxSpeed = speedMax;
            speedIncrement = speedStep;
            try
            {
                method = new Savitsky(beam, chineLength, vcgAboveKeel, lcgFromTransom, weight / OrcaManager.Singleton.GravitationalConstant, deadrise * Math.PI / 180.0, epsilon, f, 0.0);
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                return false;
            }
            // The invariant culture keeps '.' as the decimal point so that it cannot clash with
            // the comma field separator.
            CultureInfo c = CultureInfo.InvariantCulture;
            parameterLines.Clear();
            parameterLines.Add(string.Format(c, "Chine beam,{0}", beam));
            parameterLines.Add(string.Format(c, "Chine length,{0}", chineLength));
            parameterLines.Add(string.Format(c, "Deadrise (deg),{0}", deadrise));
            parameterLines.Add(string.Format(c, "LCG from transom,{0}", lcgFromTransom));
            parameterLines.Add(string.Format(c, "VCG above keel,{0}", vcgAboveKeel));
            parameterLines.Add(string.Format(c, "Displacement (N),{0}", weight));
            parameterLines.Add(string.Format(c, "Shaft angle (deg),{0}", shaftAngle));
            lastError = string.Empty;
            return true;
        }

        /// <summary>Predicts running trim, drag and effective power over the speed range.</summary>
        public bool CalculatePlaningResistance(ref DragLibraryResult result)
        {
            if (method == null)
            {
                lastError = "The resistance library has not been set up.";
                return false;
            }
            // A null result is replaced, so the caller receives the new object through ref.
            if (result == null)
                result = new DragLibraryResult();
            return Fill(result);
        }

        protected bool Fill(DragLibraryResult result)
        {
            try
            {
                UnitsManager units = OrcaManager.Singleton.Units;
                List<double> displaySpeeds = new List<double>();
                List<double> speeds = new List<double>();
                // The 1e-9 absorbs rounding error: (20 − 10) / 0.1 can come out as 99.999…, which
                // would give 100 speeds instead of 101. For example, 10 to 12 in steps of 0.5
                // gives 5 speeds.
                int count = (int)Math.Floor((maxSpeed - minSpeed) / speedIncrement + 1e-9) + 1;
                for (int i = 0; i < count; i++)
                {
                    double displaySpeed = minSpeed + i * speedIncrement;
                    double v = units.FromDisplay("speed", displaySpeed);
                    // Zero and negative speeds are skipped, since speedMin may be 0. displaySpeeds
                    // grows in step with speeds so the two stay index-aligned.
                    if (v <= 0.0)
                        continue;
                    displaySpeeds.Add(displaySpeed);
                    speeds.Add(v);
                }
                IList<IDragComponent> components;
                IList<double> trims;
                IList<string> errors;
                method.Compute(speeds, out components, out trims, out errors);
                // The first component is taken as the total; a missing component or entry gives
                // zero drag.
                IDragComponent total = components.Count > 0 ? components[0] : null;
                result.Rows.Clear();
                for (int i = 0; i < speeds.Count; i++)
                {
                    double drag = total != null && i < total.Count ? total[i].Item2.Force : 0.0;
                    // The margin is a percentage: 10 multiplies the drag by 1.1.
                    double withMargin = drag * (1.0 + designMargin / 100.0);
                    PlaningDragRow row = new PlaningDragRow();
                    row.Speed = displaySpeeds[i];
                    row.Trim = i < trims.Count ? trims[i] * 180.0 / Math.PI : 0.0;
                    row.Drag = units.ToDisplay("weight", drag);
                    row.DragWithMargin = units.ToDisplay("weight", withMargin);
                    // Newtons times metres per second gives watts, and dividing by 1000 gives kW.
                    // This uses the SI values before display conversion; for example, 11000 N at
                    // 10 m/s gives 110 kW.
                    row.EffectivePower = withMargin * speeds[i] / 1000.0;
                    row.Error = i < errors.Count ? errors[i] : null;
                    result.Rows.Add(row);
                    if (!string.IsNullOrEmpty(row.Error))
                        result.Messages.Add(new XMLMessage(string.Format(CultureInfo.InvariantCulture, "Speed {0}: {1}", row.Speed, row.Error)));
                }
                result.Messages.Add(new XMLMessage(string.Format(CultureInfo.InvariantCulture,
                    "Savitsky planing prediction, speeds in {0}, drag in {1}, effective power in kW, trim in degrees.", units.Label("speed"), units.Label("weight"))));
                // The stored result is what Export writes out later.
                lastResult = result;
                lastError = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                lastError = "The planing prediction failed: " + ex.Message;
                return false;
            }
        }

        /// <summary>Writes the rows as CSV, with the propulsive power for the propulsive efficiency (%).</summary>
        public bool WriteToCSV(StreamWriter writer, DragLibraryResult result, double propulsiveEfficiency)
        {
            // The efficiency is a percentage, and PPtotal = EP / (eff / 100); for example, 110 kW
            // at 55 % gives 200 kW.
            if (writer == null || result == null || propulsiveEfficiency <= 0.0)
            {
                lastError = "Nothing to write, or the propulsive efficiency is not positive.";
                return false;
            }
            CultureInfo c = CultureInfo.InvariantCulture;
            writer.WriteLine("Speed,Trim (deg),Drag,Drag with margin,Effective power (kW),PPtotal (kW)");
            foreach (PlaningDragRow row in result.Rows)
                writer.WriteLine(string.Format(c, "{0},{1:F3},{2:F3},{3:F3},{4:F3},{5:F3}", row.Speed, row.Trim, row.Drag, row.DragWithMargin,
                    row.EffectivePower, row.EffectivePower / (propulsiveEfficiency / 100.0)));
            foreach (XMLMessage message in result.Messages)
                writer.WriteLine("\"" + message.Message.Replace("\"", "'") + "\"");
            return true;
        }

        /// <summary>Writes the hull data and the drag table for SwiftCraft.</summary>
        public bool ExportToSwift(string fileName) { return Export(fileName, "SwiftCraft"); }

        /// <summary>Writes the hull data and the drag table for NavCad.</summary>
        public bool ExportToNavCad(string fileName) { return Export(fileName, "NavCad"); }

        private bool Export(string fileName, string target)
        {
            if (lastResult == null)
            {
                lastError = "No resistance results to export.";
                return false;
            }
            try
            {
                // CreateText overwrites any existing file.
                using (StreamWriter writer = File.CreateText(fileName))
                {
                    writer.WriteLine("# Planing hull data for " + target);
                    foreach (string line in parameterLines)
                        writer.WriteLine(line);
                    // An efficiency of 100 makes PPtotal equal to the effective power.
                    return WriteToCSV(writer, lastResult, 100.0);
                }
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                return false;
            }
        }
    }
}
