/*
 * Brings a ship body's data services and environment together. During initialization it finds the
 * dynamic-state, hull-mesh, hull-sections and environment services, insists on the hull mesh, and
 * copies hull-mesh results into the others: free-floated state, natural roll and heave
 * frequencies, static equilibrium state, wet extents and beam. It also publishes the wave, wind
 * and gravity environments from the simulation's environment taxonomy as mediator elements. Each
 * evaluation first moves the wave system to the state's time, and after the base evaluation it
 * refreshes the hull-section wet extents. Cleanup drops every reference.
 */
using FenleLio.ProductModel;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public class ShipForceModelMediator : ForceModelMediator, IForceModelMediator 
    {
        // Specific data services
        [NoAutoInitialize]
        protected DynamicStateDataService _dynamicStateDataService = null;
        [NoAutoInitialize]
        protected HullMeshDataService _hullMeshDataService = null;
        [NoAutoInitialize]
        protected HullSectionsDataService _hullSectionsDataService = null;

        // Environment dependents
        [NoAutoInitialize]
        private IGravitationalFieldEnvironment _gravityEnvironment = null;
        [NoAutoInitialize]
        private IWaveEnvironment _waveEnvironment = null;
        [NoAutoInitialize]
        private IWaveSystem _waveSystem = null;
        [NoAutoInitialize]
        private IWindEnvironment _windEnvironment = null;

        #region Constructor and initializers

        public ShipForceModelMediator()
        {
        }

        public ShipForceModelMediator(ForceModelConfiguration fmConfiguration) : base(fmConfiguration)
        {
        }

        protected override bool InitializeDataServices()
        {
            bool success = base.InitializeDataServices();

            _body.SystemOfEquations.CopyState();

            // Identify key data services, if available
            _dynamicStateDataService = null;
            _hullMeshDataService = null;
            _hullSectionsDataService = null;
            EnvironmentDataService envDataService = null;
            // The type tests run in order. If two services of the same type are present, the later
            // one replaces the earlier.
            foreach (IForceModelDataService service in this._dataServices.Values)
            {
                if (service is DynamicStateDataService)
                    _dynamicStateDataService = service as DynamicStateDataService;
                else if (service is HullMeshDataService)
                    _hullMeshDataService = service as HullMeshDataService;
                else if (service is HullSectionsDataService)
                    _hullSectionsDataService = service as HullSectionsDataService;
                else if (service is EnvironmentDataService)
                    envDataService = service as EnvironmentDataService;
            }

            // This check runs after the scan and before any service is updated. A missing hull
            // mesh service therefore stops initialization with nothing partly applied.
            if (_hullMeshDataService == null)
                throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString((object)this,
                    "Ship simulations require a HullMeshDataService."));

            if (_body is IDynamicRigidBody ship)
            {
                // In effect the state is updated unless the body has motion constraints of type
                // `TwoDimensional`. A body that is not an `IDynamicRigidBody` is never updated.
                if (!ship.HasMotionConstraints || (ship.HasMotionConstraints && ship.MotionConstraintType != MotionConstraintType.TwoDimensional))
                {
                    ship.SystemOfEquations.Update((_hullMeshDataService.FreeFloatedState).StateVector);
                }
            }

            // Calculate absolute natural frequency for dynamic state calculations
            if (_dynamicStateDataService != null) // Not all problem types will require dynamic state data service
            {
                // Both values are cast straight to double, so the hull mesh service must supply
                // these elements holding doubles, or the cast throws.
                _dynamicStateDataService.NaturalRollFrequency = (double)_hullMeshDataService.GetElement("NaturalRollFrequency").Value;
                _dynamicStateDataService.NaturalHeaveFrequency = (double)_hullMeshDataService.GetElement("NaturalHeaveFrequency").Value;
            }

            // If hull section data services is available, update with the latest static equilibrium and initialize
            if (_hullSectionsDataService != null)
            {
                // A copy of the body's state is overwritten with the hull mesh's static
                // equilibrium values. Both the equilibrium state and the wet extents are set on
                // the sections service before its `Initialize` is called.
                IDynamicState idState = _body.SystemOfEquations.CopyState() as IDynamicState;
                idState.Update((IList<double>)_hullMeshDataService.GetElement("StaticEquilibriumState").Value);
                _hullSectionsDataService.StaticEquilibriumState = idState;
                _hullSectionsDataService.HullWetExtents = _hullMeshDataService.GetElement("HullWetExtents").Value as Extent3d;
                // `&=` lets one failed initialization make the overall result false while the
                // later steps still run.
                success &= _hullSectionsDataService.Initialize(_body);
            }

            if (envDataService != null)
            {
                IExtent3d hullStaticWetExtent = _hullMeshDataService.GetElement("HullStaticWetExtent").Value as IExtent3d;
                if (hullStaticWetExtent == null)
                    throw new InvalidOperationException("HullStaticWetExtent cannot be null");

                // The beam is the width in Y of the static wet extent, for example Min.Y = -6 and
                // Max.Y = 6 give 12.
                envDataService.ShipBeam = Math.Abs(hullStaticWetExtent.Max.Y - hullStaticWetExtent.Min.Y);
                success &= envDataService.Initialize(_body);
            }

            return success;

        }

        protected override  Dictionary<string, IElement> GetMediatorDataElements()
        {
            // Add the data elements from base
            Dictionary<string, IElement> dataElements = base.GetMediatorDataElements(); 

            // Add wind and wave elements, if available
            foreach (ILeafTaxon taxon in _body.OwningSimulation.EnvironmentTaxonomy.GetLeafDescendents())
            {
                // Each leaf is matched against wave, then wind, then gravity. A second leaf of a
                // kind already added throws on `Dictionary.Add`, because the key is already taken.
                if (taxon.IsDataOfType(typeof(IWaveEnvironment)))
                {
                    _waveEnvironment = (IWaveEnvironment)taxon.Data;
                    dataElements.Add("WaveEnvironment", new Element<IWaveEnvironment>(false, false, this.EvaluateWaveEnvironment));
                    // The first wave system is taken at the simulation's `BeginTime` for dynamic
                    // simulations, and at time 0 otherwise.
                    _waveSystem = _waveEnvironment.GetStateful(_body.OwningSimulation is IDynamicSimulation ? ((IDynamicSimulation)_body.OwningSimulation).BeginTime : 0.0);
                    dataElements.Add("WaveSystem", new Element<IWaveSystem>(true, false, this.EvaluateWaveSystem));
                }
                else if (taxon.IsDataOfType(typeof(IWindEnvironment)))
                {
                    _windEnvironment = (IWindEnvironment)taxon.Data;
                    dataElements.Add("WindEnvironment", new Element<IWindEnvironment>(false, false, this.EvaluateWindEnvironment));
                }
                else if (taxon.IsDataOfType(typeof(IGravitationalFieldEnvironment)))
                {
                    _gravityEnvironment = (IGravitationalFieldEnvironment)taxon.Data;
                    dataElements.Add("GravityEnvironment", new Element<IGravitationalFieldEnvironment>(false, false, this.EvaluateGravitationalEnvironment));
                }
            }

            return dataElements;
        }

        #endregion

        #region Element evaluators

        public IWaveEnvironment EvaluateWaveEnvironment()
        {
            return _waveEnvironment;
        }

        public IWaveSystem EvaluateWaveSystem()
        {
            return _waveSystem;
        }

        public IWindEnvironment EvaluateWindEnvironment()
        {
            return _windEnvironment;
        }

        public IGravitationalFieldEnvironment EvaluateGravitationalEnvironment()
        {
            return _gravityEnvironment;
        }

        #endregion

        #region Evaluation

        public override void PreEvaluate(IDynamicState state)
        {
            // The wave system is advanced to `state.Time` before the base pre-evaluation. This
            // needs a wave environment to have been found in `GetMediatorDataElements`.
            _waveSystem = _waveEnvironment.GetStateful(state.Time);
            base.PreEvaluate(state);
        }

        public override void Evaluate(IStaticState state)
        {
            // The state is cast to `IDynamicState`, so a state that does not implement it throws
            // `InvalidCastException` before the base evaluation runs.
            _waveSystem = _waveEnvironment.GetStateful(((IDynamicState)state).Time);

            base.Evaluate(state);

            // Updating the wet extents requires a full update of the current state
            if (_hullSectionsDataService != null)
            {
                // The wet extents are read only after `base.Evaluate`, so they reflect whatever
                // that call updated.
                _hullSectionsDataService.HullWetExtents = _hullMeshDataService.GetElement("HullWetExtents").Value as Extent3d;
            }
        }

        #endregion

        #region Clean up

        /// <summary>
        /// The base cleanup runs first, and then every service and environment reference is nulled.
        /// Using the mediator again needs `InitializeDataServices` and `GetMediatorDataElements` to
        /// run again.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            _dynamicStateDataService = null;
            _hullMeshDataService = null;
            _hullSectionsDataService = null;
            _windEnvironment = null;
            _waveEnvironment = null;
            _waveSystem = null;
            _gravityEnvironment = null;
        }

        #endregion
    }
}
