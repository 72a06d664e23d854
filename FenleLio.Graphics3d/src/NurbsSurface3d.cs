/*
 * Displays a tensor-product B-spline surface as a control net and a shaded mesh. The net is kept
 * as two polyline sets, one per u index running along v and one per v index running along u, with
 * the row set drawn again as points. It is rebuilt whenever Surface is assigned or raises a change
 * event. The nested NurbsMesh gets its grid size and point data from the container, which
 * evaluates the surface at parameters spread between Greville abscissae. A custom attribute
 * holding a pair of divisions sets the number of steps per interval.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.Graphics3d
{
    public class NurbsSurface3d<TControlPoint> : RenderCompositeBase
        where TControlPoint : IPersistable, IControlPoint<TControlPoint>, ICartesianPoint, new()
    {
        public const string MeshDivAttributeName = "NurbsSurface3d.MeshDiv";
        public const string ControlPolygonVisibilityName = "NurbsSurface3d.ControlNetVisibility";

        BSpline2p<TControlPoint> _surface;
        protected BSpline2p<TControlPoint> Surface
        {
            get { return _surface; }
            set
            {
                if (_surface is not null)
                    _surface.PersistableStateChanged -= _surface_PersistableStateChanged;
                _surface = value;
                if (_surface is not null)
                    _surface.PersistableStateChanged += _surface_PersistableStateChanged;
                UpdateControlNet();
            }
        }

        /// <summary>
        /// A change invalidates the mesh through UpdateGeometry and rebuilds the net from the new
        /// control points.
        /// </summary>
        private void _surface_PersistableStateChanged(object sender, EventArgs e)
        {
            _mesh.UpdateGeometry();
            UpdateControlNet();
        }

        /// <summary>
        /// Divisions per Greville interval: Item1 along u (columns) and Item2 along v (rows).
        /// PreRenderChildren updates it in place.
        /// </summary>
        PersistableTuple<int, int> _currentMeshDiv = new PersistableTuple<int, int>(3, 3);
        Polyline3d _controlNetRows = new Polyline3d();
        Polyline3d _controlNetCols = new Polyline3d();
        NurbsMesh _mesh;
        RenderAttributes _raRows = new RenderAttributes();
        RenderAttributes _raCols = new RenderAttributes();
        RenderAttributes _raPoints = new RenderAttributes();

        public NurbsSurface3d() : base()
        {
            _raRows.EdgeColor = new RenderAttribute<Color>(Color.Cyan);
            _raRows.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Edges);
            _raRows.PerVertexColor = new RenderAttribute<PrimitiveType>(PrimitiveType.None);
            _compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, _raRows, _controlNetRows));

            _raCols.EdgeColor = new RenderAttribute<Color>(Color.Chartreuse);
            _raCols.Primitive = _raRows.Primitive;
            _raCols.PerVertexColor = _raRows.PerVertexColor;
            _compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, _raCols, _controlNetCols));

            _raPoints.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Points);
            _raPoints.PointSize = new RenderAttribute<float>(3);
            _raPoints.PointColor = new RenderAttribute<Color>(Color.Black);
            _raPoints.PerVertexColor = _raRows.PerVertexColor;
            // The points are drawn from the row polylines, which already hold every control point.
            _compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, _raPoints, _controlNetRows));

            _mesh = new NurbsMesh(this);
            _compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, null, _mesh));
        }

        public NurbsSurface3d(int orderU, int orderV, double[] knotVectorU, double[] knotVectorV, TControlPoint[] controlPoints) : this()
        {
            if (knotVectorU is null)
            {
                throw new ArgumentNullException(@"knotVectorU member can not be null.");
            }
            if (knotVectorV is null)
            {
                throw new ArgumentNullException(@"knotVectorU member can not be null.");
            }
            if (controlPoints is null)
            {
                throw new ArgumentNullException(@"controlPoints member can not be null.");
            }

            List<double> ctrlPtsU = new List<double>();
            for (int ii = 0; ii < knotVectorU.Length; ii++)
            {
                ctrlPtsU.Add(knotVectorU[ii]);
            }
            KnotVector knotU = new KnotVector(orderU - 1, ctrlPtsU);

            List<double> ctrlPtsV = new List<double>();
            for (int ii = 0; ii < knotVectorV.Length; ii++)
            {
                ctrlPtsV.Add(knotVectorV[ii]);
            }
            KnotVector knotV = new KnotVector(orderV - 1, ctrlPtsV);

            // The grid size comes from each knot vector's ControlPointCount, not from the length
            // of controlPoints.
            TControlPoint[,] ctrlPts = new TControlPoint[knotU.ControlPointCount, knotV.ControlPointCount];
            for (int jj = 0; knotV.ControlPointCount != jj; jj++)
            {
                for (int ii = 0; knotU.ControlPointCount != ii; ii++)
                {
                    // The flat array is read with u varying fastest: with 3 points in u, element 4
                    // goes to [1,1].
                    ctrlPts[ii, jj] = controlPoints[jj * knotU.ControlPointCount + ii];
                }
            }

            Surface = new BSpline2p<TControlPoint>(knotU, knotV, ctrlPts);

            UpdateControlNet();
        }

        public NurbsSurface3d(BSpline2p<TControlPoint> surface) : this()
        {
            Surface = surface;
            UpdateControlNet();
        }

        public override void PreRenderChildren(IRenderAttributes ras)
        {
            base.PreRenderChildren(ras);
            IRenderAttribute val;
            // Visibility is read from the curve's control polygon key, not from
            // ControlPolygonVisibilityName, so one attribute governs both kinds of control net.
            // When the key is absent, all three Visible attributes become null.
            ras.CustomAttributes.TryGetValue("NurbsCurve3d.ControlPolygonVisibility", out val);
            _raRows.Visible = (IRenderAttribute<bool>)val;
            _raCols.Visible = (IRenderAttribute<bool>)val;
            _raPoints.Visible = (IRenderAttribute<bool>)val;
            if (ras.CustomAttributes.TryGetValue(MeshDivAttributeName, out val) && null != val.Value as PersistableTuple<int, int>)
            {
                PersistableTuple<int, int> divs = (PersistableTuple<int, int>)val.Value;

                // The mesh is invalidated only when a division count actually changes, so
                // repeating the same attribute every frame causes no rebuild.
                if (_currentMeshDiv.Item1 != divs.Item1 || _currentMeshDiv.Item2 != divs.Item2)
                {
                    _currentMeshDiv.Item1 = divs.Item1;
                    _currentMeshDiv.Item2 = divs.Item2;
                    _mesh.UpdateGeometry();
                }
            }
        }

        protected virtual void GetPointInfo(int iRow, int iCol, out Point3DVal position, out Vector3DVal normal, out Color? color)
        {
            // Columns map to u and rows to v, each with its own division count.
            double u = GetParamValue(Surface.KnotVectorU, (int)iCol, _currentMeshDiv.Item1);
            double v = GetParamValue(Surface.KnotVectorV, (int)iRow, _currentMeshDiv.Item2);
            TControlPoint[,] partials;
            position = new Point3DVal(Surface.Evaluate(u, v, out partials));
            // The normal is the Vector3DVal product of the first partials in u and v, scaled to
            // unit length; a zero-length result is left unscaled.
            normal = new Vector3DVal(partials[1, 0]) * new Vector3DVal(partials[0, 1]);
            double len = normal.Length;
            if (!MathUtil.IsZero(len))
                normal = normal.ScalarMultiply(1 / len);
            color = null;
        }

        double GetParamValue(KnotVector kv, int index, int meshDiv)
        {
            // The quotient picks the Greville interval and the remainder the fraction within it:
            // with meshDiv 3, index 7 gives interval 2 and a point one third of the way to
            // abscissa 3.
            var i = index / meshDiv;
            var start = kv.GrevilleAbscissa(i);
            // Exact grid nodes return the abscissa directly, so the last index never asks for
            // abscissa i + 1: 4 control points with 3 divisions give 10 columns, and index 9
            // returns abscissa 3.
            if (0 == index % meshDiv)
                return start;
            var end = kv.GrevilleAbscissa(i + 1);
            return start + (end - start) * (index % meshDiv) / meshDiv;
        }

        public virtual bool OkToDraw => null != Surface;

        /// <summary>
        /// The count is (n - 1) intervals times the divisions, plus the closing node: 4 control
        /// points in v with 3 divisions give 10 rows.
        /// </summary>
        protected virtual int RowCount => (Surface.KnotVectorV.ControlPointCount - 1) * _currentMeshDiv.Item2 + 1;

        protected virtual int ColCount => (Surface.KnotVectorU.ControlPointCount - 1) * _currentMeshDiv.Item1 + 1;

        private void UpdateControlNet()
        {
            // Both sets are cleared first so that a rebuild replaces the net; a null surface
            // leaves it empty.
            _controlNetRows.ClearAll();
            _controlNetCols.ClearAll();
            if (null != Surface)
            {
                // Add rows         
                for (int u = 0; Surface.ControlPointCountU != u; u++)
                {
                    _controlNetRows.PointsList.Add(new List<Point3DVal>());
                    for (int v = 0; Surface.ControlPointCountV != v; v++)
                    {
                        _controlNetRows.PointsList[u].Add(new Point3DVal(Surface[u, v]));
                    }
                }
                for (int v = 0; Surface.ControlPointCountV != v; v++)
                {
                    _controlNetCols.PointsList.Add(new List<Point3DVal>());
                    for (int u = 0; Surface.ControlPointCountU != u; u++)
                    {
                        _controlNetCols.PointsList[v].Add(new Point3DVal(Surface[u, v]));
                    }
                }
            }
            RaiseUpdateScene();
        }

        /// <summary>
        /// Adapts the generic rectangular mesh by forwarding its grid size, point data and draw
        /// check to the container.
        /// </summary>
        protected class NurbsMesh : RectangularMesh3d
        {
            protected NurbsSurface3d<TControlPoint> _container;

            public NurbsMesh(NurbsSurface3d<TControlPoint> container)
            {
                _container = container;
            }

            public override bool OkToDraw => _container != null && _container.OkToDraw;

            protected override int RowCount => _container.RowCount;

            protected override int ColCount => _container.ColCount;

            protected override void GetPointInfo(int iRow, int iCol, out Point3DVal position, out Vector3DVal normal, out Color? color)
            {
                _container.GetPointInfo(iRow, iCol, out position, out normal, out color);
            }
        }
    }
}
