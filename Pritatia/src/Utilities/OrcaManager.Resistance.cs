using FenleLio.Geometry;
using RMA.OpenNURBS;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Ship-axis components of geometry-library vectors, and world points and vectors of ship coordinates.
    /// </summary>
    public partial class OrcaManager
    {
        public double VectorComponentI(IVector3d vector) { return Longitudinal(new On3dVector(vector.X, vector.Y, vector.Z)); }

        public double VectorComponentJ(IVector3d vector) { return Transverse(new On3dVector(vector.X, vector.Y, vector.Z)); }

        public double VectorComponentK(IVector3d vector) { return Vertical(new On3dVector(vector.X, vector.Y, vector.Z)); }

    }
}
