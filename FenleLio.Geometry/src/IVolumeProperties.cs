using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// An interface for geometric objects that have well-defined volume
    /// properties.
    /// </summary>
    public interface IVolumeProperties
    {
        /// <summary>
        /// Compute the volume about specified location
        /// </summary>
        bool VolumeProperties(IAxis2Placement placement, out double volume);

        /// <summary>
        /// Compute the volume and first moment about specified location
        /// </summary>
        bool VolumeProperties(IAxis2Placement placement, out double volume, out Vector3DVal firstVolumeMoment);

        /// <summary>
        /// Compute the volume, its placement and second moment
        /// </summary>
        bool VolumeProperties(out double volume, out IAxis2Placement placement, out Vector3DVal secondVolumeMoment);

        /// <summary>
        /// Compute the volume and first, second, and products moment
        /// about specified location.
        /// </summary>
        bool VolumeProperties(IAxis2Placement placement, out double volume, out Vector3DVal firstVolumeMoment, out Vector3DVal secondVolumeMoment, out Vector3DVal productMoment);
    }
}
