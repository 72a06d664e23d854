using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// Reads monikers back from their text.
	/// </summary>
	public static class XmlMonikerFactory
	{
		/// <summary>
		/// The moniker a text names, or null when the text is empty or is no valid moniker.
		/// </summary>
		public static IXmlMoniker CreateMonikerFromString(string monikerString)
		{
			if (string.IsNullOrEmpty(monikerString))
				return null;
			FenleLioMoniker moniker = new FenleLioMoniker(monikerString, Guid.Empty);
			return moniker.IsValid ? new XmlMoniker(moniker) : null;
		}
	}
}
