// A small stand-in for Troschuetz.Random, written from the project's calls: the base of its
// pseudo-random generators. Part 003 imports this namespace; the generator they draw from is
// Troschuetz.Random.XorShift128Generator.
using System;

namespace Troschuetz.Random.Generators
{
	/// <summary>
	/// Base of the generators: everything is built on one draw of 31 random bits.
	/// </summary>
	public abstract class AbstractGenerator
	{
		/// <summary>1 / (int.MaxValue + 1): maps a 31-bit draw onto [0, 1).</summary>
		protected const double IntToDoubleMultiplier = 1.0 / (int.MaxValue + 1.0);

		/// <summary>Next 31 random bits, as a non-negative int.</summary>
		protected abstract int NextBits();

		/// <summary>A non-negative random int below int.MaxValue.</summary>
		public int Next()
		{
			int result;
			do
			{
				result = NextBits();
			}
			while (result == int.MaxValue);
			return result;
		}

		/// <summary>A random int in [0, maxValue).</summary>
		public int Next(int maxValue)
		{
			if (maxValue < 0)
				throw new ArgumentOutOfRangeException(nameof(maxValue), maxValue, "maxValue must be non-negative.");
			return (int)(NextDouble() * maxValue);
		}

		/// <summary>A random double in [0, 1).</summary>
		public double NextDouble()
		{
			return NextBits() * IntToDoubleMultiplier;
		}
	}
}
