using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A stand is a type of deck structure.
	/// </summary>
	public interface IStand : IComponent
	{
		/// <summary>
		/// Free-form descriptive text, not an enumerated type.
		/// </summary>
		string Kind
		{
			get; set;
		}
	}
}
