/*
 * Selects hull face types by comparing a HullFaceType mask with a logical operator. It applies
 * that test to the keys of a dictionary (Filter) or to the first hull-face attribute in a list
 * (ContainsHullFaceAttribute). The filter round-trips as the text "operator?mask", such as
 * "And?Deck". Changes made through its two properties raise PersistableStateChanged.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public sealed class HullFaceTypeFilter : ISimpleRoundTrip, IPersistableEvents
    {
        public enum Logical
        {
            Or,
            And,
            Xor,
            Nor,
            Nand
        }

        #region fields

        private Logical _logical;

        private HullFaceType _hft;

        #endregion

        #region constructors

        /// <summary>
        /// Leaves both fields at their defaults. Or is the enum's first member, so the operator is
        /// Or.
        /// </summary>
        public HullFaceTypeFilter()
        {
        }

        public HullFaceTypeFilter(HullFaceType hft)
        {
            _logical = Logical.Or;
            _hft = hft;
        }

        public HullFaceTypeFilter(Logical logical, HullFaceType hft)
        {
            _logical = logical;
            _hft = hft;
        }

        #endregion

        #region ISimpleRoundTrip

        /// <summary>
        /// The operator name and the mask text are joined by '?', for example "Nor?Transom".
        /// TryParseSimpleRoundTripString reads back the same form.
        /// </summary>
        public string ToSimpleRoundTripString()
        {
            return string.Format("{0}?{1}", _logical, _hft);
        }

        public override string ToString()
        {
            return ToSimpleRoundTripString();
        }

        /// <summary>
        /// Needs exactly two '?'-separated parts that both parse as enum names. Otherwise it
        /// returns false and leaves both fields as they were. A successful parse sets the fields
        /// directly and raises no change notice.
        /// </summary>
        public bool TryParseSimpleRoundTripString(string toParse)
        {
            string[] parts = toParse.Split('?');
            if (parts != null && parts.Length == 2)
            {
                Logical logical;
                HullFaceType hft;
                if (Enum.TryParse<Logical>(parts[0], out logical) && Enum.TryParse<HullFaceType>(parts[1], out hft))
                {
                    _logical = logical;
                    _hft = hft;
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region properties

        public Logical LogicalOp
        {
            get { return _logical; }
            // The notice fires only when the value actually changes.
            set
            {
                if (value != _logical)
                {
                    _logical = value;
                    FirePersistableStateChanged(this, null);
                }
            }
        }

        public HullFaceType FaceTypes
        {
            get { return _hft; }
            set
            {
                if (value != _hft)
                {
                    _hft = value;
                    FirePersistableStateChanged(this, null);
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Counts the single-bit enum values present in both the mask and the key.
        /// </summary>
        private int CountSharedFlags(HullFaceType key)
        {
            int count = 0;
            foreach (var value in (HullFaceType[])Enum.GetValues(typeof(HullFaceType)))
            {
                // The log test keeps only values that are powers of two. For example, 2 gives log
                // 1 and is kept, while 3 gives about 1.585, leaves a remainder of 0.585, and is
                // skipped. Zero gives negative infinity, whose remainder is NaN, which also fails.
                if (Math.Log((int)value, 2) % 1.0 <= 1.0e-6 &&
                    (value & _hft) != HullFaceType.None &&
                    (value & key) != HullFaceType.None)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns matching key/value pairs in the dictionary's enumeration order, and an empty
        /// list when nothing matches.
        /// </summary>
        public IList<KeyValuePair<HullFaceType, T>> Filter<T>(IDictionary<HullFaceType, T> target)
        {
            List<KeyValuePair<HullFaceType, T>> result = new List<KeyValuePair<HullFaceType, T>>();
            // And needs no scan: only a key exactly equal to the whole mask matches, found by
            // direct lookup. With mask Deck|Shell, the key Deck does not pass.
            if (Logical.And == _logical)
            {
                if (target.ContainsKey(_hft))
                {
                    result.Add(new KeyValuePair<HullFaceType, T>(_hft, target[_hft]));
                }
            }
            else
            {
                foreach (KeyValuePair<HullFaceType, T> item in target)
                {
                    switch (_logical)
                    {
                        case Logical.Or:
                            // Or passes any key that shares at least one bit with the mask.
                            if ((_hft & item.Key) != HullFaceType.None)
                            {
                                result.Add(item);
                            }
                            break;
                        case Logical.Xor:
                            // The item passes when exactly one bit is shared. For example mask
                            // Deck|Shell and key Shell|Transom share one bit and pass, while key
                            // Deck|Shell shares two and fails.
                            if (CountSharedFlags(item.Key) == 1)
                            {
                                result.Add(item);
                            }
                            break;
                        case Logical.Nor:
                            // Nor passes only keys that share no bit with the mask.
                            if ((item.Key & _hft) == HullFaceType.None)
                            {
                                result.Add(item);
                            }
                            break;
                        case Logical.Nand:
                            // Nand compares whole values, so partial overlap passes. With mask
                            // Deck, the key Deck|Shell passes and only Deck itself fails.
                            if (item.Key != _hft)
                            {
                                result.Add(item);
                            }
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only the first attribute that is a HullFaceAttribute carrying HullFaceType data is
        /// tested, and any later ones are ignored. If there is none, the result is false for every
        /// operator, including Nor and Nand.
        /// </summary>
        public bool ContainsHullFaceAttribute(IList<IInstanceAttribute> attributes)
        {
            HullFaceAttribute hullFaceAttrib = null;
            foreach (IInstanceAttribute attrib in attributes)
            {
                if (typeof(HullFaceAttribute).IsAssignableFrom(attrib.GetType()) &&
                    typeof(HullFaceType).IsAssignableFrom(attrib.DataType))
                {
                    hullFaceAttrib = attrib as HullFaceAttribute;
                    break;
                }
            }
            if (hullFaceAttrib != null)
            {
                HullFaceType hft = (HullFaceType)hullFaceAttrib.Data;
                switch (_logical)
                {
                    case Logical.And:
                        // And here means exact equality, the same rule as the lookup in Filter.
                        if (hft == _hft)
                        {
                            return true;
                        }
                        break;
                    case Logical.Or:
                        if ((hft & _hft) != HullFaceType.None)
                        {
                            return true;
                        }
                        break;
                    case Logical.Nor:
                        if ((hft & _hft) == HullFaceType.None)
                        {
                            return true;
                        }
                        break;
                    case Logical.Nand:
                        if (hft != _hft)
                        {
                            return true;
                        }
                        break;
                    case Logical.Xor:
                        // Xor passes when exactly one single-bit value is shared by the face type
                        // and the mask, the same rule used in Filter.
                        if (CountSharedFlags(hft) == 1)
                        {
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        #endregion

        #region events

        /// <summary>
        /// Sends null event arguments, with this filter as the sender.
        /// </summary>
        private void FirePersistableStateChanged(object sender, EventArgs ea)
        {
            if (PersistableStateChanged != null)
            {
                PersistableStateChanged(sender, ea);
            }
        }

        public event EventHandler PersistableStateChanged;

        #endregion
    }
}
