using System.Collections.Generic;

namespace FenleLio.Framework
{
	/// <summary>
	/// An object that lists the parts it is made of.
	/// </summary>
	public interface IDecomposable : IEnumerable<IDecomposedPart>
	{
	}
}
