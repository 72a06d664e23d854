/*
 * Wraps a three-parameter B-spline of homogeneous points as a deformable control volume, where
 * each control point is a metapole. The constructors build the control lattice in one of three
 * ways: as an evenly spaced grid over a box, at the Greville sites of given knot vectors, or from
 * a supplied point list. Each then wraps the spline in a ManagedBSplineNp and stores that same
 * instance as the inherited _metapoles, so edits made through either field change one lattice.
 * SetupFrameAndDomain derives a tetrahedral domain from _initialExtent, so that extent must be set
 * first. GetCoordinates turns a point into a starting (u, v, w) guess through the domain's
 * barycentric coordinates, and ErrorFunction then refines it with Newton-Raphson.
 */
using System;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Math.Blossoming;
using System.Linq;

namespace FenleLio.Geometry
{
   [NoAutoRoundTripTest]
   public class MetapoleControlVolume : MetapoleCollectionBase
   {
      /// <summary>
      /// Spline that holds the lattice; after any constructor it is the same object as _metapoles.
      /// </summary>
      private ManagedBSplineNp<HPoint> _controlVolume;
      /// <summary>
      /// Box the domain is laid out from; it is fixed at construction, unlike GetExtents, which
      /// measures the current control points.
      /// </summary>
      Extent3d _initialExtent;

      /// <summary>
      /// The parameterless form sets a unit box and a simplex domain directly, without calling
      /// SetupFrameAndDomain.
      /// </summary>
      public MetapoleControlVolume()
      {
         BSplineNp<HPoint> controlVolume = new BSplineNp<HPoint>( 3 );
         _controlVolume = new ManagedBSplineNp<HPoint>( controlVolume );
         _metapoles = _controlVolume;
         _initialExtent = new Extent3d( new Point3DVal(), new Point3DVal( 1.0, 1.0, 1.0 ) );

         _frame = new Axis2Placement();
         _domain = new Domain<HPoint>( HPoint.CreateSimplex( 3 ) );
      }

      /// <summary>
      /// Control point indices run from 0 to the degree inclusive in each direction, so points sit
      /// at evenly spaced fractions of the box.
      /// </summary>
      public MetapoleControlVolume( int uDegree, int vDegree, int wDegree, Extent3d extent )
      {
         BSplineNp<HPoint> controlVolume = new BSplineNp<HPoint>( 3, new int[] { uDegree, vDegree, wDegree } );
         HPoint[] points = new HPoint[ controlVolume.Count ];
         for( int uCount = 0; uCount <= uDegree; uCount++ )
         {
            // Linear blend from Min.X to Max.X; for uDegree 2, Min.X 0 and Max.X 4, uCount 0, 1
            // and 2 give x 0, 2 and 4.
            double x = ( ( ( double )uDegree - ( double )uCount ) * extent.Min.X +
                       ( double )uCount * extent.Max.X ) / ( double )uDegree;
            for( int vCount = 0; vCount <= vDegree; vCount++ )
            {
               double y = ( ( ( double )vDegree - ( double )vCount ) * extent.Min.Y +
                          ( double )vCount * extent.Max.Y ) / ( double )vDegree;
               for( int wCount = 0; wCount <= wDegree; wCount++ )
               {
                  double z = ( ( ( double )wDegree - ( double )wCount ) * extent.Min.Z +
                             ( double )wCount * extent.Max.Z ) / ( double )wDegree;
                  // The packed index puts each point in the spline's own storage order, whatever
                  // order the loops visit it in.
                  int packedIndex = controlVolume.ComputePackedIndex( new int[] { uCount, vCount, wCount } );
                  points[ packedIndex ] = HPoint.New3D( x, y, z, 1.0 );
               }
            }
         }
         for( int i = 0; i < controlVolume.Count; i++ )
         {
            controlVolume[i] = points[i];
         }

         _controlVolume = new ManagedBSplineNp<HPoint>( controlVolume );
         _metapoles = _controlVolume;
         // The extent is stored before SetupFrameAndDomain, which reads it.
         _initialExtent = new Extent3d( extent );
         SetupFrameAndDomain();
      }

