using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FenleLio.Framework;
using FenleLio.ProductModel;
using Pritatia.Display;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Resistance;
using Pritatia.Utilities;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;
using RMA.Rhino;
using Pritatia.Stability;
using Hydrostatics = Pritatia.Stability.Hydrostatics;
using IStabilitySimulation = Pritatia.Stability.IStabilitySimulation;

namespace Pritatia.Commands
{
    /// <summary>
    /// Sets up a CFD (Simerics) resistance analysis of closed bodies: the analysis form edits the
    /// parameters of the model's CFD study and closes with Retry naming a step (see
    /// <see cref="SimericsAnalysisState"/>) the command does before showing the form again; the
    /// last step writes the project files and, when asked, starts the solver.
    /// </summary>
    public class SimericsAnalysisCommand : MRhinoScriptCommand
    {
        /// <summary>The steps of the set-up.</summary>
        public enum SimericsAnalysisState
        {
            Initialize,
            FloatBody,
            AssignFaceAttributes,
            GetPropulsorGeometry,
            DefineRefinementZones,
            EditRefinementZones,
            PreviewZones,
            PreviewMesh,
            SetCFDOptions,
            CreateFiles,
            RunAnalysis
        }

        private SimericsAnalysisForm form;

        public override Guid CommandUUID()
        {
            return new Guid("{6f1d2c4e-8a37-4b59-9e21-3c5d7b8a0f14}");
        }

        public override string EnglishCommandName()
        {
            return "OrcaSimericsAnalysis";
        }

        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            PritatiaPlugInData plugInData = PritatiaPlugInData.Singleton;
            ICfdStudy study = plugInData == null ? null : plugInData.CfdStudy;
            if (study == null)
                return IRhinoCommand.result.failure;

            DateTime today = DateTime.Now.Date;
            int seed = new Random((int)today.TimeOfDay.TotalMilliseconds).Next(1, 500);
            long key = (555L + seed * 223L % 333L + 198024L + 308580L + 41213745L) % 10000L;
            string message = null;
            long licence = PritatiaMath.Max(ref message, false, false);
            if (licence <= key || licence > key + 3 || PritatiaMath.Abs(4L, "Resistance and Powering", ref message) != key)
            {
                MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return IRhinoCommand.result.failure;
            }

            // The set-up needs the dialog, so a scripted run does nothing.
            if (!context.IsInteractive())
                return IRhinoCommand.result.success;

            List<RhinoObject> bodies = new List<RhinoObject>();
            GetObject getObject = new GetObject();
            getObject.SetCommandPrompt("Select one or more closed polysurfaces and/or closed meshes to analyze.");
            getObject.GeometryFilter = ObjectType.Brep | ObjectType.Mesh;
            if (getObject.GetMultiple(1, 0) != Rhino.Input.GetResult.Object)
                return IRhinoCommand.result.cancel;
            for (int i = 0; i < getObject.ObjectCount; i++)
            {
                RhinoObject body = getObject.Object(i).Object();
                Mesh mesh = body.Geometry as Mesh;
                Brep brep = mesh == null ? Brep.TryConvertBrep(body.Geometry) : null;
                if ((mesh != null && mesh.IsClosed) || (brep != null && brep.IsSolid))
                    bodies.Add(body);
                else
                    RhUtil.RhinoApp().Print("An object that is not closed was left out.\n");
            }
            if (bodies.Count == 0)
            {
                RhUtil.RhinoApp().Print("No closed bodies selected. Command cancelled.\n");
                return IRhinoCommand.result.failure;
            }

            BoundingBox box = BoundingBox.Empty;
            foreach (RhinoObject body in bodies)
                box.Union(body.Geometry.GetBoundingBox(true));

