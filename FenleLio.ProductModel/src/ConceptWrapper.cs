/*
 * Adapts an existing concept object of type T into a referenceable entity that can be persisted,
 * annotated and used as a concept and a taxonomy. Nearly every concept, taxonomy, note, visitor
 * and enumeration member passes straight through to the object held in _innerConceptMoniker.Data,
 * so the wrapper behaves however that inner concept behaves. The wrapper keeps only a little state
 * of its own: four note fields, a Guid that serves as its taxon identifier, and a geometry
 * identifier object. Serialization writes that Guid, the moniker and the geometry identifier.
 * After loading, PostDeserialize reattaches the work breakdown and component taxonomy roots to
 * child entities it finds by name, and placement and transformation requests are refused with
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.HPC;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using static FenleLio.Framework.Utilities.ReflectionComparison;
using FenleLio.Framework.Business;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Derived types choose T and inherit all the forwarding. T must be a reference type that
    /// implements IConcept, so the wrapped object supports the same interface the wrapper exposes.
    /// </summary>
    [DoNotEnumerate]
    public abstract class ConceptWrapper<T> : ReferenceableBase, IConcept
        where T : class, IConcept
    {
        /// <summary>
        /// The constructor sets all note fields to empty strings, so these getters do not return
        /// null until a caller assigns one.
        /// </summary>
        private string _title;
        private string _author;
        private string _description;
        /// <summary>
        /// Body starts as an empty string but is typed object, so any value can be stored in it.
        /// </summary>
        private object _body;

        /// <summary>
        /// A new Guid is made for each instance and returned as TaxonID. It is written under "id",
        /// so a loaded object takes the stored value in place of the one generated at construction.
        /// </summary>
        private Guid _id;
        /// <summary>
        /// Created with the wrapper as its owner. Clone calls OnOwnerClone on the copy's instance,
        /// and the compound serializer writes and reads it under "GeomID".
        /// </summary>
        private GeomIDImpl _geomID;

        /// <summary>
        /// Holds the wrapped concept, and every forwarding member reads Data from it.
        /// DeserializeCompoundTypeMembers can replace the whole moniker, so code must not keep a
        /// reference to it across a load.
        /// </summary>
        protected LateBoundMoniker<T> _innerConceptMoniker = new LateBoundMoniker<T>();

        /// <summary>
        /// Sets only the state the wrapper owns and assigns no concept. Data is filled later,
        /// either by the public constructor that chains here or by deserialization replacing the
        /// moniker.
        /// </summary>
        protected ConceptWrapper()
        {
            this._title = string.Empty;
            this._author = string.Empty;
            this._description = string.Empty;
            this._body = string.Empty;

            this._id = Guid.NewGuid();
            this._geomID = new GeomIDImpl(this);
        }
        /// <summary>
        /// Runs the parameterless constructor first, so the id, geometry id and note fields exist
        /// before the concept is stored. A null concept is rejected with ArgumentNullException
        /// before anything is stored.
        /// </summary>
        public ConceptWrapper(T concept)
            : this()
        {
            if (concept == null)
            {
                throw new ArgumentNullException("The concept cannot be null.");
            }

            _innerConceptMoniker.Data = concept;
        }

        #region IConcept Members

        /// <summary>
        /// These forwarding members read through the moniker on every call, so after
        /// deserialization replaces it they return values from the new inner concept.
        /// </summary>
        public IWorkBreakdownStructure WorkBreakdownStructure
        {
            get { return _innerConceptMoniker.Data.WorkBreakdownStructure; }
        }
        public IComponentTaxonomy ComponentTaxonomy
        {
            get { return _innerConceptMoniker.Data.ComponentTaxonomy; }
        }
        public IEnumerable<IComponentTaxon> Components
        {
            get { return _innerConceptMoniker.Data.Components; }
        }
        /// <summary>
        /// Index and name lookups go to the inner concept unchanged. How a bad index or an unknown
        /// name is handled is decided there.
        /// </summary>
        public virtual IPointOfInterest GetPointOfInterest(int index)
        {
            return _innerConceptMoniker.Data.GetPointOfInterest(index);
        }
        public virtual IPointOfInterest FindPointOfInterest(string name)
        {
            return _innerConceptMoniker.Data.FindPointOfInterest(name);
        }

        [Browsable(false)]
        [DisplayName("Points Of Interest Count"), Category("Concept Information"), Description("The number of analysis points that the component contains."), PropertyOrder(1)]
        public virtual int PointsOfInterestCount
        {
            get { return _innerConceptMoniker.Data.PointsOfInterestCount; }
        }

        /// <summary>
        /// Returns the inner concept's result as is. The wrapper raises no change notification of
        /// its own when points of interest are edited.
        /// </summary>
        public bool AddPointOfInterest(IPointOfInterest pointOfInterest)
        {
            return _innerConceptMoniker.Data.AddPointOfInterest(pointOfInterest);
        }
        public bool RemovePointOfInterest(IPointOfInterest pointOfInterest)
        {
            return _innerConceptMoniker.Data.RemovePointOfInterest(pointOfInterest);
        }
        public void ClearPointsOfInterest()
        {
            _innerConceptMoniker.Data.ClearPointsOfInterest();
        }

        /// <summary>
        /// Brep, NonAggregateBrep and the body list all come from the inner concept. The wrapper
        /// holds no geometry itself.
        /// </summary>
        public IBrep NonAggregateBrep
        {
            get { return _innerConceptMoniker.Data.NonAggregateBrep; }
        }
        public IEnumerable<IConcept> GetBodies()
        {
            return _innerConceptMoniker.Data.GetBodies();
        }

        [Browsable(false)]
        [DisplayName("Brep"), Category("Concept Information"), Description("The brep associated with this concept."), PropertyOrder(1)]
        public IBrep Brep
        {
            get { return _innerConceptMoniker.Data.Brep; }
        }

        [Browsable(false)]
        [DisplayName("Controls"), Category("Concept Information"), Description("The dictionary of aggregated controls within concept taxonomy."), PropertyOrder(1)]
        public IDictionary<string, IControl> Controls
        {
            get { return _innerConceptMoniker.Data.Controls; }
        }

        /// <summary>
        /// Geometry edits go straight to the inner concept. Unlike Clear, the wrapper raises no
        /// persistable notification here.
        /// </summary>
        public void SetGeometry(IGeometry geometry)
        {
            _innerConceptMoniker.Data.SetGeometry(geometry);
        }
        public virtual void AddGeometry(IGeometry geometry)
        {
            _innerConceptMoniker.Data.AddGeometry(geometry);
        }
        public virtual void AddGeometryRange(IList<IGeometry> geometry)
        {
            _innerConceptMoniker.Data.AddGeometryRange(geometry);
        }
        public void ClearGeometryList()
        {
            _innerConceptMoniker.Data.ClearGeometryList();
        }

        /// <summary>
        /// Mass properties are read from the inner concept each time. The Unit attribute records
        /// the dimension that the attached type converter uses when the value is displayed.
        /// </summary>
        [Unit(BaseDimension.Mass)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        public virtual double Mass
        {
            get { return _innerConceptMoniker.Data.Mass; }
        }

        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Point3dConverter))]
        [Category("Mass Properties")]
        public virtual Point3DVal CenterOfMass
        {
            get { return _innerConceptMoniker.Data.CenterOfMass; }
        }

        /// <summary>
        /// All six inertia values follow the same pattern: an AreaMomentOfInertia unit tag and a
        /// direct read from the inner concept.
        /// </summary>
        [Unit(DerivedDimension.AreaMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        public virtual double Ixx
        {
            get { return _innerConceptMoniker.Data.Ixx; }
        }

        [Unit(DerivedDimension.AreaMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        public virtual double Iyy
        {
            get { return _innerConceptMoniker.Data.Iyy; }
        }

        [Unit(DerivedDimension.AreaMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        public virtual double Izz
        {
            get { return _innerConceptMoniker.Data.Izz; }
        }

        [Unit(DerivedDimension.AreaMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        public virtual double Ixy
        {
            get { return _innerConceptMoniker.Data.Ixy; }
        }

        [Unit(DerivedDimension.AreaMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        public virtual double Ixz
        {
            get { return _innerConceptMoniker.Data.Ixz; }
        }

        [Unit(DerivedDimension.AreaMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [Category("Mass Properties")]
        public virtual double Iyz
        {
            get { return _innerConceptMoniker.Data.Iyz; }
        }

        /// <summary>
        /// Throws for every placement. GetPlacedGeometry below does the same, so a wrapped concept
        /// is never moved through this wrapper.
        /// </summary>
        public void Place(IAxis2Placement axis2Placement)
        {
            throw new InvalidOperationException("Concepts can not be placed.");
        }

        /// <summary>
        /// Always false, which matches Transform and GetTransformedGeometry: both throw
        /// InvalidOperationException for any input.
        /// </summary>
        public bool CanTransform(ITransformation transformation)
        {
            // We'll return false.
            return false;
        }
        public void Transform(ITransformation transformation)
        {
            throw new InvalidOperationException("Concepts can not be transformed.");
        }

        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            throw new InvalidOperationException("Concepts cannot be placed.");
        }
        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            throw new InvalidOperationException("Concepts cannot be transformed.");
        }

        [Browsable(false)]
        public virtual bool IsValidGeometry
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Handlers are stored on the inner concept, not on the wrapper. If deserialization
        /// replaces the moniker, handlers added earlier stay attached to the previous inner
        /// concept.
        /// </summary>
        public event EventHandler GeometryChanged
        {
            add { _innerConceptMoniker.Data.GeometryChanged += value; }
            remove { _innerConceptMoniker.Data.GeometryChanged -= value; }
        }

        /// <summary>
        /// Taken from the geometry id object, not from _id. The two identifiers are separate and
        /// are serialized under different names.
        /// </summary>
        public Guid GeomID
        {
            get { return _geomID.GeomID; }
        }
        #endregion

        #region IReferenceable Members

        /// <summary>
        /// Each note setter compares the new value with the current one and raises the persistable
        /// property change only when they differ. Assigning the same text twice therefore notifies
        /// once, because strings are compared by value.
        /// </summary>
        [DisplayName("Title"), Category("Note Info"), Description("The title of the Note."), PropertyOrder(1)]
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    this.RaiseNotifyPersistablePropertyChanged("Title");
                }
            }
        }

        [DisplayName("Author"), Category("Note Info"), Description("The author of the Note."), PropertyOrder(3)]
        public string Author
        {
            get { return _author; }
            set
            {
                if (_author != value)
                {
                    _author = value;
                    this.RaiseNotifyPersistablePropertyChanged("Author");
                }
            }
        }

        [DisplayName("Description"), Category("Note Info"), Description("The description of the Note."), PropertyOrder(2)]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    this.RaiseNotifyPersistablePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Body is typed object, so != here compares references. Assigning a different instance
        /// with equal content still stores it and raises the change notification.
        /// </summary>
        [DisplayName("Body"), Category("Note Info"), Description("The body of the Note."), PropertyOrder(4)]
        public object Body
        {
            get { return _body; }
            set
            {
                if (_body != value)
                {
                    _body = value;
                    this.RaiseNotifyPersistablePropertyChanged("Body");
                }
            }
        }
        #endregion

        #region IConcept Members

        /// <summary>
        /// Both read and write pass through to the inner concept. The setter writes only when the
        /// value changes, and it raises nothing on the wrapper.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Is Body"), Category("Concept Information"), Description("The flag defining whether this component taxon is a body."), PropertyOrder(1)]
        public bool IsBody
        {
            get
            {
                return _innerConceptMoniker.Data.IsBody;
            }
            set
            {
                if (value != _innerConceptMoniker.Data.IsBody)
                {
                    _innerConceptMoniker.Data.IsBody = value;
                }
            }
        }
        #endregion

        #region IFenleLioSerializable Members

        /// <summary>
        /// Base members are read first. The stored "id" then overwrites the Guid generated in the
        /// constructor, so this key must match the one written in SerializeSimpleTypeMembers.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("id", ref _id);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("id", _id);
        }

        /// <summary>
        /// Restores the inner concept by creating a new instance from the "InnerConcept" entry. The
        /// current moniker is replaced only when an instance was created and it is a
        /// LateBoundMoniker&lt;T&gt;; otherwise the moniker from construction stays. The geometry
        /// id is read into the existing _geomID object, so the instance created with this wrapper
        /// as owner is kept.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable innerConceptMoniker;
            if (reader.ReadAndCreateInstance("InnerConcept", out innerConceptMoniker) )
            { 
                if (innerConceptMoniker is LateBoundMoniker<T>)
                {
                    _innerConceptMoniker = innerConceptMoniker as LateBoundMoniker<T>;
                }
            }
            reader.ReadSerializableInstance("GeomID", _geomID);
        }

        /// <summary>
        /// After loading, looks up two child entities by name through IEntity.FindEntity. When the
        /// matching taxonomy is an AnalytiqueImpl, its Root is set to that child's Identifier. Each
        /// step is skipped if the child is missing, is not an Analytique, or the taxonomy is
        /// another type; in that case the root stays as it was.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Not sure this should be necessary, but it may provide some robustness that we don't get if we
            // do nothing, which we were doing before, since we have not been registering DeserializeNotification
            // in the Concept base class constructor.
            Analytique child = ((IEntity) this).FindEntity("WBS") as Analytique;
            // For example, if FindEntity("WBS") returns an Analytique whose Identifier is X and
            // WorkBreakdownStructure is an AnalytiqueImpl, that structure's Root becomes X.
            if (this.WorkBreakdownStructure is AnalytiqueImpl && child != null)
            {
                (this.WorkBreakdownStructure as AnalytiqueImpl).Root = child.Identifier;
            }

            // The same child variable is reused for the component taxonomy, with the same type and
            // null checks.
            child = ((IEntity) this).FindEntity("Component Taxonomy") as Analytique;
            if (this.ComponentTaxonomy is AnalytiqueImpl && child != null)
            {
                (this.ComponentTaxonomy as AnalytiqueImpl).Root = child.Identifier;
            }
        }

        /// <summary>
        /// The base members are written first, then "InnerConcept" and "GeomID". These names must
        /// match the ones DeserializeCompoundTypeMembers reads.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("InnerConcept", _innerConceptMoniker);
            writer.WriteSerializableInstance("GeomID", _geomID, false);
        }

        /// <summary>
        /// Lets base.Clone make the copy, then calls OnOwnerClone on the copy's geometry id object.
        /// If the result is not a ConceptWrapper&lt;T&gt;, it is returned untouched.
        /// </summary>
        public override object Clone()
        {
            object result = base.Clone();

            ConceptWrapper<T> concept = result as ConceptWrapper<T>;

            if (concept != null)
            {
                concept._geomID.OnOwnerClone();
            }

            return result;
        }

        #endregion

        #region IRootTaxon Members

        /// <summary>
        /// Returns the wrapper's own Guid, not a value read from the inner concept.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Taxon ID"), Category("Taxon Info"), Description("The unique identifier to be used for reference."), PropertyOrder(1)]
        public Guid TaxonID
        {
            get { return _id; }
        }

        /// <summary>
        /// The getter forwards, but the setter throws for any value. A name can only be changed on
        /// the inner concept directly.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Taxon Name"), Category("Taxon Info"), Description("The taxon's name."), PropertyOrder(1)]
        public virtual string Name
        {
            get { return _innerConceptMoniker.Data.Name; }
            set { throw new InvalidOperationException("Root taxons have no name to set"); }
        }

        [Browsable(false)]
        [DisplayName("Taxon Root"), Category("Taxon Info"), Description("The root taxon, or owner, of this taxon."), PropertyOrder(1)]
        public virtual IRootTaxon Root
        {
            get { return _innerConceptMoniker.Data.Root; }
        }

        [Browsable(false)]
        [DisplayName("Taxon Parent"), Category("Taxon Info"), Description("This taxon's parent, or containing, taxonomy."), PropertyOrder(1)]
        public virtual ITaxonomy Parent
        {
            // Unlike Name, Parent can be both read and written through the wrapper.
            get { return _innerConceptMoniker.Data.Parent; }
            set { _innerConceptMoniker.Data.Parent = value; }
        }

        [Browsable(false)]
        [DisplayName("Taxon Depth"), Category("Taxon Info"), Description("The number of layers between this taxon and its root taxon (owner)."), PropertyOrder(1)]
        public virtual int Depth
        {
            get { return _innerConceptMoniker.Data.Depth; }
        }

        [Browsable(false)]
        [DisplayName("Taxon Fullname"), Category("Taxon Info"), Description("The full name of taxon that includes its ancestor path, where the path names are separated by the FullNameSeparatorCharacter."), PropertyOrder(1)]
        public virtual string Fullname
        {
            get { return _innerConceptMoniker.Data.Fullname; }
        }
        public IEnumerable<ITaxon> GetDescendents(bool includeSelf)
        {
            return _innerConceptMoniker.Data.GetDescendents(includeSelf);
        }
        public virtual bool HasDescendent(ITaxon taxon, bool includeSelf)
        {
            return _innerConceptMoniker.Data.HasDescendent(taxon, includeSelf);
        }
        public IEnumerable<ILeafTaxon> GetLeafDescendents()
        {
            return _innerConceptMoniker.Data.GetLeafDescendents();
        }
        public IEnumerable<ITaxon> GetAncestors(bool includeSelf)
        {
            return _innerConceptMoniker.Data.GetAncestors(includeSelf);
        }

        [Browsable(false)]
        [DisplayName("Taxon Mutability"), Category("Taxon Info"), Description("Flag indicating of whether this taxon is considered an immutable part of its parent taxonomy."), PropertyOrder(1)]
        public override Mutability Mutability
        {
            get { return _innerConceptMoniker.Data.Mutability; }
        }

        #endregion ITaxon Members

        #region ITaxonomy Members

        public ITaxon Find(string name)
        {
            return _innerConceptMoniker.Data.Find(name);
        }
        public ITaxon Find(Guid guid, bool includeSelf)
        {
            return _innerConceptMoniker.Data.Find(guid, includeSelf);
        }
        public IList<ITaxon> FindAll(string name)
        {
            return _innerConceptMoniker.Data.FindAll(name);
        }

        /// <summary>
        /// The only forwarding mutator here that also raises a state change on the wrapper. It does
        /// so after the inner concept has been cleared.
        /// </summary>
        public virtual void Clear()
        {
            _innerConceptMoniker.Data.Clear();
            RaiseNotifyPersistableStateChanged();
        }

        [Browsable(false)]
        [DisplayName("Taxon Count"), Category("Taxon Info"), Description("The number of direct children."), PropertyOrder(1)]
        public virtual int Count
        {
            get { return _innerConceptMoniker.Data.Count; }
        }

        public virtual ITaxon GetChildAt(int index)
        {
            return _innerConceptMoniker.Data.GetChildAt(index);
        }
        public virtual bool Contains(ITaxon item)
        {
            return _innerConceptMoniker.Data.Contains(item);
        }
        public virtual int IndexOf(ITaxon item)
        {
            return _innerConceptMoniker.Data.IndexOf(item);
        }

        [Browsable(false)]
        [TypeConverter(typeof(RestrictionInterfaceConverter))]
        [DisplayName("Taxon Restriction"), Category("Taxon Info"), Description("The the restriction to apply to a taxon."), PropertyOrder(1)]
        public virtual IRestriction Restriction
        {
            // The setter skips the write when the restriction is unchanged. For interface-typed
            // values, != compares references.
            get { return _innerConceptMoniker.Data.Restriction; }
            set
            {
                if (_innerConceptMoniker.Data.Restriction != value)
                {
                    _innerConceptMoniker.Data.Restriction = value;
                }
            }
        }

        public virtual bool IsAcceptable(object targetObj)
        {
            return _innerConceptMoniker.Data.IsAcceptable(targetObj);   
        }
        public virtual ILeafTaxon CreateLeafFromPath(string fullName, IPersistable data)
        {
            return _innerConceptMoniker.Data.CreateLeafFromPath(fullName, data);
        }
        /// <summary>
        /// Uses GetChildAt, so a derived type that overrides GetChildAt changes this indexer too.
        /// </summary>
        public ITaxon this[int index]
        {
            get
            {
                return this.GetChildAt(index);
            }
        }
        /// <summary>
        /// Passes includeSelf as false, so the taxonomy itself is left out of the search. Call
        /// Find(guid, true) to include it.
        /// </summary>
        public ITaxon this[Guid guid]
        {
            get
            {
                return this.Find(guid, false);
            }
        }
        /// <summary>
        /// Same as Find(name). Use FindAll to get every taxon with that name.
        /// </summary>
        public ITaxon this[string name]
        {
            get
            {
                return this.Find(name);
            }
        }
        public IEnumerable<IRestriction> GetAllRestrictions()
        {
            return _innerConceptMoniker.Data.GetAllRestrictions();
        }
        public ITaxon InsertChildTaxon(ITaxon refChild, string name, IPersistable data)
        {
            return _innerConceptMoniker.Data.InsertChildTaxon(refChild, name, data);
        }
        public void InsertChildTaxon(ITaxon refChild, ITaxon child)
        {
            _innerConceptMoniker.Data.InsertChildTaxon(refChild, child);
        }
        public ITaxonomy InsertChildTaxonomy(ITaxon refChild, string name, IRestriction restriction)
        {
            return _innerConceptMoniker.Data.InsertChildTaxonomy(refChild, name, restriction);
        }
        /// <summary>
        /// The ITaxonomy overload is sent to the inner concept's InsertChildTaxon, so a taxonomy
        /// child is inserted through the taxon path.
        /// </summary>
        public void InsertChildTaxonomy(ITaxon refChild, ITaxonomy child)
        {
            _innerConceptMoniker.Data.InsertChildTaxon(refChild, child);
        }
        public ITaxon AppendChildTaxon(string name, IPersistable data, bool makeImmutable)
        {
            return _innerConceptMoniker.Data.AppendChildTaxon(name, data, makeImmutable);
        }
        public ITaxon AppendChildTaxon(string name, IPersistable data)
        {
            return _innerConceptMoniker.Data.AppendChildTaxon(name, data);
        }
        public void AppendChildTaxon(ITaxon child)
        {
            _innerConceptMoniker.Data.AppendChildTaxon(child);
        }
        /// <summary>
        /// Passes makeImmutable as false. Use the three-argument overload to choose it.
        /// </summary>
        public ITaxonomy AppendChildTaxonomy(string name, IRestriction restriction)
        {
            return _innerConceptMoniker.Data.AppendChildTaxonomy(name, restriction, false);
        }
        public ITaxonomy AppendChildTaxonomy(string name, IRestriction restriction, bool makeImmutable)
        {
            return _innerConceptMoniker.Data.AppendChildTaxonomy(name, restriction, makeImmutable);
        }
        /// <summary>
        /// Like InsertChildTaxonomy, this appends the taxonomy through the inner concept's
        /// AppendChildTaxon.
        /// </summary>
        public void AppendChildTaxonomy(ITaxonomy child)
        {
            _innerConceptMoniker.Data.AppendChildTaxon(child);
        }
        public virtual ITaxonomy CreateCompositeTaxon(string name, IRestriction restriction, bool makeImmutable)
        {
            return _innerConceptMoniker.Data.CreateCompositeTaxon(name, restriction, makeImmutable);
        }
        public virtual ILeafTaxon CreateLeafTaxon(string name, IPersistable data, bool makeImmutable)
        {
            return _innerConceptMoniker.Data.CreateLeafTaxon(name, data, makeImmutable);
        }
        public virtual ITaxon RemoveChildTaxon(ITaxon childToRemove)
        {
            return _innerConceptMoniker.Data.RemoveChildTaxon(childToRemove);
        }
        public virtual ITaxon RemoveChildTaxonAt(int index)
        {
            return _innerConceptMoniker.Data.RemoveChildTaxonAt(index);
        }

        [Browsable(false)]
        [DisplayName("Composite Taxon Type"), Category("Taxon Info"), Description("The type to be returned by a call to CreateCompositeTaxon."), PropertyOrder(1)]
        public virtual Type CompositeTaxonType
        {
            get { return _innerConceptMoniker.Data.CompositeTaxonType; }
        }

        [Browsable(false)]
        [DisplayName("Leaf Taxon Type"), Category("Taxon Info"), Description("The type to be returned by a call to CreateLeafTaxon."), PropertyOrder(1)]
        public virtual Type LeafTaxonType
        {
            get { return _innerConceptMoniker.Data.LeafTaxonType; }
        }

        [Browsable(false)]
        [DisplayName("Fullname Separator"), Category("Taxon Info"), Description("The separator character to be used when concatenating full names."), PropertyOrder(1)]
        public char FullnameSeparator
        {
            get { return _innerConceptMoniker.Data.FullnameSeparator; }
        }
        /// <summary>
        /// Like GeometryChanged, all three structure events keep their handlers on the inner
        /// concept.
        /// </summary>
        public event EventHandler<StructureChangedEventArgs> StructureChangedAdd
        {
            add { _innerConceptMoniker.Data.StructureChangedAdd += value; }
            remove { _innerConceptMoniker.Data.StructureChangedAdd -= value; }
        }
        public event EventHandler<StructureChangedEventArgs> StructureChangedRemove
        {
            add { _innerConceptMoniker.Data.StructureChangedRemove += value; }
            remove { _innerConceptMoniker.Data.StructureChangedRemove -= value; }
        }
        public event EventHandler<StructureChangedPropertyEventArgs> StructureChangedProperty
        {
            add { _innerConceptMoniker.Data.StructureChangedProperty += value; }
            remove { _innerConceptMoniker.Data.StructureChangedProperty -= value; }
        }
        #endregion // ITaxonomy Members

        #region IAnnotatable Members

        /// <summary>
        /// Returns the inner concept's note array. The wrapper's own Title, Author, Description and
        /// Body are separate from these notes.
        /// </summary>
        [TypeConverter(typeof(NotesConverter))]
        [DisplayName("Notes"), Category("Annotations"), Description("The separator character to be used when concatenating full names."), PropertyOrder(-1)]
        public virtual INote[] Notes
        {
            get { return _innerConceptMoniker.Data.Notes; }
        }
        [Browsable(false)]
        public int NoteCount
        {
            get { return _innerConceptMoniker.Data.NoteCount; }
        }
        /// <summary>
        /// Note edits go straight to the inner concept and raise no notification on the wrapper.
        /// </summary>
        public void AddNote(INote item)
        {
            _innerConceptMoniker.Data.AddNote(item);
        }
        public bool RemoveNote(INote item)
        {
            return _innerConceptMoniker.Data.RemoveNote(item);
        }
        public void RemoveNoteAt(int index)
        {
            _innerConceptMoniker.Data.RemoveNoteAt(index);
        }
        #endregion // IAnnotatable Members

        #region IVisitable Members
        /// <summary>
        /// Passes the visitor to the inner concept's Accept. The wrapper adds no visit of its own.
        /// </summary>
        public virtual void Accept(IVisitor visitor)
        {
            _innerConceptMoniker.Data.Accept(visitor);
        }
        #endregion

        #region IEnumerable<ITaxon> Members

        /// <summary>
        /// Enumerates the inner concept's children, not any state kept by the wrapper.
        /// </summary>
        public IEnumerator<ITaxon> GetEnumerator()
        {
            return _innerConceptMoniker.Data.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// IEnumerator&lt;ITaxon&gt; derives from IEnumerator, so the as cast returns the same
        /// enumerator object the generic method gives.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _innerConceptMoniker.Data.GetEnumerator() as System.Collections.IEnumerator;
        }

        #endregion

    }
}
