/*
 * Refreshes the real-time hydrostatics and section area curve dock bars while objects are being
 * moved. UpdateHydros first hides any bar whose real-time feature is switched off, and returns if
 * both features are off. It then finds the design simulation of the stability study and gives each
 * displacer component the brep of its moved copy from movedGripOwners as a preview. It runs the
 * simulation and pushes the first hydrostatics result to the bars, creating and showing them as
 * needed. The finally block ends every preview that was started, and Dispose releases the designer
 * components.
 */
using Norsavan.ProductModel;
using Pritatia.PlugIn;
using Pritatia.Stability;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using RMA.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleLio.ProductModel;
using IHydrostatics = Pritatia.Stability.IHydrostatics;
using IStabilitySimulation = Pritatia.Stability.IStabilitySimulation;

namespace Pritatia.Forms
{
	public partial class MoveObjectUserControl : UserControl
	{
		public void UpdateHydros()
		{
			IStabilityConcept stabilityConcept = null;
			// Hides the hydrostatics bar when real-time hydrostatics is off but the bar exists and
			// is visible; passing false to ShowDockBar hides it.
			if (!OrcaManager.Instance.GetRTHydrostatics() && plugInData.RtHydroBar != null && MRhinoDockBarManager.IsDockBarVisible(RealTimeHydrostaticsBar.BarId()))
			{
				MRhinoDockBarManager.ShowDockBar(RealTimeHydrostaticsBar.BarId(), false, false);
			}
			if (!OrcaManager.Instance.GetRTSectionAreaCurve() && plugInData.RtSacBar != null && MRhinoDockBarManager.IsDockBarVisible(RealTimeSectionAreaCurveBar.BarId()))
			{
				MRhinoDockBarManager.ShowDockBar(RealTimeSectionAreaCurveBar.BarId(), false, false);
			}
			// Neither bar is wanted, so no simulation is run.
			if (!OrcaManager.Instance.GetRTSectionAreaCurve() && !OrcaManager.Instance.GetRTHydrostatics())
			{
				return;
			}
			// Only components that actually received a preview are added here, and the finally
			// block ends previews from this same list, so it is declared outside the try.
			List<IDisplacer> displacers = new List<IDisplacer>();
			bool hydroBarUpdated = false;
			try
			{
				IStabilitySimulation designSimulation = null;
				if (plugInData != null && plugInData.StabilityStudy != null)
				{
					// Only the first simulation flagged IsDesign is used; with no study, or no
					// design simulation, the method returns without touching the bars.
					foreach (IStabilitySimulation simulation in plugInData.StabilityStudy.Simulations)
					{
						if (simulation.IsDesign)
						{
							designSimulation = simulation;
							break;
						}
					}
				}
				if (designSimulation == null)
				{
					return;
				}
				// While the hydrostatics bar is hidden, the unmoved geometry is run once first so
				// the bar can be initialised with SetResult before it is shown. hydroBarUpdated
				// records that this happened.
				if (!MRhinoDockBarManager.IsDockBarVisible(RealTimeHydrostaticsBar.BarId()))
				{
					designSimulation.PlaySynchronously();
					// Results[0].Results[0] is the first hydrostatics record, so both nested lists
					// must be non-empty before it is read.
					if (designSimulation.Succeeded && designSimulation.Results.Count > 0 && designSimulation.Results[0].Results.Count > 0)
					{
						IHydrostatics initialHydrostatics = designSimulation.Results[0].Results[0];
						if (OrcaManager.Instance.GetRTHydrostatics())
						{
							if (plugInData.RtHydroBar == null)
							{
								plugInData.RtHydroBar = new RealTimeHydrostaticsBar(RealTimeHydrostaticsBar.BarId(), "Real-time Hydrostatics");
								MRhinoDockBarManager.CreateRhinoDockBar(plugInData.OrcaPlugIn, plugInData.RtHydroBar, true, MRhinoUiDockBar.DockLocation.right, MRhinoUiDockBar.DockStyle.left | MRhinoUiDockBar.DockStyle.right, new Point(0, 0));
							}
							plugInData.RtHydroBar.SetResult(initialHydrostatics);
							hydroBarUpdated = true;
						}
					}
				}
				stabilityConcept = designSimulation.Concept as IStabilityConcept;
				if (stabilityConcept != null)
				{
					foreach (IDisplacer displacer in stabilityConcept.EnumerateDisplacers())
					{
						IOrcaComponent orcaComponent = displacer as IOrcaComponent;
						if (orcaComponent == null)
						{
							continue;
						}
						// For each displacer, entries are skipped until one whose owner id matches
						// the component's Rhino object id and has both an owner and a moved copy
						// that cast to brep objects with breps; the break below then stops the
						// search even if no preview was set.
						foreach (MoveObjectUserControl.MovedGripOwner movedObject in movedGripOwners)
						{
							if (movedObject.Owner == null || movedObject.OwnerId != orcaComponent.RhinoObjectId() || movedObject.MovedCopy == null)
							{
								continue;
							}
							MRhinoBrepObject sourceObject = MRhinoBrepObject.Cast(movedObject.Owner);
							if (sourceObject == null)
							{
								continue;
							}
							MRhinoBrepObject targetObject = MRhinoBrepObject.Cast(movedObject.MovedCopy);
							if (targetObject == null)
							{
								continue;
							}
							OnBrep sourceBrep = new OnBrep(sourceObject.Brep());
							// The moved object's brep may be null, in which case this entry is
							// skipped.
							OnBrep targetBrep = targetObject.Brep() == null ? null : new OnBrep(targetObject.Brep());
							if (sourceBrep == null || targetBrep == null)
							{
								continue;
							}
							// Only single-face breps are substituted, and when that face is
							// reversed the target is flipped so its orientation matches the
							// source; a source with several faces is skipped but still ends the
							// search for this displacer.
							if (sourceBrep.m_F.Count() == 1)
							{
								if (sourceBrep.m_F[0].m_bRev)
								{
									targetBrep.Flip();
								}
								orcaComponent.ShowPreview(targetBrep);
								displacers.Add(displacer);
							}
							break;
						}
					}
				}
				// No moved geometry was substituted, so there is nothing new to compute.
				if (displacers.Count <= 0)
				{
					return;
				}
				// Second run, now with the previews standing in for the original displacer
				// geometry.
				designSimulation.PlaySynchronously();
				if (!designSimulation.Succeeded || designSimulation.Results.Count <= 0 || designSimulation.Results[0].Results.Count <= 0)
				{
					return;
				}
				IHydrostatics hydrostatics = designSimulation.Results[0].Results[0];
				if (OrcaManager.Instance.GetRTHydrostatics())
				{
					if (plugInData.RtHydroBar == null)
					{
						// The bar is created on first use, docked on the right and allowed to dock
						// left or right.
						plugInData.RtHydroBar = new RealTimeHydrostaticsBar(RealTimeHydrostaticsBar.BarId(), "Real-time Hydrostatics");
						MRhinoDockBarManager.CreateRhinoDockBar(plugInData.OrcaPlugIn, plugInData.RtHydroBar, true, MRhinoUiDockBar.DockLocation.right, MRhinoUiDockBar.DockStyle.left | MRhinoUiDockBar.DockStyle.right, new Point(0, 0));
						plugInData.RtHydroBar.SetResult(hydrostatics);
					}
					else
					{
						plugInData.RtHydroBar.SetResult(hydrostatics);
					}
					if (!MRhinoDockBarManager.IsDockBarVisible(RealTimeHydrostaticsBar.BarId()))
					{
						// SetResult runs here only if the first pass did not already initialise the
						// bar.
						if (!hydroBarUpdated)
						{
							plugInData.RtHydroBar.SetResult(hydrostatics);
						}
						MRhinoDockBarManager.ShowDockBar(RealTimeHydrostaticsBar.BarId(), true, false);
					}
				}
				if (OrcaManager.Instance.GetRTSectionAreaCurve())
				{
					if (plugInData.RtSacBar == null)
					{
						plugInData.RtSacBar = new RealTimeSectionAreaCurveBar(RealTimeSectionAreaCurveBar.BarId(), "Real-time Section Area Curve");
						MRhinoDockBarManager.CreateRhinoDockBar(plugInData.OrcaPlugIn, plugInData.RtSacBar, true, MRhinoUiDockBar.DockLocation.right, MRhinoUiDockBar.DockStyle.left | MRhinoUiDockBar.DockStyle.right, new Point(0, 0));
						// The third argument is true only when the bar has just been created and
						// false on later updates; the target curve comes from the simulation.
						plugInData.RtSacBar.ShowResults(hydrostatics, designSimulation.TargetSac, true);
					}
					else
					{
						plugInData.RtSacBar.ShowResults(hydrostatics, designSimulation.TargetSac, false);
					}
					if (!MRhinoDockBarManager.IsDockBarVisible(RealTimeSectionAreaCurveBar.BarId()))
					{
						MRhinoDockBarManager.ShowDockBar(RealTimeSectionAreaCurveBar.BarId(), true, false);
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are only written to the console, and the finally block still runs.
				Console.WriteLine(ex.Message);
			}
			finally
			{
				// Every displacer in the list had ShowPreview called on it, so each gets EndPreview here. An early
				// return after substitution still reaches this block, so no component is left on
				// moved geometry.
				if (stabilityConcept != null && displacers != null)
				{
					using (IEnumerator<IDisplacer> enumerator = displacers.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							IOrcaComponent orcaComponent = enumerator.Current as IOrcaComponent;
							if (orcaComponent != null)
							{
								orcaComponent.EndPreview();
							}
						}
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Designer components are disposed only on explicit disposal, before the base control
			// releases its own resources.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
