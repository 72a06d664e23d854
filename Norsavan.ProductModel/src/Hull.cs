/*
 * Holds a hull's resistance model, its Level 0 added mass, damping, diffraction and maneuvering
 * coefficient data, and its precomputed Level 2 strip theory potentials. Each of these six
 * children is persisted as a named compound member. The six property setters all move the hull's
 * subscription from the old child to the new one, so a state change inside any attached child is
 * re-raised as this hull's own state change. Loading relies on call order: PreDeserialize detaches
 * and clears the children, DeserializeCompoundTypeMembers assigns the fields directly, and
 * PostDeserialize subscribes to whichever children were read.
 */
using System;


using FenleLio.Framework;
using FenleLio.Math;
using System.ComponentModel;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
  [TypeConverter(typeof(FenleLio.Framework.SortedGlobalizedObjectConverter))]
  public class Hull : HullImpl, IShipHull, IAttributedPersistable
  {
    /// <summary>
    /// Each child field below stays subscribed to HullPersistableStateChanged while it is non-null
    /// and attached through a setter or PostDeserialize.
    /// </summary>
    IResistanceModel _resistanceModel;

    // Level 0 fields
    IAddedMass _addedMass;
    IDamping _damping;
    IDiffraction _diffraction;
    IManeuveringCoefficients _maneuveringCoefficients;

    // Level 2 fields
    StripTheorySectionCollection _precomputedPotentials;

    public Hull()
      : base()
    {
      _resistanceModel = null;

      // Level 0 fields
      _addedMass = null;
      _damping = null;
      _diffraction = null;
      _precomputedPotentials = null;
    }

    [DisplayName("Resistance Model")]
    [PropertyOrder(0), Category("Hull Parameters"), Description("The resistance model associated with this hull.")]
    public IResistanceModel ResistanceModel
    {
      get { return _resistanceModel; }
      set
      {
        // The old model is unsubscribed before it is replaced, so a detached model no longer marks
        // this hull as changed. Assigning the instance already held removes the handler and adds
        // it back, leaving one subscription, and still raises the property change.
        if (_resistanceModel != null)
          _resistanceModel.PersistableStateChanged -= HullPersistableStateChanged;
        _resistanceModel = value;
        if (_resistanceModel != null)
          _resistanceModel.PersistableStateChanged += HullPersistableStateChanged;
        RaiseNotifyPersistablePropertyChanged("ResistanceModel");
      }
    }

    [PropertyOrder(0), Category("Hull Parameters"), Description(" Level 0 Added Mass data on the hull.")]
    [DisplayName("Added Mass")]
    [System.ComponentModel.Browsable(false)]
    public IAddedMass AddedMass
    {
      get { return _addedMass; }
      set
      {
        // The same detach, attach and notify pattern as ResistanceModel applies here and in the
        // Damping, Diffraction and ManeuveringCoefficients setters.
        if (_addedMass != null)
          _addedMass.PersistableStateChanged -= HullPersistableStateChanged;
        _addedMass = value;
        if (_addedMass != null)
          _addedMass.PersistableStateChanged += HullPersistableStateChanged;
        RaiseNotifyPersistablePropertyChanged("AddedMass");
      }
    }

    [PropertyOrder(0), Category("Hull Parameters"), Description(" Level 0 Damping data on the hull.")]
    [DisplayName("Damping")]
    [System.ComponentModel.Browsable(false)]
    public IDamping Damping
    {
      get { return _damping; }
      set
      {
        if (_damping != null)
          _damping.PersistableStateChanged -= HullPersistableStateChanged;
        _damping = value;
        if (_damping != null)
          _damping.PersistableStateChanged += HullPersistableStateChanged;
        RaiseNotifyPersistablePropertyChanged("Damping");
      }
    }

    [PropertyOrder(0), Category("Hull Parameters"), Description(" Level 0 Diffraction data on the hull.")]
    [DisplayName("Diffraction")]
    [System.ComponentModel.Browsable(false)]
    public IDiffraction Diffraction
    {
      get { return _diffraction; }
      set
      {
        if (_diffraction != null)
          _diffraction.PersistableStateChanged -= HullPersistableStateChanged;
        _diffraction = value;
        if (_diffraction != null)
          _diffraction.PersistableStateChanged += HullPersistableStateChanged;
        RaiseNotifyPersistablePropertyChanged("Diffraction");
      }
    }

    [PropertyOrder(0), Category("Hull Parameters"), Description(" Level 0 Maneuvering Coefficient data on the hull.")]
    [DisplayName("Maneuvering Coefficients")]
    [System.ComponentModel.Browsable(false)]
    public IManeuveringCoefficients ManeuveringCoefficients
    {
      get { return _maneuveringCoefficients; }
      set
      {
        if (_maneuveringCoefficients != null)
          _maneuveringCoefficients.PersistableStateChanged -= HullPersistableStateChanged;
        _maneuveringCoefficients = value;
        if (_maneuveringCoefficients != null)
          _maneuveringCoefficients.PersistableStateChanged += HullPersistableStateChanged;
        RaiseNotifyPersistablePropertyChanged("ManeuveringCoefficients");
      }
    }

    [PropertyOrder(0), Category("Hull Parameters"), Description("The precomputed Level 2 potential data on the hull.")]
    [DisplayName("Precomputed Potentials")]
    [System.ComponentModel.Browsable(false)]
    public StripTheorySectionCollection PrecomputedPotentials
    {
      get { return _precomputedPotentials; }
      set
      {
        // Unlike the other setters, assigning the instance already held returns early. No handler
        // is touched and no property change is raised.
        if (value == _precomputedPotentials)
          return;
        if (_precomputedPotentials != null)
          _precomputedPotentials.PersistableStateChanged -= HullPersistableStateChanged;
        _precomputedPotentials = value;
        if (_precomputedPotentials != null)
          _precomputedPotentials.PersistableStateChanged += HullPersistableStateChanged;
        RaiseNotifyPersistablePropertyChanged("PrecomputedPotentials");
      }
    }

    /// <summary>
    /// Any child's state change is forwarded as this hull's state change, so an edit nested inside,
    /// for example, the damping data marks the hull itself as changed.
    /// </summary>
    private void HullPersistableStateChanged(object sender, EventArgs e)
    {
      RaiseNotifyPersistableStateChanged();
    }

    #region IPersistable Members

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);

      // A field is assigned only when the reader reports that the named member was read; otherwise
      // it keeps the null left by PreDeserialize. The "as" cast yields null if the created
      // instance is not of the expected interface. Fields are written directly rather than through
      // the setters, so no handlers are attached and no notifications fire while loading.
      if (reader.ReadAndCreateInstance("ResistanceModel", out IFenleLioSerializable result))
        _resistanceModel = result as IResistanceModel;

      if (reader.ReadAndCreateInstance("AddedMass", out result))
        _addedMass = result as IAddedMass;

      if (reader.ReadAndCreateInstance("Damping", out result))
        _damping = result as IDamping;

      if (reader.ReadAndCreateInstance("Diffraction", out result))
        _diffraction = result as IDiffraction;

      if (reader.ReadAndCreateInstance("ManeuveringCoefficients", out result))
        _maneuveringCoefficients = result as IManeuveringCoefficients;

      if (reader.ReadAndCreateInstance("PrecomputedPotentials", out result))
        _precomputedPotentials = result as StripTheorySectionCollection;


    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);

      // These member names must match the names read back in DeserializeCompoundTypeMembers. A
      // renamed key would leave that field null when a saved hull is reloaded.
      writer.WriteSerializableInstance("ResistanceModel", _resistanceModel);
      writer.WriteSerializableInstance("AddedMass", _addedMass);
      writer.WriteSerializableInstance("Damping", _damping);
      writer.WriteSerializableInstance("Diffraction", _diffraction);
      writer.WriteSerializableInstance("ManeuveringCoefficients", _maneuveringCoefficients);
      writer.WriteSerializableInstance("PrecomputedPotentials", _precomputedPotentials);

    }

    public override void PreDeserialize()
    {
      base.PreDeserialize();

      // Unsubscribing before clearing stops children from a previous state on a reused hull from
      // forwarding changes after it is reloaded. Clearing means a member missing from the stream
      // ends up null rather than keeping the old child.
      if (_resistanceModel != null)
      {
        _resistanceModel.PersistableStateChanged -= HullPersistableStateChanged;
        _resistanceModel = null;
      }

      if (_addedMass != null)
      {
        _addedMass.PersistableStateChanged -= HullPersistableStateChanged;
        _addedMass = null;
      }
      if (_damping != null)
      {
        _damping.PersistableStateChanged -= HullPersistableStateChanged;
        _damping = null;
      }
      if (_diffraction != null)
      {
        _diffraction.PersistableStateChanged -= HullPersistableStateChanged;
        _diffraction = null;
      }
      if (_maneuveringCoefficients != null)
      {
        _maneuveringCoefficients.PersistableStateChanged -= HullPersistableStateChanged;
        _maneuveringCoefficients = null;
      }
      if (_precomputedPotentials != null)
      {
        _precomputedPotentials.PersistableStateChanged -= HullPersistableStateChanged;
        _precomputedPotentials = null;
      }

    }

    public override void PostDeserialize()
    {
      base.PostDeserialize();

      // Handlers are attached only after every member has been read. Without this step, edits to
      // loaded children would not mark the hull as changed.
      if (_resistanceModel != null)
      {
        _resistanceModel.PersistableStateChanged += HullPersistableStateChanged;
      }

      if (_addedMass != null)
      {
        _addedMass.PersistableStateChanged += HullPersistableStateChanged;
      }
      if (_damping != null)
      {
        _damping.PersistableStateChanged += HullPersistableStateChanged;
      }
      if (_diffraction != null)
      {
        _diffraction.PersistableStateChanged += HullPersistableStateChanged;
      }
      if (_maneuveringCoefficients != null)
      {
        _maneuveringCoefficients.PersistableStateChanged += HullPersistableStateChanged;
      }
      if (_precomputedPotentials != null)
      {
        _precomputedPotentials.PersistableStateChanged += HullPersistableStateChanged;
      }

    }
    #endregion
  }
}
