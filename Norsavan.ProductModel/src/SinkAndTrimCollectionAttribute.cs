using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using System.Xml;
using System.Xml.XPath;
using FenleLio.Framework.Business;
using FenleLio.Math;
using System.Linq;
using System.Collections.ObjectModel;
using System.Globalization;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This attribute defines a collection of sinkage and trim data in the body plan coordinates. The translational reference is such that a sinkage
    /// value of 0 and a trim value of 0 are consistent with no movement of the design being reported.  The sinkage and trim are reported at the X locations
    /// of the forward and aft draft marks.
    /// </summary>
    /// <remarks>
    /// Internally this attribute stores the sinkage and trim data as a two dimensional tensor with the first index of the tensor
    /// corresponding with the drift angle values.  The second tensor index corresponds with the Froude number values.
    /// </remarks>
    [TypeConverter(typeof(SinkAndTrimCollectionAttributeConverter))]
    public class SinkAndTrimCollectionAttribute : InstanceAttributeBase<SinkAndTrimCollectionAttribute>, IEquatable<SinkAndTrimCollectionAttribute>
    {
        #region Constructors

        /// <summary>
        ///  Default constructor.
        /// </summary>
        public SinkAndTrimCollectionAttribute() { }

        /// <summary>
        /// Constructor that takes pre-evaluated sinkage and trim data.
        /// </summary>
        /// <param name="xFwdDraft">The X location of the forward draft mark.</param>
        /// <param name="xAftDraft">The X location of the aft draft mark.</param>
        /// <param name="Beta">The drift angles that define the tensor.  These values may not be less than 0 and must be ordered smalled
        /// to largest. Zero is a required value..</param>
        /// <param name="FroudeNumber">The Froude numbers.  These values may not be less than 0 and must be ordered smalled
        /// to largest.  Zero is a required value.</param>
        /// <param name="SinkageAndTrim">the tensor of two ranges. The first range is the sinkage and trim at the forward draft mark.
        /// The second range is the sinkage on trim at the aft draft mark.
        /// </param>
        /// <remarks>
        /// In order to support a defined collection, the input data must provide values of drift angle and Froude numbers at 0.
        /// </remarks>
        public SinkAndTrimCollectionAttribute(double xFwdDraft, double xAftDraft, IList<double> Beta, IList<double> FroudeNumber, TensorCollection<RangeArray> SinkageAndTrim)
        {
            // Both axes are checked for strict ordering before any state is touched, so a rejected
            // input leaves the attribute unchanged.
            CheckIncreasingValues(Beta);
            CheckIncreasingValues(FroudeNumber);
            // ValidateCollection throws for a missing zero drift angle, a missing zero Froude
            // number or equal draft marks, and returns false for a wrong shape or NaN data; both
            // cases stop construction.
            if (ValidateCollection(xFwdDraft, xAftDraft, Beta, FroudeNumber, SinkageAndTrim))
            {
                _xFwdDraftMark = xFwdDraft;
                _xAftDraftMark = xAftDraft;
                // The axes must be set before SetData, because SetData sizes its copy from
                // TensorValues rather than from the supplied tensor.
                SetValues(Beta, FroudeNumber);
                SetData(SinkageAndTrim);
            }
            else
                throw new ArgumentException("Sinkage and trim collection size is not valid.  Please check inputs.");
        }



        #endregion

        #region Props

        /// <summary>
        /// Gets the X-coordinate for the forward draft mark.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Forward Draft Mark")]
        [Category("")]
        [Description("The X location of the forward draft mark.")]
        [PropertyOrder(1)]
        public double FwdDraftMark
        {
            get { return _xFwdDraftMark; }
        }


        /// <summary>
        /// Gets the X-coordinate for the aft draft mark.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Aft Draft Mark")]
        [Category("")]
        [Description("The X location of the aft draft mark.")]
        [PropertyOrder(2)]
        public double AftDraftMark
        {
            get { return _xAftDraftMark; }
        }


        /// <summary>
        /// Gets the tensor collection values for the gridded sinkage and trim data
        /// </summary>
        [Browsable(false)]
        public IList<IList<double>> TensorValues
        {
            // Both axis lists are wrapped read-only on every call, so callers cannot reorder the
            // axes that interpolation and equality depend on.
            get
            {
                var vals = new List<IList<double>>();
                vals.Add(new ReadOnlyCollection<double>(_driftAngleValues));
                vals.Add(new ReadOnlyCollection<double>(_froudeNumberValues));
                return new ReadOnlyCollection<IList<double>>(vals);
            }
        }


        [Browsable(false)]
        public TensorCollection<RangeArray> TensorData
        {
            get { return _tensorCollection; }
            protected set
            {
                // The handler is moved from the old tensor to the new one, so edits inside the
                // tensor are reported as a change to TensorData and a replaced tensor no longer
                // raises events here.
                if (_tensorCollection != value)
                {
                    if (_tensorCollection != null)
                        _tensorCollection.PersistableStateChanged -= _tensorCollection_PersistableStateChanged;
                    _tensorCollection = value;
                    if (_tensorCollection != null)
                        _tensorCollection.PersistableStateChanged += _tensorCollection_PersistableStateChanged;
                    RaiseNotifyPersistablePropertyChanged("TensorData");
                }
            }
        }

        /// <summary>
        /// Forwards any persistable change inside the tensor as a change of TensorData.
        /// </summary>
        private void _tensorCollection_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistablePropertyChanged("TensorData");
        }


        /// <summary>
        /// Gets a property indicating that the sinkage and trim data has port/starboard symmetry.
        /// </summary>
        /// <remarks>
        /// The data is treated as symmetric when its drift angles do not include both positive and negative values.
        /// Zero is a valid drift angle.
        /// </remarks>
        [DisplayName("Is Data Symmetric")]
        [Category("")]
        [Description("Flag indicating that the sinkage and trim data is symmetric.")]
        [PropertyOrder(3)]
        public bool IsSymmetric
        {
            get
            {
                // The symmetry result is cached and computed on first read; SetValues and
                // ImportData reset it to null whenever the drift angles change.
                if (!_isSymmetric.HasValue)
                {
                    CheckSymmetry();
                }

                return _isSymmetric.Value;
            }
        }


        /// <summary>
        /// Gets the collection of drift angles.
        /// </summary>
        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [DisplayName("Drift Angles")]
        [Category("")]
        [Description("The list of drift angles covered by the sinkage and trim data set.")]
        [PropertyOrder(2)]
        public IList<double> DriftAngles
        {
            get { return new ReadOnlyCollection<double>(_driftAngleValues); }
        }


        /// <summary>
        /// Gets the collection of Froude numbers.
        /// </summary>
        [Unit]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [DisplayName("Froude Numbers")]
        [Category("")]
        [Description("The list of Froude Numbers covered by the sinkage and trim data set.")]
        [PropertyOrder(2)]
        public IList<double> Fn
        {
            get { return new ReadOnlyCollection<double>(_froudeNumberValues); }
        }


        /// <summary>
        /// Interpolates the forward and aft values at a drift angle and Froude number, using
        /// DriftAngles and Fn as the two grid axes.
        /// </summary>
        protected RangeArray Evaluate(double driftAngle, double Fn)
        {
            return TensorCollectionInterpolator.InterpolateValues<RangeArray>(TensorData, TensorValues,
                new List<double> { driftAngle, Fn });
        }


        #endregion


        #region Methods

        /// <summary>
        /// Equal only when both draft marks, both axes and every grid value match exactly. A null
        /// argument throws when its members are read.
        /// </summary>
        public bool Equals(SinkAndTrimCollectionAttribute other)
        {
            if (FwdDraftMark != other.FwdDraftMark)
                return false;
            if (AftDraftMark != other.AftDraftMark)
                return false;

            // The axis count is always 2 for this type, so this guard exists only to keep the
            // indexing below in range.
            if (TensorValues.Count != 2 || other.TensorValues.Count != 2)
                throw new ArgumentException("Invalid sinkage and trim collection.");

            // Test the tensor index collections
            if (TensorValues[0].Count != other.TensorValues[0].Count)
                return false;
            if (TensorValues[1].Count != other.TensorValues[1].Count)
                return false;

            for (int i = 0; i < TensorValues[0].Count; i++)
            {
                if (TensorValues[0][i] != other.TensorValues[0][i])
                    return false;

                // The Froude axis is compared again for every drift angle; the result is the same,
                // only repeated.
                for (int j = 0; j < TensorValues[1].Count; j++)
                {
                    if (TensorValues[1][j] != other.TensorValues[1][j])
                        return false;

                    // Only elements 0 and 1 of each RangeArray are compared, which are the forward
                    // and aft values.
                    if (TensorData[i,j][0] != other.TensorData[i,j][0])
                        return false;
                    if (TensorData[i, j][1] != other.TensorData[i, j][1])
                        return false;
                }
            }
            return true;
        }


        public void ImportData(string file, bool inputInDegrees = true)
        {
            TensorCollection<RangeArray> previousTensor = _tensorCollection;
            try
            {
                // The symmetry cache and the tensor are reset before loading. If loading fails,
                // the previous tensor is restored along with its previous axes.
                _isSymmetric = null;
                TensorData = new TensorCollection<RangeArray>();
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                FromXmlDocument(doc, inputInDegrees);
            }
            catch (Exception ex)
            {
                // Every failure is wrapped as InvalidOperationException, with the inner message
                // appended to the outer one for display.
                TensorData = previousTensor;
                throw new InvalidOperationException("Import failed.\n" + ex.Message, ex);
            }
        }


        private void SetValues(IList<double> beta, IList<double> froudeNumber)
        {
            _isSymmetric = null;
            // The lists are copied so later edits to the caller's lists do not change the grid
            // axes.
            _driftAngleValues = new List<double>(beta);
            _froudeNumberValues = new List<double>(froudeNumber);
            RaiseNotifyPersistablePropertyChanged("DriftAngles");
            RaiseNotifyPersistablePropertyChanged("Fn");
        }


        private void SetData(TensorCollection<RangeArray> SinkageAndTrim)
        {

            // The new tensor is sized from the axes already stored, filled with zeros, and then
            // overwritten cell by cell.
            TensorCollection<RangeArray> tensor = new TensorCollection<RangeArray>(new List<int> { TensorValues[0].Count,
                TensorValues[1].Count }, new RangeArray(new double[] { 0, 0 }));

            for (int i = 0; i < TensorValues[0].Count; i++)
            {
                for (int j = 0; j < TensorValues[1].Count; j++)
                {
                    // Each cell is copied into a new RangeArray so the stored tensor does not
                    // share cells with the caller's tensor.
                    tensor[i, j] = new RangeArray(SinkageAndTrim[i, j]);
                }
            }
            // Assigning through the property rewires the change handler and raises the TensorData
            // notification.
            TensorData = tensor;
        }


        private bool ValidateCollection(double refFwdDraft, double refAftDraft, IList<double> refBeta,
            IList<double> refFn, TensorCollection<RangeArray> refData)
        {
            // Zero drift and zero speed are both required, so every collection includes the
            // upright, at-rest condition.
            if (!refBeta.Contains(0))
                throw new ArgumentException("No zero drift angle conditions are defined.");
            if (!refFn.Contains(0))
                throw new ArgumentException("No zero speed conditions are defined.");
            if (refFwdDraft == refAftDraft)
                throw new ArgumentException("Forward and aft draft mark locations are the same");

            // test the dimensionality; should be 2.
            if (2 != refData.Dimensions)
                return false;
            // test the dimension extent
            if (refBeta.Count * refFn.Count != refData.Size)
                return false;

            // Test for NaNs
            for (int i = 0; i < refBeta.Count; i++)
            {
                for (int j = 0; j < refFn.Count; j++)
                {
                    // Equals(double.NaN) is used because it returns true for NaN, while the ==
                    // operator would not.
                    if (refData[i, j][0].Equals(double.NaN) || refData[i, j][1].Equals(double.NaN))
                        return false;
                }
            }
            return true;
        }


        private void CheckSymmetry()
        {
            bool isSymmetric = true;

            if (TensorValues.Count == 2)
            {
                IList<double> angles = TensorValues[0];
                // The IsZero() check maps near-zero extremes to exactly 0, so a bound like -1e-15
                // does not count as a negative angle. An empty list counts as symmetric.
                double min = (angles.Count == 0 || angles.Min().IsZero() ? 0 : angles.Min());
                double max = (angles.Count == 0 || angles.Max().IsZero() ? 0 : angles.Max());

                // if min and max have opposite signs, then symmetry is not possible.
                if (Math.Sign(max) - Math.Sign(min) == 2)
                    isSymmetric = false;
            }
            else if (TensorValues.Count != 0)
                throw new ArgumentException("Tensor value collection must contain two lists.");
            _isSymmetric = isSymmetric;
        }


        /// <summary>
        /// Throws unless the list is non-empty and strictly increasing; for example, {0, 0.1, 0.1}
        /// fails on the duplicate.
        /// </summary>
        private void CheckIncreasingValues(IList<double> vals)
        {
            if (vals.Count < 1)
                throw new ArgumentException("Tensor values must contain at least 1 element");

            // Starting one below the first value guarantees the first element passes the check.
            double last = (vals[0] - 1);
            foreach (double val in vals)
            {
                if (val <= last)
                    throw new ArgumentException("The tensor values must be distinct and monotonically increasing.");
                last = val;
            }
        }


        private void FromXmlDocument(XmlDocument doc, bool inputInDegrees)
        {
            double xFwdDraft;
            double xAftDraft;
            IList<IList<double>> tensorVals = new List<IList<double>>();
            TensorCollection<RangeArray> tensor = new TensorCollection<RangeArray>();

            xFwdDraft = ReadDoubleElement(doc, "xFwdDraft");
            xAftDraft = ReadDoubleElement(doc, "xAftDraft");
            // Angles are stored in radians. XML drift angles are converted when inputInDegrees is
            // true, for example 5 degrees becomes about 0.0873.
            if (inputInDegrees)
                tensorVals.Add(ReadDoubleElementList(doc, "DriftAngle").Select(
                    angle => MathUtil.DegreesToRadians(angle)).ToList());
            else
                tensorVals.Add(ReadDoubleElementList(doc, "DriftAngle"));
            CheckIncreasingValues(tensorVals[0]);
            tensorVals.Add(ReadDoubleElementList(doc, "FroudeNumber"));
            // Because the values are increasing, checking the first Froude number checks them all.
            // No such lower bound is enforced on drift angles here.
            CheckIncreasingValues(tensorVals[1]); if (tensorVals[1][0] < 0) { throw new ArgumentException("Froude numbers may not be less than 0.  Please check inputs."); }

            tensor = new TensorCollection<RangeArray>(new List<int>() { tensorVals[0].Count, tensorVals[1].Count },
                new RangeArray(new double[] { 0, 0 }));

            // The tensor is pre-sized from the axis counts. Value nodes missing from the XML keep
            // the zero default, so only the NaN and shape checks in ValidateCollection catch bad
            // data.
            TensorsFromXml(doc, ref tensor, inputInDegrees);
            
            if (ValidateCollection(xFwdDraft, xAftDraft, tensorVals[0], tensorVals[1], tensor))
            {
                _xFwdDraftMark = xFwdDraft;
                _xAftDraftMark = xAftDraft;
                SetValues(tensorVals[0], tensorVals[1]);
                SetData(tensor);
            }
            else
                throw new ArgumentException("Sinkage and trim collection size is not valid.  Please check inputs.");
        }


        private void TensorsFromXml(XmlDocument doc, ref TensorCollection<RangeArray> tensor, bool inputInDegrees)
        {
            XPathNavigator navigator = doc.CreateNavigator();
            XPathExpression expr;
            expr = navigator.Compile("//TensorCollection/Value");
            XPathNodeIterator iterator = navigator.Select(expr);
    
            try
            {
                while (iterator.MoveNext())
                {
                    // The DriftAngle and FroudeNumber attributes are zero-based grid indices, not
                    // the physical values. An index outside the tensor bounds lands in the catch
                    // block below.
                    int driftAngleIndex = Int32.Parse(iterator.Current.GetAttribute(
                        "DriftAngle", ""));
                    int froudeNumberIndex = Int32.Parse(iterator.Current.GetAttribute(
                        "FroudeNumber", ""));

                    // The navigator moves to each child and back to the parent, because the next
                    // child lookup and the next iteration both start from the Value node.
                    iterator.Current.MoveToChild("zFwdDraft", "");
                    tensor[driftAngleIndex, froudeNumberIndex][0] = iterator.Current.ValueAsDouble;
                    iterator.Current.MoveToParent();
                    iterator.Current.MoveToChild("zAftDraft", "");
                    tensor[driftAngleIndex, froudeNumberIndex][1] = iterator.Current.ValueAsDouble;
                    iterator.Current.MoveToParent();
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("The sinkage and trim xml input file is not valid.",
                    ex);
            }
        }


        private static double ReadDoubleElement(XmlDocument doc, string el)
        {
            XPathNavigator navigator = doc.CreateNavigator();
            XPathExpression expr;
            // Matches only a direct child of the root element, and the first match wins.
            expr = navigator.Compile("/*/" + el);
            XPathNodeIterator iterator = navigator.Select(expr);
            if (iterator.MoveNext())
                return Double.Parse(iterator.Current.Value, CultureInfo.InvariantCulture);

            throw new ArgumentException("Could not find " + el + " in xml file.");
        }


        private static List<double> ReadDoubleElementList(XmlDocument doc, string el)
        {
            XPathNavigator navigator = doc.CreateNavigator();
            XPathExpression expr;
            expr = navigator.Compile("/*/" + el + "/val");
            XPathNodeIterator iterator = navigator.Select(expr);
            var vals = new List<double>();
            while (iterator.MoveNext())
            {
                vals.Add(Double.Parse(iterator.Current.Value, CultureInfo.InvariantCulture));
            }
            
            // An empty or missing list is an error, so each axis has at least one value.
            if (vals.Count > 0)
                return vals;

            throw new ArgumentException("Could not find " + el + " in xml file.");
        }

        #endregion

        #region Persistable Members

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            double val;
            // Each field is assigned only when its value is present, so a missing entry keeps the
            // current value. The symmetry cache is not reset here.
            if (reader.ReadValue<double>("xFwdDraftMark", out val))
                _xFwdDraftMark = val;
            if (reader.ReadValue<double>("xAftDraftMark", out val))
                _xAftDraftMark = val;

            List<double> coll = new List<double>();
            if (reader.ReadValueCollection("driftAngle", coll))
                _driftAngleValues = new List<double>(coll);
            coll.Clear();
            if (reader.ReadValueCollection("froudeNumber", coll))
                _froudeNumberValues = new List<double>(coll);
        }


        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable instance;
            if (reader.ReadAndCreateInstance("SinkAndTrimCollection", out instance))
            {
                if (_tensorCollection != null)
                    _tensorCollection.PersistableStateChanged -= _tensorCollection_PersistableStateChanged;
                _tensorCollection = instance as TensorCollection<RangeArray>;
                if (_tensorCollection != null)
                    _tensorCollection.PersistableStateChanged += _tensorCollection_PersistableStateChanged;
            }
        }


        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue<double>("xFwdDraftMark", _xFwdDraftMark);
            writer.WriteValue<double>("xAftDraftMark", _xAftDraftMark);
            writer.WriteValueCollection("driftAngle", _driftAngleValues);
            writer.WriteValueCollection("froudeNumber", _froudeNumberValues);
        }


        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // A null tensor is skipped, so a default-constructed attribute serializes without a
            // SinkAndTrimCollection entry.
            if(_tensorCollection != null)
                writer.WriteSerializableInstance("SinkAndTrimCollection", _tensorCollection);
        }

        #endregion


        #region Private Data

        // The X coordinate locations.
        private double _xFwdDraftMark = 0;
        private double _xAftDraftMark = 0;
        
        // A list of all values used to define drift angle in the tensor grid.
        // List are defined as increasing values.
        private List<double> _driftAngleValues = new List<double>();
        // A list of all values used to define Froude number in the tensor grid.
        // List are defined as increasing values.
        private List<double> _froudeNumberValues = new List<double>();

        // Collection of sinkage and trim data.  Two element RangeArray objects are stored.
        // The first element is the sinkage and trim value at the forward mark and the second
        // element is the sinkage and trim at the aft mark.
        private TensorCollection<RangeArray> _tensorCollection;

        // Flag indicating that the sinkage and trim data is symmetric.
        // A flag value of NULL indicates that the data has not been checked for symmetry.
        [NoAutoInitialize]
        private bool? _isSymmetric = null;

        #endregion
    }
}
