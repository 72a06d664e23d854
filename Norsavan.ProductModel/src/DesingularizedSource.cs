/*
 * Point source shifted from a control point along that point's normal, which returns the potential
 * 1/r and its gradient at a field point. BVPSolver sets GlobalJ, reads influences while filling
 * its matrices and writes SourceStrength back after solving.
 */
using System;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public class DesingularizedSource : IBVPSourcePoint
    {
        #region privateMemebers
            
        Point3DVal _point;
        double _desingLength;
        double _strength;
        Int32 _globalJ;
            
        #endregion

        #region constructors

        /// <summary>
        /// The offset scales with panel size: lc = 0.5 and area 4 give a length of 1.0, so the
        /// source sits one unit along the normal. GlobalJ stays -1 until a solver numbers it.
        /// </summary>
        public DesingularizedSource(IBVPControlPoint cp, double lc)
        {
            if (lc <= 0.0)
            {
                throw new System.ArgumentException("Desingularized length constant must be > 0");
            }
            _desingLength = lc * Math.Sqrt(cp.Area);
            _point = cp.Point.Add(new Point3DVal(cp.Normal.ScalarMultiply(_desingLength)));
            _globalJ = -1;
        }

        #endregion

        #region publicMethods

        /// <summary>
        /// For a field point 2 units from the source along x, the result is [0.5, -0.25, 0, 0],
        /// because the gradient of 1/r is -d/r³. Points closer than half the offset length throw.
        /// </summary>
        public double[] GetInfluence(Point3DVal iPoint)
        {
            double dx = iPoint.X - _point.X;
            double dy = iPoint.Y - _point.Y;
            double dz = iPoint.Z - _point.Z;
            double r2 = (dx * dx + dy * dy + dz * dz);
            double r = Math.Sqrt(r2);

            if (r < 0.5 * _desingLength)
            {
                throw new System.ArgumentException("Field point too close to source point");
            }

            double r3 = 1.0 / (r2 * r);
            
            double ddx = -dx * r3;
            double ddy = -dy * r3;
            double ddz = -dz * r3;

            return ( new double[] {1.0/r, ddx, ddy, ddz } );

        }

        #endregion

        #region publicProperties

        public Point3DVal Point
        {
            get { return _point; }
            set { _point = value; }
        }

        public double SourceStrength
        {
            get { return _strength; }
            set { _strength = value; }
        }

        public Int32 GlobalJ
        {
            get
            {
                return _globalJ;
            }
            set
            {
                _globalJ = value;
            }
        }

        #endregion

        
        
    }
}
