using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// Marks a class as a persistable entity, with the identifier of the entity and of its type.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, Inherited = false)]
	public class PersistableEntityAttribute : Attribute
	{
		public PersistableEntityAttribute (string entityId, string typeId)
		{
			_entityId = entityId;
			_typeId = typeId;
		}

		/// <summary>
		/// The identifier of the entity, as written on the class.
		/// </summary>
		public string EntityId { get { return _entityId; } }

		/// <summary>
		/// The identifier of the entity's type, as written on the class.
		/// </summary>
		public string TypeId { get { return _typeId; } }

		private string _entityId;
		private string _typeId;
	}
}
