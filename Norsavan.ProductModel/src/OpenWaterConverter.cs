/*
 * Presents a KtKqInterpolation in a property grid: the converter collapses it to "Open Water
 * Curves", and each OpenWaterPropertyDescriptor shows one curve point. A descriptor holds a
 * position, maps it to a key by walking the collection's Keys, and looks up the KtKqPair under
 * that key for its value, type and description. All text uses the current culture's list
 * separator, and rows cannot be edited because setting or resetting throws.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class OpenWaterExpandableConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && value is KtKqInterpolation)
                return "Open Water Curves";

            return base.ConvertTo(context, culture, value, destType);
        }
    }

    public class OpenWaterPropertyDescriptor : PropertyDescriptor
    {
        private KtKqInterpolation _collection;
        private int _index = -1;

        /// <summary>
        /// The index is a position in the key enumeration, not a key value; index 3 gives the name
        /// "#3".
        /// </summary>
        public OpenWaterPropertyDescriptor(KtKqInterpolation coll, int index)
            : base("#" + index.ToString(Globalization.CurrentCulture), null)
        {
            _collection = coll;
            _index = index;
        }

        #region PropertyDescriptor specific methods...

        public override AttributeCollection Attributes
        {
            get
            {
                return new AttributeCollection(null);
            }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override Type ComponentType
        {
            get { return _collection.GetType(); }
        }

        public override string DisplayName
        {
            get
            {
                // With a comma list separator this yields "J, Kt, Kq", the heading for the three
                // values that Description lists.
                return string.Format("J{0} Kt{0} Kq", Globalization.CurrentCulture.TextInfo.ListSeparator);
            }
        }

        public override string Description
        {
            get
            {
                // Get the parameter index location.
                double parameter = ElementAt(_index);

                // Fetch the value associated with that location.
                KtKqPair pair = _collection[parameter];

                // Spacer string
                string spacer = string.Format("{0} ", Globalization.CurrentCulture.TextInfo.ListSeparator);

                // Use a StringBuilder to make things more efficient.
                StringBuilder sb = new StringBuilder();
                // Example: key 0.5 with Kt 0.3 and Kq 0.04 under a comma separator gives "0.5,
                // 0.3, 0.04".
                sb.Append(parameter.ToString(Globalization.CurrentCulture));
                sb.Append(spacer);
                sb.Append(pair.Kt.ToString(Globalization.CurrentCulture));
                sb.Append(spacer);
                sb.Append(pair.Kq.ToString(Globalization.CurrentCulture));

                return sb.ToString();
            }
        }

        /// <summary>
        /// The component argument is ignored; the value always comes from the collection captured
        /// at construction.
        /// </summary>
        public override object GetValue(object component)
        {
            // Get the parameter index location.
            double parameter = ElementAt(_index);

            // Fetch the value associated with that location.
            return _collection[parameter];
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override string Name
        {
            get { return "#" + _index.ToString(Globalization.CurrentCulture); }
        }

        /// <summary>
        /// Reports the runtime type of the pair stored under this row's key, so it depends on the
        /// collection's current contents.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                // Get the parameter index location.
                double parameter = ElementAt(_index);

                // Fetch the value associated with that location.
                return _collection[parameter].GetType();
            }
        }

        /// <summary>
        /// Reset and SetValue both throw NotSupportedException even though IsReadOnly is false, so
        /// a grid edit surfaces that exception.
        /// </summary>
        public override void ResetValue(object component)
        {
            throw new NotSupportedException("SetValue is not currently supported");
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        public override void SetValue(object component, object value)
        {
            throw new NotSupportedException("SetValue is not currently supported");
        }

        #endregion

        #region Private methods...

        /// <summary>
        /// Walks Keys in enumeration order, counting positions, and keeps the key at the matching
        /// position. It returns 0 when index is negative or not less than the key count. The loop
        /// has no early exit, so every lookup visits every key.
        /// </summary>
        private double ElementAt(int index)
        {
            // Element to fetch.
            double retValue = 0;

            int count = 0;
            foreach (double d in _collection.Keys)
            {
                if (count == index) retValue = d;

                count++;
            }

            return retValue;
        }

        #endregion
    }
}
