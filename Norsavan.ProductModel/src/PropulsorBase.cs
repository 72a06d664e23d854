using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel;

///<summary>
/// PropulsorBase is the base class for any propulsor.   It can be used of its own, or derived
/// from to implement a parent or child propulsor.   This class contains the basic definitions required for
/// propeller design.
///</summary>
///<remarks>
/// It also provides the basic functionality for analysis of propulosor/hull interactions 
/// in an environment.
/// <para>
/// <strong>Change Log:</strong> v3.1
/// <ul>
/// <li><i>(15Feb2010)  </i>Class created.</li>
/// </ul>
///</remarks>
[TypeConverter(typeof(SortedGlobalizedObjectConverter))]
public abstract class PropulsorBase : ComponentBase, IPropulsor
{
   #region project GPC stuff

   /// <summary>
   /// Construct a propulsor base class.
   /// </summary>
   /// <remarks>
   /// This constructor initializes the object's data members.
   /// </remarks>
   public PropulsorBase() : base()
   {
      // The type stays Unknown until a derived class sets it or a saved value is read back.
      _propulsorType = PropulsorType.Unknown;
      // The mesh stays null here; derived classes build it when their geometry is known.
      _analysisMesh = null;
      _wakeFraction = 0;
      _thrustDeduction = 0;
      _diameter = 0;
      _hubDiameter = 0;
      _rotation = PropulsorRotation.RightHanded;

      // Each propulsor gets a fresh descriptor id, so two instances never share the same RPM state
      // variable.
      StateVariableDescriptor rpm = new(Guid.NewGuid(), "RPM", Extent1d.Open,
                                        new UnitAttribute(DerivedDimension.AngularVelocity), null);
      // The RPM actuator is built with the arguments 10, 0.16667, -30 and 30; both constructors
      // must pass the same values so every propulsor starts with the same control.
      _rpmControl = new Control(rpm, new VariableRateActuator(10, 0.16667, -30, 30));
   }

   /// <summary>
   /// Construct a propulsor base class.
   /// </summary>
   /// <param name="diameter">The propulsor diameter.</param>
   /// <param name="rotation">The propulsor rotation direction.</param>
   public PropulsorBase(double diameter, PropulsorRotation rotation) : base()
   {
      // Matches the default constructor apart from diameter and rotation; the analysis mesh stays
      // at its field default of null.
      _propulsorType = PropulsorType.Unknown;
      _diameter = diameter;
      _rotation = rotation;
      _wakeFraction = 0;
      _thrustDeduction = 0;
      _hubDiameter = 0;

      // A second, separate RPM descriptor and control, identical to the one the default
      // constructor builds.
      StateVariableDescriptor rpm = new StateVariableDescriptor(Guid.NewGuid(), "RPM", Extent1d.Open,
                                        new UnitAttribute(DerivedDimension.AngularVelocity), null);
      _rpmControl = new Control(rpm, new VariableRateActuator(10, 0.16667, -30, 30));
   }

   public override System.Collections.Generic.IDictionary<string, IControl> Controls
   {
      get
      {
         // The RPM entry is added to whatever dictionary the base returns on each read, so this
         // relies on the base handing back a new dictionary each time; adding "RPM" to one that
         // already holds it throws.
         System.Collections.Generic.IDictionary<string, IControl> controls = base.Controls;
         controls.Add("RPM", RPMControl);
         return controls;
      }
   }

   #region IPropulsor Members
   /// <summary>
   /// PropulsorType for research or simulation metrics
   /// </summary>
   [DisplayName("Propulsor Type")]
   [Category("Propulsor Parameters")]
   [Description("The type of propulsor.")]
   [PropertyOrder(0)]
   public PropulsorType PropulsorType => _propulsorType;

   /// <summary>
   /// Derived propulsors return the thrust vector and give the thrust coefficient through kt.
   /// </summary>
   public abstract FenleLio.Geometry.Vector3DVal Thrust(double shaftSpeed, double advance, double phi,
                                                         FluidProperties fluidProperties, out double kt);

   /// <summary>
   /// The thrust with a local transverse wave slope γ: the thrust of the level case, with its side
   /// and normal components turned by γ about the shaft axis.
   /// </summary>
   public virtual FenleLio.Geometry.Vector3DVal Thrust(double shaftSpeed, double advance, double phi, double gamma,
                                                        FluidProperties fluidProperties, out double kt)
   {
      var level = Thrust(shaftSpeed, advance, phi, fluidProperties, out kt);
      double cos = Math.Cos(gamma), sin = Math.Sin(gamma);
      return new FenleLio.Geometry.Vector3DVal(level.X, level.Y * cos - level.Z * sin, level.Y * sin + level.Z * cos);
   }

