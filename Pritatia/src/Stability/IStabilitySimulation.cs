using System.Collections.Generic;
using FenleLio.ProductModel;

namespace Pritatia.Stability
{
    /// <summary>
    /// A hydrostatics or stability run of one concept in one scenario: its settings, its results,
    /// and a way to run it to the end.
    /// </summary>
    public interface IStabilitySimulation : ISimulation
    {
        /// <summary>True for the design condition the real-time tools follow.</summary>
        bool IsDesign { get; set; }

        /// <summary>True when the load condition comes from the weight and cost study.</summary>
        bool IsLinkedToWeightCostStudy { get; set; }

        bool OverrideInitialHeight { get; set; }

        /// <summary>True when half-hull displacers are mirrored across the centreplane.</summary>
        bool MirrorGeometry { get; set; }

        /// <summary>True when reports leave the VCG out.</summary>
        bool HideVCG { get; }

        /// <summary>Order the results are reported in.</summary>
        Pritatia.Utilities.OrcaDefs.SortBy SortBy { get; }

        IStabilityAnalysis Analysis { get; set; }

        /// <summary>Target sectional areas by station location, or null.</summary>
        IDictionary<double, double> TargetSac { get; set; }

        IStaticState InitialState { get; set; }

        IScenario Scenario { get; }

        IConcept Concept { get; }

        IList<IStabilityResult> Results { get; }

        bool IsBusy { get; }

        bool Succeeded { get; }

        string LastError { get; }

        /// <summary>Runs the simulation and returns when it has finished.</summary>
        void PlaySynchronously();
    }
}