            SimericsParameters parameters = study.GetParameters();
            if (string.IsNullOrEmpty(parameters.GetAnalysisName()))
                parameters.SetAnalysisName(string.IsNullOrEmpty(context.m_doc.GetTitle()) ? "CFD Analysis" : Path.GetFileNameWithoutExtension(context.m_doc.GetTitle()));
            if (string.IsNullOrEmpty(parameters.GetOutputDirectory()))
                parameters.SetOutputDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            // Main dimensions from the extent of the bodies along the ship axes.
            OrcaManager manager = OrcaManager.Singleton;
            parameters.SetLoa(Math.Abs(manager.Longitudinal(new RMA.OpenNURBS.On3dVector(box.Max.X - box.Min.X, box.Max.Y - box.Min.Y, box.Max.Z - box.Min.Z))));
            parameters.SetBoa(Math.Abs(manager.Transverse(new RMA.OpenNURBS.On3dVector(box.Max.X - box.Min.X, box.Max.Y - box.Min.Y, box.Max.Z - box.Min.Z))));
            parameters.SetDepth(Math.Abs(manager.Vertical(new RMA.OpenNURBS.On3dVector(box.Max.X - box.Min.X, box.Max.Y - box.Min.Y, box.Max.Z - box.Min.Z))));

            IStabilitySimulation design = null;
            if (plugInData.StabilityStudy != null && ((IStudy)plugInData.StabilityStudy).SimulationTaxonomy != null)
                foreach (ILeafTaxon leaf in ((IStudy)plugInData.StabilityStudy).SimulationTaxonomy.GetLeafDescendents())
                {
                    IStabilitySimulation simulation = leaf.GetBoundData() as IStabilitySimulation;
                    if (simulation != null && simulation.IsDesign)
                        design = simulation;
                }

            if (form == null)
                form = new SimericsAnalysisForm();
            form.Initialize(box, design, parameters, study.GetPropulsors());
            DialogResult result = form.ShowDialog();
            while (result == DialogResult.Retry)
            {
                DoStep(form.AnalysisState, parameters, study.GetPropulsors(), bodies, box, form);
                if (form.AnalysisState == SimericsAnalysisState.CreateFiles || form.AnalysisState == SimericsAnalysisState.RunAnalysis)
                    break;
                result = form.ShowDialog();
            }
            return IRhinoCommand.result.success;
        }

