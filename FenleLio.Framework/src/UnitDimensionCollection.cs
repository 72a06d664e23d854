using System;
using System.Collections.Generic;
using System.Linq;

namespace FenleLio.Framework
{
    /// <summary>
    /// Holds the unit definitions of a single dimension.
    /// </summary>
    public class UnitDimensionCollection : IEnumerable<UnitDefinition>
    {
        /// <summary>
        /// Non-zero powers for each base dimensions for this collection.
        /// </summary>
        private List<float> _basisPowers;

        /// <summary>
        /// Name of this dimension, for selection purposes.
        /// </summary>
        private string _name;


        /// <summary>
        /// Unit definitions comprising this column collection.
        /// </summary>
        private Dictionary<string , UnitDefinition> _unitDefinitions;

        /// <summary>
        /// Holds key for default (SI unit base) definition.
        /// </summary>
        private string _defaultDefintionKey;

        /// <summary>
        /// Number of base dimensions.
        /// </summary>
        private static int _basisDimensionCount = 9;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDimensionCollection"/> class.
        /// </summary>
        public UnitDimensionCollection()
        {
            _name = string.Empty;
            // One slot per base dimension so the BaseDimension indexer can read any of the nine
            // positions; a dimension with no power in a basis keeps 0.
            _basisPowers = new List<float>(_basisDimensionCount);
            for (int i = 0; i < _basisDimensionCount; i++)
            {
                _basisPowers.Add(0f);
            }
            _unitDefinitions = new Dictionary<string, UnitDefinition>();
            _defaultDefintionKey = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDimensionCollection"/> class.
        /// </summary>
        /// <param name="name">Name of the dimension.</param>
        /// <param name="basisPowers">List of powers, corresponding to order of enumerated dimensions.</param>
        public UnitDimensionCollection(string name, IList<float> basisPowers)
        {
            _name = name;
            // The list is positional, so a wrong count would shift every power onto the wrong base
            // dimension.
            if (basisPowers.Count != _basisDimensionCount)
            {
                throw new System.ArgumentException("List count is incorrect.", "basisPowers");
            }
            // Copied so later changes to the caller's list do not alter this dimension.
            _basisPowers = new List<float>(basisPowers);
            _unitDefinitions = new Dictionary<string, UnitDefinition>();
            _defaultDefintionKey = string.Empty;
        }

        /// <summary>
        /// Adds a unit definition to this collection.
        /// </summary>
        /// <param name="systemName">Name of the unit system.</param>
        /// <param name="unitName">Name of the unit.</param>
        /// <param name="symbol">Symbol for unit value.</param>
        /// <param name="toSI">Multiplier to convert dimension value to the unit SI equivalent.</param>
        /// <param name="offset">Magnitude to offset dimension value from unit SI equivalent.</param>
        /// <param name="isPreferred"><c>True</c> if this definition is preferred display unit for its system. </param>
        public void AddDefinition(string systemName, string unitName, string symbol, double toSI, double offset, bool isPreferred)
        {
            // A unit with no system is keyed by its bare symbol (e.g. "m"); otherwise the key is
            // "system.symbol" (e.g. "SI.m"), which is the form RemoveDefinition and the string
            // indexer expect.
            string unitKey = systemName == string.Empty ? symbol : string.Format("{0}.{1}", systemName, symbol);

            // Add the definition if it isn't in the collection yet.
            if (!_unitDefinitions.ContainsKey(unitKey))
            {
                _unitDefinitions.Add(unitKey, new UnitDefinition(_name, unitName, symbol, offset, toSI, isPreferred));
            }

            // The default definition should be the SI unit (simple symbol with no unit system).
            if (!unitKey.Contains('.'))
            {
                _defaultDefintionKey = unitKey;
            }
        }

        /// <summary>
        /// Removes unit a definition from this collection.
        /// </summary>
        /// <param name="fullName">Full name (<em>e.g.</em>, <c>"SI.m"</c>) of the unit definition to be removed.</param>
        /// <returns>The <see cref="UnitDefinition" />.</returns>
        /// <remarks>Does nothing if the specified <paramref name="fullName" /> does not exist within this column.</remarks>
        public UnitDefinition RemoveDefinition(string fullName)
        {
            UnitDefinition unitDefinition = null;
            if (_unitDefinitions.ContainsKey(fullName))
            {
                unitDefinition = _unitDefinitions[fullName];
                _unitDefinitions.Remove(fullName);
            }
            return unitDefinition;
        }

        /// <summary>
        /// Clears all unit subdefinitions from this column.
        /// </summary>
        public void ClearDefinitions()
        {
            _unitDefinitions.Clear();
        }


        /// <summary>
        /// Gets the SI equivalent for this dimension.
        /// </summary>
        public UnitDefinition DefaultDefinition
        {
            get
            {
                // Empty until a system-less unit is added, so this returns null rather than
                // throwing.
                if (_unitDefinitions.ContainsKey(_defaultDefintionKey))
                {
                    return _unitDefinitions[_defaultDefintionKey];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the preferred dimension for the specified system name, defaulting to 
        /// the default definition.
        /// </summary>
        /// <param name="systemName">The system name to find the preferred dimension for.</param>
        /// <returns>A <see cref="UnitDefinition"/>.</returns>
        public UnitDefinition GetPreferredDimension(string systemName)
        {
            // Unlike DefaultDefinition, this indexer throws KeyNotFoundException when no
            // system-less unit has been added.
            UnitDefinition unitDefinition = _unitDefinitions[_defaultDefintionKey];
            IList<string> keys = this.GetUnitDefinitionKeys(systemName);
            // The first preferred unit in key order wins; with none preferred, the default
            // definition is returned.
            foreach (string key in keys)
            {
                UnitDefinition unit = _unitDefinitions[key];
                if (unit.IsPreferred)
                {
                    unitDefinition = unit;
                    break;
                }
            }
            return unitDefinition;
        }

        /// <summary>
        /// Gets a list of all unit definition keys in this column.
        /// </summary>
        /// <returns>An array of strings.</returns>
        public IList<string> GetUnitDefinitionKeys()
        {
            return new List<string>(_unitDefinitions.Keys);
        }

        /// <summary>
        /// Gets a list of all unit definition keys in this column for the specified system name.
        /// </summary>
        /// <param name="systemName">Name of the unit system.</param>
        /// <returns>An array of strings.</returns>
        public IList<string> GetUnitDefinitionKeys(string systemName)
        {
            IList<string> keys = new List<string>();
            // The trailing dot keeps a system name from matching a longer one that shares its
            // prefix, e.g. "SI." does not match "SIX.m".
            string dot = string.Format("{0}.", systemName);
            foreach (string key in _unitDefinitions.Keys)
            {
                if (key.StartsWith(dot))
                {
                    keys.Add(key);
                }
            }
            // Use fallbacks if there are not keys for the specified system name.
            if (keys.Count == 0 && UnitScaleManager.Current.UnitSystemFallbacks.Keys.Contains(systemName))
            {
                keys = this.GetUnitDefinitionKeys(UnitScaleManager.Current.UnitSystemFallbacks[systemName]);
            }
            return keys;
        }


        //=======================================================
        // IEnumerator<UnitDefinition> Members

        public IEnumerator<UnitDefinition> GetEnumerator()
        {
            return _unitDefinitions.Values.GetEnumerator();
        }

        //=======================================================
        // IEnumerator Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        //=======================================================
        // Public Properties

        /// <summary>
        /// Gets the basis powers (of the base unit systems).
        /// </summary>
        /// <param name="baseDimension">The base dimension.</param>
        /// <returns>The specified basis power.</returns>
        public float this[BaseDimension baseDimension]
        {
            get
            {
                // The enum value is used directly as the list index, so BaseDimension values must
                // stay within 0 to 8.
                int i = (int)baseDimension;
                return _basisPowers[i];
            }
        }

        /// <summary>
        /// Gets the count of the number of unit systems supported.
        /// </summary>
        public int Count
        {
            get
            {
                return _unitDefinitions.Count;
            }
        }

        /// <summary>
        /// Gets the <see cref="UnitDefinition"/> with the specified value.
        /// </summary>
        /// <value>An <see cref="UnitDefinition"/>.</value>
        public UnitDefinition this[string value]
        {
            get
            {
                return _unitDefinitions[value];
            }
        }

        /// <summary>
        /// Determines whether the specified value contains key.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the specified value contains key; otherwise, <c>false</c>.</returns>
        public bool ContainsKey(string value)
        {
            return _unitDefinitions.ContainsKey(value);
        }

    }
}
