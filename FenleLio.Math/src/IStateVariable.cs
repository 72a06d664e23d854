using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// An interface to a state variable.
    /// </summary>
    public interface IStateVariable: IVariable
    {
        /// <summary>
        /// The descriptor naming vocabulary for this state variable.
        /// </summary>
        IStateVariableDescriptor Descriptor { get;}
        /// <summary>
        /// Value of the state variable.
        /// </summary>
        double Value { get; set;}
        /// <summary>
        /// Indicates if the state variable is currently within valid bounds.
        /// </summary>
        bool IsComputed { get; set;}
    }
}
