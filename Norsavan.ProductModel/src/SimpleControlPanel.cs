/*
 * Holds one control panel's point, normal and area, plus a moment arm taken as the point (used as
 * a vector) times the normal by Vector3DVal's * operator, and hydrostatic surface values with
 * their gradient. The moment arm is stored rather than computed on each read, so every change to
 * the point must go through the Point setter to keep the two consistent.
 */
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A class of panel that can self-manage its point and normal based on a generic
    /// transform
    /// </summary>
    public class SimpleControlPanel : Potential, IBVPControlPoint
    {
        #region Class Organization
        #region Private Members
        private Point3DVal _point;
        private Vector3DVal _normal;
        private Vector3DVal _momentArm;
        private double _area;

        #region Hydrostatics
        private double _eta;
        private double _etaX;
        private double _etaY;
        #endregion Hydrostatics

        private int _globalI;
        private bool _isValid;

        #endregion Private Members
        #endregion Class Organization

        /// <summary>
        /// The moment arm is derived once here from p and n. GlobalI starts at -1 and IsValid at
        /// true until callers set them.
        /// </summary>
        public SimpleControlPanel(Point3DVal p, Vector3DVal n, double a)
        {
            _point = p;
            _normal = n;
            _momentArm = new Vector3DVal(_point) * _normal;
            _area = a;
            _globalI = -1;
            _isValid = true;
        }

        #region IControlPanel Implementation
        #region Public Inherited Members

        public Point3DVal Point
        {
          get { return _point; }
            // Recomputes the moment arm so it never lags the new point. Normal has no setter, so
            // the point is the only input that can change it.
            set
            {
                _point = value;
                _momentArm = new Vector3DVal(_point) * _normal;
            }
        }

        public Vector3DVal Normal => _normal;

        public Vector3DVal MomentArm => _momentArm;

        public double Area => _area;
        #endregion Public Inherited Members
        #endregion IControlPanel Implementation

        #region Public Properties

        public double Eta
        {
            get { return _eta; }
            set {_eta = value; }
        }

        public double EtaX
        {
            get { return _etaX; }
            set { _etaX = value; }
        }

        public double EtaY
        {
            get { return _etaY; }
            set { _etaY = value; }
        }

        /// <summary>
        /// Built anew on each read from EtaX and EtaY with Z fixed at zero; e.g. EtaX 0.2 and EtaY
        /// -0.1 give (0.2, -0.1, 0).
        /// </summary>
        public Vector3DVal GradEta => new Vector3DVal(_etaX, _etaY, 0);

        public int GlobalI
        {
            get { return _globalI; }
            set { _globalI = value; }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }
        #endregion Public Properties


    }
}
