using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.ProductModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public class AnalysisTopologicalFace
    {
        /// <summary>
        /// Creates an instance of an AnalysisTopologicalFace with no initial AnalysisMesh or list of faces.
        /// </summary>
        /// <remarks>
        /// Be careful with this constructor as the mesh is null and the face list is empty, which is considered
        /// to be incomplete as an AnalysisTopologicalFace. Use this constructor when one needs to add faces to the
        /// instance incrementally by using the AddAnalysisFace method.
        /// </remarks>
        public AnalysisTopologicalFace()
        {
            _mesh = null;
            // The face list starts empty; faces are added one at a time through AddAnalysisFace.
            _faceList = new List<int>();
            _attributes = new List<IInstanceAttribute>();
        }

        /// <summary>
        /// Creates an instance of an AnalysisTopologicalFace with no initial face list but one that 
        /// has a host AnalysisMesh where the faces are located.
        /// </summary>
        /// <param name="mesh">The AnalysisMesh that owns the faces that may be added to this AnalysisTopologicalFace.</param>
        public AnalysisTopologicalFace(AnalysisMesh mesh)
        {
            _mesh = mesh;
            _faceList = new List<int>();
            _attributes = new List<IInstanceAttribute>();
        }

        /// <summary>
        /// Adds an the index of a face to the list owned by this AnalysisTopologicalFace instance.
        /// </summary>
        /// <param name="faceIndex">An index of a verified AnalysisFace index.</param>
        /// <exception cref="ArgumentOutOfRangeException">If the face index is negative.</exception>
        public void AddAnalysisFace(int faceIndex)
        {
            // Only negative indices are turned away here; an index past the end of the mesh is
            // caught only when AnalysisFaces is read.
            if (faceIndex < 0)
            {
                throw new ArgumentOutOfRangeException("faceIndex", "Negative face index not allowed in AddAnalysisFace.");
            }

            // we allow mesh to be null if we have a list of faces (the mesh is not needed for construction of the AnalysisTopologicalFace)
            if (!this._faceList.Contains(faceIndex))
            {
                _faceList.Add(faceIndex);
            }
        }

        /// <summary>
        /// Adds a reference to an IInstanceAttribute instance to the list in this AnalysisTopologicalFace.
        /// </summary>
        /// <param name="attribute">The IInstanceAttribute instance to add.</param>
        /// <exception cref="ArgumentNullException">If the attribute is null.</exception>
        public void AddInstanceAttribute(IInstanceAttribute attribute)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute", "Null argument not allowed in AddInstanceAttribute method.");
            }

            // Attributes are compared with Contains, so the same attribute is never stored twice.
            if (!this._attributes.Contains(attribute))
            {
                this._attributes.Add(attribute);
            }
        }

        /// <summary>
        /// Gets a list of AnalysisFaces that are connected together (edge communication)
        /// </summary>
        /// <value>The analysis faces.</value>
        public IList<AnalysisFace> AnalysisFaces
        {
            get
            {
                if (_mesh == null)
                {
                    throw new InvalidOperationException("Cannot retrieve analysis faces from topological face because AnalysisMesh field is null.");
                }
                else
                {
                    List<AnalysisFace> retList = new List<AnalysisFace>();

                    foreach (int i in _faceList)
                    {
                        // An index that is stale or out of range throws instead of being skipped.
                        if (i < _mesh.AnalysisFaces.Count)
                        {
                            retList.Add(_mesh.AnalysisFaces[i]);
                        }
                        else
                        {
                            throw new IndexOutOfRangeException("Analysis face index out of range for AnalysisTopologicalFace.");
                        }
                    }

                    return retList;
                }
            }
        }

        /// <summary>
        /// Gets a list of the indices for the faces in this AnalysisTopologicalFace with respect to its owning AnalysisMesh.
        /// </summary>
        /// <remarks>The indices returned by this method may be used in the AnalysisMesh class to generate a list of 
        /// the faces by the list property AnalysisFaces.</remarks>
        /// <value>The analysis face indices.</value>
        /// <exception cref="InvalidOperationException">If the mesh is null (probably because this AnalysisTopologicalFace was created by the default constructor).</exception>
        public IList<int> AnalysisFaceIndices
        {
            get
            {
                if (this._mesh == null)
                {
                    throw new InvalidOperationException("Cannot retrieve analysis faces from topological face because AnalysisMesh field is null.");
                }
                else
                {
                    // return a copy of the face index list.
                    return new List<int>(_faceList);
                }
            }
        }

        /// <summary>
        /// Returns a list of all instance attributes indirectly owned by the faces in the mesh referenced by this
        /// topological face object.
        /// </summary>
        /// <value>The instance attributes.</value>
        public IList<IInstanceAttribute> InstanceAttributes
        {
            get
            {
                // This returns the live list, so any change made through it alters this face.
                return _attributes;
            }
        }

        /// <summary>
        /// Gets a list of AnalysisEdge objects that are boundary edges for faces on this object's face list.
        /// </summary>
        /// <value>The boundary edges.</value>
        public IList<AnalysisEdge> BoundaryEdges
        {
            get
            {
                if (_mesh == null)
                {
                    throw new InvalidOperationException("Cannot retrieve analysis faces from topological face because AnalysisMesh field is null.");
                }

                List<AnalysisEdge> edgeList = new List<AnalysisEdge>();
                List<AnalysisEdge> retEdgeList = new List<AnalysisEdge>();
                
                foreach(AnalysisFace face in AnalysisFaces)
                {
                    foreach(int edgeIndex in face.EdgeList)
                    {
                        AnalysisEdge edge = _mesh.AnalysisEdges[edgeIndex];

                        // An edge is a boundary edge when no face lies on its other side, or when
                        // that face is not part of this topological face.
                        if (!edge.HasOtherFace || !_faceList.Contains(edge.OtherFace))
                        {
                            edgeList.Add(edge);
                        }
                    }
                }

                // The boundary edges are chained so that each next edge starts where the one
                // before it ends, allowing for ReverseOrder.
                if (edgeList.Count > 0)
                {
                    AnalysisEdge next = edgeList[0];
                    retEdgeList.Add(next);
                    edgeList.Remove(next);

                    while (edgeList.Count > 0)
                    {
                        int leastVertex = next.ReverseOrder ? next.LowVertex : next.HighVertex;
                        AnalysisEdge test = null;

                        foreach (AnalysisEdge edge in edgeList)
                        {
                            int edgeLeast = edge.ReverseOrder ? edge.HighVertex : edge.LowVertex;
                            if (edgeLeast == leastVertex)
                            {
                                test = edge;
                                break;
                            }
                        }

                        if (test == null)
                        {
                            // When no edge carries on the chain, such as at the start of a new
                            // loop, the first remaining edge starts a new run.
                            next = edgeList[0];
                        }
                        else
                        {
                            next = test;
                        }

                        retEdgeList.Add(next);
                        edgeList.Remove(next);
                    }
                }
                return retEdgeList;
            }
        }

        private AnalysisMesh _mesh;
        private List<int> _faceList;
        private List<IInstanceAttribute> _attributes;
    } // end class AnalysisTopologicalFace
}
