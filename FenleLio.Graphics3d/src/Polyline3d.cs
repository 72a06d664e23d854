using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Draws a set of open line strips given as polylines, point lists, flat xyz double arrays or
    /// closed contours. Any change to the lists rebuilds the buffers on the next draw; edits made
    /// inside a point list already added need UpdateGeometry.
    /// </summary>
    public class Polyline3d : RenderGeometryBase
    {
        // The members read these fields, not the virtual list properties, so a subclass that hides
        // the lists from callers still draws them.
        private ObservableList<IPolyline> _polylineList = new ObservableList<IPolyline>();
        private ObservableList<IList<Point3DVal>> _pointsList = new ObservableList<IList<Point3DVal>>();
        private ObservableList<double[]> _doubleArraysList = new ObservableList<double[]>();
        private ObservableList<IContour> _contourList = new ObservableList<IContour>();
        private IVertexArrayObject _vaoLines, _vaoPoints, _vaoEnds;

        public Polyline3d() : base()
        {
            _polylineList.ObservableCollectionChanged += Curves_Changed;
            _pointsList.ObservableCollectionChanged += List_Changed;
            _doubleArraysList.ObservableCollectionChanged += List_Changed;
            _contourList.ObservableCollectionChanged += Curves_Changed;
        }

        public Polyline3d(IPolyline polyline) : this()
        {
            if (null == polyline)
                throw new ArgumentNullException("polyline", "IPolyline argument must not be null.");
            _polylineList.Add(polyline);
        }

        public Polyline3d(IContour contour) : this()
        {
            if (null == contour)
                throw new ArgumentNullException("contour", "IContour argument must not be null.");
            _contourList.Add(contour);
        }

        public Polyline3d(IList<Point3DVal> points) : this()
        {
            if (null == points)
                throw new ArgumentNullException("points", "The point list must not be null.");
            _pointsList.Add(points);
        }

        /// <summary>
        /// Polylines drawn as strips; each one's later changes rebuild the drawing.
        /// </summary>
        public virtual IList<IPolyline> PolylineList => _polylineList;

        /// <summary>
        /// Point lists, one strip each.
        /// </summary>
        public virtual IList<IList<Point3DVal>> PointsList => _pointsList;

        /// <summary>
        /// Flat x, y, z arrays, one strip each; a trailing partial triple is ignored.
        /// </summary>
        public virtual IList<double[]> DoubleArraysList => _doubleArraysList;

        /// <summary>
        /// Empties every list.
        /// </summary>
        public void ClearAll()
        {
            _polylineList.Clear();
            _pointsList.Clear();
            _doubleArraysList.Clear();
            _contourList.Clear();
            UpdateGeometry();
        }

        /// <summary>
        /// Curves added are listened to and curves removed are let go.
        /// </summary>
        private void Curves_Changed(object sender, ObservableCollectionChangedEventArgs e)
        {
            if (null != e.NewItems)
                foreach (var o in e.NewItems)
                    ((IGeometry)o).PersistableStateChanged += Curve_PersistableStateChanged;
            if (null != e.OldItems)
                foreach (var o in e.OldItems)
                    ((IGeometry)o).PersistableStateChanged -= Curve_PersistableStateChanged;
            UpdateGeometry();
        }

        private void List_Changed(object sender, ObservableCollectionChangedEventArgs e)
        {
            UpdateGeometry();
        }

        private void Curve_PersistableStateChanged(object sender, EventArgs e)
        {
            UpdateGeometry();
        }

        /// <summary>
        /// The strips in drawing order: polylines, point lists, double arrays, then contours, each
        /// contour closed back to its first vertex.
        /// </summary>
        protected IList<IList<Point3DVal>> GetStrips()
        {
            var strips = new List<IList<Point3DVal>>();
            foreach (var pl in _polylineList)
                strips.Add(new List<Point3DVal>(pl.Vertices));
            foreach (var pts in _pointsList)
                strips.Add(pts);
            foreach (var arr in _doubleArraysList)
            {
                var pts = new List<Point3DVal>(arr.Length / 3);
                for (int i = 0; arr.Length / 3 != i; i++)
                    pts.Add(new Point3DVal(arr[i * 3], arr[i * 3 + 1], arr[i * 3 + 2]));
                strips.Add(pts);
            }
            foreach (var contour in _contourList)
            {
                var pts = new List<Point3DVal>(contour.Count + 1);
                for (int i = 0; contour.Count != i; i++)
                    pts.Add(new Point3DVal(contour.GetVertex(i)));
                if (contour.IsClosed && 0 != pts.Count)
                    pts.Add(pts[0]);
                strips.Add(pts);
            }
            return strips;
        }

        public override bool PreDrawGeometry(IRenderContext rc)
        {
            if (_vaoLines == null || _isDirty)
            {
                var strips = GetStrips();
                var vertices = new List<double>();
                var lines = new List<uint>();
                var points = new List<uint>();
                var ends = new List<uint>();
                uint index = 0;
                foreach (var strip in strips)
                {
                    for (int i = 0; strip.Count != i; i++)
                    {
                        vertices.Add(strip[i].X);
                        vertices.Add(strip[i].Y);
                        vertices.Add(strip[i].Z);
                        points.Add(index);
                        // Segment i-1 to i; the strips are not joined to each other.
                        if (0 != i)
                        {
                            lines.Add(index - 1);
                            lines.Add(index);
                        }
                        if (0 == i || strip.Count - 1 == i)
                            ends.Add(index);
                        index++;
                    }
                }

                if (_vaoLines == null) _vaoLines = rc.CreateNewVertexArrayObject();
                _vaoLines.Bind();
                _vaoLines.SetVertices(vertices.ToArray());
                // The clones share the vertex buffer; they are made before the lines get their own
                // index buffer.
                if (_vaoPoints == null) _vaoPoints = _vaoLines.Clone();
                if (_vaoEnds == null) _vaoEnds = _vaoLines.Clone();
                _vaoPoints.Bind();
                _vaoPoints.SetIndices(points.ToArray());
                _vaoEnds.Bind();
                _vaoEnds.SetIndices(ends.ToArray());
                _vaoLines.Bind();
                _vaoLines.SetIndices(lines.ToArray());
                _isDirty = false;
            }
            return _vaoLines != null && _vaoPoints != null && _vaoEnds != null;
        }

        /// <summary>
        /// A curve has no faces.
        /// </summary>
        protected override void DrawTriangles(IRenderContext rc)
        {
        }

        protected override void DrawArrays(IRenderContext rc)
        {
            _vaoLines.Bind();
            GL.DrawElements(BeginMode.Lines, _vaoLines.IndexCount, DrawElementsType.UnsignedInt, IntPtr.Zero);
        }

        protected override void DrawEdges(IRenderContext rc)
        {
            DrawArrays(rc);
        }

        /// <summary>
        /// A curve is its own outline.
        /// </summary>
        protected override void DrawBoundingEdges(IRenderContext rc)
        {
            DrawArrays(rc);
        }

        /// <summary>
        /// The end points of every strip.
        /// </summary>
        protected override void DrawFeatures(IRenderContext rc)
        {
            _vaoEnds.Bind();
            GL.DrawElements(BeginMode.Points, _vaoEnds.IndexCount, DrawElementsType.UnsignedInt, IntPtr.Zero);
        }

        protected override void DrawPoints(IRenderContext rc)
        {
            _vaoPoints.Bind();
            GL.DrawElements(BeginMode.Points, _vaoPoints.IndexCount, DrawElementsType.UnsignedInt, IntPtr.Zero);
        }

        /// <summary>
        /// The box of every point in local coordinates; with no points Min stays above Max.
        /// </summary>
        public override void BoundingBox(out Vector3 boxMin, out Vector3 boxMax)
        {
            boxMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            boxMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            foreach (var strip in GetStrips())
            {
                foreach (var p in strip)
                {
                    VectorMin(ref boxMin, p.X, p.Y, p.Z);
                    VectorMax(ref boxMax, p.X, p.Y, p.Z);
                }
            }
        }

        public override void OnDispose()
        {
            if (_vaoLines != null)
            {
                _vaoLines.Dispose();
                _vaoLines = null;
            }
            if (_vaoPoints != null)
            {
                _vaoPoints.Dispose();
                _vaoPoints = null;
            }
            if (_vaoEnds != null)
            {
                _vaoEnds.Dispose();
                _vaoEnds = null;
            }
        }
    }
}
