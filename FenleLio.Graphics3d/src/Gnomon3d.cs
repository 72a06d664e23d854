using System.Drawing;
using OpenTK;
using FenleLio.Math;

namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Axis triad at the local origin: red, green and blue arrows of Length along X, Y and Z.
    /// </summary>
    public class Gnomon3d : RenderCompositeBase
    {
        // Shaft radius and side count of every arrow, as a fraction of Length.
        private const double _radiusRatio = 0.03;
        private const int _numberDivisions = 12;

        private Arrow3d _x;
        private Arrow3d _y;
        private Arrow3d _z;

        public Gnomon3d(double length)
        {
            _x = new Arrow3d((float)length, (float)(_radiusRatio * length), _numberDivisions);
            _y = new Arrow3d((float)length, (float)(_radiusRatio * length), _numberDivisions);
            _z = new Arrow3d((float)length, (float)(_radiusRatio * length), _numberDivisions);
            // The arrows point along +Z, so the X and Y arrows are turned onto their axes.
            AddAxis(RenderGeometryBase.TransformationFromPointAndRotation(Vector3.UnitZ, Vector3.Zero, Vector3.UnitX), Color.Red, _x);
            AddAxis(RenderGeometryBase.TransformationFromPointAndRotation(Vector3.UnitZ, Vector3.Zero, Vector3.UnitY), Color.Lime, _y);
            AddAxis(null, Color.Blue, _z);
        }

        private void AddAxis(Matrix4? transformation, Color color, Arrow3d arrow)
        {
            RenderAttributes ra = new RenderAttributes();
            ra.FaceMaterial = new RenderAttribute<IMaterial>(new Material(color));
            ra.DefaultColor = new RenderAttribute<Color>(color);
            ra.EdgeColor = ra.DefaultColor;
            ra.TriangleEdgeColor = ra.DefaultColor;
            _compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(transformation, ra, arrow));
        }

        /// <summary>
        /// Length of each arrow; the shafts keep their thickness in proportion.
        /// </summary>
        public double Length
        {
            get { return _z.Length; }
            set
            {
                DeferUpdates = true;
                foreach (Arrow3d a in new[] { _x, _y, _z })
                {
                    a.Length = value;
                    a.Radius = _radiusRatio * value;
                }
                DeferUpdates = false;
            }
        }
    }
}
