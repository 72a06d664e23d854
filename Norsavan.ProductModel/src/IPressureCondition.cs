using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Represents the pressure conditions on a hull at a given heading and wave frequency (ω).
    /// </summary>
    public interface IPressureCondition
    {
        /// <summary>Gets the velocity at which this pressure condition occurs.</summary>
        double Velocity { get; }

        /// <summary>Gets the wave heading relative to vessel (bow-on = 0.0).</summary>
        double WaveHeading { get; }

        /// <summary>Gets the wave frequency (at zero velocity) at which this pressure condition occurs.</summary>
        double WaveFrequency { get; }

        /// <summary>Gets the collection of hull data meshes.</summary>
        IList<ICellCenteredDataMesh<Complex>> Hulls { get; }

        /// <summary>Retrieves the maximum pressure for the given channel of incident, diffracted (scattering) potential, or radiation potential.</summary>
        /// <param name="hullIndex">The index of the hull for which to retrieve information.</param>
        /// <param name="channelIndex">The potential channel of interest.</param>
        double GetMaxPressure(int hullIndex, int channelIndex);

        /// <summary>Retrieves the minimum pressure for the given channel of incident, diffracted (scattering) potential, or radiation potential.</summary>
        /// <param name="hullIndex">The index of the hull for which to retrieve information.</param>
        /// <param name="channelIndex">The potential channel of interest.</param>
        double GetMinPressure(int hullIndex, int channelIndex);

        #region Additional calculations

        /// <summary>Gets the total hydrodynamic force used to determine added resistance.</summary>
        /// <returns>The computed total force.</returns>
        Vector3DVal ComputeTotalForce();

        /// <summary>Gets the total hydrodynamic torque used to determine added resistance.</summary>
        /// <returns>The computed total torque.</returns>
        Vector3DVal ComputeTotalTorque();

        #endregion
    }
}
