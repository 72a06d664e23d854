/*
 * Wraps a ship concept and layers the proxy's own LoadCondition over it. That delta overrides the
 * concept's load condition name and is added onto the concept's mass properties. The inner concept
 * is left unchanged. Change events raised by the delta are relayed as the proxy's own. The delta
 * is serialized as the compound member "DeltaLoadCondition", and the change handler is attached
 * again after it is read back.
 */
using System;
using System.ComponentModel;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;


namespace Norsavan.ProductModel
{
    public class ShipConceptLoadConditionProxy: ShipConceptWrapper<IShipConcept>
    {
        /// <summary>
        /// Holds the override name and the mass delta. It is null after the default constructor
        /// until deserialization supplies one.
        /// </summary>
        LoadCondition _deltaLoadCondition;

        public ShipConceptLoadConditionProxy()
        {
            _deltaLoadCondition = null;
        }

        public ShipConceptLoadConditionProxy(IShipConcept shipConcept, ILoadCondition LoadCondition = null)
            :base(shipConcept)
        {
            // Either branch gives the proxy its own instance, never the caller's object. With no
            // argument, the empty name makes the LoadCondition getter fall back to the inner
            // concept's name.
            _deltaLoadCondition = LoadCondition == null ? new LoadCondition() : new LoadCondition(LoadCondition);
            // Without this subscription, renaming the delta would not tell the proxy's owner that
            // its state needs saving.
            _deltaLoadCondition.PersistableStateChanged += new EventHandler(_LoadCondition_PersistableStateChanged);
        }
 
        private void _LoadCondition_PersistableStateChanged(object sender, EventArgs e)
        {
            // Re-raises the delta's notice as the proxy's own.
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Returns the proxy's own instance, so renaming it through this reference also fires the
        /// relayed event.
        /// </summary>
        public ILoadCondition DeltaLoadCondition
        {
            get { return _deltaLoadCondition; }
        }

        public override string LoadCondition
        {
            get
            {
                // With a delta name of "Ballast" this returns "Ballast". With an empty or null
                // delta name, it returns the inner concept's LoadCondition.
                if (_deltaLoadCondition != null && !string.IsNullOrEmpty(_deltaLoadCondition.LoadConditionName))
                    return _deltaLoadCondition.LoadConditionName;
                else
                    return _innerConceptMoniker.Data.LoadCondition;
            }
            set
            {
                // Only the delta is renamed; the inner concept keeps its name. Setting an empty
                // string makes the getter fall back to the inner name again. The delta's setter
                // already raises a persistable-state event, which is relayed through the handler.
                _deltaLoadCondition.LoadConditionName = value;
                // This is added to the relayed state event so that property listeners also learn
                // which property changed.
                RaiseNotifyPersistablePropertyChanged("LoadCondition");
            }
        }

        [Unit(BaseDimension.Mass)]
        [Category("Mass Properties")]
        [DisplayName("Mass")]
        [Description("The mass of the object.")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(UnitConverter))]
        public override double Mass
        {
            get
            {

                // A new matrix is built on every read and nothing is cached. Each result therefore
                // reflects the current inner concept and delta.
                var massComponent = new MassMatrix(_innerConceptMoniker.Data);

                // Adding the delta to this local copy leaves both the inner concept and the delta
                // untouched.
                massComponent.Add(DeltaLoadCondition);

                return massComponent.Mass;
            }
        }

        [Unit(BaseDimension.Length)]
        [Category("Mass Properties")]
        [DisplayName("Center Of Mass")]
        [Description("The center of mass of the object relative to its local coordinate system.")]
        [PropertyOrder(2)]
        [TypeConverter(typeof(Point3dConverter))]
        public override Point3DVal CenterOfMass
        {
            get
            {
                // Uses the same build-and-add pattern as Mass, so the center of mass comes from
                // the combined distribution.
                var massComponent = new MassMatrix(_innerConceptMoniker.Data);

                massComponent.Add(DeltaLoadCondition);

                return massComponent.CenterOfMass;
            }
        }

