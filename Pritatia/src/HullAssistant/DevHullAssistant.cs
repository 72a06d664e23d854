using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Pritatia.HullAssistant.Wizard.Commands;
using Rhino.Geometry;
using RMA.OpenNURBS;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Developable hull built from master curves and apex points: bottom panels are cones from the
    /// bottom apex through the inner master curve down to the centreplane, top panels are cones from
    /// the top apex through the outer master curve (or the sheer curve) up to the deck, and the mid
    /// panel is ruled between the two master curves. Each region is split into the strake panels.
    /// </summary>
    [Serializable]
    public class DevHullAssistant : IHullAssistant
    {
        private const int Samples = 13;
        private Guid guid = Guid.NewGuid();
        private string description = "Developable Hull Assistant";
        private Dictionary<string, object> parameters;

        public DevHullAssistant()
        {
            parameters = new Dictionary<string, object>
            {
                { "InnerMasterCurve", Curve(new Point3d(0, 0.9, 0.25), new Point3d(4, 1.0, 0.2), new Point3d(8, 0.6, 0.5), new Point3d(10, 0, 1.0)) },
                { "OuterMasterCurve", Curve(new Point3d(0, 1.1, 0.7), new Point3d(4, 1.25, 0.75), new Point3d(8, 0.9, 0.95), new Point3d(10, 0, 1.3)) },
                { "ShearCurve", Curve(new Point3d(0, 1.15, 1.2), new Point3d(4, 1.3, 1.3), new Point3d(8, 1.0, 1.45), new Point3d(10, 0, 1.6)) },
                { "FwdExtensionType", CurveExtensionStyle.Line }, { "AftExtensionType", CurveExtensionStyle.Line },
                { "TopApex", new Point3d(5, -4, 8) }, { "MidApex", new Point3d(5, 6, 0.5) }, { "BottomApex", new Point3d(5, -6, -3) },
                { "DeckHeight", 1.3 }, { "DeckTrim", 0.0 }, { "DeckHeel", 0.0 },
                { "UpperChineHeight", 0.8 }, { "UpperChineTrim", 0.0 }, { "UpperChineHeel", 0.0 },
                { "TransomLocation", 0.0 }, { "TransomRake", 0.0 },
                { "TopPanelDivs", new DevStrake(1) }, { "BottomPanelDivs", new DevStrake(2) },
                { "CreateFlatBottom", false }, { "CreateMidPanel", true }, { "CreateChineFlat", false }, { "UseShearCurve", false },
                { "FwdExtensionLength", 1.0 }, { "AftExtensionLength", 1.0 }
            };
        }

        public Guid Guid { get { return guid; } }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public IDictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(parameters); }
            set
            {
                if (value == null)
                    return;
                foreach (KeyValuePair<string, object> pair in value)
                {
                    if (pair.Value != null)
                        parameters[pair.Key] = pair.Value;
                }
            }
        }

        public NurbsCurve InnerMasterCurve
        {
            get { return parameters["InnerMasterCurve"] as NurbsCurve; }
            set { parameters["InnerMasterCurve"] = value; }
        }

        public NurbsCurve OuterMasterCurve
        {
            get { return parameters["OuterMasterCurve"] as NurbsCurve; }
            set { parameters["OuterMasterCurve"] = value; }
        }

        public NurbsCurve ShearCurve
        {
            get { return parameters["ShearCurve"] as NurbsCurve; }
            set { parameters["ShearCurve"] = value; }
        }

        public Point3d TopApex
        {
            get { return (Point3d)parameters["TopApex"]; }
            set { parameters["TopApex"] = value; }
        }

        public Point3d MidApex
        {
            get { return (Point3d)parameters["MidApex"]; }
            set { parameters["MidApex"] = value; }
        }

        public Point3d BottomApex
        {
            get { return (Point3d)parameters["BottomApex"]; }
            set { parameters["BottomApex"] = value; }
        }

        private double D(string key)
        {
            object value;
            return parameters.TryGetValue(key, out value) && value != null ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : 0.0;
        }

        private bool B(string key)
        {
            object value;
            return parameters.TryGetValue(key, out value) && value is bool && (bool)value;
        }

        private static NurbsCurve Curve(params Point3d[] points)
        {
            NurbsCurve curve = new NurbsCurve(3, false, Math.Min(4, points.Length), points.Length);
            for (int i = 0; i < points.Length; i++)
                curve.Points.SetPoint(i, points[i]);
            return curve;
        }

        private static Point3d[] Sample(Curve curve)
        {
            Point3d[] points = new Point3d[Samples];
            Interval domain = curve.Domain;
            for (int i = 0; i < Samples; i++)
                points[i] = curve.PointAt(domain.T0 + (domain.T1 - domain.T0) * i / (Samples - 1));
            return points;
        }

        /// <summary>The point where the line from the apex through p meets the plane z = a + b x + c y, or fallback.</summary>
        private static Point3d ThroughApexToHeight(Point3d apex, Point3d p, double height, double trim, double heel, Point3d fallback)
        {
            double dz = p.Z - apex.Z;
            if (Math.Abs(dz) < 1e-9)
                return fallback;
            double target = height + p.X * Math.Tan(trim * Math.PI / 180) + p.Y * Math.Tan(heel * Math.PI / 180);
            double t = (target - apex.Z) / dz;
            if (double.IsNaN(t) || double.IsInfinity(t) || t <= 0)
                return fallback;
            return apex + (p - apex) * t;
        }

        /// <summary>The point where the line from the apex through p meets the centreplane, or fallback.</summary>
        private static Point3d ThroughApexToCentre(Point3d apex, Point3d p, Point3d fallback)
        {
            double dy = p.Y - apex.Y;
            if (Math.Abs(dy) < 1e-9)
                return fallback;
            double t = -apex.Y / dy;
            if (double.IsNaN(t) || double.IsInfinity(t) || t <= 0)
                return fallback;
            return apex + (p - apex) * t;
        }

        /// <summary>Lower and upper boundary of the bottom, mid and top regions, sampled along the hull.</summary>
        private List<Tuple<string, Point3d[], Point3d[], DevStrake>> Regions()
        {
            List<Tuple<string, Point3d[], Point3d[], DevStrake>> regions = new List<Tuple<string, Point3d[], Point3d[], DevStrake>>();
            Point3d[] inner = Sample(InnerMasterCurve);
            Point3d[] outer = Sample(OuterMasterCurve);
            Point3d[] keel = new Point3d[Samples];
            Point3d[] deck = new Point3d[Samples];
            Point3d[] shear = B("UseShearCurve") && ShearCurve != null ? Sample(ShearCurve) : null;
            for (int i = 0; i < Samples; i++)
            {
                Point3d flat = new Point3d(inner[i].X, 0, inner[i].Z);
                keel[i] = B("CreateFlatBottom") ? flat : ThroughApexToCentre(BottomApex, inner[i], new Point3d(inner[i].X, 0, inner[i].Z - 0.3 * inner[i].Y));
                Point3d up = new Point3d(outer[i].X, outer[i].Y, D("DeckHeight"));
                deck[i] = shear != null ? shear[i] : ThroughApexToHeight(TopApex, outer[i], D("DeckHeight"), D("DeckTrim"), D("DeckHeel"), up);
            }
            ApplyTransom(keel, inner, outer, deck);
            regions.Add(Tuple.Create("B", keel, inner, parameters["BottomPanelDivs"] as DevStrake ?? new DevStrake(1)));
            if (B("CreateMidPanel") || B("CreateChineFlat"))
                regions.Add(Tuple.Create("M", inner, outer, new DevStrake(1)));
            regions.Add(Tuple.Create("T", outer, deck, parameters["TopPanelDivs"] as DevStrake ?? new DevStrake(1)));
            return regions;
        }

        /// <summary>Moves points aft of the (raked) transom plane onto it.</summary>
        private void ApplyTransom(params Point3d[][] lines)
        {
            double x0 = D("TransomLocation");
            double tan = Math.Tan(D("TransomRake") * Math.PI / 180);
            foreach (Point3d[] line in lines)
            {
                for (int i = 0; i < line.Length; i++)
                {
                    double xt = x0 + line[i].Z * tan;
                    if (line[i].X < xt)
                        line[i] = new Point3d(xt, line[i].Y, line[i].Z);
                }
            }
        }

        /// <summary>One panel: ruled between the fractions of the region, with a bulged middle row when curved.</summary>
        private static On3dPoint[,] Panel(Point3d[] lower, Point3d[] upper, double f0, double f1, PanelShape shape, double apexHeight, double side)
        {
            bool curved = shape == PanelShape.Curved && Math.Abs(apexHeight - 1.0) > 1e-9;
            int rows = curved ? 3 : 2;
            On3dPoint[,] net = new On3dPoint[lower.Length, rows];
            for (int i = 0; i < lower.Length; i++)
            {
                Point3d a = lower[i] + (upper[i] - lower[i]) * f0;
                Point3d b = lower[i] + (upper[i] - lower[i]) * f1;
                net[i, 0] = new On3dPoint(a.X, side * a.Y, a.Z);
                net[i, rows - 1] = new On3dPoint(b.X, side * b.Y, b.Z);
                if (curved)
                {
                    // The chord turned square in the section plane, pushed out by the apex height.
                    Point3d mid = 0.5 * (a + b);
                    double dy = b.Y - a.Y, dz = b.Z - a.Z;
                    double bulge = (apexHeight - 1.0) * 0.25;
                    net[i, 1] = new On3dPoint(mid.X, side * (mid.Y + dz * bulge), mid.Z - dy * bulge);
                }
            }
            return net;
        }

        public bool CalcGeometry(IList<IOnGeometry> geometry, GeometryCreationOption option)
        {
            if (geometry == null || InnerMasterCurve == null || OuterMasterCurve == null)
                return false;
            try
            {
                bool port = option == GeometryCreationOption.CreatePortHull || option == GeometryCreationOption.CreatePortAll;
                bool both = option == GeometryCreationOption.All || option == GeometryCreationOption.CreateSolid;
                List<double> sides = new List<double>();
                if (!port || both) sides.Add(1.0);
                if (port || both) sides.Add(-1.0);
                List<OnSurface> surfaces = new List<OnSurface>();
                foreach (double side in sides)
                {
                    foreach (var region in Regions())
                    {
                        DevStrake strake = region.Item4;
                        for (int k = 0; k < strake.Shapes.Count; k++)
                        {
                            double f0, f1;
                            strake.PanelRange(k, out f0, out f1);
                            double apex = k < strake.ApexHts.Count ? strake.ApexHts[k] : 1.0;
                            OnNurbsSurface panel = ToSurface(Panel(region.Item2, region.Item3, f0, f1, strake.Shapes[k], apex, side));
                            panel.SetUserString("Name", region.Item1 + (k + 1).ToString(CultureInfo.InvariantCulture) + (side > 0 ? " Stbd" : " Port"));
                            surfaces.Add(panel);
                        }
                    }
                }
                if (option == GeometryCreationOption.CreateSolid)
                {
                    OnBrep brep = new OnBrep();
                    foreach (OnSurface surface in surfaces)
                        brep.NewFace(surface);
                    brep.SetUserString("Name", "Hull");
                    geometry.Add(brep);
                }
                else
                {
                    foreach (OnSurface surface in surfaces)
                        geometry.Add(surface);
                }
                return surfaces.Count > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        private static OnNurbsSurface ToSurface(On3dPoint[,] net)
        {
            int nu = net.GetLength(0), nv = net.GetLength(1);
            OnNurbsSurface surface = new OnNurbsSurface(3, false, Math.Min(4, nu), nv, nu, nv);
            for (int i = 0; i < nu; i++)
                for (int j = 0; j < nv; j++)
                    surface.SetCV(i, j, net[i, j]);
            return surface;
        }

        /// <summary>A label (B1, B2, M1, T1 ...) at the middle of each starboard panel.</summary>
        public List<Tuple<Point3d, string>> GetLabels()
        {
            List<Tuple<Point3d, string>> labels = new List<Tuple<Point3d, string>>();
            foreach (var region in Regions())
            {
                DevStrake strake = region.Item4;
                int m = Samples / 2;
                for (int k = 0; k < strake.Shapes.Count; k++)
                {
                    double f0, f1;
                    strake.PanelRange(k, out f0, out f1);
                    Point3d at = region.Item2[m] + (region.Item3[m] - region.Item2[m]) * (0.5 * (f0 + f1));
                    labels.Add(Tuple.Create(at, region.Item1 + (k + 1).ToString(CultureInfo.InvariantCulture)));
                }
            }
            return labels;
        }

        /// <summary>Straight extensions past both ends of the upper (top) and inner (bottom) master curves.</summary>
        public List<Curve> GetConstructGeometry(bool top, bool bottom)
        {
            List<Curve> curves = new List<Curve>();
            if (top)
                AddExtensions(curves, B("UseShearCurve") && ShearCurve != null ? ShearCurve : OuterMasterCurve);
            if (bottom)
                AddExtensions(curves, InnerMasterCurve);
            return curves;
        }

        private void AddExtensions(List<Curve> curves, NurbsCurve curve)
        {
            if (curve == null || curve.Points.Count < 2)
                return;
            int n = curve.Points.Count;
            Point3d start = curve.PointAtStart, end = curve.PointAtEnd;
            Vector3d aft = curve.Points[0].Location - curve.Points[1].Location;
            Vector3d fwd = curve.Points[n - 1].Location - curve.Points[n - 2].Location;
            if (aft.Unitize())
                curves.Add(new LineCurve(start, start + aft * D("AftExtensionLength")));
            if (fwd.Unitize())
                curves.Add(new LineCurve(end, end + fwd * D("FwdExtensionLength")));
        }

        public object Clone()
        {
            DevHullAssistant copy = (DevHullAssistant)MemberwiseClone();
            copy.guid = Guid.NewGuid();
            copy.parameters = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                object value = pair.Value;
                if (value is DevStrake)
                    value = ((DevStrake)value).Clone();
                else if (value is NurbsCurve)
                    value = ((NurbsCurve)value).ToNurbsCurve();
                copy.parameters[pair.Key] = value;
            }
            return copy;
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.Append('\n').Append(description);
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                if (pair.Value is double || pair.Value is bool || pair.Value is string || pair.Value is Point3d || pair.Value is Enum)
                    text.Append('\n').Append(pair.Key).Append(": ").Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }
    }
}
