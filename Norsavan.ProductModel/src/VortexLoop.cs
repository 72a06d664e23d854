using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A vortex loop is a primitive vortex lattice element, defined by some number of vertices, arranged in a 
    /// bead-like loop, but placed steadily through space. This class is meant to be derived so that particular vortex
    /// loops can be modified or customized. This general struture requires that vortex segments, each of which is
    /// modeled as a finite length, nonzero circulation Biot-Savart element, accumulate into a system of net circulation
    /// in a fixed arrangement.
    /// </summary>
    public class VortexLoop
    {
        #region Fields
        protected List<VortexSegment> _segments;    // Vortex element sequence may be non-uniformly spaced.
        protected VortexLattice _lattice;           // Context for symmetry evaluations, wake direction, and vertices.
        protected double _gamma;                    // Magnitude of vortex filaments (along the loop).
        protected Point3DVal _controlPoint;         // Control point where rigid body will be evaluated.
        protected Vector3DVal _controlPointNormal;  // Normal vector of controlPoint evaluation.
        #endregion

        #region Events

        public event EventHandler GeometryChanged;

        #endregion
        #region Constructors

        /// <summary>
        /// The default constructor provides an unevaluatable loop - a ring with no vertices. For this to
        /// be a usable member of a vortex lattice, the vertices must be defined and the control point set up.
        /// </summary>
        public VortexLoop()
        {
            _gamma = 0.0;
            _segments = new List<VortexSegment>();
            _lattice = null;
            _controlPoint = new Point3DVal();
            _controlPointNormal = new Vector3DVal();            
        }

        /// <summary>
        /// This constructor takes as parameters:
        ///     *The lattice the vertex will be a part of (used to define symmetry conditions).
        ///     *The initial value for the vortex strength parameter gamma.
        ///     *a list of vertex identifiers in the lattice's vertex list.
        ///     *The control point within the vertex.
        /// </summary>
        public VortexLoop( VortexLattice lattice, double gamma, IList<int> vertexList, Point3DVal controlPoint ) : this()
        {
            if (lattice == null)
                throw new ArgumentNullException("lattice");

            _lattice = lattice;
            if (vertexList.Count < 3)
                throw new ArgumentException("Must have at least three non-colinear vertices");
            _controlPoint = controlPoint;
            _gamma = gamma;

            for (int i = 0; i < vertexList.Count; i++)
            {
                // Each segment runs from vertex i to the next and wraps around, so an n-vertex
                // loop is closed by n segments.
                int i2 = (i + 1) % vertexList.Count;
                VortexSegment seg = new VortexSegment(_lattice, vertexList[i], vertexList[i2]);
                _segments.Add(seg);
            }
            Vector3DVal t = _controlPoint - _lattice.GetVertexPosition(vertexList[0]);
            // The normal is the product of (control point minus first vertex) and the direction of
            // the first segment. Its sign therefore depends on the vertex order, and a control
            // point on that segment's line yields a zero vector before normalizing.
            _controlPointNormal = Vector3DVal.Normalize(t * _segments[0].Direction);
        }


        /// <summary>
        /// Make a copy of the loop.
        /// </summary>
        public VortexLoop( VortexLoop other ) : this()
        {
            _lattice = other._lattice;
            _gamma = other._gamma;
            _controlPoint = other._controlPoint;
            _controlPointNormal = other._controlPointNormal;
            foreach (var v in other._segments)
            {
                // Segments are duplicated, but both loops keep the same lattice, so they share its
                // vertices and symmetry flags.
                _segments.Add(new VortexSegment(v));
            }
        }

        #endregion

        #region Basic Properties and Accessors

        /// <summary>
        /// The number of segments in the loop, which equals the number of its vertices.
        /// </summary>
        public int Count
        {
            get { return _segments.Count; }
        }

        /// <summary>
        /// Return the ith vertex, looked up from the VortexLattice.
        /// </summary>
        public Point3DVal this[int index]
        {
            get
            {
                // index is a lattice vertex index, not a position within this loop.
                return _lattice.GetVertexPosition(index);
            }
        }
        #endregion

        #region Vortex Strength and Control Point Values

        /// <summary>
        /// There really isn't a substitute for a vortex loop model without a value or 
        /// magnitude for gamma (circulation).
        /// </summary>
        public double Gamma
        {
            get { return _gamma; }   
            set { _gamma = value; }
        }


        /// <summary>
        /// The actual location of the control point.
        /// </summary>
        public Point3DVal ControlPoint
        {
            get { return _controlPoint; }
            set { _controlPoint = value; }
        }

        /// <summary>
        /// The normal at the control point. Assigned values are normalized.
        /// </summary>
        public Vector3DVal ControlPointNormal
        {
            get { return _controlPointNormal; }
            set { _controlPointNormal = Vector3DVal.Normalize(value); }
        }

        /// <summary>
        /// Return the midpoint of the element.
        /// </summary>
        public virtual Point3DVal Midpoint
        {
            get { return new Point3DVal(); }
        }

        #endregion

        #region Evaluation Methods

        /// <summary>
        /// Induced velocity at a point.
        /// </summary>
        public Vector3DVal InfluenceAtPosition( Point3DVal position )
        {
            Point3DVal evalPoint = position;
            Vector3DVal V = new Vector3DVal();

            // Each segment's direct influence is taken at the real point.
            foreach (var v in _segments)
            {
                // Apply the influence of the vortex plus all symmetric counterparts
                V += v.InfluenceAtPosition(position);

                if (_lattice.HasXYPlaneSymmetry)
                {
                    // The mirror image is taken by reflecting the evaluation point rather than the
                    // segment, and the velocity found there is reflected back. With two or more
                    // planes active, the combined images are added below.
                    evalPoint = new Point3DVal(position.X, position.Y, -position.Z);
                    V += Reflect(v.InfluenceAtPosition(evalPoint), 1.0, 1.0, -1.0);
                }
                if (_lattice.HasXZPlaneSymmetry)
                {
                    evalPoint = new Point3DVal(position.X, -position.Y, position.Z);
                    V += Reflect(v.InfluenceAtPosition(evalPoint), 1.0, -1.0, 1.0);
                }
                if (_lattice.HasYZPlaneSymmetry)
                {
                    evalPoint = new Point3DVal(-position.X, position.Y, position.Z);
                    V += Reflect(v.InfluenceAtPosition(evalPoint), -1.0, 1.0, 1.0);
                }
                if (_lattice.HasXYPlaneSymmetry && _lattice.HasXZPlaneSymmetry)
                    V += Reflect(v.InfluenceAtPosition(new Point3DVal(position.X, -position.Y, -position.Z)), 1.0, -1.0, -1.0);
                if (_lattice.HasXYPlaneSymmetry && _lattice.HasYZPlaneSymmetry)
                    V += Reflect(v.InfluenceAtPosition(new Point3DVal(-position.X, position.Y, -position.Z)), -1.0, 1.0, -1.0);
                if (_lattice.HasXZPlaneSymmetry && _lattice.HasYZPlaneSymmetry)
                    V += Reflect(v.InfluenceAtPosition(new Point3DVal(-position.X, -position.Y, position.Z)), -1.0, -1.0, 1.0);
                if (_lattice.HasXYPlaneSymmetry && _lattice.HasXZPlaneSymmetry && _lattice.HasYZPlaneSymmetry)
                    V += Reflect(v.InfluenceAtPosition(new Point3DVal(-position.X, -position.Y, -position.Z)), -1.0, -1.0, -1.0);

            }
            return V;

        }


        /// <summary>
        /// Evaluate the circulation force by applying the Joukowski rule to each segment, using the
        /// free stream plus the velocity induced by the lattice at the segment midpoint.
        /// When symmetry forces are included, the mirror image force and moment are added for each
        /// plane of symmetry.
        /// </summary>
        public Vector3DVal EvaluateCirculationForce( double rho, Vector3DVal inflow, out Vector3DVal moment )
        {
            Vector3DVal total = new Vector3DVal();
            Vector3DVal moment1 = new Vector3DVal();
            moment = new Vector3DVal();

            foreach (var v in _segments)
            {
                Vector3DVal localInflow = _lattice.InducedVelocityAtPosition(v.Midpoint);
                // A NaN component, possibly from a singular self-influence at the midpoint, drops
                // that segment's force contribution. The check looks only at X.
                if ( ! Double.IsNaN(localInflow.X) )
                {
                    // Joukowski force per segment: the segment is evaluated at unit strength and
                    // scaled by rho*gamma afterwards.
                    total += v.EvaluateCirculationForce(inflow + localInflow, out moment1);
                    moment += moment1;
                }
            }
            total = rho * _gamma * total;
            moment = rho * _gamma * moment;
            if (_lattice.IncludeSymmetryForces)
            {
                if (_lattice.HasXYPlaneSymmetry)
                {
                    // Each mirror adds the reflected force and the reflected moment about the origin
                    // (a moment reflects as a pseudovector).
                    moment += Reflect(moment, -1.0, -1.0, 1.0);
                    total += Reflect(total, 1.0, 1.0, -1.0);
                }
                if (_lattice.HasXZPlaneSymmetry)
                {
                    moment += Reflect(moment, -1.0, 1.0, -1.0);
                    total += Reflect(total, 1.0, -1.0, 1.0);
                }
                if (_lattice.HasYZPlaneSymmetry)
                {
                    moment += Reflect(moment, 1.0, -1.0, -1.0);
                    total += Reflect(total, -1.0, 1.0, 1.0);
                }
            }

            // Mirror images are added for each active plane, but only when IncludeSymmetryForces is set.
            // The returned moment includes the same mirror images.
            return total;
        }

        private static Vector3DVal Reflect( Vector3DVal u, double sx, double sy, double sz )
        {
            return new Vector3DVal(sx * u.X, sy * u.Y, sz * u.Z);
        }

        #endregion
    }
}
