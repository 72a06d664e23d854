/*
 * Connects ship force models to the data they need. It adds hull, roll, heave and section data
 * service names to the base list. During initialization it finds the hull mesh, hull sections,
 * dynamic state and environment services and feeds them values read from the hull mesh service.
 * GetMediatorDataElements finds the wave, wind and gravity environments in the simulation and
 * publishes them as elements backed by the Evaluate methods. PreEvaluate and Evaluate refresh the
 * wave system at each state's time. Cleanup drops every cached reference so that the mediator can
 * be set up again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public class LinkedShipForceModelMediator : LinkedForceModelMediator
    {
        /// <summary>Service to specify dynamic states for the associated force models.</summary>
        [NoAutoInitialize]
        protected DynamicStateDataService _dynamicStateDataService;
        /// <summary>Service to specify the hull mesh for the associated fluid force models.</summary>
        [NoAutoInitialize]
        protected HullMeshDataService _hullMeshDataService;
        /// <summary>Service to specify the hull sections for the associated fluid force models.</summary>
        [NoAutoInitialize]
        protected HullSectionsDataService _hullSectionsDataService;
        /// <summary>Gravitational Environment pulled from the body.</summary>
        [NoAutoInitialize]
        private IGravitationalFieldEnvironment _gravityEnvironment;
        /// <summary>Wave Environment pulled from the body.</summary>
        [NoAutoInitialize]
        private IWaveEnvironment _waveEnvironment;
        /// <summary>Wave system at the current time.</summary>
        [NoAutoInitialize]
        private IWaveSystem _waveSystem;
        /// <summary>Wind Environment pulled from the body.</summary>
        [NoAutoInitialize]
        private IWindEnvironment _windEnvironment;

        /// <summary>
        /// Initialization constructor.
        /// </summary>
        public LinkedShipForceModelMediator()
            : base()
        {
        }

        /// <summary>
        /// Initialization constructor.
        /// </summary>
        public LinkedShipForceModelMediator(ForceModelConfiguration fmConfiguration)
            : base(fmConfiguration)
        {
        }


        /// <summary>
        /// What data this force model needs to function.
        /// </summary>
        protected override IEnumerable<string> MediatorRequiredDataServices()
        {
            // The eight names are added to whatever the base mediator already requires, so the
            // base list is kept.
            return new List<string>(base.MediatorRequiredDataServices())
            {"StaticEquilibriumState", "NaturalRollFrequency", "NaturalHeaveFrequency", 
            "HullWetExtents", "HullStaticWetExtent", "RollFrequency", "RollAmplitude", "HullSections"
            };
        }


        /// <summary>
        /// Initialize the data services.
        /// </summary>
        protected override bool InitializeDataServices()
        {
            bool success = base.InitializeDataServices();

            _body.SystemOfEquations.CopyState();
            _dynamicStateDataService = null;
            _hullMeshDataService = null;
            _hullSectionsDataService = null;
            EnvironmentDataService environmentDataService = null;
            // Each service is matched by type. If two services share a type, the later one wins.
            // Services of other types are ignored here.
            foreach (IForceModelDataService fmds in _dataServices.Values)
            {
                if (fmds is DynamicStateDataService)
                {
                    _dynamicStateDataService = fmds as DynamicStateDataService;
                }
                else if (fmds is HullMeshDataService)
                {
                    _hullMeshDataService = fmds as HullMeshDataService;
                }
                else if (fmds is HullSectionsDataService)
                {
                    _hullSectionsDataService = fmds as HullSectionsDataService;
                }
                else if (fmds is EnvironmentDataService)
                {
                    environmentDataService = fmds as EnvironmentDataService;
                }
            }

            // The hull mesh service is mandatory. Every later step reads elements from it.
            if (_hullMeshDataService == null)
            {
                throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Ship simulations require a HullMeshDataService."));
            }

            IDynamicRigidBody shipBody = _body as IDynamicRigidBody;
            // The free-float state is only pushed when the body is an IDynamicRigidBody and the
            // hull mesh service asks for it.
            if (shipBody != null && _hullMeshDataService.ApplyFreeFloatState)
            {
                // If the body has constraints, this only gets applied when the heel/trim is allowed to 
                // change.
                if (!shipBody.HasMotionConstraints ||
                    (shipBody.HasMotionConstraints && shipBody.MotionConstraintType != MotionConstraintType.HeelAndTrim))
                {
                    // The body's state is overwritten with the free-floated state vector. This is
                    // skipped only when the body is constrained with the HeelAndTrim constraint
                    // type.
                    shipBody.SystemOfEquations.Update(_hullMeshDataService.FreeFloatedState.StateVector);
                }
            }

            if (_dynamicStateDataService != null)
            {
                // Each element value must be a boxed double, or the cast throws.
                _dynamicStateDataService.NaturalRollFrequency = (double)_hullMeshDataService.GetElement("NaturalRollFrequency").Value;
                _dynamicStateDataService.NaturalHeaveFrequency = (double)_hullMeshDataService.GetElement("NaturalHeaveFrequency").Value;
            }

            if (_hullSectionsDataService != null)
            {
                // Use the initial static equilibrium state
                IDynamicState state = _body.SystemOfEquations.CopyState() as IDynamicState;
                // The copied state takes the static equilibrium vector from the hull mesh before
                // it is handed to the sections service.
                state.Update((IList<double>)_hullMeshDataService.GetElement("StaticEquilibriumState").Value);
                _hullSectionsDataService.StaticEquilibriumState = state;
                _hullSectionsDataService.HullWetExtents = _hullMeshDataService.GetElement("HullWetExtents").Value as FenleLio.Geometry.Extent3d;
                // Combining with &= means one failed initialization makes the whole result false,
                // while the remaining steps still run.
                success &= _hullSectionsDataService.Initialize(_body);
            }

            if (environmentDataService != null)
            {
                FenleLio.Geometry.IExtent3d hullStaticWetExtent = _hullMeshDataService.GetElement("HullStaticWetExtent").Value as FenleLio.Geometry.IExtent3d;
                if (hullStaticWetExtent == null)
                {
                    throw new InvalidOperationException("HullStaticWetExtent cannot be null");
                }

                // The beam is the wetted width across Y. For example, Max.Y 8 and Min.Y -8 give
                // 16. Taking the absolute value keeps it positive if the bounds are reversed.
                environmentDataService.ShipBeam = System.Math.Abs(hullStaticWetExtent.Max.Y - hullStaticWetExtent.Min.Y);
                success &= environmentDataService.Initialize(_body);
            }

            return success;
        }

        /// <summary>
        /// Elements requested by the force model.
        /// </summary>
        protected override Dictionary<string, IElement> GetMediatorDataElements()
        {
            // Locate the environments
            Dictionary<string, IElement> elements = base.GetMediatorDataElements();

            // Each environment leaf of the owning simulation is checked. A leaf matches at most
            // one of the three branches.
            foreach (ILeafTaxon leaf in _body.OwningSimulation.EnvironmentTaxonomy.GetLeafDescendents())
            {
                if (leaf.Data.IsDataOfType(typeof(IWaveEnvironment)))
                {
                    // Locate the wave environment
                    _waveEnvironment = (IWaveEnvironment)leaf.Data;
                    // Dictionary.Add throws if a second wave environment adds the same key again.
                    elements.Add("WaveEnvironment", new Element<IWaveEnvironment>(false, false, EvaluateWaveEnvironment));
                    // The starting wave system uses the simulation's BeginTime when the simulation
                    // is dynamic, and time 0 otherwise.
                    _waveSystem = _waveEnvironment.GetStateful(((_body.OwningSimulation is IDynamicSimulation) ? ((IDynamicSimulation)_body.OwningSimulation).BeginTime : 0));
                    // Unlike the other three elements, this one is created with true as its first
                    // flag, because the wave system is replaced on every evaluation.
                    elements.Add("WaveSystem", new Element<IWaveSystem>(true, false, EvaluateWaveSystem));
                }
                else if (leaf.Data.IsDataOfType(typeof(IWindEnvironment)))
                {
                    // Locate the wind environment
                    _windEnvironment = (IWindEnvironment)leaf.Data;
                    elements.Add("WindEnvironment", new Element<IWindEnvironment>(false, false, EvaluateWindEnvironment));
                }
                else if (leaf.Data.IsDataOfType(typeof(IGravitationalFieldEnvironment)))
                {
                    _gravityEnvironment = (IGravitationalFieldEnvironment)leaf.Data;
                    elements.Add("GravityEnvironment", new Element<IGravitationalFieldEnvironment>(false, false, EvaluateGravitationalEnvironment));
                }
            }

            return elements;
        }


        /// <summary>
        /// These four getters back the published elements. Each returns the current field, which is
        /// null if no matching environment was found or after Cleanup.
        /// </summary>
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



        /// <summary>
        /// Perform pre computations that are time consuming or not dependent upon the state.
        /// </summary>
        public override void PreEvaluate(IDynamicState state)
        {

            // Always do the wave system for a ship
            _waveSystem = _waveEnvironment.GetStateful(state.Time);

            // The wave system is rebuilt at the state's time before the base pre-evaluation runs,
            // so the WaveSystem element matches this state.
            base.PreEvaluate(state);
        }

        /// <summary>
        /// Computes the mediator.
        /// </summary>
        public override void Evaluate(IStaticState state)
        {
            // Always do the wave system for a ship
            _waveSystem = _waveEnvironment.GetStateful(((IDynamicState)state).Time);

            // The base evaluation runs first. Then the wet extents are read again from the hull
            // mesh service so the sections service sees this state's values.
            base.Evaluate(state);
            if (_hullSectionsDataService != null)
            {
                _hullSectionsDataService.HullWetExtents = _hullMeshDataService.GetElement("HullWetExtents").Value as FenleLio.Geometry.Extent3d;
            }
        }


        /// <summary>
        /// Perform any post evaluation clean up. Object should be re-usable.
        /// </summary>
        public override void Cleanup()
        {
            // After the base cleanup, every cached service and environment is set to null. A later
            // initialization must then find them again.
            base.Cleanup();
            _dynamicStateDataService = null;
            _hullMeshDataService = null;
            _hullSectionsDataService = null;
            _windEnvironment = null;
            _waveEnvironment = null;
            _waveSystem = null;
            _gravityEnvironment = null;
        }
    }
}