        [Unit(DerivedDimension.MomentOfInertia)]
        [Category("Mass Properties")]
        [DisplayName("Ixx")]
        [Description("The moment of inertia about the body's x-axis.")]
        [PropertyOrder(3)]
        [TypeConverter(typeof(UnitConverter))]
        public override double Ixx
        {
            get
            {
                var massComponent = new MassMatrix(_innerConceptMoniker.Data);

                massComponent.Add(DeltaLoadCondition);

                return massComponent.Ixx;
            }
        }

        [Unit(DerivedDimension.MomentOfInertia)]
        [Category("Mass Properties")]
        [DisplayName("Izz")]
        [Description("The moment of inertia about the body's z-axis.")]
        [PropertyOrder(5)]
        [TypeConverter(typeof(UnitConverter))]
        public override double Izz
        {
            get
            {

                // Each inertia getter repeats the combination separately, so reading several of
                // them rebuilds the matrix once per property.
                var massComponent = new MassMatrix(_innerConceptMoniker.Data);

                massComponent.Add(DeltaLoadCondition);

                return massComponent.Izz;
            }
        }

        [Unit(DerivedDimension.MomentOfInertia)]
        [Category("Mass Properties")]
        [DisplayName("Ixy")]
        [Description("The product of inertia relative to the body's  x- and y-axes.")]
        [PropertyOrder(6)]
        [TypeConverter(typeof(UnitConverter))]
        public override double Ixy
        {
            get
            {

                var massComponent = new MassMatrix(_innerConceptMoniker.Data);

                massComponent.Add(DeltaLoadCondition);

                return massComponent.Ixy;
            }
        }

        [Unit(DerivedDimension.MomentOfInertia)]
        [Category("Mass Properties")]
        [DisplayName("Ixz")]
        [Description("The product of inertia relative to the body's  x- and z-axes.")]
        [PropertyOrder(7)]
        [TypeConverter(typeof(UnitConverter))]
        public override double Ixz
        {
            get
            {

                var massComponent = new MassMatrix(_innerConceptMoniker.Data);

                massComponent.Add(DeltaLoadCondition);

                return massComponent.Ixz;

            }
        }

        [Unit(DerivedDimension.MomentOfInertia)]
        [Category("Mass Properties")]
        [DisplayName("Iyy")]
        [Description("The moment of inertia about the body's y-axis.")]
        [PropertyOrder(4)]
        [TypeConverter(typeof(UnitConverter))]
        public override double Iyy
        {
            get
            {

                var massComponent = new MassMatrix(_innerConceptMoniker.Data);

                massComponent.Add(DeltaLoadCondition);

                return massComponent.Iyy;
            }
        }

        [Unit(DerivedDimension.MomentOfInertia)]
        [Category("Mass Properties")]
        [DisplayName("Iyz")]
        [Description("The product of inertia relative to the body's y- and z-axes.")]
        [PropertyOrder(8)]
        [TypeConverter(typeof(UnitConverter))]
        public override double Iyz
        {
            get
            {

                var massComponent = new MassMatrix(_innerConceptMoniker.Data);

                massComponent.Add(DeltaLoadCondition);

                // Read from the combined matrix, like the other inertia terms.
                return massComponent.Iyz;
            }
        }



        #region IFenleLioSerializable Members

        /// <summary>
        /// Serialize the object's compound type members to the serialized object.
        /// </summary>
        /// <param name="writer"></param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // The key must match the one read in DeserializeCompoundTypeMembers.
            writer.WriteSerializableInstance("DeltaLoadCondition", _deltaLoadCondition);
        }

        /// <summary>
        /// Deserialize the object's compound type members from the serialized object.
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable serialized;

            // When the entry is missing, the current delta is kept. After the default constructor,
            // that delta stays null.
            if (reader.ReadAndCreateInstance("DeltaLoadCondition", out serialized))
            {
                // An instance that is not a LoadCondition leaves the field null.
                _deltaLoadCondition = serialized as LoadCondition;
                // The constructor's subscription was made on a different object, or none was made
                // at all, so the handler must be attached to the newly read instance.
                if (_deltaLoadCondition != null)
                    _deltaLoadCondition.PersistableStateChanged += new EventHandler(_LoadCondition_PersistableStateChanged);
            }

        }


        #endregion
    }

}
