using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace FenleLio.Math
{
	/// <summary>
	/// Closed-form roots for polynomials of degree 1 to 4, with coefficients ordered from the
	/// highest power down.
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// Computes the real and imaginary roots of a polynomial
		/// with given coefficients.
		/// </summary>
		/// <param name="coefficients">Double array of coefficients.
		/// e.g. c0*x^N + c1*x^(N-1) + .. + cN</param>
		/// <returns></returns>
		public static Complex[] FindPolynomialRoots(double[] coefficients)
		{
			#region Checks
			if (coefficients == null)
			{
				throw new ArgumentException("Array is null");
			}
			#endregion

			// Constant function
			if (coefficients.Length == 1)
			{
				// A constant has no roots, so an empty array is returned instead of throwing.
				return new Complex[0];
			}
			// Linear function
			else if (coefficients.Length == 2)
			{
				double a = coefficients[0];
				double b = coefficients[1];

				// a is assumed nonzero; with a = 0 this yields an infinity or NaN.
				Complex[] roots = new Complex[1] { new Complex(-b / a, 0) };
				return roots;
			}
			// Quadratic function
			else if (coefficients.Length == 3)
			{
				Complex[] roots = new Complex[2];

				double a = coefficients[0];
				double b = coefficients[1];
				double c = coefficients[2];

				double delta = (b * b) - (4 * a * c);
				double accum0 = -1 * b / (2 * a);
				double accum1;

				// A zero discriminant goes to the else branch and gives a double root with
				// imaginary part 0. For example, 1,2,1 gives -1 twice.
				if (delta > 0)
				{
					accum1 = System.Math.Sqrt(delta) / (2 * a);

					roots[0] = new Complex(accum0 + accum1, 0);
					roots[1] = new Complex(accum0 - accum1, 0);
				}
				else
				{
					accum1 = System.Math.Sqrt(-1 * delta) / (2 * a);
					roots[0] = new Complex(accum0, accum1);
					roots[1] = new Complex(accum0, -accum1);
				}

				return roots;
			}
			// Cubic
			else if (coefficients.Length == 4)
			{
				double a = coefficients[0];
				double b = coefficients[1];
				double c = coefficients[2];
				double d = coefficients[3];

				// Q1 and Q2 are the p and q of the depressed cubic t^3 + p t + q after x = t -
				// b/(3a), and Q3 is its discriminant.
				double Q1 = (3 * c / a - (System.Math.Pow(b, 2) / System.Math.Pow(a, 2))) / 3;
				double Q2 = (2 * System.Math.Pow(b, 3) / System.Math.Pow(a, 3) - 9 * b * c / System.Math.Pow(a, 2) + 27 * d / a) / 27;
				double Q3 = System.Math.Pow(Q2, 2) / 4 + System.Math.Pow(Q1, 3) / 27;
				Complex[] roots = new Complex[3];

				if (Q3 > 0)
				{
					// 1 real root, 2 complex roots
					double Q3_2 = System.Math.Sign(-0.5 * Q2 + System.Math.Sqrt(Q3)) * System.Math.Pow(System.Math.Abs(-0.5 * Q2 + System.Math.Sqrt(Q3)), 1 / 3.0);
					double Q6_2 = -1 * Q2 / 2 - System.Math.Sqrt(Q3);
					// Math.Pow returns NaN for a negative base, so the cube root is taken on the
					// absolute value and the sign is restored.
					double Q7_1 = System.Math.Sign(Q6_2) * System.Math.Pow(System.Math.Abs(Q6_2), 1 / 3.0);
					double x1 = Q3_2 + Q7_1 - b / (3 * a);
					double x2 = -1 * (Q3_2 + Q7_1) / 2 - b / (3 * a);
					double Im2 = (Q3_2 - Q7_1) * System.Math.Sqrt(3) / 2;

					roots[0] = new Complex(x1, 0);
					roots[1] = new Complex(x2, Im2);
					roots[2] = new Complex(x2, -1 * Im2);
				}
				else if (Q1 == 0 && Q2 == 0 && Q3 == 0)
				{
					// Root of multiplicity 3
					double x1 = -1 * System.Math.Sign(d / a) * System.Math.Pow(System.Math.Abs(d / a), 1 / 3.0);

					roots[0] = new Complex(x1, 0);
					roots[1] = new Complex(x1, 0);
					roots[2] = new Complex(x1, 0);
				}
				else
				{
					// This branch has Q3 <= 0, so R = sqrt(-p^3/27) is real and theta is the
					// trigonometric angle of the three-real-root case.
					double R = System.Math.Sqrt(System.Math.Pow(Q2, 2) / 4 - Q3);
					double A1 = System.Math.Pow(R, 1 / 3.0);
					double theta = System.Math.Acos(-1 * Q2 / (2 * R));
					double S1 = -A1;
					double c2 = System.Math.Cos(theta / 3);
					double s2 = System.Math.Sqrt(3) * System.Math.Sin(theta / 3);
					double d1 = -1 * b / (3 * a);

					// 3 real roots
					double x1 = 2 * A1 * System.Math.Cos(theta / 3) - b / (3 * a);
					double x2 = S1 * (c2 + s2) + d1;
					double x3 = S1 * (c2 - s2) + d1;

					roots[0] = new Complex(x1, 0);
					roots[1] = new Complex(x2, 0);
					roots[2] = new Complex(x3, 0);
				}

				return roots;
			}
			else if (coefficients.Length == 5)
			{
				// Ferrari's method: x = y - A1/4 gives the depressed quartic y^4 + p y^2 + q y + r,
				// which splits into the two quadratics y^2 -/+ s y + (p/2 + m +/- h) with s^2 = 2m.

				double A0 = coefficients[0];
				// Division by the leading coefficient makes the polynomial monic, and A0 must be
				// nonzero.
				double A1 = coefficients[1] / A0;
				double A2 = coefficients[2] / A0;
				double A3 = coefficients[3] / A0;
				double A4 = coefficients[4] / A0;

				double p = A2 - 3 * A1 * A1 / 8;
				double q = A3 - A1 * A2 / 2 + A1 * A1 * A1 / 8;
				double r = A4 - A1 * A3 / 4 + A1 * A1 * A2 / 16 - 3 * A1 * A1 * A1 * A1 / 256;
				// m is the largest real root of the resolvent cubic 8m^3 + 8pm^2 + (2p^2 - 8r)m - q^2;
				// it is never below 0, so rounding below 0 is cut off.
				double m = System.Math.Max(0, FindPolynomialRoots(new double[] { 8, 8 * p, 2 * p * p - 8 * r, -q * q }).Where(z => z.Imaginary == 0).Max(z => z.Real));
				double s = System.Math.Sqrt(2 * m);
				// 2sh = q, and h^2 = D/4 as well: h or s is taken from whichever of m and D loses less
				// to rounding in m, so a resolvent root at or near 0 (q = 0) neither divides by zero
				// nor leaves a stray s.
				double D = System.Math.Pow(p + 2 * m, 2) - 4 * r;
				double h = ((q < 0) ? -1 : 1) * System.Math.Sqrt(System.Math.Max(0, D)) / 2;
				if (4 * m * System.Math.Abs(p + 2 * m) > System.Math.Max(0, D)) h = q / (2 * s);
				else if (h != 0) s = q / (2 * h);

				Complex[] y1 = FindPolynomialRoots(new double[] { 1, -s, p / 2 + m + h });
				Complex[] y2 = FindPolynomialRoots(new double[] { 1, s, p / 2 + m - h });
				Complex[] roots = new Complex[4] { y1[0] - A1 / 4, y1[1] - A1 / 4, y2[0] - A1 / 4, y2[1] - A1 / 4 };
				return roots;
			}

			// Six or more coefficients, or an empty array, end up here.
			throw new ArgumentOutOfRangeException("Cannot find the roots of that polynomial.");
		}

		/// <summary>
		/// The effective zero of the framework (see MathUtil.EffZero).
		/// </summary>
		public static double EffZero { get { return FenleLio.Framework.MathUtil.EffZero; } }

		/// <summary>
		/// True when the value lies within the effective zero of zero.
		/// </summary>
		public static bool IsZero(double value)
		{
			return FenleLio.Framework.MathUtil.IsZero(value);
		}

		/// <summary>
		/// An angle in radians, in degrees.
		/// </summary>
		public static double RadiansToDegrees(double radians)
		{
			return radians * 180.0 / System.Math.PI;
		}

		/// <summary>
		/// An angle in degrees, in radians.
		/// </summary>
		public static double DegreesToRadians(double degrees)
		{
			return degrees * System.Math.PI / 180.0;
		}
	}
}
