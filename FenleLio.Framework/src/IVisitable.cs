/*
 * Element side of the visitor pattern, accepting an IVisitor.
 */
namespace FenleLio.Framework
{
    public interface IVisitable
    {
        void Accept(IVisitor visitor);
    }
}
