using System;
using System.IO;
using System.Linq;
using FenleLio.Framework;
using Array = System.Array;
using FenleLio.Math;
using System.Reflection;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Controller that drives a named mass property of a mass control toward the set point.
	/// </summary>
	public class MassController : ControllerBase, IController
	{
		#region Data member
		private string _massPropertyName;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary> 
		public MassController() : base() { }

		/// <summary>
		/// Constructor with the name of the mass property to update.
		/// </summary>
		public MassController(string massPropertyName)
			: base()
		{
			_massPropertyName = massPropertyName;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Gets or sets the name of the Mass property to update.
		/// </summary>
		public string MassProperty
		{
			get { return _massPropertyName; }
			set
			{
				if (value != _massPropertyName)
				{
					_massPropertyName = value;
					RaiseNotifyPersistablePropertyChanged("MassProperty");
				}
			}
		}

		/// <summary>
		/// This controller has no equations of its own: it sets the mass control directly through
		/// UpdateControl.
		/// </summary>
		public override ISystemOfEquations SystemOfEquations
		{
			get { return null; }
		}

		/// <summary>
		/// The commanded value is the set point.
		/// </summary>
		public override double ComputeCommandedValue(IState state, int equationIndex)
		{
			return _setPoint;
		}

		public double ComputeChangeToCommandedValue(IState state, double currentValue)
		{
			// The change is the full gap to the set point, so the commanded value moves to the set
			// point in one step.
			return _setPoint - currentValue;
		}

		public void UpdateControl(IState state, IControl control)
		{
			if (string.IsNullOrEmpty(_massPropertyName))
			{
				throw new System.InvalidOperationException("Mass Controller cannot update control without valid mass property name.");
			}

			// Controls other than MassControl are left unchanged without error.
			if (control is MassControl)
			{
				// The property must be a public double on the control; the type filter excludes a
				// property of the same name with another type.
				PropertyInfo propertyInfo = control.GetType().GetProperty(_massPropertyName, typeof(double));
				if (null == propertyInfo)
				{
					throw new System.InvalidOperationException(
						string.Format("Could not find property with name {0} in control object.", _massPropertyName));
				}

				double currentValue = Convert.ToDouble(
					propertyInfo.GetValue(control, null), Globalization.CurrentCulture);

				// Example: current value 80 and set point 95 give a change of 15 and a new value
				// of 95.
				double newValue = currentValue + ComputeChangeToCommandedValue(state, currentValue);

				// Setting Mass this way stores the difference as DeltaMass on the control.
				propertyInfo.SetValue(control, newValue, null);
			}
		}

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
			if (reader.ReadValue("massPropertyName", out s))
			{
				_massPropertyName = s;
			}
		}

		/// <summary>
		/// Deserializes the compound types.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);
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

			writer.WriteValue("massPropertyName", _massPropertyName);
		}

		/// <summary>
		/// Serializes the compound types.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);
		}
		#endregion
		#endregion
	}
}
