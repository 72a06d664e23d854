using FenleLio.Framework;

namespace FenleLio.Framework
{
    /// <summary>
    /// THE IMMUTABLE interface specifies a set of methods that all immutable style classes will support. 
    /// </summary>
    /// <remarks>
    /// If an object is 
    /// immutable, it will throw an exception if a call is made that would change its internal state. 
    /// Calling make immutable "freezes" the object so additional calls to mutate the object, if any,
    /// will throw exceptions.
    /// 
    /// This interface is implemented by the framwork's ImmutableHelper object - to create an immutable
    /// object, instantiate one of these, hook up the events for ImmutableChanging and ImmutableChanged
    /// in the instantiator or ctor, and delegate the IImmutable calls to the helper object.
    /// 
    /// Each immutable object can implement is own version of the calculation to determine if the object
    /// is now mutable or immutable - this allows immutability to be controlled by some feild or stae
    /// in the instantiatior.
    /// </remarks>
    public interface IImmutable
    {
        /// <summary>
        /// The current state, either mutable or immutable.
        /// </summary>
        Mutability Mutability { get; }

        /// <summary>
        /// False when the object cannot be frozen in its present state.
        /// </summary>
        bool CanMakeImmutable { get; }

        /// <summary>
        /// Freezes the object so later mutating calls throw; the result tells whether it is now
        /// immutable.
        /// </summary>
        bool MakeImmutable();
    }
}
