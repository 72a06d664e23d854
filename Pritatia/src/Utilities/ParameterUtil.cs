using Rhino.Geometry;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Copies of parameter objects, so edits to the original leave the copy unchanged.
    /// </summary>
    public static class ParameterUtil
    {
        /// <summary>A copy of the meshing parameters, or null for null.</summary>
        public static MeshingParameters CloneOrNull(MeshingParameters parameters)
        {
            if (parameters == null)
                return null;
            return new MeshingParameters
            {
                SimplePlanes = parameters.SimplePlanes,
                RefineGrid = parameters.RefineGrid,
                JaggedSeams = parameters.JaggedSeams,
                Tolerance = parameters.Tolerance,
                RelativeTolerance = parameters.RelativeTolerance,
                MinimumEdgeLength = parameters.MinimumEdgeLength,
                MaximumEdgeLength = parameters.MaximumEdgeLength,
                GridMinCount = parameters.GridMinCount,
                GridMaxCount = parameters.GridMaxCount,
                GridAspectRatio = parameters.GridAspectRatio,
                GridAngle = parameters.GridAngle
            };
        }
    }
}
