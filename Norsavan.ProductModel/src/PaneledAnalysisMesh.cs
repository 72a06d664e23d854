using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using FenleLio.Geometry;
using FenleLio.ProductModel;
using FenleLio.HPC;


namespace Norsavan.ProductModel
{
    /// <summary>
    /// List of panels to be used as a BVP boundary, representing a wetted analysis mesh for a <see cref="IDynamicState"/>.
    /// </summary>
    public class PaneledAnalysisMesh : IBVPBoundary, IBVPControlPoints, IBVPSourcePoints, IScatteredData
    {
        /// <summary>
        /// Simple constructor.
        /// </summary>
        /// <param name="mesh"><see cref="IMesh" /> with which to build panels</param>
        /// <param name="waveSystem">Dynamic wave system</param>
        /// <param name="sourceType">Source type</param>
        public PaneledAnalysisMesh(IMesh mesh, IWaveSystem waveSystem, SourceType sourceType = SourceType.DesingularizedPointSource) : this(new AnalysisMesh(mesh, (IAxis2Placement)null), waveSystem, sourceType)
        {
        }

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="analysisMesh">Analysis mesh</param>
        /// <param name="waveSystem">Dynamic wave system</param>
        /// <param name="sourceType">Source type</param>
        public PaneledAnalysisMesh(AnalysisMesh analysisMesh, IWaveSystem waveSystem, SourceType sourceType = SourceType.DesingularizedPointSource)
        {
            _forces = new Dictionary<string, Vector3DVal>();
            _forces.Add("Total", new Vector3DVal());
            _forces.Add("FirstOrder", new Vector3DVal());
            _forces.Add("SecondOrder", new Vector3DVal());
            _forces.Add("Waterline", new Vector3DVal());
            _moments = new Dictionary<string, Vector3DVal>();
            _moments.Add("Total", new Vector3DVal());
            _moments.Add("FirstOrder", new Vector3DVal());
            _moments.Add("SecondOrder", new Vector3DVal());
            _moments.Add("Waterline", new Vector3DVal());
            _bvpReturns = new BVPReturnValues();
            _bvpReturns.Phi = _bvpReturns.PhiX = _bvpReturns.PhiY = _bvpReturns.PhiZ = true;
            _exportFormat = ExportDataFormat.None;
            _writer = null;

            this._sourceType = sourceType;
            this._currentStep = 0;
            this._rho = waveSystem.FluidMassDensity;
            this._grav = waveSystem.GravitationalConstant;
            // Construct the data
            _analysisMesh = analysisMesh;
            _analysisMesh.ComputeAnalysisData(waveSystem, false, true);
            _bodyToWorld = _analysisMesh.WorldPlacement;
            _wetExtents = _analysisMesh.GetWetExtent(CoordinateFrame.Hull);
            MakePanels();
        }

