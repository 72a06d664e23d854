/*
 * Visitor side of the visitor pattern, called with a visitable object.
 */
namespace FenleLio.Framework
{
    public interface IVisitor
    {
        void Visit(IVisitable visitableObject);
    }
}
