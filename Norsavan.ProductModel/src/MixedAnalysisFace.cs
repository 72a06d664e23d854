/*
 * Splits a face whose vertices straddle the waterline into a wet part and a dry part, each given
 * as a list of the parent face's vertex indices. Split sorts each vertex by its classification,
 * puts vertices on the waterline into both sides, and requires exactly two of them. Each side then
 * goes through Subdivide. Subdivide either keeps the side whole as the tangent region or, when a
 * four-vertex limit is asked for, cuts a five- or six-vertex side into two pieces and names the
 * piece holding both waterline vertices as the tangent one. The vertex lists stay null until Split
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norsavan.ProductModel
{
    public class MixedAnalysisFace 
    {
        private int _parentIndex;
        private AnalysisFace _parentFace;
        private bool _max4Vertices;

        private IList<int> _waterline;

        private IList<int> _wet;
        private IList<int> _wetTangent;

        private IList<int> _dry;
        private IList<int> _dryTangent;

        /// <summary>
        /// Leaves no parent face and an index of -1. Split reads the parent face's vertices, so it
        /// needs the constructor that takes a face.
        /// </summary>
        public MixedAnalysisFace()
        {
            _parentIndex = -1;
            _parentFace = null;
            _max4Vertices = false;

        }

        public MixedAnalysisFace(AnalysisFace parentFace, int parentIndex)
        {
            _parentIndex = parentIndex;
            _parentFace = parentFace;
            _max4Vertices = false;
        }

        public int PartentIndex
        {
            get { return _parentIndex; }
        }

        public IList<int> WaterlineVertices { get { return _waterline; } }

        public IList<int> WetFaceVertices { get { return _wet; } }
        public IList<int> WetTangentFaceVertices { get { return _wetTangent; } }

        public IList<int> DryFaceVertices { get { return _dry; } }
        public IList<int> DryTangentFaceVertices { get { return _dryTangent; } }


        public void Split(bool max4Vertices = false)
        {
            _max4Vertices = max4Vertices;

            _waterline = new List<int>();

            IList<int> wv = new List<int>();
            IList<int> dv = new List<int>();
            foreach (int vIdx in _parentFace.VertexList)
            {
                switch (_parentFace.VertexData(vIdx).Classification)
                {
                        
                    case AnalysisClassification.Wet:
                        wv.Add(vIdx);
                        break;
                    case AnalysisClassification.Dry:
                        dv.Add(vIdx);
                        break;
                    // An Unknown vertex lies on the waterline, so it is shared by the wet polygon
                    // and the dry polygon.
                    case AnalysisClassification.Unknown:
                        wv.Add(vIdx);
                        dv.Add(vIdx);
                        _waterline.Add(vIdx);
                        break;
                    case AnalysisClassification.Mixed:
                        throw new ArgumentException("MixedAnalysisFace.Split vertex classification cannot be Mixed.");
                    default:
                        throw new ArgumentException("MixedAnalysisFace.Split vertex must be classified.");


                }
            }

            // A face that crosses the waterline once has two such vertices. Any other count stops
            // here, before any region lists are built.
            if (_waterline.Count != 2)
            {
                throw new InvalidOperationException("MixedAnalysisFace.Split expects two waterline vertices for any mixed face.");
            }

            _wet = new List<int>();
            _wetTangent = new List<int>();
            _dry = new List<int>();
            _dryTangent = new List<int>();
            Subdivide(wv, out _wetTangent, out _wet);
            Subdivide(dv, out _dryTangent, out _dry);

        }

        /// <summary>
        /// With fewer than 3 vertices, both results are null. With fewer than 5, or with no
        /// four-vertex limit, the whole list becomes the tangent region and the other result is
        /// null.
        /// </summary>
        private void  Subdivide(IList<int> verts, out IList<int> tangentRegionVerts, out IList<int> otherRegionVerts) // verts includes waterline verts (3-6)
        {
            tangentRegionVerts = null;
            otherRegionVerts = null;
            int nVerts = verts.Count;
            if (nVerts < 3)
            {
                return;
            } if (nVerts < 5 || !_max4Vertices)
            {
                tangentRegionVerts = verts;
                return;
            }
            else if (nVerts < 7)
            {
                // either 5 or 6 verts make into quads if _max4Vertices
                IList<int> quadra;
                IList<int> tri;
                // For five vertices a..e the pieces are a,b,c,d and d,e,a. For six vertices they
                // are a,b,c,d and d,e,f,a, so the second piece then also has four vertices despite
                // its name.
                if (nVerts==5)
                {
                    quadra = new List<int>() { verts[0], verts[1], verts[2], verts[3] };
                    tri = new List<int>() { verts[3], verts[4], verts[0] };
                } 
                else
                {
                    quadra = new List<int>() { verts[0], verts[1], verts[2], verts[3] };
                    tri = new List<int>() { verts[3], verts[4], verts[5], verts[0] };

                }
                // find which contains two vertices (they are adjacent under WS)
                if (quadra.Contains(_waterline[0]) && quadra.Contains(_waterline[1]))
                {
                    tangentRegionVerts = quadra;
                    otherRegionVerts = tri;
                    return;
                } else if (tri.Contains(_waterline[0]) && tri.Contains(_waterline[1]))
                {
                    tangentRegionVerts = tri;
                    otherRegionVerts = quadra;
                    return;
                }

                throw new InvalidOperationException("MixedAnalysisFace.Subdivide couldn't find the waterline vertices when dividing face into regions!");
            }
            else
                throw new NotImplementedException("MixedAnalysisFace.Subdivide cannot have more than six vertices!");
        }


    }
}
