using System;
using Crownwood.Magic.Controls;
using Gfx3d= FenleLio.Graphics3d;
using Geo = FenleLio.Geometry;
using FenleLio.Framework.Client.Winforms.Controls;

namespace FenleLio.Framework.Client.Winforms
{
    /// <summary>
    /// Sets the rendering type, line width and point size on the root node of the selected 3D
    /// view, then redraws it.
    /// </summary>
    public class SetRenderingPropertiesCommand : CommandBase
    {
        private EnumCommandArgument<Gfx3d.RenderingType> _renderingArg;
        private DoubleCommandArgument _lineWeightArg;
        private DoubleCommandArgument _vertexWeightArg;

        public SetRenderingPropertiesCommand()
        {
            // None keeps the view's rendering type; any other type replaces the primitives drawn.
            _renderingArg = new EnumCommandArgument<Gfx3d.RenderingType>("Rendering Type",
                                                                          "Select the rendering options for the view.",
                                                                          Gfx3d.RenderingType.None);
            _lineWeightArg = new DoubleCommandArgument("Line Weight",
                                                     "Enter the line weight.", 3);
            _vertexWeightArg = new DoubleCommandArgument("Vertex Weight",
                                                     "Enter the vertex weight.", 10);
            AddArgumentRange(new ICommandArgument[]
                                 {
                                     _renderingArg,
                                     _lineWeightArg,
                                     _vertexWeightArg
                                 });

            _currentArgumentIndex = 0;
        }

        public override object Execute()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Cannot execute an uninitialized command.");
            }
            Gfx3d.IGraphic3dMVPView view = null;
            if (_context.IsWindowsHost())
            {
                foreach (TabPage tabPage in ((frmMain)_context).TabbedGroups.ActiveLeaf.TabPages)
                {
                    // Unlike the cutting-plane command, this one requires the tab to be selected.
                    if (tabPage.Selected && tabPage.Control is Gfx3d.IGraphic3dMVPView)
                    {
                        view = tabPage.Control as Gfx3d.IGraphic3dMVPView;
                        break;
                    }
                }
                if (view != null)
                {
                    Gfx3d.RenderAttributesDecorator raf = view.Presenter.RootNode.Attributes as Gfx3d.RenderAttributesDecorator;
                    // If the root attributes are not already a decorator, they are wrapped once.
                    // When they already are one, it is reused, so the wrappers do not pile up.
                    if (raf == null)
                    {
                        raf =
                            new Gfx3d.RenderAttributesDecorator(view.Presenter.RootNode.Attributes);
                    }
                    // The double values are narrowed to float. For example, the defaults give a
                    // line width of 3 and a point size of 10.
                    raf.LineWidth = new Gfx3d.RenderAttribute<float>((float) _lineWeightArg.Value, true);
                    raf.PointSize = new Gfx3d.RenderAttribute<float>((float) _vertexWeightArg.Value, true);
                    Gfx3d.RenderingType rendering = _renderingArg.Value;
                    if (rendering != Gfx3d.RenderingType.None)
                    {
                        // Each type draws its primitives: vertices as points, the mesh as triangle
                        // edges, solid as filled triangles, shaded with the face material, paneled
                        // data as the polygon edges; shaded vertex colours the faces per vertex.
                        Gfx3d.PrimitiveType primitive = Gfx3d.PrimitiveType.None;
                        if ((rendering & Gfx3d.RenderingType.Vertex) != 0) primitive |= Gfx3d.PrimitiveType.Points;
                        if ((rendering & Gfx3d.RenderingType.Mesh) != 0) primitive |= Gfx3d.PrimitiveType.TriangleEdges;
                        if ((rendering & Gfx3d.RenderingType.Solid) != 0) primitive |= Gfx3d.PrimitiveType.Triangles;
                        if ((rendering & (Gfx3d.RenderingType.Shaded | Gfx3d.RenderingType.ShadedVertex)) != 0) primitive |= Gfx3d.PrimitiveType.FaceMaterial;
                        if ((rendering & Gfx3d.RenderingType.PaneledData) != 0) primitive |= Gfx3d.PrimitiveType.Edges;
                        // Replaces the inherited primitives and is locked, so the nodes below draw the
                        // chosen type rather than adding their own.
                        raf.Primitive = new Gfx3d.PrimitiveTypeRenderAttribute(primitive, Gfx3d.PrimitiveType.All, true);
                        raf.PerVertexColor = (rendering & Gfx3d.RenderingType.ShadedVertex) != 0 ? new Gfx3d.PrimitiveTypeRenderAttribute(Gfx3d.PrimitiveType.FaceMaterial) : null;
                    }
                    view.Presenter.RootNode.Attributes = raf;
                    // The scene must be updated so the new attributes appear on screen.
                    view.UpdateScene(true);
                }
            }
            return view;
        }
    }
}
