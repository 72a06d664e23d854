/*
 * Holds four double coefficients (kappa, delta, longitudinal drag and lateral drag) as an instance
 * attribute that can be edited in a property grid and persisted through the framework's
 * simple-type reader and writer. The attached converter shows the object as a fixed label. The
 * four properties pass values straight to and from their fields with no checks. Serialization
 * writes, and deserialization reads, the same four keys in the same order, after the base members.
 */
namespace Norsavan.ProductModel
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using FenleLio.Framework;
    using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

   /// <summary>
   /// The converter named here replaces the default text form with a fixed label whenever this
   /// object is shown as a string.
   /// </summary>
   [TypeConverter(typeof(BlendermanCoefficientsInstanceAttributeConverter))]
    public class BlendermanCoefficientsInstanceAttribute : InstanceAttributeBase<BlendermanCoefficientsInstanceAttribute>, IEquatable<BlendermanCoefficientsInstanceAttribute>
    {
        /// <summary>
        /// These start at zero in the parameterless constructor and change only through the
        /// setters, the four-argument constructor or deserialization.
        /// </summary>
        double _kappa;
        double _delta;
        double _cdLongitudinal;
        double _cdLateral;


        public BlendermanCoefficientsInstanceAttribute() : base()
        {
            _kappa = 0.0;
            _delta = 0.0;
            _cdLongitudinal = 0.0;
            _cdLateral = 0.0;
        }

        /// <summary>
        /// Stores the arguments as given, with no range or sign check, so negative or NaN
        /// coefficients are kept.
        /// </summary>
        public BlendermanCoefficientsInstanceAttribute(double kappa, double delta, double cdLongitudinal, double cdLateral)
        {
            _kappa = kappa;
            _delta = delta;
            _cdLongitudinal = cdLongitudinal;
            _cdLateral = cdLateral;
        }

        /// <summary>
        /// Each coefficient property is a plain pass-through to its field, and setting it raises no
        /// change notification.
        /// </summary>
        [Unit]
        [DisplayName("Roll Arm Coefficient")]
        [Category("")]
        [Description("The Roll Arm Coefficient Kappa.")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(UnitConverter))]
        public double Kappa
        {
            get
            {
                return _kappa;
            }
            set
            {
                _kappa = value;
            }
        }

        [Unit]
        [DisplayName("Cross Force Coefficient")]
        [Category("")]
        [Description("The Cross Force Coefficient Delta.")]
        [PropertyOrder(2)]
        [TypeConverter(typeof(UnitConverter))]
        public double Delta
        {
            get
            {
                return _delta;
            }
            set
            {
                _delta = value;
            }
        }

        [Unit]
        [DisplayName("Longitudinal Drag Coefficient")]
        [Category("")]
        [Description("The Longitudinal Drag Coefficient Cdwx.")]
        [PropertyOrder(3)]
        [TypeConverter(typeof(UnitConverter))]
        public double CdLongitudinal
        {
            get
            {
                return _cdLongitudinal;
            }
            set
            {
                _cdLongitudinal = value;
            }
        }

        [Unit]
        [DisplayName("Lateral Drag Coefficient")]
        [Category("")]
        [Description("The Lateral Drag Coefficient Cdwy.")]
        [PropertyOrder(3)]
        [TypeConverter(typeof(UnitConverter))]
        public double CdLateral
        {
            get
            {
                return _cdLateral;
            }
            set
            {
                _cdLateral = value;
            }
        }

        /// <summary>
        /// The fields are passed as out arguments, so each call overwrites its field with whatever
        /// the reader assigns, even when the key is absent; the keys must match the ones written
        /// below.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            reader.ReadValue("kappa", out _kappa);
            reader.ReadValue("delta", out _delta);
            reader.ReadValue("cdLongitudinal", out _cdLongitudinal);
            reader.ReadValue("cdLateral", out _cdLateral);
        }

        /// <summary>
        /// Key names and order mirror DeserializeSimpleTypeMembers, so renaming a key on one side
        /// only breaks the round trip.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("kappa", _kappa);
            writer.WriteValue("delta", _delta);
            writer.WriteValue("cdLongitudinal", _cdLongitudinal);
            writer.WriteValue("cdLateral", _cdLateral);
        }

        /// <summary>
        /// Uses exact double comparison on all four coefficients, so 0.1 + 0.2 is not equal to 0.3,
        /// and an object holding NaN is not equal to a copy of itself because NaN never compares
        /// equal.
        /// </summary>
        public bool Equals(BlendermanCoefficientsInstanceAttribute other)
        {
            if (_kappa != other._kappa || _delta != other._delta || 
                _cdLongitudinal != other._cdLongitudinal || _cdLateral != other._cdLateral)
                return false;
            return true;
        }
    }

    public class BlendermanCoefficientsInstanceAttributeConverter : SortedGlobalizedObjectConverter
    {
        /// <summary>
        /// Gives the fixed label only for string conversions of this attribute type; other
        /// destinations and other values, including null, go to the base converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is BlendermanCoefficientsInstanceAttribute)
            {
                return "Blenderman Coefficients Attribute";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
