#region Using
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Utilities;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;
#endregion

namespace FenleLio.ProductModel
{
	public class Scenario<TConcept> : RootTaxon<CompositeTaxon, LeafTaxon>, IScenario<TConcept>
		where TConcept : IConcept
	{
		#region Local Members

		/// <summary>
		/// The title of the Note
		/// </summary>
		protected string _title;

		/// <summary>
		/// The author of the Note
		/// </summary>
		protected string _author;

		/// <summary>
		/// The description of the Note
		/// </summary>
		protected string _description;

		/// <summary>
		/// The body of the Note
		/// </summary>
		protected object _body;
		#endregion

		#region Constructor
		/// <summary>
		/// Default Constructor
		/// </summary>
		public Scenario()
			: base()
		{
			#region Internal Data Initialization
			// Empty strings keep the serialized values non-null for a new scenario.
			_title = string.Empty;
			_author = string.Empty;
			_description = string.Empty;
			_body = string.Empty;
			#endregion

			// Add a child taxonomy for our scenario states
			this.AppendChildTaxonomy("States", new TypeRestriction(typeof(IState)), true);

			// Add a child taxonomy for our operational objectives
			this.AppendChildTaxonomy("Operational Objectives", new TypeRestriction(typeof(IOperationalObjective)), true);
		}
		#endregion

		#region Properties
		/// <summary>
		/// A convenience property to return the state taxonomy embedded within our taxonomy
		/// </summary>
		public ITaxonomy StateTaxonomy
		{ get { return (ITaxonomy)this.Find("States"); } }

		/// <summary>
		/// A convenience property to return a list of all the states that belong to this scenario
		/// </summary>
		public IEnumerable<IState> States
		{
			get
			{
				List<IState> retList = new List<IState>();
				foreach (ITaxon taxon in StateTaxonomy.GetDescendents(false))
				{
					// Only leaves carry data; a leaf whose data is not an IState is added as null.
					if (taxon is ILeafTaxon)
						retList.Add(((ILeafTaxon)taxon).Data as IState);
				}

				return retList;
			}
		}

		/// <summary>
		/// A convenience property to return the operational objective taxonomy embedded within
		/// our taxonomy
		/// </summary>
		public ITaxonomy OperationalObjectiveTaxonomy
		{ get { return (ITaxonomy)this.Find("Operational Objectives"); } }

		/// <summary>
		/// A convenience property to return a list of all the operational objectives that belong
		/// to this scenario.
		/// </summary>
		public IEnumerable<IOperationalObjective> OperationalObjectives
		{
			get
			{
				List<IOperationalObjective> retList = new List<IOperationalObjective>();
				foreach (ITaxon taxon in OperationalObjectiveTaxonomy.GetDescendents(false))
				{
					// A leaf whose data is not an IOperationalObjective is added as null.
					if (taxon is ILeafTaxon)
						retList.Add(((ILeafTaxon)taxon).Data as IOperationalObjective);
				}

				return retList;
			}
		}
		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return base.GetEnumerator();
		}

		#endregion

		#region Notes Info

		#region Title
		[DisplayName("Title")]
		[Category("Note Info")]
		[Description("The title of the Note.")]
		[PropertyOrder(1)]
		public string Title
		{
			get { return _title; }
			set
			{
				if (_title != value)
				{
					_title = value;
					RaiseNotifyPersistablePropertyChanged("Title");
				}
			}
		}
		#endregion

		#region Author
		[DisplayName("Author")]
		[Category("Note Info")]
		[Description("The author of the Note.")]
		[PropertyOrder(3)]
		public string Author
		{
			get { return _author; }
			set
			{
				if (_author != value)
				{
					_author = value;
					RaiseNotifyPersistablePropertyChanged("Author");
				}
			}
		}
		#endregion

		#region Description
		[DisplayName("Description")]
		[Category("Note Info")]
		[Description("The description of the Note.")]
		[PropertyOrder(2)]
		public string Description
		{
			get { return _description; }
			set
			{
				if (_description != value)
				{
					_description = value;
					RaiseNotifyPersistablePropertyChanged("Description");
				}
			}
		}
		#endregion

