// A small stand-in for the Crownwood.Magic.Menus namespace, written from the project's calls:
// frmMain.cs imports the namespace but calls none of its types, so it holds only this marker.
namespace Crownwood.Magic.Menus
{
	/// <summary>
	/// Keeps the namespace in the assembly so the callers' using line resolves.
	/// </summary>
	internal static class NamespaceImported
	{
	}
}
