using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Class to represent a speed-polar response surface
    /// </summary>
    public class SpeedPolarResponse : PersistableBase, ISpeedPolarResponse
    {
        /// <summary>
        /// Rows are indexed by speed and columns by heading, stored in SI units; the constructors
        /// reject data whose shape does not match the speed and heading counts.
        /// </summary>
        private Matrix _response;
        private double[] _speeds;
        private double[] _headings;
        private string _responseName;
        private UnitAttribute _responseUnitsAttribute;
        /// <summary>
        /// Held in SI units; PositiveInfinity marks a surface built from explicit contour values
        /// rather than an interval.
        /// </summary>
        private double _contourInterval;
        /// <summary>
        /// Absolute contour values in SI units, converted to display units only when read through
        /// Contours.
        /// </summary>
        private List<double> _contours;
        private SeaCondition _wave;
        private bool _isEnabled;
        private bool _requiresMirror;

        /// <summary>
        /// Creates an empty speed-polar response surface
        /// </summary>
        public SpeedPolarResponse()
        {
            // Speeds, headings and response stay null here, so NumberSpeeds, Speeds and the mesh
            // accessors throw until deserialization fills them.
            _requiresMirror = false;
            _isEnabled = false;
            _response = null;
            _speeds = null;
            _headings = null;
            _responseUnitsAttribute = new UnitAttribute();
            _contourInterval = 0;
            _responseName = string.Empty;
            _contours = new List<double>();
            _wave = new SeaCondition();
        }
        
        /// <summary>
        /// Basic constructor for any speed-polar response surface
        /// </summary>
        /// <param name="speeds">An ordered list of speeds (SI Units: m/s)</param>
        /// <param name="headings">An ordered list of headings (SI Units: radians)</param>
        /// <param name="respUnits">The response attribute (ex. typically, Response Unit = seconds, metres, degrees)</param>
        /// <param name="waves">A sea condition with typical data being Sig. Wave Height, Modal Period, and Directional Spread</param>
        /// <param name="name">A user definable name</param>
        public SpeedPolarResponse(string name, UnitAttribute respUnits, SeaCondition waves, IList<double> speeds, IList<double> headings)
        {
            _requiresMirror = false;
            _isEnabled = true;
            _response = null;
            // Unit attribute and sea condition are copied, so later changes to the caller's
            // objects do not reach this surface.
            _responseUnitsAttribute = new UnitAttribute(respUnits);
            _speeds = speeds.ToArray();
            _headings = headings.ToArray();
            // Default interval of one SI unit until a data-bearing constructor replaces it.
            _contourInterval = 1;
            _responseName = name;
            _contours = new List<double>();
            _wave = new SeaCondition(waves);
        }

        /// <summary>
        /// A basic constructor for a speed-polar response surface
        /// </summary>
        /// <param name="name">A user definable name</param>
        /// <param name="respUnits">The response attribute (ex. typically, Response Unit = seconds, metres, degrees)</param>
        /// <param name="waves">A sea condition with typical data being Sig. Wave Height, Modal Period, and Directional Spread</param>
        /// <param name="speeds">An ordered list of speeds (SI Units: m/s)</param>
        /// <param name="headings">An ordered list of headings (SI Units: radians)</param>
        /// <param name="data">A double array with SI Units representing the response on the basis of the number of elements in the speed/heading lists (ie. RMS responses would require *Math.Sqrt(2)</param>
        /// <param name="contourCount">An integer describing the number of contours that should be drawn on the surface between the min and max response</param>
        /// <param name="requiresMirror">Sometimes a response surface is incomplete and will need to be mirrored about the zero degree heading.  Setting true/false with true causing the mirroring to occur.</param>
        public SpeedPolarResponse(string name, UnitAttribute respUnits, SeaCondition waves, IList<double> speeds, IList<double> headings, double[,] data, int contourCount = 10, bool requiresMirror = false) :
            this (name, respUnits, waves, speeds, headings)
        {
            _response = new Matrix(data);
            
            // Checked before Min and Max are used, so a mismatched array never produces contours.
            if (_response.Rows != _speeds.Length || _response.Columns != _headings.Length)
            {
                throw new ArgumentException("Mismatched data for SpeedPolarResponse constructor");
            }

            _requiresMirror = requiresMirror;
            // Min and Max are in display units, while SetContourInterval converts them back to SI.
            // With Min 0, Max 5 and the default 10 contours, the interval is 0.5. A flat surface
            // gives an interval of zero, and SetContourInterval then returns false and leaves no
            // contours.
            _contourInterval = (Max - Min) / contourCount;
            SetContourInterval(Min, Max, _contourInterval);
        }

        /// <summary>
        /// A basic constructor for a speed-polar response surface
        /// </summary>
        /// <param name="name">A user definable name</param>
        /// <param name="respUnits">The response attribute (ex. typically, Response Unit = seconds, metres, degrees)</param>
        /// <param name="waves">A sea condition with typical data being Sig. Wave Height, Modal Period, and Directional Spread</param>
        /// <param name="speeds">An ordered list of speeds (SI Units: m/s)</param>
        /// <param name="headings">An ordered list of headings (SI Units: radians)</param>
        /// <param name="data">A double array with SI Units representing the response on the basis of the number of elements in the speed/heading lists (ie. RMS responses would require *Math.Sqrt(2)</param>
        /// <param name="contourInterval">A double describing the contour interval that should be drawn on the surface between the min and max response</param>
        /// <param name="requiresMirror">Sometimes a response surface is incomplete and will need to be mirrored about the zero degree heading.  Setting true/false with true causing the mirroring to occur.</param>
        public SpeedPolarResponse(string name, UnitAttribute respUnits, SeaCondition waves, IList<double> speeds, IList<double> headings, double[,] data, double contourInterval, bool requiresMirror = false) :
            this(name, respUnits, waves, speeds, headings)
        {
            _response = new Matrix(data);
            
            if (_response.Rows != _speeds.Length || _response.Columns != _headings.Length)
            {
                throw new ArgumentException("Mismatched data for SpeedPolarResponse constructor");
            }

            _requiresMirror = requiresMirror;
            _contourInterval = contourInterval;
            // A zero interval falls back to ten equal steps across the range.
            if (_contourInterval.IsZero())
            {
                _contourInterval = (Max - Min) / 10;
            }
            SetContourInterval(Min, Max, _contourInterval);
        }

        /// <summary>
        /// A basic constructor for a speed-polar response surface
        /// </summary>
        /// <param name="name">A user definable name</param>
        /// <param name="respUnits">The response attribute (ex. typically, Response Unit = seconds, metres, degrees)</param>
        /// <param name="waves">A sea condition with typical data being Sig. Wave Height, Modal Period, and Directional Spread</param>
        /// <param name="speeds">An ordered list of speeds (SI Units: m/s)</param>
        /// <param name="headings">An ordered list of headings (SI Units: radians)</param>
        /// <param name="data">A double array with SI Units representing the response on the basis of the number of elements in the speed/heading lists (ie. RMS responses would require *Math.Sqrt(2)</param>
        /// <param name="contours">An ordered list of doubles with SI Units describing the absolute contour values to render the surface</param>
        /// <param name="requiresMirror">Sometimes a response surface is incomplete and will need to be mirrored about the zero degree heading.  Setting true/false with true causing the mirroring to occur.</param>
        public SpeedPolarResponse(string name, UnitAttribute respUnits, SeaCondition waves, IList<double> speeds, IList<double> headings, double[,] data, IList<double> contours, bool requiresMirror = false) :
            this(name, respUnits, waves, speeds, headings)
        {
            _response = new Matrix(data);
            
            if (_response.Rows != _speeds.Length || _response.Columns != _headings.Length)
            {
                throw new ArgumentException("Mismatched data for SpeedPolarResponse constructor");
            }

            _requiresMirror = requiresMirror;
            // Infinity records that the contours came from explicit values and not from an
            // interval.
            _contourInterval = double.PositiveInfinity;
            _contours = new List<double>(contours);
            // Kept in ascending order, whatever order the caller supplied.
            _contours.Sort();
        }

        /// <summary>
        /// Builds a grid mesh with x = speed, y = heading and z = the scaled response, so points
        /// are laid out speed-major: index = speedIdx * headings.Length + headingIdx.
        /// </summary>
        public static IMesh CreateMesh(double[] speeds, double[] headings, IMatrix data, double conversion = 1)
        {
            IList<Point3DVal> points = new List<Point3DVal>();
            IList<IList<int>> polys = new List<IList<int>>();

            for (int speedIdx = 0; speedIdx < speeds.Length; speedIdx++)
            {
                for (int headingIdx = 0; headingIdx < headings.Length; headingIdx++)
                {
                    points.Add(new Point3DVal(speeds[speedIdx], headings[headingIdx], conversion * data[speedIdx, headingIdx]));
                }
            }

            // Four vertices per polygon.
            //
            int numPoints = (int)headings.Length;
            // Each quad joins a cell to its neighbours at the next speed and the next heading.
            // Fewer than two speeds or headings yields points but no polygons.
            for (int speedIdx = 0; speedIdx < speeds.Length - 1; speedIdx++)
            {
                for (int headingIdx = 0; headingIdx < headings.Length - 1; headingIdx++)
                {
                    IList<int> polyPoints = new List<int>();
                    // With 3 headings, the cell at speed 0, heading 0 uses points 0, 3, 4, 1.
                    polyPoints.Add(headingIdx + speedIdx * numPoints);
                    polyPoints.Add((speedIdx + 1) * numPoints + headingIdx);
                    polyPoints.Add((speedIdx + 1) * numPoints + headingIdx + 1);
                    polyPoints.Add(headingIdx + 1 + speedIdx * numPoints);
                    polys.Add(polyPoints);
                }
            }
            return new Mesh(points, polys);
        }

        [Category("Response Surface Info")]
        public bool RequiresMirror { get { return _requiresMirror; } set { _requiresMirror = value; } }

        /// <summary>
        /// The sea condition associated with this response surface
        /// </summary>
        [Category("Response Surface Info")]
        public SeaCondition Wave
        {
            get { return _wave; }
            set
            {
                _wave = new SeaCondition(value);
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// The contours associated with the response surface
        /// </summary>
        [Category("Response Surface Info")]
        public IList<double> Contours
        {
            get
            {
                // Values are converted with whichever display-unit settings are current at read
                // time, so the result is a new list each call and not a live view.
                UnitScaleManager nc = UnitScaleManager.Current;
                List<double> contours = new List<double>();
                foreach (double d in _contours)
                {
                    contours.Add(nc.GetDisplayedDouble(_responseUnitsAttribute, d));
                }
                contours.Sort();
                return contours;
            }
        }

        /// <summary>
        /// Minimum rao value
        /// </summary>
        [Category("Response Surface Info")]
        public double Min
        {
            get
            {
                // An empty surface returns +Infinity converted to display units.
                // SetContourInterval treats that value as "no data".
                double min = double.PositiveInfinity;
                if (_response is not null)
                {
                    for (int i = 0; i < _response.Rows; i++)
                    {
                        for (int j = 0; j < _response.Columns; j++)
                        {
                            if (_response[i, j] < min)
                            {
                                min = _response[i, j];
                            }
                        }
                    }
                }
                // The result is in display units, not SI.
                return UnitScaleManager.Current.GetDisplayedDouble(_responseUnitsAttribute, min);
            }
        }

        /// <summary>
        /// Maximum rao value
        /// </summary>
        [Category("Response Surface Info")]
        public double Max
        {
            get
            {
                // An empty surface returns -Infinity converted to display units.
                double max = double.NegativeInfinity;
                if (_response is not null)
                {
                    for (int i = 0; i < _response.Rows; i++)
                    {
                        for (int j = 0; j < _response.Columns; j++)
                        {
                            if (_response[i, j] > max)
                            {
                                max = _response[i, j];
                            }
                        }
                    }
                }
                return UnitScaleManager.Current.GetDisplayedDouble(_responseUnitsAttribute, max);
            }
        }

        /// <summary>
        /// Returns the number of contours for the response surface
        /// </summary>
        [Category("Response Surface Info")]
        public int Count
        {
            get { return _contours.Count; }
        }

        [Category("Response Surface Info")]
        public string ResponseName
        {
            get { return _responseName; }
            set
            {
                _responseName = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        [Category("Response Surface Info")]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        [Browsable(false)]
        public IMesh Response
        {
            get 
            {
                UnitScaleManager nc = UnitScaleManager.Current;
                // Converting 1 gives the display-per-SI scale factor, assuming the unit conversion
                // is a pure scale with no offset.
                double conversion = nc.GetDisplayedDouble(_responseUnitsAttribute, 1);
                return CreateMesh(_speeds, _headings, _response, conversion);
            }
        }

        public UnitAttribute ResponseUnitsAttribute
        {
            get
            {
                return _responseUnitsAttribute;
            }
            set
            {
                _responseUnitsAttribute = new UnitAttribute(value);
                RaiseNotifyPersistablePropertyChanged("ResponseUnitsAttribute");
            }
        }

        [Category("Response Surface Info")]
        public double ContourInterval
        {
            get
            {
                UnitScaleManager nc = UnitScaleManager.Current;
                return nc.GetDisplayedDouble(_responseUnitsAttribute, _contourInterval);
            }
        }

        [Category("Response Surface Info")]
        public int NumberSpeeds
        {
            get { return _speeds.Length; }
        }

        [Category("Response Surface Info")]
        public IList<double> Speeds
        {
            get
            {
                UnitScaleManager nc = UnitScaleManager.Current;
                List<double> speeds = new List<double>();
                foreach (double d in _speeds)
                {
                    speeds.Add(nc.GetDisplayedDouble(new UnitAttribute(DerivedDimension.Velocity), d));
                }
                return speeds;
            }
        }

        [Category("Response Surface Info")]
        public int NumberHeadings
        {
            get { return _headings.Length; }
        }

        [Category("Response Surface Info")]
        public IList<double> Headings
        {
            get
            {
                UnitScaleManager nc = UnitScaleManager.Current;
                List<double> headings = new List<double>();
                foreach (double d in _headings)
                {
                    headings.Add(nc.GetDisplayedDouble(new UnitAttribute(DerivedDimension.Angle), d));
                }
                return headings;
            }
        }

        /// <summary>
        /// The statistical amplitude enum's integer value is used as a percentage of the
        /// full-amplitude response. Scaling by it happens only when userUnits is true.
        /// </summary>
        public double[,] GetResponse(bool userUnits = true, StatisticalAmplitudeType stat = StatisticalAmplitudeType.Percent_100)
        {
            Matrix data = _response;

            if (userUnits)
            {
                UnitScaleManager nc = UnitScaleManager.Current;
                double conversion = nc.GetDisplayedDouble(_responseUnitsAttribute, 1);
                // The product is formed in double arithmetic, because conversion is a double, so
                // there is no integer division by 100.
                data = _response * (conversion * (int)stat / 100);
            }

            double[,] results = new double[_speeds.Length, _headings.Length];
            // When userUnits is false, this copies the stored SI matrix itself.
            data.CopyTo(results);
            return results;
        }

        /// <summary>
        /// Unlike GetResponse, the statistics argument does not affect the mesh.
        /// </summary>
        public IMesh GetResponseMesh(bool userUnits = true, StatisticalAmplitudeType statistics = StatisticalAmplitudeType.Percent_100)
        {
            double conversion = 1;
            if (userUnits)
            {
                UnitScaleManager nc = UnitScaleManager.Current;
                conversion = nc.GetDisplayedDouble(_responseUnitsAttribute, 1);
            }
            return CreateMesh(_speeds, _headings, _response, conversion);
        }

        public bool SetContourInterval(double interval)
        {
            return SetContourInterval(Min, Max, interval);
        }

        /// <summary>
        /// min, max and interval are expected in display units and are converted back to SI before
        /// contours are generated.
        /// </summary>
        public bool SetContourInterval(double min, double max, double interval)
        {
            UnitScaleManager nc = UnitScaleManager.Current;

            // Rejecting zero or a negative interval prevents the loop below from never ending.
            if (interval.IsZero() || interval < 0)
            {
                return false;
            }
            // These are the sentinel values Min and Max return for a surface without data.
            if (min == double.PositiveInfinity || max == double.NegativeInfinity)
            {
                return false;
            }

            // Converting through the displayed unit abbreviation turns a display value back into
            // SI. For example, 0.5 displayed as degrees becomes about 0.00873 rad.
            _contourInterval = nc.GetSIEquivalent(
                _responseUnitsAttribute,
                nc.GetDisplayedUnitAbbreviation(_responseUnitsAttribute, interval),
                interval);

            double contourMin = nc.GetSIEquivalent(
                _responseUnitsAttribute,
                nc.GetDisplayedUnitAbbreviation(_responseUnitsAttribute, min),
                min);

            double contourMax = nc.GetSIEquivalent(
                _responseUnitsAttribute,
                nc.GetDisplayedUnitAbbreviation(_responseUnitsAttribute, max),
                max);

            _contours.Clear();
            double contour = contourMin;
            // Contours run from min upward in equal steps, including max only when it lands on a
            // step. Repeated addition can drift, so max may be missed by rounding.
            while (contour <= contourMax)
            {
                _contours.Add(contour);
                contour += _contourInterval;
            }
            RaiseNotifyPersistableStateChanged();
            return true;
        }

        public ISpeedPolarResponse CreateMirror()
        {
            double[] newHeadings = new double[_headings.Length];
            for (int i = 0; i < _headings.Length; i++)
            {
                // Reflects each heading about zero as 2π − h. For example, π/2 becomes 3π/2,
                // keeping headings in the range [0, 2π].
                newHeadings[i] = 2 * System.Math.PI - _headings[i];
            }

            double[,] data = new double[_speeds.Length, _headings.Length];
            _response.CopyTo(data);
            // The contours constructor sets the interval to infinity, so the source interval is
            // restored here. Mirroring is switched off on the copy so it is not mirrored again.
            return new SpeedPolarResponse("Mirror: " + _responseName, _responseUnitsAttribute, _wave, _speeds, newHeadings, data, _contours, false) { IsEnabled = _isEnabled, _contourInterval = _contourInterval };
        }

        #region IFenleLioPersistable Members
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            string rn = string.Empty;
            if (reader.ReadValue("responseName", out rn)) _responseName = rn;

            bool iE = false;
            if (reader.ReadValue("isEnabled", out iE)) _isEnabled = iE;

            double ci = 0;
            if (reader.ReadValue("contourInterval", out ci)) _contourInterval = ci;

            // One list is reused for all three collections, so a Contours read after Speeds or
            // Headings depends on how the reader fills it.
            List<double> doubles = new List<double>();

            if (reader.ReadValueCollection("Speeds", doubles))
                _speeds = doubles.ToArray();
            if (reader.ReadValueCollection("Headings", doubles))
                _headings = doubles.ToArray();
            // Contours are stored exactly as read, without re-sorting.
            if (reader.ReadValueCollection("Contours", doubles))
                _contours = doubles;

            // Reuses the isEnabled temporary, which keeps its earlier value if this read fails.
            if (reader.ReadValue("requiresMirror", out iE))
                _requiresMirror = iE;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable instance;
            if (reader.ReadAndCreateInstance<Matrix>("Response", out instance))
                _response = instance as Matrix;

            // Each value is created through the type argument and then cast with as, so a type
            // mismatch leaves the field null rather than throwing.
            if (reader.ReadAndCreateInstance<UnitAttribute>("ResponseUnitsAttribute", out instance))
                _responseUnitsAttribute = instance as UnitAttribute;

            if (reader.ReadAndCreateInstance<SeaCondition>("SeaCondition", out instance))
                _wave = instance as SeaCondition;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            
            writer.WriteValue("responseName", _responseName);
            writer.WriteValue("isEnabled", _isEnabled);
            writer.WriteValue("contourInterval", _contourInterval);
            writer.WriteValueCollection("Speeds", _speeds);
            writer.WriteValueCollection("Headings", _headings);
            writer.WriteValueCollection("Contours", _contours);
            writer.WriteValue("requiresMirror", _requiresMirror);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("Response", _response);
            writer.WriteSerializableInstance("ResponseUnitsAttribute", _responseUnitsAttribute);
            writer.WriteSerializableInstance("SeaCondition", _wave);
        }
        #endregion
    }
}
