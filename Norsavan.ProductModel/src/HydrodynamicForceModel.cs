using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A simple force element modeling forces associated with hydrodynamics.
    /// </summary>
    [TypeConverter(typeof(HydrostaticForceModelConverter))]
    public class HydrodynamicForceModel : DynamicForceModelBase
    {
        #region Fields
        #region Non-Serialized Fields
        /// <summary> The current Hull component </summary>
        [NoAutoInitialize()]

        private IHull _hull;
        /// <summary> The current body AnalysisMesh </summary>
        [NoAutoInitialize()]

        private AnalysisMesh _mesh;
        /// <summary> The world wave environment </summary>
        [NoAutoInitialize()]

        private IWaveEnvironment _environment;
        /// <summary> Whether the solver matrix is only built once. </summary>
        private bool _isLinear;
        /// <summary> The solver for the linear system of equations </summary>
        private MatrixSolverType _matrixSolver;
        /// <summary> The source distribution type </summary>
        private SourceType _sourceDistribution;
        /// <summary> Whether free surface nodes are moved downstream </summary>
        private bool _moveFSnodesDownstream;
        /// <summary> Whether free surface derivatives use difference schemes </summary>
        private bool _useFSdifferenceSchemes;
        /// <summary> The length scale </summary>
        [NoAutoInitialize()]

        private double _length;
        /// <summary> Minimum free surface extent in x, ratio to length </summary>
        private double _fsXmin;
        /// <summary> Maximum free surface extent in x, ratio to length </summary>
        private double _fsXmax;
        /// <summary> Minimum free surface extent in y, ratio to length </summary>
        private double _fsYmin;
        /// <summary> Maximum free surface extent in y, ratio to length </summary>
        private double _fsYmax;
        /// <summary> The free surface extents </summary>
        [NoAutoInitialize()]

        private Extent3d _fsExtents;
        /// <summary> Free surface point count in x </summary>
        private int _nx;
        /// <summary> Free surface point count in y </summary>
        private int _ny;
        /// <summary> The format of the detailed panel data output </summary>
        [NoAutoInitialize()]

        private ExportDataFormat _outputFormat;
        /// <summary> The folder of the detailed panel data output </summary>
        [NoAutoInitialize()]

        private string _outputDirectory;
        /// <summary> The internal panel body object </summary>
        [NoAutoInitialize()]

        private PaneledAnalysisMesh _paneledBody;
        /// <summary> The internal panel free surface object </summary>
        [NoAutoInitialize()]

        private SimpleFreeSurface _paneledFS;
        /// <summary> The panel block solver object </summary>
        [NoAutoInitialize()]

        private BVPBlockSolver _bvpSolver;
        /// <summary> The Dictionary used to store the model's elements. </summary>
        [NoAutoInitialize()]

        private Dictionary<string, IElement> _modelElements;
        #endregion // Non-Serialized Fields
        #endregion // Fields

        #region Constructors
        /// <summary> Default constructor. </summary>
        public HydrodynamicForceModel() : base()
        {
            // The hull, mesh and environment are resolved in Initialize, from the mediator or from
            // the body and simulation.
            _mesh = null;
            _environment = null;
            // These names must match the mediator keys read in Initialize.
            _dataElementDependencies.AddRange(new string[] { "Hull", "WaveEnvironment", "HullMesh" });

            _isLinear = true;
            _matrixSolver = MatrixSolverType.Default;
            _sourceDistribution = SourceType.DesingularizedPointSource;
            _moveFSnodesDownstream = false;
            _useFSdifferenceSchemes = true;
            // This is only a placeholder; Initialize replaces it with the x length of the placed
            // hull mesh.
            _length = 1.0;
            // The free surface ratios are multiples of the hull length, so by default the patch
            // spans from -2L to 2L in both x and y.
            _fsXmin = -2.0;
            _fsXmax = 2.0;
            _fsYmin = -2.000;
            _fsYmax = 2.000;
            _nx = 50;
            _ny = 50;
            _outputFormat = ExportDataFormat.None;
            // A timestamp suffix is appended to this path in Initialize, so each run writes to its
            // own folder.
            _outputDirectory = Path.Combine(Path.GetTempPath(), "PanelOutput");

            // Initialize the dictionary for our elements
            _modelElements = new Dictionary<string, IElement>();
            _force = default(Vector3DVal);
            _moment = default(Vector3DVal);
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Override the base implementation to setup our static
        /// model elements.
        /// </summary>
        /// <param name="body">The IRigidBody instance initializing this force.</param>
        /// <returns>True if successful.</returns>
        public override bool Initialize(IRigidBody body)
        {
            // This method cannot fail.
            base.Initialize(body);
            // This stays false unless the whole setup completes, so any early return or exception
            // reports failure.
            var ret = false;

            // The state is only a copy, used to place the hull mesh in world coordinates when the
            // free surface extents are sized.
            IDynamicState state = body.SystemOfEquations.CopyState() as IDynamicState;

            _hull = null;
            _mesh = null;
            _environment = null;
            // Must load hull, mesh, and wave environment from mediator before generating elements
            if(MediatorService != null)
            {
                // The indexer assumes these keys exist whenever a mediator is present; a missing
                // key throws here, outside the try block.
                _hull = MediatorService.Elements["Hull"].Value as IHull;
                _mesh = MediatorService.Elements["HullMesh"].Value as AnalysisMesh;
                _environment = MediatorService.Elements["WaveEnvironment"].Value as IWaveEnvironment;
            }

            try
            {
                // If mediator link pattern hasn't loaded the mesh from the mediator, try to find the associated component
                if (_mesh == null)
                {
                    IList<IHull> hulls = body.GetComponents<IHull>();
                    // Initialization is refused unless exactly one hull is found, because the mesh
                    // must come from that single hull.
                    if (hulls.Count != 1)
                        return false;
                    _hull = hulls[0];
                    _mesh = new AnalysisMesh(_hull.Brep, null);
                    if (_mesh == null)
                        return false;
                }

                // If mediator link pattern hasn't loaded the wave environment from the mediator, try to set one from the simulation.
                if (_environment == null)
                {
                    // If several wave environments exist, the loop keeps the last one it finds.
                    foreach (IEnvironment env in body.OwningSimulation.Environments)
                    {
                        if (env is IWaveEnvironment)
                        {
                            _environment = env as IWaveEnvironment;
                            this.RaiseNotifyPersistableStateChanged();
                            ret = true;
                        }
                    }
                    if ( _environment == null)
                        return false;
                }

                // The body panels use the wave state at time zero; later states are supplied in
                // PreEvaluate through SetState.
                _paneledBody = new PaneledAnalysisMesh(_mesh, _environment.GetStateful(0.0), _sourceDistribution);
                _paneledBody.Rho = _environment.FluidProperties.MassDensity;

                // The free surface extents are scaled by the length of the placed hull mesh
                _hull.Brep.CreateConsolidatedMesh(out IMesh unifiedmesh);
                // The analysis-to-body matrix is multiplied by body-to-world, placing the mesh
                // where it sits in world space.
                IAxis2Placement analysis2body = new Axis2Placement(_mesh.ToBodyMatrix * state.BodyToWorld);
                IMesh placedunifiedmesh = unifiedmesh.GetPlacedGeometry(analysis2body) as IMesh;
                // The length is the x span of the placed mesh. For example, a placed hull from x =
                // -10 to x = 40 gives a length of 50, and the default ratios then give x from -100
                // to 100.
                _length = placedunifiedmesh.Extents.Max.X - placedunifiedmesh.Extents.Min.X;
                _fsExtents = new Extent3d(
                    new Point3DVal(_fsXmin * _length, _fsYmin * _length, 0.0),
                    new Point3DVal(_fsXmax * _length, _fsYmax * _length, 0.0));
                // The hull mesh is passed so the free surface grid can account for the hull where
                // it crosses the surface.
                _paneledFS = new SimpleFreeSurface(_fsExtents, _nx, _ny, new List<IMesh>() { placedunifiedmesh });
                _paneledFS.G = _environment.Gravity.ReferenceAcceleration;
                _paneledFS.MoveNodesDownstream = _moveFSnodesDownstream;
                // When difference schemes give the x and y derivatives, the solver only has to
                // return Phi and PhiZ.
                if (_useFSdifferenceSchemes)
                {
                    _paneledFS.BVPReturns.Phi = true;
                    _paneledFS.BVPReturns.PhiX = false;
                    _paneledFS.BVPReturns.PhiY = false;
                    _paneledFS.BVPReturns.PhiZ = true;
                }
                else
                {
                    _paneledFS.BVPReturns.Phi = true;
                    _paneledFS.BVPReturns.PhiX = true;
                    _paneledFS.BVPReturns.PhiY = true;
                    _paneledFS.BVPReturns.PhiZ = true;
                }

                // Create file output directory
                DateTime now = DateTime.Now;
                // The year is reduced modulo 2000, so it is written as two digits for years from
                // 2000 to 2099.
                string stValue = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "(Exported {0:d2}{1:d2}{2}, {3:d2}.{4:d2}.{5:d2})",
                    now.Month, now.Day, now.Year % 2000, now.Hour, now.Minute, now.Second);
                string directory = _outputDirectory + stValue;
                // The folder is created even when the output format is None.
                Directory.CreateDirectory(directory);
                _paneledBody.SetWriteOut(directory, "Body", _outputFormat);
                _paneledFS.SetWriteOut(directory, "FS", _outputFormat);

                // Create the Force/Moment elements
                IStateVariableDescriptor[] xvStates = new IStateVariableDescriptor[]
                    {
                    new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.Force)),
                    new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.Force)),
                    new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.Force))
                    };
                IStateVariableDescriptor[] nmStates = new IStateVariableDescriptor[]
                    {
                    new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.Moment)),
                    new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.Moment)),
                    new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.Moment))
                    };

                // Each element reads from the panel body's result dictionaries when it is called,
                // so the values reflect the latest PreEvaluate.
                _modelElements.Add("TotalForce",
                                   new Element<Vector3DVal>(true,
                                                            true,
                                   () => { return _paneledBody.Forces["Total"]; },
                                                            xvStates));
                _modelElements.Add("TotalMoment",
                                   new Element<Vector3DVal>(true,
                                                            true,
                                   () => { return _paneledBody.Moments["Total"]; },
                                                            nmStates));
                _modelElements.Add("FirstOrderForce",
                                   new Element<Vector3DVal>(true,
                                                            true,
                                   () => { return _paneledBody.Forces["FirstOrder"]; },
                                                            xvStates));
                _modelElements.Add("FirstOrderMoment",
                                   new Element<Vector3DVal>(true,
                                                            true,
                                   () => { return _paneledBody.Moments["FirstOrder"]; },
                                                            nmStates));
                _modelElements.Add("SecondOrderForce",
                                   new Element<Vector3DVal>(true,
                                                            true,
                                   () => { return _paneledBody.Forces["SecondOrder"]; },
                                                            xvStates));
                _modelElements.Add("SecondOrderMoment",
                                   new Element<Vector3DVal>(true,
                                                            true,
                                   () => { return _paneledBody.Moments["SecondOrder"]; },
                                                            nmStates));
                _modelElements.Add("WaterlineForce",
                                   new Element<Vector3DVal>(true,
                                                            true,
                                   () => { return _paneledBody.Forces["Waterline"]; },
                                                            xvStates));
                _modelElements.Add("WaterlineMoment",
                                   new Element<Vector3DVal>(true,
                                                            true,
                                   () => { return _paneledBody.Moments["Waterline"]; },
                                                            nmStates));
                ret = true;
            }
            catch (Exception)
            {
                // Any exception during setup is reported as a failed initialization instead of
                // being passed on.
                ret = false;
            }

            // Return true to indicate success.
            return ret;
        }

        /// <summary>
        /// This method cleans up the instance such that it is ready for garbage collection.
        /// </summary>
        public override void Cleanup()
        {
            // The whole solver graph is released; Initialize must run again before the model can
            // be evaluated.
            _modelElements.Clear();
            _environment = null;
            _mesh = null;
            _hull = null;
            _paneledBody = null;
            _paneledFS = null;
            _bvpSolver = null;
            base.Cleanup();
        }
        #endregion // Methods

        #region Properties
        /// <summary> The major elements of the model (normally Force and Moment) </summary>
        public override IDictionary<string, IElement> Elements
        {
            get
            {
                // A new dictionary is built on every read; where a key appears twice, the base
                // class entry wins.
                Dictionary<string, IElement> elements = new Dictionary<string, IElement>();

                // In the default case anouncement of the abstract base class
                // must be used.
                if (base.Elements != null)
                {
                    foreach (KeyValuePair<string, IElement> pair in base.Elements)
                    {
                        if (!elements.ContainsKey(pair.Key))
                        {
                            elements.Add(pair.Key, pair.Value);
                        }
                    }
                }

                if (_modelElements != null)
                {
                    foreach (KeyValuePair<string, IElement> pair in _modelElements)
                    {
                        if (!elements.ContainsKey(pair.Key))
                        {
                            elements.Add(pair.Key, pair.Value);
                        }
                    }
                }

                // Return the received dictionary;
                return elements;
            }
        }

        /// <summary> This model must be pre-evaluated. </summary>
        public override bool RequiresPreEvaluation
        {
            // PreEvaluate must run before InternalEvaluate, because InternalEvaluate only reads
            // the results that the solve stores.
            get { return true; }
        }
        #endregion // Properties

        #region For IForceModel Subscription
        /// <summary>
        /// Implementation of the PreEvaluate call.
        /// </summary>
        public override void PreEvaluate(IDynamicState dynamicState)
        {
            base.PreEvaluate(dynamicState);

            // Ensure that we have a non-null state
            if (dynamicState == null)
                throw new ArgumentNullException("dynamicState");


            // An explicit WaveSystem element takes precedence over deriving one from the
            // WaveEnvironment.
            IWaveSystem waveSys = null;
            if (MediatorService == null)
                waveSys = _environment.GetStateful(dynamicState.Time);
            else if(MediatorService.Elements.ContainsKey("WaveSystem"))
                waveSys = MediatorService.Elements["WaveSystem"].Value as IWaveSystem;
            else if (MediatorService.Elements.ContainsKey("WaveEnvironment"))
                waveSys = ((IWaveEnvironment)MediatorService.Elements["WaveEnvironment"].Value).GetStateful(dynamicState.Time);
            // The wave system's time must match the state's time exactly, so a wave system left
            // from another step is rejected.
            if (waveSys == null ||  waveSys.Time != dynamicState.Time)
                throw new InvalidOperationException("Must have a valid wave system.");

            double dt = ((IDynamicSimulation)_body.OwningSimulation).TimeStep;

            // The body has to take the new state before the solver is built or run, so the solve
            // sees the current position.
            _paneledBody.SetState(dynamicState, waveSys);

            // A linear model builds its solver on the first call or at time zero and reuses it
            // afterwards; a nonlinear model rebuilds it at every step.
            if (_bvpSolver == null || dynamicState.Time == 0.0 || !_isLinear)
            {
                IList<IBVPBoundary> boundaries = new List<IBVPBoundary>();
                boundaries.Add(_paneledBody);
                boundaries.Add(_paneledFS);
                _bvpSolver = new BVPBlockSolver(boundaries, _matrixSolver);
            }

            foreach (IBVPBoundary boundary in _bvpSolver.Boundaries)
            {
                // The frame moves only along x, at the body's forward speed.
                boundary.SetHydrodynamicFrameVelocity(new Vector3DVal(dynamicState.Xdot, 0, 0));
                boundary.PreSolve(dynamicState.Time);
            }
            _bvpSolver.Solve();
            foreach (IBVPBoundary boundary in _bvpSolver.Boundaries)
            {
                // The time step is handed to PostSolve, so results that depend on time can advance
                // after the solve.
                boundary.PostSolve(dt);
            }
        }

        /// <summary>
        /// Overload to perform the evaluation of the model.
        /// </summary>
        /// <param name="worldToEvaluate">The transformation matrix to world from where to resolve the frame of the resulting force.</param>
        /// <param name="state">An IState interface to the current state of the simulation.</param>
        /// <param name="force">The returned freedom force.</param>
        /// <param name="moment">The returned freedom moment.</param>
        /// <param name="addedMass">The returned added mass matrix.</param>
        protected override void InternalEvaluate(
            IAxis2Placement worldToEvaluate,
            IStaticState state,
            out Vector3DVal force,
            out Vector3DVal moment,
            out IMatrix addedMass
            )
        {
            // Call the guts of the code in a try-catch block.
            try
            {
                // We require a dynamic state
                if ((state as IDynamicState) == null)
                    throw new ArgumentException("Force model requires that the state parameter support IDynamicState");

                addedMass = null;

                // The totals from the latest solve are moved from the center-of-mass frame into
                // the evaluation frame.
                ForceModelBase.ConvertForceAndMomentBetweenFrames(
                    state.CenterOfMassToWorld, worldToEvaluate.Value,
                    _paneledBody.Forces["Total"],
                    _paneledBody.Moments["Total"],
                    out force, out moment);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Hydrodynamic force model evaluation failed.\n" + e.Message, e);
            }
        }
        #endregion  // For IForceModel Subscription

        #region Settings
        /// <summary> Whether the solver matrix is only built once. </summary>
        [Description("Direct solvers only require one inversion for linear problem.")]
        public bool IsLinear
        {
            get { return _isLinear; }
            set { _isLinear = value; }
        }

        /// <summary> The source distribution type. </summary>
        [Description("Source distribution type")]
        public SourceType SourceDistrubutionType
        {
            get { return _sourceDistribution; }
            set { _sourceDistribution = value; }
        }

        /// <summary> Whether free surface nodes are moved downstream. </summary>
        [Description("Move free surface nodes downstream to avoid grad terms in FS BCs.")]
        public bool MoveFSNodesDownstream
        {
            get { return _moveFSnodesDownstream; }
            set { _moveFSnodesDownstream = value; }
        }

        /// <summary> Whether free surface derivatives use difference schemes. </summary>
        [Description("Use differencing schemes on free surface (central or upwind) to calculate x- and y-derivatives, otherwise use influence matrices.")]
        public bool UseFSDifferenceSchemes
        {
            get { return _useFSdifferenceSchemes; }
            set { _useFSdifferenceSchemes = value; }
        }

        /// <summary> The length scale. </summary>
        [Description("Length scale.")]
        public double LengthScale
        {
            get { return _length; }
        }

        /// <summary> Maximum free surface extent in x, ratio to length. </summary>
        [Description("Maximum extent in x, ratio to length.")]
        public double FreeSurfaceXmaxRatio
        {
            get { return _fsXmax; }
            set { _fsXmax = value; }
        }

        /// <summary> Minimum free surface extent in x, ratio to length. </summary>
        [Description("Minimum extent in x, ratio to length.")]
        public double FreeSurfaceXminRatio
        {
            get { return _fsXmin; }
            set { _fsXmin = value; }
        }

        /// <summary> Maximum free surface extent in y, ratio to length. </summary>
        [Description("Maximum extent in y, ratio to length.")]
        public double FreeSurfaceYmaxRatio
        {
            get { return _fsYmax; }
            set { _fsYmax = value; }
        }

        /// <summary> Minimum free surface extent in y, ratio to length. </summary>
        [Description("Minimum extent in y, ratio to length.")]
        public double FreeSurfaceYminRatio
        {
            get { return _fsYmin; }
            set { _fsYmin = value; }
        }

        /// <summary> The free surface extents. </summary>
        [Description("Free surface extents")]
        public Extent3d FreeSurfaceExtents
        {
            get { return _fsExtents; }
        }

        /// <summary> Free surface point count in x. </summary>
        [Description("Free surface point count in x")]
        public int FreeSurfaceNx
        {
            get { return _nx; }
            set { _nx = value; }
        }

        /// <summary> Free surface point count in y. </summary>
        [Description("Free surface point count in y")]
        public int FreeSurfaceNy
        {
            get { return _ny; }
            set { _ny = value; }
        }

        /// <summary> The solver for the linear system of equations. </summary>
        [Description("Solver for linear system of equations in matrix form")]
        public MatrixSolverType MatrixSolver
        {
            get { return _matrixSolver; }
            set { _matrixSolver = value; }
        }

        /// <summary> The format of the detailed panel data output. </summary>
        [Description("Select format to write out detailed panel data.")]
        public ExportDataFormat OutputFormat
        {
            get { return _outputFormat; }
            set
            {
                _outputFormat = value;
                this.RaiseNotifyPropertyChanged("OutputFormat");
            }
        }

        /// <summary> The folder of the detailed panel data output. </summary>
        [Description("Select folder to write out detailed panel data.")]
        public string OutputFolder
        {
            get { return _outputDirectory; }
            set
            {
                _outputDirectory = value;
                this.RaiseNotifyPropertyChanged("OutputFolder");
            }
        }
        #endregion // Settings

        #region IFenleLioSerializable Members
        /// <summary>
        /// Reads the simple type members of this instance.
        /// </summary>
        /// <param name="reader">A FenleLio Simple Type Reader interface.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // Every setting is optional in the stream; a missing key keeps the value set by the
            // constructor.
            if (reader.ReadValue<MatrixSolverType>("matrixSolver", out MatrixSolverType matrixSolver))
                _matrixSolver = matrixSolver;
            if (reader.ReadValue<SourceType>("sourceDistribution", out SourceType sourceDistribution))
                _sourceDistribution = sourceDistribution;
            if (reader.ReadValue("isLinear", out bool isLinear))
                _isLinear = isLinear;
            if (reader.ReadValue("moveFSnodesDownstream", out bool moveNodes))
                _moveFSnodesDownstream = moveNodes;
            if (reader.ReadValue("useFSdifferenceSchemes", out bool useSchemes))
                _useFSdifferenceSchemes = useSchemes;
            double extent;
            if (reader.ReadValue("fsXmin", out extent))
                _fsXmin = extent;
            if (reader.ReadValue("fsXmax", out extent))
                _fsXmax = extent;
            if (reader.ReadValue("fsYmin", out extent))
                _fsYmin = extent;
            if (reader.ReadValue("fsYmax", out extent))
                _fsYmax = extent;
            int count;
            if (reader.ReadValue("nx", out count))
                _nx = count;
            if (reader.ReadValue("ny", out count))
                _ny = count;
            if (reader.ReadValue<ExportDataFormat>("outputFormat", out ExportDataFormat outputFormat))
                _outputFormat = outputFormat;
            if (reader.ReadValue("outputDirectory", out string outputDirectory))
                _outputDirectory = outputDirectory;
        }

        /// <summary>
        /// Reads the compound type members of this instance.
        /// </summary>
        /// <param name="reader">A FenleLio Compound Type Reader interface.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }

        /// <summary>
        /// Writes the simple type members of this instance.
        /// </summary>
        /// <param name="writer">A FenleLio Simple Type Writer interface.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue<MatrixSolverType>("matrixSolver", _matrixSolver);
            writer.WriteValue<SourceType>("sourceDistribution", _sourceDistribution);
            writer.WriteValue("isLinear", _isLinear);
            writer.WriteValue("moveFSnodesDownstream", _moveFSnodesDownstream);
            writer.WriteValue("useFSdifferenceSchemes", _useFSdifferenceSchemes);
            writer.WriteValue("fsXmin", _fsXmin);
            writer.WriteValue("fsXmax", _fsXmax);
            writer.WriteValue("fsYmin", _fsYmin);
            writer.WriteValue("fsYmax", _fsYmax);
            writer.WriteValue("nx", _nx);
            writer.WriteValue("ny", _ny);
            writer.WriteValue<ExportDataFormat>("outputFormat", _outputFormat);
            writer.WriteValue("outputDirectory", _outputDirectory);
        }

        /// <summary>
        /// Writes the compound type members of this instance.
        /// </summary>
        /// <param name="writer">A FenleLio Compound Type Writer interface.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
        #endregion // IFenleLioSerializable Members

    }
}
