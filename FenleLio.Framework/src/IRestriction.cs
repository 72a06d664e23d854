namespace FenleLio.Framework
{
    /// <summary>
    /// Entities may optionally implement this interface to define the types that can be used to 
    /// set attrbiutes or be attrbiute scopes.
    /// </summary>
    public interface IRestriction : IPersistable
    {
        /// <summary>
        /// True when the target satisfies the restriction.
        /// </summary>
        bool Pass(object target);

        /// <summary>
        /// The inverse check to Pass.
        /// </summary>
        bool Fail(object target);

        /// <summary>
        /// Applies the test set by RestrictionTest: Pass accepts targets that pass, and Fail
        /// accepts targets that fail.
        /// </summary>
        bool IsAcceptable(object target);

        /// <summary>
        /// Chooses whether acceptance requires passing or failing.
        /// </summary>
        RestrictionTest RestrictionTest { get; set; }
    }
}
