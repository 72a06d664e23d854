using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// Marks how a class or property takes part in persistence: on a class, whether its persistable
	/// members are set up automatically; on a property, whether the property itself is persisted.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property)]
	public class PersistableAttribute : Attribute
	{
		public PersistableAttribute ()
		{
		}

		/// <summary>
		/// True when the class's persistable members are initialized automatically.
		/// </summary>
		public bool AutoInitializePersistableMembers { get; set; }

		/// <summary>
		/// True when the property is persisted automatically.
		/// </summary>
		public bool AutoPersistProperty { get; set; }
	}
}
