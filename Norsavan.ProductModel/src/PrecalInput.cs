/*
 * Writes the input set for a PRECAL hydrodynamic run from a StripTheory analysis.
 * WritePrecalInputFiles derives axis placements from the ship state and the given ack vector,
 * creates a PRECAL.Sections or PRECAL.Mesh directory and streams an indented XML document into it.
 * Without an analysis mesh, the wetted parent sections go through ConvertSections and
 * WritePrecalHul0File into .hul and .mri text files. With a mesh, Mesh extracts and transforms the
 * wet faces and they are written as VTK. The helper writers for mass, roll damping and options
 * append elements to the open XML writer, so their call order fixes where those elements sit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public static class PrecalInput
    {

#region GENERATE PRECAL INPUT FILES

        #region MESH DATA

        /// <summary>
        /// Extracts the wetted mesh, transforms it to the analysis axis system and attaches the PRECAL cell data.
        /// </summary>
        /// <param name="hydroMesh">The analysis mesh.</param>
        /// <param name="body2acw">The transformation applied to the mesh vertices.</param>
        /// <param name="addLids">if set to <c>true</c> [add lids].</param>
        /// <returns></returns>
        private static MeshData Mesh(AnalysisMesh hydroMesh, Axis2Placement body2acw, bool addLids = false)
        {
            // Passing true as wetOrDry selects the wet part; lids come back as triangles, so they
            // pass the vertex-count checks below.
            bool wetMeshOnly = true;
            MeshData wetMeshData = hydroMesh.ExtractWetOrDryMeshData(wetOrDry: wetMeshOnly, 
                reverseNormals: false, convertLidsToTriangles: true);

            IList<Point3DVal> transformedVertices = new List<Point3DVal>();
            IList<IList<int>> transformedCells = new List<IList<int>>();

            foreach (Point3DVal point3D in wetMeshData.DisplayVertices)
            {
                // Vertex order is preserved, so the cell index lists from DisplayCells still point
                // at the right transformed vertices.
                transformedVertices.Add(body2acw.TransformPoint(point3D));
            }

            string msg = string.Empty;
            foreach (IList<int> contour in wetMeshData.DisplayCells)
            {
                // Faces with 3 or 4 vertices are kept as they are, 5-vertex faces are split, and
                // faces with fewer than 3 or more than 5 vertices are left out of
                // transformedCells.
                if (contour.Count < 3)
                {
                    msg += "Error in PrecalMesh: Less than 3 vertices.\n";
                }
                else if (contour.Count < 5)
                {
                    transformedCells.Add(contour);
                }
                else if (contour.Count == 5)    // Check for odd polygons
                {
                    // A pentagon a,b,c,d,e becomes quad a,b,c,d plus triangle d,e,a; the two
                    // pieces share edge d-a and together cover the original face.
                    transformedCells.Add(new int[] { contour[0], contour[1], contour[2], contour[3] });
                    transformedCells.Add(new int[] { contour[3], contour[4], contour[0] });
                    msg += "Face with 5 vertices has been split.\n";
                }
                else
                {
                    msg += "ERROR in PrecalMesh: More than 5 vertices.\n";
                }
            }

            Mesh trimmedMesh = new Mesh(transformedVertices, transformedCells);
            Mesh faceMesh = new Mesh(trimmedMesh);

            // The loop below treats every face index at or beyond trimmedMesh.FaceListCount as a
            // lid, so it relies on faceMesh listing trimmedMesh's faces first and in the same
            // order.
            int[] faceModules = new int[faceMesh.FaceListCount];
            int[] faceHulls = new int[faceMesh.FaceListCount];

            for (int i = 0; i < faceMesh.FaceListCount; i++)
            {
                // Every face gets hull index 0.
                faceHulls[i] = 0;   // Module 1 is hull

                // Example: with 100 faces in trimmedMesh and 104 in faceMesh, faces 0 to 99 get
                // module 0 and faces 100 to 103 get module 2.
                if (i < trimmedMesh.FaceListCount)
                    faceModules[i] = 0;
                else
                    faceModules[i] = 2;     // Lid is Module 2
            }

            MeshData md = new MeshData(faceMesh);

            md.ClearData();

            md.AddCellData("module", faceModules);

            md.AddCellData("hull", faceHulls);
            // Area and normal are taken in faceMesh.Faces order, so index i of every cell array
            // refers to the same face.
            md.AddCellData("area", from MeshFace f in faceMesh.Faces select f.Area);
            md.AddCellData("normal", from MeshFace f in faceMesh.Faces select f.Normal);

            return md;

        }

        /// <summary>
        /// Returns the mesh read from the polygon file, or null when the file does not exist.
        /// </summary>
        private static IMesh GetLidMesh(string lidPolygonFile)
        {
            if (File.Exists(lidPolygonFile))
                return MeshUtility.ReadRhinoPolygonFile(lidPolygonFile);
            else
                return null;
        }

        #endregion

        #endregion

        #region PRECAL INPUTS

        #region PublicMethods

        /// <summary>
        /// Creates the PRECAL .input.xml file in the PRECAL.Sections or PRECAL.Mesh subdirectory of the
        /// [StripTheory]-WorkingDirectory. Without an analysis mesh the .mri and .hul section files are written as well,
        /// otherwise a .vtk mesh file is written.
        /// </summary>
        /// <param name="st">The st.</param>
        /// <param name="ack">The ack.</param>
        /// <param name="aMesh">The optional analysis mesh.</param>
        /// <returns>The path of the input file.</returns>
        public static string WritePrecalInputFiles(StripTheory st, Vector3DVal ack, AnalysisMesh aMesh = null)
        {
            // ack is given in body coordinates; ackw is the same point in world coordinates.
            Point3DVal ackw = st.State.BodyToWorld.TransformPoint(new Point3DVal(ack));

            // Placement at ackw with unrotated X and Y axes, so its inverse only shifts the origin
            // to ackw.
            Axis2Placement body2acw = new Axis2Placement(ackw, Vector3DVal.UnitX, Vector3DVal.UnitY);
            // Combining BodyToWorld with the inverse of body2acw maps body points to coordinates
            // measured from ackw; ccw is the centre of mass in that frame and becomes
            // COGwrtShipACK.
            Axis2Placement body2wCC = new Axis2Placement(st.State.BodyToWorld * body2acw.Inverse.Value);
            Point3DVal ccw = body2wCC.TransformPoint(new Point3DVal(st.State.CenterOfMass));

            // Same as body2acw, but with the origin dropped to world Z = 0. Mesh vertices
            // therefore keep their world height while X and Y are measured from ack.
            Axis2Placement ackcc = new Axis2Placement(new Point3DVal(ackw.X, ackw.Y, 0), Vector3DVal.UnitX, Vector3DVal.UnitY);

            Axis2Placement body2FCC = new Axis2Placement(st.State.BodyToWorld * ackcc.Inverse.Value);

            // Spaces become hyphens, e.g. "My Ship" gives "My-Ship", which is used in every file
            // name and project name below.
            string simName = st.Parameters.Name.Replace(" ", "-");
            string simType = aMesh == null ? "Sections" : "Mesh";

            string precalDirectory = System.IO.Path.Combine(st.WorkingDirectory, $"PRECAL.{simType}");
            Directory.CreateDirectory(precalDirectory);

            double g = st.Parameters.G;
            double rho = st.Parameters.Rho;
            double lbp = st.Parameters.Length;
            double beam = st.Parameters.Beam;
            // The draft is the depth of ack below world Z = 0, e.g. ackw.Z = -6.5 gives meanDraft
            // 6.5.
            double ackToSmwa = -ackw.Z;

            string inputFileName = Path.Combine(precalDirectory, $"{simName}.input.xml");
            // The writer is closed only at the end of this method, after all helper writers have
            // added their elements.
            XmlTextWriter xmlWriter = new XmlTextWriter(new StreamWriter(inputFileName));
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.Indentation = 2;
            xmlWriter.WriteStartDocument();

            xmlWriter.WriteStartElement("sim");

            xmlWriter.WriteStartElement("constant");
            xmlWriter.WriteElementString("accGravity", g.ToString("F5"));
            xmlWriter.WriteElementString("densSeaWater", rho.ToString("F2"));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("parGen");
            xmlWriter.WriteElementString("projectName", simName);
            xmlWriter.WriteElementString("caseName", $"PRECAL {simType} Auto Ini");
            xmlWriter.WriteElementString("simType", "HYDMES-HYDCAL-RESCAL");
            // Relative path, resolved from wherever PRECAL reads the input file.
            xmlWriter.WriteElementString("outputXSDfn", @"..\..\xml\PRECAL_R_output.xsd");
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("ships");
            xmlWriter.WriteStartElement("ship");

            xmlWriter.WriteStartElement("attr");
            xmlWriter.WriteElementString("name", simName);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("hstat");
            xmlWriter.WriteElementString("lengthBetweenPerp", lbp.ToString("F4"));
            xmlWriter.WriteElementString("meanDraft", ackToSmwa.ToString("F4"));
            xmlWriter.WriteEndElement();

            // Sections branch: geometry goes to .mri and .hul files instead of a mesh.
            if (aMesh == null)
            {
                // MRI (SSSD Section Source) file
                string mri = $"{simName}\nIXDE\n0\nHULF\n0\n{simName}.hul\nDRAUGHT\n{ackToSmwa.ToString("F4")}\nENDMR\n";
                // The false argument overwrites any existing .mri file.
                StreamWriter writer = new StreamWriter(Path.Combine(precalDirectory, $"{simName}.mri"), false);
                writer.Write(mri);
                writer.Flush();
                writer.Close();

                string hulFileName = Path.Combine(precalDirectory, $"{simName}.hul");

                IList<ISection> wettedParentSections = new List<ISection>();
                foreach (ISection sect in st.ParentSections)
                {
                    // Strict comparisons: a section lying exactly at the minimum or maximum X of
                    // WetExtent is left out.
                    if (sect.PlaneConstant > st.WetExtent.Min.X && sect.PlaneConstant < st.WetExtent.Max.X)
                        wettedParentSections.Add(sect);
                }

                // World plane Z = 0 expressed in body coordinates, so sections can be trimmed
                // before they leave the body frame.
                IPlane bodyTrimPlane = new Plane(new Point3DVal(), Vector3DVal.UnitZ).GetTransformedGeometry(
                    new Transformation(new Axis2Placement(st.State.WorldToBody))) as IPlane;

                // The trimmed sections are moved into the ack-relative frame used for the COG.
                IList<ISection> trimmedSections = ConvertSections(wettedParentSections, new Transformation(body2wCC), bodyTrimPlane);
                WritePrecalHul0File(trimmedSections, hulFileName, simName, lbp, beam);

                xmlWriter.WriteStartElement("hulls");
                xmlWriter.WriteStartElement("hull");
                xmlWriter.WriteStartElement("geo");
                xmlWriter.WriteElementString("geoFileName", $"{simName}.hul");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("geo");
                // Z offset of ack, written with invariant culture so the decimal separator is
                // always a point.
                xmlWriter.WriteElementString("translationWrtShipACK", "0.000,0.000," + ackw.Z.ToString("F4", CultureInfo.InvariantCulture));
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("parMES");
                xmlWriter.WriteElementString("hydroMeshFn", $"{simName}_Mesh.vtk");
                xmlWriter.WriteElementString("integMeshFn", $"{simName}_Mesh.vtk");
                xmlWriter.WriteEndElement();
            }
            else
            {
                // Save the mesh
                string meshFileName = $"{simName}.PRECAL.vtk";
                // The mesh uses body2FCC, not body2wCC, so its Z stays relative to world zero.
                MeshData hydroMesh = Mesh(aMesh, body2FCC);
                MeshDataWriters.VtkUnstructuredGrid(Path.Combine(precalDirectory, meshFileName), hydroMesh, $"{simName} AutoMesh from Norsavan", "G6");

                xmlWriter.WriteStartElement("geo");
                xmlWriter.WriteElementString("translationWrtShipACK", "0.000,0.000," + ackw.Z.ToString("F4", CultureInfo.InvariantCulture));
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("parMES");
                xmlWriter.WriteElementString("hydroMeshFn", meshFileName);
                xmlWriter.WriteElementString("integMeshFn", meshFileName);
                xmlWriter.WriteEndElement();
            }

            // Mass and roll damping are written inside the still-open ship element.
            WriteMassMatrix(xmlWriter, st, ccw);
            WriteRollDamping(xmlWriter, st.RollDampingModel);

            // Closes ship; the next end element closes ships.
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();

            // Options are written as children of sim, after ships is closed.
            WriteOptions(xmlWriter, st);

            // Closes sim; closing the writer also flushes and closes the underlying StreamWriter.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            xmlWriter.Close();

            return inputFileName;
        } // End WritePrecalInputFiles

        #endregion

        #region Mass Matrix

        /// <summary>
        /// Writes the mass matrix as a series of XML elements into the PRECAL input file.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="st">The st.</param>
        /// <param name="cgWrtAck">The cg WRT ack.</param>
        private static void WriteMassMatrix(XmlWriter xmlWriter, StripTheory st, Point3DVal cgWrtAck)
        {
            // Any leading or trailing braces are trimmed from the point's string form, leaving the
            // comma-separated coordinates.
            string cg = cgWrtAck.ToString("F4", CultureInfo.InvariantCulture).Trim(new char[] { '{', '}' });
            // Radius of gyration is sqrt(I / m), e.g. I = 4e8 and m = 1e6 give 20. A zero mass
            // makes the divisions give NaN or Infinity instead of throwing.
            double mass = st.MassMatrix[0, 0];
            double gxx = Math.Sqrt((st.MassMatrix[3, 3] / mass));
            double gyy = Math.Sqrt((st.MassMatrix[4, 4] / mass));
            double gzz = Math.Sqrt((st.MassMatrix[5, 5] / mass));

            xmlWriter.WriteStartElement("massElmts");
            xmlWriter.WriteStartElement("massElmt");

            xmlWriter.WriteStartElement("attr");
            xmlWriter.WriteElementString("name", "M1");
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("inert");
            xmlWriter.WriteElementString("COGwrtShipACK", cg);
            xmlWriter.WriteElementString("massMomInertInpUnit", "kg");
            xmlWriter.WriteElementString("mass", mass.ToString("F2"));
            xmlWriter.WriteElementString("rollRadiusGyr", gxx.ToString("F4"));
            xmlWriter.WriteElementString("pitchRadiusGyr", gyy.ToString("F4"));
            xmlWriter.WriteElementString("yawRadiusGyr", gzz.ToString("F4"));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        #endregion

        #region Bare Hull Roll Damping

        private static void WriteRollDamping(XmlWriter xmlWriter, IRollDamping rollDamp)
        {
            double criticalRatio = 0;
            // No damping model writes a ratio of 0.
            if(rollDamp == null)
            {
                criticalRatio = 0;
            }
            else if (rollDamp is CriticalRollDampingRatio)
            {
                criticalRatio = (rollDamp as CriticalRollDampingRatio).CriticalRatio;
            }
            else
            {
                // Any model type other than CriticalRollDampingRatio throws, and the XML writer is
                // left open.
                throw new Exception("Automatic PRECAL file generator can only critical roll damping ratio model.");
            }

            xmlWriter.WriteStartElement("rollDamp");
            xmlWriter.WriteElementString("methodEqvLinRollDampCoef", "RATIO");
            xmlWriter.WriteElementString("dampRatio", criticalRatio.ToString("F3"));
            xmlWriter.WriteEndElement();
        }

        #endregion

        #region Options

        private static void WriteOptions(XmlWriter xmlWriter, StripTheory st)
        {
            // Speeds in knots, comma-joined with invariant culture, e.g. 10 and 12.5 give
            // "10.0000,12.5000".
            string speeds = string.Join(",",st.SpeedVars.Knots.Data.Select(p => p.ToString("F4", CultureInfo.InvariantCulture)).ToArray());
            // Convert.ToInt16 rounds to the nearest whole degree, with halves going to the even
            // value (22.5 gives 22), and throws OverflowException outside the short range.
            string headings = string.Join(",", st.HeadingVars.DegreeHeadings.Data.Select(p => Convert.ToInt16(p).ToString()).ToArray());
            string frequency = string.Join(",", st.FrequencyAbsVars.Frequencies.Data.Select(p => p.ToString("F4", CultureInfo.InvariantCulture)).ToArray());

            xmlWriter.WriteStartElement("parHYD");
            xmlWriter.WriteElementString("shipSpeedInp", speeds);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("waveSys");
            xmlWriter.WriteElementString("waveDirInp", headings);
            xmlWriter.WriteElementString("waveFreqInp", frequency);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("parRES");
            // Fixed set of result export flags, each switched on.
            xmlWriter.WriteElementString("unitPrefix", "-");
            xmlWriter.WriteElementString("expModalResp", "true");
            xmlWriter.WriteElementString("expWaveExcFrc", "true");
            xmlWriter.WriteElementString("expIncWaveFrc", "true");
            xmlWriter.WriteElementString("expDifWaveFrc", "true");
            xmlWriter.WriteElementString("expAmasDampCoef", "true");
            xmlWriter.WriteElementString("expWaveDriftFrc", "true");
            xmlWriter.WriteElementString("expRestFrc", "true");
            xmlWriter.WriteEndElement();
        }
        #endregion

        #region SECTION CONVERSION METHODS

        private static IList<ISection> ConvertSections(IList<ISection> sections, ITransformation body2Out, IPlane bodyTrimPlane)
        {
            // An empty list throws, so the .hul file is never written with zero sections.
            if (sections.Count == 0)
                throw new ArgumentException("No sections defined");

            IList<ISection> trimmedSections = new List<ISection>();
            // Plane through the origin with normal -Y, used to keep one side of each section about
            // the centreplane.
            IPlane trimPlane = new Plane(new Point3DVal(), -Vector3DVal.UnitY);

            foreach (ISection sect in sections)
            {
                // Both trims run in body coordinates, first against the world waterplane and then
                // against the centreplane; only then is each section transformed.
                ISection trimmedSect = sect.TrimToPlane(bodyTrimPlane).TrimToPlane(trimPlane).GetTransformedGeometry(body2Out) as ISection;
                trimmedSections.Add(trimmedSect);
            }

            // Sections are sorted by PlaneConstant after the transform, so the .hul file lists
            // them in ascending order along the transformed X axis.
            return new List<ISection>(trimmedSections.OrderBy(sect => sect.PlaneConstant));
        }

        #region OUTPUT METHODS

        /// <summary>
        /// Exports a single PRECAL Hydrodynamic File.
        /// </summary>
        /// <param name="sections">The hull sections.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="name">The ship name.</param>
        /// <param name="lbp">The length between perpendiculars.</param>
        /// <param name="beam">The beam.</param>
        public static void WritePrecalHul0File(IList<ISection> sections, string filename, string name, double lbp, double beam)
        {
            // PRECAL .hul file format
            string format = "F4";
            // Fields on every line are tab-separated.
            string spacing = "\t";

            // File.CreateText overwrites an existing file.
            StreamWriter writer = File.CreateText(filename);

            writer.WriteLine(name);
            // The header line holds lbp, beam and the number of sections.
            writer.WriteLine(lbp.ToString(format) + spacing +
                beam.ToString(format) + spacing +
                sections.Count.ToString());

            foreach (ISection sect in sections)
            {
                // A section with several contours throws after earlier sections have already been
                // written to the file.
                if (sect.Count > 1)
                    throw new ArgumentException("Section can only have one contour");

                IContour cont = sect[0];

                string strs = "";
                string strz = "";

                // The last vertex is not written; a contour with 11 vertices writes 10 points, and
                // cnt is the count on the station line.
                int cnt = cont.Count - 1;
                for (int i = 0; i < cnt; i++)
                {
                    ContourPoint cp = cont.GetVertex(i);

                    // Y values go on one line and Z values on the next, each value preceded by a
                    // tab.
                    strs += spacing + cp.Value.Y.ToString(format);
                    strz += spacing + cp.Value.Z.ToString(format);
                }
                
                // Position scaled to 20 stations over lbp, e.g. PlaneConstant 50 with lbp 100
                // gives station 10.
                double station = sect.PlaneConstant / lbp * 20;

                // Each station line holds the station, the point count and a constant 0.0.
                writer.WriteLine(station.ToString(format) + spacing +
                                        cnt.ToString() + spacing + "0.0");

                writer.WriteLine(strs);
                writer.WriteLine(strz);
            }
            writer.Flush();
            writer.Close();
        } // End WritePrecalHul0File
        #endregion

        #endregion
        #endregion  // #Region PRECAL Inputs
    } // End Class PrecalInput

} // End Namespace Norsavan.ProductModel
