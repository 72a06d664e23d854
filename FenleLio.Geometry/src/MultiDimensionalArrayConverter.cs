/*
 * Presents an array of any rank in a property grid: each element becomes a sub-property named by
 * its index tuple, and the whole array is written as text in nested braces. GetProperties and
 * ConvertTo walk the elements with the same odometer loop. In that loop the last dimension
 * advances fastest, and a dimension that reaches its upper bound resets while the one before it
 * advances. Element descriptors read and write the array directly through their stored indices,
 * and take the read-only state of the property holding the array.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Reflection;

namespace FenleLio.Geometry
{
    /// <summary>
    ///  Provides a type converter to convert object values
    ///  to and from other representations.
    /// </summary>
    public class MultiDimensionalArrayConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Describes one array element at a fixed index tuple; the component passed to GetValue and
        /// SetValue must be the array itself.
        /// </summary>
        protected class ArrayElementDescriptor : SimplePropertyDescriptor
        {
            private int[] _indices;
            private bool _isReadOnly;

            public ArrayElementDescriptor(Type componentType, string name, Type propertyType, int[] indices, bool isReadOnly)
                : base(componentType, name, propertyType)
            {
                // The indices are cloned because GetProperties reuses and increments a single
                // indices array while it builds descriptors. Without the copy, every descriptor
                // would point at the last position visited.
                this._indices = indices.Clone() as int[];
                _isReadOnly = isReadOnly;
            }
            public override object GetValue(object component)
            {
                System.Array arr = component as System.Array;
                if (arr == null)
                    throw new NotSupportedException("Component is not an array type.");
                // Array.GetValue with an int[] uses real indices, so non-zero lower bounds are
                // respected.
                return arr.GetValue(this._indices);
            }
            public override void SetValue(object component, object value)
            {
                System.Array arr = component as System.Array;
                if (arr == null)
                    throw new NotSupportedException("Component is not an array type.");
                arr.SetValue(value, this._indices);
            }
            public override bool IsReadOnly
            {
                get { return _isReadOnly; }
            }
        }

        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context,
            object value,
            Attribute[] attributes)
        {
            // Without a context, the base converter's property list is used instead of per-element
            // descriptors.
            if (context == null)
                return base.GetProperties(context, value, attributes);

            System.Array arr = value as System.Array;

            int[] lowerBounds = new int[arr.Rank];
            int[] upperBounds = new int[arr.Rank];
            int[] indices = new int[arr.Rank];

            // Each dimension's bounds are recorded, and the walk starts at the lowest index of
            // every dimension, so arrays with non-zero lower bounds are named by their real
            // indices.
            for (int r = 0; r < arr.Rank; ++r)
            {
                lowerBounds[r] = arr.GetLowerBound(r);
                upperBounds[r] = arr.GetUpperBound(r);
                indices[r] = lowerBounds[r];
            }

            // Let's build a list of array element descriptors.
            //
            PropertyDescriptorCollection props = new PropertyDescriptorCollection(null);
            // An empty array returns no properties. The walk below cannot run on it: in an empty
            // dimension the upper bound is below the lower bound, the index never equals it, and
            // the loop would not end.
            if (arr.Length == 0)
                return props;
            int activeIdx = 0;
            for (; ; )
            {
                // Names look like "[1,2]", with each index formatted in
                // FenleLio.Framework.Globalization.CurrentCulture.
                string name = string.Format("[{0}", 
                    indices[0].ToString(FenleLio.Framework.Globalization.CurrentCulture));
                for (int r = 1; r < arr.Rank; ++r)
                {
                    name +=
                        string.Format(",{0}",
                        indices[r].ToString(FenleLio.Framework.Globalization.CurrentCulture));
                }
                name += "]";

                // The property type comes from the array's declared element type, so a null element
                // is also handled.
                props.Add(new ArrayElementDescriptor(arr.GetType(), name,
                    arr.GetType().GetElementType(), indices,
                    context.PropertyDescriptor.IsReadOnly));

                // Move to the next location in the array.
                activeIdx = arr.Rank - 1;
                // Odometer step: dimensions already at their upper bound are passed over from the
                // last one backwards. Example for a 2x3 zero-based array: after [0,2] the last
                // dimension is full, so dimension 0 advances and the next name is [1,0]. After
                // [1,2] every dimension is full and the walk ends.
                while (indices[activeIdx] == upperBounds[activeIdx])
                {
                    --activeIdx;
                    if (activeIdx < 0)
                        break;
                }
                if (activeIdx < 0)
                    break;

                ++indices[activeIdx];
                // Every dimension after the one that advanced restarts at its lower bound.
                for (int r = activeIdx + 1; r < arr.Rank; ++r)
                    indices[r] = lowerBounds[r];
            }

            return props;
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returns true whenever a context exists, matching GetProperties, which builds element
            // descriptors only when it has a context.
            if (context != null)
                return true;
            return base.GetPropertiesSupported(context);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // No list of standard values is offered.
            return false;
        }

        public override object ConvertTo(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value,
            Type destinationType)
        {
            if (typeof(string) == destinationType)
            {
                System.Array arr = value as System.Array;

                // Need to represent this array as a series of nested
                // braces "{}", with commas between each element.
                int[] lowerBounds = new int[arr.Rank];
                int[] upperBounds = new int[arr.Rank];
                int[] indices = new int[arr.Rank];

                string representation = "";
                // One opening brace is written per dimension before any element.
                for (int r = 0; r < arr.Rank; ++r)
                {
                    representation += "{";
                    lowerBounds[r] = arr.GetLowerBound(r);
                    upperBounds[r] = arr.GetUpperBound(r);
                    indices[r] = lowerBounds[r];
                }

                // An empty array becomes brace pairs only, e.g. "{{}}" for rank 2, which also
                // keeps the walk below from running without end.
                if (arr.Length == 0)
                    return representation + new string('}', arr.Rank);

                for (;;)
                {
                    // Element text uses FenleLio.Framework.Globalization.CurrentCulture, while the
                    // separator comes from the culture argument, or from the current culture when
                    // that argument is null.
                    representation +=
                        System.Convert.ToString(arr.GetValue(indices),
                        FenleLio.Framework.Globalization.CurrentCulture);

                    string sep = (culture ?? CultureInfo.CurrentCulture).TextInfo.ListSeparator;

                    int activeIdx = arr.Rank - 1;

                    // Have we reached the end of the deepest dimension?
                    // If so, we have to add a bunch of closing brackets and
                    // add the appropriate amount of commas.
                    while (indices[activeIdx] == upperBounds[activeIdx])
                    {
                        // Each dimension that ends closes one brace, and the separator gains an
                        // opening brace so the next block starts at the same depth. Example: a 2x2
                        // array holding 1,2 in row 0 and 3,4 in row 1 becomes "{{1,2}" plus ",{"
                        // after 2. After 4, two braces close, giving "{{1,2},{3,4}}".
                        representation += "}";
                        sep += "{";

                        --activeIdx;
                        if (activeIdx < 0)
                            break;
                    }
                    // Once all dimensions are finished every brace is already closed, so no
                    // separator is added.
                    if (activeIdx < 0)
                        break;

                    representation += sep;

                    ++indices[activeIdx];
                    for (int r = activeIdx + 1; r < arr.Rank; ++r)
                        indices[r] = lowerBounds[r];
                }

                return representation;
            }

            // Other destination types fall through to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
