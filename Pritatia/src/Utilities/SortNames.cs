// The callers name the order of hydrostatics results under several type names; all of them are
// OrcaDefs.SortBy.
global using Sorts = Pritatia.Utilities.OrcaDefs.SortBy;
global using AnalysisType = Pritatia.Utilities.OrcaDefs.SortBy;
global using AnalysisOrderType = Pritatia.Utilities.OrcaDefs.SortBy;
global using HydrostaticResultsSortBy = Pritatia.Utilities.OrcaDefs.SortBy;
global using ResultSortOrder = Pritatia.Utilities.OrcaDefs.SortBy;