      /// <summary>
      /// Builds a tetrahedron with one corner at the box minimum and three edges along the axes,
      /// each as long as the box side. The added offsets have a zero fourth component, so they move
      /// ptA without changing its weight. For a box from (0,0,0) to (2,3,4), the corners are
      /// (0,0,0), (2,0,0), (0,3,0) and (0,0,4).
      /// </summary>
      protected override void SetupFrameAndDomain()
      {
         _frame = new Axis2Placement();

         HPoint ptA = HPointConverter.FromPoint3DVal( _initialExtent.Min );
         HPoint ptB = ptA + HPoint.New3D( _initialExtent.Max.X - _initialExtent.Min.X, 0.0, 0.0, 0.0 );
         HPoint ptC = ptA + HPoint.New3D( 0.0, _initialExtent.Max.Y - _initialExtent.Min.Y, 0.0, 0.0 );
         HPoint ptD = ptA + HPoint.New3D( 0.0, 0.0, _initialExtent.Max.Z - _initialExtent.Min.Z, 0.0 );
         _domain = new Domain<HPoint>( new HPoint[] { ptA, ptB, ptC, ptD } );
      }

      /// <summary>
      /// A B-spline whose control points sit at the Greville abscissae reproduces linear functions.
      /// Placing each point at its Greville site mapped onto the box therefore makes the volume
      /// start as an affine map from parameter space onto the extent.
      /// </summary>
      public MetapoleControlVolume( KnotVector uKnots, KnotVector vKnots, KnotVector wKnots, Extent3d extent )
      {
         BSplineNp<HPoint> controlVolume = new BSplineNp<HPoint>( 3, new int[] { uKnots.Degree, vKnots.Degree, wKnots.Degree },
            new int[] { uKnots.ControlPointCount, vKnots.ControlPointCount, wKnots.ControlPointCount } );
         HPoint[] points = new HPoint[ controlVolume.Count ];

         IList<double> uGrevilleSites = uKnots.GrevilleAbscissa();
         IList<double> vGrevilleSites = vKnots.GrevilleAbscissa();
         IList<double> wGrevilleSites = wKnots.GrevilleAbscissa();
         // U0 and U1 bound the knot range in u, and V and W are bounded the same way; the Greville
         // sites are mapped from this range onto the extent.
         double U0 = uKnots[ 0 ].Value;
         double U1 = U0 + uKnots.Range;
         double V0 = vKnots[ 0 ].Value;
         double V1 = V0 + vKnots.Range;
         double W0 = wKnots[ 0 ].Value;
         double W1 = W0 + wKnots.Range;
         for( int uCount = 0; uCount < uKnots.ControlPointCount; uCount++ )
         {
            // For a u range of 0 to 1, a Greville site of 0.25 and an X extent from 10 to 20, x =
            // (10 × 0.75 + 20 × 0.25) / 1 = 12.5.
            double x = ( extent.Min.X * ( U1 - uGrevilleSites[ uCount ] ) + extent.Max.X * ( uGrevilleSites[ uCount ] - U0 ) ) / uKnots.Range;
            for( int vCount = 0; vCount < vKnots.ControlPointCount; vCount++ )
            {
               double y = ( extent.Min.Y * ( V1 - vGrevilleSites[ vCount ] ) + extent.Max.Y * ( vGrevilleSites[ vCount ] - V0 ) ) / vKnots.Range;
               for( int wCount = 0; wCount < wKnots.ControlPointCount; wCount++ )
               {
                  double z = ( extent.Min.Z * ( W1 - wGrevilleSites[ wCount ] ) + extent.Max.Z * ( wGrevilleSites[ wCount ] - W0 ) ) / wKnots.Range;
                  int packedIndex = controlVolume.ComputePackedIndex( new int[] { uCount, vCount, wCount } );
                  points[ packedIndex ] = HPoint.New3D( x, y, z, 1.0 );
               }
            }
         }

         // The spline was sized from these knot vectors' degrees and counts, so installing them
         // keeps the knots and the lattice consistent.
         controlVolume.SetKnotVector( 0, uKnots );
         controlVolume.SetKnotVector( 1, vKnots );
         controlVolume.SetKnotVector( 2, wKnots );
         for( int i = 0; i < controlVolume.Count; i++ )
         {
            controlVolume[i] = points[i];
         }

         _controlVolume = new ManagedBSplineNp<HPoint>( controlVolume );
         _metapoles = _controlVolume;
         _initialExtent = new Extent3d( extent );
         SetupFrameAndDomain();
      }

