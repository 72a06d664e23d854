using System;
using System.Collections.Generic;
using Rhino.Geometry;

/// <summary>
/// Offsets a curve by a vector scaled along its length by a profile: the profile runs over
/// x = 0..1 (start to end of the curve) and its y is the share of the offset at that place.
/// </summary>
internal static class StrakeOffset
{
	private const int Samples = 64;

	public static Curve Offset(NurbsCurve curve, Vector3d offset, Curve profile)
	{
		List<Point3d> table = new List<Point3d>();
		if (profile != null)
		{
			Interval pd = profile.Domain;
			for (int i = 0; i <= Samples; i++)
				table.Add(profile.PointAt(pd.T0 + (pd.T1 - pd.T0) * i / Samples));
			table.Sort((p, q) => p.X.CompareTo(q.X));
		}

		Interval domain = curve.Domain;
		List<Point3d> points = new List<Point3d>();
		for (int i = 0; i <= Samples; i++)
		{
			double s = (double)i / Samples;
			points.Add(curve.PointAt(domain.T0 + (domain.T1 - domain.T0) * s) + offset * Share(table, s));
		}
		return new PolylineCurve(points);
	}

	/// <summary>The profile's y at x = s, linearly between samples; 1 without a profile.</summary>
	private static double Share(List<Point3d> table, double s)
	{
		if (table.Count == 0)
			return 1.0;
		if (s <= table[0].X)
			return table[0].Y;
		for (int i = 1; i < table.Count; i++)
		{
			if (s <= table[i].X)
			{
				double span = table[i].X - table[i - 1].X;
				double t = span <= 0 ? 0 : (s - table[i - 1].X) / span;
				return table[i - 1].Y + t * (table[i].Y - table[i - 1].Y);
			}
		}
		return table[table.Count - 1].Y;
	}
}
