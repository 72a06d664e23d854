using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Pritatia.HullAssistant.Wizard.Commands;
using RMA.OpenNURBS;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Shared part of the station-based hull assistants: the parameter store, the library
    /// identity, and the hull, deck and transom surfaces built from one section shape per station.
    /// Lengths are in meters; x runs forward from the transom, y to starboard, z up from the base.
    /// </summary>
    [Serializable]
    public abstract class HullAssistantBase : IHullAssistant
    {
        private Guid guid = Guid.NewGuid();
        private string description;
        private Dictionary<string, object> parameters;

        protected HullAssistantBase(string description)
        {
            this.description = description;
            // DefaultParameters runs inside the base constructor, before a derived constructor
            // body, so overrides must not read fields that a derived constructor sets.
            parameters = new Dictionary<string, object>(DefaultParameters());
        }

        /// <summary>One station's section: keel, chine and sheer points (y, z) and the end rakes.</summary>
        protected struct Station
        {
            public double KeelZ;
            public double ChineY;
            public double ChineZ;
            public double SheerY;
            public double SheerZ;
        }

        public Guid Guid
        {
            get { return guid; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>A copy of the values; setting merges the given values over the current ones.</summary>
        public virtual IDictionary<string, object> Parameters
        {
            // Returns a shallow copy, so editing the returned dictionary changes nothing until it
            // is assigned back. The values themselves are shared, not copied.
            get { return new Dictionary<string, object>(parameters); }
            set
            {
                if (value == null)
                    return;
                // Merges only: keys not given keep their value, new keys are added, and null
                // values are skipped, so a key can never be removed or cleared this way.
                foreach (KeyValuePair<string, object> pair in value)
                {
                    if (pair.Value != null)
                        parameters[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>The values a new assistant starts from.</summary>
        protected abstract IDictionary<string, object> DefaultParameters();

        /// <summary>Section at relative length u (0 at the transom, 1 at the stem).</summary>
        protected abstract Station StationAt(double u);

        /// <summary>Length on deck.</summary>
        protected virtual double Length { get { return GetDouble("LengthOnDeck", 10.0); } }

        /// <summary>Stem rake from vertical, degrees.</summary>
        protected virtual double StemRakeDegrees { get { return GetDouble("StemRake", 0.0); } }

        /// <summary>Transom rake from vertical, degrees.</summary>
        protected virtual double TransomRakeDegrees { get { return GetDouble("TransomRake", 0.0); } }

        /// <summary>True for a hard chine; false rounds the bilge.</summary>
        protected virtual bool HardChine { get { return false; } }

        /// <summary>True builds straight (ruled, developable) panels between keel, chine and sheer.</summary>
        protected virtual bool Ruled { get { return false; } }

        /// <summary>
        /// "NRows" wins over "NumRows", and an unreadable "NRows" falls back to "NumRows". The
        /// result is never below 4.
        /// </summary>
        protected virtual int Rows { get { return Math.Max(4, GetInt("NRows", GetInt("NumRows", 7))); } }

        protected virtual int Columns { get { return Math.Max(4, GetInt("NCols", GetInt("NumCols", 9))); } }

        protected double GetDouble(string key, double fallback)
        {
            object value;
            if (!parameters.TryGetValue(key, out value) || value == null)
                return fallback;
            // Invariant culture means a string such as "2.5" parses the same on every locale.
            // Unparsable, overflowing or non-convertible values give the fallback instead of
            // throwing.
            try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return fallback; }
        }

        protected int GetInt(string key, int fallback)
        {
            object value;
            if (!parameters.TryGetValue(key, out value) || value == null)
                return fallback;
            // Convert.ToInt32 rounds doubles to the nearest even integer, so 6.5 becomes 6 and 7.5
            // becomes 8.
            try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return fallback; }
        }

        protected bool GetBool(string key, bool fallback)
        {
            object value;
            // Only a stored bool counts; a string such as "true" gives the fallback.
            if (!parameters.TryGetValue(key, out value) || !(value is bool))
                return fallback;
            return (bool)value;
        }

        protected static double Deg(double degrees) { return degrees * Math.PI / 180.0; }

        protected static double Lerp(double a, double b, double t) { return a + (b - a) * t; }

        /// <summary>Half-breadth shape along the length: ratio at the transom, 1 at maxPos, 0 at the stem.</summary>
        protected static double PlanShape(double u, double transomRatio, double maxPos, double fullness)
        {
            // The clamp to [0.05, 0.95] keeps both maxPos and 1 - maxPos away from zero, since
            // each is a divisor below.
            maxPos = Math.Min(0.95, Math.Max(0.05, maxPos));
            if (u <= maxPos)
            {
                double t = u / maxPos;
                // Sine rise, e.g. ratio 0.95, maxPos 0.4, u 0.2: t = 0.5, so 0.95 + 0.05 * 0.707 =
                // 0.985.
                return transomRatio + (1.0 - transomRatio) * Math.Sin(t * Math.PI / 2);
            }
            double f = (u - maxPos) / (1.0 - maxPos);
            // Exponent from 1 to 3; fuller bows keep beam further forward. For example fullness
            // 0.8 gives 2.6, so at f = 0.5 the result is 1 - 0.165 = 0.835.
            double exponent = 1.0 + 2.0 * Math.Min(1.0, Math.Max(0.0, fullness));
            return Math.Max(0.0, 1.0 - Math.Pow(f, exponent));
        }

        public virtual bool CalcGeometry(IList<IOnGeometry> geometry, GeometryCreationOption option)
        {
            if (geometry == null)
                return false;
            try
            {
                On3dPoint[,] net = BuildNet();
                // Port-only options build port, All and CreateSolid build both, and every other
                // option builds starboard only. Deck and transom are left out only for the two
                // hull-only options.
                bool port = option == GeometryCreationOption.CreatePortHull || option == GeometryCreationOption.CreatePortAll;
                bool both = option == GeometryCreationOption.All || option == GeometryCreationOption.CreateSolid;
                bool extras = option != GeometryCreationOption.CreateStbdHull && option != GeometryCreationOption.CreatePortHull;

                List<OnSurface> surfaces = new List<OnSurface>();
                if (!port || both)
                    AddHalf(surfaces, net, 1.0, extras);
                if (port || both)
                    AddHalf(surfaces, net, -1.0, extras);
                // Gets no extras flag, so added parts such as tubes appear even for hull-only
                // options.
                AddExtraSurfaces(surfaces, net, port, both);

                // Surfaces reach the caller's list only after all are built, so a failure while
                // building adds nothing.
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
                // Appends to the caller's list without clearing it.
                return surfaces.Count > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>Builds the surfaces, the curves, or both.</summary>
        public bool CalcGeometry(IList<IOnGeometry> geometry, GeometryOutputType output)
        {
            if (output == GeometryOutputType.Curves)
                return CalcCurves(geometry);
            bool ok = CalcGeometry(geometry, GeometryCreationOption.All);
            if (output == GeometryOutputType.All)
                ok &= CalcCurves(geometry);
            return ok;
        }

        /// <summary>Builds the surfaces, the curves, or both.</summary>
        public bool CalcGeometry(IList<IOnGeometry> geometry, GeometryOutput output)
        {
            switch (output)
            {
                case GeometryOutput.Curves: return CalcGeometry(geometry, GeometryOutputType.Curves);
                case GeometryOutput.Surfaces: return CalcGeometry(geometry, GeometryOutputType.Surfaces);
                default: return CalcGeometry(geometry, GeometryOutputType.All);
            }
        }

        /// <summary>Builds the full hull scaled from meters into the given units.</summary>
        public bool CalcGeometry(IList<IOnGeometry> geometry, ModelingUnits units)
        {
            // Built into a separate list so only the new items are scaled, never what the caller's
            // list already holds.
            List<IOnGeometry> built = new List<IOnGeometry>();
            bool ok = CalcGeometry(built, GeometryCreationOption.All);
            double scale = UnitScale(units);
            foreach (IOnGeometry item in built)
            {
                OnGeometry g = item as OnGeometry;
                if (g != null && scale != 1.0)
                    g.Scale(scale);
                geometry.Add(item);
            }
            return ok;
        }

        /// <summary>
        /// Factor from meters, e.g. feet 1 / 0.3048 = 3.2808. Meters and any unlisted unit give 1.
        /// </summary>
        protected static double UnitScale(ModelingUnits units)
        {
            switch (units)
            {
                case ModelingUnits.Millimeters: return 1000.0;
                case ModelingUnits.Centimeters: return 100.0;
                case ModelingUnits.Feet: return 1.0 / 0.3048;
                case ModelingUnits.Inches: return 1.0 / 0.0254;
                default: return 1.0;
            }
        }

        /// <summary>Keel, chine and sheer lines of the starboard side as curves.</summary>
        protected virtual bool CalcCurves(IList<IOnGeometry> geometry)
        {
            On3dPoint[,] net = BuildNet();
            int cols = net.GetLength(0), rows = net.GetLength(1);
            int chineRow = ChineRow(rows);
            geometry.Add(Line(net, 0, "Keel"));
            geometry.Add(Line(net, chineRow, "Chine"));
            geometry.Add(Line(net, rows - 1, "Sheer"));
            return cols > 1;
        }

        private static OnNurbsCurve Line(On3dPoint[,] net, int row, string name)
        {
            int cols = net.GetLength(0);
            // Order is capped by the point count (cubic from 4 points on). Net points are control
            // points, so the curve need not pass through interior ones.
            OnNurbsCurve curve = new OnNurbsCurve(3, false, Math.Min(4, cols), cols);
            for (int i = 0; i < cols; i++)
                curve.SetCV(i, net[i, row]);
            curve.SetUserString("Name", name);
            return curve;
        }

        private int ChineRow(int rows)
        {
            // Ruled nets have 3 rows with the chine in the middle row; otherwise rows / 2, e.g.
            // row 3 of 7.
            return Ruled ? 1 : rows / 2;
        }

        /// <summary>The starboard control net: columns are stations aft to fwd, rows keel to sheer.</summary>
        protected On3dPoint[,] BuildNet()
        {
            int cols = Columns;
            int rows = Ruled ? 3 : Rows;
            int chineRow = ChineRow(rows);
            double length = Length;
            double tanStem = Math.Tan(Deg(StemRakeDegrees));
            double tanTransom = Math.Tan(Deg(TransomRakeDegrees));
            Station aft = StationAt(0.0), bow = StationAt(1.0);
            On3dPoint[,] net = new On3dPoint[cols, rows];
            for (int i = 0; i < cols; i++)
            {
                // With the base Columns of at least 4, cols - 1 is never zero; u runs 0 to 1
                // inclusive.
                double u = (double)i / (cols - 1);
                Station s = StationAt(u);
                for (int j = 0; j < rows; j++)
                {
                    double y, z;
                    if (j <= chineRow)
                    {
                        double t = chineRow == 0 ? 1.0 : (double)j / chineRow;
                        // Crowds rows toward the chine to sharpen the bend, e.g. chineRow 3, j 2:
                        // t 0.667 becomes 0.833.
                        if (HardChine && !Ruled && j > 0 && j < chineRow)
                            t = Math.Min(1.0, t * 1.25);
                        y = Lerp(0.0, s.ChineY, t);
                        z = Lerp(s.KeelZ, s.ChineZ, t);
                    }
                    else
                    {
                        // The divisor is at least 1 because chineRow is at most rows / 2 and rows
                        // is at least 3.
                        double t = (double)(j - chineRow) / (rows - 1 - chineRow);
                        if (HardChine && !Ruled && j < rows - 1)
                            t = Math.Max(0.0, t - 0.25 / (rows - chineRow));
                        y = Lerp(s.ChineY, s.SheerY, t);
                        z = Lerp(s.ChineZ, s.SheerZ, t);
                    }
                    // The ends lean with the rakes: the transom from its keel, the stem from its sheer.
                    double xAft = (z - aft.KeelZ) * tanTransom;
                    double xBow = length - (bow.SheerZ - z) * tanStem;
                    // x blends the two raked end lines by u; with both rakes zero this is simply u
                    // * length.
                    net[i, j] = new On3dPoint(Lerp(xAft, xBow, u), y, z);
                }
            }
            return net;
        }

        private void AddHalf(List<OnSurface> surfaces, On3dPoint[,] net, double side, bool extras)
        {
            int cols = net.GetLength(0), rows = net.GetLength(1);
            string suffix = side > 0 ? " Stbd" : " Port";
            // Order 2 across the rows makes ruled panels straight between keel, chine and sheer.
            OnNurbsSurface hull = Surface(net, side, Ruled ? 2 : Math.Min(4, rows));
            hull.SetUserString("Name", "Hull" + suffix);
            surfaces.Add(hull);
            if (!extras)
                return;

            // Deck: from the sheer line in to the centreline at sheer height.
            On3dPoint[,] deck = new On3dPoint[cols, 2];
            for (int i = 0; i < cols; i++)
            {
                On3dPoint sheer = net[i, rows - 1];
                deck[i, 0] = new On3dPoint(sheer.x, sheer.y, sheer.z);
                // The inner row sits at y 0, which mirroring keeps at 0, so the two deck halves
                // meet on the centreline.
                deck[i, 1] = new On3dPoint(sheer.x, 0.0, sheer.z);
            }
            OnNurbsSurface deckSurface = Surface(deck, side, 2);
            deckSurface.SetUserString("Name", "Deck" + suffix);
            surfaces.Add(deckSurface);

            // Transom: the aft section closed to the centreline.
            On3dPoint[,] transom = new On3dPoint[rows, 2];
            for (int j = 0; j < rows; j++)
            {
                On3dPoint p = net[0, j];
                transom[j, 0] = new On3dPoint(p.x, p.y, p.z);
                transom[j, 1] = new On3dPoint(p.x, 0.0, p.z);
            }
            OnNurbsSurface transomSurface = Surface(transom, side, 2);
            transomSurface.SetUserString("Name", "Transom" + suffix);
            surfaces.Add(transomSurface);
        }

        /// <summary>Lets an assistant add parts of its own (tubes, appendages).</summary>
        protected virtual void AddExtraSurfaces(List<OnSurface> surfaces, On3dPoint[,] net, bool port, bool both)
        {
        }

        /// <summary>A NURBS surface with the points as control net, mirrored to port for side &lt; 0.</summary>
        protected OnNurbsSurface Surface(On3dPoint[,] points, double side, int orderV)
        {
            int nu = points.GetLength(0), nv = points.GetLength(1);
            int orderU = Math.Min(4, nu);
            // Order is kept between 2 and the number of points, as a surface cannot have a higher
            // order than control points.
            orderV = Math.Max(2, Math.Min(orderV, nv));
            OnNurbsSurface surface = new OnNurbsSurface(3, false, orderU, orderV, nu, nv);
            for (int i = 0; i < nu; i++)
            {
                for (int j = 0; j < nv; j++)
                {
                    On3dPoint p = points[i, j];
                    // Only y is mirrored and the input net is left unchanged, so one starboard net
                    // serves both halves.
                    surface.SetCV(i, j, new On3dPoint(p.x, side * p.y, p.z));
                }
            }
            return surface;
        }

        public virtual object Clone()
        {
            HullAssistantBase copy = (HullAssistantBase)MemberwiseClone();
            // A clone gets its own identity.
            copy.guid = Guid.NewGuid();
            copy.parameters = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                ICloneable cloneable = pair.Value as ICloneable;
                // ICloneable values are cloned one level deep. Strings are shared, as they are
                // immutable.
                copy.parameters[pair.Key] = cloneable != null && !(pair.Value is string) ? cloneable.Clone() : pair.Value;
            }
            return copy;
        }

        /// <summary>The description and every value, one per line, as written into the document notes.</summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.Append('\n').Append(description);
            foreach (KeyValuePair<string, object> pair in parameters)
                text.Append('\n').Append(pair.Key).Append(": ").Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            return text.ToString();
        }
    }
}
