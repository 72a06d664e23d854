/*
 * Aggregates a named set of force models and data services, built from a force model
 * configuration, and presents them to a rigid body as one force model and one data service.
 * Initialize first caches the enabled models and adds force models that are also data services to
 * the data service table. It then merges all data elements into one lookup and initializes
 * services before models; Cleanup undoes those additions and drops the body. Each step,
 * PreEvaluate aligns motion constraints and then pre-evaluates services and models. Evaluate runs
 * every data service, then sums each enabled model's force, moment and matrix into fields that the
 * Elements getters read for history.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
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
    public abstract class ForceModelMediatorBase : PersistableBase, IDynamicForceModelDataService
    {
        #region Members
        // protected
        protected LateBoundObject<ForceModelConfiguration> _forceModelConfiguration;
        /// <summary>
        /// Maps a model name to its instance paired with its enabled flag (Item2); disabled models
        /// stay here but are skipped by the cached flags, the enabled list and the dependency list.
        /// </summary>
        [NoAutoInitialize]
        [DecomposedDictionary("Force Models")]
        protected PersistableEventDictionary<string, PersistableTuple<IForceModel, bool>> _forceModels;

        /// <summary>
        /// Data services by name; CacheEnabledForceModels also adds enabled force models that
        /// implement IForceModelDataService here, and Cleanup removes them again.
        /// </summary>
        [NoAutoInitialize]
        [DecomposedDictionary("Data Services")]
        protected PersistableEventDictionary<string, IForceModelDataService> _dataServices;

        /// <summary>
        /// Merged name-to-element lookup served through IDataService; it is empty until Initialize
        /// fills it, so GetElement throws for every name before then.
        /// </summary>
        [NoAutoInitialize]
        protected Dictionary<string, IElement> _aggregatedDataElements;
        /// <summary>
        /// Enabled, non-null models in evaluation order, rebuilt by CacheEnabledForceModels and
        /// emptied by Cleanup.
        /// </summary>
        [NoAutoInitialize]
        protected List<IForceModel> _enabledForceModels;
        /// <summary>
        /// Set by Initialize and cleared by Cleanup; also written through MediatorService in the
        /// linked mediator.
        /// </summary>
        [NoAutoInitialize]
        protected IRigidBody _body;

        /// <summary>
        /// These three flags are ORs over the enabled models and services, recomputed as a set by
        /// UpdateCachedProperties.
        /// </summary>
        [NoAutoInitialize]
        protected bool _requiresPreEvaluation;
        [NoAutoInitialize]
        protected bool _hasAddedMass;
        [NoAutoInitialize]
        protected bool _hasJacobian;
        #endregion
        #region IForceModelEvaluation
        /// <summary>
        /// The placement, force, moment and matrix fields below cache the last full Evaluate so the
        /// history elements can read them through the Evaluate* getters.
        /// </summary>
        [NoAutoInitialize]
        protected IAxis2Placement _worldToEvaluate;
        public IAxis2Placement EvaluateWorldToEvaluate()
        {
            return _worldToEvaluate;
        }

        [NoAutoInitialize]
        protected Vector3DVal _force;
        public Vector3DVal EvaluateForce()
        {
            return _force;
        }

        [NoAutoInitialize]
        protected Vector3DVal _moment;
        public Vector3DVal EvaluateMoment()
        {
            return _moment;
        }
        [NoAutoInitialize]
        protected IMatrix _outMatrix;
        public IMatrix EvaluateOutMatrix()
        {
            return _outMatrix;
        }
        #endregion
        #region Construction and Factory
        /// <summary>
        /// Constructor - note that this is used by the generic activator, so do not any the validation check here.
        /// </summary>
        public ForceModelMediatorBase()
        {
            // Every collection is created here so that derived constructors and the Create*
            // helpers can use them at once; event subscriptions are added later by those helpers,
            // not here.
            _forceModels = new PersistableEventDictionary<string, PersistableTuple<IForceModel, bool>>();
            _dataServices = new PersistableEventDictionary<string, IForceModelDataService>();
            _aggregatedDataElements = new Dictionary<string, IElement>();
            _enabledForceModels = new List<IForceModel>();
            _forceModelConfiguration = new LateBoundObject<ForceModelConfiguration>();
            _body = null;
            _hasAddedMass = false;
            _hasJacobian = false;
            _requiresPreEvaluation = false;
            _force = new Vector3DVal();
            _moment = new Vector3DVal();
            _outMatrix = null;
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// A change to the force model table can enable or disable models, so the cached capability
        /// flags are recomputed before listeners are told.
        /// </summary>
        private void ForceModelsPersistableStateChanged(object sender, EventArgs e)
        {
            UpdateCachedProperties();
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Data service changes only forward the notification; their pre-evaluation flag is picked
        /// up the next time UpdateCachedProperties runs.
        /// </summary>
        private void DataServicesPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        #endregion
        #region Initialization Helpers
        /// <summary>
        /// This method builds the live force models cache.
        /// </summary>
        /// <param name="configuration"></param>
        protected void CreateAggregatedForceModels(ForceModelConfiguration configuration)
        {
            // The handler is detached while the table is cleared and refilled so the rebuild does
            // not recompute flags and notify on each entry; flags are derived once at the end,
            // then the handler is reattached. Delegate equality is by target and method, so the
            // new EventHandler instance removes the existing subscription.
            _forceModels.PersistableStateChanged -= new EventHandler(ForceModelsPersistableStateChanged);
            _forceModels.Clear();
            foreach (var name in configuration.ForceModelNames)
            {
                //
                // We allocate all cached models, enabled or not, so that they are abailable for historical operations.
                //
                var forceModel = configuration.CreateForceModelInstance(name);
                // Add throws if the configuration lists a name twice; the enabled flag is read
                // from the configuration at build time.
                _forceModels.Add(name, new PersistableTuple<IForceModel, bool>(forceModel, configuration.IsForceModelEnabled(name)));
            }
            UpdateCachedProperties();
            _forceModels.PersistableStateChanged += new EventHandler(ForceModelsPersistableStateChanged);
        }

        /// <summary>
        /// This method creates the data services
        /// </summary>
        protected void CreateAggregatedDataServices(ForceModelConfiguration configuration)
        {
            // Same detach, rebuild, reattach pattern as for force models, so listeners see no
            // events while the table is rebuilt.
            _dataServices.PersistableStateChanged -= new EventHandler(DataServicesPersistableStateChanged);
            _dataServices.Clear();
            foreach (var name in configuration.DataServiceNames)
            {
                //
                // We create all data services, enabled or not.
                //
                var ds = configuration.CreateDataServiceInstance(name);
                _dataServices.Add(name, ds);
            }
            _dataServices.PersistableStateChanged += new EventHandler(DataServicesPersistableStateChanged);
        }
        /// <summary>
        /// Performs the logical OR of the specified properties in all enabled force models. Note this also includes
        /// model that do not preallocate memory for the force models.
        /// </summary>
        protected void UpdateCachedProperties()
        {
            // The flags are reset first so that disabling the last model with a property turns
            // that property off again.
            _hasAddedMass = false;
            _hasJacobian = false;
            _requiresPreEvaluation = false;
            foreach (var tuple in _forceModels.Values)
            {
                if (tuple.Item2 == true)
                {
                    var staticModel = tuple.Item1 as IStaticForceModel;
                    var dynamicModel = tuple.Item1 as IDynamicForceModel;
                    // The dynamic cast is tested first, so a model castable to both interfaces
                    // contributes added mass and pre-evaluation only; HasJacobian comes only from
                    // models that are static but not dynamic.
                    if (dynamicModel != null)
                    {
                        _hasAddedMass |= dynamicModel.HasAddedMass;
                        _requiresPreEvaluation |= dynamicModel.RequiresPreEvaluation;
                    }
                    else if (staticModel != null)
                    {
                        _hasJacobian |= staticModel.HasJacobian;
                    }
                }
            }
            //
            // Do the force model data services as well, dynamic-specific members are not present in static services.
            //
            foreach (var service in _dataServices.Values)
            {
                // Services contribute only to RequiresPreEvaluation; a single dynamic service that
                // needs it sets the flag even when no model does.
                var dynSource = service as IDynamicForceModelDataService;
                if (dynSource != null) _requiresPreEvaluation |= dynSource.RequiresPreEvaluation;
            }
        }
        /// <summary>
        /// Generate a mapping from data element names to data elements. Default implementaion assumes an empty set.
        /// </summary>
        protected virtual Dictionary<string, IElement> GetMediatorDataElements()
        {
            return new Dictionary<string, IElement>();
        }
        /// <summary>
        /// Creates the aggregate data element collection.
        /// </summary>
        protected void CreateAggregatedDataElementsCollection()
        {
            // Mediator elements go in first; Dictionary.Add at the inner loop then throws
            // ArgumentException if any service offers a name already present, whether from the
            // mediator or an earlier service.
            _aggregatedDataElements.Clear();

            //
            // First add in all data elements provide by the force model mediator.
            //
            _aggregatedDataElements.AddRange(GetMediatorDataElements());
            //
            // Then add all of the force models' optins
            //
            foreach (var forceModelDS in _dataServices.Values)
            {
                // This includes force models that CacheEnabledForceModels added to the service
                // table, so it must run after that method, as Initialize does.
                foreach (var pair in ((IDataService)forceModelDS).Elements)
                {
                    _aggregatedDataElements.Add(pair.Key, pair.Value);
                }
            }
        }
        /// <summary>
        /// Names of the data services required by the mediator. Default implementaion assumes an empty set.
        /// </summary>
        protected virtual IEnumerable<string> MediatorRequiredDataServices()
        {
            return new string[0];
        }
        /// <summary>
        /// This method cached the the set of models that are currently turned on.
        /// </summary>
        protected void CacheEnabledForceModels()
        {
            // Models that are also data services are put at the front with Insert(0), which
            // reverses their relative order; plain models are appended. For enabled A (service), B
            // (plain) and C (service), seen in that order, the list becomes C, A, B.
            _enabledForceModels.Clear();
            foreach (var kvPair in _forceModels)
            {
                if (kvPair.Value.Item1 != null && kvPair.Value.Item2 == true)
                {
                    //
                    // Add the dynamic model to the cache.
                    //
                    if (kvPair.Value.Item1 is IForceModelDataService)
                    {
                        //
                        // Add data services to the DataServices collection
                        //
                        _enabledForceModels.Insert(0, kvPair.Value.Item1);
                        // The key check keeps a repeat Initialize, or a service already registered
                        // under that name, from throwing on Add.
                        if (!_dataServices.ContainsKey(kvPair.Key))
                        {
                            _dataServices.Add(kvPair.Key, kvPair.Value.Item1 as IForceModelDataService);
                        }
                    }
                    else
                    {
                        _enabledForceModels.Add(kvPair.Value.Item1);
                    }
                }
            }
        }
        #endregion
        #region IForceModel
        public virtual ForceModelConfiguration ForceModelConfiguration => _forceModelConfiguration.Data;
        /// <summary>
        /// Caching enabled models must come before aggregating elements, because it adds
        /// service-capable models whose elements are merged next.
        /// </summary>
        public virtual bool Initialize(IRigidBody body)
        {
            Trace.WriteLine("ForceModelMediatorBase.Initialize()");
            _body = body;
            CacheEnabledForceModels();
            CreateAggregatedDataElementsCollection();


            // Both helpers throw on failure rather than returning false, so returnValue is true
            // whenever control gets past them.
            bool returnValue = InitializeDataServices();
            if (returnValue)
            {
                returnValue = InitializeForceModels();
            }
            // Validation needs the configuration to hold data and this object to be a mediator; it
            // runs after initialization, so a model that fails to initialize throws before it is
            // reached.
            if (_forceModelConfiguration.HasDataObject && this is IForceModelMediator)
            {
                _forceModelConfiguration.Data.ValidateModel((IForceModelMediator)this, true);
            }
            return returnValue;
        }
        protected virtual bool InitializeForceModels()
        {
            foreach (var forceModel in _enabledForceModels)
            {
                // The first model that reports failure stops the loop; models after it in the list
                // are not initialized.
                if (!forceModel.Initialize(_body))
                    throw new InvalidOperationException(
                        ExceptionStringHelper.FormatExceptionString(this,
                            string.Format("Force model {0} failed to initialize.", forceModel.GetType().Name)));
            }
            return true;
        }
        protected virtual bool InitializeDataServices()
        {
            foreach (var forceModelDS in _dataServices.Values)
            {
                // Force models in the service table are skipped here because InitializeForceModels
                // initializes them through the enabled list, which keeps each one from being
                // initialized twice.
                if (!(forceModelDS is IForceModel))
                {
                    if (!forceModelDS.Initialize(_body))
                    {
                        throw new InvalidOperationException(
                            ExceptionStringHelper.FormatExceptionString(this,
                                string.Format("Data service {0} failed to initialize.", forceModelDS.GetType().Name)));
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Enabled models are cleaned up first; services that are also force models are skipped in
        /// the next loop because they were just cleaned up as models.
        /// </summary>
        public virtual void Cleanup()
        {
            foreach (var forceModel in _enabledForceModels)
            {
                forceModel.Cleanup();
            }
            _enabledForceModels.Clear();
            foreach (var forceModelDS in _dataServices.Values)
            {
                if (!(forceModelDS is IForceModel))
                {
                    forceModelDS.Cleanup();
                }
            }
            //
            // We have to remove entres that are of the wrong type
            //
            var toRemove = new List<string>();
            // Keys are collected first because removing entries while enumerating the dictionary
            // would throw; removal returns the service table to its pre-Initialize contents.
            foreach (var key in _dataServices.Keys)
            {
                if (_dataServices[key] is IForceModel)
                    toRemove.Add(key);
            }
            foreach (var key in toRemove)
            {
                _dataServices.Remove(key);
            }

            _body = null;
        }
        #endregion
        #region IDynamicForceModel
        [Category("Force Model")]
        public bool RequiresPreEvaluation => _requiresPreEvaluation;
        /// <summary>
        /// Motion constraints are aligned before anything is pre-evaluated, so services and models
        /// see the corrected state. A null state skips alignment but is still passed down.
        /// </summary>
        public virtual void PreEvaluate(IDynamicState state)
        {
            //
            // Allow the body to align the motion constraints if requested
            //
            if (state != null && _body is IDynamicRigidBody)
            {
                IDynamicState derivedState = state;
                IDynamicRigidBody body = _body as IDynamicRigidBody;
                if (body.HasMotionConstraints)
                {
                    body.MotionConstraint.AlignState(derivedState); // do not allow drift on constrained elements
                }
            }
            PreEvaluateDataServices(state);
            PreEvaluateForceModels(state);
        }

        protected virtual void PreEvaluateForceModels(IState state)
        {
            // The per-model work goes through Parallel.ForEach, so each model's PreEvaluate may
            // run alongside the others.
            Parallel.ForEach(_enabledForceModels, forceModel =>
                {
                    IDynamicForceModel dynForceModel = forceModel as IDynamicForceModel;
                    // Only dynamic models that ask for it are pre-evaluated; when state is not an
                    // IDynamicState the cast passes null to the model.
                    if (dynForceModel != null && dynForceModel.RequiresPreEvaluation)
                    {
                        dynForceModel.PreEvaluate(state as IDynamicState);
                    }
                });
        }

        protected virtual void PreEvaluateDataServices(IDynamicState state)
        {
            Parallel.ForEach(_dataServices.Values, service =>
            {
                var dynService = service as IDynamicForceModelDataService;
                // Services that are also dynamic force models are skipped because
                // PreEvaluateForceModels already handles them through the enabled list.
                if (!(service is IDynamicForceModel) && dynService != null && dynService.RequiresPreEvaluation)
                {
                    dynService.PreEvaluate(state);
                }
            });

        }
        /// <summary>
        /// Every registered service is evaluated, including service-capable force models added
        /// during Initialize; the full Evaluate below calls this first so models can read fresh
        /// service values.
        /// </summary>
        public virtual void Evaluate(IStaticState state)
        {
            Parallel.ForEach(_dataServices.Values, service =>
            {
                //
                // note that evaluate does not recall pre-evaluate, instead it is assumed that pre-evaluate
                // will be called at an appropriate time.
                //
                service.Evaluate(state);
            });
        }
        #endregion

        #region IStaticForceModel
        [Category("Force Model")]
        public bool HasAddedMass => _hasAddedMass;
        [Category("Force Model")]
        public bool HasJacobian => _hasJacobian;

        /// <summary>
        /// A mediator always reports a modulus of 1; setting it throws NotImplementedException.
        /// </summary>
        public int EvaluateModulusBase { get => 1; set { throw new NotImplementedException("This method should not be called on a force model mediator."); } }

        public virtual void ResetSynchronization()
        {
            foreach (var forceModel in _enabledForceModels)
            {
                forceModel.ResetSynchronization();
            }
        }
        /// <summary>
        /// The frame is turned into a placement for the current state, then the placement overload
        /// does the work.
        /// </summary>
        public virtual void Evaluate(CoordinateFrame outputFrame, IStaticState state, out Vector3DVal force, out Vector3DVal moment)
        {
            var outHdp = ForceModelBase.CoordinateFrameToPlacement(outputFrame, state);
            Evaluate(outHdp, state, out force, out moment);
        }

        /// <summary>
        /// The caller gets no matrix from this overload, but the summed matrix is still stored in
        /// _outMatrix.
        /// </summary>
        public virtual void Evaluate(IAxis2Placement worldToEvaluate, IStaticState state, out Vector3DVal force, out Vector3DVal moment)
        {
            IMatrix outMatrix;
            Evaluate(worldToEvaluate, state, out force, out moment, out outMatrix);
            _outMatrix = outMatrix;
        }

        /// <summary>
        /// Same frame-to-placement conversion as above, keeping the matrix output.
        /// </summary>
        public virtual void Evaluate(CoordinateFrame outputFrame, IStaticState state, out Vector3DVal force, out Vector3DVal moment, out IMatrix outMatrix)
        {
            var outHdp = ForceModelBase.CoordinateFrameToPlacement(outputFrame, state);
            Evaluate(outHdp, state, out force, out moment, out outMatrix);
        }
        // implied - where possible, use parallel algorithms.
        public virtual void Evaluate(IAxis2Placement worldToEvaluate, IStaticState state, out Vector3DVal force, out Vector3DVal moment, out IMatrix outMatrix)
        {
            // Services are evaluated before any model, and there is no call to PreEvaluate here;
            // the body has to have called it already when needed.
            Evaluate(state);
            Vector3DVal localForce = new Vector3DVal();
            Vector3DVal localMoment = new Vector3DVal();
            // Sums start from zero, so with no enabled models the result is zero force, zero
            // moment and a 6x6 zero matrix, never null.
            IMatrix localOutMatrix = new FenleLio.Math.Matrix(6, 6, 0);
            // The first entry of AllVariables is logged as the time, t.
            Trace.WriteLine(string.Format("** Forces evaluated at t={0}", state.AllVariables[0]));
            double maxForce = 0.0;
            double maxMoment = 0.0;
            string maxMFm = "unknown";
            string maxFFm = "unknown";
            object lockObj = new object();

            Parallel.ForEach(_enabledForceModels, forceModel =>
            {
                Vector3DVal localFmForce, localFmMoment;
                IMatrix localFmOutMatrix = null;
                // The matrix is requested only when both the model and the state are dynamic; on
                // the static path localFmOutMatrix stays null and adds nothing.
                if (forceModel is IDynamicForceModel && state is IDynamicState)
                {
                    (forceModel as IDynamicForceModel).Evaluate(worldToEvaluate, state as IDynamicState, out localFmForce, out localFmMoment, out localFmOutMatrix);
                }
                else
                {
                    forceModel.Evaluate(worldToEvaluate, state, out localFmForce, out localFmMoment);
                }
                // Every shared accumulator is updated under one lock because bodies of
                // Parallel.ForEach may run at the same time.
                lock (lockObj)
                {
                    Trace.WriteLine(string.Format("{0}: F={1}, M={2}", forceModel.ToString(), localFmForce, localFmMoment));
                    // Squared lengths are compared so no square root is needed: forces (3,4,0) and
                    // (0,0,6) give 25 and 36, so the second model is recorded. The strict test
                    // keeps the first of equal values, and zero vectors leave "unknown" in place.
                    if (localFmForce.LengthSquared > maxForce)
                    {
                        maxFFm = forceModel.ToString();
                        maxForce = localFmForce.LengthSquared;
                    }
                    if (localFmMoment.LengthSquared > maxMoment)
                    {
                        maxMFm = forceModel.ToString();
                        maxMoment = localFmMoment.LengthSquared;
                    }
                    // All models were evaluated in the same worldToEvaluate placement, so their
                    // vectors can be summed directly.
                    localForce += localFmForce;
                    localMoment += localFmMoment;
                    if (localFmOutMatrix != null)
                    {
                        // Add returns the sum, which replaces the accumulator.
                        localOutMatrix = localOutMatrix.Add(localFmOutMatrix);
                    }
                }
            });

            force = localForce;
            moment = localMoment;
            outMatrix = localOutMatrix;

            // The log names the models that gave the largest force and the largest moment, not the
            // magnitudes.
            Trace.WriteLine(string.Format("** End t={0}, maxForce={1}, maxMoment={2}", state.AllVariables[0], maxFFm, maxMFm));
            // These cached results are what the TotalForce, TotalMoment, TotalAddedMass and
            // WorldToEvaluate elements report.
            _worldToEvaluate = worldToEvaluate;
            _force = force;
            _moment = moment;
            _outMatrix = (outMatrix != null) ? new Matrix(outMatrix) : null;
        }
        #endregion
        #region IElement
        /// <summary>
        /// Get the data elements ths produces. These are viewable in a browser if the
        /// IRigidBody is set to record each ForceModel, DataService or both in history.
        /// </summary>
        [Category("Force Model")]
        [TypeConverter(typeof(CollectionConverter))]
        public IDictionary<string, IElement> Elements
        {
            get
            {
                // The dictionary and its descriptors are rebuilt on every get, so the result
                // tracks the current history options and enabled models.
                Dictionary<string, IElement> elements = new Dictionary<string, IElement>();
                var wtpDescriptors = new IStateVariableDescriptor[]
                {
                    new StateVariableDescriptor(string.Empty,new Extent1d(), new UnitAttribute(BaseDimension.name) , null),
                };
                var forceDescriptors = new IStateVariableDescriptor[]
                {
                new StateVariableDescriptor(".X",new Extent1d(), new UnitAttribute(DerivedDimension.N) , null),
                new StateVariableDescriptor(".Y",new Extent1d(), new UnitAttribute(DerivedDimension.N) , null),
                new StateVariableDescriptor(".Z",new Extent1d(), new UnitAttribute(DerivedDimension.N) , null),
                };
                var momentDescriptors = new IStateVariableDescriptor[]
                {
                new StateVariableDescriptor(".X",new Extent1d(), new UnitAttribute(DerivedDimension.N_m) , null),
                new StateVariableDescriptor(".Y",new Extent1d(), new UnitAttribute(DerivedDimension.N_m) , null),
                new StateVariableDescriptor(".Z",new Extent1d(), new UnitAttribute(DerivedDimension.N_m) , null)
                };
                elements.Add("WorldToEvaluate", new Element<IAxis2Placement>(false, false, EvaluateWorldToEvaluate, wtpDescriptors));
                elements.Add("TotalForce", new Element<Vector3DVal>(true, true, EvaluateForce, forceDescriptors));
                elements.Add("TotalMoment", new Element<Vector3DVal>(true, true, EvaluateMoment, momentDescriptors));
                if (HasAddedMass)
                {
                    int i = 0;
                    var matrixDescriptors = new IStateVariableDescriptor[36];
                    for (int row = 0; row < 6; row++)
                    {
                        for (int col = 0; col < 6; col++)
                        {
                            // Descriptors are filled row by row, so index = row * 6 + col; row 2,
                            // column 3 gives index 15, named "[2, 3]".
                            matrixDescriptors[i++] = new StateVariableDescriptor("[" + row.ToString() + ", " + col.ToString() + "]", new Extent1d(), new UnitAttribute(BaseDimension.none), null);
                        }
                    }
                    // The added-mass element exists only while some enabled dynamic model reports
                    // added mass.
                    elements.Add("TotalAddedMass", new Element<IMatrix>(true, true, EvaluateOutMatrix, matrixDescriptors));
                }
                if (_body != null && (_body.HistoryOptions & HistoryOptions.DataServices) != 0)
                {
                    foreach (var ds in _dataServices.Values)
                    {
                        // Keys are prefixed with the service's type name and the body's separator.
                        // Add throws if two services of the same type expose the same key.
                        var prefix = ds.GetType().Name + _body.ElementSeparator;
                        foreach (var key in ((IDataService)ds).Elements.Keys)
                        {
                            var elementKey = prefix + key;
                            elements.Add(elementKey, ((IDataService)ds).Elements[key]);
                        }
                    }
                }
                if (_body != null && (_body.HistoryOptions & HistoryOptions.ForceModels) != 0)
                {
                    foreach (var fm in _enabledForceModels)
                    {
                        var prefix = fm.GetType().Name + _body.ElementSeparator;
                        foreach (var key in fm.Elements.Keys)
                        {
                            var elementKey = prefix + key;
                            // A service-capable model also sits in the service table and can yield
                            // the same key as the loop above; the check keeps the first entry
                            // instead of throwing.
                            if (!elements.ContainsKey(elementKey))
                            {
                                elements.Add(elementKey, fm.Elements[key]);
                            }
                        }
                    }
                }
                return elements;
            }
        }

        [Browsable(false)]
        public IEnumerable<string> DataElementDependencies
        {
            get
            {
                // Only enabled, non-null models contribute; Distinct drops names that several
                // models depend on.
                var elements = new List<string>();
                foreach (var model in _forceModels.Values)
                {
                    if (model.Item1 != null && model.Item2 == true)
                        elements.AddRange(model.Item1.DataElementDependencies);
                }
                return elements.Distinct<string>();
            }
        }
        #endregion
        #region IFenleLioSerializable
        /// <summary>
        /// Only the configuration is read here, after the base members; the order has to match
        /// SerializeCompoundTypeMembers.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // get the service configuration
            reader.ReadSerializableInstance("ForceModelConfiguration", _forceModelConfiguration);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // Live models and services are not written by this class; derived classes either write
            // them or rebuild them from the configuration.
            writer.WriteSerializableInstance("ForceModelConfiguration", _forceModelConfiguration);
        }
        #endregion
        #region IForceModelDataService
        #region IDataService
        [Category("Data Service")]
        [TypeConverter(typeof(CollectionConverter))]
        IDictionary<string, IElement> IDataService.Elements
        {
            get
            {
                // Callers get a read-only wrapper around the lookup that Initialize builds, so
                // they cannot add or remove elements through this property.
                return new ReadOnlyDictionary<string, IElement>(_aggregatedDataElements);
            }
        }
        [Category("Data Service")]
        [TypeConverter(typeof(CollectionConverter))]
        IEnumerable<string> IDataService.DataElementNames
        {
            get
            {
                // The names are yielded lazily, so enumerating them while Initialize rebuilds the
                // lookup would throw.
                foreach (var pair in _aggregatedDataElements)
                {
                    yield return pair.Key;
                }
            }
        }
        [Browsable(false)]
        public IElement GetElement(string elementName)
        {
            // Unlike GetForceModel and GetDataService, a missing name throws rather than returning
            // null.
            if (!_aggregatedDataElements.ContainsKey(elementName))
                throw new KeyNotFoundException(string.Format("Requested data service \"{0}\" was not found." +
                                          "Check that it has been defined as a dependency in the requester.", elementName));

            return _aggregatedDataElements[elementName];
        }
        #endregion
        /// <summary>
        /// Names cover enabled and disabled models alike.
        /// </summary>
        public IEnumerable<string> ForceModelNames => _forceModels.Keys;
        public IForceModel GetForceModel(string name)
        {
            // A disabled model is returned too; its enabled flag is not checked.
            if (_forceModels.ContainsKey(name))
            {
                return _forceModels[name].Item1;
            }
            return null;
        }
        public IDataService GetDataService(string name)
        {
            // Service-capable force models can be found here by name only between Initialize and
            // Cleanup.
            if(_dataServices.ContainsKey(name))
            {
                return _dataServices[name];
            }
            return null;
        }
        #endregion
    }
}
