using System;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// This state extends the regular euler angle state by keeping track also of the center of flotation and its 
	/// transformation to world.
	/// </summary>
    public class EulerHydrostaticState : EulerStaticState 
	{
		#region Fields 
		#region Serialized Fields
        /// <summary> Member variable for the center of flotation. </summary>
        protected Vector3DVal _centerOfFlotation;
        /// <summary> Member variable for the center of flotation to world transformation. </summary>
        protected Axis2Placement _centerOfFlotationToWorld = new Axis2Placement();
        /// <summary> Member variable for the world to center of flotation transformation. </summary>
		protected Axis2Placement _worldToCenterOfFlotation = new Axis2Placement();
        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor. 
        /// </summary>
        public EulerHydrostaticState() 
		{
			// Constructors subscribe events last, after every field they touch has been set.
			SubscribeEvents();
		}

        /// <summary>
        /// Partial construction from the center of mass and the center of flotation.
        /// </summary>
        /// <param name="centerOfMass">The center of mass for this state.</param>
        /// <param name="centerOfFlotation">The center of flotation for this state.</param>
        public EulerHydrostaticState(Vector3DVal centerOfMass, Vector3DVal centerOfFlotation) : base(centerOfMass)
		{
            CenterOfFlotation = centerOfFlotation;
			SubscribeEvents();
        }

        /// <summary>
        /// Copy constructor, using any IStaticState to initialize.
        /// </summary>
        /// <param name="other">Another IStaticState from which this info should be generated.</param>
        public EulerHydrostaticState(IStaticState other) : base(other)
		{
            if (other is EulerHydrostaticState)
            {
                EulerHydrostaticState my_other = other as EulerHydrostaticState;
                // The backing field of the other state is read directly, which avoids its property
                // and change events.
                CenterOfFlotation = my_other._centerOfFlotation;
            }
            // Update fills in the base state and recomputes the flotation transforms, whatever
            // kind of state other is.
            Update(other);
			SubscribeEvents();
        }
        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Subscribe to necessary internal events.
        /// </summary>
        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            // Setup event processing for CoF properties
            _centerOfFlotationToWorld.PersistableStateChanged += OnPersistableStateChanged;
        }

        /// <summary>
        /// Stop looking for internally generated events.
        /// </summary>
        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            _centerOfFlotationToWorld.PersistableStateChanged -= OnPersistableStateChanged;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Quiet access to the center of flotation.
        /// </summary>
        [TypeConverter(typeof(Vector3dConverter))]
        public Vector3DVal CenterOfFlotation
		{
			get 
			{ 
				return _centerOfFlotation;
            }
			set 
			{
				// An equal value is ignored, so no recomputation or change notification happens.
				if (value != _centerOfFlotation)
				{
					_centerOfFlotation = value;
					// The transforms must be recomputed before notifying, so listeners see
					// consistent values.
					ComputeCenterOfFlotationToWorld();
                    this.RaiseNotifyPersistablePropertyChanged("CenterOfFlotation");
                }
            }
		}

        /// <summary>
        /// Gets the transformation from center of flotation to world.
        /// </summary>
        [TypeConverter(typeof(Axis2PlacementConverter))]
        public IAxis2Placement CenterOfFlotationToWorld
        {
            get { return _centerOfFlotationToWorld; }
        }

        /// <summary>
        /// Gets the transformation from world to center of flotation.
        /// </summary>
        [TypeConverter(typeof(Axis2PlacementConverter))]
        public IAxis2Placement WorldToCenterOfFlotation
        {
            get { return _worldToCenterOfFlotation; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Update the state using all supplied information.  We stipulate that the inherited update method
        /// must support a static force state.
        /// </summary>
        public override void Update(IState newState)
		{
            if (newState is IStaticState)
            {
                base.Update(newState);
                if (newState is EulerHydrostaticState)
                {
                    // The setter already recomputes the transforms when the value changes; the
                    // call after it covers changes in the base pose.
                    CenterOfFlotation = (newState as EulerHydrostaticState).CenterOfFlotation;
                }
                ComputeCenterOfFlotationToWorld();
                this.RaiseNotifyPersistableStateChanged();
            }
            else
            {
                throw new ArgumentException("Expected an argument of type IStaticState.");
            }
        }

        /// <summary>
        /// Compute all derived quantities.
        /// </summary>
        public override void ComputeDerivedQuantities()
		{
			base.ComputeDerivedQuantities();
			ComputeCenterOfFlotationToWorld();
		}

        /// <summary>
        /// This method serves to update the CenterOfFlotationToWorld property and
        /// fire a state changed event for this object.
        /// </summary>
		public void ComputeCenterOfFlotationToWorld()
		{
			// The flotation point is moved into world coordinates with the current body-to-world
			// pose, so this has to be recomputed whenever the pose changes.
			Point3DVal v = new Point3DVal(_centerOfFlotation) * _bodyToWorld.Value;
			// Only a translation is stored, so the flotation frame keeps the world's orientation.
			_centerOfFlotationToWorld.Value = AffineMatrix3DVal.CreateTranslation(v.X, v.Y, v.Z);
			// The inverse is kept alongside, so callers never have to invert the matrix
			// themselves.
			_worldToCenterOfFlotation.Value = _centerOfFlotationToWorld.Value.Inverse;
            this.RaiseNotifyPersistableStateChanged();
        }


        #region IFenleLioSerializable Members
        /// <summary>
        /// Prepares the instance to be deserialized.  In this case
        /// we need to unsubscribe to the events temporarily so they
        /// don't fire during deserialization.
        /// </summary>
        public override void PreDeserialize()
        {
            base.PreDeserialize();
            // Events are switched off while deserializing, because the placement objects may be
            // replaced; PostDeserialize subscribes again to whichever instances are present then.
            UnsubscribeEvents();
        }

        /// <summary>
        /// Overloaded from abstract base class.  This method only deserializes
        /// the member variables of simple types.
        /// </summary>
        /// <param name="reader">A FenleLio Simple Type Reader interface.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			reader.ReadValue("CenterOfFlotation", out _centerOfFlotation);			
		}

        /// <summary>
        /// Overloaded from abstract base class.  This method deserializes
        /// all members not deserialized by the DeserializeSimpleTypeMembers method.
        /// </summary>
        /// <param name="reader">A FenleLio Compound Type Reader interface.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable result;
            // Reconstruct the ToWorld transform.  The Event subscription will happen later.
            if (reader.ReadAndCreateInstance("CenterOfFlotationToWorld", out result))
                _centerOfFlotationToWorld = result as Axis2Placement;
            // Reconstruct the FromWorld transform.  The Event subscription will happen later.
            result = null;
            if (reader.ReadAndCreateInstance("WorldToCenterOfFlotation", out result))
                _worldToCenterOfFlotation = result as Axis2Placement;
        }

        /// <summary>
        /// Overloaded from abstract base class.  This method only serializes
        /// the member variables of simple types.
        /// </summary>
        /// <param name="writer">A FenleLio Simple Type Writer interface.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("CenterOfFlotation", _centerOfFlotation);
        }

        /// <summary>
        /// Overloaded from abstract base class.  This method serializes
        /// all members not serialized by the SerializeSimpleTypeMembers method.
        /// </summary>
        /// <param name="writer">A FenleLio Compound Type Writer interface.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("CenterOfFlotationToWorld", _centerOfFlotationToWorld);
            writer.WriteSerializableInstance("WorldToCenterOfFlotation", _worldToCenterOfFlotation);
        }

        /// <summary>
        /// Completes deserialization of the instance.  In this
        /// case we simply re-subscribe.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            SubscribeEvents();
        }
        #endregion // IFenleLioSerializable Members

        #endregion

    }
}
