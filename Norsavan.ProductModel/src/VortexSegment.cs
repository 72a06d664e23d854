using System;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A straight vortex filament between two lattice vertices, or a semi-infinite trailing leg
    /// when one vertex index is -1: the leg (-1, i) comes in from infinity along Direction to
    /// vertex i, the leg (i, -1) leaves vertex i to infinity along Direction. Influences are for
    /// unit circulation unless a strength is given.
    /// </summary>
    public class VortexSegment
    {
        #region Fields

        private static readonly double _fourPi = 4.0 * Math.PI;

        /// <summary>
        /// Relative size of the vortex core: points closer to the filament line than this fraction
        /// of the segment length (or of the distance to the vertex, for a leg) get no velocity.
        /// </summary>
        private const double _coreFraction = 1.0e-6;

        private VortexLattice _lattice;
        private int _ip1;
        private int _ip2;
        private Vector3DVal _direction;

        #endregion

        #region Constructors

        /// <summary>
        /// A segment from vertex ip1 to vertex ip2 of the lattice.
        /// </summary>
        public VortexSegment(VortexLattice lattice, int ip1, int ip2)
        {
            if (lattice == null) { throw new ArgumentNullException(nameof(lattice)); }
            if (ip1 < 0 || ip2 < 0) { throw new ArgumentException("A segment between vertices needs two vertex indices; give a direction for a trailing leg."); }

            _lattice = lattice;
            _ip1 = ip1;
            _ip2 = ip2;
            _direction = lattice.GetVertexPosition(ip2) - lattice.GetVertexPosition(ip1);
        }

        /// <summary>
        /// A segment where one index may be -1, meaning the far end lies at infinity along the
        /// downstream direction.
        /// </summary>
        public VortexSegment(VortexLattice lattice, int ip1, int ip2, Vector3DVal downstream)
        {
            if (lattice == null) { throw new ArgumentNullException(nameof(lattice)); }
            if (ip1 < 0 && ip2 < 0) { throw new ArgumentException("At least one end of a vortex segment must be a lattice vertex."); }

            _lattice = lattice;
            _ip1 = ip1;
            _ip2 = ip2;
            _direction = (ip1 >= 0 && ip2 >= 0) ? lattice.GetVertexPosition(ip2) - lattice.GetVertexPosition(ip1) : downstream;
        }

        /// <summary>
        /// A copy on the same lattice.
        /// </summary>
        public VortexSegment(VortexSegment other)
        {
            _lattice = other._lattice;
            _ip1 = other._ip1;
            _ip2 = other._ip2;
            _direction = other._direction;
        }

        #endregion

        #region Properties

        /// <summary>First vertex index (-1 for a leg coming from infinity).</summary>
        public int Ip1
        {
            get { return _ip1; }
        }

        /// <summary>Second vertex index (-1 for a leg going to infinity).</summary>
        public int Ip2
        {
            get { return _ip2; }
        }

        /// <summary>
        /// True when one end of the segment lies at infinity.
        /// </summary>
        public bool IsSemiInfinite
        {
            get { return _ip1 < 0 || _ip2 < 0; }
        }

        /// <summary>
        /// For a segment between vertices, the vector from the first vertex to the second; for a
        /// trailing leg, the downstream direction of its infinite part (settable).
        /// </summary>
        public Vector3DVal Direction
        {
            get
            {
                return IsSemiInfinite ? _direction : _lattice.GetVertexPosition(_ip2) - _lattice.GetVertexPosition(_ip1);
            }
            set
            {
                if (IsSemiInfinite)
                {
                    _direction = value;
                }
            }
        }

        /// <summary>
        /// The middle of a segment between vertices; for a trailing leg, the point one Direction
        /// vector downstream of its vertex.
        /// </summary>
        public Point3DVal Midpoint
        {
            get
            {
                if (!IsSemiInfinite)
                {
                    return Point3DVal.Blend(_lattice.GetVertexPosition(_ip1), _lattice.GetVertexPosition(_ip2), 0.5);
                }

                return _lattice.GetVertexPosition(_ip1 >= 0 ? _ip1 : _ip2) + 0.5 * _direction;
            }
        }

        #endregion

        #region Evaluation

        /// <summary>
        /// The velocity induced at a position by this segment at unit circulation (Biot-Savart).
        /// </summary>
        public Vector3DVal InfluenceAtPosition(Point3DVal position)
        {
            if (!IsSemiInfinite)
            {
                Point3DVal p1 = _lattice.GetVertexPosition(_ip1);
                Point3DVal p2 = _lattice.GetVertexPosition(_ip2);
                return InfluenceAtPosition(ref p1, ref p2, ref position, 1.0);
            }

            if (_ip2 < 0)
            {
                // From the vertex out to infinity.
                return SemiInfiniteInfluence(_lattice.GetVertexPosition(_ip1), _direction, position, 1.0);
            }

            // From infinity in to the vertex: the reverse of the leg going out.
            return -1.0 * SemiInfiniteInfluence(_lattice.GetVertexPosition(_ip2), _direction, position, 1.0);
        }

        /// <summary>
        /// The Kutta-Joukowski force on the segment at unit circulation and unit density,
        /// F = V × l, with its moment about the origin taken at the segment middle. A trailing leg
        /// is a free vortex and carries no force.
        /// </summary>
        public Vector3DVal EvaluateCirculationForce(Vector3DVal inflow, out Vector3DVal moment)
        {
            if (IsSemiInfinite)
            {
                moment = new Vector3DVal();
                return new Vector3DVal();
            }

            Vector3DVal force = inflow * Direction;
            moment = new Vector3DVal(Midpoint) * force;
            return force;
        }

        /// <summary>
        /// The velocity induced at p by a straight filament from p1 to p2 of circulation gamma:
        /// V = Γ/(4π) (r1 × r2)/|r1 × r2|² r0·(r1/|r1| − r2/|r2|), with r0 = p2 − p1, r1 = p − p1,
        /// r2 = p − p2. Zero on the filament line.
        /// </summary>
        public static Vector3DVal InfluenceAtPosition(ref Point3DVal p1, ref Point3DVal p2, ref Point3DVal p, double gamma)
        {
            Vector3DVal r0 = p2 - p1;
            Vector3DVal r1 = p - p1;
            Vector3DVal r2 = p - p2;
            Vector3DVal cross = r1 * r2;
            double crossSq = cross.LengthSquared;
            double len1 = r1.Length;
            double len2 = r2.Length;
            double core = _coreFraction * r0.Length;

            if (crossSq <= core * core * r0.LengthSquared || len1 <= core || len2 <= core)
            {
                return new Vector3DVal();
            }

            double k = gamma / (_fourPi * crossSq) *
                (Vector3DVal.DotProduct(r0, r1) / len1 - Vector3DVal.DotProduct(r0, r2) / len2);
            return k * cross;
        }

        /// <summary>
        /// The velocity induced at p by a filament from the point start to infinity along the
        /// direction d: V = Γ/(4π) (d̂ × r)/|d̂ × r|² (1 + d̂·r/|r|), r = p − start.
        /// </summary>
        private static Vector3DVal SemiInfiniteInfluence(Point3DVal start, Vector3DVal direction, Point3DVal p, double gamma)
        {
            if (direction.Length == 0.0)
            {
                throw new InvalidOperationException("A trailing vortex leg needs a nonzero direction.");
            }

            Vector3DVal d = Vector3DVal.Normalize(direction);
            Vector3DVal r = p - start;
            double len = r.Length;
            Vector3DVal cross = d * r;
            double crossSq = cross.LengthSquared;
            double core = _coreFraction * len;

            if (len == 0.0 || crossSq <= core * core)
            {
                return new Vector3DVal();
            }

            double k = gamma / (_fourPi * crossSq) * (1.0 + Vector3DVal.DotProduct(d, r) / len);
            return k * cross;
        }

        #endregion
    }
}
