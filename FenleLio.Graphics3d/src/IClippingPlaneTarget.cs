using OpenTK;
using OpenTK.Graphics;
using OpenTK.Input;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d 
{
	// Views that support clipping planes implement this interface.
	public interface IClippingPlaneTarget
	{
		/// <summary>
		/// Returns whether the plane was added.
		/// </summary>
		bool AddClippingPlane (IPlane plane);
		bool RemoveAllClippingPlanes ();
	}
}
