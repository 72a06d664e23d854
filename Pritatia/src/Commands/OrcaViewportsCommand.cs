/*
 * Rhino script command "OrcaViewports" that resets the document to four model views lined up with
 * the hull axes supplied by OrcaManager. RunCommand uses the same PritatiaMath.Max window check as
 * OrcaShowTree and calls SetUpViews only when the check passes; otherwise it shows a message and
 * fails. SetUpViews closes the views that are not page views and applies Rhino's four-view layout.
 * It then gives each of up to four of the new views a role (perspective, profile, plan or body
 * plan) based on its projection and construction-plane normal. For that role it sets the name,
 * construction plane, projection, camera and display options. It finishes by running scripts for
 * control-polygon culling and for zooming to extents.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using RMA.OpenNURBS;
using RMA.Rhino;
using Pritatia.PlugIn;
using Pritatia.Utilities;

namespace Pritatia.Commands
{
    [System.Runtime.InteropServices.Guid("a1d37e4b-c487-4528-a755-7e29a96476b6")]
    public class OrcaViewportsCommand : MRhinoScriptCommand
    {
        private MRhinoGet.BooleanOption booleanOption = new MRhinoGet.BooleanOption(true);

        public override Guid CommandUUID()
        {
            return new Guid("{a1d37e4b-c487-4528-a755-7e29a96476b6}");
        }

        public override String EnglishCommandName()
        {
            return "OrcaViewports";
        }

        public override bool ContextHelpURL(ref String url)
        {
            url = String.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_MisaDex_Viewports.htm",
                Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;  // Help for the command exists
        }

        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            DateTime date = DateTime.Now.Date;
            TimeSpan timeOfDay = date.TimeOfDay;
            int seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
            // As in OrcaShowTree, maxResult is 555..887, so hashCheck ends up in 904..1236.
            long maxResult = 555 + (seed * 223) % 333;
            long hashCheck = 0;

            hashCheck = 0 + maxResult + 198024;

            hashCheck += 308580 + 41213745;
            hashCheck %= 10000;

            String caption = null;
            long result2 = PritatiaMath.Max(ref caption, false, false);
            // Any result2 outside the range hashCheck+1 to hashCheck+3 falls through to the
            // refusal message.
            if (result2 > hashCheck && result2 <= hashCheck + 3)
                return SetUpViews();

            MessageBox.Show(caption + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized",
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return IRhinoCommand.result.failure;            
        }

        /// <summary>
        /// What the command does once authorised: the four model views set up by role.
        /// </summary>
        private IRhinoCommand.result SetUpViews()
            {
                // Copies the active viewport's construction plane as a template, so each view
                // keeps its other settings and only the frame is replaced later.
                IOn3dmConstructionPlane onConstructionPlane = new On3dmConstructionPlane(RhUtil.RhinoApp().ActiveView().ActiveViewport().ConstructionPlane());
                OrcaManager orcaManager = OrcaManager.Instance;
                // The arrays below are indexed by role i: 0 perspective, 1 profile, 2 plan view, 3
                // body plan. Each row of planeDirs gives the X and Y axes of that role's
                // construction plane; body plan uses port and up, for example, so its normal runs
                // along the forward axis.
                string[] names = { "Perspective", "Profile", "PlanView", "BodyPlan" };
                On3dVector[,] planeDirs = {
                                                { orcaManager.ForwardVector(), orcaManager.PortVector() },
                                                { orcaManager.ForwardVector(), orcaManager.UpVector() },
                                                { orcaManager.ForwardVector(), orcaManager.PortVector() },
                                                { orcaManager.PortVector(), orcaManager.UpVector() }
                                            };
                IOn.view_projection[] projections = { IOn.view_projection.perspective_view,
                                                              IOn.view_projection.parallel_view,
                                                              IOn.view_projection.parallel_view,
                                                              IOn.view_projection.parallel_view
                                                                    };
                // vectors holds the camera direction for each role, and On3dVectors holds the
                // matching camera up vector.
                On3dVector[] vectors = { orcaManager.UpVector(), -orcaManager.PortVector(), orcaManager.UpVector(), orcaManager.ForwardVector() };
                On3dVector[] On3dVectors = { orcaManager.UpVector(), orcaManager.UpVector(), orcaManager.PortVector(), orcaManager.UpVector() };
                // The sign of each camera location for profile, plan and body plan flips with
                // orcaManager.IsPositiveForward(), so the camera looks from the matching side of the hull.
                On3dPoint[] On3dPoints = {
                                              new On3dPoint(orcaManager.ForwardVector()) + new On3dPoint(orcaManager.PortVector()),
                                              new On3dPoint(orcaManager.PortVector() * (orcaManager.IsPositiveForward() ? 1 : -1)),
                                              new On3dPoint(orcaManager.UpVector() * (orcaManager.IsPositiveForward() ? -1 : 1)),
                                              new On3dPoint(orcaManager.ForwardVector() * (orcaManager.IsPositiveForward() ? -1 : 1))
                                        };

                // Remove extra viewports before creating main viewports
                MRhinoView[] viewList = null;
                RhUtil.RhinoApp().ActiveDoc().GetViewList(ref viewList, true, true);
                if (viewList != null)
                {
                    foreach (MRhinoView view in viewList)
                    {
                        // Page-layout views are kept, and every other view is closed before
                        // FourViewLayout creates the standard views.
                        if (!view.MainViewport().IsPageViewMainViewport())
                        {
                            RhUtil.RhinoApp().ActiveDoc().CloseRhinoView(view);
                        }
                    }
                }

                RhUtil.RhinoApp().ActiveDoc().FourViewLayout(false);

                // Build an array of objects with the new views
                MRhinoView[] viewArray = null;
                // The list is fetched again because the earlier array still holds the views that
                // were just closed.
                RhUtil.RhinoApp().ActiveDoc().GetViewList(ref viewArray, true, true);

                int i = 0;
                int j = 0;
                viewList = viewArray;
                int k = 0;
                // j counts the views configured so far and stops at four. Page views are skipped
                // and not counted, and any model views beyond four are left unchanged.
                while (k < viewList.Length)
                {
                    MRhinoView view2 = viewList[k];
                    if (j < 4 && !view2.MainViewport().IsPageViewMainViewport())
                    {
                        // Pick the role of the view from its projection and construction plane
                        if (view2.ActiveViewport().View().m_vp.Projection() == IOn.view_projection.perspective_view)
                        {
                            // A perspective projection always means role 0. A parallel view is
                            // matched by its construction-plane normal: zx gives profile, xy gives
                            // plan and yz gives body plan. IsParallelTo returns nonzero for
                            // normals pointing either way.
                            i = 0;
                        }
                        else if (view2.ActiveViewport().ConstructionPlane().m_plane.Normal().IsParallelTo(OnUtil.On_zx_plane.Normal()) != 0)
                        {
                            i = 1;
                        }
                        else if (view2.ActiveViewport().ConstructionPlane().m_plane.Normal().IsParallelTo(OnUtil.On_xy_plane.Normal()) != 0)
                        {
                            i = 2;
                        }
                        else if (view2.ActiveViewport().ConstructionPlane().m_plane.Normal().IsParallelTo(OnUtil.On_yz_plane.Normal()) != 0)
                        {
                            i = 3;
                        }
                        else
                        {
                            // If no normal matches, the count j is used, so the nth configured
                            // view takes role n.
                            i = j;
                        }

                        // Set defaults and names
                        On3dmConstructionPlane tempCPlane = new On3dmConstructionPlane(onConstructionPlane);
                        // Rebuilds the template plane at the world origin with the role's two
                        // axes.
                        tempCPlane.m_plane.CreateFromFrame(new On3dPoint(0, 0, 0), planeDirs[i, 0], planeDirs[i, 1]);
                        view2.ActiveViewport().m_v.m_view_type = IOn.view_type.model_view_type;
                        view2.ActiveViewport().SetName(names[i]);
                        view2.ActiveViewport().SetConstructionPlane(tempCPlane);
                        view2.ActiveViewport().m_v.m_vp.SetProjection(projections[i]);

                        // Only the perspective role also gets SetToPerspectiveView, which is
                        // passed its name.
                        if (projections[i] == IOn.view_projection.perspective_view)
                        {
                            view2.ActiveViewport().SetToPerspectiveView(names[i], false);
                        }

                        // Set camera up and direction
                        view2.ActiveViewport().SetCameraDirection(vectors[i]);
                        // The camera targets the origin from the role's point. The profile camera
                        // sits on the port side when IsPositiveForward is true and on the opposite
                        // side otherwise.
                        view2.ActiveViewport().SetTargetAndCameraLocation(new On3dPoint(0, 0, 0), On3dPoints[i], true);
                        view2.ActiveViewport().m_v.m_vp.SetCameraUp(On3dVectors[i]);

                        // Set window display options
                        view2.ActiveViewport().SetShowConstructionGrid(OrcaManager.Instance.GetGridlines());
                        view2.ActiveViewport().SetShowConstructionAxes(OrcaManager.Instance.GetAxes());
                        view2.ActiveViewport().SetShowWorldAxes(OrcaManager.Instance.GetWorldAxes());

                        // The view is marked modified and dollied to the model extents only after
                        // all its settings are in place.
                        RhUtil.RhinoApp().ActiveDoc().ViewModified(view2);
                        RhUtil.RhinoDollyExtents(view2, false);

                        j++;
                    }
                    k++;
                }

                // The Cull option is set to yes or no from OrcaManager's control-polygon setting.
                // The document is then redrawn and all views are zoomed to extents.
                string cullScript = String.Format("-_CullControlPolygon Cull={0} enter", orcaManager.GetControlPolygons() ? "yes" : "no");
                RhUtil.RhinoApp().RunScript(cullScript);
                RhUtil.RhinoApp().ActiveDoc().Redraw();
                RhUtil.RhinoApp().RunScript("-_Zoom _A _E", 0);

                // Done
                return IRhinoCommand.result.success;
            }
    }
}
