using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using RMA.OpenNURBS;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Builds a foil (keel, rudder or fin) from a symmetric NACA four-digit section: root and tip
    /// chords, span, sweep and thickness, hanging down from its root; optionally a bulb at the tip.
    /// The first geometry is the foil, the second the bulb.
    /// </summary>
    [Serializable]
    public class FoilAssistant
    {
        private const int ChordPoints = 21;
        private const int SpanPoints = 5;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "RootChord", 1.2 }, { "TipChord", 0.8 }, { "Span", 1.8 }, { "Sweep", 10.0 }, { "Thickness", 0.12 },
            { "RootX", 0.0 }, { "RootY", 0.0 }, { "RootZ", 0.0 },
            { "HasBulb", false }, { "BulbLength", 1.5 }, { "BulbDiameter", 0.35 }, { "CreateSolids", true }
        };

        /// <summary>The input values by name; setting merges the given values in.</summary>
        public IDictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(parameters); }
            set
            {
                if (value == null)
                    return;
                foreach (KeyValuePair<string, object> pair in value)
                    if (pair.Value != null)
                        parameters[pair.Key] = pair.Value;
            }
        }

        public bool HasBulb { get { return parameters["HasBulb"] is bool && (bool)parameters["HasBulb"]; } }

        public bool CreateSolids { get { return parameters["CreateSolids"] is bool && (bool)parameters["CreateSolids"]; } }

        private double D(string key)
        {
            return Convert.ToDouble(parameters[key], CultureInfo.InvariantCulture);
        }

        /// <summary>Half thickness of a NACA 00xx section at x (0..1 of chord), relative to chord.</summary>
        public static double NacaHalfThickness(double x, double thickness)
        {
            return 5 * thickness * (0.2969 * Math.Sqrt(x) - 0.1260 * x - 0.3516 * x * x + 0.2843 * x * x * x - 0.1036 * x * x * x * x);
        }

        /// <summary>Adds the foil (and the bulb) as breps; false when the inputs make no foil.</summary>
        public bool CalcGeometry(IList<IOnGeometry> geometry, FoilAxis axis)
        {
            double root = D("RootChord"), tip = D("TipChord"), span = D("Span"), t = D("Thickness");
            if (root <= 0 || tip < 0 || span <= 0 || t <= 0)
                return false;
            double sweep = Math.Tan(D("Sweep") * Math.PI / 180);
            On3dPoint origin = new On3dPoint(D("RootX"), D("RootY"), D("RootZ"));

            // Section points run round the section from the trailing edge over one side and back.
            int n = 2 * ChordPoints - 1;
            OnNurbsSurface foil = new OnNurbsSurface(3, false, 4, Math.Min(4, SpanPoints), n, SpanPoints);
            for (int k = 0; k < SpanPoints; k++)
            {
                double s = (double)k / (SpanPoints - 1);
                double chord = root + (tip - root) * s;
                double lead = s * span * sweep;
                for (int i = 0; i < n; i++)
                {
                    int j = i < ChordPoints ? ChordPoints - 1 - i : i - ChordPoints + 1;
                    double xc = 0.5 * (1 - Math.Cos(Math.PI * j / (ChordPoints - 1)));
                    double half = NacaHalfThickness(xc, t) * chord * (i < ChordPoints ? 1 : -1);
                    foil.SetCV(i, k, Place(origin, axis, lead + xc * chord, half, -s * span));
                }
            }
            OnBrep foilBrep = new OnBrep();
            foilBrep.NewFace(foil);
            foilBrep.SetUserString("Name", "Foil");
            geometry.Add(foilBrep);

            if (HasBulb)
            {
                double length = D("BulbLength"), radius = 0.5 * D("BulbDiameter");
                double tipLead = span * sweep;
                double centreX = tipLead + 0.5 * tip - 0.5 * length;
                const int around = 9, along = 9;
                OnNurbsSurface bulb = new OnNurbsSurface(3, false, 4, 4, along, around);
                for (int i = 0; i < along; i++)
                {
                    double u = (double)i / (along - 1);
                    double r = radius * Math.Sin(Math.PI * u);
                    for (int k = 0; k < around; k++)
                    {
                        double a = 2 * Math.PI * k / (around - 1);
                        bulb.SetCV(i, k, Place(origin, axis, centreX + u * length, r * Math.Cos(a), -span - radius + r * Math.Sin(a)));
                    }
                }
                OnBrep bulbBrep = new OnBrep();
                bulbBrep.NewFace(bulb);
                bulbBrep.SetUserString("Name", "Bulb");
                geometry.Add(bulbBrep);
            }
            return true;
        }

        /// <summary>Local (chord, thickness, span) to model coordinates for the chord axis.</summary>
        private static On3dPoint Place(On3dPoint origin, FoilAxis axis, double chord, double thickness, double span)
        {
            switch (axis)
            {
                case FoilAxis.Y: return new On3dPoint(origin.x + thickness, origin.y + chord, origin.z + span);
                case FoilAxis.Z: return new On3dPoint(origin.x + thickness, origin.y + span, origin.z + chord);
                default: return new On3dPoint(origin.x + chord, origin.y + thickness, origin.z + span);
            }
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in parameters)
                text.Append('\n').Append(pair.Key).Append(": ").Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            return text.ToString();
        }
    }
}
