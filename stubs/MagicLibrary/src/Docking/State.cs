// A small stand-in for Crownwood.Magic.Docking.State, written from the project's calls
// (State.DockRight, State.DockBottom passed to DockingManager.AddContentWithState).
namespace Crownwood.Magic.Docking
{
	/// <summary>
	/// Edge of the host form a docked window sits on.
	/// </summary>
	public enum State
	{
		DockRight,
		DockBottom
	}
}
