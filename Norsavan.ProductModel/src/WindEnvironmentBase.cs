namespace Norsavan.ProductModel;

using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.ProductModel;
using FenleLio.Geometry;
using FenleLio.Framework.Business;
using System.Collections.Generic;
using FenleLio.Math;

/// <summary>This class provides the base for all wind environment models.</summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "SA1600:ElementsMustBeDocumented", Justification = "Slated for replacement")]
public abstract class WindEnvironmentBase : EntityBase, IWindEnvironment
{
    public static readonly IStateVariableListDescriptor WindVectorDescriptor =
        new StateVariableListDescriptor(
            new Guid("{03F51420-36D0-4994-B539-1C83C560CB53}"),
            "Wind Velocity",
            Extent1d.Open, new UnitAttribute(DerivedDimension.Speed));

    protected double _refWindSpeed;
    protected double _refWindDir;

    [NoAutoInitializeAttribute]
    protected IWaveEnvironment _waveEnv;

    protected double _refHeight = 10.0;

    protected FluidProperties _fluidProperties;
    protected Gravity _gravity;
    IWindGust _windGust;

    protected abstract void UpdateInternalData();

    protected abstract Vector3DVal VelocityAtHeight(double height);

    public WindEnvironmentBase()
    {
        // Default air is dry air at 288.15 kelvin.
        this._fluidProperties = TemperatureCorrectedProperties.Compute(FluidType.DryAir, 288.15);
        this._fluidProperties.PersistableStateChanged += this.WindEnvPersistableStateChanged;
        this._gravity = new Gravity();
        this._gravity.PersistableStateChanged += this.WindEnvPersistableStateChanged;
        this._windGust = new ZeroWindGust();
        this._windGust.PersistableStateChanged += this.WindGust_PersistableStateChanged;
    }

    void WindGust_PersistableStateChanged(object sender, EventArgs e)
    {
        this.RaiseNotifyPersistableStateChanged();
    }

    public WindEnvironmentBase(FluidProperties airProperties, Gravity gravity = null, IWindGust gust = null)
    {
        // A given air property set is copied, so later changes to the caller's object do not reach
        // this environment.
        this._fluidProperties = airProperties == null ? TemperatureCorrectedProperties.Compute(FluidType.DryAir, 288.15) : new FluidProperties(airProperties);
        this._fluidProperties.PersistableStateChanged += this.WindEnvPersistableStateChanged;
        this._gravity = gravity == null ? new Gravity() : new Gravity(gravity);
        this._gravity.PersistableStateChanged += this.WindEnvPersistableStateChanged;
        // The gust, unlike air and gravity, is shared with the caller, not copied.
        this._windGust = gust ?? new ZeroWindGust();
        this._windGust.PersistableStateChanged += this.WindGust_PersistableStateChanged;
    }

    void WindEnvPersistableStateChanged(object sender, EventArgs e)
    {
        this.RaiseNotifyPersistableStateChanged();
    }

    // Properties.
    [TypeConverterAttribute(typeof (SortedGlobalizedObjectConverter))]
    public IWindGust WindGustModel
    {
        get { return this._windGust; }

        set
        {
            // A null gust is ignored so the field is never null after construction through this
            // setter.
            if (value != null)
            {
                // The handler is moved to the new gust so the old one no longer raises change
                // notices for this environment.
                this._windGust.PersistableStateChanged -= this.WindGust_PersistableStateChanged;
                this._windGust = value;
                this._windGust.PersistableStateChanged += this.WindGust_PersistableStateChanged;
            }
        }
    }

    [Unit(DerivedDimension.Velocity)]
    [TypeConverter(typeof (Vector3dConverter))]
    public Vector3DVal ReferenceVelocity
    {
        get
        {
            // Direction is in radians from the X axis; for example speed 10 at direction pi/2
            // gives (0, 10, 0).
            return new Vector3DVal(
                this._refWindSpeed * Math.Cos(this._refWindDir),
                this._refWindSpeed * Math.Sin(this._refWindDir), 0.0);
        }

        set
        {
            // Any vertical component is dropped; speed and direction describe the horizontal wind
            // only.
            double vlen = new Vector3DVal(value.X, value.Y, 0.0).Length;
            // Atan2 gives the direction in radians in (-pi, pi], so a value read back may differ
            // from one set outside that range by a multiple of 2 pi.
            double vdiret = Math.Atan2(value.Y, value.X);
            if (vlen != this._refWindSpeed || vdiret != this._refWindDir)
            {
                // Setting Speed and Direction separately calls UpdateInternalData up to twice and
                // raises their own change notices before this one.
                this.Speed = vlen;
                this.Direction = vdiret;
                this.RaiseNotifyPersistablePropertyChanged("ReferenceVelocity");
            }
        }
    }

