/*
 * Interactive point picker that moves one of three apex points of the hull assistant as the mouse
 * moves. Call SetTarget first to choose the apex. Each mouse move writes the point into the
 * assistant, copies the assistant's parameters back into the wizard form and reruns its
 * CheckedChanged handler. The dynamic draw pass then renders any preview breps in the tracking
 * color, shaded or as wires depending on the viewport.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Pritatia;

	partial class ApexPointGetter : GetPoint
	{
		private DevHullWizardForm wizardForm;
		private int apexIndex;

    private bool hasPreview=false;

    private System.Collections.Generic.List<Brep> previewBreps;

		public ApexPointGetter(DevHullWizardForm form)
		  : base()
		{
      this.wizardForm = form;
			this.previewBreps = new List<Brep>();
		}

		public void SetTarget(int index)
		{
			apexIndex = index;
		}

		/// <summary>
		/// Index 0 sets TopApex, 1 MidApex and 2 BottomApex; any other index changes no apex but
		/// still refreshes the form.
		/// </summary>
		private bool UpdateApex(Point3d point)
		{
			switch (apexIndex)
			{
				case 0:
					wizardForm.Assistant.TopApex = point;
					break;
				case 1:
					wizardForm.Assistant.MidApex = point;
					break;
				case 2:
					wizardForm.Assistant.BottomApex = point;
					break;
			}
			this.previewBreps.Clear();
			wizardForm.Parameters = wizardForm.Assistant.Parameters;
			wizardForm.CheckedChanged(null, new EventArgs());
			return this.previewBreps.Count > 0;
		}

		protected override void OnMouseMove(GetPointMouseEventArgs e)
		{
			Point3d point = new Point3d(e.Point.X, e.Point.Y, e.Point.Z);
			hasPreview = UpdateApex(point);
			base.OnMouseMove(e);
		}

		protected override void OnDynamicDraw(GetPointDrawEventArgs e)
		{
			if (hasPreview)
			{
				System.Drawing.Color color = Rhino.ApplicationSettings.AppearanceSettings.TrackingColor;
				foreach (Brep brep in this.previewBreps)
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
