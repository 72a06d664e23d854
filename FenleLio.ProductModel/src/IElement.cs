using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a collection of named parameters, which may be dependent on time and position (for specificity).
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// Gets a value indicating whether this instance is time dependent.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is time dependent; otherwise, <c>false</c>.
        /// </value>
        public bool IsTimeDependent { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is position dependent.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is position dependent; otherwise, <c>false</c>.
        /// </value>
        public bool IsPositionDependent { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is constant.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is constant; otherwise, <c>false</c>.
        /// </value>
        public bool IsConstant { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value { get; }

        /// <summary>
        /// Gets the metadata descriptor.
        /// </summary>
        /// <param name="prefix">The name prefix.</param>
        /// <returns>The descriptor.</returns>
        IStateVariableDescriptor[] GetDescriptor(string prefix);
    }

    /// <summary>
    /// Represents a <see cref="IElement"/> with a typed value.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IElement<T> : IElement
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        new T Value { get; }
    }
}
