/*
 * Builds a rendered scene of a hull at its floating position from a hydrodynamics project file.
 * RunCommand first prepares a parent layer with "Hull" and "Free Surface" sublayers and the water
 * material, clearing objects left on those sublayers by an earlier run. It then hands off to
 * either the hydrostatic path or the simulation path. Both paths copy the selected hull geometry
 * onto the Hull layer, read sinkage, trim and axes through ReadSimulationInfo, and transform the
 * copies. The simulation path also applies the last heave and pitch from the integrals file and
 * imports the free surface mesh. Finally RunCommand opens a perspective view in Rendered mode that
 * shows only the render layers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Render;

using Pritatia.Resistance;
using Pritatia.Utilities;
using FenleLio.Framework;

namespace MisaDex.Commands.CFD
{
    #region OrcaNewCFDRenderedViewCommand class

    /// <summary>
    /// ScriptRunner style lets this command call RhinoApp.RunScript, which the free surface import
    /// in RenderSimulation relies on.
    /// </summary>
    [CommandStyle(Style.ScriptRunner)]
    public class OrcaNewCFDRenderedViewCommand : Command
    {
        private Layer m_LayerPath;
        private Layer m_LayerWetted;
        private Layer m_LayerFreeSurface;
        private Layer m_LayerDryTransom;
        private RhinoView m_RhinoView;
        /// <summary>
        /// The filter toggle and amplitude are fields, so the values chosen in one run become the
        /// defaults of the next run of the same command instance.
        /// </summary>
        private bool m_ApplyFilter = true;
        private double m_UnitScale = 1.0;
        /// <summary>
        /// Left at zero until the first run sets a default. Entering zero as the amplitude makes
        /// the next run reset it to the default.
        /// </summary>
        private double m_FilterAmplitude;
        /// <summary>
        /// Sinkage and trim keep their previous values when a project file lacks the "sinkage" or
        /// "trim" expression, since ReadSimulationInfo only overwrites them when the key is
        /// present.
        /// </summary>
        private double m_Sinkage;
        private double m_Trim;
        /// <summary>
        /// Lateral axis used for trim, pitch and the symmetry mirror. ReadSimulationInfo recomputes
        /// it from the project's up and forward directions.
        /// </summary>
        private Vector3d m_RotationAxis = Vector3d.YAxis;
        private RenderMaterial m_WaterMaterial;
        private CfdReportGenerator.SimulationInfo m_SimulationInfo = new CfdReportGenerator.SimulationInfo();

        #region Public members
        /// <summary>
        /// Each construction replaces the stored instance, so Instance returns the most recently
        /// constructed command.
        /// </summary>
        static OrcaNewCFDRenderedViewCommand m_Instance;
        public OrcaNewCFDRenderedViewCommand() => m_Instance = this;
        public static OrcaNewCFDRenderedViewCommand Instance => m_Instance;
        public override string EnglishName => "OrcaCreateCFDRender";
        #endregion

        /// <summary>Command entry point</summary>
        protected override Rhino.Commands.Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            try
            {
                // m_UnitScale is what ToDisplay returns for a length of 1.0. Every length read
                // from the project or integrals file is multiplied by it, and so is the default
                // filter amplitude.
                m_UnitScale = OrcaManager.Instance.GetUnitsManager().ToDisplay(BaseDimension.Length, 1.0);
                if (m_FilterAmplitude == 0.0)
                {
                    // Worked example: if m_UnitScale is 1000, the default amplitude becomes 10.
                    m_FilterAmplitude = 0.01 * m_UnitScale;
                }

                doc.GroundPlane.Enabled = false;
                // The parent layer is looked up by name. If it is missing, a fresh hierarchy is
                // built; otherwise the existing one is reused and emptied.
                m_LayerPath = doc.Layers.FindName("MisaDex CFD Rendered Geometry");
                m_LayerWetted = null;
                m_LayerFreeSurface = null;
                // Must run before the layer block, because the Free Surface layer takes its color
                // and render material from m_WaterMaterial.
                LoadWaterMaterial(doc);

                if (m_LayerPath == null)
                {
                    int index = doc.Layers.Add("MisaDex CFD Rendered Geometry", Color.White);
                    m_LayerPath = doc.Layers.FindIndex(index);
                    Guid parentId = m_LayerPath.Id;

                    m_LayerWetted = new Layer
                    {
                        Name = "Hull",
                        Color = Color.White,
                        ParentLayerId = parentId
                    };
                    index = doc.Layers.Add(m_LayerWetted);
                    // The Layer object passed to Add is not kept; the table's entry is fetched
                    // back by index, so Index and Id come from the document.
                    m_LayerWetted = doc.Layers.FindIndex(index);

                    // The diffuse channel holds floats from 0 to 1 and is scaled to 0–255 for the
                    // layer color. For example, R = 0.2 gives (int)51.0 = 51.
                    Color4f diffuse = m_WaterMaterial.Fields.GetField("diffuse").GetValue<Color4f>();
                    m_LayerFreeSurface = new Layer
                    {
                        Name = "Free Surface",
                        Color = Color.FromArgb((int)(diffuse.R * 255f), (int)(diffuse.G * 255f), (int)(diffuse.B * 255f)),
                        RenderMaterial = m_WaterMaterial,
                        ParentLayerId = parentId
                    };
                    index = doc.Layers.Add(m_LayerFreeSurface);
                    m_LayerFreeSurface = doc.Layers.FindIndex(index);
                    // The material is assigned again on the document's copy of the layer, after it
                    // has been added.
                    m_LayerFreeSurface.RenderMaterial = m_WaterMaterial;
                }
                else
                {
                    // For every document object, the parent's children are scanned. The Hull and
                    // Free Surface layers are remembered, and any object sitting on one of those
                    // child layers is deleted, so a rerun starts from empty sublayers.
                    foreach (RhinoObject rhinoObject in doc.Objects)
                    {
                        Layer[] children = m_LayerPath.GetChildren();
                        if (children == null)
                        {
                            continue;
                        }
                        foreach (Layer child in children)
                        {
                            if (child.Name == "Hull")
                            {
                                m_LayerWetted = child;
                            }
                            else if (child.Name == "Free Surface")
                            {
                                m_LayerFreeSurface = child;
                            }
                            if (rhinoObject.Attributes.LayerIndex == child.Index)
                            {
                                doc.Objects.Delete(rhinoObject, true);
                            }
                        }
                    }
                    doc.Views.Redraw();
                }

                int type = 0;
                // Pressing Enter keeps the default 0. Any value outside 0..1 is rejected by the
                // bounds passed to GetInteger.
                if (RhinoGet.GetInteger("Enter type (0:Hydrostatic, 1:CFD Simulation)", true, ref type, 0, 1) != Rhino.Commands.Result.Success)
                {
                    return Rhino.Commands.Result.Cancel;
                }
                // The user's current layer is saved here and restored before returning success. On
                // the way in, the render parent becomes current.
                m_LayerDryTransom = doc.Layers.CurrentLayer;
                doc.Layers.SetCurrentLayerIndex(m_LayerPath.Index, true);

                if (type == 0)
                {
                    if (RenderHydrostatic(doc, mode) != Rhino.Commands.Result.Success)
                    {
                        return Rhino.Commands.Result.Failure;
                    }
                }
                else if (RenderSimulation(doc, mode) != Rhino.Commands.Result.Success)
                {
                    return Rhino.Commands.Result.Failure;
                }

                // Opens a floating perspective view titled "Rendering", placed at 256,128 with a
                // size of 1024×768.
                m_RhinoView = doc.Views.Add("Rendering", DefinedViewportProjection.Perspective, new Rectangle(256, 128, 1024, 768), true);
                foreach (Layer layer in doc.Layers)
                {
                    // The other layers are hidden only in the new view, and the other views keep
                    // them. The host's layer table may hand out a new wrapper on each access, so
                    // layers are told apart by index.
                    if (layer.Index != m_LayerPath.Index && layer.Index != m_LayerWetted.Index && layer.Index != m_LayerFreeSurface?.Index)
                    {
                        layer.SetPerViewportVisible(m_RhinoView.ActiveViewport.Id, false);
                    }
                }
                doc.Lights.Skylight.Enabled = true;
                m_RhinoView.ActiveViewport.DisplayMode = DisplayModeDescription.FindByName("Rendered");
                // Restoring the current layer happens only on success. The early returns above
                // leave the render parent layer current.
                doc.Layers.SetCurrentLayerIndex(m_LayerDryTransom.Index, true);
                doc.Views.Redraw();
                return Rhino.Commands.Result.Success;
            }
            catch (Exception exception)
            {
                // Any exception from either render path is reported on the command line with the
                // command name. This includes a project file that ReadSimulationInfo cannot parse.
                RhinoApp.WriteLine(string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0} command encountered an error: {1}", new object[]
                {
                    EnglishName,
                    exception.Message
                }));
                return Rhino.Commands.Result.Failure;
            }
        }

        /// <summary>Place the hull at the sinkage and trim of a hydrostatic case on a water ground plane.</summary>
        private Rhino.Commands.Result RenderHydrostatic(RhinoDoc doc, RunMode mode)
        {
            // Passing true lets the user press Enter with nothing selected.
            ObjRef[] objRefs;
            if (RhinoGet.GetMultipleObjects("Select the hull geometry", true, ObjectType.Surface | ObjectType.Brep | ObjectType.Mesh | ObjectType.PolysrfFilter, out objRefs) != Rhino.Commands.Result.Success)
            {
                return Rhino.Commands.Result.Cancel;
            }

            bool invalid = false;
            foreach (ObjRef objRef in objRefs)
            {
                GeometryBase geometryBase = objRef.Geometry();
                if (!geometryBase.IsValid)
                {
                    invalid = true;
                    continue;
                }
                // The selected objects are left in place. Their geometry is added again as new
                // objects on the Hull layer, with the material taken from the object's attributes.
                ObjectAttributes attributes = objRef.Object().Attributes;
                attributes.LayerIndex = m_LayerWetted.Index;
                attributes.MaterialSource = ObjectMaterialSource.MaterialFromObject;
                doc.Objects.Add(geometryBase, attributes);
            }
            if (invalid)
            {
                if (mode == RunMode.Interactive)
                {
                    Rhino.UI.Dialogs.ShowMessage("One or more of the selected geometry objects is invalid and could not be added to the render.", "Invalid Geometry Found", Rhino.UI.ShowMessageButton.OK, Rhino.UI.ShowMessageIcon.Error);
                }
                else
                {
                    RhinoApp.WriteLine("One or more of the selected geometry objects is invalid and could not be added to the render.");
                }
            }

            // The ground plane becomes the water surface at altitude 0, showing its underside and
            // using the water material.
            GroundPlane groundPlane = doc.GroundPlane;
            groundPlane.AutoAltitude = false;
            groundPlane.Altitude = 0.0;
            groundPlane.ShowUnderside = true;
            groundPlane.ShadowOnly = true;
            groundPlane.Enabled = true;
            // The material id is first cleared and then set to the water material's id.
            groundPlane.MaterialInstanceId = Guid.Empty;
            groundPlane.MaterialInstanceId = m_WaterMaterial.Id;
            groundPlane.ShadowOnly = false;

            // Interactive runs pick the .spro file in a dialog that starts in the document's
            // folder. Scripted runs read the path from the command line.
            string projectFile = string.Empty;
            if (mode == RunMode.Interactive)
            {
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(doc.Path);
                    openFileDialog.Filter = "Simerics project (*.spro)|*.spro";
                    openFileDialog.RestoreDirectory = true;
                    RhinoApp.CommandPrompt = "Select Simerics project file";
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        projectFile = openFileDialog.FileName;
                    }
                }
            }
            else if (RhinoGet.GetString("Enter Simerics .spro file", false, ref projectFile) != Rhino.Commands.Result.Success)
            {
                return Rhino.Commands.Result.Cancel;
            }

            // A cancelled dialog leaves the path empty. Both an empty and a nonexistent path end
            // the command as Cancel, after the hull copies have already been added.
            if (projectFile == string.Empty)
            {
                return Rhino.Commands.Result.Cancel;
            }
            if (!File.Exists(projectFile))
            {
                return Rhino.Commands.Result.Cancel;
            }

            ReadSimulationInfo(projectFile);
            // Only the sign of this value is used, to pick the rotation direction of the trim: the
            // trim turns the hull about the lateral axis as the floating position and the simulated
            // pitch do (a negative trim lifts the bow).
            int sign = Math.Sign(OrcaManager.Instance.Transverse(OrcaManager.Instance.PortVector()));
            // Moves down along the up direction by the scaled sinkage. Worked example: sinkage
            // 0.05, m_UnitScale 1000 and up (0,0,1) give a move of (0,0,-50).
            Transform translation = Transform.Translation(-(m_Sinkage * m_UnitScale) * m_SimulationInfo.UpDirection);
            Transform rotation = Transform.Rotation(sign * m_Trim, m_RotationAxis, Point3d.Origin);
            // In a RhinoCommon product A * B, B acts first. So the trim rotation about the origin
            // is applied first, and the sinkage translation second.
            Transform transform = translation * rotation;
            foreach (RhinoObject rhinoObject in doc.Objects)
            {
                if (rhinoObject.Attributes.LayerIndex == m_LayerWetted.Index)
                {
                    doc.Objects.Transform(rhinoObject, transform, true);
                }
            }
            return Rhino.Commands.Result.Success;
        }

        /// <summary>Place the hull at the simulated heave and pitch and import the free surface.</summary>
        private Rhino.Commands.Result RenderSimulation(RhinoDoc doc, RunMode mode)
        {
            GetObject getObject = new GetObject();
            getObject.SetCommandPrompt("Select the hull geometry for the rendering.");
            // With AcceptNothing, pressing Enter returns Nothing. That only repeats the loop below
            // and never ends the prompt.
            getObject.AcceptNothing(true);
            getObject.GeometryFilter = ObjectType.Surface | ObjectType.Brep | ObjectType.Mesh | ObjectType.PolysrfFilter;
            OptionToggle optionToggle = new OptionToggle(m_ApplyFilter, "No", "Yes");
            getObject.AddOptionToggle("ApplyFSfilter", ref optionToggle);
            OptionDouble optionDouble = new OptionDouble(m_FilterAmplitude, true, 0.0);
            getObject.AddOptionDouble("FilterAmplitude", ref optionDouble, "Enter the filter amplitude.");

            GetResult getResult;
            do
            {
                // At least one object is required, and a maximum of 0 means there is no upper
                // limit. Clicking either option returns Option and the prompt repeats, so only an
                // object pick or Cancel leaves the loop.
                getResult = getObject.GetMultiple(1, 0);
                if (getResult == GetResult.Cancel)
                {
                    return Rhino.Commands.Result.Cancel;
                }
            }
            while (getResult != GetResult.Object);

            // The option values are read back after the prompt, so their changes are kept in the
            // fields for later runs.
            m_ApplyFilter = optionToggle.CurrentValue;
            m_FilterAmplitude = optionDouble.CurrentValue;
            // This path shows water as an imported mesh instead of the ground plane, so the plane
            // is turned off.
            doc.GroundPlane.Enabled = false;

            bool invalid = false;
            foreach (ObjRef objRef in getObject.Objects())
            {
                GeometryBase geometryBase = objRef.Geometry();
                if (!geometryBase.IsValid)
                {
                    invalid = true;
                    continue;
                }
                ObjectAttributes attributes = objRef.Object().Attributes;
                attributes.LayerIndex = m_LayerWetted.Index;
                attributes.MaterialSource = ObjectMaterialSource.MaterialFromObject;
                doc.Objects.Add(geometryBase, attributes);
            }
            if (invalid)
            {
                if (mode == RunMode.Interactive)
                {
                    Rhino.UI.Dialogs.ShowMessage("One or more of the selected geometry objects is invalid and could not be added to the render.", "Invalid Geometry Found", Rhino.UI.ShowMessageButton.OK, Rhino.UI.ShowMessageIcon.Error);
                }
                else
                {
                    RhinoApp.WriteLine("One or more of the selected geometry objects is invalid and could not be added to the render.");
                }
            }

            string projectFile = string.Empty;
            if (mode == RunMode.Interactive)
            {
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Title = "Open Simerics Project";
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(doc.Path);
                    openFileDialog.Filter = "Simerics project (*.spro)|*.spro";
                    openFileDialog.RestoreDirectory = true;
                    RhinoApp.CommandPrompt = "Select Simerics project file (*.spro)";
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        projectFile = openFileDialog.FileName;
                    }
                }
            }
            else if (RhinoGet.GetString("Enter Simerics .spro file", false, ref projectFile) != Rhino.Commands.Result.Success)
            {
                return Rhino.Commands.Result.Cancel;
            }

            if (projectFile == string.Empty)
            {
                return Rhino.Commands.Result.Cancel;
            }
            if (!File.Exists(projectFile))
            {
                return Rhino.Commands.Result.Cancel;
            }

            string directoryName = Path.GetDirectoryName(projectFile);
            string fileName = Path.GetFileNameWithoutExtension(projectFile);
            // The integrals file sits next to the project file and takes its base name. For
            // example, hull.spro needs hull_integrals.txt, and without it the command ends as
            // Cancel.
            string integralsFile = Path.Combine(directoryName, fileName + "_integrals.txt");
            if (!File.Exists(integralsFile))
            {
                return Rhino.Commands.Result.Cancel;
            }

            string freeSurfaceFile = string.Empty;
            if (mode == RunMode.Interactive)
            {
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Title = "Open Free Surface";
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(doc.Path);
                    openFileDialog.Filter = "Free surface  (*.stl)|*.stl";
                    openFileDialog.RestoreDirectory = true;
                    RhinoApp.CommandPrompt = "Select free surface .stl file";
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        freeSurfaceFile = openFileDialog.FileName;
                    }
                }
            }
            else if (RhinoGet.GetString("Enter free surface .stl file", false, ref freeSurfaceFile) != Rhino.Commands.Result.Success)
            {
                return Rhino.Commands.Result.Cancel;
            }

            if (freeSurfaceFile == string.Empty)
            {
                return Rhino.Commands.Result.Cancel;
            }
            if (!File.Exists(freeSurfaceFile))
            {
                return Rhino.Commands.Result.Cancel;
            }

            ReadSimulationInfo(projectFile);
            int sign = Math.Sign(OrcaManager.Instance.Transverse(OrcaManager.Instance.PortVector()));
            Transform translation = Transform.Translation(-(m_Sinkage * m_UnitScale) * m_SimulationInfo.UpDirection);
            // The sinkage and trim transforms are built the same way as in the hydrostatic path.
            // Here they are composed with the heave and pitch below.
            Transform rotation = Transform.Rotation(sign * m_Trim, m_RotationAxis, Point3d.Origin);

            string header = string.Empty;
            string lastLine = string.Empty;
            StreamReader streamReader = new StreamReader(integralsFile);
            string line;
            int lineCount = 0;
            // The whole file is read, but only the first line (the column names) and the last line
            // (the final time step) are kept.
            while ((line = streamReader.ReadLine()) != null)
            {
                if (lineCount == 0)
                {
                    header = line;
                }
                lineCount++;
                lastLine = line;
            }
            streamReader.Close();

            string[] columns = header.Split(new char[] { '\t' });
            // Columns 3 and 4 are used unless the header names a "resHeave" or "resPitch" column.
            // Matching is exact and case-sensitive.
            int heaveColumn = 3;
            int pitchColumn = 4;
            for (int i = 0; i < columns.Length; i++)
            {
                if (string.Compare("resHeave", columns[i]) == 0)
                {
                    heaveColumn = i;
                }
                else if (string.Compare("resPitch", columns[i]) == 0)
                {
                    pitchColumn = i;
                }
            }

            string[] values = lastLine.Split(new char[] { '\t' });
            // Values are parsed with the invariant culture, so a dot is the decimal separator. A
            // missing column or a non-numeric value throws, and RunCommand reports it.
            double heave = double.Parse(values[heaveColumn].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            double pitch = double.Parse(values[pitchColumn].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            double heaveDistance = heave * m_UnitScale;
            Point3d bodyCG = m_SimulationInfo.BodyCG * m_UnitScale;
            Transform heaveTranslation = Transform.Translation(heaveDistance * m_SimulationInfo.UpDirection);
            // Pitch turns about the lateral axis through the scaled body CG, as an angle in
            // radians.
            Transform pitchRotation = Transform.Rotation(pitch, m_RotationAxis, bodyCG);
            // Order of application, right to left: trim about the origin, then the sinkage drop,
            // then pitch about the CG, then the heave lift along the up direction.
            Transform transform = heaveTranslation * pitchRotation * translation * rotation;
            foreach (RhinoObject rhinoObject in doc.Objects)
            {
                if (rhinoObject.Attributes.LayerIndex == m_LayerWetted.Index)
                {
                    doc.Objects.Transform(rhinoObject, transform, true);
                }
            }

            // Making Free Surface the current layer means the imported objects and the final mesh
            // added without attributes land on that layer.
            doc.Layers.SetCurrentLayerIndex(m_LayerFreeSurface.Index, true);
            Mesh freeSurface = new Mesh();
            List<Mesh> meshes = new List<Mesh>();
            // Objects created by the import script get runtime serial numbers between the values
            // read before and after it. That range is then scanned to find them.
            uint runtimeSerialNumber = RhinoObject.NextRuntimeSerialNumber;
            // The STL is imported unwelded and unsplit, in metres.
            RhinoApp.RunScript("-_Import \"" + freeSurfaceFile + "\" -_Weld=No -_SplitDisjointMeshes=No _ModelUnits=Meter -_enter", false);
            uint nextRuntimeSerialNumber = RhinoObject.NextRuntimeSerialNumber;
            for (uint serialNumber = runtimeSerialNumber; serialNumber < nextRuntimeSerialNumber; serialNumber++)
            {
                RhinoObject imported = doc.Objects.Find(serialNumber);
                if (imported == null || imported.ObjectType != ObjectType.Mesh)
                {
                    continue;
                }
                Mesh mesh = imported.Geometry as Mesh;
                meshes.Add(mesh);
                // For symmetric simulations, each mesh is also duplicated and mirrored across the
                // plane through the origin whose normal is the lateral axis. The copy is flipped
                // first, because the mirror reverses orientation.
                if (m_SimulationInfo.Symmetric)
                {
                    Mesh mirrored = mesh.DuplicateMesh();
                    mirrored.Flip(true, true, true);
                    mirrored.Transform(Transform.Mirror(Point3d.Origin, m_RotationAxis));
                    meshes.Add(mirrored);
                }
                // Imported objects are removed from the document. Only the combined mesh built
                // from them is added back.
                doc.Objects.Delete(imported.Id, true);
            }
            freeSurface.Append(meshes);

            // Flattens small waves to height zero. Worked example: with an amplitude of 10, a
            // vertex at Z = -4 goes to 0, while one at Z = 12 is kept.
            if (m_ApplyFilter)
            {
                for (int i = 0; i < freeSurface.Vertices.Count; i++)
                {
                    Point3f vertex = freeSurface.Vertices[i];
                    if (Math.Abs(vertex.Z) < m_FilterAmplitude)
                    {
                        vertex.Z = 0f;
                        freeSurface.Vertices[i] = vertex;
                    }
                }

                string log;
                if (!freeSurface.IsValidWithLog(out log))
                {
                    RhinoApp.WriteLine("Failed to apply free surface filter. Using unfiltered free surface.\n{0}", log);
                    // The fallback rebuilds the surface from the meshes list, which the filter
                    // loop did not touch, so the unfiltered surface is used.
                    freeSurface = new Mesh();
                    freeSurface.Append(meshes);
                }
            }

            // Normals are recomputed for the combined and possibly flattened mesh before it is
            // added.
            freeSurface.RebuildNormals();
            doc.Objects.Add(freeSurface);
            return Rhino.Commands.Result.Success;
        }

        /// <summary>Read the sinkage and trim from the simulation project file.</summary>
        /// <param name="simulationFile">The Simerics project file of the simulation</param>
        private void ReadSimulationInfo(string simulationFile)
        {
            string message = null;
            var xml = new XmlDocument();
            // With no resolver, loading the XML fetches no external DTDs or entities.
            xml.XmlResolver = null;
            xml.Load(simulationFile);
            // Failure to read the simulation information throws, which ends the run through the
            // handler in RunCommand.
            if (!CfdReportGenerator.GetSimulationInfo(xml, ref m_SimulationInfo, ref message))
                throw new InvalidOperationException("Could not parse the simulation information from the specified project file.\n" + message);

            if (m_SimulationInfo.Expressions.ContainsKey("sinkage"))
                m_Sinkage = m_SimulationInfo.Expressions["sinkage"];

            if (m_SimulationInfo.Expressions.ContainsKey("trim"))
                m_Trim = m_SimulationInfo.Expressions["trim"];

            // Lateral axis = up × forward. Worked example: up (0,0,1) and forward (1,0,0) give
            // (0,1,0), the same as the Y axis default.
            m_RotationAxis = Vector3d.CrossProduct(m_SimulationInfo.UpDirection, m_SimulationInfo.ForwardDirection);
        }

        /// <summary>Load the Orca water render material and add it to the document if missing.</summary>
        private Rhino.Commands.Result LoadWaterMaterial(RhinoDoc doc)
        {
            // The material file is always loaded from the MisaDex resources folder under the
            // common application data folder, even when the document already has the material.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\MisaDex" + "\\Resources\\Materials\\OrcaWater.rmtl";
            m_WaterMaterial = RenderContent.LoadFromFile(path) as RenderMaterial;

            bool found = false;
            foreach (RenderMaterial _item in doc.RenderMaterials)
            {
                // The material is found by name, and the loaded one is added only when no material
                // of that name exists yet; otherwise the document's one is used.
                if (_item.Name == "OrcaWater")
                {
                    m_WaterMaterial = _item;
                    found = true;
                    break;
                }
            }
            // After this step, m_WaterMaterial is always the material the document holds. The
            // result is always Success, and RunCommand ignores it.
            if (!found)
            {
                doc.RenderMaterials.Add(m_WaterMaterial);
            }

            return Rhino.Commands.Result.Success;
        }

        #region Protected members
        #endregion
        #region Private members
        #endregion
    }

    #endregion
}
