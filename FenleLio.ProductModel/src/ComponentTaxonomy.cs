using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents the taxonomy (hierarchical structure) associated with a specification of a parent-child
    /// relationship of Components.
    /// </summary>
    ///
    /// A ComponentTaxonomy instance represents a hierarchical relationship between Components.
    ///
    /// In this hierarchy, each Component has a local coordinate system, representing its geometry and
    /// mass property representation.
    ///
    /// This ComponentTaxonomy extends the Framework.Business.Taxonomy class and hence CompositeTaxon, LeafTaxon
    /// types. This class (ComponentTaxonomy) provided additional support specific to managing a hierarchy of
    /// components. Such as, concept hierarchy, component geometry and placement, color properties of components etc.
    ///
    /// Each Taxonomy instance maintains a list of subordinate instances of the Taxon types, including an instance of CompositeTaxon
    /// that represents the Root of the taxonomy. The CompositeTaxons represent the various subdividing levels within the hierarchy
    /// of possibly components, while LeafTaxons represent repostitories for the ultimate taxon data.
    ///
    /// Each Taxon node (composite and leaf nodes) has an associated Axis2Placement, which determines how
    /// the local coordinate system pertaining to that node maps into the coordinate system of that node's parent.
    ///
    /// In the ConceptTaxonomy, only LeafTaxon instances can be associated with an Component instance. It is implied that the
    /// Axis2Placement offsets of LeafTaxons and CompositeTaxons (which don't have Component data) remain in effect in
    /// determining the overall placement and mass properties of all Components and Component Taxons in the overall
    /// part structure.
    ///
    /// Additionally, LeafTaxons are allowed to have child Taxons appended to them, and such child Taxons
    /// can be used not as representations of actual parts, but as property management tools.
    /// Since the Taxon class support attributes as well as an abstract data object
    /// of an arbitrary type (that has to be IPersistable).
    ///
    /// Properties of a part that are not any of:
    ///   * geometric (i.e. not pertaining to shape)
    ///   * related to component structure
    ///   * non-engineering aspects of component structure (i.e. color, name)
    /// should be associated with the part via such "Properties" taxons, rather that in the main "Component" classes.
    /// Properties taxons are a heirarchy which are used to describ properties of a particular Taxon as a whole and may
    /// be shared with other Taxons making up the overall structure.
    ///
    /// This class defines a ComponentTaxonomy.  The class provides a means to maintain URI like indentification,
    /// a Concept, and a means to compute mass properties (inherited) for a models structure.
    ///
    /// The mehtods, Document.CreateDependentRootTaxon(string, string) and CreateLeaftTaxon which operates in conjunction
    /// with the Taxonomy.GetTaxon(Uri) and Taxon.Name property, provide a URI-like way to address, access and specify
    /// Taxon instances within a Taxonomy.
    ///
    /// ComponentTaxonomy instances have a, Concept property, which returns a concept node from either a
    /// external library, or from the hierarchy of nodes contained within this document.
    ///
    /// A key feature about a ComponentTaxonomy instance and the Taxon classes, is the ability to dinamically
    /// cascade down notifications as well as cascade persistent state information about inserted or removed
    /// Taxons. This is due to the implementation tha interconnects all Taxena classes.
    ///
    /// Developers that subscribe to the event StructureChanged, will received notfication when an instance
    /// attribute or the name of any Taxon within the whole taxonomy (or external library that is connected),
    /// is changed.
    ///
    public class ComponentTaxonomy : 
            ConceptTaxonomy<ComponentCompositeTaxon, ComponentLeafTaxon>, IComponentTaxonomy

    {
        /// <summary>
        /// Identifies this taxonomy's geometry; it is refreshed when the taxonomy is cloned.
        /// </summary>
        private GeomIDImpl _geomID; 


        public ComponentTaxonomy()
        {
            _geomID = new GeomIDImpl(this); 
        }

        #region IGeometry members
        /// <summary>
        /// Set the placement of this node.
        /// </summary>
        /// <param name="axis2Placement">The placement to set.</param>
        public void Place(IAxis2Placement axis2Placement)
        {
            // The root is the outermost coordinate system and has no parent to be placed in, so
            // every placement operation on it is refused.
            throw new InvalidOperationException("Root can not perform place operation.");
        }

        /// <summary>
        /// Return the geometry of this node mapped into an alternate axis2 placement (In this case unsupported, causes exception).
        /// </summary>
        /// <param name="axis2Placement">The Axis2Placement of the coordinate system to map this geometry into.</param>
        /// <returns>The transformed Geometry</returns>
        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            throw new InvalidOperationException("Root can not perform GetPlacedGeometry operation.");
        }

        /// <summary>
        /// Determine if Root transformations can be applied.
        /// </summary>
        /// <param name="transformation">The specified ITransformation .</param>
        /// <returns>A value of false, Root can not be transformed.</returns>
        public bool CanTransform(ITransformation transformation)
        {
            return false;
        }

        /// <summary>
        /// Apply the specified ITransformation to Root.
        /// </summary>
        /// <param name="transformation">The ITransformation to apply.</param>
        public void Transform(ITransformation transformation)
        {
            throw new InvalidOperationException("Root can not perform transform operation.");
        }

        /// <summary>
        /// Return the geometry of this node mapped into an alternate coordinate
        /// system described by the specified ITransformation (In this case unsupported, causes exception).
        /// </summary>
        /// <param name="transformation">Unsupported for Root Taxon. Causes exception.</param>
        /// <returns>The transformed geometry.</returns>
        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            throw new InvalidOperationException("Root can not perform GetTransformedGeometry operation.");
        }

        /// <summary>
        /// Return a boolean value indicating whether this instance contains valid geometry (Not implemented).
        /// </summary>
        [Browsable(false)]
        virtual public bool IsValidGeometry
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Raised when the geometry of this taxonomy or one of its components has changed.
        /// </summary>
        public event EventHandler GeometryChanged;
        #endregion

        public Guid GeomID { get { return _geomID.GeomID; } }

        private void RaiseGeometryChanged()
        {
            if (GeometryChanged != null)
                GeometryChanged(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Compute the transformation from the coordinate system of the descendent to the coorindate system
        /// of the root, by accumulating transforms from the descendent to just below the root.  (I.e, we
        /// don't need the root's transformation, because its coordinate system is not used as we go up the tree).
        /// </summary>
        /// <param name="descendent">A object derived from the class ComponentTaxonBase or subclassess thereof
        /// representing a component in the tree.</param>
        /// <returns>A IAxis2Placement which will take a point from the coordinate system of the accumlated
        /// placements of the descendent and map it into the coordinate system of the tree's root.</returns>
        public IAxis2Placement ComputeComponentToRootPlacement(IComponentTaxon descendent)
        {
            IAxis2Placement ret = new Axis2Placement();

            // Only taxons from this tree are accepted, since placements are meaningless across
            // roots.
            if (descendent.Root != this)
                throw new ArgumentException("The specified taxon does not belong to this root taxon", "descendent");
            // The root is skipped, as it has no to-parent placement; ancestors include the
            // descendent itself (the argument true).
            foreach (IComponentTaxon node in descendent.GetAncestors(true))
            {
                if (!(node is IRootTaxon))
                {
                    // Each step maps the result so far through one more parent placement. For a
                    // leaf at offset (1,0,0) inside a subassembly at offset (0,2,0), the result is
                    // (1,2,0), given that ancestors are listed from the descendent upward.
                    ret = node.ToParentPlacement.TransformAxis2Placement(ret);
                }
            }
            return ret;
        }

        /// <summary>
        /// Compute the transformation from the coordinate system of the component fromComponent to the coordinate
        /// system of toComponent.
        /// </summary>
        /// <param name="fromComponent"></param>
        /// <param name="toComponent"></param>
        /// <returns></returns>
        public IAxis2Placement ComputeComponentToComponentPlacement(IComponentTaxon fromComponent, IComponentTaxon toComponent)
        {
            // Both placements are expressed in root coordinates; combining the first with the
            // inverse of the second re-expresses it in toComponent's frame.
            IAxis2Placement placement1 = ComputeComponentToRootPlacement(fromComponent);
            IAxis2Placement placement2 = ComputeComponentToRootPlacement(toComponent);

            return placement2.Inverse.TransformAxis2Placement(placement1);
        }

        [Browsable(false)]
        public Axis2Placement ToParentPlacement
        {
            get
            {
                throw new InvalidOperationException("Root does not have a ToParentPlacement.");
            }
            set
            {
                throw new InvalidOperationException("Root does not have a ToParentPlacement.");
            }
        }

        public override ILeafTaxon CreateLeafTaxon(string name, IPersistable data, bool makeImmutable)
        {
            LeafTaxon taxon = (LeafTaxon)base.CreateLeafTaxon(name, data, makeImmutable);
            IComponent comp = taxon.Data as IComponent;
            // Leaves holding a component forward that component's geometry edits to this root.
            if (comp != null)
            {
                (comp as IGeometry).GeometryChanged += OnGeometryChanged;
            }
            return taxon;
        }

        public override void AppendChildTaxon(ITaxon newChild)
        {
            base.AppendChildTaxon(newChild);
            IComponentTaxon componentChild = newChild as IComponentTaxon;
            if (componentChild != null)
                (componentChild as IGeometry).GeometryChanged += OnGeometryChanged;
        }

        public override void InsertChildTaxon(ITaxon refTaxon, ITaxon newChild)
        {
            base.InsertChildTaxon(refTaxon, newChild);
            IComponentTaxon componentChild = newChild as IComponentTaxon;
            if (componentChild != null)
                (componentChild as IGeometry).GeometryChanged += OnGeometryChanged;
        }

        public override ILeafTaxon CreateLeafFromPath(string fullName, IPersistable data)
        {
            ILeafTaxon taxon = base.CreateLeafFromPath(fullName, data);
            IComponent comp = taxon.Data as IComponent;
            if (comp != null)
            {
                // A new component leaf changes the tree's geometry even though no existing
                // geometry was edited.
                RaiseGeometryChanged();
            }
            return taxon;
        }

        public void OnGeometryChanged(object sender, System.EventArgs e)
        {
            // Any geometry change below the root marks the document dirty and is passed on to
            // listeners.
            RaiseNotifyPersistableStateChanged();
            RaiseGeometryChanged();
        }

        #region IFenleLioSerializable Members

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("GeomID", _geomID, false);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            reader.ReadSerializableInstance("GeomID", _geomID);
        }
        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            object clone = base.Clone();
            (clone as ComponentTaxonomy)?._geomID.OnOwnerClone();
            return clone;
        }

        #endregion

        public override void PostDeserialize()
        {
            base.PostDeserialize();

            // Event subscriptions are not stored in documents, so after loading, each leaf's
            // geometry is hooked to this root again; only leaf data is hooked here.
            foreach( ILeafTaxon leafTaxon in GetLeafDescendents() )
            {
                var geom = leafTaxon.Data as IGeometry;
                if( geom != null ) geom.GeometryChanged += OnGeometryChanged;
            }
        }
    }
}
