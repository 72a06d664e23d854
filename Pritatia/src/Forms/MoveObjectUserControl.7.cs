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
		/// <summary>
		/// Re-runs the design simulation against the moved hull geometry and refreshes the
		/// real-time hydrostatics and section-area bars. Component geometry is swapped for the
		/// moved breps only for the second run and restored in the finally block, even when a step
		/// throws.
		/// </summary>
		public void UpdateHydros()
		{
			IStabilityConcept stabilityConcept = null;
			// Hides a bar whose display option is switched off, even when both options are off and
			// the method returns straight after.
			if (!OrcaManager.b().k() && pritatiaPlugInData_0.RtHydroBar != null && MRhinoDockBarManager.IsDockBarVisible(Class1.smethod_0()))
			{
				MRhinoDockBarManager.ShowDockBar(Class1.smethod_0(), false, false);
			}
			if (!OrcaManager.b().l() && pritatiaPlugInData_0.RtSacBar != null && MRhinoDockBarManager.IsDockBarVisible(Class2.smethod_0()))
			{
				MRhinoDockBarManager.ShowDockBar(Class2.smethod_0(), false, false);
			}
			if (!OrcaManager.b().l() && !OrcaManager.b().k())
			{
				return;
			}
			List<IDisplacer> displacers = new List<IDisplacer>();
			bool hydroBarUpdated = false;
			try
			{
				IStabilitySimulation designSimulation = null;
				if (pritatiaPlugInData_0 != null && pritatiaPlugInData_0.StabilityStudy != null)
				{
					foreach (IStabilitySimulation simulation in pritatiaPlugInData_0.StabilityStudy.Simulations)
					{
						if (simulation.IsDesign)
						{
							designSimulation = simulation;
							break;
						}
					}
				}
				// No design simulation means nothing to show, so neither bar is touched.
				if (designSimulation == null)
				{
					return;
				}
				// While the hydrostatics bar is hidden, the unmoved geometry is run once first so
				// the bar can be initialised with method_1 before it is shown. hydroBarUpdated
				// records that this happened.
				if (!MRhinoDockBarManager.IsDockBarVisible(Class1.smethod_0()))
				{
					designSimulation.PlaySynchronously();
					if (designSimulation.Succeeded && designSimulation.Results.Count > 0 && designSimulation.Results[0].Results.Count > 0)
					{
						IHydrostatics initialHydrostatics = designSimulation.Results[0].Results[0];
						if (OrcaManager.b().k())
						{
							if (pritatiaPlugInData_0.RtHydroBar == null)
							{
								pritatiaPlugInData_0.RtHydroBar = new Class1(Class1.smethod_0(), "Real-time Hydrostatics");
								MRhinoDockBarManager.CreateRhinoDockBar(pritatiaPlugInData_0.OrcaPlugIn, pritatiaPlugInData_0.RtHydroBar, true, MRhinoUiDockBar.DockLocation.right, MRhinoUiDockBar.DockStyle.left | MRhinoUiDockBar.DockStyle.right, new Point(0, 0));
							}
							pritatiaPlugInData_0.RtHydroBar.method_1(initialHydrostatics);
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
						foreach (MoveObjectUserControl.Class12 movedObject in list_2)
						{
							if (movedObject.mrhinoObject_0 == null || movedObject.guid_0 != orcaComponent.ad() || movedObject.mrhinoObject_1 == null)
							{
								continue;
							}
							MRhinoBrepObject sourceObject = MRhinoBrepObject.Cast(movedObject.mrhinoObject_0);
							if (sourceObject == null)
							{
								continue;
							}
							MRhinoBrepObject targetObject = MRhinoBrepObject.Cast(movedObject.mrhinoObject_1);
							if (targetObject == null)
							{
								continue;
							}
							OnBrep sourceBrep = new OnBrep(sourceObject.Brep());
							OnBrep targetBrep = targetObject.Brep() == null ? null : new OnBrep(targetObject.Brep());
							if (sourceBrep == null || targetBrep == null)
							{
								continue;
							}
							// Only single-face breps are substituted. A multi-face source is
							// skipped but still ends the search for this displacer through the
							// break below.
							if (sourceBrep.m_F.Count() == 1)
							{
								// If the source face is reversed, the moved brep is flipped so its
								// orientation matches the original and the displaced volume keeps
								// its sign.
								if (sourceBrep.m_F[0].m_bRev)
								{
									targetBrep.Flip();
								}
								orcaComponent.af(targetBrep);
								displacers.Add(displacer);
							}
							break;
						}
					}
				}
				// When no displacer matched a moved object, the second run is skipped and the bars
				// keep their current values.
				if (displacers.Count <= 0)
				{
					return;
				}
				designSimulation.PlaySynchronously();
				if (!designSimulation.Succeeded || designSimulation.Results.Count <= 0 || designSimulation.Results[0].Results.Count <= 0)
				{
					return;
				}
				IHydrostatics hydrostatics = designSimulation.Results[0].Results[0];
				if (OrcaManager.b().k())
				{
					if (pritatiaPlugInData_0.RtHydroBar == null)
					{
						pritatiaPlugInData_0.RtHydroBar = new Class1(Class1.smethod_0(), "Real-time Hydrostatics");
						MRhinoDockBarManager.CreateRhinoDockBar(pritatiaPlugInData_0.OrcaPlugIn, pritatiaPlugInData_0.RtHydroBar, true, MRhinoUiDockBar.DockLocation.right, MRhinoUiDockBar.DockStyle.left | MRhinoUiDockBar.DockStyle.right, new Point(0, 0));
						pritatiaPlugInData_0.RtHydroBar.method_1(hydrostatics);
					}
					else
					{
						pritatiaPlugInData_0.RtHydroBar.method_0(hydrostatics);
					}
					if (!MRhinoDockBarManager.IsDockBarVisible(Class1.smethod_0()))
					{
						// method_1 runs here only if the first pass did not already initialise the
						// bar.
						if (!hydroBarUpdated)
						{
							pritatiaPlugInData_0.RtHydroBar.method_1(hydrostatics);
						}
						MRhinoDockBarManager.ShowDockBar(Class1.smethod_0(), true, false);
					}
				}
				if (OrcaManager.b().l())
				{
					if (pritatiaPlugInData_0.RtSacBar == null)
					{
						pritatiaPlugInData_0.RtSacBar = new Class2(Class2.smethod_0(), "Real-time Section Area Curve");
						MRhinoDockBarManager.CreateRhinoDockBar(pritatiaPlugInData_0.OrcaPlugIn, pritatiaPlugInData_0.RtSacBar, true, MRhinoUiDockBar.DockLocation.right, MRhinoUiDockBar.DockStyle.left | MRhinoUiDockBar.DockStyle.right, new Point(0, 0));
						// The final true argument is passed only when the bar has just been
						// created. An existing bar receives false.
						pritatiaPlugInData_0.RtSacBar.method_0(hydrostatics, designSimulation.TargetSac, true);
					}
					else
					{
						pritatiaPlugInData_0.RtSacBar.method_0(hydrostatics, designSimulation.TargetSac, false);
					}
					if (!MRhinoDockBarManager.IsDockBarVisible(Class2.smethod_0()))
					{
						MRhinoDockBarManager.ShowDockBar(Class2.smethod_0(), true, false);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure is written to the console and swallowed, so a move never fails
				// because the hydrostatics refresh failed.
				Console.WriteLine(ex.Message);
			}
			finally
			{
				// Every displacer in the list had af called on it, so each gets ag here. An early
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
								orcaComponent.ag();
							}
						}
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && icontainer_0 != null)
			{
				icontainer_0.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
