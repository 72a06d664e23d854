using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;


namespace FenleLio.ProductModel
{
  /// <summary>
  /// Represents the mass and moment of inertia tensor for an object.
  /// </summary>
  [TypeConverter(typeof(MassMatrixConverter))]
  public class MassMatrix : FenleLio.Math.Matrix, IMass, IFenleLioSerializable
  {
    #region Constructors
    /// <summary>
    /// Create a default MassMatrix initialized to zeros.
    /// </summary>
    public MassMatrix()
       : base(3, 3)
     {
      // All six tensor elements start at zero from the 3x3 base, and mass and its inverse stay at
      // zero, so the inverse is never set here.
      _centerOfMass = new Point3DVal(0d, 0d, 0d);
     }

    /// <summary>
    /// Create a MassMatrix by specifying the mass and principal moments. 
    /// </summary>
    /// <param name="mass">The mass</param>
    /// <param name="ixx">Moment of inertia about the X axis</param>
    /// <param name="iyy">Moment of inertia about the Y axis</param>
    /// <param name="izz">Moment of inertia about the Z axis</param>
    /// <remarks>Cross-moments (the off-diagonal elements of the mass matrix) will be set
    /// to zero. The center of mass will be set to the origin of the object's body frame.</remarks>
    public MassMatrix(double mass, double ixx, double iyy, double izz)
      : base(3,3)
    {
      // For a zero mass the inverse is left at its default of zero, so the normalized tensors come
      // out as all zeros rather than infinities.
      _mass = mass;
      if (!mass.IsZero())
      {
        _massInverse = 1d / _mass;
      }
      _centerOfMass = new Point3DVal(0d, 0d, 0d);
      this[0, 0] = ixx;
      this[1, 1] = iyy;
      this[2, 2] = izz;
    }

    /// <summary>
    /// Create a MassMatrix by specifying the mass and full moment of inertia tensor. 
    /// </summary>
    /// <param name="mass">The mass</param>
    /// <param name="ixx">Principal moment of inertia about the X axis</param>
    /// <param name="ixy">Product of inertia (X and Y)</param>
    /// <param name="ixz">Product of inertia (X and Z)</param>
    /// <param name="iyy">Principal moment of inertia about the Y axis</param>
    /// <param name="iyz">Product of inertia (Y and Z)</param>
    /// <param name="izz">Principal moment of inertia about the Z axis</param>
    public MassMatrix(double mass, double ixx, double ixy, double ixz, double iyy, double iyz, double izz)
        : base(3,3)
    {
      _mass = mass;
      if (!mass.IsZero())
      {
        _massInverse = 1d / _mass;
      }
      _centerOfMass = new Point3DVal(0d, 0d, 0d);
      this[0, 0] = ixx;
      // Off-diagonal elements hold the negated products of inertia, so Ixy = 2 is stored as -2 in
      // both [0,1] and [1,0], keeping the tensor symmetric.
      this[0, 1] = this[1, 0] = -ixy;
      this[0, 2] = this[2, 0] = -ixz;
      this[1, 1] = iyy;
      this[1, 2] = this[2, 1] = -iyz;
      this[2, 2] = izz;
      UpdateHasNonZeroCrossMoments();
    }

    /// <summary>
    /// Create a MassMatrix by copying data from a MassProperties instance.
    /// </summary>
    /// <param name="massProperties"></param>
    public MassMatrix(IMass massProperties)
      : base(3,3)
    {
      // Update raises change notifications through the property setters, which works here because
      // the base constructor has already allocated the 3x3 storage.
      Update(massProperties);
    }

    /// <summary>
    /// Copy mass properties data into an existing MassMatrix from a MassProperties instance.
    /// </summary>
    /// <param name="massProperties"></param>
    public void Update(IMass massProperties)
    {
      if (massProperties == null)
      {
        throw new ArgumentNullException("massProperties");
      }
      // When the incoming mass is zero, the previous inverse is kept rather than reset, so a
      // reused instance can carry a stale inverse.
      _mass = massProperties.Mass;
      if (!MathUtil.IsZero(_mass))
      {
        _massInverse = 1d / _mass;
      }
      _centerOfMass = massProperties.CenterOfMass;
      // The cross-moment setters negate the values and refresh the cross-moment flag on each call,
      // and the call after them sets the flag from the final state.
      this.Ixx = massProperties.Ixx;
      this.Iyy = massProperties.Iyy;
      this.Izz = massProperties.Izz;
      this.Ixy = massProperties.Ixy;
      this.Ixz = massProperties.Ixz;
      this.Iyz = massProperties.Iyz;
      UpdateHasNonZeroCrossMoments();
    }

