using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// Exports a collection of meshes as zones within the same Tecplot file. If the times are explicitly given,
  /// each mesh is treated as a node value and associated with a solution time; otherwise, each zone will be
  /// exported as additional zones in the same file (to show, for instance, different cases on the same plot).
  /// </summary>
  public class TecplotMeshZoneCollection : ITecplotZone
  {
    List<TecplotCCMeshZone> _zones;

    /// <summary>
    /// Constructor takes data as an enumeration of IMeshes, allowing any collection
    /// of meshes to be used. Meshnames (if given) must match the count of meshes
    /// in the collection.
    /// </summary>
    /// <param name="meshes">IEnumerable collection of IMesh objects</param>
    /// <param name="meshnames">Optional enumeration of zone names for the meshes. Must pair up with items in mesh enumerations</param>
    /// <param name="time">If given, associates a solution time to each zone</param>
    public TecplotMeshZoneCollection(IEnumerable<IMesh> meshes, IEnumerable<string> meshnames = null, double time = double.NaN)
    {
      // Both enumerations are counted here and enumerated again below, so they must yield the same
      // items each time.
      if (meshnames != null && meshes.Count() != meshnames.Count())
      {
        throw new ArgumentException("Number of supplied mesh names must match number of meshes");
      }

      _zones = new List<TecplotCCMeshZone>();
      int ii = 0;
      var en = meshnames == null ? null : meshnames.GetEnumerator();
      foreach (IMesh mesh in meshes)
      { 
        // The default names are mesh0, mesh1 and so on. The counter advances even when supplied
        // names replace them.
        string name = string.Format("mesh{0}", ii++); 
        if (meshnames != null) 
        {
          en.MoveNext();
          name = en.Current;
        }
        // All zones get the same solution time, and NaN means no time is written.
        _zones.Add(new TecplotCCMeshZone(mesh, null, null, time, name));
      }
    }
    
    /// <summary>
    ///  Write x and y only
    /// </summary>
    public IEnumerable<string> Variables
    {
      get { return new string[] {"X", "Y", "Z"}; }
    }

    /// <summary>
    /// Write out all zones to file
    /// </summary>
    /// <param name="writer"></param>
    public void WriteZone(ITecplotWriter writer)
    {
      foreach (TecplotCCMeshZone zone in _zones)
      {
        zone.WriteZone(writer); 
      }
    }

    /// <summary>
    /// Zone title or names of individual meshes - not supported
    /// </summary>
    public string ZoneTitle
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Solution times of the individual meshes
    /// </summary>
    public double SolutionTime
    {
      get
      {
        // The time is read from the first zone only, since the setter keeps all zones equal. An
        // empty collection throws.
        return _zones.Select(z => z.SolutionTime).First();
      }
      set
      {
        foreach (TecplotCCMeshZone zone in _zones)
        {
          zone.SolutionTime = value;
        }
      }
    }
  }
}
