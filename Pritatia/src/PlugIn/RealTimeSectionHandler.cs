/*
 * Handles the native preview callback for an object being edited: it draws the sections of the
 * previewed geometry through a display conduit and reruns the design hydrostatics simulation with
 * that geometry swapped in. The public UnmanagedCallback wraps the native pointers and runs
 * PointSetUpdate, then UpdateHydrostatics. A nonzero finalize flag marks the end of a preview; it
 * disables the conduit, clears the cached plane list and restores each matching displacer's own
 * geometry. DisplaySimulationResults creates the dock bars on demand, runs the simulation
 * synchronously and switches real-time hydrostatics off if the run fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RMA.Rhino;
using RMA.OpenNURBS;
using RMA.UI;

using Norsavan.ProductModel;
using Pritatia.Stability;
using Pritatia.Utilities;
using Pritatia.Geometry;
using FenleLio.ProductModel;
using FenleLio.Geometry;
using IStabilitySimulation = Pritatia.Stability.IStabilitySimulation;

namespace Pritatia.PlugIn
{
    public class RealTimeSectionHandler
    {
        private PritatiaPlugInData m_plugin;
        /// <summary>
        /// Builds the sorted planes lazily from the visible sections only and caches them until
        /// RedrawPointSets sets this to null; for example, with three sections of which two are
        /// visible, two planes go to GetSortedPlanes.
        /// </summary>
        public IList<IList<IPlane>> SortedPlaneList
        {
            get
            {
                // A null cache is rebuilt on every read, so if GetSortedPlanes returns null the
                // planes are recomputed on the next access.
                if (m_sortedPlaneList != null)
                    return m_sortedPlaneList;
                var planes = new List<IPlane>();
                foreach (var section in m_plugin.SectionList.Sections())
                {
                    if (!section.IsVisible)
                        continue;
                    var origin = GeometryConverter.ToOn3dPoint(section.Origin);
                    // Each plane takes the section origin as a vector together with the section's
                    // signed distance to the centerplane.
                    var plane = new FenleLio.Geometry.Plane(new FenleLio.Geometry.Vector3d(origin.x, origin.y, origin.z), section.SignedDistanceToCenterplane);
                    planes.Add(plane);
                }
                var quad2Tri = new SliceQuadTriMesh();
                m_sortedPlaneList = quad2Tri.GetSortedPlanes(planes);
                if (m_sortedPlaneList == null)
                    return null;
                return m_sortedPlaneList;

            }
            set { m_sortedPlaneList = value; }
        }

        /// <summary>
        /// Null means the planes have not been built since the last reset.
        /// </summary>
        private IList<IList<IPlane>> m_sortedPlaneList = null;
        /// <summary>
        /// Holds either point arrays from the mesh path or coloured curves from the brep path; each
        /// update fills one and nulls the other, so only one kind is drawn.
        /// </summary>
        private ConduitClass m_displayConduit = new ConduitClass();

        public RealTimeSectionHandler(PritatiaPlugInData plugin)
        {
            m_plugin = plugin;
        }

        /// <summary>
        /// Entry point from native code; any nonzero finalize byte becomes manageLifetime, which
        /// tells both update steps that the preview is ending.
        /// </summary>
        public void UnmanagedCallback(IntPtr unmanaged_o, IntPtr unmanaged_brepForm, byte finalize)
        {
            bool manageLifetime = (finalize != 0);
            MRhinoObject mhObject = MRhinoObject.WrapNativePointer(unmanaged_o, true, false);
            OnBrep onBrep = OnBrep.WrapNativePointer(unmanaged_brepForm, false, true);
            UnmanagedCallback(mhObject, onBrep, manageLifetime);
        }
        /// <summary>
        /// Sections are updated before hydrostatics. The catch writes any exception to the console,
        /// so it does not propagate back out of the native callback.
        /// </summary>
        private void UnmanagedCallback(MRhinoObject mrhinoObject, OnBrep onBrep, bool manageLifetime)
        {
            try
            {
                if (m_plugin.PointsOnPreviewCallbacksDisabled)
                    return;

                PointSetUpdate(mrhinoObject, onBrep, manageLifetime);
                UpdateHydrostatics(mrhinoObject, onBrep, manageLifetime);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception thrown in real-time section handler callback.\n" + e.Message);
            }
        }

        /// <summary>
        /// Returns a brep directly if the object is one; a surface is converted with BrepForm, or
        /// else wrapped as a new one-face brep; any other object gives null.
        /// </summary>
        private OnBrep GetBrepForm(OnObject theObject)
        {
            var brep = OnBrep.Cast(theObject);
            if (brep != null)
                return brep;
            var surface = OnSurface.Cast(theObject);
            if (surface == null)
                return null;
            brep = surface.BrepForm();
            if (brep != null)
                return brep;
            brep = new OnBrep();
            brep.NewFace(surface);
            return brep;
        }

        //
        // Updates the section display conduit with the sections of the previewed object.
        //
        private void PointSetUpdate(MRhinoObject ro, OnBrep onBrep, bool manageLifetime)
        {
            MRhinoDoc doc = ro.Document();
            var layer = LayerUtilities.FindLayer(doc, "MisaDex Sections");
            // Returns only when the sections layer exists and is hidden; a missing layer does not
            // block the update.
            if (layer.IsValid() && !layer.IsVisible())
                return;

            if (!m_plugin.IsVisible(PritatiaPlugInData.Visible.Section))
                return;

            // Only objects registered in the section list are sectioned during preview.
            if (!m_plugin.SectionList.ContainsObject(ro.ModelObjectId()))
                return;

            // At the end of a preview no sections are computed: the conduit is turned off, the
            // plane cache is cleared and this object's document is redrawn.
            if (manageLifetime)
            {
                RedrawPointSets();
                doc.Redraw();
                return;
            }

            // Mesh path: the brep is meshed with the hull mesh parameters, quads are converted to
            // triangles and the triangles are sliced against the cached sorted planes.
            if (Pritatia.Utilities.OrcaManager.Instance.HullSpecial)
            {
                List<IOnMesh> meshArray = new List<IOnMesh>();

                if (onBrep != null)
                {
                    OnMesh[] midMesh = null;
                    try
                    {
                        // A meshing exception is written to the console and not rethrown.
                        onBrep.CreateMesh(Pritatia.Utilities.OrcaManager.Instance.HullMeshParameters, ref midMesh);
                    }
                    catch(Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    foreach (var m in midMesh)
                        meshArray.Add(m);
                }

                var pair = QuadToTriMesh.Quad2Tri(meshArray);
                // The two parts of the Quad2Tri result are passed together with SortedPlaneList,
                // which builds the planes on first use after a reset.
                var allSections = new SliceQuadTriMesh().GetAllSectionSegment(pair.Second, pair.First, this.SortedPlaneList);

                m_displayConduit.m_IListOfPointArray = allSections;
                m_displayConduit.m_SectionList = null;
            }
            else if (onBrep != null)
            {
                // Brep path: every section in the list is intersected, not only the visible ones
                // that SortedPlaneList uses, and each result is tagged with its section's colour.
                var sectionCurves = new List<Tuple<OnCurve, OnColor>>();

                foreach (var section in m_plugin.SectionList.Sections())
                {
                    var curveArray = new List<OnCurve>();
                    var polylines = new List<OnPolyline>();
                    var origine = GeometryConverter.ToOn3dPoint(section.Origin);
                    var normal = GeometryConverter.ToOn3dPoint(section.Normal);

                    List<IOnGeometry> listOfIOn = new List<IOnGeometry>();
                    listOfIOn.Add(onBrep);

                    var color = section.Color;
                    // The section plane is given by origin and normal; results arrive in two
                    // out-lists, curves and polylines.
                    SectionCurveGenerator.GetSectionCurve(listOfIOn, origine, normal, curveArray, polylines);

                    if (curveArray != null)
                    {
                        var polyArray = new List<Tuple<OnCurve, OnColor>>(curveArray.Count);
                        foreach (var curve in curveArray)
                        {
                            Tuple<OnCurve, OnColor> tuple = Tuple.Create<OnCurve, OnColor>(curve, color);
                            polyArray.Add(tuple);
                        }
                        sectionCurves.AddRange(polyArray);
                    }

                    if (polylines == null)
                        continue;
                    var nPolyArray = new List<Tuple<OnCurve, OnColor>>(polylines.Count);
                    foreach (OnPolyline polyline in polylines)
                    {
                        // Polylines are wrapped as polyline curves so both kinds fit in one list
                        // of curve and colour pairs.
                        Tuple<OnCurve, OnColor> tuple = Tuple.Create<OnCurve, OnColor>(new OnPolylineCurve(polyline), color);
                        nPolyArray.Add(tuple);
                    }
                    sectionCurves.AddRange(nPolyArray);
                }

                m_displayConduit.m_IListOfPointArray = null;
                m_displayConduit.m_SectionList = sectionCurves;
            }

            // Enabled only after the content is set. If onBrep is null and the mesh path is off,
            // the conduit keeps whatever it held before.
            EnableConduit();
        }

        private void UpdateHydrostatics(MRhinoObject o, OnBrep onBrep, bool manageLifetime)
        {
            // Each dock bar is hidden when its own feature is off; the method stops only when both
            // features are off.
            if (!Pritatia.Utilities.OrcaManager.Instance.RTHydrostatics)
                HideHydrostaticsDockBar();
            if (!Pritatia.Utilities.OrcaManager.Instance.RTSectionAreaCurve)
                HideSacDockBar();
            if (!Pritatia.Utilities.OrcaManager.Instance.RTHydrostatics && !Pritatia.Utilities.OrcaManager.Instance.RTSectionAreaCurve)
                return;

            IStabilitySimulation simulation = null;
            IStabilityConcept stabilityConcept = null;

            try
            {
                if (m_plugin != null && m_plugin.StabilityStudy != null)
                {
                    // The first simulation flagged as design is used; the rest are ignored.
                    foreach (ISimulation sim in m_plugin.StabilityStudy.Simulations)
                    {
                        IStabilitySimulation iStabilitySimulation = (IStabilitySimulation)sim;
                        if (iStabilitySimulation.IsDesign)
                        {
                            simulation = iStabilitySimulation;
                            break;
                        }
                    }
                }

                if (simulation != null)
                    stabilityConcept = simulation.Concept as IStabilityConcept;

                // When the preview ends this returns early, but the finally block still restores
                // the displacer geometry.
                if (manageLifetime || stabilityConcept == null)
                    return;

                // First display: designChange is true when both object and brep are present, and
                // DisplaySimulationResults then skips the run if the hydrostatics bar is already
                // visible.
                DisplaySimulationResults(simulation, o != null && onBrep != null);

                bool geometryReplaced = false;
                if (o != null)
                {
                    foreach (IDisplacer displacer in stabilityConcept.Displacers)
                    {
                        IOrcaComponent oc = displacer as IOrcaComponent;
                        // Only displacers whose stored object id matches the previewed object are
                        // changed.
                        if (oc == null || oc.mrhinoid() != o.Attributes().m_uuid)
                            continue;

                        OnBrep objectBrep = o.Geometry().BrepForm();
                        // Replacement is done only for objects whose brep form has exactly one
                        // face.
                        if (objectBrep == null || objectBrep.m_F.Count() != 1 || onBrep == null)
                            continue;

                        // If the original face is reversed, the preview brep is flipped so its
                        // orientation matches the stored face.
                        if (objectBrep.m_F[0].m_bRev)
                            onBrep.Flip();

                        oc.SetPreviewGeometry(onBrep);
                        geometryReplaced = true;
                    }
                }

                // Second display with designChange false, which actually runs the simulation on
                // the preview geometry.
                if (geometryReplaced)
                    DisplaySimulationResults(simulation, false);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                // Runs even after an exception, so the end of a preview always puts each matching
                // displacer's own geometry back.
                if (manageLifetime && stabilityConcept != null)
                {
                    foreach (IDisplacer displacer in stabilityConcept.Displacers)
                    {
                        IOrcaComponent oc = displacer as IOrcaComponent;
                        if (oc != null && o != null && oc.mrhinoid() == o.Attributes().m_uuid)
                            oc.RestoreGeometry();
                    }
                }
            }
        }

        /// <summary>
        /// Hides the bar only if it has been created and is currently visible.
        /// </summary>
        public void HideHydrostaticsDockBar()
        {
            if (m_plugin.RtHydroBar != null)
                if (MRhinoDockBarManager.IsDockBarVisible(HydrostaticsDockBar.DockBarId()))
                    MRhinoDockBarManager.ShowDockBar(HydrostaticsDockBar.DockBarId(), false, false);
        }

        /// <summary>
        /// Same rule as the hydrostatics bar, applied to the section area curve bar.
        /// </summary>
        public void HideSacDockBar()
        {
            if (m_plugin.RtSacBar != null)
                if (MRhinoDockBarManager.IsDockBarVisible(SectionAreaCurveDockBar.DockBarId()))
                    MRhinoDockBarManager.ShowDockBar(SectionAreaCurveDockBar.DockBarId(), false, false);
        }

        /// <summary>
        /// With no modifiedObjects the first design simulation is always displayed. Otherwise it is
        /// displayed only if some displacer id is in the set: modified {A, B} against displacers
        /// {C, B} displays; {A} against {C} does not.
        /// </summary>
        public void ShowDefaultHydrostaticsSimulationResult(ICollection<System.Guid> modifiedObjects = null)
        {
            if (!Pritatia.Utilities.OrcaManager.Instance.RTHydrostatics && !Pritatia.Utilities.OrcaManager.Instance.RTSectionAreaCurve)
                return;

            IStabilitySimulation simulation = null;

            if (m_plugin != null && m_plugin.StabilityStudy != null)
            {
                foreach (ISimulation sim in m_plugin.StabilityStudy.Simulations)
                {
                    IStabilitySimulation iStabilitySimulation = (IStabilitySimulation)sim;
                    if (iStabilitySimulation.IsDesign)
                    {
                        simulation = iStabilitySimulation;  // First design
                        break;
                    }
                }
            }

            if (simulation == null)
                return;

            bool displayResults = true;

            // Only display when one of the modified objects belongs to the design concept.
            if (modifiedObjects != null)
            {
                displayResults = false;
                IStabilityConcept stabilityConcept = simulation.Concept as IStabilityConcept;
                if (stabilityConcept != null)
                {
                    foreach (IDisplacer component in stabilityConcept.Displacers)
                    {
                        IOrcaComponent oc = component as IOrcaComponent;
                        if (oc != null)
                        {
                            if (modifiedObjects.Contains(oc.mrhinoid()))
                            {
                                displayResults = true;
                                break;
                            }
                        }

                    }
                }
            }

            if (displayResults)
                this.DisplaySimulationResults(simulation, false);
        }

        /// <summary>
        /// Runs the simulation and displays its results in the real-time dock bars
        /// </summary>
        /// <param name="simulation"></param>
        /// <param name="designChange"></param>
        /// <returns></returns>
        private bool DisplaySimulationResults(IStabilitySimulation simulation, bool designChange)
        {
            bool displayed = false;
            // Visibility is read before any bar is created; these values decide below whether
            // results are shown in place or set and the bar then opened.
            bool hydroBarVisible = MRhinoDockBarManager.IsDockBarVisible(HydrostaticsDockBar.DockBarId());
            bool sacBarVisible = MRhinoDockBarManager.IsDockBarVisible(SectionAreaCurveDockBar.DockBarId());

            try
            {
                // Bars are created once, floating, and stored on the plug-in data so later calls
                // reuse them.
                if (Pritatia.Utilities.OrcaManager.Instance.RTHydrostatics && m_plugin.RtHydroBar == null)
                {
                    m_plugin.RtHydroBar = new HydrostaticsDockBar(HydrostaticsDockBar.DockBarId(), "Real-time Hydrostatics");
                    MRhinoDockBarManager.CreateRhinoDockBar(m_plugin.OrcaPlugIn, m_plugin.RtHydroBar, false, MRhinoUiDockBar.DockLocation.floating, MRhinoUiDockBar.DockStyle.left_right, default(System.Drawing.Point));
                }

                if (Pritatia.Utilities.OrcaManager.Instance.RTSectionAreaCurve && m_plugin.RtSacBar == null)
                {
                    m_plugin.RtSacBar = new SectionAreaCurveDockBar(SectionAreaCurveDockBar.DockBarId(), "Real-time Section Area Curve");
                    MRhinoDockBarManager.CreateRhinoDockBar(m_plugin.OrcaPlugIn, m_plugin.RtSacBar, false, MRhinoUiDockBar.DockLocation.floating, MRhinoUiDockBar.DockStyle.left_right, default(System.Drawing.Point));
                }

                // A design change with the hydrostatics bar visible skips the run, but hidden bars
                // are still shown below.
                if (hydroBarVisible && designChange)
                    simulation = null;

                if (simulation != null)
                {
                    IStabilityConcept stabilityConcept = simulation.Concept as IStabilityConcept;
                    if (stabilityConcept != null)
                        stabilityConcept.History = m_plugin.SectionList.Sections(SectionType.Station);

                    simulation.PlaySynchronously();

                    // Failure means no success, no results or an empty first result. It shows a
                    // message, clears both real-time hydrostatics flags, hides the bars that were
                    // visible and returns false.
                    if (!simulation.Succeeded || simulation.Results.Count <= 0 || simulation.Results[0].Results.Count <= 0)
                    {
                        string s = "MisaDex Design Hydrostatics failed for the reaon(s) below. As a result, real-time hydrostatics are being disabled.\n\n" +
                        simulation.LastError;
                        MessageBox.Show(s, "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        Pritatia.Utilities.OrcaManager.Instance.RTHydrostatics = false;
                        Pritatia.Utilities.OrcaManager.Instance.RTHydrostaticsModalDisplay = false;

                        if (hydroBarVisible)
                            MRhinoDockBarManager.ShowDockBar(HydrostaticsDockBar.DockBarId(), false, false);
                        if (sacBarVisible)
                            MRhinoDockBarManager.ShowDockBar(SectionAreaCurveDockBar.DockBarId(), false, false);
                        return false;
                    }

                    // Only the first hydrostatics entry of the first result is shown.
                    Pritatia.Stability.IHydrostatics hydrostatics = simulation.Results[0].Results[0];

                    if (Pritatia.Utilities.OrcaManager.Instance.RTHydrostatics)
                    {
                        // A visible bar is refreshed in place; a hidden bar only gets its results
                        // stored, and that is the only case in which this method returns true.
                        if (hydroBarVisible)
                            m_plugin.RtHydroBar.ShowResults(hydrostatics);
                        else
                        {
                            m_plugin.RtHydroBar.SetResults(hydrostatics);
                            displayed = true;
                        }
                    }

                    if (Pritatia.Utilities.OrcaManager.Instance.RTSectionAreaCurve)
                        m_plugin.RtSacBar.ShowResults(hydrostatics, simulation.TargetSac, !sacBarVisible);
                }

                // Bars that were hidden are opened after their results are set.
                if (!hydroBarVisible && Pritatia.Utilities.OrcaManager.Instance.RTHydrostatics)
                    MRhinoDockBarManager.ShowDockBar(HydrostaticsDockBar.DockBarId(), true, false);

                if (!sacBarVisible && Pritatia.Utilities.OrcaManager.Instance.RTSectionAreaCurve)
                    MRhinoDockBarManager.ShowDockBar(SectionAreaCurveDockBar.DockBarId(), true, false);
            }
            catch (System.Exception e)
            {
                // Exceptions are written to the console, and the current value of displayed is
                // returned.
                Console.WriteLine(e.Message);
            }

            return displayed;
        }

        private void EnableConduit()
        {
            // Calling this repeatedly has no extra effect.
            if (m_displayConduit.IsEnabled())
                return;

            m_displayConduit.Enable();
        }

        /// <summary>
        /// Disables the display conduit, redraws the active document and resets the sorted plane list.
        /// </summary>
        private void RedrawPointSets()
        {
            // The active document is redrawn only if the conduit was on. The plane cache is always
            // cleared, so the next preview rebuilds it from the current sections.
            if (m_displayConduit.IsEnabled())
            {
                m_displayConduit.Disable();
                var doc = RhUtil.RhinoApp().ActiveDoc();
                doc.Redraw();
            }
            this.SortedPlaneList = null;
        }
    }
}
