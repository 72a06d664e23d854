using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the concept of an object that returns a map of resistances given a speed (and possible instant wetted area).
    /// </summary>
    [TypeConverter(typeof(ResistanceModelConverter))]
    public interface IResistanceModel : IEntity, IPersistable
    {
        /// <summary>Evaluates the resistance at a given speed with wetted surface computed internally (variable).</summary>
        /// <param name="speed">The speed in m/s.</param>
        /// <remarks>Assumes model units and default fluid properties.</remarks>
        /// <returns>The map of resistance components.</returns>
        IDictionary<string, double> ComputeResistance(double speed);

        /// <summary>Evaluates the resistance at a given speed that is presumed constant across a range of speeds.</summary>
        IDictionary<string, double> ComputeResistance(double speed, double instantWettedSurface);

        /// <summary>Evaluates the resistance at a given speed (and possible override wetted surface) and fluid density.</summary>
        IDictionary<string, double> ComputeResistance(double speed, FluidProperties fluid);

        /// <summary>Evaluates the resistance at a given speed (and possible override wetted surface and alternate fluid density).</summary>
        /// <param name="speed">The speed in model units per Hydrostatics.</param>
        /// <param name="instantWettedSurface">The wetted surface at the momentary state.</param>
        /// <param name="fluid">The alternate fluid properties (in MKS fluid units).</param>
        /// <param name="extrapolateLinear">True to compute the implicit friction and viscous ratio at a given Reynolds number rather than interpolate a curve over those coefficients.</param>
        /// <param name="state">A properly constructed dynamic state for this resistance model - specifies local Re for overriding, gets returnable CtEquiv.
        /// If null, a new state will be constructed here and presumed invariant.</param>
        /// <returns>The map of resistance components.</returns>
        IDictionary<string, double> ComputeResistance(double speed, double instantWettedSurface, FluidProperties fluid, 
            bool extrapolateLinear = false, IDynamicState state = null);

        /// <summary>
        /// Gets the list of drag components in this model.
        /// </summary>
        List<IDragComponent> DragComponents { get; }

        /// <summary>
        /// Adds the specified drag component to the model.
        /// </summary>
        void Add(IDragComponent dragComponent);

        /// <summary>
        /// Adds the specified set of drag components to the model.
        /// </summary>
        void AddRange(List<IDragComponent> dragComponents);

        /// <summary>
        /// Clears all components from this model.
        /// </summary>
        void Clear();

        /// <summary>
        /// Removes the specified drag component from the model.
        /// </summary>
        void Remove(IDragComponent dragComponent);
    }
}
