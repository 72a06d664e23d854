using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A class containing a collection of functions for doing quadrature of polygons and solving
	/// the Michell integral for panelized surfaces.
	/// </summary>
	public static class MichellQuadrature
	{
		/// <summary>
		/// This function computes the area and area moments of a simple polygon.
		/// </summary>
		/// <param name="vertices">The vertices of the polygon in counter-clockwise order</param>
		/// <returns>A vector containing the area and the plane moment of the polygon</returns>
		/// <remarks>This function computes the area and area moments of the polygon using Green's theorem 
		/// which converts the line integral along the boundary to a area integral over the interior. 
		/// Refer to http://en.wikipedia.org/wiki/Green%27s_theorem for detailed information regarding it. </remarks>
		public static double[] AreaAndMoments(IList<Point3DVal> vertices)
		{
			double area = 0.0;
			double my = 0.0;
			double mx = 0.0;
			double iPlane = 0.0;

			Point3DVal centroid = new Point3DVal();
			// The vertex average serves only as the reference point for iPlane. It is not the area
			// centroid, and an empty list divides by zero.
			foreach (Point3DVal vertex in vertices)
			{
				centroid = centroid.Add(vertex);
			}
			centroid = centroid.ScalarMultiply(1.0 / vertices.Count);

			for (int iVertex = 0; iVertex < vertices.Count; iVertex++)
			{
				Point3DVal pt0 = vertices[iVertex];
				Point3DVal pt1;
				if (iVertex == vertices.Count - 1)
				{
					pt1 = vertices[0];
				}
				else
				{
					pt1 = vertices[iVertex + 1];
				}

				// Method is fixed at 1, so only the trapezoidal branch runs; the second and third
				// returned values are iPlane and 0.
				int method = 1;  // Set method to 0 to use the left Riemann sum, set to 1 to use the trapezoidal method

				if (method == 0)
				{
					double dx = 0.5 * (pt1.X - pt0.X);
					if (dx != 0)
					{
						area -= (pt1.Y + pt0.Y) * dx;
						mx -= (pt1.X * pt1.Y + pt0.X * pt0.Y) * dx;
						my -= 0.5 * (pt1.Y * pt1.Y + pt0.Y * pt0.Y) * dx;
					}
				}
				else if (method == 1)
				{
					double dx = (pt1.X - pt0.X);
					double dy = (pt1.Y - pt0.Y);
					double dz = (pt1.Z - pt0.Z);
					// The area is integrated in the x-z plane, so the polygon is treated as a
					// panel projected onto y; counter-clockwise order gives positive area.
					area += dz * (pt0.X + 0.5 * dx);
					iPlane += 0.5 * dy * centroid.X * dz + 0.5 * dz * centroid.Y * dx - 0.5 * dy * centroid.Z * dx +
										dy * centroid.X * pt0.Z + pt0.X * dz * centroid.Y - dy * centroid.Z * pt0.X;
				}
			}
			return new double[] { area, iPlane, 0};
		}



		public static double[] PiecewiseBilinearPQ(IList<Point3DVal> vertices, double k0, double cosTheta, Vector3DVal normal)
		{
			double mx = 0.0;
			double my = 0.0;
			double Pdouble = 0.0;
			double Qdouble = 0.0;

			double sec = 1.0 / cosTheta;
			double k0Tilde = k0 * sec * sec;
			new Polyline(vertices);
			double nx = normal.X;
			double ny = normal.Y;
			double nz = normal.Z;
			// The panel plane is rewritten as y = nx x + nz z + d. This requires normal.Y nonzero,
			// and there is no guard here, unlike YxIntegral.
			double d = -(nx * vertices[0].X + ny * vertices[0].Y + nz * vertices[0].Z);
			nx = nx / (-ny);
			nz = nz / (-ny);
			d = d / (-ny);

			for (int iVertex = 0; iVertex < vertices.Count; iVertex++)
			{
				Point3DVal pt0 = vertices[iVertex];
				Point3DVal pt1;
				if (iVertex == vertices.Count - 1)
				{
					pt1 = vertices[0];
				}
				else
				{
					pt1 = vertices[iVertex + 1];
				}

				// Vertices must lie at or below z = 0 with y >= 0, within 1e-12, or an exception
				// is thrown.
				if (pt0.Z > 1.0E-12 || pt0.Y < -1.0E-12)
				{
					throw new ArgumentException("Michell integraton found invalid point.");
				}

				double dx = (pt1.X - pt0.X);
				double dz = (pt1.Z - pt0.Z);
				// Zero-length edges are skipped because t3 would be zero and t5 would divide by
				// zero.
				if (dx != 0 || dz != 0)
				{
					ComplexVal t8 = new ComplexVal(nx * dx * dx, -nz * dz * dz * sec);
					ComplexVal t9 = new ComplexVal(nx * pt0.X * dx, -(nz * pt0.Z + d) * dz * sec);
					ComplexVal t3 = new ComplexVal(dz, -dx * cosTheta);
					ComplexVal t1 = new ComplexVal(pt0.Z, -pt0.X * cosTheta);
					ComplexVal z1 = ComplexVal.Exp(k0Tilde * t1);
					ComplexVal z2 = ComplexVal.Exp(k0Tilde * (t3 + t1));
					// Each edge adds the closed-form integral of the bilinear term against exp(k0
					// sec^2 (z - i x cos)); its real and imaginary parts accumulate as P and Q.
					ComplexVal t5 = k0Tilde * k0Tilde * k0Tilde * t3 * t3;
					ComplexVal t6 = z1 * (t8 - t9 * t3 * k0Tilde) + z2 * (k0Tilde * t3 * (t8 + t9) - t8);
					t6 = t6 / t5;
					Pdouble += t6.Real;
					Qdouble += t6.Imaginary;
				}

			}
			return new double[] { Pdouble, Qdouble, mx, my };
		}
		public static double[] YxIntegral(IList<Point3DVal> vertices, double k0, double cosTheta, Vector3DVal normal)
		{
			double mx = 0.0;
			double my = 0.0;
			double Pdouble = 0.0;
			double Qdouble = 0.0;

			double sec = 1.0 / cosTheta;
			double k0Tilde = k0 * sec * sec;
			// Panels nearly parallel to y, or with zero x-slope, contribute nothing; they return
			// all zeros rather than dividing by normal.Y.
			if (Math.Abs(normal.Y) < 1E-8)
			{
				return new double[4];
			}
			double B8 = -normal.X / normal.Y;
			if (B8 == 0)
			{
				return new double[4];
			}
			for (int iVertex = 0; iVertex < vertices.Count; iVertex++)
			{
				Point3DVal pt0 = vertices[iVertex];
				Point3DVal pt1;
				if (iVertex == vertices.Count - 1)
				{
					pt1 = vertices[0];
				}
				else
				{
					pt1 = vertices[iVertex + 1];
				}

				if (pt0.Z > 1.0E-12 || pt0.Y < -1.0E-12)
				{
					throw new ArgumentException("Michell integraton found invalid point.");
				}

				double dx = (pt1.X - pt0.X);
				double dz = (pt1.Z - pt0.Z);
				if (dx != 0 || dz != 0)
				{
					ComplexVal t8 = new ComplexVal(0.0, -B8 * dz * sec);
					ComplexVal t3 = new ComplexVal(dz, -dx * cosTheta);
					ComplexVal t1 = new ComplexVal(pt0.Z, -pt0.X * cosTheta);
					ComplexVal z1 = ComplexVal.Exp(k0Tilde * t1);
					ComplexVal z2 = ComplexVal.Exp(k0Tilde * (t3 + t1));
					ComplexVal t5 = k0Tilde * k0Tilde * t3;
					ComplexVal t2 = t8 * (z2 - z1) / t5;
					Pdouble += t2.Real;
					Qdouble += t2.Imaginary;
				}
			}
			return new double[] { Pdouble, Qdouble, mx, my };
		}
	}
}
