using System;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Utilities;
using FenleLio.Geometry;
using FenleLio.HPC;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// This mediator only has a single level of indirection so it is hard wired to a particular
    /// force model configuration database store.
    /// </summary>
    public class LinkedForceModelMediator : ForceModelMediatorBase, IForceModelMediator
    {
        /// <summary>
        /// Without a configuration, Initialize needs one set before it runs.
        /// </summary>
        public LinkedForceModelMediator()
        {
        }
        /// <summary>
        /// This is the preferred constructor as it can set up the chain for diffs and detach mode operation.
        /// </summary>
        /// <param name="configuration"></param>
        public LinkedForceModelMediator(ForceModelConfiguration configuration)
        {
            // The configuration is linked, not cloned, so its changes propagate and raise a state
            // change here.
            _forceModelConfiguration.Data = configuration;
            _forceModelConfiguration.PersistableStateChanged += _forceModelConfiguration_PersistableStateChanged;
        }

        private void _forceModelConfiguration_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        #region Live objects

        [DecomposedPart("Force Model Configuration")]
        public override ForceModelConfiguration ForceModelConfiguration => base.ForceModelConfiguration;

        #endregion

        #region IForceModel
        public override void Cleanup()
        {
            base.Cleanup();
            // Live models and services are discarded after cleanup and rebuilt from the
            // configuration on the next Initialize.
            _forceModels.Clear();
            _dataServices.Clear();
        }
        public override bool Initialize(IRigidBody body)
        {
            // The collections are rebuilt from the linked configuration on every Initialize, so
            // configuration edits take effect then.
            CreateAggregatedDataServices(_forceModelConfiguration.Data);
            CreateAggregatedForceModels(_forceModelConfiguration.Data);
            return base.Initialize(body);
        }
        #endregion
        #region IForceModelMediator
        /// <summary>
        /// This version is dynamically set up at deserialization since no information is stored in the instance at run-time.
        /// Overridden by mediators that can attach themselves to another mediator, IePIaSModel being an example.
        /// </summary>
        public IDataService MediatorService
        {
            get
            {
                return _body;
            }
            set
            {
                // Only a rigid body is accepted; any other value is ignored and the current body
                // kept.
                if(value is IRigidBody)
                {
                    _body = value as IRigidBody;
                }
            }
        }
        #endregion
    }
}
