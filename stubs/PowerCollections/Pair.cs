// A small stand-in for Wintellect.PowerCollections, written from the project's calls: two values
// carried together.
namespace Wintellect.PowerCollections
{
	/// <summary>Two values of possibly different types.</summary>
	public struct Pair<TFirst, TSecond>
	{
		public TFirst First;
		public TSecond Second;

		public Pair(TFirst first, TSecond second)
		{
			First = first;
			Second = second;
		}

		public override string ToString()
		{
			return "First: " + First + ", Second: " + Second;
		}
	}
}