    [Unit(DerivedDimension.Velocity)]
    [TypeConverterAttribute(typeof (UnitConverter))]
    public double Speed
    {
        get { return this._refWindSpeed; }

        set
        {
            if (this._refWindSpeed != value)
            {
                this._refWindSpeed = value;
                this.UpdateInternalData();
                this.RaiseNotifyPersistablePropertyChanged("Speed");
            }
        }
    }

    [Unit(DerivedDimension.Angle)]
    [TypeConverterAttribute(typeof (UnitConverter))]
    public double Direction
    {
        get { return this._refWindDir; }

        set
        {
            if (this._refWindDir != value)
            {
                this._refWindDir = value;
                this.UpdateInternalData();
                this.RaiseNotifyPersistablePropertyChanged("Direction");
            }
        }
    }

    [Unit(BaseDimension.Length)]
    [TypeConverter(typeof (UnitConverter))]
    public double ReferenceHeight
    {
        get { return this._refHeight; }

        set
        {
            if (value != this._refHeight)
            {
                this._refHeight = value;
                this.UpdateInternalData();
                this.RaiseNotifyPersistablePropertyChanged("ReferenceHeight");
            }
        }
    }

    public virtual double FrictionVelocity
    {
        // Fixed at one tenth of the reference speed, so 15 gives 0.1 times 15, that is 1.5;
        // derived models may override it.
        get { return 0.1*this._refWindSpeed; }
    }

    // Member functions.
    public virtual Vector3DVal VelocityAtLocation(Point3DVal location, double time)
    {
        // Height is measured from the instantaneous wave surface when a wave environment is
        // attached, otherwise from the still-water level at zero.
        double eta = location.Z;
        if (this._waveEnv != null)
        {
            eta -= this._waveEnv.EvaluateWaveHeight(location.X, location.Y, time);
        }

        Vector3DVal v = new Vector3DVal();
        // At or below the surface the result stays the zero vector, so no wind acts on submerged
        // points.
        if (eta > 0.0)
        {
            v = this.VelocityAtHeight(eta);
            if (this._windGust != null)
            {
                // The gust is evaluated with the absolute Z, not the height above the wave
                // surface, and with the mean speed at that height.
                double gs = this._windGust.Evaluate(time, location.Z, v.Length, this.FrictionVelocity);
                // Gust speed is added along the reference direction only, so gusts change
                // magnitude but never the heading.
                v += new Vector3DVal(gs*Math.Cos(this._refWindDir), gs*Math.Sin(this._refWindDir), 0.0);
            }
        }

        return v;
    }

    [TypeConverterAttribute(typeof (FluidPropertiesConverter))]
    [FenleLio.Framework.DisplayName("Fluid Properties")]
    [Category("Environment Parameters")]
    [Description("Temperature corrected fluid properties, ie rho, nu, for air.")]
    [PropertyOrderAttribute(20)]
    public FluidProperties FluidProperties
    {
        get { return this._fluidProperties; }

        set
        {
            if (this._mutability.IsMutable)
            {
                // The handler is moved to the new object so its own later changes raise a notice
                // from this environment.
                if (this._fluidProperties != null) this._fluidProperties.PersistableStateChanged -= this.WindEnvPersistableStateChanged;
                this._fluidProperties = value;
                if (value != null) value.PersistableStateChanged += this.WindEnvPersistableStateChanged;
                this.RaiseNotifyPersistablePropertyChanged("FluidProperties");
            }
        }
    }

    [Category("Environment Parameters")]
    [Description("Gravity associated with environment.")]
    [PropertyOrderAttribute(21)]
    public Gravity Gravity
    {
        get { return this._gravity; }

        set
        {
            if (this._mutability.IsMutable)
            {
                if (this._gravity != null) this._gravity.PersistableStateChanged -= this.WindEnvPersistableStateChanged;
                this._gravity = value;
                if (value != null) value.PersistableStateChanged += this.WindEnvPersistableStateChanged;
                this.RaiseNotifyPersistablePropertyChanged("Gravity");
            }
        }
    }

    /// <summary>
    /// Initialize an model.
    /// </summary>
    public bool Initialize(IEnumerable<IEnvironment> environments)
    {
        // Only the first wave environment found is used; with none, heights are taken from zero
        // and the field stays null.
        this._waveEnv = null;
        foreach (IEnvironment ee in environments)
        {
            this._waveEnv = ee as IWaveEnvironment;
            if (this._waveEnv != null)
            {
                break;
            }
        }

        return true;
    }

