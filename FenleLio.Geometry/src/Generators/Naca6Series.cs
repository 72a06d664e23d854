/*
 * Turns a small built-in table of two-dimensional section offsets into an ordered outline of
 * three-dimensional points. The constructor fills a dictionary with five named sections, and a
 * section is chosen by name. Generate looks up the chosen entry and fits a spline through its
 * offsets against a square-root chord parameter. It then samples that spline at evenly spaced
 * chord positions to fill one shared point list. Shift moves the points already generated along X,
 * and ExtendFoilDB adds more named sections for later Generate calls. All state lives in instance
 * fields, so the section name must be set before Generate, and a shift is lost when Generate runs
 * again.
 */
using System;
using System.Collections.Generic;
using FenleLio.Math;

namespace FenleLio.Geometry.Generators
{
    /// <summary>
    /// Builds six-series section outlines from tabulated offsets held in a name-keyed table.
    /// </summary>
    public class Naca6Series
    {
        /// <summary>
        /// Generate overwrites this with its argument before building. Its loops are sized from the
        /// argument, so setting the property alone does not change the next result.
        /// </summary>
        private int _numberOfPointsPerSide;

        /// <summary>
        /// Created once and never replaced. Generate clears and refills this same list, so a
        /// reference obtained through Points stays current across later Generate and Shift calls.
        /// </summary>
        private List<Point3DVal> _points;

        /// <summary>
        /// Each entry is ordered from the lower trailing edge through the leading edge (0, 0) to
        /// the upper trailing edge.
        /// </summary>
        private Dictionary<string, List<Point2DVal>> _foilDb;

        private double _scale;

        /// <summary>
        /// Key into _foilDb. Nothing checks it when it is set, so an unknown name fails only when
        /// Generate looks it up.
        /// </summary>
        private string _naca6SeriesSection;

        /// <summary>
        /// Each instance builds its own new lists for the five built-in sections. The default
        /// section name is one of the keys LoadFoilDb adds, so Generate works on a fresh instance
        /// without setting Naca6SeriesSection first.
        /// </summary>
        public Naca6Series()
        {
            _numberOfPointsPerSide = 20;

            _points = new List<Point3DVal>();
            _scale = 1;

            _naca6SeriesSection = "63A010";

            // The capacity of 5 matches the number of sections LoadFoilDb adds. ExtendFoilDB can
            // still grow the dictionary past it.
            _foilDb = new Dictionary<string, List<Point2DVal>>(5);

            // Must run before any Generate call, since Generate reads the table directly with no
            // fallback.
            LoadFoilDb();
        }

        /// <summary>
        /// Setting a name here does not rebuild Points; the change takes effect on the next
        /// Generate.
        /// </summary>
        public string Naca6SeriesSection
        {
            get { return _naca6SeriesSection; }
            set { _naca6SeriesSection = value; }
        }

        /// <summary>
        /// Generate sets this to its argument, so after a call it reports the per-side count used
        /// for the current outline.
        /// </summary>
        public int NumberOfPointsPerSide
        {
            get { return _numberOfPointsPerSide; }
            set { _numberOfPointsPerSide = value; }
        }

        /// <summary>
        /// Returns the live list rather than a copy. Callers can read the outline and can also edit
        /// it, and their edits persist until the next Generate clears the list.
        /// </summary>
        public IList<Point3DVal> Points
        {
            get { return _points; }
        }

        public double Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// Translates the current outline along X only, adding shift to every point and keeping Y
        /// and Z. With shift 0.25 after Generate with n=3, x becomes 1.25, 0.75, 0.25, 0.75, 1.25.
        /// A later Generate starts again from the unshifted table.
        /// </summary>
        public void Shift(double shift)
        {
            for (int i = 0; i < _points.Count; i++)
            {
                // Each element is replaced with a newly built point rather than altered in place.
                // An empty list makes the whole loop a no-op.
                _points[i] = new Point3DVal(_points[i].X + shift, _points[i].Y, _points[i].Z);
            }
        }

