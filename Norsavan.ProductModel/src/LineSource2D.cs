using System;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Represents a simple 2-D line source (not a panel) with a direction and length. The direction
	/// is used to identify a "normal" direction which allows for more efficient calculation of the
	/// influence functions, including the subordinate influence functions.
	/// </summary>
	public class LineSource2D : IBVPSource2D
	{
		public LineSource2D()
		{
			X = double.NaN;
			Y = double.NaN;
			Z = double.NaN;
			GlobalJ = -1;
			Length = double.NaN;
			NormalY = double.NaN;
			NormalZ = double.NaN;
		}

		public LineSource2D(Point3DVal p, Vector3DVal n, double l)
		{
			X = p.X;
			Y = p.Y;
			Z = p.Z;
			NormalY = n.Y;
			NormalZ = n.Z;
			Length = l;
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
			double AOVER4 = 0.25 * Length * Length;
			double dy = yC - Y;
			double dz = zC - Z;
			double R2 = dy * dy + dz * dz;
			// The tangent direction is the normal turned a quarter turn; RN and RT below are
			// offsets along the tangent and the normal.
			double cosBeta = -NormalZ;
			double sinBeta = NormalY;

			//----------------- Case 1: 2-D Point Source --------------//
			if (R2 > 100.0 * AOVER4)
			{
				double r2inv = 1.0 / R2;
				g = 0.5 * Math.Log(R2);
				gy = dy * r2inv;
				gz = dz * r2inv;
			}
			//---------------- Case 2: Specialized Line Source --------------//
			else if (R2 > 0.0001 * AOVER4)
			{
				double R1 = R2 + AOVER4;
				double RN = dy * cosBeta + dz * sinBeta;
				double RT = -dy * sinBeta + dz * cosBeta;

				double omega = Math.Atan2(RT * Length, R2 - AOVER4);
				double crLog = 0.25 * Math.Log(R1 * R1 - (RN * Length) * (RN * Length)) - 1.0;
				double cnLog = 0.5 * Math.Log((R1 + RN * Length) / (R1 - RN * Length));
				omega /= Length;
				cnLog /= Length;
				g = crLog + RT * omega + RN * cnLog;
				gy = cosBeta * cnLog - sinBeta * omega;
				gz = sinBeta * cnLog + cosBeta * omega;
			}
			//-------------------- Case 0: Singular --------------------------//
			else
			{
				// Finite limit at the centre; the gradient is the jump term, of size π/L along the
				// normal.
				g = Math.Log(Length / 2.0) - 1.0;
				gy = -Math.PI * sinBeta / Length;
				gz = Math.PI * cosBeta / Length;
			}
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
			throw new NotSupportedException("The second-derivatives of G are not supported for this 2D source model.");
		}

		public double Length { get; set; }
		public double NormalY { get; set; }
		public double NormalZ { get; set; }
		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
		public int GlobalJ { get; set; }
	}
}
