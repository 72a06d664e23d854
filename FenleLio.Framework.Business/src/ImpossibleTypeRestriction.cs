/*
 * Rejects everything: IsAcceptable is false for any target, whatever the stored type or
 * RestrictionTest.
 */
using FenleLio.Framework.Business;

namespace FenleLio.Framework.Business
{
    public class ImpossibleTypeRestriction : TypeRestriction
    {
        public ImpossibleTypeRestriction()
            : base()
        {
        }

        public override bool IsAcceptable(object target)
        {
            return false;
        }
    }
}
