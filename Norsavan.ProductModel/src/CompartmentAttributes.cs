using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Possible attributes for <see cref="CompartmentDesignation"/> objects.
    /// <seealso cref="CompartmentDesignation.Attributes"/>
    /// </summary>
    [Flags]
    public enum CompartmentAttributes : int
    {
        /// <summary>
        /// A compartment or section that should be considered a sail.
        /// Currently used in stability calculations of river craft.
        /// </summary>
        Sail = 1
    }
}
