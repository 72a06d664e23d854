using System;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// A bit flag that instructs an <see cref="ISimulation"/> via the <see cref="IWorkBreakdownTaxon"/>
  /// context variable WBS to write out the force, moment, and data service results subordinate to some WBS taxon that is relative
  /// to the context WBS node.
  /// </summary>
  [Flags]
  public enum HistoryOptions
  {
    /// <summary>
    /// Each single option is a bit; the named combinations are their OR, e.g. 1 | 2 =
    /// PointsAndForces (3).
    /// </summary>
    None = 0,
    PointsOfInterest = 1,
    ForceModels = 2,
    PointsAndForces = 3,
    DataServices = 4,
    PointsAndData = 5,
    ForcesAndData = 6,
    PointsForcesAndData = 7,
    /// <summary>
    /// The diagnostics bit, 8; the values from 9 to 14 combine it with the lower bits.
    /// </summary>
    Diagnostics = 8,
    PointsAndDiagnostics = 9,
    ForcesAndDiagnostics = 10,
    PointsForcesAndDiagnostics = 11,
    DataAndDiagnostics = 12,
    PointsDataAndDiagnostics = 13,
    ForcesDataAndDiagnostics = 14,
    /// <summary>
    /// All four bits set: 1 + 2 + 4 + 8 = 15.
    /// </summary>
    All = 15,
  }
}
