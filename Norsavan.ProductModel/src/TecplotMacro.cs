using System;
using System.Collections.Generic;
using System.IO;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Summary description for TecplotMacro.
    /// </summary>
    public class TecplotMacro
    {
        ///<summary>
        /// Writes a batch file which converts Tecplot .dat files to .plt files
        ///</summary>
        ///<param name="path">The path where the files are located</param>
        ///<returns>A string array to the converted .plt files</returns>
        public static string[] ConvertDatFilesToPlt(string path)
        {
            // Files come back sorted by the numeric value of their name, so the batch lines run in
            // time-step order rather than alphabetical order.
            string[] tecplotFiles = GetTecplotFiles(path, "*.dat");
            string[] converted = new string[tecplotFiles.Length];

            // File.CreateText replaces any existing batch file in this folder, so each call starts
            // the batch afresh.
            StreamWriter output = File.CreateText(Path.Combine(path, "doConvertDatFiles.bat"));

            int i = 0;

            foreach (string dat in tecplotFiles)
            {
                // Entries hold bare file names, not full paths, so the batch must be run with the
                // data folder as its working directory.
                converted[i] = Path.ChangeExtension(dat, ".plt");
                // One preplot call per time step, with the .dat source first and the .plt target
                // second.
                output.WriteLine(string.Format("preplot {0} {1}", dat, converted[i]));
                i++;
            }

            // Closing flushes the writer. Without it the last lines of the batch may never reach
            // the disk.
            output.Close();

            // The returned array has the same length and order as the .dat list, so converted[i]
            // pairs with the i-th data file.
            return converted;
        }

        ///<summary>
        /// Creates a nice time string based on a double
        ///</summary>
        ///<param name="tecplotFiles">The precalculated file names</param>
        public static string[] CreateTimeNames(string[] tecplotFiles)
        {

            // simply read the .dat files, which holds the Tecplot files as number.dat

            string[] times = new string[tecplotFiles.Length];

            // Only names that parse as a number advance the index. Any slots left over at the end
            // of the array stay null.
            int index = 0;

            foreach (string tecplotFile in tecplotFiles)
            {
                string time = Path.GetFileNameWithoutExtension(tecplotFile);

                double value = 0.0;

                if (Double.TryParse(time, out value))
                {
                    // Two decimals, padded to at least four characters: 0.5 gives "0.50" and
                    // 12.345 gives "12.35".
                    time = string.Format("{0,4:f2}", value);
                    times[index++] = time;
                }

            }

            return times;
        }

        ///<summary>
        /// Creates a nice .mcr file name based on a double
        ///</summary>
        ///<param name="tecplotFiles">The precalculated file names</param>
        public static string[] CreateMcrFileNames(string[] tecplotFiles)
        {
            // simply read the .dat files, which holds the Tecplot files as number.dat

            string[] pngs = new string[tecplotFiles.Length];

            // Only names that parse as a number fill a slot. Leftover slots at the end stay null.
            int index = 0;

            foreach (string tecplot in tecplotFiles)
            {
                string time = Path.GetFileNameWithoutExtension(tecplot);

                double value = 0.0;

                if (Double.TryParse(time, out value))
                {
                    // Same formatting as the time labels, so names line up with them: "1.5"
                    // becomes "1.50", giving "1.50.mcr".
                    time = string.Format("{0,4:f2}", value);
                    time.Replace(".", "");
                    pngs[index++] = time + ".mcr";
                }

            }

            return pngs;
        }

        ///<summary>
        /// Creates a nice .png file name based on a double
        ///</summary>
        ///<param name="tecplotFiles">The precalculated file names</param>
        public static string[] CreatePngFileNames(string[] tecplotFiles)
        {
            // simply read the .dat files, which holds the Tecplot files as number.dat

            string[] pngs = new string[tecplotFiles.Length];

            // Only names that parse as a number fill a slot. Leftover slots at the end stay null.
            int index = 0;

            foreach (string tecplot in tecplotFiles)
            {
                string time = Path.GetFileNameWithoutExtension(tecplot);

                double value = 0.0;

                if (Double.TryParse(time, out value))
                {
                    // Same formatting as the time labels: a step named "2" gives "2.00", then
                    // "2.00.png".
                    time = string.Format("{0,4:f2}", value);
                    time.Replace(".", "");
                    pngs[index++] = time + ".png";
                }

            }

            return pngs;
        }

        ///<summary>
        ///</summary>
        ///<param name="path">The path to look for files</param>
        ///<param name="pattern">The pattern to run search</param>
        ///<returns>An string array of Tecplot file names</returns>
        public static string[] GetTecplotFiles(string path, string pattern)
        {
            DirectoryInfo e = new DirectoryInfo(path);

            // Only the top folder is searched, not subfolders.
            FileInfo[] files = e.GetFiles(pattern);
            // Sized for every match, so files whose name is not a number leave null slots at the
            // end.
            string[] tecFiles = new string[files.Length];
            int index = 0;

            // Keys are the numeric time, so "10.dat" sorts after "2.dat", which a plain string
            // sort would not do.
            SortedDictionary<double, string> tecFileDictionary = new SortedDictionary<double, string>();

            foreach (FileInfo file in files)
            {
                string time = Path.GetFileNameWithoutExtension(file.Name);

                double value = 0.0;

                // Parsing uses the current culture, so the decimal separator in a file name must
                // match the machine's settings.
                if (Double.TryParse(time, out value))
                {
                    time = string.Format("{0,4:f2}", value);
                    // Two names with the same numeric value, such as "1.dat" and "1.0.dat", make
                    // Add throw ArgumentException.
                    tecFileDictionary.Add(value, file.Name);
                }
            }

            // Values come out in ascending key order, which is what gives the time-step ordering.
            foreach (string tecFile in tecFileDictionary.Values)
            {
                tecFiles[index++] = tecFile;
            }

            return tecFiles;

        }

        ///<summary>
        /// Sets up commands to export png file
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="path">The path to export the file</param>
        ///<param name="subDirectory">The subdirectory to the path</param>
        ///<param name="png">The file name</param>
        public static void writeExportCommand(StreamWriter output, string path, string subDirectory, string png)
        {
            // The export settings must all come before $!EXPORT, which uses whatever setup is
            // current.
            output.WriteLine("$!EXPORTSETUP EXPORTFORMAT = PNG");
            output.WriteLine("$!EXPORTSETUP IMAGEWIDTH = 1187");
            output.WriteLine("$!EXPORTSETUP USESUPERSAMPLEANTIALIASING = YES");

            // CreateDirectory also creates missing parents and does nothing if the folder exists,
            // so the next call alone would cover this too.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            string newPath = Path.Combine(path, subDirectory);
            // The image folder is made while the macro is being written, so it exists before the
            // plotting tool runs the export.
            Directory.CreateDirectory(newPath);

            string fileName = Path.Combine(newPath, png);
            // Single quotes wrap the path so spaces in folder names survive.
            output.WriteLine("$!EXPORTSETUP EXPORTFNAME = " + "'" + fileName + "'");
            output.WriteLine("$!EXPORT ");
            output.WriteLine("  EXPORTREGION = ALLFRAMES");

        }

        ///<summary>
        /// Writes a nice contour macro
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="min">The minimum value</param>
        ///<param name="max">The maximum value</param>
        ///<param name="count">The number of contours</param>
        ///<param name="group">The contour group</param>
        public static void writeNiceContours(StreamWriter output, double min, double max, int count, int group)
        {
            // NEW replaces the group's existing levels instead of adding to them.
            output.WriteLine("$!CONTOURLEVELS NEW");
            output.WriteLine(string.Format("  CONTOURGROUP = {0}", group));

            output.WriteLine("  RAWDATA");
            // This count is the RAWDATA header. The level values on the following lines must
            // follow directly after it.
            output.WriteLine(count.ToString());

            // Evenly spaced levels: min 0, max 10, count 6 gives a step of 2 and levels 0, 2, 4,
            // 6, 8, 10.
            double step = (max - min) / (count - 1);

            // One level needs no stepping. This branch is how callers write a single threshold
            // level.
            if (count == 1)
            {
                output.WriteLine(min.ToString());
                return;
            }

            // The loop counts levels, so exactly count values are written, matching the header.
            for (int i = 0; i < count; i++)
            {
                double value = min + i * step;
                // ToString uses the current culture, so the decimal separator in the macro follows
                // the machine's settings.
                output.WriteLine(value.ToString());
            }

        }

        ///<summary>
        /// Writes a nice contour macro
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="contours">The contour values</param>
        ///<param name="group">The contour group</param>
        public static void writeNiceContours(StreamWriter output, IList<double> contours, int group)
        {
            output.WriteLine("$!CONTOURLEVELS NEW");
            output.WriteLine(string.Format("  CONTOURGROUP = {0}", group));

            output.WriteLine("  RAWDATA");
            // The header count is taken from the list itself, so it always matches the number of
            // values written below it.
            output.WriteLine(contours.Count.ToString());

            foreach (double value in contours)
            {
                output.WriteLine(value.ToString());
            }

        }

        ///<summary>
        /// Writes a macro to show a color cutoff
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="group">The contour group</param>
        ///<param name="cutoff">The cutoff value</param>
        public static void writeColorCutoff(StreamWriter output, int group, double cutoff)
        {
            // Double braces escape to literal braces in string.Format, giving
            // COLORCUTOFF{INCLUDEMIN = YES}.
            output.WriteLine(string.Format("$!GLOBALCONTOUR {0}  COLORCUTOFF{{INCLUDEMIN = YES}}",
                group.ToString()));
            // With INCLUDEMIN on, values below this cutoff are left uncoloured in this group.
            output.WriteLine(string.Format("$!GLOBALCONTOUR {0}  COLORCUTOFF{{RANGEMIN = {1}}}",
                group.ToString(), cutoff.ToString()));
        }

        ///<summary>
        /// Macro for performing a streamtrace
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The starting x coordinate</param>
        ///<param name="y">The starting y coordinate</param>
        ///<param name="z">The starting z coordinate</param>
        public static void writeStreamTrace(StreamWriter output, double x, double y, double z)
        {

            //$!STREAMTRACE ADD
            //  STREAMTYPE = VOLUMELINE
            //  DIRECTION = BOTH
            //  STARTPOS
            //    {
            //    X = 0
            //    Y = 0
            //    Z = 0.1
            //    }

            output.WriteLine("$!STREAMTRACE ADD");
            // BOTH traces the streamline upstream and downstream from the start point.
            output.WriteLine("  STREAMTYPE = VOLUMELINE");
            output.WriteLine("  DIRECTION = BOTH");
            output.WriteLine("  STARTPOS");
            output.WriteLine("    {");
            output.WriteLine("    X = " + x.ToString());
            output.WriteLine("    Y = " + y.ToString());
            output.WriteLine("    Z = " + z.ToString());
            output.WriteLine("    }");

        }

        ///<summary>
        /// Macro to set the frame size
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The upper left x coordinate</param>
        ///<param name="y">The upper left y coordinate</param>
        ///<param name="width">The width of the frame</param>
        ///<param name="height">The height of the frame</param>
        public static void writeFrameSize(StreamWriter output, double x, double y, double width, double height)
        {
            //$!FRAMELAYOUT XYPOS{X = 15.17}
            //$!FRAMELAYOUT XYPOS{Y = 97.54}
            //$!FRAMELAYOUT WIDTH = 80.84
            //$!FRAMELAYOUT HEIGHT = 46.65

            output.WriteLine("$!FRAMELAYOUT XYPOS{X = " + x.ToString() + " }");
            // X and Y go out as two separate commands, each setting one field of XYPOS.
            output.WriteLine("$!FRAMELAYOUT XYPOS{Y = " + y.ToString() + " }");
            output.WriteLine(string.Format("$!FRAMELAYOUT WIDTH = {0}", width.ToString()));
            output.WriteLine(string.Format("$!FRAMELAYOUT HEIGHT = {0}", height.ToString()));
        }

        ///<summary>
        /// Macro to create a new frame
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The upper left x coordinate</param>
        ///<param name="y">The upper left y coordinate</param>
        ///<param name="width">The width of the frame</param>
        ///<param name="height">The height of the frame</param>
        public static void writeCreateFrame(StreamWriter output, double x, double y, double width, double height)
        {
            //$!CREATENEWFRAME
            //XYPOS
            //{
            //X = 9.207579768872067
            //y = 10.43077586206897
            //}
            //WIDTH = 80.84
            //HEIGHT = 46.65

            output.WriteLine("$!CREATENEWFRAME");
            output.WriteLine("  XYPOS");
            output.WriteLine("  {");
            output.WriteLine(string.Format("    X = {0}", x.ToString()));
            // The lower-case y is written exactly as in the recorded sample above.
            output.WriteLine(string.Format("    y = {0}", y.ToString()));
            output.WriteLine("  }");
            output.WriteLine(string.Format("  WIDTH = {0}", width.ToString()));
            output.WriteLine(string.Format("  HEIGHT = {0}", height.ToString()));
        }

        ///<summary>
        /// Writes a macro to control the frame
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The upper left x coordinate</param>
        ///<param name="y">The upper left y coordinate</param>
        public static void writeFrameControl(StreamWriter output, double x, double y)
        {
            // $!FRAMECONTROL POPATPOSITION
            // X = 0
            // Y = 99

            output.WriteLine("$!FRAMECONTROL POPATPOSITION");
            output.WriteLine(string.Format("  X = {0}", x.ToString()));
            output.WriteLine(string.Format("  Y = {0}", y.ToString()));
        }

        ///<summary>
        /// Turns off or on frame linking (e.g. sync)
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="isOn">Determines if linking is on</param>
        public static void writeFrameLinking(StreamWriter output, bool isOn)
        {
            //$!LINKING BETWEENFRAMES{LINKSLICEPOSITIONS = YES}
            //$!LINKING BETWEENFRAMES{LINK3DVIEW = YES}
            //$!LINKING BETWEENFRAMES{LINKISOSURFACEVALUES = YES}
            //$!LINKING BETWEENFRAMES{LINKCONTOURLEVELS = YES}
            //$!REDRAWALL
            //$!PROPAGATELINKING
            //LINKTYPE = BETWEENFRAMES
            //FRAMECOLLECTION = ALL

            if (isOn)
            {
                // Each linking flag is turned on separately. PROPAGATELINKING then pushes the
                // current state to all frames.
                output.WriteLine("$!LINKING BETWEENFRAMES{LINKSLICEPOSITIONS = YES}");
                output.WriteLine("$!LINKING BETWEENFRAMES{LINK3DVIEW = YES}");
                output.WriteLine("$!LINKING BETWEENFRAMES{LINKISOSURFACEVALUES = YES}");
                output.WriteLine("$!LINKING BETWEENFRAMES{LINKCONTOURLEVELS = YES}");
                // A redraw comes before propagation, so the linked frames copy the refreshed
                // state.
                output.WriteLine("$!REDRAWALL ");
                output.WriteLine("$!PROPAGATELINKING ");
                output.WriteLine("  LINKTYPE = BETWEENFRAMES");
                output.WriteLine("  FRAMECOLLECTION = ALL");
            }
            else
            {
                // Same sequence as the on branch with every flag set to NO, so links are broken in
                // every frame.
                output.WriteLine("$!LINKING BETWEENFRAMES{LINKSLICEPOSITIONS = NO}");
                output.WriteLine("$!LINKING BETWEENFRAMES{LINK3DVIEW = NO}");
                output.WriteLine("$!LINKING BETWEENFRAMES{LINKISOSURFACEVALUES = NO}");
                output.WriteLine("$!LINKING BETWEENFRAMES{LINKCONTOURLEVELS = NO}");
                output.WriteLine("$!REDRAWALL ");
                output.WriteLine("$!PROPAGATELINKING ");
                output.WriteLine("  LINKTYPE = BETWEENFRAMES");
                output.WriteLine("  FRAMECOLLECTION = ALL");
            }
        }

        ///<summary>
        /// Writes a macro to view all frames in the tecplot page
        ///</summary>
        public static void writeFitAllFrames(StreamWriter output)
        {
            //$!WORKSPACEVIEW FITALLFRAMES
            output.WriteLine("$!WORKSPACEVIEW FITALLFRAMES");
        }

        ///<summary>
        /// View from a top view
        ///</summary>
        ///<param name="output">The output stream</param>
        public static void writeViewPlanview(StreamWriter output)
        {
            // $!THREEDVIEW VIEWERPOSITION{X = 0}
            // $!THREEDVIEW VIEWERPOSITION{Y = 0}
            // $!THREEDVIEW VIEWERPOSITION{Z = 25}
            // $!THREEDVIEW PSIANGLE = 0
            // $!THREEDVIEW THETAANGLE = 0
            // $!THREEDVIEW ALPHAANGLE = 0

            writeViewRotate(output, 0.0, 0.0, 25.0, 0.0, 0.0, 0.0);
        }

        ///<summary>
        /// Writes a macro to view a hull station
        ///</summary>
        public static void writeViewStation(StreamWriter output)
        {
            // $!THREEDVIEW VIEWERPOSITION{X = 0}
            // $!THREEDVIEW VIEWERPOSITION{Y = 0}
            // $!THREEDVIEW VIEWERPOSITION{Z = 0}
            // $!THREEDVIEW PSIANGLE = 90
            // $!THREEDVIEW THETAANGLE = -90
            // $!THREEDVIEW ALPHAANGLE = 0

            writeViewRotate(output, 0.0, 0.0, 0.0, 90.0, -90.0, 0.0);
        }


        ///<summary>
        /// Writes a macro to view a hull profile
        ///</summary>
        public static void writeViewProfile(StreamWriter output)
        {
            // $!THREEDVIEW VIEWERPOSITION{X = 0}
            // $!THREEDVIEW VIEWERPOSITION{Y = 0}
            // $!THREEDVIEW VIEWERPOSITION{Z = 0}
            // $!THREEDVIEW PSIANGLE = 90
            // $!THREEDVIEW THETAANGLE = 0
            // $!THREEDVIEW ALPHAANGLE = 0

            writeViewRotate(output, 0.0, 0.0, 0.0, 90.0, 0.0, 0.0);
        }


        ///<summary>
        /// Macro to set the 3D view
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The x position</param>
        ///<param name="y">The y position</param>
        ///<param name="z">The z position</param>
        ///<param name="psi">The psi angle position</param>
        ///<param name="theta">The theta angle position</param>
        ///<param name="alpha">The alpha angle position</param>
        public static void writeViewRotate(StreamWriter output, double x, double y, double z, double psi, double theta, double alpha)
        {
            //$!THREEDVIEW VIEWERPOSITION{X = 0}
            //$!THREEDVIEW VIEWERPOSITION{Y = 0}
            //$!THREEDVIEW VIEWERPOSITION{Z = 0}
            //$!THREEDVIEW PSIANGLE = 90
            //$!THREEDVIEW THETAANGLE = -90
            //$!THREEDVIEW ALPHAANGLE = 0

            output.WriteLine("$!THREEDVIEW VIEWERPOSITION{X = " + x.ToString() + "}");
            output.WriteLine("$!THREEDVIEW VIEWERPOSITION{Y = " + y.ToString() + "}");
            output.WriteLine("$!THREEDVIEW VIEWERPOSITION{Z = " + z.ToString() + "}");
            // Psi, theta and alpha are the viewing angles in degrees, as in the presets above.
            output.WriteLine(string.Format("$!THREEDVIEW PSIANGLE = {0}", psi));
            output.WriteLine(string.Format("$!THREEDVIEW THETAANGLE = {0}", theta));
            output.WriteLine(string.Format("$!THREEDVIEW ALPHAANGLE = {0}", alpha));


        }

        ///<summary>
        /// Macro to show free surface with a color cuttoff
        ///</summary>
        public static void writeOpenFOAMFreesurface(StreamWriter output, IList<double> contours)
        {
            //$!FIELDLAYERS SHOWCONTOUR = NO
            //$!GLOBALCONTOUR 1  VAR = 6
            //$!CONTOURLEVELS RESETTONICE
            //  CONTOURGROUP = 1
            //  APPROXNUMVALUES = 8
            //$!GLOBALCONTOUR 1  COLORCUTOFF{INCLUDEMIN = YES}
            //$!GLOBALCONTOUR 1  COLORCUTOFF{RANGEMIN = 0.5}
            //$!GLOBALCONTOUR 2  VAR = 3
            //$!CONTOURLEVELS NEW
            //  CONTOURGROUP = 2
            //  RAWDATA
            //10
            //-22.5951
            //-17.678
            //-12.76
            //-7.8424
            //-2.9248
            //1.9928
            //6.9104
            //11.828
            //16.745
            //$!GLOBALCONTOUR 2 LEGEND{SHOW = YES}
            //$!GLOBALCONTOUR 2 LABELS{AUTOLEVELSKIP = 1}
            //$!GLOBALCONTOUR 2 LEGEND{XYPOS{X = 15}}
            //$!GLOBALCONTOUR 2 LEGEND{XYPOS{Y = 73.5}}
            //$!GLOBALCONTOUR 2 LABELS{NUMFORMAT{FORMATTING = BESTFLOAT}}
            //$!GLOBALCONTOUR 2 LEGEND{AUTORESIZE = NO}
            //$!ISOSURFACELAYERS SHOW = YES
            //$!ISOSURFACEATTRIBUTES 1  ISOSURFACESELECTION = ALLCONTOURLEVELS
            //$!ISOSURFACEATTRIBUTES 1  CONTOUR{FLOODCOLORING = GROUP2}

            output.WriteLine("$!FIELDLAYERS SHOWCONTOUR = NO");
            // Group 1 holds the phase variable. Its single level at 0.5 with the cutoff below
            // marks the free surface.
            output.WriteLine("$!GLOBALCONTOUR 1  VAR = 6");
            // A count of 1 writes just the level 0.5.
            writeNiceContours(output, 0.5, 0.5, 1, 1);
            output.WriteLine("$!GLOBALCONTOUR 1  COLORCUTOFF{INCLUDEMIN = YES}");
            output.WriteLine("$!GLOBALCONTOUR 1  COLORCUTOFF{RANGEMIN = 0.5}");


            // Group 2 contours a second variable with the caller's levels. Its legend is the one
            // placed next.
            output.WriteLine("$!GLOBALCONTOUR 2  VAR = 3");
            writeNiceContours(output, contours, 2);

            writeLegend(output, 2, 15.0, 73.5);





            // The iso-surface draws group 1's levels and is flood-coloured by group 2, which shows
            // height over the free surface.
            output.WriteLine("$!ISOSURFACELAYERS SHOW = YES");
            output.WriteLine("$!ISOSURFACEATTRIBUTES 1  ISOSURFACESELECTION = ALLCONTOURLEVELS");
            output.WriteLine("$!ISOSURFACEATTRIBUTES 1  CONTOUR{FLOODCOLORING = GROUP2}");


        }

        ///<summary>
        /// Macro to show free surface with a color cuttoff
        ///</summary>
        public static void writeOpenFOAMFreesurface(StreamWriter output, IList<double> contours, int gamma, int z)
        {
            //$!FIELDLAYERS SHOWCONTOUR = NO
            //$!GLOBALCONTOUR 1  VAR = 6
            //$!CONTOURLEVELS RESETTONICE
            //  CONTOURGROUP = 1
            //  APPROXNUMVALUES = 8
            //$!GLOBALCONTOUR 1  COLORCUTOFF{INCLUDEMIN = YES}
            //$!GLOBALCONTOUR 1  COLORCUTOFF{RANGEMIN = 0.5}
            //$!GLOBALCONTOUR 2  VAR = 3
            //$!CONTOURLEVELS NEW
            //  CONTOURGROUP = 2
            //  RAWDATA
            //10
            //-22.5951
            //-17.678
            //-12.76
            //-7.8424
            //-2.9248
            //1.9928
            //6.9104
            //11.828
            //16.745
            //$!GLOBALCONTOUR 2 LEGEND{SHOW = YES}
            //$!GLOBALCONTOUR 2 LABELS{AUTOLEVELSKIP = 1}
            //$!GLOBALCONTOUR 2 LEGEND{XYPOS{X = 15}}
            //$!GLOBALCONTOUR 2 LEGEND{XYPOS{Y = 73.5}}
            //$!GLOBALCONTOUR 2 LABELS{NUMFORMAT{FORMATTING = BESTFLOAT}}
            //$!GLOBALCONTOUR 2 LEGEND{AUTORESIZE = NO}
            //$!ISOSURFACELAYERS SHOW = YES
            //$!ISOSURFACEATTRIBUTES 1  ISOSURFACESELECTION = ALLCONTOURLEVELS
            //$!ISOSURFACEATTRIBUTES 1  CONTOUR{FLOODCOLORING = GROUP2}

            output.WriteLine("$!FIELDLAYERS SHOWCONTOUR = NO");
            // Same layout as the overload above, but the variable numbers come from the caller and
            // the cutoff sits at 0.49.
            output.WriteLine(string.Format("$!GLOBALCONTOUR 1  VAR = {0}", gamma.ToString()));
            writeNiceContours(output, 0.5, 0.5, 1, 1);
            output.WriteLine("$!GLOBALCONTOUR 1  COLORCUTOFF{INCLUDEMIN = YES}");
            // 0.49 sits just under the 0.5 level, so cells at exactly 0.5 are still coloured.
            output.WriteLine("$!GLOBALCONTOUR 1  COLORCUTOFF{RANGEMIN = 0.49}");


            // The z argument is a variable number, not a coordinate.
            output.WriteLine(string.Format("$!GLOBALCONTOUR 2  VAR = {0}", z.ToString()));
            writeNiceContours(output, contours, 2);

            writeLegend(output, 2, 15.0, 73.5);





            output.WriteLine("$!ISOSURFACELAYERS SHOW = YES");
            output.WriteLine("$!ISOSURFACEATTRIBUTES 1  ISOSURFACESELECTION = ALLCONTOURLEVELS");
            output.WriteLine("$!ISOSURFACEATTRIBUTES 1  CONTOUR{FLOODCOLORING = GROUP2}");


        }

        ///<summary>
        /// Macro to show and place a contour legend
        ///</summary>
        public static void writeLegend(StreamWriter output, int group, double x, double y)
        {

            // The group number is put into every command, so this legend must refer to a group
            // that has been defined.
            output.WriteLine("$!GLOBALCONTOUR " + group.ToString() + " LEGEND{SHOW = YES}");
            output.WriteLine("$!GLOBALCONTOUR " + group.ToString() + " LABELS{AUTOLEVELSKIP = 1}");
            // Legend X and Y are frame positions, set one at a time.
            output.WriteLine("$!GLOBALCONTOUR " + group.ToString() + " LEGEND{XYPOS{X = " + x.ToString() + "}}");
            output.WriteLine("$!GLOBALCONTOUR " + group.ToString() + " LEGEND{XYPOS{Y = " + y.ToString() + "}}");
            output.WriteLine("$!GLOBALCONTOUR " + group.ToString() + " LABELS{NUMFORMAT{FORMATTING = BESTFLOAT}}");
            // AUTORESIZE off keeps the legend at the position and size given here.
            output.WriteLine("$!GLOBALCONTOUR " + group.ToString() + " LEGEND{AUTORESIZE = NO}");
        }

        ///<summary>
        /// Macro to show legend
        ///</summary>
        public static void writeShowLegend(StreamWriter output, int group, bool isOn)
        {

            if (isOn)
            {
                output.WriteLine("$!GLOBALCONTOUR " + group.ToString() + " LEGEND{SHOW = YES}");
            }
            else
            {
                output.WriteLine("$!GLOBALCONTOUR " + group.ToString() + " LEGEND{SHOW = NO}");
            }
        }

        ///<summary>
        /// Writes a macro for text
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The x position</param>
        ///<param name="y">The y position</param>
        ///<param name="height">The frame height</param>
        ///<param name="text">The text string to show</param>
        public static void writeText(StreamWriter output, double x, double y, double height, string text)
        {
            //$!ATTACHTEXT
            //  ANCHORPOS
            //    {
            //    X = 70
            //    Y = 98
            //    }
            //  TEXTSHAPE
            //    {
            //    HEIGHT = 1.8
            //    }
            //  TEXT = 'Design Speed 30 kts'


            output.WriteLine("$!ATTACHTEXT");
            output.WriteLine("  ANCHORPOS");
            output.WriteLine("    {");
            output.WriteLine(string.Format("    X = {0}", x.ToString()));
            output.WriteLine(string.Format("    Y = {0}", y.ToString()));
            output.WriteLine("    }");
            output.WriteLine("  TEXTSHAPE");
            output.WriteLine("    {");
            output.WriteLine(string.Format("    HEIGHT = {0}", height.ToString()));
            output.WriteLine("    }");
            output.WriteLine(string.Format("  TEXT = '{0}'", text));

        }

        ///<summary>
        /// Writes a macro for text
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The x position</param>
        ///<param name="y">The y position</param>
        ///<param name="height">The frame height</param>
        ///<param name="text">The text string to show</param>
        ///<param name="anchor">The anchor type</param>
        ///<param name="isBoxed">True if show background box</param>
        ///<param name="isFrameBased">True if frame is to be used instead of grid</param>
        public static void writeText(StreamWriter output, double x, double y, double height, string text, AnchorType anchor,
            bool isBoxed, bool isFrameBased)
        {

            // Grid coordinates follow the data, so text moves with zoom. Frame coordinates stay
            // fixed on the page.
            output.WriteLine("$!ATTACHTEXT");
            if (isFrameBased)
                output.WriteLine("  POSITIONCOORDSYS = FRAME");
            else
                output.WriteLine("  POSITIONCOORDSYS = GRID");
            output.WriteLine("  XYZPOS");
            output.WriteLine("    {");
            output.WriteLine(string.Format("    X = {0}", x.ToString()));
            output.WriteLine(string.Format("    Y = {0}", y.ToString()));
            output.WriteLine("    }");


            if (isBoxed)
            {
                output.WriteLine("  BOX");
                output.WriteLine("    {");
                output.WriteLine("    BOXTYPE = FILLED");
                output.WriteLine("    }");
            }

            output.WriteLine("  TEXTSHAPE");
            output.WriteLine("    {");
            // SIZEUNITS = FRAME makes the height a share of the frame, so text scales with the
            // frame.
            output.WriteLine("    FONT = HELVBOLD");
            output.WriteLine("    SIZEUNITS = FRAME");
            output.WriteLine(string.Format("    HEIGHT = {0}", height.ToString()));
            output.WriteLine("    }");
            // The enum name is upper-cased to give the macro keyword: MidCenter becomes MIDCENTER.
            output.WriteLine(string.Format("  ANCHOR = {0}", anchor.ToString().ToUpper()));
            output.WriteLine(string.Format("  TEXT = '{0}'", text));

        }

        ///<summary>
        /// Writes a macro to read a dxf DWG file - needs DXF loader addon for this
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="fileName">The fileName</param>
        public static void ReadDxf(StreamWriter output, string fileName)
        {
            // -F[ file\archive\lines.dxf ] -P2
            output.WriteLine("$!ADDONCOMMAND ");
            output.WriteLine("  ADDONID = 'DXF Loader' ");
            // The file name goes inside -F[...] unquoted, exactly as in the sample above.
            output.WriteLine(string.Format("  COMMAND = '-F[{0}] -P2' ", fileName));
        }

        ///<summary>
        /// Macro to set the magnification
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="magnification">The magnification (>=1)</param>
        public static void writeMagnification(StreamWriter output, double magnification)
        {
            output.WriteLine("$!VIEW SETMAGNIFICATION");
            output.WriteLine("  MAGNIFICATION = " + magnification.ToString());
        }

        ///<summary>
        /// Macro to zoom
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x1">The lower left x coordinate</param>
        ///<param name="y1">The lower left y coordinate</param>
        ///<param name="x2">The upper right x coordinate</param>
        ///<param name="y2">The upper right y coordinate</param>
        public static void writeViewZoom(StreamWriter output, double x1, double y1, double x2, double y2)
        {
            //$!VIEW ZOOM
            //X1 = -0.01371
            //Y1 = -10.20226
            //X2 = 174.02071
            //Y2 = 10.28649

            output.WriteLine("$!VIEW ZOOM");
            output.WriteLine(string.Format("  X1 = {0}", x1.ToString()));
            output.WriteLine(string.Format("  Y1 = {0}", y1.ToString()));
            output.WriteLine(string.Format("  X2 = {0}", x2.ToString()));
            output.WriteLine(string.Format("  Y2 = {0}", y2.ToString()));

        }

        ///<summary>
        /// Macro to translate
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The lower left x coordinate</param>
        ///<param name="y">The lower left y coordinate</param>
        public static void writeViewTranslate(StreamWriter output, double x, double y)
        {
            //$!VIEW TRANSLATE
            //X = -14.290625
            //Y = 1

            output.WriteLine("$!VIEW TRANSLATE");
            output.WriteLine(string.Format("  X = {0}", x.ToString()));
            output.WriteLine(string.Format("  Y = {0}", y.ToString()));
        }

        ///<summary>
        /// Macro to save the tecplotted view
        ///</summary>
        ///<param name="output">The output stream</param>
        public static void writeViewPush(StreamWriter output)
        {
            output.WriteLine("$!VIEW PUSH");
        }

        ///<summary>
        /// Undo the previous view
        ///</summary>
        ///<param name="output">The output stream</param>
        public static void writeViewLast(StreamWriter output)
        {
            output.WriteLine("$!VIEW LAST");
        }

        ///<summary>
        /// Writes the macro for shaded contours
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="group">The contour group, usually 1 to 8</param>
        ///<param name="fieldVariable">The mesh variable for contouring</param>
        ///<param name="numValues">The approximate number of values (Tecplot does what it wants..)</param>
        public static void writeGlobalContour(StreamWriter output, int group, int fieldVariable, int numValues)
        {
            //$!GLOBALCONTOUR 1  VAR = 6
            //$!CONTOURLEVELS RESETTONICE
            //  CONTOURGROUP = 1
            //  APPROXNUMVALUES = 15

            output.WriteLine(string.Format("$!GLOBALCONTOUR {0}  VAR = {1}", group, fieldVariable));
            // RESETTONICE lets the tool pick the levels, so the count given is only approximate.
            output.WriteLine("$!CONTOURLEVELS RESETTONICE");
            output.WriteLine(string.Format("  CONTOURGROUP = {0}", group));
            output.WriteLine(string.Format("  APPROXNUMVALUES = {0}", numValues));
        }

        ///<summary>
        /// Writes a macro which zooms to full view
        ///</summary>
        public static void writeViewFit(StreamWriter output)
        {
            //$!VIEW FIT
            output.WriteLine("$!VIEW FIT");
        }

        ///<summary>
        /// Writes a macro to set the speed components
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="u">The index of the u component</param>
        ///<param name="v">The index of the v component</param>
        ///<param name="w">The index of the w component</param>
        public static void writeSet3DVelocityComponents(StreamWriter output, int u, int v, int w)
        {
            // $!GLOBALTHREEDVECTOR UVAR = 9
            // $!GLOBALTHREEDVECTOR VVAR = 10
            // $!GLOBALTHREEDVECTOR WVAR = 11
            // $!RESETVECTORLENGTH

            output.WriteLine(string.Format("$!GLOBALTHREEDVECTOR UVAR = {0}", u.ToString()));
            output.WriteLine(string.Format("$!GLOBALTHREEDVECTOR VVAR = {0}", v.ToString()));
            output.WriteLine(string.Format("$!GLOBALTHREEDVECTOR WVAR = {0}", w.ToString()));
            // The vector length is reset after the component variables change, so the arrows are
            // sized for the new data.
            output.WriteLine("$!RESETVECTORLENGTH ");

        }

        ///<summary>
        /// Writes a macro to create speed, which isn't in the .dat generated by OpenFOAM
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="newVar">The new variable for speed</param>
        ///<param name="u">The index of the u component</param>
        ///<param name="v">The index of the v component</param>
        ///<param name="w">The index of the w component</param>
        public static void writeCreateVelocity(StreamWriter output, int newVar, int u, int v, int w)
        {
            // $!ALTERDATA
            //EQUATION = 'v9=(v6**2+v7**2+v8**2)**0.5'
            //$!RENAMEDATASETVAR
            //  VAR = 9
            //  NAME = 'U'


            output.WriteLine("$!ALTERDATA ");
            // Speed magnitude sqrt(u²+v²+w²). For example u=3, v=4, w=0 gives 5. The arguments are
            // variable numbers written as v<n>.
            output.WriteLine("  EQUATION = 'v" + newVar.ToString() + "=(v" + u.ToString() + "**2+v" + v.ToString() +
                "**2+v" + w.ToString() + "**2)**0.5' ");
            output.WriteLine("$!RENAMEDATASETVAR");
            output.WriteLine(string.Format("  VAR = {0}", newVar.ToString()));
            // The new variable always gets the name 'U', whatever number newVar has.
            output.WriteLine("  NAME = 'U'");

        }

        ///<summary>
        /// Writes a macro to delete all streamtraces
        ///</summary>
        ///<param name="output">The output stream</param>
        public static void writeStreamLineDeleteAll(StreamWriter output)
        {
            // $!STREAMTRACE DELETEALL

            output.WriteLine("$!STREAMTRACE DELETEALL");

        }

        ///<summary>
        /// Shows the mesh
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="isOn">True if show</param>
        public static void writeShowMesh(StreamWriter output, bool isOn)
        {
            // $!FIELDLAYERS SHOWMESH = NO
            if (isOn)
                output.WriteLine("$!FIELDLAYERS SHOWMESH = YES");
            else
                output.WriteLine("$!FIELDLAYERS SHOWMESH = NO");
        }

        ///<summary>
        /// Show the slice
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="isOn">True if show</param>
        public static void writeShowSlice(StreamWriter output, bool isOn)
        {
            // $!SLICELAYERS SHOW = YES
            if (isOn)
                output.WriteLine("$!SLICELAYERS SHOW = YES");
            else
                output.WriteLine("$!SLICELAYERS SHOW = NO");
        }

        ///<summary>
        /// Show the streamlines
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="isOn">True if show</param>
        public static void writeShowStreamlines(StreamWriter output, bool isOn)
        {
            // $!STREAMTRACELAYERS SHOW = YES
            if (isOn)
                output.WriteLine("$!STREAMTRACELAYERS SHOW = YES");
            else
                output.WriteLine("$!STREAMTRACELAYERS SHOW = NO");
        }

        ///<summary>
        /// Write streamline properties
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="width">The ribbon width</param>
        public static void writeStreamlineProperties(StreamWriter output, double width)
        {
            //$!STREAMTRACE RESETDELTATIME
            //$!STREAMATTRIBUTES RODRIBBON{WIDTH = 0.7}

            output.WriteLine("$!STREAMTRACE RESETDELTATIME");
            // The delta time is reset before the ribbon width is set, so traces are recomputed at
            // the tool's default step.
            output.WriteLine("$!STREAMATTRIBUTES RODRIBBON{WIDTH = " + width.ToString() + "}");

        }

        ///<summary>
        /// Shows the contours
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="isOn">True if show</param>
        public static void writeShowContours(StreamWriter output, bool isOn)
        {
            // $!FIELDLAYERS SHOWCONTOUR = YES
            if (isOn)
                output.WriteLine("$!FIELDLAYERS SHOWCONTOUR = YES");
            else
                output.WriteLine("$!FIELDLAYERS SHOWCONTOUR = NO");
        }

        ///<summary>
        /// Shows the transluceny
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="isOn">True if show</param>
        public static void writeShowTransluceny(StreamWriter output, bool isOn)
        {
            // $!FIELDLAYERS USETRANSLUCENCY = YES
            if (isOn)
                output.WriteLine("$!FIELDLAYERS USETRANSLUCENCY = YES");
            else
                output.WriteLine("$!FIELDLAYERS USETRANSLUCENCY = NO");
        }

        ///<summary>
        /// Shows the isosurface layers
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="isOn">True if show</param>
        public static void writeShowIsoSurfaceLayers(StreamWriter output, bool isOn)
        {
            //$!ISOSURFACELAYERS SHOW = YES
            if (isOn)
                output.WriteLine("$!ISOSURFACELAYERS SHOW = YES");
            else
                output.WriteLine("$!ISOSURFACELAYERS SHOW = NO");
        }

        ///<summary>
        /// Shows the isosurface all at once
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="group">The contour group</param>
        public static void writeIsoSurfaceLayersAllContourLevels(StreamWriter output, int group)
        {
            //$!ISOSURFACEATTRIBUTES 1  ISOSURFACESELECTION = ALLCONTOURLEVELS

            output.WriteLine(string.Format("$!ISOSURFACEATTRIBUTES {0} ISOSURFACESELECTION = ALLCONTOURLEVELS", group));
        }

        ///<summary>
        /// Resets the view to default
        ///</summary>
        ///<param name="output">The output stream</param>
        public static void writeReset(StreamWriter output)
        {
            //$!STREAMTRACE DELETEALL
            //$!RESET3DAXES
            //$!RESET3DORIGIN
            //ORIGINRESETLOCATION = DATACENTER
            //$!RESET3DSCALEFACTORS
            //$!RESETVECTORLENGTH

            output.WriteLine("$!STREAMTRACE DELETEALL");
            // Axes, origin and scale are reset so each picture starts from the same 3D state
            // whatever the previous macro left.
            output.WriteLine("$!RESET3DAXES");
            output.WriteLine("$!RESET3DORIGIN");
            // The origin is reset to the data centre so that rotation presets pivot about the
            // middle of the data.
            output.WriteLine("  ORIGINRESETLOCATION = DATACENTER");
            output.WriteLine("$!RESET3DSCALEFACTORS");
            output.WriteLine("$!RESETVECTORLENGTH");
        }

        ///<summary>
        /// Starts up a macro
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="path">The path for all .plt files</param>
        public static void writeBegin(StreamWriter output, string path)
        {
            //#!MC 1100
            //$!VarSet |MFBD| = 'C:\Projects\templates'

            output.WriteLine("#!MC 1100");
            // Later READDATASET paths start with |MFBD|, so writeBegin must run before any
            // writeReadTecplotData.
            output.WriteLine(string.Format("$!VarSet |MFBD| = '{0}'", path));
        }

        ///<summary>
        /// writes the quit command at the end of a macro
        ///</summary>
        ///<param name="output">The output stream</param>
        public static void writeQuit(StreamWriter output)
        {
            //$!RemoveVar |MFBD|
            //$!Quit

            output.WriteLine("$!RemoveVar |MFBD|");
            // The variable is removed before quitting. Quit ends the tool, so this must be the
            // last command.
            output.WriteLine("$!Quit");

        }

        /// <summary>
        /// Written into the macro as the upper-cased name: NEW, APPEND or REPLACE.
        /// </summary>
        public enum ReadOption
        {
            New,
            Append,
            Replace
        }

        ///<summary>
        /// Writes a macro to read the Tecplot data
        ///</summary>
        public static void writeReadTecplotData(StreamWriter output, ReadOption readOption, string subPath, string fileName,
            string[] variables)
        {
            //$!READDATASET  '"|MFBD|\367_Fn_0.26\0.52.plt" '
            //  READDATAOPTION = NEW
            //  RESETSTYLE = YES
            //  INCLUDETEXT = NO
            //  INCLUDEGEOM = YES
            //  INCLUDECUSTOMLABELS = YES
            //  VARLOADMODE = BYNAME
            //  ASSIGNSTRANDIDS = YES
            //  INITIALPLOTTYPE = CARTESIAN3D
            //  VARNAMELIST = '"X" "Y" "Z" "U_x" "U_y" "U_z" "U_telda_x" "U_telda_y" "U_telda_z" "p_rgh" "gamma1.2" "nuTilda_1"'

            output.WriteLine(string.Format("$!READDATASET  '\"|MFBD|\\{0}\\{1}\" ' ", subPath, fileName));
            output.WriteLine(string.Format("  READDATAOPTION = {0}", readOption.ToString().ToUpper()));
            output.WriteLine("  RESETSTYLE = YES");
            output.WriteLine("  INCLUDETEXT = NO");
            output.WriteLine("  INCLUDEGEOM = NO");
            output.WriteLine("  INCLUDECUSTOMLABELS = NO");
            // BYNAME loads variables by the names listed below, so the list must match the names
            // in the file.
            output.WriteLine("  VARLOADMODE = BYNAME");
            output.WriteLine("  ASSIGNSTRANDIDS = YES");
            output.WriteLine("  INITIALPLOTTYPE = CARTESIAN3D");
            // Each name is wrapped in double quotes and the whole list in single quotes. An empty
            // array still writes an empty list.
            string line = "  VARNAMELIST = '";
            foreach (string variable in variables)
            {
                line += string.Format("\"{0}\" ", variable);
            }
            line += "' ";

            output.WriteLine(line);
        }

        ///<summary>
        /// Writes a macro to create an isosurface
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="path">The png file path</param>
        ///<param name="folder">The subdirectory</param>
        ///<param name="png">The png file name</param>
        ///<param name="meshOn">True if mesh is on</param>
        ///<param name="contourOn">True if contour is on</param>
        ///<param name="fieldVariable">The mesh variable for contouring</param>
        ///<param name="group">The contour group</param>
        ///<param name="contours">The float array of machine generated contours</param>
        public static void writeIsoSurfaces(StreamWriter output, string path, string folder, string png, bool meshOn, bool contourOn, int fieldVariable, int group, IList<double> contours)
        {
            // Reset and fit come first so that leftovers from an earlier picture do not carry into
            // this one.
            writeReset(output);
            writeViewFit(output);
            writeStreamLineDeleteAll(output);
            writeShowMesh(output, meshOn);
            writeShowContours(output, contourOn);
            writeShowTransluceny(output, true);
            writeShowIsoSurfaceLayers(output, true);
            // Iso-surfaces are drawn at every level of the group, so the levels written below
            // decide how many surfaces appear.
            writeIsoSurfaceLayersAllContourLevels(output, group);
            writeShowLegend(output, group, false);
            writeMagnification(output, 1.5);
            // The view is pushed before contouring and export, and VIEW LAST at the end restores
            // it for the next picture.
            writeViewPush(output);
            // RESETTONICE is followed by the caller's levels, so writeNiceContours overrides the
            // tool's automatic choice.
            writeGlobalContour(output, group, fieldVariable, 15);
            writeLegend(output, group, 10.0, 55.0);
            writeNiceContours(output, contours, group);
            // Export runs after the levels and legend are set, so the image shows the final state.
            writeExportCommand(output, path, folder, png);
            writeViewLast(output);


        }

        ///<summary>
        /// Writes the macro to set up an x surface
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="group">The contouring group</param>
        ///<param name="constant">The x location</param>
        public static void writeSliceAttributeXPlane(StreamWriter output, int group, double constant)
        {
            //$!SLICEATTRIBUTES 3  SHOWGROUP = YES
            //$!SLICEATTRIBUTES 3  SLICESURFACE = XPLANES
            //$!SLICEATTRIBUTES 3  PRIMARYPOSITION{X = 87.42}

            if (group != 1)
                output.WriteLine(string.Format("$!SLICEATTRIBUTES {0} SHOWGROUP = YES", group.ToString()));

            output.WriteLine(string.Format("$!SLICEATTRIBUTES {0} SLICESURFACE = XPLANES", group.ToString()));
            // The position brace is added outside string.Format, so it needs no {{ escaping.
            output.WriteLine(string.Format("$!SLICEATTRIBUTES {0}  PRIMARYPOSITION", group.ToString()) + "{X = " + constant.ToString() + "}");
        }

        ///<summary>
        /// Writes the macro to set up a y surface
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="group">The contouring group</param>
        ///<param name="constant">The y location</param>
        public static void writeSliceAttributeYPlane(StreamWriter output, int group, double constant)
        {
            //$!SLICEATTRIBUTES 3  SHOWGROUP = YES
            //$!SLICEATTRIBUTES 3  SLICESURFACE = XPLANES
            //$!SLICEATTRIBUTES 3  PRIMARYPOSITION{X = 87.42}

            if (group != 1)
                output.WriteLine(string.Format("$!SLICEATTRIBUTES {0} SHOWGROUP = YES", group.ToString()));

            output.WriteLine(string.Format("$!SLICEATTRIBUTES {0} SLICESURFACE = YPLANES", group.ToString()));
            output.WriteLine(string.Format("$!SLICEATTRIBUTES {0}  PRIMARYPOSITION", group.ToString()) + "{Y = " + constant.ToString() + "}");
        }

        ///<summary>
        /// Turns off all groups of slices
        ///</summary>
        ///<param name="output">The output stream</param>
        public static void writeSliceAttributeClear(StreamWriter output)
        {
            // Slice groups 1 to 8 are hidden. The loop stops before 9.
            for (int i = 1; i < 9; i++)
            {
                output.WriteLine(string.Format("$!SLICEATTRIBUTES {0} SHOWGROUP = NO", i.ToString()));
            }
        }

        ///<summary>
        /// Writes the macro to set up a z surface
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="group">The contouring group</param>
        ///<param name="constant">The z location</param>
        public static void writeSliceAttributeZPlane(StreamWriter output, int group, double constant)
        {
            //$!SLICEATTRIBUTES 3  SHOWGROUP = YES
            //$!SLICEATTRIBUTES 3  SLICESURFACE = XPLANES
            //$!SLICEATTRIBUTES 3  PRIMARYPOSITION{X = 87.42}

            if (group != 1)
                output.WriteLine(string.Format("$!SLICEATTRIBUTES {0} SHOWGROUP = YES", group.ToString()));

            output.WriteLine(string.Format("$!SLICEATTRIBUTES {0} SLICESURFACE = ZPLANES", group.ToString()));
            output.WriteLine(string.Format("$!SLICEATTRIBUTES {0}  PRIMARYPOSITION", group.ToString()) + "{Z = " + constant.ToString() + "}");
        }

        ///<summary>
        /// Writes a macro to plot a y plane
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="path">The png file path</param>
        ///<param name="folder">The subdirectory</param>
        ///<param name="png">The png file name</param>
        ///<param name="meshOn">True if mesh is on</param>
        ///<param name="contourOn">True if contour is on</param>
        ///<param name="fieldVariable">The mesh variable for contouring</param>
        ///<param name="group">The contour group</param>
        ///<param name="contours">The float array of machine generated contours</param>
        public static void writeYPlaneSurfaces(StreamWriter output, string path, string folder, string png, bool meshOn, bool contourOn, int fieldVariable, int group, IList<double> contours)
        {

            // Profile view first, then fit, so the zoom fits the data as seen from the side.
            writeReset(output);
            writeViewProfile(output);
            writeViewFit(output);
            writeStreamLineDeleteAll(output);
            writeShowMesh(output, meshOn);
            writeShowContours(output, contourOn);
            writeShowTransluceny(output, false);
            writeShowIsoSurfaceLayers(output, false);
            writeShowLegend(output, group, false);
            writeShowSlice(output, true);
            // Slice group 1 is put on the plane y = 0.
            writeSliceAttributeYPlane(output, 1, 0.0);
            writeViewPush(output);
            // The legend is placed before contouring, but it shows the levels current at export
            // time.
            writeLegend(output, group, 12.0, 69.0);
            writeGlobalContour(output, group, fieldVariable, 11);
            writeNiceContours(output, contours, group);
            // The view is fitted again after the slice and levels are set, then magnified 1.25
            // times for the image.
            writeViewFit(output);
            writeMagnification(output, 1.25);
            writeExportCommand(output, path, folder, png);
            // VIEW LAST restores the view pushed above, so the next picture starts from it.
            writeViewLast(output);

        }

        ///<summary>
        /// Writes a macro to plot a z plane
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="path">The png file path</param>
        ///<param name="folder">The subdirectory</param>
        ///<param name="png">The png file name</param>
        ///<param name="meshOn">True if mesh is on</param>
        ///<param name="contourOn">True if contour is on</param>
        ///<param name="fieldVariable">The mesh variable for contouring</param>
        ///<param name="group">The contour group</param>
        ///<param name="contours">The float array of machine generated contours</param>
        public static void writeZPlaneSurfaces(StreamWriter output, string path, string folder, string png, bool meshOn, bool contourOn, int fieldVariable, int group, IList<double> contours)
        {

            writeReset(output);
            // The plan view already sets the viewer position, so no fit happens before the slice
            // is placed.
            writeViewPlanview(output);
            writeStreamLineDeleteAll(output);
            writeShowMesh(output, meshOn);
            writeShowContours(output, contourOn);
            writeShowTransluceny(output, false);
            writeShowIsoSurfaceLayers(output, false);
            writeShowLegend(output, group, false);
            writeShowSlice(output, true);
            // Slice group 1 is put on the plane z = 0.1.
            writeSliceAttributeZPlane(output, 1, 0.1);
            writeViewPush(output);
            writeLegend(output, group, 12.0, 69.0);
            writeGlobalContour(output, group, fieldVariable, 11);
            writeNiceContours(output, contours, group);
            writeViewFit(output);
            writeMagnification(output, 1.25);
            writeExportCommand(output, path, folder, png);
            writeViewLast(output);

        }

        ///<summary>
        /// Creates a macro to initialize the CFD analyzer
        ///</summary>
        ///<param name="output">The output stream</param>
        public static void writeInitializeAnalyzer(StreamWriter output, int uX, int uY, int uZ)
        {
            // $!EXTENDEDCOMMAND
            //COMMANDPROCESSORID = 'CFDAnalyzer3'
            //COMMAND = 'SetFieldVariables ConvectionVarsAreMomentum='F' UVar=9 VVar=10 WVar=11'

            output.WriteLine("$!EXTENDEDCOMMAND ");
            output.WriteLine("  COMMANDPROCESSORID = 'CFDAnalyzer3'");
            // The inner quotes are escaped as \' so the analyzer receives 'F' inside the
            // single-quoted command.
            output.WriteLine("  COMMAND = 'SetFieldVariables ConvectionVarsAreMomentum=\\'F\\' " + string.Format("UVar={0} VVar={1} WVar={2}'", uX.ToString(),
            uY.ToString(), uZ.ToString()));

        }

        ///<summary>
        /// Creates a macro for calculating vorticity magnitude
        ///</summary>
        ///<param name="output">The output stream</param>
        public static void writeVorticityMagnitude(StreamWriter output)
        {
            //$!EXTENDEDCOMMAND
            //COMMANDPROCESSORID = 'CFDAnalyzer3'
            //COMMAND = 'Calculate Function='VORTICITYMAG''

            output.WriteLine("$!EXTENDEDCOMMAND ");
            output.WriteLine("  COMMANDPROCESSORID = 'CFDAnalyzer3'");
            // \' escapes the inner quotes, so the function name reaches the analyzer quoted.
            output.WriteLine("  COMMAND = 'Calculate Function=\\'VORTICITYMAG\\''");
        }

        ///<summary>
        /// Draws the speed time profile legend in the circle
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The x grid coordinate</param>
        ///<param name="y">The y grid coordinate</param>
        ///<param name="height">The height of the text</param>
        ///<param name="speeds">The speed array</param>
        ///<param name="headings">The heading array</param>
        ///<param name="speedTimeProfile">The vector array of speed time profile</param>
        public static void writeDrawSpeedTimeProfile(StreamWriter output, double x, double y, double height, IList<double> speeds, IList<double> headings, IList<double> speedTimeProfile)
        {
            // "\\n" writes a literal backslash-n, which the plotting tool shows as a line break in
            // the text.
            string legend = "Speed Time Profile\\n   Speed  Weight  \\n";
            // speedTimeProfile is read at the same index, so it must have at least as many entries
            // as speeds.
            for (int i = 0; i < speeds.Count; i++)
            {
                // The last row has no trailing line break, so the box does not end with an empty
                // line.
                if (i == speeds.Count - 1)
                    legend += string.Format("   {0,5:f1}  {1,5:f3}  ", speeds[i], speedTimeProfile[i]);
                else
                    legend += string.Format("   {0,5:f1}  {1,5:f3}  \\n", speeds[i], speedTimeProfile[i]);
            }

            // Frame-based, boxed text anchored at the left, so the legend keeps its place when the
            // plot is zoomed.
            writeText(output, x, y, height, legend, AnchorType.Left, true, true);
        }

        ///<summary>
        /// Writes a macro to create a mirror zone
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="zoneNumber">The zone to mirror about</param>
        public static void writeMirrorZone(StreamWriter output, int zoneNumber)
        {
            //$!CREATEMIRRORZONES
            //  SOURCEZONES =  [1-200]
            output.WriteLine("$!CREATEMIRRORZONES");
            // The zone goes inside square brackets. The string overloads accept ranges such as
            // 1-200.
            output.WriteLine(string.Format("  SOURCEZONES =  [{0}]", zoneNumber.ToString()));


        }

        ///<summary>
        /// Writes a macro to create a mirror zone
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="zoneNumbers">The zone to mirror about</param>
        public static void writeMirrorZone(StreamWriter output, string zoneNumbers)
        {
            //$!CREATEMIRRORZONES
            //  SOURCEZONES =  [1-200]
            output.WriteLine("$!CREATEMIRRORZONES");
            output.WriteLine(string.Format("  SOURCEZONES =  [{0}]", zoneNumbers));


        }


        ///<summary>
        /// Writes the commands to mirror
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="zoneNumber">The zone to mirror about</param>
        ///<param name="variable">The variable to mirror about zero</param>
        public static void writeMirrorZone(StreamWriter output, int zoneNumber, string variable)
        {
            //$!CREATEMIRRORZONES
            //  SOURCEZONES =  [1-200]
            //  MIRRORVAR = 'v'

            output.WriteLine("$!CREATEMIRRORZONES");
            output.WriteLine(string.Format("  SOURCEZONES =  [{0}]", zoneNumber.ToString()));
            // MIRRORVAR names the variable whose sign is flipped for the mirrored copy.
            output.WriteLine(string.Format("  MIRRORVAR = '{0}'", variable));

        }

        ///<summary>
        /// Writes the commands to mirror
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="zoneNumbers">The zones to mirror about</param>
        ///<param name="variable">The variable to mirror about zero</param>
        public static void writeMirrorZone(StreamWriter output, string zoneNumbers, string variable)
        {
            output.WriteLine("$!CREATEMIRRORZONES");
            output.WriteLine(string.Format("  SOURCEZONES =  [{0}]", zoneNumbers));
            output.WriteLine(string.Format("  MIRRORVAR = '{0}'", variable));

        }

        ///<summary>
        /// Draws a polar grid of speed circles and heading lines
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="speeds">The speed array</param>
        ///<param name="headings">The heading array</param>
        public static void writeDrawPolarGrid(StreamWriter output, IList<double> speeds, IList<double> headings)
        {
            // One circle per speed, centred on the grid origin. The radius equals the speed.
            foreach (double speed in speeds)
            {
                writeDrawCircle(output, 0.0, 0.0, speed);
            }

            // The last speed is taken as the outer radius, so speeds must be in ascending order.
            // An empty list throws ArgumentOutOfRangeException.
            double maxSpeed = speeds[speeds.Count - 1];

            for (int i = 0; i < headings.Count; i++)
            {
                // Headings are degrees clockwise from +Y: sin gives x and cos gives y. With
                // maxSpeed 20, heading 90 gives (20, 0).
                double x = maxSpeed * Math.Sin(Math.PI / 180.0 * headings[i]);
                double y = maxSpeed * Math.Cos(Math.PI / 180.0 * headings[i]);
                writeDrawLine(output, 0.0, 0.0, x, y);
            }

            // Labels sit 2.55 grid units outside the outer circle. For maxSpeed 20 that is radius
            // 22.55.
            double margin = maxSpeed + 2.55;
            // The last heading gets no label, which avoids a second label on top of the first when
            // the list closes the circle.
            for (int i = 0; i < headings.Count - 1; i++)
            {
                double x = margin * Math.Sin(Math.PI / 180.0 * headings[i]);
                double y = margin * Math.Cos(Math.PI / 180.0 * headings[i]);
                // The "000" format pads to three digits: 45 becomes "045".
                string text = headings[i].ToString("000", System.Globalization.CultureInfo.CurrentCulture);
                writeText(output, x, y, 2.5, text, AnchorType.MidCenter, false, false);
            }

            // The outer speed gets no label. The others are placed on the +Y axis inside boxes so
            // they stand out against the lines.
            for (int i = 0; i < speeds.Count - 1; i++)
            {
                string text = string.Format("{0}", speeds[i]);
                writeText(output, 0.0, speeds[i], 2.5, text, AnchorType.MidCenter, true, false);
            }
        }

        ///<summary>
        /// Draws a line with a macro
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x1">The start x grid coordinate</param>
        ///<param name="y1">The start y grid coordinate</param>
        ///<param name="x2">The stop x grid coordinate</param>
        ///<param name="y2">The stop y grid coordinate</param>
        public static void writeDrawLine(StreamWriter output, double x1, double y1, double x2, double y2)
        {
            output.WriteLine("$!ATTACHGEOM");
            output.WriteLine("  XYZPOS");
            output.WriteLine("  {");
            // The {0} placeholders use the current culture for the decimal separator, as ToString
            // does elsewhere.
            output.WriteLine(string.Format("   X = {0}", x1));
            output.WriteLine(string.Format("   Y = {0}", y1));
            output.WriteLine("  }");
            output.WriteLine("  RAWDATA");
            // RAWDATA is 1 polyline with 2 points, given relative to the XYZPOS anchor. The start
            // is written again as the first point.
            output.WriteLine("  1");
            output.WriteLine("  2");
            output.WriteLine(string.Format("  {0} {1}", x1, y1));
            output.WriteLine(string.Format("  {0} {1}", x2, y2));
        }

        ///<summary>
        /// Draws a circle
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The center x grid coordinate</param>
        ///<param name="y">The center y grid coordinate</param>
        ///<param name="radius">The circle radius in grid</param>
        public static void writeDrawCircle(StreamWriter output, double x, double y, double radius)
        {
            output.WriteLine("$!ATTACHGEOM");
            output.WriteLine("  XYZPOS");
            output.WriteLine("  {");
            output.WriteLine(string.Format("   X = {0}", x));
            output.WriteLine(string.Format("   Y = {0}", y));
            output.WriteLine("  }");
            // CLIPTOFRAME keeps circles larger than the view inside the frame.
            output.WriteLine("  GEOMTYPE = CIRCLE");
            output.WriteLine("  CLIPPING = CLIPTOFRAME");
            output.WriteLine("  RAWDATA");
            // A circle's RAWDATA is just its radius in grid units.
            output.WriteLine(string.Format("   {0}", radius));
        }


        ///<summary>
        /// Draws a logo image
        ///</summary>
        ///<param name="output">The output stream</param>
        ///<param name="x">The corner x frame coordinate</param>
        ///<param name="y">The corner y frame coordinate</param>
        ///<param name="height">The height</param>
        ///<param name="width">The width</param>
        ///<param name="logoFile">The logo file name</param>
        public static void writeDrawLogo(StreamWriter output, double x, double y, double height, double width, string logoFile)
        {

            output.WriteLine("$!ATTACHGEOM");
            output.WriteLine("GEOMTYPE = GEOMIMAGE");
            output.WriteLine("POSITIONCOORDSYS = FRAME");
            output.WriteLine("ANCHORPOS");
            output.WriteLine("{");
            output.WriteLine(string.Format("X = {0}", x));
            output.WriteLine(string.Format("Y = {0}", y));
            output.WriteLine("}");
            output.WriteLine(string.Format("IMAGEFILENAME = '{0}'", logoFile));
            // A pixel aspect ratio of 1 keeps the image unstretched within the given box.
            output.WriteLine("PIXELASPECTRATIO = 1");
            output.WriteLine("RAWDATA");
            // Height comes before width, matching the parameter order.
            output.WriteLine(string.Format("{0} {1}", height, width));
        }


        /// <summary>
        /// Names are written upper-cased as the text ANCHOR keyword, so they must match the tool's
        /// anchor names.
        /// </summary>
        public enum AnchorType
        {
            Left,
            Center,
            Right,
            MidLeft,
            MidCenter,
            MidRight,
            HeadLeft,
            HeadCenter,
            HeadRight
        }


    }

}
