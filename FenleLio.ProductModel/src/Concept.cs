#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.Math;

using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;
#endregion

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Concept is a root taxon that defines a product.
    /// This may or may not be a physical product. It might be a process, service
    /// etc.
    /// <para>
    /// Versioning: This class is not expected to change.
    /// </para>
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class Concept : RootTaxon<CompositeTaxon, LeafTaxon>, IConcept, ICloneable
    {
        #region Private Methods

        /// <summary>
        /// Each taxonomy's PersistableStateChanged is routed here, so an edit anywhere in the
        /// components, WBS or views marks the whole concept dirty.
        /// </summary>
        private void OnConceptPersistableStateChanged(object sender, EventArgs e)
        {
            MarkDirty();
        }

        /// <summary>
        /// This handler is public because the component taxonomy and every point of interest
        /// forward their geometry changes to it. It always raises the persistable-state
        /// notification before GeometryChanged, so listeners see the concept as changed before they
        /// react to the new geometry.
        /// </summary>
        public void OnGeometryChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
            RaiseGeometryChanged();
        }

        private void RaiseGeometryChanged()
        {
            // With no subscribers the event field is null, and invoking it then would throw a
            // NullReferenceException.
            if (this.GeometryChanged != null)
            {
                GeometryChanged(this, EventArgs.Empty);
            }
        }

        #endregion Private Methods

        #region Constructors

        /// <summary>
        /// Default Constructor: This constructor creates a new instance of the Concept
        /// class.
        /// </summary>
        public Concept()
        {
            // Note fields start as empty strings rather than null, so the change checks in the
            // property setters and the serializer always get a non-null value.
            _title = string.Empty;
            _author = string.Empty;
            _description = string.Empty;
            _body = string.Empty;

            // A new concept starts with a default mass matrix and is not a body, so GetBodies
            // walks its components until IsBody is set.
            _massMatrix = new MassMatrix();
            _isBody = false;
            // create the wbs taxonomy for this concept.
            TypeRestriction wbsRestriction = new TypeRestriction(typeof(IWorkBreakdownStructureComponentItem));
            // Each taxonomy gets a type restriction: components only take IComponent, the WBS only
            // takes IWorkBreakdownStructureComponentItem, and views only take IView.
            TypeRestriction componentTaxonomiesRestriction = new TypeRestriction(typeof(IComponent));
            TypeRestriction viewTaxonomiesRestriction = new TypeRestriction(typeof(IView));

            ComponentTaxonomy componentTaxonomy = new ComponentTaxonomy();
            // The taxonomy is tied to this concept and its events are wired here. PostDeserialize
            // repeats these same steps, so a change to one place must be made in the other.
            componentTaxonomy.SetConcept(this);
            componentTaxonomy.GeometryChanged += new EventHandler(OnGeometryChanged);
            componentTaxonomy.PersistableStateChanged += new EventHandler(OnConceptPersistableStateChanged);

            componentTaxonomy.Restriction = componentTaxonomiesRestriction;

            WorkBreakdownStructure wbs = new WorkBreakdownStructure();
            wbs.SetConcept(this);
            wbs.Restriction = wbsRestriction;
            wbs.PersistableStateChanged += new EventHandler(OnConceptPersistableStateChanged);

            ConceptTaxonomy<ConceptContainableCompositeTaxon, ConceptContainableLeafTaxon> viewTaxonomy =
                new ConceptTaxonomy<ConceptContainableCompositeTaxon, ConceptContainableLeafTaxon>();

            viewTaxonomy.SetConcept(this);
            viewTaxonomy.Restriction = viewTaxonomiesRestriction;
            viewTaxonomy.PersistableStateChanged += new EventHandler(OnConceptPersistableStateChanged);

            // append the taxonomies to this concept
            AppendChildTaxon("Components", componentTaxonomy, true);
            AppendChildTaxon("WBS", wbs, true);
            AppendChildTaxon("Views", viewTaxonomy, true);

            // initialize analysis points
            _pointsOfInterest = new ObservableList<IPointOfInterest>();
            // The GeomID is made from this concept and is later restored in place by
            // DeserializeCompoundTypeMembers, so it must exist before deserialization runs.
            _geomID = new FenleLio.Geometry.GeomIDImpl((FenleLio.Geometry.IGeometryID)this);
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// WorkBreakdownStructure: The enumeration of all leaf composite taxons.
        /// </summary>
        /// <value>
        /// The collection of all leafs of the ComponentTaxonmy in this concept.
        /// </value>
        [Browsable(false)]
        [DisplayName("Work Breakdown Structure")]
        [Category("Concept Information")]
        [Description("The WorkBreakdownStructure for this concept.")]
        [PropertyOrder(1)]
        public IWorkBreakdownStructure WorkBreakdownStructure
        {
            get
            {
                // The "WBS" child is added in the constructor. If it is missing, the cast or the
                // Data access throws rather than this getter returning null.
                ILeafTaxon wbsLeaf = (ILeafTaxon)Find("WBS");
                if (null != wbsLeaf.Data)
                    return wbsLeaf.Data as IWorkBreakdownStructure;
                return null;
            }
        }

        /// <summary>
        /// ComponentTaxonomy: The taxonomy containg the concepts components.
        /// </summary>
        /// <value>
        /// The WBS taxonomy used to organize this concept.
        /// </value>
        [Browsable(false)]
        [DisplayName("Component Taxonomy")]
        [Category("Concept Information")]
        [Description("The taxonomy containg the concepts components.")]
        [PropertyOrder(1)]
        public IComponentTaxonomy ComponentTaxonomy
        {
            get
            {
                // The "Components" child is added in the constructor, so this lookup expects that
                // child to be present.
                ILeafTaxon componentLeaf = (ILeafTaxon)Find("Components");
                if (null != componentLeaf.Data)
                    return componentLeaf.Data as IComponentTaxonomy;
                return null;
            }
        }

        /// <summary>
        /// Components: The enumeration of all leaf composite taxons.
        /// </summary>
        /// <value>
        /// The collection of all leafs of the ComponentTaxonmy in this concept.
        /// </value>
        [Browsable(false)]
        [DisplayName("Components")]
        [Category("Concept Information")]
        [Description("The enumeration of all leaf composite taxons.")]
        [PropertyOrder(1)]
        public IEnumerable<IComponentTaxon> Components
        {
            get
            {
                // The result is copied into a new list on every call, so callers get a snapshot
                // and cannot change the taxonomy through it.
                List<IComponentTaxon> leafComponents = new List<IComponentTaxon>();
                foreach (IComponentTaxon leaf in ComponentTaxonomy.GetLeafDescendents())
                    leafComponents.Add(leaf);
                return leafComponents;
            }
        }

        /// <summary>
        /// IsBody: The flag defining whether this component taxon is a body.
        /// </summary>
        /// <value>
        /// A binary flag, true if this taxon is a body, false otherwise.
        /// </value>
        [Browsable(false)]
        [DisplayName("Is Body")]
        [Category("Concept Information")]
        [Description("The flag defining whether this component taxon is a body.")]
        [PropertyOrder(1)]
        public bool IsBody
        {
            get
            {
                return _isBody;
            }
            set
            {
                if (value != _isBody)
                {
                    _isBody = value;
                    MarkDirty();
                }
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// GetEnumerator: This method implements the standard enumerator and 
        /// returns the valid status of the enumeration.
        /// </summary>
        public new System.Collections.IEnumerator GetEnumerator()
        {
            return base.GetEnumerator();
        }

        #endregion Public Methods

        #region Derived

        [Browsable(false)]
        [DisplayName("Brep")]
        [Category("Concept Information")]
        [Description("The brep associated with this concept.")]
        [PropertyOrder(1)]
        public virtual IBrep Brep
        {
            get
            {
                // A new composite is built on every access from the placed geometry of each leaf
                // component. Leaves with no IComponent data are left out, so with no components
                // the result is an empty Brep.
                Brep composite = new Brep();
                foreach (IComponentTaxon component in Components)
                {
                    Axis2Placement placement = component.ToParentPlacement;
                    if (component is ILeafTaxon)
                    {
                        IComponent leaf = (component as ILeafTaxon).Data as IComponent;
                        // only evaluated leaf data
                        if (null != leaf)
                        {
                            // Each leaf's Brep is moved by its ToParentPlacement before it is
                            // appended, so all pieces end up in the parent's coordinate frame.
                            composite.Append(leaf.Brep.GetPlacedGeometry(placement) as IBrep);
                        }
                    }
                }
                return composite;
            }
        }

        /// <summary>
        /// Controls: The dictionary of aggregated controls within concept taxonomy.
        /// </summary>
        /// <value>
        /// The control collection of all aggregated controls of the leaf components.
        /// </value>
        [Browsable(false)]
        [DisplayName("Controls")]
        [Category("Concept Information")]
        [Description("The dictionary of aggregated controls within concept taxonomy.")]
        [PropertyOrder(1)]
        public IDictionary<string, IControl> Controls
        {
            get
            {
                // When two components expose the same control name, the first one found is kept
                // and later ones with that name are skipped.
                Dictionary<string, IControl> controlDictionary = new Dictionary<string, IControl>();
                foreach (IComponentTaxon component in Components)
                {
                    if (component is ILeafTaxon)
                    {
                        IComponent leaf = (component as ILeafTaxon).Data as IComponent;
                        // only evaluated leaf data
                        if (null != leaf)
                        {
                            foreach (KeyValuePair<string, IControl> pair in leaf.Controls)
                                if (!controlDictionary.ContainsKey(pair.Key))
                                    controlDictionary.Add(pair.Key, pair.Value);
                        }
                    }
                }
                // A read-only wrapper is returned so callers cannot add or remove controls through
                // the aggregate; the dictionary is rebuilt on each access.
                return new ReadOnlyDictionary<string, IControl>(controlDictionary);
            }
        }
        #endregion Derived

        #region IGeometry - Interface

        /// <summary>
        /// SetGeometry: This method sets an object's geometry.
        /// </summary>
        /// <remarks>
        /// This fucntion is used when the geometry specified
        /// by the function argument is traditional meaning a single geometry object
        /// such as a V1.C or V1.B2, etc.
        /// </remarks>
        /// <param name="geometry">
        /// A pointer to an interface the contains the traditional
        /// geometry.
        /// </param>
        public void SetGeometry(IGeometry geometry)
        {
            throw new System.NotImplementedException("SetGeometry");
        }

        /// <summary>
        /// AddGeometry: This method adds a single geometry to the AddGeometry list.
        /// </summary>
        /// <param name="geometry">
        /// A pointer to an interface the contains the traditional
        /// geometry.
        /// </param>
        public virtual void AddGeometry(IGeometry geometry)
        {
            throw new System.NotImplementedException("AddGeometry");
        }

        /// <summary>
        /// AddGeometryRange: This method adds a range of geometry to the AddGeometry
        /// list.
        /// </summary>
        /// <param name="geometry">
        /// A pointer to a vector of geometry objects.
        /// </param>
        public virtual void AddGeometryRange(IList<IGeometry> geometry)
        {
            throw new System.NotImplementedException("AddGeometryRange");
        }

        /// <summary>
        /// ClearGeometryList: This method clears the geometry list.
        /// </summary>
        public void ClearGeometryList()
        {
            throw new System.NotImplementedException("ClearGeometryList");
        }

        #endregion IGeometry - Interface

        #region Point Of Interest

        /// <summary>
        /// Returns the point of interest at a given index.
        /// </summary>
        /// <param name="index">
        /// The index of the point of interest to return.
        /// </param>
        /// <returns>
        /// The analysis point at the specified index.
        /// </returns>
        public virtual IPointOfInterest GetPointOfInterest(int index)
        {
            // Valid indices run from 0 to Count - 1; anything else throws
            // IndexOutOfRangeException.
            if (index < 0 || index >= _pointsOfInterest.Count)
                throw new IndexOutOfRangeException("index out of range for analysis points.");
            return _pointsOfInterest[index];
        }

        /// <summary>
        /// Search for point of interest name and return the POI of interest if singular
        /// has a name and returns the pointer to the OI.
        /// </summary>
        /// <param name="name">
        /// The name of the POI to be retrieved.
        /// </param>
        /// <returns>
        /// The point of interest with the specified name.
        /// </returns>
        public virtual IPointOfInterest FindPointOfInterest(string name)
        {
            // Every point with the given name is collected. A match is returned only when exactly
            // one exists; no match or two or more matches return null.
            List<IPointOfInterest> pois = new List<IPointOfInterest>();
            foreach (IPointOfInterest poi in _pointsOfInterest)
            {
                if (poi.Name == name)
                    pois.Add(poi);
            }
            if (pois.Count == 1)
                return pois[0];

            return null;
        }

        /// <summary>
        /// PointsOfInterestCount: The number of analysis points that the component contains.
        /// </summary>
        /// <value>
        /// POI number.
        /// </value>
        [Browsable(false)]
        [DisplayName("Points Of Interest Count")]
        [Category("Concept Information")]
        [Description("The number of analysis points that the component contains.")]
        [PropertyOrder(1)]
        public virtual int PointsOfInterestCount
        {
            get
            {
                return _pointsOfInterest.Count;
            }
        }

        /// <summary>
        /// Adds an point of interest to the list. Note that
        /// the component will make a copy of the POI and
        /// store it.
        /// </summary>
        /// <param name="pointOfInterest">
        /// The point of interest to add.
        /// </param>
        /// <returns>
        /// true if the point of interest is successfully added, false otherwise.
        /// </returns>
        public bool AddPointOfInterest(IPointOfInterest pointOfInterest)
        {
            if (null == pointOfInterest)
                throw new System.ArgumentNullException("Analysis Point can not be null.");

            // Contains uses the list's equality check on the caller's object. Because only clones
            // are stored, adding the same object twice can still pass this check unless the
            // point's equality compares by value.
            if (_pointsOfInterest.Contains(pointOfInterest))
                return false;

            // add a clone otherwise the ownership will be jacked up
            IPointOfInterest poiClone = pointOfInterest.Clone() as IPointOfInterest;

            // The stored clone, not the caller's object, is subscribed, so later edits to the
            // caller's instance do not reach this concept.
            poiClone.PersistableStateChanged += new EventHandler(Concept_PersistableStateChanged);
            poiClone.GeometryChanged += new EventHandler(Concept_GeometryChanged);
            _pointsOfInterest.Add(poiClone);

            // A state notification is raised here and again inside OnGeometryChanged, so listeners
            // receive it twice for one add.
            RaiseNotifyPersistableStateChanged();

            OnGeometryChanged(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Removes the specified point of interest from the list.
        /// </summary>
        /// <param name="pointOfInterest">
        /// The point of interest to remove.
        /// </param>
        /// <returns>
        /// true if the analysis ponit is successfully removed, false otherwise.
        /// </returns>
        public bool RemovePointOfInterest(IPointOfInterest pointOfInterest)
        {
            if (null == pointOfInterest)
                throw new System.ArgumentNullException("Analysis Point can not be null.");

            // Removal goes by equality with a stored element. The removed point's event handlers
            // are not detached here, unlike in ClearPointsOfInterest, and no geometry change is
            // raised.
            if (_pointsOfInterest.Contains(pointOfInterest))
            {
                _pointsOfInterest.Remove(pointOfInterest);
                RaiseNotifyPersistableStateChanged();
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Clears the points of interest.
        /// </summary>
        public void ClearPointsOfInterest()
        {
            // Each stored point is unsubscribed before the list is cleared, so cleared points stop
            // notifying this concept.
            foreach (IPointOfInterest poi in _pointsOfInterest)
            {
                poi.PersistableStateChanged -= new EventHandler(Concept_PersistableStateChanged);
                poi.GeometryChanged -= new EventHandler(Concept_GeometryChanged);
            }
            _pointsOfInterest.Clear();

            RaiseNotifyPersistableStateChanged();
            OnGeometryChanged(this, EventArgs.Empty);
        }

        #endregion Point Of Interest

        #region Deserialization

        /// <summary>
        /// DeserializeCompoundTypeMembers method.
        /// </summary>
        /// <param name="reader">IFenleLioReader pointer to the reader.</param>
        override public void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            IFenleLioSerializable serializable;

            // The mass matrix is replaced only when the stored instance really is a MassMatrix;
            // otherwise the one from the constructor is kept.
            if (reader.ReadAndCreateInstance("MassMatrix", out serializable))
            {
                if (serializable is MassMatrix)
                    _massMatrix = serializable as MassMatrix;
            }

            // deserialze the anaysis points
            List<IPointOfInterest> pois = new List<IPointOfInterest>();
            // When the collection is read, the list is replaced wholesale. Handlers for the loaded
            // points are attached later in PostDeserialize, not here.
            if (SerializationHelper.ReadGenericCollection<IPointOfInterest>(reader, "PointOfInterests", pois))
                _pointsOfInterest = new ObservableList<IPointOfInterest>(pois);

            // body
            if (reader.ReadAndCreateInstance("body", out serializable))
            {
                // The body is written as the second item of a tuple whose first item is null; only
                // Item2 is read back.
                if (serializable is PersistableTuple<String, Object>)
                    _body = (serializable as PersistableTuple<String, Object>).Item2;
            }

            // The existing GeomID object is filled in place, so the link to this concept made in
            // the constructor is kept.
            reader.ReadSerializableInstance("GeomID", this._geomID);
        }

        override public void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // These keys and their types must match SerializeSimpleTypeMembers exactly.
            reader.ReadValue("Title", out _title);
            reader.ReadValue("Author", out _author);
            reader.ReadValue("Description", out _description);
            reader.ReadValue("IsBody", out _isBody);
        }

        /// <summary>
        /// Event handlers are not saved with the data, so after loading, each taxonomy found by
        /// name is reattached to this concept and its events are wired again. A taxonomy that is
        /// not found is skipped without error.
        /// </summary>
        override public void PostDeserialize()
        {
            base.PostDeserialize();

            ComponentTaxonomy componentTaxonomy = TaxonomyHelper.FindDataInTree(this, "Components") as ComponentTaxonomy;
            if (null != componentTaxonomy)
            {
                componentTaxonomy.SetConcept(this);
                componentTaxonomy.GeometryChanged += new EventHandler(OnGeometryChanged);
                componentTaxonomy.PersistableStateChanged += new EventHandler(OnConceptPersistableStateChanged);
            }

            WorkBreakdownStructure wbsTaxonomy = TaxonomyHelper.FindDataInTree(this, "WBS") as WorkBreakdownStructure;
            if (null != wbsTaxonomy)
            {
                wbsTaxonomy.SetConcept(this);
                wbsTaxonomy.PersistableStateChanged += new EventHandler(OnConceptPersistableStateChanged);
            }

            ConceptTaxonomy<ConceptContainableCompositeTaxon, ConceptContainableLeafTaxon> viewTaxonomy =
                    TaxonomyHelper.FindDataInTree(this, "Views") as ConceptTaxonomy<ConceptContainableCompositeTaxon, ConceptContainableLeafTaxon>;

            if (null != viewTaxonomy)
            {
                viewTaxonomy.SetConcept(this);
                viewTaxonomy.PersistableStateChanged += new EventHandler(OnConceptPersistableStateChanged);
            }

            // handle points of interest
            foreach (IPointOfInterest poi in _pointsOfInterest)
            {
                // Points restored by DeserializeCompoundTypeMembers have no handlers yet, so they
                // are wired here the same way AddPointOfInterest wires new points.
                poi.PersistableStateChanged += new EventHandler(Concept_PersistableStateChanged);
                poi.GeometryChanged += new EventHandler(Concept_GeometryChanged);
            }
        }
        #endregion Deserialization

        #region Serialization

        override public void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("Title", _title);
            writer.WriteValue("Author", _author);
            writer.WriteValue("Description", _description);
            writer.WriteValue("IsBody", _isBody);
        }

        override public void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("MassMatrix", _massMatrix);

            // A null points list is simply not written. On reading, that leaves the list created
            // by the constructor in place.
            if (_pointsOfInterest != null)
                SerializationHelper.WriteGenericCollection(writer, "PointOfInterests", _pointsOfInterest);

            // The body is wrapped in a persistable tuple so that an arbitrary object can be
            // written; the matching reader takes only Item2.
            writer.WriteSerializableInstance("body", new PersistableTuple<String, Object>(null, _body));
            // The GeomID keys used here and in DeserializeCompoundTypeMembers must stay the same.
            writer.WriteSerializableInstance("GeomID", this._geomID, false);
        }

        /// <summary>
        ///  Creates a deep copy of this object, including all children.
        /// </summary>
        /// <returns>
        ///  The copy of this object.
        /// </returns>
        override public object Clone()
        {
            Object clone = base.Clone();
            Concept asConcept = clone as Concept;
            if (null != asConcept)
            {
                // After the base copy, the clone's GeomID is told about the clone through
                // OnOwnerClone, so the copy does not keep acting as the source's GeomID.
                asConcept._geomID.OnOwnerClone();
            }
            return clone;
        }
        #endregion Serialization

        #region IGeometry - Eventing

        private void Concept_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Geometry changes from points of interest pass through with the original sender kept, but
        /// OnGeometryChanged then raises GeometryChanged with this concept as sender.
        /// </summary>
        void Concept_GeometryChanged(object sender, EventArgs e)
        {
            OnGeometryChanged(sender, e);
        }

        /// <summary>
        /// GeometryChanged:  Event will be raised when the geometry is changed.
        /// </summary>

        public event EventHandler GeometryChanged;

        #endregion IGeometry - Eventing

        #region IGeometry - Properties

        /// <summary>
        /// IsValidGeometry: This property does a fast test to determine whether it is
        /// valid. A true means the data is probably valid, a false means that the data
        /// is partially valid and needs to be updated.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsValidGeometry
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        /// <summary>
        /// NonAggregateBrep: A concept has no brep of its own apart from its components.
        /// </summary>
        public virtual IBrep NonAggregateBrep
        {
            get { return null; }
        }

        #endregion IGeometry - Properties

        #region IGeometry Navigation

        public bool CanTransform(ITransformation transformation)
        {
            // Only rigid-body transforms are accepted. A null transformation throws
            // NullReferenceException.
            return transformation.IsRigidBody;
        }

        #endregion  IGeometry-Navigation

        #region IGeometry - Methods

        /// <summary>
        /// Place: This method moves the object in space. Note that these modifications
        /// are to node only the geometry.
        /// </summary>
        /// <remarks>
        /// This method is generally used when a node is instanced in space in order
        /// to modify its point of origin. Place is similar to PostMultiply in that in
        /// modifies the placement of an object but unlike PostMultiply, it is not
        /// cumulative.
        /// </remarks>
        /// <param name="axis2Placement">
        /// The new placement of the object.
        /// </param>
        public void Place(IAxis2Placement axis2Placement)
        {
            // Place always throws, so a concept can never be positioned directly; only its
            // components carry placements.
            throw new InvalidOperationException("Concepts can not be placed.");
        }

        /// <summary>
        /// Transform: This method transforms an object without regard to its placement. The
        /// placement of the object is not changed or considered with this method.
        /// </summary>
        /// <remarks>
        /// This method is somewhat different from PostMultiply and PreMultiply in several
        /// ways. First, it is not cumulative as the are, the transformation that is specified
        /// is added to the existing transformations, it is a complete reset of the entire
        /// object. Second, it doesn't take the placement of the object into consideration,
        /// it is a linear transformation that is performed which corresponds to the original
        /// PreMultiply behavior.
        /// </remarks>
        /// <param name="transformation" type="FenleLio.Geometry.ITransformation">
        /// The new transformation of the object.
        /// </param>
        public void Transform(ITransformation transformation)
        {
            throw new InvalidOperationException("Conceptes can not be transformed.");
        }

        /// <summary>
        /// GetPlacedGeometry: This method applies the axis placement to the geometry and caches
        /// a copy of the results and then returns a pointer to that result. Note that this is
        /// computationally and space expensive operation, it should only be used when
        /// it is necessary. It is also only a copy of the data therefore modifying the
        /// results against returned is undefined.
        /// </summary>
        /// <remarks>
        /// This method is generally used to recompute the results of an operation in a strict
        /// manner. If one Places the orignal object, then the copy will be different. This
        /// method should be used to re-evaluate (hence the term Get) the placed results.
        /// </remarks>
        /// <param name="axis2Placement">
        /// The placement that is to be applied to the placed geometry.
        /// </param>
        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            throw new InvalidOperationException("Concepts can not be placed.");
        }

        /// <summary>
        /// GetTransformedGeometry: This method applies the transformation to the geometry and caches
        /// a copy of the results and then returns a pointer to that result. Note that this is
        /// computationally and space expensive operation, it should only be used when
        /// it is necessary. It is also only a copy of the data therefore modifying the
        /// results against returned is undefined.
        /// </summary>
        /// <param name="transformation">
        /// The transformation that is to be applied to the copy of the object.
        /// </param>
        /// <returns>
        /// A reference to an IGeometry interface that contains the results of the transform.
        /// </returns>
        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            throw new InvalidOperationException("Conceptes can not be transformed.");
        }

        #endregion IGeometry - Methods

        #region Private Members

        /// <summary>
        /// Mass matrix member.
        /// </summary>
        private MassMatrix _massMatrix;

        /// <summary>
        /// indicator that this object represents a body.
        /// </summary>
        private bool _isBody;

        /// <summary>
        /// The title of this note.
        /// </summary>
        private string _title;

        /// <summary>
        /// The author of this note.
        /// </summary>
        private string _author;

        /// <summary>
        /// A description of this note.
        /// </summary>
        private string _description;

        /// <summary>
        /// The body of this note, typically a string, potentially HTML.
        /// </summary>
        private Object _body;

        /// <summary>
        /// Geometry id member.
        /// </summary>
        private FenleLio.Geometry.GeomIDImpl _geomID;

        /// <summary>
        /// Analysis point member.
        /// </summary>
        [DecomposedListAttribute(
            "Points Of Interest",
            null,
            "{0}",
            new string[] { "Name" },
            true)]
        private ObservableList<IPointOfInterest> _pointsOfInterest;

        #endregion Private Members

        #region Derived - Note

        /// <summary>
        /// Gets and sets the note title.
        /// </summary>
        /// <value>The note title.</value>
        [DisplayName("Title")]
        [Category("Note Info")]
        [Description("The title of the Note.")]
        [PropertyOrder(1)]
        public string Title
        {
            get { return _title; }
            // The setter only notifies when the value actually changes, so setting the same value
            // twice does not mark the object dirty again.
            set { if (_title != value) { _title = value; RaiseNotifyPersistablePropertyChanged("Title"); } }
        }

        /// <summary>
        /// Gets and sets the note author name.
        /// </summary>
        /// <value>The note author name.</value>
        [DisplayName("Author")]
        [Category("Note Info")]
        [Description("The author of the Note.")]
        [PropertyOrder(3)]
        public string Author
        {
            get { return _author; }
            set { if (_author != value) { _author = value; RaiseNotifyPersistablePropertyChanged("Author"); } }
        }

        /// <summary>
        /// Gets and sets the note description.
        /// </summary>
        /// <value>The note description.</value>
        [DisplayName("Description")]
        [Category("Note Info")]
        [Description("The description of the Note.")]
        [PropertyOrder(2)]
        public string Description
        {
            get { return _description; }
            set { if (_description != value) { _description = value; RaiseNotifyPersistablePropertyChanged("Description"); } }
        }

        /// <summary>
        /// Gets and sets the note body.
        /// </summary>
        /// <value>The note body.</value>
        [DisplayName("Body")]
        [Category("Note Info")]
        [Description("The body of the Note.")]
        [PropertyOrder(4)]
        public object Body
        {
            get { return _body; }
            // This is a reference comparison on object, so an equal but separate string or object
            // still counts as a change and raises the notification.
            set { if (_body != value) { _body = value; RaiseNotifyPersistablePropertyChanged("Body"); } }
        }

        #endregion Derived - Note

        #region Derived - IConcept Interface

        public IEnumerable<IConcept> GetBodies()
        {
            if (IsBody)
            {
                yield return this;
            }
            else
            {
                // Only leaves whose data is an IConcept are searched. The search recurses into
                // nested concepts until it reaches ones flagged IsBody; a nested concept that is
                // not a body and has no sub-concepts contributes nothing.
                ILeafTaxon[] leaves = TaxonomyHelper.FindAllLeafTaxonsOfType(ComponentTaxonomy, typeof(IConcept), false);
                foreach (ILeafTaxon leaf in leaves)
                {
                    IConcept asConcept = leaf.Data as IConcept;
                    foreach (IConcept concept in asConcept.GetBodies())
                    {
                        yield return concept;
                    }
                }
            }
        }
        #endregion Derived - IConcept Interface

        #region Mass Matrix

        /// <summary>
        /// Mass: The mass of the object.
        /// </summary>
        [Unit(BaseDimension.Mass)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Mass")]
        [Category("Mass Properties")]
        [Description("The mass of the object.")]
        [PropertyOrder(1)]
        public double Mass
        {
            // The mass properties are stored in _massMatrix, so they are saved through the
            // "MassMatrix" entry and not as separate values.
            get { return _massMatrix.Mass; }
            set
            {
                // Exact floating-point comparison: any difference in value, however tiny, raises a
                // change notification.
                if (_massMatrix.Mass != value)
                {
                    _massMatrix.Mass = value;
                    RaiseNotifyPersistablePropertyChanged("Mass");
                }
            }
        }

        /// <summary>
        ///  Center Of Mass: The center of mass of the object relative to its local coordinate system.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(Geometry.Point3dConverter))]
        [DisplayName("Center Of Mass")]
        [Category("Mass Properties")]
        [Description("The center of mass of the object relative to its local coordinate system.")]
        [PropertyOrder(2)]
        public Point3DVal CenterOfMass
        {
            get { return _massMatrix.CenterOfMass; }
            set
            {
                if (_massMatrix.CenterOfMass != value)
                {
                    _massMatrix.CenterOfMass = value;
                    RaiseNotifyPersistablePropertyChanged("CenterOfMass");
                }
            }
        }

        /// <summary>
        /// Ixx: The moment of inertia about the body's x-axis.
        /// </summary>
        [Unit(DerivedDimension.SecondMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Ixx")]
        [Category("Mass Properties")]
        [Description("The moment of inertia about the body's x-axis.")]
        [PropertyOrder(3)]
        public double Ixx
        {
            get { return _massMatrix.Ixx; }
            set
            {
                if (value != _massMatrix.Ixx)
                {
                    _massMatrix.Ixx = value;
                    RaiseNotifyPersistablePropertyChanged("Ixx");
                }
            }
        }

        /// <summary>
        /// Iyy: The moment of inertia about the body's y-axis.
        /// </summary>
        [Unit(DerivedDimension.SecondMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Iyy")]
        [Category("Mass Properties")]
        [Description("The moment of inertia about the body's y-axis.")]
        [PropertyOrder(4)]
        public double Iyy
        {
            get { return _massMatrix.Iyy; }
            set
            {
                if (value != _massMatrix.Iyy)
                {
                    _massMatrix.Iyy = value;
                    RaiseNotifyPersistablePropertyChanged("Iyy");
                }
            }
        }

        /// <summary>
        /// Izz: The moment of inertia about the body's z-axis.
        /// </summary>
        [Unit(DerivedDimension.SecondMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Izz")]
        [Category("Mass Properties")]
        [Description("The moment of inertia about the body's z-axis.")]
        [PropertyOrder(5)]
        public double Izz
        {
            get { return _massMatrix.Izz; }
            set
            {
                if (value != _massMatrix.Izz)
                {
                    _massMatrix.Izz = value;
                    RaiseNotifyPersistablePropertyChanged("Izz");
                }
            }
        }

        /// <summary>
        /// Ixy: The product of inertia relative to the body's  x- and y-axes.
        /// </summary>
        [Unit(DerivedDimension.SecondMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Ixy")]
        [Category("Mass Properties")]
        [Description("The product of inertia relative to the body's  x- and y-axes.")]
        [PropertyOrder(6)]
        public double Ixy
        {
            get { return _massMatrix.Ixy; }
            set
            {
                if (value != _massMatrix.Ixy)
                {
                    _massMatrix.Ixy = value;
                    RaiseNotifyPersistablePropertyChanged("Ixy");
                }
            }
        }

        /// <summary>
        /// Ixz: The product of inertia relative to the body's  x- and z-axes.
        /// </summary>
        [Unit(DerivedDimension.SecondMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Ixz")]
        [Category("Mass Properties")]
        [Description("The product of inertia relative to the body's  x- and z-axes.")]
        [PropertyOrder(7)]
        public double Ixz
        {
            get { return _massMatrix.Ixz; }
            set
            {
                if (value != _massMatrix.Ixz)
                {
                    _massMatrix.Ixz = value;
                    RaiseNotifyPersistablePropertyChanged("Ixz");
                }
            }
        }

        /// <summary>
        /// Iyz: The product of inertia relative to the body's y- and z-axes.
        /// </summary>
        [Unit(DerivedDimension.SecondMomentOfInertia)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Iyz")]
        [Category("Mass Properties")]
        [Description("The product of inertia relative to the body's y- and z-axes.")]
        [PropertyOrder(8)]
        public double Iyz
        {
            get { return _massMatrix.Iyz; }
            set
            {
                if (value != _massMatrix.Iyz)
                {
                    _massMatrix.Iyz = value;
                    RaiseNotifyPersistablePropertyChanged("Iyz");
                }
            }
        }
        #endregion Mass Matrix

        #region IGeomID Interface

        /// <summary>
        /// Guid: Returns this items GeomID.
        /// </summary>

        public Guid GeomID
        {
            get
            {
                return _geomID.GeomID;
            }
        }
        #endregion IGeomID Interface
    }
}
