using System;
using System.Linq;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Represents a simple 2-D point source with its influence functions. This is used when the control surfaces
	/// (boundary conditions) are more than a diameter away from the source.
	/// </summary>
	public class PointSource2D : IBVPSource2D
	{
		public PointSource2D()
		{
			X = double.NaN;
			Y = double.NaN;
			Z = double.NaN;
			GlobalJ = -1;
		}

		/// <summary>
		/// Fundamental influence function.
		/// </summary>
		/// <param name="yC"></param>
		/// <param name="zC"></param>
		/// <param name="g"></param>
		/// <param name="gy"></param>
		/// <param name="gz"></param>
		public void Influence(double yC, double zC, out double g, out double gy, out double gz)
		{
			double dy = yC - Y;
			double dz = zC - Z;
			double r2 = dy * dy + dz * dz;
			double r2inv = 1.0 / r2;
			g = 0.5 * Math.Log(r2);
			gy = dy * r2inv;
			gz = dz * r2inv;
		}

		/// <summary>
		/// Secondary influence functions (first derivatives of the velocity potential).
		/// </summary>
		/// <param name="yC"></param>
		/// <param name="zC"></param>
		/// <param name="g"></param>
		/// <param name="gy"></param>
		/// <param name="gz"></param>
		public void Influence(double yC, double zC, out double g, out double gy, out double gz, out double gyy, out double gyz)
		{
			double dy = yC - Y;
			double dz = zC - Z;
			double r2 = dy * dy + dz * dz;
			double r2inv = 1.0 / r2;
			double r4inv = r2inv * r2inv;
			g = 0.5 * Math.Log(r2);
			gy = dy * r2inv;
			gz = dz * r2inv;
			// Second derivatives of ln r: for dy=1 and dz=0, gyy = -1 and gyz = 0.
			gyy = (dz * dz - dy * dy) * r4inv;
			gyz = -2.0 * dz * dy * r4inv;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
		public int GlobalJ { get; set; }
	}
}
