using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Internally handles the communication of a static state.
	/// It is a snapshot of all State.  It is preferred that
	/// this object be immutable, but this is not required.
	/// </summary>
	public interface IStaticState : IState
	{
		/// <summary>
		/// Gets the position of the described object.
		/// </summary>
		Point3DVal Position { get; }

		/// <summary>
		/// Gets the orientation of the described object.
		/// </summary>
		Vector3DVal Orientation { get; }


		/// <summary>
		/// X component of <see cref="IStaticState.Position"/>.
		/// </summary>
		double X { get ; set ; }

		/// <summary>
		/// Y component of <see cref="IStaticState.Position"/>.
		/// </summary>
		double Y { get ; set ; }

		/// <summary>
		/// Z component of <see cref="IStaticState.Position"/>.
		/// </summary>
		double Z { get ; set ; }

		/// <summary>
		/// Roll (ccw, about x) component of <see cref="IStaticState.Orientation"/>.
		/// Equivalent to the rotation about X in the XYZ convention.
		/// </summary>
		double Phi { get ; set ; }

		/// <summary>
		/// Pitch (ccw, about y) component of <see cref="IStaticState.Orientation"/>.
		/// Equivalent to the rotation about Y in the XYZ convention.
		/// </summary>
		double Theta { get ; set ; }

		/// <summary>
		/// Yaw (ccw, about z) component of <see cref="IStaticState.Orientation"/>.
		/// Equivalent to the rotation about Z in the XYZ convention.
		/// </summary>
		double Psi { get ; set ; }

		/// <summary>
		/// Matrix describing the coordinate transformation from 
		/// body coordinates to world coordinates.
		/// </summary>
		AffineMatrix3DVal BodyToWorld { get ; }

		/// <summary>
		/// Matrix describing the coordinate transformation from 
		/// world coordinates to body coordinates.
		/// </summary>
		AffineMatrix3DVal WorldToBody { get ; }

		/// <summary>
		/// Matrix describing the coordinate transformation from 
		/// center of mass coordinates to world coordinates.
		/// </summary>
		AffineMatrix3DVal CenterOfMassToWorld { get ; }

		/// <summary>
		/// Matrix describing the coordinate transformation from 
		/// world coordinates to center of mass coordinates.
		/// </summary>
		AffineMatrix3DVal WorldToCenterOfMass { get ; }

		/// <summary>
		/// Gets or sets the coordinate of the center of mass in body coordinates.
		/// </summary>
		Vector3DVal CenterOfMass { get ; set; }
	}
}
