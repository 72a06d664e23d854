using System.Drawing;
using OpenTK;
using OpenTK.Graphics;
using System.ComponentModel;
using FenleLio.Utilities;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d
{
    /// <summary>
    /// A rectangular mesh whose vertex colours can come from height via a colour map.
    /// </summary>
    public class FreeSurface3d : RectangularMesh3d
    {
        ColorMap _zColorMap;

        public FreeSurface3d()
            : base()
        {
        }

        /// <summary>
        /// Set the underlying mesh, allowing it to initially be set up without one.
        /// </summary>
        /// <param name="mesh">The mesh to set the free surface to.</param>
        public FreeSurface3d(IRectangularMesh mesh, Bitmap texture, bool useTexture) : base(mesh)
        {
        }

        /// <summary>
        /// Replaces the underlying surface with another. It is assumed that the coordinates of the points have not changed.
        /// Currently, this function doesn't check for consistency.
        /// </summary>
        /// <param name="mesh">The new geometry.</param>
        public void SwapMesh(IRectangularMesh mesh)
        {
            Mesh = mesh;
            UpdateGeometry();
        }

        /// <summary>
        /// The handler moves from the old map to the new one, so the surface never listens to a map
        /// it no longer uses. Assigning a map does not itself mark the mesh dirty.
        /// </summary>
        public ColorMap ZColorMap
        {
            get { return _zColorMap; }
            set
            {
                if (_zColorMap is not null)
                    _zColorMap.PropertyChanged -= _zColorMap_PropertyChanged;
                _zColorMap = value;
                if (_zColorMap is not null)
                    _zColorMap.PropertyChanged += _zColorMap_PropertyChanged;
            }
        }

        /// <summary>
        /// Any change to the colour map forces the mesh to rebuild its vertex colours on the next
        /// draw.
        /// </summary>
        private void _zColorMap_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            _isDirty = true;
        }

        protected override void GetPointInfo(int iRow, int iCol, out Point3DVal position, out Vector3DVal normal, out Color? color)
        {
            base.GetPointInfo(iRow, iCol, out position, out normal, out color);
            // The following corrects a bug in the geometry code that makes normal in the opposite direction.
            normal *= -1;
            if (_zColorMap is not null)
                color = _zColorMap.GetColor(position.Z);
        }
    }
}
