/*
 * Base for post-processing steps. Initialize gathers every rigid body that has a history from the
 * given simulations, paired with its taxon, and subclasses use that list in Execute.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using System.Data;
using FenleLio.Math;


#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace FenleLio.ProductModel
{
  public abstract class PostProcessBase : IPostProcess
  {
    protected List<PersistableTuple<ILeafTaxon, IRigidBody>> _histories;

    public abstract void Execute();

    public PostProcessBase()
    {
      _histories = new List<PersistableTuple<ILeafTaxon, IRigidBody>>();
    }

    public virtual bool Initialize(ICollection<ILeafTaxon> simulations)
    {
      bool success = false;

      // A null collection leaves the gathered list as it was and returns false.
      if (simulations != null)
      {
        _histories.Clear();
        foreach (ILeafTaxon simulation_taxon in simulations)
        {
          ISimulation simulation = simulation_taxon.Data as IDynamicSimulation;

          // Throws when a taxon's data is not an IDynamicSimulation; pairs gathered before that
          // taxon remain in the list.
          if (simulation == null)
            throw new ArgumentNullException("Leaf Taxons must contain IDynamicSimulation objects", "simulations");

          foreach (IRigidBody plant in simulation.Bodies)
          {
            // Bodies without a history are skipped.
            if (plant.HasHistory)
              _histories.Add(new PersistableTuple<ILeafTaxon, IRigidBody>(simulation_taxon, plant));
          }
        }
        success = true;
      }

      return success;
    }

    #region IPostProcess Members

    /// <summary>
    /// Returns null in this base class.
    /// </summary>
    public DataSet Results { get { return null; } }

    #endregion
  }
}
