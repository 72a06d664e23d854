using System.Collections.Generic;
using Pritatia.Stability;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Commands
{
    /// <summary>
    /// The fields and member names the lines drawing code calls by number, joined to the named
    /// members of the other CreateLinesDrawing parts that do the work.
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

        private void method_2()
        {
            UpdateHydrostatics();
        }

        private bool ComputeDesignHydrostatics(out IHydrostatics hydrostatics)
        {
            return TryGetHydrostatics(out hydrostatics);
        }

        private void method_3(string name, ref double drawScaleRatio, ref MRhinoPageView pageView)
        {
            UpdateLayoutAndScale(name, ref drawScaleRatio, ref pageView);
        }

        private OnXform[] method_4(double drawScaleRatio)
        {
            return Translate(drawScaleRatio);
        }

        private OnPlaneSurface method_5(int lineNum)
        {
            return CreateCuttingPlane(lineNum);
        }

        private void method_7(OnXform[] xForms)
        {
            CreateOutlineLines(xForms);
        }

        private void method_8(OnXform[] xForms)
        {
            CreateChineLines(xForms);
        }

        private void method_9(int view, ref OnCurve curve, ref OnCurveArray trimCurves, ref OnCurveArray intersectionCurves, OnPlane projectionPlane, OnXform[] xForms)
        {
            TranslateCurve(view, ref curve, ref trimCurves, ref intersectionCurves, projectionPlane, xForms);
        }

        private void method_10(OnXform xform, int viewIndex)
        {
            Insert2dViewPortLayout(xform, viewIndex);
        }

        /// <summary>Classifies a planar curve by its plane (station, buttock, waterline, diagonal) and sets its label.</summary>
        private void method_11(MRhinoObject rhinoObject, OnPlane plane)
        {
            Plot3DTitle(rhinoObject, plane);
        }

        private void method_12(OnCurve curve, ref OnCurveArray pieces)
        {
            SplitAtMidship(curve, ref pieces);
        }

        private void method_13(OnCurveArray curves, ref OnCurveArray oppositeCurves, ref OnCurveArray alignedCurves)
        {
            SeparateByMidship(curves, ref oppositeCurves, ref alignedCurves);
        }

        private void method_15(OnCurve curve, int viewIndex)
        {
            AddSectionLeader(curve, viewIndex);
        }

        private void method_17()
        {
            CreateLabelDimensions();
        }

        private void method_18(List<Rhino.Geometry.Leader> leaders, double x, double y, double height, int dimStyleIndex)
        {
            AddLeadersInColumns(leaders, x, y, height, dimStyleIndex);
        }

        private void method_19(MRhinoObject rhinoObject, OnCurveArray curves, OnCurveArray otherCurves, int curveType)
        {
            AddSectionCurves(rhinoObject, curves, otherCurves, curveType);
        }

        private void method_20(MRhinoObject rhinoObject, OnCurveArray curves, OnCurveArray otherCurves, int curveType)
        {
            AddDiagonalCurves(rhinoObject, curves, otherCurves, curveType);
        }

        private bool method_21(OnCurveArray curves, OnCurveArray otherCurves, OnColor color, int layerIndex)
        {
            return AddCurves(curves, otherCurves, color, layerIndex);
        }

        private IStabilitySimulation method_22()
        {
            return FindDesignSimulation();
        }

        private static bool smethod_0(OnCurveArray firstCurves, OnCurveArray secondCurves, ref OnCurve mergedCurve)
        {
            return MergeCurves(firstCurves, secondCurves, ref mergedCurve);
        }

        private static void smethod_1(double textHeight, string text, OnPlane plane, On3dmObjectAttributes objectAttributes)
        {
            AddText(textHeight, text, plane, objectAttributes);
        }

        private static void Add3DText(double textHeight, string text, OnPlane plane, On3dmObjectAttributes objectAttributes)
        {
            AddText(textHeight, text, plane, objectAttributes);
        }
    }
}
