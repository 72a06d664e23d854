using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A lattice owns a shared list of corner points that its loops reference by index, plus the
    /// loops themselves and a cached influence matrix that is rebuilt lazily before the next solve.
    /// </summary>
    public class VortexLattice
    {
        #region Private Fields
        private PlaneOfSymmetry _symmetry;
        private bool _includeSymmetryForces;
        private List<Point3DVal> _vortexCorners;
        private List<VortexLoop> _loops;
        private Matrix _influenceMatrix;
        private bool _recomputeRequired;
        #endregion


        #region Constructors

        public VortexLattice()
        {
            _symmetry = PlaneOfSymmetry.None;
            _includeSymmetryForces = false;
            _vortexCorners = new List<Point3DVal>();
            _loops = new List<VortexLoop>();
            _influenceMatrix = new Matrix();
            _recomputeRequired = true;
        }

        /// <summary>
        /// The corners are copied into the lattice's own list, so later changes to the caller's
        /// list do not reach the lattice. Loop indices refer to positions in this list.
        /// </summary>
        public VortexLattice( IList<Point3DVal> vortexCorners )
            : this()
        {
            foreach (Point3DVal v in vortexCorners)
            {
                _vortexCorners.Add(v);
            }
        }

        #endregion

        #region Basic Properities


        /// <summary>
        /// The number of vortex loops in this lattice.
        /// </summary>
        public int Count
        {
            get { return _loops.Count; }
        }

        /// <summary>
        /// Whether to compute the moment and resulting force from the application
        /// of a symmetric plane.
        /// </summary>
        public bool IncludeSymmetryForces
        {
            get { return _includeSymmetryForces; }
            set { _includeSymmetryForces = value; }
        }


        #endregion


        #region Plane Symmetry Properties

        /// <summary>
        /// Indicates whether there is XY plane symmetry.
        /// </summary>
        public bool HasXYPlaneSymmetry
        {
            get
            {
                // This is a flag test on the combined symmetry value, so any mix of the three
                // planes can be active at once.
                return (_symmetry & PlaneOfSymmetry.XYPlane) > 0;
            }
            set
            {
                if (value)
                    _symmetry |= PlaneOfSymmetry.XYPlane;
                else
                    _symmetry &= (PlaneOfSymmetry.XZPlane | PlaneOfSymmetry.YZPlane);
                _recomputeRequired = true;
            }
        }


        /// <summary>
        /// Indicates whether there is XZ plane symmetry.
        /// </summary>
        public bool HasXZPlaneSymmetry
        {
            get
            {
                return (_symmetry & PlaneOfSymmetry.XZPlane) > 0;
            }
            set
            {
                if (value)
                    _symmetry |= PlaneOfSymmetry.XZPlane;
                else
                    _symmetry &= (PlaneOfSymmetry.XYPlane | PlaneOfSymmetry.YZPlane);
                _recomputeRequired = true;
            }
        }

        /// <summary>
        /// Indicates whether there is YZ plane symmetry.
        /// </summary>
        public bool HasYZPlaneSymmetry
        {
            get
            {
                return (_symmetry & PlaneOfSymmetry.YZPlane) > 0;
            }
            set
            {
                if (value)
                    _symmetry |= PlaneOfSymmetry.YZPlane;
                else
                    _symmetry &= (PlaneOfSymmetry.XYPlane | PlaneOfSymmetry.XZPlane);
                _recomputeRequired = true;
            }
        }

        #endregion


        #region Accessor Methods and Properties
        
        /// <summary>
        /// Returns the ith vortex loop from the list.
        /// </summary>
        public VortexLoop this[int index]
        {
            get
            {
                return _loops[index];
            }
        }

        /// <summary>
        /// Returns the position of the vertex.
        /// </summary>
        public Point3DVal GetVertexPosition(int i)
        {
            return _vortexCorners[i];
        }

        /// <summary>
        /// Modify the position of the vortex vertex.
        /// </summary>
        public void SetVertexPosition(int i, Point3DVal position)
        {
            _vortexCorners[i] = position;
            // A moved vertex changes every loop that uses it, so the whole influence matrix has to
            // be rebuilt.
            _recomputeRequired = true;
        }

        #endregion

        #region Factory-like Methods to Create Vortex Elements

        /// <summary>
        /// Add a vortex loop to the lattice using a list of vertex indices.
        /// </summary>
        /// <returns>The number of elements in the lattice after the addition.</returns>
        public int AddVortexLoop( IList<int> cornerIndices, Point3DVal controlPoint )
        {
            // Loops are created with unit gamma, so their influence is per unit circulation until
            // Solve assigns real strengths.
            VortexLoop loop = new VortexLoop(this, 1.0, cornerIndices, controlPoint);
            // The lattice subscribes so that a change to a loop's own geometry also forces a
            // matrix rebuild.
            loop.GeometryChanged += this.LoopGeometryChanged;
            _loops.Add(loop);
            _recomputeRequired = true;
            // The returned count is one greater than the new loop's index.
            return _loops.Count;
        }

        /// <summary>
        /// Event handler for changes in the underlying loop geometry.
        /// </summary>
        protected void LoopGeometryChanged( object sender, EventArgs e )
        {
            _recomputeRequired = true;
        }


        /// <summary>
        /// Add a three segment horseshoe vortex.
        /// </summary>
        /// <param name="index1">Index of the first filament</param>
        /// <param name="index2">Index of the second filament</param>
        /// <param name="downstream">
        /// Vector indicating the direction and magnitude to infinity.
        /// Vector should be in the opposite direction of inflow.
        /// </param>
        /// <param name="controlPoint">The control point of the vortex.</param>
        /// <returns>The number of elements in the lattice after the addition.</returns>
        public int AddHorseshoeVortex( int index1, int index2, Vector3DVal downstream, Point3DVal controlPoint )
        {
            HorseshoeVortex hV = new HorseshoeVortex(this, 1.0, index1, index2, downstream, controlPoint);
            hV.GeometryChanged += this.LoopGeometryChanged;
            _loops.Add(hV);
            _recomputeRequired = true;
            return _loops.Count;
        }

        #endregion

        #region Evaluation Methods


        /// <summary>
        /// Evaluate the influence of the vortex lattice at a point.
        /// </summary>
        /// <remarks>
        /// The symmetry planes of the lattice are applied by each vortex loop.
        /// </remarks>
        public Vector3DVal InfluenceAtPosition( Point3DVal position )
        {
            Vector3DVal total = new Vector3DVal();
            for (int i = 0; i < _loops.Count; i++)
            {
                total += _loops[i].InfluenceAtPosition(position);
            }
            return total;
        }


        /// <summary>
        /// This returns the induced velocity at a point. It includes the local gamma in the influence
        /// computation.
        /// </summary>
        public Vector3DVal InducedVelocityAtPosition( Point3DVal position )
        {
            Vector3DVal total = new Vector3DVal();
            for (int i = 0; i < _loops.Count; i++)
            {
                // This sums each loop's unit influence scaled by its current gamma, so it gives
                // the true velocity only after Solve has run. Before that every gamma is still
                // 1.0.
                total += _loops[i].InfluenceAtPosition(position) * _loops[i].Gamma;
            }
            return total;
        }


        /// <summary>
        /// Compute the influence matrix for this system. Each control point is examined, and
        /// the effective velocity normal to the plane containing that control point is stored in
        /// the influence matrix for the vortex ring.
        /// </summary>
        private void ComputeInfluenceMatrix()
        {
            // Row i is control point i and column j is loop j. Each entry is the normal velocity
            // that a unit gamma on loop j induces at control point i, mirror images included.
            _influenceMatrix = new Matrix(_loops.Count, _loops.Count);
            Vector3DVal V;
            for (int i = 0; i < _loops.Count; i++)
            {
                for (int j = 0; j < _loops.Count; j++)
                {
                    V = _loops[j].InfluenceAtPosition(_loops[i].ControlPoint);
                    _influenceMatrix[i, j] = Vector3DVal.DotProduct(V, _loops[i].ControlPointNormal);
                }
            }
            // The cache stays valid until a vertex moves, a loop is added or a loop's geometry
            // changes.
            _recomputeRequired = false;
        }


        /// <summary>
        /// Solve the Kutta-Joukowski vortex line model for the values of gamma that satisfy
        /// the normal velocity condition on each control patch.
        /// </summary>
        public void Solve( Vector3DVal inflow )
        {
            if (_recomputeRequired)
                ComputeInfluenceMatrix();
            
            ColumnVector rhs = new ColumnVector(_loops.Count);
            for (int i = 0; i < _loops.Count; i++)
            {
                // The right-hand side is the negated inflow normal component, so induced plus
                // free-stream velocity has no flow through any control point.
                rhs[i] = Vector3DVal.DotProduct(-inflow, _loops[i].ControlPointNormal);
            }
            // The matrix is square, one row per loop. A lattice with no loops, or a singular
            // matrix from degenerate or coincident control points, leaves the outcome to
            // Matrix.Solve.
            IMatrix soln = _influenceMatrix.Solve(rhs);
            for (int i = 0; i < _loops.Count; i++)
            {
                // The solution is a single column, and entry i becomes the gamma of loop i in list
                // order.
                _loops[i].Gamma = soln[i, 0];
            }
        }


        /// <summary>
        /// Solve the Kutta-Joukowski vortex line model for the values of gamma that satisfy
        /// the normal velocity condition on each control patch. A function object of a sigle
        /// real parameter is passed in to model the spatial variation of the inflow function.
        /// </summary>
        public void Solve( Func<double,Vector3DVal> inflow )
        {
            if (_recomputeRequired)
                ComputeInfluenceMatrix();

            ColumnVector rhs = new ColumnVector(_loops.Count);
            for (int i = 0; i < _loops.Count; i++)
            {
                // The inflow function is sampled only at the control point's x coordinate, so the
                // inflow can vary chordwise but not spanwise or vertically.
                rhs[i] = Vector3DVal.DotProduct(-inflow(_loops[i].ControlPoint.X), _loops[i].ControlPointNormal);
            }
            IMatrix soln = _influenceMatrix.Solve(rhs);
            for (int i = 0; i < _loops.Count; i++)
            {
                _loops[i].Gamma = soln[i, 0];
            }
        }


        /// <summary>
        /// Evaluate the net circulation-based force on the lattice.
        /// </summary>
        public Vector3DVal EvaluateCirculationForce( double rho, Vector3DVal inflow, out Vector3DVal moment )
        {
            Vector3DVal total = new Vector3DVal();
            Vector3DVal m;
            moment = new Vector3DVal();

            for (int i = 0; i < _loops.Count; i++)
            {
                // The loop-level force already adds the induced velocity at each segment midpoint.
                // Here the inflow passed in is the free stream alone.
                total += _loops[i].EvaluateCirculationForce(rho, inflow, out m);
                moment += m;
            }
            return total;

        }


        /// <summary>
        /// Evaluate the net circulation-based force on the lattice. This version includes the induced norm in the
        /// application of the force. A function object defines the behavior of the inflow distribution.
        /// The function object receives a double value representing the x-position of the sample point and
        /// must return a vector (or an equivalent) value.
        /// </summary>
        public Vector3DVal EvaluateCirculationForce( double rho, Func<double, Vector3DVal> inflowFunc, out Vector3DVal moment )
        {
            Vector3DVal total = new Vector3DVal();
            Vector3DVal m;
            Vector3DVal effectiveInflow = new Vector3DVal();
            moment = new Vector3DVal();
            Point3DVal mid;
            for (int i = 0; i < _loops.Count; i++)
            {
                mid = _loops[i].Midpoint;
                // Midpoint on the base loop always returns the origin unless a subclass overrides
                // it, so for such loops the inflow sample is taken at the origin.
                // The loop adds its own induced term at each segment midpoint, so only the
                // sampled free stream is passed in.
                effectiveInflow = inflowFunc(mid.X);
                total += _loops[i].EvaluateCirculationForce(rho, effectiveInflow, out m);
                moment += m;
            }
            return total;

        }
        #endregion
    }
}
