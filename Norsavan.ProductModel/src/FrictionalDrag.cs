/*
 * A drag component that also carries a friction line type, a reference length and fluid
 * properties, and computes a Reynolds number from them. Force and coefficient queries take the
 * velocity's magnitude and check it against the table's speed range with DataRange. Outside that
 * range they either extrapolate linearly from the last tabulated speed or evaluate the spline,
 * depending on a flag; inside it they always interpolate. The two-argument overloads take the
 * spline path. The line type and length persist as simple members, and the fluid properties as a
 * nested instance.
 */
using System;
using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    [System.ComponentModel.TypeConverter(typeof(DragComponentConverter))]
    public class FrictionalDrag: DragComponentImpl, IDragComponent
    {
        private FrictionLineType _frictionLineType;
        private double _referenceLength;
        private FluidProperties _fluidProperties;

        /// <summary>
        /// Set to true by an out-of-range query and back to false by the next in-range one, so it
        /// records whether the latest query fell outside the table.
        /// </summary>
        [NoAutoInitialize]
        bool extrapJustWarned;

        /// <summary>
        /// Uses salt water properties computed at temperature 290.15. The reference length stays
        /// 0.0, so ReynoldsNumber returns zero until deserialization supplies a length.
        /// </summary>
        public FrictionalDrag()
        {
            _similitudeNumber = 1.0;
            _similitudeType = SimilitudeType.Froude;
            _fluidProperties = TemperatureCorrectedProperties.Compute(FluidType.SaltWater, 290.15);
        }

        /// <summary>
        /// The fluid properties are computed once here; the temperature itself is not stored.
        /// </summary>
        public FrictionalDrag(FrictionLineType frictionLineType, FluidType fluid,  double referenceLength, double temperature)
        {
            _similitudeNumber = 1.0;
            _similitudeType = SimilitudeType.Froude;
            _frictionLineType = frictionLineType;
            _referenceLength = referenceLength;
            _fluidProperties = TemperatureCorrectedProperties.Compute(fluid, temperature);
        }

        public FrictionalDrag(FrictionLineType frictionLineType, FluidProperties fluidProperties, double referenceLength)
        {
            _similitudeNumber = 1.0;
            _similitudeType = SimilitudeType.Froude;
            _frictionLineType = frictionLineType;
            _referenceLength = referenceLength;
            // Stores a FluidProperties built from the argument by its one-argument constructor,
            // not the argument itself.
            _fluidProperties = new FluidProperties(fluidProperties);
        }

        public FrictionLineType FrictionLine
        {
            get => _frictionLineType;
            set
            {
                _frictionLineType = value;
                RaiseNotifyPersistablePropertyChanged(nameof(FrictionLine));
            }
        }

        /// <summary>
        /// Uses the velocity's magnitude; with velocity -3, length 2 and kinematic viscosity 1e-6
        /// it gives 6e6.
        /// </summary>
        public double ReynoldsNumber(double velocity)
        {
            velocity = Math.Abs(velocity);
            return (velocity * _referenceLength) / _fluidProperties.KinematicViscosity;
        }

        /// <summary>
        /// Passes no state and turns off linear extrapolation, so out-of-range speeds go through
        /// the spline evaluation.
        /// </summary>
        public double ComputeDragForce(uint interpDegree, double velocity)
        {
            //
            // Inorder to not break the IDragComponent iterface, overload the ComputeDragForce method instead
            //
            return ComputeDragForce(interpDegree, velocity, false, null);
        }

        /// <summary>
        /// The state may be null. The velocity is reduced to its magnitude before the range check,
        /// so -8 and 8 give the same force.
        /// </summary>
        public double ComputeDragForce(uint interpDegree, double velocity, bool extrapolateLinear, IDynamicState state)
        {
            if (null != state)
            {
                double time = state.Time;
            }
            velocity = Math.Abs(velocity);
            // With keys 2 to 10, a velocity of 12 takes this branch; an empty table sends every
            // velocity here.
            if (!DataRange(velocity))
            {
                if (extrapolateLinear)
                {
                    //
                    // Linear extrapolation
                    //

                    if(!extrapJustWarned)
                    {
                        extrapJustWarned = true;
                    }

                    // Evaluates the force and its slope at the largest key and extends along that
                    // slope: a force of 100 at speed 10 with slope 20 gives 140 at speed 12. With
                    // fewer rows than degree + 1 no spline exists and the result is zero.
                    return _dragData.ExtrapolateDragLinearly(Convert.ToInt32(interpDegree), velocity);
                }

                //
                // Default extrapolation
                //
                if (!extrapJustWarned)
                {
                    extrapJustWarned = true;
                }

                // Evaluates the spline at the out-of-range speed itself; the value returned beyond
                // the last knot is whatever BSpline1p gives.
                return _dragData.InterpolateDrag(Convert.ToInt32(interpDegree), velocity);
            }
            //
            // Interpolation 
            //
            if (extrapJustWarned)
            {
                extrapJustWarned = false;
            }

            // In range; a velocity of zero returns zero because the table multiplies by the sign
            // of the velocity.
            return _dragData.InterpolateDrag(Convert.ToInt32(interpDegree), velocity);
        }

        public double ComputeDragCoefficient(uint interpDegree, double velocity)
        {
            return ComputeDragCoefficient(interpDegree, velocity, false, null);
        }
        /// <summary>
        /// Follows the force overload step for step, using the coefficient spline and its linear
        /// extrapolation instead.
        /// </summary>
        public double ComputeDragCoefficient(uint interpDegree, double velocity, bool extrapolateLinear, IDynamicState state)
        {
            if (null != state)
            {
                double time = state.Time;
            }
            velocity = Math.Abs(velocity);
            if (!DataRange(velocity))
            {
                if (extrapolateLinear)
                {
                    //
                    // Linear extrapolation
                    //

                    if (!extrapJustWarned)
                    {
                        extrapJustWarned = true;
                    }

                    return _dragData.ExtrapolateDragCoefficientLinearly(Convert.ToInt32(interpDegree), velocity);
                }

                //
                // Default extrapolation
                //
                if (!extrapJustWarned)
                {
                    extrapJustWarned = true;
                }

                return _dragData.InterpolateDragCoefficient(Convert.ToInt32(interpDegree), velocity);
            }
            //
            // Interpolation 
            //
            if (extrapJustWarned)
            {
                extrapJustWarned = false;
            }

            return _dragData.InterpolateDragCoefficient(Convert.ToInt32(interpDegree), velocity);
        }


        #region Persistence
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // ITTC1978 and 0.0 only seed the out parameters; the fields change only when the
            // reader finds each entry.
            FrictionLineType flt = FrictionLineType.ITTC1978;
            double referenceLength = 0.0;
            if (reader.ReadValue("frictionLineType", out flt))
                _frictionLineType = flt;
            if (reader.ReadValue("referenceLength", out referenceLength))
                _referenceLength = referenceLength;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable fpinst=null;
            // The as-cast stores null if the created instance is not a FluidProperties.
            if (reader.ReadAndCreateInstance("fluidproperties", out fpinst))
                _fluidProperties = fpinst as FluidProperties;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("frictionLineType", _frictionLineType);
            writer.WriteValue("referenceLength", _referenceLength);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Written under the same name DeserializeCompoundTypeMembers reads.
            writer.WriteSerializableInstance("fluidproperties", _fluidProperties);          
        }
        #endregion
    }
}
