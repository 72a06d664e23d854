using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Commands
{
    /// <summary>
    /// Writes curves as polylines for other naval architecture programs: IDF (one polyline per
    /// curve), PIAS (one contour per curve, millimetres), ORC offsets (curves grouped by station,
    /// with the freeboard stations marked) and Precal hull files (stations with main dimensions).
    /// Curves are divided either into a fixed number of segments or adaptively by angle, chord
    /// height, aspect ratio and segment length.
    /// </summary>
    public static class CurveExporter
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>The division and file settings of one export (a value; all zero until set).</summary>
        public struct ExportOptions
        {
            public ExportOptions(int segmentCount, int subsegmentCount, double maxAngle, double chordHeight, double maxAspectRatio,
                double tolerance, double minSegmentLength, double maxSegmentLength, int freeboardFwd, int freeboardAft,
                string partname, bool joinCurves, bool millimeters, double lpp, double bmax, double fpLoc)
                : this()
            {
                SegmentCount = segmentCount;
                SubsegmentCount = subsegmentCount;
                MaxAngle = maxAngle;
                ChordHeight = chordHeight;
                MaxAspectRatio = maxAspectRatio;
                Tolerance = tolerance;
                MinSegmentLength = minSegmentLength;
                MaxSegmentLength = maxSegmentLength;
                FreeboardFwd = freeboardFwd;
                FreeboardAft = freeboardAft;
                Partname = partname;
                JoinCurves = joinCurves;
                Millimeters = millimeters;
                Lpp = lpp;
                Bmax = bmax;
                FPLoc = fpLoc;
            }

            /// <summary>Fixed segments per curve; 0 divides adaptively.</summary>
            public int SegmentCount { get; private set; }
            public int SubsegmentCount { get; private set; }
            /// <summary>Largest turn between segments, radians; 0 for no limit.</summary>
            public double MaxAngle { get; private set; }
            public double ChordHeight { get; private set; }
            public double MaxAspectRatio { get; private set; }
            public double Tolerance { get; private set; }
            public double MinSegmentLength { get; private set; }
            public double MaxSegmentLength { get; private set; }
            /// <summary>Station index (ascending x) of the forward freeboard station, or -1.</summary>
            public int FreeboardFwd { get; private set; }
            public int FreeboardAft { get; private set; }
            public string Partname { get; private set; }
            public bool JoinCurves { get; private set; }
            /// <summary>True writes millimetres, false feet.</summary>
            public bool Millimeters { get; private set; }
            public double Lpp { get; private set; }
            public double Bmax { get; private set; }
            public double FPLoc { get; private set; }
        }

        private static IOnCurve CurveOf(IRhinoObjRef objRef)
        {
            MRhinoObjRef reference = objRef as MRhinoObjRef;
            IOnCurve curve = reference != null ? reference.Curve() : null;
            return curve ?? (objRef == null ? null : objRef.Geometry() as IOnCurve);
        }

        /// <summary>The curve as polyline points, divided as the options say.</summary>
        public static List<On3dPoint> Divide(IOnCurve curve, ExportOptions options)
        {
            List<On3dPoint> points = new List<On3dPoint>();
            OnInterval domain = curve.Domain();
            if (options.SegmentCount >= 1)
            {
                int n = options.SegmentCount * Math.Max(1, options.SubsegmentCount);
                for (int i = 0; i <= n; i++)
                    points.Add(curve.PointAt(domain.m_t0 + (domain.m_t1 - domain.m_t0) * i / n));
                return points;
            }
            points.Add(curve.PointAt(domain.m_t0));
            Refine(curve, domain.m_t0, domain.m_t1, options, points, 0);
            return points;
        }

        /// <summary>Adds the points after t0 up to t1, halving spans that break a limit.</summary>
        private static void Refine(IOnCurve curve, double t0, double t1, ExportOptions options, List<On3dPoint> points, int depth)
        {
            On3dPoint a = curve.PointAt(t0), b = curve.PointAt(t1);
            double tm = 0.5 * (t0 + t1);
            On3dPoint m = curve.PointAt(tm);
            double chord = a.DistanceTo(b);
            bool split = false;
            if (depth < 2)
                split = true;
            else if (depth < 16)
            {
                On3dPoint mid = new On3dPoint(0.5 * (a.x + b.x), 0.5 * (a.y + b.y), 0.5 * (a.z + b.z));
                double height = mid.DistanceTo(m);
                double tolerance = options.ChordHeight > 0 ? options.ChordHeight : options.Tolerance;
                if (tolerance > 0 && height > tolerance)
                    split = true;
                if (options.MaxSegmentLength > 0 && chord > options.MaxSegmentLength)
                    split = true;
                if (options.MaxAngle > 0 && Turn(a, m, b) > options.MaxAngle)
                    split = true;
                if (options.MaxAspectRatio > 0 && height > 0 && chord / height < options.MaxAspectRatio && height > options.Tolerance)
                    split = true;
                if (options.MinSegmentLength > 0 && chord < 2 * options.MinSegmentLength)
                    split = false;
            }
            if (split)
            {
                Refine(curve, t0, tm, options, points, depth + 1);
                Refine(curve, tm, t1, options, points, depth + 1);
            }
            else
                points.Add(b);
        }

        private static double Turn(On3dPoint a, On3dPoint m, On3dPoint b)
        {
            On3dVector u = m - a, v = b - m;
            if (!u.Unitize() || !v.Unitize())
                return 0;
            double dot = Math.Max(-1, Math.Min(1, u.x * v.x + u.y * v.y + u.z * v.z));
            return Math.Acos(dot);
        }

        /// <summary>From the model's length unit (the document's) to millimetres, or feet otherwise.</summary>
        private static double Scale(bool millimeters)
        {
            return OnUtil.UnitScale(RhUtil.RhinoApp().ActiveDoc().UnitSystem(), millimeters ? IOn.unit_system.millimeters : IOn.unit_system.feet);
        }

        private static string F(double value)
        {
            return value.ToString("0.######", Invariant);
        }

        /// <summary>Polylines of the curves; joined end to end where ends meet when the options say so.</summary>
        private static List<List<On3dPoint>> Polylines(IEnumerable<IOnCurve> curves, ExportOptions options)
        {
            List<List<On3dPoint>> lines = new List<List<On3dPoint>>();
            foreach (IOnCurve curve in curves)
                if (curve != null)
                    lines.Add(Divide(curve, options));
            if (!options.JoinCurves)
                return lines;
            double tolerance = Math.Max(options.Tolerance, 1e-9);
            bool joined = true;
            while (joined)
            {
                joined = false;
                for (int i = 0; i < lines.Count && !joined; i++)
                {
                    for (int j = 0; j < lines.Count && !joined; j++)
                    {
                        if (i == j)
                            continue;
                        List<On3dPoint> a = lines[i], b = lines[j];
                        if (a[a.Count - 1].DistanceTo(b[0]) <= tolerance) { }
                        else if (a[a.Count - 1].DistanceTo(b[b.Count - 1]) <= tolerance) b.Reverse();
                        else continue;
                        a.AddRange(b.GetRange(1, b.Count - 1));
                        lines.RemoveAt(j);
                        joined = true;
                    }
                }
            }
            return lines;
        }

        /// <summary>Groups the curves by station: the x of a curve lying in a plane of constant x.</summary>
        public static void MapCurvesToStations(IList<IRhinoObjRef> curveList, SortedDictionary<double, IList<IOnCurve>> stations)
        {
            foreach (IRhinoObjRef objRef in curveList)
            {
                IOnCurve curve = CurveOf(objRef);
                if (curve == null)
                    continue;
                OnBoundingBox box = curve.BoundingBox();
                double x = Math.Round(0.5 * (box.m_min.x + box.m_max.x), 6);
                IList<IOnCurve> list;
                if (!stations.TryGetValue(x, out list))
                {
                    list = new List<IOnCurve>();
                    stations.Add(x, list);
                }
                list.Add(curve);
            }
        }

        /// <summary>IDF: a header, then each polyline as a count followed by its points.</summary>
        public static IRhinoCommand.result exportSingleIdf(IList<IRhinoObjRef> curveList, string fileName, string program, string version, ExportOptions options)
        {
            List<IOnCurve> curves = new List<IOnCurve>();
            foreach (IRhinoObjRef objRef in curveList)
                curves.Add(CurveOf(objRef));
            List<List<On3dPoint>> lines = Polylines(curves, options);
            double scale = Scale(options.Millimeters);
            StringBuilder text = new StringBuilder();
            text.AppendLine("IDF");
            text.AppendLine("PROGRAM " + program + " " + version);
            text.AppendLine("PART " + options.Partname);
            text.AppendLine("UNITS " + (options.Millimeters ? "MM" : "FT"));
            text.AppendLine("POLYLINES " + lines.Count.ToString(Invariant));
            foreach (List<On3dPoint> line in lines)
            {
                text.AppendLine(line.Count.ToString(Invariant));
                foreach (On3dPoint p in line)
                    text.AppendLine(F(p.x * scale) + " " + F(p.y * scale) + " " + F(p.z * scale));
            }
            return Write(fileName, text);
        }

        /// <summary>PIAS: one contour per curve, points as (x, y, z) in millimetres.</summary>
        public static IRhinoCommand.result exportPIASCurves(IList<IRhinoObjRef> curveList, string fileName, ExportOptions options)
        {
            double mm = Scale(true);
            StringBuilder text = new StringBuilder();
            text.AppendLine(options.Partname);
            int index = 0;
            foreach (IRhinoObjRef objRef in curveList)
            {
                IOnCurve curve = CurveOf(objRef);
                if (curve == null)
                    continue;
                List<On3dPoint> points = Divide(curve, options);
                text.AppendLine("CONTOUR " + (++index).ToString(Invariant) + " " + points.Count.ToString(Invariant));
                foreach (On3dPoint p in points)
                    text.AppendLine(F(p.x * mm) + " " + F(p.y * mm) + " " + F(p.z * mm));
            }
            return Write(fileName, text);
        }

        /// <summary>
        /// ORC offsets: the station count, then per station its x, point count and (y, z) points;
        /// the forward and aft freeboard stations are marked.
        /// </summary>
        public static IRhinoCommand.result WriteOrcFile(SortedDictionary<double, IList<IOnCurve>> stations, string fileName, ExportOptions options)
        {
            if (options.FreeboardFwd < 0 || options.FreeboardAft < 0 || options.FreeboardFwd >= stations.Count || options.FreeboardAft >= stations.Count)
                return IRhinoCommand.result.failure;
            double scale = Scale(options.Millimeters);
            StringBuilder text = new StringBuilder();
            text.AppendLine(options.Partname);
            text.AppendLine(stations.Count.ToString(Invariant) + " " + (options.Millimeters ? "MM" : "FT"));
            int index = 0;
            foreach (KeyValuePair<double, IList<IOnCurve>> station in stations)
            {
                List<On3dPoint> points = new List<On3dPoint>();
                foreach (List<On3dPoint> line in Polylines(station.Value, options))
                    points.AddRange(line);
                string mark = index == options.FreeboardFwd ? " FWD" : index == options.FreeboardAft ? " AFT" : "";
                text.AppendLine(F(station.Key * scale) + " " + points.Count.ToString(Invariant) + mark);
                foreach (On3dPoint p in points)
                    text.AppendLine(F(p.y * scale) + " " + F(p.z * scale));
                index++;
            }
            return Write(fileName, text);
        }

        /// <summary>Precal hull: part name, Lpp, Bmax and FP location, then each station's points in millimetres.</summary>
        public static IRhinoCommand.result exportPrecalCurves(SortedDictionary<double, IList<IOnCurve>> stations, string fileName, ExportOptions options)
        {
            double mm = Scale(true);
            StringBuilder text = new StringBuilder();
            text.AppendLine(options.Partname);
            text.AppendLine(F(options.Lpp * 1000.0) + " " + F(options.Bmax * 1000.0) + " " + F(options.FPLoc * 1000.0));
            text.AppendLine(stations.Count.ToString(Invariant));
            foreach (KeyValuePair<double, IList<IOnCurve>> station in stations)
            {
                List<On3dPoint> points = new List<On3dPoint>();
                foreach (List<On3dPoint> line in Polylines(station.Value, options))
                    points.AddRange(line);
                text.AppendLine(F(station.Key * mm) + " " + points.Count.ToString(Invariant));
                foreach (On3dPoint p in points)
                    text.AppendLine(F(p.y * mm) + " " + F(p.z * mm));
            }
            return Write(fileName, text);
        }

        private static IRhinoCommand.result Write(string fileName, StringBuilder text)
        {
            try
            {
                File.WriteAllText(fileName, text.ToString());
                RhUtil.RhinoApp().Print("Curves written to " + fileName + "\n");
                return IRhinoCommand.result.success;
            }
            catch (Exception ex)
            {
                RhUtil.RhinoApp().Print("Could not write " + fileName + ": " + ex.Message + "\n");
                return IRhinoCommand.result.failure;
            }
        }
    }
}
