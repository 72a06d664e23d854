/*
 * Holds the inner nodes of a taxon tree: each node keeps an ordered list of child taxa and an
 * optional restriction. The insert and append methods here all end in InsertChildTaxonAt, which
 * checks inherited taxon attributes, sets the child's Parent, subscribes to its state changes so
 * they bubble up, and raises the state-changed and structure-added events; removal undoes those
 * steps. IsAcceptable tests a candidate against the restrictions gathered from GetAncestors(true).
 * Lookups by name or ID scan the pre-order descendant list, and serialization writes the
 * restriction followed by each child under the "Taxon" key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using FenleLio.Framework.Utilities;

namespace FenleLio.Framework.Business
{
    public class CompositeTaxon : TaxonBase, ITaxonomy
    {
        protected IRestriction _restriction = null;

        [NoAutoInitialize]
        protected List<ITaxon> _children = new List<ITaxon>();

        public CompositeTaxon()
            : base()
        { }

        /// <summary>
        /// Initializes a new instance of the CompositeTaxon class.
        /// </summary>
        /// <param name="name">The name of this composite taxon.</param>
        public CompositeTaxon(string name, IRestriction restriction = null)
            : base(name)
        {
            _restriction = restriction;
        }

        #region Implementation of ITaxonomy

        /// <summary>
        /// Indexes direct children only. The Guid and name indexers instead search every descendant
        /// below this node, excluding the node itself, and return null when nothing matches.
        /// </summary>
        public ITaxon this[int index]
        {
            get { return GetChildAt(index); }
        }

        public ITaxon this[Guid guid]
        {
            get { return Find(guid, false); }
        }

        public ITaxon this[string name]
        {
            get { return Find(name); }
        }

        /// <summary>
        /// Unlike RemoveChildTaxonAt, this only empties the list and raises a state change: no
        /// StructureChangedRemove is raised, and the removed children's Parent and subscriptions
        /// are left as they were.
        /// </summary>
        public void Clear()
        {
            _children.Clear();

            RaiseNotifyPersistableStateChanged();
        }

        [Browsable(false)]
        [DisplayName("Taxon Count")]
        [Category("Taxon Info")]
        [Description("The number of direct children under this composite taxon.")]
        [PropertyOrder(1)]
        public int Count
        {
            get { return _children.Count; }
        }

        public ITaxon GetChildAt(int index)
        {
            return _children[index];
        }

        public bool Contains(ITaxon item)
        {
            return _children.Contains(item);
        }

        public int IndexOf(ITaxon item)
        {
            return _children.IndexOf(item);
        }

        [Browsable(false)]
        [TypeConverter(typeof(RestrictionInterfaceConverter))]
        [DisplayName("Taxon Restriction")]
        [Category("Taxon Info")]
        [Description("The classifying restriction this composite taxon adds to its descendents.")]
        [PropertyOrder(1)]
        public virtual IRestriction Restriction
        {
            get
            {
                return _restriction;
            }
            set
            {
                if (_restriction != value)
                {
                    _restriction = value;
                    RaiseNotifyPersistablePropertyChanged("Restriction");
                }
            }
        }

        /// <summary>
        /// Yields the Restriction of each ancestor from GetAncestors(true) that is an ITaxonomy,
        /// null ones included; other ancestors contribute nothing. As an iterator, it walks the
        /// ancestors lazily while the caller enumerates.
        /// </summary>
        public IEnumerable<IRestriction> GetAllRestrictions()
        {
            foreach (ITaxon t in GetAncestors(true))
            {
                if (t is ITaxonomy)
                {
                    ITaxonomy ts = t as ITaxonomy;
                    yield return ts.Restriction;
                }
            }
        }

        public virtual bool IsAcceptable(object targetObj)
        {
            bool result = true;
            // A leaf is replaced by its Data, so restrictions test the payload rather than the
            // wrapper; any other object is tested as given.
            object target = ((targetObj is ILeafTaxon) ? (targetObj as ILeafTaxon).Data : targetObj);

            // Null restrictions are skipped. The first rejection returns false at once, so later
            // restrictions are not asked, and when there is no non-null restriction the result is
            // true.
            foreach (IRestriction r in GetAllRestrictions())
            {
                if (r != null)
                {
                    result &= r.IsAcceptable(target);

                    if (result == false)
                        return false;
                }
            }

            return true;
        }

        #region Implementation of IStructureChangedEvents

        public event EventHandler<StructureChangedEventArgs> StructureChangedAdd;

        public event EventHandler<StructureChangedEventArgs> StructureChangedRemove;

        public event EventHandler<StructureChangedPropertyEventArgs> StructureChangedProperty;

        protected virtual void RaiseStructureChangedProperty(object owningObject, string propertyName)
        {
            if (StructureChangedProperty != null)
            {
                StructureChangedProperty(this, new StructureChangedPropertyEventArgs(owningObject, propertyName));
            }
        }

        protected virtual void RaiseStructureChangedAdd(object parent, IEnumerable affectedChildren)
        {
            // Add and remove notices are dropped while _suspendNotifications is set;
            // RaiseStructureChangedProperty does not check that flag.
            if (_suspendNotifications)
                return;

            if (StructureChangedAdd != null)
            {
                StructureChangedAdd(this, new StructureChangedEventArgs(parent, affectedChildren));
            }
        }

        protected virtual void RaiseStructureChangedRemove(object parent, IEnumerable affectedChildren)
        {
            if (_suspendNotifications)
                return;

            if (StructureChangedRemove != null)
            {
                StructureChangedRemove(this, new StructureChangedEventArgs(parent, affectedChildren));
            }
        }

        #endregion
        #endregion

        #region Implementation of IEnumerable<ITaxon>

        public IEnumerator<ITaxon> GetEnumerator()
        {
            return _children.GetEnumerator();
        }

        #endregion

        #region Implementation of IEnumerable

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _children.GetEnumerator();
        }

        #endregion

        #region Implementation of IFenleLioSerializable

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable restriction;

            // The restriction is optional, matching the writer, which omits it when null. An
            // instance that is not an IRestriction is ignored and the current restriction is kept.
            if (reader.ReadAndCreateInstance("Restriction", out restriction))
            {
                if (restriction is IRestriction)
                    _restriction = restriction as IRestriction;
            }

            // The stored children replace any the constructor made (a concept makes its
            // "Components", "WBS" and "Views"), as the notes of an entity are replaced.
            _children.Clear();

            // Reads "Taxon" entries until a read fails or returns something that is not an ITaxon.
            // Each one goes through AppendChildTaxon, so it gets its Parent, the state-change
            // subscription and the add events, as a live insert would.
            bool result = true;
            do
            {
                IFenleLioSerializable child = null;
                if (reader.ReadAndCreateInstance("Taxon", out child))
                {
                    if (child is ITaxon)
                        AppendChildTaxon(child as ITaxon);
                    else
                        result = false;
                }
                else
                    result = false;

            } while (result);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // Children are written in list order after the restriction, so reading them back with
            // repeated appends restores the same order.
            if (Restriction != null)
                writer.WriteSerializableInstance("Restriction", Restriction);
            foreach (ITaxon child in _children)
            {
                writer.WriteSerializableInstance("Taxon", child);
            }
        }

        #endregion

        private void InsertChildTaxonAt(int refIndex, ITaxon newChild)
        {
            if (newChild == null)
                throw new ArgumentException(ExceptionStringHelper.FormatExceptionString(this, "The type of the parent or child is not compatible with this taxonomy"));

            // For each ITaxonAttribute on this node that is marked IsInherited, the child must
            // carry at least one attribute of the same runtime type; otherwise the insert throws
            // before the list is touched.
            foreach (ITaxonAttribute pa in GetInstanceAttributes(typeof(ITaxonAttribute)))
            {
                if (pa is ITaxonAttribute && ((ITaxonAttribute)pa).IsInherited && newChild.GetInstanceAttributes(pa.GetType()).Count < 1)
                    throw new ArgumentException(ExceptionStringHelper.FormatExceptionString(this, "The child taxon to be inserted does not process the necessary ITaxonAttributes."));
            }

            // The index may equal Count, which appends the child.
            _children.Insert(refIndex, newChild);

            newChild.Parent = this;
            // This subscription lets a change anywhere in the subtree raise
            // PersistableStateChanged at each CompositeTaxon level above it, through
            // OnPersistableStateChanged.
            newChild.PersistableStateChanged += new EventHandler(OnPersistableStateChanged);

            RaiseNotifyPersistableStateChanged();

            RaiseStructureChangedAdd(this, new ITaxon[] { newChild });
        }

        private void OnPersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        public virtual ITaxon InsertChildTaxon(ITaxon refChild, string name, IPersistable data)
        {
            // Asks Root to create the leaf rather than constructing it here, and returns it so the
            // caller keeps a handle to it.
            ITaxon newChild = Root.CreateLeafTaxon(name, data);

            InsertChildTaxon(refChild, newChild);

            return newChild;
        }

        public virtual void InsertChildTaxon(ITaxon refChild, ITaxon newChild)
        {
            int refIndex;
            
            // A null refChild appends. Otherwise the new child takes refChild's index and pushes
            // it down: children [A, B, C] with refChild B give [A, new, B, C].
            if (refChild == null)
                refIndex = Count;
            else
            {
                refIndex = IndexOf(refChild);
                if (refIndex == -1)
                    throw new ArgumentException("The reference taxon is not a child of the specified parent");
            }

            InsertChildTaxonAt(refIndex, newChild);
        }

        public virtual ITaxonomy InsertChildTaxonomy(ITaxon refChild, string name, IRestriction restriction)
        {
            ITaxonomy newChild = Root.CreateCompositeTaxon(name, restriction);

            InsertChildTaxon(refChild, newChild);

            return newChild;
        }

        public virtual void InsertChildTaxonomy(ITaxon refChild, ITaxonomy child)
        {
            InsertChildTaxon(refChild, child);
        }

        public virtual ITaxon AppendChildTaxon(string name, IPersistable data)
        {
            ITaxon newChild = Root.CreateLeafTaxon(name, data);

            AppendChildTaxon(newChild);

            return newChild;
        }

        public ITaxon AppendChildTaxon(string name, IPersistable data, bool makeImmutable)
        {
            ITaxon newChild = Root.CreateLeafTaxon(name, data, makeImmutable);

            AppendChildTaxon(newChild);

            return newChild;
        }

        public virtual void AppendChildTaxon(ITaxon newChild)
        {
            InsertChildTaxonAt(Count, newChild);
        }

        public virtual ITaxonomy AppendChildTaxonomy(string name, IRestriction restriction)
        {
            return AppendChildTaxonomy(name, restriction, false);
        }

        public virtual ITaxonomy AppendChildTaxonomy(string name, IRestriction restriction, bool makeImmutable)
        {
            ITaxonomy newChild = Root.CreateCompositeTaxon(name, restriction, makeImmutable);

            AppendChildTaxon(newChild);

            return newChild;
        }

        public virtual void AppendChildTaxonomy(ITaxonomy child)
        {
            AppendChildTaxon(child);
        }

        public virtual ITaxon RemoveChildTaxon(ITaxon childToRemove)
        {
            // A child not in the list gives index -1, which RemoveChildTaxonAt rejects with
            // IndexOutOfRangeException.
            int index = IndexOf(childToRemove);

            return RemoveChildTaxonAt(index);
        }

        public virtual ITaxon RemoveChildTaxonAt(int index)
        {
            return RemoveChildTaxonAt(index, false);
        }

        protected virtual ITaxon RemoveChildTaxonAt(int index, bool force)
        {
            if (index < 0 || index >= Count)
                throw new IndexOutOfRangeException("Specified index is out of range.");

            ITaxon result = GetChildAt(index);

            // An immutable child stays in place and null is returned unless force is set; the
            // public overload never forces.
            if (MutabilityHelpers.IsImmutable(result) && !force)
                return null;

            _children.Remove(result);

            result.Parent = null;
            // A new delegate for the same method and target compares equal to the one added on
            // insert, so this line removes that subscription.
            result.PersistableStateChanged -= new EventHandler(OnPersistableStateChanged);
            RaiseNotifyPersistableStateChanged();

            RaiseStructureChangedRemove(this, new ITaxon[] { result });

            return result;
        }

        public virtual ILeafTaxon CreateLeafFromPath(string fullName, IPersistable data)
        {
            // Builds an absolute path by prefixing this node's Fullname and the root's separator,
            // then lets the root create the leaf. For example, Fullname "Root.A", separator "."
            // and path "B.C" give "Root.A.B.C".
            return ((ITaxonomy)Root).CreateLeafFromPath(string.Format("{0}{1}{2}", Fullname, Root.FullnameSeparator, fullName), data);
        }

        /// <summary>
        /// Children are compared by reference. The recursive call passes true, so a nested taxonomy
        /// matches itself as well as its contents; includeSelf only decides whether this node
        /// counts.
        /// </summary>
        public virtual bool HasDescendent(ITaxon taxon, bool includeSelf)
        {
            if (includeSelf && this == taxon)
                return true;
                
            foreach (ITaxon child in _children)
            {
                if (child == taxon)
                    return true;

                if (child is ITaxonomy)
                {
                    if ((child as ITaxonomy).HasDescendent(taxon, true))
                        return true;
                }
            }

            return false;
        }

        public IEnumerable<ITaxon> GetDescendents(bool includeSelf)
        {
            // Builds a pre-order list: each node precedes its children, because each nested
            // taxonomy is expanded with includeSelf true at its place in the list.
            List<ITaxon> result = new List<ITaxon>();
            if (includeSelf)
                result.Add(this);

            foreach (ITaxon child in _children)
            {
                if (child is ITaxonomy)
                {
                    result.AddRange((child as ITaxonomy).GetDescendents(true));
                }
                else
                {
                    result.Add(child);
                }
            }

            return result;
        }

        public IEnumerable<ILeafTaxon> GetLeafDescendents()
        {
            List<ILeafTaxon> result = new List<ILeafTaxon>();

            // Collects only ILeafTaxon children, recursing into taxonomies; a child that is both
            // is taken as a leaf and not searched further.
            foreach (ITaxon child in _children)
            {
                if (child is ILeafTaxon)
                {
                    result.Add(child as ILeafTaxon);
                }
                else if (child is ITaxonomy)
                {
                    result.AddRange((child as ITaxonomy).GetLeafDescendents());
                }
            }

            return result;
        }

        public ITaxon Find(string name)
        {
            // Builds the whole descendant list before scanning, then returns the first match in
            // pre-order; duplicate names resolve to the earliest one, while FindAll returns every
            // match.
            foreach (ITaxon t in GetDescendents(false))
            {
                if (t.Name == name)
                    return t;
            }

            return null;
        }

        public ITaxon Find(Guid guid, bool includeSelf)
        {
            foreach (ITaxon t in GetDescendents(includeSelf))
            {
                if (t.TaxonID == guid)
                    return t;
            }

            return null;
        }

        public IList<ITaxon> FindAll(string name)
        {
            // Returns an empty list, not null, when no descendant has the name.
            List<ITaxon> result = new List<ITaxon>();

            foreach (ITaxon t in GetDescendents(false))
            {
                if (t.Name == name)
                    result.Add(t);
            }

            return result;
        }
    }
}
