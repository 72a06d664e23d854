/*
 * Exposes a default geometry object for types that can supply one.
 */
namespace FenleLio.Geometry
{
    public interface ICanElsaroGeorGeometry
    {
        IGeometry DefaultGeometry { get; }
    }
}
