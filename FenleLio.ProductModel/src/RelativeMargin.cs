using FenleLio.Framework;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// This class represents a design margin that specifies a weight that is
	/// a percentage of the design value.
	/// </summary>
	public class RelativeMargin : PersistableBase, IMargin
	{
		#region Data members
		/// <summary>
		/// The Margin of the project.
		/// </summary>
		protected double _margin;

		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public RelativeMargin()
			: base()
		{ }

		/// <summary>
		/// Constructor specifying the margin.
		/// </summary>
		/// <param name="margin">The margin to use as the Margin.</param>
		public RelativeMargin(double margin)
			: base()
		{
			_margin = margin;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Sets the margin and notifies that the persistable state has changed.
		/// </summary>
		/// <param name="margin">The new margin.</param>
		public virtual void SetCanonical(double margin)
		{
			// Unlike the constructor, this setter raises a state change so that listeners know the
			// saved data is out of date.
			_margin = margin;
			RaiseNotifyPersistableStateChanged();
		}

		#endregion

		#region IMargin Members
		/// <summary>
		/// The weight of the margin specified as a relative value.
		/// </summary>
		public virtual double Margin
		{
			get { return _margin; }
		}

		/// <summary>
		/// Applies the margins to an objective to get a derived objective.
		/// </summary>
		/// <param name="baseValue">The objective value before applying the margin.</param>
		/// <returns>The derived objective as the result of the applying of the 
		/// margin to the objective.</returns>
		public virtual double EvaluateMargin(double baseValue)
		{
			// EvaluateMargin gives only the margin amount. Example: base 200 with margin 0.1 gives
			// 20.
			return baseValue * _margin;
		}

		/// <summary>
		/// Applies the margin to the base objective.
		/// </summary>
		/// <param name="baseValue">The base objective value to which margin is to be applied.</param>
		/// <returns>The derived objective as the result of the applying of the 
		/// margin to the objective.</returns>
		public virtual double Evaluate(double baseValue)
		{
			// Evaluate gives the base value raised by the margin. Example: base 200 with margin
			// 0.1 gives 220; a negative margin lowers it.
			return baseValue * (1.0 + _margin);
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

			// The read result is ignored, so the margin keeps whatever the reader leaves in it
			// when the entry is absent.
			reader.ReadValue("margin", out _margin);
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

			writer.WriteValue("margin", _margin);
		}
		#endregion
	}
}
