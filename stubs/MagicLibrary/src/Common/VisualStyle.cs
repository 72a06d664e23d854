// A small stand-in for Crownwood.Magic.Common.VisualStyle, written from the project's calls
// (frmMain passes VisualStyle.IDE to the DockingManager).
namespace Crownwood.Magic.Common
{
	/// <summary>
	/// Look asked of the docking windows. The stand-in draws every style the same way.
	/// </summary>
	public enum VisualStyle
	{
		IDE
	}
}
