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
            // The walk only measures draws that have a primitive, as the draw visitor's defaults do.
            ret.Primitive = new PrimitiveTypeRenderAttribute(PrimitiveType.Default);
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
            // A draw with no geometry reports float.MaxValue/MinValue corners and leaves the
            // running box unchanged.
            if (boxMin.X > boxMax.X || boxMin.Y > boxMax.Y || boxMin.Z > boxMax.Z)
            {
                return;
            }
            // All eight corners are transformed, so under a rotation the result still holds the
            // rotated box.
            Matrix4 m = PeekMatrix();
            for (int i = 0; i != 8; i++)
            {
                Vector3 c = Vector3.TransformPosition(new Vector3((i & 1) == 0 ? boxMin.X : boxMax.X, (i & 2) == 0 ? boxMin.Y : boxMax.Y, (i & 4) == 0 ? boxMin.Z : boxMax.Z), m);
                _boxMax = new Point3DVal(System.Math.Max(_boxMax.X, c.X), System.Math.Max(_boxMax.Y, c.Y), System.Math.Max(_boxMax.Z, c.Z));
                _boxMin = new Point3DVal(System.Math.Min(_boxMin.X, c.X), System.Math.Min(_boxMin.Y, c.Y), System.Math.Min(_boxMin.Z, c.Z));
            }
        }
    }
}
