using System;

namespace FenleLio.Framework
{
    /// <summary>
    /// Taxon structure exceptions.
    /// </summary>
    [Serializable]
    public class TaxonStructureException : Exception
    {
        /// <summary>
        /// Constructs a new instance of <see cref="TaxonStructureException"/>.
        /// </summary>
        /// <param name="message">Message contained in this instance of <see cref="TaxonStructureException"/>.</param>
        public TaxonStructureException(string message)
            : base(message)
        {
            // blank constructor
        }
    }
}
