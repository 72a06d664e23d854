/*
 * Describes a persistable stability analysis for a named load condition, raising events when its
 * status changes and when a righting analysis starts.
 */
using System;
using System.Collections.Generic;
using Norsavan.ProductModel;
using FenleLio.ProductModel;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public interface IStabilityAnalysis : IPersistable
    {
        event EventHandler<EventArgs> StatusChanged;
        event EventHandler<EventArgs> RightingAnalysisStarted;

        string ConditionName
        {
            get;
            set;
        }
        string Description
        {
            get;
            set;
        }
        StabilityAnalysisType AnalysisType
        {
            get;
        }

        StabilityResultType ResultType
        {
            get;
            set;
        }


        /// <summary>
        /// Returns true on success; the outcome comes back through the out result, built from the
        /// load case, environments and bodies.
        /// </summary>
        bool PerformAnalysis(ILoadCase loadCase, IEnumerable<IEnvironment> environments, IList<IRigidBody> bodies, out IStabilityResult result);
    }
}
