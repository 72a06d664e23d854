/*
 * Three kinds of button event: click, popup and select.
 */
namespace FenleLio.Framework.Client
{
	public enum ButtonEventTypes
	{
		Click,
		Popup,
		Select
	}
}
