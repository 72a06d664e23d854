/*
 * Stores geometry values for a fixed number of segments as parallel arrays indexed by segment, and
 * can write part of them to a text file. The arrays are sized once, in the constructor, from the
 * given count. The properties hand out the array references themselves, so callers fill and read
 * the data in place. Any setter replaces an array without checking its size against that count.
 */
namespace Norsavan.ProductModel
{
    using System;
    using System.IO;

    public class Geomt
    {
        #region data members
        /// <summary>
        /// Fixed at construction and read-only afterwards; WriteToFile loops up to it, so any array
        /// swapped in through a setter must still have at least this many rows.
        /// </summary>
        private int _nTot;
        /// <summary>
        /// These are not set by the constructor, so they stay 0 until assigned.
        /// </summary>
        private int _nPan;
        private int _nLid;
        private double _zz;
        private double[] _area = null;
        private double[,] _xct = null;
        private double[,,] _gsx = null;
        private double[,,] _dir = null;

        private double[] _vel = null;
        private double[] _surgeNormals = null;
        #endregion
        	
        #region constructors
        /// <summary>
        /// Allocates every per-segment array zero-filled with segmentCount rows; for 3 segments Xct
        /// is 3 by 2 and Gsx and Dir are 3 by 2 by 2. A negative count throws from the allocation.
        /// </summary>
        public Geomt(int segmentCount)
        {
            _nTot = segmentCount;
            _area = new double[_nTot];
            _xct = new double[_nTot, 2];
            _gsx = new Double[_nTot, 2, 2];
            _dir = new Double[_nTot, 2, 2];
            _vel = new double[_nTot];
            _surgeNormals = new double[_nTot];

        }
        #endregion
        #region Properties
        public double[] Area
        {
            get
            {
                return _area;
            }
            set
            {
                _area = value;
            }
        }

        public double[,] Xct
        {
            get
            {
                return _xct;
            }
            set
            {
                _xct = value;
            }
        }

        public double[,,] Gsx
        {
            get
            {
                return _gsx;
            }
            set
            {
                _gsx = value;
            }
        }

        public double[,,] Dir
        {
            get
            {
                return _dir;
            }
            set
            {
                _dir = value;
            }

        }
        public double[] Vel
        {
            get
            {
                return _vel;
            }
            set
            {
                _vel = value;
            }
        }

        public int TotalSegmentCount
        {
            get
            {
                return _nTot;
            }
        }

        public Int32 PanelCount
        {
            get
            {
                return _nPan;
            }
            set
            {
                _nPan = value;
            }
        }

        public int LidCount
        {
            get { return _nLid; }
            set { _nLid = value; }
        }
        public double Zz
        {
            get
            {
                return _zz;
            }
            set
            {
                _zz = value;
            }
        }
        public double[] SurgeNormals
        {
            get
            {
                return _surgeNormals;
            }
            set
            {
                _surgeNormals = value;
            }
        }
        #endregion Properties

        /// <summary>
        /// Creates or overwrites the file and writes one comma-separated line per segment: both Xct
        /// values, then only Dir[i,1,0] and Dir[i,1,1]; Area, Gsx, Vel and SurgeNormals are not
        /// written.
        /// </summary>
        public void WriteToFile(string fileName)
        {
            StreamWriter sw = new StreamWriter(fileName);
            for (int i = 0; i < _nTot; i++)
            {
                sw.WriteLine("{0}, {1}, {2}, {3}", _xct[i,0], _xct[i,1], _dir[i,1,0], _dir[i,1,1]);
            }
            sw.Close();
        }
    }
}
