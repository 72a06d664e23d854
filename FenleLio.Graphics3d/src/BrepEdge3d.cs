/*
 * Wraps one topology edge as a render composite that holds at most one Polyline3d child, built
 * only when the edge's curve is an IPolyline. Assigning Edge moves the PersistableStateChanged
 * subscription to the new edge and rebuilds. Any later change the edge reports rebuilds the child
 * from scratch. A curve of any other type, or no edge at all, leaves the composite empty.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.Math;

namespace FenleLio.Graphics3d
{
    public class BrepEdge3d : RenderCompositeBase
    {
        public BrepEdge3d()
        {
            this._brepEdge = null;
            this._curves = new List<IRenderGeometry>();
        }

        public BrepEdge3d(IEdge edge)
        {
            if (edge == null) throw new ArgumentNullException("IEdge argument must not be null.");

            this._curves = new List<IRenderGeometry>();
            this.Edge = edge;
        }

        /// <summary>
        /// Tag is set after the chained constructor has already built the child from the edge.
        /// </summary>
        public BrepEdge3d(IEdge brepEdge, object tag) : this(brepEdge)
        {
            this.Tag = tag;
        }

        private IEdge _brepEdge;
        public IEdge Edge
        {
            get
            {
                return _brepEdge;
            }
            set
            {
                if (_brepEdge != null)
                {
                    // Unhooking the old edge keeps it from rebuilding this composite after it has
                    // been replaced.
                    _brepEdge.PersistableStateChanged -= _brepEdge_PersistableStateChanged;
                }
                this._brepEdge = value;
                if (_brepEdge != null)
                {
                    _brepEdge.PersistableStateChanged += _brepEdge_PersistableStateChanged;
                }

                // Update the edges, in case it has changed anything
                UpdateEdges();
            }
        }

        private void _brepEdge_PersistableStateChanged(object sender, EventArgs e)
        {
            // Update the edges, in case it has changed anything
            UpdateEdges();
        }

        /// <summary>
        /// Mirrors the child geometry added to _compositeChildren, so after each rebuild it holds
        /// zero or one entry.
        /// </summary>
        private List<IRenderGeometry> _curves;

        /// <summary>
        /// Edge may be null here. The setter accepts null, and a null Edge leaves the composite
        /// empty.
        /// </summary>
        private void UpdateEdges()
        {
            this.DeferUpdates = true;

            this._curves.Clear();
            this._compositeChildren.Clear();

            if (this.Edge != null && this.Edge.Curve is IPolyline)
            {
                Polyline3d child = new Polyline3d(this.Edge.Curve as IPolyline);
                this._curves.Add(child);
                // The child is added with a null transform and null attributes, unlike Brep3d,
                // which gives each child its own RenderAttributes.
                this._compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, null, child));
            }

            this.DeferUpdates = false;
        }
    }

}
