using System;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A force model that takes its hydrodynamic force and moment from the owning BVPDynamicSimulation.
    /// </summary>
    public class MultiBodyHydroForceModel : ForceModelBase
    {
        #region Fields
        #region Non-Serialized Fields
        /// <summary> The Dictionary used to store the model's elements. </summary>
        [NoAutoInitialize()]
        
        private Dictionary<string, IElement> _modelElements;
        #endregion // Non-Serialized Fields
        #endregion // Fields

        #region Constructors
        /// <summary> Default constructor. </summary>
        public MultiBodyHydroForceModel() : base()
        {
            // Initialize the dictionary for our elements
            _modelElements = new Dictionary<string, IElement>();
            // Force and moment start at zero so the element getters return a defined value before
            // the first evaluation.
            _force = default(Vector3DVal);
            _moment = default(Vector3DVal);
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Override the base implementation to setup our static
        /// model elements.
        /// </summary>
        /// <param name="body">The IRigidBody instance initializing this force.</param>
        /// <returns>True if successful.</returns>
        public override bool Initialize(IRigidBody body)
        {
            // This method cannot fail.
            base.Initialize(body);

            // Only a BVPDynamicSimulation can supply the hydro forces read in InternalEvaluate, so
            // any other owner is rejected here rather than at every evaluation.
            if (body.OwningSimulation is BVPDynamicSimulation == false)
                throw new InvalidOperationException("MultiBodyHydroForceModel must be a part of a BVPDynamicSimulation");

            // Create the Force/Moment elements
            IStateVariableDescriptor[] xvStates = new IStateVariableDescriptor[]
                {
                new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.Force)),
                new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.Force)),
                new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.Force))
                };
            IStateVariableDescriptor[] nmStates = new IStateVariableDescriptor[]
                {
                new StateVariableDescriptor(".X", new Extent1d(), new UnitAttribute(DerivedDimension.Moment)),
                new StateVariableDescriptor(".Y", new Extent1d(), new UnitAttribute(DerivedDimension.Moment)),
                new StateVariableDescriptor(".Z", new Extent1d(), new UnitAttribute(DerivedDimension.Moment))
                };
            // The getters capture the fields, not their values, so each read returns whatever the
            // latest evaluation stored in _force and _moment.
            _modelElements.Add("HydrodynamicForce",
                               new Element<Vector3DVal>(true,
                                                        true,
                                                        () => _force,
                                                        xvStates));
            // Calling Initialize twice throws, because Dictionary.Add rejects a key that is
            // already present.
            _modelElements.Add("HydrodynamicMoment",
                               new Element<Vector3DVal>(true,
                                                        true,
                                                        () => _moment,
                                                        nmStates));

            // Return true to indicate success.
            return true;
        }

        /// <summary>
        /// Internal evaluate method offered by derived classes to overload.
        /// </summary>
        /// <param name="worldToEvaluate">The transformation matrix to world from where to resolve the frame of the resulting force.</param>
        /// <param name="state">An IState interface to the current state of the simulation.</param>
        /// <param name="force">The returned freedom force.</param>
        /// <param name="moment">The returned freedom moment.</param>
        /// <param name="addedMass">The returned added mass matrix.</param>
        protected override void InternalEvaluate(
            IAxis2Placement worldToEvaluate,
            IStaticState state,
            out Vector3DVal force,
            out Vector3DVal moment,
            out IMatrix addedMass
            )
        {
            // Call the guts of the code in a try-catch block.
            try
            {
                // We require a dynamic state
                if ((state as IDynamicState) == null)
                    throw new ArgumentException("Force model requires that the state parameter support IDynamicState");

                // No added mass is reported; this model supplies only force and moment.
                addedMass = null;

                (_body.OwningSimulation as BVPDynamicSimulation).GetHydroForces(_body, out _force, out _moment);

                // The simulation's force and moment come in the center-of-mass frame, so one
                // combined matrix takes them into the evaluation frame.
                AffineMatrix3DVal worldToBody = state.CenterOfMassToWorld * worldToEvaluate.Value;
                force = _force * worldToBody;
                // R2B
                Vector3DVal r2b = state.CenterOfMassToWorld.Offset - worldToEvaluate.Origin;
                moment = _moment * worldToBody + r2b * force;
            }
            catch (Exception e)
            {
                // The inner message is copied into the new message so callers that show only
                // Message still see the cause.
                throw new InvalidOperationException("Hydrodynamic force model evaluation failed.\n" + e.Message, e);
            }
        }
        #endregion // Methods
    }
}