		#region Body
		[DisplayName("Body")]
		[Category("Note Info")]
		[Description("The body of the Note.")]
		[PropertyOrder(4)]
		public object Body
		{
			get { return _body; }
			set
			{
				// Uses reference comparison on object, so an equal but different string still
				// raises a change.
				if (_body != value)
				{
					_body = value;
					RaiseNotifyPersistablePropertyChanged("Body");
				}
			}
		}
		#endregion

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);

			#region local simple type reads

			string _simpleLocal = string.Empty;

			if (reader.ReadValue("title", out _simpleLocal))
				this._title = _simpleLocal;

			if (reader.ReadValue("author", out _simpleLocal))
				this._author = _simpleLocal;

			if (reader.ReadValue("description", out _simpleLocal))
				this._description = _simpleLocal;

			// Body is read back only as a string, so a non-string body does not round-trip as its
			// original type.
			if (reader.ReadValue("body", out _simpleLocal))
				this._body = _simpleLocal;

			#endregion
		}

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("title", this._title);
			writer.WriteValue("author", this._author);
			writer.WriteValue("description", this._description);
			writer.WriteValue("body", this._body);
		}
		#endregion

		#region Scenario Members
		/// <summary>
		/// The concept type whose bodies this scenario simulates.
		/// </summary>
		[Browsable(false)]
		public Type ConceptType
		{
			get { return typeof(TConcept); }
		}

		/// <summary>
		/// Creates the simulations of this scenario for the bodies of a simulation view; see the
		/// untyped overload.
		/// </summary>
		public virtual IEnumerable<KeyValuePair<string, ISimulation>> CreateSimulations(IContext context, ISimulationView<TConcept> simulationView,
			IEnumerable<KeyValuePair<string, IEnvironment>> environments, Type rigidBodyType = null)
		{
			return CreateSimulations(context, (ISimulationView)simulationView, environments, rigidBodyType);
		}

		/// <summary>
		/// Creates one dynamic simulation per state of this scenario, named after the state's taxon;
		/// with no states, one simulation named after the scenario, whose bodies keep their own
		/// initial states. Each simulation holds a rigid body for every body of each memento of the
		/// view, with the enabled force models of the memento's configuration, and a copy (made by
		/// the view) of each environment. The simulations' times are left for the caller to set.
		/// </summary>
		public virtual IEnumerable<KeyValuePair<string, ISimulation>> CreateSimulations(IContext context, ISimulationView simulationView,
			IEnumerable<KeyValuePair<string, IEnvironment>> environments, Type rigidBodyType = null)
		{
			if (simulationView == null)
				throw new ArgumentNullException("simulationView");

			List<KeyValuePair<string, IState>> states = new List<KeyValuePair<string, IState>>();
			foreach (ITaxon taxon in StateTaxonomy.GetDescendents(false))
			{
				ILeafTaxon leaf = taxon as ILeafTaxon;
				if (leaf != null && leaf.Data is IState)
					states.Add(new KeyValuePair<string, IState>(leaf.Name, (IState)leaf.Data));
			}
			if (states.Count == 0)
				states.Add(new KeyValuePair<string, IState>(Name, null));

			List<KeyValuePair<string, ISimulation>> simulations = new List<KeyValuePair<string, ISimulation>>();
			foreach (KeyValuePair<string, IState> state in states)
			{
				DynamicSimulation simulation = new DynamicSimulation();
				simulation.Name = state.Key;
				simulation.SimulationView = simulationView;

				foreach (ISimulationViewMemento memento in simulationView.Items)
				{
					foreach (IRigidBody body in GetRigidBodies(memento.BodyConcept, rigidBodyType))
					{
						ForceModelConfiguration configuration = memento.ForceModelConfiguration;
						if (configuration != null)
						{
							foreach (string forceModelName in configuration.ForceModelNames)
							{
								if (configuration.IsForceModelEnabled(forceModelName))
									body.ForceModelTaxonomy.AppendChildTaxon(forceModelName, configuration.CreateForceModelInstance(forceModelName));
							}
						}

						if (state.Value != null)
						{
							IState initialState = body.InitialState;
							if (initialState is IDynamicState)
								((IDynamicState)initialState).Update(state.Value);
							else
								initialState.Update(state.Value.StateVector);
							body.InitialState = initialState;
						}

						simulation.AddBody(body.Concept != null && !string.IsNullOrEmpty(body.Concept.Name) ? body.Concept.Name : "Body", body);
					}
				}

				if (environments != null)
				{
					foreach (KeyValuePair<string, IEnvironment> environment in environments)
						simulation.AddEnvironment(environment.Key, simulationView.CreateSimulationEnvironment(environment.Value));
				}

				simulations.Add(new KeyValuePair<string, ISimulation>(state.Key, simulation));
			}
			return simulations;
		}

		/// <summary>
		/// This method iterates through the supplied taxon structure looking for concepts that represent a body because only
		/// the leaf nodes actually specify simulations to be executed
		/// </summary>
		/// <param name="taxon">This is the root child taxon to iterate recursively down through</param>
		/// <param name="rigidBodyType">This is the <see cref="System.Type"/> of <see cref="IRigidBody"/> to create for each body.
		/// When it is null a default six degree of freedom rigid body is created.</param>
		/// <returns>A list containing a rigid body for each body described by the structure passed by the taxon parameter</returns>
		public static IList<IRigidBody> GetRigidBodies(ITaxon taxon, Type rigidBodyType)
		{
			List<IRigidBody> simOut = new List<IRigidBody>();
			if (taxon != null)
			{
				IConcept con = taxon as IConcept;
				if ((con != null) && (con.IsBody == true))
				{
					if (null != rigidBodyType)
						simOut.Add(SerializationHelper.CreateDefaultInstance<IRigidBody>(rigidBodyType, null, new object[] { con }));
					else
						simOut.Add(new SixDOFDynamicRigidBody<SixDegreeOfFreedomODE>(con));
				}
				else if (taxon is ITaxonomy)
				{
					foreach (ITaxon tax in taxon as ITaxonomy)
						simOut.AddRange(GetRigidBodies(tax, rigidBodyType));
				}
			}
			return simOut;
		}
		#endregion
	}
}
