namespace Norsavan.ProductModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using FenleLio.Framework;
    using FenleLio.Geometry;
    using FenleLio.Math;
    using FenleLio.ProductModel;
    using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

    #region EngineBase class

    /// <summary>
    /// Generic engine component
    /// </summary>
    [TypeConverterAttribute(typeof(SortedGlobalizedObjectConverter))]
    public class DieselEngine : EngineBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DieselEngine"/> class.
        /// </summary>
        public DieselEngine()
            : base(EngineType.Diesel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DieselEngine"/> class.
        /// </summary>
        /// <param name="dutyType">Duty type</param>
        public DieselEngine(DutyType dutyType)
            : base(EngineType.Diesel, dutyType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DieselEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        public DieselEngine(double ratedPower, double ratedSpeed)
            : base(EngineType.Diesel, DutyType.Unknown, ratedPower, ratedSpeed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DieselEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        public DieselEngine(double ratedPower, double ratedSpeed, string make, string model) 
            : base(EngineType.Diesel, DutyType.Unknown, ratedPower, ratedSpeed, make, model)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DieselEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        /// <param name="mass">The mass of the engine.</param>
        public DieselEngine(
            double ratedPower,
            double ratedSpeed,
            string make,
            string model,
            double mass)
            : base(EngineType.Diesel, DutyType.Unknown, ratedPower, ratedSpeed, make, model, mass)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DieselEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        /// <param name="mass">The mass of the engine.</param>
        /// <param name="engineSFC">The engine's specific fuel consumption curve</param>
        public DieselEngine(
            double ratedPower,
            double ratedSpeed,
            string make,
            string model,
            double mass,
            IDictionary<double, double> engineSFC)
            : base(EngineType.Diesel, DutyType.Unknown, ratedPower, ratedSpeed, make, model, mass, engineSFC)
        {
        }
    }

    /// <summary>
    /// Generic engine component
    /// </summary>
    [TypeConverterAttribute(typeof(SortedGlobalizedObjectConverter))]
    public abstract class EngineBase : ComponentBase, IEngine
    {
        /// <summary>
        /// Protected engine duty
        /// </summary>
        protected DutyType _engineDuty;

        /// <summary>
        /// Protected engine type
        /// </summary>
        protected EngineType _engineType;

        /// <summary>
        /// Protected rated power
        /// </summary>
        protected double _ratedPower;

        /// <summary>
        /// Protected rated speed in rpm
        /// </summary>
        protected double  _ratedSpeed;

        /// <summary>
        /// Protected engine make
        /// </summary>
        protected string _engineMake;

        /// <summary>
        /// Protected engine model
        /// </summary>
        protected string _engineModel;

        /// <summary>
        /// The specific fuel consumption (monotonic) function (power vs. weight flow)
        /// </summary>
        private ObservableDictionary<double, double> _engineSFC;

        /// <summary>
        /// The specific fuel consumption curve
        /// </summary>
        private BSpline1p<ValueControlPoint> _engineSFCCurve;

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineBase"/> class.
        /// </summary>
        public EngineBase()
        {
            _engineType = EngineType.Unknown;
            _engineDuty = DutyType.Unknown;
            _engineMake = string.Empty;
            _engineModel = string.Empty;
            _ratedPower = 0.0;
            _ratedSpeed = 0.0;
            _engineSFC = new ObservableDictionary<double, double>();
            // Every change to the table rebuilds the spline and reports the change, so the curve
            // is always derived from the dictionary and never edited directly.
            _engineSFC.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(EngineSFCCollectionChanged);
        }

        /// <summary>
        /// With degree 2, a table of fewer than three points leaves the curve null, and
        /// GetSFCAtPowerLevel then throws until enough points are added.
        /// </summary>
        void EngineSFCCollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
        {
            _engineSFCCurve = BuildSFCBSpline(2);
            RaiseNotifyPersistablePropertyChanged("SpecificFuelConsumption");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineBase"/> class.
        /// </summary>
        /// <param name="type">Engine type</param>
        public EngineBase(EngineType type)
        {
            _engineType = type;
            _engineDuty = DutyType.Unknown;
            _engineMake = string.Empty;
            _engineModel = string.Empty;
            _ratedPower = 0.0;
            _ratedSpeed = 0.0;
            _engineSFC = new ObservableDictionary<double, double>();
            _engineSFC.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(EngineSFCCollectionChanged);
        }

        /// <summary>
        /// Initializes a new instance of the EngineBase class.
        /// </summary>
        /// <param name="type">Engine type</param>
        /// <param name="engineDuty">Duty type</param>
        public EngineBase(EngineType type, DutyType engineDuty)
        {
            _engineType = type;
            _engineDuty = engineDuty;
            _engineMake = string.Empty;
            _engineModel = string.Empty;
            _ratedPower = 0.0;
            _ratedSpeed = 0.0;
            _engineSFC = new ObservableDictionary<double, double>();
            _engineSFC.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(EngineSFCCollectionChanged);
        }

        /// <summary>
        /// Initializes a new instance of the EngineBase class.
        /// </summary>
        /// <param name="type">Engine type</param>
        /// <param name="engineDuty">Duty type</param>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        public EngineBase(EngineType type, DutyType engineDuty, double ratedPower, double ratedSpeed)
        {
            _engineType = type;
            _engineDuty = engineDuty;
            _engineMake = string.Empty;
            _engineModel = string.Empty;
            _ratedPower = ratedPower;
            _ratedSpeed = ratedSpeed;
            _engineSFC = new ObservableDictionary<double, double>();
            _engineSFC.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(EngineSFCCollectionChanged);
        }

        /// <summary>
        /// Initializes a new instance of the EngineBase class.
        /// </summary>
        /// <param name="type">Engine type</param>
        /// <param name="engineDuty">Duty type</param>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        public EngineBase(EngineType type, DutyType engineDuty, double ratedPower, double ratedSpeed, string make, string model)
        {
            _engineType = type;
            _engineDuty = engineDuty;
            _engineMake = make;
            _engineModel = model;
            _ratedPower = ratedPower;
            _ratedSpeed = ratedSpeed;
            _engineSFC = new ObservableDictionary<double, double>();
            _engineSFC.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(EngineSFCCollectionChanged);
        }

        /// <summary>
        /// Initializes a new instance of the EngineBase class.
        /// </summary>
        /// <param name="type">Engine type</param>
        /// <param name="engineDuty">Duty type</param>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        /// <param name="mass">The mass of the engine.</param>
        public EngineBase(
            EngineType type,
            DutyType engineDuty,
            double ratedPower,
            double ratedSpeed,
            string make,
            string model,
            double mass)
        {
            _engineType = type;
            _engineDuty = engineDuty;
            _engineMake = make;
            _engineModel = model;
            _ratedPower = ratedPower;
            _ratedSpeed = ratedSpeed;
            Mass = mass;
            _engineSFC = new ObservableDictionary<double, double>();
            _engineSFC.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(EngineSFCCollectionChanged);
        }

        /// <summary>
        /// Initializes a new instance of the EngineBase class.
        /// </summary>
        /// <param name="type">Engine type</param>
        /// <param name="engineDuty">Duty type</param>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        /// <param name="mass">The mass of the engine.</param>
        /// <param name="engineSFC">The engine's SFC curve</param>
        public EngineBase(
            EngineType type,
            DutyType engineDuty,
            double ratedPower,
            double ratedSpeed,
            string make,
            string model,
            double mass,
            IDictionary<double, double> engineSFC)
        {
            _engineType = type;
            _engineDuty = engineDuty;
            _engineMake = make;
            _engineModel = model;
            _ratedPower = ratedPower;
            _ratedSpeed = ratedSpeed;
            Mass = mass;
            // The entries are copied into a new observable dictionary. Because the handler is
            // attached afterwards, the curve is built here directly from the copied table.
            _engineSFC = new ObservableDictionary<double, double>(engineSFC);
            _engineSFC.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(EngineSFCCollectionChanged);
            _engineSFCCurve = BuildSFCBSpline(2);
        }

        #region IEngine Members

        /// <summary>
        /// Gets the engine duty
        /// </summary>
        [DisplayName("Engine Duty Type")]
        [CategoryAttribute("Engine Parameters")]
        [DescriptionAttribute("The duty type of engine.")]
        [PropertyOrder(1)]
        public DutyType EngineDuty 
        {
            get
            {
                return _engineDuty;
            }
        }

        /// <summary>
        /// Gets the engine type
        /// </summary>
        [DisplayName("Engine Type")]
        [CategoryAttribute("Engine Parameters")]
        [DescriptionAttribute("The type of engine.")]
        [PropertyOrder(1)]
        public EngineType EngineType 
        {
            get
            {
                return _engineType;
            }
        }

        /// <summary>
        /// Gets the make of the engine
        /// </summary>
        [DisplayName("Engine Make")]
        [CategoryAttribute("Engine Parameters")]
        [DescriptionAttribute("The make of engine.")]
        [PropertyOrder(2)]
        public string EngineMake 
        { 
            get
            {
                return _engineMake;
            }
        }

        /// <summary>
        /// Gets the model number of the engine
        /// </summary>
        [DisplayName("Engine Model")]
        [CategoryAttribute("Engine Parameters")]
        [DescriptionAttribute("The model of engine.")]
        [PropertyOrder(3)]
        public string EngineModel
        {
            get
            {
                return _engineModel;
            }
        }

        /// <summary>
        /// Gets the power the engine provides at its manufacturer's ratings.
        /// </summary>
        [TypeConverter(typeof(UnitConverter))]
        [UnitAttribute(DerivedDimension.Power)]
        [DisplayName("Rated Power")]
        [CategoryAttribute("Engine Parameters")]
        [DescriptionAttribute("The engine's rated output.")]
        [PropertyOrder(4)]
        public double RatedPower 
        {
            get
            {
                return _ratedPower;
            }
            set
            {
                if (_ratedPower != value)
                {
                    _ratedPower = value;
                    RaiseNotifyPersistablePropertyChanged("RatedPower");
                }
            }
        }

        /// <summary>
        /// Gets the rotational speed the engine provides at its manufacturer's ratings.
        /// </summary>
        [TypeConverter(typeof(UnitConverter))]
        [UnitAttribute(DerivedDimension.RotationalFrequency)]
        [DisplayName("Rated Speed")]
        [CategoryAttribute("Engine Parameters")]
        [DescriptionAttribute("The engine's rated rotational freqency.")]
        [PropertyOrder(5)]
        public double RatedSpeed 
        { 
            get
            {
                return _ratedSpeed;
            }
            set
            {
                if (_ratedSpeed != value)
                {
                    _ratedSpeed = value;
                    RaiseNotifyPersistablePropertyChanged("RatedSpeed");
                }
            }
        }

        /// <summary>
        /// Gets the curve of specific fuel consumption which correlates power vs. weight flow.
        /// </summary>
        public IDictionary<double, double> SpecificFuelConsumption
        {
            get
            {
                return _engineSFC;
            }
        }

        /// <summary>
        /// Gets the Specific Fuel Consumption in kg/W*sec
        /// </summary>
        /// <param name="percentPower">Engine power output percentage.</param>
        /// <returns>The Specific Fuel Consumption in kg/W*sec</returns>
        public double GetSFCAtPowerLevel(double percentPower)
        {
            double ans = 0.0;

            // A null curve means the table never held more than degree points after a change was
            // raised.
            if (_engineSFCCurve == null)
            {
                throw new ArgumentNullException("Specific Fuel Consumption curve is not defined.");
            }

            // Returns 0 when Evaluate gives no point, so callers cannot tell a zero consumption
            // from a failed evaluation.
            ValueControlPoint pctPowerCP = _engineSFCCurve.Evaluate(percentPower, true);
            if (pctPowerCP != null)
            {
                ans = pctPowerCP.Value;
            }

            return ans;
        }

        /// <summary>
        /// Needs more keys than the degree; for degree 2 that means at least three points,
        /// otherwise it returns null.
        /// </summary>
        internal BSpline1p<ValueControlPoint> BuildSFCBSpline(int degree)
        {
            if (_engineSFC.Keys.Count <= degree)
            {
                return null;
            }

            // The knot and value arrays must line up, so both depend on the dictionary's Keys and
            // Values enumerating in the same order.
            double[] knots = new double[_engineSFC.Keys.Count];
            IList<ValueControlPoint> values = new List<ValueControlPoint>();
            // The loop variable holds consumption values, not keys; each value is paired with the
            // knot at the same position.
            foreach (double key in _engineSFC.Values)
            {
                values.Add(new ValueControlPoint(key));
            }

            _engineSFC.Keys.CopyTo(knots, 0);

            // The start end condition is Best with a zero control point, and the finish end
            // condition is Flat.
            return new BSpline1p<ValueControlPoint>
                (degree, 
                BSplineEndCondition.Best, 
                new ValueControlPoint(0.0), 
                knots, 
                values, 
                BSplineEndCondition.Flat, 
                new ValueControlPoint());
        }
        #endregion

        #region IFenleLioSerializable implementation

        /// <summary>
        /// Writer serialization of basic members to the output stream
        /// </summary>
        /// <param name="writer">The writer to use.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // These key names must match the reads in DeserializeSimpleTypeMembers exactly, or the
            // values are lost on load.
            writer.WriteValue<DutyType>("DutyType", _engineDuty);
            writer.WriteValue<EngineType>("EngineType", _engineType);
            writer.WriteValue("EngineMake", _engineMake);
            writer.WriteValue("EngineModel", _engineModel);
            writer.WriteValue("RatedPower", _ratedPower);
            writer.WriteValue("RatedSpeed", _ratedSpeed);
        }

        /// <summary>
        /// Writer serialization of compound members to the output stream
        /// </summary>
        /// <param name="writer">The writer to use.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The table is saved as its raw points; the spline is not saved and is rebuilt from
            // these points.
            SerializationHelper.WriteGenericDictionary<double, double>(writer, "SFCCurve", _engineSFC);
        }

        /// <summary>
        /// Reads serialization of basic members.
        /// </summary>
        /// <param name="reader">The reader to use.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            DutyType tmpDutyVar;
            // Every read keeps the current value when its key is missing, so partial saves load
            // onto the constructor defaults.
            if (reader.ReadValue<DutyType>("DutyType", out tmpDutyVar))
            {
                _engineDuty = tmpDutyVar;
            }

            EngineType tmpEngineVar;
            if (reader.ReadValue<EngineType>("EngineType", out tmpEngineVar))
            {
                _engineType = tmpEngineVar;
            }

            string tmpStrVar;
            if (reader.ReadValue("EngineMake", out tmpStrVar))
            {
                _engineMake = tmpStrVar;
            }

            if (reader.ReadValue("EngineModel", out tmpStrVar))
            {
                _engineModel = tmpStrVar;
            }

            double tmpDblVar;
            if (reader.ReadValue("RatedPower", out tmpDblVar))
            {
                _ratedPower = tmpDblVar;
            }

            if (reader.ReadValue("RatedSpeed", out tmpDblVar))
            {
                _ratedSpeed = tmpDblVar;
            }
        }

        /// <summary>
        /// Reads serialization of compound members.
        /// </summary>
        /// <param name="reader">The reader to use.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // Clearing first stops loaded points from merging with the existing ones. The clear
            // and each added point go through the change handler, so the curve is rebuilt as the
            // table is filled.
            _engineSFC.Clear();
            SerializationHelper.ReadGenericDictionary<double, double>(reader, "SFCCurve", _engineSFC);
        }

        #endregion
    }

    /// <summary>
    /// Generic gasoline engine component
    /// </summary>
    [TypeConverterAttribute(typeof(SortedGlobalizedObjectConverter))]
    public class GasolineEngine : EngineBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GasolineEngine"/> class.
        /// </summary>
        public GasolineEngine()
            : base(EngineType.Gasoline)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GasolineEngine"/> class.
        /// </summary>
        /// <param name="dutyType">Duty type</param>
        public GasolineEngine(DutyType dutyType)
            : base(EngineType.Gasoline, dutyType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GasolineEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        public GasolineEngine(double ratedPower, double ratedSpeed)
            : base(EngineType.Gasoline, DutyType.Unknown, ratedPower, ratedSpeed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GasolineEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        public GasolineEngine(double ratedPower, double ratedSpeed, string make, string model) 
            : base(EngineType.Gasoline, DutyType.Unknown, ratedPower, ratedSpeed, make, model)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GasolineEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        /// <param name="mass">The mass of the engine.</param>
        public GasolineEngine(
            double ratedPower,
            double ratedSpeed,
            string make,
            string model,
            double mass)
            : base(EngineType.Gasoline, DutyType.Unknown, ratedPower, ratedSpeed, make, model, mass)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GasolineEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        /// <param name="mass">The mass of the engine.</param>
        /// <param name="engineSFC">The engine's specific fuel consumption curve</param>
        public GasolineEngine(
            double ratedPower,
            double ratedSpeed,
            string make,
            string model,
            double mass,
            IDictionary<double, double> engineSFC)
            : base(EngineType.Gasoline, DutyType.Unknown, ratedPower, ratedSpeed, make, model, mass, engineSFC)
        {
        }
    }

    /// <summary>
    /// Generic gas turbine engine component
    /// </summary>
    [TypeConverterAttribute(typeof(SortedGlobalizedObjectConverter))]
    public class GasTurbineEngine : EngineBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GasTurbineEngine"/> class.
        /// </summary>
        public GasTurbineEngine()
            : base(EngineType.GasTurbine)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GasTurbineEngine"/> class.
        /// </summary>
        /// <param name="dutyType">Duty type</param>
        public GasTurbineEngine(DutyType dutyType)
            : base(EngineType.GasTurbine, dutyType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GasTurbineEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        public GasTurbineEngine(double ratedPower, double ratedSpeed)
            : base(EngineType.GasTurbine, DutyType.Unknown, ratedPower, ratedSpeed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GasTurbineEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        public GasTurbineEngine(double ratedPower, double ratedSpeed, string make, string model) 
            : base(EngineType.GasTurbine, DutyType.Unknown, ratedPower, ratedSpeed, make, model)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GasTurbineEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        /// <param name="mass">The mass of the engine.</param>
        public GasTurbineEngine(
            double ratedPower,
            double ratedSpeed,
            string make,
            string model,
            double mass)
            : base(EngineType.GasTurbine, DutyType.Unknown, ratedPower, ratedSpeed, make, model, mass)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GasTurbineEngine"/> class.
        /// </summary>
        /// <param name="ratedPower">Rated power output</param>
        /// <param name="ratedSpeed">Engine rpm at rated power</param>
        /// <param name="make">The make of the engine</param>
        /// <param name="model">Model number of the engine as designated by its maker.</param>
        /// <param name="mass">The mass of the engine.</param>
        /// <param name="engineSFC">The engine's specific fuel consumption curve</param>
        public GasTurbineEngine(
            double ratedPower,
            double ratedSpeed,
            string make,
            string model,
            double mass,
            IDictionary<double, double> engineSFC)
            : base(EngineType.GasTurbine, DutyType.Unknown, ratedPower, ratedSpeed, make, model, mass, engineSFC)
        {
        }
    }
    #endregion

    #region GeneratorSet class

    /// <summary>
    /// Generic GeneratorSet component
    /// </summary>
    [TypeConverterAttribute(typeof(SortedGlobalizedObjectConverter))]
    public class GeneratorSet : ComponentBase, IGeneratorSet
    {
        /// <summary>
        /// Null unless an engine was supplied, a supported engine type was chosen, or an engine was
        /// loaded; the derived properties below fall back to Unknown and 0 while it is null.
        /// </summary>
        private IEngine _engine;
        private double _generatorOutput;

        /// <summary>
        /// Initializes a new instance of the GeneratorSet class.
        /// </summary>
        public GeneratorSet()
        {
            _engine = null;
            _generatorOutput = 0.0;
        }

        /// <summary>
        /// Initializes a new instance of the GeneratorSet class
        /// </summary>
        /// <param name="generatorOutput">Generator power output</param>
        public GeneratorSet(double generatorOutput)
        {
            _engine = null;
            _generatorOutput = generatorOutput;
        }

        /// <summary>
        /// Initializes a new instance of the GeneratorSet class
        /// </summary>
        /// <param name="generatorOutput">Generator power output</param>
        /// <param name="engine">The engine to use in the genset.</param>
        public GeneratorSet(double generatorOutput, IEngine engine)
        {
            _engine = engine;
            _generatorOutput = generatorOutput;
        }

        /// <summary>
        /// Gets or sets the type of engine used in the genset.
        /// </summary>
        [DisplayName("Engine Type")]
        [CategoryAttribute("Genset Parameters")]
        [DescriptionAttribute("The type of engine.")]
        [PropertyOrder(1)]
        public EngineType EngineType 
        {
            get
            {
                // A null engine reads as Unknown, the same result the EngineType setter leaves for
                // the steam turbine and Unknown.
                if (_engine != null)
                {
                    return _engine.EngineType;
                }
                else
                {
                    return EngineType.Unknown;
                }
            }
            // Every assignment makes a new default engine even when the type is unchanged, so any
            // earlier rated power, make, model or fuel table is lost.
            set
            {
                switch(value)
                {
                    case EngineType.Diesel:
                        {
                             _engine = new DieselEngine();
                             break;
                        }

                    case EngineType.Gasoline:
                        {
                             _engine = new GasolineEngine();
                             break;
                        }

                    case EngineType.GasTurbine:
                        {
                             _engine = new GasTurbineEngine();
                             break;
                        }
                    // There is no steam turbine engine class, so choosing it leaves no engine and
                    // reads back as Unknown.
                    case EngineType.SteamTurbine:
                        {
                            _engine = null;
                            break;
                        }
                    case EngineType.Unknown:
                        {
                            _engine = null;
                            break;
                        }
                }
                // Raised for every assignment, including values that match no case, which leave
                // the engine as it was.
                RaiseNotifyPersistablePropertyChanged("EngineType");
            }
        }

        /// <summary>
        /// Gets the power the engine provides at its manufacturer's ratings.
        /// </summary>
        [TypeConverter(typeof(UnitConverter))]
        [UnitAttribute(DerivedDimension.Power)]
        [DisplayName("Rated Engine Power")]
        [CategoryAttribute("Genset Parameters")]
        [DescriptionAttribute("The engine's rated power.")]
        [PropertyOrder(2)]
        public double RatedEnginePower 
        { 
            get
            {
                if (_engine != null)
                {
                    return _engine.RatedPower;
                }
                else
                {
                    return 0.0;
                }
            }
            set
            {
                // Without an engine the value is dropped and no change is raised, so set
                // EngineType before setting rated power.
                if (_engine != null)
                {
                    _engine.RatedPower = value;
                    RaiseNotifyPersistablePropertyChanged("RatedEnginePower");
                }
            }
        }

        /// <summary>
        /// Gets or sets the power output of the generator.
        /// </summary>
        [TypeConverter(typeof(UnitConverter))]
        [UnitAttribute(DerivedDimension.Power)]
        [DisplayName("Generator Output Power")]
        [CategoryAttribute("Genset Parameters")]
        [DescriptionAttribute("The engine's rated power.")]
        [PropertyOrder(3)]
        public double GeneratorOutputPower 
        { 
            get
            {
                return _generatorOutput;
            }
            set
            {
                if (value != _generatorOutput)
                {
                    _generatorOutput = value;
                    RaiseNotifyPersistablePropertyChanged("GeneratorOutputPower");
                }
            }
        }

        /// <summary>
        /// Writer serialization of basic members to the output stream
        /// </summary>
        /// <param name="writer">The writer to use.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("GeneratorOutput", _generatorOutput);
        }

        /// <summary>
        /// Writer serialization of compound members to the output stream
        /// </summary>
        /// <param name="writer">The writer to use.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The engine is saved as a nested instance, so its own rated values and fuel table
            // travel with the genset.
            writer.WriteSerializableInstance("Engine", _engine);
        }

        /// <summary>
        /// Reads serialization of basic members.
        /// </summary>
        /// <param name="reader">The reader to use.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double tmpDblVar;
            if (reader.ReadValue("GeneratorOutput", out tmpDblVar))
            {
                _generatorOutput = tmpDblVar;
            }
        }

        /// <summary>
        /// Reads serialization of compound members.
        /// </summary>
        /// <param name="reader">The reader to use.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable engine;
            // When the key is missing the current engine stays in place. A loaded object that is
            // not an IEngine turns into null through the as cast.
            if (reader.ReadAndCreateInstance("Engine", out engine))
            {
                _engine = engine as IEngine;
            }
        }
    }
    #endregion
}
