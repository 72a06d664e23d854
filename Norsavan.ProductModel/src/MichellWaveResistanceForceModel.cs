#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;
#endregion

namespace Norsavan.ProductModel
{
  /// <summary>
  /// An IForceModel that computes Michell wave resistance for pitch/yaw-free motion
  /// or oscillatory motion in only the x-directions.  Obviously, this is not an adequate
  /// model for observing pitching motion.  (Therefore pitching and resistance may be
  /// coupled only at the grossest level.)
  /// </summary>
  public class MichellWaveResistanceForceModel : DynamicForceModelBase
  {
    #region Fields

    [NoAutoInitialize]
    AnalysisMesh _analysisMesh;
    [NoAutoInitialize]
    IWaveEnvironment _environment;
    [NoAutoInitialize]
    double _rho;      // density of water
    [NoAutoInitialize]
    double _grav;     // gravity adjustment
    [NoAutoInitialize]
    MichellThinShip _michell;
    [NoAutoInitialize]
    IDynamicState _state;

    #endregion

    #region Constructors and Initializer
    //------------------------------------------------
    /// <summary>
    /// Default constructor
    /// </summary>
    public MichellWaveResistanceForceModel()
    {
      _analysisMesh = null;
      _environment = null;
      // Declares the mediator elements this model reads during Initialize.
      _dataElementDependencies.AddRange(new string[]
       { 
          "WaveEnvironment",
          "HullMesh"
       });
    }
    #endregion

    #region IForceModel Members
    /// <summary>
    /// Initialize the force model before evaluation is performed.  The
    /// force model must have the mechanism required to locate 
    /// the forcing medium.
    /// </summary>
    /// <param name="body">The body to be evaluated.  It is presumed that the components
    /// attached to the body are placed in reference to the body frame.</param>
    public override bool Initialize(IRigidBody body)
    {
      bool result = base.Initialize(body);
      try
      {
        if (MediatorService != null)
        {
          // If initializing in container, no point in fishing around...
          _analysisMesh = MediatorService.Elements["HullMesh"].Value as AnalysisMesh;
          _environment = MediatorService.Elements["WaveEnvironment"].Value as IWaveEnvironment;
        }
        else
        {
          // Not in a container -- find the mesh and wave environment automatically
          foreach (KeyValuePair<IDisplacer, IAxis2Placement> component in body.GetPlacedComponents<IDisplacer>())
          {
            // Only the first displacer found provides the mesh; any others are ignored.
            if (_analysisMesh == null)
            {
              _analysisMesh = new AnalysisMesh(component.Key.Brep, null);
              _analysisMesh.WorldPlacement = new Axis2Placement(component.Value);
            }
          }
          _environment = MediatorService.Elements["WaveEnvironment"].Value as IWaveEnvironment;
        }
        // Only calm water is accepted; any other environment fails initialization through the
        // catch.
        if (_environment as CalmWaterEnvironment == null)
          throw new ArgumentException("Michell Wave Resistance assumes calm water.");
        _rho = _environment.FluidProperties.MassDensity;
        _grav = _environment.Gravity.ReferenceAcceleration;
        // A copy of the state at initialization is the baseline that InternalEvaluate compares
        // against.
        _state = body.SystemOfEquations.CopyState() as IDynamicState;
        // The solution depends on forward speed Xdot, so it is computed once here and reused while
        // the speed stays the same.
        _michell = new MichellThinShip(_analysisMesh.WorldPlacement.Origin,
                                       _state.Xdot, _rho, 300);
        _michell.Compute(_analysisMesh);
      }
      catch
      {
        // Any failure during setup is reported as false instead of being thrown.
        result = false;
      }
      return result;
    }

