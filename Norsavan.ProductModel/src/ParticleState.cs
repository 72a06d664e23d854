/*
 * Holds a bare position and time with no wave quantities; X, Y and Z can only be set through the
 * constructor because their setters are private, while T has a public setter.
 */
namespace Norsavan.ProductModel
{
    public struct ParticleState
    {
        #region Private Members

        private double _x;
        private double _y;
        private double _z;
        private double _t;

        #endregion // Private Members

        #region Constructors

        public ParticleState(double x, double y, double z, double t)
        {
            _x = x;
            _y = y;
            _z = z;
            _t = t;
        }

        #endregion // Constructors

        #region Properties

        public double X
        {
            get { return _x; }
            private set { _x = value; }
        }

        public double Y
        {
            get { return _y; }
            private set { _y = value; }
        }

        public double Z
        {
            get { return _z; }
            private set { _z = value; }
        }

        public double T
        {
            get { return _t; }
            // As a struct, setting T on a copy, such as one read from a property or list, leaves
            // the original unchanged.
            set { _t = value; }
        }

        #endregion // Properties
    }
}
