/*
 * Holds transfer-function analysis results as public fields: title, channel, wave and encounter
 * frequency, RMS errors, number of periods, a complex coefficient and messages. The copy
 * constructor assigns each field from another instance.
 */
using FenleLio.Math;

namespace Norsavan.ProductModel;

public class TFAnalysisStatistics
{
    public string Title;
    public string Description;
    public string Channel;
    public double Omega;
    public double OmegaE;
    public double RMSError;
    public double InputRMSError;
    public double NumberPeriods;
    public ComplexVal Coefficient;
    public string Messages;

    public TFAnalysisStatistics()
    {
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="stats"></param>
    public TFAnalysisStatistics(TFAnalysisStatistics stats)
    {
        // Copies by plain assignment, field by field. Passing null throws at the first read.
        Title = stats.Title;
        Description = stats.Description;
        Channel = stats.Channel;
        Omega = stats.Omega;
        OmegaE = stats.OmegaE;
        RMSError = stats.RMSError;
        InputRMSError = stats.InputRMSError;
        NumberPeriods = stats.NumberPeriods;
        Coefficient = stats.Coefficient;
        Messages = stats.Messages;
    }
}
