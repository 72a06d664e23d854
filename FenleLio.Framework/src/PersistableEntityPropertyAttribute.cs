using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// Marks a property of a persistable entity as part of its stored state.
	/// </summary>
	[AttributeUsage (AttributeTargets.Property)]
	public class PersistableEntityPropertyAttribute : Attribute
	{
		public PersistableEntityPropertyAttribute ()
		{
		}
	}
}
