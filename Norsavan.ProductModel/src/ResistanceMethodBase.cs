using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Common base of the resistance regressions and series (Holtrop-Mennen, Savitsky, Series 60 ...).
    /// A method that gives one resistance value for a speed declares its own Evaluate; the members
    /// here are what a method without one answers.
    /// </summary>
    public abstract class ResistanceMethodBase
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        protected ResistanceMethodBase()
        {
        }

        /// <summary>
        /// Whether the hull described by the hydrostatics lies inside the range of hull forms the
        /// method was fitted to. A method that states no range accepts every hull.
        /// </summary>
        /// <param name="hydrostatics">The set of hydrostatic properties to test.</param>
        /// <returns>True when the values are within the range of the method.</returns>
        public virtual bool IsAcceptable(Hydrostatics hydrostatics)
        {
            if (hydrostatics == null)
            {
                throw new ArgumentNullException(nameof(hydrostatics));
            }

            return true;
        }

        /// <summary>
        /// Evaluates the resistance of the vessel at the given speed. Methods that give a single
        /// value declare their own; the others have no single value to give.
        /// </summary>
        /// <param name="speed">The speed at which to evaluate.</param>
        /// <param name="fp">The fluid properties.</param>
        public virtual double Evaluate(double speed, FluidProperties fp)
        {
            throw new NotSupportedException(GetType().Name + " gives no single resistance value for a speed; use its own resistance members.");
        }

        /// <summary>
        /// Evaluates the wetted surface area for Lackenby computation. NaN when the method has no
        /// estimate of its own.
        /// </summary>
        public virtual double EvaluateWettedSurfaceArea()
        {
            return double.NaN;
        }
    }
}
