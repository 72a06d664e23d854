/*
 * Flag set of borders; All (0x0F) combines Top, Left, Bottom and Right.
 */
using System;

namespace FenleLio.Framework.Client
{
	[Flags]
	public enum AllowedBorders
	{
		None     = 0x00,
		Top      = 0x01,
		Left     = 0x02,
		Bottom   = 0x04,
		Right    = 0x08,
		All      = 0x0F
	}
}
