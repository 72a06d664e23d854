using System;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// A taxonomy that is rooted at an <see cref="Analytique"/>, held by its identifier.
	/// </summary>
	public class AnalytiqueImpl : Analytique
	{
		private Guid _identifier = Guid.NewGuid();

		/// <summary>
		/// This object's own identifier.
		/// </summary>
		public Guid Identifier
		{
			get { return _identifier; }
		}

		/// <summary>
		/// The identifier of the <see cref="Analytique"/> this one is rooted at; empty when none.
		/// </summary>
		public Guid Root { get; set; }
	}
}