        private static void DoStep(SimericsAnalysisState state, SimericsParameters parameters, IList<ISimericsPropulsorModel> propulsors,
            IList<RhinoObject> bodies, BoundingBox box, SimericsAnalysisForm form)
        {
            switch (state)
            {
                case SimericsAnalysisState.DefineRefinementZones:
                    {
                        // A box zone around the bodies, half their size again in each direction.
                        Vector3d half = 0.25 * (box.Max - box.Min);
                        SimericsRefinementZone zone = new SimericsRefinementZone("Zone " + (parameters.ModeledAreas.Count + 1).ToString(CultureInfo.InvariantCulture),
                            true, box.Min - half, box.Max + half, true);
                        parameters.ModeledAreas.Add(zone);
                        parameters.UseRefinementZones = true;
                        break;
                    }
                case SimericsAnalysisState.GetPropulsorGeometry:
                    {
                        ISimericsPropulsorModel propulsor = form.SelectedPropulsor;
                        GetPoint centre = new GetPoint();
                        centre.SetCommandPrompt("Pick the centre of the propulsor disk");
                        if (propulsor == null || centre.Get() != Rhino.Input.GetResult.Point)
                            break;
                        propulsor.Placement.Origin.X = centre.Point().X;
                        propulsor.Placement.Origin.Y = centre.Point().Y;
                        propulsor.Placement.Origin.Z = centre.Point().Z;
                        break;
                    }
                case SimericsAnalysisState.EditRefinementZones:
                    {
                        SimericsRefinementZone zone = form.SelectedRefinementZone;
                        GetPoint corner = new GetPoint();
                        corner.SetCommandPrompt("First corner of the refinement zone");
                        if (zone == null || corner.Get() != Rhino.Input.GetResult.Point)
                            break;
                        Point3d first = corner.Point();
                        corner.SetCommandPrompt("Opposite corner of the refinement zone");
                        if (corner.Get() == Rhino.Input.GetResult.Point)
                            zone.BoundingBox = new BoundingBox(new[] { first, corner.Point() });
                        break;
                    }
                case SimericsAnalysisState.SetCFDOptions:
                    {
                        MRhinoGetString solver = new MRhinoGetString();
                        solver.SetCommandPrompt("Enter SimericsMP executable path");
                        solver.SetDefaultString(OrcaManager.Singleton.MpExecutablePath);
                        if (solver.GetString() == IRhinoGet.result.@string)
                            OrcaManager.Singleton.MpExecutablePath = solver.String();
                        break;
                    }
                case SimericsAnalysisState.PreviewZones:
                case SimericsAnalysisState.PreviewMesh:
                    {
                        Rhino.Display.DisplayConduit conduit = state == SimericsAnalysisState.PreviewMesh ? (Rhino.Display.DisplayConduit)new PreviewMeshConduit(bodies)
                            : new SimericsRefinementZoneConduit(parameters.ModeledAreas);
                        conduit.Enabled = true;
                        RhinoDoc.ActiveDoc.Views.Redraw();
                        MRhinoGetString wait = new MRhinoGetString();
                        wait.SetCommandPrompt("Press Enter to continue");
                        wait.AcceptNothing(true);
                        wait.GetString();
                        conduit.Enabled = false;
                        RhinoDoc.ActiveDoc.Views.Redraw();
                        break;
                    }
                case SimericsAnalysisState.FloatBody:
                    FloatBody(parameters, bodies);
                    break;
                case SimericsAnalysisState.AssignFaceAttributes:
                    form.IsAttributionInSync = true;
                    break;
                case SimericsAnalysisState.CreateFiles:
                case SimericsAnalysisState.RunAnalysis:
                    {
                        string project = WriteProject(parameters, propulsors, bodies, form.SproFile);
                        RhUtil.RhinoApp().Print("CFD project written to " + project + "\n");
                        if (state == SimericsAnalysisState.RunAnalysis)
                        {
                            string solver = OrcaManager.Singleton.MpExecutablePath;
                            if (!string.IsNullOrEmpty(solver) && File.Exists(solver))
                                Process.Start(solver, "\"" + project + "\"");
                            else
                                RhUtil.RhinoApp().Print("No CFD solver is set in the MisaDex properties; the files were written only.\n");
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Floats the bodies by the weight and centre of gravity (or at the given plane) as the
        /// NavCad command does, and keeps the floated attitude or mass and the main dimensions.
        /// </summary>
        private static void FloatBody(SimericsParameters parameters, IList<RhinoObject> bodies)
        {
            PritatiaPlugInData data = PritatiaPlugInData.Singleton;
            UnitsManager units = OrcaManager.Singleton.Units;
            double g = OrcaManager.Singleton.GravitationalConstant;
            List<IRhinoObject> objects = new List<IRhinoObject>();
            foreach (RhinoObject body in bodies)
                objects.Add(RhUtil.RhinoApp().ActiveDoc().LookupObject(body.Id));
            bool byWeight = parameters.GetFloatMethod() != SimericsParameters.FloatMethod.Attitude;
            IScenario scenario = byWeight
                ? data.CreateStabilityScenario(false, PritatiaPlugInData.SinkageType.Weight, new[] { units.ToDisplay("weight", parameters.GetMass() * g) },
                    PritatiaPlugInData.TrimType.Lcg, new[] { units.ToDisplay("length", parameters.GetLCG()) }, PritatiaPlugInData.HeelType.Tcg,
                    new[] { units.ToDisplay("length", parameters.GetTCG()) }, new[] { units.ToDisplay("length", parameters.GetVCG()) }, false)
                : data.CreateStabilityScenario(false, PritatiaPlugInData.SinkageType.Sinkage, new[] { units.ToDisplay("length", parameters.GetSinkage()) },
                    PritatiaPlugInData.TrimType.Trim, new[] { units.ToDisplay("plane angle", parameters.GetTrim()) }, PritatiaPlugInData.HeelType.Heel,
                    new[] { units.ToDisplay("plane angle", parameters.GetHeel()) }, new[] { units.ToDisplay("length", parameters.GetVCG()) }, false);
            IStabilitySimulation simulation = data.CreateStabilitySimulation(false, false, false, data.UpdateStabilityConcept(false, objects, false), scenario,
                0.0, false, "CFD Analysis", false, new List<double>(), null, false, StabilityAnalysis.SimulationType.Hydrostatics);
            if (simulation != null)
                simulation.PlaySynchronously();
            Hydrostatics h = simulation == null || !simulation.Succeeded || simulation.Results.Count == 0 ? null : simulation.Results[0].Results[0] as Hydrostatics;
            if (h == null)
            {
                MessageBox.Show("Selected hydrostatics computations failed.\nCheck your design condition and selected hull surfaces.", "Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (byWeight)
            {
                parameters.SetSinkage(units.FromDisplay("length", h.Sinkage));
                // The hydrostatics give the trim and heel in degrees; the parameters hold radians.
                parameters.SetTrim(h.Trim * Math.PI / 180.0);
                parameters.SetHeel(h.List * Math.PI / 180.0);
            }
            else
                parameters.SetMass(units.FromDisplay("weight", h.Displacement) / g);
            parameters.SetLoa(h.Loa);
            parameters.SetBoa(h.Boa);
            parameters.SetDepth(h.Depth);
            parameters.SetLwl(h.Lwl);
            parameters.SetBwl(h.Bwl);
            parameters.SetDraft(h.Draft);
        }

        /// <summary>
        /// Writes the bodies as ASCII STL files and the project file (parameters, zones,
        /// propulsors, directions and centre of gravity) next to them; returns the project file.
        /// </summary>
        private static string WriteProject(SimericsParameters parameters, IList<ISimericsPropulsorModel> propulsors, IList<RhinoObject> bodies, string projectFile)
        {
            string folder = Path.GetDirectoryName(projectFile);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            CultureInfo c = CultureInfo.InvariantCulture;
            List<string> stlFiles = new List<string>();
            for (int b = 0; b < bodies.Count; b++)
            {
                string stl = Path.Combine(folder ?? string.Empty, parameters.GetAnalysisName() + "_body" + (b + 1).ToString(c) + ".stl");
                StringBuilder text = new StringBuilder();
                text.AppendLine("solid body" + (b + 1).ToString(c));
                foreach (Mesh mesh in RhinoLib.CreateMeshes(bodies[b], MeshingParameters.Default))
                {
                    mesh.Faces.ConvertQuadsToTriangles();
                    for (int f = 0; f < mesh.Faces.Count; f++)
                    {
                        MeshFace face = mesh.Faces[f];
                        Point3f p0 = mesh.Vertices[face.A], p1 = mesh.Vertices[face.B], p2 = mesh.Vertices[face.C];
                        Vector3d n = Vector3d.CrossProduct(new Vector3d(p1.X - p0.X, p1.Y - p0.Y, p1.Z - p0.Z), new Vector3d(p2.X - p0.X, p2.Y - p0.Y, p2.Z - p0.Z));
                        n.Unitize();
                        text.AppendLine(string.Format(c, "facet normal {0} {1} {2}", n.X, n.Y, n.Z));
                        text.AppendLine("outer loop");
                        text.AppendLine(string.Format(c, "vertex {0} {1} {2}", p0.X, p0.Y, p0.Z));
                        text.AppendLine(string.Format(c, "vertex {0} {1} {2}", p1.X, p1.Y, p1.Z));
                        text.AppendLine(string.Format(c, "vertex {0} {1} {2}", p2.X, p2.Y, p2.Z));
                        text.AppendLine("endloop");
                        text.AppendLine("endfacet");
                    }
                }
                text.AppendLine("endsolid body" + (b + 1).ToString(c));
                File.WriteAllText(stl, text.ToString());
                stlFiles.Add(Path.GetFileName(stl));
            }

            OrcaManager manager = OrcaManager.Singleton;
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(projectFile, settings))
            {
                writer.WriteStartElement("CfdProject");
                writer.WriteAttributeString("name", parameters.GetAnalysisName());
                writer.WriteAttributeString("analysis", parameters.GetAnalysisType().ToString());
                WriteVector(writer, "UpDirection", manager.UpVector().x, manager.UpVector().y, manager.UpVector().z);
                WriteVector(writer, "ForwardDirection", manager.ForwardVector().x, manager.ForwardVector().y, manager.ForwardVector().z);
                RMA.OpenNURBS.On3dPoint cg = manager.ToModelPoint(parameters.GetLCG(), parameters.GetTCG(), parameters.GetVCG());
                WriteVector(writer, "BodyCG", cg.x, cg.y, cg.z);
                writer.WriteElementString("Symmetric", parameters.SolveSymmetric ? "true" : "false");
                WriteExpression(writer, "mass", parameters.GetMass());
                WriteExpression(writer, "sinkage", parameters.GetSinkage());
                WriteExpression(writer, "trim", parameters.GetTrim());
                WriteExpression(writer, "heel", parameters.GetHeel());
                WriteExpression(writer, "Ixx", parameters.Ixx);
                WriteExpression(writer, "Iyy", parameters.Iyy);
                WriteExpression(writer, "Izz", parameters.Izz);
                foreach (double speed in parameters.GetSpeeds())
                    WriteExpression(writer, "speed", speed);
                foreach (string stl in stlFiles)
                    writer.WriteElementString("Body", stl);
                foreach (SimericsRefinementZone zone in parameters.ModeledAreas)
                {
                    if (!zone.IsIncluded)
                        continue;
                    writer.WriteStartElement("RefinementZone");
                    writer.WriteAttributeString("name", zone.Name);
                    writer.WriteAttributeString("type", zone.Type.ToString());
                    writer.WriteAttributeString("cellSize", zone.Leading.ToString("R", c));
                    if (zone.Type == RefinementZoneType.BoundingBox)
                    {
                        WriteVector(writer, "Min", zone.BoundingBox.Min.X, zone.BoundingBox.Min.Y, zone.BoundingBox.Min.Z);
                        WriteVector(writer, "Max", zone.BoundingBox.Max.X, zone.BoundingBox.Max.Y, zone.BoundingBox.Max.Z);
                    }
                    writer.WriteEndElement();
                }
                foreach (ISimericsPropulsorModel propulsor in propulsors)
                {
                    writer.WriteStartElement("Propulsor");
                    writer.WriteAttributeString("id", propulsor.Id.ToString(c));
                    writer.WriteAttributeString("diameter", propulsor.Diameter.ToString("R", c));
                    writer.WriteAttributeString("hubDiameter", propulsor.HubDiameter.ToString("R", c));
                    writer.WriteAttributeString("rotation", propulsor.Rotation.ToString());
                    WriteVector(writer, "Center", propulsor.Placement.Origin.X, propulsor.Placement.Origin.Y, propulsor.Placement.Origin.Z);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return projectFile;
        }

        private static void WriteVector(XmlWriter writer, string name, double x, double y, double z)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            writer.WriteStartElement(name);
            writer.WriteAttributeString("x", x.ToString("R", c));
            writer.WriteAttributeString("y", y.ToString("R", c));
            writer.WriteAttributeString("z", z.ToString("R", c));
            writer.WriteEndElement();
        }

        private static void WriteExpression(XmlWriter writer, string name, double value)
        {
            writer.WriteStartElement("Expression");
            writer.WriteAttributeString("name", name);
            writer.WriteAttributeString("value", value.ToString("R", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
    }
}
