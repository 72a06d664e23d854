namespace Norsavan.ProductModel
{
    using System;
    using System.ComponentModel;
    using Troschuetz.Random.Generators;
    using FenleLio.Framework;
    using FenleLio.Framework.Business;
    using FenleLio.ProductModel;
    using FenleLio.Math;
    using FenleLio.Framework.Utilities;

    /// <summary>
    /// This drag component is either a user-defined value, or some resistance curve (e.g. ITTC).
    /// </summary>
    [TypeConverter(typeof(DragComponentConverter))]
    public class InterferenceDrag : DragComponentImpl, IDragComponent
    {

        /// <summary>
        /// Default constructor, setting the model
        /// scaling via similitude number to the default Froude number
        /// (scaling by equality of Froude numbers)
        /// </summary>
        public InterferenceDrag()
        {
            // A similitude number of 1 means model and full scale coincide, so no scaling is
            // applied until a caller sets another value.
            _similitudeNumber = 1;
            // Froude similitude keeps the ratio of speed to the square root of length equal
            // between model and ship, the usual rule for wave-dominated resistance.
            _similitudeType = SimilitudeType.Froude;
        }

        /// <summary>
        /// Get a drag force at a specific velocity.
        /// </summary>
        /// <param name="interpDegree">Interpolation degree</param>
        /// <param name="velocity">velocity</param>
        /// <returns>drag force</returns>
        public double ComputeDragForce(uint interpDegree, double velocity)
        {
            // Every call throws, so this component cannot yet be used for force; callers must not
            // rely on it in a resistance sum.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Get a drag coefficient at a specific velocity.
        /// </summary>
        /// <param name="interpDegree">Interpolation degree</param>
        /// <param name="velocity">velocity</param>
        /// <returns>draf coefficient</returns>
        public double ComputeDragCoefficient(uint interpDegree, double velocity)
        {
            // Every call throws, so the coefficient is not available from this component either.
            throw new Exception("The method or operation is not implemented.");
        }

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
            // No fields of its own are stored; everything simple comes from the base class.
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
            // Only the base class's compound members are read back.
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
            // Writes only what the base class writes, so saved files stay compatible with the base
            // layout.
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
            // Only the base class's compound members are written.
            base.SerializeCompoundTypeMembers(writer);
        }
    }
}
