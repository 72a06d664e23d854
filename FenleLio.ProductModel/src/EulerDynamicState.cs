using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  using Math = System.Math;

  /// <summary>
  /// Differential dynamic state vector based on
  /// t, XYZ position of the centre of mass in the world frame,
  /// Phi, Theta, Psi Euler angles (3-2-1 sequence),
  /// u, v, w body velocities,
  /// p, q, r body angular velocities.
  /// </summary>
  /// <remarks>
  /// State (and rate) indices: 0 t, 1-3 X Y Z, 4-6 Phi Theta Psi, 7-9 u v w, 10-12 p q r. The rates
  /// are 1, the world position rates, the Euler angle rates and the body accelerations; any
  /// variable after index 12 (control or added variables) follows.
  /// </remarks>
  public class EulerDynamicState : DifferentialState, IDynamicState
  {
    /// <summary>
    /// The number of variables every Euler dynamic state starts with.
    /// </summary>
    private const int _standardCount = 13;

    private static readonly string[] _names = new string[] { "t", "X", "Y", "Z", "Phi", "Theta", "Psi", "u", "v", "w", "p", "q", "r" };

    private static Guid[] StandardGuids
    {
      get
      {
        return new Guid[] { State.TimeDescriptorGuid, State.XDescriptorGuid, State.YDescriptorGuid, State.ZDescriptorGuid,
                            State.PhiDescriptorGuid, State.ThetaDescriptorGuid, State.PsiDescriptorGuid,
                            State.UDescriptorGuid, State.VDescriptorGuid, State.WDescriptorGuid,
                            State.PDescriptorGuid, State.QDescriptorGuid, State.RDescriptorGuid };
      }
    }

    private static UnitAttribute StandardUnit(int index)
    {
      if (index == 0) return new UnitAttribute(BaseDimension.Time);
      if (index < 4) return new UnitAttribute(BaseDimension.Length);
      if (index < 7) return new UnitAttribute(DerivedDimension.PlaneAngle);
      if (index < 10) return new UnitAttribute(DerivedDimension.Velocity);
      return new UnitAttribute(DerivedDimension.AngularVelocity);
    }

    /// <summary>
    /// Default constructor: at rest at the world origin, level, centre of mass at the body origin.
    /// </summary>
    public EulerDynamicState()
      : this(default(Vector3DVal))
    {
    }

    /// <summary>
    /// Constructor that sets center of mass (in body coordinates).
    /// </summary>
    public EulerDynamicState(Vector3DVal centerOfMass)
      : base()
    {
      Guid[] guids = StandardGuids;
      for (int i = 0; i < _standardCount; i++)
      {
        AddStateVariable(new StateVariable(new StateVariableDescriptor(guids[i], _names[i], Extent1d.Open, StandardUnit(i), null), 0.0, true));
      }
      _centerOfMass = centerOfMass;
      ComputeDerivedQuantities();
    }

    /// <summary>
    /// Copy constructor. The standard variables are rebuilt in this class's order from the other
    /// state's properties, so any dynamic state (for example a quaternion state) can be copied;
    /// the variables the other state holds after its own standard block are cloned across.
    /// </summary>
    public EulerDynamicState(IDynamicState other)
      : base()
    {
      double[] values = new double[] { other.Time, other.X, other.Y, other.Z, other.Phi, other.Theta, other.Psi,
                                       other.U, other.V, other.W, other.P, other.Q, other.R };
      double[] rates = new double[] { 1.0, other.Xdot, other.Ydot, other.Zdot, other.PhiDot, other.ThetaDot, other.PsiDot,
                                      other.Udot, other.Vdot, other.Wdot, other.Pdot, other.Qdot, other.Rdot };
      Guid[] guids = StandardGuids;
      for (int i = 0; i < _standardCount; i++)
      {
        // The computed flag follows the matching variable of the other state when it has one.
        bool isComputed = true;
        int index;
        IStateVariable match = other.FindVariableByGuid(guids[i], out index) as IStateVariable;
        if (match != null && index >= 0)
          isComputed = match.IsComputed;
        StateVariable stateVariable = new StateVariable(new StateVariableDescriptor(guids[i], _names[i], Extent1d.Open, StandardUnit(i), null), values[i], isComputed);
        AddStateVariable(stateVariable);
        _rateVariables[i].Value = rates[i];
      }

      int first = (other is QuaternionDynamicState) ? 17 : _standardCount;
      for (int i = first; i < other.StateVariables.Count && i < other.RateVariables.Count; i++)
      {
        AddStateVariable(other.StateVariables[i].Clone() as IStateVariable, other.RateVariables[i].Clone() as IStateVariable);
      }

      _centerOfMass = other.CenterOfMass;
      _computeExtendedQuantities = (other is EulerDynamicState) && ((EulerDynamicState)other)._computeExtendedQuantities;
      ComputeDerivedQuantities(false);
    }

    #region Derived quantities

    /// <summary>
    /// Recomputes the placements, the world position rates and the Euler angle rates from the
    /// current state.
    /// </summary>
    /// <remarks>Uses 3-2-1 Euler angle convention (psi-theta-phi).</remarks>
    public void ComputeDerivedQuantities()
    {
      ComputeDerivedQuantities(true);
    }

    private void ComputeDerivedQuantities(bool notify)
    {
      ComputeRotation(Phi, Theta, Psi, _Q);

      // Columns of _Q are the body X, Y and Z axes in world coordinates.
      Vector3DVal XAxis = new Vector3DVal(_Q[0, 0], _Q[1, 0], _Q[2, 0]);
      Vector3DVal YAxis = new Vector3DVal(_Q[0, 1], _Q[1, 1], _Q[2, 1]);
      _centerOfMassToWorld = new Axis2Placement(Position, XAxis, YAxis);
      AffineMatrix3DVal centerOfMassToWorld = _centerOfMassToWorld.Value;
      _bodyToWorld = new Axis2Placement(AffineMatrix3DVal.CreateTranslation(-_centerOfMass.X, -_centerOfMass.Y, -_centerOfMass.Z) * centerOfMassToWorld);
      _worldToCenterOfMass = new Axis2Placement(centerOfMassToWorld.Inverse);
      _worldToBody = new Axis2Placement(_bodyToWorld.Value.Inverse);

      // The maneuvering frame keeps the heading of the body X axis against a fixed world axis, as
      // in the quaternion state.
      Vector3DVal arbitrary = Vector3DVal.UnitZ;
      Vector3DVal YAxisI = arbitrary * XAxis;
      Vector3DVal ZAxisI = YAxisI * arbitrary;
      if (ZAxisI.Length <= MathUtil.EffZero || YAxisI.Length <= MathUtil.EffZero)
      {
        arbitrary = Vector3DVal.UnitX;
        YAxisI = arbitrary * XAxis;
        ZAxisI = YAxisI * arbitrary;
        if (ZAxisI.Length <= MathUtil.EffZero || YAxisI.Length <= MathUtil.EffZero)
        {
          arbitrary = Vector3DVal.UnitY;
          YAxisI = arbitrary * XAxis;
          ZAxisI = YAxisI * arbitrary;
        }
      }
      _maneuveringToWorld = new Axis2Placement(new AffineMatrix3DVal(ZAxisI, YAxisI, Position));

      double sphi = Math.Sin(Phi);
      double stheta = Math.Sin(Theta);
      double cphi = Math.Cos(Phi);
      double ctheta = Math.Cos(Theta);
      double stheta_over_ctheta = stheta / ctheta;
      // Row vector times matrix, as in the quaternion state.
      _angularVelocityToEulerRates = new Matrix3DVal(1.0, 0.0, 0.0,
                                                     sphi * stheta_over_ctheta, cphi, sphi / ctheta,
                                                     cphi * stheta_over_ctheta, -sphi, cphi / ctheta);
      _eulerRatesToAngularVelocity = new Matrix3DVal(1.0, 0.0, 0.0,
                                                     0.0, cphi, -sphi,
                                                     -stheta, sphi * ctheta, cphi * ctheta);

      Vector3DVal positionRates = Velocity * centerOfMassToWorld;
      Vector3DVal eulerRates = AngularVelocity * _angularVelocityToEulerRates;
      _rateVariables[0].Value = 1.0;
      _rateVariables[1].Value = positionRates.X;
      _rateVariables[2].Value = positionRates.Y;
      _rateVariables[3].Value = positionRates.Z;
      _rateVariables[4].Value = eulerRates.X;
      _rateVariables[5].Value = eulerRates.Y;
      _rateVariables[6].Value = eulerRates.Z;

      if (notify)
        this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Fills q with the body-to-world direction cosines (column vectors: world = q * body) of the
    /// 3-2-1 rotation by psi about Z, theta about Y and phi about X.
    /// </summary>
    private static void ComputeRotation(double phi, double theta, double psi, double[,] q)
    {
      double sphi = Math.Sin(phi), cphi = Math.Cos(phi);
      double sth = Math.Sin(theta), cth = Math.Cos(theta);
      double spsi = Math.Sin(psi), cpsi = Math.Cos(psi);
      q[0, 0] = cth * cpsi;
      q[0, 1] = sphi * sth * cpsi - cphi * spsi;
      q[0, 2] = cphi * sth * cpsi + sphi * spsi;
      q[1, 0] = cth * spsi;
      q[1, 1] = sphi * sth * spsi + cphi * cpsi;
      q[1, 2] = cphi * sth * spsi - sphi * cpsi;
      q[2, 0] = -sth;
      q[2, 1] = sphi * cth;
      q[2, 2] = cphi * cth;
    }

    /// <summary>
    /// The matrix E with angular velocity = E * Euler rates, and the product dE/dt * Euler rates.
    /// </summary>
    private static void ComputeEulerKinematics(double phi, double theta, double phiDot, double thetaDot, double psiDot,
      double[,] e, double[] eDotTimesRates)
    {
      double sphi = Math.Sin(phi), cphi = Math.Cos(phi);
      double sth = Math.Sin(theta), cth = Math.Cos(theta);
      e[0, 0] = 1.0; e[0, 1] = 0.0; e[0, 2] = -sth;
      e[1, 0] = 0.0; e[1, 1] = cphi; e[1, 2] = sphi * cth;
      e[2, 0] = 0.0; e[2, 1] = -sphi; e[2, 2] = cphi * cth;
      eDotTimesRates[0] = -cth * thetaDot * psiDot;
      eDotTimesRates[1] = -sphi * phiDot * thetaDot + (cphi * cth * phiDot - sphi * sth * thetaDot) * psiDot;
      eDotTimesRates[2] = -cphi * phiDot * thetaDot - (sphi * cth * phiDot + cphi * sth * thetaDot) * psiDot;
    }

    /// <summary>
    /// Sets the state from inertial (world frame) kinematics: positions X, Y, Z and Euler angles,
    /// their first derivatives (world velocity and Euler angle rates) and second derivatives
    /// (world acceleration and Euler angle accelerations). The body velocities and accelerations
    /// are worked out from them.
    /// </summary>
    public void UpdateFromInertialAccelerations(double time, double[] positions, double[] velocities, double[] accelerations)
    {
      if (positions.Length < 6 || velocities.Length < 6 || accelerations.Length < 6)
        throw new ArgumentException("Positions, velocities and accelerations need six entries each.");

      double[,] q = new double[3, 3];
      ComputeRotation(positions[3], positions[4], positions[5], q);
      double[,] e = new double[3, 3];
      double[] eDotTimesRates = new double[3];
      ComputeEulerKinematics(positions[3], positions[4], velocities[3], velocities[4], velocities[5], e, eDotTimesRates);

      double[] vb = new double[3];
      double[] ab = new double[3];
      double[] omega = new double[3];
      double[] omegaDot = new double[3];
      for (int i = 0; i < 3; i++)
      {
        for (int j = 0; j < 3; j++)
        {
          // body = transpose(q) * world
          vb[i] += q[j, i] * velocities[j];
          ab[i] += q[j, i] * accelerations[j];
          omega[i] += e[i, j] * velocities[3 + j];
          omegaDot[i] += e[i, j] * accelerations[3 + j];
        }
        omegaDot[i] += eDotTimesRates[i];
      }
      // The rate of the body velocity leaves out the turning of the body axes: a = dv/dt + omega x v.
      double[] vbDot = new double[3];
      vbDot[0] = ab[0] - (omega[1] * vb[2] - omega[2] * vb[1]);
      vbDot[1] = ab[1] - (omega[2] * vb[0] - omega[0] * vb[2]);
      vbDot[2] = ab[2] - (omega[0] * vb[1] - omega[1] * vb[0]);

      _stateVariables[0].Value = time;
      for (int i = 0; i < 6; i++)
        _stateVariables[1 + i].Value = positions[i];
      for (int i = 0; i < 3; i++)
      {
        _stateVariables[7 + i].Value = vb[i];
        _stateVariables[10 + i].Value = omega[i];
        _rateVariables[7 + i].Value = vbDot[i];
        _rateVariables[10 + i].Value = omegaDot[i];
      }
      ComputeDerivedQuantities(false);
      // The position and Euler rates are taken as given.
      for (int i = 0; i < 6; i++)
        _rateVariables[1 + i].Value = velocities[i];

      this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Expresses the body-frame equations of motion massMatrix * (body accelerations) = rhs in the
    /// inertial coordinates (world position and Euler angles): phi * (second derivatives of X, Y,
    /// Z, Phi, Theta, Psi) = psi. The rows are rotated to the world frame, so a residual
    /// phi * a - psi is a world force (rows 0-2) and moment (rows 3-5), per unit of the scale of
    /// massMatrix.
    /// </summary>
    public void ComputeInertialEOM(IMatrix massMatrix, ColumnVector rhs, out IMatrix phi, out ColumnVector psi)
    {
      double[,] e = new double[3, 3];
      double[] eDotTimesRates = new double[3];
      ComputeEulerKinematics(Phi, Theta, PhiDot, ThetaDot, PsiDot, e, eDotTimesRates);

      // body accelerations = J * inertial second derivatives + c
      double[,] J = new double[6, 6];
      for (int i = 0; i < 3; i++)
        for (int j = 0; j < 3; j++)
        {
          J[i, j] = _Q[j, i];
          J[3 + i, 3 + j] = e[i, j];
        }
      double[] vb = new double[] { U, V, W };
      double[] omega = new double[] { P, Q, R };
      double[] c = new double[6];
      c[0] = -(omega[1] * vb[2] - omega[2] * vb[1]);
      c[1] = -(omega[2] * vb[0] - omega[0] * vb[2]);
      c[2] = -(omega[0] * vb[1] - omega[1] * vb[0]);
      for (int i = 0; i < 3; i++)
        c[3 + i] = eDotTimesRates[i];

      // Body rows: M * J and rhs - M * c.
      double[,] mj = new double[6, 6];
      double[] r = new double[6];
      for (int i = 0; i < 6; i++)
      {
        r[i] = rhs[i];
        for (int k = 0; k < 6; k++)
        {
          r[i] -= massMatrix[i, k] * c[k];
          for (int j = 0; j < 6; j++)
            mj[i, j] += massMatrix[i, k] * J[k, j];
        }
      }

      // World rows: each block of three rows is rotated by _Q.
      double[,] phiData = new double[6, 6];
      double[] psiData = new double[6];
      for (int block = 0; block < 6; block += 3)
        for (int i = 0; i < 3; i++)
          for (int k = 0; k < 3; k++)
          {
            psiData[block + i] += _Q[i, k] * r[block + k];
            for (int j = 0; j < 6; j++)
              phiData[block + i, j] += _Q[i, k] * mj[block + k, j];
          }

      phi = new Matrix(phiData);
      psi = new ColumnVector(psiData);
    }

    /// <summary>
    /// Gets or sets whether the inertial accelerations are worked out on every update.
    /// </summary>
    [Browsable(false)]
    public bool ComputeExtendedQuantities
    {
      get { return _computeExtendedQuantities; }
      set { _computeExtendedQuantities = value; }
    }

    /// <summary>
    /// The acceleration of the centre of mass in the world frame: (body acceleration rates +
    /// omega x velocity) turned into world axes.
    /// </summary>
    public Vector3DVal ComputeInertialAccelerations()
    {
      Vector3DVal bodyAcceleration = Acceleration + Vector3DVal.CrossProduct(AngularVelocity, Velocity);
      return bodyAcceleration * CenterOfMassToWorld;
    }

    /// <summary>
    /// The second derivatives of the Euler angles Phi, Theta and Psi.
    /// </summary>
    public Vector3DVal ComputeInertialAngularAccelerations()
    {
      double[,] e = new double[3, 3];
      double[] eDotTimesRates = new double[3];
      ComputeEulerKinematics(Phi, Theta, PhiDot, ThetaDot, PsiDot, e, eDotTimesRates);
      Vector3DVal difference = new Vector3DVal(Pdot - eDotTimesRates[0], Qdot - eDotTimesRates[1], Rdot - eDotTimesRates[2]);
      return difference * _angularVelocityToEulerRates;
    }

    #endregion

    #region Conversions

    /// <summary>
    /// Convert angular velocity (in rad/sec) to Euler rates (rad/sec).
    /// </summary>
    public Vector3DVal ConvertAngularVelocityToEulerRates(Vector3DVal angularVelocity)
    {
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
    /// Velocity at a body point (body axes): v + omega x (point - centre of mass).
    /// </summary>
    public Vector3DVal ComputeVelocityAtPoint(Point3DVal bodyPoint)
    {
      return Velocity + AngularVelocity * (bodyPoint - new Point3DVal(_centerOfMass));
    }

    /// <summary>
    /// Acceleration at a body point (body axes).
    /// </summary>
    public Vector3DVal ComputeAccelerationAtPoint(Point3DVal bodyPoint, bool includeInertialTerms = true)
    {
      Vector3DVal relativeVector = bodyPoint - new Point3DVal(_centerOfMass);
      if (includeInertialTerms)
      {
        return Acceleration + Vector3DVal.CrossProduct(AngularVelocity, Velocity) + AngularVelocity * (AngularVelocity * relativeVector) + AngularAcceleration * relativeVector;
      }
      else
      {
        return Acceleration + AngularVelocity * (AngularVelocity * relativeVector) + AngularAcceleration * relativeVector;
      }
    }

    #endregion

    #region Update

    /// <summary>
    /// Updates from another state: a dynamic state gives all its values and rates, a static
    /// state only its position and attitude.
    /// </summary>
    public override void Update(IState newState)
    {
      IDynamicState dynamicState = newState as IDynamicState;
      if (dynamicState != null)
      {
        List<double> values = new List<double>(new double[] { dynamicState.Time, dynamicState.X, dynamicState.Y, dynamicState.Z,
          dynamicState.Phi, dynamicState.Theta, dynamicState.Psi,
          dynamicState.U, dynamicState.V, dynamicState.W, dynamicState.P, dynamicState.Q, dynamicState.R });
        List<double> rates = new List<double>(new double[] { 1.0, dynamicState.Xdot, dynamicState.Ydot, dynamicState.Zdot,
          dynamicState.PhiDot, dynamicState.ThetaDot, dynamicState.PsiDot,
          dynamicState.Udot, dynamicState.Vdot, dynamicState.Wdot, dynamicState.Pdot, dynamicState.Qdot, dynamicState.Rdot });
        // Variables past the standard block are matched by descriptor in the source.
        for (int i = _standardCount; i < this.StateVariables.Count; i++)
        {
          IStateVariable stateVariable = dynamicState.FindVariable(this.StateVariables[i].Descriptor, false) as IStateVariable;
          IStateVariable rateVariable = dynamicState.FindVariable(this.RateVariables[i].Descriptor, false) as IStateVariable;
          if (stateVariable == null || rateVariable == null)
            throw new InvalidOperationException("Could not find expected state variable in call to EulerDynamicState Update method");
          values.Add(stateVariable.Value);
          rates.Add(rateVariable.Value);
        }
        CenterOfMass = dynamicState.CenterOfMass;
        Update(values, rates);
        return;
      }

      IStaticState staticState = newState as IStaticState;
      if (staticState != null)
      {
        List<double> values = new List<double>(this.StateVector);
        values[1] = staticState.X;
        values[2] = staticState.Y;
        values[3] = staticState.Z;
        values[4] = staticState.Phi;
        values[5] = staticState.Theta;
        values[6] = staticState.Psi;
        CenterOfMass = staticState.CenterOfMass;
        Update(values);
        return;
      }

      throw new ArgumentException("Could not update EulerDynamicState from a non-dynamic state object");
    }

    /// <summary>
    /// Updates the state and the body acceleration rates (index 7 on); the position and Euler
    /// rates are worked out from the state.
    /// </summary>
    public override void Update(IList<double> stateVector, IList<double> rateVector)
    {
      Update(stateVector);
      for (int i = 7; i < _rateVariables.Count && i < rateVector.Count; i++)
      {
        _rateVariables[i].Value = rateVector[i];
      }
      this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Updates the state vector, then the placements and the position and Euler rates.
    /// </summary>
    public override void Update(IList<double> stateVector)
    {
      base.Update(stateVector);
      ComputeDerivedQuantities();
    }

    #endregion

    #region IStaticState Members

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(BaseDimension.Length)]
    public Point3DVal Position
    {
      get { return new Point3DVal(X, Y, Z); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.PlaneAngle)]
    public Vector3DVal Orientation
    {
      get { return new Vector3DVal(Phi, Theta, Psi); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(BaseDimension.Length)]
    public virtual double X
    {
      get { return _stateVariables[1].Value; }
      set { SetState(1, value, "X"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(BaseDimension.Length)]
    public virtual double Y
    {
      get { return _stateVariables[2].Value; }
      set { SetState(2, value, "Y"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(BaseDimension.Length)]
    public virtual double Z
    {
      get { return _stateVariables[3].Value; }
      set { SetState(3, value, "Z"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.PlaneAngle)]
    public virtual double Phi
    {
      get { return _stateVariables[4].Value; }
      set { SetState(4, value, "Phi"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.PlaneAngle)]
    public virtual double Theta
    {
      get { return _stateVariables[5].Value; }
      set { SetState(5, value, "Theta"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.PlaneAngle)]
    public virtual double Psi
    {
      get { return _stateVariables[6].Value; }
      set { SetState(6, value, "Psi"); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.AffineMatrix3DValConverter))]
    public AffineMatrix3DVal BodyToWorld
    {
      get { return _bodyToWorld.Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.AffineMatrix3DValConverter))]
    [FenleLio.Framework.DisplayName("World -> Body")]
    [Description("Placement of convert from World to Body coordinate frames.")]
    public AffineMatrix3DVal WorldToBody
    {
      get { return _worldToBody.Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(AffineMatrix3DValConverter))]
    public AffineMatrix3DVal CenterOfMassToWorld
    {
      get { return _centerOfMassToWorld.Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(AffineMatrix3DValConverter))]
    [FenleLio.Framework.DisplayName("World -> Center of Mass")]
    [Description("Placement to convert from World to Center of Mass coordinate frames.")]
    public AffineMatrix3DVal WorldToCenterOfMass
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
        if (value != _centerOfMass)
        {
          _centerOfMass = value;
          ComputeDerivedQuantities(false);
          this.RaiseNotifyPersistablePropertyChanged("CenterOfMass");
        }
      }
    }

    #endregion

    #region IDynamicState Members

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.AffineMatrix3DValConverter))]
    public AffineMatrix3DVal ManeuveringToWorld
    {
      get { return _maneuveringToWorld.Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(BaseDimension.Time)]
    public virtual double Time
    {
      get { return _stateVariables[0].Value; }
      set
      {
        if (value != _stateVariables[0].Value)
        {
          _stateVariables[0].Value = value;
          this.RaiseNotifyPersistablePropertyChanged("Time");
        }
      }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.Velocity)]
    [Description("Position rate in world frame")]
    public Vector3DVal PositionRate
    {
      get { return new Vector3DVal(Xdot, Ydot, Zdot); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.AngularVelocity)]
    [Description("Orientation rate in world frame")]
    public Vector3DVal OrientationRate
    {
      get { return new Vector3DVal(PhiDot, ThetaDot, PsiDot); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.Velocity)]
    public Vector3DVal Velocity
    {
      get { return new Vector3DVal(U, V, W); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.AngularVelocity)]
    public Vector3DVal AngularVelocity
    {
      get { return new Vector3DVal(P, Q, R); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.Acceleration)]
    public Vector3DVal Acceleration
    {
      get { return new Vector3DVal(Udot, Vdot, Wdot); }
    }

    /// <summary/>
    [TypeConverter(typeof(FenleLio.Geometry.Vector3dConverter)), Unit(DerivedDimension.AngularAcceleration)]
    public Vector3DVal AngularAcceleration
    {
      get { return new Vector3DVal(Pdot, Qdot, Rdot); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public virtual double U
    {
      get { return _stateVariables[7].Value; }
      set { SetState(7, value, "U"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public virtual double V
    {
      get { return _stateVariables[8].Value; }
      set { SetState(8, value, "V"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public virtual double W
    {
      get { return _stateVariables[9].Value; }
      set { SetState(9, value, "W"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public virtual double P
    {
      get { return _stateVariables[10].Value; }
      set { SetState(10, value, "P"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public virtual double Q
    {
      get { return _stateVariables[11].Value; }
      set { SetState(11, value, "Q"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public virtual double R
    {
      get { return _stateVariables[12].Value; }
      set { SetState(12, value, "R"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Acceleration)]
    public virtual double Udot
    {
      get { return _rateVariables[7].Value; }
      set { SetRate(7, value, "Udot"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Acceleration)]
    public virtual double Vdot
    {
      get { return _rateVariables[8].Value; }
      set { SetRate(8, value, "Vdot"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Acceleration)]
    public virtual double Wdot
    {
      get { return _rateVariables[9].Value; }
      set { SetRate(9, value, "Wdot"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularAcceleration)]
    public virtual double Pdot
    {
      get { return _rateVariables[10].Value; }
      set { SetRate(10, value, "Pdot"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularAcceleration)]
    public virtual double Qdot
    {
      get { return _rateVariables[11].Value; }
      set { SetRate(11, value, "Qdot"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularAcceleration)]
    public virtual double Rdot
    {
      get { return _rateVariables[12].Value; }
      set { SetRate(12, value, "Rdot"); }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public double Xdot
    {
      get { return _rateVariables[1].Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public double Ydot
    {
      get { return _rateVariables[2].Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.Velocity)]
    public double Zdot
    {
      get { return _rateVariables[3].Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public double PhiDot
    {
      get { return _rateVariables[4].Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public double ThetaDot
    {
      get { return _rateVariables[5].Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.AngularVelocity)]
    public double PsiDot
    {
      get { return _rateVariables[6].Value; }
    }

    /// <summary/>
    [TypeConverter(typeof(UnitConverter)), Unit(DerivedDimension.PlaneAngle)]
    public double DriftAngle
    {
      get
      {
        Vector3DVal velocityInBody = Velocity * _bodyToWorld.Value * _maneuveringToWorld.Inverse.Value;
        return Math.Atan2(velocityInBody.Y, velocityInBody.X);
      }
    }

    #endregion

    private void SetState(int index, double value, string propertyName)
    {
      if (_stateVariables[index].Value != value)
      {
        _stateVariables[index].Value = value;
        ComputeDerivedQuantities();
        this.RaiseNotifyPersistablePropertyChanged(propertyName);
      }
    }

    private void SetRate(int index, double value, string propertyName)
    {
      if (_rateVariables[index].Value != value)
      {
        _rateVariables[index].Value = value;
        this.RaiseNotifyPersistablePropertyChanged(propertyName);
      }
    }

    #region IFenleLioSerializable Members
    /// <summary/>
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      Vector3DVal centerOfMass;
      if (reader.ReadValue<Vector3DVal>("CenterOfMass", out centerOfMass))
        _centerOfMass = centerOfMass;
      bool computeExtendedQuantities;
      if (reader.ReadValue<bool>("ComputeExtendedQuantities", out computeExtendedQuantities))
        _computeExtendedQuantities = computeExtendedQuantities;
    }

    /// <summary/>
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue<Vector3DVal>("CenterOfMass", _centerOfMass);
      writer.WriteValue<bool>("ComputeExtendedQuantities", _computeExtendedQuantities);
    }

    /// <summary>
    /// The placements are not stored; they are worked out again from the loaded state.
    /// </summary>
    public override void PostDeserialize()
    {
      base.PostDeserialize();
      ComputeDerivedQuantities(false);
    }
    #endregion

    #region Data members
    /// <summary/>
    protected Vector3DVal _centerOfMass;
    /// <summary/>
    [NoAutoInitialize]
    protected Axis2Placement _centerOfMassToWorld = new Axis2Placement();
    /// <summary/>
    [NoAutoInitialize]
    protected Axis2Placement _worldToCenterOfMass = new Axis2Placement();
    /// <summary/>
    [NoAutoInitialize]
    protected Axis2Placement _bodyToWorld = new Axis2Placement();
    /// <summary/>
    [NoAutoInitialize]
    protected Axis2Placement _worldToBody = new Axis2Placement();
    /// <summary/>
    [NoAutoInitialize]
    protected Axis2Placement _maneuveringToWorld = new Axis2Placement();
    /// <summary>
    /// Body-to-world direction cosines (column vectors), from the Euler angles.
    /// </summary>
    [NoAutoInitialize]
    private double[,] _Q = new double[3, 3];
    [NoAutoInitialize]
    private Matrix3DVal _angularVelocityToEulerRates = Matrix3DVal.Identity;
    [NoAutoInitialize]
    private Matrix3DVal _eulerRatesToAngularVelocity = Matrix3DVal.Identity;
    private bool _computeExtendedQuantities;
    #endregion
  }
}
