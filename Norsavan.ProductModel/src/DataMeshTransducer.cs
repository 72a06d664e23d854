/*
 * Turns a rectangular cell-centered data mesh into a bivariate B-spline whose control points carry
 * both positions and data records. CreateControlPointMatrix averages panel corner positions and
 * one data channel's records into a control-point grid, and CreateTransducer fits and keeps the
 * spline and its knot vectors. ProjectPointWithDirection starts from the nearest control point,
 * refines surface parameters by Newton-Raphson, and accepts the result by distance and angle
 * limits. MapTo uses that projection to write the surface record at each target panel's centroid
 * into the panel. CreateTransducer must run before Evaluate, projection or mapping.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{    
    public class DataMeshTransducer<TRecord, TControlPoint>
        where TRecord : class, IPersistable
        where TControlPoint : IControlPoint<TControlPoint>, IHasRecord<TRecord>, ICartesianPoint, IFenleLioSerializable, new()
    {
        /// <summary>
        /// Source mesh; only the constructor taking a mesh sets it, and CreateControlPointMatrix
        /// reads it without a null check.
        /// </summary>
        private ICellCenteredDataMesh<TRecord> _meshWithData;
        /// <summary>
        /// Set by CreateTransducer; Evaluate and MapTo throw while it is null.
        /// </summary>
        private BSpline2p<TControlPoint> _transducer;
        /// <summary>
        /// Kept so projection can take Greville abscissas of these knot vectors as its starting
        /// guess.
        /// </summary>
        private KnotVector _uKnotVector;
        private KnotVector _vKnotVector;
        /// <summary>
        /// A 200 by 200 sampling of the surface, built on the first projection and not rebuilt when
        /// CreateTransducer is called again.
        /// </summary>
        private TControlPoint[,] _surface;
        private double[] _surfaceU;
        private double[] _surfaceV;
        private int _divisions;

        public DataMeshTransducer()
        {
            _meshWithData = null;
            _transducer = null;
            _uKnotVector = null;
            _vKnotVector = null;
        }

        public DataMeshTransducer(ICellCenteredDataMesh<TRecord> meshWithData)
        {
            _meshWithData = meshWithData;
        }

        /// <summary>
        /// Uses data channel 0 and discards the grid dimensions.
        /// </summary>
        public TControlPoint[,] CreateControlPointMatrix()
        {
            int rowCount, columnCount;
            return CreateControlPointMatrix(out rowCount, out columnCount, 0);
        }
        
        public TControlPoint[,] CreateControlPointMatrix(out int rowCount, out int columnCount, int channel)
        {
            TControlPoint[,] controlPointMatrix = null;
            rowCount = 0;
            columnCount = 0;

            if (!_meshWithData.IsRectangular)
            {
                throw new InvalidOperationException("At this stage of development, " +
                    "a data mesh transducer can only be created with a rectangular mesh");
            }
            
            // The grid has one control point per mesh row and column. Panels are fetched by a
            // running index with columns varying fastest, so the mesh must supply (rowCount - 1) ×
            // (columnCount - 1) panels in that order.
            rowCount = _meshWithData.RowCount;
            columnCount = _meshWithData.ColumnCount;
            controlPointMatrix = new TControlPoint[rowCount, columnCount];
            // The hitCount matrix contains a count of the number of panels associated with the control point
            // also contains a count of the number of times the control point matrix
            // was updated to be divided by the counting number
            int[,] hitCount = new int[rowCount, columnCount];
            for (int v=0; v<columnCount; v++)
            {
                for (int u=0; u<rowCount; u++)
                {
                    controlPointMatrix[u,v] = new TControlPoint();
                    hitCount[u,v] = 0;
                }
            }
            int panelNdx = 0;
            for (int r=0; r<rowCount-1; r++)
            {
                for (int c=0; c<columnCount-1; c++)
                {
                    CellCenteredDataPanel<TRecord> panel = _meshWithData.GetPanel(panelNdx++);
                    Point3DVal p0 = panel.PolyFace[0];
                    Point3DVal p1 = panel.PolyFace[1];
                    Point3DVal p2 = panel.PolyFace[2];
                    Point3DVal p3 = panel.PolyFace[3];
                    
                    // All four corner points share one Record holding this panel's value for the
                    // requested channel.
                    Record<TRecord> data = new Record<TRecord>() { panel.Data[channel] };
                    TControlPoint cp0 = new TControlPoint();
                    cp0 = cp0.SetRangeValues(new double[] { p0.X, p0.Y, p0.Z });
                    cp0.Record = data;

                    TControlPoint cp1 = new TControlPoint();
                    cp1 = cp1.SetRangeValues(new double[] { p1.X, p1.Y, p1.Z });
                    cp1.Record = data;

                    TControlPoint cp2 = new TControlPoint();
                    cp2 = cp2.SetRangeValues(new double[] { p2.X, p2.Y, p2.Z });
                    cp2.Record = data;

                    TControlPoint cp3 = new TControlPoint();
                    cp3 = cp3.SetRangeValues(new double[] { p3.X, p3.Y, p3.Z });
                    cp3.Record = data;

                    // Adding the panel's data to the adjacent control points,
                    // averaged by dividing by the hit count which is done below
                    controlPointMatrix[r,c] = controlPointMatrix[r,c].Add(cp0);
                    hitCount[r,c]++;
                                        
                    // Face vertices 0, 1, 2 and 3 go to (r, c), (r, c+1), (r+1, c+1) and (r+1, c),
                    // so the vertices are taken in cyclic order around the cell.
                    controlPointMatrix[r,c+1] = controlPointMatrix[r,c+1].Add(cp1);
                    hitCount[r,c+1]++;

                    controlPointMatrix[r+1,c] = controlPointMatrix[r+1,c].Add(cp3);
                    hitCount[r+1,c]++;

                    controlPointMatrix[r+1,c+1] = controlPointMatrix[r+1,c+1].Add(cp2);
                    hitCount[r+1,c+1]++;
                }
            }
            // Each point is divided by the number of panels that touched it: a grid corner has 1,
            // an edge point 2 and an interior point 4. An interior point therefore ends as the
            // plain mean of its four panels' contributions.
            panelNdx = 0;
            for (int c=0; c<columnCount; c++)
            {
                for (int r=0; r<rowCount; r++)
                {
                    // divided by the hit count
                    double one_over_count = 1.0/hitCount[r,c];
                    controlPointMatrix[r,c] = controlPointMatrix[r,c].ScalarMultiply(one_over_count);
                }
            }

            return controlPointMatrix;
        }

        public BSpline2p<TControlPoint> CreateTransducer(int uDegree, int vDegree, int channel)
        {
            TControlPoint[,] controlPointMatrix = null;
            int rowCount, columnCount;

            controlPointMatrix = CreateControlPointMatrix(out rowCount, out columnCount, channel);
            // These counts come from the matrix bounds, which equal the mesh row and column
            // counts.
            int uControlPoints = controlPointMatrix.GetUpperBound(0) + 1;
            int vControlPoints = controlPointMatrix.GetUpperBound(1) + 1;
            // Each direction needs more control points than its degree: with 4 control points the
            // degree may be 0 to 3, and 4 throws.
            if (uDegree >= uControlPoints)
            {
                throw new ArgumentException("Number of control points must be " +
                    "at least equal to the degree + 1");
            }
            if (vDegree >= vControlPoints)
            {
                throw new ArgumentException("Number of control points must be " +
                    "at least equal to the degree + 1");
            }
            if (controlPointMatrix != null)
            {
                // The knot vectors are stored because projection derives its starting parameters
                // from them.
                _uKnotVector = new KnotVector(uDegree, uControlPoints);
                _vKnotVector = new KnotVector(vDegree, vControlPoints);
                BSpline2p<TControlPoint> transducer = new BSpline2p<TControlPoint>(_uKnotVector, _vKnotVector, controlPointMatrix);
                transducer.Fit(controlPointMatrix);
                _transducer = transducer;
                
                return transducer;
            }
            return null;
        }

        public BSpline2p<TControlPoint> CreateTransducer(int uDegree, int vDegree)
        {
            return CreateTransducer(uDegree, vDegree, 0);
        }

        public TControlPoint[,] ControlPoints { get; set; }
                
        /// <summary>
        /// Returns N evenly spaced values starting at min with step |max - min| / N, so max itself
        /// is never included: min 0, max 1, N 4 gives 0, 0.25, 0.5, 0.75.
        /// </summary>
        private double[] CreateSequence(double min, double max, int N)
        {
            double[] retVal = new double[N];
            for (int i=0; i<N; i++)
            {
                retVal[i] = min + i*Math.Abs(max - min)/N;
            }
            return retVal;
        }

        /// <summary>
        /// Only parameters in the closed range [0, 1] are accepted, and the range is checked before
        /// the spline's existence.
        /// </summary>
        public TControlPoint Evaluate(double u, double v)
        {
            if (u<0 || u>1 || v<0 ||v>1)
            {
                throw new ArgumentOutOfRangeException("The u and v parametric values must " +
                    "be between 0 and 1 inclusive");
            }
            if (_transducer==null)
            {
                throw new InvalidOperationException("A call to CreateTransducer must be made before you can Evaluate");
            }

            return _transducer.Evaluate(u, v);
        }

        public bool ProjectPoint(Point3DVal point, out double u, out double v)
        {
            return ProjectPoint(point, Double.PositiveInfinity, out u, out v);
        }

        public bool ProjectPoint(Point3DVal point, double maxDistance, out double u, out double v)
        {
            // The zero direction has no effect, because the tolerance 4.0 is at least π and
            // ProjectPointWithDirection then accepts without comparing angles.
            return ProjectPointWithDirection(point, new Vector3DVal(), 4.0, maxDistance, out u, out v);
        }

        public bool ProjectPointWithDirection(Point3DVal point, Vector3DVal direction, double angleTolerance, out double u, out double v)
        {
            return ProjectPointWithDirection(point, direction, angleTolerance, Double.PositiveInfinity, out u, out v);
        }

        private void InitSurface()
        {
            // Samples the spline at 200 parameter values per direction across its ranges; the last
            // sample is one step below each range's maximum.
            _divisions = 200;
            _surfaceU = CreateSequence(_transducer.RangeU.Min, _transducer.RangeU.Max, _divisions);
            _surfaceV = CreateSequence(_transducer.RangeV.Min, _transducer.RangeV.Max, _divisions);
            _surface = new TControlPoint[_divisions, _divisions];
            for (int i = 0; i < _divisions; i++)
            {
                for (int j = 0; j < _divisions; j++)
                {
                    _surface[i, j] = _transducer.Evaluate(_surfaceU[i], _surfaceV[j]);
                }
            }
        }

        public bool ProjectPointWithDirection(Point3DVal point, Vector3DVal direction, 
            double? angleTolerance, double maxDistance, out double u, out double v)
        {
            // run a quick sanity check with the control points, since we have no restrictions on the u, v
            // and the Grevillie abscissa may not provide close enough of an initial guess on u and v.
            if (_surface==null)
            {
                InitSurface();
            }
            // minimum distance
            BSpline2pPointProjectionEquation<TControlPoint> eqn = new BSpline2pPointProjectionEquation<TControlPoint>(_transducer, point);
            // Brute-force search over all spline control points for the one nearest the target in
            // Euclidean distance; its indices select the Greville abscissas used as the
            // Newton-Raphson starting guess.
            double minDistance = Double.MaxValue;
            Vector3DVal xyzDistance;
            int minI = 0;
            int minJ = 1;
            for (int i = 0; i < _transducer.ControlPointCountU; i++)
            {
                for (int j = 0; j < _transducer.ControlPointCountV; j++)
                {
                    xyzDistance = new Vector3DVal(point.X - _transducer[i, j].X,
                                   point.Y - _transducer[i, j].Y, point.Z - _transducer[i, j].Z);
                    if (xyzDistance.Length<minDistance)
                    {
                        minDistance = xyzDistance.Length;
                        minI = i;
                        minJ = j;
                    }
                }
            }
            
            IList<double> stateVector = new List<double>();
            stateVector.Add(_uKnotVector.GrevilleAbscissa(minI));
            stateVector.Add(_vKnotVector.GrevilleAbscissa(minJ));
            NewtonRaphsonSolver solver = new NewtonRaphsonSolver(eqn, stateVector);
            solver.SolutionTolerance = 0.0001;
            // When the solve fails, or the projection it finds is farther than maxDistance, both
            // outputs are NaN and false is returned.
            if (solver.Solve())
            {
                xyzDistance = eqn.Projection;
                if (xyzDistance.Length<= maxDistance)
                {
                    u = solver.StateVector[0];
                    v = solver.StateVector[1];
                    // With a finite limit, a projection within 1% of it is accepted whatever its
                    // direction: maxDistance 2 accepts anything closer than 0.02.
                    if (!Double.IsPositiveInfinity(maxDistance))
                    {
                        if (xyzDistance.Length < 0.01 * maxDistance)
                        {
                            return true;
                        }
                    }
                    // A null tolerance makes this comparison and the one below false under lifted
                    // nullable rules, so only the 1% case can succeed; a tolerance of π or more
                    // skips the angle test entirely.
                    if (angleTolerance>=Math.PI)
                    {
                        return true;
                    }
                    double angularDistance = Math.Abs(Vector3DVal.AngleBetween(direction, xyzDistance));
                    // Folds the angle into [0, pi/2], so a projection along either +direction or
                    // -direction counts the same.
                    while (angularDistance>Math.PI/2)
                    {
                        // For example, an angle of 170° becomes |170° - 180°| = 10°, the same as a
                        // projection 10° off the direction.
                        angularDistance = Math.Abs(angularDistance - Math.PI);
                    }
                    if (angularDistance <= angleTolerance)
                    {
                        // we know that the points are close, 
                        // and we know that the angle between the direction and distance vectors are within tolerance.
                        return true;
                    }
                }
                u = Double.NaN;
                v = Double.NaN;
                return false;
            }
            else
            {
                u = Double.NaN;
                v = Double.NaN;
                return false;
            }
        }

        public void MapTo(ICellCenteredDataMesh<TRecord> mesh)
        {
            // The shorter overloads default to no distance limit and the tolerance 4.0, which
            // disables the angle test.
            MapTo(mesh, Double.PositiveInfinity);
        }

        public void MapTo(ICellCenteredDataMesh<TRecord> mesh, double maxDistanceFraction)
        {
            MapTo(mesh, maxDistanceFraction, 4.0);
        }

        public void MapTo(ICellCenteredDataMesh<TRecord> mesh, double maxDistanceFraction, double? angleTolerance)
        {
            if (_transducer == null)
            {
                throw new InvalidOperationException("A call to CreateTransducer must be made before a mapping can be performed");
            }
            
            if (maxDistanceFraction < 0)
            {
                throw new ArgumentOutOfRangeException("The maximum distance fraction cannot be less than zero");
            }
            
            double u, v, maxDistance;
            TControlPoint projectedPoint;
            Record<TRecord> projectedData;
            CellCenteredDataPanel<TRecord> panel;
            for (int i=0; i<mesh.PanelCount; i++)
            {
                panel = mesh.GetPanel(i);
                
                // The distance limit scales with panel size: fraction 0.5 and area 4 give 0.5 × √4
                // = 1.
                maxDistance = maxDistanceFraction * Math.Sqrt(panel.Area);
                if (ProjectPointWithDirection(panel.Centroid, panel.Normal, 
                                      angleTolerance,
                                      maxDistance, out u, out v))
                {
                    projectedPoint = _transducer.Evaluate(u, v);
                }
                else
                {
                    // A panel whose centroid does not project within the limits gets the record of
                    // a default control point, so every panel's data is overwritten.
                    projectedPoint = new TControlPoint();
                }
                projectedData = projectedPoint.Record;
                mesh.SetPanelData(i, projectedData);
            }            
        }        
    }
}
