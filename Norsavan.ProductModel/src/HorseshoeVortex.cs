/*
 * Vortex loop of three segments on a VortexLattice. A trailing segment ends at the first lattice
 * vertex, a bound segment joins the two vertices, and a second trailing segment leaves from the
 * other vertex. Both trailers share the downstream direction. The copy constructor and the P1 and
 * P2 properties depend on the segments being stored in that order.
 */
using System;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public class HorseshoeVortex : VortexLoop
    {
        #region privateMembers

        private VortexSegment _trailer1;
        private VortexSegment _trailer2;
        private VortexSegment _bounded;
        #endregion

        #region constructors

        public HorseshoeVortex()
        {
            //empty panel, needed for lattice construction
            _trailer1 = null;
            _bounded = null;
            _trailer2 = null;
        }

        /// <summary>
        /// Each trailer has -1 as one end index and takes downstream as its direction. The control
        /// point normal is the normalized product of the first trailer's direction and the bound
        /// segment's direction.
        /// </summary>
        public HorseshoeVortex(VortexLattice lattice, 
            double gamma, Int32 ip1, Int32 ip2, Vector3DVal downstream, Point3DVal controlPoint)
        {
            _lattice = lattice;
            _gamma = gamma;
            _controlPoint = controlPoint;

            _trailer1 = new VortexSegment(lattice, -1, ip1, downstream);
            _bounded = new VortexSegment(lattice, ip1, ip2);
            _trailer2 = new VortexSegment(lattice, ip2, -1, downstream);

            _segments.Add(_trailer1); _segments.Add(_bounded); _segments.Add(_trailer2);

            _controlPointNormal = Vector3DVal.Normalize(_trailer1.Direction * _bounded.Direction);
        }

        /// <summary>
        /// Takes the segments by position 0, 1 and 2, the same order in which the main constructor
        /// adds them.
        /// </summary>
        public HorseshoeVortex( HorseshoeVortex other ) : base(other)
        {
            _trailer1 = other._segments[0];
            _bounded = other._segments[1];
            _trailer2 = other._segments[2];
        }

        #endregion

        #region publicMethods

        public Int32 P1
        {
            get { return _segments[1].Ip1; }
        }

        public Int32 P2
        {
            get { return _segments[1].Ip2; }
        }
        /// <summary>
        /// The getter reads only the second trailer, and the setter updates both trailers so they
        /// keep the same direction.
        /// </summary>
        public Vector3DVal Downstream
        {
            get
            {
                return _trailer2.Direction;
            }
            set
            {
                _trailer1.Direction = value;
                _trailer2.Direction = value;
            }
        }

        /// <summary>
        /// Only the bound segment's ends are used. For example, vertices at (0,0,0) and (2,0,0)
        /// give (1,0,0).
        /// </summary>
        public override Point3DVal Midpoint
        {
            get
            {
                //base panel midpoint on bound vortex segments
                Point3DVal p1 = _lattice.GetVertexPosition(_bounded.Ip1);
                Point3DVal p2 = _lattice.GetVertexPosition(_bounded.Ip2);

                return(Point3DVal.Blend(p1, p2, 0.5));
            }
        }


        #endregion
    }
}
