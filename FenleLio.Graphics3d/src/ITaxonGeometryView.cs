namespace FenleLio.Graphics3d
{
    /// <summary>
    /// A view that shows the geometry of taxons through an <see cref="ITaxonGeometryPresenter"/>.
    /// </summary>
    public interface ITaxonGeometryView : IGraphic3dMVPView<ITaxonGeometryPresenter>
    {
    }
}
