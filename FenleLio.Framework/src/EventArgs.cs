using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// Event arguments that carry one value.
	/// </summary>
	public class EventArgs<T> : EventArgs
	{
		public EventArgs(T data)
		{
			Data = data;
		}

		/// <summary>
		/// The value the event carries.
		/// </summary>
		public T Data { get; private set; }
	}
}
