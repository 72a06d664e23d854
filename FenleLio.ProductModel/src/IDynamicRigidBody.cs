using System;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// An interface implemented by a <see cref="IConceptContainable"/> and <see cref="IMass"/> object (e.g., a <see cref="IRigidBody"/> object) in
  /// six degrees of freedom.  This type provides the typical interface seen by any <see cref="ISixDOFModel"/>
  /// object; particularly a <see cref="ISixDOFIntegrator"/> that evaluates values of this instance.
  /// </summary>
  public interface IDynamicRigidBody : IRigidBody
  {
    /// <summary>
    /// Gets a value indicating whether this dynamic body has any motion constraints.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance has motion constraints; otherwise, <c>false</c>.
    /// </value>
    bool HasMotionConstraints { get;}
    
    /// <summary>
    /// Gets or sets the motion constraint type.
    /// </summary>
    /// <value>The type of the motion constraint.</value>
    MotionConstraintType MotionConstraintType
    {
      // Enables or disables the constraints set by SetMotionConstraint.
      get; set;
    }
    
    /// <summary>
    /// Gets the motion constraint.
    /// </summary>
    ISixDOFMotionConstraints MotionConstraint
    {
      // Has no effect unless MotionConstraintType enables it.
      get;
    }
    
    /// <summary>
    /// Sets the motion constraints.  You must also explicitly set the desired constraint type
    /// by using <see cref="MotionConstraintType"/> to enable or disable constraints.
    /// </summary>
    /// <param name="constraintType">Type of the constraint.</param>
    /// <param name="constraints">The constraints.</param>
    void SetMotionConstraint(MotionConstraintType constraintType, ISixDOFMotionConstraints constraints);
  }
}