        /// <summary>
        /// Generate clears any earlier points before building new ones. A section name missing from
        /// the table throws KeyNotFoundException. The result holds 2n-1 points: the upper side from
        /// trailing edge to leading edge, then the lower side back to the trailing edge. For
        /// example, n=3 gives x = 1, 0.5, 0, 0.5, 1. n must be at least 2, or the spacing divides
        /// zero by zero.
        /// </summary>
        public bool Generate(int numberOfPointsPerSide, double zHeight)
        {
            // Clearing comes first, and the count field is set next. If the lookup below throws,
            // Points is already empty and the field already holds the new count.
            _points.Clear();
            _numberOfPointsPerSide = numberOfPointsPerSide;

            // The list is read straight from the dictionary. A list added through ExtendFoilDB and
            // later changed by its caller is therefore used here in its changed form.
            List<Point2DVal> foilOffsets = _foilDb[_naca6SeriesSection];

            // x collects the spline parameters and y the matching offset values, one pair per
            // table entry, kept in table order.
            List<double> x = new List<double>();
            List<ValueControlPoint> y = new List<ValueControlPoint>();

            // The spline parameter is sqrt(x), negated on the lower surface. For example, lower
            // x=0.25 maps to -0.5. The table order therefore gives parameters rising from -1
            // through 0 to 1, and the square root spreads the samples out near the leading edge.
            for (int i = 0; i < foilOffsets.Count; i++)
            {
                // The sign of Y picks the surface, so every entry except the leading edge needs a
                // nonzero Y; an entry with Y of zero elsewhere would map to parameter 0, the same
                // as the leading edge. At the lower trailing edge, x=1 with a negative Y gives -1,
                // and the (0, 0) entry gives 0 because Sign(0) is 0.
                x.Add(System.Math.Sqrt(foilOffsets[i].X) * System.Math.Sign(foilOffsets[i].Y));
                // Only the Y offset becomes a spline value. The table's X reaches the spline only
                // through the parameter computed above.
                ValueControlPoint vcp = new ValueControlPoint(foilOffsets[i].Y);
                y.Add(vcp);
            }

            // A new spline is built on every Generate, so a changed section name or an edited
            // table list is picked up on each call.
            BSpline1p<ValueControlPoint> spline = new BSpline1p<ValueControlPoint>(3, x, y);
            // Fit runs with the same parameter and value lists the spline was constructed from,
            // and it runs before any Evaluate below.
            spline.Fit(x, y);

            // A positive parameter evaluates the upper surface. Abs keeps the square root defined
            // at xv = 0.
            for (int i = 0; i < numberOfPointsPerSide; i++)
            {
                // Steps the chord position from 1 down to 0 in equal parts. For n=5, xv is 1,
                // 0.75, 0.5, 0.25, 0 and xpos is 1, about 0.866, about 0.707, 0.5, 0.
                double xv = 1.0 - (double)i / (double)(numberOfPointsPerSide - 1);
                double xpos = System.Math.Sqrt(System.Math.Abs(xv));

                // The output X is the evenly spaced xv itself, and the spline supplies only Y.
                // Every point takes the same zHeight as its Z.
                _points.Add(new Point3DVal(xv, spline.Evaluate(xpos, true).Value, zHeight));
            }

            // Starting at i=1 skips the leading edge, which the upper pass already added. The
            // negative parameter selects the lower surface.
            for (int i = 1; i < numberOfPointsPerSide; i++)
            {
                // For n=5, xv runs 0.25, 0.5, 0.75, 1 and xpos runs -0.5, about -0.707, about
                // -0.866, -1. The pass ends at the lower trailing edge and brings the total to
                // 5+4=9 points.
                double xv = (double)i / (double)(numberOfPointsPerSide - 1);
                double xpos = -System.Math.Sqrt(xv);

                // Like the upper pass, X is the evenly spaced xv and only Y comes from the spline,
                // now evaluated on its negative-parameter branch.
                _points.Add(new Point3DVal(xv, spline.Evaluate(xpos, true).Value, zHeight));
            }

            // Every call that gets this far returns true. A count of zero or less runs neither
            // loop, so Points is left empty and the method still returns true.
            return true;
        }