      /// <summary>
      /// Takes the control points as given, in packed order; the domain comes from the bounding box
      /// of those points.
      /// </summary>
      public MetapoleControlVolume( KnotVector uKnots, KnotVector vKnots, KnotVector wKnots, IList<HPoint> metapoles )
      {
         _initialExtent = new Extent3d();

         BSplineNp<HPoint> controlVolume = new BSplineNp<HPoint>( 3, new int[] { uKnots.Degree, vKnots.Degree, wKnots.Degree },
            new int[] { uKnots.ControlPointCount, vKnots.ControlPointCount, wKnots.ControlPointCount } );
         // A point count that does not match the knot vectors throws before any state is stored.
         if( metapoles.Count != controlVolume.Count )
         {
            throw new ArgumentException( "Number of metapoles is inconsistent with the specified knot vectors" );
         }

         controlVolume.SetKnotVector( 0, uKnots );
         controlVolume.SetKnotVector( 1, vKnots );
         controlVolume.SetKnotVector( 2, wKnots );
         for( int i = 0; i < controlVolume.Count; i++ )
         {
            controlVolume[i] = metapoles[i];
            // The extent grows point by point to the bounding box of the supplied metapoles.
            _initialExtent.IncludePoint( HPointConverter.ToPoint3DVal( metapoles[i] ) );
         }

         _controlVolume = new ManagedBSplineNp<HPoint>( controlVolume );
         _metapoles = _controlVolume;
         SetupFrameAndDomain();
      }

      public KnotVector GetKnotVector( int dir )
      {
         return _controlVolume.GetKnotVector( dir );
      }

      /// <summary>
      /// Measures the current control points, so the result follows later moves and transforms.
      /// </summary>
      public Extent3d GetExtents()
      {
         List<Point3DVal> points = new List<Point3DVal>();
         foreach( HPoint hPt in _controlVolume )
         {
            points.Add( new Point3DVal( hPt.X, hPt.Y, hPt.Z ) );
         }
         return new Extent3d( points );
      }

      public int GetControlPointCount( int iDim )
      {
         return _controlVolume.GetControlPointCount( iDim );
      }

      public HPoint GetControlPoint( int[] indices )
      {
         return _controlVolume.GetControlPoint( indices );
      }

      public int ComputePackedIndex( int[] indices )
      {
         return _controlVolume.ComputePackedIndex( indices );
      }

      /// <summary>
      /// Reverses ComputePackedIndex, turning a flat slot back into (u, v, w) indices.
      /// </summary>
      public int[] ComputeDimensionIndices( int index )
      {
         return _controlVolume.ComputeDimensionIndices( index );
      }

      /// <summary>
      /// Shifts every control point whose u index equals index by deltaX. In a 3×4×5 lattice, that
      /// moves the 4×5 = 20 points of that slice. The edit goes through _metapoles, which is the
      /// same spline, and a geometry-changed notification follows.
      /// </summary>
      public void MoveConstantUSliceInX( int index, double deltaX )
      {
         if( index < 0 || index >= _controlVolume.GetControlPointCount( 0 ) )
         {
            throw new IndexOutOfRangeException();
         }

         Vector3DVal delta = new Vector3DVal( deltaX, 0.0, 0.0 );
         for( int i = 0; i < _controlVolume.GetControlPointCount( 1 ); i++ )
         {
            for( int j = 0; j < _controlVolume.GetControlPointCount( 2 ); j++ )
            {
               int packedIndex = _controlVolume.ComputePackedIndex( new int[] { index, i, j } );
               _metapoles[packedIndex] += HPointConverter.FromVector3DVal( delta );
            }
         }
         RaiseNotifyGeometryChanged();
      }

