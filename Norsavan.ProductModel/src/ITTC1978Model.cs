namespace Norsavan.ProductModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Troschuetz.Random.Generators;
    using FenleLio.Framework;
    using FenleLio.Framework.Business;
    using FenleLio.ProductModel;
    using FenleLio.Math;
    using FenleLio.Framework.Utilities;

    /// <summary>
    /// This resistance model is either a user-defined value, or some resistance curve (e.g. ITTC).
    /// </summary>
    [TypeConverter(typeof(ResistanceModelConverter))]
    public class ITTC1978Model : ResistanceModel
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public ITTC1978Model()
        {
        }

        /// <summary>
        /// This override throws on every call, so the model gives no resistance for a speed and
        /// fluid yet.
        /// </summary>
        public override IDictionary<string, double> ComputeResistance(double speed, FluidProperties fluid)
        {
            // Callers holding this model must catch or avoid this call.
            throw new NotImplementedException();
        }

        #region Serialization

        /// <summary>
        /// This member function recreates this Complex's value members
        /// from the saved representation.
        /// </summary>
        /// <param name="reader">
        /// An object implementing the IFenleLioSimpleTypeReader interface,
        /// which holds the fields for this object (as SerializationEntry objects)
        /// somewhere.
        /// </param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // No fields of its own; loading is done entirely by the base, including the drag
            // component list.
            base.DeserializeSimpleTypeMembers(reader);
        }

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
            // The base reads the drag component list saved under "Components".
            base.DeserializeCompoundTypeMembers(reader);
        }


        /// <summary>
        /// This member function saves the value type members of this object
        /// to the given object
        /// </summary>
        /// <param name="writer">
        /// An object implementing the IFenleLioSimpleTypeWriter interface,
        /// to which the simple type fields for this object will be saved as SerializationEntry objects.
        /// </param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // Only base simple members are written.
            base.SerializeSimpleTypeMembers(writer);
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
            // The base writes the drag component list, so it round-trips with the load above.
            base.SerializeCompoundTypeMembers(writer);
        }

        #endregion // Serialization
    }
}
