using FenleLio.Geometry;
using FenleLio.ProductModel;
using Norsavan.ProductModel;

namespace Pritatia
{
    /// <summary>
    /// The analysis mesh and extent calls the Pre-Float check makes, on the product model's
    /// analysis mesh: analysis data in a wave environment, the world extents, and the wet-surface
    /// integrals in the world frame.
    /// </summary>
    public static class AnalysisMeshExtensions
    {
        /// <summary>Computes the mesh's analysis data in the environment's wave system.</summary>
        public static void ComputeAnalysisData(this AnalysisMesh mesh, IWaveEnvironment environment)
        {
            mesh.ComputeAnalysisData(environment.WaveSystem, false, true);
        }

        /// <summary>Wetted area, displaced volume and its first moment, in the world frame.</summary>
        public static void IntegrateWetSurface(this AnalysisMesh mesh, ref double wetArea, ref double wetVolume, ref Vector3d wetVolumeMoment)
        {
            Vector3DVal moment;
            mesh.IntegrateWetSurface(CoordinateFrame.World, out wetArea, out wetVolume, out moment);
            wetVolumeMoment = new Vector3d(moment);
        }

        /// <summary>Grows the extent to take in a point.</summary>
        public static void AddPoint3d(this Extent3d extent, Point3DVal point)
        {
            extent.IncludePoint(point);
        }

        extension(AnalysisMesh mesh)
        {
            /// <summary>Extent of the whole mesh in the world frame.</summary>
            public Extent3d MaxExtent
            {
                get { return mesh.GetMaxExtent(CoordinateFrame.World); }
            }
        }
    }
}
