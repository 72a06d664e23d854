using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    /// <summary>
    /// Indicates that this list is roundtrippable.
    /// </summary>
    public class RoundTripableList<T> : ObservableList<T>, ISimpleRoundTrip, IPersistableEvents
        where T : ISimpleRoundTrip, new()
    {
        #region private data

        private static readonly char[] _splitChars = new char[] { '|' };
        
        #endregion
        #region public members

        public RoundTripableList()
        {
            // blank constructor
        }

        /// <summary>
        /// Roundtrips the list as a single string, with one element for each item in the list.
        /// </summary>
        public String ToSimpleRoundTripString()
        {
            // The list is snapshotted into an array first, so the string reflects its contents at
            // this moment.
            return RoundTrip.ToRoundTripString<T>(this.ToArray());
        }

        /// <summary>
        /// Replaces the contents of the list with the items parsed from a single string, based on the value of <see cref="ToSimpleRoundTripString() "/>.
        /// </summary>
        public bool TryParseSimpleRoundTripString(String toParse)
        {
            // The list is cleared before parsing, so a failed parse leaves it empty rather than
            // keeping the old items.
            this.Clear();

            T[] vals;
            if (RoundTrip.TryParseRoundTripString<T>(toParse, out vals))
            {
                // Items are added only after the whole string parsed, so a partial result is never
                // added.
                this.AddRange(vals);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Implementation of generic event subscription.
        /// </summary>
        protected override void FireCollectionChangedEvent(object sender, ObservableCollectionChangedEventArgs e)
        {
            // Call inherited behaviours, e.g. sort the collection.
            base.FireCollectionChangedEvent(sender, e);

            // Indicate that the persistable state has changed (some or all of the contained members).
            if (PersistableStateChanged != null)
            {
                // Raised after the base handling, so listeners see the collection in its final
                // state, including any reordering done by the base.
                PersistableStateChanged(sender, e);
            }
        }

        /// <summary>
        /// Indicates that something about the persistable state of the data structure has changed.
        /// </summary>
        public event EventHandler PersistableStateChanged;
        #endregion
    }
}
