using System.Collections.Generic;

namespace Pritatia
{
    /// <summary>
    /// A named set of criteria as the new-criterion dialog lists it: a() its name, b() its
    /// criteria, c() their descriptions.
    /// </summary>
    public abstract class aj
    {
        public abstract string a();

        public abstract IList<CriterionBase> b();

        public abstract List<string> c();
    }
}
