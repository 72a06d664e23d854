using System;
using System.ComponentModel;
using FenleLio.Framework;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Instance attribute for the method used to construct vessel silhouettes.
    /// </summary>
    [TypeConverter(typeof(SilhouetteTypeInstanceAttributeConverter))]
    public class SilhouetteTypeInstanceAttribute : InstanceAttributeBase<SilhouetteTypeInstanceAttribute>, IEquatable<SilhouetteTypeInstanceAttribute>
    {
        /// <summary>
        /// Construct and initialize a default SilhouetteType attribute.
        /// </summary>
        public SilhouetteTypeInstanceAttribute()
            : base()
        {
            // A default-constructed attribute uses sectional approximation until set otherwise.
            _silhouetteType = SilhouetteType.ApproxViaSections;
        }

        /// <summary>
        /// Construct a SilhouetteType attribute.
        /// </summary>
        public SilhouetteTypeInstanceAttribute(SilhouetteType silhouetteType)
            : base()
        {
            _silhouetteType = silhouetteType;
        }

        /// <summary>
        /// Flag indicating how to construct transverse and longitudinal silhouettes from the 3-d hull model.
        /// </summary>
        [DisplayName("Silhouette Type")]
        [Category("")]
        [Description("Flag indicating the method to be used in generating transverse and longitudinal silhouette's of the vessel.")]
        [PropertyOrder(5)]
        public SilhouetteType SilhouetteType
        {
            get
            {
                return _silhouetteType;
            }

            set
            {
                _silhouetteType = value;
            }
        }

        /// <summary>
        /// Two silhouette types are equal if they have the same type.
        /// </summary>
        public bool Equals(SilhouetteTypeInstanceAttribute other)
        {
            if (other is null)
                return false;
            if (_silhouetteType != other._silhouetteType)
                return false;
            return true;
        }

        /// <summary>
        /// Deserialize simple type data in the FenleLio Serialization format.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // The key name must match the one written in SerializeSimpleTypeMembers or the value
            // will not round-trip.
            reader.ReadValue<SilhouetteType>("silhouetteType", out _silhouetteType);
        }

        /// <summary>
        /// Serialize simple types in the FenleLio serialization format to the writer provided.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue<SilhouetteType>("silhouetteType", _silhouetteType);
        }

        SilhouetteType _silhouetteType;
    }
}
