using System;
using System.Collections.Generic;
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
    public class ForceModelMediator : ForceModelMediatorBase, IForceModelMediator, IFenleLioSerializable
    {
        /// <summary>
        /// The parameterless form leaves both collections empty and only hooks their change events,
        /// so entries added later by deserialization or initialization raise persistable-state
        /// changes.
        /// </summary>
        public ForceModelMediator()
        {
            // register for state changed events
            _forceModels.PersistableStateChanged += new EventHandler(ForceModelsPersistableStateChanged);
            _dataServices.PersistableStateChanged += new EventHandler(DataServicesPersistableStateChanged);
        }
        /// <summary>
        /// Enabling, disabling or replacing a force model can change the cached added-mass,
        /// Jacobian and pre-evaluation flags, so they are recomputed before listeners are told.
        /// </summary>
        private void ForceModelsPersistableStateChanged(object sender, EventArgs e)
        {
            UpdateCachedProperties();
            RaiseNotifyPersistableStateChanged();
        }
        private void DataServicesPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// This is the preferred constructor as it can set up the chain for diffs and detach mode operation.
        /// </summary>
        /// <param name="configuration"></param>
        public ForceModelMediator(ForceModelConfiguration configuration)
        {
            // clone and immutable the force model configuration
            _forceModelConfiguration.Data = configuration.Clone() as ForceModelConfiguration;
            _forceModelConfiguration.Data.MakeImmutable();

            //
            // Create the data services and the force models - alter the collections before
            // registering for the PersistableStateChanged events
            //
            CreateAggregatedDataServices(configuration);
            CreateAggregatedForceModels(configuration);
        }
        #region Live objects
        [DecomposedDictionary("Force Models")]
        private IDictionary<string, PersistableTuple<IForceModel, bool>> ForceModels => _forceModels;
        [DecomposedDictionary("Data Services")]
        private IDictionary<string, IForceModelDataService> DataServices => _dataServices;
        #endregion
        #region IFenleLioSerializable
        // This is manually implemented to avoid the full 'binary reflection' of the force model mediator.
        void IFenleLioSerializable.DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // Data services are read before force models, and the write order below matches so a
            // stream written here reads back in the same sequence.
            base.DeserializeCompoundTypeMembers(reader);
            //Get the data services first.

            SerializationHelper.ReadGenericDictionary<string, IForceModelDataService>(reader, "DataServices", _dataServices);


            // get the force models
            SerializationHelper.ReadGenericDictionary<string, PersistableTuple<IForceModel, bool>>(reader, "ForceModels",
                _forceModels);
        }

        void IFenleLioSerializable.SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericDictionary<string, IForceModelDataService>(writer, "DataServices",
                _dataServices);

            SerializationHelper.WriteGenericDictionary<string, PersistableTuple<IForceModel, bool>>(writer, "ForceModels",
                _forceModels);
        }
        #endregion
        /// <summary>
        /// Returns null and ignores assignment; this mediator has no attached service.
        /// </summary>
        public virtual IDataService MediatorService { get => null; set { } }
    }
}
