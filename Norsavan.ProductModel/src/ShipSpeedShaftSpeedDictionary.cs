namespace Norsavan.ProductModel
{
    using System;
    using System.Collections.Generic;
    using System.Numerics;
    using FenleLio.Framework;
    using FenleLio.Framework.Business;
    using FenleLio.Framework.Utilities;
    using FenleLio.Math;
    using FenleLio.ProductModel;
    using Troschuetz.Random.Generators;

    /// <summary>
    /// Maps ship speed to shaft speed, kept sorted by ship speed so both spline builders see
    /// ascending keys.
    /// </summary>
    public class ShipSpeedShaftSpeedDictionary : PersistableBase, IEquatable<ShipSpeedShaftSpeedDictionary>
    {
        /// <summary>
        /// Keys are unique, so each ship speed has exactly one shaft speed.
        /// </summary>
        private SortedDictionary<double, double> _data;

        public ShipSpeedShaftSpeedDictionary()
        {
            _data = new SortedDictionary<double, double>();
        }

        public ShipSpeedShaftSpeedDictionary(SortedDictionary<double, double> data)
        {
            // Copied so later changes to the caller's dictionary do not reach this table.
            _data = new SortedDictionary<double, double>(data);
        }

        public int Count
        {
            get { return _data.Count; }
        }

        public SortedDictionary<double, double> Data
        {
            // Returns a copy; editing it does not change this table.
            get { return new SortedDictionary<double, double>(_data); }
        }

        /// <summary>
        /// Builds a spline with ship speeds as control points and shaft speeds as values; the point
        /// count must suit the degree.
        /// </summary>
        public BSpline1p<ValueControlPoint> CreateShipSpeedBSpline(int degree)
        {
            IList<ValueControlPoint> points = new List<ValueControlPoint>();
            IList<double> values = new List<double>();

            foreach (double key in _data.Keys)
            {
                points.Add(new ValueControlPoint(key));
            }

            // Keys and values of a sorted dictionary enumerate in the same order, so the i-th
            // value pairs with the i-th key.
            foreach (double value in _data.Values)
            {
                values.Add(value);
            }

            return new BSpline1p<ValueControlPoint>(degree, values, points);
        }

        /// <summary>
        /// The reverse curve: ship speeds as parameters and shaft speeds as control points.
        /// </summary>
        public BSpline1p<ValueControlPoint> CreateShaftSpeedBSpline(int degree)
        {
            double[] points = new double[_data.Keys.Count];

            IList<ValueControlPoint> values = new List<ValueControlPoint>();
            foreach (double value in _data.Values)
            {
                values.Add(new ValueControlPoint(value));
            }

            // Keys are copied in ascending order, matching the order of the values added above.
            _data.Keys.CopyTo(points, 0);

            return new BSpline1p<ValueControlPoint>(degree, points, values);
        }

        #region IEquatable<ShipSpeedShaftSpeedDictionary> Members

        public bool Equals(ShipSpeedShaftSpeedDictionary other)
        {
            // A null other is never equal.
            if (ReferenceEquals(other, null)) { return false; }
            // Equal counts plus every key found with the same value means the two tables hold the
            // same pairs.
            if (_data.Count != other._data.Count) { return false; }

            foreach (double key in _data.Keys)
            {
                if (!other._data.ContainsKey(key)) { return false; }
                // Values are compared exactly, so a difference in the last bit makes the tables
                // unequal.
                if (_data[key] != other._data[key]) { return false; }
            }

            return true;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// This member function recreates this Complex's complex type members
        /// from the saved representation.
        /// </summary>
        /// <param name="reader">
        /// An object implementing the IFenleLioCompoundTypeReader interface,
        /// which holds the fields for this object (as IPersistable objects)
        /// somewhere.
        /// </param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // Base members are read first, matching the write order.
            base.DeserializeCompoundTypeMembers(reader);

            IDictionary<double, double> points = new Dictionary<double, double>();
            // Read into a temporary dictionary so a failed read leaves the current data unchanged.
            if (SerializationHelper.ReadGenericDictionary(reader, "Dictionary", points))
            {
                // Re-sorted on load, because the plain dictionary read back has no defined order.
                _data = new SortedDictionary<double, double>(points);
            }
        }

        /// <summary>
        /// This member function saves the complex type members of this object
        /// to the given object
        /// </summary>
        /// <param name="writer">
        /// An object implementing the IFenleLioCompoundTypeWriter interface,
        /// to which the compound type fields for this object will be saved as IPersistable objects.
        /// </param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // Saved under "Dictionary"; this name must match the one used when loading.
            SerializationHelper.WriteGenericDictionary(writer, "Dictionary", _data);
        }

        #endregion // Serialization
    }
}
