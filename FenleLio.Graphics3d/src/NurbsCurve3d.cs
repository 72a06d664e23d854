/*
 * Displays a B-spline curve through three composite children: the control polygon drawn as edges,
 * the same polyline drawn as points, and a nested polyline that samples the curve. Each
 * constructor first builds the empty children and then sets Spline, which moves the change
 * subscription to the new spline. A spline change rebuilds the control polygon at once and flags
 * the sampled curve, which resamples on its next PreDrawGeometry. One custom render attribute
 * decides control polygon visibility, and another, keyed by EvalsAttributeName, sets the samples
 * per span.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d
{
    public class NurbsCurve3d<TControlPoint> : RenderCompositeBase
        where TControlPoint : IPersistable, IControlPoint<TControlPoint>, ICartesianPoint, new()
    {
        public const string EvalsAttributeName = "NurbsCurve3d.Evals";
        public const string ControlPolygonVisibilityName = "NurbsCurve3d.ControlPolygonVisibility";

        BSpline1p<TControlPoint> _spline;
        protected BSpline1p<TControlPoint> Spline
        {
            get { return _spline; }
            set
            {
                if (_spline is not null)
                    _spline.PersistableStateChanged -= _spline_PersistableStateChanged;
                _spline = value;
                if (_spline is not null)
                    _spline.PersistableStateChanged += _spline_PersistableStateChanged;
                RaiseUpdateScene();
            }
        }

        /// <summary>
        /// Set by spline change events; CurveEval.PreDrawGeometry consumes and clears it, and that
        /// is the only place the sample points are rebuilt.
        /// </summary>
        bool _curveNeedsResample;

        /// <summary>
        /// Edits to the spline rebuild the control polygon and mark the sampled curve for
        /// resampling.
        /// </summary>
        private void _spline_PersistableStateChanged(object sender, EventArgs e)
        {
            _curveNeedsResample = true;
            UpdateControlPolygon();
            RaiseUpdateScene();
        }

        Polyline3d _controlPolygon = new Polyline3d();
        CurveEval _curve;
        RenderAttributes _raControlPolygon = new RenderAttributes();
        RenderAttributes _raPoints = new RenderAttributes();

        public NurbsCurve3d() : base()
        {
            _raControlPolygon.EdgeColor = new RenderAttribute<Color>(Color.Chartreuse);
            _raControlPolygon.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Edges);
            _raControlPolygon.PerVertexColor = new RenderAttribute<PrimitiveType>(PrimitiveType.None);
            _compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, _raControlPolygon, _controlPolygon));

            _raPoints.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Points);
            _raPoints.PointSize = new RenderAttribute<float>(3);
            _raPoints.PointColor = new RenderAttribute<Color>(Color.Black);
            // The points reuse the polygon's PerVertexColor attribute object itself, so both
            // children follow the same setting.
            _raPoints.PerVertexColor = _raControlPolygon.PerVertexColor;
            // The same control polygon object is added twice, once drawn as edges and once as
            // points.
            _compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, _raPoints, _controlPolygon));

            _curve = new CurveEval(this);
            // The sampled curve is added with no attribute set of its own.
            _compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, null, _curve));
        }

        /// <summary>
        /// Creates a NURBS curve. The domain of the curve will be set on the knot vector interval.
        /// </summary>
        /// <param name="order">order = degree + 1. 1 for points, 2 for piecewise linear, 3 for quadratic NURBS, 4 for cubic NURBS, etc.</param>
        /// <param name="knotVector">List of knots. Length should be 2*order longer than the number of control points, but this is not checked.</param>
        /// <param name="controlPoints">Coordinates of the control points in the order { x1, y1, z1, x2, y2, z2, ... }.</param>
        public NurbsCurve3d(int order, double[] knotVector, double[] controlPoints) : this()
        {
            if (knotVector is null)
            {
                throw new ArgumentNullException(@"knotVector member can not be null.");
            }
            if (controlPoints is null)
            {
                throw new ArgumentNullException(@"controlPoints member can not be null.");
            }

            List<TControlPoint> ctrlPts = new List<TControlPoint>();
            // Every three consecutive values make one point; with 7 values, two points are created
            // and the last value is not used.
            for (int ii = 0; controlPoints.Length / 3 != ii; ii++)
            {
                TControlPoint t = new TControlPoint();
                // SetRangeValues returns the filled point, which replaces the fresh instance.
                t = (TControlPoint)t.SetRangeValues(new double[] { controlPoints[ii * 3],
                    controlPoints[ii * 3 + 1], controlPoints[ii * 3 + 2] });
                ctrlPts.Add(t);
            }

            // The knot vector takes order - 1, the degree: order 4 gives degree 3.
            Spline = new BSpline1p<TControlPoint>(new KnotVector((int)order - 1, new List<double>(knotVector)), ctrlPts);

            UpdateControlPolygon();
        }

        /// <summary>
        /// Constructs the NURBS curve.
        /// </summary>
        /// <param name="order">order = degree + 1. 1 for points, 2 for piecewise linear, 3 for quadratic NURBS, 4 for cubic NURBS, etc.</param>
        /// <param name="knotVector">List of knots. Length should be 2*(order) longer that the number of control points, but this is not checked.</param>
        /// <param name="controlPoints">Coordinates of the control points.</param>
        public NurbsCurve3d(int order, double[] knotVector, TControlPoint[] controlPoints) : this()
        {
            if (knotVector is null)
            {
                throw new ArgumentNullException(@"knotVector member can not be null.");
            }
            if (controlPoints is null)
            {
                throw new ArgumentNullException(@"controlPoints member can not be null.");
            }

            Spline = new BSpline1p<TControlPoint>(new KnotVector((int)order - 1, new List<double>(knotVector)), new List<TControlPoint>(controlPoints));

            UpdateControlPolygon();
        }

        /// <summary>
        /// Constructs a NURBS curve from a wrapper object.
        /// </summary>
        /// <param name="spline">The Nurbs curve wrapper object.</param>
        public NurbsCurve3d(BSpline1p<TControlPoint> spline) : this()
        {
            if (spline is null)
                throw new ArgumentNullException("spline srgument can not be null.");

            Spline = spline;

            UpdateControlPolygon();
        }

        public override void PreRenderChildren(IRenderAttributes ras)
        {
            base.PreRenderChildren(ras);
            IRenderAttribute val;
            ras.CustomAttributes.TryGetValue("NurbsCurve3d.ControlPolygonVisibility", out val);
            // When the attribute is absent, val is null and both Visible attributes are set to
            // null. The key literal is the same string as ControlPolygonVisibilityName.
            _raControlPolygon.Visible = (IRenderAttribute<bool>)val;
            _raPoints.Visible = (IRenderAttribute<bool>)val;
        }

        private void UpdateControlPolygon()
        {
            // Clearing first makes each call replace the polygon instead of appending another one.
            _controlPolygon.ClearAll();
            List<Point3DVal> pointsList = new List<Point3DVal>();
            foreach (var v in Spline.ControlPoints)
            {
                pointsList.Add(new Point3DVal(v));
            }
            _controlPolygon.PointsList.Add(pointsList);
            RaiseUpdateScene();
        }

        class CurveEval : Polyline3d
        {
            NurbsCurve3d<TControlPoint> _container;
            /// <summary>
            /// Samples per span between neighboring Greville abscissae; the EvalsAttributeName
            /// attribute overrides it when it holds an int.
            /// </summary>
            private int _segments = 21;
            List<Point3DVal> _curve = new List<Point3DVal>();

            public CurveEval(NurbsCurve3d<TControlPoint> container)
            {
                _container = container;
                // The sample list is registered once with the base and filled in place, so
                // resampling only clears and refills it.
                base.PointsList.Add(_curve);
            }

            /// <summary>
            /// The sampled curve is drawn only when the container has a spline.
            /// </summary>
            public override bool OkToDraw => base.OkToDraw && _container.Spline != null;

            public override bool PreDrawGeometry(IRenderContext rc)
            {
                IRenderAttribute val;
                if (rc.PeekAttributes().CustomAttributes.TryGetValue(EvalsAttributeName, out val) && (val.Value is int))
                {
                    // While the attribute is present, the geometry is marked dirty on every call,
                    // so the curve is resampled each draw.
                    _segments = (int)val.Value;
                    _isDirty = true;
                }
                if (_container._curveNeedsResample)
                {
                    _container._curveNeedsResample = false;
                    _isDirty = true;
                }

                if (_isDirty)
                {
                    _curve.Clear();
                    double startParam = 0;
                    double endParam = 0;
                    // Each pair of neighboring abscissae gets _segments evenly spaced samples,
                    // start included and end excluded. One final sample at the last abscissa
                    // closes the curve, so 4 abscissae with 21 segments give 3 × 21 + 1 = 64
                    // points.
                    var abscissae = _container.Spline.GetGrevilleAbscissae();
                    for (var jj = 1; abscissae.Count != jj; jj++)
                    {
                        startParam = abscissae[jj - 1];
                        endParam = abscissae[jj];
                        for (int ii = 0; ii != _segments; ii++)
                        {
                            _curve.Add(new Point3DVal(_container.Spline.Evaluate(startParam + (endParam - startParam) * ii / _segments, true)));
                        }
                    }
                    // With fewer than two abscissae the loop never runs, and this adds a single
                    // point at parameter 0.
                    _curve.Add(new Point3DVal(_container.Spline.Evaluate(endParam, true)));
                }
                return base.PreDrawGeometry(rc);
            }

            /// <summary>
            /// The public list properties report null; the curve data lives in the list added
            /// through base.PointsList.
            /// </summary>
            public override IList<double[]> DoubleArraysList => null;

            public override IList<IList<Point3DVal>> PointsList => null;

            public override IList<IPolyline> PolylineList => null;
        }
    }
}
