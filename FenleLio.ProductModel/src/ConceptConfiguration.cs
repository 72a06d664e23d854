/*
 * Wraps an IConcept held through a LateBoundMoniker and presents it as a concept of its own,
 * passing taxonomy, geometry, point-of-interest, note-list and control members straight through to
 * the wrapped concept. Mass properties work differently: the wrapper stores a difference matrix
 * and shows a cached combined matrix built by adding the concept to that difference. Each mass
 * edit writes the combined matrix and then recomputes the difference by subtracting the concept.
 * Property and state events from the concept clear that cache and are re-raised by the wrapper,
 * and geometry and structure events are re-raised with the wrapper as sender. Title, author,
 * description and body are kept on the wrapper itself, and event hookup happens either in the
 * public constructor or in PostDeserialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Utilities;
using static FenleLio.Framework.Utilities.ReflectionComparison;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.Math;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// This class defines the <see cref="IConcept"/> based on the <see cref="IConfiguration&lt;IConcept&gt;"/>
  /// interface.
  /// </summary>
  [DoNotEnumerate]
  public class ConceptConfiguration : ReferenceableBase, IConcept, INote, IConfiguration<IConcept>
  {
    /// <summary>
    /// The default constructor.  Initializes the note fields and the identifiers.
    /// </summary>
    protected ConceptConfiguration()
    {
      // Note strings start empty rather than null, and the wrapper gets a fresh TaxonID and a
      // GeomIDImpl owned by this instance. _differenceMassMatrix stays null and no handler is
      // attached, so GetCombinedMassMatrix returns null until a difference matrix and concept data
      // are both in place.
      _title = String.Empty;
      _author = String.Empty;
      _description = String.Empty;
      _body = String.Empty;
      _id = Guid.NewGuid();
      _geomID = new GeomIDImpl(this);
    }

    /// <summary>
    /// Delegates to the two-argument constructor with a null difference, so the wrapper starts with
    /// a default-constructed MassMatrix as its difference.
    /// </summary>
    public ConceptConfiguration(IConcept component)
      : this(component, null)
    {
      _geomID = new GeomIDImpl(this);
    }

    /// <summary>
    /// Handlers attach to the moniker, its current Data and the current difference matrix as they
    /// are at call time. It must therefore run after those fields are assigned, either at the end
    /// of the public constructor or in PostDeserialize.
    /// </summary>
    private void SubscribeToEvents()
    {
      // These two events are taken from the moniker itself, while the geometry and structure
      // events below come from the resolved concept in Data.
      _concept.PersistableStateChanged += OnConceptPersistableStateChanged;
      _concept.PropertyChanged += OnConceptPropertyChanged;
      _concept.Data.GeometryChanged +=
        new EventHandler(OnGeometryChanged);
      _concept.Data.StructureChangedAdd +=
      new EventHandler<StructureChangedEventArgs>(OnStructureChangedAdd);
      _concept.Data.StructureChangedRemove +=
        new EventHandler<StructureChangedEventArgs>(OnStructureChangedRemove);
      _concept.Data.StructureChangedProperty +=
        new EventHandler<StructureChangedPropertyEventArgs>(OnStructureChangedProperty);
      // State changes on the difference matrix reuse the concept's state handler, so editing the
      // difference also drops the cached combined matrix.
      if (_differenceMassMatrix is not null)
        _differenceMassMatrix.PersistableStateChanged += OnConceptPersistableStateChanged;
    }

    /// <summary>
    /// Constructor that initializes the upstream properties so that the underlying
    /// IConcept has a mass matrix that's the sum of the differences masses.
    /// </summary>
    /// <param name="component">The IConcept to decorate.</param>
    /// <param name="differenceMassMatrix">The delta mass matrix.</param>
    public ConceptConfiguration(IConcept component, IMass differenceMassMatrix) : this()
    {
      // A null component is rejected before the moniker is given data or any handler is attached.
      if (component == null)
      {
        throw new ArgumentNullException("Component can not be null.");
      }

      _concept.Data = component;
      // A null difference becomes a default MassMatrix. A non-null one is passed to a new
      // MassMatrix, so the stored difference is a separate instance from the caller's argument.
      _differenceMassMatrix = (differenceMassMatrix == null) ?
        new MassMatrix() : new MassMatrix(differenceMassMatrix);
      // The combined matrix is built eagerly here; after any later clear it is rebuilt lazily by
      // GetCombinedMassMatrix.
      _combinedMassMatrix = _differenceMassMatrix.Add(_concept.Data) as MassMatrix;
      _geomID = new GeomIDImpl(this);

      // Subscribe to events.
      SubscribeToEvents();
    }

    /// <summary>
    /// Delegate the event.
    /// </summary>
    /// <param name="sender">Unused, defined by delegate.</param>
    /// <param name="e">StructureChangedPropertyEventArgs.</param>
    private void OnStructureChangedProperty(object sender, StructureChangedPropertyEventArgs e)
    {
      // Keeps the original signalling object and property name but makes this wrapper the sender.
      // RaiseStructureChangedProperty drops the event while notifications are suspended.
      RaiseStructureChangedProperty(e.SignallingObject, e.PropertyName);
    }

    /// <summary>
    /// Parent and affected children are forwarded unchanged; only the sender becomes this wrapper.
    /// </summary>
    private void OnStructureChangedRemove(object sender, StructureChangedEventArgs e)
    {
      RaiseStructureChangedRemove(e.Parent, e.AffectedChildren);
    }

    private void OnStructureChangedAdd(object sender, StructureChangedEventArgs e)
    {
      RaiseStructureChangedAdd(e.Parent, e.AffectedChildren);
    }

    #region IConcept Members

    /// <summary>
    /// Returns the resolved concept from the moniker, not the moniker itself.
    /// </summary>
    [DisplayName("Component")]
    [Category("Concept Information")]
    [Description("The concept component of this decorator pattern.")]
    [PropertyOrder(1)]
    public IConcept Component => _concept.Data;

    /// <summary>
    /// The cached combined matrix is cleared on every concept property change, and the change is
    /// then re-announced under the same property name. With Add summing, a concept mass of 100 and
    /// a difference of 20 show 120; after the concept moves to 110, the next read rebuilds the
    /// cache and shows 130.
    /// </summary>
    private void OnConceptPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      _combinedMassMatrix = null;
      RaiseNotifyPersistablePropertyChanged(e.PropertyName);
    }

    /// <summary>
    /// Also reached from the difference matrix's own state events. Either way, the cache is dropped
    /// before the state change is passed on.
    /// </summary>
    private void OnConceptPersistableStateChanged(object sender, EventArgs e)
    {
      _combinedMassMatrix = null;
      RaiseNotifyPersistableStateChanged(e);
    }

    /// <summary>
    /// Called when the contained concept's geometry changed.
    /// </summary>
    /// <param name="sender">Unused.</param>
    /// <param name="e">EventArgs indicating nothing.</param>
    public void OnGeometryChanged(object sender, EventArgs e)
    {
      // Marks the wrapper's state changed before announcing GeometryChanged. Unlike the property
      // and state handlers, this one leaves the cached combined matrix in place.
      RaiseNotifyPersistableStateChanged();
      RaiseGeometryChanged();
    }

    /// <summary>
    /// Listeners receive this wrapper as sender with EventArgs.Empty, never the inner concept.
    /// </summary>
    private void RaiseGeometryChanged()
    {
      // Use a local instance for thread safety.
      EventHandler geomChangedHandler = GeometryChanged;
      if (geomChangedHandler != null)
        geomChangedHandler(this, EventArgs.Empty);
    }

    [Browsable(false)]
    [DisplayName("Work Breakdown Structure")]
    [Category("Concept Information")]
    [Description("The WorkBreakdownStructure for this concept.")]
    [PropertyOrder(1)]
    public IWorkBreakdownStructure WorkBreakdownStructure => _concept.Data.WorkBreakdownStructure;

    [Browsable(false)]
    [DisplayName("Component Taxonomy")]
    [Category("Concept Information")]
    [Description("The taxonomy containg the concepts components.")]
    [PropertyOrder(1)]
    public IComponentTaxonomy ComponentTaxonomy => _concept.Data.ComponentTaxonomy;

    [Browsable(false)]
    [DisplayName("Components")]
    [Category("Concept Information")]
    [Description("The enumeration of all leaf composite taxons.")]
    [PropertyOrder(1)]
    public IEnumerable<IComponentTaxon> Components => _concept.Data.Components;

    /// <summary>
    /// Points of interest live only on the wrapped concept; these members keep no state of their
    /// own and raise no event here.
    /// </summary>
    public virtual IPointOfInterest GetPointOfInterest(int index)
    {
      return _concept.Data.GetPointOfInterest(index);
    }

    public virtual IPointOfInterest FindPointOfInterest(string name)
    {
      return _concept.Data.FindPointOfInterest(name);
    }

    [Browsable(false)]
    [DisplayName("Points Of Interest Count")]
    [Category("Concept Information")]
    [Description("The number of analysis points that the component contains.")]
    [PropertyOrder(1)]
    public virtual int PointsOfInterestCount => _concept.Data.PointsOfInterestCount;

    public bool AddPointOfInterest(IPointOfInterest pointOfInterest)
    {
      return _concept.Data.AddPointOfInterest(pointOfInterest);
    }

    public bool RemovePointOfInterest(IPointOfInterest pointOfInterest)
    {
      return _concept.Data.RemovePointOfInterest(pointOfInterest);
    }

    public void ClearPointsOfInterest()
    {
      _concept.Data.ClearPointsOfInterest();
    }

    /// <summary>
    /// Get the non-aggregate brep that results from creating a brep from the geometry.
    /// </summary>
    /// <returns>The non-aggregate brep.</returns>
    public IBrep NonAggregateBrep
    {
      get
      {
        return _concept.Data.NonAggregateBrep;
      }
    }

    [Browsable(false)]
    [DisplayName("Brep")]
    [Category("Concept Information")]
    [Description("The brep associated with this concept.")]
    [PropertyOrder(1)]
    public IBrep Brep => _concept.Data.Brep;

    [Browsable(false)]
    [DisplayName("Controls")]
    [Category("Concept Information")]
    [Description("The dictionary of aggregated controls within concept taxonomy.")]
    [PropertyOrder(1)]
    public IDictionary<string, IControl> Controls => _concept.Data.Controls;

    /// <summary>
    /// Geometry edits go to the concept. If the concept then raises GeometryChanged, the change
    /// reaches this wrapper's listeners through OnGeometryChanged.
    /// </summary>
    public void SetGeometry(IGeometry geometry)
    {
      _concept.Data.SetGeometry(geometry);
    }

    public virtual void AddGeometry(IGeometry geometry)
    {
      _concept.Data.AddGeometry(geometry);
    }

    public virtual void AddGeometryRange(IList<IGeometry> geometry)
    {
      _concept.Data.AddGeometryRange(geometry);
    }

    public void ClearGeometryList()
    {
      _concept.Data.ClearGeometryList();
    }

    [TypeConverter(typeof(UnitConverter))]
    [DisplayName("Mass")]
    [Category("Mass Properties")]
    [Description("The mass of the object.")]
    [PropertyOrder(1)]
    [Unit(BaseDimension.Mass)]
    public virtual double Mass
    {
      get
      {
        // Reads from the cached combined matrix, so it shows the concept's mass combined with the
        // stored difference rather than the concept's own Mass.
        return GetCombinedMassMatrix().Mass;
      }
      set
      {
        // Prevent rounding error from creating a deadlock.
        if (GetCombinedMassMatrix().Mass != value)
        {
          // The cached combined matrix is edited first, and the difference is then recomputed from
          // it by subtracting the concept, so that a later rebuild (difference added back to the
          // concept) reproduces the value. With Add and Subtract acting as sum and difference, a
          // concept mass of 100 set to 120 stores a difference of 20, and 100 plus 20 gives 120
          // again after a cache clear.
          GetCombinedMassMatrix().Mass = value;
          _differenceMassMatrix = GetCombinedMassMatrix().Subtract(_concept.Data) as MassMatrix;
          // Notification comes after both matrices agree, so a handler reading Mass sees the new
          // value.
          RaiseNotifyPersistablePropertyChanged("Mass");
        }
      }
    }

    [TypeConverter(typeof(Point3dConverter))]
    [DisplayName("Center Of Mass")]
    [Category("Mass Properties")]
    [Description("The center of mass of the object relative to its local coordinate system.")]
    [PropertyOrder(2)]
    [Unit(BaseDimension.Length)]
    public virtual Point3DVal CenterOfMass
    {
      get
      {
        return GetCombinedMassMatrix().CenterOfMass;
      }
      set
      {
        // Follows the same order as the Mass setter: skip an equal value, write the combined
        // matrix, recompute the difference, then notify.
        if (GetCombinedMassMatrix().CenterOfMass != value)
        {
          GetCombinedMassMatrix().CenterOfMass = value;
          _differenceMassMatrix = GetCombinedMassMatrix().Subtract(_concept.Data) as MassMatrix;
          // Each mass property notifies by name.
          RaiseNotifyPersistablePropertyChanged("CenterOfMass");
        }
      }
    }

    [TypeConverter(typeof(UnitConverter))]
    [DisplayName("Ixx")]
    [Category("Mass Properties")]
    [Description("The moment of inertia about the body's x-axis.")]
    [PropertyOrder(3)]
    [Unit(DerivedDimension.Urd2)]
    public virtual double Ixx
    {
      get
      {
        return GetCombinedMassMatrix().Ixx;
      }
      set
      {
        // Ixx, Iyy, Izz and the three products of inertia all follow the Mass setter's steps, each
        // raising a change named after its own property.
        if (value != GetCombinedMassMatrix().Ixx)
        {
          // Only this component of the cached combined matrix is written. The other components
          // keep their cached values and carry over into the recomputed difference.
          GetCombinedMassMatrix().Ixx = value;
          _differenceMassMatrix = GetCombinedMassMatrix().Subtract(_concept.Data) as MassMatrix;
          RaiseNotifyPersistablePropertyChanged("Ixx");
        }
      }
    }

    [TypeConverter(typeof(UnitConverter))]
    [DisplayName("Iyy")]
    [Category("Mass Properties")]
    [Description("The moment of inertia about the body's y-axis.")]
    [PropertyOrder(4)]
    [Unit(DerivedDimension.Urd2)]
    public virtual double Iyy
    {
      get
      {
        return GetCombinedMassMatrix().Iyy;
      }
      set
      {
        if (value != GetCombinedMassMatrix().Iyy)
        {
          GetCombinedMassMatrix().Iyy = value;
          _differenceMassMatrix = GetCombinedMassMatrix().Subtract(_concept.Data) as MassMatrix;
          RaiseNotifyPersistablePropertyChanged("Iyy");
        }
      }
    }

    [TypeConverter(typeof(UnitConverter))]
    [DisplayName("Izz")]
    [Category("Mass Properties")]
    [Description("The moment of inertia about the body's z-axis.")]
    [PropertyOrder(5)]
    [Unit(DerivedDimension.Urd2)]
    public virtual double Izz
    {
      get
      {
        return GetCombinedMassMatrix().Izz;
      }
      set
      {
        if (value != GetCombinedMassMatrix().Izz)
        {
          GetCombinedMassMatrix().Izz = value;
          _differenceMassMatrix = GetCombinedMassMatrix().Subtract(_concept.Data) as MassMatrix;
          RaiseNotifyPersistablePropertyChanged("Izz");
        }
      }
    }

    [TypeConverter(typeof(UnitConverter))]
    [DisplayName("Ixy")]
    [Category("Mass Properties")]
    [Description("The product of inertia relative to the body's  x- and y-axes.")]
    [PropertyOrder(6)]
    [Unit(DerivedDimension.Urd2)]
    public virtual double Ixy
    {
      get
      {
        return GetCombinedMassMatrix().Ixy;
      }
      set
      {
        if (value != GetCombinedMassMatrix().Ixy)
        {
          GetCombinedMassMatrix().Ixy = value;
          _differenceMassMatrix = GetCombinedMassMatrix().Subtract(_concept.Data) as MassMatrix;
          RaiseNotifyPersistablePropertyChanged("Ixy");
        }
      }
    }

    [TypeConverter(typeof(UnitConverter))]
    [DisplayName("Ixz")]
    [Category("Mass Properties")]
    [Description("The product of inertia relative to the body's  x- and z-axes.")]
    [PropertyOrder(7)]
    [Unit(DerivedDimension.Urd2)]
    public virtual double Ixz
    {
      get
      {
        return GetCombinedMassMatrix().Ixz;
      }
      set
      {
        if (value != GetCombinedMassMatrix().Ixz)
        {
          GetCombinedMassMatrix().Ixz = value;
          _differenceMassMatrix = GetCombinedMassMatrix().Subtract(_concept.Data) as MassMatrix;
          RaiseNotifyPersistablePropertyChanged("Ixz");
        }
      }
    }

    [TypeConverter(typeof(UnitConverter))]
    [DisplayName("Iyz")]
    [Category("Mass Properties")]
    [Description("The product of inertia relative to the body's y- and z-axes.")]
    [PropertyOrder(8)]
    [Unit(DerivedDimension.Urd2)]
    public virtual double Iyz
    {
      get
      {
        return GetCombinedMassMatrix().Iyz;
      }
      set
      {
        if (value != GetCombinedMassMatrix().Iyz)
        {
          GetCombinedMassMatrix().Iyz = value;
          _differenceMassMatrix = GetCombinedMassMatrix().Subtract(_concept.Data) as MassMatrix;
          RaiseNotifyPersistablePropertyChanged("Iyz");
        }
      }
    }
    #endregion

    #region IGeometry Members

    /// <summary>
    /// Do not allow placement of concepts.
    /// </summary>
    /// <param name="axis2Placement">IAxis2Placement.</param>
    public void Place(IAxis2Placement axis2Placement)
    {
      throw new InvalidOperationException("Concepts can not be placed.");
    }

    /// <summary>
    /// Concepts can not be transformed.
    /// </summary>
    /// <param name="transformation">Transformation.</param>
    /// <returns>false.</returns>
    public bool CanTransform(ITransformation transformation)
    {
      // Returns false for every input, so a caller that checks it first never reaches the throwing
      // Transform.
      return false;
    }

    /// <summary>
    /// Do not allow transformation of concepts.
    /// </summary>
    /// <param name="transformation">Transformation</param>
    public void Transform(ITransformation transformation)
    {
      throw new InvalidOperationException("Concepts can not be transformed.");
    }

    /// <summary>
    /// Both the placed-copy and transformed-copy requests throw, just as Place and Transform do.
    /// </summary>
    public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
    {
      throw new InvalidOperationException("Concepts can not be placed.");
    }

    public IGeometry GetTransformedGeometry(ITransformation transformation)
    {
      throw new InvalidOperationException("Concepts can not be transformed.");
    }

    [Browsable(false)]
    public virtual bool IsValidGeometry => throw new NotImplementedException("The method or operation is not implemented.");

    #endregion

    #region IComponent Members

    /// <summary>
    /// Read from this wrapper's GeomIDImpl rather than forwarded to the concept, unlike most
    /// members here.
    /// </summary>
    public Guid GeomID => _geomID.GeomID;

    /// <summary>
    /// Raised through RaiseGeometryChanged, which OnGeometryChanged calls.
    /// </summary>
    public event EventHandler GeometryChanged;

    #endregion

    #region INote Members

    [DisplayName("Title")]
    [Category("Note Info")]
    [Description("The title of the Note.")]
    [PropertyOrder(1)]
    public string Title
    {
      get
      {
        return _title;
      }
      set
      {
        // Note fields belong to the wrapper, not to the concept. Assigning the current value
        // raises nothing, while a real change raises a persistable property change named after the
        // property.
        if (_title != value)
        {
          _title = value;
          RaiseNotifyPersistablePropertyChanged("Title");
        }
      }
    }

    [DisplayName("Author")]
    [Category("Note Info")]
    [Description("The author of the Note.")]
    [PropertyOrder(3)]
    public string Author
    {
      get
      {
        return _author;
      }
      set
      {
        if (_author != value)
        {
          _author = value;
          RaiseNotifyPersistablePropertyChanged("Author");
        }
      }
    }

    [DisplayName("Description")]
    [Category("Note Info")]
    [Description("The description of the Note.")]
    [PropertyOrder(2)]
    public string Description
    {
      get
      {
        return _description;
      }
      set
      {
        if (_description != value)
        {
          _description = value;
          RaiseNotifyPersistablePropertyChanged("Description");
        }
      }
    }

    [DisplayName("Body")]
    [Category("Note Info")]
    [Description("The body of the Note.")]
    [PropertyOrder(4)]
    public object Body
    {
      get
      {
        return _body;
      }
      set
      {
        // Because Body is an object, != here is reference inequality. Assigning an equal string
        // held in a different instance still counts as a change and notifies.
        if (_body != value)
        {
          _body = value;
          RaiseNotifyPersistablePropertyChanged("Body");
        }
      }
    }

    #endregion

    #region IConceptConfiguration Members

    [Browsable(false)]
    [DisplayName("Is Body")]
    [Category("Concept Information")]
    [Description("The flag defining whether this component taxon is a body.")]
    [PropertyOrder(1)]
    public bool IsBody
    {
      get { return _concept.Data.IsBody; }
      set
      {
        // The value is forwarded only when it differs, so an unchanged value never reaches the
        // concept's setter; no event is raised from here.
        if (value != _concept.Data.IsBody)
          _concept.Data.IsBody = value;
      }
    }

    #endregion

    #region IPersistable Members

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);

      // Reads under the same keys and in the same order that SerializeSimpleTypeMembers writes
      // them. The id is passed by ref, while the note strings are assigned through out parameters;
      // the body is restored among the compound members instead.
      reader.ReadValue("id", ref _id);
      reader.ReadValue("title", out _title);
      reader.ReadValue("author", out _author);
      reader.ReadValue("description", out _description);
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);

      // Only the id and the three note strings are simple members. The body, difference matrix,
      // concept reference and GeomID go through SerializeCompoundTypeMembers.
      writer.WriteValue("id", _id);
      writer.WriteValue("title", _title);
      writer.WriteValue("author", _author);
      writer.WriteValue("description", _description);
    }

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      IFenleLioSerializable persistable;
      base.DeserializeCompoundTypeMembers(reader);
      // Each member is replaced only when the reader produced an instance of the expected type;
      // otherwise the field keeps the value the constructor gave it.
      if (reader.ReadAndCreateInstance("DeltaMassMatrix", out persistable))
      {
        // Check for null in case deserialization failed.
        if (persistable is MassMatrix)
          _differenceMassMatrix = persistable as MassMatrix;
      }

      // The read moniker replaces the one from the field initializer. No handler is attached to it
      // here, because PostDeserialize does that once all members are read.
      if (reader.ReadAndCreateInstance("ConceptReference", out persistable))
      {
        // Check for null in case deserialization failed.
        if (persistable is LateBoundMoniker<IConcept>)
          _concept = persistable as LateBoundMoniker<IConcept>;
      }

      // The body was written as a tuple with a null first item; only Item2 is kept.
      if (reader.ReadAndCreateInstance("body", out persistable))
      {
        // Check for null in case deserialization failed.
        if (persistable is PersistableTuple<string, object> tuple)
          _body = tuple.Item2;
      }
      // GeomID is read into the existing GeomIDImpl rather than into a newly created one.
      reader.ReadSerializableInstance("GeomID", _geomID);
    }

    [NoPrePostDeserialize]
    public override void PostDeserialize()
    {
      // Handlers are attached here, after the moniker and difference matrix from the compound
      // members are assigned. The combined matrix is still null at this point and is built on the
      // first mass read.
      base.PostDeserialize();
      SubscribeToEvents();
    }

    /// <summary>
    /// Get CombinedMass matrix.
    /// </summary>
    /// <returns>MassMatrix</returns>
    protected MassMatrix GetCombinedMassMatrix()
    {
      // The cache is built only when a difference exists, the moniker has a data object and no
      // cache is held. Otherwise the current field is returned, which is null if either input is
      // missing or no build has happened since the last clear. The mass setters rely on repeated
      // calls returning the same instance they just edited.
      if (_differenceMassMatrix is not null && _concept.HasDataObject && _combinedMassMatrix is null)
      {
        _combinedMassMatrix = _differenceMassMatrix.Add(_concept.Data) as MassMatrix;
      }

      return _combinedMassMatrix;
    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      // These keys must match the ones DeserializeCompoundTypeMembers looks up: DeltaMassMatrix,
      // ConceptReference, body and GeomID. The combined matrix is not written, since it is derived
      // from the difference and the concept.
      writer.WriteSerializableInstance("DeltaMassMatrix", _differenceMassMatrix);
      writer.WriteSerializableInstance("ConceptReference", _concept);
      // The body travels inside a tuple with a null first item, and the reader takes it back out
      // of Item2.
      PersistableTuple<string, object> tuple = new(null, _body);
      writer.WriteSerializableInstance("body", tuple);
      writer.WriteSerializableInstance("GeomID", _geomID, false);
    }

    public override object Clone()
    {
      object retVal = base.Clone();
      if (retVal is ConceptConfiguration conceptClone)
      {
        // The clone's GeomIDImpl is told its owner was cloned. If base.Clone returns something
        // other than a ConceptConfiguration, the result is passed back unchanged.
        conceptClone._geomID.OnOwnerClone();
      }
      return retVal;
    }
    #endregion

    #region ITaxon Members

    /// <summary>
    /// TaxonID is the wrapper's own _id, not the concept's. It is fresh from each constructor run
    /// and overwritten by the "id" simple member on deserialization.
    /// </summary>
    [Browsable(false)]
    [DisplayName("Taxon ID")]
    [Category("Taxon Info")]
    [Description("The unique identifier to be used for reference.")]
    [PropertyOrder(1)]
    public Guid TaxonID { get { return _id; } }

    [Browsable(false)]
    [DisplayName("Taxon Name")]
    [Category("Taxon Info")]
    [Description("The taxon's name.")]
    [PropertyOrder(1)]
    public virtual string Name
    {
      get { return _concept.Data.Name; }
      // The name is read from the concept but can never be set through the wrapper; any assignment
      // throws.
      set { throw new InvalidOperationException("Root taxons have no name to set"); }
    }

    [Browsable(false)]
    [DisplayName("Taxon Root")]
    [Category("Taxon Info")]
    [Description("The root taxon, or owner, of this taxon.")]
    [PropertyOrder(1)]
    public virtual IRootTaxon Root
    {
      get { return _concept.Data.Root; }
    }

    [Browsable(false)]
    [DisplayName("Taxon Parent")]
    [Category("Taxon Info")]
    [Description("This taxon's parent, or containing, taxonomy.")]
    [PropertyOrder(1)]
    public virtual ITaxonomy Parent
    {
      get { return _concept.Data.Parent; }
      // Parent is both read from and written to the concept.
      set { _concept.Data.Parent = value; }
    }

    [Browsable(false)]
    [DisplayName("Taxon Depth")]
    [Category("Taxon Info")]
    [Description("The number of layers between this taxon and its root taxon (owner).")]
    [PropertyOrder(1)]
    public virtual int Depth
    {
      get { return _concept.Data.Depth; }
    }

    #endregion

    #region ITaxonomy Members

    public virtual void Clear()
    {
      // The concept's children are cleared first, and only then is the wrapper's own state marked
      // changed.
      _concept.Data.Clear();
      RaiseNotifyPersistableStateChanged();
    }

    [Browsable(false)]
    [DisplayName("Taxon Count")]
    [Category("Taxon Info")]
    [Description("The number of direct children.")]
    [PropertyOrder(1)]
    public virtual int Count { get { return _concept.Data.Count; } }

    public virtual ITaxon GetChildAt(int index) { return _concept.Data.GetChildAt(index); }

    public virtual bool Contains(ITaxon item) { return _concept.Data.Contains(item); }

    public virtual int IndexOf(ITaxon item) { return _concept.Data.IndexOf(item); }

    [Browsable(false)]
    [TypeConverter(typeof(RestrictionInterfaceConverter))]
    [DisplayName("Taxon Restriction")]
    [Category("Taxon Info")]
    [Description("The the restriction to apply to a taxon.")]
    [PropertyOrder(1)]
    public virtual IRestriction Restriction
    {
      get { return _concept.Data.Restriction; }
      set
      {
        // As with IsBody, an equal restriction is not passed on to the concept's setter.
        if (_concept.Data.Restriction != value)
          _concept.Data.Restriction = value;
      }
    }

    /// <summary>
    /// Determine if this contains a compatible object.
    /// </summary>
    /// <param name="targetObj">object to test.</param>
    /// <returns>boolean indicating compatibility.</returns>
    public virtual bool IsAcceptable(object targetObj)
    {
      return _concept.Data.IsAcceptable(targetObj);
    }

    public virtual ILeafTaxon CreateLeafFromPath(string fullName, IPersistable data)
    {
      return _concept.Data.CreateLeafFromPath(fullName, data);
    }

    /// <summary>
    /// Indexer that gets the taxon at the specified index.
    /// </summary>
    /// <param name="index">index</param>
    public ITaxon this[int index] => GetChildAt(index);

    /// <summary>
    /// Indexer that gets the taxon with the specified guid, excluding this taxon.
    /// </summary>
    /// <param name="guid">guid</param>
    public ITaxon this[Guid guid] => Find(guid, false);

    /// <summary>
    /// Indexer that gets the taxon with the specified name.
    /// </summary>
    /// <param name="name">name</param>
    public ITaxon this[string name] => Find(name);

    [Browsable(false)]
    [DisplayName("Taxon Fullname")]
    [Category("Taxon Info")]
    [Description("The full name of taxon that includes its ancestor path, where the path names are separated by the FullNameSeparatorCharacter.")]
    [PropertyOrder(1)]
    public virtual string Fullname
    {
      get { return _concept.Data.Fullname; }
    }

    /// <summary>
    /// Get all descendent taxons from this.
    /// </summary>
    /// <param name="includeSelf">Flag indicating whether to include self in the enumeration.</param>
    /// <returns>IEnumerable of taxons.</returns>
    public IEnumerable<ITaxon> GetDescendents(bool includeSelf)
    {
      return _concept.Data.GetDescendents(includeSelf);
    }

    /// <summary>
    /// Determine if taxon is a descendent taxon (contained under this taxon in parent tree).
    /// </summary>
    /// <param name="taxon">ITaxon</param>
    /// <param name="includeSelf">Flag indicating whether to include self in the enumeration.</param>
    /// <returns>boolean indicating if taxon is descendent.</returns>
    public virtual bool HasDescendent(ITaxon taxon, bool includeSelf)
    {
      return _concept.Data.HasDescendent(taxon, includeSelf);
    }

    /// <summary>
    /// Get all leaf descendent taxons from this.
    /// </summary>
    /// <returns>IEnumerable of ILeafTaxon.</returns>
    public IEnumerable<ILeafTaxon> GetLeafDescendents()
    {
      return _concept.Data.GetLeafDescendents();
    }

    /// <summary>
    /// Get all ancestor taxons from this.
    /// </summary>
    /// <param name="includeSelf">Flag indicating whether to include self in the enumeration.</param>
    /// <returns>IEnumerable of ITaxon.</returns>
    public IEnumerable<ITaxon> GetAncestors(bool includeSelf)
    {
      return _concept.Data.GetAncestors(includeSelf);
    }
    #endregion

    #region IImmutable Members

    [Browsable(false)]
    [DisplayName("Taxon Mutability")]
    [Category("Taxon Info")]
    [Description("Flag indicating of whether this taxon is considered an immutable part of its parent taxonomy.")]
    [PropertyOrder(1)]
    public override Mutability Mutability => _concept.Data.Mutability;

    #endregion

    #region IRootTaxon Members

    public ITaxon Find(string name) { return _concept.Data.Find(name); }

    public ITaxon Find(Guid guid, bool includeSelf) { return _concept.Data.Find(guid, includeSelf); }

    public IList<ITaxon> FindAll(string name) { return _concept.Data.FindAll(name); }

    public ITaxon InsertChildTaxon(ITaxon refChild, string name, IPersistable data)
    {
      // Creates a mutable leaf through the concept, inserts it relative to refChild and returns
      // the created leaf.
      ITaxon child = _concept.Data.CreateLeafTaxon(name, data, false);
      _concept.Data.InsertChildTaxon(refChild, child);
      return child;
    }

    public void InsertChildTaxon(ITaxon refChild, ITaxon child)
    {
      _concept.Data.InsertChildTaxon(refChild, child);
    }

    public ITaxonomy InsertChildTaxonomy(ITaxon refChild, string name,
      IRestriction restriction)
    {
      // Same two steps as the leaf overload, but creating a mutable composite taxon.
      ITaxonomy child = _concept.Data.CreateCompositeTaxon(name, restriction, false);
      _concept.Data.InsertChildTaxon(refChild, child);
      return child;
    }

    public void InsertChildTaxonomy(ITaxon refChild, ITaxonomy child)
    {
      _concept.Data.InsertChildTaxon(refChild, child);
    }

    public ITaxon AppendChildTaxon(string name, IPersistable data, bool makeImmutable)
    {
      // Creation and appending are separate calls to the concept, with makeImmutable passed
      // through to the creation.
      ITaxon child = _concept.Data.CreateLeafTaxon(name, data, makeImmutable);
      _concept.Data.AppendChildTaxon(child);
      return child;
    }

    public ITaxon AppendChildTaxon(string name, IPersistable data)
    {
      // Shorthand for the three-argument overload with makeImmutable false.
      return AppendChildTaxon(name, data, false);
    }

    public void AppendChildTaxon(ITaxon child)
    {
      _concept.Data.AppendChildTaxon(child);
    }

    public ITaxonomy AppendChildTaxonomy(string name,
      IRestriction restriction)
    {
      // Delegates to the concept's own AppendChildTaxonomy with makeImmutable false. The
      // three-argument overload below instead creates the composite and appends it in two calls.
      return _concept.Data.AppendChildTaxonomy(name, restriction, false);
    }

    public ITaxonomy AppendChildTaxonomy(string name,
      IRestriction restriction, bool makeImmutable)
    {
      ITaxonomy child =
        _concept.Data.CreateCompositeTaxon(name, restriction, makeImmutable);
      _concept.Data.AppendChildTaxon(child);
      return child;
    }

    public void AppendChildTaxonomy(ITaxonomy child)
    {
      _concept.Data.AppendChildTaxon(child);
    }

    public ITaxon RemoveChildTaxonAt(int index)
    {
      return _concept.Data.RemoveChildTaxonAt(index);
    }

    public virtual ITaxonomy CreateCompositeTaxon(string name, IRestriction restriction, bool makeImmutable)
    {
      return _concept.Data.CreateCompositeTaxon(name, restriction, makeImmutable);
    }

    public virtual ILeafTaxon CreateLeafTaxon(string name, IPersistable data, bool makeImmutable)
    {
      return _concept.Data.CreateLeafTaxon(name, data, makeImmutable);
    }

    public virtual ITaxon RemoveChildTaxon(ITaxon childToRemove)
    {
      return _concept.Data.RemoveChildTaxon(childToRemove);
    }

    [Browsable(false)]
    [DisplayName("Composite Taxon Type")]
    [Category("Taxon Info")]
    [Description("The type to be returned by a call to CreateCompositeTaxon.")]
    [PropertyOrder(1)]
    public virtual Type CompositeTaxonType => _concept.Data.CompositeTaxonType;

    [Browsable(false)]
    [DisplayName("Leaf Taxon Type")]
    [Category("Taxon Info")]
    [Description("The type to be returned by a call to CreateLeafTaxon.")]
    [PropertyOrder(1)]
    public virtual Type LeafTaxonType => _concept.Data.LeafTaxonType;

    #region IStructureChangedEvents Members

    /// <summary>
    /// These three events are raised only through the Raise helpers below, with this wrapper as
    /// sender.
    /// </summary>
    public event EventHandler<StructureChangedEventArgs> StructureChangedAdd;
    public event EventHandler<StructureChangedEventArgs> StructureChangedRemove;
    public event EventHandler<StructureChangedPropertyEventArgs> StructureChangedProperty;

    private void RaiseStructureChangedAdd(object parent, IEnumerable affectedChildren)
    {
      // While notifications are suspended, structure changes from the concept are returned from
      // without being raised or queued.
      if (_suspendNotifications)
        return;

      // Use a local instance for thread safety.
      EventHandler<StructureChangedEventArgs> structureChangedHandler = StructureChangedAdd;
      if (structureChangedHandler != null)
        structureChangedHandler(this, new StructureChangedEventArgs(parent, affectedChildren));
    }

    private void RaiseStructureChangedRemove(object parent, IEnumerable affectedChildren)
    {
      if (_suspendNotifications)
        return;

      // Use a local instance for thread safety.
      EventHandler<StructureChangedEventArgs> structureChangedHandler = StructureChangedRemove;
      if (structureChangedHandler != null)
        structureChangedHandler(this, new StructureChangedEventArgs(parent, affectedChildren));
    }

    private void RaiseStructureChangedProperty(object owningObject, string propertyName)
    {
      if (_suspendNotifications)
        return;

      // Use a local instance for thread safety.
      EventHandler<StructureChangedPropertyEventArgs> structureChangedHandler = StructureChangedProperty;
      if (structureChangedHandler != null)
      {
        structureChangedHandler(this, new StructureChangedPropertyEventArgs(owningObject, propertyName));
      }
    }
    #endregion

    [Browsable(false)]
    [DisplayName("Fullname Separator")]
    [Category("Taxon Info")]
    [Description("The separator character to be used when concatenating full names.")]
    [PropertyOrder(1)]
    public char FullnameSeparator => _concept.Data.FullnameSeparator;

    #endregion

    #region IAnnotatable Members

    /// <summary>
    /// These are the concept's notes. The wrapper's own title, author, description and body are
    /// separate and are not in this array.
    /// </summary>
    [TypeConverter(typeof(NotesConverter))]
    [DisplayName("Notes")]
    [Category("Annotations")]
    [Description("The separator character to be used when concatenating full names.")]
    [PropertyOrder(1)]
    public virtual INote[] Notes => _concept.Data.Notes;

    [Browsable(false)]
    public int NoteCount => _concept.Data.NoteCount;

    public void AddNote(INote item)
    {
      _concept.Data.AddNote(item);
    }

    public bool RemoveNote(INote item)
    {
      return _concept.Data.RemoveNote(item);
    }

    public void RemoveNoteAt(int index)
    {
      _concept.Data.RemoveNoteAt(index);
    }
    #endregion

    #region IEnumerable<ITaxon> Members

    /// <summary>
    /// Enumeration yields the concept's children; the wrapper adds none of its own.
    /// </summary>
    public IEnumerator<ITaxon> GetEnumerator()
    {
      return _concept.Data.GetEnumerator();
    }

    #endregion

    #region IVisitable Members

    public virtual void Accept(IVisitor visitor)
    {
      // The visitor is handed to the concept's Accept; this wrapper does not pass itself to the
      // visitor.
      _concept.Data.Accept(visitor);
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return _concept.Data.GetEnumerator();
    }
    #endregion

    #region IConcept Members

    public IEnumerable<IConcept> GetBodies()
    {
      return _concept.Data.GetBodies();
    }
    #endregion

    /// <summary>
    /// Get all restrictions contained by taxons within this.  Unique restrictions are guaranteed.
    /// </summary>
    /// <returns>IEnumerable of IRestriction.</returns>
    public IEnumerable<IRestriction> GetAllRestrictions()
    {
      return _concept.Data.GetAllRestrictions();
    }

    /// <summary>
    /// The offset between the mass values shown here and the concept's own values. It is the only
    /// mass state this wrapper persists, and each mass setter replaces it.
    /// </summary>
    protected MassMatrix _differenceMassMatrix;

    /// <summary>
    /// Cache of the difference combined with the concept, where null means it must be rebuilt. It
    /// is cleared by the concept and difference change handlers, rebuilt by GetCombinedMassMatrix
    /// and never serialized.
    /// </summary>
    [NoAutoInitialize]
    private MassMatrix _combinedMassMatrix;

    /// <summary>
    /// The field initializer supplies an empty moniker, which the public constructor fills through
    /// Data and deserialization may replace.
    /// </summary>
    protected LateBoundMoniker<IConcept> _concept = new();

    private string _title;
    private string _author;
    private string _description;
    /// <summary>
    /// Held as object and written inside a tuple, so any body type the writer accepts can be
    /// stored.
    /// </summary>
    private object _body;
    private Guid _id;
    /// <summary>
    /// Owned by this wrapper and given the wrapper as owner. Clone notifies it, and deserialization
    /// reads into it in place.
    /// </summary>
    private GeomIDImpl _geomID;
  }
}
