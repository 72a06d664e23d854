using System.ComponentModel;

namespace FenleLio.Framework.Business;

/// <summary>
/// Event data for when a collection item property has changed.
/// </summary>
public class SelectedItemPropertyChangedEventArgs : PropertyChangedEventArgs
{
	#region Public Properties
	/// <summary>
	/// The item whose property changed, as passed by the raiser. It can be null.
	/// </summary>
	public object? SelectedItem => _item;
	#endregion

	#region Constructor
	public SelectedItemPropertyChangedEventArgs(string? name, object? item) : base(name)
	{
		_item = item;
	}
	#endregion

	#region Private Members
	object? _item;
	#endregion
}
