/*
 * Keeps a boundary representation as flat master lists, addressed by index, of geometry (surfaces,
 * curves, trim curves) and topology (regions, shells, faces, loops, edges, vertices), and links
 * them through "use" objects. Building is index-driven: a caller adds geometry, creates entities
 * that refer to it by index, then attaches face uses to shells, loop uses to faces, edge uses to
 * loops and vertex uses to edges, each step returning the index the next step expects. Each
 * mutation notifies persistable-state listeners unless _deferNotifications is set, which the
 * compound builders use to collapse many changes into one event. Use lists, extents, meshes and
 * planar section contours are recomputed from the master lists on each call. Serialization writes
 * every master list except shells, which are rebuilt from the regions on read and then resolved in
 * PostDeserialize.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry.Topology
{
    /// <summary>
    /// Brep
    /// </summary>
    public class Brep :
         GeometryImpl
        , IBrep
    {
        #region Constructors/destructors

        /// <summary>
        /// Surface pool: NewFace binds a face to one entry here by index. AddSurface stores a clone
        /// of its argument, not the caller's object.
        /// </summary>
        [NoAutoInitialize]
        protected PersistableEventList<ISurface> _surfaces;
        /// <summary>
        /// Curve pool that NewEdge binds edges to by index. Like the surfaces, these entries are
        /// moved by Place and Transform and counted in Extents.
        /// </summary>
        [NoAutoInitialize]
        protected PersistableEventList<ICurve> _curves;
        /// <summary>
        /// Trim curves that AddEdgeToLoop hands to edge uses by index. Unlike _curves, they are not
        /// touched by Place, Transform or Extents.
        /// </summary>
        [NoAutoInitialize]
        protected PersistableEventList<TrimCurve> _trimCurves;
        /// <summary>
        /// Regions. NewRegion allows at most one with IsInfiniteRegion set, and each region keeps
        /// its own Shells list, which NewShell also appends to.
        /// </summary>
        [NoAutoInitialize]
        protected PersistableEventList<IRegion> _regions;
        /// <summary>
        /// Flat list of shells, kept in step with the per-region shell lists. It is not serialized
        /// and is rebuilt from the regions during deserialization.
        /// </summary>
        [NoAutoInitialize]
        protected PersistableEventList<IShell> _shells;
        /// <summary>
        /// Faces in creation order. The index returned by NewFace is a position in this list and is
        /// what AddFaceToShell, NewLoop and AddLoopToFace expect.
        /// </summary>
        [NoAutoInitialize]
        protected PersistableEventList<IFace> _faces;
        /// <summary>
        /// Loops. NewLoop ties each loop to a face, and AddLoopToFace later picks one of its loop
        /// uses by orientation.
        /// </summary>
        [NoAutoInitialize]
        protected PersistableEventList<ILoop> _loops;
        /// <summary>
        /// Edges. Each edge collects the edge uses AddEdgeToLoop creates for it, so its EdgeUses
        /// count grows with each loop that runs through it.
        /// </summary>
        [NoAutoInitialize]
        protected PersistableEventList<IEdge> _edges;

        /// <summary>
        /// Vertices. Each one collects the vertex uses AddVertexToEdge creates for it.
        /// </summary>
        [NoAutoInitialize]
        protected PersistableEventList<IVertex> _vertices;
        /// <summary>
        /// While true, both the list event handlers and the explicit raises in the construction
        /// methods skip RaiseNotifyPersistableStateChanged. The compound builders set it, do their
        /// work, then clear it and raise once. If it were left true, every later change would go
        /// unreported.
        /// </summary>
        [NoAutoInitialize]
        protected bool _deferNotifications;

        /// <summary>
        /// Initializes a new instance of the <see cref="Brep"/> class.
        /// </summary>
        public Brep() : base()
        {
            // All nine lists must exist before SubscribeListEvents runs, because it attaches
            // handlers to each of them.
            _regions = new PersistableEventList<IRegion>();
            _shells = new PersistableEventList<IShell>();
            _faces = new PersistableEventList<IFace>();
            _loops = new PersistableEventList<ILoop>();
            _edges = new PersistableEventList<IEdge>();
            _vertices = new PersistableEventList<IVertex>();
            _surfaces = new PersistableEventList<ISurface>();
            _curves = new PersistableEventList<ICurve>();
            _trimCurves = new PersistableEventList<TrimCurve>();
            _deferNotifications = false;
            // From here on, any add or remove on a master list, and any state change a list
            // reports, reaches this brep's listeners.
            SubscribeListEvents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Brep"/> class.
        /// Copy constructor.
        /// </summary>
        public Brep(IBrep other)
            : this()
        {
            // Null is rejected before Clone is called, so the caller gets an ArgumentNullException
            // instead of a NullReferenceException.
            if (other == null)
                throw new ArgumentNullException("Null argument passed into brep copy constructor.");

            // Entries are taken from the result of other.Clone() cast to Brep, not from other's
            // own lists. The cast requires that clone to be a Brep.
            var copyOfOther = other.Clone() as Brep;

            // Geometry is copied first, then topology from vertices up to regions. Each AddRange
            // passes through a list event that is already subscribed, so listeners are notified
            // during the copy.
            _surfaces.AddRange(copyOfOther.Surfaces);
            _curves.AddRange(copyOfOther.Curves);
            _trimCurves.AddRange(copyOfOther.TrimCurves);
            _vertices.AddRange(copyOfOther.Vertices);
            _edges.AddRange(copyOfOther.Edges);
            _loops.AddRange(copyOfOther.Loops);
            _faces.AddRange(copyOfOther.Faces);
            _shells.AddRange(copyOfOther.Shells);
            _regions.AddRange(copyOfOther.Regions);

            _deferNotifications = false;
            SubscribeListEvents();
        }

        /// <summary>
        /// Attaches the same two handlers to all nine master lists. Before a list is replaced it
        /// must be paired with UnsubscribeListEvents, as Destroy does, so the old lists stop
        /// calling back into this brep.
        /// </summary>
        private void SubscribeListEvents()
        {
            _regions.ObservableCollectionChanged += Topology_CollectionChanged;
            _shells.ObservableCollectionChanged += Topology_CollectionChanged;
            _faces.ObservableCollectionChanged += Topology_CollectionChanged;
            _loops.ObservableCollectionChanged += Topology_CollectionChanged;
            _edges.ObservableCollectionChanged += Topology_CollectionChanged;
            _vertices.ObservableCollectionChanged += Topology_CollectionChanged;
            _surfaces.ObservableCollectionChanged += Topology_CollectionChanged;
            _curves.ObservableCollectionChanged += Topology_CollectionChanged;
            _trimCurves.ObservableCollectionChanged += Topology_CollectionChanged;

            _regions.PersistableStateChanged += Topology_StateChanged;
            _shells.PersistableStateChanged += Topology_StateChanged;
            _faces.PersistableStateChanged += Topology_StateChanged;
            _loops.PersistableStateChanged += Topology_StateChanged;
            _edges.PersistableStateChanged += Topology_StateChanged;
            _vertices.PersistableStateChanged += Topology_StateChanged;
            _surfaces.PersistableStateChanged += Topology_StateChanged;
            _curves.PersistableStateChanged += Topology_StateChanged;
            _trimCurves.PersistableStateChanged += Topology_StateChanged;
        }

        /// <summary>
        /// Detaches exactly the handlers SubscribeListEvents attaches. Destroy calls it before
        /// swapping the lists out.
        /// </summary>
        private void UnsubscribeListEvents()
        {
            _regions.ObservableCollectionChanged -= Topology_CollectionChanged;
            _shells.ObservableCollectionChanged -= Topology_CollectionChanged;
            _faces.ObservableCollectionChanged -= Topology_CollectionChanged;
            _loops.ObservableCollectionChanged -= Topology_CollectionChanged;
            _edges.ObservableCollectionChanged -= Topology_CollectionChanged;
            _vertices.ObservableCollectionChanged -= Topology_CollectionChanged;
            _surfaces.ObservableCollectionChanged -= Topology_CollectionChanged;
            _curves.ObservableCollectionChanged -= Topology_CollectionChanged;
            _trimCurves.ObservableCollectionChanged -= Topology_CollectionChanged;

            _regions.PersistableStateChanged -= Topology_StateChanged;
            _shells.PersistableStateChanged -= Topology_StateChanged;
            _faces.PersistableStateChanged -= Topology_StateChanged;
            _loops.PersistableStateChanged -= Topology_StateChanged;
            _edges.PersistableStateChanged -= Topology_StateChanged;
            _vertices.PersistableStateChanged -= Topology_StateChanged;
            _surfaces.PersistableStateChanged -= Topology_StateChanged;
            _curves.PersistableStateChanged -= Topology_StateChanged;
            _trimCurves.PersistableStateChanged -= Topology_StateChanged;
        }

        /// <summary>
        /// Handles all of the observable collection changed events for the
        /// brep master topology lists and ensures that the brep change events are raised.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void Topology_CollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
        {
            // Skipped while a compound operation runs; that operation raises a single notification
            // when it finishes.
            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Passes state changes reported by a master list on to this brep's listeners, under the
        /// same deferral rule as collection changes.
        /// </summary>
        private void Topology_StateChanged(object sender, EventArgs e)
        {
            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();
        }

        #endregion Constructors/destructors

        #region Public Properties



        /// <summary>
        /// Gets the extents.
        /// </summary>
        /// <value>
        /// The extents.
        /// </value>
        public virtual Extent3d Extents
        {
            get
            {
                // Starts from a default extent and grows it with the extent of each curve and each
                // surface. Trim curves, vertices and topology entities add nothing, so a brep
                // holding only vertices returns the default extent.
                Extent3d extnt = new Extent3d();
                foreach (ICurve curve in _curves)
                    extnt.IncludeExtent(curve.Extents);
                foreach (ISurface surface in _surfaces)
                    extnt.IncludeExtent(surface.Extents);

                return extnt;
            }
        }

        /// <summary>
        /// Gets a collection of the regions that make up the matter partition of this brep.
        /// </summary>
        /// <value>
        /// The list of regions in this brep.
        /// </value>
        public IEnumerable<IRegion> Regions
        {
            get
            {
                // Returns the live master list, not a copy, so enumeration order matches the
                // indices used by the construction methods.
                return _regions;
            }
        }

        /// <summary>
        /// Gets the infinite region in this brep.
        /// </summary>
        /// <value>
        /// The infinite region.
        /// </value>
        public IRegion InfiniteRegion
        {
            get
            {
                // Linear scan that returns the first region flagged infinite, or null when there
                // is none.
                foreach (IRegion r in _regions)
                {
                    if (r.IsInfiniteRegion)
                        return r;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a collection of the shells in this brep.
        /// </summary>
        /// <value>
        /// The list of shells in this brep.
        /// </value>
        public IEnumerable<IShell> Shells
        {
            get
            {
                return _shells;
            }
        }

        /// <summary>
        /// Gets the collection of the faces in this brep.
        /// </summary>
        /// <value>
        /// The faces in this brep.
        /// </value>
        public IEnumerable<IFace> Faces
        {
            get
            {
                return _faces;
            }
        }

        /// <summary>
        /// Gets a collection of face uses. Note that this property returns all of the face uses in this brep belonging to shells.
        /// </summary>
        /// <value>
        /// The list of face uses in this brep.
        /// </value>
        protected IList<IFaceUse> FaceUses
        {
            get
            {
                // Collects only face uses reachable from a shell, so a face whose uses never went
                // through AddFaceToShell is missing. Contains keeps each use once in first-seen
                // order, at a cost that grows with the square of the count, and the list is
                // rebuilt on every access.
                List<IFaceUse> fus = new List<IFaceUse>();

                foreach (IShell sh in Shells)
                {
                    foreach (IFaceUse fu in sh.FaceUses)
                    {
                        if (!fus.Contains(fu))
                            fus.Add(fu);
                    }
                }
                return fus;
            }
        }

        /// <summary>
        /// Gets a collection of the loops in this brep.
        /// </summary>
        /// <value>
        /// The list of loops in this brep.
        /// </value>
        public IEnumerable<ILoop> Loops
        {
            get
            {
                return _loops;
            }
        }

        /// <summary>
        /// Gets a collection of loop uses in this brep.
        /// </summary>
        /// <value>
        /// The list of loop uses in this brep.
        /// </value>
        protected IList<ILoopUse> LoopUses
        {
            get
            {
                List<ILoopUse> lus = new List<ILoopUse>();

                // Built on FaceUses, so loop uses on faces outside every shell are skipped. Each
                // loop use appears once.
                foreach (IFaceUse fu in FaceUses)
                {
                    foreach (ILoopUse lu in fu.LoopUses)
                    {
                        if (!lus.Contains(lu))
                            lus.Add(lu);
                    }
                }
                return lus;
            }
        }

        /// <summary>
        /// Gets a collection of the edges in this brep.
        /// </summary>
        /// <value>
        /// The list of edges in this brep.
        /// </value>
        public IEnumerable<IEdge> Edges
        {
            get
            {
                return _edges;
            }
        }

        /// <summary>
        /// Gets a collection of edge use in this brep.
        /// </summary>
        /// <value>
        /// The list of edge uses in this brep.
        /// </value>
        protected IList<IEdgeUse> EdgeUses
        {
            get
            {
                List<IEdgeUse> eus = new List<IEdgeUse>();

                // Third level of the chain shell → face use → loop use → edge use. A fresh list is
                // built on each access.
                foreach (ILoopUse lu in LoopUses)
                {
                    foreach (IEdgeUse eu in lu.EdgeUses)
                    {
                        if (!eus.Contains(eu))
                            eus.Add(eu);
                    }
                }
                return eus;
            }
        }

        /// <summary>
        /// Gets a collection of the vertices in this brep.
        /// </summary>
        /// <value>
        /// The list of vertices in this brep.
        /// </value>
        public IEnumerable<IVertex> Vertices
        {
            get
            {
                return _vertices;
            }
        }

        /// <summary>
        /// Gets a collection of vertex uses in this brep.
        /// </summary>
        /// <value>
        /// The list of vertex uses in this brep.
        /// </value>
        protected IList<IVertexUse> VertexUses
        {
            get
            {
                List<IVertexUse> vus = new List<IVertexUse>();

                // Last level: vertex uses are found only through reachable edge uses, so a vertex
                // use that no such edge use links to is absent.
                foreach (IEdgeUse eu in EdgeUses)
                {
                    foreach (IVertexUse vu in eu.VertexUses)
                    {
                        if (!vus.Contains(vu))
                            vus.Add(vu);
                    }
                }
                return vus;
            }
        }

        /// <summary>
        /// Gets a collection of the surfaces in this brep.
        /// </summary>
        /// <value>
        /// The list of surfaces in this brep.
        /// </value>
        public IEnumerable<ISurface> Surfaces
        {
            get
            {
                return _surfaces;
            }
        }

        /// <summary>
        /// Gets a collection of the curves in this brep.
        /// </summary>
        /// <value>
        /// The list of curves in this brep.
        /// </value>
        public IEnumerable<ICurve> Curves
        {
            get
            {
                return _curves;
            }
        }

        /// <summary>
        /// Gets a collection of the trim curves in this brep.
        /// </summary>
        /// <value>
        /// The list of trim curves in this brep.
        /// </value>
        public IEnumerable<TrimCurve> TrimCurves
        {
            get
            {
                return _trimCurves;
            }
        }

        #region NURB construction

        /// <summary>
        /// Adds a surface to this brep.
        /// </summary>
        /// <param name="surface">The surface to add.</param>
        /// <returns>the index of the surface added to the brep.</returns>
        public int AddSurface(ISurface surface)
        {
            if (surface == null)
                throw new ArgumentNullException("Null surface argument passed into AddSurface.");

            // The stored entry is the clone, not the argument object. A Clone result that is not
            // an ISurface is reported as an InvalidOperationException.
            ISurface clonedSurface = surface.Clone() as ISurface;
            if (clonedSurface == null)
                throw new InvalidOperationException("Failed to clone surface in AddSurface.");

            _surfaces.Add(clonedSurface);

            // Called alone, this notifies listeners. Inside CreateEdgeFromCurve,
            // CreateFaceFromSurface or Append the flag is set, and the single notification comes
            // when that operation ends.
            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();

            // Position of the stored clone, which NewFace takes as surfaceIndex. Example: with two
            // surfaces already present, the new one returns 2.
            return _surfaces.Count - 1;
        }

        /// <summary>
        /// Adds a curve to this brep.
        /// </summary>
        /// <param name="curve">The curve to add.</param>
        /// <returns>the index of the curve added to the brep.</returns>
        public int AddCurve(ICurve curve)
        {
            if (curve == null)
                throw new ArgumentNullException("Null curve argument passed into AddCurve.");

            // Same clone-then-store pattern as AddSurface. The returned index is what NewEdge
            // takes as curveIndex.
            ICurve clonedCurve = curve.Clone() as ICurve;
            if (clonedCurve == null)
                throw new InvalidOperationException("Failed to clone curve in AddCurve.");

            _curves.Add(clonedCurve);

            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();

            return _curves.Count - 1;
        }

        /// <summary>
        /// Adds a trim curve to this brep.
        /// </summary>
        /// <param name="curve">The trim curve to add.</param>
        /// <returns>the index of the trim curve added to the brep.</returns>
        public int AddTrimCurve(TrimCurve curve)
        {
            if (curve == null)
                throw new ArgumentNullException("Null curve argument passed into AddTrimCurve.");

            // Trim curves follow the same clone-and-index pattern. The returned index is what
            // AddEdgeToLoop takes as trimCurveIndex.
            TrimCurve clonedCurve = curve.Clone() as TrimCurve;
            if (clonedCurve == null)
                throw new InvalidOperationException("Failed to clone curve in AddTrimCurve.");

            _trimCurves.Add(clonedCurve);

            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();

            return _trimCurves.Count - 1;
        }

        /// <summary>
        /// Creates a new region for this brep.
        /// <remarks>If you are adding an infinite region throw an exception if there is already an infinite region.</remarks>
        /// </summary>
        /// <param name="isInfinite">Whether the new region is an infinite region or not.</param>
        /// <returns>the index of region added to the brep.</returns>
        public virtual int NewRegion(bool isInfinite)
        {
            // Enforces the single infinite region. Any number of finite regions may be created,
            // but a second NewRegion(true) throws.
            if (isInfinite && InfiniteRegion != null)
                throw new InvalidOperationException("Cannot have more than one infinite region in brep.");

            // The region is built with a reference back to this brep, and its index is its
            // position in _regions.
            _regions.Add(new Region(this, isInfinite));

            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();

            return _regions.Count - 1;
        }

        /// <summary>
        /// Creates a new shell for this brep.
        /// </summary>
        /// <param name="regionIndex">Index of the region to add this shell to.</param>
        /// <returns>the index of shell added to the brep.</returns>
        public int NewShell(int regionIndex)
        {
            // Only the region index is checked. The new shell has no face uses until
            // AddFaceToShell attaches some.
            if (regionIndex < 0 || regionIndex >= _regions.Count)
                throw new InvalidOperationException("Region index out of bounds of regions array.");

            IShell shell = new Shell(this, _regions[regionIndex]);

            // The shell goes into both the flat _shells list and its region's Shells list. The two
            // must agree, because serialization writes only the regions and rebuilds _shells from
            // them.
            _shells.Add(shell);
            _regions[regionIndex].Shells.Add(shell);

            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();

            return _shells.Count - 1;
        }

        /// <summary>
        /// Creates a new face for the brep.
        /// </summary>
        /// <param name="surfaceIndex">Index of the surface for this face.</param>
        /// <param name="extent">The surface extent occupied by this face.</param>
        /// <returns>the index of face added to the brep.</returns>
        public int NewFace(int surfaceIndex, IExtent2d extent)
        {
            // The face is bound to the stored surface entry, the clone made by AddSurface. The
            // index range is the only check made on that link.
            if (surfaceIndex < 0 || surfaceIndex >= _surfaces.Count)
                throw new InvalidOperationException("Surface index is out of bounds of surfaces array.");

            // The extent is passed through unchecked. CreateFaceFromSurface, for example, passes
            // the unit square (0,0)-(1,1).
            _faces.Add(new Face(this, _surfaces[surfaceIndex], extent));

            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();

            return _faces.Count - 1;
        }

        /// <summary>
        /// Creates a new loop for the brep.
        /// </summary>
        /// <param name="faceIndex">Index of the face to add this loop.</param>
        /// <returns>the index of the loop added to the brep.</returns>
        public int NewLoop(int faceIndex)
        {
            if (faceIndex < 0 || faceIndex >= _faces.Count)
                throw new InvalidOperationException("Face index is out of bounds of faces array.");

            // The loop knows its face from creation but belongs to no face use until AddLoopToFace
            // attaches one of its loop uses.
            _loops.Add(new Loop(this, _faces[faceIndex]));

            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();

            return _loops.Count - 1;
        }

        /// <summary>
        /// Creates a new edge for the brep.
        /// </summary>
        /// <param name="curveIndex">Index of the curve to associate with this edge.</param>
        /// <param name="extent">The curve extent occupied by this edge.</param>
        /// <returns>the index of edge added to the brep.</returns>
        public int NewEdge(int curveIndex, IExtent1d extent)
        {
            if (curveIndex < 0 || curveIndex >= _curves.Count)
                throw new InvalidOperationException("Curve index is out of bounds of curves array.");

            // The edge refers to its stored curve and to the part of that curve it spans.
            // CreateEdgeFromCurve passes Extent1d.Open.
            _edges.Add(new Edge(this, _curves[curveIndex], extent));

            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();

            return _edges.Count - 1;
        }

        /// <summary>
        /// Creates a new vertex for the brep.
        /// </summary>
        /// <param name="point">The point for this vertex.</param>
        /// <returns>the index of vertex added to the brep.</returns>
        public int NewVertex(Point3DVal point)
        {
            // A vertex needs no geometry entry; the point value goes straight to the new Vertex.
            _vertices.Add(new Vertex(this, point));

            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();

            return _vertices.Count - 1;
        }

        /// <summary>
        /// Adds a face to a shell.
        /// </summary>
        /// <param name="shellIndex">Index of the shell to add the face to.</param>
        /// <param name="faceIndex">Index of the face to add.</param>
        /// <param name="normalIsReversed">Whether the face normal is reversed.</param>
        /// <returns>the index of the face use added to the shell.</returns>
        /// <remarks>
        /// If the passed face use was already in use the method will throw an exception.
        /// </remarks>
        public int AddFaceToShell(int shellIndex, int faceIndex, bool normalIsReversed)
        {
            // Both indices are range-checked. The face use itself is then chosen by orientation.
            if (shellIndex < 0 || shellIndex >= _shells.Count)
                throw new InvalidOperationException("Shell index is out of bounds of shells array.");
            if (faceIndex < 0 || faceIndex >= _faces.Count)
                throw new InvalidOperationException("Face index is out of bounds of faces array.");

            IFace face = _faces[faceIndex];
            // Scans the face's own uses for the side whose NormalIsReversed matches the request.
            // Example: if the face's uses are [false, true], asking for true selects index 1.
            for (int i = 0; i < face.FaceUses.Count; i++)
            {
                if (face.FaceUses[i].NormalIsReversed == normalIsReversed)
                {
                    // A side can belong to only one shell. Attaching it to a second shell throws
                    // instead of moving it.
                    if (face.FaceUses[i].Shell != null)
                        throw new InvalidOperationException("Face side is already being used by another shell.");
                    // The link is set in both directions: the shell lists the use, and the use
                    // points back to the shell.
                    _shells[shellIndex].FaceUses.Add(face.FaceUses[i]);
                    face.FaceUses[i].Shell = _shells[shellIndex];
                    if (!_deferNotifications)
                        RaiseNotifyPersistableStateChanged();
                    // The result is an index into the face's FaceUses, not into the shell.
                    // AddLoopToFace expects exactly that as faceUseIndex.
                    return i;
                }
            }
            // Reached when none of the face's uses has the requested orientation, for example when
            // the face has no uses at all.
            throw new InvalidOperationException("Could not add specifed face to shell.");
        }

        /// <summary>
        /// Adds a loop to a face.
        /// </summary>
        /// <param name="faceIndex">Index of the face to add the loop to.</param>
        /// <param name="faceUseIndex">Index of the face use to add the loop.</param>
        /// <param name="loopIndex">Index of the loop to add.</param>
        /// <param name="normalIsReversed">Whether the loop normal is reversed.</param>
        /// <returns>the index of the added loop use.</returns>
        public int AddLoopToFace(int faceIndex, int faceUseIndex, int loopIndex, bool normalIsReversed)
        {
            // faceUseIndex is not range-checked here; an out-of-range value fails inside the list
            // indexer.
            if (faceIndex < 0 || faceIndex >= _faces.Count)
                throw new InvalidOperationException("Face index is out of bounds of faces array.");
            if (loopIndex < 0 || loopIndex >= _loops.Count)
                throw new InvalidOperationException("Loop index is out of bounds of loops array.");

            ILoop loop = _loops[loopIndex];
            // Same orientation match as AddFaceToShell, but over the loop's own loop uses.
            for (int i = 0; i < loop.LoopUses.Count; i++)
            {
                if (loop.LoopUses[i].NormalIsReversed == normalIsReversed)
                {
                    // Only the face use's LoopUses list is updated in this method.
                    _faces[faceIndex].FaceUses[faceUseIndex].LoopUses.Add(loop.LoopUses[i]);
                    if (!_deferNotifications)
                        RaiseNotifyPersistableStateChanged();
                    // The result indexes the loop's LoopUses, and AddEdgeToLoop takes it as
                    // loopUseIndex.
                    return i;
                }
            }
            throw new InvalidOperationException("Could not add specifed loop to face.");
        }

        /// <summary>
        /// Adds an edge to a loop.
        /// </summary>
        /// <param name="loopIndex">Index of the loop.</param>
        /// <param name="loopUseIndex">Index of the loop use.</param>
        /// <param name="edgeIndex">Index of the edge.</param>
        /// <param name="trimCurveIndex">Index of the trim curve.</param>
        /// <returns>the index of the added edge use.</returns>
        public int AddEdgeToLoop(int loopIndex, int loopUseIndex, int edgeIndex, int trimCurveIndex)
        {
            if (loopIndex < 0 || loopIndex >= _loops.Count)
                throw new InvalidOperationException("Loop index is out of bounds of loops array.");
            if (edgeIndex < 0 || edgeIndex >= _edges.Count)
                throw new InvalidOperationException("Edge index is out of bounds of edges array.");
            if (trimCurveIndex < 0 || trimCurveIndex >= _trimCurves.Count)
                throw new InvalidOperationException("Curve index is out of bounds of curves array.");

            // loopUseIndex indexes the loop's LoopUses, matching the value AddLoopToFace returns.
            // It is not range-checked.
            ILoopUse lu = _loops[loopIndex].LoopUses[loopUseIndex];
            // Each call creates a new edge use. An edge shared by two loops therefore ends up with
            // two uses, each bound to the trim curve given for it.
            IEdgeUse eu = new EdgeUse(this, lu, _edges[edgeIndex], _trimCurves[trimCurveIndex]);
            // The new use is linked from both the loop use and the edge.
            lu.EdgeUses.Add(eu);
            _edges[edgeIndex].EdgeUses.Add(eu);
            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();
            // Index into the edge's EdgeUses, which AddVertexToEdge expects as edgeUseIndex.
            // Example: the second loop through an edge returns 1.
            return _edges[edgeIndex].EdgeUses.Count - 1;
        }

        /// <summary>
        /// Adds a vertex to a edge.
        /// </summary>
        /// <param name="edgeIndex">Index of the edge.</param>
        /// <param name="edgeUseIndex">Index of the edge use.</param>
        /// <param name="vertexIndex">Index of the vertex.</param>
        /// <returns>the index of the added vertex use.</returns>
        public int AddVertexToEdge(int edgeIndex, int edgeUseIndex, int vertexIndex)
        {
            if (edgeIndex < 0 || edgeIndex >= _edges.Count)
                throw new InvalidOperationException("Edge index is out of bounds of edges array.");
            if (vertexIndex < 0 || vertexIndex >= _vertices.Count)
                throw new InvalidOperationException("Vertex index is out of bounds of vertices array.");

            // edgeUseIndex indexes the edge's EdgeUses, as returned by AddEdgeToLoop. It is not
            // range-checked.
            IEdgeUse eu = _edges[edgeIndex].EdgeUses[edgeUseIndex];
            IVertexUse vu = new VertexUse(this, eu, _vertices[vertexIndex]);
            // Both the edge use and the vertex keep the new vertex use.
            eu.VertexUses.Add(vu);
            _vertices[vertexIndex].VertexUses.Add(vu);
            if (!_deferNotifications)
                RaiseNotifyPersistableStateChanged();
            // Index into the vertex's VertexUses. A vertex shared by three edge uses returns 0, 1
            // and 2 on successive calls.
            return _vertices[vertexIndex].VertexUses.Count - 1;
        }

        #endregion NURB construction

        /// <summary>
        /// Creates meshes for each of the faces in this brep.
        /// </summary>
        /// <param name="meshes">The output list of meshes.</param>
        /// <returns>True on success.</returns>
        public virtual bool CreateMeshes(out IList<IMesh> meshes)
        {
            // Assigned first so the out parameter is set on every return path.
            meshes = null;
            try
            {
                // Sized to the face count. Only faces are meshed, so a brep with no faces returns
                // true with an empty list.
                meshes = new List<IMesh>(Faces.Count());
                foreach (IFace f in Faces)
                {
                    // A null mesh from any single face aborts the whole operation.
                    IMesh mesh = f.CreateMesh();
                    if (mesh == null)
                        throw new InvalidOperationException("Could not create a mesh for a brep face");
                    else
                        meshes.Add(mesh);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Failures are printed and reported as false. meshes then holds whatever meshes
                // were made before the failing face.
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Consolidates all of the it's faces' triangle meshes into a singular mesh.
        /// </summary>
        /// <param name="mesh">The output mesh.</param>
        /// <returns>True on success.</returns>
        public virtual bool CreateConsolidatedMesh(out IMesh mesh)
        {
            mesh = null;
            try
            {
                IList<IMesh> meshes;
                // If per-face meshing fails, false is returned and mesh is still null.
                if (!CreateMeshes(out meshes))
                    return false;

                // The face meshes are appended into one new Mesh in face order.
                mesh = new Mesh();
                foreach (IMesh m in meshes)
                {
                    mesh.Append(m);
                }
                return true;
            }
            catch (Exception ex)
            {
                // If Append throws, false is returned and mesh holds the partly filled result.
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Creates an edge given by adding a new curve to the brep master curve list.
        /// </summary>
        /// <param name="curve">The given curve.</param>
        /// <returns>The edge.</returns>
        public virtual IEdge CreateEdgeFromCurve(ICurve curve)
        {
            try
            {
                if (curve == null)
                    throw new ArgumentNullException("Null curve argument passed into CreateEdgeFromCurve");
                // Deferral turns the curve add and the edge add into a single notification.
                _deferNotifications = true;

                int curveIndex = AddCurve(curve);
                // The edge is bound to the clone just stored at curveIndex and spans
                // Extent1d.Open.
                int edgeIndex = NewEdge(curveIndex, Extent1d.Open);

                _deferNotifications = false;
                RaiseNotifyPersistableStateChanged();

                return _edges[edgeIndex];
            }
            catch (Exception ex)
            {
                // On failure the message is printed, deferral is cleared and null is returned. A
                // curve added before the failure stays in the brep.
                Console.WriteLine(ex.Message);
            }
            _deferNotifications = false;
            return null;
        }

        /// <summary>
        /// Creates a face from a surface.
        /// </summary>
        /// <param name="surface">The surface.</param>
        /// <returns>The face.</returns>
        public virtual IFace CreateFaceFromSurface(ISurface surface)
        {
            try
            {
                if (surface == null)
                    throw new ArgumentNullException("Null surface argument passed into CreateFaceFromSurface");
                // Deferral lets the surface, region, shell, face, face use, loop and loop use
                // additions report as one change.
                _deferNotifications = true;

                int surfaceIndex = AddSurface(surface);

                int regionIndex = -1;
                // The new face goes into the infinite region, which is created on first use. Later
                // calls reuse that region, but each call adds its own shell.
                if (InfiniteRegion == null)
                    regionIndex = NewRegion(true);
                else
                    regionIndex = _regions.IndexOf(InfiniteRegion);

                int shellIndex = NewShell(regionIndex);
                // The face covers the unit square (0,0)-(1,1) of its surface.
                int faceIndex = NewFace(surfaceIndex, new Extent2d(new Point2DVal(0, 0), new Point2DVal(1, 1)));

                // The front side (normal not reversed) goes into the shell. The returned index
                // into the face's FaceUses is passed straight to AddLoopToFace.
                int faceUseIndex = AddFaceToShell(shellIndex, faceIndex, false);
                // One loop is created and attached to that face use. No edges are added, so the
                // new face has a single loop with no edge uses.
                int loopIndex = NewLoop(faceIndex);
                AddLoopToFace(faceIndex, faceUseIndex, loopIndex, false);

                _deferNotifications = false;
                RaiseNotifyPersistableStateChanged();

                return _faces[faceIndex];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Entities added before a failure remain. Only deferral is reset, and null is
            // returned.
            _deferNotifications = false;
            return null;
        }

        /// <summary>
        /// Appends a brep to this brep.
        /// </summary>
        /// <param name="brep">The brep to append.</param>
        public virtual void Append(IBrep brep)
        {
            try
            {
                if (brep == null)
                    throw new ArgumentNullException("Null argument passed into brep Append method.");

                // Deferral is cleared and one notification raised in the finally block, whether
                // the append finishes or throws.
                _deferNotifications = true;

                // Snapshots of the source lists give stable positions for IndexOf, which turns a
                // source entity into a key for the maps below.
                List<ISurface> srcSurfaces = brep.Surfaces.ToList<ISurface>();
                List<ICurve> srcCurves = brep.Curves.ToList<ICurve>();
                List<TrimCurve> srcTrimCurves = brep.TrimCurves.ToList<TrimCurve>();
                List<IFace> srcFaces = brep.Faces.ToList<IFace>();
                List<ILoop> srcLoops = brep.Loops.ToList<ILoop>();
                List<IEdge> srcEdges = brep.Edges.ToList<IEdge>();
                List<IVertex> srcVertices = brep.Vertices.ToList<IVertex>();

                #region Create copies of all of the master brep lists and their objects

                // Maps each source surface index to the index of its clone here. Example: if this
                // brep already holds 3 surfaces and the source holds 2, the map is {0→3, 1→4}.
                IDictionary<int, int> surfaceIndexMap = new Dictionary<int, int>();
                int surfaceIndex = 0;
                foreach (ISurface srcSurface in brep.Surfaces)
                {
                    surfaceIndexMap.Add(surfaceIndex++, AddSurface(srcSurface));
                }

                IDictionary<int, int> curveIndexMap = new Dictionary<int, int>();
                int curveIndex = 0;
                foreach (ICurve srcCurve in brep.Curves)
                {
                    curveIndexMap.Add(curveIndex++, AddCurve(srcCurve));
                }

                IDictionary<int, int> trimCurveIndexMap = new Dictionary<int, int>();
                int trimCurveIndex = 0;
                foreach (TrimCurve srcTrimCurve in brep.TrimCurves)
                {
                    trimCurveIndexMap.Add(trimCurveIndex++, AddTrimCurve(srcTrimCurve));
                }

                #endregion Create copies of all of the master brep lists and their objects

                // Record which source faces, loops, edges and vertices are already copied, keyed
                // by source index. An entity reached through several uses is created once and then
                // shared, as in the source.
                IDictionary<int, int> copiedFaces = new Dictionary<int, int>();
                IDictionary<int, int> copiedLoops = new Dictionary<int, int>();
                IDictionary<int, int> copiedEdges = new Dictionary<int, int>();
                IDictionary<int, int> copiedVertices = new Dictionary<int, int>();

                #region Visit all regions of the source brep and create copies of regions, shells, face uses, loops, etc.

                foreach (IRegion srcRegion in brep.Regions)
                {
                    int curRegion = -1;

                    // A source infinite region is merged into this brep's existing one instead of
                    // creating a second, which NewRegion would refuse. The source region's
                    // attributes are not copied in this case.
                    if (srcRegion.IsInfiniteRegion && InfiniteRegion != null)
                    {
                        // Locates the existing infinite region's position so that NewShell can
                        // address it.
                        curRegion = Regions.ToList<IRegion>().IndexOf(InfiniteRegion);
                    }
                    else
                    {
                        // Other regions, and the infinite region when this brep has none yet, are
                        // created anew with cloned attributes.
                        curRegion = NewRegion(srcRegion.IsInfiniteRegion);

                        foreach (IInstanceAttribute attr in srcRegion.GetInstanceAttributes())
                        {
                            this._regions[curRegion].AddAttribute(attr.Clone() as IInstanceAttribute);
                        }
                    }
                    foreach (IShell srcShell in srcRegion.Shells)
                    {
                        // Each source shell becomes a new shell in the target region, even when
                        // that region is the merged infinite region.
                        int curShell = NewShell(curRegion);

                        foreach (IInstanceAttribute attr in srcShell.GetInstanceAttributes())
                        {
                            this._shells[curShell].AddAttribute(attr.Clone() as IInstanceAttribute);
                        }

                        foreach (IFaceUse srcFaceUse in srcShell.FaceUses)
                        {
                            IFace face = srcFaceUse.Face;
                            // The source face's snapshot index shows whether an earlier face use,
                            // such as its other side, has already copied it.
                            int faceind = srcFaces.IndexOf(face);
                            int aFace = -1;

                            if (copiedFaces.ContainsKey(faceind))
                            {
                                aFace = copiedFaces[faceind];
                            }
                            else
                            {
                                // The surface is found by its source index and translated through
                                // surfaceIndexMap. The face extent is reused as is.
                                aFace = NewFace(surfaceIndexMap[srcSurfaces.IndexOf(face.Surface)], face.Extent);

                                foreach (IInstanceAttribute attr in face.GetInstanceAttributes())
                                {
                                    this._faces[aFace].AddAttribute(attr.Clone() as IInstanceAttribute);
                                }

                                copiedFaces.Add(faceind, aFace);
                            }

                            {
                                // Attaches the copied face's side with the source use's
                                // orientation. If that side is already in a shell, AddFaceToShell
                                // throws and the append stops.
                                int aFaceUse = AddFaceToShell(curShell, aFace, srcFaceUse.NormalIsReversed);

                                foreach (ILoopUse srcLoopUse in srcFaceUse.LoopUses)
                                {
                                    ILoop loop = srcLoopUse.Loop;
                                    int loopind = srcLoops.IndexOf(loop);
                                    int aLoop = -1;

                                    if (copiedLoops.ContainsKey(loopind))
                                    {
                                        aLoop = copiedLoops[loopind];
                                    }
                                    else
                                    {
                                        // A loop not copied yet is created on the copied face.
                                        aLoop = NewLoop(aFace);

                                        foreach (IInstanceAttribute attr in loop.GetInstanceAttributes())
                                        {
                                            this._loops[aLoop].AddAttribute(attr.Clone() as IInstanceAttribute);
                                        }

                                        copiedLoops.Add(loopind, aLoop);
                                    }

                                    {
                                        // The returned index into the copied loop's LoopUses is
                                        // the loopUseIndex that AddEdgeToLoop needs.
                                        int aLoopUse = AddLoopToFace(aFace, aFaceUse, aLoop, srcLoopUse.NormalIsReversed);

                                        foreach (IEdgeUse srcEdgeUse in srcLoopUse.EdgeUses)
                                        {
                                            IEdge edge = srcEdgeUse.Edge;
                                            int edgeind = srcEdges.IndexOf(edge);
                                            int aEdge = -1;

                                            if (copiedEdges.ContainsKey(edgeind))
                                            {
                                                aEdge = copiedEdges[edgeind];
                                            }
                                            else
                                            {
                                                // The edge's curve is translated through
                                                // curveIndexMap, and the edge extent is reused.
                                                aEdge = NewEdge(curveIndexMap[srcCurves.IndexOf(edge.Curve)],
                                                    edge.Extent);

                                                foreach (IInstanceAttribute attr in edge.GetInstanceAttributes())
                                                {
                                                    this._edges[aEdge].AddAttribute(attr.Clone() as IInstanceAttribute);
                                                }

                                                copiedEdges.Add(edgeind, aEdge);
                                            }

                                            {
                                                // The source edge use's trim curve is found in the
                                                // source snapshot and translated to its stored copy.
                                                int edgeTrimCurveInd = srcTrimCurves.IndexOf(srcEdgeUse.Curve);
                                                int trimCurveInd = trimCurveIndexMap[edgeTrimCurveInd];

                                                // A new edge use is made for each source edge use,
                                                // so a shared edge again gets one use per loop
                                                // through it.
                                                int aEdgeUse = AddEdgeToLoop(aLoop, aLoopUse, aEdge, trimCurveInd);

                                                foreach (IVertexUse srcVertexUse in srcEdgeUse.VertexUses)
                                                {
                                                    IVertex vertex = srcVertexUse.Vertex;
                                                    int vertexind = srcVertices.IndexOf(vertex);
                                                    int aVertex = -1;

                                                    if (copiedVertices.ContainsKey(vertexind))
                                                    {
                                                        aVertex = copiedVertices[vertexind];
                                                    }
                                                    else
                                                    {
                                                        // A vertex not copied yet is recreated from its
                                                        // point, with cloned attributes.
                                                        aVertex = NewVertex(vertex.Point);
                                                        foreach (IInstanceAttribute attr in vertex.GetInstanceAttributes())
                                                        {
                                                            this._vertices[aVertex].AddAttribute(attr.Clone() as IInstanceAttribute);
                                                        }
                                                        copiedVertices.Add(vertexind, aVertex);
                                                    }

                                                    // Each source vertex use becomes a new use linking
                                                    // the copied edge use and the copied vertex.
                                                    AddVertexToEdge(aEdge, aEdgeUse, aVertex);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion Visit all regions of the source brep and create copies of the regions, shells, face uses, loops, etc.
            }
            catch (Exception ex)
            {
                // Any failure is printed and passed on to the caller. Entities added before the failure stay in
                // this brep.
                Console.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                // Runs both after success and after the rethrow, so deferral is never left set.
                _deferNotifications = false;
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Destroys the geometry by removing all of the topology entities from the brep.
        /// </summary>
        public virtual void Destroy()
        {
            // Handlers leave the old lists before those lists are replaced, so a caller still
            // holding an old list no longer drives this brep's notifications.
            UnsubscribeListEvents();

            _regions = new PersistableEventList<IRegion>();
            _shells = new PersistableEventList<IShell>();
            _faces = new PersistableEventList<IFace>();
            _loops = new PersistableEventList<ILoop>();
            _edges = new PersistableEventList<IEdge>();
            _vertices = new PersistableEventList<IVertex>();
            _surfaces = new PersistableEventList<ISurface>();
            _curves = new PersistableEventList<ICurve>();
            _trimCurves = new PersistableEventList<TrimCurve>();
            // The new empty lists are subscribed so that later construction notifies again.
            SubscribeListEvents();

            // A single notification reports the emptied state.
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Computes the contours created when this object intersects the specified plane.
        /// </summary>
        /// <param name="sectionPlane">The section plane.</param>
        /// <param name="joinTol">The join tol.</param>
        /// <param name="nonClosedCurves">The non closed curves.</param>
        /// <returns></returns>
        public IList<IContour> ComputePlanarContours(IPlane sectionPlane, double? joinTol, out IList<ICurve> nonClosedCurves)
        {
            // Created up front so it is non-null even when nothing intersects.
            nonClosedCurves = new List<ICurve>();

            #region Determine the absolute distance tolerance

            // A supplied joinTol overrides the global absolute distance tolerance, both for the
            // plane intersection and for endpoint matching.
            double absDistTol = joinTol ?? GeometryTolerances.AbsoluteDistanceTolerance;

            #endregion Determine the absolute distance tolerance

            #region Create the array of contours to return

            List<IContour> contours = new List<IContour>();

            #endregion Create the array of contours to return

            #region Collect mesh intersection polylines and param points

            // Each tuple holds one intersection polyline, the parameter points reported for it,
            // and the vertex indices to mark as break points in the resulting contour.
            List<PersistableTuple<IPolyline, List<Vector3DVal>, List<int>>> meshIntersectionPolylinesPointsBreakIndices =
                new List<PersistableTuple<IPolyline, List<Vector3DVal>, List<int>>>();

            // For each polyline, the face each of its segments came from, one entry per segment.
            // These lists are reversed and merged along with the polylines when pieces join.
            Dictionary<IPolyline, List<IFace>> polylineToFaceMap = new Dictionary<IPolyline, List<IFace>>();

            // Only shells of the infinite region are sectioned. A brep without an infinite region
            // yields no contours and no open curves.
            if (InfiniteRegion != null)
            {
                #region Intersect meshes of faces in brep with plane

                foreach (IShell sh in InfiniteRegion.Shells)
                {
                    foreach (IFaceUse fu in sh.FaceUses)
                    {
                        IList<IList<Vector3DVal>> pointParams;
                        // Each face is meshed afresh and the mesh is cut by the plane, giving
                        // polylines and a list of parameter points per polyline.
                        IList<IPolyline> intersectedPolylines = fu.Face.CreateMesh().IntersectWithPlane(sectionPlane, absDistTol, out pointParams);

                        if (intersectedPolylines != null && pointParams != null)
                        {
                            for (int n = 0; n < intersectedPolylines.Count; n++)
                            {
                                meshIntersectionPolylinesPointsBreakIndices.Add(new PersistableTuple<IPolyline, List<Vector3DVal>, List<int>>(intersectedPolylines[n], pointParams[n].ToList(), new List<int>()));
                                List<IFace> contourPointSourceFaces = new List<IFace>();
                                // A polyline with n vertices has n-1 segments, so its face list
                                // gets n-1 copies of this face. Example: 5 vertices give 4
                                // entries.
                                for (int i = 0; i < intersectedPolylines[n].VertexCount - 1; i++)
                                {
                                    contourPointSourceFaces.Add(fu.Face);
                                }
                                polylineToFaceMap.Add(intersectedPolylines[n], contourPointSourceFaces);
                            }
                        }
                    }
                }

                #endregion Intersect meshes of faces in brep with plane
            }
            #endregion Collect mesh intersection polylines and param points

            #region Delineate contours

            #region Attempt to delineate contours by joining the last found line to a previous line.

            if (meshIntersectionPolylinesPointsBreakIndices.Count > 0)
            {
                if (meshIntersectionPolylinesPointsBreakIndices[0].Item1.Start.DistanceTo(meshIntersectionPolylinesPointsBreakIndices[0].Item1.End) > absDistTol)
                {
                    meshIntersectionPolylinesPointsBreakIndices[meshIntersectionPolylinesPointsBreakIndices.Count - 1].Item3.Add(0);
                    meshIntersectionPolylinesPointsBreakIndices[meshIntersectionPolylinesPointsBreakIndices.Count - 1].Item3.Add(meshIntersectionPolylinesPointsBreakIndices[meshIntersectionPolylinesPointsBreakIndices.Count - 1].Item1.VertexCount - 1);
                }
            }

            // Works backwards from the end of the list, comparing polyline i with each earlier j.
            // After a join removes j, the merged entry shifts to position i-1, which is the next
            // i, so it can keep absorbing earlier pieces until no endpoint matches.
            for (int i = meshIntersectionPolylinesPointsBreakIndices.Count - 1; i >= 0; i--)
            {
                Point3DVal currentLineContourStart =
                    meshIntersectionPolylinesPointsBreakIndices[i].Item1.Start;
                Point3DVal currentLineContourEnd =
                    meshIntersectionPolylinesPointsBreakIndices[i].Item1.End;
                // The first matching endpoint case below sets these flags, which decide whether j
                // is reversed and whether it goes before or after i.
                bool currentLineJoinsAnotherLine = false;
                bool currentLineCloses = false;
                bool otherLineReversed = false;
                // Holds the break index to add, or the amount to shift existing break indices, for
                // the case that matched.
                int modCount = 0;

                for (int j = i - 1; j >= 0; j--)
                {
                    Point3DVal prevLineContourStart =
                        meshIntersectionPolylinesPointsBreakIndices[j].Item1.Start;
                    Point3DVal prevLineContourEnd =
                        meshIntersectionPolylinesPointsBreakIndices[j].Item1.End;

                    // Case 1: the end of i meets the start of j, so j is appended after i.
                    // modCount is the sum of both vertex counts minus 2; with 4 and 3 vertices it
                    // is 5, and that value is recorded as a break index.
                    if (currentLineContourEnd.DistanceTo(prevLineContourStart) < absDistTol)
                    {
                        currentLineJoinsAnotherLine = true;
                        otherLineReversed = false;
                        currentLineCloses = false;
                        modCount = meshIntersectionPolylinesPointsBreakIndices[i].Item1.VertexCount + meshIntersectionPolylinesPointsBreakIndices[j].Item1.VertexCount - 2;
                    }
                    else if (currentLineContourStart.DistanceTo(prevLineContourEnd) < absDistTol)
                    {
                        // Case 2: j ends where i starts, so j's data goes in front of i's; here
                        // currentLineCloses means prepend. modCount is j's vertex count minus 1;
                        // with 3 vertices in j, i's existing break indices move up by 2.
                        currentLineJoinsAnotherLine = true;
                        otherLineReversed = false;
                        currentLineCloses = true;
                        modCount = meshIntersectionPolylinesPointsBreakIndices[j].Item1.VertexCount - 1;
                    }
                    else if (currentLineContourEnd.DistanceTo(prevLineContourEnd) < absDistTol)
                    {
                        // Case 3: both ends meet, so j is reversed first and then appended as in
                        // case 1.
                        currentLineJoinsAnotherLine = true;
                        otherLineReversed = true;
                        currentLineCloses = false;
                        modCount = meshIntersectionPolylinesPointsBreakIndices[i].Item1.VertexCount + meshIntersectionPolylinesPointsBreakIndices[j].Item1.VertexCount - 2;
                    }
                    else if (currentLineContourStart.DistanceTo(prevLineContourStart) < absDistTol)
                    {
                        // Case 4: both starts meet, so j is reversed first and then prepended as
                        // in case 2.
                        currentLineJoinsAnotherLine = true;
                        otherLineReversed = true;
                        currentLineCloses = true;
                        modCount = meshIntersectionPolylinesPointsBreakIndices[j].Item1.VertexCount - 1;
                    }

                    if (currentLineJoinsAnotherLine)
                    {
                        if (currentLineCloses)
                        {
                            // Prepending j shifts each existing break index of i by modCount, and
                            // index 0 is then added as a break point if missing.
                            for (int k = 0; k < meshIntersectionPolylinesPointsBreakIndices[i].Item3.Count; k++)
                            {
                                meshIntersectionPolylinesPointsBreakIndices[i].Item3[k] += modCount;
                            }

                            if (!meshIntersectionPolylinesPointsBreakIndices[i].Item3.Contains(0))
                            {
                                meshIntersectionPolylinesPointsBreakIndices[i].Item3.Add(0);
                            }
                        }
                        else
                        {
                            // Appending leaves i's existing indices valid, so only modCount is
                            // added, and only once.
                            if (!meshIntersectionPolylinesPointsBreakIndices[i].Item3.Contains(modCount))
                            {
                                meshIntersectionPolylinesPointsBreakIndices[i].Item3.Add(modCount);
                            }
                        }

                        if (otherLineReversed)
                        {
                            // The polyline, its parameter points and its face list are all
                            // reversed, which keeps the three aligned point by point.
                            meshIntersectionPolylinesPointsBreakIndices[j].Item1.ReverseOrder();
                            meshIntersectionPolylinesPointsBreakIndices[j].Item2 =
                                new List<Vector3DVal>(
                                    meshIntersectionPolylinesPointsBreakIndices[j].Item2.Reverse<Vector3DVal>());

                            if (!polylineToFaceMap.ContainsKey(meshIntersectionPolylinesPointsBreakIndices[j].Item1))
                            {
                                throw new InvalidOperationException("Could not assign contour point face attributes because specified polyline key not found.");
                            }
                            polylineToFaceMap[meshIntersectionPolylinesPointsBreakIndices[j].Item1].Reverse();
                        }

                        // The polyline object performs the geometric join; the parameter and face
                        // lists are then merged in the same order.
                        meshIntersectionPolylinesPointsBreakIndices[i].Item1.Join(
                            meshIntersectionPolylinesPointsBreakIndices[j].Item1, absDistTol);

                        if (currentLineCloses)
                        {
                            // Prepend: j's parameter points and face entries go in front of i's.
                            meshIntersectionPolylinesPointsBreakIndices[i].Item2.InsertRange(0,
                                                    meshIntersectionPolylinesPointsBreakIndices[j].Item2);

                            polylineToFaceMap[meshIntersectionPolylinesPointsBreakIndices[i].Item1].InsertRange(0, polylineToFaceMap[meshIntersectionPolylinesPointsBreakIndices[j].Item1]);
                        }
                        else
                        {
                            // Append: j's parameter points and face entries go after i's.
                            meshIntersectionPolylinesPointsBreakIndices[i].Item2.AddRange(
                                                    meshIntersectionPolylinesPointsBreakIndices[j].Item2);

                            polylineToFaceMap[meshIntersectionPolylinesPointsBreakIndices[i].Item1].AddRange(polylineToFaceMap[meshIntersectionPolylinesPointsBreakIndices[j].Item1]);
                        }

                        // Once merged into i, j's map entry and tuple are dropped. Because j < i,
                        // RemoveAt shifts i down by one.
                        polylineToFaceMap.Remove(meshIntersectionPolylinesPointsBreakIndices[j].Item1);
                        meshIntersectionPolylinesPointsBreakIndices.RemoveAt(j);

                        // Only the first earlier polyline that matches is merged in each pass.
                        break;
                    }
                }
            }

            #endregion Attempt to delineate contours by joining the last found line to a previous line.

            #region Create new contours from closed polylines

            // Each remaining tuple is one joined result, closed or not.
            foreach (PersistableTuple<IPolyline, List<Vector3DVal>, List<int>> contourPart in meshIntersectionPolylinesPointsBreakIndices)
            {
                // A result whose ends are still farther apart than the tolerance is not a closed
                // contour and goes to nonClosedCurves.
                if (contourPart.Item1.Start.DistanceTo(contourPart.Item1.End) > absDistTol)
                {
                    nonClosedCurves.Add(contourPart.Item1);
                    continue;
                }

                Contour c = null;
                // With no break points and no face entries, a plain contour is built from the
                // vertices alone, without face attributes.
                if (contourPart.Item3.Count == 0 && polylineToFaceMap[contourPart.Item1].Count == 0)
                {
                    c = new Contour(sectionPlane, contourPart.Item1.Vertices, contourPart.Item2, absDistTol, null, true);
                }
                else
                {
                    List<ContourPoint> cps = new List<ContourPoint>(contourPart.Item1.VertexCount);
                    List<List<IInstanceAttribute>> faceAttrs = new List<List<IInstanceAttribute>>();

                    for (int i = 0; i < contourPart.Item1.VertexCount; i++)
                    {
                        ContourPoint cp = null;
                        // Vertices whose index was recorded during joining become break points;
                        // the rest are classified None.
                        if (contourPart.Item3.Contains(i))
                        {
                            cp = new ContourPoint(contourPart.Item1[i], ContourPointClassification.BreakPoint);
                        }
                        else
                        {
                            cp = new ContourPoint(contourPart.Item1[i], ContourPointClassification.None);
                        }

                        // Attributes are added only while i is inside the face list, which has one
                        // entry per segment, so faceAttrs can hold fewer entries than cps.
                        if (i < polylineToFaceMap[contourPart.Item1].Count)
                        {
                            List<IInstanceAttribute> faceAttributes = new List<IInstanceAttribute>();
                            foreach (IInstanceAttribute faceAttr in polylineToFaceMap[contourPart.Item1][i].GetInstanceAttributes())
                            {
                                // Each face attribute is cloned, so every contour point gets its
                                // own attribute objects.
                                faceAttributes.Add(faceAttr.Clone() as IInstanceAttribute);
                            }
                            faceAttrs.Add(faceAttributes);
                        }

                        cps.Add(cp);
                    }

                    // The contour is built from the classified points, the merged parameter points
                    // and the per-segment face attributes.
                    c = new Contour(sectionPlane, cps, contourPart.Item2, absDistTol, faceAttrs, true);
                }

                contours.Add(c);
            }

            #endregion Create new contours from closed polylines

            #endregion Delineate contours

            return contours;
        }

        /// <summary>
        /// Places this brep in the world based on a local coordinate axis given by the specified axis-2 placement.
        /// </summary>
        /// <param name="axis2Placement">The axis-2 placement.</param>
        public override void Place(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
                throw new ArgumentNullException("Null axis2placement");

            // Curves and surfaces are placed where they are stored. Trim curves are left
            // untouched, and faces and edges follow through their references to these entries.
            if (_curves != null)
            {
                foreach (ICurve c in _curves)
                {
                    c.Place(axis2Placement);
                }
            }

            if (_surfaces != null)
            {
                foreach (ISurface s in _surfaces)
                {
                    s.Place(axis2Placement);
                }
            }

            // Geometry listeners are notified once, after every entry has moved.
            OnGeometryChanged();
        }

        /// <summary>
        /// Applies the specified transformation to this brep.
        /// </summary>
        /// <param name="transformation">The transformation.</param>
        public override void Transform(ITransformation transformation)
        {
            if (transformation == null)
                throw new ArgumentNullException("Null transformation");

            // Same scope as Place: only curves and surfaces are transformed, in place.
            if (_curves != null)
            {
                foreach (ICurve c in _curves)
                {
                    c.Transform(transformation);
                }
            }
            if (_surfaces != null)
            {
                foreach (ISurface s in _surfaces)
                {
                    s.Transform(transformation);
                }
            }

            // Geometry listeners are notified once, after every entry has been transformed.
            OnGeometryChanged();
        }

        /// <summary>
        /// Gets a copy of this brep placed based on a local coordinate system given by the specified axis-2 placement.
        /// Does not affect this brep in any way.
        /// </summary>
        /// <param name="axis2Placement">The axis-2 placement.</param>
        /// <returns></returns>
        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
                throw new ArgumentNullException("Null axis2placement");

            // The copy is made with the copy constructor and then placed. A null placement is
            // rejected before any copy is built.
            Brep t = new Brep(this);
            t.Place(axis2Placement);
            return t;
        }

        /// <summary>
        /// Gets a copy of this brep with the specified transformation applied.
        /// Does not affect this brep in any way.
        /// </summary>
        /// <param name="transformation">The transformation.</param>
        /// <returns></returns>
        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            if (transformation == null)
                throw new ArgumentNullException("Null transformation");

            // The copy is made with the copy constructor and then transformed. A null
            // transformation is rejected before any copy is built.
            Brep t = new Brep(this);
            t.Transform(transformation);
            return t;
        }

        /// <summary>
        /// Brep writes no simple-typed members of its own beyond what the base writes.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The write order is geometry, then faces, loops, edges, vertices and regions, and
            // DeserializeCompoundTypeMembers reads in the same order. Shells are not written
            // because they are reached through the regions.
            writer.WriteGenericCollection<ISurface>("Surfaces", "Surface", _surfaces);
            writer.WriteGenericCollection<ICurve>("Curves", "Curve", _curves);
            writer.WriteGenericCollection<TrimCurve>("TrimCurves", "TrimCurve", _trimCurves);
            writer.WriteGenericCollection<IFace>("Faces", "Face", _faces);
            writer.WriteGenericCollection<ILoop>("Loops", "Loop", _loops);
            writer.WriteGenericCollection<IEdge>("Edges", "Edge", _edges);
            writer.WriteGenericCollection<IVertex>("Vertices", "Vertex", _vertices);
            writer.WriteGenericCollection<IRegion>("Regions", "Region", _regions);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // Each section replaces its list only if ReadGenericCollection reports success;
            // otherwise the current contents stay. Clear and AddRange pass through the list
            // events, so listeners are notified while reading.
            base.DeserializeCompoundTypeMembers(reader);
            List<ISurface> surfaceList = new List<ISurface>();
            if (reader.ReadGenericCollection<ISurface>("Surfaces", "Surface", surfaceList))
            {
                _surfaces.Clear();
                _surfaces.AddRange(surfaceList);
            }

            List<ICurve> curveList = new List<ICurve>();
            if (reader.ReadGenericCollection<ICurve>("Curves", "Curve", curveList))
            {
                _curves.Clear();
                _curves.AddRange(curveList);
            }

            List<TrimCurve> trimCurveList = new List<TrimCurve>();
            if (reader.ReadGenericCollection<TrimCurve>("TrimCurves", "TrimCurve", trimCurveList))
            {
                _trimCurves.Clear();
                _trimCurves.AddRange(trimCurveList);
            }

            List<IFace> faceList = new List<IFace>();
            if (reader.ReadGenericCollection<IFace>("Faces", "Face", faceList))
            {
                _faces.Clear();
                _faces.AddRange(faceList);
                // Entries read without an owning brep are pointed at this one, and an existing
                // owner is kept.
                foreach (IFace f in _faces)
                {
                    if (f.Brep == null)
                        f.Brep = this;
                }
            }

            List<ILoop> loopList = new List<ILoop>();
            if (reader.ReadGenericCollection<ILoop>("Loops", "Loop", loopList))
            {
                _loops.Clear();
                _loops.AddRange(loopList);
                foreach (ILoop l in _loops)
                {
                    if (l.Brep == null)
                        l.Brep = this;
                }
            }

            List<IEdge> edgeList = new List<IEdge>();
            if (reader.ReadGenericCollection<IEdge>("Edges", "Edge", edgeList))
            {
                _edges.Clear();
                _edges.AddRange(edgeList);
                foreach (IEdge e in _edges)
                {
                    if (e.Brep == null)
                        e.Brep = this;
                }
            }

            List<IVertex> vertexList = new List<IVertex>();
            if (reader.ReadGenericCollection<IVertex>("Vertices", "Vertex", vertexList))
            {
                _vertices.Clear();
                _vertices.AddRange(vertexList);
                foreach (IVertex v in _vertices)
                {
                    if (v.Brep == null)
                        v.Brep = this;
                }
            }

            List<IRegion> regionList = new List<IRegion>();
            if (reader.ReadGenericCollection<IRegion>("Regions", "Region", regionList))
            {
                _regions.Clear();
                _regions.AddRange(regionList);
                // Shells are rebuilt from the regions' Shells lists, each shell added once,
                // because they are not serialized on their own.
                _shells.Clear();
                foreach (IRegion r in _regions)
                {
                    if (r.Brep == null)
                        r.Brep = this;
                    foreach (IShell s in r.Shells)
                    {
                        if (s.Brep == null)
                            s.Brep = this;
                        if (!_shells.Contains(s))
                            _shells.Add(s);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after all members are read. Faces, loops, edges, vertices and regions each resolve
        /// their stored references, in that order; shells are not visited directly.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            foreach (IFace f in _faces)
            {
                f.ResolveReferences();
            }
            foreach (ILoop l in _loops)
            {
                l.ResolveReferences();
            }
            foreach (IEdge e in _edges)
            {
                e.ResolveReferences();
            }
            foreach (IVertex v in _vertices)
            {
                v.ResolveReferences();
            }
            foreach (IRegion r in _regions)
            {
                r.ResolveReferences();
            }
        }

        #endregion Public Properties
    }
}