   /// <summary>
   /// Derived propulsors return the torque vector and give the torque coefficient through kq.
   /// </summary>
   public abstract FenleLio.Geometry.Vector3DVal Torque(double shaftSpeed, double advance, double phi,
                                                         FluidProperties fluidProperties, out double kq);

   /// <summary>
   /// RPM control for propulsor
   /// </summary>
   [TypeConverter(typeof(ExpandableObjectConverter))]
   [DisplayName("RPM Control")]
   [Category("Propulsor Parameters")]
   [Description("The type of propulsor.")]
   [PropertyOrder(100)]    // this is a control item
   public IControl RPMControl => this._rpmControl;

   /// <summary>
   /// AnalysisMesh for research or simulation metrics
   /// </summary>
   [System.ComponentModel.Browsable(false)]
   public virtual AnalysisMesh AnalysisMesh => this._analysisMesh;

   /// <summary>
   /// Propeller diameter
   /// </summary>
   [Unit(BaseDimension.Length)]
   [TypeConverter(typeof(UnitConverter))]
   [RefreshProperties(RefreshProperties.All)]
   [DisplayName("Propeller Diameter")]
   [Category("Propulsor Parameters")]
   [Description("The propulsor diameter.")]
   [PropertyOrder(6)]
   public virtual double Diameter
   {
      get => _diameter;
      set
      {
         // No range check is made, so zero or a negative diameter is stored as given.
         _diameter = value;
         this.RaiseNotifyPersistablePropertyChanged("Diameter");
      }
   }

   /// <summary>
   /// The propulsor hub diameter.
   /// </summary>
   [Unit(BaseDimension.Length)]
   [TypeConverter(typeof(UnitConverter))]
   [RefreshProperties(RefreshProperties.All)]
   [DisplayName("Hub Diameter")]
   [Category("Propulsor Parameters")]
   [Description("The propulsor hub diameter.")]
   [PropertyOrder(7)]
   public virtual double HubDiameter
   {
      get => _hubDiameter;
      set
      {
         // The hub diameter is not checked against Diameter, so a hub larger than the disk is
         // accepted.
         _hubDiameter = value;
         this.RaiseNotifyPersistablePropertyChanged("HubDiameter");
      }
   }

   /// <summary>
   /// The propulsor rotation direction.
   /// </summary>
   [DisplayName("Rotation")]
   [Category("Propulsor Parameters")]
   [Description("The propulsor rotation direction.")]
   [PropertyOrder(15)]
   public virtual PropulsorRotation Rotation
   {
      get => _rotation;
      set
      {
         _rotation = value;
         this.RaiseNotifyPersistablePropertyChanged("Rotation");
      }
   }

   /// <summary>
   /// The Taylor wake fraction, wtay.
   /// </summary>
   [DisplayName("Wake Fraction")]
   [Category("Propulsor Parameters")]
   [Description("The Taylor wake fraction, wt.")]
   [PropertyOrder(30)]
   public double WakeFraction
   {
      get => _wakeFraction;

      set
      {
         // Only the upper bound is enforced; negative wake fractions are accepted. For example 1.0
         // is allowed and 1.01 throws.
         if (value > 1)
         {
            // The message string is passed as the parameter name of ArgumentOutOfRangeException,
            // not as the message.
            throw new ArgumentOutOfRangeException("Cannot set wake fraction to a value > 1");
         }

         _wakeFraction = value;
         this.RaiseNotifyPersistablePropertyChanged("WakeFraction");
      }
   }

   /// <summary>
   /// The Thrust deduction fraction, t.
   /// </summary>
   [DisplayName("Thrust Deduction")]
   [Category("Propulsor Parameters")]
   [Description("The Thrust deduction fraction, t.")]
   [PropertyOrder(30)]
   public double ThrustDeduction
   {
      get => _thrustDeduction;

      set
      {
         // Same rule as WakeFraction: values up to and including 1 are stored, and negatives pass.
         if (value > 1)
         {
            throw new ArgumentOutOfRangeException("Cannot set thrust deduction to a value > 1");
         }

         _thrustDeduction = value;
         this.RaiseNotifyPersistablePropertyChanged("ThrustDeduction");
      }
   }

   /// <summary>
   /// The propulsor disk center.
   /// </summary>
   [Unit(BaseDimension.Length)]
   [TypeConverter(typeof(Point3dConverter))]
   [DisplayName("Propeller Origin")]
   [Category("Propulsor Parameters")]
   [Description("The center of the propulsor disk in the propulsor's coordinate frame.")]
   [PropertyOrder(5)]
   public virtual Point3DVal DiskCenter => default;

