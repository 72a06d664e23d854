/*
 * Single dock position stored as a byte; the values are sequential, not flags.
 */
namespace FenleLio.Framework.Client
{
	public enum DockLocation : byte
	{
		Top = 0x01,
		Left = 0x02,
		Bottom = 0x03,
		Right = 0x04,
		Floating = 0x05
	}
}
