using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;
using System.ComponentModel;
using System.Collections;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// The Requirement class implements IRequirement and represents a requirement 
	/// tree composed as a heirarchy of requirements, each composed of components,
	/// each of which have one dimension from a common configuration.
	/// </summary>
	public class Requirement : EntityBase, IRequirement
	{
		#region Data members
		/// <summary>
		/// The title of this requirement.
		/// </summary>
		private string _title;

		/// <summary>
		/// The author of this requirement.
		/// </summary>
		private string _author;

		/// <summary>
		/// The description of this requirement.
		/// </summary>
		private string _description;

		/// <summary>
		/// Relative weight of this requirement.
		/// </summary>
		private double _weight = 1.0;

		/// <summary>
		/// The body of this requirement.
		/// </summary>
		[NoAutoInitialize]
		private object _body;

		[DecomposedPart("Child Requirements")]
		private ObservableList<IRequirement> _childRequirements = new ObservableList<IRequirement>();

		[DecomposedPart("Missions")]
		private ObservableList<IMission> _missions = new ObservableList<IMission>();
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor, which assigns an empty string as the name.
		/// </summary>
		public Requirement()
			: base()
		{
			_title = String.Empty;
			_author = String.Empty;
			_description = String.Empty;
			_body = String.Empty;
		}

		/// <summary>
		/// Constructor to initialize the requirement using a study and a collection of 
		/// missions.
		/// </summary>
		/// <param name="study">A reference to a Study.</param>
		/// <param name="missions">A collection of missions to include (may be null).</param>
		public Requirement(IStudy study, IList<IMission> missions)
			: base()
		{
			_title = String.Empty;
			_author = String.Empty;
			_description = String.Empty;
			_body = String.Empty;

			if (missions != null)
			{
				_missions.AddRange(missions);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns this requirement's name.
		/// </summary>
		/// <returns>The name of this requirement.</returns>
		public override string ToString()
		{
			// A requirement with no title falls back to the base text so it never shows as blank.
			if (this.Title == String.Empty)
			{
				return base.ToString();
			}

			return this.Title;
		}
		#endregion

		#region IRequirement Properties
		/// <summary>
		/// Gets the collection of missions for this requirement.
		/// </summary>
		public IList<IMission> MissionMetrics
		{
			get { return _missions; }
		}
		#endregion

		#region INote Members

		[FenleLio.Framework.DisplayName("Title")]
		[Category("Note Info")]
		[Description("The title of the Note.")]
		[PropertyOrder(1)]
		public string Title
		{
			get
			{
				return this._title;
			}
			set
			{
				_title = value;
			}
		}

		[FenleLio.Framework.DisplayName("Author")]
		[Category("Note Info")]
		[Description("The author of the Note.")]
		[PropertyOrder(3)]
		public string Author
		{
			get
			{
				return this._author;
			}
			set
			{
				this._author = value;
			}
		}

		[FenleLio.Framework.DisplayName("Description")]
		[Category("Note Info")]
		[Description("The description of the Note.")]
		[PropertyOrder(2)]
		public string Description
		{
			get { return this._description; }
			set { this._description = value; }
		}

		[FenleLio.Framework.DisplayName("Body")]
		[Category("Note Info")]
		[Description("The body of the Note.")]
		[PropertyOrder(4)]
		public object Body
		{
			get
			{
				return this._body;
			}
			set
			{
				this._body = value;
			}
		}

		public double Weight
		{
			get { return _weight; }
			set
			{
				if (_weight != value)
				{
					_weight = value;
				}
			}
		}

		#endregion

		#region IRequirement Methods
		/// <summary>
		/// Evaluates the requirement on a given relationship.
		/// </summary>
		/// <param name="relationship">The relationship on which to evaluate the requirement.</param>
		/// <returns>The metric for the requirement.</returns>
		public double Evaluate(IRelationship relationship)
		{
			return EvaluateMissions(relationship);
		}

		/// <summary>
		/// Calculates the metric of this requirement based on missions only.
		/// </summary>
		/// <param name="relationship">The concept on which to evaluate the missions.</param>
		/// <returns>The combined metric of missions and not requirements.</returns>
		private double EvaluateMissions(IRelationship relationship)
		{
			double metric = 0.0; double weights = 0.0;

			// The mission weight is added before evaluation, so a mission that throws still counts
			// in the divisor and lowers the average.
			foreach (IMission mission in MissionMetrics)
			{
				weights += mission.Weight;

				double innerMetric = 0.0;
				try
				{
					innerMetric = mission.Evaluate(relationship).Item2;
				}
				catch
				{
					// Any failure in a mission scores zero rather than stopping the whole
					// requirement.
					innerMetric = 0.0;
				}
				metric += innerMetric * mission.Weight;
			}

			// Avoid division by zero.
			if (weights != 0.0)
			{
				// With no missions or all weights zero the sum stays zero and the result is 0.0
				// rather than NaN.
				metric /= weights;
			}

			return metric;
		}

		/// <summary>
		/// Calculates the metric of this requirement on a given concept.
		/// </summary>
		/// <param name="concept">The concept on which to evaluate this requirement. Ignored
		/// by the CompoundRequirement.</param>
		/// <returns>The metric of this requirement.</returns>
		public double Evaluate(IConcept concept)
		{
			IList<PersistableTuple<IMission, double, double>> missionMetrics = null;
			return Evaluate(concept, out missionMetrics);
		}

		/// <summary>
		/// Calculates the metric of this requirement on a given concept.
		/// </summary>
		/// <param name="concept">The concept on which to evaluate this requirement. Ignored
		/// by the CompoundRequirement.</param>
		/// <param name="missionMetrics">An output parameter to collect all 
		/// missions at this node of the requirement tree.</param>
		/// <returns>The metric of this requirement.</returns>
		public double Evaluate(IConcept concept, out IList<PersistableTuple<IMission, double, double>> missionMetrics)
		{
			missionMetrics = new List<PersistableTuple<IMission, double, double>>();

			double metric = 0.0; double weights = 0.0;

			// Same weighted average as for a relationship. Example: metrics 0.8 and 0.2 with
			// weights 3 and 1 give (2.4 + 0.2) / 4 = 0.65.
			foreach (IMission mission in MissionMetrics)
			{
				weights += mission.Weight;

				double innerMetric = 0.0;
				try
				{
					PersistableTuple<Double, double> missionMetric = mission.Evaluate(concept);
					innerMetric = missionMetric.Item2;
					// Only missions that evaluate without throwing appear in the output list, so
					// it can hold fewer entries than MissionMetrics.
					missionMetrics.Add(new PersistableTuple<IMission, double, double>(mission, missionMetric.Item1, missionMetric.Item2));

				}
				catch
				{
					innerMetric = 0.0;
				}
				metric += innerMetric * mission.Weight;
			}

			// Avoid division by zero.
			if (weights != 0.0)
			{
				metric /= weights;
			}

			return metric;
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

			string s = string.Empty;
			if (reader.ReadValue("Title", out s))
			{
				this._title = s;
			}

			if (reader.ReadValue("Author", out s))
			{
				this._author = s;
			}

			if (reader.ReadValue("Description", out s))
			{
				this._description = s;
			}

			double d = 0;
			if (reader.ReadValue("Weight", out d))
			{
				_weight = d;
			}
		}

		/// <summary>
		/// Deserializes the compound types.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);

			// Missions and child requirements load into the existing lists, which keeps the same
			// list instances other code holds.
			SerializationHelper.ReadGenericCollection<IMission>(
				reader,
				"Missions",
				_missions);

			SerializationHelper.ReadGenericCollection<IRequirement>(
				reader,
				"Requirements",
				_childRequirements);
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

			writer.WriteValue("Title", _title);
			writer.WriteValue("Author", _author);
			writer.WriteValue("Description", _description);
			// The weight is written in invariant round-trip form so it reads back as the same
			// double in any culture.
			writer.WriteValue("Weight", _weight.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Serializes the compound types in this object.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);

			SerializationHelper.WriteGenericCollection<IMission>(
				writer,
				"Missions",
				_missions);

			SerializationHelper.WriteGenericCollection<IRequirement>(
				writer,
				"Requirements",
				_childRequirements);
		}
		#endregion
	}
}
