using System;
using System.Collections.Generic;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// The panels of one developable strake region: break points across the region (fractions
    /// between 0 and 1, one fewer than panels), and each panel's shape and apex height.
    /// </summary>
    [Serializable]
    public class DevStrake : ICloneable
    {
        public DevStrake()
        {
            BreakPts = new List<double>();
            Shapes = new List<PanelShape>();
            ApexHts = new List<double>();
        }

        /// <summary>A strake of the given number of equal flat panels.</summary>
        public DevStrake(int panels) : this()
        {
            panels = Math.Max(1, panels);
            for (int i = 0; i < panels; i++)
            {
                Shapes.Add(PanelShape.Flat);
                ApexHts.Add(1.0);
                if (i > 0)
                    BreakPts.Add((double)i / panels);
            }
        }

        public List<double> BreakPts { get; set; }

        public List<PanelShape> Shapes { get; set; }

        public List<double> ApexHts { get; set; }

        /// <summary>Start and end fraction of panel k.</summary>
        public void PanelRange(int k, out double start, out double end)
        {
            start = k == 0 ? 0.0 : BreakPts[k - 1];
            end = k >= BreakPts.Count ? 1.0 : BreakPts[k];
        }

        public object Clone()
        {
            DevStrake copy = new DevStrake();
            copy.BreakPts.AddRange(BreakPts);
            copy.Shapes.AddRange(Shapes);
            copy.ApexHts.AddRange(ApexHts);
            return copy;
        }
    }
}
