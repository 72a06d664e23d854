/*
 * Holds a root taxon whose composite and leaf nodes can each contain a concept, and lets one
 * concept be attached to the taxonomy itself. The concept is set only through SetConcept and read
 * through Concept. Serialization adds nothing to the base, so the attached concept is not written
 * out or read back.
 */
using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    public class ConceptTaxonomy<TComposite, TLeaf> : RootTaxon<TComposite, TLeaf>, IConceptContainable
        where TComposite : ITaxonomy, IConceptContainable, new()
        where TLeaf : ILeafTaxon, IConceptContainable, new()
    {
        [NoAutoInitialize]
        private IConcept _concept;

        public ConceptTaxonomy()
        {
        }

        public void SetConcept(IConcept concept)
        {
            // A null argument is ignored, so once a concept is set this method cannot clear it.
            if (concept != null)
                _concept = concept;
        }

        public IConcept Concept
        {
            get { return _concept; }
        }

        ///<inheritdoc/>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }

        ///<inheritdoc/>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
    }
}