    public bool Evaluate(IEnvironmentState state)
    {
        var vecs = new List<Vector3DVal>();
        foreach (IPoint3d p in state.Where)
        {
            // Unlike VelocityAtLocation, this uses raw Z with no wave elevation and no gust, so
            // state values can differ from point queries at the same location.
            vecs.Add(this.VelocityAtHeight(p.Z));
        }

        // The list holds one vector per point in state.Where, in the same order; the variable is
        // created if absent.
        state.FindVariable((IVariableDescriptor)WindVectorDescriptor, true).Value = vecs;

        return true;
    }

    /// <summary>
    /// Method called to serialize the 'simple' members of the
    /// object, i.e., native data types.
    /// </summary>
    /// <param name="writer">Store to write the data to.</param>
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        // Always call the base class function!
        base.SerializeSimpleTypeMembers(writer);

        // Write each piece of data to the writer object, not
        // to the base stream.
        writer.WriteValue("refHeight", this._refHeight);
        writer.WriteValue("refSpeed", this._refWindSpeed);
        writer.WriteValue("refDir", this._refWindDir);
    }

    /// <summary>
    /// Method called to serialize the 'compound' members of the
    /// object, i.e., other serializable objects.
    /// </summary>
    /// <param name="writer">Store to write the data to.</param>
    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
        // Always call the base class function!
        base.SerializeCompoundTypeMembers(writer);

        // Write each piece of data to the writer object, not
        // to the base stream.
        writer.WriteSerializableInstance("FluidProperties", this._fluidProperties);
        writer.WriteSerializableInstance("Gravity", this._gravity);
        writer.WriteSerializableInstance("WindGust", this._windGust);
    }

    /// <summary>
    /// Method called to deserialize the 'simple' members of the
    /// object, i.e., native data types.
    /// </summary>
    /// <param name="reader">Store to read the data from.</param>
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        // Always call the base class function!
        base.DeserializeSimpleTypeMembers(reader);

        // Read each element from the store using the simple
        // type reader, not the base stream.
        double d = 0.0;
        // Missing keys leave current values in place, so older stores keep the defaults, such as a
        // reference height of 10.
        if (reader.ReadValue("refHeight", out d))
        {
            // Fields are set directly without UpdateInternalData; PostDeserialize makes that call
            // once all members are read.
            this._refHeight = d;
        }

        if (reader.ReadValue("refSpeed", out d))
        {
            this._refWindSpeed = d;
        }

        if (reader.ReadValue("refDir", out d))
        {
            this._refWindDir = d;
        }
    }

    /// <summary>
    /// Method called to deserialize the 'compound' members of the
    /// object, i.e., other serializable objects.
    /// </summary>
    /// <param name="reader">Store to read the data from.</param>
    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
        // Always call the base class function!
        base.DeserializeCompoundTypeMembers(reader);

        // Read each element from the store using the compound
        // type reader, not the base stream.
        IFenleLioSerializable val;
        // The type check keeps an unexpected instance from replacing the current air properties.
        if (reader.ReadAndCreateInstance("FluidProperties", out val) && val is FluidProperties)
        {
            this._fluidProperties.PersistableStateChanged -= this.WindEnvPersistableStateChanged;
            this._fluidProperties = val as FluidProperties;
            this._fluidProperties.PersistableStateChanged += this.WindEnvPersistableStateChanged;
        }

        // Gravity and gust have no type check, so the stored instance must be of the expected
        // type.
        if (reader.ReadAndCreateInstance("Gravity", out val))
        {
            this._gravity.PersistableStateChanged -= this.WindEnvPersistableStateChanged;
            this._gravity = val as Gravity;
            this._gravity.PersistableStateChanged += this.WindEnvPersistableStateChanged;
        }

        if (reader.ReadAndCreateInstance("WindGust", out val))
        {
            this._windGust.PersistableStateChanged -= this.WindGust_PersistableStateChanged;
            this._windGust = val as IWindGust;
            this._windGust.PersistableStateChanged += this.WindGust_PersistableStateChanged;
        }
    }

    /// <summary>
    /// Method called once all data members have been deserialized.
    /// </summary>
    [NoPrePostDeserializeAttribute]
    public override void PostDeserialize()
    {
        // Always call the base class function.
        base.PostDeserialize();

        // Derived data is rebuilt from the restored speed, direction and height, which were
        // written straight to fields.
        this.UpdateInternalData();
    }
}
