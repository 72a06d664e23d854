using System;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// A child entity of a concept that a taxonomy can be rooted at; <see cref="ConceptWrapper{T}"/>
	/// points its taxonomies back at these after loading.
	/// </summary>
	public interface Analytique : IEntity
	{
		/// <summary>
		/// The identifier a taxonomy's <see cref="AnalytiqueImpl.Root"/> refers to.
		/// </summary>
		Guid Identifier { get; }
	}
}
