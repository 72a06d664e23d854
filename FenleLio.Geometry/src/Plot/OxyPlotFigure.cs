/*
 * Turns the program's own plot descriptions (series plots, plot pairs, surface plots and
 * operability plots) into OxyPlot PlotModel objects. Every public entry point starts from PMbasic,
 * either directly or through PM1D or PM2D, which set up the legend, fonts, plot type and axes. It
 * then adds line, contour or heat map series, and polygon or polyline annotations. Line series
 * find their axes through the axis Key, which is always the variable's DisplayLabel, so axes and
 * series built from the same ranges join up by label. Limit criteria and required speed ranges add
 * subtitle text, an extra black contour and dashed rings. PlotSwapXZ also overwrites the
 * coordinate system of the SurfacePlot it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;
using OxyPlot;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Utilities;

namespace FenleLio.Geometry.Plot {
    /// <summary>
    /// Holds only static members and keeps no state between calls.
    /// </summary>
    public class OxyPlotFigure {

        #region Static OxyPlot Wrappers

        /// <summary>
        /// Builds a model whose two axes come from the plot's X and Y ranges, then adds one
        /// LineSeries per point series. Each line series names its axes by DisplayLabel, so the
        /// point series should carry the same labels as seriesPlot.X and seriesPlot.Y to land on
        /// these axes.
        /// </summary>
        public static PlotModel Convert(SeriesPlot seriesPlot) {
            PlotModel pm = PM1D(seriesPlot.X, seriesPlot.Y, seriesPlot.CoordinateSystem);
            pm.Title = seriesPlot.Title;

            // Now add 1D Plots.
            foreach (Series sa in ConvertLineSeries(seriesPlot)) {
                pm.Series.Add(sa);
            }

            return pm;
        }

        /// <summary>
        /// Stacks two vertically split Y axes over one shared bottom axis. axPos is the split as a
        /// fraction of plot height: RealImaginary gives A the lower half (0 to 0.5) and B the upper
        /// half. AmplitudePhase gives A 0 to 0.75 and B 0.75 to 1, with B fixed to 0 to 360. OnlyA
        /// and OnlyB fall back to the single-plot Convert, AllInOne throws NotImplementedException,
        /// and any other value throws ArgumentException.
        /// </summary>
        public static PlotModel Convert(PlotPair plotPair, PlotPairType plotStyle = PlotPairType.RealImaginary) {
            double axPos;
            bool hasAmplitude = false;
            switch (plotStyle) {
                case PlotPairType.OnlyA:
                    return Convert(plotPair.A);
                case PlotPairType.OnlyB:
                    return Convert(plotPair.B);
                case PlotPairType.AllInOne:
                    throw new NotImplementedException("Not yet implemented.");
                case PlotPairType.RealImaginary:
                    axPos = 0.5;
                    break;
                case PlotPairType.AmplitudePhase:
                    axPos = 0.75;
                    hasAmplitude = true;
                    break;
                default:
                    throw new ArgumentException("Unexpected plot pair style.");
            }

            /* The final plot will have the following axis system, allowing for three different axes:
             *  Left: plotPair.A.Y
             *  Right: plotPair.B.Y
             *  Bottom: x-axis - plotPair.A.X and plotPair.B.X are plotted on the same axis.
             *  The left and right axes will plot in the same coordinate system.
             */
            // start the plot model
            PlotModel pm = PMbasic();
            pm.Title = plotPair.Title;

            // Create the first y-axis (Complex A)
            LinearAxis yAxA = CreateSimpleLinearAxis(plotPair.A.Y);
            yAxA.StartPosition = 0.0;
            yAxA.EndPosition = axPos;
            pm.Axes.Add(yAxA);

            // add the first plot to the plot model
            foreach (var alpha in ConvertLineSeries(plotPair.A)) {
                // A series with a null Title gets no legend entry, so only B's series are named in
                // the legend.
                alpha.Title = null;
                pm.Series.Add(alpha);
            }

            // Create the second y-axis (Complex B)
            LinearAxis yAxB = CreateSimpleLinearAxis(plotPair.B.Y);
            yAxB.StartPosition = axPos;
            yAxB.EndPosition = 1.0;
            // Phase axes should have a limit of [0 360]?
            if (hasAmplitude) {
                yAxB.Minimum = 0.0;
                yAxB.Maximum = 360.0;
            }
            pm.Axes.Add(yAxB);

            // add the second plot to the plot model
            foreach (var beta in ConvertLineSeries(plotPair.B)) {
                pm.Series.Add(beta);
            }

            // add x-axis
            LinearAxis xAx = CreateSimpleLinearAxis(plotPair.A.X);
            xAx.Position = AxisPosition.Bottom;
            pm.Axes.Add(xAx);

            return pm;
        }

        /// <summary>
        /// Most basic conversion method.
		/// Convert a surface plot (splot) to an OxyPlot. Uses the settings in the plot settings (ps) to determine the plotting properties.  
        /// </summary>
        public static PlotModel Convert(SurfacePlot splot, PlotSettings ps, ILimitCriterion crit=null, string reqMatch=null) {
            // Create the figure based on the view type.
            if (ps.Plot2DView == PlotSettings.Plot2DViewType.SwapXZ) {
                return PlotSwapXZ(splot, ps, crit: crit, reqMatch: reqMatch);
            } else {
                return PlotSurface(splot, ps, crit: crit, reqMatch: reqMatch);
            }
        }

        /// <summary>
        /// Draws one curve per X value, giving Z against Y. Curves are coloured by their X value
        /// and dotted when that X lies outside a required speed range.
        /// </summary>
        public static PlotModel PlotSwapXZ(SurfacePlot splot, PlotSettings ps, ILimitCriterion crit=null, string reqMatch=null) {
                PlotVariableRange x = splot.X;

                // CAlculate the colors we are going to use
                ColorMap colorMap = new ColorMap(x.Min, x.Max, 2 * x.Count, ps.ContourColorMap);
                // This 10-point range from MinZ to MaxZ only feeds the first axis of PM1D. The
                // curves' own Z values come from splot below.
                PlotVariableRange z = new PlotVariableRange(MathUtil.LinearSpace(splot.MinZ, splot.MaxZ, 10), splot.Z);
                PlotVariableRange y = splot.Y;

                // First, change the type of y axis.
                splot.CoordinateSystem = (ps.ContourIsPolar ? CoordinateType.Polar : CoordinateType.Cartesian);
                // Z goes on the first axis (magnitude when polar) and Y on the second (angle when
                // polar). Axes[0] is therefore the Z axis used further down.
                PlotModel pm = PM1D(z, y, splot.CoordinateSystem);
                pm.Title = splot.Title;

                // Check required limits?
				bool reqLimits = false;
				LimitCriteria.RequiredRange reqRange = null;
                // Speed limits are applied only when the criterion has a parent that finds a
                // required range for reqMatch and the X values are in kts. Subtitle starts out
                // null here, and concatenating onto null just yields the appended text.
                if (crit != null) {
                    if (crit.Parent != null) {
					    reqRange = crit.Parent.FindRequiredRange(reqMatch);
					    reqLimits = (reqRange != null && x.Units == "kts");
					    if (reqRange != null && !string.IsNullOrEmpty(reqRange.Description)) {
						    pm.Subtitle += "\n" + reqRange.StringMatch + " Requires " + reqRange.Description;
					    }
                    }
                }

                SeriesPlot seriesPlot = new SeriesPlot();
                for (int i = 0; i < x.Count; i++) {

                    // First create an auxillary vector.
                    double xa = x[i];
                    // Collects row i of the surface across every Y index: zAux[k] = splot[i, k].
                    double[] zAux = new double[splot.Y.Count];
                    for (int k = 0; k < zAux.Length; k++) {
                        zAux[k] = splot[i, k];
                    }

                    // Create a point series out of it
                    PointSeries ps2 = new PointSeries(new PlotVariableRange(zAux, splot.Z), y, splot.Z.Name);
                    ps2.Properties.Color = colorMap.GetColor(xa);
                    // Names the curve by its X value to three significant digits, for example 12.5
                    // with units kts gives "12.5 kts".
                    ps2.Properties.Name = xa.ToString("G3") + " " + x.Units;
                    ps2.Properties.LineStyle = LineStyle.Solid;
                    ps2.Properties.LineThickness = ps.LineThickness;

                    // Check if we need to make this transparent.
                    if (reqLimits) {
                        // The 0.01 margin keeps values at the bounds solid. With SpeedMin 10, an
                        // xa of 9.995 stays solid, while 9.98 becomes dotted and 2 units thinner.
                        if (xa < reqRange.SpeedMin - 0.01 || xa > reqRange.SpeedMax + 0.01) {
                            ps2.Properties.LineStyle = LineStyle.Dot;
                            ps2.Properties.LineThickness = ps.LineThickness - 2;
                        }
                    }

                    // Save this series.
                    seriesPlot.AddSeries(ps2);
                }
                
                // convert to oxy.
                foreach (Series sa in ConvertLineSeries(seriesPlot)) {
                    pm.Series.Add(sa);
                }

                // Should we draw the ring?
                if (reqLimits && !double.IsInfinity(crit.Limit)) {
                    // Draw the ring.
                    double limVal = crit.Limit;
                    // A limit given in g is scaled by standard gravity 9.80665 so it can be
                    // compared with the Z data. The ring label below still shows the unscaled
                    // value.
                    if (crit.Units == "g") limVal *= 9.80665;
                    
                    // Because Z is the first coordinate here, the ring marks the limit value at
                    // every Y value.
                    PolylineAnnotation ring = CreateValidRing(limVal, splot.Y.Data, "Limit " + crit.Limit.ToString() + " " + crit.Units);
                    pm.Annotations.Add(ring);

                    // Do not plot above that.
                    if (limVal > splot.MaxZ) {
                        Axis dz = pm.Axes[0];
                        dz.Minimum = 0.0;
                        dz.Maximum = limVal;
                        dz.MajorStep = limVal / 6.0;
                        dz.MinorStep = limVal / 12.0;
                    }
                }
                return pm;
        }

        /// <summary>
        /// Builds a 2D surface figure, then overlays the criterion's limit contour and required
        /// speed rings.
        /// </summary>
        public static PlotModel PlotSurface(SurfacePlot splot, PlotSettings ps, ILimitCriterion crit=null, string reqMatch=null) {
            // The order the series are added matters: in ContourHeatMap the heat map is added
            // first, so the contours are drawn over it.
            PlotModel pm = PM2D(splot.X, splot.Y, ps.ContourIsPolar);
            pm.Title = splot.Title;
            // Gives, for example, "Heave acceleration [m/s2]" from the Z name and units.
            pm.Subtitle = splot.Z.Name + " [" + splot.Z.Units + "]";

            switch (ps.Plot2DView) {
                case PlotSettings.Plot2DViewType.Contour:
                    pm.Series.Add(CreateContours(splot, ps));
                    break;
                case PlotSettings.Plot2DViewType.HeatMap:
                    pm.Series.Add(CreateHeatMap(splot, ps.ContourIsPolar));
                    break;
                case PlotSettings.Plot2DViewType.ContourHeatMap:
                    pm.Series.Add(CreateHeatMap(splot, ps.ContourIsPolar));
                    pm.Series.Add(CreateContours(splot, ps));
                    break;
                // SwapXZ, or any view not listed, draws plain contours here.
                default:
                    pm.Series.Add(CreateContours(splot, ps));
                    break;
            }

            LimitCriteria.RequiredRange reqRange = null;
            if (crit != null) {
                if (crit.Parent != null) {
                    // The limit is shown as given, before any g conversion, for example "
                    // (Limit=0.2g)".
                    pm.Subtitle += " (Limit=" + crit.Limit.ToString() + crit.Units + ")";

                    reqRange = crit.Parent.FindRequiredRange(reqMatch);

                    splot.SetContours(crit.Levels);

                    if (!double.IsInfinity(crit.Limit)) {
                        // Must convert crit to the same unit.
                        double cLimit = crit.Units == "g" ? crit.Limit * 9.80665 : crit.Limit;

                        // Draw contour at the critical limit in a different path.
                        ContourSeries cLimitContour = new ContourSeries() {
                            ColumnCoordinates = splot.X.Data,
                            RowCoordinates = splot.Y.Data,
                            Data = splot.Data,
                            ContourLevels = new double[] { cLimit },
                            ContourColors = new OxyColor[] { OxyColors.Black },
                            LabelFormatString = "G3",
                            StrokeThickness = ps.LineThickness + 2,
                            LineStyle = OxyPlot.LineStyle.LongDash,
                            FontSize = ps.ContourFontSize + 2
                        };
                        pm.Series.Add(cLimitContour);
                    }

                    // Speed rings need X in kts, because the ring's first coordinate is the X
                    // value. On a polar plot, X is the magnitude, so each ring is an arc of
                    // constant speed.
                    if (reqRange != null && splot.X.Units == "kts") {

                        // Second, first one more subtle. This is for speed limits.
                        if (!string.IsNullOrEmpty(reqRange.Description)) {
                            pm.Subtitle += "\n" + reqRange.StringMatch + " Requires " + reqRange.Description;
                        }
                        // An infinite bound means that side of the range is open, so no ring is
                        // drawn for it.
                        if (!double.IsInfinity(reqRange.SpeedMax)) {
                            PolylineAnnotation rMax = CreateValidRing(reqRange.SpeedMax, splot.Y.Data, "Max. " + reqRange.SpeedMax.ToString() + " kts");
                            pm.Annotations.Add(rMax);
                        }
                        if (!double.IsInfinity(reqRange.SpeedMin)) {
                            PolylineAnnotation rMin = CreateValidRing(reqRange.SpeedMin, splot.Y.Data, "Min. " + reqRange.SpeedMin.ToString() + " kts");
                            pm.Annotations.Add(rMin);
                        }
                    } // if required 
                }
            }

            return pm;
        }

        /// <summary>
        /// Draws each exceeded region's polygons as filled annotations, labelled by criterion and
        /// coloured from the settings' LimitColorMap. It then outlines an optional highlighted
        /// region and adds the required speed rings.
        /// </summary>
        public static PlotModel Convert(IOperabilityPlot op, PlotSettings ps, IExceededRegion highlightRegion = null) {
            _ = op.Percentage;
            LimitCriteria.RequiredRange reqRange = op.RequiredRange;

            // Create an OxyPlot.
            PlotModel pm = PM2D(op.X, op.Y, ps.ContourIsPolar);
            pm.Title = op.Title;
            // The subtitle is reset to empty here, because the problem text below is appended to
            // it.
            if (reqRange != null && !string.IsNullOrEmpty(reqRange.Description)) {
                pm.Subtitle = reqRange.StringMatch + " Requires " + reqRange.Description;
            } else {
                pm.Subtitle = string.Empty;
            }

            string problems = string.Empty;

            // Now create the polygons.
            foreach (ExceededRegion exRegion in op.Regions) {
                // We cannot draw transparency in a vector graphic. So we use only black, but then 
                // place a semiransparent black poly at the bottom.
                OxyColor fillColor = OxyColors.Black;
                OxyColor strokeColor = OxyColors.Black;

                int limit_count = 0;
                // Each map label contained in the criterion name overwrites both colours, so the
                // last match wins. The fill keeps the map colour's alpha, while the stroke is
                // forced opaque.
                foreach (string label in ps.LimitColorMap.Keys) {
                    if (exRegion.Criterion.Name.Contains(label)) {
                        System.Drawing.Color a = ps.LimitColorMap[label];
                        fillColor = OxyColor.FromArgb(a.A, a.R, a.G, a.B);
                        strokeColor = OxyColor.FromArgb(255, a.R, a.G, a.B);
                        limit_count++;
                    }
                }
                // With no match or several matches, the fill becomes translucent black (alpha 48).
                // For a name matching both "Roll" and "Pitch", the stroke keeps whichever colour
                // matched last.
                if (limit_count != 1) fillColor = OxyColor.FromArgb(48, 0, 0, 0);

                // Tooltip text such as "Roll 12.3%" (criterion name and percentage to one
                // decimal).
                string label2 = exRegion.Criterion.Name + " " + exRegion.Percentage.ToString("F1") + "%";

                // A NaN percentage is not fatal. The criterion is listed in the subtitle under the
                // polygons instead.
                if (double.IsNaN(exRegion.Percentage)) {
                    problems += "Problem with " + exRegion.Criterion.Name + "\n";
                }

                int j = 0;
                foreach (Polygon2D polyF in exRegion.Polygons) {
                    j++;
                    Point2DVal center;
                    // Only the centre from ComputeAreaProperties is used below, as the anchor for
                    // the label text.
                    double poly_area = System.Math.Abs(polyF.ComputeAreaProperties(out center));
                    bool firstPoly = true;
                    PolygonAnnotation polygon = new PolygonAnnotation();
                    foreach (Point2DVal vertex in polyF.Vertices) {
                        polygon.Points.Add(new DataPoint(vertex.X, vertex.Y));
                    }
                    polygon.Fill = fillColor;
                    polygon.ToolTip = label2;
                    polygon.LineStyle = OxyPlot.LineStyle.Dash; // will not work on an SVG output
                    polygon.Stroke = strokeColor;
                    polygon.StrokeThickness = ps.LineThickness;
                    pm.Annotations.Add(polygon);

                    // The annotation is already in the model, but it is the same object, so text
                    // set here still shows when the plot is drawn.
                    if (firstPoly) {
                        polygon.TextColor = strokeColor;
                        polygon.TextPosition = new DataPoint(center.X, center.Y);
                        polygon.Text = exRegion.Criterion.Name;
                    } else {
                        polygon.MouseDown += (s, e) => {
                            if (e.ChangedButton != OxyMouseButton.Left) return;
                            polygon.Text = label2;
                            pm.InvalidatePlot(false);
                            e.Handled = true;
                        };
                        polygon.MouseUp += (s, e) => {
                            polygon.Text = null;
                            pm.InvalidatePlot(false);
                            e.Handled = true;
                        };
                    }
                }
            }

            // Problem lines go after any required-range text, each on its own line.
            if (!string.IsNullOrEmpty(problems)) {
                pm.Subtitle += "\n" + problems;
            }

            // Now replace with a tool tip for the table that was used.
            pm.TitleToolTip = op.ToTable();

            pm.IsLegendVisible = true;

            // The highlighted region is drawn as outlines only. An Undefined fill colour is not
            // painted, so the regions beneath stay visible.
            if (highlightRegion != null) {
                OxyColor hiFillColor = OxyColors.Undefined;

                int j = 0;
                foreach (Polygon2D polyF in highlightRegion.Polygons) {
                    j++;
                    PolygonAnnotation polygon = new PolygonAnnotation();
                    polygon.Fill = hiFillColor;
                    polygon.LineStyle = OxyPlot.LineStyle.LongDash; // will not work on an SVG output
                    polygon.Stroke = OxyColors.Black;
                    polygon.StrokeThickness = 1;

                    // Above the polys.
                    polygon.Layer = AnnotationLayer.AboveSeries;

                    // Add the text if this is the first one.
                    if (j == 1) {
                        polygon.Text = highlightRegion.Percentage.ToString("F1") + "%";
                        polygon.TextColor = OxyColors.Black;
                        polygon.FontWeight = FontWeights.Bold;
                    }

                    // Add the points.
                    foreach (Point2DVal vertex in polyF.Vertices) {
                        polygon.Points.Add(new DataPoint(vertex.X, vertex.Y));
                    }
                    pm.Annotations.Add(polygon);
                }
            }

            // Third, check if we have to draw speed limits. This is the case if we have a required range.
            if (reqRange != null && op.X.Units == "kts") {
                if (!double.IsInfinity(reqRange.SpeedMax)) {
                    PolylineAnnotation rMax = CreateValidRing(reqRange.SpeedMax, op.Y.Data, "Max. " + reqRange.SpeedMax.ToString() + " kts");
                    pm.Annotations.Add(rMax);
                }
                if (!double.IsInfinity(reqRange.SpeedMin)) {
                    PolylineAnnotation rMin = CreateValidRing(reqRange.SpeedMin, op.Y.Data, "Min. " + reqRange.SpeedMin.ToString() + " kts");
                    pm.Annotations.Add(rMin);
                }
            }

            return pm;
        }

        #endregion

        #region Private Helper Functions

            /// <summary>
            /// Shared base for every model: a single legend, no plot area border, a bold 14 point
            /// title and two extra default colours.
            /// </summary>
            private static PlotModel PMbasic() {
                // start the plot model
                PlotModel pm = new PlotModel();
                // OxyPlot 2.2 starts a model with no legend; this adds the one set up below.
                pm.Legends.Add(new OxyPlot.Legends.Legend());
                pm.PlotAreaBorderThickness = new OxyThickness(0, 0, 0, 0);
                // Alpha 200 makes the legend box mostly opaque white, so lines behind it stay
                // faintly visible.
                pm.Legends.First().LegendBackground = OxyColor.FromArgb(200, 255, 255, 255);
                pm.Legends.First().LegendBorder = OxyColors.Black;
                pm.Legends.First().LegendSymbolLength = 32.0;

                // Give the title more real estate.
                pm.TitleFontSize = 14;
                pm.TitleFontWeight = FontWeights.Bold;

                // Something to remember. The colors after it is done. POORLY NAMED!
                pm.DefaultColors.Add(OxyColors.Black);
                pm.DefaultColors.Add(OxyColors.Gray);
                return pm;
            }

            /// <summary>
            /// Adds the X-range axis first and the Y-range axis second, so Axes[0] is always the
            /// first argument's axis. PlotSwapXZ relies on that order.
            /// </summary>
            private static PlotModel PM1D(PlotVariableRange x, PlotVariableRange y, CoordinateType cType) {
                PlotModel pm = PMbasic();

                // Prepare the axes
                Axis xax = null;
                Axis yax = null;

                if (cType == CoordinateType.Polar) {
                    // Polar plot
                    pm.PlotType = PlotType.Polar;
                    // In polar mode the first range becomes the radius (magnitude) and the second
                    // the angle.
                    xax = CreateMagnitudeAxis(x);
                    yax = CreateAngleAxis(y);
                } else if (cType == CoordinateType.Cartesian) {
                    // Square Plot
                    pm.PlotType = PlotType.XY;
                    xax = CreateSimpleLinearAxis(x);
                    xax.Position = AxisPosition.Bottom;
                    yax = CreateSimpleLinearAxis(y);
                    yax.Position = AxisPosition.Left;
                } else if (cType == CoordinateType.Square) {
                    // Square Plot
                    pm.PlotType = PlotType.Cartesian;
                    xax = CreateSimpleLinearAxis(x);
                    xax.Position = AxisPosition.Bottom;
                    yax = CreateSimpleLinearAxis(y);
                    yax.Position = AxisPosition.Left;
                } else {
                    throw new Exception("Unknown CoordinateType = " + cType.ToString());
                }

                pm.Axes.Add(xax);
                pm.Axes.Add(yax);

                return pm;
            }

            /// <summary>
            /// Surface and operability figures use this model. It shrinks the title to 12 points
            /// and sets fixed margins, with a wider bottom margin in XY mode for the axis title.
            /// </summary>
            private static PlotModel PM2D(PlotVariableRange x, PlotVariableRange y, bool isPolar) {
                PlotModel pm = PMbasic();

                // Give the title more real estate.
                pm.TitleFontSize = 12;
                pm.TitleFontWeight = FontWeights.Bold;
                pm.SubtitleFontSize = 12;
                pm.SubtitleFontWeight = FontWeights.Normal;

                if (isPolar) {
                    pm.PlotType = PlotType.Polar;
                    pm.PlotMargins = new OxyThickness(30, 20, 60, 20);

                    MagnitudeAxis xax = CreateMagnitudeAxis(x);
                    pm.Axes.Add(xax);
                    AngleAxis yax = CreateAngleAxis(y);
                    pm.Axes.Add(yax);
                } else {
                    pm.PlotType = PlotType.XY;
                    pm.PlotMargins = new OxyThickness(50, 20, 60, 40);

                    // Fancy axes pin the limits to the data range, so the surface fills the plot
                    // exactly.
                    LinearAxis xax = CreateFancyLinearAxis(x);
                    xax.Position = AxisPosition.Bottom;
                    pm.Axes.Add(xax);
                    LinearAxis yax = CreateFancyLinearAxis(y);
                    yax.Position = AxisPosition.Left;
                    pm.Axes.Add(yax);
                }

                return pm;
            }

            /// <summary>
            /// Sets no limits, so OxyPlot autoscales to the series. The Key is the DisplayLabel,
            /// which is what series reference through XAxisKey and YAxisKey.
            /// </summary>
            private static LinearAxis CreateSimpleLinearAxis(PlotVariableRange x) {

                LinearAxis lax = new LinearAxis();
                lax.Title = x.DisplayLabel;
                lax.Key = x.DisplayLabel;
                // The tooltip joins name and units with no separator.
                lax.ToolTip = x.Name + x.Units;
                lax.Unit = x.Units;
                lax.MajorGridlineStyle = OxyPlot.LineStyle.Dash;

                return lax;
            }

            /// <summary>
            /// Uses at most 10 major intervals. A range 0..30 with 7 values gives 6 intervals of 5,
            /// and with 21 values gives 10 intervals of 3.
            /// </summary>
            private static LinearAxis CreateFancyLinearAxis(PlotVariableRange x) {

                // Compute the axis properties.
                int nMax = System.Math.Min(x.Count - 1, 10);
                double dFreq = (x.Max - x.Min) / nMax;

                LinearAxis lax = new LinearAxis();
                lax.Title = x.DisplayLabel;
                lax.Key = x.DisplayLabel;
                lax.ToolTip = x.Name + x.Units;
                lax.Unit = x.Units;
                lax.Minimum = x.Min;
                lax.Maximum = x.Max;
                lax.MajorStep = dFreq;
                lax.MajorGridlineStyle = OxyPlot.LineStyle.Dash;
                lax.StringFormat = "G4";

                return lax;
            }

            /// <summary>
            /// Creates an x axis based on the supplied plot variable.
            /// </summary>
            private static MagnitudeAxis CreateMagnitudeAxis(PlotVariableRange r) {
                double xmin = r.Min;
                double xmax = r.Max;
                int xCount = System.Math.Min(r.Count - 1, 10);
                double dxFac = (xmax - xmin) / xCount;
                xmin = r.Min - dxFac;
                xCount++;

                MagnitudeAxis rax = new MagnitudeAxis();
                rax.Title = r.DisplayLabel;
                rax.Key = r.DisplayLabel;
                rax.ToolTip = r.Name + r.Units;
                rax.Unit = r.Units;
                rax.Minimum = xmin;
                rax.Maximum = xmax;
                rax.MajorStep = dxFac;
                rax.MajorGridlineStyle = OxyPlot.LineStyle.Dash;
                rax.MinorStep = 0.5 * dxFac;
                rax.MinorGridlineStyle = OxyPlot.LineStyle.None;
                // Points below the data minimum are filtered, so nothing is plotted in the gap
                // added below r.Min.
                rax.FilterMinValue = r.Min; // prev. -dxFac for some reason
                // Only the tick equal to the maximum, compared by ratio, gets the name and units.
                // For example, 30 shows "Speed = 30.000 kts", and other ticks show plain "10.000".
                rax.LabelFormatter = (rForm) => {
                    if (MathUtil.IsZero(System.Math.Abs(rForm / xmax - 1.0))) {
                        return r.DisplayLabel + " = " + rForm.ToString("F3") + " " + r.Units;
                    } else {
                        return rForm.ToString("F3");
                    }
                };
                return rax;
            }

            /// <summary>
            /// Creates an angle axis based on the supplied plot variable.  This function fixes the axis to be from
            /// 0 degrees (following) to 360 degrees, with head seas at 180 degrees.
            /// </summary>
            private static AngleAxis CreateAngleAxis(PlotVariableRange t) {
                double t0 = 0.0;
                double t1 = 360.0;
                int t1Count = System.Math.Min(t.Count - 1, 36);
                double dVal = (t.Max - t.Min) / t1Count;
                double headSeas = 180.0;
                string format = "0";
                string tLabel = "°";

                // If the units involve radians.
                if (t.Units.Contains("rad")) {
                    t0 = 0.0;
                    t1 = 2.0 * System.Math.PI;
                    headSeas = System.Math.PI;
                    format = "F3";
                    tLabel = "";
                }

                AngleAxis tax = new AngleAxis() {
                    Title = t.DisplayLabel,
                    Key = t.DisplayLabel,
                    ToolTip = t.Name + t.Units,
                    Unit = t.Units,
                    Minimum = t0,
                    Maximum = t1,
                    MajorStep = dVal,
                    MajorGridlineStyle = OxyPlot.LineStyle.Dash,
                    MinorStep = 0.5 * dVal,
                    MinorGridlineStyle = OxyPlot.LineStyle.None,
                    StringFormat = format,
                    Angle = 0.95 * headSeas,
                    StartAngle = -90.0,
                    EndAngle = 270.0
                };
                // Ticks within 1e-8 of zero read "Following" and those at head seas read "Head".
                // In degrees, 90 shows as "90°".
                tax.LabelFormatter = (angle) => {
                    if (System.Math.Abs(angle - t0) < 1e-8) {
                        return "Following";
                    } else if (System.Math.Abs(angle - headSeas) < 1e-8) {
                        return "Head";
                    } else {
                        return angle.ToString(format) + tLabel;
                    }
                };
                return tax;
            }

            /// <summary>
            /// Samples the surface's colour map at 10 evenly spaced Z values to build the palette.
            /// For MinZ 0 and MaxZ 9, dlevel is 1, giving levels 0,1,…,9.
            /// </summary>
            private static LinearColorAxis CreateColorAxis(SurfacePlot splot) {
                int nlevels = 10;
                double dlevel = (splot.MaxZ - splot.MinZ) / (nlevels - 1);
                OxyColor[] oColors = new OxyColor[nlevels];
                for (int i = 0; i < nlevels; i++) {
                    double aux = splot.MinZ + i * dlevel;
                    System.Drawing.Color c = splot.ColorMap.GetColor(aux);
                    OxyColor c2 = OxyColor.FromArgb(c.A, c.R, c.G, c.B);
                    oColors[i] = c2;
                }

                LinearColorAxis lca = new LinearColorAxis() {
                    Palette = new OxyPalette(oColors),
                    Position = AxisPosition.Right,
                    Minimum = splot.MinZ,
                    Maximum = splot.MaxZ,
                    MajorStep = (splot.MaxZ - splot.MinZ) / 4,
                    MinorStep = (splot.MaxZ - splot.MinZ) / 16
                };
                lca.ClipTitle = false;
                return lca;
            }

            /// <summary>
            /// Gives each contour level the colour-map colour at that level's own value, so
            /// contours and heat map share one colour scale.
            /// </summary>
            private static ContourSeries CreateContours(SurfacePlot splot, PlotSettings ps) {
                OxyColor[] oColors = new OxyColor[splot.ContourLevels.Length];
                for (int i = 0; i < oColors.Length; i++) {
                    double aux = splot.ContourLevels[i];
                    System.Drawing.Color c = splot.ColorMap.GetColor(aux);
                    OxyColor c2 = OxyColor.FromArgb(c.A, c.R, c.G, c.B);
                    oColors[i] = c2;
                }

                ContourSeries csr = new ContourSeries() {
                    ColumnCoordinates = splot.X.Data,
                    RowCoordinates = splot.Y.Data,
                    Data = splot.Data,
                    ContourLevels = splot.ContourLevels,
                    ContourColors = oColors,
                    LabelFormatString = "G3",
                    StrokeThickness = ps.LineThickness,
                    FontSize = ps.ContourFontSize
                };
                // A font size below 1 hides the labels: Undefined colours are not drawn, and the
                // 0.1 size replaces the one set in the initializer.
                if (ps.ContourFontSize < 1) {
                    csr.LabelBackground = OxyColors.Undefined;
                    csr.TextColor = OxyColors.Undefined;
                    csr.FontSize = 0.1;
                } else {
                    csr.TextColor = OxyColors.Black;
                    csr.FontSize = ps.ContourFontSize;
                }
                return csr;
            }

            /// <summary>
            /// Heat map cells assume an evenly spaced grid. Surfaces with other spacing are first
            /// resampled with PlotUtility.InterpolateSurface using 81 and 101.
            /// </summary>
            private static Series CreateHeatMap(SurfacePlot splot, bool isPolar) {
                // Get an interpolated surface if need be.
                SurfacePlot interp = splot;
                if (splot.Spacing != SpacingType.Equal) {
                    interp = PlotUtility.InterpolateSurface(splot, 81, 101);
                }

                if (isPolar) {
                    // Unfortunately, I need to transpose the matrix.
                    double[,] data = new double[interp.Y.Count, interp.X.Count];
                    for (int i = 0; i < interp.X.Count; i++) {
                        for (int j = 0; j < interp.Y.Count; j++) {
                            data[j, i] = interp[i, j];
                        }
                    }
                    return new PolarHeatMapSeries {
                        Magnitude0 = interp.X.Min,
                        Magnitude1 = interp.X.Max,
                        Angle0 = interp.Y.Min,
                        Angle1 = interp.Y.Max,
                        Data = data,
                        Interpolate = false 
                    };
                } else {

                    return new HeatMapSeries() {
                        X0 = interp.X.Min,
                        X1 = interp.X.Max,
                        Y0 = interp.Y.Min,
                        Y1 = interp.Y.Max,
                        Data = interp.Data,
                        Interpolate = false
                    };
                }
            }

            /// <summary>
            /// Create a circle with a particular value on the Y axis.
            /// </summary>
            private static PolylineAnnotation CreateValidRing(double xVal, double[] yVals, string label) {
                PolylineAnnotation ring = new PolylineAnnotation();
                ring.Color = OxyColors.Black;
                ring.Text = label;
                ring.TextOrientation = AnnotationTextOrientation.AlongLine;
                ring.TextVerticalAlignment = VerticalAlignment.Bottom;
                ring.TextHorizontalAlignment = HorizontalAlignment.Center;
                ring.LineStyle = OxyPlot.LineStyle.LongDashDot;
                ring.StrokeThickness = 2.0;
                ring.Layer = AnnotationLayer.AboveSeries;
                ring.TextColor = OxyColors.Black;
                ring.FontWeight = FontWeights.Bold;
                foreach (double v in yVals) {
                    ring.Points.Add(new DataPoint(xVal, v));
                }
                return ring;
            }

            /// <summary>
            /// Makes one LineSeries per PointSeries, keeping its name, colour, thickness, style and
            /// markers. Points are read for each index of ps.X, so ps.Y must hold at least as many
            /// values.
            /// </summary>
            private static IList<Series> ConvertLineSeries(SeriesPlot seriesPlot) {
                IList<Series> aList = new List<Series>();

                // First, add magnitude.
                foreach (PointSeries ps in seriesPlot.Series) {
                    LineProperties lp = ps.Properties;
                    OxyColor seriesColor = OxyColor.FromArgb(lp.Color.A, lp.Color.R, lp.Color.G, lp.Color.B);
                    LineSeries lineAmplAlpha = new LineSeries() {
                        Title = lp.Name,
                        YAxisKey = ps.Y.DisplayLabel,
                        XAxisKey = ps.X.DisplayLabel,

                        Color = seriesColor,
                        StrokeThickness = lp.LineThickness,
                        LineStyle = ConvertLineStyle(lp.LineStyle),
                        MarkerSize = lp.MarkerSize,
                        MarkerType = ConvertMarkerType(lp.MarkerType),
                        MarkerStroke = seriesColor
                    };
                    for (int i = 0; i < ps.X.Count; i++) {
                        lineAmplAlpha.Points.Add(new DataPoint(ps.X[i], ps.Y[i]));
                    }
                    aList.Add(lineAmplAlpha);
                }

                return aList;
            }

            /// <summary>
            /// Maps the program's line styles one to one. Any unmapped value falls back to Solid.
            /// </summary>
            private static OxyPlot.LineStyle ConvertLineStyle(FenleLio.Geometry.Plot.LineStyle linestyle) {
                switch (linestyle) {
                    case FenleLio.Geometry.Plot.LineStyle.None: return OxyPlot.LineStyle.None;
                    case FenleLio.Geometry.Plot.LineStyle.Solid: return OxyPlot.LineStyle.Solid;
                    case FenleLio.Geometry.Plot.LineStyle.Dash: return OxyPlot.LineStyle.Dash;
                    case FenleLio.Geometry.Plot.LineStyle.Dot: return OxyPlot.LineStyle.Dot;
                    case FenleLio.Geometry.Plot.LineStyle.DashDot: return OxyPlot.LineStyle.DashDot;
                    default: return OxyPlot.LineStyle.Solid;
                }
            }

            /// <summary>
            /// Maps the program's marker types one to one. Any unmapped value falls back to None,
            /// so no markers are drawn.
            /// </summary>
            private static OxyPlot.MarkerType ConvertMarkerType(FenleLio.Geometry.Plot.MarkerType markerType) {
                switch (markerType) {
                    case FenleLio.Geometry.Plot.MarkerType.None: return OxyPlot.MarkerType.None;
                    case FenleLio.Geometry.Plot.MarkerType.Plus: return OxyPlot.MarkerType.Plus;
                    case FenleLio.Geometry.Plot.MarkerType.Cross: return OxyPlot.MarkerType.Cross;
                    case FenleLio.Geometry.Plot.MarkerType.Square: return OxyPlot.MarkerType.Square;
                    case FenleLio.Geometry.Plot.MarkerType.Circle: return OxyPlot.MarkerType.Circle;
                    case FenleLio.Geometry.Plot.MarkerType.Triangle: return OxyPlot.MarkerType.Triangle;
                    case FenleLio.Geometry.Plot.MarkerType.Diamond: return OxyPlot.MarkerType.Diamond;
                    default: return OxyPlot.MarkerType.None;
                }
            }

        #endregion
    }
}
