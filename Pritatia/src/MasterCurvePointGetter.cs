/*
 * Interactive point picker that drags one control point of one of three NURBS curves held by the
 * hull assistant. Call SetTarget first to pick the control point index and the curve: 0 is the
 * inner master, 1 the outer master and 2 the shear curve. On each mouse move the curve is
 * duplicated, the point replaced and the copy assigned back. The wizard's parameters are then
 * refreshed and its CheckedChanged handler rerun. Construction geometry is shown either as the
 * form's checkbox dictates or limited by flags for the edited curve.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Pritatia;

	class MasterCurvePointGetter : GetPoint
	{
		private DevHullWizardForm wizardForm;
		private int pointIndex;
		private int curveIndex;
		private bool hasPreview = false;
		private List<GeometryBase> previewGeometry;

		public MasterCurvePointGetter(DevHullWizardForm form)
		  : base()
		{
			wizardForm = form;
			this.previewGeometry = new List<GeometryBase>();
		}

		public void SetTarget(int pointIndex, int curveIndex)
		{
			this.pointIndex = pointIndex;
			this.curveIndex = curveIndex;
		}

		private bool UpdateCurve(Point3d point)
		{
			switch (curveIndex)
			{
				case 0:
					// The curve is edited on a duplicate and then reassigned rather than changed
					// in place, so the assistant's property setter runs with the new curve; the
					// cast expects the stored curve to be a NurbsCurve.
					NurbsCurve innerMasterCurve = (NurbsCurve)wizardForm.Assistant.InnerMasterCurve.DuplicateCurve();
					innerMasterCurve.Points.SetPoint(this.pointIndex, point);
					wizardForm.Assistant.InnerMasterCurve = innerMasterCurve;
					break;
				case 1:
					NurbsCurve outerMasterCurve = (NurbsCurve)wizardForm.Assistant.OuterMasterCurve.DuplicateCurve();
					outerMasterCurve.Points.SetPoint(pointIndex, point);
					wizardForm.Assistant.OuterMasterCurve = outerMasterCurve;
					break;
				case 2:
					NurbsCurve shearCurve = (NurbsCurve)wizardForm.Assistant.ShearCurve.DuplicateCurve();
					shearCurve.Points.SetPoint(pointIndex, point);
					wizardForm.Assistant.ShearCurve = shearCurve;
					break;
			}
			this.previewGeometry.Clear();
			wizardForm.Parameters = wizardForm.Assistant.Parameters;
			wizardForm.CheckedChanged(null, new System.EventArgs());
			return this.previewGeometry.Count > 0;
		}

		protected override void OnMouseMove(GetPointMouseEventArgs e)
		{
			Point3d point = new Point3d(e.Point.X, e.Point.Y, e.Point.Z);
			hasPreview = UpdateCurve(point);
			if (wizardForm._chkShowGeo.Checked)
			{
				wizardForm.ToggleConstructionGeometry();
			}
			else
			{
				// With the checkbox off, the first three flags are false and only the flag
				// matching curveIndex is true; for example, curveIndex 2 passes false, false,
				// false, false, false, true.
				wizardForm.ToggleConstructionGeometry(false, false, false, this.curveIndex == 0, this.curveIndex == 1, this.curveIndex == 2);
			}
			base.OnMouseMove(e);
		}

		protected override void OnDynamicDraw(GetPointDrawEventArgs e)
		{
			if (hasPreview)
			{
				System.Drawing.Color color = Rhino.ApplicationSettings.AppearanceSettings.TrackingColor;
				foreach (Brep brep in this.previewGeometry)
				{
					if ((object)brep == null)
					{
						continue;
					}
					if (e.Display.DisplayPipelineAttributes.ShadingEnabled)
					{
						e.Display.DrawBrepShaded(brep, new Rhino.Display.DisplayMaterial(color));
					}
					else
					{
						e.Display.DrawBrepWires(brep, color);
					}
				}
			}
			base.OnDynamicDraw(e);
		}
	}
