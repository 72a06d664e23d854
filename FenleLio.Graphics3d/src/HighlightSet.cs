/*
 * Draws a set of items with one shared highlight-only attribute set, each item optionally under
 * its own matrix. Depth rejection is turned off while they draw, so the highlight shows through
 * other geometry. PreRenderChildren reads the depth function in effect and PostRenderChildren
 * restores it, so the two calls must bracket each render.
 */
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using OpenTK;
using FenleLio.Math;

namespace FenleLio.Graphics3d
{
    public class HighlightSet : RenderCompositeBase
    {
        RenderAttributes _highlight;
        /// <summary>
        /// Holds the depth function captured before the children draw; it is meaningful only
        /// between PreRenderChildren and PostRenderChildren.
        /// </summary>
        int _lastDepthFunc;

        public HighlightSet(Color highlightColor)
        {
            _highlight = new RenderAttributes();
            // Only the highlight is drawn; the inherited primitives would paint over the item.
            _highlight.Primitive = new PrimitiveTypeRenderAttribute(PrimitiveType.Highlights, PrimitiveType.All, true);
            _highlight.HighlightColor = new RenderAttribute<Color>(highlightColor, true);
        }
        
        public void AddToHighlight(Matrix4 matrix, IRenderBase item)
        {
            _compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(matrix, _highlight, item));
        }

        public void AddToHighlight(IRenderBase item)
        {
            _compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, _highlight, item));
        }

        public int RemoveHighlight(IRenderBase item)
        {
            // Removes every entry matched by the predicate built from item and returns the count
            // that RemoveAll reports.
            return _compositeChildren.RemoveAll(new CompositeChildPredicate(item).MatchRenderBase);
        }

        public void ClearHighlight()
        {
            _compositeChildren.Clear();
        }

        public override void PreRenderChildren(IRenderAttributes ras)
        {
            base.PreRenderChildren(ras);
            GL.GetInteger(GetPName.DepthFunc, out _lastDepthFunc);
            GL.DepthFunc(DepthFunction.Always);
        }

        public override void PostRenderChildren()
        {
            base.PostRenderChildren();
            GL.DepthFunc((DepthFunction)_lastDepthFunc);
        }
    }
}
