/*
 * Models a rigid body inside a simulation: it holds a system of equations of type TSOE, child
 * taxonomies of force models and controllers, mass properties taken from a concept, and a
 * collection of recorded histories. Initialize prepares a run in a fixed order: it resets the
 * timers, seeds the system of equations from the initial state, initializes environments and force
 * models, aggregates data elements and checks dependencies, then initializes controllers. During a
 * run, Update pushes each solver state into the system of equations and solves it. The system's
 * consistent-state event then drives UpdateHistory, which records data and evaluates objectives
 * and stop conditions. Cleanup closes the running history and releases per-run data.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Utilities;
using FenleLio.Geometry;
using FenleLio.Math;

using Debug = FenleLio.Framework.Utilities.Debug;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

#endregion
namespace FenleLio.ProductModel
{
	[TypeConverter(typeof(SortedGlobalizedObjectConverter))]
	public abstract partial class RigidBodyBase<TSOE> : RootTaxon<CompositeTaxon, LeafTaxon>, IRigidBody where TSOE: class, IRigidBodySystemOfEquations, new()
	{
		#region Write-Once Members
		/// <summary>
		/// Set only by Initialize; stays null on a body that has never been initialized.
		/// </summary>
		[NoAutoInitialize]
		protected ISimulation				_owningSimulation;
		private MassMatrix				_massMatrix;
		private Dictionary<string,IElement>  _aggregatedDataElements;

		/// <summary>
		/// The one backing store for the system of equations. It is typed as the interface, and the
		/// typed _systemOfEquations property below casts it to TSOE on every read.
		/// </summary>
		private IRigidBodySystemOfEquations _internalSystemOfEquations;
		#endregion

		/// <summary>
		/// The getter uses an "as" cast, so it yields null whenever the stored object is not a
		/// TSOE.
		/// </summary>
		protected         TSOE                  _systemOfEquations
		{
			get { return _internalSystemOfEquations as TSOE; }
			set { _internalSystemOfEquations = value; }
		}

		[TypeConverter(typeof(ExpandableObjectConverter))]
		public virtual    ISystemOfEquations    SystemOfEquations
		{
			get { return  _systemOfEquations; }
		}


		/// <summary>
		/// Gives the history's record descriptor name, or "unknown" when the object is not an
		/// IHistory or has no descriptor.
		/// </summary>
		private static string HistoryNameDelegate(object part)
		{
			IHistory h = part as IHistory;
			if (h != null && h.RecordDescriptor != null)
				return h.RecordDescriptor.Name;
			return "unknown";
		}

		#region Values recorded
		/// <summary>
		/// Each of these recorded-value properties builds a new Guid or descriptor on every access.
		/// Only the fixed Guid ties separate instances to the same variable. The time values use an
		/// open positive range, and processor load is bounded to 0..1 with no unit.
		/// </summary>
		public static Guid          UpdateCalcTimeGuid  { get { return new Guid("{162C78E2-E86C-4fe0-AD29-C3BDB2C553B8}"); } }
		private static StateVariableDescriptor UpdateCalcTime
		{
			get { return new StateVariableDescriptor(UpdateCalcTimeGuid ,
								 "Time since last record",
								 Extent1d.OpenPositive,
								 new UnitAttribute(BaseDimension.Time)); }
		}
		public static Guid          TotalProcessorTimeGuid  { get { return new Guid("{08A655A4-4C1D-4043-A3CC-C3D317CEF9BC}"); } }
		private static StateVariableDescriptor TotalProcessorTime
		{
			get { return new StateVariableDescriptor(TotalProcessorTimeGuid ,
								 "Total Processor Time",
								 Extent1d.OpenPositive,
								 new UnitAttribute(BaseDimension.Time)); }
		}
		public static Guid          TotalProcessorLoadGuid  { get { return new Guid("{AD980C2C-CB8C-49BA-9FA4-7925E74A43DB}"); } }
		private static StateVariableDescriptor TotalProcessorLoad
		{
			get { return new StateVariableDescriptor(TotalProcessorLoadGuid ,
								 "Total Processor Load",
								 new Extent1d(0.0, 1.0),
								 null); }
		}
		public static Guid          WorkingSetGuid      { get { return new Guid("{19BAA651-E7CD-4934-9E74-C21F7427C40F}"); } }
		private static StateVariableDescriptor WorkingSetSize
		{
			get { return new StateVariableDescriptor(WorkingSetGuid,
								 "Working Set Size",
								 Extent1d.OpenPositive,
								 new UnitAttribute(BaseDimension.MemorySize)); }
		}
		#endregion

		/// <summary>
		/// Returns a new descriptor on every access, keyed by a fixed Guid.
		/// </summary>
		public static IVariableDescriptor EnvironmentsVariableDesc { get { return new VariableDescriptor(new Guid("{5643E88C-8D6E-4d0b-84DE-97FB30C7F524}"), "Environments"); } }
		public IVariable OQEMetadata
		{
			get { return _oqeMetadata; }
			set { _oqeMetadata = value; }
		}
		[NoAutoInitialize]
		protected IVariable _oqeMetadata = null;
		public IVariable ErrsWarnsLog
		{
			get { return _errsWarnsLog; }
			set { _errsWarnsLog = value; }
		}
		[NoAutoInitialize]
		protected IVariable _errsWarnsLog;

		#region Output Control Properties
		protected string _forceAndServiceNameSearchRegex;
		protected string _forceAndServiceNameReplaceRegex;
		protected string _elementSeparator;
		protected HistoryOptions _historyOptions;

		/// <summary>
		/// The separator and the two regex strings below are read by AddElementsForHistory to build
		/// recorded variable names. Their setters therefore throw once HasHistory is true, so later
		/// names cannot drift from those already recorded.
		/// </summary>
		[Category("Output")]
		public           string               ElementSeparator
		{
			get { return _elementSeparator; }
			set
			{
				if (HasHistory)
					throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Cannot change the regex expression once the body has one or more recorded histories."));
				_elementSeparator = value;
				RaiseNotifyPersistablePropertyChanged("ElementSeparator");
			}
		}

		[Category("Output")]
		public           string               ForceAndServiceNameSearchRegex
		{
			get { return _forceAndServiceNameSearchRegex; }
			set
			{
				if (HasHistory)
					throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Cannot change the regex expression once the body has one or more recorded histories."));
				_forceAndServiceNameSearchRegex = value;
				RaiseNotifyPersistablePropertyChanged("DataServiceNamingSearchRegex");
			}
		}

		[Category("Output")]
		public           string               ForceAndServiceNameReplaceRegex
		{
			get { return _forceAndServiceNameReplaceRegex; }
			set
			{
				if (HasHistory)
					throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Cannot change the regex expression once the body has one or more recorded histories."));
				_forceAndServiceNameReplaceRegex = value;
				RaiseNotifyPersistablePropertyChanged("DataServiceNamingSearchRegex");
			}
		}


		/// <summary>
		/// Unlike the naming properties, this setter has no HasHistory check and can be changed at
		/// any time.
		/// </summary>
		[Category("Output")]
		public HistoryOptions HistoryOptions
		{
			get
			{
				return _historyOptions;
			}
			set
			{
				_historyOptions = value;
				RaiseNotifyPersistablePropertyChanged("HistoryOptions");
			}
		}
		#endregion

		/// <summary>
		/// Starts empty. The concept constructor or deserialization fills it; the parameterless
		/// constructor leaves Concept null.
		/// </summary>
		private LateBoundMoniker<IConcept>		_concept = new LateBoundMoniker<IConcept>();
		[NoAutoInitialize]
		protected ForceModelDataServiceRegistry _dataServiceRegistry; 
		[NoAutoInitialize]
		protected ITaxonomy _forceModelTaxonomy = null;
		[NoAutoInitialize]
		protected ITaxonomy _controllerTaxonomy = null;
		/// <summary>
		/// Replaced only through SetHistoryCollection, which moves the change-notification
		/// subscription to the new collection.
		/// </summary>
		[DecomposedList("History", null, "{0}", new string[] { "RecordDescriptor.Name" } )]
		protected MonikerCollection<IHistory>	_histories;
		/// <summary>
		/// A non-null value marks a run in progress; Initialize refuses to start while it is set.
		/// </summary>
		[NoAutoInitialize]
		protected IHistory						_runningHistory = null;
		/// <summary>
		/// Seeds the system of equations in Initialize. It starts as a copy of the fresh system's
		/// state.
		/// </summary>
		protected IState						_initialState;

		#region Data members shared with individual forces
		/// <summary>
		/// Rebuilt by each Initialize through AddElementsForHistory. Each entry pairs the
		/// descriptors for one element's recorded variables with the element that supplies the
		/// value.
		/// </summary>
		private List<PersistableTuple<IStateVariableDescriptor[],IElement>> _forceModelElements;
		private IList<IEnvironment>	             _environments;
		[NoAutoInitialize]
		protected List<PersistableTuple<IController, bool>> _operationalObjectives = null;
		public static IVariableDescriptor        OQEdataVariableDescriptor { get { return new VariableDescriptor(new Guid("{8F5286AC-B413-48E5-A3DC-59BE8DFF7F91}"), "OQEdata"); } }
		#endregion

		#region Simulation State helper methods
		/// <summary>
		/// Each tuple is (state channel name, criterion, threshold, reached flag). UpdateHistory
		/// sets the fourth item, and HasReachedStopConditions combines them.
		/// </summary>
		protected PersistableEventList<PersistableTuple<string, string, double, bool>>		_stopConditions = new PersistableEventList<PersistableTuple<string, string, double, bool>>();

		#region Calculation time tracking
		/// <summary>
		/// Started by Initialize. Together with _lastProcessorTime, it is the baseline for the
		/// calculation-time values.
		/// </summary>
		private Stopwatch _timeSinceLastRecord = new Stopwatch();

		private TimeSpan _lastProcessorTime;
		#endregion

		private SimulationDisposition _currentDisposition;

		private List<IVariable> _cachedMetadata = new List<IVariable>();
		public static IVariableDescriptor           SimulationLoggedErrsWarnsVariableDescriptor { get { return new VariableDescriptor(new Guid("{A9D1F603-113F-40AB-B902-5E86AD7EFC39}"), "WarningOrError"); } }
		#endregion
		#region Constructors
		/// <summary>
		/// Leaves the concept empty, so the mass matrix is created lazily by GetMassMatrix and
		/// stays null until a concept exists. The order matters: the system of equations must exist
		/// before _initialState copies its state.
		/// </summary>
		public RigidBodyBase()
		{
			_owningSimulation	= null;
			CreateSystemOfEquations();
			_initialState			= _systemOfEquations.CopyState();
			_operationalObjectives	= new List<PersistableTuple<IController, bool>>();
			_forceModelTaxonomy = AppendChildTaxonomy("Force Models", new TypeRestriction(typeof(IForceModel)), true);
			_controllerTaxonomy = AppendChildTaxonomy("Controllers",  new TypeRestriction(typeof(IController)),   true);
			_recordingCoordinateFrame = CoordinateFrame.CenterOfMass;
			_massMatrix						= null;
			_oqeMetadata = null;
			_errsWarnsLog = new Variable(SimulationLoggedErrsWarnsVariableDescriptor, "");
			_forceAndServiceNameSearchRegex = "DataService|ForceModel";
			_forceAndServiceNameReplaceRegex = string.Empty;
			_elementSeparator = " - ";
			_historyOptions = ProductModel.HistoryOptions.All;
			_dataServiceRegistry = new ForceModelDataServiceRegistry(this);
			SetHistoryCollection(new MonikerCollection<IHistory>());
		}
		#endregion
		#region Constructors
		private void BodyPersistableStateChanged(object sender, EventArgs e)
		{
			RaiseNotifyPersistableStateChanged();
		}
		#endregion
		#region Constructors
		/// <summary>
		/// A null concept is rejected before any state is built. Otherwise the setup matches the
		/// parameterless constructor, plus an eager mass matrix.
		/// </summary>
		public RigidBodyBase(IConcept concept)
		{
			if (concept == null)
			{
				throw new InvalidOperationException("Need a non-null concept in RigidBody constructor");
			}
			_concept.Data = concept;
			_owningSimulation	= null;
			CreateSystemOfEquations();
			_initialState			= _systemOfEquations.CopyState();
			_controllerTaxonomy = AppendChildTaxonomy("Controllers", new TypeRestriction(typeof(IController)), true);
			_operationalObjectives	= new List<PersistableTuple<IController, bool>>();
			_oqeMetadata = null;
			_errsWarnsLog = new Variable(SimulationLoggedErrsWarnsVariableDescriptor, "");
			_forceAndServiceNameSearchRegex = "DataService|ForceModel";
			_forceAndServiceNameReplaceRegex = string.Empty;
			_elementSeparator = " - ";
			_historyOptions = ProductModel.HistoryOptions.All;
			// The mass matrix is built directly here, so this constructor subscribes to
			// concept changes itself instead of GetMassMatrix.
			_massMatrix						= new MassMatrix(concept);
			concept.PropertyChanged += concept_PropertyChanged;
			_forceModelTaxonomy = AppendChildTaxonomy("Force Models", new TypeRestriction(typeof(IForceModel)), true);
			_recordingCoordinateFrame = CoordinateFrame.CenterOfMass;
			SetHistoryCollection(new MonikerCollection<IHistory>());
		}
		#endregion

		/// <summary>
		/// Creates the TSOE and points it back at this body. It subscribes so that the system's
		/// consistent-state event records history and its persistable changes bubble up as this
		/// body's changes. PostDeserialize repeats this wiring for a deserialized system.
		/// </summary>
		protected virtual void CreateSystemOfEquations()
		{
			_systemOfEquations = new TSOE();
			_systemOfEquations.Body = this;
			_systemOfEquations.InConsistentState += OnSOEInConsistentState;
			_systemOfEquations.PersistableStateChanged += BodyPersistableStateChanged;
		}

		/// <summary>
		/// The link from the system of equations to recording: every time the system reports a
		/// consistent state, one history step runs.
		/// </summary>
		protected void OnSOEInConsistentState(object sender, EventArgs e)
		{
			UpdateHistory();
		}

		/// <summary>
		/// Will invoke the evaluation of the force models
		/// and update state as required.
		/// </summary>
		/// <param name="stateVector">State defined by SystemOfEquations.StateDescriptor</param>
		/// <param name="solverData">Solver-specific data</param>
		public virtual void Update(IList<double> stateVector, object solverData)
		{
			// Order matters: the state vector is loaded first, then PreEvaluate runs on it, and
			// only then does the solver use the solver-specific data.
			_systemOfEquations.Update(stateVector);

			// call the pre-evaluate method
			_systemOfEquations.PreEvaluate();
			// A false result from the solver is turned into an exception naming both the solver
			// type and the body type.
			if (!_systemOfEquations.Solver.Solve(solverData))
			{
				throw new InvalidOperationException(_systemOfEquations.Solver.GetType().Name + " failed when updating " + this.GetType().Name);
			}
		}

		// Summary:		Broadcast basic calulations to the console window

		protected virtual void ConsoleStatusUpdate(double time)
		{
		}

		/// <summary>
		/// It seems that we must not update too often, and also may need to create the history prior to
		/// performing the Initialize(), as the State itself gets subscribed for the history update, before
		/// Initialize() has a chance to alter the _initialState
		/// </summary>
		public virtual void UpdateHistory()
		{
			// The record is written before objectives and stop conditions are re-evaluated, so
			// those flags reflect the state just recorded.
			AddRecordToHistory();

			// Copies each controller's current completion flag, so HasCompletedObjective sees the
			// latest values.
			foreach (PersistableTuple<IController, bool> t in _operationalObjectives)
			{
				t.Item2 = t.Item1.ObjectiveCompleted;
			}

			// A flag that becomes true is not reset by a later step that misses the threshold. It
			// returns to false only when the channel name is not found or the criterion string is
			// unknown.
			foreach (PersistableTuple<string, string, double, bool> s in _stopConditions)
			{
				double thresh = s.Item3;
				string criteriaType = s.Item2;
				string channelName = s.Item1;
				// -99 marks "no channel found". The loop below picks the first state descriptor
				// whose name matches exactly.
				int channelNumber = -99;

				//find index of channel with matching id
				for (int i = 0; i < SystemOfEquations.StateDescriptor.Count; ++i)
				{
					if (channelName == SystemOfEquations.StateDescriptor[i].Name.ToString())//channels are solely double-valued
					{
						channelNumber = i;
						break;
					}
				}

				if (channelNumber == -99)
				{
					Debug.WriteLine("IN STOPCONDITION EVALUATION, FAILURE TO FIND CHANNEL NUMBER FOR CHANNEL NAME: " + channelName, "NON-FATAL DATA WARNING: ");
					s.Item4 = false;
					continue;
				}

				// Example: ("Z", "AbsValueAbove", 2.0, false) with state value -2.5 gives |-2.5| =
				// 2.5 > 2.0, so the flag becomes true. With "ValueAbove", -2.5 > 2.0 is false, so
				// the flag is left unchanged.
				switch (criteriaType)
				{
					case "ValueAbove":
						if (SystemOfEquations.StateVector[channelNumber] > thresh)
							s.Item4 = true;
						break;
					case "AbsValueAbove":
						if (System.Math.Abs(SystemOfEquations.StateVector[channelNumber]) > thresh)
							s.Item4 = true;
						break;
					case "ValueBelow":
						if (SystemOfEquations.StateVector[channelNumber] < thresh)
							s.Item4 = true;
						break;
					case "AbsValueBelow":
						if (System.Math.Abs(SystemOfEquations.StateVector[channelNumber]) < thresh)
							s.Item4 = true;
						break;
					// Any criterion string other than the four above forces the flag to false on
					// every step.
					default:
						s.Item4 = false;
						break;
				}
			}
		}

		#region Framework implementation
		public ForceModelDataServiceRegistry DataServiceRegistry => _dataServiceRegistry;

		[Browsable(false)]
		public ISimulation              OwningSimulation { get { return _owningSimulation; } }
		[Browsable(false)]
		public IConcept                 Concept { get { return _concept.Data; } }
		[Browsable(false)]
		public ITaxonomy			    ForceModelTaxonomy { get { return _forceModelTaxonomy; } }
		[Browsable(false)]
		public ITaxonomy                ControllerTaxonomy { get { return _controllerTaxonomy; } }
		protected CoordinateFrame		_recordingCoordinateFrame;
		#endregion
		public CoordinateFrame          RecordingCoordinateFrame
		{
			get { return _recordingCoordinateFrame; }
			set
			{
				_recordingCoordinateFrame = value;
				RaiseNotifyPersistablePropertyChanged("RecordingCoordinateFrame");
			}
		}

		#region Object-oriented properties
		[DisplayName("Initial State")]
		[Category("Initialization and Constraints"),
		 PropertyOrder(1)]
		public IState                   InitialState
		{
			get { return _initialState; }
			set
			{
				_initialState = value;
				RaiseNotifyPersistablePropertyChanged("Initial State");
			}
		}

		/// <summary>
		/// This property is not displayed in any property browsers because of its
		/// vector interface type.
		/// </summary>
		[Browsable(false)]
		public IList<IHistory>          Histories { get { return _histories; } }
		#endregion

		/// <summary>
		/// Unsubscribes the old collection before storing the new one, so a replaced collection no
		/// longer raises this body's state-changed notification.
		/// </summary>
		private void SetHistoryCollection(MonikerCollection<IHistory> mc)
		{
			if (_histories != null)
				_histories.PersistableStateChanged -= BodyPersistableStateChanged;
			_histories = mc;
			if (_histories != null)
				_histories.PersistableStateChanged += BodyPersistableStateChanged;
		}

		/// <summary>
		/// True as soon as any history exists. This locks ElementSeparator and both naming regexes.
		/// </summary>
		public bool                     HasHistory
		{
			get { return _histories.Count != 0; }
		}
		#region Object-oriented properties
		/// <summary>
		/// Find a particular component, identified by a generic type,
		/// or an empty collection if none is found.
		/// </summary>
		/// <typeparam name="T">Type of desired component. If no components of this
		/// type are found, the function will return an empty collection</typeparam>
		/// <returns>Collection of components of the specified type.</returns>
		public IList<T>					GetComponents<T>() where T: class, IComponent
		{
			// Walks the concept's component leaves and keeps those whose data is a T and whose
			// taxon is an IComponentTaxon. The result is a new list, empty when nothing matches.
			IList<T> listOfComponents = new List<T>();
			foreach (ILeafTaxon element in _concept.Data.ComponentTaxonomy.GetLeafDescendents())
			{
				if (element.Data is T && element is IComponentTaxon)
				{
					listOfComponents.Add(element.Data as T);
				}
			}
			return listOfComponents;
		}
		#endregion

		/// <summary>
		/// Returns the leaf taxa themselves rather than their data, chosen by IsDataOfType instead
		/// of the IComponentTaxon check used by GetComponents.
		/// </summary>
		public IList<ILeafTaxon>        GetComponentTaxons<T>() where T : class, IComponent
		{
			IList<ILeafTaxon> listOfComponents = new List<ILeafTaxon>();
			foreach (ILeafTaxon element in _concept.Data.ComponentTaxonomy.GetLeafDescendents())
			{
				if (element.IsDataOfType(typeof(T)))
				{
					listOfComponents.Add(element);
				}
			}
			return listOfComponents;
		}

		/// <summary>
		/// Delegates to the concept's component taxonomy, so a body without a concept cannot answer
		/// this.
		/// </summary>
		public IDictionary<T, IAxis2Placement> GetPlacedComponents<T>() where T: class, IComponent
		{
			return _concept.Data.ComponentTaxonomy.GetPlacedComponents<T>();
		}

		#region Object-oriented properties
		[Browsable(false)]
		public IList<IForceModel>       ForceModels
		{
			get
			{
				List<IForceModel> models = new List<IForceModel>();
				// GetDescendents(false) can return composite taxa as well, so only leaf taxa
				// contribute to the list. A new list is built on each read.
				foreach (ITaxon taxon in this.ForceModelTaxonomy.GetDescendents(false))
				{
					ILeafTaxon ltaxon = taxon as ILeafTaxon;
					if (ltaxon != null)
					{
						models.Add(ltaxon.Data as IForceModel);
					}
				}
				return models;
			}
		}
		#endregion

		/// <summary>
		/// True as soon as one force model is a dynamic force model reporting added mass. Models of
		/// other types are skipped.
		/// </summary>
		public bool                     HasAddedMass
		{
			get
			{
				foreach (IForceModel fm in ForceModels)
				{
					IDynamicForceModel dfm = fm as IDynamicForceModel;
					if (dfm != null && dfm.HasAddedMass)
						return true;
				}
				return false;
			}
		}
		#region Object-oriented properties
		[Browsable(false)]
		public IList<IController>       Controllers
		{
			get
			{
				// A new read-only wrapper over a fresh list is built on every read, so callers
				// cannot add controllers through it.
				List<IController> models = new List<IController>();
				foreach (ILeafTaxon taxon in this.ControllerTaxonomy.GetLeafDescendents())
				{
					models.Add(taxon.Data as IController);
				}
				return new ReadOnlyCollection<IController>(models);
			}
		}
		#endregion

		#region Mass Information
		/// <summary>
		/// Created on first use, and only when a concept is present. Creation also subscribes to
		/// the concept's PropertyChanged so the matrix follows later edits. With no concept it
		/// returns null each time.
		/// </summary>
		private MassMatrix GetMassMatrix()
		{
			if (_massMatrix == null)
			{
				IConcept concept = _concept.Data;
				if (concept != null)
				{
					_massMatrix = new MassMatrix(concept);
					concept.PropertyChanged += concept_PropertyChanged;
				}
			}
			return _massMatrix;
		}
		/// <summary>
		/// Any property change on the concept, whatever its name, recomputes the whole mass matrix
		/// from the concept.
		/// </summary>
		void concept_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			_massMatrix.Update(_concept.Data);
		}

		#region Object-oriented properties
		[UnitAttribute(BaseDimension.Mass)]
		[TypeConverter(typeof(UnitConverter))]
		[Category("Mass Properties"),
		 PropertyOrder(1)]
		public double                   Mass
		{
			get
			{
				// Each mass getter falls back to zero when there is no mass matrix, that is, when
				// the body has no concept.
				MassMatrix m = GetMassMatrix();
				return m == null ? 0.0 : m.Mass;
			}
		}

		/// <summary>
		/// Each setter does nothing without a mass matrix. It raises a change notification only
		/// when the new value differs from the stored one.
		/// </summary>
		public void SetMass(double value)
		{
			MassMatrix m = GetMassMatrix();
			if (m != null && value != m.Mass)
			{
				m.Mass = value;
				RaiseNotifyPersistablePropertyChanged("Mass");
			}
		}

		[UnitAttribute(BaseDimension.Distance)]
		[DisplayName("Center of Mass")]
		[Category("Mass Properties"),
		 PropertyOrder(2)]
		public Point3DVal               CenterOfMass
		{
			get
			{
				MassMatrix m = GetMassMatrix();
				// With no mass matrix the centre of mass is a default Point3DVal.
				return m == null ? new Point3DVal() : GetMassMatrix().CenterOfMass;
			}
		}

		public void SetCenterOfMass(Point3DVal value)
		{
			MassMatrix m = GetMassMatrix();
			if (m != null && value != m.CenterOfMass)
			{
				m.CenterOfMass = value;
				RaiseNotifyPersistablePropertyChanged("CenterOfMass");
			}
		}

		[UnitAttribute(DerivedDimension.MomentOfInertia)]
		[TypeConverter(typeof(UnitConverter))]
		[Category("Mass Properties"),
		 PropertyOrder(3)]
		public double                   Ixx
		{
			get
			{
				MassMatrix m = GetMassMatrix();
				return m == null ? 0.0 : m.Ixx;
			}
		}

		public void SetIxx(double value)
		{
			MassMatrix m = GetMassMatrix();
			if (m != null && value != m.Ixx)
			{
				m.Ixx = value;
				RaiseNotifyPersistablePropertyChanged("Ixx");
			}
		}

		[UnitAttribute(DerivedDimension.MomentOfInertia)]
		[TypeConverter(typeof(UnitConverter))]
		[Category("Mass Properties"),
		 PropertyOrder(4)]
		public double                   Iyy
		{
			get
			{
				MassMatrix m = GetMassMatrix();
				return m == null ? 0.0 : GetMassMatrix().Iyy;
			}
		}

		public void SetIyy(double value)
		{
			MassMatrix m = GetMassMatrix();
			if (m != null && value != m.Iyy)
			{
				m.Iyy = value;
				RaiseNotifyPersistablePropertyChanged("Iyy");
			}
		}

		[UnitAttribute(DerivedDimension.MomentOfInertia)]
		[TypeConverter(typeof(UnitConverter))]
		[Category("Mass Properties"),
		 PropertyOrder(5)]
		public double                   Izz
		{
			get
			{
				MassMatrix m = GetMassMatrix();
				return m == null ? 0.0 : GetMassMatrix().Izz;
			}
		}

		public void SetIzz(double value)
		{
			MassMatrix m = GetMassMatrix();
			if (m != null && value != m.Izz)
			{
				m.Izz = value;
				RaiseNotifyPersistablePropertyChanged("Izz");
			}
		}

		[UnitAttribute(DerivedDimension.MomentOfInertia)]
		[TypeConverter(typeof(UnitConverter))]
		[Category("Mass Properties"),
		 PropertyOrder(6)]
		public double                   Ixy
		{
			get
			{
				MassMatrix m = GetMassMatrix();
				return m == null ? 0.0 : GetMassMatrix().Ixy;
			}
		}

		public void SetIxy(double value)
		{
			MassMatrix m = GetMassMatrix();
			if (m != null && value != m.Ixy)
			{
				m.Ixy = value;
				RaiseNotifyPersistablePropertyChanged("Ixy");
			}
		}

		[UnitAttribute(DerivedDimension.MomentOfInertia)]
		[TypeConverter(typeof(UnitConverter))]
		[Category("Mass Properties"),
		 PropertyOrder(7)]
		public double                   Ixz
		{
			get
			{
				MassMatrix m = GetMassMatrix();
				return m == null ? 0.0 : GetMassMatrix().Ixz;
			}
		}

		public void SetIxz(double value)
		{
			MassMatrix m = GetMassMatrix();
			if (m != null && value != m.Ixz)
			{
				m.Ixz = value;
				RaiseNotifyPersistablePropertyChanged("Ixz");
			}
		}

		[UnitAttribute(DerivedDimension.MomentOfInertia)]
		[TypeConverter(typeof(UnitConverter))]
		[Category("Mass Properties"),
		 PropertyOrder(8)]
		public double                   Iyz
		{
			get
			{
				MassMatrix m = GetMassMatrix();
				return m == null ? 0.0 : GetMassMatrix().Iyz;
			}
		}

		public void SetIyz(double value)
		{
			MassMatrix m = GetMassMatrix();
			if (m != null && value != m.Iyz)
			{
				m.Iyz = value;
				RaiseNotifyPersistablePropertyChanged("Iyz");
			}
		}
		#endregion
		#endregion

		#region Updating the Body

		#region Simulation Initialization, Cleanup
		/// <summary>
		/// Find all the defined force models and initialize them.
		/// Initialize interal force records as well
		/// </summary>
		public virtual void Initialize(ISimulation owningSimulation, ISimulationRunID runID)
		{
			// A leftover running history means a run has not been cleaned up, so a second
			// Initialize is refused until Cleanup runs.
			if (_runningHistory != null)
				throw new InvalidOperationException("Cannot run the same simulation twice simultaneously.");
			_owningSimulation = owningSimulation;
			// Stores the run identifier as a metadata variable for this run.
			_cachedMetadata.Add(new Variable(SimulationBase.SimulationRunIDVariableDesc, runID));
			_currentDisposition = new SimulationDisposition();
			_currentDisposition.Status = SimulationCompletion.NotCompleted;

			// Track the calculation time from this point
			_timeSinceLastRecord.Reset();
			_timeSinceLastRecord.Start();
			// Processor time is sampled here as the baseline from which later processor-time
			// differences are measured.
			_lastProcessorTime = Process.GetCurrentProcess().TotalProcessorTime;
			// The system of equations starts from the initial state's vector. The
			// PostSystemOfEquationsInitialize hook runs right after, before any environment or
			// force model is initialized.
			_systemOfEquations.Initialize(_initialState.StateVector);
			PostSystemOfEquationsInitialize();

			_environments = new List<IEnvironment>();
			// Each environment of the owning simulation gets a fresh copy of the full environment
			// list. Any environment that fails to initialize aborts the run.
			foreach (IEnvironment env in OwningSimulation.Environments)
			{
				List<IEnvironment> environments = new List<IEnvironment>(OwningSimulation.Environments);
				if (env.Initialize(new List<IEnvironment>(environments)))
				{
					_environments.Add(env);
				}
				else
				{
					throw new InvalidOperationException("Could not initialize environment" + (env == null? "." : env.ToString()));
				}
			}

			// Initialize all the force models, and make known their published data elements
			_forceModelElements = new List<PersistableTuple<IStateVariableDescriptor[], IElement>>();
			// Collects every data element name that the initialized force models depend on, to be
			// checked after all data elements are aggregated.
			List<string> reqd = new List<string>();
			foreach (ILeafTaxon taxon in ForceModelTaxonomy.GetLeafDescendents())
			{
				IForceModel force = taxon.Data as IForceModel;
				// A leaf whose data is not a force model, or whose model fails to initialize,
				// throws. Each success is added to the solver's force models, and its elements are
				// registered for recording under the leaf's taxon name.
				if (force != null && force.Initialize(this))
				{
					_systemOfEquations.ForceModels.Add(force);
					AddElementsForHistory(taxon.Name, force.Elements);
					reqd.AddRange(force.DataElementDependencies);
				}
				else
				{
					throw new InvalidOperationException("Could not initialize force model" + (force == null ? "." : force.ToString()));
				}
			}
			// Cached here, so Elements, DataElementNames and GetElement reuse the same dictionary
			// until Cleanup clears it.
			_aggregatedDataElements = BuildDataElements();
			string missing = "";
			// Example: dependencies "A" and "B" with only "A" provided give missing ", B" and the
			// message "...required data elements, B.".
			foreach (string id in reqd)
			{
				if (!_aggregatedDataElements.ContainsKey(id))
				{
					missing += ", " + id;
				}
			}
			if (!string.IsNullOrEmpty(missing))
				throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, string.Format("Specified data service does not provide the required data elements{0}.", missing)));

			// Initialize any required controllers
			foreach (IController c in Controllers)
			{
				// Controllers initialize from the initial state. Only those with a defined
				// objective are tracked for HasCompletedObjective.
				c.Initialize(_initialState);
				if (c.HasDefinedObjective)
				{
					_operationalObjectives.Add(new PersistableTuple<IController, bool>(c, false));
				}
			}
		}

		private Dictionary<string, IElement> BuildDataElements()
		{
			// Build a set of all the available data elements to allow the force models to reference them
			Dictionary<string, IElement> elements = new Dictionary<string, IElement>();
			// Data elements come first from every force-model leaf that is a data service, then
			// from the simulation's environments.
			foreach (ILeafTaxon taxon in this.ForceModelTaxonomy.GetLeafDescendents())
			{
				IDataService ds = taxon.Data as IDataService;
				if (ds != null)
				{
					CollectionHelpers.AddRange(elements, ds.Elements);
				}
			}
			// Environments are keyed by their taxon name. A name already used by a data service
			// element keeps that element, and the environment is not added.
			if (OwningSimulation != null && OwningSimulation.EnvironmentTaxonomy != null)
			{
				foreach (ILeafTaxon taxon in OwningSimulation.EnvironmentTaxonomy.GetLeafDescendents())
				{
					if (taxon.IsDataOfType(typeof(IEnvironment)))
					{
						IEnvironment env = taxon.Data as IEnvironment;
						if (!elements.ContainsKey(taxon.Name))
						{
							// The evaluator closes over the environment found at build time and
							// returns that same object on every evaluation.
							elements.Add(taxon.Name, new Element<IEnvironment>(false, false, new ElementEvaluator<IEnvironment>(() => env)));
						}
					}
				}
			}

			return elements;
		}

		public void Cleanup()
		{
			// The disposition is dropped even when no history is running.
			_currentDisposition = null;
			if (_runningHistory != null)
			{
				_runningHistory.Close();
				CurrentRunningHistory = null;
				// Force models are cleaned up only when a running history existed, and that
				// history is closed and cleared first.
				foreach (ILeafTaxon taxon in ForceModelTaxonomy.GetLeafDescendents())
				{
					ILeafTaxon force = taxon as ILeafTaxon;
					if (force != null)
					{
						IForceModel model = force.Data as IForceModel;
						if (model != null)
							model.Cleanup();
					}
				}
			}
			// Clearing the cache makes Elements and GetElement rebuild the dictionary on each call
			// until the next Initialize.
			_aggregatedDataElements = null;
		}
		[Browsable(false)]
		public IHistory CurrentRunningHistory
		{
			get
			{
				return _runningHistory;
			}
			private set
			{
				// The change notification fires only when the reference actually changes.
				if (!object.ReferenceEquals(_runningHistory, value))
				{
					_runningHistory = value;
					RaiseNotifyPersistablePropertyChanged("CurrentRunningHistory");
				}
			}
		}

		[Browsable(false)]
		public ISimulationDisposition CurrentDisposition
		{
			get { return _currentDisposition; }
		}

		public void InstanceAddErrWarn(string message)
		{
			IVariable var = _errsWarnsLog;

			// Appends the message straight onto the existing text, with no separator. A null value
			// counts as empty, so the first message becomes the whole log.
			var.Value = var.Value?.ToString() + message;
		}

		private void AddElementsForHistory(string name, IDictionary<string, IElement> elementsToBeAdded)
		{
			if (elementsToBeAdded != null)
			{
				foreach (KeyValuePair<string, IElement> element in elementsToBeAdded)
				{
					// Example: taxon "Hull" with element key "Drag" and the default separator
					// gives "Hull - Drag".
					string elementName = name + _elementSeparator + element.Key;
					object oval = element.Value.Value;
					IStateVariableDescriptor[] desc = element.Value.GetDescriptor(elementName);

					// The node namings default to the force model names. This can be customized by the user via the
					// regex search and replace.
					Regex rx = new Regex(_forceAndServiceNameSearchRegex);
					// Elements whose current value or descriptor array is null are skipped and
					// never recorded. With the default search "DataService|ForceModel" and an
					// empty replacement, a descriptor named "WaveDataService - Height" gets the
					// display name "Wave - Height".
					if (oval != null && desc != null)
					{
						foreach (IStateVariableDescriptor svd in desc)
						{
							svd.DisplayName = rx.Replace(svd.Name, _forceAndServiceNameReplaceRegex);
						}

						// Only these value types are kept for recording; elements with any other
						// value type are dropped.
						if (oval is double || oval is CoordinateFrame)
						{
							_forceModelElements.Add(new PersistableTuple<IStateVariableDescriptor[], IElement>(desc, element.Value));
						}
						else if (oval is Vector3DVal)
						{
							_forceModelElements.Add(new PersistableTuple<IStateVariableDescriptor[], IElement>(desc, element.Value));
						}
						else if (oval is Point3DVal)
						{
							_forceModelElements.Add(new PersistableTuple<IStateVariableDescriptor[], IElement>(desc, element.Value));
						}
						else if (oval is IMatrix)
						{
							_forceModelElements.Add(new PersistableTuple<IStateVariableDescriptor[], IElement>(desc, element.Value));
						}
						else if (oval is IExtent3d)
						{
							_forceModelElements.Add(new PersistableTuple<IStateVariableDescriptor[], IElement>(desc, element.Value));
						}
					}
				}
			}
		}

		/// <summary>
		/// A factory hook, so derived bodies can supply their own history type for a record
		/// descriptor.
		/// </summary>
		protected virtual IHistory CreateHistory(IRecordDescriptor rd)
		{
			return new History(rd);
		}

		// A place to do some work after the SOE initialization is complete.
		protected virtual void PostSystemOfEquationsInitialize()
		{ }

		/// <summary>
		/// Copy the current value of an element into its variables of the state.
		/// </summary>
		private void AddElementToRecord(PersistableTuple<IStateVariableDescriptor[], IElement> elem, IState state)
		{
			// Sanity check elementList, which should have been checked during collection
			if (elem.Item1 != null && elem.Item2 != null)
			{
				// The value is read once, and its type decides how many descriptors are consumed.
				// Each descriptor index maps to one scalar variable in the state.
				var o = elem.Item2.Value;

				if (o is double)
				{
					IVariable newVar = state.FindVariable(elem.Item1[0], true);
					newVar.Value = (double)o;
				}
				else if (o is CoordinateFrame)
				{
					IVariable newVar = state.FindVariable(elem.Item1[0], true);
					// A coordinate frame is stored as its integer value, converted to double.
					newVar.Value = (double)(int)o;
				}
				else if (o is IVector3d)
				{
					IVector3d vector = (IVector3d)o;

					// Vector-like values use descriptors 0, 1 and 2 for X, Y and Z.
					IVariable newVar = state.FindVariable(elem.Item1[0], true);
					newVar.Value = vector.X;
					newVar = state.FindVariable(elem.Item1[1], true);
					newVar.Value = vector.Y;
					newVar = state.FindVariable(elem.Item1[2], true);
					newVar.Value = vector.Z;
				}
				// vector3DVals sometimes show up instead of vector3d
				else if (o is Vector3DVal)
				{
					Vector3DVal vector = (Vector3DVal)o;

					IVariable newVar = state.FindVariable(elem.Item1[0], true);
					newVar.Value = vector.X;
					newVar = state.FindVariable(elem.Item1[1], true);
					newVar.Value = vector.Y;
					newVar = state.FindVariable(elem.Item1[2], true);
					newVar.Value = vector.Z;
				}
				else if (o is Point3DVal)
				{
					Point3DVal vector = (Point3DVal)o;

					IVariable newVar = state.FindVariable(elem.Item1[0], true);
					newVar.Value = vector.X;
					newVar = state.FindVariable(elem.Item1[1], true);
					newVar.Value = vector.Y;
					newVar = state.FindVariable(elem.Item1[2], true);
					newVar.Value = vector.Z;
				}
				else if (o is IMatrix)
				{
					IMatrix matrix = (IMatrix)o;
					// Descriptors are laid out row by row. Example: in a 3x3 matrix, entry (1, 2)
					// uses descriptor 1*3+2 = 5.
					for (int i = 0; matrix.Rows != i; i++)
					{
						for (int j = 0; matrix.Columns != j; j++)
						{
							IVariable newVar = state.FindVariable(elem.Item1[i * matrix.Columns + j], true);
							newVar.Value = matrix[i, j];
						}
					}
				}
				else if (o is IExtent3d)
				{
					IExtent3d vector = (IExtent3d)o;

					// An extent uses six descriptors: 0 to 2 for Min X, Y, Z and 3 to 5 for Max X,
					// Y, Z.
					IVariable newVar = state.FindVariable(elem.Item1[0], true);
					newVar.Value = vector.Min.X;
					newVar = state.FindVariable(elem.Item1[1], true);
					newVar.Value = vector.Min.Y;
					newVar = state.FindVariable(elem.Item1[2], true);
					newVar.Value = vector.Min.Z;
					newVar = state.FindVariable(elem.Item1[3], true);
					newVar.Value = vector.Max.X;
					newVar = state.FindVariable(elem.Item1[4], true);
					newVar.Value = vector.Max.Y;
					newVar = state.FindVariable(elem.Item1[5], true);
					newVar.Value = vector.Max.Z;
				}
			}
		}

		
		#endregion
		#endregion
		#region Methods

		public bool HasDefinedObjective
		{
			get
			{
				// True once Initialize has registered at least one controller with a defined
				// objective.
				return _operationalObjectives.Count != 0;
			}
		}

		public bool HasCompletedObjective
		{
			get
			{
				// False with no objectives; otherwise true only when every flag is true. Example:
				// flags [true, false] give false, and [true, true] give true.
				bool result = _operationalObjectives.Count > 0;
				foreach (PersistableTuple<IController, bool> t in _operationalObjectives)
				{
					result &= t.Item2;
				}
				return result;
			}
		}


		public bool HasReachedStopConditions
		{
			get
			{
				// Same rule as the objectives: false when the list is empty, and true only when
				// every stop condition has been reached.
				bool result = _stopConditions.Count > 0;
				foreach (PersistableTuple<string, string, double, bool> t in _stopConditions)
				{
					result &= t.Item4;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the live list, so callers add or remove stop conditions on the body directly.
		/// </summary>
		public IList<PersistableTuple<string, string, double, bool>> StopConditions
		{
			get
			{
				return _stopConditions;
			}
		}

		/// <summary>
		/// Hides the inherited enumerator with a "new" member that simply forwards to the base.
		/// </summary>
		public new IEnumerator GetEnumerator()
		{
			return base.GetEnumerator();
		}
		#endregion

		#region Serialization

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			// An empty or missing string keeps the constructor default. For example, with no
			// "elementNameSeparator" stored, the separator stays " - ".
			base.DeserializeSimpleTypeMembers(reader);
			string  searchRegex;
			string  replaceRegex;
			string elemSeparator;
			reader.ReadValue("elementNameSeparator", out elemSeparator);
			_elementSeparator = string.IsNullOrEmpty(elemSeparator) ?  _elementSeparator : elemSeparator;

			reader.ReadValue("forceAndServiceNameSearchRegex", out searchRegex);
			_forceAndServiceNameSearchRegex = string.IsNullOrEmpty(searchRegex) ? _forceAndServiceNameSearchRegex : searchRegex;

			reader.ReadValue("forceAndServiceNameReplaceRegex", out replaceRegex);
			_forceAndServiceNameReplaceRegex = string.IsNullOrEmpty(replaceRegex) ? _forceAndServiceNameReplaceRegex : replaceRegex;

			HistoryOptions historyOptions;
			// The history options and the recording frame change only when their values are
			// actually read; otherwise the defaults stay.
			if (reader.ReadValue<HistoryOptions>("historyOptions", out historyOptions))
			{
				_historyOptions = historyOptions;
			}

			CoordinateFrame frame;
			if (reader.ReadValue<CoordinateFrame>("recordingCoordinateFrame", out frame))
			{
				_recordingCoordinateFrame = frame;
			}
		}

		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			// The taxonomies built by the constructor are removed before the base class reads the
			// children, so only the deserialized ones remain. They are found again by name at the
			// end.
			RemoveChildTaxon(_forceModelTaxonomy);
			RemoveChildTaxon(_controllerTaxonomy);
			_forceModelTaxonomy = null;
			_controllerTaxonomy = null;
			base.DeserializeCompoundTypeMembers(reader);
			IFenleLioSerializable serializable = null;
			if (reader.ReadAndCreateInstance("InitialState", out serializable) && serializable is IState)
			{
				_initialState = serializable as IState;
			}
			serializable = null;
			// A deserialized system of equations replaces the constructor's one only when it is a
			// TSOE. PostDeserialize then wires it to this body.
			if (reader.ReadAndCreateInstance("SystemOfEquations", out serializable) && serializable is TSOE)
			{
				_systemOfEquations = serializable as TSOE;
			}
			serializable = null;
			if (reader.ReadAndCreateInstance("Histories", out serializable) && serializable is MonikerCollection<IHistory>)
			{
				SetHistoryCollection(serializable as MonikerCollection<IHistory>);
			}
			// The concept reference is restored as a moniker, so Concept resolves through it
			// afterwards.
			if (reader.ReadAndCreateInstance("ConceptReference", out serializable) && serializable is LateBoundMoniker<IConcept>)
			{
				_concept = serializable as LateBoundMoniker<IConcept>;
			}
			reader.ReadGenericCollection("StopConditions", _stopConditions);

			// Re-binds the taxonomy fields by the same names the constructors use. A missing child
			// leaves the field null.
			_forceModelTaxonomy = Find("Force Models") as ITaxonomy;
			_controllerTaxonomy = Find("Controllers") as ITaxonomy;
		}

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			// The keys written here match the keys DeserializeSimpleTypeMembers reads back.
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("elementNameSeparator", _elementSeparator);
			writer.WriteValue("forceAndServiceNameSearchRegex", _forceAndServiceNameSearchRegex);
			writer.WriteValue("forceAndServiceNameReplaceRegex", _forceAndServiceNameReplaceRegex);
			writer.WriteValue<HistoryOptions>("historyOptions", _historyOptions);
			writer.WriteValue<CoordinateFrame>("recordingCoordinateFrame", _recordingCoordinateFrame);
		}

		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);

			// Writes the same compound keys that DeserializeCompoundTypeMembers looks for,
			// including the stop condition list.
			writer.WriteSerializableInstance("InitialState", _initialState);
			writer.WriteSerializableInstance("SystemOfEquations", _systemOfEquations);
			writer.WriteSerializableInstance("Histories", _histories);
			writer.WriteSerializableInstance("ConceptReference", _concept);

			writer.WriteGenericCollection("StopConditions", _stopConditions);
		}
		public override void PostDeserialize()
		{
			base.PostDeserialize();
			// Repeats the wiring from CreateSystemOfEquations for the deserialized system, so its
			// consistent-state event drives UpdateHistory again.
			if (_systemOfEquations != null)
			{
				_systemOfEquations.Body = this;
				_systemOfEquations.InConsistentState += OnSOEInConsistentState;
				_systemOfEquations.PersistableStateChanged += BodyPersistableStateChanged;
			}
		}
		#endregion

		#region Data Service Methods
		/// <summary>
		/// List of data elements available from this data service.
		/// </summary>
		[Category("Data Service"),
		 TypeConverter(typeof(CollectionConverter))]
		public virtual IDictionary<string, IElement> Elements
		{
			get
			{
				// Outside a run there is no cached dictionary, so every read rebuilds it. The
				// result is wrapped read-only either way.
				Dictionary<string, IElement> aggregatedElements = _aggregatedDataElements == null ? BuildDataElements() : _aggregatedDataElements;
				return new FenleLio.Framework.ReadOnlyDictionary<string, IElement>(aggregatedElements);
			}
		}

		[Category("Data Service"),
		 TypeConverter(typeof(CollectionConverter))]
		public IEnumerable<string> DataElementNames
		{
			get
			{
				// An iterator: the dictionary is chosen or built only when enumeration starts, not
				// when the property is read.
				foreach (KeyValuePair<string, IElement> kvp in _aggregatedDataElements == null ? BuildDataElements() : _aggregatedDataElements)
				{
					yield return kvp.Key;
				}
			}
		}

		/// <summary>
		/// Method to find data elements by name. 
		/// </summary>
		/// <param name="elementName">The name of the data element</param>
		/// <returns>The IElement with the specified name.
		/// Throws if no element is
		/// found.</returns>
		public virtual IElement GetElement(string elementName)
		{
			Dictionary<string, IElement> aggregatedElements = _aggregatedDataElements == null ? BuildDataElements() : _aggregatedDataElements;
			// A name that is not present throws KeyNotFoundException instead of returning null.
			if (!aggregatedElements.ContainsKey(elementName))
			{
				throw new KeyNotFoundException("Requested data service \"{0}\" was not found." +
											   "Check that it has been defined as a dependency in the requester.");
			}
			return aggregatedElements[elementName];
		}
		#endregion
	}
}