        /// <summary>
        /// Alternative to MakePanels that builds panels from the wet mesh extracted by
        /// AnalysisMesh; the constructor calls MakePanels, not this method. Each panel is checked
        /// against the extracted mesh's FaceArea, FaceNormal and FaceCentroid cell data, and any
        /// mismatch throws.
        /// </summary>
        private void MakePanelsNew()
        {
            // Construct panel mesh
            _computationMesh = _analysisMesh.ExtractWetMeshData(false);
            // Construct panels 
            Dictionary<int, int> parentToLocalCellID = new();  // The keys are the IDs in the body mesh, the values the IDs in the computation mesh
            IList<SourcePanel> panels = new List<SourcePanel>();
            int index = 0;
            foreach (IList<int> cell in _computationMesh.DisplayCells)
            {
                List<Vector3DVal> vertices = new List<Vector3DVal>();
                foreach (int vid in cell)
                {
                    vertices.Add(new Vector3DVal(_computationMesh.DisplayVertices.ElementAt(vid)));
                }
                // The cell's vertex order is reversed before the panel is built, so the panel
                // normal lines up with the mesh's FaceNormal; the normal check further down throws
                // if the two disagree.
                vertices.Reverse();

                SourcePanel sp = new SourcePanel(false, vertices);
                // Check that there are no upside-down panels
                if (sp.A <= 0) { throw new InvalidOperationException("Panel area less than zero"); }

                if (_bodyToWorld.TransformPoint(sp.Centroid).Z > 0) { throw new InvalidOperationException("Panel center above z=0"); }

                double parentArea = _computationMesh.DisplayCellScalars["FaceArea"].ElementAt(index);
                // This is a relative area tolerance of 1%. A parent area of zero would make this a
                // division by zero.
                if (Math.Abs(parentArea - sp.A) / parentArea > 0.01) { throw new InvalidOperationException("Inconsistent panel area calculation"); }
                if (!Vector3DVal.AreEqual(_computationMesh.DisplayCellVectors["FaceNormal"].ElementAt(index), sp.Normal, 0.01)) { throw new InvalidOperationException("Inconsistent panel normal calculation"); }
                if (!Point3DVal.AreEqual(new Point3DVal(_computationMesh.DisplayCellVectors["FaceCentroid"].ElementAt(index)), sp.Centroid, 0.1)) { throw new InvalidOperationException("Inconsistent panel centroid calculation"); }

                panels.Add(sp);

                int parentFaceId = _computationMesh.DisplayCellIntegers["ParentFaceID"].ElementAt(index);
                // Dictionary.Add throws on a duplicate key, so each ParentFaceID may appear only
                // once in the extracted mesh.
                parentToLocalCellID.Add(parentFaceId, index);
                index++;
            }

            // Get the waterline edges
            _wlEdges = new Dictionary<int, Vector3DVal>();
            foreach (AnalysisEdge edge in _analysisMesh.WaterlineEdges)
            {
                int parentCell = edge.Face;
                // This indexer throws KeyNotFoundException if a waterline edge's face has no wet
                // cell in the extracted mesh.
                int localCell = parentToLocalCellID[parentCell];
                edge.GetOrderedVertices(edge.Face, out int lowV, out int highV);
                Vector3DVal wlEdge = _analysisMesh.BodyPoints[highV] - _analysisMesh.BodyPoints[lowV];
                _wlEdges.Add(localCell, wlEdge);
            }

            // Create BVP control points
            _n = panels.Count;

            // Create control points, source points, and potential holders
            _controls = new SimpleControlPanel[_n];
            _sources = new IBVPSourcePoint[_n];
            _phiLast = new double[_n];
            for (int i = 0; i < _n; i++)
            {
                SourcePanel p = panels[i];

                _controls[i] = new SimpleControlPanel(p.Centroid, p.Normal, p.A);

                // Create the source with the same centroid, normal, and area as the control point
                if (_sourceType == SourceType.DesingularizedPointSource)
                    _sources[i] = new DesingularizedSource(_controls[i], 1d);
                else if (_sourceType == SourceType.ConstantStrengthFlatPanel)
                    _sources[i] = p;
            }
            _computationMesh.AddCellData("PanelPhi", _controls.Select(p => p.Phi));
            _computationMesh.AddCellData("PanelGradPhi", _controls.Select(p => p.GradPhi));
            _computationMesh.AddCellData("PanelEta", _controls.Select(p => p.Eta));
        }

