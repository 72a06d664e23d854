using System;

namespace FenleLio.Framework
{
    /// <summary>
    /// Use with a dictionary event indicating that a taxon database has been enabled or disabled via <see cref="ICommonDictionary.TaxonDatabaseEnabledChanged"/>.
    /// </summary>
    public class EnabledChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to true, so the parameterless constructor describes an enabled database.
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// Empty constructor sets _enabled to true.
        /// </summary>
        public EnabledChangedEventArgs()
        {
        }

        /// <summary>
        /// True if enabled, false if disabled.
        /// </summary>
        public EnabledChangedEventArgs(bool enabled)
        {
            _enabled = enabled;
        }

        /// <summary>
        /// If true, the event pertains to an enabled database.  If false, it pertains to a disabled database.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // The value can be changed after construction, so a handler can change what later
                // handlers see.
                _enabled = value;
            }
        }
    }
}
