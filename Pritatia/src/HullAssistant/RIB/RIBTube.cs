using System;
using RMA.OpenNURBS;

namespace Pritatia.HullAssistant.RIB
{
    /// <summary>
    /// The inflatable tube of a RIB: a circular section swept along the sheer line of the hull
    /// net, resting on the sheer and tapering toward the ends.
    /// </summary>
    public static class RIBTube
    {
        private const int SectionPoints = 9;

        /// <summary>The tube as a NURBS surface; side &lt; 0 mirrors it to port.</summary>
        public static OnNurbsSurface Build(On3dPoint[,] net, double radius, double endFactor, double side)
        {
            int cols = net.GetLength(0), rows = net.GetLength(1);
            OnNurbsSurface tube = new OnNurbsSurface(3, false, Math.Min(4, cols), 4, cols, SectionPoints);
            for (int i = 0; i < cols; i++)
            {
                double u = (double)i / (cols - 1);
                // Full radius amidships, endFactor times it at the transom and the stem.
                double r = radius * (endFactor + (1 - endFactor) * Math.Sin(Math.PI * u));
                On3dPoint sheer = net[i, rows - 1];
                double cy = sheer.y, cz = sheer.z + r;
                for (int k = 0; k < SectionPoints; k++)
                {
                    double a = 2 * Math.PI * k / (SectionPoints - 1);
                    tube.SetCV(i, k, new On3dPoint(sheer.x, side * (cy + r * Math.Cos(a)), cz + r * Math.Sin(a)));
                }
            }
            tube.SetUserString("Name", side > 0 ? "Tube Stbd" : "Tube Port");
            return tube;
        }
    }
}