        /// <summary>
        /// Builds one SourcePanel for each wet face, or two for a mixed face whose wet part has 5
        /// or 6 vertices. It also builds a compact wet-only MeshData whose vertices are renumbered
        /// in order of first use. Throws when a face has fewer than 3 or more than 6 vertices, when
        /// a panel is degenerate or its centroid lies above world z = 0, or when a panel's area,
        /// normal or centroid disagrees with its parent face.
        /// </summary>
        private void MakePanels()
        {
            // The body's wet length along hull X sets the scale of the centroid tolerance used
            // below.
            double bodyLength = _wetExtents.Max.X - _wetExtents.Min.X;

            // Create lists of faces and points for a mesh data object
            IList<SourcePanel> panels = new List<SourcePanel>();
            List<Point3DVal> vertices = new List<Point3DVal>();
            List<IList<int>> faces = new();
            // Dictionary relating vertex IDs in the ORIGINAL mesh to those in the wet surface only mesh.
            Dictionary<int, int> parentToLocalVertexID = new();
            // The ID of the face back in the original mesh/AnalysisMesh
            IList<int> parentFaceID = new List<int>();

            int vn = 0;
            for (int i = 0; i < _analysisMesh.AnalysisFaces.Count; i++)
            {
                AnalysisFace af = _analysisMesh.AnalysisFaces[i];

                if (af.Classification == AnalysisClassification.Mixed)
                {
                    // For a mixed face the clipped wet polygon, indexed by the same face number,
                    // is used in place of the full face.
                    af = _analysisMesh.MixedFacesWet[i];
                }
                else if (af.Classification != AnalysisClassification.Wet)
                {
                    continue;
                }

                // Decompose panel with too many vertices
                IList<IList<int>> splitFace = new List<IList<int>>();

                if (af.VertexList.Count < 3) { throw new ArgumentException("Panel must have at least three vertices, check mesh."); }
                else if (af.VertexList.Count < 4) // Form a single panel for <4 vertices
                {
                    // Reverse the vertices to ensure the panel normal matches the global normal (same direction as the face normal)
                    splitFace.Add(new List<int>() { af.VertexList[2], af.VertexList[1], af.VertexList[0] });
                }
                else if (af.VertexList.Count < 5) // Form a single panel for 4 vertices
                {
                    splitFace.Add(new List<int>() { af.VertexList[3], af.VertexList[2], af.VertexList[1], af.VertexList[0] });
                }
                else if (af.VertexList.Count < 6) // For 5 vertices, the WL polygon left once WL edges are removed is a triangle
                {
                    // A 5-vertex wet polygon becomes a triangle (vertices 0, 4, 3) plus a quad
                    // (vertices 3, 2, 1, 0). Both are listed in reverse order, and the two share
                    // the diagonal from vertex 0 to vertex 3.
                    splitFace.Add(new List<int>() { af.VertexList[0], af.VertexList[4], af.VertexList[3] });
                    splitFace.Add(new List<int>() { af.VertexList[3], af.VertexList[2], af.VertexList[1], af.VertexList[0] });
                }
                else if (af.VertexList.Count < 7) // For 6 vertices, the WL polygon left once WL edges are removed is a quadrilateral
                {
                    // A 6-vertex wet polygon becomes two quads that share the diagonal from vertex
                    // 0 to vertex 3, with vertices listed in reverse order as for the other panel
                    // shapes.
                    splitFace.Add(new List<int>() { af.VertexList[0], af.VertexList[5], af.VertexList[4], af.VertexList[3] });
                    splitFace.Add(new List<int>() { af.VertexList[3], af.VertexList[2], af.VertexList[1], af.VertexList[0] });
                }
                else
                {
                    throw new ArgumentException("Panels can be split off a face with a maximum of six vertices.");
                }
                

                double faceArea = 0;
                Point3DVal faceCentroid = new Point3DVal();

                foreach (List<int> panel in splitFace)
                {
                    
                    IList<Vector3DVal> paneledVertices = new List<Vector3DVal>();
                    foreach (int v in panel)
                    {
                        paneledVertices.Add(new Vector3DVal(_analysisMesh.BodyPoints[v]));
                    }
                    SourcePanel sp = new SourcePanel(false, paneledVertices);
                    panels.Add(sp);
                    // parentFaceID runs parallel to panels and faces, so index i refers to the
                    // same panel in all three lists.
                    parentFaceID.Add(i);

                    List<int> local_vertices = new List<int>();
                    foreach (int v in panel)
                    {
                        if (parentToLocalVertexID.ContainsKey(v))
                        {
                            local_vertices.Add(parentToLocalVertexID[v]);
                        }
                        else
                        {
                            vertices.Add(_analysisMesh.BodyPoints[v]);
                            // This is where a first-seen body vertex is given the next local
                            // index; vertices shared between panels are stored only once.
                            parentToLocalVertexID.Add(v, vn++);
                            local_vertices.Add(parentToLocalVertexID[v]);
                        }
                    }
                    faces.Add(local_vertices);

                    // Check that there are no upside-down panels
                    if (sp.A <= 0) { throw new InvalidOperationException("Panel area less than zero"); }

                    if (_bodyToWorld.TransformPoint(sp.Centroid).Z > 0) { throw new InvalidOperationException("Panel center above z=0"); }

                    // The normal tolerance here is 0.1, looser than the 0.01 used in
                    // MakePanelsNew.
                    if (!Vector3DVal.AreEqual(af.Normal, sp.Normal, 0.1)) { throw new InvalidOperationException("Inconsistent panel normal calculation"); }

                    faceArea += sp.A;
                    faceCentroid = faceCentroid.Add(sp.Centroid.ScalarMultiply(sp.A));

                }

                // This gives the area-weighted centroid of the split panels, which is compared
                // with the parent face centroid. For example, areas 1 and 3 with centroid x values
                // 0 and 4 give x = (0·1 + 4·3)/4 = 3.
                faceCentroid = faceCentroid.ScalarMultiply(1 / faceArea);

                // Sanity check panel areas and centroid
                if (Math.Abs(af.Area - faceArea) / af.Area > 0.01) { throw new InvalidOperationException("Inconsistent panel area calculation"); }
                // The centroid tolerance is 0.5% of the wet body length; for a 100-unit body that
                // is 0.5.
                if (!Point3DVal.AreEqual(af.Centroid, faceCentroid, .5E-2 * bodyLength)) { throw new InvalidOperationException("Inconsistent panel centroid calculation"); }
            }

            // Get the waterline edges
            _wlEdges = new Dictionary<int, Vector3DVal>();
            foreach (AnalysisEdge edge in _analysisMesh.WaterlineEdges)
            {
                IList<int> localCell = new List<int>();
                for (int i = 0; i < parentFaceID.Count; i++)
                {
                    if (parentFaceID[i] == edge.Face)
                    {
                        IList<int> cell = faces[i];
                        // A mixed face can be split into two panels, so the panel that carries the
                        // waterline edge is the one holding both of the edge's vertices.
                        if (cell.Contains(parentToLocalVertexID[edge.LowVertex]) && cell.Contains(parentToLocalVertexID[edge.HighVertex])) { localCell.Add(i); }
                    }
                }

                // Exactly one panel must hold the edge; finding none, or an ambiguous match,
                // throws.
                if (localCell.Count != 1) { throw new ArithmeticException("Could not find corresponding waterline panels from mesh."); }
                int localCellID = localCell[0];
                edge.GetOrderedVertices(edge.Face, out int lowV, out int highV);
                Vector3DVal wlEdge = _analysisMesh.BodyPoints[highV] - _analysisMesh.BodyPoints[lowV];
                // Dictionary.Add throws if two waterline edges map to the same panel.
                _wlEdges.Add(localCellID, wlEdge);
            }

            // Create BVP control points
            _n = panels.Count;

            // Create control points, source points, and potential holders
            _controls = new SimpleControlPanel[_n];
            _sources = new IBVPSourcePoint[_n];
            _phiLast = new double[_n];
            for (int i = 0; i < _n; i++)
            {
                SourcePanel p = panels[i];

                _controls[i] = new SimpleControlPanel(p.Centroid, p.Normal, p.A);

                // Create the source with the same centroid, normal, and area as the control point
                if (_sourceType == SourceType.DesingularizedPointSource)
                    _sources[i] = new DesingularizedSource(_controls[i], 1d);
                else if (_sourceType == SourceType.ConstantStrengthFlatPanel)
                    _sources[i] = p;
            }

            // Create data for computation (wet) mesh, including PanelPhi and GradPhi etc.
            _computationMesh = new MeshData(vertices, faces);
            // The keys enumerate in insertion order, which matches the local vertex numbering
            // 0..vn-1, so entry k is the parent ID of local vertex k.
            _computationMesh.AddVertexData("ParentVertexID", parentToLocalVertexID.Keys);
            _computationMesh.AddCellData("ParentFaceID", parentFaceID);
            _computationMesh.AddCellData("PanelArea", _controls.Select(p => p.Area));
            _computationMesh.AddCellData("PanelNormal", _controls.Select(p => p.Normal));
            // The names are crossed on purpose, so that "PanelPhi" stores PhiT and "PanelPhiT"
            // stores Phi.
            _computationMesh.AddCellData("PanelPhi", _controls.Select(p => p.PhiT));   // Note: The control point potential is really panel derivative of phi
            _computationMesh.AddCellData("PanelPhiT", _controls.Select(p => p.Phi));  // The vertex potential is the actual 1st-order potential solution
            _computationMesh.AddCellData("PanelGradPhi", _controls.Select(p => p.GradPhi));
            _computationMesh.AddCellData("PanelEta", _controls.Select(p => p.Eta));
        }

