using System.Collections.Generic;

namespace Pritatia
{
    /// <summary>
    /// A named set of criteria as the new-criterion dialog lists it: GetName() its name,
    /// GetCriteria() its criteria, GetDescriptions() their descriptions.
    /// </summary>
    public abstract class CriteriaSetBase
    {
        public abstract string GetName();

        public abstract IList<CriterionBase> GetCriteria();

        public abstract List<string> GetDescriptions();
    }
}
