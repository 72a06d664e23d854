using System;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Legacy developable hull: the planing-hull inputs, built as straight-line (ruled) bottom and
    /// side panels between keel, chine and sheer, so each panel can be developed flat.
    /// </summary>
    [Serializable]
    public class LoftedDevHullAssistant : PlaningHullAssistant
    {
        public LoftedDevHullAssistant() : base("Lofted Developable Hull Assistant")
        {
        }

        protected override bool Ruled { get { return true; } }
    }
}
