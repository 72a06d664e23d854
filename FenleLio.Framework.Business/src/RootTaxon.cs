using System;
using System.ComponentModel;

namespace FenleLio.Framework.Business
{
    /// <summary>
    /// The top of a taxon tree: a composite taxon that makes its own nodes, TComposite for groups
    /// and TLeaf for leaves, and joins full names with FullnameSeparator.
    /// </summary>
    public class RootTaxon<TComposite, TLeaf> : CompositeTaxon, IRootTaxon
        where TComposite : ITaxonomy, new()
        where TLeaf : ILeafTaxon, new()
    {
        public RootTaxon()
            : base()
        { }

        #region IRootTaxon Members

        [Browsable(false)]
        [DisplayName("Composite Taxon Type")]
        [Category("Taxon Info")]
        [Description("The type to be returned by a call to CreateCompositeTaxon.")]
        [PropertyOrder(1)]
        public virtual Type CompositeTaxonType
        {
            get { return typeof(TComposite); }
        }

        [Browsable(false)]
        [DisplayName("Leaf Taxon Type")]
        [Category("Taxon Info")]
        [Description("The type to be returned by a call to CreateLeafTaxon.")]
        [PropertyOrder(1)]
        public virtual Type LeafTaxonType
        {
            get { return typeof(TLeaf); }
        }

        [Browsable(false)]
        [DisplayName("Fullname Separator")]
        [Category("Taxon Info")]
        [Description("The separator character to be used when concatenating full names.")]
        [PropertyOrder(-1)]
        public virtual char FullnameSeparator
        {
            get { return '.'; }
        }

        /// <summary>
        /// The new taxon is not added to the tree; the name may not hold the separator.
        /// </summary>
        public virtual ITaxonomy CreateCompositeTaxon(string name, IRestriction restriction, bool makeImmutable)
        {
            CheckName(name);
            TComposite taxon = new TComposite();
            taxon.Name = name;
            taxon.Restriction = restriction;
            if (makeImmutable)
                taxon.MakeImmutable();
            return taxon;
        }

        /// <summary>
        /// The new leaf is not added to the tree; the name may not hold the separator.
        /// </summary>
        public virtual ILeafTaxon CreateLeafTaxon(string name, IPersistable data, bool makeImmutable)
        {
            CheckName(name);
            TLeaf leaf = new TLeaf();
            leaf.Name = name;
            leaf.Data = data;
            if (makeImmutable)
                leaf.MakeImmutable();
            return leaf;
        }

        #endregion

        /// <summary>
        /// Walks the names of the path from this root, making the groups that are missing, and
        /// appends a new leaf for the data under the last one. Returns null, with nothing made,
        /// when the restrictions on that group do not accept the data.
        /// </summary>
        public override ILeafTaxon CreateLeafFromPath(string fullName, IPersistable data)
        {
            string[] names = fullName.Split(FullnameSeparator);
            ITaxonomy parent = this;
            int depth = 0;

            // Follow the groups that exist already.
            for (; depth < names.Length - 1; depth++)
            {
                ITaxonomy next = null;
                foreach (ITaxon child in parent)
                {
                    if (child is ITaxonomy && child.Name == names[depth])
                    {
                        next = (ITaxonomy)child;
                        break;
                    }
                }
                if (next == null)
                    break;
                parent = next;
            }

            // New groups carry no restriction, so the deepest existing group decides.
            if (!parent.IsAcceptable(data))
                return null;

            for (; depth < names.Length - 1; depth++)
                parent = parent.AppendChildTaxonomy(names[depth], null);

            ILeafTaxon leaf = CreateLeafTaxon(names[names.Length - 1], data, false);
            parent.AppendChildTaxon(leaf);
            return leaf;
        }

        private void CheckName(string name)
        {
            if (name != null && name.IndexOf(FullnameSeparator) != -1)
                throw new ArgumentException(string.Format("Name cannot include the separator character: {0}", FullnameSeparator));
        }
    }
}
