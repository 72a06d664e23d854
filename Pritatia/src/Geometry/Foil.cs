using System;
using System.Collections.Generic;

namespace Pritatia.Geometry
{
    /// <summary>
    /// A foil made of several linked document surfaces (a curved-flat foil): the ids of the
    /// objects it links, edited together.
    /// </summary>
    [Serializable]
    public class Foil
    {
        public Foil()
        {
            LinkIds = new List<Guid>();
        }

        /// <summary>Ids of the linked objects.</summary>
        public List<Guid> LinkIds { get; private set; }
    }
}
