using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry.Topology
{
    /// <summary>
    /// A volume to the left of its defining shells.
    /// <para>
    /// If you imagine the shells as being made of cardboard, then the regions are the volumes associated with those topological surfaces immersed or floating in a medium that is continuous across those boundaries.  The region typically requires shells having normals facing outwards to be recognized as such.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// Each solid or closed region in a B-rep is bounded by one or more faces-sets called shells. A solid region has an outer shell (which does not mean “on the outside”) that encompasses all of the region’s boundary and may have one or more inner shells.
    /// A void shell represents the boundary of a topological hole in a solid region. A void shell must be contained in an outer shell, or in the face of another void shell containing it. Each void shell typically corresponds to a physical void or hole, although the void shell might also represent an unused region, such as an internal relief.
    /// </para>
    /// <para>
    /// Each shell in a B-rep is an edge and/or face connected shell of co-oriented edges and faces that share two and only two edge uses. Each region in a B-rep is composed of one or more disjoint shells.
    /// </para>
    /// </remarks>
    public class Region : TopologyBase, IRegion
    {

        /// <summary>
        /// The set of shells that contains this region.
        /// </summary>
        protected List<IShell> _shells;

        /// <summary>
        /// Identifies this region as the infinite region, which is an assumption that the region's content is open and/or unbounded.
        /// </summary>
        protected bool _isInfinite;

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class.
        /// </summary>
        public Region()
        {
            _brep = null;
            // Shells start as an empty list so mesh and extent walks never meet null.
            _shells = new List<IShell>();
            _isInfinite = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class.
        /// </summary>
        public Region(IBrep brep)
        {
            _brep = brep;
            _shells = new List<IShell>();
            _isInfinite = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class.
        /// </summary>
        public Region(IBrep brep, bool isInfinite)
        {
            _brep = brep;
            _shells = new List<IShell>();
            _isInfinite = isInfinite;
        }


        /// <summary>
        /// Gets the index of this region within its owning brep.
        /// </summary>
        public int Index
        {
            get
            {
                if (_brep != null)
                {
                    // Index is -1 when unowned or when the brep does not list this region.
                    return _brep.Regions.ToList().IndexOf(this);
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets or sets the brep.
        /// </summary>
        /// <value>The brep.</value>
        public IBrep Brep
        {
            get
            {
                return _brep;
            }
            set
            {
                // Write-once; PostDeserialize of parents relies on assigning only when still null.
                if (_brep != null)
                {
                    throw new InvalidOperationException("Cannot change the owning brep of a region.");
                }

                _brep = value;
                RaiseNotifyPropertyChanged("Brep");
            }
        }

        /// <summary>
        /// Gets the shells.
        /// </summary>
        /// <value>The shells.</value>
        public IList<IShell> Shells 
        { 
            get 
            {   
                return _shells;
            } 
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the infinite region, associated with ambient or pervading surroundings, which are assumed to exist.
        /// </summary>
        public bool IsInfiniteRegion
        {
            get
            {
                return _isInfinite;
            }
        }

        /// <summary>
        /// Resolves inter-element references when the parent element has just finished loading its hierarchy.
        /// </summary>
        public void ResolveReferences()
        {
            foreach (IShell shell in _shells)
            {
                shell.ResolveReferences();
            }
        }

        /// <summary>
        /// Wrapper for delegated mesh creation call.
        /// </summary>
        /// <returns>Returns null if object has no mesh or fails to produce a mesh.</returns>
        public virtual IMesh CreateMesh()
        {
            Mesh result = null;
            foreach (IShell theShell in this.Shells)
            {
                foreach (IFaceUse theFaceUse in theShell.FaceUses)
                {
                    // Any face with no mesh or an empty mesh makes the whole region return null,
                    // not a partial mesh.
                    IMesh faceMesh = theFaceUse.Face.CreateMesh();
                    if (faceMesh == null || faceMesh.FaceListCount == 0)
                    {
                        return null;
                    }
                    // The mesh is only created once a face yields geometry, so a region with no
                    // shells or no face uses returns null.
                    if (result == null)
                    {
                        result = new Mesh();
                    }
                    result.Append(faceMesh);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the extents.
        /// </summary>
        /// <value>The extents.</value>
        public virtual Extent3d Extents
        {
            get 
            {
                // Starts from a default extent; with no edge uses the result is that default.
                Extent3d result = new Extent3d();
                foreach (IShell theShell in this.Shells)
                {
                    foreach (IFaceUse theFaceUse in theShell.FaceUses)
                    {
                        foreach (ILoopUse theLoopUse in theFaceUse.LoopUses)
                        {
                            foreach (IEdgeUse theEdgeUse in theLoopUse.EdgeUses)
                            {
                                // Every edge use's edge and curve must be non-null here, or this
                                // throws.
                                result.IncludeExtent(theEdgeUse.Edge.Curve.Extents);
                            }
                        }
                    } 
                }
                return result;
            }
        }

        #region IVolumeProperties and IAreaProperties

        /// <summary>
        /// Fills triangles with the fan triangles of every shell's meshed faces in the placement's
        /// coordinates (world when null), turned so that they follow the face use's normal, and
        /// gives the signed volume they enclose (divergence theorem, one tetrahedron from the
        /// origin per triangle): positive when the normals point out of the body. False when a
        /// face has no mesh.
        /// </summary>
        private bool CollectTriangles(IAxis2Placement placement, List<Point3DVal[]> triangles, out double signedVolume)
        {
            signedVolume = 0.0;
            Axis2Placement toLocal = placement == null ? new Axis2Placement() : new Axis2Placement(placement).Inverse;
            foreach (IShell theShell in _shells)
            {
                foreach (IFaceUse theFaceUse in theShell.FaceUses)
                {
                    IMesh mesh = theFaceUse.Face == null ? null : theFaceUse.Face.CreateMesh();
                    if (mesh == null)
                        return false;
                    List<Point3DVal> pts = mesh.Vertices.Select(p => toLocal.TransformPoint(p)).ToList();
                    foreach (IList<int> face in mesh.FaceLists)
                    {
                        for (int k = 1; k + 1 < face.Count; k++)
                        {
                            Point3DVal a = pts[face[0]], b = pts[face[k]], c = pts[face[k + 1]];
                            Point3DVal[] tri = theFaceUse.NormalIsReversed ? new[] { a, c, b } : new[] { a, b, c };
                            triangles.Add(tri);
                            signedVolume += TetraVolume(tri[0], tri[1], tri[2]);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Signed volume of the tetrahedron (origin, a, b, c).
        /// </summary>
        private static double TetraVolume(Point3DVal a, Point3DVal b, Point3DVal c)
        {
            return (a.X * (b.Y * c.Z - b.Z * c.Y) - a.Y * (b.X * c.Z - b.Z * c.X) + a.Z * (b.X * c.Y - b.Y * c.X)) / 6.0;
        }

        /// <summary>
        /// 2(a1 a2 + b1 b2 + c1 c2) plus the mixed terms of the three vertices: times volume / 20
        /// it integrates a product over a tetrahedron with its fourth vertex at the origin, times
        /// area / 12 over a triangle.
        /// </summary>
        private static double ProductSum(double a1, double a2, double b1, double b2, double c1, double c2)
        {
            return 2.0 * (a1 * a2 + b1 * b2 + c1 * c2) + a1 * b2 + b1 * a2 + a1 * c2 + c1 * a2 + b1 * c2 + c1 * b2;
        }

        /// <summary>
        /// a^2 + b^2 + c^2 + ab + bc + ca: times volume / 10 it integrates a square over a
        /// tetrahedron with its fourth vertex at the origin, times area / 6 over a triangle.
        /// </summary>
        private static double SquareSum(double a, double b, double c)
        {
            return a * a + b * b + c * c + a * b + b * c + c * a;
        }

        /// <summary>
        /// Volume integrals of the enclosed body in the placement's coordinates. A body whose
        /// normals all point inwards gives the same values as an outward one. second holds the
        /// integrals of x^2, y^2 and z^2, product those of xy, yz and zx. False when a face has no
        /// mesh or the volume is zero.
        /// </summary>
        private bool IntegrateVolume(IAxis2Placement placement, out double volume, out Vector3DVal first,
            out Vector3DVal second, out Vector3DVal product)
        {
            volume = 0.0;
            first = new Vector3DVal();
            second = new Vector3DVal();
            product = new Vector3DVal();
            List<Point3DVal[]> triangles = new List<Point3DVal[]>();
            double signedVolume;
            if (!CollectTriangles(placement, triangles, out signedVolume) || MathUtil.IsZero(signedVolume))
                return false;
            double fx = 0, fy = 0, fz = 0, sxx = 0, syy = 0, szz = 0, pxy = 0, pyz = 0, pzx = 0;
            foreach (Point3DVal[] tri in triangles)
            {
                Point3DVal a = tri[0], b = tri[1], c = tri[2];
                double t = TetraVolume(a, b, c);
                fx += t * (a.X + b.X + c.X) / 4.0;
                fy += t * (a.Y + b.Y + c.Y) / 4.0;
                fz += t * (a.Z + b.Z + c.Z) / 4.0;
                sxx += t * SquareSum(a.X, b.X, c.X) / 10.0;
                syy += t * SquareSum(a.Y, b.Y, c.Y) / 10.0;
                szz += t * SquareSum(a.Z, b.Z, c.Z) / 10.0;
                pxy += t * ProductSum(a.X, a.Y, b.X, b.Y, c.X, c.Y) / 20.0;
                pyz += t * ProductSum(a.Y, a.Z, b.Y, b.Z, c.Y, c.Z) / 20.0;
                pzx += t * ProductSum(a.Z, a.X, b.Z, b.X, c.Z, c.X) / 20.0;
            }
            // Inward normals give a negative volume and every integral with it.
            double flip = signedVolume < 0 ? -1.0 : 1.0;
            volume = flip * signedVolume;
            first = new Vector3DVal(flip * fx, flip * fy, flip * fz);
            second = new Vector3DVal(flip * sxx, flip * syy, flip * szz);
            product = new Vector3DVal(flip * pxy, flip * pyz, flip * pzx);
            return true;
        }

        public bool VolumeProperties(IAxis2Placement placement, out double volume)
        {
            Vector3DVal first, second, product;
            return IntegrateVolume(placement, out volume, out first, out second, out product);
        }

        public bool VolumeProperties(IAxis2Placement placement, out double volume, out Vector3DVal firstVolumeMoment)
        {
            Vector3DVal second, product;
            return IntegrateVolume(placement, out volume, out firstVolumeMoment, out second, out product);
        }

        /// <summary>
        /// See <see cref="IntegrateVolume"/> for what the moments hold.
        /// </summary>
        public bool VolumeProperties(IAxis2Placement placement, out double volume, out Vector3DVal firstVolumeMoment,
            out Vector3DVal secondVolumeMoment, out Vector3DVal productMoment)
        {
            return IntegrateVolume(placement, out volume, out firstVolumeMoment, out secondVolumeMoment, out productMoment);
        }

        /// <summary>
        /// The placement has world axes at the centroid; the second moments (x^2, y^2, z^2) are
        /// taken about it.
        /// </summary>
        public bool VolumeProperties(out double volume, out IAxis2Placement placement, out Vector3DVal secondVolumeMoment)
        {
            Vector3DVal first, second, product;
            placement = new Axis2Placement();
            secondVolumeMoment = new Vector3DVal();
            if (!IntegrateVolume(null, out volume, out first, out second, out product))
                return false;
            Vector3DVal c = first * (1.0 / volume);
            placement = new Axis2Placement(new Point3DVal(c.X, c.Y, c.Z), new Vector3DVal(1, 0, 0), new Vector3DVal(0, 1, 0));
            secondVolumeMoment = new Vector3DVal(second.X - volume * c.X * c.X, second.Y - volume * c.Y * c.Y,
                second.Z - volume * c.Z * c.Z);
            return true;
        }

        /// <summary>
        /// Floor of the body seen along the placement's Z axis: the faces whose outward normal
        /// points to -Z, projected onto the placement's XY plane (the footprint of a body that
        /// each line along Z crosses at most twice). first holds the integrals of x and y, second
        /// those of y^2, x^2 and xy, as for <see cref="Circle"/>; meanZ is the mean local z of
        /// that floor.
        /// </summary>
        private bool IntegrateFloor(IAxis2Placement placement, out double area, out Vector2DVal first,
            out Vector3DVal second, out double meanZ)
        {
            area = 0.0;
            first = new Vector2DVal();
            second = new Vector3DVal();
            meanZ = 0.0;
            List<Point3DVal[]> triangles = new List<Point3DVal[]>();
            double signedVolume;
            if (!CollectTriangles(placement, triangles, out signedVolume) || MathUtil.IsZero(signedVolume))
                return false;
            double a2 = 0, sx = 0, sy = 0, iyy = 0, ixx = 0, ixy = 0, mz = 0;
            foreach (Point3DVal[] tri in triangles)
            {
                Point3DVal a = tri[0], b = tri[1], c = tri[2];
                // Projected area, positive for a floor triangle whatever the body's orientation.
                double t = -System.Math.Sign(signedVolume) * ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) / 2.0;
                if (t <= 0.0)
                    continue;
                a2 += t;
                sx += t * (a.X + b.X + c.X) / 3.0;
                sy += t * (a.Y + b.Y + c.Y) / 3.0;
                iyy += t * SquareSum(a.X, b.X, c.X) / 6.0;
                ixx += t * SquareSum(a.Y, b.Y, c.Y) / 6.0;
                ixy += t * ProductSum(a.X, a.Y, b.X, b.Y, c.X, c.Y) / 12.0;
                mz += t * (a.Z + b.Z + c.Z) / 3.0;
            }
            if (MathUtil.IsZero(a2))
                return false;
            area = a2;
            first = new Vector2DVal(sx, sy);
            second = new Vector3DVal(ixx, iyy, ixy);
            meanZ = mz / a2;
            return true;
        }

        /// <summary>See <see cref="IntegrateFloor"/>.</summary>
        public bool AreaProperties(IAxis2Placement placement, out double area)
        {
            Vector2DVal first;
            Vector3DVal second;
            double meanZ;
            return IntegrateFloor(placement, out area, out first, out second, out meanZ);
        }

        /// <summary>See <see cref="IntegrateFloor"/>.</summary>
        public bool AreaProperties(IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment)
        {
            Vector3DVal second;
            double meanZ;
            return IntegrateFloor(placement, out area, out firstAreaMoment, out second, out meanZ);
        }

        /// <summary>See <see cref="IntegrateFloor"/>.</summary>
        public bool AreaProperties(IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment,
            out Vector3DVal secondAreaMoment)
        {
            double meanZ;
            return IntegrateFloor(placement, out area, out firstAreaMoment, out secondAreaMoment, out meanZ);
        }

        /// <summary>
        /// Floor seen along world Z (see <see cref="IntegrateFloor"/>); the placement has world
        /// axes at the floor's centroid, and the second moments (y^2, x^2) are taken about it.
        /// </summary>
        public bool AreaProperties(out double area, out IAxis2Placement placement, out Vector2DVal secondAreaMoment)
        {
            Vector2DVal first;
            Vector3DVal second;
            double meanZ;
            placement = new Axis2Placement();
            secondAreaMoment = new Vector2DVal();
            if (!IntegrateFloor(null, out area, out first, out second, out meanZ))
                return false;
            double cx = first.X / area, cy = first.Y / area;
            placement = new Axis2Placement(new Point3DVal(cx, cy, meanZ), new Vector3DVal(1, 0, 0), new Vector3DVal(0, 1, 0));
            secondAreaMoment = new Vector2DVal(second.X - area * cy * cy, second.Y - area * cx * cx);
            return true;
        }

        #endregion

        /// <summary>
        /// Serializes the simple members.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("isInfinite", _isInfinite);
        }

        /// <summary>
        /// Serializes the compound members.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Shells are written in full here, unlike loop and face uses, which are written as
            // indices.
            writer.WriteGenericCollection<IShell>("Shells", "Shell", _shells);
        }

        /// <summary>
        /// Deserializes the simple members.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            bool value;
            if (reader.ReadValue("isInfinite", out value))
            {
                _isInfinite = value;
            }
        }

        /// <summary>
        /// Deserializes the compound members.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            List<IShell> theShells = new List<IShell>();
            // Existing shells are kept when the collection is absent from the stream.
            if (reader.ReadGenericCollection<IShell>("Shells", "Shell", theShells))
            {
                _shells.Clear();
                _shells.AddRange(theShells);
            }
        }

        /// <summary>
        /// Called when [deserialize].
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            foreach (IShell theShell in _shells)
            {
                // Back links are filled only where unset, since the Region and Brep setters throw
                // once a value exists.
                if (theShell.Region == null)
                {
                    theShell.Region = this;
                }
                if (theShell.Brep == null)
                {
                    theShell.Brep = _brep;
                }
            }
        }
    }
}
