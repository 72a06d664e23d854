using System;
using System.Linq;

using FenleLio.Geometry;

using OpenTK;
 namespace FenleLio.Graphics3d
{
    /// <summary>
    /// This render visitor expects to be called with everything already transformed into world coordinates.<br/>
    /// It appends the boundaries of each IRenderDraw found in the render graph to its own boundaries object.
    /// </summary>
    public class RenderVisitorBoundingBox
        :RenderGraphVisitor
    {
        /// <summary>
        /// Forces Visible on so that every drawn item in the graph contributes to the box, not only
        /// the ones currently shown.
        /// </summary>
        private static RenderAttributes CreateRenderAttributes()
        {
            RenderAttributes ret = new RenderAttributes();
            ret.Visible = new RenderAttribute<bool>(true);
            return ret;
        }
        public RenderVisitorBoundingBox()
            : base(CreateRenderAttributes())
        { }
        /// <summary>
        /// Starts at the extreme opposite values so the first box found replaces it; if nothing is
        /// found Min stays above Max.
        /// </summary>
        private Point3DVal _boxMin = new Point3DVal(double.MaxValue, double.MaxValue, double.MaxValue);
        /// <summary>
        /// This point is for the lower bounds for all found bounding boxes of IRenderDraw objects in the render graph.
        /// </summary>
        public Point3DVal Min
        {
            get { return _boxMin; }
        }
        private Point3DVal _boxMax = new Point3DVal(double.MinValue, double.MinValue, double.MinValue);
        /// <summary>
        /// This point is for the upper bounds for all found bounding boxes of IRenderDraw objects in the render graph.
        /// </summary>
        public Point3DVal Max
        {
            get { return _boxMax; }
        }
        protected override void ProcessGeometry(IRenderDraw draw)
        {
            base.ProcessGeometry(draw);
            Vector3 boxMin;
            Vector3 boxMax;
            draw.BoundingBox(out boxMin, out boxMax);
            // Only the two corners are transformed, so under a rotation the result is not the box
            // of the rotated geometry and a corner can end up smaller on some axis than its
            // partner.
            boxMax = Vector3.Transform(boxMax, PeekMatrix());
            boxMin = Vector3.Transform(boxMin, PeekMatrix());
            // A draw with no geometry reports float.MaxValue/MinValue corners, which widen to the
            // same extremes here and so leave the running box unchanged.
            _boxMax = new Point3DVal(System.Math.Max(_boxMax.X, boxMax.X), System.Math.Max(_boxMax.Y, boxMax.Y), System.Math.Max(_boxMax.Z, boxMax.Z));
            _boxMin = new Point3DVal(System.Math.Min(_boxMin.X, boxMin.X), System.Math.Min(_boxMin.Y, boxMin.Y), System.Math.Min(_boxMin.Z, boxMin.Z));
        }
    }
}