        /// <summary>
        /// Sums the pressure on each panel into six force and moment components per order:
        /// first-order, quadratic, and waterline. Call this exactly once per step, after the solve.
        /// It finite-differences Phi against the previous step's values and then overwrites them,
        /// so calling it twice in one step gives PhiT = 0.
        /// </summary>
        private void IntegratePressure(double dt)
        {
            // Force/moment total (1st order), quadratic term, and wl term
            double[] totForce = new double[6];
            double[] quadForce = new double[6];
            double[] wlForce = new double[6];
            for (int i = 0; i < _n; i++)
            {
                // Extract control point
                IBVPControlPoint p = _controls[i];

                // Time derivative of the potential from the previous step
                p.PhiT = (p.Phi - _phiLast[i]) / dt;

                // Get the gradient of the potential function
                Vector3DVal gradPhi = p.GradPhi;

                // The linear pressure term, divided by rho: the negative time derivative of
                // potential plus the convective part taken in the moving hydrodynamic frame.
                double pdp = -p.PhiT + Vector3DVal.DotProduct(_hydroFrameVelocity, gradPhi);
                double p2 = -0.5 * Vector3DVal.DotProduct(gradPhi, gradPhi);  // Assumes vertical body-fixed z-axis

                // Do first-order forces (momentum rate)
                pdp *= p.Area;
                totForce[0] += pdp * p.Normal.X;
                totForce[1] += pdp * p.Normal.Y;
                totForce[2] += pdp * p.Normal.Z;
                totForce[3] += pdp * p.MomentArm.X;
                totForce[4] += pdp * p.MomentArm.Y;
                totForce[5] += pdp * p.MomentArm.Z;

                // Do second order forces
                p2 *= p.Area;
                quadForce[0] += p2 * p.Normal.X;
                quadForce[1] += p2 * p.Normal.Y;
                quadForce[2] += p2 * p.Normal.Z;
                quadForce[3] += p2 * p.MomentArm.X;
                quadForce[4] += p2 * p.MomentArm.Y;
                quadForce[5] += p2 * p.MomentArm.Z;

                // Phi is stored only after PhiT has been computed for this panel, so the next step
                // differences against this step's value.
                _phiLast[i] = p.Phi;
            }

            // Do waterline forces
            foreach (KeyValuePair<int, Vector3DVal> waterLineEdge in _wlEdges)
            {
                IBVPControlPoint p = _controls[waterLineEdge.Key];
                Vector3DVal wlEdgeVector = waterLineEdge.Value;

                // Linear free-surface elevation at the waterline panel, eta = (-PhiT + U·∇phi)/g.
                // It is stored on the control point for output.
                double eta = (-p.PhiT + Vector3DVal.DotProduct(_hydroFrameVelocity, p.GradPhi)) / _grav;
                p.Eta = eta;
                double etaSq = eta * eta;
                double wlDist = wlEdgeVector.Length;

                // The waterline term is weighted by eta squared times the edge length, then scaled
                // by ½·rho·g below. For example, eta = 0.2 on an edge of length 0.5 gives 0.02
                // before scaling.
                etaSq *= wlDist;
                wlForce[0] += etaSq * p.Normal.X;
                wlForce[1] += etaSq * p.Normal.Y;
                wlForce[2] += etaSq * p.Normal.Z;
                wlForce[3] += etaSq * p.MomentArm.X;
                wlForce[4] += etaSq * p.MomentArm.Y;
                wlForce[5] += etaSq * p.MomentArm.Z;
            }

            // Scale total by rho
            for (int i = 0; i < 6; i++)
            {
                totForce[i] *= _rho;
                quadForce[i] *= _rho;
                // The first-order and quadratic sums take rho only, while the waterline sum takes
                // ½·rho·g.
                wlForce[i] *= 0.5 * _rho * _grav;
            }

            _forces["Total"] = new Vector3DVal(totForce[0] + quadForce[0] + wlForce[0], totForce[1] + quadForce[1] + wlForce[1], totForce[2] + quadForce[2] + wlForce[2]);
            _moments["Total"] = new Vector3DVal(totForce[3] + quadForce[3] + wlForce[3], totForce[4] + quadForce[4] + wlForce[4], totForce[5] + quadForce[5] + wlForce[5]);
            _forces["FirstOrder"] = new Vector3DVal(totForce[0], totForce[1], totForce[2]);
            _moments["FirstOrder"] = new Vector3DVal(totForce[3], totForce[4], totForce[5]);
            _forces["SecondOrder"] = new Vector3DVal(quadForce[0], quadForce[1], quadForce[2]);
            _moments["SecondOrder"] = new Vector3DVal(quadForce[3], quadForce[4], quadForce[5]);
            _forces["Waterline"] = new Vector3DVal(wlForce[0], wlForce[1], wlForce[2]);
            _moments["Waterline"] = new Vector3DVal(wlForce[3], wlForce[4], wlForce[5]);
        }



