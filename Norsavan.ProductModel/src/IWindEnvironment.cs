using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A wind environment is simple, consisting of a reference velocity and a direction.
	/// </summary>
	public interface IWindEnvironment : IEnvironment
	{
		/// <summary>
		/// The wind velocity at the reference height.
		/// </summary>
		Vector3DVal ReferenceVelocity 
		{ 
			get; 
		}

		/// <summary>
		/// The wind velocity magnitude at the reference height.
		/// </summary>
		double Speed 
		{ 
			// Magnitude of ReferenceVelocity.
			get; 
		}

		/// <summary>
		/// The direction of the wind velocity .
		/// </summary>
		/// <remarks><para>
		/// The direction is the heading relative to the ship coordinate system for (-) and (+).
		/// </para></remarks>
		double Direction 
		{ 
			// Angles are signed; the two signs mean opposite sides of the ship.
			get; 
		}

		/// <summary>
		/// The altitude at which the wind velocity is given.
		/// </summary>
		double ReferenceHeight 
		{ 
			get; 
		}

		/// <summary>
		/// Evaluate the wind velocity at the location indicated.
		/// </summary>
		/// <param name="location">The location to evaluate the wind.</param>
        /// <param name="time">The simulation time.</param>
		/// <returns>A vector representing the wind velocity.</returns>
        Vector3DVal VelocityAtLocation(Point3DVal location, double time);

		/// <summary>
		/// Air fluid properties.
		/// </summary>
		FluidProperties FluidProperties 
		{
			get;
            set;
		}

		/// <summary>
		/// Speed of gravity (on earth).
		/// </summary>
		Gravity Gravity 
		{	
			get;
            set;
		}
	}
}