    /// <summary>
    /// This should typically do the opposite of the
    /// Initialize function, releasing any remaining
    /// references to non-public facing object
    /// to assist object disposal.  After Cleanup()
    /// the IForceModel instance should be capable of
    /// being Initialized again.
    /// </summary>
    public override void Cleanup()
    {
      _analysisMesh = null;
      _environment = null;
      _michell = null;
      _state = null;
      // Fields are cleared first so that Initialize can run again from a clean state.
      base.Cleanup();
    }
    #endregion

    public override IDictionary<string, IElement> Elements
    {
      get
      {
        IDictionary<string, IElement> elements = base.Elements;
        // Both outputs share one force-dimension descriptor.
        var descriptors = new IStateVariableDescriptor[]
            {
              new StateVariableDescriptor("", new Extent1d(),
               new UnitAttribute(DerivedDimension.Force), null)
            };
        elements.Add("Diverging Wave Resistance",
          new Element<double>(true, true,
          new ElementEvaluator<double>(() => {
            return _michell.WaveResistanceDiverging;
          }), descriptors));
        elements.Add("Transverse Wave Resistance",
          new Element<double>(true, true,
          new ElementEvaluator<double>(() =>
          {
            return _michell.WaveResistanceTransverse;
          }), descriptors));
        return elements;
      }
    }

    /// <summary>
    /// Evaluate the forces and moments at the specified
    /// point.  Must be called only after Initialize.
    /// </summary>
    /// <param name="worldToEvaluate">Placement at which to evaluate
    /// forces and moments.</param>
    /// <param name="staticState">State of the body.  Generally multi-body. Must
    /// derive from IDynamicState</param>
    /// <param name="force">Output total force on body</param>
    /// <param name="moment">Output total moment on body</param>
    /// <param name="addedMass">Output any acceleration dependent forces on the body</param>
    protected override void InternalEvaluate(IAxis2Placement worldToEvaluate,
                                            IStaticState staticState,
                                            out Vector3DVal force,
                                            out Vector3DVal moment,
                                            out IMatrix addedMass)
    {
      IDynamicState xState = staticState as IDynamicState;
      if (xState == null)
        throw new ArgumentException("Force model requires that the state parameter support IDynamicState");
      force = new Vector3DVal(0.0, 0.0, 0.0);
      moment = new Vector3DVal(0.0, 0.0, 0.0); ;
      addedMass = null;
      // iteration conditions; if only x changed, and it's less than wavelength/pi+epsilon
      // supposedly, then use the extant distribution of citations with just a change in x.

      // If all is going according to plan, this should happen only in concert w/
      // gradient approximation or the solver is set to perform free-equilibrium.

      // Guard to figure out if changes in y,z; if so,
      // fail, for free equilibrium.
      bool badChange = false;
      // Exact comparisons mean any change at all in y, z or the angles is rejected, so only surge
      // motion is allowed.
      if (xState.Y != _state.Y || xState.Z != _state.Z)
        badChange = true;
      // no change in pitch or yaw allowed, either.
      if (xState.Phi != _state.Phi || xState.Theta != _state.Theta || xState.Psi != _state.Psi)
        badChange = true;
      if (badChange)
        throw new ArgumentException("Michell resistance assumes only changes in x-component");
      // A change in position alone moves the origin without recomputing, since resistance does not
      // depend on x.
      if (xState.X != _state.X)
        _michell.Origin = xState.BodyToWorld.Offset;
      // A change in speed forces a full recompute, and the baseline is reset so later calls
      // compare against the new speed.
      if (xState.Xdot != _state.Xdot)
      {
        _michell = new MichellThinShip(xState.BodyToWorld.Offset,
                                       xState.Xdot, _rho, 300);
        _michell.Compute(_analysisMesh);
        _state = new EulerDynamicState(xState);
      }
      // Resistance acts against +x in the body frame and has no moment arm, so only a force
      // component is applied.
      xState.BodyToWorld.TransformForceMoment(new Vector3DVal(-_michell.WaveResistanceTotal, 0.0, 0.0),
                new Vector3DVal(0, 0, 0), out force, out moment);
    }
  }
}
