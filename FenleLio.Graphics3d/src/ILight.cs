namespace FenleLio.Graphics3d
{
    /// <summary>
    /// A light source, as passed to <see cref="IMaterial.CalculateLighting"/>. The shader does the
    /// lighting; callers need no members of it.
    /// </summary>
    public interface ILight
    {
    }
}
