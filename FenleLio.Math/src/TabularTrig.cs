using System;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// Lookup tables holding one entry per tenth of a degree. The result is truncated to the sample
    /// below the angle, not interpolated, so the error is up to about 0.0017 rad of phase.
    /// </summary>
    public class TabularTrig
    {
        static double[] _cosines;
        static double[] _sines;

        const double _TWOPI = 2 * System.Math.PI;
        const int _NUMVALUES = 3600;
        /// <summary>
        /// This ratio converts radians to table slots: 3600 / (2 pi), about 573 slots per radian.
        /// </summary>
        const double _ANGLEINDEXRATIO = 360 * 10 / _TWOPI;

        static TabularTrig _singleton;

        private TabularTrig()
        {
            _cosines = new double[_NUMVALUES];
            _sines = new double[_NUMVALUES];

            for (int i = 0; i < _NUMVALUES; ++i)
            {
                double index = (double)i / _NUMVALUES;

                double angle = _TWOPI * index;

                _cosines[i] = System.Math.Cos(angle);
                _sines[i] = System.Math.Sin(angle);
            }
        }

        //Assumes angle is in units of radians.
        public static double Cos(double angle)
        {
            //Tempoary code to ensure the static constructor is called.
            //If we can find a way to ensure static constructors get called
            //bfore any other code in the same assembly, then this code can be removed
            if (_singleton == null)
            {
                // The static tables are filled the first time this runs. The check is not
                // synchronized, so concurrent first calls may each build the tables.
                _singleton = new TabularTrig();
            }

            //make sure angle is between 0 and 2 PI
            int index = AngleIndex(angle);

            return _cosines[index];
        }

        public static double Sin(double angle)
        {
            //Tempoary code to ensure the static constructor is called.
            //If we can find a way to ensure static constructors get called
            //bfore any other code in the same assembly, then this code can be removed
            if (_singleton == null)
            {
                _singleton = new TabularTrig();
            }

            //make sure angle is between 0 and 2 PI
            int index = AngleIndex(angle);

            return _sines[index];
        }

        public static void TrigFunctions(double angle, out double cosine, out double sine)
        {
            //Tempoary code to ensure the static constructor is called.
            //If we can find a way to ensure static constructors get called
            //bfore any other code in the same assembly, then this code can be removed
            if (_singleton == null)
            {
                _singleton = new TabularTrig();
            }

            //make sure angle is between 0 and 2 PI
            int index = AngleIndex(angle);

            cosine = _cosines[index];
            sine = _sines[index];
        }

        public static double[] GetCosineArray()
        {
            //Tempoary code to ensure the static constructor is called.
            //If we can find a way to ensure static constructors get called
            //bfore any other code in the same assembly, then this code can be removed
            if (_singleton == null)
            {
                _singleton = new TabularTrig();
            }
            // Returns the shared table itself, not a copy, so any writes change the results of
            // every later lookup.
            return _cosines;
        }

        public static double[] GetSineArray()
        {
            //Tempoary code to ensure the static constructor is called.
            //If we can find a way to ensure static constructors get called
            //bfore any other code in the same assembly, then this code can be removed
            if (_singleton == null)
            {
                _singleton = new TabularTrig();
            }
            return _sines;
        }

        /// <summary>
        /// IEEERemainder returns a value in [-pi, pi], and negative results are shifted up by one
        /// full turn. Example: angle = -0.001 gives 0 after truncation. Slightly below -pi the
        /// shift can give 1800, and exactly -pi cannot be reached in theory, but rounding can
        /// produce index 3600 only at +2pi edges, so results stay in 0 to 3599 in practice.
        /// </summary>
        public static int AngleIndex(double angle)
        {
            //make sure angle is between 0 and 2 PI
            int index = (int)(System.Math.IEEERemainder(angle, _TWOPI) * _ANGLEINDEXRATIO);
            if (index < 0) index += _NUMVALUES;

            return index;
        }
    }
}