        /// <summary>
        /// Update the boundary condition.
        /// </summary>
        public void UpdateBC()
        {
            // The shared placement object is updated in place, so ToWorld and DisplayPoints
            // reflect the new pose.
            _bodyToWorld.Value = _state.BodyToWorld;
            AffineMatrix3DVal world2Body = _state.WorldToBody;
            
            // If waves are present include their velocity for the correct inhomogeneous Neumann BC
            if(_waves != null && _waves.GetType() != typeof(CalmWater))
            {
                // Each iteration writes only its own control point, which is what lets the loop
                // run in parallel.
                FenleLio.HPC.Parallel.For(0, _controls.Length, delegate (int iLocal)
                {
                    IBVPControlPoint p = _controls[iLocal];
                    {
                        Point3DVal globalLocation = _bodyToWorld.TransformPoint(p.Point);
                        FluidParticleState waveFS = _waves.EvaluateAll(globalLocation.X, globalLocation.Y, globalLocation.Z, _state.Time, WaveCalcOutput.OrbVelocity, null);
                        // The orbital velocity is evaluated at the panel's world position and then
                        // rotated into the body frame, so it can be combined with the body-frame
                        // state velocity.
                        Vector3DVal waveVelocity = world2Body.TransformVector(waveFS.OrbitalVelocity);
                        p.PhiBC = Vector3DVal.DotProduct(_state.Velocity - waveVelocity, p.Normal);
                    }
                });
            }
            else
            {
                foreach (IBVPControlPoint p in _controls)
                    p.PhiBC = Vector3DVal.DotProduct(_state.Velocity, p.Normal);
            }
        }

