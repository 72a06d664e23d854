using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Base class for force model data services.
    /// </summary>
    public abstract class ForceModelDataServiceBase : DataServiceBase, IForceModelDataService
    {
        #region Data

        /// <summary>
        /// The owning simulation.
        /// </summary>
        protected ISimulation _simulation;

        #endregion Data

        #region Methods

        /// <summary>
        /// This method is called to initialize a data service.
        /// </summary>
        /// <returns><code>true</code> if the data elements have all initialized successfully.</returns>
        /// <param name="body">The body relative to which this data service is created.</param>
        public override bool Initialize(IRigidBody body)
        {
            // Base initialization runs before _body is read. The method returns false when either
            // the body or its owning simulation is null.
            base.Initialize(body);
            _simulation = _body.OwningSimulation;
            return (_body != null && _simulation != null);
        }

        /// <summary>
        /// Cleanup when the element is removed.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            // The simulation reference is dropped after base cleanup, so the service keeps no link
            // to the simulation once it is removed.
            _simulation = null;
        }

        /// <summary>
        /// This method is called by the owning force model to evaluate the variable(s) it serves per this data service.
        /// </summary>
        /// <remarks>This method is not called when the element serves a mediation type variable.</remarks>
        /// <param name="state">The state of the system.</param>
        public abstract void Evaluate(IStaticState state);

        #endregion Methods
    }

    /// <summary>
    /// Base class for dynamic force model data services.
    /// </summary>
    public abstract class DynamicForceModelDataServiceBase : ForceModelDataServiceBase
    {
        #region Properties

        /// <summary>
        /// This property allows the force model to determine if pre-evaluation of the element is required.
        /// </summary>
        public abstract bool RequiresPreEvaluation { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// This method is called by the owning force model to pre-evaluate the variable(s) it serves in per this data service.
        /// </summary>
        /// <remarks>This method is only called when the element serves a mediation type variable.</remarks>
        /// <param name="state">The state of the system.</param>
        public abstract void PreEvaluate(IDynamicState state);

        #endregion Methods
    }
}
