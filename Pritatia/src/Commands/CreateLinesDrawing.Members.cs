using System.Collections.Generic;
using Pritatia.Stability;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Commands
{
    /// <summary>
    /// The page layout fields and curve label shared by the lines drawing parts, with the small
    /// members that hand on to the named members of the other CreateLinesDrawing parts.
    /// </summary>
    public partial class CreateLinesDrawing
    {
        /// <summary>Scale from the form's unit system to the page units.</summary>
        private double pageUnitScale;

        /// <summary>Label text of the curve being drawn.</summary>
        private string curveLabel;

        /// <summary>Lower-left corners of the plan, profile and body view boxes on the page.</summary>
        private On2dPoint[] viewBoxLowerLeft = new On2dPoint[3];

        /// <summary>Upper-right corners of the plan, profile and body view boxes on the page.</summary>
        private On2dPoint[] viewBoxUpperRight = new On2dPoint[3];

        /// <summary>Lower-left corner of a view box.</summary>
        private On2dPoint pageViewBoxLowerLeft(int view)
        {
            return viewBoxLowerLeft[view];
        }

        private bool ComputeDesignHydrostatics(out IHydrostatics hydrostatics)
        {
            return TryGetHydrostatics(out hydrostatics);
        }

        private static void Add3DText(double textHeight, string text, OnPlane plane, On3dmObjectAttributes objectAttributes)
        {
            AddText(textHeight, text, plane, objectAttributes);
        }
    }
}