      /// <summary>
      /// Same as the u-slice move, but shifts all points with the given v index in y.
      /// </summary>
      public void MoveConstantVSliceInY( int index, double deltaY )
      {
         if( index < 0 || index >= _controlVolume.GetControlPointCount( 1 ) )
         {
            throw new IndexOutOfRangeException();
         }

         Vector3DVal delta = new Vector3DVal( 0.0, deltaY, 0.0 );
         for( int i = 0; i < _controlVolume.GetControlPointCount( 0 ); i++ )
         {
            for( int j = 0; j < _controlVolume.GetControlPointCount( 2 ); j++ )
            {
               int packedIndex = _controlVolume.ComputePackedIndex( new int[] { i, index, j } );
               _metapoles[packedIndex] += HPointConverter.FromVector3DVal( delta );
            }
         }
         RaiseNotifyGeometryChanged();
      }

      /// <summary>
      /// Same again for the w index, shifting in z.
      /// </summary>
      public void MoveConstantWSliceInZ( int index, double deltaZ )
      {
         if( index < 0 || index >= _controlVolume.GetControlPointCount( 2 ) )
         {
            throw new IndexOutOfRangeException();
         }

         Vector3DVal delta = new Vector3DVal( 0.0, 0.0, deltaZ );
         for( int i = 0; i < _controlVolume.GetControlPointCount( 0 ); i++ )
         {
            for( int j = 0; j < _controlVolume.GetControlPointCount( 1 ); j++ )
            {
               int packedIndex = _controlVolume.ComputePackedIndex( new int[] { i, j, index } );
               _metapoles[packedIndex] += HPointConverter.FromVector3DVal( delta );
            }
         }
         RaiseNotifyGeometryChanged();
      }

      /// <summary>
      /// Row-major index with w varying fastest; for counts (3,4,5), (1,2,3) gives 3 + 5 × (2 + 4 ×
      /// 1) = 33.
      /// </summary>
      private int FromMultiIndex( int iu, int iv, int iw )
      {
         return iw + _controlVolume.GetControlPointCount( 2 ) * (iv + _controlVolume.GetControlPointCount( 1 ) * iu);
      }

      /// <summary>
      /// Inverse of FromMultiIndex: 33 gives iw = 33 % 5 = 3, then 6 % 4 gives iv = 2, leaving iu =
      /// 1.
      /// </summary>
      private int[] ToMultiIndex( int i )
      {
         int iw = i % _controlVolume.GetControlPointCount( 2 );
         i /= _controlVolume.GetControlPointCount( 2 );
         int iv = i % _controlVolume.GetControlPointCount( 1 );
         i /= _controlVolume.GetControlPointCount( 1 );
         int iu = i;
         return new int[] { iu, iv, iw };
      }

      /// <summary>
      /// The domain fills three-dimensional space, so a pole already lies in it; it is returned as
      /// a copy with a zero offset.
      /// </summary>
      protected override HPoint ProjectPoleOntoDomain( HPoint polePt, out HPoint offset )
      {
         offset = HPoint.New3D( 0.0, 0.0, 0.0, 0.0 );
         return new HPoint( polePt );
      }

      /// <summary>
      /// Barycentric coordinates 1, 2 and 3 belong to the corners reached along x, y and z, so each
      /// is the point's fraction across the box on that axis. That fraction is mapped onto the knot
      /// extent to form the starting guess. For the box (0,0,0) to (2,3,4), the point (1, 1.5, 1)
      /// gives fractions 0.5, 0.5 and 0.25.
      /// </summary>
      protected override double[] GetCoordinates( HPoint projectedPoint )
      {
         Extent1d uExtent = _controlVolume.GetKnotVector( 0 ).Extent;
         Extent1d vExtent = _controlVolume.GetKnotVector( 1 ).Extent;
         Extent1d wExtent = _controlVolume.GetKnotVector( 2 ).Extent;

         double[] barycentricCoords = _domain.GetBarycentricCoordinates( projectedPoint );
         double u = ( 1.0 - barycentricCoords[1] ) * uExtent.Min + barycentricCoords[1] * uExtent.Max;
         double v = ( 1.0 - barycentricCoords[2] ) * vExtent.Min + barycentricCoords[2] * vExtent.Max;
         double w = ( 1.0 - barycentricCoords[3] ) * wExtent.Min + barycentricCoords[3] * wExtent.Max;

         double[] current = new double[] { u, v, w };
         // The ErrorFunction constructor runs the solve itself, so its StateVector already holds
         // the refined parameters.
         ErrorFunction eval = new ErrorFunction( _controlVolume, projectedPoint, current );
         return eval.StateVector.ToArray();
      }

