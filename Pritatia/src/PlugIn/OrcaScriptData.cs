/*
 * Exposes stability data and axis vectors to COM callers such as scripts. Each stability query
 * reads the plug-in singleton's study and walks simulations, then their results, then each
 * result's hydrostatics, skipping resisted-ship entries and tracking whichever has the latest When
 * timestamp. The methods differ only in what they return for that winner: the hydrostatics record,
 * the result holding it, the simulation holding it, or the record plus its derived records. The
 * vector methods pass through axes from the OrcaManager singleton, and nothing is stored between
 * calls.
 */
using Pritatia.Geometry;

using Pritatia.Stability;
using Pritatia.Utilities;
using Rhino;
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Pritatia.PlugIn
{
  [ComVisible(true)]
  public class OrcaScriptData
  {
    public OrcaScriptData()
    {

    }

    /// <summary>
    /// Builds an array whose first element is the newest hydrostatics record, followed by every
    /// non-resisted record whose base ID matches that record's ID; if there is no study, the array
    /// is empty.
    /// </summary>
    public object MostRecentStabilityResults()
    {
      ArrayList results = new ArrayList();

      IStabilityStudy study = PritatiaPlugInData.Singleton.StabilityStudy as IStabilityStudy;
      if (study != null)
      {
        // The 1970 date is the starting threshold, so records stamped at or before it are never
        // chosen; the strict comparison keeps the first record met when timestamps tie.
        DateTime latest = new DateTime(1970, 1, 1);
        IHydrostatics latestHydrostatics = null;
        foreach (IStabilitySimulation sim in study.Simulations)
        {
          foreach (var st in sim.Results)
          {
            foreach (IHydrostatics h in st.Results)
            {
              if (h.ResultType != StabilityResultType.ResistedShip)
              {
                if (latest < h.When)
                {
                  latest = h.When;
                  latestHydrostatics = h;
                }
              }
            }
          }
        }
        // Added before the loop below so the newest record is always at index zero, ahead of the
        // records derived from it.
        results.Add(latestHydrostatics as Hydrostatics);
        foreach (IStabilitySimulation sim in study.Simulations)
        {
          foreach (var st in sim.Results)
          {
            foreach (IHydrostatics h in st.Results)
            {
              // Object.Equals compares the IDs without throwing when either is null, and two null
              // IDs count as equal.
              if ((h.ResultType != StabilityResultType.ResistedShip) &&
                  Object.Equals(h.HydrostaticsBaseID, latestHydrostatics.HydrostaticsID))
              {
                results.Add(h as Hydrostatics);
              }
            }
          }
        }
      }
      // ToArray yields an object array, which is what COM callers receive.
      return results.ToArray();
    }

    /// <summary>
    /// Reads the axis afresh on each call, so callers see the manager's current orientation.
    /// </summary>
    public object ForwardVector()
    {
      OrcaManager manager = OrcaManager.Singleton;
      return manager.ForwardAxis;
    }

    public object UpVector()
    {
      OrcaManager manager = OrcaManager.Singleton;
      return manager.UpAxis;
    }

    public object StarboardVector()
    {
      OrcaManager manager = OrcaManager.Singleton;
      return manager.StarboardAxis;
    }

    public object MostRecentHydrostatics()
    {
      IStabilityStudy study = PritatiaPlugInData.Singleton.StabilityStudy as IStabilityStudy;
      if (study != null)
      {
        DateTime latest = new DateTime(1970, 1, 1);
        IHydrostatics latestResult = null;
        foreach (IStabilitySimulation sim in study.Simulations)
        {
          foreach(var st in sim.Results)
          {
            foreach(IHydrostatics h in st.Results)
            {
              if (h.ResultType != StabilityResultType.ResistedShip)
              {
                if (latest < h.When)
                {
                  latest = h.When;
                  latestResult = h;
                }
              }
            }
          }
        }
        return latestResult;
      }

      // Null tells the caller no stability study is loaded.
      return null;

    }

    public object MostRecentStabilityResult()
    {
      IStabilityStudy study = PritatiaPlugInData.Singleton.StabilityStudy as IStabilityStudy;
      if (study != null)
      {
        DateTime latest = new DateTime(1970, 1, 1);
        IStabilityResult latestResult = null;
        foreach (IStabilitySimulation sim in study.Simulations)
        {
          foreach (var st in sim.Results)
          {
            foreach (IHydrostatics h in st.Results)
            {
              if (h.ResultType != StabilityResultType.ResistedShip)
              {
                if (latest < h.When)
                {
                  latest = h.When;
                  // Stores the containing result rather than the hydrostatics record, so the
                  // result holding the newest record wins.
                  latestResult = st;
                }
              }
            }
          }
        }
        return latestResult;
      }

      return null;

    }

    public object MostRecentStabilitySimulation()
    {
      IStabilityStudy study = PritatiaPlugInData.Singleton.StabilityStudy as IStabilityStudy;
      if (study != null)
      {
        DateTime latest = new DateTime(1970, 1, 1);
        IStabilitySimulation latestSim = null;
        foreach (IStabilitySimulation sim in study.Simulations)
        {
          foreach (var st in sim.Results)
          {
            foreach (IHydrostatics h in st.Results)
            {
              if (h.ResultType != StabilityResultType.ResistedShip)
              {
                if (latest < h.When)
                {
                  latest = h.When;
                  // Stores the enclosing simulation, so the simulation holding the newest
                  // non-resisted record is returned.
                  latestSim = sim;
                }
              }
            }
          }
        }
        return latestSim;
      }

      return null;

    }


  }
}
