/*
 * Models one composite node in a tree of component taxa. It holds a placement that maps this
 * node's coordinates into its parent's, plus a geometry ID that is saved and loaded with the node
 * and handled on clone. Changes reported by the placement or by attached child component taxa
 * arrive at OnGeometryChanged, which re-raises them through this node's own GeometryChanged event,
 * so they pass up to whichever parent subscribed. Place and transform requests act only on the
 * placement. Loading assigns the placement through its property setter, so the event handler
 * follows the new object.
 */
using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;



namespace FenleLio.ProductModel
{
    public class ComponentCompositeTaxon : CompositeTaxon, IComponentTaxon
    {
        /// <summary>
        /// Created in the constructor and replaced only through the ToParentPlacement setter, which
        /// keeps exactly one handler attached to whichever placement is current.
        /// </summary>
        Axis2Placement _toParentPlacement;  // If there is a geometry per node in a assembly - since each subassembly 
                                            // could be moved
        private GeomIDImpl _geomID;

        public event EventHandler GeometryChanged;

        #region Constructors
        public ComponentCompositeTaxon()
        {
            _toParentPlacement = new Axis2Placement();
            // Subscribing here makes a move of this node show up as a geometry change of the node
            // itself.
            _toParentPlacement.GeometryChanged += OnGeometryChanged;
            _geomID = new GeomIDImpl(this); 
        }
        #endregion
        /// <summary>
        /// Returns concept object associated with the root of the taxonomy.
        ///
        /// If a Taxonomy instance is associated with a concept, all Taxon instances in that taxonomy must be
        /// associated with the same concept.
        /// </summary>
        [Browsable(false)]
        public IConcept Concept
        {
            get
            {
                // The concept is not stored per node; it comes from the root, which must implement
                // IConceptContainable, or the cast gives null and the read throws.
                return (Root as IConceptContainable).Concept;
            }
        }

        #region IComponentTaxon Members

        public Axis2Placement ToParentPlacement
        {
            get
            {
                return _toParentPlacement;
            }
            set
            {
                // The handler moves from the old placement to the new one, so edits to a discarded
                // placement no longer raise events here. A null value throws when the handler is
                // attached.
                _toParentPlacement.GeometryChanged -= OnGeometryChanged;
                _toParentPlacement = value;
                _toParentPlacement.GeometryChanged += OnGeometryChanged;

                // Persistence listeners hear of the change before geometry listeners do.
                RaiseNotifyPersistablePropertyChanged("ToParentPlacement");
                RaiseGeometryChanged();
            }
        }

        /// <summary>
        /// Shared handler for the placement and for child taxa: it reports a "Geometry" property
        /// change, then forwards the event with this node as sender.
        /// </summary>
        public virtual void OnGeometryChanged(object sender, EventArgs e)
        {
            RaiseNotifyPropertyChanged("Geometry");
            RaiseGeometryChanged();
        }

        private void RaiseGeometryChanged()
        {
            if (GeometryChanged != null)
                GeometryChanged(this, System.EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Append the specified new Taxon to the child taxons (as well as non-manager property taxons).
        /// </summary>
        /// <param name="child">The specified taxon.</param>
        public override void AppendChildTaxon(ITaxon child)
        {
            base.AppendChildTaxon(child);
            IComponentTaxon componentChild = null;
            // Only component taxa are subscribed, through their IGeometry interface; other
            // children are appended without any geometry wiring.
            if (child is IComponentTaxon)
                componentChild = child as IComponentTaxon;
            if (componentChild != null)
                (componentChild as IGeometry).GeometryChanged += OnGeometryChanged;
        }

        /// <summary>
        /// Appends the specified taxonomy to it's child taxonomy list. Caller ensures the bi-laterality
        /// of the connections.
        /// </summary>
        /// <param name="child">The specified taxonomy to add.</param>
        public override void AppendChildTaxonomy(ITaxonomy child)
        {
            base.AppendChildTaxonomy(child);
            // Same wiring as AppendChildTaxon, applied to a whole child taxonomy.
            IComponentTaxon componentChild = child as IComponentTaxon;
            if (componentChild != null)
                (componentChild as IGeometry).GeometryChanged += OnGeometryChanged;
        }

        public override ILeafTaxon CreateLeafFromPath(string fullName, IPersistable data)
        {
            ILeafTaxon taxon = base.CreateLeafFromPath(fullName, data);
            IComponent comp = taxon.Data as IComponent;
            if (comp != null)
            {
                // One change event fires when the new leaf holds a component, so listeners can
                // refresh at once.
                OnGeometryChanged(this, EventArgs.Empty);
            }
            return taxon;
        }

        #region IFenleLioSerializable Members

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("ToParentPlacement", _toParentPlacement);
            writer.WriteSerializableInstance("GeomID", _geomID, false);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // If the stream has no placement, the one made in the constructor stays in place;
            // otherwise the setter rewires the handler and raises both events.
            if (reader.ReadAndCreateInstance("ToParentPlacement", out IFenleLioSerializable toParentPlacement))
            {
                ToParentPlacement = (Axis2Placement)toParentPlacement;
            }

            // Reads into the existing ID object rather than replacing it.
            reader.ReadSerializableInstance("GeomID", _geomID);
        }
        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            object clone = base.Clone();
            (clone as ComponentCompositeTaxon)?._geomID.OnOwnerClone();
            return clone;
        }

        #endregion


        #region IGeometry Members

        public void Place(IAxis2Placement axis2Placement)
        {
            // Placing the node changes only its placement; any event the placement raises returns
            // through OnGeometryChanged.
            _toParentPlacement.Place(axis2Placement);
        }

        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            return _toParentPlacement.GetPlacedGeometry(axis2Placement);
        }

        public bool CanTransform(ITransformation transformation)
        {
            return _toParentPlacement.CanTransform(transformation);
        }

        public void Transform(ITransformation transformation)
        {
            _toParentPlacement.Transform(transformation);
        }

        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            return _toParentPlacement.GetTransformedGeometry(transformation);
        }

        [Browsable(false)]
        public virtual bool IsValidGeometry
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }
        #endregion


        #region IGeometryID members
        public Guid GeomID { get { return _geomID.GeomID; } }
        #endregion
    }
}
