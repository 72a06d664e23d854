using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Utilities;

namespace FenleLio.Geometry.Plot
{
    /// <summary>
    /// Represents the excess region as defined by a criteria that is outside a limit as defined by the criteria.
    /// Allows a library of regions to be combined to represent the exceeded region for a given dataset.
    /// Typically represents a single limit, such as a space criterion limit or a multiple limit as a function
    /// of sea state.
    /// </summary>
    public class Operability : IOperabilityPlot
    {
        private IPlot _grid;
        /// <summary>
        /// Builds the exceeded region for every criterion, unions their polygons, and gives the
        /// area share of the X by Y grid they cover.
        /// </summary>
        public Operability(IDictionary<ILimitCriterion, SurfacePlot> splots, LimitCriteria criteria, string reqMatch = "")
        {
            Criteria = criteria;
            Criterion = new LimitCriterion(criteria.Name, "", 0.0, "Operability");
            RequiredRange = criteria.FindRequiredRange(reqMatch);
            // Create an Exceeded Region Plot for each criterion in the list
            Regions = new List<ExceededRegion>();
            List<Polygon2D> list = new List<Polygon2D>();
            foreach (ILimitCriterion criterion in criteria.Criteria)
            {
                // The dictionary indexer throws KeyNotFoundException on a missing criterion before
                // the null check. The check only catches a key mapped to null.
                SurfacePlot plot = splots[criterion];
                if (plot == null) throw new ArgumentException("Could not find matching criterion in seakeeping operability.");
                var erp = new ExceededRegion(plot, criterion);
                Regions.Add(erp);
                list.AddRange(erp.Polygons);
            }
            // build an overall plot region
            SurfacePlot sp = splots.Values.First();
            _grid = new PlotBase(sp.X, sp.Y, criteria.Name);
            if (!String.IsNullOrEmpty(reqMatch))
                _grid.Title += " in " + reqMatch;
            // unionize the polygons
            double dim = System.Math.Max(sp.X.Max, sp.Y.Max);
            if (list.Count > 0)
                Polygons = ClipperUtility.Union(list, dim);
            else
                Polygons = new List<Polygon2D>();
            // compute the operability value, it will be sum(poly.Area)
            double p = 0.0;
            foreach (Polygon2D poly in Polygons)
            {
                Point2DVal prop;
                // Absolute areas are summed so that winding direction does not matter.
                p += System.Math.Abs(poly.ComputeAreaProperties(out prop));
            }
            // For example, exceeded area 3 on a 10 by 2 grid gives 15 percent. A zero-width axis
            // divides by zero.
            Percentage = 100.0 * p / (_grid.X.Range * _grid.Y.Range);
        }

        public void SelectAxes(PlotSettings ps)
        {
            throw new NotImplementedException("This may change the area calculation...");
        }

        public string Title
        {
            get { return _grid.Title; }
            set { _grid.Title = value; }
        }

        public PlotVariableRange X
        {
            get { return _grid.X; }
        }

        public PlotVariableRange Y
        {
            get { return _grid.Y; }
        }

        public double Percentage { get; private set; }

        public List<Polygon2D> Polygons { get; private set; }

        public List<ExceededRegion> Regions { get; private set; }

        public ILimitCriterion Criterion { get; private set; }

        public LimitCriteria Criteria { get; private set; }

        public LimitCriteria.RequiredRange RequiredRange { get; private set; }

        public string ToTable()
        {
            // The per-criterion percentages come from each region. They can overlap, so they need
            // not add up to the total.
            string o = Criterion.Name + " " + Percentage.ToString("F1") + "% Inoperable/Exceeded";
            foreach (ExceededRegion sub in Regions)
            {
                string s = sub.Criterion.Name + " " + sub.Percentage.ToString("F1") + "%";
                o += "\n" + s;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(this.Title);
            sb.AppendLine((100.0 - Percentage).ToString("F1") + "% Operable/Passing Total");
            sb.AppendLine(o);
            return sb.ToString();
        }
    }
}
