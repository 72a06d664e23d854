using System.Collections;
using System.ComponentModel;
using System.Globalization;
using FenleLio.Framework;
using FenleLio.Framework.Units;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel;

/// <summary>
/// PropertyGrid support for bilge keel trace subdivision expands to items that are 3D points.
/// </summary>
/// <seealso cref="System.ComponentModel.ExpandableObjectConverter" />
public class BilgeKeelTraceConverter : ExpandableObjectConverter
{
    /// <summary>
    /// Protected nested class that implements a simple descriptor for each Bilge Keel Trace Element.
    /// </summary>
    /// <remarks>
    /// Displays but does not allow editing of the trace points.
    /// </remarks>
    /// <seealso cref="System.ComponentModel.TypeConverter.SimplePropertyDescriptor" />
    protected class BkTraceElementDescriptor : TypeConverter.SimplePropertyDescriptor
    {
        /// <summary>
        /// This is the position of the element in the trace list. It is fixed when the descriptor
        /// is made, so the descriptor refers to that slot and not to a particular tuple.
        /// </summary>
        int _index;
        bool _isReadOnly;

        /// <summary>
        /// Initializes a new instance of the <see cref="BkTraceElementDescriptor"/> class.
        /// </summary>
        /// <param name="componentType">Type of the component.</param>
        /// <param name="name">The name.</param>
        /// <param name="propertyType">Type of the property.</param>
        /// <param name="index">The index.</param>
        /// <param name="isReadOnly">If <c>true</c>, property is read-only.</param>
        public BkTraceElementDescriptor(Type componentType, string name, Type propertyType, int index, bool isReadOnly)
            : base(componentType, name, propertyType)
        {
            _index = index;
            _isReadOnly = isReadOnly;
        }

        /// <summary>Retrieves the value of the indexed value.</summary>
        /// <param name="component">The component.</param>
        /// <returns>The indexed value.</returns>
        public override object? GetValue(object? component)
        {
            // Any component other than a trace list is rejected, since the index has meaning only
            // inside that list.
            if (!(component is IList<PersistableTuple<Point3DVal, double, double>> bkTrace))
            {
                throw new NotSupportedException("Component is not a bilge keel trace.");
            }

            // Each row shows the point coordinates X, Y and Z as lengths, then Item2 as a plane
            // angle and Item3 as a length. All are given in display units.
            return string.Format(Globalization.CurrentCulture,
                                 "{{{0:F3}, {1:F3}, {2:F3} }}, {3:F3}, {4:F3}",
                                 UnitScaleManager.Current.GetDisplayedValue(nameof(Length), bkTrace[_index].Item1.X),
                                 UnitScaleManager.Current.GetDisplayedValue(nameof(Length), bkTrace[_index].Item1.Y),
                                 UnitScaleManager.Current.GetDisplayedValue(nameof(Length), bkTrace[_index].Item1.Z),
                                 UnitScaleManager.Current.GetDisplayedValue(nameof(PlaneAngle), bkTrace[_index].Item2),
                                 UnitScaleManager.Current.GetDisplayedValue(nameof(Length), bkTrace[_index].Item3)
                                 );
        }

        /// <inheritdoc/>
        /// <remarks>Values are not written back; the trace elements are only displayed.</remarks>
        public override void SetValue(object? component, object? value)
        {
            // The type check stays even though nothing is written back, so a wrong component still
            // fails in the same way as it does in GetValue.
            if (!(component is IList<PersistableTuple<Point3DVal, double, double>> bkTrace))
            {
                throw new NotSupportedException("Component is not a bilge keel trace.");
            }

            // Our element is immutable and PropertyGrid gives us no way to do a row-by-row edit, just the whole array.
            // We're not supposed to normally have to override SetValue(), but since this is read-only, this is the most expedient approach
        }

        /// <summary>
        /// Gets a value indicating whether or not this BK trace element is read-only.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public override bool IsReadOnly => _isReadOnly;
    }

    /// <summary>
    /// Nested class prevents the property grid from sorting the collection.
    /// </summary>
    /// <seealso cref="System.ComponentModel.PropertyDescriptorCollection" />
    public class NonSortingPropertyDescriptorCollection : PropertyDescriptorCollection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NonSortingPropertyDescriptorCollection" /> class.
        /// </summary>
        /// <param name="propertyDescriptors">The property descriptors.</param>
        public NonSortingPropertyDescriptorCollection(PropertyDescriptor[] propertyDescriptors) : base(propertyDescriptors)
        {
        }

        /// <inheritdoc/>
        public override PropertyDescriptorCollection Sort() => this;

        /// <inheritdoc/>
        public override PropertyDescriptorCollection Sort(string[] names) => this;

        /// <inheritdoc/>
        public override PropertyDescriptorCollection Sort(string[] names, IComparer comparer) => this;

        /// <inheritdoc/>
        public override PropertyDescriptorCollection Sort(IComparer comparer) => this;
    }

    /// <summary>
    /// Gets the bilge keel trace properties.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="value">The value.</param>
    /// <param name="attributes">The attributes.</param>
    /// <returns>PropertyDescriptorCollection.</returns>
    public override PropertyDescriptorCollection? GetProperties(ITypeDescriptorContext? context, object? value, Attribute[] attributes)
    {
        // Without a context there is no parent descriptor to take the read-only state from, so the
        // base converter is used instead.
        if (context != null)
        {
            var bkTrace = value as IList<PersistableTuple<Point3DVal, double, double>>;

            if (bkTrace is IList<PersistableTuple<Point3DVal, double, double>> bkTraceTyped)
            {
                // With the non-sorting collection the rows keep the trace order. A sorted grid
                // would put the string names [10] before [2].
                var properties = new NonSortingPropertyDescriptorCollection(null);

                for (int i = 0; i < bkTraceTyped.Count; i++)
                {
                    // The rows are named [0], [1] and so on, in the order of the list. An empty
                    // trace gives a collection with no rows.
                    string propName = string.Format("[{0}]", i.ToString(Globalization.CurrentCulture));

                    // Each row takes on the read-only state of the property that holds the trace.
                    properties.Add(new BkTraceElementDescriptor(bkTraceTyped.GetType(), propName, bkTraceTyped[i].GetType(), i, context.PropertyDescriptor.IsReadOnly));
                }

                return properties;
            }
        }

        return base.GetProperties(context, value, attributes);
    }

    /// <summary>
    /// Gets a value indicating whether the collection has properties.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>Always returns true when a non-null context is passed.</returns>
    public override bool GetPropertiesSupported(ITypeDescriptorContext? context)
    {
        if (context != null)
        {
            // Expansion is claimed for any non-null context, which matches the case where
            // GetProperties builds rows.
            return true;
        }

        return base.GetPropertiesSupported(context);
    }

    /// <summary>
    /// Gets a value indicating whether this converter supports standard values.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>Always returns false.</returns>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext? context) => false;

    /// <summary>
    /// Converts the bilge keel trace to a string value.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="culture">The culture.</param>
    /// <param name="value">The value.</param>
    /// <param name="destinationType">Destination type.</param>
    /// <returns>(string)"Bilge Keel Trace Values".</returns>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (typeof(string) == destinationType)
        {
            // The collapsed row shows a fixed label and not the values. The individual points are
            // listed only in the expanded rows.
            return string.Format(Globalization.CurrentCulture, "Bilge Keel Trace Values");
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}
