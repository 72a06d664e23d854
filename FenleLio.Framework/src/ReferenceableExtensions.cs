using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// The id and the moniker text of a referenceable, as the plug-in part reads them.
	/// </summary>
	public static class ReferenceableExtensions
	{
		/// <summary>
		/// The referenceable's moniker as text, or null when it has none yet.
		/// </summary>
		public static IXmlMoniker GetMoniker(this IReferenceable referenceable)
		{
			return referenceable == null || referenceable.Moniker == null ? null : new XmlMoniker(referenceable.Moniker);
		}

		extension(IReferenceable referenceable)
		{
			/// <summary>
			/// The instance id of the referenceable's moniker; empty when it has none yet.
			/// </summary>
			public Guid Guid
			{
				get { return referenceable.Moniker == null ? Guid.Empty : referenceable.Moniker.InstanceGuid; }
			}
		}
	}
}
