namespace FenleLio.Geometry.Plot
{
    using System.Diagnostics;
    using System.Text;

    /// <summary>
    /// Runs Gnuplot as a separate process. Uses a command string to control
    /// the plotter.
    /// </summary>
    public class GnuplotProcess
    {
        /// <summary>
        /// Static, so every GnuplotProcess shares one process. Creating a new instance replaces the
        /// process the earlier instances were using.
        /// </summary>
        private static Process _eProc;
        private static string _gnuplotPath = @"C:\Work\Plotters\gnuplot\bin";

        /// <summary>
        /// Default constructor, using the local installation of gnuplot.
        /// </summary>
        public GnuplotProcess()
        {
            // Makes sure the folder ends in a backslash before the executable name is appended.
            // The path is static, so the check keeps it from being added twice.
            if (_gnuplotPath[_gnuplotPath.Length - 1].ToString() != @"\")
            {
                _gnuplotPath += @"\";
            }

            _eProc = new Process();
            _eProc.StartInfo.FileName = _gnuplotPath + @"gnuplot.exe";
            // Redirecting stdin requires UseShellExecute to be false. The script is then sent by
            // writing to stdin, one Run call at a time.
            _eProc.StartInfo.UseShellExecute = false;
            _eProc.StartInfo.RedirectStandardInput = true;
            _eProc.Start();
        }

        /// <summary>
        /// Refreshes the plot window.
        /// </summary>
        public void Refresh()
        {
            _eProc.Refresh();
        }

        /// <summary>
        /// Accepts commands to the plotter.
        /// </summary>
        /// <param name="sb">A string builder assembled to be Gnuplot commands.</param>
        public void Run(StringBuilder sb)
        {
            // Writes without a trailing newline, so the script must end its own commands.
            _eProc.StandardInput.Write(sb);
        }

        /// <summary>
        /// Closes the plotting process.
        /// </summary>
        public void Close()
        {
            _eProc.CloseMainWindow();
        }
    }
}
