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

		/// <summary>
		/// Splits a moniker text into its database guid, the database guid as text, the type name
		/// of the instance and the instance guid. False when the text is no valid moniker.
		/// </summary>
		public static bool Parse(string monikerString, ref Guid databaseGuid, ref string databaseMoniker, ref string typeName, ref Guid instanceGuid)
		{
			if (string.IsNullOrEmpty(monikerString))
				return false;
			FenleLioMoniker moniker = new FenleLioMoniker(monikerString, Guid.Empty);
			if (!moniker.IsValid)
				return false;
			databaseGuid = moniker.DatabaseGuid;
			databaseMoniker = moniker.DatabaseGuid.ToString();
			typeName = moniker.InstanceType == null ? null : moniker.InstanceType.FullName;
			instanceGuid = moniker.InstanceGuid;
			return true;
		}
	}
}
