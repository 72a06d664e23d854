using System;
using RMA.OpenNURBS;

namespace Pritatia
{
    /// <summary>Edits of a NURBS surface's control net that keep its shape.</summary>
    public static class ControlNetTools
    {
        /// <summary>
        /// A copy of the surface with one more row of control points in the direction (0 = u,
        /// 1 = v), made by inserting a knot at the parameter (Boehm's knot insertion), so the
        /// surface keeps its shape.
        /// </summary>
        public static OnNurbsSurface InsertControlNet(OnNurbsSurface surface, int direction, double parameter)
        {
            if (surface == null)
                throw new ArgumentNullException("surface");
            int dir = direction == 0 ? 0 : 1;
            int other = 1 - dir;
            int order = surface.Order(dir);
            int degree = order - 1;
            int count = surface.CVCount(dir);
            int otherCount = surface.CVCount(other);

            // Full knot list (the two end knots the host leaves out added back).
            int kc = surface.KnotCount(dir);
            double[] full = new double[kc + 2];
            full[0] = surface.Knot(dir, 0);
            for (int i = 0; i < kc; i++)
                full[i + 1] = surface.Knot(dir, i);
            full[kc + 1] = surface.Knot(dir, kc - 1);

            OnInterval domain = surface.Domain(dir);
            double t = Math.Min(Math.Max(parameter, domain.m_t0), domain.m_t1);
            // Span k with full[k] <= t < full[k + 1], kept within the valid spans.
            int k = degree;
            while (k < count - 1 && full[k + 1] <= t)
                k++;

            double[] alpha = new double[count + 1];
            for (int i = 0; i <= count; i++)
            {
                if (i <= k - degree)
                    alpha[i] = 1.0;
                else if (i >= k + 1)
                    alpha[i] = 0.0;
                else
                {
                    double span = full[i + degree] - full[i];
                    alpha[i] = span == 0 ? 0.0 : (t - full[i]) / span;
                }
            }

            int newCountU = dir == 0 ? count + 1 : otherCount;
            int newCountV = dir == 0 ? otherCount : count + 1;
            OnNurbsSurface result = new OnNurbsSurface(3, surface.IsRational(), surface.Order(0), surface.Order(1), newCountU, newCountV);

            for (int j = 0; j < otherCount; j++)
            {
                for (int i = 0; i <= count; i++)
                {
                    // Homogeneous blend of CV i - 1 and CV i.
                    double x = 0, y = 0, z = 0, w = 0;
                    if (alpha[i] > 0 && i < count)
                        Accumulate(surface, dir, i, j, alpha[i], ref x, ref y, ref z, ref w);
                    if (alpha[i] < 1 && i > 0)
                        Accumulate(surface, dir, i - 1, j, 1 - alpha[i], ref x, ref y, ref z, ref w);
                    On3dPoint p = w == 0 ? new On3dPoint(x, y, z) : new On3dPoint(x / w, y / w, z / w);
                    if (dir == 0)
                    {
                        result.SetCV(i, j, p);
                        result.SetWeight(i, j, w == 0 ? 1 : w);
                    }
                    else
                    {
                        result.SetCV(j, i, p);
                        result.SetWeight(j, i, w == 0 ? 1 : w);
                    }
                }
            }

            // Knots: the old ones with t added after span k (the host form, end knots left out).
            double[] inserted = new double[full.Length + 1];
            for (int i = 0, n = 0; i < full.Length; i++)
            {
                inserted[n++] = full[i];
                if (i == k)
                    inserted[n++] = t;
            }
            for (int i = 0; i < kc + 1; i++)
                result.SetKnot(dir, i, inserted[i + 1]);
            for (int i = 0; i < surface.KnotCount(other); i++)
                result.SetKnot(other, i, surface.Knot(other, i));
            return result;
        }

        private static void Accumulate(OnNurbsSurface surface, int dir, int i, int j, double factor, ref double x, ref double y, ref double z, ref double w)
        {
            On3dPoint p = dir == 0 ? surface.CV(i, j) : surface.CV(j, i);
            double weight = dir == 0 ? surface.Weight(i, j) : surface.Weight(j, i);
            x += factor * weight * p.x;
            y += factor * weight * p.y;
            z += factor * weight * p.z;
            w += factor * weight;
        }
    }
}