      /// <summary>
      /// The stored coordinates are passed straight to Evaluate, which takes them as spline
      /// parameters.
      /// </summary>
      public override HPoint GetManagedPolePosition( Guid poleId )
      {
         double[] barycentricCoords = _targetPoles[ poleId ].BarycentricCoords.ToArray();
         return _controlVolume.Evaluate( barycentricCoords );
      }

      /// <summary>
      /// The running index steps through every control point in packed order, with w varying
      /// fastest; the nested loops only count. Each point gets its placed coordinates while its
      /// Flavor is kept.
      /// </summary>
      public override void Place( IAxis2Placement axis2Placement )
      {
         int index = 0;
         for( int i = 0; i < _controlVolume.GetControlPointCount( 0 ); i++ )
         {
            for( int j = 0; j < _controlVolume.GetControlPointCount( 1 ); j++ )
            {
               for( int k = 0; k < _controlVolume.GetControlPointCount( 2 ); k++ )
               {
                  Point3DVal point = HPointConverter.ToPoint3DVal( _controlVolume[index] );
                  point = point * axis2Placement.Value;
                  _controlVolume[index] = _controlVolume[index].SetRangeValues( point.GetRangeValues(), _controlVolume[index].Flavor );
                  index++;
               }
            }
         }
      }

      /// <summary>
      /// Same walk as Place, applying the transformation to each control point through a Point3d
      /// wrapper.
      /// </summary>
      public override void Transform( ITransformation transformation )
      {
         int index = 0;
         for( int i = 0; i < _controlVolume.GetControlPointCount( 0 ); i++ )
         {
            for( int j = 0; j < _controlVolume.GetControlPointCount( 1 ); j++ )
            {
               for( int k = 0; k < _controlVolume.GetControlPointCount( 2 ); k++ )
               {
                  Point3d point = new Point3d( HPointConverter.ToPoint3DVal( _controlVolume[index] ) );
                  point.Transform( transformation );
                  _controlVolume[index] = _controlVolume[index].SetRangeValues( point.Value.GetRangeValues(), _controlVolume[index].Flavor );
                  index++;
               }
            }
         }
      }

      /// <summary>
      /// Clones first, so only the copy is placed and this volume is left unchanged.
      /// </summary>
      public override IGeometry GetPlacedGeometry( IAxis2Placement axis2Placement )
      {
         MetapoleCollectionBase mcb = Clone() as MetapoleCollectionBase;
         mcb.ClearMetapoleData();
         mcb.Place( axis2Placement );
         return mcb;
      }

      public override IGeometry GetTransformedGeometry( ITransformation transformation )
      {
         MetapoleCollectionBase mcb = Clone() as MetapoleCollectionBase;
         mcb.ClearMetapoleData();
         mcb.Transform( transformation );
         return mcb;
      }

      /// <summary>
      /// Residual for inverting the volume: the spline value at (u, v, w) minus a target point,
      /// which is zero at the solution. Newton-Raphson drives it toward zero using the spline's
      /// Jacobian. The solve runs inside the constructor.
      /// </summary>
      public class ErrorFunction : IDifferentiableEquation, ISystemOfEquations
      {
         private HPoint _target;
         private BSplineNp<HPoint> _splineFunction;
         private bool _isSolved;

         private State _state;
         private NewtonRaphsonSolver _solver;
         private Matrix _resultantJacobian;
         private ColumnVector _resultant;

         public ErrorFunction( BSplineNp<HPoint> splineFunction, HPoint target, double[] uvw )
         {
            _splineFunction = splineFunction;
            _target = target;
            _isSolved = false;

            // Each parameter is bounded to its knot extent, the same range the starting guess
            // comes from.
            StateVariable uStateVariable = new StateVariable( new StateVariableDescriptor( "u", splineFunction.GetKnotVector( 0 ).Extent ), uvw[0], true );
            StateVariable vStateVariable = new StateVariable( new StateVariableDescriptor( "v", splineFunction.GetKnotVector( 1 ).Extent ), uvw[1], true );
            StateVariable wStateVariable = new StateVariable( new StateVariableDescriptor( "w", splineFunction.GetKnotVector( 2 ).Extent ), uvw[2], true );
            _state = new State();
            _state.AddStateVariable( uStateVariable );
            _state.AddStateVariable( vStateVariable );
            _state.AddStateVariable( wStateVariable );

            _solver = new NewtonRaphsonSolver( this );
            _solver.SolutionTolerance = GeometryTolerances.AbsoluteDistanceTolerance;
            _solver.IterationCompleted += new EventHandler<IterationCompletedEventArgs>( OnSolverIterationCompleted );
            Initialize( uvw );

            // IsSolved becomes true only when Solve reports success; StateVector holds the last
            // iterate in either case.
            if( _solver.Solve() )
            {
               _isSolved = true;
            }
         }

