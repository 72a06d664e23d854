using System;
using System.Collections.Generic;
using serialize_type = FenleLio.Framework.IFenleLioSerializable;
using using_type = FenleLio.Framework.IContext;
using write_type = FenleLio.Framework.IFenleLioCompoundTypeWriter;
using read_type = FenleLio.Framework.IFenleLioCompoundTypeReader;

using FenleLio.Framework.Business;

using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// This is the base type decorator that aids in developing scenario types
	/// where additional configuration is needed (for example, wrapping a normal
	/// scenario within a impulsive random collision scenario).
	/// </summary>
	/// <typeparam name="TConcept">Type argument for the owning concept within the scenario.</typeparam>
	public abstract partial class ScenarioWrapper<TConcept> : ReferenceableBase, IScenario<TConcept> where TConcept : IConcept
	{
		IScenario<TConcept> _innerScenario;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ScenarioWrapper()
		{	
			_innerScenario = null;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="innerScenario">See <see cref="InnerScenario" /> property.</param>
		public ScenarioWrapper(IScenario<TConcept> innerScenario)
		{
			// The inner scenario is cloned, so later changes to the caller's instance do not
			// affect this wrapper. A null inner scenario throws here.
			_innerScenario = innerScenario.Clone() as IScenario<TConcept>;
		}

		/// <summary>
		/// Gets or sets the inner scenario.
		/// </summary>
		[TypeConverter(typeof(SortedGlobalizedObjectConverter))]
		public IScenario<TConcept> InnerScenario
		{
			get { return _innerScenario; }
			// Assigning through the property keeps the given instance without cloning and raises a
			// property change.
			set { _innerScenario = value; RaiseNotifyPersistablePropertyChanged("Inner Scenario"); }
		}

		/// <summary>
		/// Implements the <see cref="IScenario.ConceptType" /> property.
		/// </summary>
		public virtual Type ConceptType
		{ 
			get
			{
				// The concept type comes from the inner scenario, so reading it before an inner
				// scenario is set throws.
				return _innerScenario.ConceptType;
			}
		}

		/// <summary>
		/// Implements the <see cref="IScenario.CreateSimulations" /> operation.
		/// </summary>
		///<param name="context"></param>
		///<param name="simulationView"></param>
		///<param name="environments"></param>
		///<param name="rigidBodyType"><see cref="IScenario.CreateSimulations" /></param>
		public virtual IEnumerable<KeyValuePair<string, ISimulation>> CreateSimulations(using_type context, ISimulationView<TConcept> simulationView, IEnumerable<KeyValuePair<string, IEnvironment>> environments, Type rigidBodyType = null)
		{
			// A typed view goes through the untyped overload, which the decorators override, so
			// they apply whichever overload is called.
			return CreateSimulations(context, (ISimulationView)simulationView, environments, rigidBodyType);
		}

		/// <summary>
		/// Implements the <see cref="IScenario.CreateSimulations" /> operation for an untyped simulation view.
		/// </summary>
		///<param name="context"></param>
		///<param name="simulationView"></param>
		///<param name="environments"></param>
		///<param name="rigidBodyType"><see cref="IScenario.CreateSimulations" /></param>
		public virtual IEnumerable<KeyValuePair<string, ISimulation>> CreateSimulations(using_type context, ISimulationView simulationView, IEnumerable<KeyValuePair<string, IEnvironment>> environments, Type rigidBodyType = null)
		{
			// The cast picks the untyped overload on the inner scenario instead of calling this
			// method again.
			return ((IScenario)_innerScenario).CreateSimulations(context, simulationView, environments, rigidBodyType);
		}
	}

}

namespace FenleLio.ProductModel
{
	public partial class ScenarioWrapper<TConcept>
	{
		/// <summary>
		/// Serializes the compound type members.
		/// </summary>
		/// <param name="writer">The FenleLio Compound Type writer.</param>
		public override void SerializeCompoundTypeMembers(write_type writer)
		{
			base.SerializeCompoundTypeMembers(writer);
			writer.WriteSerializableInstance("InnerScenario", _innerScenario);
		}

		/// <summary>
		/// Deserializes the compound type members.
		/// </summary>
		/// <param name="reader">The FenleLio read-compound type of reader.</param>
		public override void DeserializeCompoundTypeMembers(read_type reader)
		{
			base.DeserializeCompoundTypeMembers(reader);
			serialize_type tmp;
			if (reader.ReadAndCreateInstance("InnerScenario", out tmp))
			{
				// If the loaded instance is not an IScenario of this concept type, the inner
				// scenario becomes null.
				this._innerScenario = tmp as IScenario<TConcept>;
			}
		}
	}
}
