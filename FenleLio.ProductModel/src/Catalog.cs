using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A Catalog is a rooted tree. It's leaves are immutable objects and
    /// it's composites provide hypothesis and attribute organization.
    /// A Catalog is a cache of answers computed for specific requests. It
    /// is assumed that all information stored in the catalog relates
    /// to a single root object. The consumer can do anything it needs to
    /// the leaf contents. The catalog system paradigm assumes that the 
    /// consumer will use the catalog to find and reference information
    /// but when it is time to MODIFY something, the consumer can safely
    /// pluck it out of the catalog, make a copy of it and do anything to
    /// it that the consumer needs to with no impact to the catalog.
    /// The main reason behind having a catalog is to have some mechanism
    /// of ensuring that when a DAG is built (for example) that all references
    /// to the various objects are genuine. That is, if an object has in 
    /// it a reference to another object, we don't keep two copies around.
    /// This just sorta takes care of maintaining the refs so when we have
    /// to modify something we don't get a bunch of interdependencies between
    /// otherwise unrelated objects.
    /// </summary>
    public class Catalog : RootTaxon<CompositeTaxon, CatalogLeafTaxon>, ICatalog
    {
        #region constructors
        /// <summary>
        /// An empty catalog with no child taxonomies.
        /// </summary>
        public Catalog()
            :
            base()
        {
        }

        /// <summary>
        /// Adds one child taxonomy for each name, limited to the paired type, for example
        /// "Components" mapped to a component type. The final true is passed to
        /// AppendChildTaxonomy; its meaning is defined there.
        /// </summary>
        public Catalog(IDictionary<string, Type> initialTaxonomies)
        {
            foreach (KeyValuePair<string, Type> pair in initialTaxonomies)
            {
                TypeRestriction restriction = new TypeRestriction(pair.Value);
                this.AppendChildTaxonomy(pair.Key, restriction, true);
            }
        }
        #endregion

        #region IPersistable implementation
        /// <summary>
        /// The persistence overrides only call the base, so a catalog stores nothing beyond its
        /// taxon tree.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
        #endregion
    }
}
