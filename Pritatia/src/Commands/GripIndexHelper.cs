using System.Collections.Generic;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Commands
{
    /// <summary>Control point indices of surface grips.</summary>
    public static class GripIndexHelper
    {
        private const double Tolerance = 1e-9;

        /// <summary>True when the grip is not a control point of a NURBS curve or surface.</summary>
        public static bool CheckGrip(MRhinoGripObject grip)
        {
            return grip == null || grip.m_grip_owner == null
                || (grip.m_grip_owner.NurbsSurface() == null && grip.m_grip_owner.NurbsCurve() == null);
        }

        /// <summary>
        /// The (u, v) indices of the grip's surface control point, followed by those of any other
        /// control points at the same place (a collapsed edge or a closed seam): an n x 2 array.
        /// </summary>
        public static int[,] GetNearIndex(MRhinoGripObject grip)
        {
            Arrayint own = new Arrayint();
            OnNurbsSurface surface = grip == null || grip.m_grip_owner == null ? null : grip.m_grip_owner.NurbsSurface();
            if (surface == null || !grip.GetSurfaceCVIndices(ref own) || own.Count() < 2)
                return new int[0, 2];
            int gi = own[0], gj = own[1];
            On3dPoint at = surface.CV(gi, gj);
            List<int[]> found = new List<int[]> { new[] { gi, gj } };
            for (int i = 0; i < surface.CVCount(0); i++)
            {
                for (int j = 0; j < surface.CVCount(1); j++)
                {
                    if ((i != gi || j != gj) && surface.CV(i, j).DistanceTo(at) <= Tolerance)
                        found.Add(new[] { i, j });
                }
            }
            int[,] result = new int[found.Count, 2];
            for (int k = 0; k < found.Count; k++)
            {
                result[k, 0] = found[k][0];
                result[k, 1] = found[k][1];
            }
            return result;
        }

        /// <summary>
        /// Picks one index pair from each grip that lie on the same control point row or column
        /// (same u or same v) and writes them as rows 0 and 1 of indexList; false when none do.
        /// </summary>
        public static bool GetIndexRange(int[,] first, int[,] second, ref int[,] indexList)
        {
            for (int a = 0; a < first.GetLength(0); a++)
            {
                for (int b = 0; b < second.GetLength(0); b++)
                {
                    bool sameU = first[a, 0] == second[b, 0];
                    bool sameV = first[a, 1] == second[b, 1];
                    if (sameU != sameV)
                    {
                        if (indexList == null)
                            indexList = new int[2, 2];
                        indexList[0, 0] = first[a, 0];
                        indexList[0, 1] = first[a, 1];
                        indexList[1, 0] = second[b, 0];
                        indexList[1, 1] = second[b, 1];
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
