#region Using Statements
using System;
using System.Linq;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Framework.Business;
#endregion

namespace FenleLio.ProductModel
{
	public static class CollectionUtilities
	{
		/// <summary>
		/// Convert an IList&lt;ILeafTaxon&gt; to a Dictionary&lt;string, IEnvironment>.  All
		/// <see cref="System.Object"/>s in the resulting <see cref="Dictionary{TKey, TValue}"/> will be expected to inherit
		/// from <see cref="IEnvironment"/>.
		/// </summary>
		public static Dictionary<string, IEnvironment> ConvertEnvironmentTaxonList(IList<ILeafTaxon> environmentList)
		{
			// Duplicate taxon names throw ArgumentException from Add, and a leaf whose data is not
			// an IEnvironment is stored as a null value.
			Dictionary<string, IEnvironment> simEnv = new Dictionary<string, IEnvironment>();
			foreach (ILeafTaxon l in environmentList)
				simEnv.Add(l.Name, l.Data as IEnvironment);
			return simEnv;
		}
		/// <summary>
		/// Converts an IDictionary&lt;ISimulation, string> to an IEnumerable&lt;KeyValuePair&lt;string, ISimulation>>.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, ISimulation>> ConvertReversedDictionary(IDictionary<ISimulation, string> reversedDictionary)
		{
			// Lazily evaluated, so changes to the source dictionary before enumeration is complete
			// are seen or make enumeration throw.
			foreach (KeyValuePair<ISimulation, string> x in reversedDictionary)
				yield return new KeyValuePair<string, ISimulation>(x.Value, x.Key);
		}

		/// <summary>
		/// Converts an IEnumerable&lt;KeyValuePair&lt;string, ISimulation>> to an IDictionary&lt;ISimulation, string>
		/// </summary>
		public static IDictionary<ISimulation, string> ConvertKeyValueToReversedDictionary(IEnumerable<KeyValuePair<string, ISimulation>> simulations)
		{
			// Each simulation may appear only once; a repeated simulation throws
			// ArgumentException, while repeated names are allowed.
			IDictionary<ISimulation, string> kveDict = new Dictionary<ISimulation, string>();
			foreach (KeyValuePair<string, ISimulation> kve in simulations)
				kveDict.Add(kve.Value, kve.Key);
			return kveDict;
		}
	}
}