   /// <summary>
   /// The Kt/Kq vs J curve object.
   /// </summary>
   [DisplayName("Kt Kq")]
   [Category("Propulsor Parameters")]
   [Description("The Kt/Kq vs J curve object.")]
   [PropertyOrder(25)]
   public abstract KtKqInterpolation KtKq
   {
      get;
   }

   /// <summary>
   /// Derived propulsors return the share of the disk under water for the given waves and
   /// placement.
   /// </summary>
   public abstract double AreaSubmergedRatio(IWaveSystem environement, IAxis2Placement propulsorToWorld);
   #endregion

   #endregion GPC stuff

   #region serialization methods

   /// <summary>
   /// Deserialize the content of this persistable class.
   /// </summary>
   /// <param name="reader">
   /// An instance of 'IFenleLioSimpleTypeReader', the concrete
   /// implementation of the 'FenleLio' domain-specific reader.
   /// </param>
   public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
   {
      // The base members are read first, matching the order in SerializeSimpleTypeMembers.
      base.DeserializeSimpleTypeMembers(reader);

      double data;
      // Each value is applied only when present, so a missing key keeps the value the constructor
      // set.
      if (reader.ReadValue("diameter", out data))
      {
         _diameter = data;
      }

      if (reader.ReadValue("hubDiameter", out data))
      {
         _hubDiameter = data;
      }

      if (reader.ReadValue("rotation", out PropulsorRotation prop))
      {
         _rotation = prop;
      }

      // These assignments skip the setter's upper-bound check, so a stored value above 1 is loaded
      // unchanged.
      if (reader.ReadValue("wakeFraction", out data))
      {         
         _wakeFraction = data;
      }

      if (reader.ReadValue("thrustDeduction", out data))
      {
         _thrustDeduction = data;
      }

      if (reader.ReadValue("propulsorType", out PropulsorType pt))
      {
         _propulsorType = pt;
      }
   }

   /// <summary>
   /// Serialize the content of this persistable class.
   /// </summary>
   /// <param name="writer">
   /// An instance of 'IFenleLioSimpleTypeWriter', the concrete
   /// implementation of the 'FenleLio' domain-specific writer.
   /// </param>
   public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
   {
      base.SerializeSimpleTypeMembers(writer);

      // The keys here must match the ones read in DeserializeSimpleTypeMembers; renaming one drops
      // that value on load.
      writer.WriteValue("diameter", _diameter);
      writer.WriteValue("hubDiameter", _hubDiameter);
      writer.WriteValue("rotation", _rotation);
      writer.WriteValue("wakeFraction", _wakeFraction);
      writer.WriteValue("thrustDeduction", _thrustDeduction);
      writer.WriteValue("propulsorType", _propulsorType);
   }

   /// <summary>
   /// Serialize complex objects.
   /// </summary>
   /// <param name="writer">
   /// A 'FenleLio' compound type writer.
   /// </param>
   public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
   {
      base.SerializeCompoundTypeMembers(writer);
      // The cast throws if the control was replaced by one that does not implement
      // IFenleLioSerializable.
      writer.WriteSerializableInstance("RPMControl", (IFenleLioSerializable)this._rpmControl);
   }

   /// <summary>
   /// Deserialize complex objects.
   /// </summary>
   /// <param name="reader">
   /// A 'FenleLio' compound type reader.
   /// </param>
   public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
   {
      base.DeserializeCompoundTypeMembers(reader);
      // If no RPMControl entry is found, the control built in the constructor stays in place.
      if (reader.ReadAndCreateInstance("RPMControl", out 
                                                      IFenleLioSerializable ctrl))
      {
         // The "as" cast leaves the field null if the stored instance is not an IControl.
         this._rpmControl = ctrl as IControl;
      }
   }
   #endregion serialization methods

   #region data members
   ///<summary>
   /// The RPM control assocated with this propulsor.
   ///</summary>
   protected IControl _rpmControl;

   ///<summary>
   /// The propulsor's diameter.
   ///</summary>
   protected double _diameter;

   ///<summary>
   /// The propulsor's hub diameter.
   ///</summary>
   protected double _hubDiameter;

   ///<summary>
   /// The propulsor's rotation direction.
   ///</summary>
   protected PropulsorRotation _rotation;

   /// <summary>
   /// Mesh for analysis
   /// </summary>
   [NoAutoInitialize]
   protected AnalysisMesh _analysisMesh;

   /// <summary>
   /// Type of propulsor
   /// </summary>
   protected PropulsorType _propulsorType;

   /// <summary>
   /// Taylor wake fraction
   /// </summary>
   protected double _wakeFraction;

   /// <summary>
   /// Thrust deduction
   /// </summary>
   protected double _thrustDeduction;

#endregion
}
