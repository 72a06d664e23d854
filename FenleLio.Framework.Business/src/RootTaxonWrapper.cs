using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace FenleLio.Framework.Business
{
    /// <summary>
    /// Shows a root taxon as a note. Title, author, description, body and the identifier are held
    /// here. Every tree query, edit, note and visitor call is passed to the root held in
    /// _innerRootTaxonMoniker.Data. Those calls need Data to be set, and the cast ones also need
    /// Data to implement the cast interface.
    /// </summary>
    public abstract class RootTaxonWrapper<T> :
        ReferenceableBase, IRootTaxon, IAnnotatable, IVisitable, IStructureChangedEvents
        where T : class, IRootTaxon
    {
        #region Construction
        /// <remarks>
        /// Protected default constructor.
        /// </remarks>
        protected RootTaxonWrapper()
        {
            // The strings start empty rather than null, so the change checks in the setters
            // compare against a real value. _body is left null.
            _title = String.Empty;
            _author = String.Empty;
            _description = String.Empty;
            _body = String.Empty;

            // Each instance gets a fresh identifier here. DeserializeSimpleTypeMembers later
            // replaces it with the stored "id", which is how the identity carries across save and
            // load.
            _id = Guid.NewGuid();
        }

        /// <remarks>
        /// Constructs a wrapper around the specified root taxon.
        /// </remarks>
        public RootTaxonWrapper(T rootTaxon) : this()
        {
            // The field initializer has already created the moniker before this body runs, so
            // assigning Data here cannot hit a null moniker. This constructor does not subscribe
            // to the moniker's events; only PostDeserialize calls SubscribeToEvents.
            _innerRootTaxonMoniker.Data = rootTaxon;
        }

        #endregion

        /// <summary>
        /// Passes the moniker's change events on as this wrapper's own persistable notifications.
        /// Handlers are attached to whatever moniker is in the field at call time, so it must run
        /// after the moniker is final. Each call adds another pair of handlers, so calling it twice
        /// sends every notification twice.
        /// </summary>
        protected virtual void SubscribeToEvents()
        {
            _innerRootTaxonMoniker.PersistableStateChanged += new EventHandler(OnRootTaxonPersistableStateChanged);
            _innerRootTaxonMoniker.PropertyChanged += OnRootTaxonPropertyChanged;
        }

        /// <summary>
        /// Starts as an empty moniker so the field is never null. DeserializeCompoundTypeMembers
        /// may replace it with the loaded one.
        /// </summary>
        protected LateBoundMoniker<T> _innerRootTaxonMoniker = new LateBoundMoniker<T>();
        private void OnRootTaxonPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes the property name through unchanged, so listeners see the inner root's
            // property names as if they were this wrapper's.
            RaiseNotifyPersistablePropertyChanged(e.PropertyName);
        }

        private void OnRootTaxonPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged(e);
        }

        #region IRootTaxon member implementation

        #region Private data members
        private Guid _id;
        private string _title;
        private string _author;
        private string _description;
        private object _body;
        #endregion

        #region User Visible Properties

        [DisplayName("Title"), Category("Note Info")]
        [ 
        Description("The title of the Note."), PropertyOrder(1)
        ]
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // String inequality compares by value, so assigning the same text raises nothing.
                if (_title != value)
                {
                    _title = value;
                    RaiseNotifyPersistablePropertyChanged("Title");
                }
            }
        }

        [DisplayName("Author"), Category("Note Info")]
        [
        Description("The author of the Note."), PropertyOrder(3)
        ]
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

        [DisplayName("Description"), Category("Note Info")]
        [
        Description("The description of the Note."), PropertyOrder(2)
        ]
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

        [DisplayName("Body"), Category("Note Info")]
        [
        Description("The body of the Note."), PropertyOrder(4)
        ]
        public object Body
        {
            get
            {
                return _body;
            }
            set
            {
                // For object, != compares references. Assigning a different instance with equal
                // content still raises "Body", and only a same-reference assignment is skipped.
                if (_body != value)
                {
                    _body = value;
                    RaiseNotifyPersistablePropertyChanged("Body");
                }
            }
        }

        #endregion

        #region Serialization

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // The field is passed by ref, so the reader writes the stored identifier straight into
            // _id, over the one made in the constructor.
            reader.ReadValue("id", ref _id);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("id", _id);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable obj;
            // The moniker is replaced only when an instance was created and it has the exact
            // generic moniker type. Otherwise the empty moniker from the field initializer stays.
            if (reader.ReadAndCreateInstance("RootTaxonReference", out obj) && obj is LateBoundMoniker<T>)
            {
                _innerRootTaxonMoniker = obj as LateBoundMoniker<T>;
            }
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();

            // This must come after base.PostDeserialize and after the compound members are read.
            // Subscribing earlier would attach the handlers to the moniker that deserialization
            // discards.
            SubscribeToEvents();
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // Only the moniker is written under "RootTaxonReference", the same key
            // DeserializeCompoundTypeMembers reads back.
            writer.WriteSerializableInstance("RootTaxonReference", _innerRootTaxonMoniker);
        }
        #endregion
        #endregion




        #region ITaxon member implementation
        // The unique identifier used to reference this taxon.
        [Browsable(false), DisplayName("Taxon ID"), Category("Taxon Info")]
        [
        Description("The unique identifier to be used for reference."), PropertyOrder(1)
        ]
        public Guid TaxonID => _id;

        /// <summary>
        /// The getter reads the inner root's name. The setter always throws, because a root has no
        /// name to set.
        /// </summary>
        [Browsable(false), DisplayName("Taxon Name"), Category("Taxon Info")]
        [
        Description("Gets or sets this taxon's name."), PropertyOrder(1)
        ]
        public virtual string Name
        {
            get
            {
                return _innerRootTaxonMoniker.Data.Name;
            }
            set
            {
                throw new InvalidOperationException("Root taxons have no name to set");
            }
        }

        [Browsable(false), DisplayName("Taxon Root"), Category("Taxon Info")]
        [
        Description("Gets the root taxon, which is itself."), PropertyOrder(1)
        ]
        public virtual IRootTaxon Root
        {
            get
            {
                return _innerRootTaxonMoniker.Data.Root;
            }
        }

        [Browsable(false), DisplayName("Taxon Parent"), Category("Taxon Info")]
        [
        Description("Get this taxon's parent taxon, if any."), PropertyOrder(1)
        ]
        public virtual ITaxonomy Parent
        {
            get
            {
                return _innerRootTaxonMoniker.Data.Parent;
            }
            set
            {
                // Sets the parent on the inner root. This wrapper keeps no parent of its own.
                _innerRootTaxonMoniker.Data.Parent = value;
            }
        }

        [Browsable(false), DisplayName("Taxon Depth"), Category("Taxon Info")]
        [
        Description("Gets the depth of this taxon below its containing taxonomy's root taxon; always returns 0."), PropertyOrder(1)
        ]
        public virtual int Depth
        {
            get
            {
                return _innerRootTaxonMoniker.Data.Depth;
            }
        }

        [Browsable(false), DisplayName("Taxon Fullname"), Category("Taxon Info")]
        [
        Description("Gets the full name of taxon that includes its ancestor path, where the path names are separated by the FullNameSeparatorCharacter specified by the owning RootTaxon."), PropertyOrder(1)
        ]
        public virtual string Fullname
        {
            get
            {
                return _innerRootTaxonMoniker.Data.Fullname;
            }
        }

        public IEnumerable<ITaxon> GetDescendents(bool includeSelf)
        {
            return _innerRootTaxonMoniker.Data.GetDescendents(includeSelf);
        }

        public virtual bool HasDescendent(ITaxon taxon, bool includeSelf)
        {
            return _innerRootTaxonMoniker.Data.HasDescendent(taxon, includeSelf);
        }

        public IEnumerable<ILeafTaxon> GetLeafDescendents()
        {
            return _innerRootTaxonMoniker.Data.GetLeafDescendents();
        }

        public IEnumerable<ITaxon> GetAncestors(bool includeSelf)
        {
            return _innerRootTaxonMoniker.Data.GetAncestors(includeSelf);
        }

        [Browsable(false), DisplayName("Taxon Mutability"), Category("Taxon Info")]
        [
        Description("Flag indicating of whether this taxon is considered an immutable part of its parent taxonomy."), PropertyOrder(1)
        ]
        public override Mutability Mutability 
        { 
            get
            {
                // This override hands back the inner root's mutability rather than anything the
                // base class holds.
                return _innerRootTaxonMoniker.Data.Mutability;
            }
        }

        #endregion




        #region Collection<ITaxon> member implementation
        public ITaxon Find(string name)
        {
            return _innerRootTaxonMoniker.Data.Find(name);
        }

        public ITaxon Find(Guid guid, bool includeSelf)
        {
            return _innerRootTaxonMoniker.Data.Find(guid, includeSelf);
        }

        public IList<ITaxon> FindAll(string name)
        {
            return _innerRootTaxonMoniker.Data.FindAll(name);
        }

        public virtual void Clear()
        {
            _innerRootTaxonMoniker.Data.Clear();

            // The inner Clear may already notify through the subscribed moniker events. This raise
            // makes sure a state change reaches listeners even when those events were never
            // subscribed.
            RaiseNotifyPersistableStateChanged();
        }

        [Browsable(false), DisplayName("Taxon Count"), Category("Taxon Info")]
        [
        Description("The number of direct children."), PropertyOrder(1)
        ]
        public virtual int Count
        {
            get
            {
                return _innerRootTaxonMoniker.Data.Count;
            }
        }

        public virtual ITaxon GetChildAt(int index)
        {
            return _innerRootTaxonMoniker.Data.GetChildAt(index);
        }

        public virtual bool Contains(ITaxon item)
        {
            return _innerRootTaxonMoniker.Data.Contains(item);
        }

        public virtual int IndexOf(ITaxon  item)
        {
            return _innerRootTaxonMoniker.Data.IndexOf(item);
        }
        #endregion



        #region ITaxonomy member implementation
        [Browsable(false), DisplayName("Taxon Restriction"), Category("Taxon Info")]
        [
        Description("The the restriction to apply to a taxon."), PropertyOrder(1)
        ]
        [TypeConverter(typeof(RestrictionInterfaceConverter))]
        public virtual IRestriction Restriction
        {
            get
            {
                return _innerRootTaxonMoniker.Data.Restriction;
            }
            set
            {
                // Compares first, so assigning the current restriction does not write to the inner
                // root.
                if (_innerRootTaxonMoniker.Data.Restriction != value)
                {
                    _innerRootTaxonMoniker.Data.Restriction = value;
                }
            }
        }

        public virtual bool IsAcceptable(object targetObj)
        {
            return _innerRootTaxonMoniker.Data.IsAcceptable(targetObj);
        }

        public virtual ILeafTaxon CreateLeafFromPath(string fullName, IPersistable data)
        {
            return _innerRootTaxonMoniker.Data.CreateLeafFromPath(fullName, data);
        }
        #endregion



        #region Indexing
        /// <summary>
        /// Allow for indexling directly into the object using array dereference syntax.
        /// </summary>
        /// <param name="index">The zero based index.</param>
        /// <returns>The child taxon at the specified index.</returns>
        public ITaxon this[int index]
        {
            get
            {
                return GetChildAt(index);
            }
        }

        public ITaxon this[Guid guid]
        {
            get
            {
                // Looks only among the descendants. With includeSelf false, the inner root's own
                // identifier does not match here.
                return Find(guid, false);
            }
        }

        public ITaxon this[string name]
        {
            get
            {
                return Find(name);
            }
        }
        #endregion



        #region Interior nodes methods
        public IEnumerable<IRestriction> GetAllRestrictions()
        {
            return _innerRootTaxonMoniker.Data.GetAllRestrictions();
        }

        #region Insertion
        /// <summary>
        /// Insert a new ITaxon leaf taxon into this taxonomy directly before the specified child taxon.
        /// </summary>
        /// <param name="refChild">The child taxon to be used as the insertion point.</param>
        /// <param name="name">The name to be give to the new taxon.</param>
        /// <param name="data">The data object to be bound to the new taxon.</param>
        /// <returns>The newly created leaf taxon that has been inserted into this taxonomy.</returns>
        public ITaxon InsertChildTaxon(ITaxon refChild, string name, IPersistable data)
        {
            return _innerRootTaxonMoniker.Data.InsertChildTaxon(refChild,name,data);
        }

        /// <summary>
        /// Insert a new ITaxon taxon into this taxonomy directly before the specified child taxon.
        /// </summary>
        /// <param name="refChild">The existing child taxon to be used as the insertion point.</param>
        /// <param name="child">The ITaxon instance to be inserted into this taxonomy.</param>
        public void InsertChildTaxon(ITaxon refChild, ITaxon child)
        {
            _innerRootTaxonMoniker.Data.InsertChildTaxon(refChild, child);
        }

        /// <summary>
        /// Insert a new taxonomy into this taxonomy directly before the specified child taxon.
        /// </summary>
        /// <param name="refChild">The child taxon to be used as the insertion point.</param>
        /// <param name="name">The name to be give to the new taxon.</param>
        /// <param name="restriction">The restriction to be applied to the new taxonomy.</param>
        /// <returns>The newly created taxonomy that has been inserted into this taxonomy.</returns>
        public ITaxonomy InsertChildTaxonomy(ITaxon refChild, string name, IRestriction restriction)
        {
            return _innerRootTaxonMoniker.Data.InsertChildTaxonomy(refChild, name, restriction);
        }

        /// <summary>
        /// Insert a new ITaxon taxon into this taxonomy directly before the specified child taxon.
        /// </summary>
        /// <param name="refChild">The existing child taxon to be used as the insertion point.</param>
        /// <param name="child">The ITaxonomy instance to be inserted into this taxonomy.</param>
        public void InsertChildTaxonomy(ITaxon refChild, ITaxonomy child)
        {
            // Routes through the same inner InsertChildTaxon used for plain taxa, so a taxonomy
            // and a leaf are inserted the same way.
            _innerRootTaxonMoniker.Data.InsertChildTaxon(refChild,child);
        }
        #endregion



        #region Addition
        /// <summary>
        /// Create a new ITaxon leaf taxon and append it to the end of this taxonomy, and immediately make it immutable.
        /// </summary>
        /// <param name="name">The name to be give to the new taxon.</param>
        /// <param name="data">The data object to be bound to the new taxon.</param>
        /// <returns>The newly created leaf taxon that has been appended to this taxonomy.</returns>
        public ITaxon AppendChildTaxon(string name, IPersistable data, bool makeImmutable)
        {
            return _innerRootTaxonMoniker.Data.AppendChildTaxon(name,data,makeImmutable);
        }

        /// <summary>
        /// Create a new ITaxon leaf taxon and append it to the end of this taxonomy.
        /// </summary>
        /// <param name="name">The name to be give to the new taxon.</param>
        /// <param name="data">The data object to be bound to the new taxon.</param>
        /// <returns>The newly created leaf taxon that has been appended to this taxonomy.</returns>
        public ITaxon AppendChildTaxon(string name, IPersistable data)
        {
            return _innerRootTaxonMoniker.Data.AppendChildTaxon(name,data);
        }

        /// <summary>
        /// Append an ITaxon instance to the end of this taxonomy.
        /// </summary>
        /// <param name="child">The ITaxon instance to be appended to this taxonomy.</param>
        public void AppendChildTaxon(ITaxon child)
        {
            _innerRootTaxonMoniker.Data.AppendChildTaxon(child);
        }

        /// <summary>
        /// Create a new merge taxonomy and append it to the end of this taxonomy.
        /// </summary>
        /// <param name="name">The name to be give to the new taxonomy.</param>
        /// <param name="restriction">The restriction to be applied to the new taxonomy.</param>
        /// <returns>The newly created taxonomy that has been appended to this taxonomy.</returns>
        public ITaxonomy AppendChildTaxonomy(string name, IRestriction restriction)
        {
            // Same as the three-argument overload with makeImmutable set to false.
            return _innerRootTaxonMoniker.Data.AppendChildTaxonomy(name, restriction,false);
        }

        /// <summary>
        /// Create a new merge taxonomy, immediately make it immutable, and append it to the end of this taxonomy.
        /// </summary>
        /// <param name="name">The name to be give to the new taxonomy.</param>
        /// <param name="restriction">The restriction to be applied to the new taxonomy.</param>
        /// <returns>The newly created taxonomy that has been appended to this taxonomy.</returns>
        public ITaxonomy AppendChildTaxonomy(string name, IRestriction restriction, bool makeImmutable)
        {
            return _innerRootTaxonMoniker.Data.AppendChildTaxonomy(name, restriction, makeImmutable);
        }

        /// <summary>
        /// Append an ITaxonomy instance to the end of this taxonomy.
        /// </summary>
        /// <param name="child">The ITaxon instance to be appended to this taxonomy.</param>
        public void AppendChildTaxonomy(ITaxonomy child)
        {
            // Appends through the inner AppendChildTaxon, the same path used for plain taxa.
            _innerRootTaxonMoniker.Data.AppendChildTaxon(child);
        }
        #endregion



        #region Removal
        // Remove a child taxon from this taxonomy.
        public ITaxon RemoveChildTaxonAt(int index)
        {
            return _innerRootTaxonMoniker.Data.RemoveChildTaxonAt(index);
        }

        public ITaxon RemoveChildTaxon(ITaxon childToRemove)
        {
            return _innerRootTaxonMoniker.Data.RemoveChildTaxon(childToRemove);
        }
        #endregion

        /// <summary>
        /// Create a new composite taxonomy using the wrapped root taxon.
        /// </summary>
        public virtual ITaxonomy CreateCompositeTaxon(string name, IRestriction restriction,bool makeImmutable)
        {
            return _innerRootTaxonMoniker.Data.CreateCompositeTaxon(name, restriction, makeImmutable);
        }

        public virtual ILeafTaxon CreateLeafTaxon(string name, IPersistable data, bool makeImmutable)
        {
            return _innerRootTaxonMoniker.Data.CreateLeafTaxon(name, data, makeImmutable);
        }

        [Browsable(false), DisplayName("Composite Taxon Type"), Category("Taxon Info")]
        [
        Description("The type to be returned by a call to CreateCompositeTaxon."), PropertyOrder(1)
        ]
        public virtual Type CompositeTaxonType
        {
            get
            {
                return _innerRootTaxonMoniker.Data.CompositeTaxonType;
            }
        }

        /// <summary>
        /// The ILeafTaxon instantiation type to be used when calling CreateLeafTaxon.  This allows objects derived from RootTaxon to instantiate
        /// the proper instance type without requiring that implmentation to completely overload the CreateLeafTaxon method.  An implementation
        /// that wants/needs to overload the returned type should provide an override for this property.
        /// </summary>
        [Browsable(false), DisplayName("Leaf Taxon Type"), Category("Taxon Info")]
        [Description("The type to be returned by a call to CreateLeafTaxon."), PropertyOrder(1)]
        public virtual Type LeafTaxonType
        {
            get
            {
                return _innerRootTaxonMoniker.Data.LeafTaxonType;
            }
        }
        #endregion

        #region IRefactorableTaxonomy interface implementation
        /// <summary>
        /// Handlers are stored on the inner root at the moment of subscribing. If Data is swapped
        /// later, existing handlers stay on the old root, and a remove against the new root does
        /// not detach them. The cast throws if Data does not implement IStructureChangedEvents.
        /// </summary>
        public event EventHandler<StructureChangedEventArgs> StructureChangedAdd
        {
            add
            {
                ((IStructureChangedEvents)_innerRootTaxonMoniker.Data).StructureChangedAdd += value;
            }
            remove
            {
                ((IStructureChangedEvents)_innerRootTaxonMoniker.Data).StructureChangedAdd -= value;
            }
        }

        public event EventHandler<StructureChangedEventArgs> StructureChangedRemove
        {
            add
            {
                ((IStructureChangedEvents)_innerRootTaxonMoniker.Data).StructureChangedRemove += value;
            }
            remove
            {
                ((IStructureChangedEvents)_innerRootTaxonMoniker.Data).StructureChangedRemove -= value;
            }
        }

        public event EventHandler<StructureChangedPropertyEventArgs> StructureChangedProperty
        {
            add
            {
                ((IStructureChangedEvents)_innerRootTaxonMoniker.Data).StructureChangedProperty += value;
            }
            remove
            {
                ((IStructureChangedEvents)_innerRootTaxonMoniker.Data).StructureChangedProperty -= value;
            }
        }
        #endregion



        #region IRootTaxon interface
        /// <summary>
        /// The string to be used to separate component taxon names when generating a taxon's FullName.
        /// </summary>
        [Browsable(false), DisplayName("Fullname Separator"), Category("Taxon Info")]
        [Description("The separator character to be used when concatenating full names."), PropertyOrder(-1)]
        public char FullnameSeparator{ get { return _innerRootTaxonMoniker.Data.FullnameSeparator; } }
        #endregion

        #region IAnnotatable interface implementation
        /// <summary>
        /// The notes live on the inner root, not on this wrapper. The cast throws if Data does not
        /// implement IAnnotatable.
        /// </summary>
        [TypeConverterAttribute(typeof(NotesConverter))]
        [DisplayName("Notes"), Category("Annotations")]
        [Description("The separator character to be used when concatenating full names."), PropertyOrder(1)]
        public virtual INote[] Notes { get { return ((IAnnotatable)_innerRootTaxonMoniker.Data).Notes; } }

        [Browsable(false)]
        public int NoteCount { get { return ((IAnnotatable)_innerRootTaxonMoniker.Data).NoteCount; } }

        public void AddNote(INote item)
        {
            ((IAnnotatable)_innerRootTaxonMoniker.Data).AddNote(item);
        }

        public bool RemoveNote(INote item)
        {
            return ((IAnnotatable)_innerRootTaxonMoniker.Data).RemoveNote(item);
        }

        public void RemoveNoteAt(int index)
        {
            ((IAnnotatable)_innerRootTaxonMoniker.Data).RemoveNoteAt(index);
        }
        #endregion

        #region IVisitable interface implementation
        /// <summary>
        /// The visitor is handed to the inner root, so visiting sees that root, not this wrapper.
        /// </summary>
        public virtual void Accept(IVisitor visitor)
        {
            ((IVisitable)_innerRootTaxonMoniker.Data).Accept(visitor);
        }
        #endregion
        #region IEnumerable<ITaxon> interface implementation
        public IEnumerator<ITaxon> GetEnumerator()
        {
            return _innerRootTaxonMoniker.Data.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator gives the same sequence as the generic one.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _innerRootTaxonMoniker.Data.GetEnumerator();
        }
        #endregion
    }
}
