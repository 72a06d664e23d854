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
    public class ResiduaryDrag : DragComponentImpl, IDragComponent
    {

        /// <summary>
        /// Default constructor, setting the model
        /// scaling via similitude number to the default Froude number
        /// (scaling by equality of Froude numbers)
        /// </summary>
        public ResiduaryDrag()
        {
            // A similitude number of 1 means model and full scale coincide, so no scaling is
            // applied until a caller sets another value.
            _similitudeNumber = 1;
            // Froude similitude keeps the ratio of speed to the square root of length equal
            // between model and ship.
            _similitudeType = SimilitudeType.Froude;
        }

        /// <summary>
        /// Excluded from automatic initialisation and not saved, so after loading it starts false
        /// and only reflects calls made since.
        /// </summary>
        [NoAutoInitialize]
        private bool extrapJustWarned;

        /// <summary>
        /// Get a drag force at a specific velocity.
        /// </summary>
        /// <param name="interpDegree">Interpolation degree</param>
        /// <param name="velocity">velocity</param>
        /// <returns>drag force</returns>
        public double ComputeDragForce(uint interpDegree, double velocity)
        {
            // Defaults to no linear extrapolation and no dynamic state, so out-of-range speeds go
            // to InterpolateDrag.
            return ComputeDragForce(interpDegree, velocity, false, null);
        }

        /// <summary>
        /// Returns drag force for the speed magnitude; extrapolateLinear picks linear extrapolation
        /// when the speed is outside the data range.
        /// </summary>
        public double ComputeDragForce(uint interpDegree, double velocity, bool extrapolateLinear, IDynamicState state)
        {
            // The state is only read here; its time does not affect the result.
            if (state != null)
            {
                double simTime = state.Time;
            }

            // Drag is looked up by speed magnitude, so -3 and 3 give the same force; direction
            // must be applied by the caller.
            velocity = Math.Abs(velocity);

            // Out-of-range speeds are flagged before lookup because the Neville interpolation is
            // only meaningful inside the data.
            if (!base.DataRange(velocity, true))
            {
                /// If not in data range, then interpolation by selected Neville method is not possible,
                /// so check first to exception as possibility.
                if (extrapolateLinear)
                {
                    // The flag is set once per excursion outside the range and cleared when a
                    // speed returns inside.
                    if (!extrapJustWarned)
                    {
                        extrapJustWarned = true;
                    }

                    // The interpolation degree is converted to int, which throws OverflowException
                    // for values above int.MaxValue.
                    return _dragData.ExtrapolateDragLinearly(Convert.ToInt32(interpDegree), velocity);
                }
                else
                {
                    // The flag is set the same way whether or not linear extrapolation was
                    // requested.
                    if (!extrapJustWarned)
                    {
                        extrapJustWarned = true;
                    }

                    // Without linear extrapolation the interpolator is still called outside its
                    // range, so the result there depends on its own behaviour.
                    return _dragData.InterpolateDrag(Convert.ToInt32(interpDegree), velocity);
                }
            }

            /// so when call return, in bounds
            if (extrapJustWarned)
            {
                // Back inside the range, so the next excursion is noticed again.
                extrapJustWarned = false;
            }

            // In range: normal interpolation of the given degree.
            return _dragData.InterpolateDrag(Convert.ToInt32(interpDegree), velocity);
        }

        /// <summary>
        /// Get a drag coefficient at a specific velocity.
        /// </summary>
        /// <param name="interpDegree">Interpolation degree</param>
        /// <param name="velocity">velocity</param>
        /// <returns>draf coefficient</returns>
        public double ComputeDragCoefficient(uint interpDegree, double velocity)
        {
            // Defaults to no linear extrapolation and no dynamic state, so out-of-range speeds go
            // to InterpolateDragCoefficient.
            return ComputeDragCoefficient(interpDegree, velocity, false, null);
        }

        /// <summary>
        /// Same flow as the force method but on the coefficient table; both share one flag, so
        /// either can set or clear it.
        /// </summary>
        public double ComputeDragCoefficient(uint interpDegree, double velocity, bool extrapolateLinear, IDynamicState state)
        {
            // The state is only read here; its time does not affect the result.
            if (state != null)
            {
                double simTime = state.Time;
            }

            // The coefficient is looked up by speed magnitude, so sign is ignored.
            velocity = Math.Abs(velocity);

            // Out-of-range speeds are flagged before lookup because the interpolation is only
            // meaningful inside the data.
            if (!base.DataRange(velocity, true))
            {
                /// If not in data range, then interpolation by selected Neville method is not possible,
                /// so check first to exception as possibility.
                if (extrapolateLinear)
                {
                    // The flag is set once per excursion outside the range.
                    if (!extrapJustWarned)
                    {
                        extrapJustWarned = true;
                    }

                    // Converting the degree to int throws OverflowException for values above
                    // int.MaxValue.
                    return _dragData.ExtrapolateDragCoefficientLinearly(Convert.ToInt32(interpDegree), velocity);
                }
                else
                {
                    // The flag is set the same way whether or not linear extrapolation was
                    // requested.
                    if (!extrapJustWarned)
                    {
                        extrapJustWarned = true;
                    }

                    // Without linear extrapolation the interpolator is still called outside its
                    // range.
                    return _dragData.InterpolateDragCoefficient(Convert.ToInt32(interpDegree), velocity);
                }
            }

            /// so when call return, in bounds
            if (extrapJustWarned)
            {
                // Back inside the range, so the next excursion is noticed again.
                extrapJustWarned = false;
            }

            // In range: normal interpolation of the given degree.
            return _dragData.InterpolateDragCoefficient(Convert.ToInt32(interpDegree), velocity);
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
            // No fields of its own are saved; the flag is deliberately left out.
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
            // Only the base class's compound members, including drag data, are read back.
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
            // Writes only what the base class writes.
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
