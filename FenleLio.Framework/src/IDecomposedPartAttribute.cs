/*
 * Factory that wraps an object as a decomposed part of an owner.
 */
namespace FenleLio.Framework
{
    public interface IDecomposedPartAttribute
    {
        IDecomposedPart CreateDecomposedPart(object owner, object toBeWrapped);
    }
}
