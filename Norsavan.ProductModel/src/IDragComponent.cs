using System;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Represents a coefficient of drag as a function of velocity.
    /// </summary>
    /// <remarks>
    /// This is a Generalized Drag object used to compute the total drag of a ship based on
    /// coefficient of drag computations at various Re.  A series of Re are computed based on a
    /// range of velocities and then added as drag components from skin friction, appendages, still air drag etc.
    /// </remarks>
    public interface IDragComponent : IPersistable, IPersistableEvents, IFenleLioSerializable,
                                           ICloneable, IImmutable
    {
        /// <summary>
        /// Value of the similitude number, such as Reynolds or Froude, at which the coefficients
        /// were measured.
        /// </summary>
        double SimilitudeNumber { get; set; }

        /// <summary>
        /// Which similitude law is used to scale the drag coefficients to other speeds.
        /// </summary>
        SimilitudeType SimilitudeType { get; set; }

        /// <summary>
        /// Computes the drag of this component based on the specified velocity.
        /// </summary>
        double ComputeDragForce(uint interpDegree, double velocity);

        /// <summary>
        /// Computes the coefficient of drag of this component based on the specified velocity.
        /// </summary>
        double ComputeDragCoefficient(uint interpDegree, double velocity);

        /// <summary>
        /// Adds a drag record for the specified velocity.
        /// </summary>
        /// <param name="speed">The speed (in m/s)</param>
        /// <param name="dragData">The drag data to add</param>
        void Add(double speed, ForceCoefficientPair dragData);

        /// <summary>
        /// Removes the drag record for the specified velocity.
        /// </summary>
        /// <param name="speed">The speed (in m/s)</param>
        bool Remove(double speed);

        /// <summary>
        /// Clears the entire list of speeds and their data.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets the number of speeds in the list.
        /// </summary>
        /// <remarks>
        /// A maximum of three speeds are allowed which represent an approximation of the cubic drag
        /// equation plus an optional similitude requirement.
        /// </remarks>
        int Count { get; }

        /// <summary>
        /// Gets the speed and drag coefficient/force at the specified value.
        /// </summary>
        Tuple<double, ForceCoefficientPair> this[int index] { get; }
    }
}
