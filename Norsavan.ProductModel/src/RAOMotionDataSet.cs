using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Holds and Computes Response Amplitude Operators (RAO's)
	/// for various motions of a ship.  Mostly translations and/or
	/// rotations, some computational control variables are also
	/// provided.
	/// </summary>
	public class RAOMotionDataSet : RAODataSet, IEquatable<RAOMotionDataSet>,
                                    IDifferentiableRAO<RAOMotionDataSet>, ICopyable<RAOMotionDataSet>
	{
        #region Constructors
 
        /// <summary>
        /// Creates and instance of RAOMotionDataSet with all values set to default.
        /// Use when the body motion is zero.
        /// </summary>
        public RAOMotionDataSet() : base()
        {

        }


        /// <summary>
        /// Creates an instance of RAODataSet.
        /// </summary>
        /// <param name="motionType">Specifies the type of motion: surge, sway, etc...</param>
        /// <param name="shipHeading">The heading (compass direction) the ship is moving in.</param>
        /// <param name="shipSpeed">The forward velocity of the hull.</param>
        /// <param name="omegas"> A list of circular frequency versions of periods at which the RAO is defined.</param>
        /// <param name="rao">A list of RAO values corresponding to the omegas.</param>
        public RAOMotionDataSet(MotionType motionType, double shipHeading, double shipSpeed, 
                                  IList<double> omegas, IList<Complex> rao) : 
            base(shipHeading, shipSpeed, omegas, rao)       
        {
            _motionType = motionType;
        }

        /// <summary>
        /// Creates an instance of RAODataSet.
        /// </summary>
        /// <param name="motionType">Specifies the type of motion: surge, sway, etc...</param>
        /// <param name="shipHeading">The heading (compass direction) the ship is moving in.</param>
        /// <param name="shipSpeed">The forward velocity of the hull.</param>
        /// <param name="rao">A map of RAO Complex value to the circular frequency (omega) it is defined at.</param>
        public RAOMotionDataSet(MotionType motionType, double shipHeading, double shipSpeed,
                                            IDictionary<double,Complex> rao) : base(shipHeading, shipSpeed, rao)
        {
            _motionType = motionType;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="other"></param>
        public RAOMotionDataSet(RAOMotionDataSet other)
        {
            // The base default constructor runs first, then Copy overwrites every field from
            // other.
            Copy(other);
        }

        /// <summary>
        /// Copy this instance from another.
        /// </summary>
        /// <param name="other"></param>
        public void Copy(RAOMotionDataSet other)
        {
            // The motion type lives in the base set, so the base copy is enough and this class
            // adds no fields.
            base.Copy(other);
        }

        #endregion

        /// <summary>
        /// Compute the derivative (w.r.t. omega) version of this RAO.
        /// </summary>
        /// <param name="order">Order of the derivative approximation.</param>
        /// <returns>A derivative version of this motion dataset</returns>
        public RAOMotionDataSet Derivative(int order)
        {
            IDictionary<double,Complex> raoDict = new Dictionary<double,Complex>();
            // The derivative values replace the empty dictionary created above; the new dictionary
            // from this call is the one used.
            raoDict = ComputeDerivative(order);

            // The derivative set keeps this set's motion type, heading and speed, so only its RAO
            // values differ.
            RAOMotionDataSet derivative = new RAOMotionDataSet(_motionType, Heading, Speed, raoDict);
            return derivative;
        }

        /// <summary>
        /// Forwards to an Equals that is not declared in this class, so equality follows whatever
        /// overload of Equals resolves for this type.
        /// </summary>
        Boolean IEquatable<RAOMotionDataSet>.Equals(RAOMotionDataSet other)
        {
            return Equals(other);
        }

        RAOMotionDataSet IDifferentiableRAO<RAOMotionDataSet>.Derivative(int order)
        {
            return Derivative(order);
        }

        void ICopyable<RAOMotionDataSet>.Copy(RAOMotionDataSet other)
        {
            Copy(other);
        }

        public override string ToString()
        {
            return base.ToString() + " Motion Type: " + _motionType.ToString();
        }
	}
}
