using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// An EulerStaticState class combines the state characteristics of a static object.  A static object
    ///  has no internal degrees of freedom.
    /// 
    /// It supports nine independently variable parameters:
    /// X, Y, Z : Defines the position of the object in space
    /// Phi,Theta,Psi : Defines the orientation of the object in space
    /// CenterOfMass : Specifies the position of the center of mass in object (body) coordinates.
    /// </summary>
    public class EulerStaticState : State,  IStaticState
    {
        /// <summary>
        /// Upper bound of the Phi and Psi extents; the range is (-2π, 2π), so the same attitude can
        /// be reached by two values differing by 2π.
        /// </summary>
        private static double twoPI = 2 * System.Math.PI;

        #region Center of Mass

        /// <summary>
        /// The following variables are computed from *CenterOfMass*.  Literally, the centerOfMass
        /// is an offset (from the origin of the body/object) which locates the center of mass of the object
        /// in body coordinates.  The location of the cg in world coordinates moves along with the rotations of
        /// the object, but not in the (x,y,z) later.  Because the centerOfMass is defined in terms of body
        /// coordinates, rotations about the (x,y,z) preserve the definition.
        /// A definition in terms of world coordinates would not be preserved; X,Y,Z is the pivot point for the rotation.
        /// </summary>
        protected Vector3DVal _centerOfMass;
        /// <summary>
        /// Defines the placement of the body coordinate axes (E1, E2, E3) in the world reference frame (X, Y, Z)
        /// </summary>
        protected Axis2Placement _centerOfMassToWorld = new Axis2Placement();
        /// <summary>
        /// Defines the placement of the world reference frame coordinaes (X, Y, Z) in the body coordinate (E1, E2, E3)
        /// </summary>
        [NoAutoInitialize]
        protected Axis2Placement _worldToCenterOfMass = new Axis2Placement();

        /// <summary>
        /// Origin of the body frame, placed at -CenterOfMass from the center-of-mass frame; with
        /// CenterOfMass (1,0,0) and identity rotation at X=5, the body origin sits at world X=4.
        /// </summary>
        protected Axis2Placement _bodyToWorld = new Axis2Placement();
        /// <summary>
        /// Kept equal to the inverse of _bodyToWorld by ComputeBodyToWorldPlacement and by
        /// deserialization; no events are subscribed on it.
        /// </summary>
        [NoAutoInitialize]
        protected Axis2Placement _worldToBody = new Axis2Placement();
        #endregion

        /// <summary>
        /// Defines the placement of the maneuvering coordinate frame (roughly aligned with flight direction) in 
        /// world coordinates.
        /// </summary>
        protected Axis2Placement _maneuveringToWorld = new Axis2Placement();

        #region Constructors

        /// <summary>
        /// Constructs an unplaced object.
        /// </summary>
        public EulerStaticState()
        {
            // Setup the state vector descriptors
            List<IStateVariableDescriptor> stateVariableDescriptors = new List<IStateVariableDescriptor>();
            // The order X, Y, Z, Phi, Theta, Psi fixes indices 0 to 5, which the accessors and
            // DegreesOfFreedom read by position.
            stateVariableDescriptors.Add(new StateVariableDescriptor(XDescriptorGuid, "X", Extent1d.Open, new Framework.UnitAttribute(BaseDimension.Length), null));
            stateVariableDescriptors.Add(new StateVariableDescriptor(YDescriptorGuid, "Y", Extent1d.Open, new Framework.UnitAttribute(BaseDimension.Length), null));
            stateVariableDescriptors.Add(new StateVariableDescriptor(ZDescriptorGuid, "Z", Extent1d.Open, new Framework.UnitAttribute(BaseDimension.Length), null));
            stateVariableDescriptors.Add(new StateVariableDescriptor(PhiDescriptorGuid, "Phi", new Extent1d(-twoPI, twoPI), new Framework.UnitAttribute(DerivedDimension.Angle), null));
            // Theta is limited to ±π/2 because the Z-Y-X rotation order below degenerates when
            // pitch reaches ±π/2.
            stateVariableDescriptors.Add(new StateVariableDescriptor(ThetaDescriptorGuid, "Theta", new Extent1d(-System.Math.PI / 2.0, System.Math.PI / 2.0), new Framework.UnitAttribute(DerivedDimension.Angle), null));
            stateVariableDescriptors.Add(new StateVariableDescriptor(PsiDescriptorGuid, "Psi", new Extent1d(-twoPI, twoPI), new Framework.UnitAttribute(DerivedDimension.Angle), null));

            // Now create the state variables (initialized to zero for all values that have an indeterminate initial value)
            foreach (IStateVariableDescriptor descriptor in stateVariableDescriptors)
            {
                // Every variable starts at 0.0, so a new state sits at the world origin with zero
                // angles.
                _stateVariables.Add(new StateVariable(descriptor, 0.0, true));
            }

            // Subscribes only after the placements exist; the placements are not recomputed here,
            // so they stay identity until a setter or Update runs.
            SubscribeEvents();
        }


        /// <summary>
        /// Constructs an unplaced object with the given center of mass (in body coordinates).
        /// </summary>
        public EulerStaticState(Vector3DVal centerOfMass)
        {
            // Setup the state vector descriptors
            List<IStateVariableDescriptor> stateVariableDescriptors = new List<IStateVariableDescriptor>();
            stateVariableDescriptors.Add(new StateVariableDescriptor(XDescriptorGuid, "X", Extent1d.Open, new Framework.UnitAttribute(BaseDimension.Length), null));
            stateVariableDescriptors.Add(new StateVariableDescriptor(YDescriptorGuid, "Y", Extent1d.Open, new Framework.UnitAttribute(BaseDimension.Length), null));
            stateVariableDescriptors.Add(new StateVariableDescriptor(ZDescriptorGuid, "Z", Extent1d.Open, new Framework.UnitAttribute(BaseDimension.Length), null));
            stateVariableDescriptors.Add(new StateVariableDescriptor(PhiDescriptorGuid, "Phi", new Extent1d(-twoPI, twoPI), new Framework.UnitAttribute(DerivedDimension.Angle), null));
            stateVariableDescriptors.Add(new StateVariableDescriptor(ThetaDescriptorGuid, "Theta", new Extent1d(-System.Math.PI / 2.0, System.Math.PI / 2.0), new Framework.UnitAttribute(DerivedDimension.Angle), null));
            stateVariableDescriptors.Add(new StateVariableDescriptor(PsiDescriptorGuid, "Psi", new Extent1d(-twoPI, twoPI), new Framework.UnitAttribute(DerivedDimension.Angle), null));

            // Now create the state variables (initialized to zero for all values that have an indeterminate initial value)
            foreach (IStateVariableDescriptor descriptor in stateVariableDescriptors)
            {
                _stateVariables.Add(new StateVariable(descriptor, 0.0, true));
            }

            // Assigned directly rather than through the CenterOfMass setter, so no property
            // change event is raised during construction; the placements are computed here.
            _centerOfMass = centerOfMass;
            ComputeBodyToWorldPlacement();

            SubscribeEvents();
        }

        /// <summary>
        /// Copy constructor; the center of mass is taken first so that Update, which recomputes the
        /// placements, uses it.
        /// </summary>
        public EulerStaticState(IStaticState other)
            : base(other)
        {
            _centerOfMass = other.CenterOfMass;
            Update(other);

            SubscribeEvents();
        }

        #endregion

        #region Events 

        /// <summary>
        /// Relays changes of the three placements that are serialized; the inverse placements are
        /// derived and not watched.
        /// </summary>
        protected virtual void SubscribeEvents()
        {
            _centerOfMassToWorld.PersistableStateChanged += OnPersistableStateChanged;
            _bodyToWorld.PersistableStateChanged += OnPersistableStateChanged;
            _maneuveringToWorld.PersistableStateChanged += OnPersistableStateChanged;
        }

        protected virtual void UnsubscribeEvents()
        {
            _centerOfMassToWorld.PersistableStateChanged -= OnPersistableStateChanged;
            _bodyToWorld.PersistableStateChanged -= OnPersistableStateChanged;
            _maneuveringToWorld.PersistableStateChanged -= OnPersistableStateChanged;
        }

        protected void OnPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        #endregion

        #region Derived quantity calculations


        /// <summary>
        /// Updates the axis placement of the parent and child objects
        /// </summary>
        public void ComputeBodyToWorldPlacement()
        {
            // Resets to identity first because RotateAboutAxis and Translate accumulate onto the
            // current value.
            _centerOfMassToWorld.Value = AffineMatrix3DVal.Identity;
            // Apply rotations in a specific order (applying rotations in a different order would result in a different solution).
            // First, rotate about the Z-axis.
            _centerOfMassToWorld.RotateAboutAxis(Psi, Vector3DVal.UnitZ);
            // Now apply rotation about the  Y1 axis.  Y1 is obtained by locating the Y axis (that is transformed by Psi in the above).
            _centerOfMassToWorld.RotateAboutAxis(Theta, _centerOfMassToWorld.YAxis);
            // Now apply rotation about the X2 axis.  X2 is obtained by locating the X axis (that is transformed by Psi and Theta in the above).
            _centerOfMassToWorld.RotateAboutAxis(Phi, _centerOfMassToWorld.XAxis);
            // Finally, translate reference point
            _centerOfMassToWorld.Translate(X, Y, Z);

            // Prepends a translation by -CenterOfMass in body coordinates, so the body origin is
            // offset from the pivot (X, Y, Z) and rotates with it.
            _bodyToWorld.Value = AffineMatrix3DVal.CreateTranslation(-_centerOfMass.X, -_centerOfMass.Y, -_centerOfMass.Z) * _centerOfMassToWorld.Value;
            // Inverses must follow the forward placements, or world-to-body queries would use
            // stale rotations.
            _worldToCenterOfMass.Value = _centerOfMassToWorld.Value.Inverse;
            _worldToBody.Value = _bodyToWorld.Value.Inverse;

            // Raised even when no value changed, because each setter and Update calls this
            // unconditionally.
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Computes the axis placement that is defined by the velocity vector
        /// </summary>
        public void ComputeManeuveringToWorldPlacement()
        {
            // Velocity (in world coordinates) is the velocity of the body coordinate axis
            // E3 is our EarthPolar axis, so E3 x V is a good bet for a direction that defines a stable axis that's roughly aligned with the direction of maneuvering.
            Vector3DVal polarAxis = Vector3DVal.UnitZ;
            // Uses the center-of-mass X axis rotated into world coordinates; if that axis is
            // parallel to world Z the cross product is zero and the frame is degenerate.
            Vector3DVal flightAxis = polarAxis * CenterOfMassToWorld.XAxis;  // Take the cross product to compute this.  We're in World Coordinates, so we need to transform the X1 axis to World Coordinates.
            Vector3DVal initialWorldZ = flightAxis * polarAxis;            // The "Z" axis (for placement purposes) for the maneuvering coordinate system
            // Origin is the pivot Position, not the center of mass.
            _maneuveringToWorld.Value = new AffineMatrix3DVal(initialWorldZ, flightAxis, Position);

            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Recomputes only the body placements; the maneuvering placement has to be computed
        /// separately.
        /// </summary>
        public virtual void ComputeDerivedQuantities()
        {
            ComputeBodyToWorldPlacement();
        }
        #endregion

        #region DegreesOfFreedom

        /// <summary>
        /// Maps the first six state variables to IsComputed flags, in the X, Y, Z, Phi, Theta, Psi
        /// order.
        /// </summary>
        public virtual bool[] DegreesOfFreedom
        {
            get
            {
                bool[] dof = new bool[6];
                for (int index = 0; index < 6; index++)
                    dof[index] = _stateVariables[index].IsComputed;
                return dof;
            }
            set
            {
                // Exactly six entries are required; a null array throws before this check on
                // Length.
                if (value.Length != 6)
                    throw new IndexOutOfRangeException("Length of input vector must be 6.");
                for (int index = 0; index < 6; index++)
                    _stateVariables[index].IsComputed = value[index];
                RaiseNotifyPersistablePropertyChanged("DegreesOfFreedom");
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Copies the state vector and then the center of mass before recomputing placements, so
        /// both changes are reflected in one recompute.
        /// </summary>
        public override void Update(IState newState)
        {
            if (newState is IStaticState)
            {
                base.Update(newState.StateVector);
                if (newState is IStaticState)
                    CenterOfMass = (newState as IStaticState).CenterOfMass;
                ComputeDerivedQuantities();
                RaiseNotifyPersistableStateChanged();
            }
            else
                throw new ArgumentException("Expected an argument of type IStaticState.");
        }

        /// <summary>
        /// Placements are recomputed after every raw vector update, because setting values through
        /// base.Update skips the property setters.
        /// </summary>
        public override void Update(IList<double> stateVector)
        {
            base.Update(stateVector);
            
            ComputeDerivedQuantities();
            RaiseNotifyPersistableStateChanged();
        }
        #endregion

        #region Position and Orientation accessors

        public Point3DVal Position
        {
            get 
            {
                return new Point3DVal(X, Y, Z);
            }
        }

        /// <summary>
        /// This returns a Vector3DVal, where the X, Y, Z components are the *Euler angles* (NOT a conventional
        /// x,y,z position vector).
        /// </summary>
        public Vector3DVal Orientation
        {
            get
            {
                return new Vector3DVal(Phi, Theta, Psi);
            }
        }
        #endregion

        #region X, Y, Z


        /// <summary>
        /// Accessor for the world X, Y, Z coordinates of the Center of Mass.
        /// This is a conventional accessor, that updates the Axis2Placements after the underlying
        /// state variable has been updated.
        /// </summary>
        /// <value>x</value>
        public virtual double X
        {
            get
            {
                return _stateVariables[0].Value;
            }
            set
            {
                // Equal values are ignored, so no recompute or change notification is raised when
                // assigning the current value.
                if (_stateVariables[0].Value != value)
                {
                    _stateVariables[0].Value = value;
                    ComputeBodyToWorldPlacement();
                    RaiseNotifyPersistablePropertyChanged("X");
                }
            }
        }

        /// <summary>
        /// See X above
        /// </summary>
        public virtual double Y
        {
            get
            {
                return _stateVariables[1].Value;
            }
            set
            {
                if (_stateVariables[1].Value != value)
                {
                    _stateVariables[1].Value = value;
                    ComputeBodyToWorldPlacement();
                    RaiseNotifyPersistablePropertyChanged("Y");
                }
            }
        }

        /// <summary>
        /// See X above
        /// </summary>
        public virtual double Z
        {
            get
            {
                return _stateVariables[2].Value;
            }
            set
            {
                if (_stateVariables[2].Value != value)
                {
                    _stateVariables[2].Value = value;
                    ComputeBodyToWorldPlacement();
                    RaiseNotifyPersistablePropertyChanged("Z");
                }
            }
        }

        #endregion

        #region Phi, Theta, Psi

        /// <summary>
        /// Roll accessor
        /// </summary>
        /// <value>Phi.</value>
        public virtual double Phi
        {
            get
            {
                return _stateVariables[3].Value;
            }
            set
            {
                if (_stateVariables[3].Value != value)
                {
                    _stateVariables[3].Value = value;
                    ComputeBodyToWorldPlacement();
                    RaiseNotifyPersistablePropertyChanged("Phi");
                }
            }
        }

        /// <summary>
        /// Pitch accessor
        /// </summary>
        /// <value>Theta.</value>
        public virtual double Theta
        {
            get
            {
                return _stateVariables[4].Value;
            }
            set
            {
                if (_stateVariables[4].Value != value)
                {
                    _stateVariables[4].Value = value;
                    ComputeBodyToWorldPlacement();
                    RaiseNotifyPersistablePropertyChanged("Theta");
                }
            }
        }

        /// <summary>
        /// Yaw accessor
        /// </summary>
        /// <value>Psi.</value>
        public virtual double Psi
        {
            get
            {
                return _stateVariables[5].Value;
            }
            set
            {
                if (_stateVariables[5].Value != value)
                {
                    _stateVariables[5].Value = value;
                    ComputeBodyToWorldPlacement();
                    RaiseNotifyPersistablePropertyChanged("Psi");
                }
            }
        }

        #endregion

        #region Placements



        [System.ComponentModel.TypeConverter(typeof(AffineMatrix3DValConverter))]
        public AffineMatrix3DVal CenterOfMassToWorld
        {
            get
            {
                return _centerOfMassToWorld.Value;
            }
        }

        [System.ComponentModel.TypeConverter(typeof(AffineMatrix3DValConverter))]
        public AffineMatrix3DVal WorldToCenterOfMass
        {
            get
            {
                return _worldToCenterOfMass.Value;
            }
        }
        #endregion
        #region Center of Mass

        [System.ComponentModel.TypeConverter(typeof(Vector3dConverter))]
        public Vector3DVal CenterOfMass
        {
            get
            {
                return _centerOfMass;
            }
            set
            {
                // Changing the center of mass moves the body frame but not the pivot, so the
                // placements must be recomputed.
                if (value != _centerOfMass)
                {
                    _centerOfMass = value;
                    ComputeBodyToWorldPlacement();
                    RaiseNotifyPersistablePropertyChanged("CenterOfMass");
                }
            }
        }

        #endregion

        [System.ComponentModel.TypeConverter(typeof(AffineMatrix3DValConverter))]
        public AffineMatrix3DVal BodyToWorld
        {
            get
            {
                return _bodyToWorld.Value;
            }
        }

        [System.ComponentModel.TypeConverter(typeof(AffineMatrix3DValConverter))]
        public AffineMatrix3DVal WorldToBody
        {
            get
            {
                return _worldToBody.Value;
            }
        }
        #region Maneuvering axis
        [System.ComponentModel.TypeConverter(typeof(AffineMatrix3DValConverter))]
        public AffineMatrix3DVal ManeuveringToWorld
        {
            get
            {
                return _maneuveringToWorld.Value;
            }
        }

        #endregion
        #region Degrees of Freedom

        /// <summary>
        /// Enables or disables the degrees of freedom of the object.
        /// </summary>
        /// <param name="enabledList">If the entry for a given state variable is true, that variable is enabled (ie, IsComputed = true). Otherwise, the variable is disabled (ie, IsComputed = false).</param>
        public void EnableDegreesOfFreedom(IList<bool> enabledList)
        {
            if (null == enabledList)
                throw new ArgumentNullException("enabledList");
            if (enabledList.Count != 6)
                throw new IndexOutOfRangeException("The parameter 'enabledList' is required to have a count of six.");
            for (int index = 0; index < 6; index++)
            {
                _stateVariables[index].IsComputed = enabledList[index];
            }
        }


        #endregion
        #region Serialization


        /// <summary>
        /// Detaches from the old placements, since deserialization replaces the placement
        /// instances.
        /// </summary>
        public override void PreDeserialize()
        {
            base.PreDeserialize();
            UnsubscribeEvents();
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("CenterOfMass", out _centerOfMass);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable serializable = null;
            if (reader.ReadAndCreateInstance("BodyToWorld", out serializable))
            {
                _bodyToWorld = serializable as Axis2Placement;
                // Inverse is rebuilt from the loaded placement rather than stored, keeping the
                // pair consistent.
                _worldToBody = _bodyToWorld.Inverse;
            }
            if (reader.ReadAndCreateInstance("ManeuveringToWorld", out serializable))
            {
                _maneuveringToWorld = serializable as Axis2Placement;
            }
            if (reader.ReadAndCreateInstance("CenterOfMassToWorld", out serializable))
            {
                _centerOfMassToWorld = serializable as Axis2Placement;
                _worldToCenterOfMass = _centerOfMassToWorld.Inverse;
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("CenterOfMass", _centerOfMass);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Only the forward placements are written; the inverses are rebuilt on reading.
            writer.WriteSerializableInstance("BodyToWorld", _bodyToWorld);
            writer.WriteSerializableInstance("ManeuveringToWorld", _maneuveringToWorld);
            writer.WriteSerializableInstance("CenterOfMassToWorld", _centerOfMassToWorld);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Reattaches to the placement instances created during deserialization.
            SubscribeEvents();
        }
        #endregion

    }
}
