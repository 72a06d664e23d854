using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Represents a whole zone to export from a mesh to Tecplot
    /// </summary>
    /// <remarks>
    /// The design here is just a subset of the TecplotZone that is based
    /// on the structured mesh format.
    /// </remarks>
    public class TecplotCCMeshZone : ITecplotZone
    {
        IMesh _mesh;
        IList<string> _desc;
        IList<IList<double>> _data;
        double _solntime;
        string _zonetitle;

        /// <summary>
        /// Standard constuctor
        /// </summary>
        /// <param name="mesh">The mesh that defines the geometry of this zone.  Each mesh
        /// must either be quad or tri mesh.  The z-coordinates don't need to be the same
        /// for the verticies of each face (although the mesh will not be rendered properly
        /// in VIsIt)</param>
        /// <param name="descriptors">Descriptions to write out for each data channel</param>
        /// <param name="data">List of data objects to write out. Data must be supplied
        /// for each face of the mesh</param>
        public TecplotCCMeshZone(IMesh mesh, IList<string> descriptors=null, IList<IList<double>> data = null, double solutionTime= double.NaN,
            string zonetitle="mesh")
        {
            // Only triangles and quads are accepted, because WriteFaces writes every face as a
            // four-node quadrilateral element.
            if (mesh.FaceLists.Any(f => (f.Count != 3) && (f.Count != 4))) 
                {throw new ArgumentException("Mesh faces must be defined using 3 or 4 vertices");}
            _mesh = mesh;
            _desc = descriptors ?? new List<string>();
            // A null data list writes geometry only, but the descriptors still show up in
            // Variables and VARLOCATION.
            _data = data;
            _solntime = solutionTime;
            _zonetitle = zonetitle;
        }

        #region ----- ITecplotZone implementation
        public IEnumerable<string> Variables
        {
            get 
            {
                yield return "X";
                yield return "Y";
                yield return "Z";
                foreach (var s in _desc)
                {
                    yield return s;
                }
            }
        }

        public double SolutionTime
        {
            get
            {
                return _solntime;
            }
            set
            {
                _solntime = value;
            }
        }

        /// <summary>
        /// Write out a zone specification plus supporting data to a tecplot file
        /// </summary>
        /// <param name="writer">An active TecPlot file writer</param>
        public void WriteZone(ITecplotWriter writer)
        {
            // Data is indexed by face: the outer list holds one entry per face, and each entry
            // holds one value per descriptor.
            if ((_data != null) && (_mesh.FaceListCount != _data.Count)) 
                {throw new ArgumentException("Data must be available for all mesh faces");}
            if ((_data != null) && _data.Any(t => t.Count != _desc.Count)) 
                {throw new ArgumentException("Must be given consistent set of descriptors and data channels");}
            try
            {
                var txt = string.Format(
@"ZONE T=""{0}"", DATAPACKING=BLOCK, NODES={1}, ELEMENTS={2}, ZONETYPE=FEQUADRILATERAL",
                    _zonetitle, _mesh.VertexCount, _mesh.FaceListCount);

                if (!double.IsNaN(_solntime))
                {
                    txt += string.Format(System.Globalization.CultureInfo.InvariantCulture, ", SOLUTIONTIME={0}", _solntime);
                }
                // The variables are X, Y, Z and then the channels, so channel values start at
                // variable 4 and are written per face, not per vertex. For example, three
                // descriptors give [4-6].
                if (_desc.Count == 1)
                {
                    txt += ", VARLOCATION=([4]=CELLCENTERED)";
                }
                else if (_desc.Count > 1)
                {
                    txt += string.Format(", VARLOCATION=([4-{0}]=CELLCENTERED)", Variables.Count());
                }
                writer.WriteLine(txt);
                WriteBlockPackedVertices(writer, _mesh);
                if (_data != null)
                {
                    WriteBlockPackedData(writer, _data);
                }
                WriteFaces(writer, _mesh);
            }
            catch (Exception e)
            {
                // Any failure during the write is wrapped here, keeping the original exception as
                // the inner exception.
                throw new InvalidOperationException(string.Format("Unable to export Tecplot data: {0}",
                    e.Message), e);
            }
        }
        #endregion

        public static void WriteBlockPackedVertices(ITecplotWriter writer, IMesh mesh)
        {
            writer.Write(mesh.Vertices.Select(p => p.X));
            writer.Write(mesh.Vertices.Select(p => p.Y));
            writer.Write(mesh.Vertices.Select(p => p.Z));
        }

        /// <summary>
        /// Write out a set of data channels in block packed format
        /// </summary>
        /// <remarks>
        /// Each channel is written as one block, with one value per face in the order
        /// of the data list.
        /// </remarks>
        /// <param name="writer"></param>
        /// <param name="data"></param>
        public static void WriteBlockPackedData(ITecplotWriter writer, IList<IList<double>> data)
        {
            // Turns the face-by-channel data into one block per channel, each holding one value
            // per face. An empty data list throws at data[0].
            for (int ri = 0; ri < data[0].Count; ri++)
            {
                var jd = data.Select(p => p[ri]);
                writer.Write(jd);
            }
        }

        /// <summary>
        /// Write out a set of faces of a datablock zone
        /// </summary>
        /// <param name="writer"></param>
        public static void WriteFaces(ITecplotWriter writer, IMesh mesh)
        {
            foreach (var fv in mesh.FaceLists)
            {
                if ((fv.Count != 3) && (fv.Count !=4)) 
                {throw new ArgumentException("Cannot write face to tecplot file, face must be defined by 3 or 4 vertices");}

                for (int fc = 0; fc < fv.Count; fc++)
                {
                    // A triangle is written as a quad whose first vertex is repeated, so it fits
                    // the FEQUADRILATERAL zone type. Indices shift by one because the format
                    // counts from 1. For example, face (0,1,2) is written as "1 1 2 3".
                    if ((fc==0) && (fv.Count == 3)) {writer.Write("{0} ", fv[0]+1);}
                    writer.Write("{0}{1}", fv[fc]+1, fc == fv.Count - 1 ? Environment.NewLine : " ");
                }
            }
        }

        public string ZoneTitle
        {
            set { _zonetitle = value; }
            get { return _zonetitle; }
        }
    }
}
