using System;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Represents the dimensions associated with a single axis of a wave scatter diagram.
    /// </summary>
    public class WaveScatterBin
    {
        Extent1d _extents;
        int _index;

        /// <summary>
        /// An index of -1 marks a bin that has no place on an axis yet.
        /// </summary>
        public WaveScatterBin()
        {
            _extents = new Extent1d();
            _index = -1;
        }

        /// <summary>
        /// Extents start at the given min and max, not empty as in the other constructors.
        /// </summary>
        public WaveScatterBin(double min, double max, int index)
        { 
            _extents = new Extent1d(min, max);
            _index = index;
        }

        public WaveScatterBin(int index)
            : this()
        {
            _index = index;
        }

        public Extent1d Extents { get { return _extents; } }

        public int Index { get { return _index; } }
    }
}
