using System;
using FenleLio.Framework;
using System.ComponentModel;
using FenleLio.Math;
using System.Reflection;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Implements a mission that is related to the value of a property
	/// of a concept.
	/// </summary>
	public class PropertyMission : MissionBase, IMission
	{
		#region Data members
		/// <summary>
		/// Name of the property.
		/// </summary>
		protected string _propertyName;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public PropertyMission()
			: base()
		{
			// An empty name finds no property, so Evaluate throws until a name is set or loaded.
			_propertyName = string.Empty;
		}

		/// <summary>
		/// Constructor for the given name, dimension name and value.
		/// </summary>
		/// <param name="name">The name of the specific requirement.</param>
		/// <param name="dimensionName">The name of the parameter as it appears in a ConceptDimension.</param>
		/// <param name="propertyName">The name of the concept property.</param>
		/// <param name="value">The concept dimension value.</param>
		public PropertyMission(
			string name,
			string dimensionName,
			string propertyName,
			double value) : base(name, dimensionName, value)
		{
			_propertyName = propertyName;
		}

		/// <summary>
		/// Constructor for a linear metric with the given name and extent1d that maps
		/// to a range of 0 to 100% between the given limits.
		/// </summary>
		/// <param name="name">The name for the mission.</param>
		/// <param name="dimensionName">The name of the parameter as it appears in a ConceptDimension.</param>
		/// <param name="propertyName">The name of the concept property.</param>
		/// <param name="threshold">The input value that maps to a 0% metric.</param>
		/// <param name="objective">The input value that maps to a 100% metric.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when the specified name 
		/// parameter is null.</exception>
		public PropertyMission(
			string name,
			string dimensionName,
			string propertyName,
			double threshold,
			double objective) :
			base(
				name,
				dimensionName,
				threshold,
				objective)
		{
			_propertyName = propertyName;
		}

		/// <summary>
		/// Implements a constructor for a linear mission with the given name, 
		/// thresholdMetric and upper limit.
		/// </summary>
		/// <param name="name">The name for the mission.</param>
		/// <param name="dimensionName">The name of the parameter as it appears in a ConceptDimension.</param>
		/// <param name="propertyName">The name of the concept property.</param>
		/// <param name="threshold">Any value on or below this value will have an 
		/// metric of -thresholdMetric.</param>
		/// <param name="objective">Any value at or above this value will have the 
		/// metric of +thresholdMetric.</param>
		/// <param name="thresholdMetric">The metric that will be assigned to a value at or below the threshold
		/// or at or above the objective.</param>
		/// <param name="objectiveMetric">The metric that will be assigned to a value at or above the objective.</param>
		/// <exception cref="System.ArgumentException">Thrown when the metric values 
		/// have the same sign or one has a zero value.</exception>
		public PropertyMission(
			string name,
			string dimensionName,
			string propertyName,
			double threshold,
			double objective,
			double thresholdMetric,
			double objectiveMetric) :
			base(
				name,
				dimensionName,
				threshold,
				objective,
				thresholdMetric,
				objectiveMetric)
		{
			_propertyName = propertyName;
		}

		/// <summary>
		/// Implements a constructor for a trapezoidal mission with the given input 
		/// range and metric range.
		/// </summary>
		/// <param name="name">The name for the mission.</param>
		/// <param name="dimensionName">The name of the parameter as it appears in a ConceptDimension.</param>
		/// <param name="propertyName">The name of the concept property.</param>
		/// <param name="minParameter">The smallest input that is not 
		/// outside the mission.</param>
		/// <param name="minTerminalMetric">The metric value associated 
		/// with values below the input range.</param>
		/// <param name="maxParameter">The largest input that is not 
		/// outside the mission.</param>
		/// <param name="maxTerminalMetric">The metric value associated 
		/// with values beyond the input range.</param>
		/// <param name="minMetric">The metric value at the lower limit.</param>
		/// <param name="maxMetric">The metric value at the upper limit.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when the specified name 
		/// parameter is null.</exception>
		public PropertyMission(
			string name,
			string dimensionName,
			string propertyName,
			double minParameter,
			double maxParameter,
			double minMetric,
			double maxMetric,
			double minTerminalMetric,
			double maxTerminalMetric) :
			base(
				name,
				dimensionName,
				minParameter,
				maxParameter,
				minMetric,
				maxMetric,
				minTerminalMetric,
				maxTerminalMetric)
		{
			_propertyName = propertyName;
		}
		#endregion

		#region IMission Methods
		/// <summary>
		/// Evaluates the mission metric for a given concept.
		/// </summary>
		/// <param name="concept">The concept to be evaluated.</param>
		/// <returns>The metric value of the requirement or concept 
		/// property as applied to the concept.</returns>
		/// <exception cref="ArgumentNullException">Thrown when the specified 
		/// concept argument is null.</exception>
		/// <exception cref="ArgumentException">Thrown when the concept has no property with the mission's property name.</exception>
		public override PersistableTuple<Double, Double> Evaluate(IConcept concept)
		{
			if (concept == null)
			{
				throw new ArgumentNullException("concept");
			}

			// The property is looked up by name on the runtime type of the concept, so any concept
			// class with a readable public property of that name works.
			PropertyInfo propertyInfo = concept.GetType().GetProperty(_propertyName);
			if (null == propertyInfo)
			{
				throw new ArgumentException("Concept does not have specifed property.", _propertyName);
			}

			// The value must convert to double; a property of another type makes Convert throw,
			// and Requirement then scores that mission as zero.
			double parameterValue = Convert.ToDouble(propertyInfo.GetValue(concept, null));

			// Item1 is the raw property value and Item2 its metric from the base mapping, so
			// callers can report both.
			return new PersistableTuple<double, double>(
				parameterValue,
				Evaluate(parameterValue));
		}

		/// <summary>
		/// Evaluates the mission metric for a given relationship.
		/// </summary>
		/// <param name="relationship">The relationship to be evaluated.</param>
		/// <returns>The metric value of the requirement or relationship 
		/// property as applied to the relationship.</returns>
		/// <exception cref="ArgumentNullException">Thrown when the specified 
		/// relationship argument is null.</exception>
		/// <exception cref="NullReferenceException">Thrown when the relationship 
		/// has no component.</exception>
		/// <exception cref="ArgumentException">Thrown when the component has no property with the mission's property name.</exception>
		public override PersistableTuple<Double, Double> Evaluate(IRelationship relationship)
		{
			if (relationship == null)
			{
				throw new ArgumentNullException("relationship");
			}

			// For a relationship the property is read from its component, not from the
			// relationship itself.
			IComponent concept = relationship.Component;
			if (concept == null)
			{
				// A null component throws rather than scoring zero so the cause is visible to the
				// caller; Requirement still catches it and scores zero.
				throw new NullReferenceException("IRelationship.Component returned a null value");
			}

			// The lookup uses the runtime type of the component, so the same mission works for
			// concepts and components carrying a property of that name.
			PropertyInfo propertyInfo = concept.GetType().GetProperty(_propertyName);
			if (null == propertyInfo)
			{
				throw new ArgumentException("Component does not have specifed property.", _propertyName);
			}

			double parameterValue = Convert.ToDouble(propertyInfo.GetValue(concept, null));

			return new PersistableTuple<double, double>(
				parameterValue,
				Evaluate(parameterValue));
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Deserialize any simple type data members in order per member version.
		/// </summary>
		/// <param name="reader">Input stream to read simple types from.</param>
		/// <remarks>
		/// Derived classes should call the base class version of this method first.
		/// </remarks>
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);

			string s = String.Empty;
			// The name is kept when the stream has no entry for it, so missing data leaves the
			// default empty name.
			if (reader.ReadValue("propertyName", out s))
			{
				_propertyName = s;
			}
		}

		/// <summary>
		/// Serialize any simple type data members, in order per member version.
		/// </summary>
		/// <param name="writer">Stream to write simple types to.</param>
		/// <remarks>
		/// Derived classes MUST call the base class version of this method first!
		/// </remarks>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);

			writer.WriteValue("propertyName", _propertyName);
		}
		#endregion
	}
}
