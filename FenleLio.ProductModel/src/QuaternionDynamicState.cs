/*
 * Holds a rigid body's dynamic state in seventeen fixed slots: time, position X/Y/Z, quaternion
 * e1–e4, body velocities u/v/w, angular rates p/q/r and Euler angles phi/theta/psi, each paired
 * with a rate variable kept by the DifferentialState base. The quaternion carries the attitude,
 * and ComputeDerivedQuantities turns it into everything else: it normalizes the quaternion, builds
 * the direction cosine matrix _Q, writes the Euler angles into slots 14–16, and rebuilds the
 * center-of-mass, body and maneuvering placements, the Euler/angular-velocity conversion matrices,
 * the world-frame position rates and the quaternion rates. The constructors,
 * SetQuaternionParameters, the position, velocity and angular-rate setters and every Update
 * overload run it, so cached members are current only after one of those calls. Update from
 * another IDynamicState rebuilds the quaternion from that state's Euler angles. Extra variables
 * after slot 16 are carried along by descriptor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using static FenleLio.Framework.Utilities.ReflectionComparison;
using FenleLio.Geometry;
using FenleLio.Math;



namespace FenleLio.ProductModel
{
  using Math = System.Math;

  /// <summary>
  /// Differential dynamic state vector based on
  /// XYZ position
  /// Euler quaternions
  /// u, v, w velocities
  /// p, q, r angular velocities
  /// </summary>
  public class QuaternionDynamicState : DifferentialState, IDynamicState
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public QuaternionDynamicState()
      : base()
    {
      // The order of this list fixes the slot indices used everywhere else in the class (4–7
      // quaternion, 8–10 u/v/w, 11–13 p/q/r, 14–16 Euler angles), so inserting or reordering an
      // entry shifts every one of them. The quaternion descriptors get neither a guid nor a unit.
      List<IStateVariableDescriptor> names = new List<IStateVariableDescriptor>();
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.TimeDescriptorGuid, "t", Extent1d.Open, new UnitAttribute(BaseDimension.Time), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.XDescriptorGuid, "X", Extent1d.Open, new UnitAttribute(BaseDimension.Length), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.YDescriptorGuid, "Y", Extent1d.Open, new UnitAttribute(BaseDimension.Length), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.ZDescriptorGuid, "Z", Extent1d.Open, new UnitAttribute(BaseDimension.Length), null));
      names.Add(new StateVariableDescriptor("e1", Extent1d.Open));
      names.Add(new StateVariableDescriptor("e2", Extent1d.Open));
      names.Add(new StateVariableDescriptor("e3", Extent1d.Open));
      names.Add(new StateVariableDescriptor("e4", Extent1d.Open));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.UDescriptorGuid, "u", Extent1d.Open, new UnitAttribute(DerivedDimension.Velocity), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.VDescriptorGuid, "v", Extent1d.Open, new UnitAttribute(DerivedDimension.Velocity), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.WDescriptorGuid, "w", Extent1d.Open, new UnitAttribute(DerivedDimension.Velocity), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.PDescriptorGuid, "p", Extent1d.Open, new UnitAttribute(DerivedDimension.AngularVelocity), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.QDescriptorGuid, "q", Extent1d.Open, new UnitAttribute(DerivedDimension.AngularVelocity), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.RDescriptorGuid, "r", Extent1d.Open, new UnitAttribute(DerivedDimension.AngularVelocity), null));
      // Euler angles are derived values
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.PhiDescriptorGuid, "Phi", new Extent1d(-Math.PI, Math.PI), new UnitAttribute(DerivedDimension.PlaneAngle), null));
      // Theta is bounded to half the range of Phi and Psi, matching the Asin result that
      // ComputeDerivedQuantities writes into this slot.
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.ThetaDescriptorGuid, "Theta", new Extent1d(-Math.PI/2.0, Math.PI/2.0), new UnitAttribute(DerivedDimension.PlaneAngle), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.PsiDescriptorGuid, "Psi", new Extent1d(-Math.PI, Math.PI), new UnitAttribute(DerivedDimension.PlaneAngle), null));

      // The intial values
      List<double> values = new List<double>();
      values.Add(0.0); // t
      values.Add(0.0); // X
      values.Add(0.0); // Y
      values.Add(0.0); // Z
      // Quaternions
      values.Add(0.0);
      values.Add(0.0);
      values.Add(0.0);
      // e4 is the scalar part, so (0, 0, 0, 1) is the identity rotation and the Euler angles
      // derived from it come out as zero. A quaternion with near-zero norm here would make the
      // normalization in ComputeDerivedQuantities throw.
      values.Add(1.0);
      // uvw
      values.Add(0.0);
      values.Add(0.0);
      values.Add(0.0);
      // pqr
      values.Add(0.0);
      values.Add(0.0);
      values.Add(0.0);
      // Euler angles
      values.Add(0);
      values.Add(0);
      values.Add(0);

      // Fixed state values
      List<bool> fixeds = new List<bool>();
      // Slots t through r (indices 0–13) are flagged fixed and the three Euler slots (14–16) are
      // not; the copy constructor keeps the same split.
      for (int i = 0; i < 14; i++)
        fixeds.Add(true);
      for (int i = 14; i < 17; i++)
        fixeds.Add(false);

      // names, values and fixeds each hold 17 entries. AddStateVariable appends in order, so this
      // loop is what puts each variable at the index the properties read.
      for (int i = 0; i < names.Count; i++)
      {
        AddStateVariable(new StateVariable(names[i], values[i], fixeds[i]));
      }

      _centerOfMass = default(Vector3DVal);
      _centerOfMassToWorld = new Axis2Placement();
      _bodyToWorld = new Axis2Placement();
      _maneuveringToWorld = new Axis2Placement();
      _quaternionRates = new ColumnVector(4);
      _positionRates = default(Vector3DVal);
      _angularVelocityToEulerRates = FenleLio.Geometry.Matrix3DVal.Identity;
      _eulerRatesToAngularVelocity = FenleLio.Geometry.Matrix3DVal.Identity;

      // ComputeDerivedQuantities overwrites every entry of _PQR and _Q before anything reads them,
      // so their initial contents never reach a result.
      _PQR = new Matrix(4,4,1.0);
      _Q = new Matrix(3, 3);

      // Must run last. It reads _centerOfMass and assigns through _bodyToWorld.Value and
      // _maneuveringToWorld.Value, so those placements must already exist.
      ComputeDerivedQuantities();
    }

    /// <summary>
    /// Constructor that sets center of mass.
    /// </summary>
    public QuaternionDynamicState(FenleLio.Geometry.Vector3DVal centerOfMass)
      : base()
    {
      // Same slot layout, values and fixed flags as the default constructor; keep the two in step
      // whenever the layout changes.
      List<IStateVariableDescriptor> names = new List<IStateVariableDescriptor>();
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.TimeDescriptorGuid, "t", Extent1d.Open, new UnitAttribute(BaseDimension.Time), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.XDescriptorGuid, "X", Extent1d.Open, new UnitAttribute(BaseDimension.Length), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.YDescriptorGuid, "Y", Extent1d.Open, new UnitAttribute(BaseDimension.Length), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.ZDescriptorGuid, "Z", Extent1d.Open, new UnitAttribute(BaseDimension.Length), null));
      names.Add(new StateVariableDescriptor("e1", Extent1d.Open));
      names.Add(new StateVariableDescriptor("e2", Extent1d.Open));
      names.Add(new StateVariableDescriptor("e3", Extent1d.Open));
      names.Add(new StateVariableDescriptor("e4", Extent1d.Open));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.UDescriptorGuid, "u", Extent1d.Open, new UnitAttribute(DerivedDimension.Velocity), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.VDescriptorGuid, "v", Extent1d.Open, new UnitAttribute(DerivedDimension.Velocity), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.WDescriptorGuid, "w", Extent1d.Open, new UnitAttribute(DerivedDimension.Velocity), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.PDescriptorGuid, "p", Extent1d.Open, new UnitAttribute(DerivedDimension.AngularVelocity), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.QDescriptorGuid, "q", Extent1d.Open, new UnitAttribute(DerivedDimension.AngularVelocity), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.RDescriptorGuid, "r", Extent1d.Open, new UnitAttribute(DerivedDimension.AngularVelocity), null));
      // Euler angles are derived values
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.PhiDescriptorGuid, "Phi", new Extent1d(-Math.PI, Math.PI), new UnitAttribute(DerivedDimension.PlaneAngle), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.ThetaDescriptorGuid, "Theta", new Extent1d(-Math.PI / 2.0, Math.PI / 2.0), new UnitAttribute(DerivedDimension.PlaneAngle), null));
      names.Add(new StateVariableDescriptor(FenleLio.Math.State.PsiDescriptorGuid, "Psi", new Extent1d(-Math.PI, Math.PI), new UnitAttribute(DerivedDimension.PlaneAngle), null));

      // The intial values
      List<double> values = new List<double>();
      values.Add(0.0); // t
      values.Add(0.0); // X
      values.Add(0.0); // Y
      values.Add(0.0); // Z
      // Quaternions
      values.Add(0.0);
      values.Add(0.0);
      values.Add(0.0);
      values.Add(1.0);
      // uvw
      values.Add(0.0);
      values.Add(0.0);
      values.Add(0.0);
      // pqr
      values.Add(0.0);
      values.Add(0.0);
      values.Add(0.0);
      // Euler angles
      values.Add(0);
      values.Add(0);
      values.Add(0);

      // Fixed state values
      List<bool> fixeds = new List<bool>();
      for (int i = 0; i < 14; i++)
        fixeds.Add(true);
      for (int i = 14; i < 17; i++)
        fixeds.Add(false);

      for (int i = 0; i < names.Count; i++)
      {
        AddStateVariable(new StateVariable(names[i], values[i], fixeds[i]));
      }

      // The center of mass is the offset between the center-of-mass frame and the body frame in
      // ComputeDerivedQuantities. It is also the reference point in ComputeVelocityAtPoint and
      // ComputeAccelerationAtPoint.
      _centerOfMass = centerOfMass;
      _centerOfMassToWorld = new Axis2Placement();
      _bodyToWorld = new Axis2Placement();
      _maneuveringToWorld = new Axis2Placement();
      _quaternionRates = new ColumnVector(4);
      _positionRates = default(Vector3DVal);
      _angularVelocityToEulerRates = FenleLio.Geometry.Matrix3DVal.Identity;
      _eulerRatesToAngularVelocity = FenleLio.Geometry.Matrix3DVal.Identity;

      _PQR = new Matrix(4, 4, 1.0);
      _Q = new Matrix(3, 3);

      ComputeDerivedQuantities();
    }


    /// <summary>
    /// Copy constructor.
    /// </summary>
    public QuaternionDynamicState(IDynamicState other)
      : base(other)
    {
      // Both lists are emptied, whatever base(other) put in them, so the loop below rebuilds them
      // in this class's seventeen-slot order.
      _stateVariables.Clear();
      _rateVariables.Clear();

      // Descriptor guids used first when looking up each slot in other. Guid.Empty marks the four
      // quaternion slots, which take the guid-less descriptor branch further down when they have
      // to be created fresh.
      List<Guid> names = new List<Guid>();
      names.Add(FenleLio.Math.State.TimeDescriptorGuid); 
      names.Add(FenleLio.Math.State.XDescriptorGuid); 
      names.Add(FenleLio.Math.State.YDescriptorGuid); 
      names.Add(FenleLio.Math.State.ZDescriptorGuid); 
      names.Add(Guid.Empty); 
      names.Add(Guid.Empty); 
      names.Add(Guid.Empty); 
      names.Add(Guid.Empty); 
      names.Add(FenleLio.Math.State.UDescriptorGuid); 
      names.Add(FenleLio.Math.State.VDescriptorGuid); 
      names.Add(FenleLio.Math.State.WDescriptorGuid); 
      names.Add(FenleLio.Math.State.PDescriptorGuid); 
      names.Add(FenleLio.Math.State.QDescriptorGuid); 
      names.Add(FenleLio.Math.State.RDescriptorGuid); 
      names.Add(FenleLio.Math.State.PhiDescriptorGuid); 
      names.Add(FenleLio.Math.State.ThetaDescriptorGuid); 
      names.Add(FenleLio.Math.State.PsiDescriptorGuid); 
      // Note: derive state Guids based on other guid doesn't work here because we are looking up based on those names

      List<string> stateKeys = new List<string>(new string[] { "t", "X", "Y", "Z", "e1", "e2", "e3", "e4", "u", "v", "w", "p", "q", "r", "Phi", "Theta", "Psi" });
      // Fallback ranges for slots that cannot be taken from other. Only the three Euler slots are
      // bounded, each to −π..π.
      List<Extent1d> minMax = new List<Extent1d>(new Extent1d[] { Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  Extent1d.Open,
                                                                  new Extent1d(-Math.PI, Math.PI),
                                                                  new Extent1d(-Math.PI, Math.PI),
                                                                  new Extent1d(-Math.PI, Math.PI)});
      // Unit dimension names given to UnitAttribute for freshly built slots. An empty string means
      // no unit, and null is passed instead.
      List<string> units = new List<string>(new string[] { "Time",    // t
            "Length",  // X
            "Length",  // Y
            "Length",  // Z
            string.Empty,  // e1
            string.Empty,  // e2
            string.Empty,  // e3
            string.Empty,  // e4
            "Velocity",  // u
            "Velocity",  // v
            "Velocity",  // w
            "AngularVelocity",  // p
            "AngularVelocity",  // q
            "AngularVelocity",  // r
            "PlaneAngle",  // Phi; I might better not be able to update the new state using euler values
            "PlaneAngle",  // Theta; I might better not be able to update the new state using euler values
            "PlaneAngle" });  // Psi; I might better not be able to update the new state using euler values
      // Same fixed/not-fixed split as the other constructors: slots 0–13 fixed, Euler slots 14–16
      // not.
      List<bool> isFixed = new List<bool>(new bool[]{true, // t
                                                     true, // X
                                                     true, // Y
                                                     true, // Z
                                                     true, // e1
                                                     true, // e2
                                                     true, // e3
                                                     true, // e4
                                                     true, // u
                                                     true, // v
                                                     true, // w
                                                     true, // p
                                                     true, // q
                                                     true, // r
                                                     false, // Phi; I might better not be able to update the new state using euler values
                                                     false, // Theta; I might better not be able to update the new state using euler values
                                                     false  // Psi; I might better not be able to update the new state using euler values
      });
      // Builds a unit quaternion from other's 3-2-1 Euler angles using half angles, with e4 as the
      // scalar part. Whatever quaternion other holds is not used for these values.
      double theta = other.Theta;
      double psi = other.Psi;
      double phi = other.Phi;
      double sin_half_theta = Math.Sin(0.5 * theta);
      double sin_half_psi = Math.Sin(0.5 * psi);
      double sin_half_phi = Math.Sin(0.5 * phi);
      double cos_half_theta = Math.Cos(0.5 * theta);
      double cos_half_psi = Math.Cos(0.5 * psi);
      double cos_half_phi = Math.Cos(0.5 * phi);
      // Example: phi = π/2, theta = psi = 0 gives half-angle sines and cosines of 0.7071 for phi
      // and 0 and 1 for the others. That makes e1 = 0.7071, e2 = 0, e3 = 0, e4 = 0.7071, a pure
      // roll of 90°. All angles zero give (0, 0, 0, 1).
      double e1 = cos_half_psi * cos_half_theta * sin_half_phi - sin_half_psi * sin_half_theta * cos_half_phi;
      double e2 = cos_half_psi * sin_half_theta * cos_half_phi + sin_half_psi * cos_half_theta * sin_half_phi;
      double e3 = sin_half_psi * cos_half_theta * cos_half_phi - cos_half_psi * sin_half_theta * sin_half_phi;
      double e4 = cos_half_psi * cos_half_theta * cos_half_phi + sin_half_psi * sin_half_theta * sin_half_phi;



      // Fallback values, used only for slots that have no matching variable in other.
      List<double> values = new List<double>(new double[] { other.Time,
                                                            other.X,
                                                            other.Y,
                                                            other.Z,
                                                            e1,
                                                            e2,
																							  e3,
																							  e4,
                                                            other.U,
                                                            other.V,
                                                            other.W,
                                                            other.P,
                                                            other.Q,
                                                            other.R,
                                                            other.Phi,
                                                            other.Theta,
                                                            other.Psi});
      // Fallback rate values. The time rate is 1 because time advances one unit per unit time.
      List<double> ratevalues = new List<double>(new double[] { 
                                                            1,
                                                            other.Xdot,
                                                            other.Ydot,
                                                            other.Zdot,
                                                            0,   // Calculated in ComputeDerivedQuantities()
                                                            0,   // Calculated in ComputeDerivedQuantities()
                                                            0,   // Calculated in ComputeDerivedQuantities()
                                                            0,   // Calculated in ComputeDerivedQuantities()
                                                            other.Udot,
                                                            other.Vdot,
                                                            other.Wdot,
                                                            other.Pdot,
                                                            other.Qdot,
                                                            other.Rdot,
                                                            other.PhiDot,
                                                            other.ThetaDot,
                                                            other.PsiDot  });
      // Collects the names and descriptor guids of other's state variables, skipping control
      // variables, for the slot lookup below.
      List<string> namesForSomeVariables = new List<string>();
      List<Guid> descriptorGuidsForSomeVariables = new List<Guid>();
      foreach (IStateVariable stateVariable in other.StateVariables)
      {
        if (!(stateVariable is IControlVariable))
        {
          namesForSomeVariables.Add(stateVariable.Descriptor.Name);
          descriptorGuidsForSomeVariables.Add(stateVariable.Descriptor.Guid);
        }

      }

      // Each of the 17 slots is matched by descriptor guid first, then by name. Because ||
      // short-circuits, the name lookup only runs when the guid lookup returns −1. Example:
      // other's X variable carries XDescriptorGuid and matches at once, while a slot named "e2"
      // can only be found by its name.
      int index = -1;
      for (int i = 0; i < stateKeys.Count; i++)
      {
        if (((index = descriptorGuidsForSomeVariables.IndexOf(names[i])) > -1) || ((index = namesForSomeVariables.IndexOf(stateKeys[i])) > -1))
        {
          // A match is used only if other also has a rate variable at that index. Otherwise
          // control drops to building a fresh variable from the fallback lists.
          if (index < other.RateVariables.Count)
          {
            IStateVariable stateVariable = other.StateVariables[index].Clone() as IStateVariable;
            IStateVariable rateVariable = other.RateVariables[index].Clone() as IStateVariable;
            // Indices 14–16 are the Euler slots. Their clones are marked as not computed before
            // being stored.
            if (i > 13 && i < 17)
            {
              // Euler angle variables are kept as they are and not marked as computed
              stateVariable.IsComputed = false;
              rateVariable.IsComputed = false;
            }
            // The two-argument AddStateVariable stores the cloned state and rate pair together,
            // and continue skips the fallback construction.
            AddStateVariable(stateVariable, rateVariable);
            continue;
          }
        }
        // Fallback path: a fresh descriptor from the parallel lists, with a guid only where
        // names[i] has one. The rate variable that comes with the new state variable is then set
        // from ratevalues.
        IStateVariable newVariable = null;
        if (names[i] != Guid.Empty)
        {
          newVariable = new StateVariable(new StateVariableDescriptor(names[i], stateKeys[i], minMax[i], units[i] == string.Empty ? null : new UnitAttribute(units[i]), null), values[i], isFixed[i]);
        }
        else
        {
          newVariable = new StateVariable(new StateVariableDescriptor(stateKeys[i], minMax[i], units[i] == string.Empty ? null : new UnitAttribute(units[i]), null), values[i], isFixed[i]);
				}
				AddStateVariable(newVariable);
        IStateVariable newRateVariable = GetRateVariableFromState(newVariable);
        // A missing rate variable would leave this slot without a rate, which later index-based
        // rate access relies on, so construction stops here with an exception.
        if (newRateVariable == null)
        {
          throw new InvalidOperationException("Could not retrieve rate variable from state variable.");
        }
        newRateVariable.Value = ratevalues[i];
      }
      // Copies other's variables beyond its standard ones, starting at 17 when other is a
      // QuaternionDynamicState and at 13 otherwise. The clones land at index 17 onward in this
      // state, where Update(IState) later looks them up by descriptor.
      for (int i = (other is QuaternionDynamicState) ? 17 : 13; i < other.StateVariables.Count; i++)
      {
        IStateVariable stateVariable = other.StateVariables[i];
        IStateVariable rateVariable = other.RateVariables[i];
        AddStateVariable(stateVariable.Clone() as IStateVariable,
                          rateVariable.Clone() as IStateVariable);
      }

      // Only the center of mass is taken from other. The placements, matrices and rates are reset
      // here and rebuilt from the slot values by ComputeDerivedQuantities.
      _centerOfMass = other.CenterOfMass;
      _centerOfMassToWorld = new Axis2Placement();
      _bodyToWorld = new Axis2Placement();
      _maneuveringToWorld = new Axis2Placement();
      _positionRates = default(Vector3DVal);
      _angularVelocityToEulerRates = FenleLio.Geometry.Matrix3DVal.Identity;
      _eulerRatesToAngularVelocity = FenleLio.Geometry.Matrix3DVal.Identity;
      _quaternionRates = new ColumnVector(4);
      _PQR = new Matrix(4, 4, 1.0);
      _Q = new Matrix(3, 3);

      // Normalizes the quaternion and overwrites Euler slots 14–16 with angles derived from it, so
      // they agree with the quaternion even when they were cloned from other.
      ComputeDerivedQuantities();
    }

    /// <summary>
    /// Method to be invoked when quaternion parameters have been
    /// adjusted to normalize them.
    /// </summary>
    private void NormalizeQuaternion()
    {
      // Euclidean norm of the four parameters; each one is divided by it. Example: (0, 0, 0, 2)
      // has norm 2 and becomes (0, 0, 0, 1). A norm that MathUtil.IsZero accepts throws instead of
      // dividing.
      double d = Math.Sqrt(E1 * E1 + E2 * E2 + E3 * E3 + E4 * E4);
      if (MathUtil.IsZero(d))
      {
        throw new InvalidOperationException("Zero length quaternion state encountered.");
      }
      _stateVariables[4].Value /= d;
      _stateVariables[5].Value /= d;
      _stateVariables[6].Value /= d;
      _stateVariables[7].Value /= d;
    }

    /// <summary>
    /// Set quaternion parameters to given values.
    /// </summary>
    public void SetQuaternionParameters(double e1, double e2, double e3, double e4)
    {
      // The four values need not form a unit quaternion, because ComputeDerivedQuantities
      // normalizes them first. Example: (0, 0, 3, 0) becomes (0, 0, 1, 0). A near-zero set throws
      // from NormalizeQuaternion.
      _stateVariables[4].Value = e1;
      _stateVariables[5].Value = e2;
      _stateVariables[6].Value = e3;
      _stateVariables[7].Value = e4;
      ComputeDerivedQuantities();
      this.RaiseNotifyPersistableStateChanged();
    }

	  /// <summary>
	  /// Compute derived quantities in case state variables have been updated
	  /// outside of Update function.
	  /// </summary>
	  /// <remarks>
	  /// Uses 3-2-1 Euler angle convention (psi-theta-phi).
	  /// </remarks>
	  public void ComputeDerivedQuantities()
    {
      // Normalization has to come first, because the _Q entries below are only a rotation matrix
      // for a unit quaternion.
      NormalizeQuaternion();

      _Q[0, 0] = 1.0 - 2.0 * (E2 * E2 + E3 * E3);
      _Q[1, 0] = 2.0 * (E1 * E2 + E3 * E4);
      _Q[2, 0] = 2.0 * (E1 * E3 - E2 * E4);
      _Q[0, 1] = 2.0 * (E1 * E2 - E3 * E4);
      _Q[1, 1] = 1.0 - 2.0 * (E1 * E1 + E3 * E3);
      _Q[2, 1] = 2.0 * (E2 * E3 + E1 * E4);
      _Q[0, 2] = 2.0 * (E1 * E3 + E2 * E4);
      _Q[1, 2] = 2.0 * (E2 * E3 - E1 * E4);
      _Q[2, 2] = 1.0 - 2.0 * (E1 * E1 + E2 * E2);

      // Phi = atan2(_Q[2,1], _Q[2,2]). For the roll example this is atan2(1, 0) = π/2, which
      // recovers the input angle. Psi is likewise atan2(_Q[1,0], _Q[0,0]).
      _stateVariables[14].Value = Math.Atan2(_Q[2, 1], _Q[2, 2]);
      // An element more than 1e-6 beyond ±1 is rejected. Smaller overshoot from rounding is
      // clamped to ∓π/2 so that Asin never receives an argument outside [−1, 1]. Example: _Q[2,0]
      // = 1.0000001 exceeds 1 by only 1e-7, so theta becomes −π/2.
      if (Math.Abs(_Q[2, 0]) - 1.0 > 1e-6)
      {
        throw new ArgumentException("Q transformation matrix has invalid value");
      }
      else if (_Q[2, 0] > 1.0)
      {
        _stateVariables[15].Value = -Math.PI / 2.0;
      }
      else if (_Q[2, 0] < -1.0)
      {
        _stateVariables[15].Value = Math.PI / 2.0;
      }
      else
      {
        _stateVariables[15].Value = Math.Asin(-_Q[2, 0]);
      }
      _stateVariables[16].Value = Math.Atan2(_Q[1, 0], _Q[0, 0]);

      // Columns 0 and 1 of _Q give the body X and Y axes. Together with Position they define the
      // center-of-mass-to-world placement.
      Vector3DVal XAxis = new Vector3DVal(_Q[0, 0], _Q[1, 0], _Q[2, 0]);
      Vector3DVal YAxis = new Vector3DVal(_Q[0, 1], _Q[1, 1], _Q[2, 1]);
      _centerOfMassToWorld = new Axis2Placement(Position, XAxis, YAxis);
      AffineMatrix3DVal centerOfMassToWorld = _centerOfMassToWorld.Value;
      // Vectors multiply matrices from the left throughout this class, so the shift by minus the
      // center of mass is applied before the center-of-mass-to-world transform.
      _bodyToWorld.Value = FenleLio.Geometry.AffineMatrix3DVal.CreateTranslation(-_centerOfMass.X, -_centerOfMass.Y, -_centerOfMass.Z) * centerOfMassToWorld;
      // The inverse placements are cached here. Their fields are marked Ignore and are not
      // serialized, so only this method refreshes them.
      _worldToCenterOfMass = new Axis2Placement(_centerOfMassToWorld.Value.Inverse);
      _worldToBody = new Axis2Placement(_bodyToWorld.Value.Inverse);

      // Builds the maneuvering frame from vector products of a reference axis with the body X
      // axis. When the body X axis is parallel to the reference, for example nose pointing along
      // UnitZ, the products have no length. UnitX is then tried, and then UnitY.
      Vector3DVal arbitrary = Vector3DVal.UnitZ;
      Vector3DVal YAxisI = arbitrary * CenterOfMassToWorld.XAxis;
      Vector3DVal ZAxisI = YAxisI * arbitrary;
      if (ZAxisI.Length <= MathUtil.EffZero || YAxisI.Length <= MathUtil.EffZero)
      {
        // Use another unit vector
        arbitrary = Vector3DVal.UnitX;
        YAxisI = arbitrary * CenterOfMassToWorld.XAxis;
        ZAxisI = YAxisI * arbitrary;
        if (ZAxisI.Length <= MathUtil.EffZero || YAxisI.Length <= MathUtil.EffZero)
        {
          // Use another unit vector
          arbitrary = Vector3DVal.UnitY;
          YAxisI = arbitrary * CenterOfMassToWorld.XAxis;
          ZAxisI = YAxisI * arbitrary;
        }
      }
      // The placement uses the two derived axes and the current position. It is assigned through
      // .Value, so the existing _maneuveringToWorld object is kept.
      _maneuveringToWorld.Value = new AffineMatrix3DVal(ZAxisI, YAxisI, Position);

      // Sines and cosines of the Euler angles just written. stheta_over_ctheta and the 1/ctheta
      // entries grow without bound as theta approaches ±π/2.
      double sphi = Math.Sin(Phi);
      double stheta = Math.Sin(Theta);
      double cphi = Math.Cos(Phi);
      double ctheta = Math.Cos(Theta);
      double stheta_over_ctheta = stheta / ctheta;
      // With (p, q, r) as a row vector on the left this gives phiDot = p + q·sinφ·tanθ +
      // r·cosφ·tanθ, thetaDot = q·cosφ − r·sinφ and psiDot = (q·sinφ + r·cosφ)/cosθ. At φ = θ = 0
      // the matrix is the identity, so the Euler rates equal (p, q, r).
      _angularVelocityToEulerRates = new FenleLio.Geometry.Matrix3DVal(1.0,  0.0,  0.0,
                                                                        sphi*stheta_over_ctheta,  cphi,  sphi/ctheta,
                                                                        cphi*stheta_over_ctheta,  -sphi,  cphi/ctheta);
      // Inverse of the matrix above, with no division by cos θ: p = phiDot − psiDot·sinθ, q =
      // thetaDot·cosφ + psiDot·sinφ·cosθ, r = −thetaDot·sinφ + psiDot·cosφ·cosθ.
      _eulerRatesToAngularVelocity = new FenleLio.Geometry.Matrix3DVal(1.0,  0.0,  0.0,
                                                                        0.0,  cphi,  -sphi,
                                                                        -stheta,  sphi*ctheta,  cphi*ctheta);


      // Body-frame velocity carried through the center-of-mass-to-world placement, giving the
      // world-frame position rates that Xdot/Ydot/Zdot and Update return.
      _positionRates = Velocity*centerOfMassToWorld;
      Vector3DVal eulerRates = AngularVelocity * _angularVelocityToEulerRates;

      // Quaternion kinematic matrix built from half the body rates; quaternion rates are this
      // matrix times (e1, e2, e3, e4). Example: the identity quaternion with only p set gives
      // (p/2, 0, 0, 0), so e1 starts to grow at half the roll rate.
      _PQR[0, 0] = 0.0;
      _PQR[0, 1] = R / 2.0;
      _PQR[0, 2] = -Q / 2.0;
      _PQR[0, 3] = P / 2.0;

      _PQR[1, 0] = -R / 2.0;
      _PQR[1, 1] = 0.0;
      _PQR[1, 2] = P / 2.0;
      _PQR[1, 3] = Q / 2.0;

      _PQR[2, 0] = Q / 2.0;
      _PQR[2, 1] = -P / 2.0;
      _PQR[2, 2] = 0.0;
      _PQR[2, 3] = R / 2.0;

      _PQR[3, 0] = -P / 2.0;
      _PQR[3, 1] = -Q / 2.0;
      _PQR[3, 2] = -R / 2.0;
      _PQR[3, 3] = 0.0;

      // Column order E1..E4 must match the column order of _PQR above. The result is cached in
      // _quaternionRates, which the E1Dot–E4Dot properties read.
      ColumnVector logQuaternionVector = new ColumnVector(new double[]{E1, E2, E3, E4});
      _quaternionRates = new ColumnVector(_PQR * logQuaternionVector);

      // Euler-angle rates from the current angular velocity, written into rate slots 14–16 to
      // match the Euler angles in state slots 14–16.
      _rateVariables[14].Value = eulerRates.X;
      _rateVariables[15].Value = eulerRates.Y;
      _rateVariables[16].Value = eulerRates.Z;
      
			this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Convert angular velocity (in rad/sec) to Euler rates (rad/sec).
    /// </summary>
    public Vector3DVal ConvertAngularVelocityToEulerRates(Vector3DVal angularVelocity)
    {
      // Uses the matrix cached by the last ComputeDerivedQuantities, so the result reflects the
      // attitude held at that moment.
      return angularVelocity * _angularVelocityToEulerRates;
    }

    /// <summary>
    /// Convert angular velocity (in rad/sec) to Euler rates (rad/sec).
    /// </summary>
    public Vector3DVal ConvertAngularVelocityToEulerRates(double p, double q, double r)
    {
      return new Vector3DVal(p, q, r) * _angularVelocityToEulerRates;
    }

    /// <summary>
    /// Convert Euler angle rates (rad/sec) to angular velocity (in rad/sec).
    /// </summary>
    public Vector3DVal ConvertEulerRatesToAngularVelocity(Vector3DVal eulerRates)
    {
      // Like the forward conversion, this uses the attitude from the last
      // ComputeDerivedQuantities. It stays finite at theta = ±π/2.
      return eulerRates * _eulerRatesToAngularVelocity;
    }

    /// <summary>
    /// Convert Euler angle rates (rad/sec) to angular velocity (in rad/sec).
    /// </summary>
    public Vector3DVal ConvertEulerRatesToAngularVelocity(double phiDot, double thetaDot, double psiDot)
    {
      return new Vector3DVal(phiDot, thetaDot, psiDot) * _eulerRatesToAngularVelocity;
    }

    /// <summary>
    /// Compute velocity at point on aircraft (in CG coordinates).
    /// </summary>
    public Vector3DVal ComputeVelocityAtPoint(Point3DVal bodyPoint)
    {
      // Rigid-body velocity v + ω × r, where r runs from the center of mass to the point. Example:
      // ω = (0, 0, 1) and r = (1, 0, 0) add (0, 1, 0) to the body velocity.
      return Velocity + AngularVelocity * (bodyPoint - new Point3DVal(_centerOfMass));
    }

    /// <summary>
    /// Compute acceleration at point in body coordinates.
    /// </summary>
    public Vector3DVal ComputeAccelerationAtPoint(Point3DVal bodyPoint, bool includeInertialTerms = true)
    {
      // The lever arm from the center of mass to the point, used in both the centripetal term ω ×
      // (ω × r) and the tangential term ω̇ × r.
      Vector3DVal relativeVector = bodyPoint - new Point3DVal(_centerOfMass);
      if (includeInertialTerms)
      {
        // With inertial terms the ω × v term is added as well. Without them only the linear
        // acceleration and the two lever-arm terms remain.
        return Acceleration + Vector3DVal.CrossProduct(AngularVelocity, Velocity) + AngularVelocity * (AngularVelocity * relativeVector) + AngularAcceleration * relativeVector;
      }
      else
      {
        return Acceleration + AngularVelocity * (AngularVelocity * relativeVector) + AngularAcceleration * relativeVector;

      }
    }

    /// <summary>
    /// Quaternion e1 parameter.
    /// </summary>
    public virtual double E1
    {
      get
      {
        // Reads slot 4 directly, without normalizing. A value written through the base class stays
        // unnormalized until ComputeDerivedQuantities runs.
        return _stateVariables[4].Value;
      }
    }

    /// <summary>
    /// Quaternion e2 parameter.
    /// </summary>
    public virtual double E2
    {
      get
      {
        return _stateVariables[5].Value;
      }
    }

    /// <summary>
    /// Quaternion e3 parameter.
    /// </summary>
    public virtual double E3
    {
      get
      {
        return _stateVariables[6].Value;
      }
    }

    /// <summary>
    /// Quaternion e4 parameter.
    /// </summary>
    public virtual double E4
    {
      get
      {
        return _stateVariables[7].Value;
      }
    }

    /// <summary>
    /// Quaternion e1 parameter rate.
    /// </summary>
    public double E1Dot
    {
      get
      {
        // Reads the rate cached by the last ComputeDerivedQuantities, not rate slot 4.
        return _quaternionRates[0];
      }
    }

    /// <summary>
    /// Quaternion e2 parameter rate.
    /// </summary>
    public double E2Dot
    {
      get
      {
        return _quaternionRates[1];
      }
    }

    /// <summary>
    /// Quaternion e3 parameter rate.
    /// </summary>
    public double E3Dot
    {
      get
      {
        return _quaternionRates[2];
      }
    }

    /// <summary>
    /// Quaternion e4 parameter rate.
    /// </summary>
    public double E4Dot
    {
      get
      {
        return _quaternionRates[3];
      }
    }

    /// <summary/>
    public override void Update(IState newState)
    {
      // Any IDynamicState is accepted. Its quaternion, if it has one, is not read; the attitude is
      // rebuilt from its Euler angles with the same half-angle formulas as the copy constructor.
      IDynamicState castedState = newState as IDynamicState;
      if (castedState == null)
      {
        throw new ArgumentException("Could not update QuaternionDynamicState from a non-dynamic state object");
      }

      double theta = castedState.Theta;
      double psi = castedState.Psi;
      double phi = castedState.Phi;
      double sin_half_theta = Math.Sin(0.5 * theta);
      double sin_half_psi = Math.Sin(0.5 * psi);
      double sin_half_phi = Math.Sin(0.5 * phi);
      double cos_half_theta = Math.Cos(0.5 * theta);
      double cos_half_psi = Math.Cos(0.5 * psi);
      double cos_half_phi = Math.Cos(0.5 * phi);
      double e1 = cos_half_psi * cos_half_theta * sin_half_phi - sin_half_psi * sin_half_theta * cos_half_phi;
      double e2 = cos_half_psi * sin_half_theta * cos_half_phi + sin_half_psi * cos_half_theta * sin_half_phi;
      double e3 = sin_half_psi * cos_half_theta * cos_half_phi - cos_half_psi * sin_half_theta * sin_half_phi;
      double e4 = cos_half_psi * cos_half_theta * cos_half_phi + sin_half_psi * sin_half_theta * sin_half_phi;

      List<double> values = new List<double>(new double[] { castedState.Time,
                                                            castedState.X,
                                                            castedState.Y,
                                                            castedState.Z,
                                                            e1,
                                                            e2,
                                                            e3,
                                                            e4, 
                                                            castedState.U,
                                                            castedState.V,
                                                            castedState.W,
                                                            castedState.P,
                                                            castedState.Q,
                                                            castedState.R,
                                                            castedState.Phi,
                                                            castedState.Theta,
                                                            castedState.Psi });
      // Kinematic matrix built from newState's p, q, r, using the same off-diagonal layout as _PQR
      // in ComputeDerivedQuantities, to produce the quaternion rates for the rate list.
      Matrix PQR = new Matrix(4, 4, 1.0);
      PQR[0, 1] = castedState.R / 2.0;
      PQR[0, 2] = -castedState.Q / 2.0;
      PQR[0, 3] = castedState.P / 2.0;
      PQR[1, 0] = -castedState.R / 2.0;
      PQR[1, 2] = castedState.P / 2.0;
      PQR[1, 3] = castedState.Q / 2.0;
      PQR[2, 0] = castedState.Q / 2.0;
      PQR[2, 1] = -castedState.P / 2.0;
      PQR[2, 3] = castedState.R / 2.0;
      PQR[3, 0] = -castedState.P / 2.0;
      PQR[3, 1] = -castedState.Q / 2.0;
      PQR[3, 2] = -castedState.R / 2.0;

      ColumnVector logQuaternionVector = new ColumnVector(new double[] { e1, e2, e3, e4 });
      ColumnVector quaternionRates = new ColumnVector(PQR * logQuaternionVector);

      List<double> ratevalues = new List<double>(new double[] { 
                                                            1,
                                                            castedState.Xdot,
                                                            castedState.Ydot,
                                                            castedState.Zdot,
                                                            quaternionRates[0],
                                                            quaternionRates[1],
                                                            quaternionRates[2],
                                                            quaternionRates[3],
                                                            castedState.Udot,
                                                            castedState.Vdot,
                                                            castedState.Wdot,
                                                            castedState.Pdot,
                                                            castedState.Qdot,
                                                            castedState.Rdot,
                                                            castedState.PhiDot,
                                                            castedState.ThetaDot,
                                                            castedState.PsiDot  });
      // Slots from 17 onward are this state's extra variables. Each one and its rate is looked up
      // in newState by descriptor and appended, so the two lists line up with this state's slots.
      for (int i = 17; i < this.StateVariables.Count; i++)
      {
        IStateVariable stateVariable = (castedState.FindVariable(this.StateVariables[i].Descriptor, false) as IStateVariable);
        // A missing extra variable throws before anything is applied, so this state is left
        // unchanged.
        if (stateVariable == null)
        {
          throw new InvalidOperationException("Could not find expected state variable in call to QuaternionDynamicState Update method");
        }
        values.Add(stateVariable.Value);

        stateVariable = (castedState.FindVariable(this.RateVariables[i].Descriptor, false) as IStateVariable);
        if (stateVariable == null)
        {
          throw new InvalidOperationException("Could not find expected state variable in call to QuaternionDynamicState Update method");
        }
        ratevalues.Add(stateVariable.Value);
      }

      // Passes through Update(values, ratevalues) into the single-list Update, which applies the
      // values and runs ComputeDerivedQuantities. From ratevalues only slots 8–13 are applied; the
      // other rate slots are recomputed from the derived quantities.
      Update(values, ratevalues);
			this.RaiseNotifyPersistableStateChanged();
		}

    /// <summary>
    /// Update call to include updating the state and rate vectors
    /// </summary>
    /// <remarks>
    /// <para>
    /// This one updates both
    /// </para>
    /// </remarks>
    public override void Update(IList<double> stateVector, IList<double> rateVector)
    {
      // This calls the other update method in this class
      Update(stateVector);

      // Now update the rate variables that may not have been updated by the other method
      for (int i = 8; i < 14; i++)
      {
        // Only the body acceleration and angular acceleration rates (slots 8–13) come from
        // rateVector. The time, position, quaternion and Euler rates were already set from derived
        // values by the single-list Update, and other entries of rateVector are not read.
        _rateVariables[i].Value = rateVector[i];
      }
      this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary/>
    public override void Update(IList<double> stateVector)
    {
      // The new values must be in place before ComputeDerivedQuantities runs. That call
      // renormalizes slots 4–7 and replaces Euler slots 14–16 with angles derived from the
      // quaternion, so Euler values passed in stateVector do not survive.
      base.Update(stateVector);

      ComputeDerivedQuantities();

      // The time rate is pinned to 1, and the position and quaternion rates are copied from the
      // values ComputeDerivedQuantities just cached.
      _rateVariables[0].Value = 1.0;
      _rateVariables[1].Value = _positionRates.X;
      _rateVariables[2].Value = _positionRates.Y;
      _rateVariables[3].Value = _positionRates.Z;
      _rateVariables[4].Value = _quaternionRates[0];
      _rateVariables[5].Value = _quaternionRates[1];
      _rateVariables[6].Value = _quaternionRates[2];
      _rateVariables[7].Value = _quaternionRates[3];

      // Same product as in ComputeDerivedQuantities, written again to rate slots 14–16 after the
      // rate assignments above.
      Vector3DVal eulerRates = AngularVelocity * _angularVelocityToEulerRates;
      _rateVariables[14].Value = eulerRates.X;
      _rateVariables[15].Value = eulerRates.Y;
      _rateVariables[16].Value = eulerRates.Z;
      this.RaiseNotifyPersistableStateChanged();
    }


    #region IDynamicState Members

    /// <summary/>
    [TypeConverter(typeof(AffineMatrix3DValConverter))]
    public FenleLio.Geometry.AffineMatrix3DVal CenterOfMassToWorld
    {
      // The placement as of the last ComputeDerivedQuantities call.
      get { return _centerOfMassToWorld.Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(AffineMatrix3DValConverter))]
    [FenleLio.Framework.DisplayName("World -> Center of Mass")]
    [Description("Placement to convert from World to Center of Mass coordinate frames.")]
    public FenleLio.Geometry.AffineMatrix3DVal WorldToCenterOfMass
    {
      get { return _worldToCenterOfMass.Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter))]
    public Vector3DVal CenterOfMass
    {
      get { return _centerOfMass; }
      set
      {
        // Does not run ComputeDerivedQuantities, so BodyToWorld and WorldToBody keep the old
        // offset until the next recompute.
        if (value != _centerOfMass)
        {
          _centerOfMass = value;
          this.RaiseNotifyPersistablePropertyChanged("CenterOfMass");
        }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.AffineMatrix3DValConverter))]
    public FenleLio.Geometry.AffineMatrix3DVal BodyToWorld
    {
      get { return _bodyToWorld.Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.AffineMatrix3DValConverter))]
    [FenleLio.Framework.DisplayName("World -> Body")]
    [Description("Placement of convert from World to Body coordinate frames.")]
    public FenleLio.Geometry.AffineMatrix3DVal WorldToBody
    {
      get { return _worldToBody.Value; }
    }


    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.AffineMatrix3DValConverter))]
    public FenleLio.Geometry.AffineMatrix3DVal ManeuveringToWorld
    {
      get { return _maneuveringToWorld.Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(BaseDimension.Length)]
    public Point3DVal Position
    {
      // Assembled from slots 1–3 on every read.
      get { return new Point3DVal(X, Y, Z); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.PlaneAngle)]
    public Vector3DVal Orientation
    {
      // Ordered (Phi, Theta, Psi), matching Euler slots 14–16.
      get { return new Vector3DVal(Phi, Theta, Psi); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.Velocity)]
    [Description("Position rate in world frame")]
    public Vector3DVal PositionRate
    {
      // World-frame rate from the last ComputeDerivedQuantities call.
      get { return _positionRates; }
    }
    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.AngularVelocity)]
    [Description("Orientation rate in world frame")]
    public Vector3DVal OrientationRate
    {
      // Ordered (PhiDot, ThetaDot, PsiDot), read from rate slots 14–16.
      get { return new Vector3DVal(PhiDot, ThetaDot, PsiDot); }
    }
    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.Velocity)]
    public Vector3DVal Velocity
    {
      // Body-frame velocity (U, V, W) from slots 8–10.
      get { return new Vector3DVal(U, V, W); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.AngularVelocity)]
    public Vector3DVal AngularVelocity
    {
      // Body angular rates (P, Q, R) from slots 11–13; this vector feeds _PQR and the Euler-rate
      // conversion.
      get { return new Vector3DVal(P, Q, R); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.Acceleration)]
    public Vector3DVal Acceleration
    {
      // Read from rate slots 8–10, which only the Udot–Wdot setters and the two-list Update write.
      get { return new Vector3DVal(Udot, Vdot, Wdot); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.AngularAcceleration)]
    public Vector3DVal AngularAcceleration
    {
      // Read from rate slots 11–13, written only by the Pdot–Rdot setters and the two-list Update.
      get { return new Vector3DVal(Pdot, Qdot, Rdot); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.PlaneAngle)]
    public double DriftAngle
    {
      get
      {
        // Carries the velocity through the body-to-world placement and then the inverse
        // maneuvering placement, and takes the angle of the result's X-Y components. Example: a
        // transformed velocity of (0, 5, 0) gives atan2(5, 0) = π/2.
        Vector3DVal velocityInBody = Velocity * _bodyToWorld.Value * _maneuveringToWorld.Inverse.Value;
        return Math.Atan2(velocityInBody.Y, velocityInBody.X);
      }
    }

    #endregion

    #region IDynamicState Members
    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(BaseDimension.Time)]
    public virtual double Time
    {
      get { return _stateVariables[0].Value; }
      set
      {
        // Time feeds no derived quantity, so unlike the position and velocity setters no recompute
        // is triggered.
        if (value != _stateVariables[0].Value)
        {
          _stateVariables[0].Value = value;
          this.RaiseNotifyPersistablePropertyChanged("Time");
        }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(BaseDimension.Length)]
    public virtual double X
    {
      get { return _stateVariables[1].Value; }
      set
      {
        // Position feeds every placement and the maneuvering frame, so a change triggers a full
        // recompute before notification; an equal value does neither.
        if (_stateVariables[1].Value != value)
        {
          _stateVariables[1].Value = value;
			    ComputeDerivedQuantities();
			    this.RaiseNotifyPersistablePropertyChanged("X");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(BaseDimension.Length)]
    public virtual double Y
    {
      get { return _stateVariables[2].Value; }
      set
      {
        if (_stateVariables[2].Value != value)
        {
          _stateVariables[2].Value = value;
			    ComputeDerivedQuantities();
			    this.RaiseNotifyPersistablePropertyChanged("Y");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(BaseDimension.Length)]
    public virtual double Z
    {
      get { return _stateVariables[3].Value; }
      set
      {
        if (_stateVariables[3].Value != value)
        {
          _stateVariables[3].Value = value;
			    ComputeDerivedQuantities();
			    this.RaiseNotifyPersistablePropertyChanged("Z");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public virtual double U
    {
      get { return _stateVariables[8].Value; }
      set
      {
        // Body velocity feeds the world-frame position rates, so a change triggers a recompute.
        if (_stateVariables[8].Value != value)
        {
          _stateVariables[8].Value = value;
			    ComputeDerivedQuantities();
			    this.RaiseNotifyPersistablePropertyChanged("U");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public virtual double V
    {
      get { return _stateVariables[9].Value; }
      set
      {
        if (_stateVariables[9].Value != value)
        {
          _stateVariables[9].Value = value;
			    ComputeDerivedQuantities();
			    this.RaiseNotifyPersistablePropertyChanged("V");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public virtual double W
    {
      get { return _stateVariables[10].Value; }
      set
      {
        if (_stateVariables[10].Value != value)
        {
          _stateVariables[10].Value = value;
			    ComputeDerivedQuantities();
			    this.RaiseNotifyPersistablePropertyChanged("W");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public virtual double P
    {
      get { return _stateVariables[11].Value; }
      set
      {
        // Angular rates feed _PQR, the quaternion rates and the Euler rates, so a change triggers
        // a recompute.
        if (_stateVariables[11].Value != value)
        {
          _stateVariables[11].Value = value;
			    ComputeDerivedQuantities();
			    this.RaiseNotifyPersistablePropertyChanged("P");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public virtual double Q
    {
      get { return _stateVariables[12].Value; }
      set
      {
        if (_stateVariables[12].Value != value)
        {
          _stateVariables[12].Value = value;
			    ComputeDerivedQuantities();
			    this.RaiseNotifyPersistablePropertyChanged("Q");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public virtual double R
    {
      get { return _stateVariables[13].Value; }
      set
      {
        if (_stateVariables[13].Value != value)
        {
          _stateVariables[13].Value = value;
			    ComputeDerivedQuantities();
			    this.RaiseNotifyPersistablePropertyChanged("R");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Acceleration)]
    public virtual double Udot
    {
      get { return _rateVariables[8].Value; }
      set
      {
        // Rate setters write the rate slot and notify but do not recompute; Acceleration and
        // ComputeAccelerationAtPoint read the slot directly.
        if (_rateVariables[8].Value != value)
        {
          _rateVariables[8].Value = value;
			    this.RaiseNotifyPersistablePropertyChanged("Udot");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Acceleration)]
    public virtual double Vdot
    {
      get { return _rateVariables[9].Value; }
      set
      {
        if (_rateVariables[9].Value != value)
        {
          _rateVariables[9].Value = value;
			    this.RaiseNotifyPersistablePropertyChanged("Vdot");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Acceleration)]
    public virtual double Wdot
    {
      get { return _rateVariables[10].Value; }
      set
      {
        if (_rateVariables[10].Value != value)
        {
          _rateVariables[10].Value = value;
			    this.RaiseNotifyPersistablePropertyChanged("Wdot");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularAcceleration)]
    public virtual double Pdot
    {
      get { return _rateVariables[11].Value; }
      set
      {
        if (_rateVariables[11].Value != value)
        {
          _rateVariables[11].Value = value;
			    this.RaiseNotifyPersistablePropertyChanged("Pdot");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularAcceleration)]
    public virtual double Qdot
    {
      get { return _rateVariables[12].Value; }
      set
      {
        if (_rateVariables[12].Value != value)
        {
          _rateVariables[12].Value = value;
			    this.RaiseNotifyPersistablePropertyChanged("Qdot");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularAcceleration)]
    public virtual double Rdot
    {
      get { return _rateVariables[13].Value; }
      set
      {
        if (_rateVariables[13].Value != value)
        {
          _rateVariables[13].Value = value;
			    this.RaiseNotifyPersistablePropertyChanged("Rdot");
		    }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public double Xdot
    {
      // Returns the cached world-frame rate rather than rate slot 1; the single-list Update copies
      // the same value into that slot.
      get { return _positionRates.X; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public double Ydot
    {
      get { return _positionRates.Y; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public double Zdot
    {
      get { return _positionRates.Z; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.PlaneAngle)]
    public virtual double Phi
    {
      get { return _stateVariables[14].Value; }
      // Euler angles are derived from the quaternion, so direct assignment throws. The attitude
      // changes only through SetQuaternionParameters, Update or the copy constructor.
      set { throw new ArgumentException("set function is not available."); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.PlaneAngle)]
    public virtual double Theta
    {
      get { return _stateVariables[15].Value; }
      set { throw new ArgumentException("set function is not available."); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.PlaneAngle)]
    public virtual double Psi
    {
      get { return _stateVariables[16].Value; }
      set { throw new ArgumentException("set function is not available."); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public double PhiDot
    {
      // Reads rate slot 14, which ComputeDerivedQuantities and the single-list Update fill from
      // the angular velocity.
      get { return _rateVariables[14].Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public double ThetaDot
    {
      get { return _rateVariables[15].Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public double PsiDot
    {
      get { return _rateVariables[16].Value; }
    }
    #endregion

    #region IFenleLioSerializable Members
    /// <summary/>
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      // Base members are read first. Each field is overwritten only if its key is present, so a
      // missing key leaves the constructor's value in place.
      base.DeserializeSimpleTypeMembers(reader);
      FenleLio.Geometry.Vector3DVal simpleUnboxed;
      if (reader.ReadValue<FenleLio.Geometry.Vector3DVal>("PositionRates", out simpleUnboxed))
        _positionRates = (FenleLio.Geometry.Vector3DVal)simpleUnboxed;
      if (reader.ReadValue<FenleLio.Geometry.Vector3DVal>("CenterOfMass", out simpleUnboxed))
        _centerOfMass = (FenleLio.Geometry.Vector3DVal)simpleUnboxed;
    }

    /// <summary/>
    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);

			// Each compound member is replaced only when the reader produces it under the same key
			// that SerializeCompoundTypeMembers writes. The cached inverse placements are not read
			// here.
			IFenleLioSerializable dummy;

			if (reader.ReadAndCreateInstance("QuaternionRates", out dummy))
        _quaternionRates = (ColumnVector)dummy;

      if (reader.ReadAndCreateInstance("CenterOfMassToWorld", out dummy))
        _centerOfMassToWorld = (FenleLio.Geometry.Axis2Placement)dummy;

      if (reader.ReadAndCreateInstance("BodyToWorld", out dummy))
        _bodyToWorld = (FenleLio.Geometry.Axis2Placement)dummy;

      if (reader.ReadAndCreateInstance("ManeuveringToWorld", out dummy))
        _maneuveringToWorld = (FenleLio.Geometry.Axis2Placement)dummy;

      if (reader.ReadAndCreateInstance("PQR", out dummy))
        _PQR = (Matrix)dummy;

      if (reader.ReadAndCreateInstance("Q", out dummy))
        _Q = (Matrix)dummy;
    }

    /// <summary/>
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      // The key names must match those in DeserializeSimpleTypeMembers, or the values are silently
      // skipped on read.
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue<FenleLio.Geometry.Vector3DVal>("PositionRates", _positionRates);
      writer.WriteValue<FenleLio.Geometry.Vector3DVal>("CenterOfMass", _centerOfMass);
    }

    /// <summary/>
    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
			// Writes the cached derived objects under the keys DeserializeCompoundTypeMembers
			// reads back. The two inverse placements and the Euler conversion matrices are not
			// written.
			writer.WriteSerializableInstance("QuaternionRates", _quaternionRates);

			writer.WriteSerializableInstance("CenterOfMassToWorld", _centerOfMassToWorld);
      writer.WriteSerializableInstance("BodyToWorld", _bodyToWorld);
      writer.WriteSerializableInstance("ManeuveringToWorld", _maneuveringToWorld);

      writer.WriteSerializableInstance("PQR", (IFenleLioSerializable)_PQR);

      writer.WriteSerializableInstance("Q", (IFenleLioSerializable)_Q);
    }
		#endregion

		#region Data members
    /// <summary/>
    [Ignore]
    protected Axis2Placement _worldToCenterOfMass = new Axis2Placement();

    /// <summary/>
    [Ignore]
    protected Axis2Placement _worldToBody = new Axis2Placement();

    /// <summary/>
    protected Vector3DVal _positionRates;
    /// <summary/>
    protected ColumnVector _quaternionRates;
    /// <summary/>
    protected Vector3DVal _centerOfMass;
    /// <summary/>
    protected Axis2Placement _centerOfMassToWorld;
    /// <summary/>
    protected Axis2Placement _bodyToWorld;
    /// <summary/>
    protected Axis2Placement _maneuveringToWorld;

    /// <summary/>
    protected Matrix _PQR;

    /// <summary/>
    protected Matrix _Q;

    /// <summary/>
    [NoAutoInitialize]
    private FenleLio.Geometry.Matrix3DVal _angularVelocityToEulerRates;
    /// <summary/>
    [NoAutoInitialize]
    private FenleLio.Geometry.Matrix3DVal _eulerRatesToAngularVelocity;


    #endregion

  }
}
