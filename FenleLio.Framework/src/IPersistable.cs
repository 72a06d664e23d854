using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// An object that can be persisted to a database: it serializes itself, reports its state
	/// changes and can be made immutable.
	/// </summary>
	public interface IPersistable : IPersistableEvents, IFenleLioSerializable, IImmutable, ICloneable
	{
	}
}