        /// <summary>
        /// Sets the hydrodynamic frame velocity.
        /// </summary>
        /// <param name="u">U.</param>
        /// <returns></returns>
        public bool SetHydrodynamicFrameVelocity(Vector3DVal u)
        {
            _hydroFrameVelocity = u;
            return true;
        }


        /// <summary>
        /// Sets the state.
        /// </summary>
        /// <param name="state">State.</param>
        /// <param name="waves">Waves</param>
        /// <returns></returns>
        public bool SetState(IDynamicState state, IWaveSystem waves = null)
        {
            _state = state;
            _waves = waves;
            return true;
        }

        /// <summary>
        /// Presolves the specified time.
        /// </summary>
        /// <param name="time">Time.</param>
        /// <returns></returns>
        public bool PreSolve(double time)
        {
            UpdateBC();
            return true;
        }

        /// <summary>
        /// Postsolves the specified dt.
        /// </summary>
        /// <param name="dt">Dt.</param>
        /// <returns></returns>
        public bool PostSolve(double dt)
        {
            // The order matters: forces must be integrated before WriteOut records them, and the
            // step counter goes up only afterwards, so file names use this step's index.
            IntegratePressure(dt);
            WriteOut();
            _currentStep++;
            return true;
        }

        /// <summary>
        /// To world.
        /// </summary>
        public IAxis2Placement ToWorld { get { return _bodyToWorld; } }

        /// <summary>
        /// Gets the type of the BC.
        /// </summary>
        public BoundaryConditionType BCType { get { return BoundaryConditionType.Neumann; } }

        /// <summary>
        /// Gets the BVP returns.
        /// </summary>
        public BVPReturnValues BVPReturns { get { return _bvpReturns; } }

        /// <summary>
        /// Gets the controls.
        /// </summary>
        public IBVPControlPoint[] Controls { get { return _controls; } }

        /// <summary>
        /// Gets the sources.
        /// </summary>
        public IBVPSourcePoint[] Sources { get { return _sources; } }

        /// <summary>
        /// Gets the rho that this boundary condition set was made at.
        /// </summary>
        public double Rho { get { return _rho; } set { _rho = value; } }