         /// <summary>
         /// Re-raises the solver's per-iteration events with this object as the sender.
         /// </summary>
         public event EventHandler<IterationCompletedEventArgs> IterationCompleted;

         private void OnSolverIterationCompleted( object sender, IterationCompletedEventArgs e )
         {
            IterationCompleted?.Invoke( this, e );
         }

         public bool IsSolved
         {
            get { return _isSolved; }
         }

         /// <summary>
         /// Writes the residual and copies the spline Jacobian into the caller's buffers. It also
         /// keeps copies of both for the Jacobian and Resultant properties.
         /// </summary>
         public bool Evaluate( IList<double> stateVector, IList<double> resultant, IMatrix resultantJacobian )
         {
            bool success = true;
            // Do not check if _isSolved here.  This is used in the solver constructor!
            double[] uvw = stateVector.ToArray();
            IMatrix jacobian;
            HPoint evaluatedPt = _splineFunction.ComputeJacobian( uvw, out jacobian ) - _target;

            int index = 0;
            foreach( double val in evaluatedPt.GetRangeValues() )
            {
               resultant[ index++ ] = val;
            }
            for( int row = 0; row < resultantJacobian.Rows; row++ )
            {
               for( int col = 0; col < resultantJacobian.Columns; col++ )
               {
                  resultantJacobian[row, col] = jacobian[row, col];
               }
            }
            _resultant = new ColumnVector( resultant );
            _resultantJacobian = new Matrix( resultantJacobian );

            return success;
         }

         public IMatrix Jacobian
         {
            get { return _resultantJacobian; }
         }

         public IMatrix Resultant
         {
            get { return _resultant; }
         }

         public IRecordDescriptor StateDescriptor
         {
            get { return _state.StateDescriptor; }
         }

         public IList<double> StateVector
         {
            get { return _state.StateVector; }
         }

         public void Initialize( IList<double> initialStateVector )
         {
            _state.Update( initialStateVector );
            _solver.Initialize( initialStateVector );
         }

         /// <summary>
         /// Updates only the state; unlike Initialize, it leaves the solver's starting point alone.
         /// </summary>
         public void Update( IList<double> stateVector )
         {
            _state.Update( stateVector );
         }

         public void Update( IState state )
         {
            _state.Update( state.StateVector );
         }

         public int Count
         {
            get { return _state.StateCount; }
         }

         /// <summary>
         /// The cached _resultantJacobian is passed as the target, so an earlier three-argument
         /// Evaluate must already have set it.
         /// </summary>
         public bool Evaluate( IList<double> stateVector )
         {
            double[] resultant = new double[3];
            bool success = Evaluate( stateVector, resultant, _resultantJacobian );
            _resultant = new ColumnVector( resultant );

            return success;
         }

         public bool Evaluate( IState state, int equationIndex )
         {
            throw new NotImplementedException();
         }

         public ISolver Solver
         {
            get { return _solver; }
         }

         public DifferentialEquationSolverType SolverType
         {
            get { return DifferentialEquationSolverType.NewtonRaphson3D; }
            set { throw new NotImplementedException(); }
         }

         public int AddEquation( ISystemOfEquations addedEquation )
         {
            throw new NotImplementedException();
         }

         public void OverrideEquation( int equationIndex, ISystemOfEquations overridenEquation )
         {
            throw new NotImplementedException();
         }

         public IState CopyState()
         {
            return new State( _state );
         }

         public IList<bool> IsComputed
         {
            get
            {
               return _state.IsComputed;
            }
            set
            {
               _state.IsComputed = value;
            }
         }
      }
   }
}
