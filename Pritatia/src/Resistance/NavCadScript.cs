using System;
using System.Diagnostics;
using System.IO;
using FenleLio.Framework;

/// <summary>
/// NavCad hand-off: the unit names written into NavCad scripts and the start of NavCad on a
/// script.
/// </summary>
public static class NavCadScript
{
    /// <summary>
    /// Opens a NavCad script with the program registered for it; false (with a message on the
    /// host's command line) when the file is missing or nothing could be started.
    /// </summary>
    public static bool Open(string scriptFile)
    {
        if (string.IsNullOrEmpty(scriptFile) || !File.Exists(scriptFile))
        {
            RMA.Rhino.RhUtil.RhinoApp().Print("The NavCad script file was not found.\n");
            return false;
        }
        try
        {
            ProcessStartInfo start = new ProcessStartInfo(scriptFile);
            start.UseShellExecute = true;
            start.WorkingDirectory = Path.GetDirectoryName(scriptFile);
            return Process.Start(start) != null;
        }
        catch (Exception ex)
        {
            RMA.Rhino.RhUtil.RhinoApp().Print(string.Format(System.Globalization.CultureInfo.InvariantCulture, "NavCad could not be started: {0}\n", ex.Message));
            return false;
        }
    }

    /// <summary>
    /// Checks the settings of a NavCad export: errors (no body, no speed for a resistance
    /// analysis, no project name or folder, a folder that does not exist) stop it; warnings (a
    /// speed not above zero, a design speed not among the speeds, no mass) are for the user to
    /// accept. Both builders are set; true when there is no error.
    /// </summary>
    public static bool Validate(System.Collections.Generic.IList<Rhino.DocObjects.RhinoObject> bodies, System.Collections.Generic.IList<double> speeds,
        Pritatia.Resistance.SimericsParameters parameters, ref System.Text.StringBuilder warnings, ref System.Text.StringBuilder errors)
    {
        warnings = new System.Text.StringBuilder();
        errors = new System.Text.StringBuilder();
        if (bodies == null || bodies.Count == 0)
            errors.AppendLine("No body is selected for the export.");
        if (parameters == null)
        {
            errors.AppendLine("No analysis parameters are defined.");
            return false;
        }
        if ((speeds == null || speeds.Count == 0) && parameters.GetAnalysisType() == Pritatia.Resistance.SimericsParameters.AnalysisType.Resistance)
            errors.AppendLine("No ship speeds are defined. At least one ship speed is required for a resistance analysis.");
        if (string.IsNullOrEmpty(parameters.GetAnalysisName()))
            errors.AppendLine("No project name is defined.");
        if (string.IsNullOrEmpty(parameters.GetOutputDirectory()))
            errors.AppendLine("No project folder is defined.");
        else if (!Directory.Exists(parameters.GetOutputDirectory()))
            errors.AppendLine("The project folder does not exist: " + parameters.GetOutputDirectory());
        if (speeds != null)
        {
            foreach (double speed in speeds)
                if (speed <= 0.0)
                {
                    warnings.AppendLine("A ship speed is not above zero.");
                    break;
                }
            if (speeds.Count > 0 && !speeds.Contains(parameters.GetDesignSpeed()))
                warnings.AppendLine("The design speed is not one of the ship speeds; the last speed is used as design speed.");
        }
        if (parameters.GetFloatMethod() == Pritatia.Resistance.SimericsParameters.FloatType.Weight && parameters.GetMass() <= 0.0)
            warnings.AppendLine("The displacement is not above zero.");
        return errors.Length == 0;
    }

    /// <summary>Symbol of the current display unit of a dimension, as written into the script.</summary>
    public static string UnitSymbol(BaseDimension dimension)
    {
        return Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label(dimension);
    }

    public static string UnitSymbol(DerivedDimension dimension)
    {
        return Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label(dimension);
    }
}
