/*
 * Holds the values of a single segment, shaped like one index of Geomt's arrays: a scalar Ar, a
 * two-element Xctp, and two 2 by 2 arrays, Gaussx and Dirp.
 */
namespace Norsavan.ProductModel
{
	public class Segment
	{
		/// <summary>
		/// Starts every value at zero; the setters later accept arrays of any size, so code
		/// expecting two entries per dimension depends on callers keeping that shape.
		/// </summary>
		public Segment()
		{
            _ar = 0;
            _xctp = new double[2];
            _gaussx = new double[2,2];
            _dirp = new double[2,2];          
		}

        private double _ar;
        public double Ar
        {
            get
            {
                return _ar;
            }
            set
            {
                _ar = value;
            }
        }

        private double[] _xctp;
        public double[] Xctp
        {
            get
            {
                return _xctp;
            }
            set
            {
                _xctp = value;
            }
        }

        private double[,] _gaussx;
        public double[,] Gaussx
        {
            get
            {
                return _gaussx;
            }
            set
            {
                _gaussx = value;
            }
        }

        private double[,] _dirp;
        public double[,] Dirp
        {
            get
            {
                return _dirp;
            }
            set
            {
                _dirp = value;
            }
        }

    }
}
