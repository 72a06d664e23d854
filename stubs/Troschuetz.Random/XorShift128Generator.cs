// A small stand-in for Troschuetz.Random, written from the project's calls: Marsaglia's xorshift
// generator with 128 bits of state, seedable and so reproducible.
using System;
using Troschuetz.Random.Generators;

namespace Troschuetz.Random
{
	/// <summary>
	/// Xorshift pseudo-random generator (G. Marsaglia, "Xorshift RNGs", 2003), period 2^128 - 1.
	/// </summary>
	public class XorShift128Generator : AbstractGenerator
	{
		private const uint SeedY = 362436069;
		private const uint SeedZ = 521288629;
		private const uint SeedW = 88675123;

		private uint _x, _y, _z, _w;

		/// <summary>Seeds from the system tick count.</summary>
		public XorShift128Generator()
			: this(Environment.TickCount)
		{
		}

		/// <summary>Seeds with the given value: equal seeds give equal sequences.</summary>
		public XorShift128Generator(int seed)
		{
			// The seed is scrambled (MurmurHash3 finaliser, a bijection) so neighbouring seeds
			// start far apart instead of giving nearly equal first draws.
			uint h = (uint)seed;
			h ^= h >> 16;
			h *= 0x85EBCA6B;
			h ^= h >> 13;
			h *= 0xC2B2AE35;
			h ^= h >> 16;
			_x = h;
			_y = SeedY;
			_z = SeedZ;
			_w = SeedW;
		}

		protected override int NextBits()
		{
			uint t = _x ^ (_x << 11);
			_x = _y;
			_y = _z;
			_z = _w;
			_w = (_w ^ (_w >> 19)) ^ (t ^ (t >> 8));
			return (int)(_w >> 1);
		}
	}
}
