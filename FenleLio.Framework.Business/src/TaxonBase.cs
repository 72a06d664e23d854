/*
 * Forms the base for nodes of a taxonomy tree: each taxon has a name, a GUID and a parent
 * taxonomy, and the chain of parents ends at an IRootTaxon that supplies the name separator and
 * the allowed taxon types. Fullname, Root, Depth and GetAncestors all walk that parent chain
 * upward. The Parent setter expects the containing taxonomy to already hold (or no longer hold)
 * the taxon, so membership changes come first and Parent follows. Names and IDs are persisted,
 * clones receive fresh IDs, and GetProperties adds a descriptor for each taxon attribute.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;

namespace FenleLio.Framework.Business
{
    [DebuggerDisplay("{DebuggerDisplayString()}")]
    public abstract class TaxonBase : EntityBase, ITaxon, IVisitable
    {
        protected string _name;
        [NoAutoInitialize]
        protected ITaxonomy _parent;
        /// <summary>
        /// A new GUID is generated per instance; deserialization overwrites it and Clone replaces
        /// it.
        /// </summary>
        protected Guid _id = Guid.NewGuid();

        public TaxonBase()
        {
            _name = string.Empty;
        }

        public TaxonBase(string name)
        {
            _name = name;
        }

        internal string DebuggerDisplayString()
        {
            return string.Format("{0}", Name);
        }

        public virtual void Accept(IVisitor visitor)
        {
            visitor.Visit((IVisitable)this);
        }

        #region ITaxon Members

        [Browsable(false)]
        [DisplayName("Taxon ID")]
        [Category("Taxon Info")]
        [Description("The unique identifier to be used for reference.")]
        [PropertyOrderAttribute(1)]
        public Guid TaxonID
        {
            get { return _id; }
        }

        [DisplayName("Taxon Name")]
        [Category("Taxon Info")]
        [Description("The taxon's name.")]
        [PropertyOrderAttribute(1)]
        public virtual string Name
        {
            get { return _name; }
            // Immutable taxa ignore the assignment silently. Once the taxon is attached under a
            // root, a name containing the root's separator throws ArgumentException, for example
            // "a.b" when the separator is ".". A changed value raises the persistable-property
            // notification; an equal value raises nothing.
            set
            {
                if (_mutability.IsImmutable)
                    return;
                if (Root != null && value.IndexOf(Root.FullnameSeparator) != -1)
                    throw new ArgumentException(string.Format("Name cannot include the separator character: {0}", Root.FullnameSeparator));
                if (_name != value)
                {
                    _name = value;
                    RaiseNotifyPersistablePropertyChanged("Name");
                }
            }
        }

        [Browsable(false)]
        [DisplayName("Taxon Fullname")]
        [Category("Taxon Info")]
        [Description("The full name of taxon that includes its ancestor path, where the path names are separated by the FullNameSeparatorCharacter.")]
        [PropertyOrderAttribute(1)]
        public virtual string Fullname
        {
            // Root taxa give an empty string and detached taxa give just their name. Otherwise
            // names are prepended up to, but not including, the root: for Root > Animals > Dogs
            // with separator "/", Dogs gives "Animals/Dogs" and Animals gives "Animals".
            get
            {
                StringBuilder path = new StringBuilder();

                if (this is IRootTaxon)
                    return path.ToString();	// Don't want the name appended twice, when this IS a root taxon

                ITaxon curParent = Parent;
                path.Append(Name);
                if (Root == null)
                    return path.ToString();

                while (!(curParent is IRootTaxon))
                {
                    path.Insert(0, Root.FullnameSeparator);
                    path.Insert(0, curParent.Name);
                    curParent = curParent.Parent;
                }

                return path.ToString();
            }
        }


        [Browsable(false)]
        [DisplayName("Taxon Root")]
        [Category("Taxon Info")]
        [Description("The root taxon, or owner, of this taxon.")]
        [PropertyOrderAttribute(1)]
        public virtual IRootTaxon Root
        {
            // Recurses to the top of the parent chain and returns that node only if it is an
            // IRootTaxon; otherwise it returns null.
            get { return (Parent == null) ? this as IRootTaxon : Parent.Root; }  // if it's not a root taxon and parent is null... problem!!!
        }

        [Browsable(false)]
        [DisplayName("Taxon Parent")]
        [Category("Taxon Info")]
        [Description("This taxon's parent, or containing, taxonomy.")]
        [PropertyOrderAttribute(1)]
        public virtual ITaxonomy Parent
        {
            get { return _parent; }
            // Both membership checks run before anything changes: the old parent must no longer
            // contain the taxon, and the new one must already contain it. Moving a taxonomy also
            // compares each descendant's exact runtime type with the new root's leaf and composite
            // types, throwing InvalidOperationException on the first mismatch. Subclasses of those
            // types do not match.
            set
            {
                if (_parent != value)
                {
                    if (_parent != null)
                    {
                        if (_parent.Contains(this))
                            throw new System.InvalidOperationException("Cannot set Parent property to null while the taxon is still in the taxonomy.");
                    }
                    if (value != null)
                    {
                        if (!value.Contains(this))
                            throw new System.InvalidOperationException("Cannot set Parent property until the taxon has been added to a taxonomy.");
                    }

                    if (value != null)
                    {
                        IRootTaxon root = (value as ITaxon).Root;
                        if (this is ITaxonomy)
                        {
                            foreach (ITaxon item in (((ITaxonomy)this).GetDescendents(true)))
                            {
                                Type type = item.GetType();
                                if (root != null && root.LeafTaxonType != type && root.CompositeTaxonType != type)
                                {
                                    throw new System.InvalidOperationException(string.Format("Taxon type {0} at {1} is not compatible with root type {2}",
                                        type.Name, value.Name, root.GetType().Name));
                                }
                            }
                        }
                    }

                    _parent = value;
                }
            }
        }

        [Browsable(false)]
        [DisplayName("Taxon Depth")]
        [Category("Taxon Info")]
        [Description("The number of layers between this taxon and its root taxon (owner).")]
        [PropertyOrderAttribute(1)]
        public virtual int Depth
        {
            // Counts parent links up to the root: a direct child of the root is 1 and its child is
            // 2. Zero means no root was reached, which includes any taxon with no parent.
            get
            {
                int depth = 1;
                ITaxon parent = Parent;
                if (parent == null)
                    return 0;  // broken root case
                while (!((parent is IRootTaxon)))
                {
                    depth++;
                    parent = parent.Parent;
                    if (parent == null)
                        return 0;  // broken root case
                }
                return depth;
            }
        }

        /// <summary>
        /// Ordered from nearest to farthest, optionally starting with this taxon and ending with
        /// the topmost ancestor, normally the root.
        /// </summary>
        public IEnumerable<ITaxon> GetAncestors(bool includeSelf)
        {
            List<ITaxon> retval = new List<ITaxon>();
            if (includeSelf)
                retval.Add(this);
            ITaxon taxon = this;

            while (taxon.Parent != null)
            {
                taxon = taxon.Parent;
                retval.Add(taxon);
            }

            return retval;
        }
        #endregion

        /// <summary>
        /// Indicates whether an IImmutable type can be made immutable.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Can Make Immutable")]
        [Category("Taxon Info")]
        [Description("Flag indicating of whether this type can be made immutable.")]
        [PropertyOrderAttribute(1)]
        public override bool CanMakeImmutable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Make the object immutable.
        /// </summary>
        /// <remarks>Once immutable always immutable, making the object mutable 
        /// again would defeat the purpose of immutable type</remarks>
        public override bool MakeImmutable()
        {
            // Afterwards the Name setter ignores assignments, and nothing here turns mutability
            // back on.
            _mutability = new Mutability(MutabilityState.Immutable);  // assignment instead of call to MakeImmutable() on Mutability object, to prevent cascade of event

            return _mutability.IsImmutable;
        }


        #region IFenleLioSerializable
        /// <summary>
        /// Deserializes its own simple type properties from a binding
        /// using a SerializationReader reader object.
        /// </summary>
        /// <param name="reader">The SerializationReader reader that will de-serialize the object.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // The field names match SerializeSimpleTypeMembers. The name goes straight into _name,
            // bypassing the separator check and the change notification of the Name setter.
            reader.ReadValue("name", out _name);
            reader.ReadValue("id", ref _id);           // has already been initialized to a value
        }

        /// <summary>
        /// Gets its own simple type properties using a SerializationWriter writer object.
        /// </summary>
        /// <param name="writer">The SerializationWriter writer that will serialize the object.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("name", _name);
            writer.WriteValue("id", _id);
        }
        #endregion

        #region ICloneable implementation

        /// <summary>
        /// Returns a clone with an identical deep copy of the state of the object
        /// and that is mutable.
        /// </summary>
        public override object Clone()
        {
            // Only the ID is reset here, so the clone never shares the original's TaxonID;
            // base.Clone supplies the rest of the copy.
            TaxonBase taxon = (TaxonBase)base.Clone();

            taxon._id = Guid.NewGuid();         // generate a new unique ID

            return taxon;
        }
        #endregion

        /// <summary>
        /// Starts from the base descriptors and appends one TaxonAttributePropertyDescriptor per
        /// ITaxonAttribute instance attribute, so each attribute appears as an extra property of
        /// the taxon.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> alteredList = new List<PropertyDescriptor>();

            foreach (PropertyDescriptor pd in base.GetProperties(attributes))
            {
                alteredList.Add(pd);
            }

            foreach (ITaxonAttribute ia in GetInstanceAttributes(typeof(ITaxonAttribute)))
            {
                alteredList.Add(new TaxonAttributePropertyDescriptor(ia));
            }

            return new PropertyDescriptorCollection(alteredList.ToArray());
        }
    }

}