        /// <summary>
        /// Each section is stored as 51 offsets per unit chord, symmetric about the chord line.
        /// </summary>
        private bool LoadFoilDb()
        {
            // Each section gets its own list. The variable is reassigned to a new list before the
            // next section is built, so no two dictionary entries share a list.
            List<Point2DVal> foil = new List<Point2DVal>(51);
            foil.Add(new Point2DVal(1.0, -0.00021));
            foil.Add(new Point2DVal(0.95, -0.00525));
            foil.Add(new Point2DVal(0.90, -0.01030));
            foil.Add(new Point2DVal(0.85, -0.01535));
            foil.Add(new Point2DVal(0.80, -0.02040));
            foil.Add(new Point2DVal(0.75, -0.02545));
            foil.Add(new Point2DVal(0.70, -0.03044));
            foil.Add(new Point2DVal(0.65, -0.03517));
            foil.Add(new Point2DVal(0.60, -0.03943));
            foil.Add(new Point2DVal(0.55, -0.04311));
            foil.Add(new Point2DVal(0.50, -0.04613));
            foil.Add(new Point2DVal(0.45, -0.04837));
            foil.Add(new Point2DVal(0.40, -0.04968));
            foil.Add(new Point2DVal(0.35, -0.04995));
            foil.Add(new Point2DVal(0.30, -0.04913));
            foil.Add(new Point2DVal(0.25, -0.04714));
            foil.Add(new Point2DVal(0.20, -0.04400));
            foil.Add(new Point2DVal(0.15, -0.03950));
            foil.Add(new Point2DVal(0.10, -0.03324));
            foil.Add(new Point2DVal(0.075, -0.02917));
            foil.Add(new Point2DVal(0.050, -0.02412));
            foil.Add(new Point2DVal(0.025, -0.01737));
            foil.Add(new Point2DVal(0.0125, -0.01250));
            foil.Add(new Point2DVal(0.0075, -0.00983));
            foil.Add(new Point2DVal(0.005, -0.00816));
            // The leading-edge entry sits between the 25 lower and 25 upper entries. It is the
            // only entry that produces spline parameter 0.
            foil.Add(new Point2DVal(0, 0.0));
            foil.Add(new Point2DVal(0.005, 0.00816));
            foil.Add(new Point2DVal(0.0075, 0.00983));
            foil.Add(new Point2DVal(0.0125, 0.01250));
            foil.Add(new Point2DVal(0.025, 0.01737));
            foil.Add(new Point2DVal(0.05, 0.02412));
            foil.Add(new Point2DVal(0.075, 0.02917));
            foil.Add(new Point2DVal(0.1, 0.03324));
            foil.Add(new Point2DVal(0.15, 0.03950));
            foil.Add(new Point2DVal(0.2, 0.04400));
            foil.Add(new Point2DVal(0.25, 0.04714));
            foil.Add(new Point2DVal(0.3, 0.04913));
            foil.Add(new Point2DVal(0.35, 0.04995));
            foil.Add(new Point2DVal(0.4, 0.04968));
            foil.Add(new Point2DVal(0.45, 0.04837));
            foil.Add(new Point2DVal(0.5, 0.04613));
            foil.Add(new Point2DVal(0.55, 0.04311));
            foil.Add(new Point2DVal(0.6, 0.03943));
            foil.Add(new Point2DVal(0.65, 0.03517));
            foil.Add(new Point2DVal(0.7, 0.03044));
            foil.Add(new Point2DVal(0.75, 0.02545));
            foil.Add(new Point2DVal(0.8, 0.02040));
            foil.Add(new Point2DVal(0.85, 0.01535));
            foil.Add(new Point2DVal(0.9, 0.01030));
            foil.Add(new Point2DVal(0.95, 0.00525));
            // The offsets at x=1.0 are nonzero on both sides, so the table does not meet at a
            // single point at the trailing edge.
            foil.Add(new Point2DVal(1.0, 0.00021));

            // Dictionary.Add throws on a repeated key, so the five built-in names must stay
            // distinct. The same rule applies to names later passed to ExtendFoilDB.
            _foilDb.Add("63A010", foil);

            // The remaining sections use the same layout: 25 lower entries from x=1.0 toward the
            // leading edge, the (0, 0) entry, then the mirrored upper entries.
            foil = new List<Point2DVal>(51);
            foil.Add(new Point2DVal(1.00, -0.00025));
            foil.Add(new Point2DVal(0.95, -0.00625));
            foil.Add(new Point2DVal(0.90, -0.01225));
            foil.Add(new Point2DVal(0.85, -0.01826));
            foil.Add(new Point2DVal(0.80, -0.02426));
            foil.Add(new Point2DVal(0.75, -0.03026));
            foil.Add(new Point2DVal(0.70, -0.03621));
            foil.Add(new Point2DVal(0.65, -0.04186));
            foil.Add(new Point2DVal(0.60, -0.04700));
            foil.Add(new Point2DVal(0.55, -0.05148));
            foil.Add(new Point2DVal(0.50, -0.05517));
            foil.Add(new Point2DVal(0.45, -0.05792));
            foil.Add(new Point2DVal(0.40, -0.05957));
            foil.Add(new Point2DVal(0.35, -0.05995));
            foil.Add(new Point2DVal(0.30, -0.05901));
            foil.Add(new Point2DVal(0.25, -0.05664));
            foil.Add(new Point2DVal(0.20, -0.05287));
            foil.Add(new Point2DVal(0.15, -0.04747));
            foil.Add(new Point2DVal(0.10, -0.03994));
            foil.Add(new Point2DVal(0.075, -0.03504));
            foil.Add(new Point2DVal(0.05, -0.02895));
            foil.Add(new Point2DVal(0.025, -0.02078));
            foil.Add(new Point2DVal(0.0125, -0.01492));
            foil.Add(new Point2DVal(0.0075, -0.01173));
            foil.Add(new Point2DVal(0.005, -0.00973));
            foil.Add(new Point2DVal(0, 0.0));
            foil.Add(new Point2DVal(0.005, 0.00973));
            foil.Add(new Point2DVal(0.0075, 0.01173));
            foil.Add(new Point2DVal(0.0125, 0.01492));
            foil.Add(new Point2DVal(0.025, 0.02078));
            foil.Add(new Point2DVal(0.05, 0.02895));
            foil.Add(new Point2DVal(0.075, 0.03504));
            foil.Add(new Point2DVal(0.1, 0.03994));
            foil.Add(new Point2DVal(0.15, 0.04747));
            foil.Add(new Point2DVal(0.2, 0.05287));
            foil.Add(new Point2DVal(0.25, 0.05664));
            foil.Add(new Point2DVal(0.3, 0.05901));
            foil.Add(new Point2DVal(0.35, 0.05995));
            foil.Add(new Point2DVal(0.4, 0.05957));
            foil.Add(new Point2DVal(0.45, 0.05792));
            foil.Add(new Point2DVal(0.5, 0.05517));
            foil.Add(new Point2DVal(0.55, 0.05148));
            foil.Add(new Point2DVal(0.6, 0.04700));
            foil.Add(new Point2DVal(0.65, 0.04186));
            foil.Add(new Point2DVal(0.7, 0.03621));
            foil.Add(new Point2DVal(0.75, 0.03026));
            foil.Add(new Point2DVal(0.8, 0.02426));
            foil.Add(new Point2DVal(0.85, 0.01826));
            foil.Add(new Point2DVal(0.9, 0.01225));
            foil.Add(new Point2DVal(0.95, 0.00625));
            foil.Add(new Point2DVal(1.0, 0.00025));

            _foilDb.Add("63A012", foil);

            foil = new List<Point2DVal>(51);
            foil.Add(new Point2DVal(1.0, -0.00032));
            foil.Add(new Point2DVal(0.95, -0.00772));
            foil.Add(new Point2DVal(0.90, -0.01512));
            foil.Add(new Point2DVal(0.85, -0.02252));
            foil.Add(new Point2DVal(0.80, -0.02991));
            foil.Add(new Point2DVal(0.75, -0.03731));
            foil.Add(new Point2DVal(0.70, -0.04468));
            foil.Add(new Point2DVal(0.65, -0.05173));
            foil.Add(new Point2DVal(0.60, -0.05820));
            foil.Add(new Point2DVal(0.55, -0.06387));
            foil.Add(new Point2DVal(0.50, -0.06858));
            foil.Add(new Point2DVal(0.45, -0.07215));
            foil.Add(new Point2DVal(0.40, -0.07435));
            foil.Add(new Point2DVal(0.35, -0.07496));
            foil.Add(new Point2DVal(0.30, -0.07384));
            foil.Add(new Point2DVal(0.25, -0.07091));
            foil.Add(new Point2DVal(0.20, -0.06619));
            foil.Add(new Point2DVal(0.15, -0.05942));
            foil.Add(new Point2DVal(0.10, -0.04997));
            foil.Add(new Point2DVal(0.075, -0.04382));
            foil.Add(new Point2DVal(0.05, -0.03618));
            foil.Add(new Point2DVal(0.025, -0.02579));
            foil.Add(new Point2DVal(0.0125, -0.01844));
            foil.Add(new Point2DVal(0.0075, -0.01448));
            foil.Add(new Point2DVal(0.005, -0.01203));
            foil.Add(new Point2DVal(0, 0.0));
            foil.Add(new Point2DVal(0.005, 0.01203));
            foil.Add(new Point2DVal(0.0075, 0.01448));
            foil.Add(new Point2DVal(0.0125, 0.01844));
            foil.Add(new Point2DVal(0.025, 0.02579));
            foil.Add(new Point2DVal(0.05, 0.03618));
            foil.Add(new Point2DVal(0.075, 0.04382));
            foil.Add(new Point2DVal(0.1, 0.04997));
            foil.Add(new Point2DVal(0.15, 0.05942));
            foil.Add(new Point2DVal(0.2, 0.06619));
            foil.Add(new Point2DVal(0.25, 0.07091));
            foil.Add(new Point2DVal(0.3, 0.07384));
            foil.Add(new Point2DVal(0.35, 0.07496));
            foil.Add(new Point2DVal(0.4, 0.07435));
            foil.Add(new Point2DVal(0.45, 0.07215));
            foil.Add(new Point2DVal(0.5, 0.06858));
            foil.Add(new Point2DVal(0.55, 0.06387));
            foil.Add(new Point2DVal(0.6, 0.05820));
            foil.Add(new Point2DVal(0.65, 0.05173));
            foil.Add(new Point2DVal(0.7, 0.04468));
            foil.Add(new Point2DVal(0.75, 0.03731));
            foil.Add(new Point2DVal(0.8, 0.02991));
            foil.Add(new Point2DVal(0.85, 0.02252));
            foil.Add(new Point2DVal(0.9, 0.01512));
            foil.Add(new Point2DVal(0.95, 0.00772));
            foil.Add(new Point2DVal(1.0, 0.00032));

            _foilDb.Add("63A015", foil);

            foil = new List<Point2DVal>(51);
            foil.Add(new Point2DVal(1.00, -0.00025));
            foil.Add(new Point2DVal(0.95, -0.00644));
            foil.Add(new Point2DVal(0.90, -0.01263));
            foil.Add(new Point2DVal(0.85, -0.01882));
            foil.Add(new Point2DVal(0.80, -0.02500));
            foil.Add(new Point2DVal(0.75, -0.03118));
            foil.Add(new Point2DVal(0.70, -0.03721));
            foil.Add(new Point2DVal(0.65, -0.04289));
            foil.Add(new Point2DVal(0.60, -0.04801));
            foil.Add(new Point2DVal(0.55, -0.05244));
            foil.Add(new Point2DVal(0.50, -0.05605));
            foil.Add(new Point2DVal(0.45, -0.05863));
            foil.Add(new Point2DVal(0.40, -0.05993));
            foil.Add(new Point2DVal(0.35, -0.05965));
            foil.Add(new Point2DVal(0.30, -0.05809));
            foil.Add(new Point2DVal(0.25, -0.05534));
            foil.Add(new Point2DVal(0.20, -0.05132));
            foil.Add(new Point2DVal(0.15, -0.04580));
            foil.Add(new Point2DVal(0.10, -0.03839));
            foil.Add(new Point2DVal(0.075, -0.03364));
            foil.Add(new Point2DVal(0.05, -0.02788));
            foil.Add(new Point2DVal(0.025, -0.02018));
            foil.Add(new Point2DVal(0.0125, -0.01464));
            foil.Add(new Point2DVal(0.0075, -0.01158));
            foil.Add(new Point2DVal(0.005, -0.00961));
            foil.Add(new Point2DVal(0, 0.0));
            foil.Add(new Point2DVal(0.005, 0.00961));
            foil.Add(new Point2DVal(0.0075, 0.01158));
            foil.Add(new Point2DVal(0.0125, 0.01464));
            foil.Add(new Point2DVal(0.025, 0.02018));
            foil.Add(new Point2DVal(0.05, 0.02788));
            foil.Add(new Point2DVal(0.075, 0.03364));
            foil.Add(new Point2DVal(0.1, 0.03839));
            foil.Add(new Point2DVal(0.15, 0.04580));
            foil.Add(new Point2DVal(0.2, 0.05132));
            foil.Add(new Point2DVal(0.25, 0.05534));
            foil.Add(new Point2DVal(0.3, 0.05809));
            foil.Add(new Point2DVal(0.35, 0.05965));
            foil.Add(new Point2DVal(0.4, 0.05993));
            foil.Add(new Point2DVal(0.45, 0.05863));
            foil.Add(new Point2DVal(0.5, 0.05605));
            foil.Add(new Point2DVal(0.55, 0.05244));
            foil.Add(new Point2DVal(0.6, 0.04801));
            foil.Add(new Point2DVal(0.65, 0.04289));
            foil.Add(new Point2DVal(0.7, 0.03721));
            foil.Add(new Point2DVal(0.75, 0.03118));
            foil.Add(new Point2DVal(0.8, 0.0250));
            foil.Add(new Point2DVal(0.85, 0.01882));
            foil.Add(new Point2DVal(0.9, 0.01263));
            foil.Add(new Point2DVal(0.95, 0.00644));
            foil.Add(new Point2DVal(1.0, 0.00025));

            _foilDb.Add("64A012", foil);

            foil = new List<Point2DVal>(51);
            foil.Add(new Point2DVal(1.00, -0.00032));
            foil.Add(new Point2DVal(0.95, -0.00795));
            foil.Add(new Point2DVal(0.90, -0.01558));
            foil.Add(new Point2DVal(0.85, -0.02321));
            foil.Add(new Point2DVal(0.80, -0.03084));
            foil.Add(new Point2DVal(0.75, -0.03847));
            foil.Add(new Point2DVal(0.70, -0.04600));
            foil.Add(new Point2DVal(0.65, -0.05311));
            foil.Add(new Point2DVal(0.60, -0.05956));
            foil.Add(new Point2DVal(0.55, -0.06517));
            foil.Add(new Point2DVal(0.50, -0.06978));
            foil.Add(new Point2DVal(0.45, -0.07313));
            foil.Add(new Point2DVal(0.40, -0.07487));
            foil.Add(new Point2DVal(0.35, -0.07463));
            foil.Add(new Point2DVal(0.30, -0.07270));
            foil.Add(new Point2DVal(0.25, -0.06926));
            foil.Add(new Point2DVal(0.20, -0.06423));
            foil.Add(new Point2DVal(0.15, -0.05732));
            foil.Add(new Point2DVal(0.10, -0.04799));
            foil.Add(new Point2DVal(0.075, -0.04202));
            foil.Add(new Point2DVal(0.05, -0.03477));
            foil.Add(new Point2DVal(0.025, -0.02508));
            foil.Add(new Point2DVal(0.0125, -0.01815));
            foil.Add(new Point2DVal(0.0075, -0.01436));
            foil.Add(new Point2DVal(0.005, -0.01193));
            foil.Add(new Point2DVal(0, 0.0));
            foil.Add(new Point2DVal(0.005, 0.01193));
            foil.Add(new Point2DVal(0.0075, 0.01436));
            foil.Add(new Point2DVal(0.0125, 0.01815));
            foil.Add(new Point2DVal(0.025, 0.02508));
            foil.Add(new Point2DVal(0.05, 0.03477));
            foil.Add(new Point2DVal(0.075, 0.04202));
            foil.Add(new Point2DVal(0.1, 0.04799));
            foil.Add(new Point2DVal(0.15, 0.05732));
            foil.Add(new Point2DVal(0.2, 0.06423));
            foil.Add(new Point2DVal(0.25, 0.06926));
            foil.Add(new Point2DVal(0.3, 0.07270));
            foil.Add(new Point2DVal(0.35, 0.07463));
            foil.Add(new Point2DVal(0.4, 0.07487));
            foil.Add(new Point2DVal(0.45, 0.07313));
            foil.Add(new Point2DVal(0.5, 0.06978));
            foil.Add(new Point2DVal(0.55, 0.06517));
            foil.Add(new Point2DVal(0.6, 0.05956));
            foil.Add(new Point2DVal(0.65, 0.05311));
            foil.Add(new Point2DVal(0.7, 0.04600));
            foil.Add(new Point2DVal(0.75, 0.03847));
            foil.Add(new Point2DVal(0.8, 0.03084));
            foil.Add(new Point2DVal(0.85, 0.02321));
            foil.Add(new Point2DVal(0.9, 0.01558));
            foil.Add(new Point2DVal(0.95, 0.00795));
            foil.Add(new Point2DVal(1.0, 0.00032));

            _foilDb.Add("64A015", foil);


            // The return value is constant, and the constructor does not read it.
            return true;
        }

        /// <summary>
        /// Offsets must follow the same lower-to-upper order as the built-in table. A name that is
        /// already present throws ArgumentException.
        /// </summary>
        public void ExtendFoilDB(string foilName, List<Point2DVal> offsets)
        {
            // The list is stored by reference, so later changes by the caller reach Generate. No
            // length or order check happens here, so the layout described above must already hold
            // when Generate reads the entry. A null name throws ArgumentNullException.
            _foilDb.Add(foilName, offsets);
        }
    }
}
