using System.Collections.Generic;
using System.Collections;

namespace FenleLio.Framework
{
    /// <summary>
    /// Defines an interface that a composite object uses to return the children of that object as a
    /// list. The root composite will instantiate a new instance of this interface so that the definition of
    /// the composition is separate from the implementation.
    /// </summary>
    /// <typeparam name="T">The type of the composite children.</typeparam>
    public interface IComposite<T>
    {
        /// <summary>
        /// The parent is null for the root composite.
        /// </summary>
        IComposite<T> Parent { get; }
        IList<T> Children { get; }
        /// <summary>
        /// The number of entries in Children.
        /// </summary>
        int ChildCount { get; }
        /// <summary>
        /// True when the composite has no children.
        /// </summary>
        bool IsLeaf { get; }

        /// <summary>
        /// True when the node can hold children, even if it holds none yet.
        /// </summary>
        bool IsComposite { get; }
    }
}
