namespace FenleLio.Geometry.Plot
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using FenleLio.Math;
    using FenleLio.Utilities;

    /// <summary>
    /// Encapsulates default plot settings.
    /// </summary>
    public class PlotSettings
    {
        /// <summary>
        /// Type of automatic plot axes limits.
        /// </summary>
        public enum AutoLimitsType
        {
            None,           // No additional space
            MinMax,         // Expand axes to min/max of all plots.
            MinMaxAvg,      // Expand axes to min/max/avg of all plots.
            MinMaxAvgStdDev // Expand to min/max/avg/stddev of all plots.
        }

        /// <summary>
        /// Type of 2D contour plot.
        /// </summary>
        public enum Plot2DViewType
        {
            Contour,        // Contour lines only.
            HeatMap,        // Colors only.
            ContourHeatMap, // Both contour and colors.
            SwapXZ
        }

        /// <summary>
        /// Constructor for defining basic plot characteristics.
        /// </summary>
        public PlotSettings()
        {
            // Both collections must exist before SetDefaults runs, because SetDefaults walks
            // VariableAxes and rebuilds LimitColorMap.
            this.VariableAxes = new Dictionary<string, PlotAxes>();
            this.LimitColorMap = new Dictionary<string, Color>();
            this.SetDefaults();
        }

        /// <summary>
        /// Sets default plot characteristics.
        /// </summary>
        public virtual void SetDefaults()
        {
            this.LineThickness = 1;
            this.MarkerSize = 3;
            this.ContourFontSize = 8;
            this.ContourIsPolar = true;
            this.ContourLevels = 7;
            this.AutoLimits = AutoLimitsType.None;
            this.Plot2DView = Plot2DViewType.Contour;
            this.ContourShowPhase = true;
            this.ContourColorMap = ColorMapType.HueSaturationTemperature;

            // Automatic axes are a choice of allowed axes settings.
            foreach (PlotAxes axes in this.VariableAxes.Values)
            {
                // Resets every registered axes to its first allowed choice. Axes added later keep
                // their own SelectedIndex.
                axes.SelectedIndex = 0;
            }

            // With no argument this only recolours the keys already present. The map is empty
            // during construction, so nothing is added then.
            this.SetDefaultLimitColorMap();
        }

        /// <summary>
        /// Sets the limit plot color map.
        /// </summary>
        /// <param name="keys">Optional list of limit names.
        /// If not supplied, uses the keys already in the color map.</param>
        public void SetDefaultLimitColorMap(IList<string> keys = null)
        {
            // With null, the existing keys are copied before Clear, so each limit keeps its name
            // and gets a new colour.
            if (keys == null)
            {
                keys = this.LimitColorMap.Keys.ToList();
            }

            // Returns early, before Clear, so an empty key list leaves the current map unchanged.
            if (keys.Count == 0)
            {
                return;
            }

            this.LimitColorMap.Clear();

            // Colors are in the RGB range 50-220 (skip extreme dark and light).
            int min = 50;
            int max = 220;
            // Step size per channel is the cube root of the colour volume divided by the number of
            // keys. The division is integer and the result is floored. For 8 keys: 170^3 =
            // 4913000, divided by 8 is 614125, whose cube root is 85. Values 50 and 135 give 2 per
            // channel, so 8 colours.
            int i = (int)System.Math.Floor(System.Math.Pow(
                    ((max - min) * (max - min) * (max - min)) / keys.Count, 1.0 / 3.0));
            // Low alpha so that limit colours draw as faint overlays.
            int alpha = 40;

            int m = 0;
            for (int r = min; r < max; r += i)
            {
                for (int g = min; g < max; g += i)
                {
                    for (int b = min; b < max; b += i)
                    {
                        // The grid can hold more colours than there are keys; the extra grid
                        // points are ignored once every key has a colour.
                        if (m < keys.Count)
                        {
                            this.LimitColorMap.Add(keys[m++], Color.FromArgb(alpha, b, r, g));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an axes into the list of variable axes.
        /// </summary>
        public void AddAxes(PlotAxes axes)
        {
            // A later axes with the same Name replaces the earlier one rather than throwing.
            if (this.VariableAxes.ContainsKey(axes.Name))
            {
                this.VariableAxes[axes.Name] = axes;
            }
            else
            {
                this.VariableAxes.Add(axes.Name, axes);
            }
        }

        /// <summary>
        /// Returns the LineThickness to use when a line set doesn't specify it.
        /// </summary>
        public int LineThickness { get; set; }

        /// <summary>
        /// Returns the MarkerSize to use when a line set doesn't specify it.
        /// </summary>
        public int MarkerSize { get; set; }

        /// <summary>
        /// Whether the contour plot is in polar form.
        /// </summary>
        public bool ContourIsPolar { get; set; }

        /// <summary>
        /// Returns the number of levels in the contour.
        /// </summary>
        public int ContourLevels { get; set; }

        /// <summary>
        /// Returns the ContourFontSize to use.
        /// </summary>
        public int ContourFontSize { get; set; }

        /// <summary>
        /// Type of automatic plot limits to set.
        /// </summary>
        public AutoLimitsType AutoLimits { get; set; }

        /// <summary>
        /// Type of 2D contour plot being displayed.
        /// </summary>
        public Plot2DViewType Plot2DView { get; set; }

        /// <summary>
        /// Whether Phase is shown for 2D plot pairs.
        /// </summary>
        public bool ContourShowPhase { get; set; }

        /// <summary>
        /// Color map for 2D surface plots.
        /// </summary>
        public ColorMapType ContourColorMap { get; set; }

        /// <summary>
        /// Map from variable names to allowable axes values.
        /// </summary>
        public Dictionary<string, PlotAxes> VariableAxes { get; private set; }

        /// <summary>
        /// Maps limit's source name to a plot color.
        /// </summary>
        public IDictionary<string, Color> LimitColorMap { get; set; }
    }
}
