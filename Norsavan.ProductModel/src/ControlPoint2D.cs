using System.Linq;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
	public class ControlPoint2D : IBVPControl2D
	{
		public ControlPoint2D()
		{
			X = double.NaN;
			Y = double.NaN;
			Z = double.NaN;
			// A negative Length marks the value as unset.
			Length = -1.0;
			GlobalI = -1;
			NormalX = 0.0;
			NormalY = 0.0;
			// The default normal points along +Z, which matches a horizontal free surface.
			NormalZ = 1.0;
			// Mu is a damping coefficient used in the free-surface time step; zero means no
			// damping.
			Mu = 0.0;
		}
		public ControlPoint2D(Point3DVal p, Vector3DVal n, double l)
		{
			X = p.X;
			Y = p.Y;
			Z = p.Z;
			NormalX = n.X;
			NormalY = n.Y;
			NormalZ = n.Z;
			Length = l;
			Mu = 0.0;
			GlobalI = -1;
		}

		public Point3DVal Point
		{ get { return new Point3DVal(X, Y, Z); } }

		public Vector3DVal Normal
		{ get { return new Vector3DVal(NormalX, NormalY, NormalZ); } }

		/// <summary>
		/// Distance between X=0 panel and this panel in the global frame of reference.
		/// Since the global frame of reference is right-handed and we usually compute from
		/// bow-to-stern, then this will be a negative value.
		/// </summary>
		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
		public double NormalX { get; set; }
		public double NormalY { get; set; }
		public double NormalZ { get; set; }
		public double Length { get; set; }
		public double Mu { get; set; }
		public int GlobalI { get; set; }
	}
}
