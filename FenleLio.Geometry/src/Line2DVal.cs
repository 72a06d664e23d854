using System;
using FenleLio.Framework;

namespace FenleLio.Geometry
{
	using Math = System.Math;
	/// <summary>
	/// A line segment between two 2D points.
	/// </summary>
	public struct Line2DVal
	{
		#region Constructors

		public Line2DVal(Point2DVal start, Point2DVal end)
		{
			_start= start;
			_end= end;
		}

		#endregion

		#region Public Properties

		public Point2DVal Start
		{
			get { return _start; }
		}

		public Point2DVal End
		{
			get { return _end; }
		}

		public Vector2DVal Vector
		{
			get { return _end - _start; }
		}

		#endregion

		#region Public methods

		public Point2DVal Evaluate(double s)
		{
			return Point2DVal.Blend(_start, _end, s);
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// 	Determines intersection of two lines
		/// </summary>
		/// <param name = "line1"></param>
		/// <param name = "line2"></param>
		/// <param name = "intersection"></param>
		/// <param name = "parametricIntersection"></param>
		/// <param name = "extrapolated"></param>
		/// <returns></returns>
		public static bool Intersection(Line2DVal line1, Line2DVal line2, out Point2DVal intersection,
			out Point2DVal parametricIntersection, out bool extrapolated)
		{
			Vector2DVal vector1 = line1.Vector;
			Vector2DVal vector2 = line2.Vector;
			Vector2DVal difference = line2.Start - line1.Start;

			// Negated 2D cross product of the two direction vectors. It is zero when the lines are
			// parallel, collinear or degenerate.
			double delta = -vector1.X * vector2.Y + vector1.Y * vector2.X;

			// Check for collinear conditions
			if(MathUtil.IsZero(delta))
			{
				// Set to be an undefined point
				intersection = new Point2DVal(Double.PositiveInfinity, Double.PositiveInfinity);
				parametricIntersection = intersection;
				extrapolated = true;
				return false;
			}

			// Solves start1 + s*v1 = start2 + t*v2 by Cramer's rule. For example, (0,0)-(2,0) and
			// (1,-1)-(1,1) give s = 0.5 and t = 0.5.
			double parametric1 = (-vector2.Y * difference.X + vector2.X * difference.Y) / delta;
			double parametric2 = (-vector1.Y * difference.X + vector1.X * difference.Y) / delta;

			// Normally the two interim points will differ slightly due to roundoff, so calculate the midpoint
			// and use it for better accuracy.
			Point2DVal temp1 = Point2DVal.Blend(line1.Start, line1.End, parametric1);
			Point2DVal temp2 = Point2DVal.Blend(line2.Start, line2.End, parametric2);

			// Get midpoint of the two
			intersection = Point2DVal.Blend(temp1, temp2, 0.5);

			// X holds the parameter on line1 and Y the parameter on line2, not a location.
			parametricIntersection = new Point2DVal(parametric1, parametric2);

			// Determine whether extrapolated
			extrapolated = (parametric1 < -MathUtil.EffZero) || (parametric1 > 1 + MathUtil.EffZero) ||
				(parametric2 < -MathUtil.EffZero) || (parametric2 > 1 + MathUtil.EffZero);

			return true;
		}

		/// <summary>
		/// 	Returns a rotation of a line about the point
		/// </summary>
		/// <param name = "line"></param>
		/// <param name = "angle"></param>
		/// <returns></returns>
		public static Line2DVal RotateAboutPoint(Line2DVal line, double angle, Point2DVal point)
		{
			double angleCos = Math.Cos(angle);
			double angleSin = Math.Sin(angle);

			Vector2DVal vecStartPt = (line.Start - point);
			Vector2DVal vecEndPt = (line.End - point);

			// Counter-clockwise rotation for positive angles, applied to offsets from the pivot so
			// the pivot itself stays fixed.
			Vector2DVal rotStartPt = new Vector2DVal(vecStartPt.X * angleCos - vecStartPt.Y * angleSin,
				vecStartPt.X * angleSin + vecStartPt.Y * angleCos);
			Vector2DVal rotEndPt = new Vector2DVal(vecEndPt.X * angleCos - vecEndPt.Y * angleSin,
				vecEndPt.X * angleSin + vecEndPt.Y * angleCos);

			return new Line2DVal(point + rotStartPt, point + rotEndPt);
		}

		/// <summary>
		/// 	Returns a rotation of a line about O, specified in radians
		/// </summary>
		/// <param name = "line"></param>
		/// <param name = "angle"></param>
		/// <returns></returns>
		public static Line2DVal Rotate(Line2DVal line, double angle)
		{
			// The default Point2DVal is used as the origin here.
			return RotateAboutPoint(line, angle, new Point2DVal());
		}

		/// <summary>
		/// 	Returns a rotation of a line about its start position, specified in radians
		/// </summary>
		/// <param name = "line"></param>
		/// <param name = "angle"></param>
		/// <returns></returns>
		public static Line2DVal RotateAboutStart(Line2DVal line, double angle)
		{
			return RotateAboutPoint(line, angle, line.Start);
		}

		/// <summary>
		/// 	Returns a rotation of a line about its midpoint, specified in radians
		/// </summary>
		/// <param name = "line"></param>
		/// <param name = "angle"></param>
		/// <returns></returns>
		public static Line2DVal RotateAboutMidpoint(Line2DVal line, double angle)
		{
			return RotateAboutPoint(line, angle, Point2DVal.Blend(line.Start, line.End, 0.5));
		}

		/// <summary>
		/// Determines angle between two lines in range [0, 2 PI]
		/// </summary>
		/// <param name="lleft"></param>
		/// <param name="rright"></param>
		/// <returns></returns>
		public static double AngleBetween(Line2DVal lleft, Line2DVal rright)
		{
			const double TwoPi = 2.0 * Math.PI;
			Vector3DVal left = new Vector3DVal(lleft.End.X - lleft.Start.X, lleft.End.Y - lleft.Start.Y, 0);
			Vector3DVal right = new Vector3DVal(rright.End.X - rright.Start.X, rright.End.Y - rright.Start.Y, 0);

			// Determine the angles for the two vectors relative to the X axis
			double angleRight = Math.Atan2(right.Y, right.X);
			double angleLeft = Math.Atan2(left.Y, left.X);

			// Normalize the angles into the the range for the circle 
			if(angleRight < 0)
				angleRight += TwoPi;
			if(angleLeft < 0)
				angleLeft += TwoPi;

			// Counter-clockwise sweep from right to left. For right along +X and left along +Y,
			// the result is pi/2; with the lines swapped it is 3pi/2.
			double angle = angleLeft - angleRight;

			// A zero-length line gives Atan2(0,0) = 0, so it reads as pointing along +X.
			if(angle < 0.0)
				angle = TwoPi + angle;

			return angle;
		}

		#endregion

		#region Private Members

		private readonly Point2DVal _start;
		private readonly Point2DVal _end;

		#endregion
	}
}
