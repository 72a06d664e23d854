/*
 * Models boundary-representation topology: edges and their edge uses, faces and their paired face
 * uses, and loops and their loop uses, each tied to an owning brep. A face built with a surface
 * creates two face uses, one not reversed and one reversed, and a loop built on a face creates one
 * loop use per face use. On write, links to shared geometry and to sibling uses become integer
 * positions in the brep's collections. After reading, ResolveReferences turns those positions back
 * into object links, so it must run once the brep's collections are loaded. Owner links such as
 * Brep, Edge, LoopUse, Face and Shell can only be assigned while still null. Edges and faces can
 * also produce a polyline or quad mesh by sampling a NURBS curve or surface six times per knot
 * span.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry.Topology
{
    #region Base definition.

    /// <summary>
    /// These define base classes, which cannot be directly serialized or edited,
    /// and interfaces that define their properties and behaviour.
    /// </summary>
    public abstract class TopologyBase : AttributedPersistableBase
    {
        /// <summary>
        /// We want to enforce the relationship between topology and a containing brep.
        /// </summary>
        [NoAutoInitialize]
        protected IBrep _brep;

        /// <summary>
        /// Protected constructor for initializing raw types not intended for direct serialization.
        /// </summary>
        protected TopologyBase() : base()
        {
        }
    }

    #endregion

    #region Edge implementation.

    /// <summary>
    /// A brep edge: one 3D curve, limited to a parameter range by Extent, and the edge uses that
    /// attach it to face boundaries. The curve is saved as a position in the owning brep's Curves
    /// collection and re-linked by ResolveReferences.
    /// </summary>
    public class Edge : TopologyBase, IEdge
    {
        /// <summary>
        /// A curve geometry object that defines the shape of the edge.
        /// </summary>
        [NoAutoInitialize]
        protected ICurve _curve;

        /// <summary>
        /// A collection of formerly tied edges that describe adjacent faces.
        /// </summary>
        protected List<IEdgeUse> _edgeUses;

        /// <summary>
        /// The parameter space extent of the edge, which constrains the parameter range of the underlying curve.
        /// </summary>
        protected Extent1d _extent;

        #region Internal fields.

        /// <summary>
        /// An index used when deserializing to match topology to its containing geometry.
        /// </summary>
        [NoAutoInitialize]
        protected int _curveIndex;

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Edge() : base()
        {
            // -1 means no pending curve position, so ResolveReferences leaves _curve alone until a
            // read supplies one.
            _curveIndex = -1;

            _brep = null;
            _curve = null;
            _edgeUses = new List<IEdgeUse>();
            _extent = new Extent1d();
        }

        /// <summary>
        /// Creates a topology edge from a geometry curve.
        /// </summary>
        /// <param name="curve"></param>
        public Edge(IBrep brep, ICurve curve, IExtent1d extent) : base()
        {
            _curveIndex = -1;

            _brep = brep;
            _curve = curve;
            _edgeUses = new List<IEdgeUse>();
            _extent = new Extent1d(extent);
        }

        /// <summary>
        /// An index associated with the edge from its containing brep.
        /// </summary>
        public int Index
        {
            get
            {
                if (_brep != null)
                {
                    // Enumerates the brep's edges into a new list on every call, so the cost grows
                    // with the edge count. The result is -1 both when there is no brep and when
                    // the brep does not hold this edge.
                    return _brep.Edges.ToList().IndexOf(this);
                }

                return (-1);
            }
        }

        /// <summary>
        /// A collection of associated edgeuses.
        /// </summary>
        public IList<IEdgeUse> EdgeUses
        {
            get { return (_edgeUses); }
        }

        /// <summary>
        /// The geometric curve associated with this edge.
        /// </summary>
        public ICurve Curve
        {
            get { return (_curve); }
            set
            {
                _curve = value;
                RaiseNotifyPersistablePropertyChanged("Curve");
            }
        }

        /// <summary>
        /// The extent of the curve's parameter space used by this edge.
        /// </summary>
        public IExtent1d Extent
        {
            get { return (_extent); }
            set
            {
                // Only the concrete Extent1d is accepted, and a null value fails the type test as
                // well. The setter stores the passed instance itself, whereas the constructor
                // passes its argument to new Extent1d.
                if (!(value is Extent1d))
                {
                    throw (new ArgumentException("Extent could not be cast to Extent1d."));
                }
                else
                {
                    _extent = value as Extent1d;
                    RaiseNotifyPersistablePropertyChanged("Extent");
                }
            }
        }

        /// <summary>
        /// Reference to the owning brep.
        /// </summary>
        public IBrep Brep
        {
            get { return (_brep); }
            set
            {
                // The owner can be set once, from null to a value. Any later assignment throws,
                // even one that passes the same brep again.
                if (_brep != null)
                {
                    throw new InvalidOperationException("Cannot change the owning brep of this edge.");
                }
                else
                {
                    _brep = value;
                    RaiseNotifyPropertyChanged("Brep");
                }
            }
        }

        /// <summary>
        /// Called after deserialization to hook up references.
        /// </summary>
        public void ResolveReferences()
        {
            // Only a curve position read during deserialization and within the brep's current
            // Curves range replaces _curve. For example, index 2 with three curves picks the third
            // one. An index of -1 or 3 leaves the curve unchanged.
            if (_brep != null && _brep.Curves != null && _curveIndex > -1 && _curveIndex < _brep.Curves.Count())
            {
                _curve = _brep.Curves.ElementAt(_curveIndex);
            }

            // Hands the edge's brep to each edge use. EdgeUse.Brep throws if that use already has
            // a different non-null owner set.
            foreach (IEdgeUse use in _edgeUses)
            {
                use.Brep = _brep;
            }

            // Clears the pending position so a second call cannot re-link the curve from stale
            // data.
            _curveIndex = -1;
        }

        /// <summary>
        /// Creates a mesh representation of this edge.
        /// </summary>
        /// <returns></returns>
        public IPolyline CreateMesh()
        {
            // Any failure, including a failed evaluation below, is caught and printed to the
            // console, and the method then returns null. Callers must therefore handle null as
            // well as an unsupported curve type.
            try
            {
                if (Curve != null)
                {
                    // A polyline curve is already a mesh, so a clone is returned instead of the
                    // stored curve. Changes to the result then do not touch the edge.
                    if (Curve is IPolyline)
                    {
                        return (Curve as IPolyline).Clone() as IPolyline;
                    }
                    else if (Curve is INurbsCurve)
                    {
                        // Number of samples per knot span. Every span is split into this many
                        // equal steps in parameter space.
                        int RES = 6;

                        IPolyline mesh = new Polyline();
                        INurbsCurve nurbs = Curve as INurbsCurve;

                        // One sample per step plus a closing sample at the last knot. For example,
                        // 2 spans give 6*2+1 = 13 points. With 0 spans there is a single point at
                        // knot 0.
                        int C = (RES * nurbs.KnotVector.Spans) + 1;
                        double v = 0;

                        for (int c = 0; c < C; c++)
                        {
                            // Integer division picks the span that sample c falls in. With RES =
                            // 6, samples 0 to 5 fall in span 0, samples 6 to 11 in span 1, and so
                            // on.
                            int i = c / RES;
                            Knot k = nurbs.KnotVector[i];

                            // Only the final sample, where c = RES * Spans, lands on i == Spans.
                            // That sample takes the last knot value directly, because knot i+1
                            // would not be within the spans.
                            if (i < nurbs.KnotVector.Spans)
                            {
                                Knot K = nurbs.KnotVector[i + 1];

                                // r is the fraction through the span, running 0, 1/6, up to 5/6.
                                // For c = 8, i = 1 and r = 2/6, so v = k1*(4/6) + k2*(2/6), a
                                // linear blend between the two knots.
                                double r = (double)(c % RES) / RES;
                                double R = 1.0 - r;

                                v = (k.Value * R) + (K.Value * r);
                            }
                            else
                            {
                                v = k.Value;
                            }

                            Point3DVal p;

                            // A failed evaluation is turned into an exception. The catch below
                            // then reports it and the method returns null, not a partial polyline.
                            if (!nurbs.Evaluate(v, out p)) { throw (new InvalidOperationException("Failed to evaluate curve during polyline creation.")); }

                            mesh.AddVertex(p);
                        }

                        return (mesh);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is written out. The exception is swallowed and null is
                // returned.
                Console.WriteLine(e.Message);
            }

            return (null);
        }

        #region Implement serializability.

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // The curve position is written only when the brep actually holds this curve.
            // Otherwise no curveIndex entry is written, and after reading the edge keeps whatever
            // curve it already had.
            if (_brep != null && _brep.Curves != null && _brep.Curves.Contains(_curve))
            {
                _curveIndex = _brep.Curves.ToList().IndexOf(_curve);
                writer.WriteValue("curveIndex", _curveIndex);
            }
            // _curveIndex serves only as temporary storage for the write. It is reset so the
            // object does not keep a stale position.
            _curveIndex = -1;
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("Extent", _extent);
            writer.WriteGenericCollection("EdgeUses", "EdgeUse", _edgeUses);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            int index;
            // The position is only stored here. The curve itself is looked up later, in
            // ResolveReferences, once the brep's Curves collection exists.
            if (reader.ReadValue("curveIndex", out index))
            {
                _curveIndex = index;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable extent;
            // If no Extent entry is present, the extent set by the default constructor is kept.
            if (reader.ReadAndCreateInstance<Extent1d>("Extent", out extent))
            {
                _extent = extent as Extent1d;
            }
            List<IEdgeUse> uses = new List<IEdgeUse>();
            // The stored uses are replaced only when the collection was read. A missing entry
            // leaves the current list, which is empty after the default constructor.
            if (reader.ReadGenericCollection<IEdgeUse>("EdgeUses", "EdgeUse", uses))
            {
                _edgeUses.Clear();
                _edgeUses.AddRange(uses);
            }

            // Back-links each use to this edge and to the edge's current brep. EdgeUse.Edge throws
            // if a use already has a non-null edge.
            foreach (IEdgeUse use in _edgeUses)
            {
                use.Edge = this;
                use.Brep = _brep;
            }
        }

        #endregion
    }

    #endregion

    #region EdgeUse implementation.

    /// <summary>
    /// One occurrence of an edge in a loop use's boundary. It carries a 2D trim curve in the
    /// surface's parameter space and its vertex uses. The trim curve and vertex uses are saved as
    /// positions in brep collections and re-linked by ResolveReferences.
    /// </summary>
    [NoAutoRoundTripTest]
    public class EdgeUse : TopologyBase, IEdgeUse
    {
        /// <summary>
        /// Trim curve in the parameter space of the underlying surface.
        /// </summary>
        [NoAutoInitialize]
        protected TrimCurve _curve;

        /// <summary>
        /// This boundary loopuse.
        /// </summary>
        protected ILoopUse _loopUse;

        /// <summary>
        /// Edge geometry associated with this use and matching edgeuses.
        /// </summary>
        protected IEdge _edge;

        /// <summary>
        /// Collection of vertexuse objects used by this boundary.
        /// </summary>
        protected List<IVertexUse> _vertexUses;

        /// <summary>
        /// Quasi-serializable data used to recover vertexuse references after deserialization.
        /// </summary>
        protected List<PersistableTuple<int, int>> _vertexUseIndices;

        #region Internal fields.

        /// <summary>
        /// An index used when deserializing to match topology to its containing geometry.
        /// </summary>
        [NoAutoInitialize]
        protected int _curveIndex;

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EdgeUse() : base()
        {
            _brep = null;
            _loopUse = null;
            _edge = null;
            _vertexUses = new List<IVertexUse>();
            _vertexUseIndices = new List<PersistableTuple<int, int>>();
            _curveIndex = -1;
            _curve = null;
        }

        /// <summary>
        /// Constructor based on edge.
        /// </summary>
        /// <param name="edge"></param>
        public EdgeUse(IBrep brep, ILoopUse loopUse, IEdge edge, TrimCurve curve) : base()
        {
            _brep = brep;
            _loopUse = loopUse;
            _edge = edge;
            _vertexUses = new List<IVertexUse>();
            _vertexUseIndices = new List<PersistableTuple<int, int>>();
            _curveIndex = -1;
            _curve = curve;
        }

        /// <summary>
        /// An index associated with the edge use from its edge object.
        /// </summary>
        public int Index
        {
            get
            {
                if (_edge != null)
                {
                    // Position of this use in its edge's EdgeUses list, or -1 if there is no edge
                    // or the edge does not list this use.
                    return _edge.EdgeUses.IndexOf(this);
                }

                return (-1);
            }
        }

        /// <summary>
        /// A collection of associated vertexuses.
        /// </summary>
        public IList<IVertexUse> VertexUses
        {
            get { return (_vertexUses); }
        }

        /// <summary>
        /// Owning geometric edge.
        /// </summary>
        public IEdge Edge
        {
            get { return (_edge); }
            set
            {
                if (_edge != null)
                {
                    throw (new InvalidOperationException("Cannot change edge associated with edge use."));
                }
                else
                {
                    _edge = value;
                    RaiseNotifyPropertyChanged("Edge");
                }
            }
        }

        /// <summary>
        /// This boundary loopuse.
        /// </summary>
        public ILoopUse LoopUse
        {
            get { return (_loopUse); }
            set 
            {
                if (_loopUse != null)
                {
                    throw (new InvalidOperationException("Cannot change loop use of edge use."));
                }
                else
                {
                    _loopUse = value;
                    RaiseNotifyPropertyChanged("LoopUse");
                }
            }
        }

        /// <summary>
        /// Accessor to the parent shell.
        /// </summary>
        public IShell Shell
        {
            get
            {
                // The shell is not stored on the edge use. It is reached through the loop use, so
                // it is null until LoopUse is set.
                IShell shell = null;
                
                if (_loopUse != null)
                {
                    shell = _loopUse.Shell;
                }

                return (shell);
            }
        }

        /// <summary>
        /// The parent brep.
        /// </summary>
        public IBrep Brep
        {
            get { return (_brep); }
            set
            {
                if (_brep != null)
                {
                    throw (new InvalidOperationException("Cannot change the owning brep of this edge use."));
                }
                else
                {
                    _brep = value;
                    RaiseNotifyPropertyChanged("Brep");
                }
            }
        }

        /// <summary>
        /// Parameter curve in surface space and curve in 3D space.
        /// </summary>
        public TrimCurve Curve
        {
            get { return (_curve); }
            set
            {
                _curve = value;
                RaiseNotifyPersistablePropertyChanged("Curve");
            }
        }

        /// <summary>
        /// Called after deserialization to hook up references.
        /// </summary>
        public void ResolveReferences()
        {
            // Each saved pair is (position of the vertex in brep.Vertices, position of the vertex
            // use in that vertex's VertexUses). For example, (3, 1) selects the second use of the
            // fourth vertex. A pair with either part out of range is skipped silently.
            if (_brep != null && _brep.Vertices != null)
            {
                foreach (var index in _vertexUseIndices)
                {
                    if (index.Item1 > -1 && index.Item1 < _brep.Vertices.Count())
                    {
                        IVertex vertex = _brep.Vertices.ElementAt(index.Item1);
                        if (vertex != null && index.Item2 > -1 && index.Item2 < vertex.VertexUses.Count)
                        {
                            // Skips a vertex use already in the list, so repeated resolution or
                            // duplicate pairs do not add it twice.
                            if (!_vertexUses.Contains(vertex.VertexUses[index.Item2]))
                            {
                                _vertexUses.Add(vertex.VertexUses[index.Item2]);
                            }
                        }
                    }
                }
            }

            // Resolves each vertex use in turn and claims it for this edge use only if it has no
            // edge use yet. A use already owned by another edge use keeps its owner.
            foreach (IVertexUse use in _vertexUses)
            {
                use.ResolveReferences();
                if (use.EdgeUse == null) { use.EdgeUse = this; }
            }

            // The saved pairs are used up here. A later call only re-resolves the vertex uses
            // already linked.
            _vertexUseIndices.Clear();

            // The trim curve is re-linked from the brep's TrimCurves collection only when a valid
            // saved position exists. The rule is the same as for Edge curves.
            if (_brep != null && _brep.TrimCurves != null && _curveIndex > -1 && _curveIndex < _brep.TrimCurves.Count())
            {
                _curve = _brep.TrimCurves.ElementAt(_curveIndex);
            }

            _curveIndex = -1;
        }

        #region Implement serializability.

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // As with Edge, curveIndex is written only for a trim curve the brep holds. Otherwise
            // nothing is written and the temporary field is reset.
            if (_brep != null && _brep.TrimCurves != null && _brep.TrimCurves.Contains(_curve))
            {
                _curveIndex = _brep.TrimCurves.ToList().IndexOf(_curve);
                writer.WriteValue("curveIndex", _curveIndex);
            }
            _curveIndex = -1;
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The pair list is rebuilt from the live vertex uses on every write. It is not kept
            // between writes.
            _vertexUseIndices.Clear();
            foreach (IVertexUse use in _vertexUses)
            {
                if (_brep != null && _brep.Vertices.Contains(use.Vertex))
                {
                    int vertexIndex = _brep.Vertices.ToList().IndexOf(use.Vertex);
                    // If the vertex does not list this use, IndexOf gives -1. ResolveReferences
                    // then rejects that pair on reading.
                    int vertexUseIndex = use.Vertex.VertexUses.IndexOf(use);

                    _vertexUseIndices.Add(new PersistableTuple<int, int>(vertexIndex, vertexUseIndex));
                }
            }
            writer.WriteGenericCollection("VertexUseIndices", "VertexUse", _vertexUseIndices);
            // Cleared after writing, so only ResolveReferences consumes pairs that came from a
            // read.
            _vertexUseIndices.Clear();
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            int index;
            if (reader.ReadValue("curveIndex", out index))
            {
                _curveIndex = index;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            List<PersistableTuple<int, int>> uses = new List<PersistableTuple<int, int>>();
            // The pairs are only stored here. They cannot be resolved until the brep's vertices
            // and their vertex uses exist, which is the job of ResolveReferences.
            if (reader.ReadGenericCollection("VertexUseIndices", "VertexUse", uses))
            {
                _vertexUseIndices.Clear();
                _vertexUseIndices.AddRange(uses);
            }
        }

        #endregion
    }

    #endregion

    #region Face implementation.

    /// <summary>
    /// A brep face: a surface limited to a parameter rectangle by Extent, with face uses for its
    /// two sides. The surface is saved as a position in brep.Surfaces and re-linked by
    /// ResolveReferences.
    /// </summary>
    public class Face : TopologyBase, IFace
    {
        /// <summary>
        /// An underlying surface geometry.
        /// </summary>
        [NoAutoInitialize]
        protected ISurface _surface;

        /// <summary>
        /// Matched pairs of faceuse that share the same geometry.
        /// </summary>
        protected List<IFaceUse> _faceUses;

        /// <summary>
        /// The extent of the surface defined by this face.
        /// </summary>
        protected Extent2d _extent;

        #region Internal fields.

        /// <summary>
        /// An index used when deserializing to match topology to its containing geometry.
        /// </summary>
        [NoAutoInitialize]
        protected int _surfaceIndex;

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Face() : base()
        {
            _surfaceIndex = -1;

            _brep = null;
            _surface = null;
            _extent = new Extent2d();
            _faceUses = new List<IFaceUse>();
        }

        /// <summary>
        /// Creates a topology object based on an underlying surface.
        /// </summary>
        /// <param name="surface"></param>
        public Face(IBrep brep, ISurface surface, IExtent2d extent) : base()
        {
            _surfaceIndex = -1;

            _brep = brep;
            _surface = surface;
            _extent = new Extent2d(extent);
            // Creates exactly two face uses: index 0 keeps the surface normal and index 1 reverses
            // it. Loop relies on this order, because it builds its loop uses in the same sequence.
            _faceUses = new List<IFaceUse>(2);
            _faceUses.Add(new FaceUse(brep, this, false));
            _faceUses.Add(new FaceUse(brep, this, true));
        }

        /// <summary>
        /// An index associated with the face from its brep parent.
        /// </summary>
        public int Index
        {
            get
            {
                if (_brep != null)
                {
                    // Like Edge.Index, this copies the brep's faces into a list on every call. It
                    // returns -1 when there is no brep or the face is not found.
                    return _brep.Faces.ToList().IndexOf(this);
                }

                return (-1);
            }
        }

        /// <summary>
        /// Parent brep object.
        /// </summary>
        public IBrep Brep
        {
            get { return (_brep); }
            set
            {
                if (_brep != null)
                {
                    throw new InvalidOperationException("Cannot change the owning brep of this face.");
                }
                else
                {
                    _brep = value;
                    RaiseNotifyPropertyChanged("Brep");
                }
            }
        }

        /// <summary>
        /// Geometric surface associated with this face.
        /// </summary>
        public ISurface Surface
        {
            get { return (_surface); }
            set
            {
                _surface = value;
                RaiseNotifyPersistablePropertyChanged("Surface");
            }
        }

        /// <summary>
        /// Collection of two opposing faceuses that share the same boundaries.
        /// </summary>
        public IList<IFaceUse> FaceUses
        {
            get { return (_faceUses); }
        }

        /// <summary>
        /// The extent of the surface (in its parameter space) used by this face.
        /// </summary>
        public IExtent2d Extent
        {
            get { return (_extent); }
            set
            {
                // Only a concrete Extent2d is accepted; null also throws. The passed instance is
                // stored directly.
                if (!(value is Extent2d))
                {
                    throw (new ArgumentException("Extent could not be cast to Extent2d."));
                }
                else
                {
                    _extent = value as Extent2d;
                    RaiseNotifyPersistablePropertyChanged("Extent");
                }
            }
        }

        /// <summary>
        /// Creates a mesh representation of this face.
        /// </summary>
        /// <returns></returns>
        public IMesh CreateMesh()
        {
            // Errors during sampling are caught and printed, so the method returns null instead of
            // throwing.
            try
            {
                if (Surface != null)
                {
                    if (Surface is IMesh)
                    {
                        // A mesh surface is returned as a clone, so callers can change the result
                        // freely.
                        return (Surface as IMesh).Clone() as IMesh;
                    }
                    else if (Surface is INurbsSurface)
                    {
                        int RESU = 6;
                        int RESV = 6;

                        IMesh mesh = new Mesh();
                        INurbsSurface nurbs = Surface as INurbsSurface;

                        // The grid has one row per sample in u and one column per sample in v.
                        // With one span in each direction, U = V = 7, which gives 49 vertices.
                        int U = (RESU * nurbs.UKnotVector.Spans) + 1;
                        int V = (RESV * nurbs.VKnotVector.Spans) + 1;
                        double u = 0;
                        double v = 0;

                        // Rows follow u and columns follow v. The u value is worked out once per
                        // row, using the same span and fraction steps as Edge.CreateMesh.
                        for (int i = 0; i < U; i++)
                        {
                            int su = i / RESU;
                            Knot ku = nurbs.UKnotVector[su];

                            // When su equals Spans, this is the closing row, and it takes the last
                            // u knot directly.
                            if (su < nurbs.UKnotVector.Spans)
                            {
                                Knot KU = nurbs.UKnotVector[su+1];

                                double ru = (double)(i % RESU) / RESU;
                                double RU = 1.0 - ru;

                                u = (ku.Value * RU) + (KU.Value * ru);
                            }
                            else
                            {
                                u = ku.Value;
                            }

                            // For each u row, every v sample is evaluated in turn. Vertices are
                            // therefore added in row-major order and vertex (i, j) sits at index
                            // i*V + j.
                            for (int j = 0; j < V; j++)
                            {
                                int sv = j / RESV;
                                Knot kv = nurbs.VKnotVector[sv];

                                // The same closing-sample rule applies in v: the final column uses
                                // the last v knot instead of a blend.
                                if (sv < nurbs.VKnotVector.Spans)
                                {
                                    Knot KV = nurbs.VKnotVector[sv + 1];

                                    double rv = (double)(j % RESV) / RESV;
                                    double RV = 1.0 - rv;

                                    v = (kv.Value * RV) + (KV.Value * rv);
                                }
                                else
                                {
                                    v = kv.Value;
                                }

                                Point3DVal p;

                                // A single failed evaluation stops the whole mesh. The catch then
                                // returns null instead of a mesh with holes.
                                if (!nurbs.Evaluate(u,v, out p)) { throw (new InvalidOperationException("Failed to evaluate surface during mesh creation.")); }

                                mesh.AddVertex(p);
                            }
                        }

                        // Joins neighbouring grid points into (U-1)*(V-1) quads. For example, a 7
                        // by 7 grid gives 36 quads.
                        for (int i = 0; i < U-1; i++)
                        {
                            for (int j = 0; j < V-1; j++)
                            {
                                List<int> f = new List<int>();

                                // The corners are taken in the order (i,j), (i+1,j), (i+1,j+1),
                                // (i,j+1), so every quad winds the same way. For i = 0, j = 0 with
                                // V = 7, the quad is 0, 7, 8, 1.
                                f.Add((i * V) + j);
                                f.Add(((i + 1) * V) + j);
                                f.Add(((i + 1) * V) + j + 1);
                                f.Add((i * V) + j + 1);

                                mesh.AddFaceList(f);
                            }
                        }

                        return (mesh);
                    }
                }
            }
            catch (Exception e)
            {
                // Reports the failure and falls through to return null.
                Console.WriteLine(e.Message);
            }

            return (null);
        }

        /// <summary>
        /// Called after deserialization to hook up references.
        /// </summary>
        public void ResolveReferences()
        {
            // The surface is replaced only when a saved position is within range of brep.Surfaces.
            // Otherwise the current surface is kept.
            if (_brep != null && _brep.Surfaces != null && _surfaceIndex > -1 && _surfaceIndex < _brep.Surfaces.Count())
            {
                _surface = _brep.Surfaces.ElementAt(_surfaceIndex);
            }

            // Pushes the face's brep onto each face use. FaceUse.Brep throws if a use already has
            // a non-null owner.
            foreach (IFaceUse use in _faceUses)
            {
                use.Brep = _brep;
            }

            _surfaceIndex = -1;
        }

        #region Implement serializability.

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // surfaceIndex is written only when the brep holds the surface. A surface not in the
            // brep is not saved by position.
            if (_brep != null && _brep.Surfaces != null && _brep.Surfaces.Contains(_surface))
            {
                _surfaceIndex = _brep.Surfaces.ToList().IndexOf(_surface);
                writer.WriteValue("surfaceIndex", _surfaceIndex);
            }
            _surfaceIndex = -1;
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("Extent", _extent);
            writer.WriteGenericCollection("FaceUses", "FaceUse", _faceUses);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            int index;
            if (reader.ReadValue("surfaceIndex", out index))
            {
                _surfaceIndex = index;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable extent;
            if (reader.ReadAndCreateInstance<Extent2d>("Extent", out extent))
            {
                _extent = extent as Extent2d;
            }
            List<IFaceUse> uses = new List<IFaceUse>();
            // Face uses are replaced only when the collection is present. Each read use is then
            // linked back to this face and its brep.
            if (reader.ReadGenericCollection("FaceUses", "FaceUse", uses))
            {
                _faceUses.Clear();
                _faceUses.AddRange(uses);

                foreach (IFaceUse use in _faceUses)
                {
                    // FaceUse.Face only accepts a value while it is still null.
                    use.Face = this;
                    use.Brep = _brep;
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base step. Links are restored in ResolveReferences.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
        }

        #endregion
    }

    #endregion

    #region FaceUse implementation.

    /// <summary>
    /// One side of a face, whose orientation is fixed by the reverse-normal flag. It holds the loop
    /// uses that bound that side, and those are saved as (loop, loop use) positions in brep
    /// collections.
    /// </summary>
    [NoAutoRoundTripTest]
    public class FaceUse : TopologyBase, IFaceUse
    {
        /// <summary>
        /// Shell that owns this faceuse.
        /// </summary>
        protected IShell _shell;

        /// <summary>
        /// Face geometry of which this faceuse is a part.
        /// </summary>
        protected IFace _face;

        /// <summary>
        /// Collection of loopuse objects that make up the surface boundaries.
        /// </summary>
        protected List<ILoopUse> _loopUses;

        /// <summary>
        /// Whether the surface normal is opposite to the surface definition.
        /// </summary>
        protected bool _reverseNormal;

        /// <summary>
        /// Quasi-serializable data used to recover loopuse references after deserialization.
        /// </summary>
        protected List<PersistableTuple<int,int>> _loopUseIndices;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FaceUse() : base()
        {
            _brep = null;
            _shell = null;
            _face = null;
            _loopUses = new List<ILoopUse>();
            _reverseNormal = false;
            _loopUseIndices = new List<PersistableTuple<int, int>>();
        }

        /// <summary>
        /// Constructor based on face.
        /// </summary>
        /// <param name="face"></param>
        /// <param name="rev"></param>
        public FaceUse(IBrep brep, IFace face, bool rev) : base()
        {
            _brep = brep;
            _shell = null;
            _face = face;
            _loopUses = new List<ILoopUse>();
            // The flag can only be set through the constructor or by reading. NormalIsReversed
            // exposes it as read-only.
            _reverseNormal = rev;
            _loopUseIndices = new List<PersistableTuple<int, int>>();
        }

        /// <summary>
        /// Constructor based on shell and face.
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="face"></param>
        /// <param name="rev"></param>
        public FaceUse(IBrep brep, IShell shell, IFace face, bool rev) : base()
        {
            _brep = brep;
            _shell = shell;
            _face = face;
            _loopUses = new List<ILoopUse>();
            _reverseNormal = rev;
            _loopUseIndices = new List<PersistableTuple<int, int>>();
        }

        /// <summary>
        /// An index associated with the face use from its face object.
        /// </summary>
        public int Index
        {
            get
            {
                if (_face != null)
                {
                    // For a face built with its surface, 0 is the side that is not reversed and 1
                    // is the reversed side.
                    return _face.FaceUses.IndexOf(this);
                }

                return (-1);
            }
        }

        /// <summary>
        /// A collection of associated loopuses.
        /// </summary>
        public IList<ILoopUse> LoopUses
        {
            get { return (_loopUses); }
        }

        /// <summary>
        /// Owning geometric face.
        /// </summary>
        public IFace Face
        {
            get { return (_face); }
            set 
            { 
                // The face link can be assigned only once, from null. Reading uses this to link
                // each face use back to its face.
                if (_face != null)
                {
                    throw (new InvalidOperationException("Cannot change face associated with faceuse."));
                }
                else
                {
                    _face = value;
                    RaiseNotifyPropertyChanged("Face");
                } 
            }
        }

        /// <summary>
        /// Shell that owns this faceuse.
        /// </summary>
        public IShell Shell
        {
            get { return (_shell); }
            set 
            { 
                if (_shell != null)
                {
                    throw (new InvalidOperationException("Cannot change owning shell on faceuse."));
                }
                else
                {
                    _shell = value;
                    RaiseNotifyPropertyChanged("Shell");
                }
            }
        }

        /// <summary>
        /// The parent brep.
        /// </summary>
        public IBrep Brep
        {
            get { return (_brep); }
            set
            {
                if (_brep != null)
                {
                    throw new InvalidOperationException("Cannot change the owning brep of this face use.");
                }
                else
                {
                    _brep = value;
                    RaiseNotifyPropertyChanged("Brep");
                }
            }
        }

        /// <summary>
        /// Whether the surface normal of this faceuse is reversed.
        /// </summary>
        public bool NormalIsReversed
        {
            get { return (_reverseNormal); }
        }

        /// <summary>
        /// Called after deserialization to hook up references.
        /// </summary>
        public void ResolveReferences()
        {
            // Each saved pair is (position of the loop in brep.Loops, position of the loop use in
            // that loop's LoopUses). Pairs out of range, and loop uses already in the list, are
            // skipped.
            if (_brep != null && _brep.Loops != null)
            {
                foreach (var index in _loopUseIndices)
                {
                    if (index.Item1 > -1 && index.Item1 < _brep.Loops.Count())
                    {
                        ILoop loop = _brep.Loops.ElementAt(index.Item1);
                        if (loop != null && index.Item2 > -1 && index.Item2 < loop.LoopUses.Count)
                        {
                            if (!_loopUses.Contains(loop.LoopUses[index.Item2]))
                            {
                                _loopUses.Add(loop.LoopUses[index.Item2]);
                            }
                        }
                    }
                }
            }

            // Resolves each loop use and adopts it only if no face use owns it yet.
            foreach (ILoopUse use in _loopUses)
            {
                use.ResolveReferences();
                if (use.FaceUse == null) { use.FaceUse = this; }
            }

            // The pairs are used up once resolved, so a later call does not add the same loop uses
            // again.
            _loopUseIndices.Clear();
        }

        #region Implement serializability.

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // The orientation flag is written as a plain value, unlike the loop uses, which are
            // written as positions.
            writer.WriteValue("reverseNormal", _reverseNormal);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Rebuilds the pairs from the current loop uses. Only loop uses whose loop is in the
            // brep are saved.
            _loopUseIndices.Clear();
            foreach (ILoopUse use in _loopUses)
            {
                if (_brep != null && _brep.Loops.Contains(use.Loop))
                {
                    int loopIndex = _brep.Loops.ToList().IndexOf(use.Loop);
                    // Gives -1 if the loop does not list this use. ResolveReferences discards such
                    // a pair.
                    int loopUseIndex = use.Loop.LoopUses.IndexOf(use);

                    _loopUseIndices.Add(new PersistableTuple<int,int>(loopIndex, loopUseIndex));
                }
            }
            writer.WriteGenericCollection("LoopUseIndices", "LoopUse", _loopUseIndices);
            _loopUseIndices.Clear();
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            bool val = false;
            // If the entry is missing, the flag stays as the constructor set it, which is false
            // for the default constructor.
            if (reader.ReadValue("reverseNormal", out val))
            {
                _reverseNormal = val;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            List<PersistableTuple<int, int>> uses = new List<PersistableTuple<int, int>>();
            if (reader.ReadGenericCollection("LoopUseIndices", "LoopUse", uses))
            {
                _loopUseIndices.Clear();
                _loopUseIndices.AddRange(uses);
            }
        }

        #endregion
    }

    #endregion

    #region Loop implementation.

    /// <summary>
    /// A boundary of a face, held as a set of loop uses. Loop use i is paired with face use i of
    /// the face, and the face is saved as a position in brep.Faces.
    /// </summary>
    public class Loop : TopologyBase, ILoop
    {
        /// <summary>
        /// The face that this set of boundaries bounds.
        /// </summary>
        [NoAutoInitialize]
        protected IFace _face;

        /// <summary>
        /// The matched pair of loopuses that associate with opposing faceuses.
        /// </summary>
        protected List<ILoopUse> _loopUses;

        #region Internal fields.

        /// <summary>
        /// An index used when deserializing to match topology to its containing geometry.
        /// </summary>
        [NoAutoInitialize]
        protected int _faceIndex;

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Loop() : base()
        {
            _brep = null;
            _face = null;
            _loopUses = new List<ILoopUse>();
            _faceIndex = -1;
        }

        /// <summary>
        /// Constructor based on face.
        /// </summary>
        /// <param name="face"></param>
        public Loop(IBrep brep, IFace face) : base()
        {
            _brep = brep;
            _face = face;
            _loopUses = new List<ILoopUse>(2);
            // Needs a non-null face, since it walks the face's uses. It creates one loop use per
            // face use, in the same order.
            foreach (IFaceUse use in _face.FaceUses)
            {
                // Each loop use takes its face use's orientation. For a face built with a surface,
                // this gives a non-reversed loop use at 0 and a reversed one at 1.
                _loopUses.Add(new LoopUse(brep, use, this, use.NormalIsReversed));
            }
            _faceIndex = -1;
        }

        /// <summary>
        /// An index associated with the topology object from its body parent.
        /// </summary>
        public int Index
        {
            get
            {
                if (_brep != null)
                {
                    return _brep.Loops.ToList().IndexOf(this);
                }

                return (-1);
            }
        }

        /// <summary>
        /// Collection of opposing loopuse objects that are matched and share the same boundary.
        /// </summary>
        public IList<ILoopUse> LoopUses
        {
            get { return (_loopUses); }
        }

        /// <summary>
        /// Parent brep reference.
        /// </summary>
        public IBrep Brep
        {
            get { return (_brep); }
            set 
            { 
                if (_brep != null)
                {
                    throw new InvalidOperationException("Cannot change the owning brep of this loop.");
                }
                else
                {
                    _brep = value;
                }
            }
        }

        /// <summary>
        /// Face geometry that is associated with this loop.
        /// </summary>
        public IFace Face
        {
            get { return (_face); }
        }

        /// <summary>
        /// Called after deserialization to hook up references.
        /// </summary>
        public void ResolveReferences()
        {
            if (_brep != null && _brep.Faces != null && _faceIndex > -1 & _faceIndex < _brep.Faces.Count())
            {
                _face = _brep.Faces.ElementAt(_faceIndex);
            }

            // The index pairing below only works when both lists line up one to one. A missing
            // face or a count mismatch therefore throws instead of leaving loop uses unmatched.
            if (_face == null || _face.FaceUses.Count != _loopUses.Count)
            {
                throw (new InvalidOperationException("Number of face uses must match number of loop uses for loop."));
            }

            // Loop use i is bound to face use i. This depends on both lists keeping the order they
            // were built or read in.
            for (int i = 0; i < _loopUses.Count; i++)
            {
                _loopUses[i].Brep = _brep;
                _loopUses[i].FaceUse = _face.FaceUses[i];
            }

            _faceIndex = -1;
        }

        #region Implement serializability.

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // faceIndex is written only when the brep holds the face. The temporary field is then
            // reset.
            if (_brep != null && _brep.Faces != null && _brep.Faces.Contains(_face))
            {
                _faceIndex = _brep.Faces.ToList().IndexOf(_face);
                writer.WriteValue("faceIndex", _faceIndex);
            }
            _faceIndex = -1;
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteGenericCollection("LoopUses", "LoopUse", _loopUses);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            int index;
            if (reader.ReadValue("faceIndex", out index))
            {
                _faceIndex = index;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            List<ILoopUse> uses = new List<ILoopUse>();
            if (reader.ReadGenericCollection("LoopUses", "LoopUse", uses))
            {
                _loopUses.Clear();
                _loopUses.AddRange(uses);
            }

            // Every loop use, whether read or already present, is linked back to this loop.
            foreach (ILoopUse use in _loopUses)
            {
                use.Loop = this;
            }
        }

        #endregion
    }

    #endregion
}
