/*
 * Turns a boundary-representation solid into a render composite with one Mesh3d child per face,
 * plus a child for each edge curve and each loose curve that the render factory can draw. The
 * children live in the inherited _compositeChildren list, and the face meshes are also kept in
 * _brepMeshes. Assigning Brep moves the PersistableStateChanged subscription to the new brep and
 * rebuilds, and any later change the brep reports triggers the same full rebuild. The rebuild is
 * all-or-nothing for faces: one face that yields no mesh clears everything and throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK;
using FenleLio.Geometry.Topology;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.Graphics3d
{
    public class Brep3d : RenderCompositeBase
    {
        public Brep3d()
        {
            this._brep = null;
            this._brepMeshes = new List<Mesh3d>();
        }

        /// <summary>
        /// Null is rejected here, but the Brep setter accepts null. A null brep then leaves the
        /// composite with no children.
        /// </summary>
        public Brep3d(IBrep brep)
        {
            if (brep == null) throw new ArgumentNullException("IBrep argument must not be null.");

            this._brepMeshes = new List<Mesh3d>();
            this.Brep = brep;
        }

        public Brep3d(IBrep brep, object tag, Matrix4? transformation) : base(tag, transformation)
        {
            if (brep == null) throw new ArgumentNullException("IBrep argument must not be null.");

            this._brepMeshes = new List<Mesh3d>();
            this.Brep = brep;
        }

        private IBrep _brep;
        public IBrep Brep
        {
            get
            {
                return _brep;
            }
            set
            {
                if (_brep != null)
                {
                    // Unhooking the old brep keeps it from rebuilding this composite after it has
                    // been replaced.
                    _brep.PersistableStateChanged -= _brep_PersistableStateChanged;
                }
                this._brep = value;
                if (_brep != null)
                {
                    _brep.PersistableStateChanged += _brep_PersistableStateChanged;
                }

                // Update the meshes, in case it has changed anything
                UpdateMeshes();
            }
        }

        private void _brep_PersistableStateChanged(object sender, EventArgs e)
        {
            // Update the meshes, in case it has changed anything
            UpdateMeshes();
        }

        /// <summary>
        /// Holds only the face meshes, whereas _compositeChildren also holds the edge and curve
        /// children, each wrapped with a null transform and its own attributes.
        /// </summary>
        private IList<Mesh3d> _brepMeshes;

        private void UpdateMeshes()
        {
            // DeferUpdates stays set for the whole rebuild and is cleared on each exit: the
            // null-brep return, a failed face mesh, and the normal end.
            this.DeferUpdates = true;

            // Build new ones
            // For each face in the Brep, create a mesh.

            this._brepMeshes.Clear();
            // Both lists are emptied before rebuilding, so repeated rebuilds do not pile up
            // duplicate children.
            this._compositeChildren.Clear();

            if (this.Brep == null)
            {
                this.DeferUpdates = false;
                return;
            }

            foreach (IFace f in this.Brep.Faces)
            {
                // Each face gets its own attributes object with black edges, while edges and loose
                // curves further down get MediumBlue.
                RenderAttributes ra = new RenderAttributes();
                ra.EdgeColor = new RenderAttribute<Color>(Color.Black);

                IMesh m = f.CreateMesh();
                if (m == null)
                {
                    // Any face that cannot be meshed aborts the rebuild. The children are then
                    // cleared and DeferUpdates is released before the exception is thrown.
                    this._brepMeshes.Clear();
                    this._compositeChildren.Clear();
                    this.DeferUpdates = false;
                    throw new InvalidOperationException("Could not create a mesh for a brep face");
                }

                // Tag holds the source face, so a child mesh can be traced back to the topology it
                // came from.
                Mesh3d mesh = new Mesh3d(m)
                {
                    Tag = f
                };
                this._brepMeshes.Add(mesh);
                this._compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, ra, mesh));
            }

            // Add in any loose edges or curves
            foreach (IEdge e in Brep.Edges)
            {
                RenderAttributes ra = new RenderAttributes();
                ra.EdgeColor = new RenderAttribute<Color>(Color.MediumBlue);

                // The factory result is kept only when it implements IRenderBase; any other curve
                // yields no child and is skipped without an error.
                IRenderBase r = RenderGeometryFactory.FromGeometry(e.Curve) as IRenderBase;
                if (r != null)
                {
                    r.Tag = e;
                    this._compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, ra, r));
                }
            }

            // Loose curves are handled the same way as edges, except that Tag holds the curve
            // itself rather than an edge.
            foreach (ICurve c in Brep.Curves)
            {
                RenderAttributes ra = new RenderAttributes();
                ra.EdgeColor = new RenderAttribute<Color>(Color.MediumBlue);

                IRenderBase r = RenderGeometryFactory.FromGeometry(c) as IRenderBase;
                if (r != null)
                {
                    r.Tag = c;
                    this._compositeChildren.Add(new PersistableTuple<Matrix4?, IRenderAttributes, IRenderBase>(null, ra, r));
                }
            }

            this.DeferUpdates = false;
        }
    }
}
