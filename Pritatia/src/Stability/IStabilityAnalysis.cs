namespace Pritatia.Stability
{
    /// <summary>
    /// What a stability simulation computes.
    /// </summary>
    public interface IStabilityAnalysis
    {
        StabilityAnalysisType AnalysisType { get; }

        /// <summary>Description of the analysis.</summary>
        string GetDescription();

        /// <summary>Names of the sections the analysis reports.</summary>
        string SectionNames();
    }
}
