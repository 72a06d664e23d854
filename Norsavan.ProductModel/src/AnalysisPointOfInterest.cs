using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.ProductModel;
using System.ComponentModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;


namespace Norsavan.ProductModel
{
#if REPEATED_ENUMS // Repeats of LocalMotionType (LocalMotionIndex.cs) and SeakeepingEventType (SeakeepingEventType.cs), built once from there.
    /// <summary>
    /// Flags: a point may request several motion outputs at once, for example Displacement |
    /// Acceleration = 5.
    /// </summary>
    [Flags]
    public enum LocalMotionType
    {
        None = 0,
        Displacement = 1,
        Velocity = 2,
        Acceleration = 4,
        AccelerationBody = 8,
        RelativeDisplacementZ = 16,
        RelativeVelocityZ = 32,
    }

    [Flags]
    public enum SeakeepingEventType
    {
        None = 0,
        WaveImpact = 1,
        BowEmergence = 2,
        SternSlam = 4,
        TotalDeckSubmergence = 8,
        SternEmergence = 16,
        Slamming = 32,
        RotorImmersion = 64,
        LateralMII = 128,
        LongitudinalMII = 256,

    }

#endif
    [Flags]
    public enum DynamicAnalysisOptions
    {
        None = 0,
        CalculateDynamics = 1,
        MotionInducedInterruption = 2,
        /// <summary>
        /// Setting this option also enables the motion-induced interruption calculation.
        /// </summary>
        GlobalAccelerationMsi = 4, // includes MotionInducedInterruption
        SeakeepingEvents = 8,
    }
    public enum AdaptiveQuadratureEstimationOptions
    {
        /// <summary>
        /// No Adaptive Quadrature; evaluate at existing POI only
        /// </summary>
        None = 0,
        /// <summary>
        /// This should only be used if adaptive quadrature is requested by
        /// the solver but the POI loader is supposed to return points that
        /// cover the wetted conditions exactly.  This is tricky as it is
        /// difficult to make this occur without significantly overestimating
        /// the number of needed points, thus causing an undesired expense in
        /// computational effort.
        /// </summary>
        Exact = 1,
        LengthBased = 2,
        /// <summary>
        /// Centroid only approximation is not suggest for any analysis
        /// </summary>
        CentroidOnly = 3,
        /// <summary>
        /// New Points of interest are place at the centroid of each line segment,
        /// offset down by half the wetted length.
        /// </summary>
        Centroid = 4,
    }
    public partial interface IStabilityPointOfInterest : IAnalysisPointOfInterest
    {
        void Evaluate(IState state, IEnumerable<IEnvironment> environments);
        void Evaluate(IState state, IEnumerable<IEnvironment> environments, out IState poiState);
    }

    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class AnalysisPointOfInterest : PointOfInterest , IStabilityPointOfInterest
    {
        /// <summary>
        /// Holds one Guid per motion type so that repeated GetDescriptor calls return the same
        /// channel identity; it is persisted with the point.
        /// </summary>
        private Dictionary<LocalMotionType, Guid> _descriptorGuid = new Dictionary<LocalMotionType, Guid>();
        private bool _addGravity;
        private bool _reversePolarity;
        private bool _isDownflooding;
        private LocalMotionType _motionFlags;
        private SeakeepingEventType _eventFlags;
        private double _miiCtLateral;
        private double _miiCtLongitudinal;
        private double _msiExposureHours;
        private bool _calculate;


        public AnalysisPointOfInterest() : base()
        {
            _addGravity = true;
            _reversePolarity = false;
            _isDownflooding = false;
            // The defaults are 0.25 for lateral tipping, 0.17 for longitudinal tipping and 4 hours
            // of exposure; every constructor repeats them.
            _miiCtLateral = .25;
            _miiCtLongitudinal = .17;
            _msiExposureHours = 4;
            _calculate = true;
        }
        
        public AnalysisPointOfInterest (string name, Point3DVal point, bool addGravity = true, bool reversePolarity=false, bool isDownflooding = false)
            : base (name, point)
        {
            _addGravity = addGravity;
            _reversePolarity = reversePolarity;
            _motionFlags = LocalMotionType.None;
            _eventFlags = SeakeepingEventType.None;
            _isDownflooding = isDownflooding;
            _miiCtLateral = .25;
            _miiCtLongitudinal = .17;
            _msiExposureHours = 4;
            _calculate = true;
        }

        public AnalysisPointOfInterest (string name, Point3DVal point, LocalMotionType mot, SeakeepingEventType ske, bool addGravity = true, bool reversePolarity=false, bool isDownflooding = false)
            : base(name, point)
        {
            _addGravity = addGravity;
            _reversePolarity = reversePolarity;
            _motionFlags = mot;
            _isDownflooding = isDownflooding;
            _eventFlags = ske;
            _miiCtLateral = .25;
            _miiCtLongitudinal = .17;
            _msiExposureHours = 4;
            _calculate = true;
        }

        /// <summary>
        /// The copy constructor does not copy the descriptor Guid map, so a placed or transformed
        /// copy gets new channel Guids when asked.
        /// </summary>
        public AnalysisPointOfInterest (AnalysisPointOfInterest other) : base (other)
        {
            _motionFlags = other.MotionFlags;
            _eventFlags=other.EventFlags;
            _addGravity = other.UseAddedGravity;
            _reversePolarity = other.UseReversePolarity;
            _isDownflooding = other.IsDownflooding;
            _miiCtLateral = other.MiiCtLateral;
            _miiCtLongitudinal = other.MiiCtLongitudinal;
            _msiExposureHours = other.MsiExposureHours;
            _calculate = other._calculate;
        }

        [DisplayName("Calculate")]
        [Category("Point of Interest Parameters")]
        [Description("The flag indicating whether whether or not to include this point of interest in stability calculations.")]
        [PropertyOrder(13)]
        public bool Calculate
        {
            get { return _calculate; }
            set 
            {
                _calculate = value;
                RaiseNotifyPersistablePropertyChanged("Calculate");
            }
        }

        
        [DisplayName("Downflooding")]
        [Category("Point of Interest Parameters")]
        [Description("The flag indicating whether downflooding will occur if this point is below the free surface.")]
        [PropertyOrder(12)]
        public bool IsDownflooding
        {
            get { return _isDownflooding; }
            set 
            {
                _isDownflooding = value;
                RaiseNotifyPersistablePropertyChanged("IsDownflooding");
            }
        }

        [DisplayName("Use Added Gravity")]
        [Category("Point of Interest Parameters")]
        [Description("The flag indicating whether gravity is being added to the analysis point accelerations.")]
        [PropertyOrder(10)]
        public bool UseAddedGravity
        {
            get { return _addGravity; }
            set
            {
                _addGravity = value;
                RaiseNotifyPersistablePropertyChanged("UseAddedGravity");
            }
        }


        [DisplayName("Use Reverse Polarity")]
        [Category("Point of Interest Parameters")]
        [Description("The flag indicating to reverse the polarity of the analysis point accelerations.")]
        [PropertyOrder(11)]
        public bool UseReversePolarity
        {
            get { return _reversePolarity; }
            set
            {
                _reversePolarity = value;
                RaiseNotifyPersistablePropertyChanged("UseReversePolarity");
            }
        }

      /// <summary>
      /// Returns a placed copy and leaves this point unchanged.
      /// </summary>
      public override IGeometry GetPlacedGeometry (IAxis2Placement axis2Placement)
	    {
		    if (axis2Placement == null)
		    {
			    throw new ArgumentNullException ("Null axis2placement");
		    }
            AnalysisPointOfInterest poi = new AnalysisPointOfInterest (this);
            poi.Place (axis2Placement);
            return poi;
	    }

		public override IGeometry GetTransformedGeometry (ITransformation transformation)
	    {
		    if (transformation == null)
		    {
			    throw new ArgumentNullException ("Null transformation");
		    }
            AnalysisPointOfInterest poi = new AnalysisPointOfInterest(this);
            poi.Transform (transformation);
            return poi;
	    }


        [DisplayName("Motion Flags")]
        [Category("Point of Interest Parameters")]
        [Description("The xor'd combinations of local motion flags.")]
        [PropertyOrder(12)]
        public LocalMotionType MotionFlags
        {
            get { return _motionFlags; }
            
        }

        /// <summary>
        /// Passing None clears every flag; any other value is ORed into the flags already set.
        /// </summary>
        public void SetMotionFlag(LocalMotionType flag)
        {
            if (_motionFlags==LocalMotionType.None && flag!=LocalMotionType.None)
            {
                _motionFlags = flag;
            }
            else if (flag!=LocalMotionType.None)
            {
                _motionFlags = _motionFlags | flag;
            }
            else if (flag == LocalMotionType.None)
            {
                _motionFlags = LocalMotionType.None;
            }
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Passing None does nothing here, unlike SetMotionFlag, where None clears everything.
        /// </summary>
        public void ClearMotionFlag(LocalMotionType flag)
        {
            if (flag==LocalMotionType.None)
            { 
                return; 
            }
            _motionFlags = (_motionFlags & ~flag);

            RaiseNotifyPersistableStateChanged();
        }



        [DisplayName("Event Flags")]
        [Category("Point of Interest Parameters")]
        [Description("The xor'd combinations of seakeeping event flags.")]
        [PropertyOrder(13)]
        public SeakeepingEventType EventFlags
        {
            get { return _eventFlags; }

        }

        [DisplayName("MII Lateral Tipping Coefficient")]
        [Category("Point of Interest Parameters")]
        [Description("The lateral tipping coefficient used in MotionInducedInterruption calculations.")]
        [PropertyOrder(14)]
        public double MiiCtLateral
        {
            get { return _miiCtLateral; }
            set 
            {
                // A negative value is ignored without any notice, and the old value stays.
                if (value < 0) return;
                _miiCtLateral = value;
                RaiseNotifyPersistablePropertyChanged("MiiCtLateral");
            }
        }

        [DisplayName("MII Longitudinal Tipping Coefficient")]
        [Category("Point of Interest Parameters")]
        [Description("The longitudinal tipping coefficient used in MotionInducedInterruption calculations.")]
        [PropertyOrder(15)]
        public double MiiCtLongitudinal
        {
            get { return _miiCtLongitudinal; }
            set 
            {
                if (value < 0) return;
                _miiCtLongitudinal = value;
                RaiseNotifyPersistablePropertyChanged("MiiCtLongitudinal");
            }
        }

        [DisplayName("MSI exposure time in hours")]
        [Category("Point of Interest Parameters")]
        [Description("The exposure time used to calculate the MotionSicknessIncidence index.")]
        [PropertyOrder(16)]
        public double MsiExposureHours
        {
            get { return _msiExposureHours; }
            set 
            {
                if (value < 0) return;
                _msiExposureHours = value;
                RaiseNotifyPersistablePropertyChanged("MsiExposureHours");
            }
        }




        /// <summary>
        /// Passing None first clears the flags; ORing None afterwards leaves them at None.
        /// </summary>
        public void SetEventFlag(SeakeepingEventType flag)
        {
            if (flag==SeakeepingEventType.None)
            {
                _eventFlags = flag;
            }
             _eventFlags = _eventFlags | flag;

            RaiseNotifyPersistableStateChanged();
        }

        public void ClearEventFlag(SeakeepingEventType flag)
        {
            if (flag==SeakeepingEventType.None)
            {
                return;
            }
            _eventFlags = (_eventFlags & ~flag);

            RaiseNotifyPersistableStateChanged();
        }


        /// <summary>
        /// The Guid for a motion type is created the first time it is asked for and kept
        /// afterwards. A combined or None flag still gets a Guid stored, but null is returned.
        /// </summary>
        public IVariableDescriptor GetDescriptor(LocalMotionType drt)
        {
            Guid g;
            if (!_descriptorGuid.TryGetValue(drt, out g))
            {
                g = System.Guid.NewGuid();
                _descriptorGuid.Add(drt, g);
            }

            switch(drt)
            {
                case LocalMotionType.Displacement:
                    return new StateVariableDescriptor(g, "Point " + this.Name + " - PositionWorld", Extent1d.Open, new UnitAttribute(BaseDimension.Length));                    
                case LocalMotionType.Velocity:
                    return new StateVariableDescriptor(g, "Point " + this.Name + " - VelocityWorld", Extent1d.Open, new UnitAttribute(DerivedDimension.VelocityLinear));                    
                case LocalMotionType.Acceleration:
                    return new StateVariableDescriptor(g, "Point " + this.Name + " - AccelerationWorld", Extent1d.Open, new UnitAttribute(DerivedDimension.AccelerationLinear));
                case LocalMotionType.AccelerationBody:
                    return new StateVariableDescriptor(g, "Point " + this.Name + " - AccelerationBody", Extent1d.Open, new UnitAttribute(DerivedDimension.AccelerationLinear));                    
                case LocalMotionType.RelativeDisplacementZ:
                    return new StateVariableDescriptor(g, "Point " + this.Name + " - RelativeDisplacement", Extent1d.Open, new UnitAttribute(BaseDimension.Length));                    
                case LocalMotionType.RelativeVelocityZ:
                    return new StateVariableDescriptor(g, "Point " + this.Name + " - RelativeVelocity", Extent1d.Open, new UnitAttribute(DerivedDimension.VelocityLinear));                    
            }

            return null;

        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteGenericDictionary<LocalMotionType, Guid>("DescriptorGuids", _descriptorGuid);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            reader.ReadGenericDictionary<LocalMotionType, Guid>("DescriptorGuids", _descriptorGuid);
        }
        /// <summary>
        /// The key names must match SerializeSimpleTypeMembers. The order also matters if the
        /// reader is sequential.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue<bool>("AddGravity", out _addGravity);
            reader.ReadValue<bool>("ReversePolarity", out _reversePolarity);
            reader.ReadValue<double>("MiiCtLateral", out _miiCtLateral);
            reader.ReadValue<double>("MiiCtLongitudinal", out _miiCtLongitudinal);
            reader.ReadValue<double>("MsiExposureHours", out _msiExposureHours);
            reader.ReadValue<LocalMotionType>("MotionFlags", out _motionFlags);
            reader.ReadValue<SeakeepingEventType>("EventFlags", out _eventFlags);
            reader.ReadValue<bool>("IsDownflooding", out _isDownflooding);
            reader.ReadValue<bool>("Calculate", out _calculate);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue<bool>("AddGravity", _addGravity);
            writer.WriteValue<bool>("ReversePolarity", _reversePolarity);
            writer.WriteValue<double>("MiiCtLateral", _miiCtLateral);
            writer.WriteValue<double>("MiiCtLongitudinal", _miiCtLongitudinal);
            writer.WriteValue<double>("MsiExposureHours", _msiExposureHours);
            writer.WriteValue<LocalMotionType>("MotionFlags", _motionFlags);
            writer.WriteValue<SeakeepingEventType>("EventFlags", _eventFlags);
            writer.WriteValue<bool>("IsDownflooding", _isDownflooding);
            writer.WriteValue<bool>("Calculate", _calculate);
        }
        public override bool Equals (object obj)
        {
            return Equals (obj as AnalysisPointOfInterest);
        }
        /// <summary>
        /// Equal points also produce equal hashes, because the hash uses name, location and flags,
        /// which include what Equals compares.
        /// </summary>
        public override int GetHashCode ()
	    {
		    return this.GetType().GetHashCode()^Name.GetHashCode ()^
			    Location.X.GetHashCode ()^Location.Y.GetHashCode ()^Location.Z.GetHashCode ()^
			    MotionFlags.GetHashCode()^EventFlags.GetHashCode();
	    }
        public bool Equals (AnalysisPointOfInterest other)
        {
			// Two points that differ only in gravity, polarity or MII/MSI settings still compare
			// as equal.
			return base.Equals(other) && MotionFlags == other.MotionFlags && EventFlags == other.EventFlags;
        }

        /// <summary>
        /// The result is written to a fresh state, so the caller's state is not changed; the
        /// overload below writes into the given state.
        /// </summary>
        public void Evaluate(IState state, IEnumerable<IEnvironment> environments, out IState poiState)
        {
            poiState = new State();
             AnalyzePointsOfInterest.Evaluate(state as IDynamicState, environments, this, poiState);
        }
        public void Evaluate (IState state, IEnumerable<IEnvironment> environments)
        {
             AnalyzePointsOfInterest.Evaluate(state as IDynamicState, environments, this, state);
        }
    }
}
