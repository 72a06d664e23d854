/*
 * Describes a motion constraint whose value grows linearly with time at a fixed rate, and records
 * which physical dimension that value has so the rate can be shown in matching units.
 * SetUnitDimension pairs the value's dimension with its time-derivative dimension. GetProperties
 * puts that derivative dimension on the Velocity property's unit attribute. The serialize methods
 * store the rate together with both dimension names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// This is a simple constant velocity constraint.
    /// </summary>
    public class ConstantVelocityConstraint : PersistableBase, IConstraint
    {
      #region Constructor(s)
        /// <summary>
        /// Every overload chains to the two-argument constructor, so each instance passes through
        /// SetUnitDimension.
        /// </summary>
        public ConstantVelocityConstraint() : this("Length", 0)
        {}

        public ConstantVelocityConstraint(string dimensionName) : this(dimensionName, 0)
        {}
        public ConstantVelocityConstraint(double velocity) : this("Length", velocity)
        {}

        /// <summary>
        /// An unknown dimension name throws from SetUnitDimension before the velocity is stored.
        /// </summary>
        public ConstantVelocityConstraint(string dimensionName = "Length", double velocity = 0.0)
        {
          SetUnitDimension(dimensionName);
          _velocity = velocity; 
        }
      #endregion

      #region Unprotected Fields

        /// <summary>
        /// Dimension of the constrained value; _velocityDimensionName holds its time derivative and
        /// is kept paired with it by SetUnitDimension, with Length and Velocity matching the first
        /// switch case.
        /// </summary>
        string _dimensionName = "Length";
        string _velocityDimensionName = "Velocity";

      #endregion

      #region Public Properties

        /// <summary>
        /// Specifies the functional form of the constant velocity constraint.
        /// </summary>
        [Unit(DerivedDimension.Velocity), TypeConverter(typeof(UnitConverter))]
        public double Velocity 
        {
          get { return _velocity; }
          // The setter raises a persistable state change so that listeners see edits to the rate.
          set { 
            _velocity = value; 
            this.RaiseNotifyPersistableStateChanged();
          }
        }
      #endregion

      #region Public methods

        /// <summary>
        /// Displacement is velocity times time, with zero acceleration: for velocity 2 and time 3
        /// it returns 6, sets velocity to 2 and acceleration to 0. Time is not clamped, so a
        /// negative time with a positive velocity gives a negative displacement.
        /// </summary>
        public double Evaluate(double time, out double velocity, out double acceleration)
        {
          acceleration = 0.0;
          velocity = _velocity;
          return velocity * time;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
          base.SerializeSimpleTypeMembers(writer);
          writer.WriteValue("velocity", _velocity);
          writer.WriteValue("dimensionName", _dimensionName);
          writer.WriteValue("velocityDimensionName", _velocityDimensionName);
        }

        /// <summary>
        /// Each field is overwritten only when its key is read, so missing keys leave the
        /// constructor defaults in place. The names are taken as stored and are not passed back
        /// through SetUnitDimension.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
          base.DeserializeSimpleTypeMembers(reader);
          double value;
          if (reader.ReadValue("velocity", out value))
          {
            _velocity = value;
          }

          string name;
          if (reader.ReadValue("dimensionName", out name))
          {
            _dimensionName = name;
          }

          if (reader.ReadValue("velocityDimensionName", out name))
          {
            _velocityDimensionName = name;
          }
        }

       /// <summary>
       /// Validates and stores the dimension that the velocity is related to.
       /// </summary>
        public void SetUnitDimension(string dimensionName)
        {
          // The name is stored before it is checked, so an unrecognised name throws but remains in
          // _dimensionName.
          _dimensionName = dimensionName;
          // Each supported dimension maps to its time derivative: PlaneAngle gives
          // AngularVelocity, and Velocity itself gives Acceleration.
          switch (_dimensionName)
          {
            case "Length":
              _velocityDimensionName = "Velocity";
              break;
            case "PlaneAngle":
              _velocityDimensionName = "AngularVelocity";
              break;
            case "Velocity":
              _velocityDimensionName = "Acceleration";
              break;
            case "AngularVelocity":
              _velocityDimensionName = "AngularAcceleration";
              break;
            default:
              throw new ArgumentException("Unknow dimension type");
          }
        }

        /// <summary>
        /// Modifies the velocity property unit based on the dimension that we relate to.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
          PropertyDescriptorCollection pdc = base.GetProperties();
          List<PropertyDescriptor> newProperties = new List<PropertyDescriptor>();
          foreach (PropertyDescriptor pd in pdc) 
          {
            // Every property other than Velocity passes through unchanged.
            if (pd.Name != "Velocity")
            {
              newProperties.Add(pd);
              continue;
            }
            AttributeCollection rawAttributes = pd.Attributes;
            List<Attribute> tempAttributes = new List<Attribute>();
            foreach (Attribute attribute in rawAttributes) 
            {
              // Only the unit attribute is swapped, using the derivative dimension, so a
              // constraint on PlaneAngle shows its Velocity in AngularVelocity units.
              if (attribute is UnitAttribute)
              {
                tempAttributes.Add(new UnitAttribute(_velocityDimensionName));
              }
              else
              {
                tempAttributes.Add(attribute);
              }
            }

            // The annotated descriptor carries the rebuilt attribute list in place of the original
            // one.
            AnnotatedPropertyDescriptor apd = new AnnotatedPropertyDescriptor(pd, this);
            apd.AnnotatedAttributes = tempAttributes;
            newProperties.Add(apd);
          }
          return new PropertyDescriptorCollection(newProperties.ToArray());
        }
      #endregion

      #region Protected fields

        double _velocity;
      #endregion
    }
}