        /// <summary>
        /// Position from point of origin of the corresponding dynamic state.
        /// </summary>
        public Point3DVal Position { get { return _state.Position; } }

        /// <summary>
        /// Orientation from principal axis of the corresponding dynamic state.
        /// </summary>
        public Vector3DVal Orientation { get { return _state.Orientation; } }

        /// <summary>
        /// Gets the forces.
        /// </summary>
        public IDictionary<string, Vector3DVal> Forces { get { return _forces; } }

        /// <summary>
        /// Gets the moments.
        /// </summary>
        public IDictionary<string, Vector3DVal> Moments { get { return _moments; } }
        

        /// <summary>
        /// Gets the average panel area.
        /// </summary>
        public double AverageArea
        {
            get
            {
                double areaAvg = 0;
                foreach (IBVPControlPoint ic in _controls)
                {
                    areaAvg += ic.Area;
                }
                // With no panels this divides by zero and returns NaN.
                areaAvg /= _controls.Length;
                return areaAvg;
            }
        }


        /// <summary>
        /// Number of scattered data poinst in the instance.
        /// </summary>
        public int DisplayCount { get { return _n; } }

        /// <summary>
        /// List of the locations of each point in the scattered set.
        /// </summary>
        public IEnumerable<Point3DVal> DisplayPoints { get { return _controls.Select(p => _bodyToWorld.TransformPoint(p.Point)); } }

        /// <summary>
        /// Dictionary or lists of scalar values at each of the <see cref="DisplayPoints"/>.
        /// </summary>
        public IDictionary<string, IEnumerable<double>> DisplayScalars
        {
            get
            {
                Dictionary<string, IEnumerable<double>> data = new Dictionary<string, IEnumerable<double>>();
                data.Add("Phi", _controls.Select(p => p.Phi));
                data.Add("Eta", _controls.Select(p => p.Eta));
                data.Add("PhiT", _controls.Select(p => p.PhiT));
                data.Add("BC", _controls.Select(p => p.PhiBC));
                data.Add("Area", _controls.Select(p => p.Area));
                return data;
            }
        }

        /// <summary>
        /// Dictionary or lists of Vector3DVal values at each of the <see cref="DisplayPoints"/>, all expressed in the world coordinate system, not body-fixed.
        /// </summary>
        public IDictionary<string, IEnumerable<Vector3DVal>> DisplayVectors
        {
            get
            {
                Dictionary<string, IEnumerable<Vector3DVal>> data = new Dictionary<string, IEnumerable<Vector3DVal>>();
                data.Add("GradPhi", _controls.Select(p => p.GradPhi));
                data.Add("GradEta", _controls.Select(p => p.GradEta));
                data.Add("Normal", _controls.Select(p => p.Normal));
                return data;
            }
        }



        /// <summary>
        /// Write the solution data to the specified location as a set of files.
        /// </summary>
        /// <param name="path">Where to write the files.</param>
        /// <param name="id">The identifier for the set of files.</param>
        /// <param name="format">Export data format.</param>
        public void SetWriteOut(string path, string id, ExportDataFormat format)
        {
            _exportFormat = format;
            _writeDirectory = path;
            _name = id;
        }

