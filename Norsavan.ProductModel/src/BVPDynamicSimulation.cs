/*
 * Adds a boundary value problem solve to each step of a rigid-body dynamic simulation.
 * InitializeSimulationRun reads the wave and gravity environments, builds one paneled mesh per
 * body from its first hull plus a single rectangular free surface, and clears the block solver. It
 * must run before any step or force query, because the boundary collections are created only
 * there. Each StepSafely first calls UpdateBoundaries, which pushes the current body states into
 * the meshes, solves all boundaries together and advances them by TimeStep, and then lets the base
 * class integrate. GetHydroForces reads the totals that the latest solve left on a body's mesh,
 * and the remaining fields are settings exposed as properties and persisted by the serialize
 * methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel {
   /// <summary>
   /// An add on class to deal with boundary value problem tests
   /// </summary>
   public class BVPDynamicSimulation : DynamicSimulation {
      #region private members

      /// <summary>
      /// Non-body boundaries. InitializeSimulationRun fills this with the single free surface, and
      /// UpdateBoundaries solves it together with the body meshes.
      /// </summary>
      [NoAutoInitialize]
      private List<IBVPBoundary> _envBoundaries;

      /// <summary>
      /// Holds one paneled mesh per rigid body, keyed by the body so UpdateBoundaries and
      /// GetHydroForces can find it. It is built anew at the start of every run.
      /// </summary>
      [NoAutoInitialize]
      private Dictionary<IRigidBody, PaneledAnalysisMesh> _bodyBoundaries;

      /// <summary>
      /// Cached block solver over all boundaries. It is null until the first UpdateBoundaries of a
      /// run, which forces a build.
      /// </summary>
      [NoAutoInitialize]
      private BVPBlockSolver _bvpSolver;

      /// <summary>
      /// Copied to the free surface's MoveNodesDownstream when a run starts.
      /// </summary>
      [NoAutoInitialize]
      private bool _moveFSnodesDownstream;
      
      /// <summary>
      /// Chooses which derivatives the free surface asks of the solve in InitializeSimulationRun.
      /// </summary>
      private bool _useFSdifferenceSchemes;
      /// <summary>
      /// When true, the block matrix is kept between steps unless x is zero. When false, it is
      /// rebuilt on every step.
      /// </summary>
      private bool _isLinear;
      private MatrixSolverType _matrixSolver;
      private Point3DVal _fsExtentsMin;
      private Point3DVal _fsExtentsMax;
      /// <summary>
      /// Free-surface element counts along x and y.
      /// </summary>
      private int _nx;
      private int _ny;
      private SourceType _sourceDistribution;

      private ExportDataFormat _outputFormat;
      private string _outputDirectoryFolder;
      #endregion

      #region Constructors
      /// <summary>
      /// The defaults give a 20 by 20 free-surface grid spanning -5 to 5 in x and y at z = 0, a
      /// linear run with a direct matrix solve, and no data export. The system temp folder is used
      /// as the target if an export format is chosen later.
      /// </summary>
      public BVPDynamicSimulation() {
         _sourceDistribution = SourceType.DesingularizedPointSource;
         _moveFSnodesDownstream = false;
         _useFSdifferenceSchemes = true;
         _fsExtentsMin = new Point3DVal(-5, -5, 0);
         _fsExtentsMax = new Point3DVal(5, 5, 0);
         _nx = 20;
         _ny = 20;

         _isLinear = true;
         _matrixSolver = MatrixSolverType.DirectSolve;

         _outputFormat = ExportDataFormat.None;
         _outputDirectoryFolder = Path.GetTempPath();
      }
      #endregion

      #region private methods
      private void onchildchange(object sender, EventArgs e) { RaiseNotifyPersistableStateChanged(); }
      #endregion

      #region DynamicSimulation
      /// <summary>
      /// Initialize the boundary value problems
      /// </summary>
      protected override void InitializeSimulationRun() {
         base.InitializeSimulationRun();
         IWaveEnvironment wave = null;
         // This stays NaN when no gravitational environment is present, and that NaN is then
         // handed to the free surface as G.
         double gravityMagnitude = double.NaN;
         foreach (IEnvironment en in Environments) {
            if (en is IWaveEnvironment) wave = en as IWaveEnvironment;
            else if (en is IGravitationalFieldEnvironment) {
               var grav = en as IGravitationalFieldEnvironment;
               // Gravity is evaluated once, at the first body's initial position, and only the
               // size of its Z component is kept; for example, a corrected gravity of (0, 0,
               // -9.81) gives 9.81.
               var state = Bodies[0].InitialState as IDynamicState;
               if (state == null) throw new InvalidOperationException("Initial state on first rigid body must be IDynamicState");
               gravityMagnitude = Math.Abs(grav.EvaluateCorrectedGravity(state.Position).Z);
            }
         }

         // Fresh meshes are made each run, and the solver is set to null so that the first step
         // builds the block matrix from these boundaries.
         _bodyBoundaries = new Dictionary<IRigidBody, PaneledAnalysisMesh>();
         _bvpSolver = null;

         int bodyCount = 1;
         foreach (IRigidBody rigidBody in Bodies) {
            var currentState = rigidBody.SystemOfEquations.CopyState() as IDynamicState;
            // Each body is paneled from the Brep of its first hull component and placed by the
            // body-to-world transform of its current state.
            var analyzedMesh = new AnalysisMesh(rigidBody.GetComponents<IHull>()[0].Brep, null) { WorldPlacement = new Axis2Placement(currentState.BodyToWorld) };
            var boundary = new PaneledAnalysisMesh(analyzedMesh, wave.GetStateful(0), _sourceDistribution);
            boundary.Rho = wave.FluidProperties.MassDensity;
            // Export files are named Body1, Body2 and so on, following the order of Bodies.
            boundary.SetWriteOut(_outputDirectoryFolder, string.Format("Body{0}", bodyCount++), _outputFormat);
            _bodyBoundaries.Add(rigidBody, boundary);
         }

         var FreeSurface = new SimpleFreeSurface(new Extent3d(_fsExtentsMin, _fsExtentsMax), _nx, _ny);
         FreeSurface.G = gravityMagnitude;
         FreeSurface.SetWriteOut(_outputDirectoryFolder, "FreeSurface", _outputFormat);
         FreeSurface.MoveNodesDownstream = _moveFSnodesDownstream;
         // With difference schemes, the free surface asks the solve only for Phi and PhiZ.
         // Otherwise it also asks for PhiX and PhiY.
         if (_useFSdifferenceSchemes) {
            FreeSurface.BVPReturns.Phi = true;
            FreeSurface.BVPReturns.PhiX = false;
             FreeSurface.BVPReturns.PhiY = false;
            FreeSurface.BVPReturns.PhiZ = true;
         }
         else {
            FreeSurface.BVPReturns.Phi = true;
            FreeSurface.BVPReturns.PhiX = true;
            FreeSurface.BVPReturns.PhiY = true;
            FreeSurface.BVPReturns.PhiZ = true;
         }

         _envBoundaries = new List<IBVPBoundary>();
         _envBoundaries.Add(FreeSurface);
      }

      /// <summary>
      /// Perform time step simulation
      /// </summary>
      protected override void StepSafely() {
         // Boundaries are solved before the base step, so the forces it integrates come from the
         // current body states.
         UpdateBoundaries();
         base.StepSafely();
      }

      /// <summary>
      /// Returns the Total force and moment on the body's mesh from the latest solve. The body must
      /// have been in Bodies when the run was initialized, or the dictionary lookup throws.
      /// </summary>
      public void GetHydroForces(IRigidBody rb, out Vector3DVal force, out Vector3DVal moment) {
         force = _bodyBoundaries[rb].Forces["Total"];
         moment = _bodyBoundaries[rb].Moments["Total"];
      }

      private void UpdateBoundaries() {

         // After the loop, u and x hold the values of the last body in Bodies. With no bodies both
         // stay 0, which also triggers a solver rebuild below.
         double x = 0.0;
         double u = 0.0;
         foreach (IRigidBody rigidBody in Bodies) {
            var state = rigidBody.SystemOfEquations.CopyState() as IDynamicState;
            if (state == null) { throw new InvalidOperationException("State must be IDynamicState"); }
            u = state.Xdot;   x = rigidBody.SystemOfEquations.StateVector[0];
            _bodyBoundaries[rigidBody].SetState(state, null);
         }

         // Union puts the free surface first, then the body meshes, and drops duplicates. This
         // list is both the solver's input and the order of PreSolve and PostSolve.
         var boundaries = _envBoundaries.Union(_bodyBoundaries.Values.Select(b => b)).ToList();

         foreach (IBVPBoundary boundary in boundaries) {
            // Every boundary, the free surface included, gets the same frame velocity along x and
            // the same x taken from the last body.
            boundary.SetHydrodynamicFrameVelocity(new Vector3DVal(u, 0, 0));
            boundary.PreSolve(x);
         }

         // The block matrix is rebuilt at x == 0, for nonlinear runs, or when no solver has yet
         // been built for the current run.
         if (_bvpSolver == null || x == 0 || !_isLinear) {
            _bvpSolver = new BVPBlockSolver(boundaries, _matrixSolver);
         }
         _bvpSolver.Solve();

         // Each boundary then advances by the simulation time step using the new solution.
         foreach (IBVPBoundary boundary in boundaries) { boundary.PostSolve(TimeStep); }
      }
      #endregion
      #region External Properties
      [DisplayName("Linearize Geometry")]
      [Category("BVP Parameters")]
      [Description("Direct solvers only require one inversion for linear problem.")]
      [PropertyOrder(1)]
      public bool IsLinear {
         get { return _isLinear; }
         set { _isLinear = value; }
      }

      [DisplayName("Source Type")]
      [Category("BVP Parameters")]
      [Description("Type of Sources")]
      [PropertyOrder(1)]
      public SourceType SourceType {
         get { return _sourceDistribution; }
         set {
            _sourceDistribution = value;
            RaiseNotifyPersistablePropertyChanged("SourceType");
         }
      }

      [DisplayName("Matrix Solver Type")]
      [Category("BVP Parameters")]
      [Description("Solver for linear system of equations in matrix form")]
      [PropertyOrder(1)]
      public MatrixSolverType MatrixSolver {
         get { return _matrixSolver; }
         set {
            _matrixSolver = value;
            RaiseNotifyPersistablePropertyChanged("MatrixSolver");
         }
      }

      /// <summary>
      /// Together with FreeSurfaceExtentMax and the Nx and Ny counts, this defines the rectangle
      /// that is gridded into the free surface at the next run start.
      /// </summary>
      [DisplayName("Free Surface Min Extent")]
      [Category("BVP Parameters")]
      [Description("Free surface extents")]
      [PropertyOrder(1), Unit(BaseDimension.Length)]
      [TypeConverter(typeof(Point3dConverter))]
      public Point3DVal FreeSurfaceExtentMin {
         get { return _fsExtentsMin; }
         set {
            _fsExtentsMin = value;
            RaiseNotifyPersistablePropertyChanged("FreeSurfaceExtentMin");
         }
      }

      [DisplayName("Free Surface Max Extent")]
      [Category("BVP Parameters")]
      [Description("Free surface extents")]
      [PropertyOrder(1), Unit(BaseDimension.Length)]
      [TypeConverter(typeof(Point3dConverter))]
      public Point3DVal FreeSurfaceExtentMax {
         get { return _fsExtentsMax; }
         set {
            _fsExtentsMax = value;
            RaiseNotifyPersistablePropertyChanged("FreeSurfaceExtentMax");
         }
      }

      [DisplayName("Free Surface Nx")]
      [Category("BVP Parameters")]
      [Description("Number of free surface elements in X direction")]
      [PropertyOrder(1)]
      public int FreeSurfaceNx {
         get { return _nx; }
         set {
            _nx = value;
            RaiseNotifyPersistablePropertyChanged("FreeSurfaceNx");
         }
      }

      [DisplayName("Free Surface Ny")]
      [Category("BVP Parameters")]
      [Description("Number of free surface elements in Y direction")]
      [PropertyOrder(1)]
      public int FreeSurfaceNy {
         get { return _ny; }
         set {
            _ny = value;
            RaiseNotifyPersistablePropertyChanged("FreeSurfaceNy");
         }
      }

      /// <summary>
      /// Both export settings are applied to every body mesh and to the free surface when a run is
      /// initialized.
      /// </summary>
      [DisplayName("Data Export Directory")]
      [Category("BVP Output")]
      [Description("Output directory")]
      [PropertyOrder(2)]
      public string ExportDataOutputDirectory {
         get { return _outputDirectoryFolder; }
         set {
            _outputDirectoryFolder = value;
            RaiseNotifyPersistablePropertyChanged("ExportDataOutputDirectory");
         }
      }

      [DisplayName("Export Data Format")]
      [Category("BVP Output")]
      [Description("Output format. Currently supports (Vtk)")]
      [PropertyOrder(2)]
      public ExportDataFormat ExportDataFormat {
         get { return _outputFormat; }
         set {
            _outputFormat = value;
            RaiseNotifyPersistablePropertyChanged("ExportDataFormat");
         }
      }
      #endregion

      #region FenleLioSerializable

      /// <summary>
      /// Values are keyed by name, so DeserializeSimpleTypeMembers must read the same keys with
      /// matching types.
      /// </summary>
      public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer) {
         base.SerializeSimpleTypeMembers(writer);

         writer.WriteValue("IsLinear", _isLinear);
         writer.WriteValue("MatrixSolver", _matrixSolver);

         writer.WriteValue("Nx", _nx);
         writer.WriteValue("Ny", _ny);
         writer.WriteValue("SourceDist", _sourceDistribution);
         writer.WriteValue("FsMin", _fsExtentsMin);
         writer.WriteValue("FsMax", _fsExtentsMax);

         writer.WriteValue("ExportFormat", _outputFormat);
         writer.WriteValue("ExportDir", _outputDirectoryFolder);
      }

      public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader) {
         base.DeserializeSimpleTypeMembers(reader);

         reader.ReadValue("IsLinear", out _isLinear);
         reader.ReadValue("MatrixSolver", out _matrixSolver);


         reader.ReadValue("Nx", out _nx);
         reader.ReadValue("Ny", out _ny);
         reader.ReadValue("SourceDist", out _sourceDistribution);
         reader.ReadValue("FsMin", out _fsExtentsMin);
         reader.ReadValue("FsMax", out _fsExtentsMax);

         reader.ReadValue("ExportFormat", out _outputFormat);
         reader.ReadValue("ExportDir", out _outputDirectoryFolder);


      }

      #endregion
   }
}
