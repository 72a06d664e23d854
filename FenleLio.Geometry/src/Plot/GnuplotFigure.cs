/*
 * Builds a gnuplot command script as text and keeps it in _plotString until it is read through
 * PlotScript or saved with WriteScript. Reset starts each script with terminal and output commands
 * chosen from the save path. SetLineProperties turns line properties into one option string per
 * curve in _lineOpts. The Plot methods then append labels, a plot or splot command that reads
 * inline '-' data, and the data blocks, each ending in an "e" line. Every Plot method calls Reset
 * first, so a plot replaces any earlier script rather than adding to it.
 */
namespace FenleLio.Geometry.Plot
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    using FenleLio.Geometry;

    /// <summary>
    /// Encapsulates a Gnuplot plot.
    /// </summary>
    public class GnuplotFigure
    {
        /// <summary>
        /// Script being assembled; Reset replaces it with a new builder.
        /// </summary>
        private StringBuilder _plotString;
        /// <summary>
        /// Default target for WriteScript: a ".gplt" name built from the temp file or from the save
        /// path stem.
        /// </summary>
        private string _absPath;
        /// <summary>
        /// One gnuplot option string per curve, indexed in the same order as the series being
        /// plotted.
        /// </summary>
        private string[] _lineOpts;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public GnuplotFigure()
        {
            // A null path gives an interactive wxt script and a temp script path, so PlotScript
            // and WriteScript work before any Plot call.
            this.Reset(null);
        }

        /// <summary>
        /// Constructor that takes a set of line properties.
        /// </summary>
        public GnuplotFigure(IList<LineProperties> lineProps)
        {
            this.Reset(null);
            // Any Plot call rebuilds these options from the plotted series, overwriting the ones
            // set here.
            this.SetLineProperties(lineProps);
        }

        /// <summary>
        /// Converts a set of line properties into Gnuplot strings.
        /// </summary>
        public void SetLineProperties(IList<string> keys, IList<string> lineStyles = null)
        {
            // The array is sized by keys; when lineStyles is given it needs at least keys.Count
            // entries.
            this._lineOpts = new string[keys.Count];

            if (lineStyles == null)
            {
                for (int i = 0; i < this._lineOpts.Length; i++)
                {
                    // Gives only a title clause, e.g. key "A" becomes " t 'A'", leaving the style
                    // to gnuplot's defaults.
                    this._lineOpts[i] = " t '" + keys[i] + "'";
                }
            }
            else
            {
                for (int i = 0; i < this._lineOpts.Length; i++)
                {
                    // The style text is prefixed as is, so it must supply its own leading space
                    // and valid gnuplot options.
                    this._lineOpts[i] = lineStyles[i] + " t '" + keys[i] + "'";
                }
            }
        }

        /// <summary>
        /// Converts a set of line properties into Gnuplot strings.
        /// </summary>
        public void SetLineProperties(IList<PointSeries> series)
        {
            this._lineOpts = new string[series.Count];

            for (int i = 0; i < this._lineOpts.Length; i++)
            {
                // Index i here matches series i in the plot command that Plot builds.
                this._lineOpts[i] = GnuplotFigure.ConvertLineProperties(series[i].Properties);
            }
        }

        /// <summary>
        /// Converts a set of line properties into Gnuplot strings.
        /// </summary>
        public void SetLineProperties(IList<LineProperties> lineProps)
        {
            this._lineOpts = new string[lineProps.Count];

            for (int i = 0; i < this._lineOpts.Length; i++)
            {
                this._lineOpts[i] = GnuplotFigure.ConvertLineProperties(lineProps[i]);
            }
        }

        /// <summary>
        /// Returns script that was created.
        /// </summary>
        public StringBuilder PlotScript
        {
            get
            {
                return this._plotString;
            }
        }

        /// <summary>
        /// Writes the script to the specified file, or to a temporary file if none provided.
        /// </summary>
        public void WriteScript(string file = null)
        {
            // A null file writes to the _absPath set by the latest Reset; false overwrites any
            // existing file.
            StreamWriter sw = new StreamWriter(file == null ? this._absPath : file, false);
            sw.Write(this._plotString);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Converts an individual LineProperties to corresponding opts.
        /// </summary>
        public static string ConvertLineProperties(LineProperties lp)
        {
            // Writes RGB as hex and drops alpha, e.g. R=255, G=128, B=0 gives " lc rgb '#FF8000'".
            string color = " lc rgb '#" +
                lp.Color.R.ToString("X2") + lp.Color.G.ToString("X2") + lp.Color.B.ToString("X2") + "'";
            string thick = " lw " + lp.LineThickness.ToString();
            string style;
            switch (lp.LineStyle)
            {
                case LineStyle.Solid:
                    style = " lt 1";
                    break;
                case LineStyle.Dash:
                    style = " lt 2";
                    break;
                case LineStyle.Dot:
                    style = " lt 4";
                    break;
                case LineStyle.DashDot:
                    style = " lt 5";
                    break;
                // Any other style value emits neither a line type nor a line width.
                default:
                    style = string.Empty;
                    thick = string.Empty;
                    break;
            }

            string ms = " ps " + lp.MarkerSize.ToString();
            string marker;
            switch (lp.MarkerType)
            {
                case MarkerType.Plus:
                    marker = " pt 1";
                    break;
                case MarkerType.Cross:
                    marker = " pt 2";
                    break;
                case MarkerType.Square:
                    marker = " pt 4";
                    break;
                case MarkerType.Circle:
                    marker = " pt 6";
                    break;
                case MarkerType.Triangle:
                    marker = " pt 8";
                    break;
                case MarkerType.Diamond:
                    marker = " pt 12";
                    break;
                // MarkerType.None or any unlisted value emits neither a point type nor a point
                // size.
                default:
                    marker = string.Empty;
                    ms = string.Empty;
                    break;
            }

            // Picks the drawing mode: line and marker give "w lp", no line style gives "w p", no
            // marker gives "w l", and neither gives "w lp" again.
            string plotType = " w lp";
            if (string.IsNullOrEmpty(style))
            {
                plotType = " w p";
            }

            if (string.IsNullOrEmpty(marker))
            {
                plotType = " w l";
            }

            // Needed because the no-marker branch above has already set " w l" when both parts are
            // empty.
            if (string.IsNullOrEmpty(style) && string.IsNullOrEmpty(marker))
            {
                plotType = " w lp";
            }

            string name = " t '" + lp.Name + "'";

            // The default LineProperties (black, Solid, width 1, no marker, empty name) gives " w
            // l lc rgb '#000000' lw 1 lt 1 t ''".
            return plotType + color + thick + style + marker + ms + name;
        }

        /// <summary>
        /// Converts a plot variable into a string.
        /// </summary>
        private static string ConvertAxisLabel(PlotVariable pv)
        {
            // Quotes the label with its units in brackets and adds "enhanced" so gnuplot reads
            // enhanced-text markup; label "x_1" with units "m" gives "'x_1 [m]' enhanced;".
            return "'" + pv.LatexLabel + " [" + pv.Units + "]'" + " enhanced;";
        }

        /// <summary>
        /// Resets the plot.
        /// </summary>
        private void Reset(string savePath)
        {
            this._plotString = new StringBuilder();
            // Starting with "reset;" stops settings from an earlier script sent to the same
            // gnuplot session from carrying over.
            this._plotString.AppendLine("reset;");

            if (string.IsNullOrEmpty(savePath))
            {
                // A null or empty save path plots to an on-screen window instead of a file.
                this._plotString.AppendLine("set terminal wxt size 500,400 enhanced;");
                // GetTempFileName creates an empty file, and appending ".gplt" gives a different
                // path for the script.
                this._absPath = Path.GetTempFileName() + ".gplt";
            }
            else
            {
                string ext = Path.GetExtension(savePath);
                // Strips the extension, so "out/fig.eps" gives "out/fig" and a script path of
                // "out/fig.gplt"; a path with no extension stays whole.
                string noExtPath = savePath.Substring(0, savePath.Length - ext.Length);
                this._absPath = noExtPath + ".gplt";

                // The match is case-sensitive and only ".eps" and ".png" are recognised; "fig.pdf"
                // or "fig" both produce PNG output at "fig.png".
                switch (ext)
                {
                    case ".eps":
                        this._plotString.AppendLine("set terminal postscript eps size 5,4 color enhanced 'Helvetica' 18;");
                        this._plotString.AppendLine("set out '" + savePath + "';");
                        break;
                    case ".png":
                        this._plotString.AppendLine("set terminal pngcairo size 1000,800;");
                        this._plotString.AppendLine("set output '" + savePath + "';");
                        break;
                    default:
                        this._plotString.AppendLine("set terminal pngcairo size 1000,800;");
                        this._plotString.AppendLine("set output '" + noExtPath + ".png';");
                        break;
                }
            }

            // Sets the line style.
            this._plotString.AppendLine("set termoption dashed;");
        }

        /// <summary>
        /// Plots a series plot.
        /// </summary>
        public void Plot(SeriesPlot plot, string savePath = null)
        {
            // Reset comes before SetLineProperties so that any earlier script is dropped and the
            // options match this plot's series.
            this.Reset(savePath);
            this.SetLineProperties(plot.Series);

            string plotType = string.Empty;
            // The first curve starts with "plot '-' " and later ones with ", '-' ", so two series
            // give "plot '-' <opts0>, '-' <opts1>", each reading its own inline block.
            string lead = "plot '-' ";
            for (int i = 0; i < plot.Series.Count; i++)
            {
                plotType += lead + this._lineOpts[i];
                lead = ", '-' ";
            }

            this._plotString.AppendLine("set title '" + plot.Title + "' enhanced;");
            this._plotString.AppendLine("set ylabel " + ConvertAxisLabel(plot.Y));
            this._plotString.AppendLine("set xlabel " + ConvertAxisLabel(plot.X));
            this._plotString.AppendLine("set key top right;");
            // The data blocks below must follow in the same order as the curves in this command.
            this._plotString.AppendLine(plotType);
            foreach (IPointSeries plotSet in plot.Series)
            {
                // Each DataToString block ends with its own "e" line, which closes that curve's
                // inline data.
                this._plotString.Append(GnuplotFigure.DataToString(plotSet.X.Data, plotSet.Y.Data));
            }
        }

        /// <summary>
        /// Plots a PlotPair combination.
        /// </summary>
        public void Plot(PlotPair plotPair, PlotPairType plotStyle = PlotPairType.RealImaginary, string savePath = null)
        {
            string positionA = string.Empty;
            string positionB = string.Empty;
            string ytics = string.Empty;
            switch (plotStyle)
            {
                // OnlyA and OnlyB hand off to the single-plot overload and return before this
                // method's Reset.
                case PlotPairType.OnlyA:
                    this.Plot(plotPair.A, savePath);
                    return;
                case PlotPairType.OnlyB:
                    this.Plot(plotPair.B, savePath);
                    return;
                case PlotPairType.AllInOne:
                    throw new NotImplementedException("Not yet implemented.");
                case PlotPairType.RealImaginary:
                    // Splits the page into equal halves, with A at the bottom and B on top.
                    positionA = "set size 1,0.5; set origin 0.0,0.0;";
                    positionB = "set size 1,0.5; set origin 0.0,0.5;";
                    break;
                case PlotPairType.AmplitudePhase:
                    // A takes the lower 70 percent and B the band from 0.65 upward; the 0 to 360
                    // range with ticks every 90 is applied to B only.
                    positionA = "set size 1,0.7; set origin 0.0,0.0;";
                    positionB = "set size 1,0.35; set origin 0.0,0.65;";
                    ytics = "set yrange [0:360]; set ytic 0,90,360;";
                    break;
                default:
                    throw new ArgumentException("Unexpected plot pair style.");
            }

            // Reset runs after the switch, so an exception thrown there leaves the previous script
            // intact.
            this.Reset(savePath);
            // Options come only from A's series, and the same plotOptions are reused for B, so B's
            // curves take A's styles and titles by index.
            this.SetLineProperties(plotPair.A.Series);

            StringBuilder plotOptions = new StringBuilder();
            string plotType = "plot '-' ";
            int N = plotPair.A.Series.Count;
            for (int i = 0; i < N; i++)
            {
                plotOptions.Append(plotType + this._lineOpts[i]);
                plotType = ", '-' ";
            }

            // Append adds no newline, so the command is closed explicitly before its data follows.
            plotOptions.Append(";\n");

            // Multiplot lets the two plot commands draw in one figure at the size and origin set
            // for each panel.
            this._plotString.AppendLine("set multiplot;");
            this._plotString.AppendLine("set lmargin 10;");
            this._plotString.AppendLine("set grid ytics lt 0 lw 1 lc 0");
            this._plotString.AppendLine("set grid xtics lt 0 lw 1 lc 0");

            this._plotString.AppendLine(positionA);
            // Panel A has no title; the pair's title is shown on panel B.
            this._plotString.AppendLine("set notitle;");
            this._plotString.AppendLine("set ylabel " + ConvertAxisLabel(plotPair.A.Y));
            this._plotString.AppendLine("set xlabel " + ConvertAxisLabel(plotPair.A.X));
            this._plotString.AppendLine("set key top right;");
            this._plotString.Append(plotOptions);

            foreach (PointSeries plotSet in plotPair.A.Series)
            {
                this._plotString.Append(GnuplotFigure.DataToString(plotSet.X.Data, plotSet.Y.Data));
            }

            this._plotString.AppendLine(positionB);
            this._plotString.AppendLine("set title '" + plotPair.Title + "' enhanced;");
            this._plotString.AppendLine("set ylabel " + ConvertAxisLabel(plotPair.B.Y));
            this._plotString.AppendLine("unset xlabel");
            this._plotString.AppendLine(ytics);
            // Only panel A shows a key.
            this._plotString.AppendLine("set nokey;");
            this._plotString.Append(plotOptions);
            foreach (PointSeries plotSet in plotPair.B.Series)
            {
                this._plotString.Append(GnuplotFigure.DataToString(plotSet.X.Data, plotSet.Y.Data));
            }

            this._plotString.AppendLine("unset multiplot;");
        }

        /// <summary>
        /// Converts x and y arrays to a data string.
        /// </summary>
        private static StringBuilder DataToString(double[] x, double[] y)
        {
            StringBuilder sb = new StringBuilder();

            // The loop is driven by y's length, so x must have at least that many values.
            for (int i = 0; i < y.Length; i++)
            {
                // Uses the invariant culture's ToString. The numbers must use a '.' decimal
                // separator for gnuplot to read them.
                sb.Append(x[i].ToString(CultureInfo.InvariantCulture) + " " + y[i].ToString(CultureInfo.InvariantCulture) + "\n");
            }

            // " e " ends the inline data block for one curve.
            sb.Append(" e \n");

            return sb;
        }

        /// <summary>
        /// Plots a 2D surface plot.
        /// </summary>
        public void Plot2D(SurfacePlot cPlot, PlotSettings ps, string savePath = null)
        {
            this.Reset(savePath);

            // Runs on cPlot before its X, Y and values are read below.
            PlotUtility.InterpolateSurface(cPlot, 81, 101);

            this._plotString.AppendLine("set pm3d map");

            // Sets the color map.
            if (cPlot.Z.Name.Contains("Phase"))
            {
                this._plotString.AppendLine("set palette model HSV defined ( 0 0 1 1, 1 1 1 1 )");
                this._plotString.AppendLine("set cbrange[0:360]");
            }
            else
            {
                this._plotString.AppendLine("set palette rgbformulae 22,13,-31");
            }

            this._plotString.AppendLine("set isosamples 200");
            this._plotString.AppendLine("unset key");
            this._plotString.AppendLine("set title '" + cPlot.Title + "' enhanced;");

            StringBuilder data = new StringBuilder();
            // Writes one "x y z" line per point, with a blank line after each X value separating
            // the scans that pm3d needs.
            for (int i = 0; i < cPlot.X.Count; i++)
            {
                for (int j = 0; j < cPlot.Y.Count; j++)
                {
                    data.Append(cPlot.X[i].ToString(CultureInfo.InvariantCulture) + " " + cPlot.Y[j].ToString(CultureInfo.InvariantCulture) + " " + cPlot[i, j].ToString(CultureInfo.InvariantCulture) + "\n");
                }

                data.Append("\n");
            }

            data.Append(" e \n");

            // If polar, the data stays as is and is converted in the plot command.
            if (ps.ContourIsPolar)
            {
                this._plotString.AppendLine("set size square");
                // The square range [-r:r] uses the largest X value, so the outermost radius fills
                // the plot.
                this._plotString.AppendLine("r = " + cPlot.X.Max.ToString(CultureInfo.InvariantCulture));
                this._plotString.AppendLine("dTheta = 60");
                this._plotString.AppendLine("set xrange[-r:r]");
                this._plotString.AppendLine("set yrange[-r:r]");
                this._plotString.AppendLine("unset border");
                this._plotString.AppendLine("unset xtics");
                this._plotString.AppendLine("unset ytics");
                this._plotString.AppendLine("set xtics axis");
                this._plotString.AppendLine("set ytics axis");
                // Puts angle labels at 1.05 r, for 0, 60 and so on up to 300 degrees.
                this._plotString.AppendLine("set for [i=0:330:dTheta] label at first (1.05*r)*sin(i*pi/180), first (1.05*r)*-cos(i*pi/180) center sprintf('%d^o', i)");
                // Units containing "deg" are converted to radians with pi/180; other units are
                // passed to sin and cos unchanged.
                if (cPlot.Y.Units.Contains("deg"))
                {
                    this._plotString.AppendLine("splot '-' using ($1*sin($2*pi/180)):($1*-cos($2*pi/180)):3");
                }
                else
                {
                    this._plotString.AppendLine("splot '-' using ($1*sin($2)):($1*-cos($2)):3");
                }

                this._plotString.Append(data);
                // Returns here so the cartesian axis settings below are not applied to the polar
                // plot.
                return;
            }

            // xfix and yfix fit the axes exactly to the data range instead of extending them to
            // the next tick.
            this._plotString.AppendLine("set autoscale xfix");
            this._plotString.AppendLine("set autoscale yfix");
            this._plotString.AppendLine("set xlabel " + ConvertAxisLabel(cPlot.X));
            this._plotString.AppendLine("set ylabel " + ConvertAxisLabel(cPlot.Y));
            this._plotString.AppendLine("splot '-' using 1:2:3");
            this._plotString.Append(data);
        }
    }
}