    private void UpdateHasNonZeroCrossMoments()
    {
      // MathUtil.IsZero is used rather than an exact comparison, so tiny round-off products still
      // count as zero.
      if (MathUtil.IsZero(Ixy) && MathUtil.IsZero(Ixz) && MathUtil.IsZero(Iyz))
      {
        _hasNonZeroCrossMoments = false;
      }
      else
      {
        _hasNonZeroCrossMoments = true;
      }
    }

    /// <summary>
    /// MassMatrix copy constructor.
    /// </summary>
    /// <param name="matrix">The instance to be copied</param>
    public MassMatrix(MassMatrix matrix)
      : base(matrix)
    {
      this._mass = matrix.Mass;
      if (!MathUtil.IsZero(_mass))
      {
        _massInverse = 1d / _mass;
      }
      this._centerOfMass = matrix.CenterOfMass;
      // The flag is copied rather than recomputed because the base copy already carries the same
      // off-diagonal values.
      this._hasNonZeroCrossMoments = matrix._hasNonZeroCrossMoments;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Get the mass matrix after dividing by the mass. This is the inertia tensor 
    /// normalized with respect to mass (Intertia/Mass).
    /// </summary>
    public IMatrix NormalizedInertiaTensor
    {
      get
      {
        // The result is a copy scaled by the inverse mass. For mass 4 and Ixx 8 the normalized Ixx
        // is 2, and with a zero inverse every element is 0.
        return new Matrix(this).ScalarMultiply(_massInverse);
      }
    }

    /// <summary>
    /// Get the principal mass matrix after dividing by the mass. This
    /// is a normalized mass matrix whose off-diagonal elements are all
    /// zero and whose diagonal values are the principle moments of
    /// inertia per unit mass about the given frame.
    /// </summary>
    public IMatrix NormalizedPrincipalInertiaTensor
    {
      get
      {
        // The principal tensor is taken about the center of mass, unlike NormalizedInertiaTensor,
        // which uses the stored body-frame tensor.
        return this.PrincipalInertiaTensor.ScalarMultiply(_massInverse);
      }
    }

    /// <summary>
    /// Returns true if this MassMatrix has non-zero off-diagonal elements for one or more of the
    /// principle axes, i.e. if the principle and body axes are not identical.
    /// </summary>
    public bool HasNonZeroCrossMoments 
    {
      get
      {
        return _hasNonZeroCrossMoments;
      }
    }


    /// <summary>
    /// Return the angle between the X-axis of the body frame and the neutral axis (the
    /// principal X axis) in the X-Y plane. The angle is measured about the Z axis using the right-hand rule.
    /// </summary>
    /// <returns></returns>
    [Unit(DerivedDimension.Angle), TypeConverter(typeof(UnitConverter))]
    public double AngleToNeutralAxisInXYPlane()
    {
      // This is the standard principal-axis angle, theta = 0.5*atan(2*Ixy/(Ixx-Iyy)). For Ixy = 1,
      // Ixx = 3 and Iyy = 1 it gives 0.5*atan(1), about 0.393 rad. Equal moments divide by zero,
      // and atan of the resulting infinity gives plus or minus pi/4.
      if (Ixy == 0d && Ixx - Iyy == 0d)
      {
        return 0d;
      }
      return 0.5 * System.Math.Atan(2 * Ixy / (Ixx - Iyy));
    }

    /// <summary>
    /// Return the angle between the X=axis of the body frame and the neutral axis (the
    /// principal X axis) in the X-Z plane. The agle is measured about the Y axis 
    /// (with reversed sign) using the right-hand rule.
    /// </summary>
    [Unit(DerivedDimension.Angle), TypeConverter(typeof(UnitConverter))]
    public double AngleToNeutralAxisInXZPlane()
    {
      // Same form in the X-Z plane. Atan keeps the result within plus or minus pi/4.
      return 0.5 * System.Math.Atan(2 * Ixz / (Ixx - Izz));
    }

    /// <summary>
    /// Return the angle between the Y-axis of the body frame and the neutral axis (the
    /// principal Y axis) in the Y-Z plane. The angle is measured about the X axis using the
    /// right-hand rule.
    /// </summary>
    /// <returns></returns>
    [Unit(DerivedDimension.Angle), TypeConverter(typeof(UnitConverter))]
    public double AngleToNeutralAxisInYZPlane()
    {
      // Same form in the Y-Z plane. When Iyy equals Izz the divisor is zero.
      return 0.5 * System.Math.Atan(2 * Iyz / (Iyy - Izz));
    }

    /// <summary>
    /// Add another mass to this mass to form a composite mass. Neither mass is changed. The center of mass
    /// is transformed into the coordinate space of the MassMatrix object.
    /// </summary>
    /// <param name="other"></param>
    /// <returns>A new MassMatrix that is the sum of the two.</returns>
    public IMass Add(IMass other)
    {
      // Copying into a MassMatrix lets the operator work on the raw stored elements, so the
      // arguments are never modified.
      var otherMassMatrix = new MassMatrix(other);
      return this + otherMassMatrix;
    }

    /// <summary>
    /// Subtract another mass from this mass to obtain a composite mass. Neither mass is changed. The center of mass
    /// of the other mass is transformed into the coordinate space of the MassMatrix object.
    /// </summary>
    /// <param name="other"></param>
    /// <returns>A new MassMatrix that is the difference of the two.</returns>
    public IMass Subtract(IMass other)
    {
      var otherMassMatrix = new MassMatrix(other);
      return this - otherMassMatrix;
    }

    /// <summary>
    /// Add a point mass, located at a specified center, to this mass matrix,
    /// adjusting the center of mass and mass matrix accordingly.
    /// </summary>
    /// <param name="mass">The mass of the point mass to be added.</param>
    /// <param name="center">The offset of the point mass from the origin of the object
    /// whose mass properties are represented by this object.</param>
    /// <remarks>This method changes the state of this object.</remarks>
    public void AddPointMass(double mass, Point3DVal center)
    {
      // We do this by creating a MassMatrix for the point mass, then just adding it to this one.
      // But before we do that we save our current values so we can correctly re-compute the
      // center of mass.
      var currentWeightedX = _mass * _centerOfMass.X;
      var currentWeightedY = _mass * _centerOfMass.Y;
      var currentWeightedZ = _mass * _centerOfMass.Z;

      // And update the weights based on the mass we are adding.
      currentWeightedZ += mass * center.Z;
      currentWeightedY += mass * center.Y;
      currentWeightedX += mass * center.X;

      _mass += mass;
      // If the masses cancel to zero, this division yields NaN or infinity components.
      _centerOfMass = new Point3DVal(currentWeightedX / _mass, currentWeightedY / _mass, currentWeightedZ / _mass);
      
      // The parallel-axis terms are taken about the body origin, not the center of mass. A mass of
      // 2 at (0,3,0) adds 18 to Ixx and Izz and nothing to Iyy.
      this.Ixx += (center.Y * center.Y + center.Z * center.Z) * mass;
      // Adding through the property setter stores the negated value, so the product of inertia
      // grows by +x*y*m as the convention requires.
      this.Ixy += center.X * center.Y * mass;
      this.Ixz += center.X * center.Z * mass;
      this.Iyy += (center.Z * center.Z + center.X * center.X) * mass;
      this.Iyz += center.Y * center.Z * mass;
      this.Izz += (center.X * center.X + center.Y * center.Y) * mass;

      if (!_mass.IsZero())
      {
        _massInverse = 1d / _mass;
      }
      else
      {
        // Unlike the constructors, this path and the Mass setter reset the inverse to 1 when the
        // mass is zero.
        _massInverse = 1d;  // Arbitrarily set to 1, since it will not be used.
      }

      this.RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Compute the rotated inertia tensor given <see cref="RotationMatrix"/>.
    /// </summary>
    /// <param name="rotation">A rotation matrix.</param>
    /// <returns></returns>
    public IMatrix TranformInertiaTensor(EulerRotationMatrix rotation)
    {
      // Computes R*I*R^T, which expresses the tensor in the rotated frame without changing this
      // instance.
      return rotation.MatrixMultiply(this.InertiaTensor).MatrixMultiply(rotation.Transpose());
    }

    /// <summary>
    /// Transform a mass matrix into another coordinate system. The monents of
    /// inertia will be about the coordinate system of the tranform matrix.
    /// </summary>
    /// <param name="placement">See the <see cref="Axis2Placement3D"/> class for
    /// the definition of this argument.</param>
    /// <returns></returns>
    public MassMatrix Transform(IAxis2Placement placement)
    {
      if (placement == null)
      {
        throw new ArgumentNullException("Placement cannot be null.");
      }

      // Only the upper-left 3x3 rotation block of the placement is used, so translation does not
      // alter the tensor. Only the center of mass is translated.
      IMatrix rotation = new Matrix(placement.Matrix).Submatrix(0, 2, 0, 2);
      IMatrix rotationTranspose = rotation.Transpose();
      // The tensor is rotated about the same origin. No parallel-axis shift is applied for the
      // placement offset.
      IMatrix newInertiaTensor = rotation.MatrixMultiply(this).MatrixMultiply(rotationTranspose);
      Point3DVal newCenterOfMass = placement.TransformPoint(_centerOfMass);
      MassMatrix newMassMatrix = new MassMatrix();
      // Setting Mass on a fresh instance also sets its inverse.
      newMassMatrix.Mass = this.Mass;
      newMassMatrix.CenterOfMass = newCenterOfMass;
      for (int i = 0; i < 3; i++)
      {
        for (int j = 0; j < 3; j++)
        {
          // The cross-moment flag of the new matrix is not refreshed by this element copy, because
          // the indexer bypasses the property setters.
          newMassMatrix[i, j] = newInertiaTensor[i, j];
        }
      }
      newMassMatrix.UpdateHasNonZeroCrossMoments();

      return newMassMatrix;
    }

    #endregion
    #region IMass

    /// <summary>
    /// Get or set the mass. If setting the mass, note that 
    /// the center of mass and mass matrix are kept constant. In other words, the change in
    /// mass is presumed to be due to the replacement of a portion of matter with material of
    /// no mass, so that the center of mass and the moments of inertia remain the same but
    /// the mass is different. The primary purpose of this function is to support
    /// the regeneration of the mass of an object from its distributed density.
    /// </summary>
    [Unit(BaseDimension.Mass), TypeConverter(typeof(UnitConverter))]
    public double Mass
    {
      get
      {
        return _mass;
      }
      set
      {
        // An equal value skips the update, so the inverse is recalculated only on a real change.
        // The setter raises no change notification.
        if (value != _mass)
        {
          _mass = value;
          if (!MathUtil.IsZero(_mass))
          {
            _massInverse = 1d / _mass;
          }
          else
          {
            _massInverse = 1d;
          }
        }
      }
    }

    /// <summary>
    /// Get or set the center of mass. Setting the center of mass does not
    /// change the mass, center of mass, or inertia tensor located at a particular
    /// body-frame location. Be careful to understand what it means to change
    /// the center of mass when using this base class. If using a mass matrix
    /// to represent a point mass or a rigid body with mass properties defined
    /// in a particular body frame, changing this property means the point mass
    /// or rigid body with the same mass properties has moved away from its original
    /// position. However, if using the mass matrix to represent a distributed mass
    /// within a body frame, consider representing the distribution with <see cref="DistributedMassMatrix"/>.
    /// </summary>
    [Unit(BaseDimension.Length), TypeConverter(typeof(Point3dConverter))]
    public Point3DVal CenterOfMass
    {
      get
      {
        return _centerOfMass;
      }
      set
      {
        // Only the stored point moves. The tensor elements are not shifted to the new location.
        _centerOfMass = value;
        this.RaiseNotifyPersistablePropertyChanged("CenterOfMass");
      }
    }

    /// <summary>
    /// Get or set the moment of inertia about the X-axis.
    /// </summary>
    [Unit(DerivedDimension.MassMoment), TypeConverter(typeof(UnitConverter))]
    public double Ixx
    {
      get
      {
        return this[0, 0];
      }
      set
      {
        this[0, 0] = value;
        this.RaiseNotifyPersistablePropertyChanged("Ixx");
      }
    }

    /// <summary>
    /// Get or set the product of inertia involving the X- and Y-axes.
    /// </summary>
    [Unit(DerivedDimension.MassMoment), TypeConverter(typeof(UnitConverter))]
    public double Ixy
    {
      get
      {
        // The stored element is negated, so the getter returns the product of inertia with its
        // usual sign.
        return -this[0, 1];
      }
      set
      {
        this[0, 1] = this[1, 0] = -value;
        UpdateHasNonZeroCrossMoments();
        this.RaiseNotifyPersistableStateChanged();
      }
    }

    /// <summary>
    /// Get or set the product of inertia involving the X- and Z-axes.
    /// </summary>
    [Unit(DerivedDimension.MassMoment), TypeConverter(typeof(UnitConverter))]
    public double Ixz
    {
      get
      {
        return -this[0, 2];
      }
      set
      {
        this[0, 2] = this[2, 0] = -value;
        UpdateHasNonZeroCrossMoments();
        this.RaiseNotifyPersistableStateChanged();
      }
    }

    /// <summary>
    /// Get or set the moment of inertia about the Y-axis.
    /// </summary>
    [Unit(DerivedDimension.MassMoment), TypeConverter(typeof(UnitConverter))]
    public double Iyy
    {
      get
      {
        return this[1, 1];
      }
      set
      {
        this[1, 1] = value;
        // Diagonal changes cannot alter the cross-moment flag, so it is not refreshed here.
        this.RaiseNotifyPersistableStateChanged();
      }
    }

    /// <summary>
    /// Get or set the product of inertia involving the Y- and Z-axes.
    /// </summary>
    [Unit(DerivedDimension.MassMoment), TypeConverter(typeof(UnitConverter))]
    public double Iyz
    {
      get
      {
        return -this[1, 2];
      }
      set
      {
        this[1, 2] = this[2, 1] = -value;
        UpdateHasNonZeroCrossMoments();
        this.RaiseNotifyPersistableStateChanged();
      }
    }

    /// <summary>
    /// Get or set the moment of inertia about the Z-axis.
    /// </summary>
    [Unit(DerivedDimension.MassMoment), TypeConverter(typeof(UnitConverter))]
    public double Izz
    {
      get
      {
        return this[2, 2];
      }
      set
      {
        this[2, 2] = value;
        this.RaiseNotifyPersistableStateChanged();
      }
    }

    /// <summary>
    /// Get a copy of the inertia tensor held by this MassMatrix. This is needed to
    /// support this interface.
    /// </summary>
    public IMatrix InertiaTensor
    {
      get
      {
        // Returns a copy, so callers cannot modify this matrix through the result.
        return new Matrix(this);
      }
    }

    /// <summary>
    /// Returns the mass matrix, where the product of inertia involving the X- and Y- axes
    /// is computed in the X',Y' plane, where X' and Y' are located at the center of mass.
    /// </summary>
    public IMatrix CenterOfMassInertiaTensor
    {
      get
      {
        Matrix matrix = new Matrix(this.InertiaTensor);
        // The parallel-axis terms are removed to move the stored origin-based tensor to the center
        // of mass. This reverses what AddPointMass adds.
        matrix[0, 0] -= (_centerOfMass.Y * _centerOfMass.Y + _centerOfMass.Z * _centerOfMass.Z) * _mass;
        matrix[1, 1] -= (_centerOfMass.Z * _centerOfMass.Z + _centerOfMass.X * _centerOfMass.X) * _mass;
        matrix[2, 2] -= (_centerOfMass.X * _centerOfMass.X + _centerOfMass.Y * _centerOfMass.Y) * _mass;
        // The stored off-diagonals are negated products, so the x*y*m term is added here where
        // AddPointMass subtracted it.
        matrix[0, 1] = matrix[1, 0] += _centerOfMass.X * _centerOfMass.Y * _mass;
        matrix[0, 2] = matrix[2, 0] += _centerOfMass.X * _centerOfMass.Z * _mass;
        matrix[1, 2] = matrix[2, 1] += _centerOfMass.Y * _centerOfMass.Z * _mass;
        return matrix;
      }
    }
    
    /// <summary>
    /// Get the inertia tensor diagonalized (eigenvectors and eigenvalues); i.e. 
    /// with no off-diagonal (cross) terms. The inertia about the center of mass is used.
    /// </summary>
    public IMatrix PrincipalInertiaTensor
    {
      get
      {
        // Each access runs a fresh eigen decomposition, and this property and
        // PrincipalRotationMatrix each run their own.
        return new EigenvalueDecomposition(this.CenterOfMassInertiaTensor).DiagonalMatrix;
      }
    }

    /// <summary>
    /// Get the rotation matrix that diagonalizes the inertia tensor matrix.
    /// </summary>
    public IMatrix PrincipalRotationMatrix
    {
      get
      {
        return new EigenvalueDecomposition(this.CenterOfMassInertiaTensor).EigenvectorMatrix;
      }
    }

    #endregion

    #region Operators

    /// <summary>
    /// Implements the addition operator for MassMatrix.
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static MassMatrix operator +(MassMatrix left, MassMatrix right)
    {
      // Element sums keep their meaning only when both tensors are expressed about the same
      // body-frame origin.
      var addedMatrix = ((Matrix)left).Add((IMatrix)right);

      var m = new MassMatrix();
      for (int i = 0; i < 3; i++)
      {
        for (int j = 0; j < 3; j++)
        {
          m[i,j] = addedMatrix[i,j];
        }
      }
      m.UpdateHasNonZeroCrossMoments();
      m.Mass = left.Mass + right.Mass;
      // Exact-zero comparison: masses that cancel to nearly zero still divide inside WeightedSum.
      if (m.Mass != 0d)
      {
        // WeightedSum is given (point, mass) pairs. Masses 1 at x=0 and 3 at x=4 give x=3.
        m._centerOfMass = Point3DVal.WeightedSum(new[]{ new PersistableTuple<Point3DVal, double>(left._centerOfMass, left._mass),
                                               new PersistableTuple<Point3DVal, double>(right._centerOfMass, right._mass)});
      }
      else
      {
        // This path goes through the setter, so a persistable change notification is raised.
        m.CenterOfMass = default;
      }
      return m;
    }

    /// <summary>
    /// Implements the subtraction operator for MassMatrix.
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static MassMatrix operator -(MassMatrix left, MassMatrix right)
    {
      var subtractedMatrix = ((Matrix)left).Subtract((IMatrix)right);

      var m = new MassMatrix();
      for (int i = 0; i < 3; i++)
      {
        for (int j = 0; j < 3; j++)
        {
          m[i,j] = subtractedMatrix[i,j];
        }
      }
      m.UpdateHasNonZeroCrossMoments();
      m.Mass = left.Mass - right.Mass;
      if (m.Mass != 0d)
      {
        m._centerOfMass = Point3DVal.WeightedSum(new[]{new PersistableTuple<Point3DVal, double>(left._centerOfMass, left._mass), 
                                               new PersistableTuple<Point3DVal, double>(right._centerOfMass, -right._mass)});
      }
      else
      {
        m.CenterOfMass = default;
      }
      return m;
    }

    #endregion
    #region IPersistable

    /// <summary>
    /// Initialize from simple-valued seriablized data. Must be implemented by derived classes.
    /// </summary>
    /// <param name="reader">Stream from which the simple-valued members should be read.</param>
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      // The base restores the 3x3 elements first, and the fields are restored after. Keys missing
      // from the stream leave the current values unchanged.
      base.DeserializeSimpleTypeMembers(reader);
      double d;
      if (reader.ReadValue("mass", out d))
      {
        _mass = d;
      }
      if (reader.ReadValue("massInverse", out d))
      {
        // The inverse and flag are read from the stream rather than recomputed, so they must be
        // written alongside the mass.
        _massInverse = d;
      }
      bool b;
      if (reader.ReadValue("hasNonZeroCrossMoments", out b))
      {
        _hasNonZeroCrossMoments = b;
      }
      Point3DVal val;
      if (reader.ReadValue<Point3DVal>("CenterOfMass", out val))
      {
        _centerOfMass = val;
      }
    }

    /// <summary>
    /// Serialize to output the simple-valued members of a persistable object.
    /// Implementers must call base.SerializeSimpleTypeMembers(writer) to ensure output of
    /// the members of base classes.
    /// </summary>
    /// <param name="writer">Where the simple values will be written.</param>
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("mass", _mass);
      // Key names must match those in DeserializeSimpleTypeMembers exactly.
      writer.WriteValue("massInverse", _massInverse);
      writer.WriteValue("hasNonZeroCrossMoments", _hasNonZeroCrossMoments);
      writer.WriteValue<Point3DVal>("CenterOfMass", _centerOfMass);
    }
    #endregion

    #region Data members

    // Mass and center of mass
    private double _mass;
    /// <summary>
    /// Holds 1/_mass when the mass is non-zero. For zero mass it holds 0 or 1 depending on the path
    /// that set it.
    /// </summary>
    private double _massInverse;
    private Point3DVal _centerOfMass;
    private bool _hasNonZeroCrossMoments;
    #endregion
  }
}
