using System.ComponentModel;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Defines an interface for a virtual system.
	/// </summary>
	public interface ISystem : IView<IComponent>
	{
		/// <summary>
		/// Gets the concept object (keyed by section in the document
		/// with which this object should be
		/// associated.
		/// </summary>
		IConcept Concept { get ; }
	}
}
