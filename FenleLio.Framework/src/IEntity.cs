namespace FenleLio.Framework
{
	/// <summary>
	/// An object of the model that a view can query.
	/// </summary>
	public interface IEntity
	{
	}
}
