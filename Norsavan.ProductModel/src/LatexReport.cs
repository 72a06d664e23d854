using System;
using System.Collections.Generic;
using System.IO;

using FenleLio.Geometry.Plot;
using FenleLio.Math;

using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// Define functions to generate a LaTeX report with gnuplot generated graphical content.
  /// </summary>
  static public class LatexReport
  {
    /// <summary>
    /// Write out LaTeX setup
    /// </summary>
    /// <param name="sw">Stream to write to</param>
    /// <param name="title">LaTeX title</param>
    private static void Setup(StreamWriter sw, String title)
    {
      // Write out the preamble...
      sw.WriteLine("\\documentclass[letterpaper,11pt]{article}");
      sw.WriteLine(" ");
      sw.WriteLine("\\setlength{\\textwidth}{7in}");
      sw.WriteLine("\\setlength{\\textheight}{9.5in}");
      sw.WriteLine("\\setlength{\\topmargin}{-0.75in}");
      sw.WriteLine("\\addtolength{\\hoffset}{-1in}");
      sw.WriteLine(" ");
      sw.WriteLine("\\usepackage{amsmath}");
      sw.WriteLine("\\usepackage{amsfonts}");
      sw.WriteLine("\\usepackage{amssymb}");
      sw.WriteLine("\\usepackage{graphicx}");
      sw.WriteLine("\\usepackage{color}");
      sw.WriteLine("\\usepackage[colorlinks=true,citecolor=blue]{hyperref}");
      sw.WriteLine(" ");
      sw.WriteLine("\\begin{document}");
      sw.WriteLine(" ");
      sw.WriteLine("\\title{"+title+"}");
      sw.WriteLine("\\author{Jane Doe, John Roe \\thanks{john.roe@example.com} \\\\ {\\small Example Team, Example Lab}}");
      sw.WriteLine("\\date{\\today}");

      // Put some stuff at the top... Title, TOC
      sw.WriteLine(" ");
      sw.WriteLine("\\maketitle");
      sw.WriteLine("\\tableofcontents");
      sw.WriteLine("\\listoffigures");
      sw.WriteLine(" ");
    }

    /// <summary>
    /// Write out LaTeX closing
    /// </summary>
    /// <param name="sw">Stream to write to</param>
    private static void Close(StreamWriter sw)
    {
      // LaTeX closing
      sw.WriteLine("\\end{document}");

      sw.WriteLine(" ");

      // Cleanup the file
      sw.Flush();
      // Close disposes the writer, so nothing can be written to it after this.
      sw.Close();
    }

    /// <summary>
    /// Produce comparison plots for two different databases for a specific RAO type.
    /// </summary>
    /// <param name="databases">List of seakeeping data to compare -- all must have the same vars</param>
    /// <param name="workDir">Working directory for image files</param>
    /// <param name="minCompareCount">Minimum count to generate report entry</param>
    /// <returns>List of graphs created, for further manipulation</returns>
    static public IList<IPlotConvert> MakeRAOComparisonReport(IList<ISeakeepingData> databases, String workDir, Int32 minCompareCount = 1)
    {
      IList<IPlotConvert> plots = new List<IPlotConvert>();

      // Make the work dir
      Directory.CreateDirectory(Path.Combine(workDir));

      RAODatabase baseData = databases[0] as RAODatabase;

      String title = "Seakeeping Comparison Report";
      StreamWriter sw = new StreamWriter(Path.Combine(workDir, title+".tex"), false);

      // The preamble must come before any \include lines, because the section files hold body
      // content only.
      Setup(sw, title);

      // Right now only motion RAOs have cross-compatibility
      foreach (SeakeepingRAOType type in Enum.GetValues(typeof(SeakeepingRAOType)))
      {
        // Only the Motion type is written. Its section file is Motion.tex, which
        // AddComparisonPlots creates next to the Motion image folder.
        if (type == SeakeepingRAOType.Motion)
        {
          AddComparisonPlots(databases, workDir, type, minCompareCount, plots);

          // \include takes the file name without ".tex". That name must match the raoDir + ".tex"
          // file written by AddComparisonPlots.
          sw.WriteLine("\\include{" + type.ToString() + "}");
        }
      }
      
      Close(sw);

      return plots;
    }

    /// <summary>
    /// Create a LaTeX report of seakeeping RAO data onto TeX
    /// </summary>
    /// <param name="db">Seakeeping database to create report from</param>
    /// <param name="standardPlots">Use standard manner for plotting</param>
    static public IList<IPlotConvert> MakeRAOReport(RAODatabase db, Boolean standardPlots = true)
    {
      IList<IPlotConvert> plots = new List<IPlotConvert>();

      // Create a RAO dir inside the work dir
      String raoDir = Path.Combine(db.WorkingDirectory, "RAO Report");
      Directory.CreateDirectory(raoDir);

      String title = db.Parameters.Name + " Seakeeping RAO Report";
      StreamWriter sw = new StreamWriter(Path.Combine(raoDir, title + ".tex"), false);

      Setup(sw, title);

      // Handle strip theory content
      if (db is StripTheory)
      {
        AddGeometry(db as StripTheory, raoDir, "geom", plots);

        sw.WriteLine("\\include{geom}");
      }

      if (standardPlots)
      {
        AddSectionPlots(db.Motions, raoDir, "rao", "Motion RAOs");

        sw.WriteLine("\\include{rao}");

        Close(sw);

        // With standard plots, images are rendered straight away by gnuplot inside
        // AddSectionPlots, and callers get null instead of a list on this path.
        return null;
      }
      else
      {
        AddSectionContourPlots(db.Motions, raoDir, "rao", "Motion RAOs", plots);

        sw.WriteLine("\\include{rao}");
      }

      Close(sw);

      return plots;
    }

    /// <summary>
    /// Make a block of LaTeX content describing the ship geometry
    /// </summary>
    /// <param name="ship">Ship database to report</param>
    /// <param name="dir">Work directory to put images and tex files in</param>
    /// <param name="prefix">String prefix used to name images and tex files</param>
    /// <param name="plots">This list is updated with references to created plots for further development</param>
    static public void AddGeometry(RAODatabase ship, String dir, String prefix, IList<IPlotConvert> plots)
    {
      String raoDir = Path.Combine(dir, prefix);
      Directory.CreateDirectory(raoDir);

      // Start a tex file
      StreamWriter sw = new StreamWriter(raoDir + ".tex", false);

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\section{Ship Description}");

      sw.WriteLine("\\subsection{Particulars}");

      // The length is written as plain text with the default number format.
      sw.WriteLine("Length = "+ship.Parameters.Length.ToString());

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\subsection{Geometry Plots}");

      // Generate each of the geometry plots
      IList<IPlotConvert> geometryPlots = ship.GetGeometry2D();

      foreach (IPlotConvert ppd in geometryPlots)
      {
        String imgFile = GetSafeFilename(ppd.Name) + ".png";
        ppd.SavePath = Path.Combine(raoDir, imgFile);
        plots.Add(ppd);

        sw.WriteLine("\\begin{figure}[!h]");
        sw.WriteLine("\\centering");

        // Image paths are relative to the directory of the main .tex file, so the prefix folder
        // name has to stay the same as the one created above.
        sw.WriteLine("\\includegraphics[width=.9\\textwidth]{" + prefix + "/" + imgFile + "}");
        sw.WriteLine("\\caption{" + ppd.Name + "}");
        sw.WriteLine("\\end{figure}");
      }

      sw.Flush();
      sw.Close();
    }

    /// <summary>
    /// Handle comparison plotting for a set of database plots
    /// </summary>
    /// <param name="dataSets">List of RAO data sets</param>
    /// <param name="dir">Save directory</param>
    /// <param name="raoType">RAO type to compare</param>
    /// <param name="minCompareCount">Minimum number to be included on report</param>
    /// <param name="plots">List of plots generated</param>
    static private void AddComparisonPlots(IList<ISeakeepingData> dataSets, String dir, SeakeepingRAOType raoType, Int32 minCompareCount, IList<IPlotConvert> plots)
    {
      String rt = raoType.ToString();

      // Create the directory inside the work dir
      String raoDir = Path.Combine(dir, rt);
      Directory.CreateDirectory(raoDir);

      // Create the TeX file for this type
      StreamWriter sw = new StreamWriter(raoDir + ".tex", false);

      // Write out a header
      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\section{" + rt + "}");

      // Create a prototype to get basic vars, etc.
      RAODatabase parent = null;

      // Find the first RAO Database
      foreach (ISeakeepingData rsd in dataSets) if (rsd is RAODatabase) if (parent == null) parent = rsd as RAODatabase;

      // Bail if there's no clean parent database
      if (parent == null)
      {
        sw.WriteLine("Could not find a parent data set for seakeeping comparison.");

        sw.Flush();
        sw.Close();
        
        return;
      }

      Int32 i = 0;
      IList<LineProperties> lprops = new List<LineProperties>();

      foreach (ISeakeepingData database in dataSets)
      {
        FenleLio.Geometry.Plot.BasicColor bcolor = FenleLio.Geometry.Plot.BasicColor.GetBasicColorAtIdex(i);

        LineStyle ls = 0;
        MarkerType mt = 0;

        if (database is RAODatabase)
        {
          ls = LineStyle.Solid;
        }
        else
        {
          // Non-RAODatabase sets are drawn as markers only, with the marker type taken from the
          // list position. RAODatabase sets get a solid line and marker 0.
          mt = (MarkerType)i;
        }

        LineProperties lp = new LineProperties();
        lp.Name = database.Parameters.Name;
        lp.SetColor(bcolor);

        lp.LineStyle = ls;
        lp.MarkerType = mt;
        lp.LineThickness = 2;
        lp.MarkerSize = 2;

        lprops.Add(lp);

        i++;
      }

      // Handle vertical plot types as welll as titles
      PlotPairType ppt = PlotPairType.BasicPair;

      IList<String> itArray = new List<String>();

      for (Int32 j = 0; j < parent.SpeedVars.Count; j++)
      {
        // Each speed string becomes a subsection title and is also the key used to fetch every
        // data set's plot.
        itArray.Add(parent.SpeedVars.Selected.GetString(j, true));
      }

      String zs = String.Empty;
      String zs2 = String.Empty;
      String zs3 = String.Empty;

      IList<String> l1 = new List<String>();
      IList<String> l2 = new List<String>();
      IList<Int32> dof = new List<Int32>();

      if (raoType == SeakeepingRAOType.Radiation)
      {
        // The caption for each group reads "<type> at $<speed>$ due to <DOF> Motion".
        ppt = PlotPairType.BasicPair;

        zs = " at $";
        zs2 = "$ due to ";
        zs3 = " Motion";

        // For radiation, the offset passed to GetRAOPlot is the 1-based DOF number (1 to 6), not a
        // heading.
        for (Int32 j = 0; j < 6; j++)
        {
          l1.Add(((DegreeOfFreedom)j).ToString());
          l2.Add((j+1).ToString());
          dof.Add(j + 1);
        }
      }
      else
      {
        // The caption for each group reads "<type> at $<speed>$ and $\mu=<heading>^{\circ}$". zs2
        // opens the backslash that turns "mu" into the Greek letter.
        ppt = PlotPairType.VertPair;

        zs = " at $";
        zs2 = "$ and $\\";
        zs3 = "^{\\circ}$";

        for (Int32 j = 0; j < parent.HeadingVars.Count; j++)
        {
          String sVal = parent.HeadingVars.GetHeadingString(j);

          l1.Add("mu="+sVal);
          l2.Add("mu"+sVal);
          // Convert.ToInt16 rounds to the nearest whole number, with ties going to even. A heading
          // of 22.5 therefore becomes 22 before it is passed as the offset.
          dof.Add(System.Convert.ToInt16(parent.HeadingVars.DegreeHeadings[j]));
        }
      }

      // Second order content uses the spectral plot layout
      if (raoType == SeakeepingRAOType.SecondOrder)
      {
        // This replaces the vertical layout chosen above for all non-radiation types.
        ppt = PlotPairType.SpectralPair;
      }

      foreach (String its in itArray)
      {
        sw.WriteLine("\\clearpage");
        sw.WriteLine("\\subsection{" + its + "}");

        for (Int32 j = 0; j < dof.Count; j++)
        {
          String name = l1[j];
          String file = l2[j];
          Int32 ioff = dof[j];

          String fp = String.Empty;

          // k runs from 1 to 6 and is passed as-is, so the plot indices used here are 1-based.
          for (Int32 k = 1; k <= 6; k++)
          {
            PlotPair pp = new PlotPair();

            Int32 lpi = 0;

            foreach (ISeakeepingData database in dataSets)
            {
              RAODataSetPlot rdsp = database.GetRAOPlot(raoType, its, ioff, k);

              // The style index moves forward even when a data set returns no plot. This keeps
              // each data set's colour and marker tied to its position in the list.
              LineProperties lp = lprops[lpi++];

              if (rdsp != null)
              {
                pp.Title = rdsp.Title;
                rdsp.A.Properties.Set(lp);
                rdsp.B.Properties.Set(lp);

                pp.A.AddSeries(rdsp.A);
                pp.B.AddSeries(rdsp.B);
              }
            }

            // If enough datasets have data then create the plot, otherwise don't
            if (pp.A.Series.Count >= minCompareCount)
            {
              // For example, speed "V10", heading group "mu45" and k 3 give the image base name
              // "V10_mu45_3".
              String file2 = GetSafeFilename(its + "_" + file + "_" + k.ToString("0"));

              IPlotConvert ppd = new PlotPairDecorator(pp, ppt);

              ppd.SavePath = Path.Combine(raoDir, file2 + ".png");
              plots.Add(ppd);

              // The double braces put the base name in its own group. A name taken from a speed
              // string can contain dots, and the group keeps graphicx from reading those dots as
              // the file extension.
              fp = fp + "\\includegraphics[width=.49\\textwidth]{{" + rt + "/" + file2 + "}.png}\n";
            }
          }

          // Write the RAO entry into the file
          if (!String.IsNullOrEmpty(fp))
          {
            String title = zs + its + zs2 + name + zs3;

            sw.WriteLine("\\begin{figure}");
            sw.WriteLine("\\centering");

            sw.Write(fp);

            sw.WriteLine("\\caption{" + rt + title + "}");
            sw.WriteLine("\\end{figure}");
          }
        }
      }

      // Write the tail of the TeX file
      sw.Flush();
      sw.Close();
    }

    /// <summary>
    /// Make a block of LaTeX content for RAO data
    /// </summary>
    /// <param name="data">RAO data to report</param>
    /// <param name="dir">Work directory to put images and tex files in</param>
    /// <param name="prefix">String prefix used to name images and tex files</param>
    /// <param name="header">Header used in tex file for some of image names</param>
    static public void AddSectionPlots(RAOData data, String dir, String prefix, String header)
    {
      String raoDir = Path.Combine(dir, prefix);
      Directory.CreateDirectory(raoDir);

      // Start a tex file
      StreamWriter sw = new StreamWriter(raoDir + ".tex", false);

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\section{" + header + "}");

      // Create a GNUPlot Process and Figure objects
      GnuplotProcess gp = new GnuplotProcess();
      GnuplotFigure gf = new GnuplotFigure();

      // Loop over all RAO speeds
      for (Int32 i = 0; i < data.Speeds.Count; i++)
      {
        // Grab the "string" version of that speed
        String stringSpeedj = data.Speeds.Selected.GetString(i, true);

        // Write the head of each section
        sw.WriteLine("\\clearpage");
        sw.WriteLine("\\subsection{" + stringSpeedj + "}");

        // Loop over all headings
        for (Int32 j = 0; j < data.Headings.Count; j++)
        {
          // Grab the "string" version of that heading
          String stringHead = data.Headings.Selected.GetString(j, true);

          // Setup a caption
          String caption = " for $" + stringSpeedj + ", \\" + stringHead + "$";

            // LaTex code...
          sw.WriteLine("\\clearpage");
          sw.WriteLine("\\begin{figure}[!h]");
          sw.WriteLine("\\centering");

          // Loop over the six DOF motion RAOs
          for (Int32 k = 0; k < 6; k++)
          {
            // Produce some file content for this RAO plot
            String file = GetSafeFilename(stringSpeedj + "_" + stringHead + "_" + (k+1).ToString("0"));

            RAODataSetPlot rps = data.GetPlot(k, i, j, 0);

            PlotPair pp = new PlotPair(rps.A, rps.B, rps.Title);

            // Use the gnuplot figure to produce the file
            gf.Plot(pp, PlotPairType.VertPair, Path.Combine(raoDir, file + ".png"));

            // Each figure is rendered as soon as its script is built, so the files already exist
            // when the method returns.
            gp.Run(gf.PlotScript);

            // The base name sits inside braces so that dots in the speed or heading text are not
            // taken as the extension.
            sw.WriteLine("\\includegraphics[width=.49\\textwidth]{{" + prefix + "/" + file + "}.png}");
          }

          // Write the RAO entry into the file
          sw.WriteLine("\\caption{" + header + caption + "}");
          sw.WriteLine("\\end{figure}");
        }
      }

      // Write the tail of the TeX file
      sw.Flush();
      sw.Close();
    }

    /// <summary>
    /// Make a block of LaTeX content for RAO data using contour plots
    /// </summary>
    /// <param name="data">RAO data to report</param>
    /// <param name="dir">Work directory to put images and tex files in</param>
    /// <param name="prefix">String prefix used to name images and tex files</param>
    /// <param name="header">Header used in tex file for some of image names</param>
    /// <param name="plots">This list is updated with references to created plots for further development</param>
    static public void AddSectionContourPlots(RAOData data, String dir, String prefix, String header, IList<IPlotConvert> plots)
    {
      String raoDir = Path.Combine(dir, prefix);
      Directory.CreateDirectory(raoDir);

      // Start a tex file
      StreamWriter sw = new StreamWriter(raoDir + ".tex", false);

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\section{" + header + "}");

      // Loop over all RAO speeds
      for (Int32 i = 0; i < data.Speeds.Count; i++)
      {
        // Grab the "string" version of that speed
        String stringSpeedj = data.Speeds.Selected.GetString(i, true);

        // Write the head of each section
        sw.WriteLine("\\clearpage");
        sw.WriteLine("\\subsection{" + stringSpeedj + "}");

        // Loop over the six DOF motion RAOs
        foreach (DegreeOfFreedom dof in Enum.GetValues(typeof(DegreeOfFreedom)))
        {
          String caption = " in " + dof.ToString() + " for $" + stringSpeedj + "$";

          sw.WriteLine("\\begin{figure}");
          sw.WriteLine("\\centering");

          // Produce some file content for this RAO plot
          SurfacePlot[] sfs = data.GetContourPlot((Int32)dof, i, 0);
          // For example, speed "V10" and dof index 0 give the base name "V10_1".
          String file = GetSafeFilename(stringSpeedj + "_" + ((Int32)dof+1).ToString("0"));

          IPlotConvert ppdA = new SurfacePlotDecorator(sfs[0]);
          ppdA.SavePath = Path.Combine(raoDir, file + "_amp.png");
          plots.Add(ppdA);
          sw.WriteLine("\\includegraphics[width=.8\\textwidth]{{" + prefix + "/" + file + "_amp}.png}");

          IPlotConvert ppdB = new SurfacePlotDecorator(sfs[1]);
          ppdB.SavePath = Path.Combine(raoDir, file + "_phase.png");
          plots.Add(ppdB);
          sw.WriteLine("\\includegraphics[width=.8\\textwidth]{{" + prefix + "/" + file + "_phase}.png}");
          
          // Write the RAO entry into the file
          sw.WriteLine("\\caption{" + header + caption + "}");
          sw.WriteLine("\\end{figure}");
        }
      }

      // Write the tail of the TeX file
      sw.Flush();
      sw.Close();
    }

    /// <summary>
    /// Make a block of LaTeX content for radiation data
    /// </summary>
    /// <param name="data">Radiation data to report</param>
    /// <param name="dir">Work directory to put images and tex files in</param>
    /// <param name="prefix">String prefix used to name images and tex files</param>
    /// <param name="header">Header used in tex file for some of image names</param>
    static public void AddSectionPlots(RadiationData data, String dir, String prefix, String header)
    {
      String raoDir = Path.Combine(dir, prefix);
      Directory.CreateDirectory(raoDir);

      // Start a tex file
      StreamWriter sw = new StreamWriter(raoDir + ".tex", false);

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\section{" + header + "}");

      // Create a GNUPlot Process and Figure objects
      GnuplotProcess gp = new GnuplotProcess();
      GnuplotFigure gf = new GnuplotFigure();

      // Loop over all RAO speeds
      for (Int32 i = 0; i < data.Speeds.Count; i++)
      {
        // Grab the "string" version of that speed
        String stringSpeedj = data.Speeds.Selected.GetString(i, true);

        // Write the head of each section
        sw.WriteLine("\\clearpage");
        sw.WriteLine("\\subsection{" + stringSpeedj + "}");

        // Loop over the six DOF motion RAOs
        for (Int32 j = 0; j < 6; j++)
        {
          String caption = " due to " + ((DegreeOfFreedom)j).ToString() + " for $" + stringSpeedj + "$";

          sw.WriteLine("\\clearpage");
          sw.WriteLine("\\begin{figure}[!h]");
          sw.WriteLine("\\centering");

          // Loop over the 6 degree of freedom added mass and damping coefficients
          for (Int32 k = 0; k < 6; k++)
          {
            // The name is the response DOF number followed by the cause DOF number. For example, k
            // 0 and j 1 give "12".
            String file = (k + 1).ToString("0") + (j + 1).ToString("0");

            // Produce some file content for this RAO plot
            String outdata = GetSafeFilename(stringSpeedj + "_" + file);

            RAODataSetPlot rps = data.GetIJPlot(i, k, j);

            PlotPair pp = new PlotPair(rps.A, rps.B, rps.Title);

            // Use the gnuplot figure to produce the file
            gf.Plot(pp, PlotPairType.BasicPair, Path.Combine(raoDir, outdata + ".png"));

            gp.Run(gf.PlotScript);

            // The base name sits inside braces so that dots in the speed text are not taken as the
            // extension.
            sw.WriteLine("\\includegraphics[width=.49\\textwidth]{{" + prefix + "/" + outdata + "}.png}");
          }

          // Write the RAO entry into the file
          sw.WriteLine("\\caption{" + header + caption + "}");
          sw.WriteLine("\\end{figure}");
        }
      }

      // Write the tail of the TeX file
      sw.Flush();
      sw.Close();
    }

    /// <summary>
    /// Make a block of LaTeX content for radiation data using contour plots
    /// </summary>
    /// <param name="data">Radiation data to report</param>
    /// <param name="dir">Work directory to put images and tex files in</param>
    /// <param name="prefix">String prefix used to name images and tex files</param>
    /// <param name="header">Header used in tex file for some of image names</param>
    /// <param name="plots">This list is updated with references to created plots for further development</param>
    static public void AddSectionContourPlots(RadiationData data, String dir, String prefix, String header, IList<IPlotConvert> plots)
    {
      String raoDir = Path.Combine(dir, prefix);
      Directory.CreateDirectory(raoDir);

      // Start a tex file
      StreamWriter sw = new StreamWriter(raoDir + ".tex", false);

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\section{" + header + "}");

      // These grids are reused for every DOF pair. The loops below overwrite every frequency and
      // speed cell on each pass, so no values carry over from the previous pair.
      Double[,] data1 = new Double[data.Frequencies.Count, data.Speeds.Count];
      Double[,] data2 = new Double[data.Frequencies.Count, data.Speeds.Count];

      // Process loop over both DOF
      foreach (DegreeOfFreedom dof1 in Enum.GetValues(typeof(DegreeOfFreedom)))
      {
        String dof1s = dof1.ToString();

        sw.WriteLine("\\clearpage");
        sw.WriteLine("\\subsection{Radiation Due to "+dof1s+"}");

        foreach (DegreeOfFreedom dof2 in Enum.GetValues(typeof(DegreeOfFreedom)))
        {
          String caption = " in " + dof2.ToString() + " due to " + dof1.ToString();

          sw.WriteLine("\\begin{figure}");
          sw.WriteLine("\\centering");

          // Produce some file content for this RAO plot
          for (Int32 i = 0; i < data.Speeds.Count; i++)
          {
            Double[][] datav = data.GetAddedMassDampingNondim(i, (Int32)dof2, (Int32)dof1);

            for (Int32 j = 0; j < data.Frequencies.Count; j++)
            {
              // Row 1 of the returned arrays fills the added-mass grid and row 2 fills the damping
              // grid. Row 0 is not read here.
              data1[j, i] = datav[1][j];
              data2[j, i] = datav[2][j];
            }
          }

          // The file name is the response DOF number followed by the cause DOF number. For
          // example, dof2 index 2 and dof1 index 0 give "31", and the images become A31.png and
          // B31.png.
          String file = ((Int32)dof2 + 1).ToString("0") + ((Int32)dof1+1).ToString("0");

          String fileA = "A"+file+".png";

          SurfacePlot spA = data.GetGrid();
          spA.SetData(data1, new PlotVariable("Added Mass"+caption));
          
          IPlotConvert ppdA = new SurfacePlotDecorator(spA);
          ppdA.SavePath = Path.Combine(raoDir, fileA);
          plots.Add(ppdA);

          sw.WriteLine("\\includegraphics[width=.8\\textwidth]{" + prefix + "/" + fileA + "}");

          String fileB = "B" + file + ".png";

          SurfacePlot spB = data.GetGrid();
          spB.SetData(data2, new PlotVariable("Damping" + caption));
          
          IPlotConvert ppdB = new SurfacePlotDecorator(spB);
          ppdB.SavePath = Path.Combine(raoDir, fileB);
          plots.Add(ppdB);

          sw.WriteLine("\\includegraphics[width=.8\\textwidth]{" + prefix + "/" + fileB + "}");

          // Write the RAO entry into the file
          sw.WriteLine("\\caption{" + header + caption + "}");
          sw.WriteLine("\\end{figure}");
        }
      }

      // Write the tail of the TeX file
      sw.Flush();
      sw.Close();
    }

    public static void AddSpectralResponsePlots(SeakeepingResponse sr, SpectralWaveEnvironment sea, String dir, String prefix, IList<IPlotConvert> plots)
    {
      ISeaSpectrum seaSpectrum = sea.SeaSpectrum;
      ISpreadingFunction spreadingFunction = sea.SpreadingFunction;

      String title = seaSpectrum.Type.ToString() + " Hs=" + seaSpectrum.SigHeight.ToString("F2")+"m, Tm=" + seaSpectrum.ModalPeriod.ToString("F2")+"s";
      
      // The spread is shown only for a positive BetaA. A null spreading function, or zero, leaves
      // the title unchanged.
      if (spreadingFunction != null && spreadingFunction.BetaA > 0)
      {
        // BetaA is converted from radians to degrees for display. For example, 0.5236 becomes 30.
        title = title + ", spread=" + (spreadingFunction.BetaA * 180 / System.Math.PI).ToString("F0") +"deg";
      }

      // Create a RAO dir inside the dir
      String raoDir = Path.Combine(dir, prefix);
      Directory.CreateDirectory(raoDir);

      // Start a tex file
      StreamWriter sw = new StreamWriter(raoDir + ".tex", false);

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\section{" + title + "}");

      IList<SurfacePlot> sps1 = sr.ComputeShipMotionResponses(seaSpectrum, spreadingFunction, true);

      Int32 i = 0;

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\subsection{Six DOF Rigid Body Motions}");

      foreach (SurfacePlot sp in sps1)
      {
        i++;

        // Only the first two figures get the "[!h]" placement, and later ones float freely.
        if (i < 3)
        {
          sw.WriteLine("\\begin{figure}[!h]");
        }
        else
        {
          sw.WriteLine("\\begin{figure}");
        }
        sw.WriteLine("\\centering");

        // Produce some file content for this RAO plot
        String file = "p" + i.ToString() + ".png";

        IPlotConvert ppdA = new SurfacePlotDecorator(sp);
        ppdA.SavePath = Path.Combine(raoDir, file);
        plots.Add(ppdA);

        sw.WriteLine("\\includegraphics[width=0.7\\textwidth]{" + prefix + "/" + file + "}");
        sw.WriteLine("\\caption{" + title + " - " + sp.Title + "}");
        sw.WriteLine("\\end{figure}");
      }

      // Set up one-page plots for each of the POIs
      Int32 j = 0;

      foreach (AnalysisPointOfInterest poi in sr.AnalysisPoints)
      {
        j++;

        // The response is looked up again by POI name, so names must match entries known to sr.
        IList<SurfacePlot> sps2 = sr.POIResponse(poi.Name).GetFlagResponses(seaSpectrum, spreadingFunction);

        sw.WriteLine("\\clearpage");
        sw.WriteLine("\\subsection{POI "+poi.Name+ " }");

        // i is reset for each POI, while j tags the POI. File names such as poi2p1.png stay unique
        // within the shared folder.
        i = 0;

        foreach (SurfacePlot sp in sps2)
        {
          i++;
          
          if (i < 3)
          {
            sw.WriteLine("\\begin{figure}[!h]");
          }
          else
          {
            sw.WriteLine("\\begin{figure}");
          }
          sw.WriteLine("\\centering");

          // Produce some file content for this RAO plot
          String file = "poi" + j.ToString() + "p" + i.ToString() + ".png";

          IPlotConvert ppdA = new SurfacePlotDecorator(sp);
          ppdA.SavePath = Path.Combine(raoDir, file);
          plots.Add(ppdA);

          sw.WriteLine("\\includegraphics[width=0.7\\textwidth]{" + prefix + "/" + file + "}");
          sw.WriteLine("\\caption{" + title + " - " + sp.Title + "}");
          sw.WriteLine("\\end{figure}");
        }
      }

      // Write the tail of the TeX file
      sw.Flush();
      sw.Close();
    }

    static public void AddOperabilityPlots(SeakeepingResponse sr, SpectralWaveEnvironment sea, String dir, String prefix, IList<IPlotConvert> plots)
    {
      ISeaSpectrum seaSpectrum = sea.SeaSpectrum;
      ISpreadingFunction spreadingFunction = sea.SpreadingFunction;

      String title = sea.DisplayName;
      
      // Create a RAO dir inside the dir
      String opDir = Path.Combine(dir, prefix);
      Directory.CreateDirectory(opDir);

      // Start a tex file
      StreamWriter sw = new StreamWriter(opDir + ".tex", false);

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\section{" + title + "}");

      IDictionary<ILimitCriterion, SurfacePlot> sps1 = sr.ComputeLimitCriteriaResponses(sea);

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\subsection{Operability}");

      Int32 i = 0;

      // Figures are numbered in the order of sr.LimitCriteria, for example op1.png and op2.png.
      foreach (SeakeepingLimitCriteria lc in sr.LimitCriteria)
      {
        // One operability chart is built for each criteria set, all from the same response
        // dictionary.
        Operability ops = new Operability(sps1, lc, sea.DisplayName);

        i++;

        if (i < 3)
        {
          sw.WriteLine("\\begin{figure}[!h]");
        }
        else
        {
          sw.WriteLine("\\begin{figure}");
        }
        sw.WriteLine("\\centering");

        // Produce some file content for this RAO plot
        String file = "op" + i.ToString() + ".png";

        IPlotConvert ppdA = new OperabilityPlotDecorator(ops);
        ppdA.SavePath = Path.Combine(opDir, file);
        plots.Add(ppdA);

        sw.WriteLine("\\includegraphics[width=0.7\\textwidth]{" + prefix + "/" + file + "}");
        sw.WriteLine("\\caption{" + ops.Title + "}");
        sw.WriteLine("\\end{figure}");
      }

      // The spectral-response images are numbered from 1 again and use the "sr" stem, so they
      // never clash with the "op" files.
      i = 0;

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\subsection{Spectral Response}");

      // Figures follow the dictionary's enumeration order.
      foreach (KeyValuePair<ILimitCriterion, SurfacePlot> kvp in sps1)
      {
        ILimitCriterion lc = kvp.Key;
        SurfacePlot sp = kvp.Value;

        i++;

        if (i < 3)
        {
          sw.WriteLine("\\begin{figure}[!h]");
        }
        else
        {
          sw.WriteLine("\\begin{figure}");
        }
        sw.WriteLine("\\centering");

        // Produce some file content for this RAO plot
        String file = "sr" + i.ToString() + ".png";

        IPlotConvert ppdA = new SurfacePlotDecorator(sp, lc, sea.DisplayName);
        ppdA.SavePath = Path.Combine(opDir, file);
        plots.Add(ppdA);

        sw.WriteLine("\\includegraphics[width=0.7\\textwidth]{" + prefix + "/" + file + "}");
        sw.WriteLine("\\caption{" + sp.Title + " - " + lc.Name + "}");
        sw.WriteLine("\\end{figure}");
      }

      // Write the tail of the TeX file
      sw.Flush();
      sw.Close();
    }

    /// <summary>
    /// Create a LaTeX report of seakeeping spectral responses onto TeX
    /// </summary>
    /// <param name="sr">Seakeeping response details and results to report</param>
    /// <param name="spectra">List of spectral configurations to use for operabilty report</param>
    /// <returns>List of plots generated - can be altered elsewhere</returns>
    static public IList<IPlotConvert> MakeSeakeepingResponseReport(SeakeepingResponse sr, IList<SpectralWaveEnvironment> spectra)
    {
      IList<IPlotConvert> plots = new List<IPlotConvert>();

      // Create a RAO dir inside the work dir
      String raoDir = Path.Combine(sr.Database.WorkingDirectory, "Response");
      Directory.CreateDirectory(raoDir);

      String title = sr.Database.Parameters.Name + " Seakeeping Spectral Response Report";
      StreamWriter sw = new StreamWriter(Path.Combine(raoDir, title + ".tex"), false);

      Setup(sw, title);

      // Handle each criteria
      Int32 i = 0;
      foreach (SpectralWaveEnvironment sea in spectra)
      {
        i++;

        // Prefixes are numbered from 1, giving sea1, sea2 and so on. Each one names a section file
        // and its image folder.
        String prefix = "sea" + i.ToString();

        AddSpectralResponsePlots(sr, sea, raoDir, prefix, plots);
        sw.WriteLine("\\include{" + prefix + "}");
      }

      Close(sw);

      return plots;
    }

    /// <summary>
    /// Create a LaTeX report of seakeeping spectral operabilty onto TeX
    /// </summary>
    /// <param name="sr">Seakeeping response details and results to report</param>
    /// <param name="spectra">List of spectral configurations to use for operabilty report</param>
    /// <returns>List of plots generated - can be altered elsewhere</returns>
    static public IList<IPlotConvert> MakeSeakeepingOperabilityReport(SeakeepingResponse sr, IList<SpectralWaveEnvironment> spectra)
    {
      IList<IPlotConvert> plots = new List<IPlotConvert>();

      // Create a RAO dir inside the work dir
      String raoDir = Path.Combine(sr.Database.WorkingDirectory, "Operability");
      Directory.CreateDirectory(raoDir);

      String title = sr.Database.Parameters.Name + " Seakeeping Operability Report";
      StreamWriter sw = new StreamWriter(Path.Combine(raoDir, title+".tex"), false);

      Setup(sw, title);

      // Handle each criteria
      Int32 i = 0;
      foreach (SpectralWaveEnvironment sea in spectra)
      {
        i++;

        // The section name comes from the spectrum values. Two seas with the same type, Hs, Tm and
        // spread produce the same prefix, and the later one overwrites the earlier files.
        String prefix = sea.SeaSpectrum.Type.ToString() + "_Hs" + sea.SeaSpectrum.SigHeight.ToString("F2") + "_Tm" + sea.SeaSpectrum.ModalPeriod.ToString("F2");
      
        if (sea.SpreadingFunction != null && sea.SpreadingFunction.BetaA > 0)
        {
          prefix = prefix + "_Spread" + (sea.SpreadingFunction.BetaA * 180 / System.Math.PI).ToString("F0");
        }

        AddOperabilityPlots(sr, sea, raoDir, prefix, plots);
        sw.WriteLine("\\include{" + prefix + "}");
      }

      Close(sw);

      return plots;
    }

    /// <summary>
    /// Create a LaTeX report of seakeeping spectral operabilty onto TeX using limiting criteria
    /// </summary>
    /// <param name="sr">Seakeeping response details and results</param>
    /// <param name="criteriaSpectra">Dictionary of spectral configurations to use for operabilty report</param>
    static public IList<IPlotConvert> MakeSeakeepingCriteriaOperabilityReport(SeakeepingResponse sr, IDictionary<SeakeepingLimitCriteria, IList<SpectralWaveEnvironment>> criteriaSpectra)
    {
      IList<IPlotConvert> plots = new List<IPlotConvert>();

      // Create a RAO dir inside the work dir
      String raoDir = Path.Combine(sr.Database.WorkingDirectory, "Criteria Operability");
      Directory.CreateDirectory(raoDir);

      String title = sr.Database.Parameters.Name + " Criteria Operability Report";
      StreamWriter sw = new StreamWriter(Path.Combine(raoDir, title+".tex"), false);

      Setup(sw, title);

      // Handle each criteria
      foreach (SeakeepingLimitCriteria slc in criteriaSpectra.Keys)
      {
        // The criteria name is used for the section file and directory names
        String prefix = slc.Name.Replace(" ", "-");

        AddCriteriaOperabilityPlots(sr, slc, criteriaSpectra[slc], raoDir, prefix, plots);
        sw.WriteLine("\\include{" + prefix + "}");
      }

      Close(sw);

      return plots;
    }

    /// <summary>
    /// Write the operability plot for a given criteria set for the list of spectra
    /// </summary>
    static public void AddCriteriaOperabilityPlots(SeakeepingResponse sr, SeakeepingLimitCriteria criteria, IList<SpectralWaveEnvironment> spectra, String dir, String prefix, IList<IPlotConvert> plots)
    {
      String raoDir = Path.Combine(dir, prefix);
      Directory.CreateDirectory(raoDir);

      // Start a tex file
      StreamWriter sw = new StreamWriter(raoDir + ".tex", false);

      sw.WriteLine("\\clearpage");
      sw.WriteLine("\\section{" + criteria.Name + "}");

      Int32 op = 0;

      foreach (SpectralWaveEnvironment sea in spectra)
      {
        String title = sea.DisplayName + " (" + sea.SeaSpectrum.Type.ToString() + " Hs=" + sea.SeaSpectrum.SigHeight.ToString("F2") + "m, Tm=" + sea.SeaSpectrum.ModalPeriod.ToString("F2") + "s";
      
        if (sea.SpreadingFunction != null && sea.SpreadingFunction.BetaA > 0)
        {
          title = title + ", spread=" + (sea.SpreadingFunction.BetaA * 180 / System.Math.PI).ToString("F0") +"deg";
        }

        title = title + ")";

        // A page break goes before every sea except the first, which follows the section heading
        // directly.
        if (op != 0)
        {
          sw.WriteLine("\\clearpage");
        }

        sw.WriteLine("\\subsection{" + title + "}");

        // Handle one set of operability info
        IDictionary<ILimitCriterion, SurfacePlot> params1 = new Dictionary<ILimitCriterion, SurfacePlot>();

        foreach (ISeakeepingCriterion cr in criteria.Criteria)
        {
          SurfacePlot sp = sr.ComputeResponse(cr, sea);

          // Dictionary.Add throws if the same criterion appears twice in the set.
          params1.Add(cr, sp);
        }

        Operability ops = new Operability(params1, criteria, sea.DisplayName);

        // op is shared by the operability and spectral-response images, so all names in this
        // folder are unique. For example, with 3 criteria the first sea gives op1, sr2, sr3 and
        // sr4, and the next sea starts at op5.
        op++;

        sw.WriteLine("\\begin{figure}[!htb]");
        sw.WriteLine("\\centering");

        // Produce some file content for this RAO plot
        String file = "op" + op.ToString() + ".png";

        IPlotConvert ppdA = new OperabilityPlotDecorator(ops);
        ppdA.SavePath = Path.Combine(raoDir, file);
        plots.Add(ppdA);

        sw.WriteLine("\\includegraphics[width=0.9\\textwidth]{" + prefix + "/" + file + "}");

        sw.WriteLine("\\caption{" + ops.Title + "}");
        sw.WriteLine("\\end{figure}");

        foreach (KeyValuePair<ILimitCriterion, SurfacePlot> kvp in params1)
        {
          ILimitCriterion lc = kvp.Key;
          SurfacePlot sp = kvp.Value;

          op++;

          sw.WriteLine("\\begin{figure}");
          sw.WriteLine("\\centering");

          // Produce some file content for this RAO plot
          file = "sr" + op.ToString() + ".png";

          IPlotConvert ppdB = new SurfacePlotDecorator(sp, lc, sea.DisplayName);
          ppdB.SavePath = Path.Combine(raoDir, file);
          plots.Add(ppdB);

          sw.WriteLine("\\includegraphics[width=0.7\\textwidth]{" + prefix + "/" + file + "}");
          sw.WriteLine("\\caption{" + sp.Title + " - " + lc.Name + "}");
          sw.WriteLine("\\end{figure}");
        }
      }

      // Write the tail of the TeX file
      sw.Flush();
      sw.Close();
    }

    /// <summary>
    /// modify a string so it is appropriate for file name
    /// </summary>
    /// <param name="filename">Name to clean up</param>
    /// <returns>Name without invalid file name characters</returns>
    private static String GetSafeFilename(String filename)
    {
      // Split drops every character that is invalid in a file name and Join glues the pieces back
      // together, so "a/b:c" becomes "abc". The subscript "ₒ" is then replaced with "0". Two
      // different inputs can end up with the same name, and their images would then overwrite each
      // other.
      return String.Join("", filename.Split(Path.GetInvalidFileNameChars())).Replace("ₒ", "0");
    }
  }
}