        /// <summary>
        /// Writes the out.
        /// </summary>
        private void WriteOut()
        {
            if (_exportFormat == ExportDataFormat.None)
            {
                return;
            }

            // Write control point data
            string ptfName = Path.Combine(_writeDirectory, _name + "Panels");

            string heading = _name + " panel data at time = " + _state.Time + " seconds";

            if (_exportFormat == ExportDataFormat.StandardColumn || _exportFormat == ExportDataFormat.All)
            {
                ScatteredDataWriters.StandardWriter(ptfName + "_" + _currentStep + ".dat", this, heading, "G6", " ");
            }

            if (_exportFormat == ExportDataFormat.Vtk || _exportFormat == ExportDataFormat.All)
            {
                MeshDataWriters.VtkUnstructuredGrid(ptfName + "_" + _currentStep + ".vtk", _computationMesh, heading, "G6"); 
            }

            if (_exportFormat == ExportDataFormat.Tecplot || _exportFormat == ExportDataFormat.All)
            {
                // The Tecplot writer is created on step 0, or on the first export step if
                // export starts later with Tecplot enabled.
                if (_currentStep == 0 || _writer == null)
                    _writer = new TecplotWriter(ptfName + ".tp", heading);
                _writer.WriteZone(new TecplotIZone(this, _name, _state.Time));
            }



            // Write dynamic parameter and force data
            StreamWriter sw = new StreamWriter(Path.Combine(_writeDirectory, _name + "Force.dat"), true);
            // The header row is written only when the state time is exactly zero.
            if (_state.Time == 0)
            {
                // Concatenating onto a null string treats null as empty, so the first append
                // produces just the text.
                string forms = null;
                foreach (string id in _forces.Keys)
                {
                    // Columns follow the dictionary's key order, Total, FirstOrder, SecondOrder,
                    // Waterline, and must match the loop that writes the values.
                    forms += "\t " + id + "Fx" + " \t " + id + "Fy" + " \t " + id + "Fz" + " \t " + id + "Mx" + " \t " + id + "My" + " \t " + id + "Mz";
                }
                sw.WriteLine("t" + " \t x" + " \t y" + " \t z" + " \t phi" + " \t theta" + " \t psi " + forms);
            }
            sw.Write("{0}\t ", _state.Time.ToString("G6"));
            sw.Write("{0}\t {1}\t {2}\t {3}\t {4}\t {5}\t ", _state.X.ToString("G6"), _state.Y.ToString("G6"), _state.Z.ToString("G6"),
                                                             _state.Phi.ToString("G6"), _state.Theta.ToString("G6"), _state.Psi.ToString("G6"));
            foreach (string id in _forces.Keys)
            {
                Vector3DVal force = _forces[id];
                Vector3DVal moment = _moments[id];
                sw.Write("{0}\t {1}\t {2}\t ", force.X.ToString("G6"), force.Y.ToString("G6"), force.Z.ToString("G6"));
                sw.Write("{0}\t {1}\t {2}\t ", moment.X.ToString("G6"), moment.Y.ToString("G6"), moment.Z.ToString("G6"));
            }
            sw.Write("\n");
            sw.Close();

            // Write waterline edge data
            StreamWriter swWL = new StreamWriter(Path.Combine(_writeDirectory, _name + "Waterline" + _currentStep + ".dat"), false);
            swWL.Write("xPan" + " \t yPan" + " \t zPan" + " \t zetaPan" + " \t dlEdge" + " \n ");
            foreach (KeyValuePair<int, Vector3DVal> waterLineEdge in _wlEdges)
            {
                IBVPControlPoint p = _controls[waterLineEdge.Key];
                Vector3DVal wlEdgeVector = waterLineEdge.Value;
                swWL.Write("{0}\t {1}\t {2}\t {3}\t {4}\n ", p.Point.X.ToString("G6"), p.Point.Y.ToString("G6"), p.Point.Z.ToString("G6"),
                           p.Eta.ToString("G6"), wlEdgeVector.Length.ToString("G6"));
            }

            swWL.Close();
        }



        #region private fields

        private string _name;
        private int _n;  // Number of panels
        private int _currentStep;


        
        private IBVPControlPoint[] _controls;
        private IBVPSourcePoint[] _sources;
        /// <summary>
        /// Phi values from the previous step, one per panel, used to finite-difference PhiT.
        /// </summary>
        private double[] _phiLast;
        /// <summary>
        /// The key is the local panel index and the value is that panel's waterline edge vector,
        /// running from the low to the high ordered vertex.
        /// </summary>
        private IDictionary<int, Vector3DVal> _wlEdges;  // w/ extent between edge front and back
        private IExtent3d _wetExtents;


        private AnalysisMesh _analysisMesh;
        private MeshData _computationMesh;
        
        private IAxis2Placement _bodyToWorld;
        private IDynamicState _state;
        private IWaveSystem _waves;
        private Vector3DVal _hydroFrameVelocity = new Vector3DVal(); // Velocity of the hydrodynamic frame (may differ from boundary velocity in steady body-fixed) at initial step or due to wave speed.
        private IDictionary<string, Vector3DVal> _forces;
        private IDictionary<string, Vector3DVal> _moments;

        private double _rho;
        private double _grav;

        private SourceType _sourceType;
        private BVPReturnValues _bvpReturns;
        private TecplotWriter _writer;
        private ExportDataFormat _exportFormat;
        private string _writeDirectory;
        #endregion
    }
}
