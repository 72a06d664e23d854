/*
 * Byte-sized dock-side flags plus Floating, which can be combined with bitwise OR.
 */
using System;

namespace FenleLio.Framework.Client
{
	[Flags]
	public enum AllowedDockLocation : byte
	{
		Top      = 0x01,
		Left     = 0x02,
		Bottom   = 0x04,
		Right    = 0x08,
		Floating = 0x10
	}
}
