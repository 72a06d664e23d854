using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    ///<summabstract>
    ///This class combines a component with the behavior of parts of its implementation.
    ///</summabstract>
    ///<remarks>
    /// <see cref="IComponent"/>s and <see cref="IBehavior"/>s can appear independently of any <see cref="IRelationship"/>. However,
    /// the same component and behavior combination can also be represented numerous ways, such as named instances.
    /// Because there is no need to define a name, use a default implementation of <see cref="IRelationship"/>.
    ///</remarks>
    public class Relationship : IRelationship
    {
        /// <summary>
        /// Either part may be null, so callers must handle a component-only or behavior-only
        /// pairing.
        /// </summary>
        IComponent _component;
        IBehavior _behavior;

        public Relationship()
        {
            _component = null;
            _behavior = null;
        }

        ///<inheritdoc/>
        public Relationship(IComponent component)
        {
            _component = component;
            _behavior = null;
        }

        ///<inheritdoc/>
        public Relationship(IBehavior behavior)
        {
            _component = null;
            _behavior = behavior;
        }

        ///<inheritdoc/>
        public Relationship(IComponent component, IBehavior behavior)
        {
            _component = component;
            _behavior = behavior;
        }

        /// <inheritdoc/>
        public IComponent Component { get { return _component; } }

        /// <inheritdoc/>
        public IBehavior Behavior { get { return _behavior; } }
    }
}
