using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using System.Linq;


namespace Norsavan.ProductModel
{
  /// <summary>
  /// Data in a Tecplot FEMesh (unstructured) zone. The data provided must be organized in the 
  /// appropriate vertex-face arrangement within the mesh and then space-packed. 
  /// </summary>
  public class TecplotFEMeshZone : ITecplotZone
  {
    private IMesh _mesh;
    private IList<string> _desc;
    private IList<IList<double>> _data;
    private double _solntime;
    private string _zonetitle;
    
    /// <summary>
    /// Construct with requisite information
    /// </summary>
    /// <param name="mesh">Mesh with vertices and faces defined.</param>
    /// <param name="descriptors">collection of description fields, each one identifying a data channel 
    /// that is included in the data collection</param>
    /// <param name="data">The data collection</param>
    /// <param name="zonetitle">title for the zone</param>
    /// <param name="solutionTime">Time parameter for dynamical data</param>
    public TecplotFEMeshZone(IMesh mesh, IList<string> descriptors = null, IList<IList<double>> data = null, double solutionTime = double.NaN, string zonetitle = "mesh")
    {
      // count the number of faces that will be needed 
      if (mesh.FaceLists.Any(f => f.Count != 3 && f.Count != 4))
      {
        throw new System.ArgumentException("Mesh faces must be defined using 3 or 4 vertices");
      }

      _mesh = mesh;
      _desc = descriptors ?? new List<string>();
      _data = data;
      _solntime = solutionTime;
      _zonetitle = zonetitle;
    }

    /// <summary>
    /// String table between Tecplot and the data fields, to go into the file to indicate field names.
    /// </summary>
    public IEnumerable<string> Variables
    {
      get
      {
        yield return "X";
        yield return "Y";
        yield return "Z";

        foreach (string descriptor in _desc)
        {
          yield return descriptor;
        }
      }
    }

    /// <summary>
    /// output to file using Tecplot writer class
    /// </summary>
    /// <param name="writer">TecplotWriter object</param>
    public void WriteZone(ITecplotWriter writer)
    {
      // Throw exceptions for inconsistencies in the data sets. 
      if (_data != null && _mesh.VertexCount != _data.Count)
      {
        // There must be one data row per vertex, because the data is node-located like the
        // coordinates.
        throw new System.ArgumentException("Data must be available for all mesh faces");
      }

      // Each data row must hold one value per descriptor, so the variable list and the columns
      // line up.
      if (_data != null && _data.Any(t => t.Count != _desc.Count))
      {
        throw new System.ArgumentException("Must be given consistent set of descriptors and data channels");
      }

      try
      {
        // ELEMENTS uses FaceListCount, which matches the faces written only because construction
        // rejects anything other than 3 or 4 vertices.
        string line = string.Format("ZONE T=\"{0}\", DATAPACKING=BLOCK, NODES={1}, ELEMENTS={2}, ZONETYPE=FEQUADRILATERAL", _zonetitle, _mesh.VertexCount, _mesh.FaceListCount);
        if (!double.IsNaN(_solntime))
        {
          line += string.Format(System.Globalization.CultureInfo.InvariantCulture, ", SOLUTIONTIME={0}", _solntime);
        }
        
        writer.WriteLine(line);
        
        // Block order must follow the Variables order: the X, Y, Z blocks first, then the data
        // channels, then the connectivity.
        TecplotCCMeshZone.WriteBlockPackedVertices(writer, _mesh);
        if (_data != null)
          TecplotCCMeshZone.WriteBlockPackedData(writer, _data);

        TecplotCCMeshZone.WriteFaces(writer, _mesh);
      }
      catch (Exception ex)
      {
        // Any failure while writing is rethrown as InvalidOperationException, with the original
        // exception kept as the inner exception.
        throw new System.InvalidOperationException("Unable to export Tecplot data: " + ex.Message, ex);
      }
    }

    /// <summary>
    /// Title for the zone
    /// </summary>
    public string ZoneTitle
    {
      get
      {
        return _zonetitle;
      }
      set
      {
        _zonetitle = value;
      }
    }

    /// <summary>
    /// Solution time parameter used in dynamical analyses
    /// </summary>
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
  }
}
